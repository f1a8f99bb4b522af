/*
 * Draws one equipment slot of the attribute screen from a package entry, or as an empty slot.
 * SetData stores the entry and redraws at once. The slot's equipment part comes from the
 * GameObject's name via EquipmentPartEntity.Entitys. That part's recommended equipment decides
 * both the pulsing plus sign on an empty slot and the new marker on a filled one, and neither
 * appears while another user's data is on display. The plus sign pulses through HidePlus and
 * ShowPlus calling each other until DoTweenOn is cleared.
 */
using System;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Config;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Model.Equipment;


namespace Galletor.Hunter.View.Attribute
{
    public class AttrEquipItem:MonoBehaviour
    {
        //附表界面item
        private PackageInfoVO _attrEquipVO;

        private Image _img_Bg;
        private Image _img_Add;
        private Image _imge_Item;
        private Image _img_N;


        private ItemQualityFrame _iqf_Frame;

        /// <summary>
        /// Keeps the plus sign's fade loop running; set when an empty slot shows it, cleared when
        /// the slot is filled.
        /// </summary>
        private bool DoTweenOn = false;

        public AttrEquipItem()
        {

        }

        /// <summary>
        /// Returns the entry last passed to SetData, which may be null.
        /// </summary>
        public PackageInfoVO GetData()
        {
            return _attrEquipVO;
        }

        public void SetData(PackageInfoVO attrEquipVO)
        {
            _attrEquipVO = attrEquipVO;

            UpdateView();
        }

        private void UpdateView()
        {
            // False only while the game shows another user's data; then no plus sign or new marker
            // appears.
            bool IsPlus = MpassportController.Instance().CurGameStatusMode != GameStatusMode.ShowOtherUser;
            //根据SetData中的VO数据 显示装备信息/空 和 品质/空

            if (_attrEquipVO == null)
            {
                bool IsPlusOn = false;   //是否可以加换装备

                // Slots whose name has no entry in EquipmentPartEntity.Entitys stay without a plus
                // sign.
                if (EquipmentPartEntity.Entitys.ContainsKey(this.gameObject.name))
                {
                    EquipmentPart _part = EquipmentPartEntity.Entitys[this.gameObject.name].Part;
                    _img_Add.gameObject.SetActive(EquipmentModel.Instance.CommendEquipmentsByPart(_part) != null);
                    _img_Bg.overrideSprite = _imge_Item.overrideSprite = null;
                    _iqf_Frame.Quality = 0;
                    transform.Find("EquipInfo").gameObject.SetActive(false);
                    if(IsPlus && EquipmentModel.Instance.CommendEquipmentsByPart(_part) != null)
                    {
                        IsPlusOn = true;
                    }
                }

                // HidePlus starts the fade loop and RefreshAdd restarts the tweens on the plus
                // image.
                if (IsPlusOn)
                {
                    _img_Add.gameObject.SetActive(true);
                    DoTweenOn = true;
                    HidePlus();
                    RefreshAdd();

                }
                else
                {
                    _img_Add.gameObject.SetActive(false);
                }
                _img_N.gameObject.SetActive(false);
            }
            else
            {
                DoTweenOn = false;
                _iqf_Frame.Quality = _attrEquipVO.ItemVO.quality;
                _img_Add.gameObject.SetActive(false);
                _imge_Item.overrideSprite = Resources.Load<Sprite>("icon/" + _attrEquipVO.ItemVO.icon);
                transform.Find("EquipInfo").gameObject.SetActive(true);
                transform.Find("EquipInfo/diamondIcon").gameObject.SetActive(false);

                // The +level text shows only for levels from 1 up to one below ForgeController's
                // nMaxLev; e.g. level 3 reads +3, while level 0 and max level show none.
                if (_attrEquipVO.level >= ForgeController.Instance.nMaxLev)
                {
                    transform.Find("EquipInfo/PlusText").gameObject.SetActive(false);
                }
                else if (_attrEquipVO.level == 0)
                {
                    transform.Find("EquipInfo/PlusText").gameObject.SetActive(false);
                    transform.Find("EquipInfo/diamondIcon").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("EquipInfo/PlusText").gameObject.SetActive(true);

                    transform.Find("EquipInfo/diamondIcon").gameObject.SetActive(false);

                    transform.Find("EquipInfo/PlusText").GetComponent<Text>().text = string.Format("+{0}", _attrEquipVO.level);

                }


                // Filled slots look up the part by object name directly.
                EquipmentPart _part = EquipmentPartEntity.Entitys[this.gameObject.name].Part;

                // The new marker appears when a recommended item exists for this part and its
                // ItemId differs from the equipped one.
                if (IsPlus && EquipmentModel.Instance.CommendEquipmentsByPart(_part) !=  null && EquipmentModel.Instance.CommendEquipmentsByPart(_part).ItemId != _attrEquipVO.itemId)
                {
                    _img_N.gameObject.SetActive(true);
                    
                }
                else
                {
                    _img_N.gameObject.SetActive(false);
                }

                // The level line uses the item config's level, not the forge level, and is drawn
                // in green.
                transform.Find("EquipInfo/LevelText").GetComponent<Text>().text = string.Format("{0}级", _attrEquipVO.ItemVO.level);
                transform.Find("EquipInfo/LevelText").GetComponent<Text>().color = new Color(0.34f, 0.95f, 0.04f);               
            }
        }

        /// <summary>
        /// Fades the plus sign in over one second, then hands over to HidePlus; with DoTweenOn
        /// cleared it sets full opacity at once instead.
        /// </summary>
        private void ShowPlus()
        {
            if (DoTweenOn != false)
            {
                _img_Add.DOFade(1, 1).OnComplete(HidePlus);
            }
            else
            {
                _img_Add.DOFade(1, 0);
            }
        }

        /// <summary>
        /// Fades the plus sign out over one second, then calls ShowPlus; once DoTweenOn is false it
        /// snaps to full opacity, so the loop ends with the sign visible.
        /// </summary>
        private void HidePlus()
        {
            if (DoTweenOn != false)
            {
                _img_Add.DOFade(0, 1).OnComplete(ShowPlus);
            }
            else
            {
                _img_Add.DOFade(1, 0);
            }
        }

        public void RefreshAdd()
        {
            _img_Add.DORestart(true);
        }

        /// <summary>
        /// Caches the child images by name; UpdateView relies on them, so SetData must come after
        /// Awake.
        /// </summary>
        void Awake()
        {
            Transform baseTrans = transform;
            _img_Bg = baseTrans.Find("Bg").GetComponent<Image>();
            _img_Add = baseTrans.Find("Add").GetComponent<Image>();
            _imge_Item = baseTrans.Find("Item").GetComponent<Image>();
            _iqf_Frame = _img_Bg.GetComponent<ItemQualityFrame>();
            _img_N = baseTrans.Find("newIcon").GetComponent<Image>();
        }
    }
}
