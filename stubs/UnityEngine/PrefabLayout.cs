// Stand-in for the layout of the game's missing prefabs: where a serialized field's object sits inside its
// placeholder prefab, for the prefabs whose code shows more than "a child named after the field". SocietyView
// shows its tab buttons as two groups (SocietyBtns/CreateSocietyBtns and SocietyBtns/HasSocietyBtns) and hides
// all its other direct children but one as panels, so each field's object sits in the group or panel it belongs to.
// EquipmentDialog's grid sits in a scroll view (the dialog sizes Tf_Grid.parent.parent). LoginView's server lists, the
// chosen group's text and the last-login button sit in the server panel (ChooseSeverPanel) that LoginController opens
// and closes. SenceCopyView's fields sit in the three states its Awake names (Content/Sence, Team, Member).
// InputDialog's text is the text child (Text) of its input field (InputText.transform.parent holds the InputField).
// PropsView's button groups hold the buttons that its callers tell apart by name. The leaderboard's total list (its
// pages) and rewards sit in their tabs' panels. The HUD's player texts, exp bar and VIP sit in its player bar, so
// hiding the bar hides them; AbattoirView's fields sit in the three states its Awake names (Content/Main, Team,
// AddMember), and each AbattoirMemberView's in the two its Init shows one at a time (HasMember, AddMember). Beyond where
// objects sit, a prefab holds what the editor set:
// buttons' listeners (persistent calls), tab bars' tabs in order, tip items, serialized values.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class PrefabLayout
    {
        /// <summary>"Component type.field" -> the path of the field's parent inside the prefab.</summary>
        private static readonly Dictionary<string, string> s_Parents = new Dictionary<string, string>
        {
            { "SocietyView.Btn_SocietyList", "SocietyBtns/CreateSocietyBtns" },
            { "SocietyView.Btn_CreateSociety", "SocietyBtns/CreateSocietyBtns" },
            { "SocietyView.Btn_SearchSociety", "SocietyBtns/CreateSocietyBtns" },
            { "SocietyView.Btn_Info", "SocietyBtns/HasSocietyBtns" },
            { "SocietyView.Btn_Manage", "SocietyBtns/HasSocietyBtns" },
            { "SocietyView.Btn_Dup", "SocietyBtns/HasSocietyBtns" },
            { "SocietyView.Btn_Welfare", "SocietyBtns/HasSocietyBtns" },
            { "SocietyView.Btn_Manor", "SocietyBtns/HasSocietyBtns" },
            { "SocietyView.Create_CreateSocietyBtn", "CreateSocietyPanel" },
            { "SocietyView.Create_Input", "CreateSocietyPanel" },
            { "SocietyView.CreateInfoText", "CreateSocietyPanel" },
            { "SocietyView.List_SocietyList", "SocietyListPanel" },
            { "SocietyView.Btn_Left", "SocietyListPanel" },
            { "SocietyView.Btn_Right", "SocietyListPanel" },
            { "SocietyView.SocietyListPage", "SocietyListPanel" },
            { "SocietyView.SearchInput", "SearchSocietyPanel" },
            { "SocietyView.Btn_Search", "SearchSocietyPanel" },
            { "SocietyView.SearchGridList", "SearchSocietyPanel" },
            { "SocietyView.WelfareGrid", "WelfarePanel" },
            { "SocietyView.Wel_ContributeText", "WelfarePanel" },
            { "EquipmentDialog.Tf_Grid", "ScrollView/Viewport" },
            { "LoginView.AllServerList", "ChooseSeverPanel" },
            { "LoginView.SingleServerList", "ChooseSeverPanel" },
            { "LoginView.LastLoginServer", "ChooseSeverPanel" },
            { "LoginView.SingleServerText", "ChooseSeverPanel" },
            { "SenceCopyView.TF_List", "Content/Sence" },
            { "SenceCopyView.Btn_MopUp", "Content/Sence" },
            { "SenceCopyView.TF_TeamList", "Content/Team" },
            { "SenceCopyView.Txt_TeamTitle", "Content/Team" },
            { "SenceCopyView.Btn_CreateTeam", "Content/Team" },
            { "SenceCopyView.Tf_MemberList", "Content/Member" },
            { "SenceCopyView.Txt_MemberTitle", "Content/Member" },
            { "SenceCopyView.Btn_Invite", "Content/Member" },
            { "SenceCopyView.Btn_Fight", "Content/Member" },
            { "SenceCopyView.Btn_Quit", "Content/Member" },
            { "LeaderboardView.Tf_TotalList", "Center/Content/TotalList" },
            { "LeaderboardView.Btn_Prev", "Center/Content/TotalList" },
            { "LeaderboardView.Btn_Next", "Center/Content/TotalList" },
            { "LeaderboardView.PageText", "Center/Content/TotalList" },
            { "LeaderboardView.Tf_RewardList", "Center/Content/Reward" },
            { "LeaderboardView.RewardText", "Center/Content/Reward" },
            { "HUDView.Txt_PlayerName", "PlayerBar" },
            { "HUDView.Txt_SocietyName", "PlayerBar" },
            { "HUDView.Txt_Level", "PlayerBar" },
            { "HUDView.Txt_Coin", "PlayerBar" },
            { "HUDView.Txt_Diamond", "PlayerBar" },
            { "HUDView.Slider_Exp", "PlayerBar" },
            { "HUDView.Txt_ExpProgress", "PlayerBar" },
            { "HUDView.ISV_Vip", "PlayerBar" },
            { "AbattoirMemberView.VIPGO", "HasMember" },
            { "AbattoirMemberView.LevelText", "HasMember" },
            { "AbattoirMemberView.NameText", "HasMember" },
            { "AbattoirMemberView.RankText", "HasMember" },
            { "AbattoirMemberView.ScoreText", "HasMember" },
            { "AbattoirMemberView.BattleISV", "HasMember" },
            { "AbattoirMemberView.LeaderIconGO", "HasMember" },
            { "AbattoirMemberView.Btn_InviteSociety", "AddMember" },
            { "AbattoirMemberView.Btn_InviteFriend", "AddMember" },
            { "AbattoirView.AwardItemList", "Content/Main" },
            { "AbattoirView.TeamListGrid", "Content/Team" },
            { "AbattoirView.FastAddTeamBtn", "Content/Team" },
            { "AbattoirView.PageText", "Content/Team" },
            { "AbattoirView.PageLeftBtn", "Content/Team" },
            { "AbattoirView.PageRightBtn", "Content/Team" },
            { "AbattoirView.ScoreText", "Content/Team" },
            { "AbattoirView.MemberGrid", "Content/AddMember" },
            { "AbattoirView.Btn_ScoreRank", "Content/AddMember" },
            { "AbattoirView.Btn_StartBattle", "Content/AddMember/BtnList" },
            { "AbattoirView.Btn_ExitTeam", "Content/AddMember/BtnList" },
        };

        /// <summary>
        /// "Component type:path" of an object inside a placeholder prefab -> the buttons it holds, for the objects whose
        /// code reaches its children only by index or by type and tells them apart by name: PropsView's button groups,
        /// named as PropsController's button-name classes list them and PackageItem/AttributeView/ShopItemDetail read them.
        /// SocietyInfoView's two choice lists hold one choice for each of its four gold amounts and four guild tokens.
        /// </summary>
        private static readonly Dictionary<string, string[]> s_Buttons = new Dictionary<string, string[]>
        {
            { "PropsView:WeaponTips/btns/Package", new[] { "equip_Btn", "melt_btn" } },
            { "PropsView:WeaponTips/btns/Buy", new[] { "buy_Btn" } },
            { "PropsView:WeaponTips/btns/AttrUser", new[] { "forge_Btn", "disboard_Btn", "change_Btn" } },
            { "PropsView:GodHeadWeaponTips/btns/Package", new[] { "equip_Btn", "melt_btn" } },
            { "PropsView:GodHeadWeaponTips/btns/AttrUser", new[] { "forge_Btn", "disboard_Btn", "change_Btn" } },
            { "PropsView:ItemTips/btns/material", new[] { "sell_btn", "close_btn" } },
            { "PropsView:ItemTips/btns/useItem", new[] { "sell_btn", "use_btn" } },
            { "PropsView:ItemTips/btns/alluseItem", new[] { "uses_btn", "alluse_btn" } },
            { "PropsView:ItemTips/btns/Buy", new[] { "buy_Btn" } },
            { "SocietyInfoView:Grid_ChooseGoldContri", new[] { "0", "1", "2", "3" } },
            { "SocietyInfoView:Grid_ChooseItemContri", new[] { "0", "1", "2", "3" } },
        };

        /// <summary>"Component type:path" of objects that are buttons themselves, found by type only: the choose
        /// button of WeaponListDetail, which WeaponListView finds among the list's buttons.</summary>
        private static readonly HashSet<string> s_ButtonObjects = new HashSet<string>
        {
            "WeaponListDetail:chooseBtn",
        };

        /// <summary>A placeholder object just created at a path the layout knows gets the buttons it is or holds, and the
        /// listener of the button it is; a part that the layout holds inactive starts so.</summary>
        internal static void AddButtons(Transform t)
        {
            string path = t.m_GameObject.name;
            for (Transform root = t.m_Parent; root != null; path = root.m_GameObject.name + "/" + path, root = root.m_Parent)
            {
                foreach (Component c in root.m_GameObject.m_Components)
                {
                    string[] buttons;
                    string key = c.GetType().Name + ":" + path;
                    if (c is MonoBehaviour && s_Inactive.Contains(key))
                    {
                        t.m_GameObject.SetActive(false);
                    }
                    if (c is MonoBehaviour && s_Buttons.TryGetValue(key, out buttons))
                    {
                        foreach (string name in buttons)
                        {
                            PlayerLoop.AddComponent(PlayerLoop.CreatePlaceholderChild(t, name).m_GameObject, typeof(UI.Button));
                        }
                        return;
                    }
                    if (c is MonoBehaviour && s_ButtonObjects.Contains(key))
                    {
                        PlayerLoop.AddComponent(t.m_GameObject, typeof(UI.Button));
                        return;
                    }
                    string method;
                    if (c is MonoBehaviour && s_Listeners.TryGetValue(key, out method))
                    {
                        ((UI.Button)t.m_GameObject.GetComponent(typeof(UI.Button))).onClick.AddPersistentListener(c, method);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// "Component type:path" of a button inside a placeholder prefab -> the component's method its onClick calls, as
        /// set in the editor. The OK and Cancel of the confirm, affirm, package and input dialogs call their handleOK and
        /// handleCancel; LoginAddDialog's Cancel ("close") and the Mask behind the dialogs that name no close button of
        /// their own (GiftInfoDialog says "Tap anywhere to close") call close.
        /// </summary>
        private static readonly Dictionary<string, string> s_Listeners = new Dictionary<string, string>
        {
            { "ConfirmDialog:Button", "handleOK" },
            { "AffirmDialog:ItemTips/btns/useItem/ok_btn", "handleOK" },
            { "AffirmDialog:ItemTips/btns/useItem/cancel_btn", "handleCancel" },
            { "PackageDialog:Ok", "handleOK" },
            { "PackageDialog:Cancel", "handleCancel" },
            { "InputDialog:Info/btns/useItem/ok_btn", "handleOK" },
            { "InputDialog:Info/btns/useItem/cancel_btn", "handleCancel" },
            { "LoginAddDialog:ItemTips/btns/useItem/cancel_btn", "close" },
            { "GiftInfoDialog:Mask", "close" },
            { "StartTipsDialog:Mask", "close" },
            { "AbattoirRankDlg:Mask", "close" },
            { "VipDropDlg:Mask", "close" },
            { "CombatExpDialog:Mask", "close" },
            { "SenceCopyEndDlg:Mask", "close" },
            { "SpecialDialog:Mask", "close" },
            { "RechargeDialog:Mask", "close" },
            { "AttriAdditionDialog:Mask", "close" },
        };

        /// <summary>"Component type.field" -> the children the field's object holds, in their order: the tab bars whose
        /// index the code reads as its own order (ArtifactType, LeaderboardType), the seven-day login's day buttons (the
        /// day read from the name), the god sacrifice's item cells (filled by index, twelve as its full choice takes).</summary>
        private static readonly Dictionary<string, string[]> s_Children = new Dictionary<string, string[]>
        {
            { "AttributeView.SB_TopBar", new[] { "AttributeBtn", "MountBtn", "ArtifactBtn", "EternalBtn", "GodHeadBtn" } },
            { "LeaderboardView.SBar", new[] { "ChallengeBtn", "TotalListBtn", "ExchangeBtn", "RewardBtn" } },
            { "SevenLoginView.BtnList", new[] { "1", "2", "3", "4", "5", "6", "7" } },
            { "GodSacrificeDialog.ItemGrid", new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" } },
        };

        /// <summary>"Component type.field" -> the component each of those children carries: the leaderboard's tabs, the
        /// god sacrifice's item icons.</summary>
        private static readonly Dictionary<string, string> s_ChildItems = new Dictionary<string, string>
        {
            { "LeaderboardView.SBar", "LeaderTabItem" },
            { "GodSacrificeDialog.ItemGrid", "ItemIconView" },
        };

        /// <summary>"Component type.field" -> the tip item (ShowTipsIconItem) the button carries: the name that
        /// ShowIconTipsController notices it by and how it shows (the HUD's blinking "new" icon, a glow elsewhere).</summary>
        private static readonly Dictionary<string, string[]> s_TipItems = new Dictionary<string, string[]>
        {
            { "HUDView.Btn_Activity", new[] { "BtnName=HUD_ActivityBtn", "ShowType=HUDNew" } },
            { "HUDView.Btn_Adventure", new[] { "BtnName=HUD_AdventureBtn", "ShowType=HUDNew" } },
            { "HUDView.Btn_Attribut", new[] { "BtnName=HUD_AttributeBtn", "ShowType=HUDNew" } },
            { "HUDView.Btn_Combat", new[] { "BtnName=HUD_CombatBtn", "ShowType=HUDNew" } },
            { "HUDView.Btn_Fuben", new[] { "BtnName=HUD_Fuben", "ShowType=HUDNew" } },
            { "HUDView.Btn_Martial", new[] { "BtnName=HUD_MartialBtn", "ShowType=HUDNew" } },
            { "HUDView.Btn_Package", new[] { "BtnName=HUD_PackageBtn", "ShowType=HUDNew" } },
            { "HUDView.Btn_Task", new[] { "BtnName=HUD_TaskBtn", "ShowType=HUDNew" } },
            { "HUDView.Btn_Society", new[] { "BtnName=HUD_FactionBtn", "ShowType=HUDNew" } },
            { "ActivityView.SevenLogin", new[] { "BtnName=Activity_Top_SevenLoginBtn", "ShowType=NormalBtn" } },
            { "ActivityView.MonthLogin", new[] { "BtnName=Activity_Top_MonthLoginBtn", "ShowType=NormalBtn" } },
            { "ActivityView.VipBtn", new[] { "BtnName=Activity_Vip", "ShowType=NormalBtn" } },
            { "MartialView.martialBtn", new[] { "BtnName=Martial_MartialBtn", "ShowType=NormalBtn" } },
            { "MartialView.TotemBtn", new[] { "BtnName=Martial_TotemBtn", "ShowType=NormalBtn" } },
            { "MartialView.RegulatingBtn", new[] { "BtnName=Martial_RegulatingBtn", "ShowType=NormalBtn" } },
            { "TaskView.dailyTaskBtn", new[] { "BtnName=Task_Daily", "ShowType=NormalBtn" } },
            { "TaskView.achievementTaskBtn", new[] { "BtnName=Task_Achievement", "ShowType=NormalBtn" } },
        };

        /// <summary>"Component type" -> the serialized values ("field=value") that every prefab holding it sets: the UV
        /// images all show the level sheet (Attribute/advanceLevel), levels 1 to 10 one a row.</summary>
        private static readonly Dictionary<string, string[]> s_Values = new Dictionary<string, string[]>
        {
            { "UVImage", new[] { "Row=10", "Column=1" } },
        };

        /// <summary>A game component just added to a placeholder gets the values its prefab sets, before Awake.</summary>
        internal static void SetValues(Component c)
        {
            string[] values;
            if (s_Values.TryGetValue(c.GetType().Name, out values))
            {
                SetValues(c, values);
            }
        }

        private static void SetValues(Component c, string[] values)
        {
            foreach (string pair in values)
            {
                string[] parts = pair.Split('=');
                FieldInfo f = c.GetType().GetField(parts[0]);
                f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, parts[1]) : Convert.ChangeType(parts[1], f.FieldType));
            }
        }

        /// <summary>Resources path of a prefab -> the child that its code reaches by index and the component on it: the
        /// bag's cell holds its PackageItem on its first child (PackageController.OpenGird).</summary>
        private static readonly Dictionary<string, string[]> s_FirstChildren = new Dictionary<string, string[]>
        {
            { "GUI/Package/PackageItem", new[] { "Slot", "PackageItem" } },
        };

        /// <summary>A placeholder prefab just loaded from path gets the child the layout knows.</summary>
        internal static void AddContent(GameObject prefab, string path)
        {
            string[] child;
            if (s_FirstChildren.TryGetValue(path, out child))
            {
                prefab.transform.Find(child[0]).gameObject.GetComponent(child[1]);
            }
        }

        /// <summary>"Component type.field" -> the whole path of the field's object, where the code names it otherwise.
        /// AdventureView's tab bar (SBar) is the grid whose tabs AdventureController shows and hides by path;
        /// LoginAddDialog's buttons are those its Awake names. The role screen's tab bar and god head parts, the
        /// leaderboard's tab bar and the HUD's bars are where their screens' code finds them by path (the bars HUDController
        /// shows and hides are those HUDView's Awake fills, the bottom bar's buttons those it names there); the god head's
        /// equipment slots are named as SetGodHeadEquip tells them apart. CreateNickView's sex buttons are the children of
        /// Bottom/Sex that SetSex reaches by index (male, female, barbarian) and OnSexBtnClick tells apart by name.
        /// AbattoirView's states are the panels its Awake names, its sign-up button the one on Content/Main, its create
        /// button the one on Content/Team. ManorTeamMember's kick button is the KickBtn its Awake sets the sprite of, as
        /// are AbattoirMemberView's (inside HasMember, beside AddMember that holds the invite buttons), TeamMemberDetail's
        /// and FriendDetail's delete and chat buttons. The team dialog's buttons, the task tabs and the special offer's
        /// parts are those their Awake finds.
        /// AdventureView's views are its panels (GO_Children), named as the ModuleEnum that AdventureView.Show compares
        /// them with.</summary>
        private static readonly Dictionary<string, string> s_Paths = new Dictionary<string, string>
        {
            { "AdventureView.SBar", "TabButton/Mask/Scroll/Grid" },
            { "AdventureView.TowerView", "Tower" },
            { "AdventureView.WorldBossView", "WorldBoss" },
            { "AdventureView.EndlessView", "Endless" },
            { "AdventureView.SenceCopyView", "SenceCopy" },
            { "AdventureView.QuestionsView", "Questions" },
            { "AdventureView.AbattoirView", "Abattoir" },
            { "AdventureView.VipSenceView", "VipSence" },
            { "AttributeView.SB_TopBar", "Top/Scroll/Grid" },
            { "AttributeView.Tran_GodHead", "Center/GodHead" },
            { "AttributeView.UnlockGO", "Center/GodHead/UnlockGO" },
            { "AttributeView.UseGO", "Center/GodHead/UseGO" },
            { "AttributeView.GodhHead_weapon", "Center/GodHead/UseGO/weapon" },
            { "AttributeView.GodHead_clothe", "Center/GodHead/UseGO/clothe" },
            { "AttributeView.GodHead_shoe", "Center/GodHead/UseGO/shoe" },
            { "AttributeView.Godhead_helmet", "Center/GodHead/UseGO/helmet" },
            { "AttributeView.Godhead_ring", "Center/GodHead/UseGO/ring" },
            { "AttributeView.Godhead_necklace", "Center/GodHead/UseGO/necklace" },
            { "LeaderboardView.SBar", "Center/SelectBar" },
            { "InputDialog.InputText", "Info/InputField/Text" },
            { "HUDView.GO_TopBtns", "HUDTopBtns" },
            { "HUDView.GO_PlayerBar", "PlayerBar" },
            { "HUDView.GO_Bottom", "Bottom" },
            { "HUDView.Btn_Index", "Bottom/IndexBtn" },
            { "HUDView.Btn_Attribut", "Bottom/AttributBtn" },
            { "HUDView.Btn_Martial", "Bottom/MartialBtn" },
            { "HUDView.Btn_Package", "Bottom/PakageBtn" },
            { "CreateNickView.sex_male", "Bottom/Sex/male" },
            { "CreateNickView.sex_female", "Bottom/Sex/female" },
            { "CreateNickView.sex_barbarian", "Bottom/Sex/barbarian" },
            { "AbattoirView.MainGO", "Content/Main" },
            { "AbattoirView.Btn_CreateTeam", "Content/Main/Btn_SignUp" },
            { "AbattoirView.NotOpenText", "Content/Main/NotOpen" },
            { "AbattoirView.AbattoirTeamGO", "Content/Team" },
            { "AbattoirView.AbattoirCreateBtn", "Content/Team/Btn_CreateTeam" },
            { "AbattoirView.AddMemberGO", "Content/AddMember" },
            { "ManorTeamMember.Btn_Kick", "KickBtn" },
            { "AbattoirMemberView.HasMemberGO", "HasMember" },
            { "AbattoirMemberView.AddMemberGO", "AddMember" },
            { "AbattoirMemberView.Btn_Kick", "HasMember/KickBtn" },
            { "TeamMemberDetail.Kick", "KickBtn" },
            { "FriendDetail.DeleteButton", "Btn_Delete" },
            { "FriendDetail.PrivateChatButton", "Btn_Chat" },
            { "FormTeamDialog.InviteBtn", "BtnList/InviteBtn" },
            { "FormTeamDialog.ExitBtn", "BtnList/ExitBtn" },
            { "TaskView.dailyTaskBtn", "TaskPanel/TopBtn/BtnMask/BtnRect/Grid/DailyTaskBtn" },
            { "TaskView.achievementTaskBtn", "TaskPanel/TopBtn/BtnMask/BtnRect/Grid/AchievementTaskBtn" },
            { "SpecialDialog.Gift", "Panel/Scroll/GiftBag" },
            { "SpecialDialog.GiftGrid", "GiftBagContent" },
            { "SpecialDialog.mTime", "TimeText" },
            { "LoginAddDialog.OKBtn", "ItemTips/btns/useItem/ok_btn" },
            { "LoginAddDialog.CancelBtn", "ItemTips/btns/useItem/cancel_btn" },
        };

        /// <summary>"Component type.field" -> the paths of an array field's elements, where the code reads a fixed
        /// number of them: EndlessView's five monster heads, each image under its own slot; LeaderboardView's four tab
        /// panels (one a LeaderboardType, the Challenge panel named by its Awake); ChallengeItem's badge group and the
        /// badges of ranks 1 to 3 inside it (ActiveAllChild(GO_Badge[0], false, GO_Badge[rank])); ComposeView's three
        /// states (choose a gem, compose, highest gem), the views its Awake names, shown one at a time by index;
        /// AdventureView's panels, one for each adventure; SenceCopyView's three states (scenes, teams, members) shown
        /// one at a time by index; TowerView's ranking, the top three of the floor.</summary>
        private static readonly Dictionary<string, string[]> s_Arrays = new Dictionary<string, string[]>
        {
            { "EndlessView.Img_Monsters", new[] { "Content/Monsters/0/Image", "Content/Monsters/1/Image", "Content/Monsters/2/Image", "Content/Monsters/3/Image", "Content/Monsters/4/Image" } },
            { "QuestionsView.Txt_Answers", new[] { "Answers/A/Text", "Answers/B/Text", "Answers/C/Text", "Answers/D/Text" } },
            { "LeaderboardView.GO_Children", new[] { "Center/Content/Challenge", "Center/Content/TotalList", "Center/Content/Exchange", "Center/Content/Reward" } },
            { "ChallengeItem.GO_Badge", new[] { "Badge", "Badge/1", "Badge/2", "Badge/3" } },
            { "ComposeView.ComposeGO", new[] { "ChooseCompoundGemView", "CompoundGemView", "CompoundGemMaxView" } },
            { "AdventureView.GO_Children", new[] { "Tower", "WorldBoss", "Endless", "SenceCopy", "Questions", "Abattoir", "VipSence" } },
            { "SenceCopyView.ContentChildren", new[] { "Content/Sence", "Content/Team", "Content/Member" } },
            { "TowerView.Txt_List", new[] { "Content/Rank/1", "Content/Rank/2", "Content/Rank/3" } },
        };

        /// <summary>"Component type.field" of objects that the prefab holds inactive, and "Component type:path" of parts that
        /// its code finds by path: what the code only turns on (the HUD's red-bag button in red-bag time, its offer button for
        /// an offer, the combat screen's guild buff in a guild fight, LoginView's server panel and its Tencent sign-in
        /// buttons, PackageItem's limited-time badge, PropsView's panel of the item's type, its expired stamp and its gem
        /// slots); SocietyListDetail shows its join and
        /// applied buttons only where its code turns them on (an approval guild not yet applied to shows Apply alone);
        /// SocietyInfoView's choice lists open when touched; ManorTeamMember's and AbattoirMemberView's leader icon and kick
        /// button show only on the leader and, for the leader, on the others.</summary>
        private static readonly HashSet<string> s_Inactive = new HashSet<string>
        {
            "HUDView.RedBagButton", "HUDView.SpecialBtn", "CombatUIView.SocietyBuffIcon",
            "LoginView:ChooseSeverPanel", "LoginView.QQBtn", "LoginView.WXBtn", "PackageItem:Limit",
            "PropsView:WeaponTips", "PropsView:ItemTips", "PropsView:GodHeadWeaponTips", "PropsView:ItemTips/TopInfo/overDueImage",
            "PropsView:WeaponTips/InlayList/inlay0", "PropsView:WeaponTips/InlayList/inlay1", "PropsView:WeaponTips/InlayList/inlay2",
            "PropsView:WeaponTips/InlayList/inlay3", "PropsView:WeaponTips/InlayList/inlay4",
            "SocietyListDetail.AddBtn", "SocietyListDetail.hasApplyBtn",
            "SocietyInfoView.Grid_ChooseGoldContri", "SocietyInfoView.Grid_ChooseItemContri",
            "ManorTeamMember.LeaderIconGO", "ManorTeamMember.Btn_Kick",
            "AbattoirMemberView.LeaderIconGO", "AbattoirMemberView.Btn_Kick",
        };

        /// <summary>A field's object just filled in a placeholder starts as the prefab holds it: active unless listed, with
        /// the children listed for it and the tip item its button carries.</summary>
        internal static void SetStartState(Component c, string field, object value)
        {
            GameObject go = value as GameObject ?? (value is Component ? ((Component)value).gameObject : null);
            if (go == null)
            {
                return;
            }
            string key = c.GetType().Name + "." + field;
            if (s_Inactive.Contains(key))
            {
                go.SetActive(false);
            }
            string[] children;
            if (s_Children.TryGetValue(key, out children))
            {
                string item;
                s_ChildItems.TryGetValue(key, out item);
                foreach (string name in children)
                {
                    Transform child = go.transform.Find(name);
                    if (item != null)
                    {
                        child.gameObject.GetComponent(item);
                    }
                }
            }
            string[] tip;
            if (s_TipItems.TryGetValue(key, out tip))
            {
                PlayerLoop.AddComponent(go, PlayerLoop.ComponentType("ShowTipsIconItem"), item => SetValues(item, tip));
            }
        }

        /// <summary>The path of a field's object inside the placeholder prefab of component c.</summary>
        internal static string PathOf(Component c, string field)
        {
            string key = c.GetType().Name + "." + field;
            string path;
            if (s_Paths.TryGetValue(key, out path))
            {
                return path;
            }
            string parent;
            return s_Parents.TryGetValue(key, out parent) ? parent + "/" + field : field;
        }

        /// <summary>The paths of an array field's elements inside the placeholder prefab of component c; null: none known.</summary>
        internal static string[] ElementPathsOf(Component c, string field)
        {
            string[] paths;
            return s_Arrays.TryGetValue(c.GetType().Name + "." + field, out paths) ? paths : null;
        }

        /// <summary>"Component type.field" of fields that the component's own code sets, so the prefab leaves them empty:
        /// the detail that a martial or totem slot belongs to, given to it by SetMartialItem / SetTotemItem.</summary>
        private static readonly HashSet<string> s_SetByCode = new HashSet<string>
        {
            "MartialItem.ParentMartial", "TotemItem.ParentMartial",
        };

        /// <summary>Whether the placeholder of component c leaves the field for the component's own code to set.</summary>
        internal static bool IsSetByCode(Component c, string field)
        {
            return s_SetByCode.Contains(c.GetType().Name + "." + field);
        }
    }
}
