/*
 * Keeps a single 3D god model under this transform and swaps models with a short horizontal slide.
 * ShowGodhead decides whether to reposition the current model, slide it out and build a
 * replacement, or build the first one. CreateGodhead assembles the model as a combat Unit in its
 * standing pose, with a collider and RoleRotate, and records it as the current model.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Combat.Constants;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Util;
using UVScript.Runtime;
using DG.Tweening;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Attribute
{
    public class
        GodHeadParent : MonoBehaviour
    {
        private GameObject _curGodhead = null;
        /// <summary>
        /// Models are matched by GameObject name, which CreateGodhead sets to aname. With moveTo 1
        /// the old model slides to x -16 and the new one enters from +16; any other value swaps the
        /// sides. The very first model appears in place, with no slide, because the default
        /// showTween of 0 is used.
        /// </summary>
        public void ShowGodhead(string aname, Vector3 position, Quaternion rotation, float scale, int moveTo)
        {
            if (_curGodhead!=null)
            {
                if (aname == _curGodhead.name)
                {
                    if (!_curGodhead.transform.localPosition.Equals(position))
                    {
                        _curGodhead.transform.localPosition = position;
                    }
                }
                else
                {
                    _curGodhead.transform.DOLocalMoveX(moveTo == 1 ? -16f : 16, 0.25f).OnComplete(()=>
                        {
                            Destroy(_curGodhead);
                            CreateGodhead(aname, position, rotation, scale,moveTo);
                        }
                    );
                }
            }else
            {
                CreateGodhead(aname, position, rotation, scale);
            }
        }

        /// <summary>
        /// The UnitInfo values are fixed, and only type is taken from aname, so the Unit builds the
        /// model for that name.
        /// </summary>
        private GameObject CreateGodhead(string aname, Vector3 position, Quaternion rotation, float scaleNum,int showTween = 0)
        {
            GameObject m = new GameObject(aname);
            Unit _unit = m.AddComponent<Unit>();
            _unit.Transform.SetParent(transform);
            UnitInfo unitInfo = new UnitInfo();
            unitInfo.sex = 0;
            unitInfo.camp = 1;
            unitInfo.lv = 10;
            unitInfo.type = aname;
            unitInfo.hp = 100;
            _unit.Initialize(unitInfo, true, true);
            Galletor.Hunter.Combat.Effects.UnitAnimation _unitAnimation = _unit.GetComponent<UnitAnimation>();

            _unitAnimation.PlayStand();
            
            m.transform.localPosition = position;
            m.transform.localRotation = rotation;
            m.transform.localScale = new Vector3(scaleNum, scaleNum, scaleNum);

            CapsuleCollider capsuleCollider = m.AddComponent<CapsuleCollider>();

            capsuleCollider.center = new Vector3(0, 1.9f, 0);
            capsuleCollider.radius = 1.38f;
            capsuleCollider.height = 4.44f;
            m.AddComponent<RoleRotate>();

            DisplayUtils.SetGameObjectLayer(m, 9);
            _curGodhead = m;
            // With showTween 1 the model starts at x 16, and with any other non-zero value at -16;
            // it then slides to x 0 over 0.25 seconds. With 0 it stays at the given position.
            if (showTween != 0)
            {
                _curGodhead.transform.localPosition =  new Vector3(showTween == 1 ? 16f : -16, _curGodhead.transform.localPosition.y, _curGodhead.transform.localPosition.z);
                _curGodhead.transform.DOLocalMoveX(0, 0.25f);
            }
            return m;
        }
    }
}
