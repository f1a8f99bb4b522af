/*
 * Plays the adventure screens through the UI by clicking scene paths, then checks the texts shown,
 * the gold and diamonds, and the requests the game server received. Each test starts its own
 * session with Start and ends it with using. Start, Hud, Tabs, Arena, BarIn and Count come from
 * CombatTests through using static. The Engine collection keeps these tests from running in
 * parallel with the other tests in that collection. Gold checks add each reward to the account's
 * starting sum, so a change to any reward or to the idle fights alters the expected totals.
 */
using Xunit;
using static Hunter.Tests.CombatTests;

namespace Hunter.Tests
{
    /// <summary>Adventure (job 8) beyond CombatTests: world boss, VIP scenes, dungeons, the boss list, the EXP dialog, the arena's ranking and kick.</summary>
    [Collection("Engine")]
    public class AdventureTests
    {
        /// <summary>
        /// Every paid step here (the inspire, the VIP mop-up and the boss reset) is confirmed
        /// through this button, so diamonds and gold are checked only after it is clicked.
        /// </summary>
        private const string Ok = "DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn";
        /// <summary>
        /// Tests wait for this log to read exactly one reward's gold and EXP lines, and they treat
        /// that as the end of a fight.
        /// </summary>
        private const string Log = "Canvas - CombatHud/CombatLogPanel/Text - Log";
        /// <summary>
        /// The trailing "@" takes a clone index: Items + "0/Text" is the first reward icon's
        /// amount, and Items + "2/name" is the third icon's name.
        /// </summary>
        private const string Items = "DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)@";

        [Fact]
        public void WorldBossInspireRaisesTheBonusAndTheFightPaysItsReward()
        {
            const string Boss = "SceneLayer/AdventureView/WorldBoss/";
            using (var game = Start("rookie"))
            {
                game.Click(Hud + "Btn_Adventure");
                game.Click(Tabs + "WorldBoss");
                // Before any inspire the bonus is 0% and the boss's progress reads 6800 of 100000.
                Assert.Equal("Inspire bonus: 0%", game.Text(Boss + "Txt_Power"));
                Assert.Equal("6800 / 100000", game.Text(Boss + "Txt_Progress"));

                game.Click(Boss + "Btn_Inspire");
                Assert.Equal("Spend 20Diamonds to inspire? (raises your damage)", game.Text("DialogLayer/AffirmDialog/txt_content"));
                // Confirming spends the 20 diamonds. The bonus rises to 10% and the diamonds drop
                // to 2480, so the rookie account starts with 2500.
                game.Click(Ok);
                Assert.Equal("Inspire bonus: 10%", game.Text(Boss + "Txt_Power"));
                Assert.Equal("2480", game.Text(Hud + "PlayerBar/Txt_Diamond"));

                game.Click(Boss + "Btn_Fight");
                // BarIn gets the lair's name, p_91007, and a condition that holds once the log
                // shows the boss's reward. Its result is compared with the expected name bar.
                Assert.Equal("<color=#E30BFD></color>\n32级 Ash", BarIn(game, "Dragon's Lair", "p_91007", () => game.Text(Log) == "Gold +500\nEXP +200\n"));
                // One click on Fight sends exactly one WorldBoss.fight request.
                Assert.Equal(1, Count(game, "WorldBoss.fight"));
                // the offline 480, two idle fights' 80 and the boss's 500
                Assert.Equal("3201060", game.Text(Hud + "PlayerBar/Txt_Coin"));
            }
        }

        [Fact]
        public void QuizTabShowsTodaysQuestionItsFourAnswersAndTheReward()
        {
            const string Quiz = "SceneLayer/AdventureView/Questions/";
            using (var game = Start("veteran"))
            {
                game.Click(Hud + "Btn_Adventure");
                // The world boss tab is opened first. Questions.main is then expected after the
                // switch to the Questions tab.
                game.Click(Tabs + "WorldBoss");
                game.Click(Tabs + "Questions");

                Assert.Contains("Questions.main", game.Servers.Game.Received);
                Assert.Equal("Which beast is the world boss?", game.Text(Quiz + "Txt_Topic"));
                // Maps a letter to the text of that answer button, so the four options are
                // compared in the order A, B, C, D.
                System.Func<string, string> answer = letter => game.Text(Quiz + "Answers/" + letter + "/Text");
                Assert.Equal(new[] { "Red Dragon", "Goblin", "Orc Chief", "Grey Wolf" }, new[] { answer("A"), answer("B"), answer("C"), answer("D") });
                Assert.Equal("EXP +20  Gold +100  Diamonds +0", game.Text(Quiz + "Txt_Reward"));
            }
        }

        [Fact]
        public void VipScenesShowDropsFightMopUpAndRefuseWhatIsClearedToday()
        {
            // Vault is the first VIP scene clone, the Golden Vault. Its name, drop button and
            // click target all hang off this path.
            const string Vip = "SceneLayer/AdventureView/VipSence/", Vault = Vip + "SenceGrid/VipSenceItem(Clone)@0";
            using (var game = Start("rookie"))
            {
                game.Click(Hud + "Btn_Fuben");
                game.Click(Tabs + "VipSence");
                // (2/2) counts the clears left today. After the mop-up below it reads (0/2).
                Assert.Equal("Golden Vault <color=#57F10B>(2/2)</color>", game.Text(Vault + "/SenceName"));
                Assert.Equal("Mop-ups left: <color=#57F10B>2</color>/2", game.Text(Vip + "MopTime")); // VIP 2

                game.Click(Vault + "/ViewDropBtn");
                Assert.Equal("Enhance Stone", game.Text("DialogLayer/VipSenceDropDlg/ItemGrid/Itemdo(Clone)@0/name"));
                Assert.Equal("Big Horn", game.Text("DialogLayer/VipSenceDropDlg/ItemGrid/Itemdo(Clone)@1/name"));
                // The drop dialog is closed through its Mask before the vault itself is clicked.
                game.Click("DialogLayer/VipSenceDropDlg/Mask");

                game.Click(Vault);
                // The vault fight is over once the get-item dialog shows. Its first icon then
                // holds the 300 gold.
                Assert.Equal("<color=#E30BFD></color>\n32级 Ash", BarIn(game, "Golden Vault", "p_91007", () => game.Shows("DialogLayer/GetItemDialog")));
                Assert.Equal("×300", game.Text(Items + "0/Text"));
                // the offline 480, two idle fights' 80 and the vault's 300
                Assert.Equal("3200860", game.Text(Hud + "PlayerBar/Txt_Coin"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

                game.Click(Hud + "Btn_Fuben");
                game.Click(Tabs + "VipSence");
                // The prompt offers 2 mop-ups, matching the two clears the vault still has.
                game.Click(Vip + "MopUpBtn");
                Assert.Equal("Mop up 2 times?", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click(Ok);
                // The dialog shows 800 gold. The HUD rises from 3200860 to 3201700, which is 840.
                Assert.Equal("×800", game.Text(Items + "0/Text"));
                Assert.Equal("3201700", game.Text(Hud + "PlayerBar/Txt_Coin"));
                // A single mop-up of both clears uses one of the two mop-ups and both clears at
                // once, so the counts go 2 to 1 and 2/2 to 0/2.
                Assert.Equal("Mop-ups left: <color=#57F10B>1</color>/2", game.Text(Vip + "MopTime"));
                Assert.Equal("Golden Vault <color=#E41401>(0/2)</color>", game.Text(Vault + "/SenceName"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

                game.Click(Vault);
                // With no clears left the click is refused. Fight.fightVipSence still counts one,
                // from the fight above, so neither the mop-up nor the refused click sent that
                // request.
                Assert.Equal("You have already cleared this today.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                Assert.Equal(1, Count(game, "Fight.fightVipSence"));
            }
        }

        [Fact]
        public void DungeonTeamIsJoinedLeftCreatedAndItsFightEndsWithTheReward()
        {
            const string Copy = "SceneLayer/AdventureView/SenceCopy/Content/";
            using (var game = Start("veteran"))
            {
                game.Click(Hud + "Btn_Fuben");
                game.Click(Tabs + "SenceCopy");
                // The first dungeon starts with all 3 of its 3 entries.
                Assert.Equal("3/3", game.Text(Copy + "Sence/TF_List/SenceItem(Clone)@0/Txt_Times"));

                game.Click(Copy + "Sence/TF_List/SenceItem(Clone)@0");
                Assert.Equal("Goblin Cave Teams", game.Text(Copy + "Team/Txt_TeamTitle"));
                // Clicking the listed team joins it. The member list then shows Ash first and
                // Vera, the player, third.
                game.Click(Copy + "Team/TF_TeamList/SenceCopyTeamItem(Clone)");
                Assert.Equal("Ash", game.Text(Copy + "Member/Tf_MemberList/SenceCopyMemberItem(Clone)@0/NameText"));
                Assert.Equal("Vera", game.Text(Copy + "Member/Tf_MemberList/SenceCopyMemberItem(Clone)@2/NameText"));

                // The player leaves the joined team before creating one. The create dialog is
                // titled with the chosen dungeon's name.
                game.Click(Copy + "Member/Btn_Quit");
                game.Click(Copy + "Team/Btn_CreateTeam");
                Assert.Equal("Goblin Cave", game.Text("DialogLayer/SenceCopyTeamCreateDialog/Txt_Title"));
                game.Click("DialogLayer/SenceCopyTeamCreateDialog/Btn_Create");
                // The new team holds only the player: Vera in slot 0 and no slot 1.
                Assert.Equal("Vera", game.Text(Copy + "Member/Tf_MemberList/SenceCopyMemberItem(Clone)@0/NameText"));
                Assert.False(game.Shows(Copy + "Member/Tf_MemberList/SenceCopyMemberItem(Clone)@1"));

                game.Click(Copy + "Member/Btn_Fight");
                // The fight runs on its own. The test allows 30 for the end dialog to appear, then
                // reads the dungeon's name and its EXP and gold.
                Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/SenceCopyEndDlg"), 30f));
                Assert.Equal("Goblin Cave", game.Text("DialogLayer/SenceCopyEndDlg/Txt_Name"));
                Assert.Equal("EXP +100", game.Text("DialogLayer/SenceCopyEndDlg/Txt_Exp"));
                Assert.Equal("Gold +500", game.Text("DialogLayer/SenceCopyEndDlg/Txt_Gold"));
            }
        }

        [Fact]
        public void BossListResetsABossMopsUpAndFightsTheChosenBoss()
        {
            const string List = "DialogLayer/BossListDialog/";
            using (var game = Start("secret"))
            {
                game.Click("SceneLayer/CombatUIView/FightBossBtn");
                // Boss 1 has 2 attempts left and boss 2 has none. The secret account has one
                // mop-up.
                Assert.Equal("Attempts left: 2", game.Text(List + "grid/1/Time"));
                Assert.Equal("No attempts left", game.Text(List + "grid/2/Time"));
                Assert.Equal("Mop-ups left: <color=#57F10B>1</color>/1", game.Text(List + "MopTimeText")); // VIP 1

                game.Click(List + "grid/2/ResetBtn");
                // Before this reset, 3 resets are left for the boss.
                Assert.Equal("Spend 20 diamonds to reset? (resets left: 3)", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click(Ok);
                // The reset restores boss 2's attempts to 3 and takes 20 diamonds, 200 down to
                // 180. The reset button then hides.
                Assert.Equal("Attempts left: 3", game.Text(List + "grid/2/Time"));
                Assert.Equal("180", game.Text(Hud + "PlayerBar/Txt_Diamond"));
                Assert.False(game.Shows(List + "grid/2/ResetBtn"));

                // Mop-up closes the list and pays 600 gold plus an Enhance Stone as the third
                // icon. Gold goes to 6120.
                game.Click(List + "MopUp_Button");
                Assert.False(game.Shows("DialogLayer/BossListDialog"));
                Assert.Equal("×600", game.Text(Items + "0/Text"));
                Assert.Equal("Enhance Stone", game.Text(Items + "2/name"));
                Assert.Equal("6120", game.Text(Hud + "PlayerBar/Txt_Coin"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

                game.Click("SceneLayer/CombatUIView/FightBossBtn");
                // Clicking boss 2's row fights it. The combat map's name changing to Orc Camp
                // shows the boss fight has begun.
                game.Click(List + "grid/2");
                Assert.True(game.Host.RunUntil(() => game.Text("Canvas - CombatHud/Background/Image - MapBackground/Text") == "Orc Camp", 30f));
                Assert.True(game.Host.RunUntil(() => game.Text(Log) == "Gold +600\nEXP +300\n", 30f));
                // Exactly one Fight.fightBoss request is sent, for the row click.
                Assert.Equal(1, Count(game, "Fight.fightBoss"));
                // the boss's 600 and the idle fight before it; its 300 EXP levels the hero up
                Assert.Equal("6760", game.Text(Hud + "PlayerBar/Txt_Coin"));
                Assert.Equal("Lv6", game.Text(Hud + "PlayerBar/Txt_Level"));
                // then the normal fights resume, the boss button back
                Assert.True(game.Host.RunUntil(() => game.Shows("SceneLayer/CombatUIView/FightBossBtn"), 30f));
            }
        }

        [Fact]
        public void CombatExpDialogListsTheBonusesAndCountsDownTheBuff()
        {
            const string Exp = "DialogLayer/CombatExpDialog/";
            using (var game = Start("secret"))
            {
                game.Click("SceneLayer/CombatUIView/ExpBtn");
                // 35% is the six rows added up: 10 + 10 + 5 + 0 + 0 + 10.
                Assert.Equal("Total EXP gained: 35%", game.Text(Exp + "TopNameText"));
                // VIP, team, the month buffs (type 0, then 2), then the skill buffs by id
                Assert.Equal("10%\n10%\n5%\n0%\n0%\n10%", game.Text(Exp + "NumText"));
                // TimeText has one line per row. The first four are blank, the fifth reads
                // 00:00:00 and the sixth counts down from just under 30 minutes. The prefix
                // 00:29:5 allows for the seconds already gone.
                Assert.StartsWith("\n\n\n\n00:00:00\n00:29:5", game.Text(Exp + "TimeText"));
                // Waiting up to 120 for the sixth line to reach 00:28 shows that the countdown
                // keeps ticking while the dialog is open.
                Assert.True(game.Host.RunUntil(() => game.Text(Exp + "TimeText").Contains("\n00:28:"), 120f));
            }
        }

        [Fact]
        public void ArenaRankingMarksTheTopRanksAndTheLeaderKicksAMember()
        {
            const string Rank = "DialogLayer/AbattoirRankDlg/";
            using (var game = Start("veteran"))
            {
                game.Click(Hud + "Btn_Adventure");
                game.Click(Tabs + "Abattoir");
                // Signing up, then creating a team, puts the veteran in charge of a new arena
                // team. The ranking button sits on its AddMember panel.
                game.Click(Arena + "Content/Main/Btn_SignUp");
                game.Click(Arena + "Content/Team/Btn_CreateTeam");
                game.Click("DialogLayer/AbattoirTeamCreateDialog/Btn_Create");

                game.Click(Arena + "Content/AddMember/Btn_ScoreRank");
                // Rank 1 and rank 8 are written in different colors. The player's own entry shows
                // her name in its own color.
                Assert.Equal("<color=#FF7800>Rank 1</color>", game.Text(Rank + "Grid/AbattoirRankDetail(Clone)@0/RankText"));
                Assert.Equal("<color=#FFFFFF>Rank 8</color>", game.Text(Rank + "Grid/AbattoirRankDetail(Clone)@2/RankText"));
                Assert.Equal("<color=#57F10B>Vera</color>", game.Text(Rank + "UserRank/NameText"));
                game.Click(Rank + "Mask");

                // Vera leads: her slot shows the leader mark and no kick, Mira's the kick and no mark
                const string Slot = Arena + "Content/AddMember/MemberGrid/";
                // Mira fills slot 1 of the team, and Vera, the leader, fills slot 0.
                Assert.Equal("Mira", game.Text(Slot + "1/HasMember/NameText"));
                Assert.True(game.Shows(Slot + "0/HasMember/LeaderIconGO"));
                Assert.False(game.Shows(Slot + "0/HasMember/KickBtn") || game.Shows(Slot + "1/HasMember/LeaderIconGO"));
                game.Click(Slot + "1/HasMember/KickBtn");
                // After the kick, slot 1 loses its member panel and shows the invite button again.
                // One Abattoir.kick request is sent.
                Assert.False(game.Shows(Slot + "1/HasMember"));
                Assert.True(game.Shows(Slot + "1/AddMember/Btn_InviteFriend"));
                Assert.Equal(1, Count(game, "Abattoir.kick"));
            }
        }
    }
}
