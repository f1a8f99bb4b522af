/*
 * Drives the game client end to end against fake servers. Each test logs in through a GameSession,
 * clicks screen paths, runs frames until a condition holds, then asserts on the texts shown and on
 * the requests the game server received. Start is the shared entry: it leaves the combat screen
 * running its idle fights. Tests that wait for a fight to end therefore watch for the next
 * Fight.fight request as the sign that idle fights have resumed. Count, BarIn and UnitOf are the
 * probes: request counts, the name bar a fight showed, and live unit state read frame by frame.
 */
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Combat.Entities;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Combat (job 9) and adventure (job 8): fights started from the screens, played back from the server's combat log.</summary>
    [Collection("Engine")]
    public class CombatTests
    {
        /// <summary>
        /// Hierarchy prefixes joined with child names to form the paths Click, Text and Shows take;
        /// internal rather than private, so other classes in the assembly can build the same paths.
        /// </summary>
        internal const string Hud = "HUDLayer/HUDLayer/", Arena = "SceneLayer/AdventureView/Abattoir/";
        internal const string Tabs = "SceneLayer/AdventureView/TabButton/Mask/Scroll/Grid/";
        private const string Endless = "SceneLayer/AdventureView/Endless/";

        /// <summary>Logs in (secret: Hero, lv 5; veteran: Vera, lv 20; rookie: Ash, lv 32) and closes the offline battles: the combat screen starts.</summary>
        internal static GameSession Start(string password)
        {
            var game = new GameSession();
            // The user name stays the same; the password alone selects the account, and so which
            // hero the test plays.
            game.LogIn("player", password, 1);
            Assert.True(game.WaitForMainScreen());
            // Any password but secret must meet the world boss prompt, so the assertion fails for
            // such an account if the prompt doesn't appear.
            if (password != "secret")
            {
                // level 15 and over: the world boss (open all day) calls first, then the offline battles show
                Assert.Equal("The world boss has appeared! Go fight it?", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/cancel_btn");
            }
            // Closing the offline battles dialog is the last step; after it the idle fights run.
            // The caller owns the session and disposes it through using.
            game.Click("DialogLayer/offLineFightDialog/CloseBtn");
            return game;
        }

        /// <summary>
        /// Counts how many requests named act the fake game server has received so far. Login and
        /// idle fights already add requests, so tests take a count before an action and compare
        /// against it afterwards.
        /// </summary>
        internal static int Count(GameSession game, string act)
        {
            // Locking the list keeps this enumeration from overlapping any other code that locks
            // the same list while it appends.
            lock (game.Servers.Game.Received)
            {
                return game.Servers.Game.Received.Count(a => a == act);
            }
        }

        /// <summary>Frames until done; the name bar of unit pid as the fight in scene (its map's name) showed it, or null.</summary>
        internal static string BarIn(GameSession game, string scene, string pid, System.Func<bool> done)
        {
            const string Map = "Canvas - CombatHud/Background/Image - MapBackground/Text", Bar = "Canvas - CombatHud/FloatBars/";
            string bar = null;
            // RunUntil steps frames and checks the lambda each frame; the assertion fails if done
            // stays false past the 30f limit.
            Assert.True(game.Host.RunUntil(() =>
            {
                // The bar is read only while the map title equals scene, so a bar from a fight on
                // another map isn't taken. Each matching frame overwrites bar, so the last one
                // seen before done wins, and null comes back if no frame ever matched.
                if (game.Shows(Map) && game.Text(Map) == scene && game.Shows(Bar + pid))
                {
                    bar = game.Text(Bar + pid + "/NameText");
                }
                return done();
            }, 30f));
            return bar;
        }

        private static Unit UnitOf(GameSession game, string pid)
        {
            // Shows is checked first, so Find is called only for a unit present on the map; a
            // missing unit gives null, which callers treat as not on the map this frame.
            return game.Shows("Map/Units/" + pid) ? game.Host.Find("Map/Units/" + pid).GetComponent<Unit>() : null;
        }

        [Fact]
        public void FightOnTheCombatScreenPlaysToItsReward()
        {
            using (var game = Start("secret"))
            {
                Assert.True(game.Shows("SceneLayer/CombatUIView/FightBossBtn"));
                // The log panel starts empty; the wait ends on the first frame its text is
                // anything else, once a fight has written its rewards.
                Assert.True(game.Host.RunUntil(() => game.Text("Canvas - CombatHud/CombatLogPanel/Text - Log") != "", 30f));

                Assert.Contains("Fight.offLineAward", game.Servers.Game.Received);
                // the offline award (480 gold, 240 EXP) and the fight's 40 gold and 20 EXP
                Assert.Equal(new[] { "5520", "47.50%" }, new[] { game.Text(Hud + "PlayerBar/Txt_Coin"), game.Text(Hud + "PlayerBar/Txt_ExpProgress") });
                Assert.Equal("Green Meadow", game.Text("Canvas - CombatHud/Background/Image - MapBackground/Text"));
                Assert.Equal("Gold +40\nEXP +20\n", game.Text("Canvas - CombatHud/CombatLogPanel/Text - Log"));
                Assert.False(game.Shows("SceneLayer/CombatUIView/SocietyBuffIcon"));
            }
        }

        [Fact]
        public void LogPlayerAppliesEachActionOfAFight()
        {
            using (var game = Start("secret"))
            {
                game.Click(Hud + "Btn_Fuben");
                // Taken before the tower challenge, so the next idle fight's request, sent once
                // the tower fight is over, stops the wait below.
                int fights = Count(game, "Fight.fight");
                game.Click("SceneLayer/AdventureView/Tower/Btn_Challenge");

                // the tower fight's last frame before the combat screen's own fights come back
                float orcHp = 0, heroHp = 0, heroMp = 0;
                bool goblinDead = false, shaken = false, cooling = false;
                var buffs = new HashSet<string>();
                // The camera's Animation is looked up once; its isPlaying is sampled every frame.
                Animation shake = game.Host.Find("CombatCamera/Camera").GetComponent<Animation>();
                Assert.True(game.Host.RunUntil(() =>
                {
                    Unit hero = UnitOf(game, "p_10001"), orc = UnitOf(game, "m_1002"), goblin = UnitOf(game, "m_1001");
                    // Values are read only while all three units exist, and each frame overwrites
                    // them, so after the loop they hold the tower fight's last frame with all
                    // three present.
                    if (hero != null && orc != null && goblin != null)
                    {
                        orcHp = orc.Properties.Hp;
                        heroHp = hero.Properties.Hp;
                        heroMp = hero.Properties.Mp;
                        // Dead needs both the unit's own flag and its float bar gone, so a goblin
                        // whose bar still shows counts as alive.
                        goblinDead = !goblin.Properties.IsAlive && !game.Shows("Canvas - CombatHud/FloatBars/m_1001");
                        UnitSkill skill = hero.Skills.GetSkillByInitialId(102);
                        // cooling and shaken are OR-ed across frames, so a cooldown or shake seen
                        // at any moment sticks even if it is over by the last frame.
                        cooling |= skill != null && skill.Cooldown > 0;
                        // Buffs go into a set as id:duration strings, so one buff seen with
                        // several durations adds one entry per duration; the assertion then needs
                        // exactly these two entries.
                        hero.Buffs.Items.ForEach(b => buffs.Add(b.Id + ":" + b.Duration));
                    }
                    shaken |= shake.isPlaying;
                    return Count(game, "Fight.fight") > fights;
                }, 40f));

                // Worked: 290 for the orc, 840 HP and 295 MP for the hero.
                Assert.Equal(400 - 50 - 60, orcHp);       // damage, crit, a dodge
                Assert.Equal(900 - 40 - 50 + 30, heroHp); // the hero's own HP: two hits, a heal
                Assert.Equal(300 - 20 + 15, heroMp);      // skill 102 costs 20, then +15
                Assert.True(goblinDead);
                Assert.True(shaken);                    // the crit shakes the camera
                Assert.True(cooling);
                // Sorting makes the comparison independent of the order in which buffs were first
                // seen.
                Assert.Equal(new[] { "1:5", "2:0" }, buffs.OrderBy(b => b));  // durations from Configs/Combat
            }
        }

        [Fact]
        public void TowerChallengeWonShowsTheWinDialog()
        {
            using (var game = Start("rookie"))
            {
                game.Click(Hud + "Btn_Fuben");
                Assert.Equal("Floor 1", game.Text("SceneLayer/AdventureView/Tower/Txt_Title"));

                game.Click("SceneLayer/AdventureView/Tower/Btn_Challenge");
                // The jump dialog shows straight after the click, before BarIn runs any frames.
                Assert.True(game.Shows("DialogLayer/CombatJumpDialog"));
                // the fight plays Ash, who challenged
                Assert.Equal("<color=#E30BFD></color>\n32级 Ash", BarIn(game, "Trial Tower 1", "p_91007", () => game.Shows("DialogLayer/TowerWinDialog")));

                Assert.Equal("Floor 1: Goblin", game.Text("DialogLayer/TowerWinDialog/Txt_Name"));
                Assert.Contains(">260<", game.Text("DialogLayer/TowerWinDialog/Txt_Damage"));
                // the offline 480, the first idle fight's 40 and the floor's 100
                Assert.Equal("3200620", game.Text(Hud + "PlayerBar/Txt_Coin"));
                // Exactly one tower request, so the challenge went out once.
                Assert.Equal(1, Count(game, "Tower.fight"));
            }
        }

        [Fact]
        public void LostFightShowsBattleFailedThenTheLossAndNormalFightsResume()
        {
            using (var game = Start("rookie"))
            {
                game.Click(Hud + "Btn_Fuben");
                game.Click(Tabs + "Endless");
                game.Click(Endless + "Btn_Fight");
                Assert.Equal("<color=#E30BFD></color>\n32级 Ash", BarIn(game, "Endless Trial 2", "p_91007", () => game.Shows("DialogLayer/BattleFailDialog")));
                // Counted only once the fail dialog shows, so only an idle fight sent after the
                // loss counts as resuming.
                int fights = Count(game, "Fight.fight");

                Assert.Equal("Defeated", game.Text("DialogLayer/BattleFailDialog/TopName/name"));
                Assert.True(game.Shows("Canvas - CombatHud/deadInfoPanel/Num"));
                // The loss dialog follows the fail dialog with no click, within 15 seconds.
                Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/TowerLosDialog"), 15f));
                Assert.Equal("Floor 2: Orc Chief", game.Text("DialogLayer/TowerLosDialog/Txt_Name"));
                // A new idle fight request within 10 seconds shows normal fights came back after
                // the loss.
                Assert.True(game.Host.RunUntil(() => Count(game, "Fight.fight") > fights, 10f));
            }
        }

        [Fact]
        public void EndlessLastFloorWonShowsAllClearedAndNormalFightsResume()
        {
            using (var game = Start("veteran"))
            {
                game.Click(Hud + "Btn_Fuben");
                game.Click(Tabs + "Endless");
                // Counted before the fight; a later Endless.main request is the sign that the win
                // was handled.
                int mains = Count(game, "Endless.main");
                game.Click(Endless + "Btn_Fight");
                // the win asks the floors again: all are cleared
                Assert.Equal("<color=#E30BFD></color>\n20级 Vera", BarIn(game, "Endless Trial 2", "p_60008", () => Count(game, "Endless.main") > mains));
                int fights = Count(game, "Fight.fight");
                // After the win, a new idle fight request must follow within 10 seconds.
                Assert.True(game.Host.RunUntil(() => Count(game, "Fight.fight") > fights, 10f));

                // Reopening the adventure and its endless tab reads the floors again, which now
                // say all are cleared.
                game.Click(Hud + "Btn_Fuben");
                game.Click(Tabs + "Endless");
                Assert.Equal("All floors cleared", game.Text(Endless + "Txt_Bottom"));
            }
        }

        [Fact]
        public void EndlessResetsToTheFirstFloorAndMopsUpClearedFloors()
        {
            using (var game = Start("veteran"))
            {
                game.Click(Hud + "Btn_Fuben");
                game.Click(Tabs + "Endless");
                Assert.Equal("Floor 2", game.Text(Endless + "Txt_Title"));

                // The reset moves the title back to floor 1 at once and shows the success view,
                // which must then close itself within 5 seconds before mopping up.
                game.Click(Endless + "Btn_Reset");
                Assert.Equal("Floor 1", game.Text(Endless + "Txt_Title"));
                Assert.True(game.Shows(Endless + "EndlessResetSuccesView(Clone)"));
                Assert.True(game.Host.RunUntil(() => !game.Shows(Endless + "EndlessResetSuccesView(Clone)"), 5f));

                // Mop-up sends one request and returns the title to floor 2, where it stood before
                // the reset, with a win dialog that shows the total.
                game.Click(Endless + "Btn_MobUp");
                Assert.Equal(1, Count(game, "Endless.mopup"));
                Assert.Equal("Floor 2", game.Text(Endless + "Txt_Title"));
                Assert.Contains("total 20", game.Text("DialogLayer/TowerWinDialog/Txt_Endless"));
                // the offline 480, the first idle fight's 40 and the floor's 100
                Assert.Equal("5620", game.Text(Hud + "PlayerBar/Txt_Coin"));
            }
        }

        [Fact]
        public void ArenaMatchPlaysTheTeamFightAndShowsTheResult()
        {
            using (var game = Start("veteran"))
            {
                game.Click(Hud + "Btn_Adventure");
                game.Click(Tabs + "Abattoir");
                Assert.False(game.Shows(Arena + "Content/Main/NotOpen"));
                // Sign-up, team creation and the create dialog come in this order; the member grid
                // then holds the creator in slot 0.
                game.Click(Arena + "Content/Main/Btn_SignUp");
                game.Click(Arena + "Content/Team/Btn_CreateTeam");
                game.Click("DialogLayer/AbattoirTeamCreateDialog/Btn_Create");
                Assert.Equal("Vera", game.Text(Arena + "Content/AddMember/MemberGrid/0/HasMember/NameText"));

                game.Click(Arena + "Content/AddMember/BtnList/Btn_StartBattle");
                // Starting the battle opens the matching dialog; the wait then covers matching and
                // the playback of the team fight until the end dialog appears.
                Assert.True(game.Shows("DialogLayer/AbattoirMatchDialog/CancelBtn"));
                Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/AbattoirEndDialog"), 30f));
                Assert.Equal("Victory", game.Text("DialogLayer/AbattoirEndDialog/Title"));
                Assert.Equal("1230", game.Text("DialogLayer/AbattoirEndDialog/PointText"));
                // Exactly one getFight request goes out for the match.
                Assert.Equal(1, Count(game, "Abattoir.getFight"));

                // the arena opened again keeps the fight's score and rank
                game.Click("DialogLayer/AbattoirEndDialog/BackClick");
                game.Click(Hud + "Btn_Adventure");
                game.Click(Tabs + "Abattoir");
                game.Click(Arena + "Content/Main/Btn_SignUp");
                // The score on reopening equals the 1230 points the end dialog showed.
                Assert.Equal("Score: 1230", game.Text(Arena + "Content/Team/ScoreText"));
                game.Click(Arena + "Content/Team/Btn_CreateTeam");
                game.Click("DialogLayer/AbattoirTeamCreateDialog/Btn_Create");
                game.Click(Arena + "Content/AddMember/Btn_ScoreRank");
                Assert.Equal("<color=#57F10B>Rank 6</color>", game.Text("DialogLayer/AbattoirRankDlg/UserRank/RankText"));
            }
        }

        [Fact]
        public void QuickFightIsRefusedWhenNoneAreLeft()
        {
            // A session of its own rather than Start, since Start logs in as player and this test
            // needs the scout user.
            using (var game = new GameSession())
            {
                // Scout (level 9, VIP 0) has used up today's quick fights
                game.LogIn("scout", "gifts", 1);
                Assert.True(game.WaitForMainScreen());
                game.Click("SceneLayer/CombatUIView/AccelerateBtn");
                Assert.Equal("Quick fight costs 20 diamonds\nVIP 0: 0 quick fights left today", game.Text("DialogLayer/QuickFightDialog/TopText"));
                game.Click("DialogLayer/QuickFightDialog/OKButton");

                Assert.Equal("No quick fights left today.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                // No quickFight request goes out: the refusal comes from the client, using the
                // zero left it showed.
                Assert.DoesNotContain("Fight.quickFight", game.Servers.Game.Received);
            }
        }

        [Fact]
        public void ArenaInvitationJoinsTheInvitingTeam()
        {
            using (var game = Start("rookie"))
            {
                game.Click(Hud + "Btn_Adventure");
                game.Click(Tabs + "Abattoir");
                Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/AbattoirInviteDialog"), 10f));
                Assert.Equal("Vera invites you to her arena team.", game.Text("DialogLayer/AbattoirInviteDialog/ContentText"));

                game.Click("DialogLayer/AbattoirInviteDialog/Btn_OK");
                const string Slot = Arena + "Content/AddMember/MemberGrid/";
                Assert.Equal("Vera", game.Text(Slot + "0/HasMember/NameText"));
                Assert.Equal("Ash", game.Text(Slot + "1/HasMember/NameText"));
                Assert.False(game.Shows(Arena + "Content/AddMember/BtnList/Btn_StartBattle"));
                // only Vera's slot shows the leader mark, Ash sees no kick, the empty slot invites only for the leader
                Assert.True(game.Shows(Slot + "0/HasMember/LeaderIconGO"));
                Assert.False(game.Shows(Slot + "1/HasMember/LeaderIconGO") || game.Shows(Slot + "0/HasMember/KickBtn")
                    || game.Shows(Slot + "1/HasMember/KickBtn") || game.Shows(Slot + "2/HasMember"));
                Assert.Equal("No members yet", game.Text(Slot + "2/AddMember/Text"));
                Assert.False(game.Host.Find(Slot + "2/AddMember/Btn_InviteFriend").GetComponent<UnityEngine.UI.Button>().interactable);
            }
        }

        [Fact]
        public void QuickFightGivesItsRewardsAndLeavesOneFewer()
        {
            const string Quick = "DialogLayer/QuickFightDialog/", Items = "DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)@";
            using (var game = Start("secret"))
            {
                game.Click("SceneLayer/CombatUIView/AccelerateBtn");
                Assert.Equal("Quick fight costs 20 diamonds\nVIP 1: 3 quick fights left today", game.Text(Quick + "TopText"));
                // Worked: 60 battles at 20 EXP and 40 gold each make 1200 EXP and 2400 gold, the
                // same per-fight reward as the idle fight.
                Assert.Equal("Instantly get the rewards of 60 battles: 1200 EXP and 2400 gold", game.Text(Quick + "AwardText"));
                game.Click(Quick + "OKButton");

                Assert.Equal("Quick Fight", game.Text("DialogLayer/GetItemDialog/TopNameText"));
                // Reward icons are addressed by index after @: gold at 0, EXP at 1, then the
                // stones at 2.
                Assert.Equal("×2400", game.Text(Items + "0/Text"));
                Assert.Equal("×1200", game.Text(Items + "1/Text"));
                Assert.Equal("Enhance Stone", game.Text(Items + "2/name"));
                Assert.Equal("×3", game.Text(Items + "2/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");
                // 20 diamonds spent, the gold (and the idle fight's 40) and a level up (1200 EXP) on the HUD, the stones in the bag
                Assert.Equal(new[] { "180", "7920", "Lv6" }, new[] { game.Text(Hud + "PlayerBar/Txt_Diamond"), game.Text(Hud + "PlayerBar/Txt_Coin"), game.Text(Hud + "PlayerBar/Txt_Level") });

                game.Click("SceneLayer/CombatUIView/AccelerateBtn");
                // The count left drops from 3 to 2.
                Assert.EndsWith("VIP 1: 2 quick fights left today", game.Text(Quick + "TopText"));
                game.Click(Hud + "Bottom/PakageBtn");
                // The bag's third slot shows 23, a total that includes the reward's 3 stones.
                Assert.Equal("×23", game.Text("SceneLayer/PackageView/Grid/PackageItem(Clone)@2/Slot/Num"));
            }
        }

        [Fact]
        public void TeamLeaderKicksAMemberInvitesAndLeaves()
        {
            const string Team = "DialogLayer/FormTeamView/", Member = Team + "TMList/FormTeamDetail(Clone)@";
            using (var game = Start("veteran"))
            {
                // The veteran leads a team, so the invite button opens the team view directly.
                game.Click("SceneLayer/CombatUIView/InviteBtn");
                Assert.Equal("Team EXP bonus: 10%", game.Text(Team + "TipsText"));
                Assert.Equal("Vera (leader)", game.Text(Member + "0/Name"));
                // Mira is the account Mira: her guild and level as her own login gives them
                Assert.Equal(new[] { "[Iron Wolves]", "33级" }, new[] { game.Text(Member + "1/Society"), game.Text(Member + "1/Level") });
                // The leader's own row has no kick button.
                Assert.False(game.Shows(Member + "0/KickBtn"));

                game.Click(Member + "1/KickBtn");
                Assert.Equal("Kick Mira from the team?", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                // After the kick the rows shift up: Ash is now at index 1 and no row 2 exists.
                Assert.Equal("Ash", game.Text(Member + "1/Name"));
                Assert.False(game.Shows(Member + "2"));

                game.Click(Team + "BtnList/InviteBtn");
                Assert.Equal("Invitation sent.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                game.Click("DialogLayer/ConfirmDialog/Button");

                game.Click("SceneLayer/CombatUIView/InviteBtn");
                game.Click(Team + "BtnList/ExitBtn");
                Assert.Equal("Leave the team?", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                Assert.False(game.Shows("DialogLayer/FormTeamView"));
                // The team button's sprite goes back to 0 once the team is left.
                Assert.Equal("0", TeamSprite(game));
                // Each team action sent exactly one request.
                Assert.Equal(new[] { 1, 1, 1 }, new[] { Count(game, "Team.kick"), Count(game, "Team.teamCall"), Count(game, "Team.quit") });
            }
        }

        [Fact]
        public void PlayerWithoutATeamCreatesOneOfHisOwnAndLeavesIt()
        {
            const string Team = "DialogLayer/FormTeamView/", Member = Team + "TMList/FormTeamDetail(Clone)@";
            using (var game = Start("secret"))
            {
                Assert.Equal("0", TeamSprite(game));
                // Without a team, the invite button creates one and confirms it in a dialog; the
                // sprite switches to 1 at once.
                game.Click("SceneLayer/CombatUIView/InviteBtn");
                Assert.Equal("Team created.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                Assert.Equal("1", TeamSprite(game));
                game.Click("DialogLayer/ConfirmDialog/Button");
                Assert.Equal("Hero (leader)", game.Text(Member + "0/Name"));
                Assert.False(game.Shows(Member + "1"));
                // A team of one gets a 0% EXP bonus, where the veteran's team showed 10%.
                Assert.Equal("Team EXP bonus: 0%", game.Text(Team + "TipsText"));

                game.Click(Team + "BtnList/ExitBtn");
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                Assert.Equal("0", TeamSprite(game));
                // Clicking again after leaving creates a new team, making two createTeam requests
                // in all.
                game.Click("SceneLayer/CombatUIView/InviteBtn");
                Assert.Equal(2, Count(game, "Team.createTeam"));
            }
        }

        // the team button's picture: 0 without a team, 1 in one
        private static string TeamSprite(GameSession game)
        {
            return game.Host.Find("SceneLayer/CombatUIView/InviteBtn/Image").GetComponent<UnityEngine.UI.Image>().sprite.name;
        }

        [Fact]
        public void TeamMemberWhoIsNotTheLeaderCannotKick()
        {
            const string Member = "DialogLayer/FormTeamView/TMList/FormTeamDetail(Clone)@";
            using (var game = Start("rookie"))
            {
                game.Click("SceneLayer/CombatUIView/InviteBtn");
                Assert.Equal("Vera (leader)", game.Text(Member + "0/Name"));
                Assert.Equal("Ash", game.Text(Member + "2/Name"));

                // As a non-leader, clicking row 1's kick button opens no confirm dialog and sends
                // no kick.
                game.Click(Member + "1/KickBtn");
                Assert.False(game.Shows("DialogLayer/AffirmDialog"));
                Assert.Equal(0, Count(game, "Team.kick"));
            }
        }
    }
}
