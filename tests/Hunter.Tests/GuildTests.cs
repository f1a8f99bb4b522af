/*
 * Drives the guild screen, opened from the HUD, as several players who share the login name
 * "hunter" and are told apart by password. Each fact touches tabs, panels and dialogs by scene
 * path, then checks texts, Button states, and the requests the game server received, often their
 * exact order. Some facts open two sessions in turn, and each using block disposes its session
 * before the next is made. Fights that begin after a delay are awaited with Host.RunUntil instead
 * of Click's settling. Those waits lock Received while polling it, because the polls run during
 * frames as requests keep arriving.
 */
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The guild (job 7) from the HUD as Warden ("guild", leader), Mira ("vice"), Ash ("rookie", level 32) or the hero.</summary>
    [Collection("Engine")]
    public class GuildTests
    {
        private const string Guild = "SceneLayer/SocietyView/";
        private const string Tabs = Guild + "SocietyBtns/HasSocietyBtns/";
        /// <summary>
        /// Ends in '@' so a member row index is appended; List does the same for guild list rows.
        /// </summary>
        private const string Members = Guild + "SocietyMemberPanel/Info_MiddleGrid/MemberDetail(Clone)@";
        private const string Create = Guild + "CreateSocietyPanel/";
        private const string List = Guild + "SocietyListPanel/List_SocietyList/SocietyDetail(Clone)@";
        private const string Info = Guild + "SocietyInfoPanel/";
        /// <summary>
        /// ConfirmDialog carries the short result or refusal message of most guild actions, so many
        /// checks read only this text.
        /// </summary>
        private const string Confirm = "DialogLayer/ConfirmDialog/txt_content";
        private const string Menu = "DialogLayer/MemberBtnList/";

        /// <summary>
        /// Logs in on the server at list position 1, waits for the main screen and touches the HUD
        /// guild button. Which panel opens next depends on the player: the leader gets the sign-in
        /// dialog and the member panel, while a player without a guild gets the create panel. The
        /// caller must dispose the session.
        /// </summary>
        private static GameSession OpenGuild(string password)
        {
            var game = new GameSession();
            game.LogIn("hunter", password, 1);
            Assert.True(game.WaitForMainScreen());
            game.Click("HUDLayer/HUDLayer/Btn_Society");
            return game;
        }

        /// <summary>
        /// Throws through Host.Find when the button is not active, so it is only used for buttons
        /// that must be showing.
        /// </summary>
        private static bool Enabled(GameSession game, string path)
        {
            return game.Host.Find(path).GetComponent<Button>().interactable;
        }

        [Fact]
        public void LeaderSignsInAndTakesAnApplicantIn()
        {
            using (var game = OpenGuild("guild"))
            {
                // The sign-in dialog pops up as the leader enters; for the vice leader it does
                // not.
                Assert.Equal("Joined for 12 days, contributed for 5 days", game.Text("DialogLayer/SocietySignDialog/TipsText"));
                game.Click("DialogLayer/SocietySignDialog/SignBtn");

                Assert.Equal("Signed in!", game.Text(Confirm));
                Assert.Equal("Iron Wolves", game.Text(Guild + "SocietyMemberPanel/SocietyNameText"));
                Assert.Equal("Warden", game.Text(Members + "0/Name"));
                // Row 0 is the leader's own row, with 1000 contribution.
                Assert.Equal("1000", game.Text(Members + "0/ContruBute"));

                game.Click(Tabs + "Btn_Manage");
                Assert.Equal("450", game.Text(Info + "SingleNowContri")); // the sign-in's 100
                // The apply list opens from the manage tab. Agreeing to its first applicant
                // confirms with that applicant's name.
                game.Click(Info + "Btn_ApplySociety");
                Assert.Equal("Lia", game.Text("DialogLayer/ApplyListView/Grid/ApplyDetail(Clone)@0/NameText"));
                game.Click("DialogLayer/ApplyListView/Grid/ApplyDetail(Clone)@0/AgreeBtn");

                Assert.Equal("Lia joined the guild.", game.Text(Confirm));
                // Comparing the whole filtered list in order proves that opening the guild sent
                // only getSociaty before the sign, and that no other Sociaty request was sent
                // between these steps.
                Assert.Equal(new[] { "Sociaty.getSociaty", "Sociaty.sign", "Sociaty.getApplyList", "Sociaty.agree" },
                    game.Servers.Game.Received.FindAll(act => act.StartsWith("Sociaty.")));
            }
        }

        /// <summary>Touches member row n and checks which of promote, demote and kick its menu offers.</summary>
        private static void AssertMenu(GameSession game, int n, string name, bool up, bool low, bool kick)
        {
            // The row's name is checked before it is touched, so a reordered member list fails
            // here rather than in the button checks.
            Assert.Equal(name, game.Text(Members + n + "/Name"));
            game.Click(Members + n);
            Assert.True(Enabled(game, Menu + "ViewInfoBtn"));
            // The three flags are compared as one array so a failure shows all of promote, demote
            // and kick together.
            Assert.Equal(new[] { up, low, kick },
                new[] { Enabled(game, Menu + "UpPostBtn"), Enabled(game, Menu + "LowPostBtn"), Enabled(game, Menu + "KickBtn") });
            // Touching the mask closes the menu, so the next AssertMenu starts from the member
            // list.
            game.Click(Menu + "Mask");
        }

        [Fact]
        public void OfficesDecideWhoMayPromoteDemoteAndKick()
        {
            using (var game = OpenGuild("guild"))
            {
                // As leader: the vice leader can be demoted or kicked but not promoted, while row
                // 2 can be promoted or kicked but not demoted.
                AssertMenu(game, 1, "Mira", false, true, true);
                AssertMenu(game, 2, "Tamsin", true, false, true);
                // Row 4's promotion goes through the office dialog, which shows the post before
                // and after; the row's Post changes only after OKbtn.
                game.Click(Members + "4");
                game.Click(Menu + "UpPostBtn");
                Assert.Equal("Elite", game.Text("DialogLayer/SocietyOfficeDlg/OfficeBeforeTxt"));
                Assert.Equal("Elder", game.Text("DialogLayer/SocietyOfficeDlg/OfficeAfterTxt"));
                game.Click("DialogLayer/SocietyOfficeDlg/OKbtn");

                Assert.Equal("Elder", game.Text(Members + "4/Post"));
                Assert.Contains("Sociaty.office", game.Servers.Game.Received);

                // the vice leader demoted becomes an elder, as the dialog says
                game.Click(Members + "1");
                game.Click(Menu + "LowPostBtn");
                Assert.Equal("Elder", game.Text("DialogLayer/SocietyOfficeDlg/OfficeAfterTxt"));
                game.Click("DialogLayer/SocietyOfficeDlg/OKbtn");
                Assert.Equal("Elder", game.Text(Members + "1/Post"));
            }
            // A second session as the vice leader. She gets no sign-in dialog, may demote and kick
            // row 5, and has no action on the leader in row 0.
            using (var game = OpenGuild("vice"))
            {
                Assert.False(game.Shows("DialogLayer/SocietySignDialog"));
                AssertMenu(game, 5, "Brom", false, true, true);
                AssertMenu(game, 0, "Warden", false, false, false);
            }
        }

        [Fact]
        public void ViceLeaderWritesTheNotice()
        {
            using (var game = OpenGuild("vice"))
            {
                // The notice is edited through the input dialog. The confirmation must be closed
                // before the member panel's notice text is read.
                game.Click(Guild + "SocietyMemberPanel/Info_AlterBtn");
                game.Type("DialogLayer/InputDialog/Info/InputField", "Hunt at dawn");
                game.Click("DialogLayer/InputDialog/Info/btns/useItem/ok_btn");
                Assert.Equal("Notice updated.", game.Text(Confirm));

                game.Click("DialogLayer/ConfirmDialog/Button");
                Assert.Equal("Hunt at dawn", game.Text(Guild + "SocietyMemberPanel/Info_NoticeText"));
            }
        }

        [Fact]
        public void CreatingAndJoiningFollowLevelAndNameRules()
        {
            // The player without a guild fails the level requirement, so creating is refused even
            // with a name typed. In the guild list this player can neither apply nor add.
            using (var game = OpenGuild("secret"))
            {
                Assert.Equal("<color=#E41401>Player level 30</color>", game.Text(Create + "CreateInfoText/0"));
                game.Type(Create + "Create_Input", "Wolves");
                game.Click(Create + "Create_CreateSocietyBtn");
                Assert.Equal("You do not meet the requirements to create a guild.", game.Text(Confirm));

                game.Click(Guild + "SocietyBtns/CreateSocietyBtns/Btn_SocietyList");
                Assert.False(Enabled(game, List + "0/ApplyBtn"));
                Assert.False(game.Shows(List + "0/AddBtn"));
            }
            using (var game = OpenGuild("rookie"))
            {
                // This player's level is 32 but the VIP row is still listed. The empty name and
                // then the 12-character "Moonlit Pack" are refused, and the 7-character "Moonlit"
                // is accepted.
                Assert.Equal("<color=#E41401>VIP level 9</color>", game.Text(Create + "CreateInfoText/1"));
                game.Click(Create + "Create_CreateSocietyBtn");
                Assert.Equal("Please enter a guild name.", game.Text(Confirm));
                game.Type(Create + "Create_Input", "Moonlit Pack");
                game.Click(Create + "Create_CreateSocietyBtn");
                Assert.Equal("The name is too long.", game.Text(Confirm));
                game.Type(Create + "Create_Input", "Moonlit");
                game.Click(Create + "Create_CreateSocietyBtn");
                Assert.Equal("Guild created!", game.Text(Confirm));
                // Exactly one Sociaty.create was recorded, so the two refused attempts never
                // reached the server.
                Assert.Single(game.Servers.Game.Received.FindAll(act => act == "Sociaty.create"));

                game.Click(Guild + "SocietyBtns/CreateSocietyBtns/Btn_SocietyList");
                // After creating, row 0 offers AddBtn and no ApplyBtn, while row 1 offers ApplyBtn
                // and no AddBtn.
                Assert.True(game.Shows(List + "0/AddBtn") && !game.Shows(List + "0/ApplyBtn"));
                Assert.True(game.Shows(List + "1/ApplyBtn") && !game.Shows(List + "1/AddBtn"));
            }
        }

        [Fact]
        public void ContributionsLevelTheGuildUp()
        {
            using (var game = OpenGuild("guild"))
            {
                game.Click(Tabs + "Btn_Manage");
                // the leader's one token leaves his bag; then he has none to give
                game.Click(Info + "Btn_ItemContribute");
                Assert.Equal("Guild Token I <color=#FFFFFF>×0</color>", game.Text(Info + "Btn_ChooseItemContri/Num"));
                game.Click(Info + "Btn_ItemContribute");
                Assert.Equal("You have none of this item.", game.Text(Confirm));

                // The gold choices open in a grid. Option 2 is labelled 500w, and option 1 is the
                // one contributed.
                game.Click(Info + "Btn_ChooseGoldContri");
                Assert.Equal("500w", game.Text(Info + "Grid_ChooseGoldContri/2/Num"));
                game.Click(Info + "Grid_ChooseGoldContri/1");
                game.Click(Info + "Btn_GoldContribute");
                // Contribution passes the 500 mark at 526. The bar reads 1 and the coin bar drops
                // to 4000000.
                Assert.Equal("Guild contribution: 526/500", game.Text(Info + "AllContributionText"));
                Assert.Equal("4000000", game.Text("HUDLayer/HUDLayer/PlayerBar/Txt_Coin"));
                Assert.Equal(1f, game.Host.Find(Info + "GoldContributionBar").GetComponent<Slider>().value);

                game.Click(Info + "Btn_SocietyLvUp");
                // The level-up dialog shows the guild's gold against the 10000 needed.
                Assert.Equal("<color=#57F10B>1003000/10000</color>", game.Text("DialogLayer/SocietyLvUpDlg/GoldText"));
                game.Click("DialogLayer/SocietyLvUpDlg/LvupBtn");

                // After levelling up, the member cap reads 25 and the contribution target becomes
                // 1000, with 20 counted.
                Assert.Equal("Up to 25 members.", game.Text(Info + "LvUpDscText"));
                Assert.Equal("Guild contribution: 20/1000", game.Text(Info + "AllContributionText"));
            }
        }

        [Fact]
        public void GuildSceneAndManorTeamsLeadIntoFights()
        {
            using (var game = OpenGuild("guild"))
            {
                const string Scene = Guild + "SocietySencePanel/";
                game.Click(Tabs + "Btn_Dup");
                // The scene opens on layer 2. LeftBtn steps back to show who passed the previous
                // layer.
                Assert.Equal("Guild Scene - Layer 2", game.Text(Scene + "TitleText"));
                game.Click(Scene + "LeftBtn");
                Assert.Equal("Brom", game.Text(Scene + "PassNameText"));

                const string Manor = Guild + "SocietyManorPanel/";
                game.Click(Tabs + "Btn_Manor");
                // One of two manors is held. UseBtn on manor 0 opens its teams, where the leader
                // creates a team and heads it.
                Assert.Equal("Manors held: 1/2", game.Text(Manor + "HoldText"));
                game.Click(Manor + "ScrollGO/SocietyManorItem(Clone)@0");
                game.Click("DialogLayer/ManorDetailDialog/UseBtn");
                game.Click(Manor + "TeamListGO/CreateTeamBtn");
                game.Click("DialogLayer/ManorTeamCreateDialog/Btn_Create");
                Assert.Equal("Warden", game.Text(Manor + "MyTeamGO/TeamGrid/ManorTeamMemberDetail(Clone)/NameText"));
                game.Click(Manor + "MyTeamGO/StartBattleBtn");
                Assert.Contains("GulidFight.startMatch", game.Servers.Game.Received);
                // the match waits for an opponent, found a little later: the fight against it plays, then the team is asked again
                Assert.Equal("Manor", game.Text("DialogLayer/AbattoirMatchDialog/TopName/name"));
                // The battle dialog appears only once an opponent is matched. That can take longer
                // than Click's settling, so frames run for up to 10 s.
                Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/AbattoirBattleDlg"), 10f));
                Assert.Equal("Warden", game.Text("DialogLayer/AbattoirBattleDlg/TopGrid/AbattoirMemberDetail(Clone)/NameText"));
                Assert.Equal("Kestrel", game.Text("DialogLayer/AbattoirBattleDlg/BottomGrid/AbattoirMemberDetail(Clone)/NameText"));
                Assert.Equal("[Silver Owls]", game.Text("DialogLayer/AbattoirBattleDlg/BottomGrid/AbattoirMemberDetail(Clone)/SocietyText"));
                // The fight plays out before the team is asked for again. Up to 30 s of frames are
                // run, with Received locked on each poll.
                Assert.True(game.Host.RunUntil(() => { lock (game.Servers.Game.Received) return game.Servers.Game.Received.Contains("GulidFight.getTeamInfo"); }, 30f));
                // The HUD button reopens the guild after the fight has taken the screen.
                game.Click("HUDLayer/HUDLayer/Btn_Society");
                // back in the manor: leaving my team and joining Mira's shows her team at once
                game.Click(Tabs + "Btn_Manor");
                game.Click(Manor + "ScrollGO/SocietyManorItem(Clone)@0");
                game.Click("DialogLayer/ManorDetailDialog/UseBtn");
                game.Click(Manor + "MyTeamGO/ExitTeamBtn");
                game.Click(Manor + "TeamListGO/TeamGrid/ManorTeamItem(Clone)");
                Assert.Equal("Mira", game.Text(Manor + "MyTeamGO/TeamGrid/ManorTeamMemberDetail(Clone)@0/NameText"));
                // Mira leads it; Warden, not its leader, sees no leader mark nor kick button on the others
                Assert.Equal("Leader", game.Text(Manor + "MyTeamGO/TeamGrid/ManorTeamMemberDetail(Clone)@0/LeaderIconGO/Text"));
                // The test fails if either the leader mark or the kick button shows on row 1.
                Assert.False(game.Shows(Manor + "MyTeamGO/TeamGrid/ManorTeamMemberDetail(Clone)@1/LeaderIconGO")
                    || game.Shows(Manor + "MyTeamGO/TeamGrid/ManorTeamMemberDetail(Clone)@1/KickBtn"));

                // The scene's battle opens the jump dialog; Sociaty.fight follows within 10 s of
                // frames.
                game.Click(Tabs + "Btn_Dup");
                game.Click(Scene + "BattleBtn");
                Assert.Equal("Guild Scene", game.Text("DialogLayer/CombatJumpDialog/BattleName"));
                Assert.True(game.Host.RunUntil(() => { lock (game.Servers.Game.Received) return game.Servers.Game.Received.Contains("Sociaty.fight"); }, 10f));
            }
        }

        [Fact]
        public void ViceLeaderClearsTheSceneLayerAsHerself()
        {
            using (var game = OpenGuild("vice"))
            {
                const string Scene = Guild + "SocietySencePanel/";
                game.Click(Tabs + "Btn_Dup");
                game.Click(Scene + "BattleBtn");
                // The lambda keeps the wait going until the scene panel is back and its title has
                // advanced to layer 3, so the layer counts as cleared.
                Assert.Equal("<color=#E30BFD>Iron Wolves</color>\n33级 Mira", CombatTests.BarIn(game, "Guild Vault", "p_91011",
                    () => game.Shows(Scene + "TitleText") && game.Text(Scene + "TitleText") == "Guild Scene - Layer 3"));
                // the layer's 800 and the idle fight that resumes after it
                Assert.Equal("800840", game.Text("HUDLayer/HUDLayer/PlayerBar/Txt_Coin"));
                // After the clear, the previous layer names Mira as its passer.
                game.Click(Scene + "LeftBtn");
                Assert.Equal("Mira", game.Text(Scene + "PassNameText"));

                // opened again, the scene keeps layer 2 cleared by her
                game.Click(Tabs + "Btn_Manor");
                game.Click(Tabs + "Btn_Dup");
                Assert.Equal("Guild Scene - Layer 3", game.Text(Scene + "TitleText"));
                game.Click(Scene + "LeftBtn");
                Assert.Equal("Mira", game.Text(Scene + "PassNameText"));
            }
        }

        [Fact]
        public void HeldManorPaysItsRewardOutsideTheWar()
        {
            using (var game = OpenGuild("vice"))
            {
                game.Click(Tabs + "Btn_Manor");
                game.Click(Guild + "SocietyManorPanel/ScrollGO/SocietyManorItem(Clone)@0");
                // On a held manor, UseBtn pays out through GetItemDialog.
                game.Click("DialogLayer/ManorDetailDialog/UseBtn");
                // Iron Wolves hold the manor: 500 gold and 100 EXP
                Assert.Equal("×500", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                // 800500 is the 800000 this player starts with plus the 500 gold. The same start
                // gives 800840 in the scene-clearing fact.
                Assert.Equal("800500", game.Text("HUDLayer/HUDLayer/PlayerBar/Txt_Coin"));
            }
        }

        [Fact]
        public void SearchFindsAGuildByNameToApplyTo()
        {
            const string Search = Guild + "SearchSocietyPanel/";
            const string Found = Search + "SearchGridList/SocietyDetail(Clone)/";
            using (var game = OpenGuild("rookie"))
            {
                game.Click(Guild + "SocietyBtns/CreateSocietyBtns/Btn_SearchSociety");
                game.Type(Search + "SearchInput", "Golden");
                game.Click(Search + "Btn_Search");
                // A failed search reports through the confirm dialog and leaves the result row
                // empty. That dialog is closed before searching again.
                Assert.Equal("No guild found.", game.Text(Confirm));
                Assert.False(game.Shows(Found + "SocietyName"));

                game.Click("DialogLayer/ConfirmDialog/Button");
                game.Type(Search + "SearchInput", "Silver Owls");
                game.Click(Search + "Btn_Search");
                // The found guild shows its name in brackets and needs approval, so ApplyBtn asks
                // first through the affirm dialog.
                Assert.Equal("[Silver Owls]", game.Text(Found + "SocietyName"));
                Assert.Equal("Approval needed", game.Text(Found + "needApplyText"));
                game.Click(Found + "ApplyBtn");
                Assert.Equal("Apply to join Silver Owls?", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");

                Assert.Equal("Application sent.", game.Text(Confirm));
                // After the application, hasApplyBtn replaces ApplyBtn and Sociaty.apply has been
                // sent.
                Assert.True(game.Shows(Found + "hasApplyBtn") && !game.Shows(Found + "ApplyBtn"));
                Assert.Contains("Sociaty.apply", game.Servers.Game.Received);
            }
        }

        [Fact]
        public void LeaderRemovesAMemberAndIsToldWhoLeft()
        {
            using (var game = OpenGuild("guild"))
            {
                // Kicking row 5 asks first. Sociaty.kick is checked as absent before the
                // confirmation, so the request is known to wait for ok_btn.
                game.Click(Members + "5");
                game.Click(Menu + "KickBtn");
                Assert.Equal("Remove Brom from the guild?", game.Text("DialogLayer/AffirmDialog/txt_content"));
                Assert.DoesNotContain("Sociaty.kick", game.Servers.Game.Received);
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");

                Assert.Contains("Sociaty.kick", game.Servers.Game.Received);
                Assert.Equal("Brom was removed from the guild.", game.Text(Confirm));
            }
        }
    }
}
