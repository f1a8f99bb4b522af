/*
 * Screen for upgrading one god head. It shows the god head's stats and 3D model, plus one of two
 * panels: the star-up panel (progress bar, item cost, auto-advance buttons), or, once stars reach
 * the maximum, the advance panel (cost, success chance, quality-framed item icon). ShowGodHead
 * picks the panel. UpdateGodHead and SetProgress refresh the star-up panel and animate gains when
 * isChange is true. SetGodHeadInfo refreshes the stats and hands the model to the UI3DCamera. The
 * auto-advance state is read from the GodHeadController, which is told to stop when the screen
 * hides.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Connector.SocketIO;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Otherplayerinfo;
using Galletor.Hunter.Controller.Rank;
using Galletor.Hunter.Controller.Role;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Events;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.NetworkMessage;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Otherplayerinfo;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Role;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Abrade;
using Galletor.Hunter.View.Formation;
using Galletor.Hunter.View.Rank;
using Galletor.Hunter.View.Role;
using UVScript.Runtime;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Develop;
using Galletor.Hunter.Model.Develop;
using Galletor.Hunter.View.Develop;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.New;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Addition;

namespace Galletor.Hunter.View.Attribute
{ 
    [RequirePrefab("GUI/Attribute/GodHeadView")]
    public class GodHeadView : SceneBase
    {
        public Button Btn_Return;
        public Text Txt_Fighting;
        public Text Txt_Defense;
        public Text Txt_Life;
        public ImgStrView Isv_power;
        public ImgStrView Isv_Add;
        public UVImage UVI_GodHeadAdvanceLevel;
        public GameObject GO_StarList;
        public Slider Slider_Progress;
        public Text Txt_Progress;
        public Text Txt_Consume;
        public Text Txt_AdvanceText;
        public Toggle Toggle_AutoBuy;
        public Button Btn_StarUp;
        public Button Btn_Advance;
        public Button Btn_AutoAdvance;
        public Button Btn_StopAutoAdvance;

        private Vector3      _isvAddInitPosition;
        private GodHeadVO    _godHead = null;
        private UI3DCamera   _ui3dCamera = null;
        /// <summary>
        /// Found by a scene search on first access, then cached.
        /// </summary>
        private UI3DCamera ui3dCamera
        {
            get
            {
                return _ui3dCamera ?? (_ui3dCamera = UnityEngine.Object.FindObjectOfType<UI3DCamera>());
            }
        }


        /// <summary>
        /// Loads the localised toggle label, the level texture and the button label sprites once,
        /// from paths resolved through ResourceManager.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Toggle_AutoBuy.transform.Find("Label").GetComponent<Text>().text = LanguageSystem.Instance.getText("GodHeadView", "autobuy");


            string uvUIPath = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            UVI_GodHeadAdvanceLevel.GetComponent<RawImage>().texture = Resources.Load<Texture>(uvUIPath);

            string starstarPromptPath;
            starstarPromptPath = ResourceManager.GetPath(false, true, "Attribute/zi-fanhui");
            CachedTransform.Find("ReturnBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(starstarPromptPath);

            starstarPromptPath = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(starstarPromptPath);

            starstarPromptPath = ResourceManager.GetPath(false, true, "Martial/zi_shengxing");
            CachedTransform.Find("Bottom2/StarUpBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(starstarPromptPath);

            starstarPromptPath = ResourceManager.GetPath(false, true, "Forge/zi-jinjie-red");
            CachedTransform.Find("Bottom2/AdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(starstarPromptPath);

            starstarPromptPath = ResourceManager.GetPath(false, true, "Martial/zi_zidongshengxing");
            CachedTransform.Find("Bottom2/AutoAdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(starstarPromptPath);

            starstarPromptPath = ResourceManager.GetPath(false, true, "Martial/zi_tingzhishengxing");
            Btn_StopAutoAdvance.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(starstarPromptPath);

            


        }

        #region override
        /// <summary>
        /// Auto-advance is stopped on hide. The 3D model is released only if the camera field was
        /// already set, because OnHide reads the field, not the searching property.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();
            ((GodHeadController)Controller).StopAutoAdvance();
            if (_ui3dCamera)
            {
                _ui3dCamera.HideGodHead(this);
            }
        }
        #endregion

        #region public function
        /// <summary>
        /// Entry point. The floating add label is hidden, and its layout position is saved here
        /// before any tween moves it, because UpdateGodHead resets it to this position each time. A
        /// god head whose star equals maxstar gets the advance panel, otherwise the star-up panel,
        /// and only then is the screen shown.
        /// </summary>
        public void ShowGodHead(GodHeadVO godHead)
        {
            Isv_Add.gameObject.SetActive(false);
            _isvAddInitPosition = Isv_Add.transform.localPosition;
            _godHead = godHead;
            if (_godHead.godHood.star == _godHead.godHood.maxstar)
            {
                ShowAdvance();
            }
            else
            {
                ShowLvUp();
            }
            this.Show();
        }
        /// <summary>
        /// Resets the star-up button to its normal material and enabled state on every call, since
        /// an earlier call may have greyed it. Only one of the auto and stop buttons is shown,
        /// chosen by the controller's auto-advance flag.
        /// </summary>
        public void ShowLvUp()
        {
            Txt_AdvanceText.gameObject.SetActive(false);
            Slider_Progress.gameObject.SetActive(true);
            Btn_StarUp.gameObject.SetActive(true);
            Btn_StarUp.GetComponent<Image>().material = null;
            Btn_StarUp.interactable = true;

            bool isAuto = ((GodHeadController)Controller).IsAutoAdvance;
            Btn_AutoAdvance.gameObject.SetActive(!isAuto);
            Btn_StopAutoAdvance.gameObject.SetActive(isAuto);
            Btn_Advance.gameObject.SetActive(false);
            Toggle_AutoBuy.gameObject.SetActive(true);


            // Clears the progress tips button's listeners; none are added back here.
            Slider_Progress.transform.Find("ProgressTips").GetComponent<Button>().onClick.RemoveAllListeners();

            this.UpdateGodHead(false);

            //部件
            this.SetGodHeadInfo();
            // With no GodHeadUP entry for the current ini_id and lv, the star-up button gets the
            // grey material and is disabled.
            GodHeadUP godHeadUp = StaticHttpData.Instance.GetGodHeadLvById(_godHead.godHood.ini_id, _godHead.godHood.lv);
            if (godHeadUp == null)
            {
                Material material = Resources.Load<Material>("Materials/Grey Material");
                Btn_StarUp.GetComponent<Image>().material = material;
                Btn_StarUp.interactable = false;
            }
        }

        /// <summary>
        /// Fills the stars, level, power and stats, then picks a pose for the model. A level of 0
        /// is shown as 1 on the level image.
        /// </summary>
        private void SetGodHeadInfo()
        {
            SetStar();
            int lv = _godHead.godHood.lv;
            if (lv==0) 
            {
                lv = 1;
            }
            UVI_GodHeadAdvanceLevel.SetCur(lv);
            Isv_power.SetValue(_godHead.Power,false);
            Txt_Fighting.text = _godHead.godHood.attack.ToString();
            Txt_Defense.text = _godHead.godHood.armor.ToString();
            Txt_Life.text = _godHead.godHood.hp.ToString();

            // Default pose for any ini_id not listed below: this position, a 180 degree turn about
            // the vertical axis, and scale 1. Each listed id overrides only the angle and the
            // scale.
            Vector3 po = new Vector3(0, -0.4f, 12.5f);
            Quaternion qu = Quaternion.AngleAxis(180, Vector3.up);
            float sc = 1;
            switch (_godHead.godHood.ini_id)
            {
                case 1001://战神
                    qu = Quaternion.AngleAxis(176, Vector3.up);
                    sc = 0.9f;
                    break;
                case 2001://雷神
                    qu = Quaternion.AngleAxis(185, Vector3.up);
                    sc = 0.8f;
                    break;
                case 3001://雅典娜
                    qu = Quaternion.AngleAxis(200, Vector3.up);
                    sc = 0.6f;
                    break;
                case 4001://海皇
                    qu = Quaternion.AngleAxis(182, Vector3.up);
                    sc = 0.6f;
                    break;
                case 5001://阿波罗
                    qu = Quaternion.AngleAxis(167, Vector3.up);
                    sc = 0.85f;
                    break;
                case 6001://狄安娜
                    qu = Quaternion.AngleAxis(170, Vector3.up);
                    sc = 0.8f;
                    break;
                case 7001://哈迪斯
                    qu = Quaternion.AngleAxis(180, Vector3.up);
                    sc = 0.6f;
                    break;
                case 8001://潘多拉
                    qu = Quaternion.AngleAxis(185, Vector3.up);
                    sc = 0.8f;
                    break;
            }

            GodHeadStar star = StaticHttpData.Instance.GetGodHeadStarByIniId(_godHead.godHood.ini_id, 1, 1);
            GodHeadConfVO gh = StaticHttpData.Instance.GetGodHeadByIniId(_godHead.godHood.ini_id);
            // The model name comes from the controller and is passed to the 3D camera together
            // with the pose chosen above.
            string m = GodHeadController.Instance.GetGodHeadModel(_godHead.godHood);
            ui3dCamera.ShowGodhead(m, po, qu, sc, this, 1);

        }

        /// <summary>
        /// Lights the first star children and sets the rest, up to index 9, to the empty star, so
        /// GO_StarList needs at least ten children. Example: star 3 lights children 0 to 2 and
        /// empties 3 to 9.
        /// </summary>
        private void SetStar()
        {
            for (int i = 0; i < _godHead.godHood.star; ++i)
            {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_star");
            }
            for (int i = _godHead.godHood.star; i < 10; ++i)
            {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_noStar");
            }
        }

        /// <summary>
        /// Refreshes the star-up cost, the progress bar and the stars. The cost and the target exp
        /// come from the config for the next star (star + 1) at the current lv. When isChange is
        /// true, the progress animates and a floating +10 label rises from its saved position.
        /// </summary>
        public void UpdateGodHead(bool isChange)
        {

            GodHeadStar starInfo = StaticHttpData.Instance.GetGodHeadStarByIniId(_godHead.godHood.ini_id, _godHead.godHood.lv, _godHead.godHood.star + 1);
            ItemVO lvUpProp = StaticHttpData.Instance.GetItem(ItemIdEnum.GodHeadLvUP);
            int itemCount = PackageModel.Instance.GetItemNumById(lvUpProp.itemId, true);
            // Green when the owned count covers the cost, red when it falls short; owning 5
            // against a num of 8 gives red.
            string numberColorChange = "#00ff00";
            if (itemCount < starInfo.num)
            {
                numberColorChange = "#ff0000";
            }
            //数量
            CachedTransform.Find("Bottom2/consumebg/Image").GetComponent<Image>().sprite = Resources.Load("icon/" + lvUpProp.icon, typeof(Sprite)) as Sprite;
            CachedTransform.Find("Bottom2/consumebg/Image").GetComponent<Image>().SetNativeSize(); ;
            // Arguments to the consume template: item name, owned count, required count, colour.
            Txt_Consume.text = LanguageSystem.Instance.getReplaceTxt("GodHeadView", 
                "consume", lvUpProp.name, itemCount, starInfo.num, numberColorChange);
            //进度条
            SetProgress(_godHead.godHood.exp, starInfo.star_exp, isChange);

            if (isChange)
            {

                // Kills a rise that is still running, so the new rise starts from the saved
                // position.
                if (_addTweener != null && _addTweener.IsPlaying())
                {
                    _addTweener.Kill();
                }
                Isv_Add.transform.localPosition = _isvAddInitPosition;
                Isv_Add.gameObject.SetActive(true);
                Isv_Add.SetValue(10);

                // Rises 60 units over 0.6 seconds at constant speed, then hides itself.
                _addTweener = Isv_Add.GetComponent<Transform>().DOLocalMoveY(_isvAddInitPosition.y + 60, 0.6f).SetEase(Ease.Linear);
                _addTweener.OnComplete(() => { Isv_Add.gameObject.SetActive(false); });

               
            }
            SetStar();
            // The buttons are re-synced because auto-advance can change between refreshes.
            bool isAuto = ((GodHeadController)Controller).IsAutoAdvance;
            Btn_AutoAdvance.gameObject.SetActive(!isAuto);
            Btn_StopAutoAdvance.gameObject.SetActive(isAuto);
        }
        /// <summary>
        /// isChange 属性是否发生过改变
        /// </summary>
        /// <param name="current">当前阶级的经验值</param>
        /// <param name="max">升级经验值</param>
        /// <param name="isChange"></param>
        public void SetProgress(double current, double max, bool isChange)
        {
            // A max of zero shows an empty bar and fixed text, and also avoids the division below.
            if (max == 0)
            {
                Slider_Progress.value = 0;
                Txt_Progress.text = LanguageSystem.Instance.getText("GodHeadView", "Txt_Progress");
            }
            else
            {

                // The fraction of the star that is filled: exp 30 of 120 gives 0.25.
                float percent = (float)(current / max);
                if (isChange)
                {
                    // A near-zero fraction after a change means the exp has reset because a star
                    // was gained. The new star's effect plays, the bar fills to 1 and then snaps
                    // to the new fraction, and power is updated with its animation flag set.
                    if (percent < 0.000001f)
                    {
                        SetStarLvUPEffect();
                        Slider_Progress.DOValue(1, 0.6f).OnComplete(() => { Slider_Progress.value = percent; });
                        Isv_power.SetValue(_godHead.Power, true);
                    }
                    else if (percent > Slider_Progress.value)
                    {
                        // Only a rise is animated; any other non-zero change leaves the bar where
                        // it is.
                        Slider_Progress.DOValue(percent, 0.6f);
                    }
                   

                }
                else
                {
                    Slider_Progress.value = percent;
                }
                // The next-star config is looked up again, so the text shows that config's
                // star_exp, not the max argument.
                GodHeadStar starInfo = StaticHttpData.Instance.GetGodHeadStarByIniId(_godHead.godHood.ini_id, _godHead.godHood.lv, _godHead.godHood.star + 1);
                Txt_Progress.text = LanguageSystem.Instance.getReplaceTxt("GodHeadView", "Txt_Progress_value", current, starInfo.star_exp);

            }


        }
        /// <summary>
        /// Switches to the advance panel used once stars reach maxstar: the progress, star-up and
        /// auto controls are hidden and only the advance button is shown.
        /// </summary>
        public void ShowAdvance()
        {
            Txt_AdvanceText.gameObject.SetActive(true);
            Slider_Progress.gameObject.SetActive(false);
            Btn_StarUp.gameObject.SetActive(false);
            Btn_AutoAdvance.gameObject.SetActive(false);
            Btn_StopAutoAdvance.gameObject.SetActive(false);
            Btn_Advance.gameObject.SetActive(true);
            Toggle_AutoBuy.gameObject.SetActive(false);
            //部件
            this.SetGodHeadInfo();
            this.SetAdvanceInfo();
        }

        private void SetAdvanceInfo()
        {
            // No GodHeadUP entry for the current lv means there is no further advance, so the cost
            // panel and the advance button are hidden and the text is cleared.
            GodHeadUP info = StaticHttpData.Instance.GetGodHeadLvById(_godHead.godHood.ini_id, _godHead.godHood.lv);
            if (info == null)
            {
                CachedTransform.Find("Bottom2/consumebg").gameObject.SetActive(false);
                Btn_Advance.gameObject.SetActive(false);
                Txt_Consume.text = string.Empty;
                return;
            }
            CachedTransform.Find("Bottom2/consumebg").gameObject.SetActive(true);
            Btn_Advance.gameObject.SetActive(true);
            ItemVO consume = StaticHttpData.Instance.GetItem(info.item_id);
            int itemCount = PackageModel.Instance.GetItemNumById(consume.itemId, true);
            // Same green or red rule as the star-up cost, checked against info.num.
            string numberColorChange = "#00ff00";
            if (itemCount < info.num)
            {
                numberColorChange = "#ff0000";
            }
            Txt_Consume.text = LanguageSystem.Instance.getReplaceTxt("GodHeadView", "consume", consume.name, itemCount, info.num, numberColorChange);

         
            Txt_AdvanceText.text = LanguageSystem.Instance.getReplaceTxt("GodHeadView", "advance_probability", info.chance);
            CachedTransform.Find("Bottom2/consumebg/Image").GetComponent<Image>().sprite = Resources.Load("icon/" + consume.icon, typeof(Sprite)) as Sprite;
            CachedTransform.Find("Bottom2/consumebg/Image").GetComponent<Image>().SetNativeSize();
            //icon底板
            GameObject itemBg = CachedTransform.Find("Bottom2/consumebg").gameObject;
            //特效
            UIUVEffectItem effectItem = itemBg.GetComponent<UIUVEffectItem>();
            // Any earlier effect on the frame is destroyed first, so refreshing does not stack
            // effects.
            if (effectItem != null)
            {
                effectItem.DestoryEffect();
            }
            // Quality picks the frame sprite. Qualities 1 and 2 only change the frame; 3 to 5 also
            // set up an animated effect; any other value leaves the frame as it was.
            switch (consume.quality)
            {
                case 1:
                    itemBg.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    itemBg.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    itemBg.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
                case 4:
                    itemBg.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
                case 5:
                    itemBg.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1, 1f), 25, 14, true);
                    break;
                default:
                    break;
            }

            // Listeners are cleared first because this runs on every refresh and would otherwise
            // pile up duplicates. A tap opens the tips for one unit of the consume item.
            itemBg.GetComponent<Button>().onClick.RemoveAllListeners();
            itemBg.GetComponent<Button>().onClick.AddListener(() =>
            {
                PackageInfoVO pi = new PackageInfoVO();
                pi.itemId = consume.itemId;
                pi.num = 1;
                DialogSystem.Instance.ShowItemTipsDialog(pi);
            });
        }


        /// <summary>
        /// State for CreateEffect: the current effect instance and its callback. A new call
        /// replaces both.
        /// </summary>
        private GameObject UIEffect;
        private System.Action EffectCallBack;
        private Tweener _addTweener;
        //显示UI特效
        public void CreateEffect(string VFXPath, GameObject parent, System.Action CallBack = null)
        {
            // Instantiates the prefab at VFXPath, parents it if a parent is given, and resets its
            // local transform so it sits at the parent's origin with unit scale.
            UnityEngine.Object o = Resources.Load(VFXPath);
            UIEffect = UnityEngine.Object.Instantiate(o) as GameObject;
            EffectCallBack = CallBack;
            if (parent != null)
            {
                UIEffect.transform.SetParent(parent.transform);
            }
            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;

            // The effect is removed after its ParticleSystem duration. The null check skips the
            // removal if DestoryEffect has already run.
            float delay = UIEffect.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(delay, () =>
            {
                if (UIEffect == null)
                {
                    return;
                }
                DestoryEffect();
            });
        }

        /// <summary>
        /// Destroys the effect, clears the field and runs the callback once, then clears the
        /// callback so a later call does not repeat it.
        /// </summary>
        public void DestoryEffect()
        {
            UnityEngine.Object.Destroy(UIEffect);
            UIEffect = null;
            if (EffectCallBack != null)
            {
                EffectCallBack();
            }
            EffectCallBack = null;
        }
        /// <summary>
        /// Plays the star effect on the newest lit star; with star 4 it targets child 3. It uses
        /// MartialController's CreateEffect, not the one in this class.
        /// </summary>
        private void SetStarLvUPEffect()
        {

            MartialController.Instance.CreateEffect("VFX/u_shengestar", GO_StarList.transform.GetChild(_godHead.godHood.star - 1).gameObject);
        }
        #endregion
    }
}
