/*
 * Manages the role models of a preview: one normal model per sex value, two "god head" models and
 * a shared "u_rf" effect, all children of this transform and created only on first use. ShowRole
 * picks or builds the model, equips wing and weapon from StaticHttpData, hides the previous one,
 * can slide old and new past each other with DOTween, and switches the effect. _cuerRole and
 * _nextShowTime drive an idle loop: FixedUpdate calls PlayAttack once unscaled time passes
 * _nextShowTime. PlayAttack plays the attack with the weapon effect in _curEffectId and moves the
 * time 5 seconds on. Awake must run before any Show call.
 */
using System;

using DG.Tweening;

using UnityEngine;

using Galletor.Hunter.Combat.ActionPlayers;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
    using System;

    using DG.Tweening;

    using UnityEngine;

    using Galletor.Hunter.Combat.ActionPlayers;
    using Galletor.Hunter.Combat.Data;
    using Galletor.Hunter.Combat.Effects;
    using Galletor.Hunter.Combat.Entities;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Util;

    /// <summary>
    /// 角色父类
    /// </summary>
    public class RoleParent : MonoBehaviour
    {
        /// <summary>
        /// Cached normal models, created by CreateRole for sex 1, 2 and 3 and afterwards only shown
        /// or hidden.
        /// </summary>
        private GameObject _man;
        private GameObject _woman;
        private GameObject _barbarian;
        /// <summary>
        /// God head models from CreateGodGead, shown only by ShowGodHead and hidden whenever
        /// ShowRole runs.
        /// </summary>
        private GameObject _godheadman;
        private GameObject _godheadwoman;
        private Transform _roleParentTf;

        /// <summary>
        /// Set by SetUserClick, cleared by DestoryCallback, run from InvokeCallback.
        /// </summary>
        private Action callback;

        /// <summary>
        /// The model shown by ShowRole; HideRole sets it to null, which stops the idle attack loop
        /// in FixedUpdate.
        /// </summary>
        private GameObject _cuerRole;
        string _curEffectId;
        /// <summary>
        /// Unscaled time of the next idle attack.
        /// </summary>
        float _nextShowTime;

        /// <summary>
        /// sex chooses the model: 1 and 2 have their own, and any other value shares the barbarian
        /// slot. eternal, likewise and weaponId feed the equipment setup; inactiveOther hides the
        /// model shown before, tween slides it out, and showEffect switches the u_rf effect.
        /// </summary>
        public void ShowRole(int sex, int eternal, int likewise, int weaponId, bool inactiveOther, bool tween, bool showEffect)
        {
            GameObject goTemp;
            // cur is the previously shown model in every branch.
            GameObject cur;
            if (sex == 1)
            {
                goTemp = _man;
                cur = _cuerRole;
            }
            else if (sex == 2)
            {
                goTemp = _woman;
                cur = _cuerRole;
            }
            else
            {
                goTemp = _barbarian;
                cur = _cuerRole;
            }

            if (goTemp == null)
            {
                goTemp = CreateRole(sex, eternal, likewise, weaponId);
            }
            else
            {
                // An existing model is re-equipped, so the same model can show different gear on
                // each call.
                this.InitWingAndWeapon(goTemp, sex, eternal, likewise, weaponId);
            }

            // When the same model is shown again, cur equals goTemp; it is deactivated here and
            // reactivated right after.
            if (inactiveOther && cur != null)
            {
                cur.SetActive(false);
            }

            _cuerRole = goTemp;

            _cuerRole.SetActive(true);
            _cuerRole.transform.rotation = Quaternion.Euler(0, 160, 0);

            if (_godheadman != null)
            {
                _godheadman.gameObject.SetActive(false);
            }

            if (_godheadwoman != null)
            {
                _godheadwoman.gameObject.SetActive(false);
            }

            // Tween: the old model is put at local x 0 and moved to -16 over one second, while the
            // new one starts at 16 and moves to 0, and PlayAttack runs when it arrives.
            // _nextShowTime is not reset in this branch.
            if (tween && cur != null)
            {
                cur.transform.localPosition = new Vector3(0, cur.transform.localPosition.y, cur.transform.localPosition.z);
                cur.transform.DOLocalMoveX(-16f, 1f);
                _cuerRole.transform.localPosition =  new Vector3(16, _cuerRole.transform.localPosition.y, _cuerRole.transform.localPosition.z);

                _cuerRole.transform.DOLocalMoveX(0f, 1f).OnComplete(this.PlayAttack);
            }
            else
            {
                // Otherwise the first idle attack comes 5 seconds of unscaled time from now, e.g.
                // shown at 12.0, attacks at 17.0, 22.0 and so on.
                _nextShowTime = Time.unscaledTime + 5f;
            }

            // The effect is found by its name under the parent and created only when missing, then
            // placed at (0, 1.2, 9) on each show; with showEffect false an existing one is hidden.
            if (showEffect)
            {
                GameObject eff;
                if (this._roleParentTf.transform.Find("u_rf") != null)
                {
                    eff = this._roleParentTf.transform.Find("u_rf").gameObject;
                }
                else
                {
                    eff = this.createEffect(this._roleParentTf.gameObject, sex);
                }

                eff.gameObject.SetActive(true);

                eff.transform.localPosition = new Vector3(0f, 1.2f, 9f);
            }
            else if (this._roleParentTf.transform.Find("u_rf") != null)
            {
                this._roleParentTf.transform.Find("u_rf").gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Hides only the normal models; god head models keep their state.
        /// </summary>
        public void HideRole()
        {
            if (_man != null)
            {
                _man.SetActive(false);
            }

            if (_woman != null)
            {
                _woman.SetActive(false);
            }
            if (_barbarian != null)
            {
                _barbarian.SetActive(false);
            }

            _cuerRole = null;
        }

        public void SetUserClick(Action showUserInfo)
        {
            this.callback = showUserInfo;
        }

        public void DestoryCallback()
        {
            this.callback = null;
        }

        public void InvokeCallback()
        {
            if (callback != null)
            {
                // && binds tighter than ||, so the callback runs when any normal model is active
                // in the hierarchy; an active god head model alone does not count.
                if (_man != null && _man.activeInHierarchy || _woman != null && _woman.activeInHierarchy || _barbarian != null && _barbarian.activeInHierarchy)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Needs a shown model, since _cuerRole is used without a null check. It looks for the mesh
        /// under Model/warrior, then Model/woman, and returns unchanged if neither exists.
        /// Renderer.materials gives this renderer its own material instances, so only this model's
        /// _FluidColor changes.
        /// </summary>
        public void ChangeLightColor(Color color)
        {
            var str = string.Empty;
            if (_cuerRole.transform.Find("Model/warrior") != null)
            {
                str = "Model/warrior";
            }
            else if (_cuerRole.transform.Find("Model/woman") != null)
            {
                str = "Model/woman";
            }
            else
            {
                return;
            }

            var mats = _cuerRole.transform.Find(str).GetComponent<SkinnedMeshRenderer>().materials;
            foreach (var mat in mats)
            {
                mat.SetColor("_FluidColor", color);
            }
        }

        void FixedUpdate()
        {
            if (_cuerRole == null)
            {
                return;
            }

            if (Time.unscaledTime > _nextShowTime)
            {
                this.PlayAttack();
            }
        }

        void PlayAttack()
        {
            // Unity's bool conversion also rejects a destroyed object, not just null.
            if (!_cuerRole)
            {
                return;
            }

            _cuerRole.GetComponent<UnitAnimation>().PlayAttack();
            _cuerRole.GetComponent<Unit>().Effect.Play(_curEffectId);
            // Added to the scheduled time rather than to the current time, so the 5-second
            // interval follows the schedule, not the moment of the call.
            _nextShowTime += 5f;
        }

        /// <summary>
        /// Equipment rule, repeated in CreateRole: eternal -1 gives a default level-10 ArtifactVO
        /// for both wing and weapon; otherwise the wing comes from artifact eternal and the weapon
        /// from artifact likewise. weaponId 0 gives quality 0, else the item's quality. E.g.
        /// eternal 5, likewise 7, weaponId 0: wing from artifact 5, weapon from 7 at quality 0.
        /// </summary>
        private void InitWingAndWeapon(GameObject role, int sex, int eternal, int likewise, int weaponId)
        {
            var unit = role.GetComponent<Unit>();

            var heavyVO = eternal == -1 ? new ArtifactVO() { level = 10 } : Singleton<StaticHttpData>.Instance.GetArtifact(eternal);
            unit.Equipments.InitializeWing(heavyVO, unit);

            var spiritVO = eternal == -1 ? new ArtifactVO() { level = 10 } : Singleton<StaticHttpData>.Instance.GetArtifact(likewise);

            var quality = weaponId == 0 ? 0 : Singleton<StaticHttpData>.Instance.GetItem(weaponId).quality;
            unit.Equipments.InitializeWeapon(new EquipmentInfo(spiritVO, quality), unit);
            // The weapon effect id depends only on sex and quality and is what PlayAttack plays
            // next.
            this._curEffectId = SpellDefault.GetWeaponEffect(sex, quality);
        }
        /// <summary>
        /// Builds a new Unit with camp 1, level 10 and 100 hp, and equips it like
        /// InitWingAndWeapon. It stands at local (0, -2.2, 12.31) facing 160 degrees, with a
        /// capsule collider and RoleRotate so it can be dragged and clicked.
        /// </summary>
        private GameObject CreateRole(int sex, int eternal, int likewise, int weaponId)
        {
            string str = string.Empty;
            if (sex == 1)
            {
                str = "man";
            }
            else if (sex == 2)
            {
                str = "woman";
            }
            else if (sex == 3)
            {
                str = "barbarian";
            }
            var role = new GameObject(str);
            var unit = role.AddComponent<Unit>();
            unit.Transform.SetParent(_roleParentTf, true);

            var unitInfo = new UnitInfo();
            unitInfo.sex = sex;
            unitInfo.camp = 1;
            unitInfo.lv = 10;
            unitInfo.type = str;
            unitInfo.hp = 100;

            unitInfo.eternal = eternal;
            unitInfo.weaponId = weaponId;
            unitInfo.likewise = likewise;

            unit.Initialize(unitInfo, true, false);

            var heavyVO = unitInfo.eternal == -1 ? new ArtifactVO() { level = 10 } : Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.eternal);
            unit.Equipments.InitializeWing(heavyVO, unit);

            var spiritVO = unitInfo.eternal == -1 ? new ArtifactVO() { level = 10 } : Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.likewise);

            var quality = unitInfo.weaponId == 0 ? 0 : Singleton<StaticHttpData>.Instance.GetItem(unitInfo.weaponId).quality;
            unit.Equipments.InitializeWeapon(new EquipmentInfo(spiritVO, quality), unit);

            unit.GetComponent<UnitAnimation>().PlayStand();

            role.transform.localPosition = new Vector3(0.0f, -2.2f, 12.31f);
            role.transform.localRotation = Quaternion.Euler(0, 160, 0);

            var collider = role.AddComponent<CapsuleCollider>();
            collider.center = new Vector3(0, 1.9f, 0);
            collider.radius = 1.38f;
            collider.height = 4.44f;
            role.AddComponent<RoleRotate>();

            DisplayUtils.SetGameObjectLayer(role, 9);

            _curEffectId = SpellDefault.GetWeaponEffect(sex, quality);

            // Only sex 1, 2 and 3 are cached; any other value returns an object with an empty name
            // that no field keeps.
            if (sex == 1)
            {
                _man = role;
            }
            else if (sex == 2)
            {
                _woman = role;
            }
            else if (sex == 3)
            {
                _barbarian = role;
            }

            return role;
        }

        private GameObject createEffect(GameObject parent, int sex)
        {
            var effect = DisplayUtils.CreateUiToParent("VFX/u_rf", parent.transform);
            // The fixed name is what ShowRole and ShowGodHead look up with Find("u_rf").
            effect.name = "u_rf";

            effect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            effect.transform.localRotation = Quaternion.Euler(0, 180, 0);
            return effect;
        }

        void Awake()
        {
            _roleParentTf = this.transform;
        }

        #region 神域首冠
        /// <summary>
        /// Values other than 1 and 2 are treated as 1. Hides the other god head and all normal
        /// models, places the chosen one at pos, resets this transform to the local origin and
        /// hides the u_rf effect; _cuerRole is left as it was.
        /// </summary>
        public void ShowGodHead(int sex, Vector3 pos)
        {
            if (sex != 1 && sex != 2)
            {
                sex = 1;
            }

            GameObject goTemp;
            GameObject other;
            if (sex == 1)
            {
                goTemp = _godheadman;
                other = _godheadwoman;
            }
            else
            {
                goTemp = _godheadwoman;
                other = _godheadman;
            }
            if (goTemp == null)
            {
                goTemp = this.CreateGodGead(sex, pos);
            }
            else
            {
                goTemp.gameObject.SetActive(true);
            }

            if (other != null)
            {
                other.gameObject.SetActive(false);
            }

            if (_man != null)
            {
                _man.gameObject.SetActive(false);
            }

            if (_woman != null)
            {
                _woman.gameObject.SetActive(false);
            }
            if (_barbarian != null)
            {
                _barbarian.gameObject.SetActive(false);
            }

            goTemp.transform.rotation = Quaternion.Euler(0, 160, 0);
            goTemp.transform.localPosition = pos;
            this.transform.localPosition = Vector3.zero;
            if (this._roleParentTf.transform.Find("u_rf") != null)
            {
                this._roleParentTf.transform.Find("u_rf").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Like CreateRole but with eternal, likewise and weaponId all 0, so artifact 0 is looked
        /// up for wing and weapon at quality 0. The mesh must sit at Model/warrior for sex 1 or
        /// Model/woman otherwise, and each of its materials gets _Alpha 0.5. The effect id is
        /// always computed for sex 1.
        /// </summary>
        private GameObject CreateGodGead(int sex, Vector3 pos)
        {
            var str = sex == 1 ? "man_gold" : "woman_gold";
            var role = new GameObject(str);
            var unit = role.AddComponent<Unit>();
            unit.Transform.SetParent(_roleParentTf, true);

            var unitInfo = new UnitInfo();
            unitInfo.sex = sex;
            unitInfo.camp = 1;
            unitInfo.lv = 10;
            unitInfo.type = str;
            unitInfo.hp = 100;

            unitInfo.eternal = 0;
            unitInfo.weaponId = 0;
            unitInfo.likewise = 0;

            unit.Initialize(unitInfo, true, true);

            var heavyVO = unitInfo.eternal == -1 ? new ArtifactVO() { level = 10 } : Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.eternal);
            unit.Equipments.InitializeWing(heavyVO, unit);

            var spiritVO = unitInfo.eternal == -1 ? new ArtifactVO() { level = 10 } : Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.likewise);

            var quality = unitInfo.weaponId == 0 ? 0 : Singleton<StaticHttpData>.Instance.GetItem(unitInfo.weaponId).quality;
            unit.Equipments.InitializeWeapon(new EquipmentInfo(spiritVO, quality), unit);

            unit.GetComponent<UnitAnimation>().PlayStand();

            role.transform.localPosition = pos;

            var collider = role.AddComponent<CapsuleCollider>();
            collider.center = new Vector3(0, 1.9f, 0);
            collider.radius = 1.38f;
            collider.height = 4.44f;

            Material[] mats;
            if (sex == 1)
            {
                mats = role.transform.Find("Model/warrior").GetComponent<SkinnedMeshRenderer>().materials;
            }
            else
            {
                mats = role.transform.Find("Model/woman").GetComponent<SkinnedMeshRenderer>().materials;
            }

            foreach (Material mat in mats)
            {
                mat.SetFloat("_Alpha", 0.5f);
            }

            role.AddComponent<RoleRotate>();

            DisplayUtils.SetGameObjectLayer(role, 9);

            _curEffectId = SpellDefault.GetWeaponEffect(1, quality);

            if (sex == 1)
            {
                _godheadman = role;
            }
            else
            {
                _godheadwoman = role;
            }

            return role;
        }

        /// <summary>
        /// Leaves the normal models untouched.
        /// </summary>
        public void HideGodHead()
        {
            if (_godheadman != null)
            {
                _godheadman.SetActive(false);
            }

            if (_godheadwoman != null)
            {
                _godheadwoman.SetActive(false);
            }
        }
        #endregion
    }

}
