/*
 * The main heads-up view. While it is shown, it mirrors UserModel onto the name, level, currency,
 * head icon, VIP and experience widgets, and OnShow subscribes updateUserInfo to userVOChanged
 * until OnHide removes it. OnShow also greys or restores the adventure button by comparing the
 * player's level with the lowest unlock level among six modules. Awake swaps in the button label
 * sprites. ShowLevelUpEffect and ShowBattleGet place temporary prefabs under the view and destroy
 * them after a particle duration or a move-and-fade tween.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.CommonDefine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Battle;
using Galletor.Hunter.Controller.Network;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.ModuleBase;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.HUD
{
    [RequirePrefab("GUI/HUD/HUDView")]
	public class HUDView : MonoView {
        /// <summary>
        /// The public Button, GameObject and widget fields are Unity-serialized references that the
        /// prefab assigns in the inspector.
        /// </summary>
        public Button Btn_Index; //首页
        public Button Btn_Friends; //好友
        public Button Btn_Attribut; //属性
        public Button Btn_Martial; //武学
        public Button Btn_Package; //包裹
        public Button Btn_GodHead; //神器
        public Button Btn_Combat; //战斗
        public Button Btn_Activity; //活动
        public Button Btn_Adventure;//奇幻冒险
        public Button Btn_Fuben;//主城
        public Button Btn_Society;//军团
        public Button Btn_Recharge;//冲值
        public Button Btn_Recharge2;//冲值2
        public Button Btn_Task;//任务
        public Button Btn_Head;
        public GameObject GO_TopBtns;
        public GameObject GO_PlayerBar;

        public GameObject GO_Bottom;

        public GiftWaveView GO_Gift;
        public Button FirstRechargeBtn;

        public Button SpecialBtn;


        public Button RedBagButton;
        public Button BuyGoldBtn;

        /// <summary>
        /// Rebuilds every player widget from _userModel. Because it is the userVOChanged handler
        /// while the view is shown, each model change refreshes the whole bar.
        /// </summary>
        void updateUserInfo()
        {
            // An empty society name shows the localized "HUDView"/"SocietyName" text instead. Any
            // other name is wrapped in brackets, so "Wolves" becomes "【Wolves】".
            Txt_SocietyName.text = _userModel.SocietyName == string.Empty ? Singleton<LanguageSystem>.Instance.getReplaceTxt("HUDView", "SocietyName", _userModel.SocietyName) : "【" + _userModel.SocietyName + "】";
			Txt_PlayerName.text = _userModel.UserName;
            Txt_Level.text = string.Format("Lv{0}", _userModel.Level);
		    Txt_Coin.text = _userModel.Gold.ToString();
			Txt_Diamond.text = _userModel.Diamond.ToString();

            string path= string.Empty;
            // Sex values 1, 2 and 3 choose the man, woman and barbarian icons; any other value
            // falls back to the man icon.
            switch (Singleton<UserModel>.Instance.Sex)
            {
                case 1:
                    path = "icon/man_74";
                    break;
                case 2:
                    path = "icon/woman_74";
                    break;
                case 3:
                    path = "icon/barbarian_74";
                    break;
                default:
                    path = "icon/man_74";
                    break;
            }
            // Resources.Load returns null when no asset is at the path, which leaves HeadIcon
            // without a sprite.
            HeadIcon.sprite = Resources.Load(path, typeof(Sprite)) as Sprite;

            SetExpProgress(_userModel.Exp, _userModel.MaxExp);

            //VIP
			ISV_Vip.SetValue(_userModel.Viplv.ToString(), ImgStrView.PivotType.Left);

            //玩家ID
            CachedTransform.Find("PlayerBar/ID/ID").GetComponent<Text>().text = _userModel.Uid;
		}

        public Text Txt_PlayerName;

        public Text Txt_SocietyName;

		public Text Txt_Level;

		public Text Txt_Coin;

		public Text Txt_Diamond;

        public Image HeadIcon;

	    public Slider Slider_Exp;

	    public Text Txt_ExpProgress;

		/// <summary>
		/// Holds the max passed to the last SetExpProgress call that had a nonzero max. It starts
		/// at 0, so the first such call always takes the level-change animation.
		/// </summary>
		double _maxExp;

		readonly UserModel _userModel = Singleton<UserModel>.Instance;

		public ImgStrView ISV_Vip;
        public Image Img_HeadIcon;

		public Text NoticeText;

		/// <summary>
		/// The HUD is refreshed before subscribing, so it is correct even if no change event
		/// arrives. Each OnShow must be paired with an OnHide, because a second += would add a
		/// duplicate handler and run the refresh twice per change.
		/// </summary>
		protected override void OnShow() {
			base.OnShow();
		    updateUserInfo();
            SetHudBtn();
            _userModel.userVOChanged += updateUserInfo;
        }



		protected override void OnHide() {
			base.OnHide();
			_userModel.userVOChanged -= updateUserInfo;
		    // This also removes TopMuiController.showPowerMsg from the same event. Removing a
		    // delegate that is not in the invocation list does nothing.
		    Singleton<UserModel>.Instance.userVOChanged -= Singleton<TopMuiController>.Instance.showPowerMsg;
        }

		/// <summary>
		/// Three cases. A max of 0 resets the bar and shows "0%". A max equal to the previous one
		/// tweens the bar to current/max over 1 s. A new max (the first call, or after a level-up)
		/// fills the bar to full in 0.3 s, snaps it to empty, then fills to current/max in 0.7 s.
		/// Example: previous max 100, now current 20 and max 200: the bar runs to 1, resets, then
		/// rises to 0.1.
		/// </summary>
		public void SetExpProgress(double current, double max) {
			string progressStr = string.Empty;
			// This guard keeps the divisions below from running with a zero max. _maxExp is left
			// unchanged here.
			if (max == 0)
            {
				Slider_Exp.value = 0f;
				progressStr = "0%";
			}
		    else if (_maxExp == max)
		    {
                Slider_Exp.DOValue((float)(current / max), 1f).OnUpdate (() =>
                {
                    
                });
		    }
			else {
				// The new max is recorded before the tween starts, so a following call with the
				// same max takes the simple 1 s path.
				_maxExp = max;
                int _lv = Singleton<UserModel>.Instance.Level;
				Slider_Exp.DOValue(1, 0.3f).OnComplete(() => {
				    Slider_Exp.value = 0f;
                    Slider_Exp.DOValue((float) (current/max), 0.7f).OnUpdate(() =>
                    {
                        
                    });
				});
            }

            if (max != 0)
            {
                // The percentage has two decimals; current 37 with max 150 gives "24.67%". The
                // text is set at once, while the bar is still animating.
                progressStr = string.Format("{0:f2}%", current / max * 100f);
            }

            Txt_ExpProgress.text = progressStr;
		}

        

        /// <summary>
        /// Spawns the VFX/u_lvup prefab under the HUD and destroys it once its ParticleSystem
        /// duration has passed, then invokes the callback if one was given. The prefab's root must
        /// carry a ParticleSystem, or the duration lookup throws.
        /// </summary>
        public void ShowLevelUpEffect(Action callback)
        {
            UnityEngine.Object obj = Resources.Load(("VFX/u_lvup"));

            GameObject VFX = Instantiate(obj) as GameObject;

            // SetParent keeps the world transform by default, so the local scale, position and
            // rotation are reset afterwards to centre the effect on the HUD at unit scale.
            VFX.transform.SetParent(this.transform);

            VFX.transform.localScale = Vector3.one;

            VFX.transform.localPosition = Vector3.zero;

            VFX.transform.localEulerAngles = Vector3.zero;

            float delay = VFX.GetComponent<ParticleSystem>().duration;

            M6Main.Instance.DelayExecute(delay, () =>
            {
                Destroy(VFX);
                if (callback != null)
                {
                    callback();
                }
                
            });
            
        }

        /// <summary>
        /// The floating text starts at (-30, -10) and rises to (-30, 40) in 0.7 s. It then waits
        /// 0.5 s, fades out over 0.5 s and is destroyed, about 1.7 s after it appears.
        /// </summary>
        public void ShowBattleGet(string text)
        {
            UnityEngine.Object obj = Resources.Load(("GUI/HUD/HUDShowText"));

            GameObject VFX = Instantiate(obj) as GameObject;

            VFX.transform.SetParent(this.transform);

            VFX.transform.localScale = Vector3.one;

            VFX.transform.localPosition = new Vector3(-30,-10,0);

            VFX.transform.localEulerAngles = Vector3.zero;

            VFX.GetComponent<Text>().text = text;

            VFX.transform.DOLocalMove(new Vector3(-30,40,0),0.7f).OnComplete(() =>
            {
                VFX.GetComponent<Text>().DOFade(0,0.5f).SetDelay(0.5f).OnComplete(()=>
                {
                    Destroy(VFX);
                });
            });
        }

        public object EndlessView
        {
            get;
            internal set;
        }

        /// <summary>
        /// The adventure button unlocks at the lowest of six module unlock levels. Example: with
        /// unlock levels 10, 15, 8, 20, 12 and 30 the threshold is 8, so level 7 greys the button
        /// and level 8 restores it.
        /// </summary>
        public void SetHudBtn()
        {
            int _userLevel=Singleton<UserModel>.Instance.Level;
            int conditionLevel =Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Tower).unlock_lv;
            conditionLevel = Math.Min(conditionLevel, Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Questions).unlock_lv);
            conditionLevel = Math.Min(conditionLevel, Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Endless).unlock_lv);
            conditionLevel = Math.Min(conditionLevel, Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv);
            conditionLevel = Math.Min(conditionLevel, Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv);
            conditionLevel = Math.Min(conditionLevel, Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Abattoir).unlock_lv);
            if (_userLevel< conditionLevel)
            {
              // GetComponentsInChildren includes the button's own Image, but by default only
              // active children, so images that are inactive now keep their old material.
              Image[] _imgs= Btn_Adventure.GetComponentsInChildren<Image>();
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                for (int i = 0; i < _imgs.Length; i++)
                {
                    _imgs[i].material = mat;
                }
                Btn_Adventure.GetComponent<Image>().material = mat;
            }
            else
            {
                // When huanjing_guide is set, the pulsing highlight starts on the "AlfaImage"
                // child. This needs a HUDclick component on the button and an AlfaImage child
                // under it.
                if (AdventureController.Instance.huanjing_guide)
                {
                    Btn_Adventure.GetComponent<HUDclick>().ShowAlfaImage(Btn_Adventure.transform.Find("AlfaImage").GetComponent<Image>());
                }
                Image[] _imgs = Btn_Adventure.GetComponentsInChildren<Image>();
                for (int i = 0; i < _imgs.Length; i++)
                {
                    // A null material makes each Image fall back to the default UI material, which
                    // undoes the grey.
                    _imgs[i].material = null;
                }
                Btn_Adventure.GetComponent<Image>().material = null;
            }
        }

         /// <summary>
         /// The base Awake runs first, then the exp bar is zeroed so the first SetExpProgress
         /// animates up from empty. The sprite paths are relative to this view, under
         /// HUDTopBtns/TopGrid and Bottom.
         /// </summary>
         protected override void Awake()
         {
             base.Awake();
             Slider_Exp.value = 0f;
             string path = ResourceManager.GetPath(false, true, "HUD/icon_shouchong");

             path = ResourceManager.GetPath(false, true, "HUD/zi_shejiao");
             this.transform.Find("HUDTopBtns/TopGrid/FriendsBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-chongzhi");
             this.transform.Find("HUDTopBtns/TopGrid/RechargeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-bangpai");
             this.transform.Find("HUDTopBtns/TopGrid/FactionBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-huanjing");
             this.transform.Find("HUDTopBtns/TopGrid/AdventureBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-huodong");
             this.transform.Find("HUDTopBtns/TopGrid/ActivityBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-wuxue");
             this.transform.Find("Bottom/MartialBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-shouye");
             this.transform.Find("Bottom/IndexBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-baoguo");
             this.transform.Find("Bottom/PakageBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-shuxing");
             this.transform.Find("Bottom/AttributBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

             path = ResourceManager.GetPath(false, true, "HUD/zi-renwu");
             this.transform.Find("HUDTopBtns/TopGrid/TaskBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
         }
    }
}
