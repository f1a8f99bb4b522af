/*
 * Drives the adventure screen, which has one tab per game mode. Show picks one of two tab sets by
 * the requested mode, hides the other tabs, and writes the visible modes into the front of
 * AdventureTypes so a tab index maps to a mode. The tab bar checks each selection with
 * ValidateType, which compares the player's level against the mode's unlock level. On a change,
 * SBar_SelectedChanged asks that mode's model for data and then shows the matching subview. The
 * four bool properties hold red-dot flags for the tabs. Init registers those flags and the
 * world-boss checks as validators with ShowIconTipsController.
 */
using System;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.VO.Adventure;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Common;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Controller.Adventure
{
    public class AdventureController : BasicSceneController<View.Adventure.AdventureView>
    {
        public static AdventureController Instance
        {
            get
            {
                return mInstance;
            }
        }
        /// <summary>
        /// Created once when the type is first used; the constructor does nothing else, so the view
        /// and the validators come from Show and Init.
        /// </summary>
        private static readonly AdventureController mInstance = new AdventureController();

        public bool huanjing_guide = false;

        /// <summary>
        /// Backing fields for the notice properties below. Write through the properties so
        /// ShowIconTipsController is told about each change.
        /// </summary>
        private bool _vipscene;
        private bool _tower;
        private bool _unlimitedBoss;
        private bool _senceCopy;

        /// <summary>
        /// Mode selected when Show is called without a type and no tab has been picked yet.
        /// </summary>
        private ModuleEnum _type = ModuleEnum.Questions;
        /// <summary>
        /// Tab index to mode lookup. Show overwrites only the leading entries, so later entries
        /// keep their initializer values or whatever an earlier Show call left there.
        /// </summary>
        public ModuleEnum[] AdventureTypes = new[] {
            ModuleEnum.Tower, ModuleEnum.WorldBoss, ModuleEnum.Endless, ModuleEnum.SenceCopy, ModuleEnum.Questions, ModuleEnum.Abattoir,ModuleEnum.VIPSence
        };


        public AdventureController () : base ()
        {

        }

        /// <summary>
        /// Stores the requested mode so the parameterless Show opens on that tab. The mode stays
        /// stored for later calls.
        /// </summary>
        public void Show ( ModuleEnum type )
        {
            this._type = type;
            this.Show ();
        }

        /// <summary>
        /// 选择显示的项
        /// </summary>
        public override void Show ()
        {
            View.Show ();
            HUDController.Instance.SetHudState ( HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom, HUDViewTopsButtonState.Adventure );
            // Questions, WorldBoss and Abattoir share one tab set, and every other mode uses the
            // second set. The two sets never appear together.
            if ( this._type == ModuleEnum.Questions || this._type == ModuleEnum.WorldBoss
                || this._type == ModuleEnum.Abattoir )
            {
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/Questions" ).gameObject.SetActive ( true );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/Tower" ).gameObject.SetActive ( false );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/WorldBoss" ).gameObject.SetActive ( true );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/Endless" ).gameObject.SetActive ( false );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/SenceCopy" ).gameObject.SetActive ( false );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/Abattoir" ).gameObject.SetActive ( true );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/VipSence" ).gameObject.SetActive ( false );


                // Tab positions 0 to 2 now map to the three visible tabs in this set. For example,
                // with _type = Questions the array starts Questions, WorldBoss, Abattoir, and
                // IndexOf returns 0.
                AdventureTypes[ 0 ] = ModuleEnum.Questions;
                AdventureTypes[ 1 ] = ModuleEnum.WorldBoss;
                AdventureTypes[ 2 ] = ModuleEnum.Abattoir;



            }
            else
            {
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/Questions" ).gameObject.SetActive ( false );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/Tower" ).gameObject.SetActive ( true );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/WorldBoss" ).gameObject.SetActive ( false );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/Endless" ).gameObject.SetActive ( true );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/SenceCopy" ).gameObject.SetActive ( true );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/Abattoir" ).gameObject.SetActive ( false );
                View.CachedTransform.Find ( "TabButton/Mask/Scroll/Grid/VipSence" ).gameObject.SetActive ( true );

                // For example, with _type = Endless the array becomes Tower, Endless, SenceCopy,
                // VIPSence, Questions, Abattoir, VIPSence, and IndexOf(Endless) returns 1.
                AdventureTypes[ 0 ] = ModuleEnum.Tower;
                AdventureTypes[ 1 ] = ModuleEnum.Endless;
                AdventureTypes[ 2 ] = ModuleEnum.SenceCopy;
                AdventureTypes[ 3 ] = ModuleEnum.VIPSence;


            }

            // Each handler is removed before it is added, so calling Show many times leaves one
            // subscription of each and no duplicate callbacks.
            View.SBar.Init ();
            View.SBar.SelectedChanged -= SBar_SelectedChanged;
            View.SBar.SelectedChanged += SBar_SelectedChanged;
            View.SBar.ValidateAction -= ValidateType;
            View.SBar.ValidateAction += ValidateType;
            // Array.IndexOf returns the first match. A mode that appears twice, such as VIPSence
            // in the second set, maps to its lower index.
            View.SBar.SetSelectIndex ( Array.IndexOf ( AdventureTypes, _type ) );
        }

        /// <summary>
        /// Gate used by the tab bar before it accepts an index. It returns false only after showing
        /// a dialog when the player's level is below the mode's unlock_lv. For example, level 20
        /// against unlock_lv 25 gives false, while level 25 gives true. It also returns true when
        /// no unlock record comes back, and for VIPSence, which has no case here.
        /// </summary>
        private bool ValidateType ( int index )
        {
            int playerLevel = Singleton<UserModel>.Instance.Level;
            UnlockSystemVO unlockVo = null;
            switch ( AdventureTypes[ index ] )
            {
                case ModuleEnum.WorldBoss:
                    unlockVo = Singleton<StaticHttpData>.Instance.GetUnlockSystem ( ModuleEnum.WorldBoss );
                    break;
                case ModuleEnum.Tower:
                    unlockVo = Singleton<StaticHttpData>.Instance.GetUnlockSystem ( ModuleEnum.Tower );
                    break;
                case ModuleEnum.Endless:
                    unlockVo = Singleton<StaticHttpData>.Instance.GetUnlockSystem ( ModuleEnum.Endless );
                    break;
                case ModuleEnum.SenceCopy:
                    unlockVo = Singleton<StaticHttpData>.Instance.GetUnlockSystem ( ModuleEnum.SenceCopy );
                    break;
                case ModuleEnum.Questions:
                    unlockVo = Singleton<StaticHttpData>.Instance.GetUnlockSystem ( ModuleEnum.Questions );
                    break;
                case ModuleEnum.Abattoir:
                    unlockVo = Singleton<StaticHttpData>.Instance.GetUnlockSystem ( ModuleEnum.Abattoir );
                    break;
            }
            if ( unlockVo != null )
            {
                if ( playerLevel < unlockVo.unlock_lv )
                {
                    // The localized template is filled with the system name as argument 0 and the
                    // required level as argument 1.
                    var des = string.Format ( Singleton<LanguageSystem>.Instance.getText ( "AdventureController", "gnkq" ), unlockVo.system, unlockVo.unlock_lv );
                    DialogSystem.Instance.ShowConfirmDialog ( des );
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs after the tab bar changes selection. It sets _type from the new index, then fetches
        /// data for that mode and calls ShowViewType once the subview is filled.
        /// </summary>
        private void SBar_SelectedChanged ()
        {
            _type = AdventureTypes[ View.SBar.SelectedIndex ];
            UnityEngine.Debug.Log ( "SBar_SelectedChanged _type=" + _type );
            switch ( _type )
            {
                case ModuleEnum.WorldBoss:
                    Singleton<WorldBossModel>.Instance.RequestMain ( ShowViewType );
                    break;
                case ModuleEnum.Tower:
                    // Tower, Endless, SenceCopy and Abattoir show their view only inside the
                    // model's callback, so the subview gets its data before it becomes visible.
                    Singleton<TowerModel>.Instance.RequestMain ( delegate ()
                    {
                        View.TowerView.SetData ( Singleton<TowerModel>.Instance.CurTowerVO );
                        ShowViewType ();
                    } );
                    break;
                case ModuleEnum.Endless:
                    Singleton<EndlessModel>.Instance.RequestMain ( delegate ()
                     {
                         View.EndlessView.SetData ( Singleton<EndlessModel>.Instance._endlessVO );
                         View.EndlessView.FirstGetEndlessInfo ();
                         ShowViewType ();
                     } );
                    break;
                case ModuleEnum.SenceCopy:
                    Singleton<SenceCopyModel>.Instance.RequestMain ( delegate ( SenceCopyVO senceVOs )
                    {
                        View.SenceCopyView.SetData ( senceVOs );
                        ShowViewType ();
                    } );
                    break;
                // Questions and VIPSence switch immediately. Questions calls RequestMain without a
                // callback and refreshes its view right away from the model's current state.
                case ModuleEnum.Questions:
                    Singleton<QuestionsModel>.Instance.RequestMain ();
                    View.QuestionsView.UpdateView ();
                    ShowViewType ();
                    break;
                case ModuleEnum.Abattoir:
                    Singleton<AbattoirModel>.Instance.RequestMain ( delegate ()
                    {
                        View.AbattoirView.Init ();
                        ShowViewType ();
                    } );
                    break;
                case ModuleEnum.VIPSence:
                    View.VipSenceView.Show ();
                    ShowViewType ();
                    break;
            }
        }

        /// <summary>
        /// Reads _type when it runs, not when the request started. If a callback arrives after
        /// another tab was chosen, the view shows the tab selected at that moment.
        /// </summary>
        private void ShowViewType ()
        {
            View.Show ( _type );
        }

        /// <summary>
        /// Validator for the world-boss notice. It is true only when world boss is unlocked for the
        /// player's level, the boss is open and it is not killed. The JSON argument is not read.
        /// </summary>
        public bool ValidateShowTipNotic ( JsonData jd )
        {
            if ( Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem ( ModuleEnum.WorldBoss ).unlock_lv )
            {
                return false;
            }
            return Singleton<WorldBossModel>.Instance.IsBossOpenTime && !Singleton<WorldBossModel>.Instance.IsKilled;
        }

        /// <summary>
        /// Aggregate dungeon notice: lit when any of the four tab flags is set.
        /// </summary>
        public bool ValidateHUDFuBen ( JsonData jd )
        {
            return tower || unlimitedBoss || senceCopy || vipScene;
        }

        /// <summary>
        /// Validator for the HUD adventure button. It first checks the world-boss unlock level,
        /// then defers to ValidateShowTipNotic, so the result matches that method's result.
        /// </summary>
        public bool ValidateAdventure ( JsonData jd )
        {
            bool flag = true;
            if ( Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem ( ModuleEnum.WorldBoss ).unlock_lv )
            {
                flag = false;
            }
            if ( flag )
            {
                flag = ValidateShowTipNotic ( null );
            }
            return flag;
        }

        /// <summary>
        /// Each setter returns early when the value is unchanged, so notices fire only on real
        /// changes. A change pushes the tab's own state and then recomputes the aggregate HUD_Fuben
        /// state, because that state depends on all four flags.
        /// </summary>
        public bool vipScene
        {
            get
            {
                return this._vipscene;
            }
            set
            {
                if ( this._vipscene == value )
                {
                    return;
                }
                this._vipscene = value;
                ShowIconTipsController.Instance.CallNotice ( ShowIconTipsController.ButtonName.Adventure_VipSence.ToString (), this._vipscene );
                ShowIconTipsController.Instance.CallNotice ( ShowIconTipsController.ButtonName.HUD_Fuben.ToString (), ValidateHUDFuBen ( null ) );
            }
        }


        public bool tower
        {
            get
            {
                return this._tower;
            }
            set
            {
                if ( this._tower == value )
                {
                    return;
                }
                this._tower = value;
                ShowIconTipsController.Instance.CallNotice ( ShowIconTipsController.ButtonName.Adventure_Tower.ToString (), this._tower );
                ShowIconTipsController.Instance.CallNotice ( ShowIconTipsController.ButtonName.HUD_Fuben.ToString (), ValidateHUDFuBen ( null ) );
            }
        }

        public bool unlimitedBoss
        {
            get
            {
                return this._unlimitedBoss;
            }
            set
            {
                if ( this._unlimitedBoss == value )
                {
                    return;
                }
                this._unlimitedBoss = value;
                ShowIconTipsController.Instance.CallNotice ( ShowIconTipsController.ButtonName.Adventure_UnlimitedBoss.ToString (), this._unlimitedBoss );
                ShowIconTipsController.Instance.CallNotice ( ShowIconTipsController.ButtonName.HUD_Fuben.ToString (), ValidateHUDFuBen ( null ) );
            }
        }

        public bool senceCopy
        {
            get
            {
                return this._senceCopy;
            }
            set
            {
                if ( this._senceCopy == value )
                {
                    return;
                }
                this._senceCopy = value;
                ShowIconTipsController.Instance.CallNotice ( ShowIconTipsController.ButtonName.Adventure_SenceCopy.ToString (), this._senceCopy );
                ShowIconTipsController.Instance.CallNotice ( ShowIconTipsController.ButtonName.HUD_Fuben.ToString (), ValidateHUDFuBen ( null ) );
            }
        }

        /// <summary>
        /// Binds each notice button name to a validator. The lambdas read the property each time
        /// they are called, not a copy taken here, so later setter changes show up in later checks.
        /// </summary>
        public void Init ()
        {
            ShowIconTipsController.Instance.RegisterValidate ( ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString (), ValidateAdventure );

            ShowIconTipsController.Instance.RegisterValidate ( ShowIconTipsController.ButtonName.Adventure_Top_WorldBossBtn.ToString (), ValidateShowTipNotic );
            ShowIconTipsController.Instance.RegisterValidate ( ShowIconTipsController.ButtonName.Adventure_VipSence.ToString (), ( date ) => { return this.vipScene; } );
            ShowIconTipsController.Instance.RegisterValidate ( ShowIconTipsController.ButtonName.Adventure_SenceCopy.ToString (), ( date ) => { return this.senceCopy; } );
            ShowIconTipsController.Instance.RegisterValidate ( ShowIconTipsController.ButtonName.Adventure_Tower.ToString (), ( date ) => { return this.tower; } );
            ShowIconTipsController.Instance.RegisterValidate ( ShowIconTipsController.ButtonName.Adventure_UnlimitedBoss.ToString (), ( date ) => { return this.unlimitedBoss; } );
            ShowIconTipsController.Instance.RegisterValidate ( ShowIconTipsController.ButtonName.HUD_Fuben.ToString (), ValidateHUDFuBen );
        }
    }
}
