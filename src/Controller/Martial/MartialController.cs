/*
 * Drives a screen with four tabs, each a child panel under "bottom": MartialDetail,
 * RegulatingDetail, GodBody and TotemDetail. It asks the server for the skill point cap and
 * recovery interval, rebuilds the current point count from a server time, and hands both to the
 * MartialDetail panel. Every tab method follows the same pattern. A level gate shows a dialog and
 * stops; otherwise any running effect ends, the "Choose" marker moves to the new button, and one
 * panel is shown while the other three are hidden. Validator methods feed ShowIconTipsController
 * notice flags, and a one-shot particle effect is tracked through isShowEffect and UIEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Martial;
using System;
using Galletor.Hunter.Config;
using LitJson;

namespace Galletor.Hunter.Controller.Martial
{
    /// <summary>
    /// Holds the skill point state and the selected tab for the scene; MartialView supplies the
    /// buttons and the panel hierarchy through View.
    /// </summary>
    public class MartialController : BasicSceneController<MartialView>
    {
        /// <summary>
        /// Created when the type is first used, so the constructor's Skill.main request is sent at
        /// that moment rather than when the screen opens.
        /// </summary>
        private static readonly MartialController mInstance = new MartialController();
        public static MartialController Instance { get { return mInstance; } }

        /// <summary>
        /// Current skill points, copied from UserModel and then raised by SetPoint for the time
        /// that has passed.
        /// </summary>
        public int skill_point;
        /// <summary>
        /// As read from UserModel this is compared against server seconds; once SetPoint has
        /// credited elapsed time it holds the seconds left until the next point, or 0 at the cap.
        /// </summary>
        public int skill_point_ct;
        private int skill_max_points;
        private int skill_point_recover_time;
		/// <summary>
		/// Six colors indexed 0 to 5; the entry at index 4 is the midpoint of red and yellow, an
		/// orange.
		/// </summary>
		public static Color[] skillQuality = { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f), Color.red };
		
		/// <summary>
		/// True while an effect made by CreateEffect is alive; tab methods check it so the effect
		/// is destroyed before the panel switches.
		/// </summary>
		public bool isShowEffect = false;
		public Timer _Timer = null;
        /// <summary>
        /// Button currently showing its "Choose" marker; null until the first tab is selected,
        /// which is why each tab method checks it before hiding the old marker.
        /// </summary>
        private Button choose;
		
        /// <summary>
        /// Reads the cap and recovery interval from Skill.main and only then registers the four
        /// notice validators, so none of them is registered until a response arrives.
        /// </summary>
        public MartialController()
        {

            HTTP.json(Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=Skill.main", null, delegate(GameResponse ret2)
            {
                skill_point = UserModel.Instance.SkillPoint;
                skill_point_ct = UserModel.Instance.SkillPoint_ct;
                // The value must be a JSON number: ToJson turns it into its text form before
                // int.Parse reads it.
                skill_max_points = int.Parse(ret2.data["skill_max_points"].ToJson());
                skill_point_recover_time = int.Parse(ret2.data["skill_point_recover_time"].ToJson());


                // Each validator is keyed by the button name's enum text; UserVoRefresh and
                // UpdateMartialBtn later push results under the same keys.
                ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowHUDSkill);
                ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Martial_MartialBtn.ToString(), ValidateShowSkill);
                ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Martial_TotemBtn.ToString(), ValidateShowTotem);
                ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Martial_RegulatingBtn.ToString(), ValidateShowRegulating);
            });
        }
        /// <summary>
        /// Refetches the cap and interval on every opening, then credits elapsed points and builds
        /// the screen inside the response; the lock greying below is applied by Show itself, apart
        /// from the response.
        /// </summary>
        public override void Show() {
            HTTP.json(Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=Skill.main", null, delegate(GameResponse ret2)
            {
                skill_max_points = int.Parse(ret2.data["skill_max_points"].ToJson());
                skill_point_recover_time = int.Parse(ret2.data["skill_point_recover_time"].ToJson());
                skill_point = UserModel.Instance.SkillPoint;
                skill_point_ct = UserModel.Instance.SkillPoint_ct;
                // SetPoint must follow the two assignments above, since it divides by
                // skill_point_recover_time and caps at skill_max_points.
                SetPoint();
                creatMartialView();
            });
            // Each check compares the player's level with the module's unlock level; a locked
            // button gets the grey material on its own Image and its "icon" and "name" children,
            // an unlocked one gets null, which lets each Image fall back to its default UI
            // material.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
            {
                Material grey = (Material)Resources.Load("Materials/Grey Material");
                View.RegulatingBtn.GetComponent<Image>().material = grey;
                View.RegulatingBtn.transform.Find("icon").GetComponent<Image>().material = grey;
                View.RegulatingBtn.transform.Find("name").GetComponent<Image>().material = grey;
            }
            else
            {
                View.RegulatingBtn.GetComponent<Image>().material = null;
                View.RegulatingBtn.transform.Find("icon").GetComponent<Image>().material = null;
                View.RegulatingBtn.transform.Find("name").GetComponent<Image>().material = null;
            }

            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv)
            {
                Material grey = (Material)Resources.Load("Materials/Grey Material");
                View.UnderstandBtn.GetComponent<Image>().material = grey;
                View.UnderstandBtn.transform.Find("icon").GetComponent<Image>().material = grey;
                View.UnderstandBtn.transform.Find("name").GetComponent<Image>().material = grey;
            }
            else
            {
                View.UnderstandBtn.GetComponent<Image>().material = null;
                View.UnderstandBtn.transform.Find("icon").GetComponent<Image>().material = null;
                View.UnderstandBtn.transform.Find("name").GetComponent<Image>().material = null;
            }
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Totem).unlock_lv)
            {
                Material grey = (Material)Resources.Load("Materials/Grey Material");
                View.TotemBtn.GetComponent<Image>().material = grey;
                View.TotemBtn.transform.Find("icon").GetComponent<Image>().material = grey;
                View.TotemBtn.transform.Find("name").GetComponent<Image>().material = grey;
            }
            else
            {
                View.TotemBtn.GetComponent<Image>().material = null;
                View.TotemBtn.transform.Find("icon").GetComponent<Image>().material = null;
                View.TotemBtn.transform.Find("name").GetComponent<Image>().material = null;
            }
       }
       /// <summary>
       /// Opens the screen on the totem tab, then applies the same three lock greyings as Show;
       /// ToTotemDetail can stop early at the lock dialog, yet the greying below still runs.
       /// </summary>
       public void showtotems()
       {
           ToTotemDetail();
                    if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
                    {
                        Material grey = (Material)Resources.Load("Materials/Grey Material");
                        View.RegulatingBtn.GetComponent<Image>().material = grey;
                        View.RegulatingBtn.transform.Find("icon").GetComponent<Image>().material = grey;
                        View.RegulatingBtn.transform.Find("name").GetComponent<Image>().material = grey;
                    }
                    else
                    {
                        View.RegulatingBtn.GetComponent<Image>().material = null;
                        View.RegulatingBtn.transform.Find("icon").GetComponent<Image>().material = null;
                        View.RegulatingBtn.transform.Find("name").GetComponent<Image>().material = null;
                    }

                    if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv)
                    {
                        Material grey = (Material)Resources.Load("Materials/Grey Material");
                        View.UnderstandBtn.GetComponent<Image>().material = grey;
                        View.UnderstandBtn.transform.Find("icon").GetComponent<Image>().material = grey;
                        View.UnderstandBtn.transform.Find("name").GetComponent<Image>().material = grey;
                    }
                    else
                    {
                        View.UnderstandBtn.GetComponent<Image>().material = null;
                        View.UnderstandBtn.transform.Find("icon").GetComponent<Image>().material = null;
                        View.UnderstandBtn.transform.Find("name").GetComponent<Image>().material = null;
                    }
                    if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Totem).unlock_lv)
                    {
                        Material grey = (Material)Resources.Load("Materials/Grey Material");
                        View.TotemBtn.GetComponent<Image>().material = grey;
                        View.TotemBtn.transform.Find("icon").GetComponent<Image>().material = grey;
                        View.TotemBtn.transform.Find("name").GetComponent<Image>().material = grey;
                    }
                    else
                    {
                        View.TotemBtn.GetComponent<Image>().material = null;
                        View.TotemBtn.transform.Find("icon").GetComponent<Image>().material = null;
                        View.TotemBtn.transform.Find("name").GetComponent<Image>().material = null;
                    }
       }
       
        /// <summary>
        /// Shared tail of Show and ShowUnderstand: makes the view visible, sets the HUD to player
        /// bar plus bottom with no top buttons, and selects the skill tab, which needs the point
        /// fields already set.
        /// </summary>
        private void creatMartialView() 
        {  
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            MartialSuccess();


        }
        /// <summary>
        /// Same flow as Show, but after building the screen on the skill tab it switches straight
        /// to the GodBody tab; UnderstandBtn repeats the level check and may show the lock dialog
        /// instead.
        /// </summary>
        public void ShowUnderstand()
        {
            HTTP.json(Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=Skill.main", null, delegate(GameResponse ret2)
            {
                skill_max_points = int.Parse(ret2.data["skill_max_points"].ToJson());
                skill_point_recover_time = int.Parse(ret2.data["skill_point_recover_time"].ToJson());
                skill_point = UserModel.Instance.SkillPoint;
                skill_point_ct = UserModel.Instance.SkillPoint_ct;
                SetPoint();
                creatMartialView();
                UnderstandBtn(null);
            });
            // Same greying rule as Show, written through SetButtonMaterial: grey when the level is
            // below the unlock level, otherwise null.
            Material greyMaterial = (Material)Resources.Load("Materials/Grey Material");
            bool regulatingLocked = UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv;
            SetButtonMaterial(View.RegulatingBtn, regulatingLocked ? greyMaterial : null);
            bool understandLocked = UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv;
            SetButtonMaterial(View.UnderstandBtn, understandLocked ? greyMaterial : null);
            bool totemLocked = UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Totem).unlock_lv;
            SetButtonMaterial(View.TotemBtn, totemLocked ? greyMaterial : null);
        }

        /// <summary>
        /// Expects the button to have children named "icon" and "name" carrying Image components;
        /// Transform.Find returns null when such a child is not there.
        /// </summary>
        private void SetButtonMaterial(Button button, Material material)
        {
            button.GetComponent<Image>().material = material;
            button.transform.Find("icon").GetComponent<Image>().material = material;
            button.transform.Find("name").GetComponent<Image>().material = material;
        }

        //获取功法加点信息
        private void SetPoint()
        {
            // dis is the gap between skill_point_ct and server time. A negative value means that
            // moment passed |dis| seconds ago, and one point is earned per full
            // skill_point_recover_time. Example: interval 600, dis -1500, 3 of 10 points gives a
            // gain of 2. Points become 5, and skill_point_ct becomes 600 - 1500 % 600 = 300
            // seconds to the next point. When dis is 0 or positive both fields stay as read.
            int dis = skill_point_ct - (int)TimeManager.NowServer;
            if (dis < 0)
            {
                int ptGain = Math.Abs(dis) / skill_point_recover_time;
                // If the gain would pass the cap, points are clamped to skill_max_points and the
                // countdown is set to 0, so ValidateShowSkill registers no alarm.
                if (skill_point + ptGain > skill_max_points)
                {
                    skill_point = skill_max_points;
                    skill_point_ct = 0;
                }
                else
                {
                    skill_point += ptGain;
                    skill_point_ct = skill_point_recover_time - Math.Abs(dis) % skill_point_recover_time;
                }                  
            }
        }

        /// <summary>
        /// Selects the skill tab: shows MartialDetail, hides the other three panels, moves the
        /// marker and pushes the current point state to the panel; it does not refresh the point
        /// fields itself.
        /// </summary>
        private void MartialSuccess()
        {

            MartialDetail martialDetail = View.transform.Find("bottom/MartialDetail").GetComponent<MartialDetail>();
            martialDetail.gameObject.SetActive(true);
            View.transform.Find("bottom/RegulatingDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/GodBody").gameObject.SetActive(false);
            View.transform.Find("bottom/TotemDetail").gameObject.SetActive(false);
            if (choose != null)
            {
                choose.transform.Find("Choose").gameObject.SetActive(false);
            }
            choose = View.martialBtn;
            choose.transform.Find("Choose").gameObject.SetActive(true);
            martialDetail.ShowMartial(View.transform.Find("bottom"));
            martialDetail.SetSkillPoint(skill_point, skill_point_ct, skill_max_points, skill_point_recover_time);
            martialDetail.SetSkill();
        }



        /// <summary>
        /// Each tab button's GameObject gets its click handler through EventTriggerListener; the
        /// handlers do not use the GameObject they receive.
        /// </summary>
        protected override void OnBind(MartialView view)
        {
            base.OnBind(view);
            EventTriggerListener.Get(view.martialBtn.gameObject).onClick = OnMartialBtn;
            EventTriggerListener.Get(view.RegulatingBtn.gameObject).onClick = RegulatingBtn;
            EventTriggerListener.Get(view.UnderstandBtn.gameObject).onClick = UnderstandBtn;
            EventTriggerListener.Get(view.TotemBtn.gameObject).onClick = OnTotemBtn;
            
        }

        /// <summary>
        /// 武功页面点击
        /// </summary>
        public void OnMartialBtn(GameObject o)
        {
			// No level gate here, so the skill tab is always reachable; a running effect is ended
			// before the panel switch.
			if (isShowEffect)
			{
				MartialController.Instance.DestoryEffect();
			}
            MartialSuccess();
        }

        /// <summary>
        /// 图腾点击
        /// </summary>
        public void OnTotemBtn(GameObject o)
        {
            // When locked, the localized message gets the unlock level and the current tab and
            // marker are left as they are.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Totem).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(
                    string.Format(LanguageSystem.Instance.getText("MartialController", "ttgnkq"), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Totem).unlock_lv));
                return;
            }
			if (isShowEffect)
			{
				DestoryEffect();
			}
            TotemDetail totemDetail = View.transform.Find("bottom/TotemDetail").GetComponent<TotemDetail>();
            totemDetail.gameObject.SetActive(true);
            if (choose != null)
            {
                choose.transform.Find("Choose").gameObject.SetActive(false);
            }
            choose = View.TotemBtn;
            choose.transform.Find("Choose").gameObject.SetActive(true);
            View.transform.Find("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/GodBody").gameObject.SetActive(false);
            View.transform.Find("bottom/RegulatingDetail").gameObject.SetActive(false);
            // Init runs after the panel is active and the other panels are hidden.
            totemDetail.Init();
            
        }
        /// <summary>
        /// 打开图腾页
        /// </summary>
        public void ToTotemDetail()
        {
            // Unlike OnTotemBtn, this first shows the view and sets the HUD, so the screen opens
            // even when the level check then stops at the dialog; it also calls the panel's Awake
            // directly before Init.
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Totem).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(
                    string.Format(LanguageSystem.Instance.getText("MartialController", "ttgnkq"), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Totem).unlock_lv));
                return;
            }
			if (isShowEffect)
			{
				DestoryEffect();
			}
            TotemDetail totemDetail = View.transform.Find("bottom/TotemDetail").GetComponent<TotemDetail>();
            totemDetail.gameObject.SetActive(true);
            if (choose != null)
            {
                choose.transform.Find("Choose").gameObject.SetActive(false);
            }
            choose = View.TotemBtn;
            choose.transform.Find("Choose").gameObject.SetActive(true);
            View.transform.Find("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/GodBody").gameObject.SetActive(false);
            View.transform.Find("bottom/RegulatingDetail").gameObject.SetActive(false);
            // Logs each id held in UserModel.Totems; no state changes here.
            foreach (int i in UserModel.Totems)
            {
                Debug.Log("图腾有吗" + i);
            }
            totemDetail.Awake();
            totemDetail.Init();

        }
        /// <summary>
        /// 周天点击
        /// </summary>
        public void RegulatingBtn(GameObject o)
        {
            // Gated by the Meridian module's unlock level; a locked click shows the dialog and
            // changes no panel.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(
                    string.Format(LanguageSystem.Instance.getText("MartialController", "smgnkq"), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv));
                return;
            }
			if (isShowEffect)
			{
				MartialController.Instance.DestoryEffect();
			}
            RegulatingDetail regulatingDetail = View.transform.Find("bottom/RegulatingDetail").GetComponent<RegulatingDetail>();
            regulatingDetail.gameObject.SetActive(true);
            if (choose != null)
            {
                choose.transform.Find("Choose").gameObject.SetActive(false);
            }
            choose = View.RegulatingBtn;
            choose.transform.Find("Choose").gameObject.SetActive(true);
            View.transform.Find("bottom/TotemDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/GodBody").gameObject.SetActive(false);
            regulatingDetail.Init();
        }
        /// <summary>
        /// 打开周天页
        /// </summary>
        public void ToRegulating()
        {
            // Opens the screen straight on the regulating tab; after View.Show and the HUD setup
            // it matches RegulatingBtn, including the early return when locked.
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom, HUDViewTopsButtonState.None);
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(
                    string.Format(LanguageSystem.Instance.getText("MartialController", "smgnkq"), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv));
                return;
            }
			if (isShowEffect)
			{
				MartialController.Instance.DestoryEffect();
			}
            RegulatingDetail regulatingDetail = View.transform.Find("bottom/RegulatingDetail").GetComponent<RegulatingDetail>();
            regulatingDetail.gameObject.SetActive(true);
            if (choose != null)
            {
                choose.transform.Find("Choose").gameObject.SetActive(false);
            }
            choose = View.RegulatingBtn;
            choose.transform.Find("Choose").gameObject.SetActive(true);
            View.transform.Find("bottom/TotemDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/GodBody").gameObject.SetActive(false);
            regulatingDetail.Init();
        }
        /// <summary>
        /// 参悟点击
        /// </summary>
        public void UnderstandBtn(GameObject o)
        {
            // The lock message gets two arguments, the module's system field and its unlock level,
            // while the totem and regulating messages get only the level.
            if (UserModel.Instance.Level<StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(
                    string.Format(LanguageSystem.Instance.getText("MartialController", "gnkq"),
                        StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).system,
                        StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv));
                return;
            }
			if (isShowEffect)
			{
				DestoryEffect();
			}
            if (choose != null)
            {
                choose.transform.Find("Choose").gameObject.SetActive(false);
            }
            choose = View.UnderstandBtn;
            choose.transform.Find("Choose").gameObject.SetActive(true);
            // GodBody is this tab's panel; its GodSacrificeView.Init runs last, after the other
            // panels are hidden.
            GodSacrificeView godSacrificeView = View.transform.Find("bottom/GodBody").GetComponent<GodSacrificeView>();
            godSacrificeView.gameObject.SetActive(true);
            View.transform.Find("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/RegulatingDetail").gameObject.SetActive(false);
            View.transform.Find("bottom/TotemDetail").gameObject.SetActive(false);
            godSacrificeView.Init();
        }

        /// <summary>
        /// 当userVo发生变化时
        /// </summary>
        public void UserVoRefresh()
        {
            // Called when the user data changes: rereads points from UserModel, credits elapsed
            // time with SetPoint, pushes the result to MartialDetail and recomputes the notice
            // flags. The HUD flag is true when any of the three tab validators is true. Each
            // ValidateShowSkill call here replaces the pending alarm, and each
            // ValidateShowRegulating call sends an Acupoint.main request.
            MartialDetail martialDetail = View.transform.Find("bottom/MartialDetail").GetComponent<MartialDetail>();
            skill_point = UserModel.Instance.SkillPoint;
            skill_point_ct = UserModel.Instance.SkillPoint_ct;
            SetPoint();
            martialDetail.SetSkillPoint(skill_point, skill_point_ct, skill_max_points, skill_point_recover_time);
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowHUDSkill(null) || ValidateShowSkill(null));
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Martial_MartialBtn.ToString(), ValidateShowSkill(null));
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Martial_TotemBtn.ToString(), ValidateShowTotem(null));
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Martial_RegulatingBtn.ToString(), ValidateShowRegulating(null));
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowHUDSkill(null) || ValidateShowSkill(null));
        }

        public void Init()
        {

        }

        /// <summary>
        /// Returns true when some owned skill with an id below 73200 has a next level that the
        /// player can take. The player's level must reach the next level's unlock, and the current
        /// skill's levelup_misc must fit in skill_point. Skills with next_id 0 have no next level
        /// and are skipped. As a side effect, a positive countdown schedules UpdateMartialBtn for
        /// when the next point arrives.
        /// </summary>
        public bool ValidateShowSkill(LitJson.JsonData jd)
        {

            if (skill_point_ct > 0)
            {
                // skill_point_ct is taken as seconds and turned into milliseconds, e.g. 300 gives
                // an alarm 300000 ms after NowServerMs. The alarm's handler calls this method
                // again, so each firing schedules another alarm while the countdown stays
                // positive.
                registerAlarm(TimeManager.NowServerMs + (skill_point_ct * 1000L));
            }
            List<int> SkillLists = new List<int>();
            SkillLists.Clear();
            foreach (int i in UserModel.Instance.Skills)
            {
                if (i < 73200)
                {
                    SkillLists.Add(i);
                }
            }
            for (int i = 0; i < SkillLists.Count; i++)
            {
                SkillVO skillVO = StaticHttpData.Instance.GetSkill(SkillLists[i]);
                if (skillVO.next_id == 0)
                {
                    continue;
                }
                int unlock = StaticHttpData.Instance.GetSkill(skillVO.next_id).unlock;
                if (unlock <= UserModel.Instance.Level && skillVO.levelup_misc <= skill_point)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if any tab has something to act on; the three validators run in order and stop at
        /// the first true, so the later ones may not run.
        /// </summary>
        public bool ValidateShowHUDSkill(LitJson.JsonData jd)
        {
            return ValidateShowSkill(null) || ValidateShowTotem(null) || ValidateShowRegulating(null);
        }

        /// <summary>
        /// Only ids at or above 73200 count here, the complement of the split in ValidateShowSkill;
        /// below the Totem unlock level it returns false at once.
        /// </summary>
        public bool ValidateShowTotem(LitJson.JsonData jd)
        {
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Totem).unlock_lv)
            {
                return false;
            }
            List<int> TotemLists = new List<int>();
            TotemLists.Clear();
            foreach (int i in UserModel.Instance.Skills)
            {
                if (i >= 73200)
                {
                    TotemLists.Add(i);
                }
            }
            if (TotemLists != null)
            {
                for (int i = 0; i < TotemLists.Count; i++)
                {
                    SkillVO skillVO = StaticHttpData.Instance.GetSkill(TotemLists[i]);
                    if (skillVO.next_id == 0)
                    {
                        continue;
                    }
                    int unlock = StaticHttpData.Instance.GetSkill(skillVO.next_id).unlock;
                    // item_num of the next level holds an item id and a required count separated
                    // by '_'. For "5001_3" the player must hold item 5001 with at least 3 of it,
                    // reach the unlock level and have strictly more gold than levelup_gold.
                    string[] str = StaticHttpData.Instance.GetSkill(skillVO.next_id).item_num.Split('_');
                    if (unlock <= UserModel.Instance.Level
                        && PackageModel.Instance.GetItemByItemId(int.Parse(str[0])) != null
                        && int.Parse(str[1]) <= PackageModel.Instance.GetItemNumById(int.Parse(str[0]))
                        && StaticHttpData.Instance.GetSkill(skillVO.next_id).levelup_gold < UserModel.Instance.Gold)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

       /// <summary>
       /// Sids from the last stored Acupoint.main response; null until a response has been stored.
       /// </summary>
       List<int> _hasRewardSids;
        /// <summary>
        /// Sends a fresh Acupoint.main request, then reads _hasRewardSids as it stands, so the
        /// result reflects the most recently stored response and is false while that is null. The
        /// next acupoint is the next_id of the highest stored sid, or 1001 when the list is empty.
        /// A next_id of 0 yields false. True needs a level at least the acupoint's unlock and gold
        /// strictly above cop_num.
        /// </summary>
        public bool ValidateShowRegulating(LitJson.JsonData jd)
        {
             GetTheAcupoint();
             if (_hasRewardSids != null)
             {
                 if (_hasRewardSids.Count > 0)
                 {
                     _nextAcupoint = StaticHttpData.Instance.GetAcupointBySid(_hasRewardSids.Max()).next_id;
                 }
                 else
                 {
                     _nextAcupoint = 1001;
                 }
                 if (_nextAcupoint != 0)
                 {
                     AcupointVO acupointVO = StaticHttpData.Instance.GetAcupointBySid(_nextAcupoint);
                     if (UserModel.Instance.Level >= acupointVO.unlock && UserModel.Instance.Gold > acupointVO.cop_num)
                     {
                         Debug.Log("返回了状态值吗");
                         return true;
                     }
                     else
                     {
                         return false;
                     }
                 }
             }
             Debug.Log("_nextAcupoint" + _nextAcupoint);
             return false;
       }
       /// <summary>
       /// Last computed next acupoint sid; kept between calls and logged on the final false path.
       /// </summary>
       int _nextAcupoint = 0;
       /// <summary>
       /// Replaces _hasRewardSids with the response's sids array, converted to a list.
       /// </summary>
       public void GetTheAcupoint()
       {
           HTTP.JsonAct("?act=Acupoint.main", null, ret =>
           {
               _hasRewardSids = ret.data["sids"].GetType<int[]>().ToList();
           });
       }

       /// <summary>
       /// The single pending skill point alarm, so at most one is registered with TimeManager at a
       /// time.
       /// </summary>
       private Alarm _lastAlarm = null;
       /// <summary>
       /// 注册更新时间
       /// </summary>
       /// <param name="time"></param>
       private void registerAlarm(long time)
       {
           // The previous alarm is unregistered first; otherwise repeated validator calls would
           // leave several alarms, each firing UpdateMartialBtn.
           if (_lastAlarm != null)
           {
               TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
           }
           _lastAlarm = new Alarm(time, () =>
           {
               UpdateMartialBtn();
           });
           TimeManager.Instance.RegisterAlarm(_lastAlarm);
       }

       /// <summary>
       /// Alarm handler: refreshes the skill tab notice and the HUD notice at the time a point
       /// should have recovered; skill_point itself is not updated here, so the skill check
       /// compares against the stored value.
       /// </summary>
       public void UpdateMartialBtn()
       {
           ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Martial_MartialBtn.ToString(), ValidateShowSkill(null));
           ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowHUDSkill(null));
       }



       /// <summary>
       /// Effect instance made by CreateEffect; one is tracked at a time.
       /// </summary>
       private GameObject UIEffect;
       /// <summary>
       /// Callback handed to CreateEffect and run by DestoryEffect.
       /// </summary>
       System.Action EffectCallBack;
       /// <summary>
       /// Loads the prefab at VFXPath from Resources and instantiates it under parent if one is
       /// given. It resets the instance's local scale, position and rotation, then schedules
       /// DestoryEffect after the root ParticleSystem's duration. The prefab needs a ParticleSystem
       /// on its root object.
       /// </summary>
       public void CreateEffect(string VFXPath, GameObject parent, System.Action CallBack = null)
       {
           isShowEffect = true;
           UnityEngine.Object obj = UnityEngine.Resources.Load(VFXPath);
           UIEffect = GameObject.Instantiate(obj) as GameObject;
           EffectCallBack = CallBack;
           if (parent != null)
           {
               UIEffect.transform.SetParent(parent.transform);
           }
           UIEffect.transform.localScale = Vector3.one;
           UIEffect.transform.localPosition = Vector3.zero;
           UIEffect.transform.localEulerAngles = Vector3.zero;
           // duration is in seconds and becomes the delay; a 1.5 s system is removed 1.5 s later
           // unless a tab switch destroys it first.
           float time = UIEffect.GetComponent<ParticleSystem>().duration;
           M6Main.Instance.DelayExecute(time, DestoryEffect);
       }

       /// <summary>
       /// Returns at once when no effect is held. Otherwise it destroys the instance and clears
       /// UIEffect and isShowEffect before running the stored callback, then drops the callback so
       /// the same one does not run again.
       /// </summary>
       public void DestoryEffect()
       {
           if (UIEffect == null)
           {
               return;
           }
           GameObject.Destroy(UIEffect);
           UIEffect = null;
           isShowEffect = false;
		   if (EffectCallBack != null)
		   {
			   
			   EffectCallBack();
		   }
    	   EffectCallBack = null;
       }


    }
}
