/*
 * Drives the game client end to end through a GameSession. Each test logs in and waits for the
 * main screen. It then clicks UI objects by their scene paths and asserts on the texts, visibility
 * and button states that follow, and on the server calls listed in Servers.Game.Received. Most
 * tests start through Start with the hero account, whose figures the assertions build on: 5000
 * gold and 200 diamonds before any spending. Two tests log in with other accounts to get their own
 * data. Countdowns and periodic refreshes are checked by moving game time with Host.RunSeconds or
 * Host.RunUntil and reading the text again.
 */
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Activities, tasks and the leaderboard (job 10), from the main screen's HUD.</summary>
    [Collection("Engine")]
    public class ActivityTests
    {
        /// <summary>
        /// Scene-path prefixes shared by the tests. Rebate builds on Activity, so moving the
        /// activity view means changing only the Activity constant.
        /// </summary>
        private const string Hud = "HUDLayer/HUDLayer/";
        private const string Activity = "SceneLayer/ActivityView/";
        /// <summary>
        /// The all-server rebate panel exists as a clone under the bottom panel only after its
        /// button has been clicked, so its paths are valid only after that click.
        /// </summary>
        private const string Rebate = Activity + "BottomPanel/AllServerRebatePanel(Clone)/";
        private const string Tasks = "SceneLayer/TaskView/taskGrid/";
        private const string Board = "SceneLayer/LeaderboardView/";

        [Fact]
        public void ActivityScreenListsARebateAndTakesItsAward()
        {
            using (var game = Start())
            {
                // The all-server rebate button must be clicked before any Rebate path is read,
                // because the panel is created by that click.
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "AllServerRebateBtn");

                Assert.Equal("Recharge 1000 diamonds in total during the event to claim the reward", game.Text(Rebate + "Grid/RebateDetail(Clone)/IntroText"));
                game.Click(Rebate + "Grid/RebateDetail(Clone)/AllServer/Button");

                // The award has to pass through the server, so the Recharge.award request is
                // checked among the recorded calls before the award dialog is read.
                Assert.Contains("Recharge.award", game.Servers.Game.Received);
                Assert.Equal("Enhance Stone", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/name"));
                Assert.Equal("×3", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

                // Closing the award dialog removes it, and the rebate's button stays disabled,
                // showing that the award now counts as claimed.
                Assert.False(game.Shows("DialogLayer/GetItemDialog"));
                Assert.False(Interactable(game, Rebate + "Grid/RebateDetail(Clone)/AllServer/Button"));
            }
        }

        [Fact]
        public void ActivityButtonsAndCountdownFollowTheServersTimeWindows()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Activity");

                // remaining seconds by rebate type: single 3 days, all-server 1d 1h 1m 1s, spending 7 days, single recharge over
                Assert.True(game.Shows(Activity + "SingleRebateBtn"));
                Assert.True(game.Shows(Activity + "AllServerRebateBtn"));
                Assert.True(game.Shows(Activity + "ConsumeRebateBtn"));
                Assert.False(game.Shows(Activity + "SingleRechargeBtn"));
                // red bags until a day after server time; seven-day login within a week of registering; artifact return dates
                Assert.True(game.Shows(Activity + "RedBagBtn"));
                Assert.True(game.Shows(Activity + "SevenLogin"));
                Assert.True(game.Shows(Activity + "ArtifactReturnBtn"));
                // a big discount runs (the Forge Chest), listed before an offer of another type
                Assert.True(game.Shows(Activity + "BigDiscountBtn"));

                // The rule text starts with the countdown and continues after it, hence
                // StartsWith.
                game.Click(Activity + "AllServerRebateBtn");
                // The all-server window has 1d 1h 1m 1s left at the start, which is 90061 s.
                // Reading "1 hours 0 minutes" means between 2 and 61 seconds have already gone by
                // since login.
                Assert.StartsWith("Ends in 1 days 1 hours 0 minutes", game.Text(Rebate + "RuleText"));
                game.Host.RunSeconds(60f);
                // After 60 more seconds the remainder drops below 90000 s, so the hours part falls
                // to 0 and the minutes to 59.
                Assert.StartsWith("Ends in 1 days 0 hours 59 minutes", game.Text(Rebate + "RuleText"));
            }
        }

        [Fact]
        public void MonthLoginTakesTodayAndMakesUpAMissedDayForDiamonds()
        {
            using (var game = Start())
            {
                // Each calendar day is a child of the week grid named by its day number.
                const string Days = Activity + "BottomPanel/DateLogin(Clone)/WeekIconGrid/";
                game.Click(Hud + "Btn_Activity");

                // the month's calendar opens first: day 4 is today's, day 3 was missed with one make-up left
                game.Click(Days + "4");
                // The award dialog shows a count of 2 for today's reward.
                Assert.Equal("×2", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");
                // Once taken, today's cell is disabled.
                Assert.False(Interactable(game, Days + "4"));

                // a make-up costs 20 diamonds times the make-ups already taken plus one
                game.Click(Days + "3");
                // No make-up has been taken yet, so the price is 20 × (0 + 1) = 20.
                Assert.Equal("20", game.Text("DialogLayer/LoginAddDialog/PriceText"));
                game.Click("DialogLayer/LoginAddDialog/ItemTips/btns/useItem/ok_btn");
                // 200 diamonds minus the 20 paid leave 180, and the made-up day is disabled as
                // taken.
                Assert.Equal("180", game.Text(Hud + "PlayerBar/Txt_Diamond"));
                Assert.False(Interactable(game, Days + "3"));
            }
        }

        [Fact]
        public void SevenDayLoginShowsTheLatestDayAndTakesItsReward()
        {
            using (var game = Start())
            {
                const string Seven = Activity + "BottomPanel/SevenLoginAward(Clone)/";
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "SevenLogin");

                // day 1 taken, day 2 waiting: day 2 shows, its gold and diamonds beside its item
                Assert.Equal("Day 2", game.Text(Seven + "DateTitle"));
                // Items 2 and 3 of the day's list are its gold and its diamonds.
                Assert.Equal("×2000", game.Text(Seven + "GetItemList/2/NumText"));
                Assert.Equal("×10", game.Text(Seven + "GetItemList/3/NumText"));
                game.Click(Seven + "GetItemBtn");
                Assert.Equal("Login reward: Day 2", game.Text("DialogLayer/GetItemDialog/HitText"));
                // Claiming day 2 adds 2000 gold to 5000, giving 7000.
                Assert.Equal("7000", game.Text(Hud + "PlayerBar/Txt_Coin"));
                // It also adds 10 diamonds to 200, giving 210. The claim button is disabled while
                // the award dialog is still open.
                Assert.Equal("210", game.Text(Hud + "PlayerBar/Txt_Diamond"));
                Assert.False(Interactable(game, Seven + "GetItemBtn"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

                // a day still to come only says when to come back
                game.Click(Seven + "BtnList/3");
                Assert.Equal("Day 3", game.Text(Seven + "DateTitle"));
                game.Click(Seven + "GetItemBtn");
                Assert.Equal("Come back tomorrow for the next reward.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
            }
        }

        [Fact]
        public void AdvanceDayRewardIsTakenAndTheListComesBackTaken()
        {
            using (var game = Start())
            {
                const string Reward = Activity + "BottomPanel/AdvanceDayPanel(Clone)/Grid/AdvanDayDetail(Clone)/";
                game.Click(Hud + "Btn_Activity");
                // The advance-day rewards sit behind the button named AttriRewardBtn.
                game.Click(Activity + "AttriRewardBtn");

                // a mount (type 1) event; reward 2 of the table: the Bronze Blade's, two Enhance Stones
                Assert.Equal("Mount advance reward", game.Text(Activity + "BottomPanel/AdvanceDayPanel(Clone)/TitleText"));
                Assert.Equal("Bronze Blade reward gift", game.Text(Reward + "NameText"));
                game.Click(Reward + "AwardBtn");
                // The claim is sent as ArtifactReward.getAward. Its award dialog then shows the
                // two stones, and the claim button is disabled.
                Assert.Contains("ArtifactReward.getAward", game.Servers.Game.Received);
                Assert.Equal("×2", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                Assert.False(Interactable(game, Reward + "AwardBtn"));
            }
        }

        [Fact]
        public void SingleRebateIsTakenAndTheListComesBackTaken()
        {
            using (var game = Start())
            {
                const string Grid = Activity + "BottomPanel/SingleRebatePanel(Clone)/Grid/";
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "SingleRebateBtn");

                // 60 diamonds reached, 300 not
                Assert.Equal("Recharge 60 diamonds at once to claim the reward (up to 1 times)", game.Text(Grid + "SingleRebateDetail(Clone)/IntroText"));
                // The second row, @1, needs a 300-diamond recharge the player has not reached, so
                // its button stays disabled.
                Assert.False(Interactable(game, Grid + "SingleRebateDetail(Clone)@1/RewardBtn"));
                game.Click(Grid + "SingleRebateDetail(Clone)/RewardBtn");
                Assert.Equal("×5", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

                // After one claim the row reads 1/1, its limit, and its button is disabled.
                Assert.Equal("Claimed: 1/1", game.Text(Grid + "SingleRebateDetail(Clone)/Back/Single/Text"));
                Assert.False(Interactable(game, Grid + "SingleRebateDetail(Clone)/RewardBtn"));
            }
        }

        [Fact]
        public void SpendingRebateIsTakenAgainUpToItsLimit()
        {
            using (var game = Start())
            {
                const string Spend = Activity + "BottomPanel/ConsumeRebatePanel(Clone)/Grid/RebateDetail(Clone)/";
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "ConsumeRebateBtn");

                Assert.Equal("Spend 500 diamonds in total to claim the reward (up to 2 times)", game.Text(Spend + "IntroText"));
                // One of the two allowed claims is already used before the test clicks.
                Assert.Equal("Claimed: 1/2", game.Text(Spend + "Single/Text"));
                game.Click(Spend + "Single/Button");
                Assert.Equal("×2", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

                // The second claim reaches the limit of 2, so the button turns off.
                Assert.Equal("Claimed: 2/2", game.Text(Spend + "Single/Text"));
                Assert.False(Interactable(game, Spend + "Single/Button"));
            }
        }

        [Fact]
        public void RedBagIsGrabbedAndTheListComesBackWithoutIt()
        {
            using (var game = Start())
            {
                const string Bags = "DialogLayer/RedPackctDlg/";
                // red-bag time starts a while after the login: the red bags open by themselves, then from the button
                Assert.False(game.Shows(Hud + "RedBagButton"));
                // Up to 100 seconds of game time are run until the bag list appears. The assertion
                // requires that it shows within that limit.
                Assert.True(game.Host.RunUntil(() => game.Shows(Bags + "PackctGrid/PacketDetail(Clone)"), 100f));
                // The dialog that opened by itself is closed first, so the HUD button can be
                // checked as the way back in.
                game.Click(Bags + "CloseMask");
                game.Click(Hud + "RedBagButton");
                // The first log row shows another player's earlier grab, before the player's own.
                Assert.Equal("Aria's red bag", game.Text(Bags + "PackctGrid/PacketDetail(Clone)/RedPackctText"));
                Assert.Equal("Bram grabbed Aria's red bag", game.Text(Bags + "PackctLogGrid/PacketLogDetail(Clone)/InfoText"));

                game.Click(Bags + "PackctGrid/PacketDetail(Clone)/RobRedPackctButton");
                // The grab pays 12 diamonds, shown in a top message: 200 + 12 = 212.
                Assert.Equal("You grabbed 12 diamonds!", game.Text("TopMsgLayer/TopMsgView(Clone)/MsgText"));
                Assert.Equal("212", game.Text(Hud + "PlayerBar/Txt_Diamond"));

                // the dialog asks for the list again every 3 seconds
                Assert.True(game.Host.RunUntil(() => !game.Shows(Bags + "PackctGrid/PacketDetail(Clone)"), 5f));
                // After the refresh the grabbed bag is gone, and the player's own grab, worth 12,
                // is the second log row.
                Assert.Equal("Hero grabbed Aria's red bag", game.Text(Bags + "PackctLogGrid/PacketLogDetail(Clone)@1/InfoText"));
                Assert.Equal("12", game.Text(Bags + "PackctLogGrid/PacketLogDetail(Clone)@1/DiamondText"));
            }
        }

        [Fact]
        public void RedBagActivityPaysOutTheSavedDiamondsOnceEnded()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "RedBagBtn");
                // GetDiamondBtn pays out the diamonds saved during the ended activity, and a
                // confirm dialog reports it.
                game.Click(Activity + "BottomPanel/RedBagPanel(Clone)/GetDiamondBtn");
                Assert.Equal("Reward claimed.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                Assert.Equal("230", game.Text(Hud + "PlayerBar/Txt_Diamond")); // 10 + 20 saved
            }
        }

        [Fact]
        public void RankActivityShowsItsRewardsAndLeadsToTheRanking()
        {
            using (var game = Start())
            {
                const string Rank = "DialogLayer/RankActiviDlg/";
                // The offline-fight dialog shown after login is closed before the combat view's
                // rank button is clicked.
                game.Click("DialogLayer/offLineFightDialog/CloseBtn");
                game.Click("SceneLayer/CombatUIView/RankActiviBtn");

                // a level ranking (type 1) ending two days after the start; its rewards by rank from the table
                Assert.Equal("Level Ranking", game.Text(Rank + "TitleText"));
                Assert.Equal("Top level: Aria", game.Text(Rank + "RankText"));
                // The two-day window minus the seconds already passed since the start, counted
                // down in whole minutes: 1 days 23 hours 59 minutes.
                Assert.Equal("Ends in 1 days 23 hours 59 minutes", game.Text(Rank + "LastTimeText"));
                Assert.Equal("×10", game.Text(Rank + "FirstGrid/ItemIcon(Clone)/NumText"));
                // Ranks 2 to 3 and ranks 4 to 10 each have their own reward group under the first
                // place's grid.
                Assert.Equal("Ranks 2 to 3", game.Text(Rank + "SecondRankText"));
                Assert.Equal("Ranks 4 to 10", game.Text(Rank + "ThirdRankText"));

                // Viewing the ranking closes this dialog. It then opens the social view's worship
                // panel with its level tab selected.
                game.Click(Rank + "ViewRankBtn");
                Assert.False(game.Shows("DialogLayer/RankActiviDlg"));
                Assert.True(game.Shows("SceneLayer/SocialView/BottomGO/WorshipView(Clone)/LevelBtn/Select"));
            }
        }

        [Fact]
        public void ArtifactReturnRewardIsTakenOnce()
        {
            using (var game = Start())
            {
                const string Panel = Activity + "BottomPanel/ArtifactReturnPanel(Clone)/";
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "ArtifactReturnBtn");

                // ends two days after the start; the server's description follows the rule
                Assert.StartsWith("Ends in 1 days 23 hours 59 minutes\n", game.Text(Panel + "RuleText"));
                Assert.EndsWith("Raise your mount to level 2 during the event.", game.Text(Panel + "RuleText"));
                // The second row's reward is not yet earned, so its button is disabled, while the
                // first row can be claimed once.
                Assert.False(Interactable(game, Panel + "Grid/ArtifactReturnDetail(Clone)@1/AwardBtn"));

                game.Click(Panel + "Grid/ArtifactReturnDetail(Clone)/AwardBtn");
                Assert.Equal("×5", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");
                // After the one claim, the first row's button is disabled too.
                Assert.False(Interactable(game, Panel + "Grid/ArtifactReturnDetail(Clone)/AwardBtn"));
            }
        }

        [Fact]
        public void DestinyChestRecordsTellWhoGotWhatAndWhen()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "TreasureBtn");
                // The records dialog is reached from the destiny chest view's RecordBtn.
                game.Click(Activity + "BottomPanel/DestinyChestView(Clone)/RecordBtn");

                // each record: its local time, the player, the item in its quality's colour (purple, blue)
                System.Func<int, string> at = before => System.DateTimeOffset.FromUnixTimeSeconds(game.Servers.Game.StartTime - before).LocalDateTime.ToString("yyyy/MM/dd HH:mm");
                Assert.Equal("Destiny Chest Records", game.Text("DialogLayer/LogScrollDialog/TopText"));
                // The records are 10000 and 5000 seconds before the start, older first, one per
                // line, each item name wrapped in its quality's colour tag.
                Assert.Equal(at(10000) + " Aria opened the destiny chest and got <color=#E30BFD>Divine Essence</color>\n"
                    + at(5000) + " Bram opened the destiny chest and got <color=#3F90FF>Ruby</color>", game.Text("DialogLayer/LogScrollDialog/InfoText"));
                game.Click("DialogLayer/LogScrollDialog/CloseBtn");
                // The close button removes the records dialog.
                Assert.False(game.Shows("DialogLayer/LogScrollDialog"));
            }
        }

        [Fact]
        public void TaskScreenTakesADailyAward()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Task");

                // Row @0 is the finished daily task, with its progress at its goal.
                Assert.Equal("Win 3 fights", game.Text(Tasks + "TaskList(Clone)@0/TaskName"));
                Assert.Equal("(3/3)", game.Text(Tasks + "TaskList(Clone)@0/TaskProgress"));
                game.Click(Tasks + "TaskList(Clone)@0/TaskBtn");

                // The claim is sent as Assignment.drawAward. The dialog shows its 500 gold, and
                // 5000 + 500 = 5500.
                Assert.Contains("Assignment.drawAward", game.Servers.Game.Received);
                Assert.Equal("×500", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");
                Assert.Equal("5500", game.Text(Hud + "PlayerBar/Txt_Coin"));

                // the list comes again from the server: the task taken, after those still to do
                Assert.Equal("Win 3 fights", game.Text(Tasks + "TaskList(Clone)@2/TaskName"));
                // The taken task now sits at row @2, with its button disabled.
                Assert.False(Interactable(game, Tasks + "TaskList(Clone)@2/TaskBtn"));
            }
        }

        [Fact]
        public void TaskStatesOrderHideAndChainTheTasks()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Task");

                // claimable first, then to do, then claimed (no progress shown); above the player's level: hidden
                Assert.Equal(new[] { "Win 3 fights", "Enhance gear once", "Challenge 2 rivals", "Check your bag" }, Names(game, 4));
                // There is no fifth row, because the task above the player's level is not listed.
                Assert.False(game.Shows(Tasks + "TaskList(Clone)@4"));
                // The to-do row @1 can still be clicked, while the claimed row @3 cannot, and its
                // progress text is empty.
                Assert.True(Interactable(game, Tasks + "TaskList(Clone)@1/TaskBtn"));
                Assert.False(Interactable(game, Tasks + "TaskList(Clone)@3/TaskBtn"));
                Assert.Equal("", game.Text(Tasks + "TaskList(Clone)@3/TaskProgress"));

                // Switches the task list to the achievements tab.
                game.Click("SceneLayer/TaskView/TaskPanel/TopBtn/BtnMask/BtnRect/Grid/AchievementTaskBtn");

                // a finished achievement gives way to the next of its chain; gold achievements count the player's gold
                Assert.Equal(new[] { "Reach level 10", "Hold 50000 gold" }, Names(game, 2));
                Assert.False(game.Shows(Tasks + "TaskList(Clone)@2"));
                // The level achievement shows its progress out of 10 and is not claimable yet.
                Assert.Equal("(5/10)", game.Text(Tasks + "TaskList(Clone)@0/TaskProgress"));
                // The gold goal of 50000 is written in units of ten thousand as 5万, next to the
                // 5000 gold held.
                Assert.Equal("(5000/5万)", game.Text(Tasks + "TaskList(Clone)@1/TaskProgress"));
                Assert.False(Interactable(game, Tasks + "TaskList(Clone)@0/TaskBtn"));
            }
        }

        [Fact]
        public void ChallengeTaskLeadsToTheLeaderboardAndItsFight()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Task");
                // Row @2, the rival-challenge task, opens the leaderboard instead of claiming.
                game.Click(Tasks + "TaskList(Clone)@2/TaskBtn");

                Assert.Equal("Rank: 12  Score: 340", game.Text(Board + "Txt_Rank"));
                // the player's own row: his power as his role screen counts it, 2292, an image a digit
                Assert.All(new[] { "0/2", "1/2", "2/9", "3/2" }, digit => Assert.True(game.Shows(Board + "Isv_Power/Num/" + digit)));
                // 4 of the 5 challenges are left. The second challenge row is a rival at rank 8,
                // shown in white.
                Assert.Equal("Challenges left: 4/5", game.Text(Board + "Txt_Time"));
                Assert.Equal("Bram", game.Text(Board + "Tf_ItemList/Prefab_ChallengeItem(Clone)@1/Txt_Name"));
                Assert.Equal("<color=#ffffff>Rank 8</color>", game.Text(Board + "Tf_ItemList/Prefab_ChallengeItem(Clone)@1/Txt_Rank"));

                // the total list, ten a page from the server (Hero 12th on the second); the rewards by rank range
                const string Total = Board + "Center/Content/TotalList/";
                game.Click(Board + "Center/SelectBar/TotalListBtn");
                Assert.Equal("Orin", game.Text(Total + "Tf_TotalList/Prefab_ChallengeItem(Clone)@0/Txt_Name"));
                // The next page is asked of the server with Arena.rankList.
                game.Click(Total + "Btn_Next");
                Assert.Contains("Arena.rankList", game.Servers.Game.Received);
                // Page 2 starts at rank 11. It holds only two rows, the player's at @1 as rank 12,
                // and no third row.
                Assert.Equal("2", game.Text(Total + "PageText"));
                Assert.Equal("<color=#ffffff>Rank 12</color>", game.Text(Total + "Tf_TotalList/Prefab_ChallengeItem(Clone)@1/Txt_Rank"));
                Assert.False(game.Shows(Total + "Tf_TotalList/Prefab_ChallengeItem(Clone)@2"));
                game.Click(Board + "Center/SelectBar/RewardBtn");
                // The reward tab hides the page number. Its row @3 is the rank 4 to 10 range,
                // shown in orange.
                Assert.False(game.Shows(Total + "PageText"));
                Assert.Equal("<color=#ff7700>第4~10名</color>", game.Text(Board + "Center/Content/Reward/Tf_RewardList/Prefab_RewardItem(Clone)@3/ranking"));
                game.Click(Board + "Center/SelectBar/ChallengeBtn");
                // Challenging the rival in row @1 sends Arena.battle. The win adds 100 gold,
                // closes the leaderboard and shows the combat view's exit button.
                game.Click(Board + "Tf_ItemList/Prefab_ChallengeItem(Clone)@1/Btn_Challenge");

                Assert.Contains("Arena.battle", game.Servers.Game.Received);
                Assert.Equal("5100", game.Text(Hud + "PlayerBar/Txt_Coin")); // the win's 100
                Assert.False(game.Shows("SceneLayer/LeaderboardView"));
                Assert.True(game.Shows("SceneLayer/CombatUIView/ExitBtn"));
            }
        }

        [Fact]
        public void LeaderboardBurstPaysItsDiamondsAndTheChosenRivalIsFought()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Task");
                game.Click(Tasks + "TaskList(Clone)@2/TaskBtn");
                // The burst multiplier shows X1 before any burst has been bought.
                Assert.Equal("X1", game.Text(Board + "Txt_Outbreak"));

                // a burst costs 20 diamonds and 20 more for each one already taken
                game.Click(Board + "Btn_Outbreak");
                // One burst is already taken, so it costs 20 + 20 × 1 = 40, and the multiplier
                // rises from X1 to X2.
                Assert.Contains("40", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                Assert.Contains("Arena.outbreak", game.Servers.Game.Received);
                Assert.Equal("X2", game.Text(Board + "Txt_Outbreak"));
                // 200 diamonds minus the 40 paid leave 160.
                Assert.Equal("160", game.Text(Hud + "PlayerBar/Txt_Diamond"));

                game.Click(Board + "Tf_ItemList/Prefab_ChallengeItem(Clone)@2/Btn_Challenge");
                // After the challenge on row @2, unit p_20003 must appear on the map within 10
                // seconds of game time, and p_20002 must not.
                Assert.True(game.Host.RunUntil(() => game.Shows("Map/Units/p_20003"), 10f));
                Assert.False(game.Shows("Map/Units/p_20002"));
            }
        }

        [Fact]
        public void BigDiscountSellsTheForgeChestForDiamonds()
        {
            using (var game = Start())
            {
                const string Offer = Activity + "BottomPanel/BigDiscountPanel(Clone)/Grid/BigDiscountDetail(Clone)/";
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "BigDiscountBtn");
                // 38 of the 50 chests are left server-wide before the buy.
                Assert.Equal("Server-wide stock left: 38/50", game.Text(Offer + "Nums"));

                game.Click(Offer + "BuyBtn");
                Assert.Contains("ServerPanicBuyCtrl.buy", game.Servers.Game.Received);
                // One buy, sent as ServerPanicBuyCtrl.buy, lowers the stock to 37 and costs 120 of
                // the 200 diamonds, leaving 80.
                Assert.Equal("Server-wide stock left: 37/50", game.Text(Offer + "Nums"));
                Assert.Equal("80", game.Text(Hud + "PlayerBar/Txt_Diamond"));
            }
        }

        [Fact]
        public void DestinyChestDrawSpendsTwoCoins()
        {
            // This test needs the master account's coins, so it logs in on its own instead of
            // using Start.
            using (var game = new GameSession())
            {
                game.LogIn("master", "master", 1);
                Assert.True(game.WaitForMainScreen());
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "TreasureBtn");
                // UseOneBtn draws once. The award dialog names the item, and the coin count then
                // reads 2.
                game.Click(Activity + "BottomPanel/DestinyChestView(Clone)/UseOneBtn");

                Assert.Equal("Divine Essence", game.Text("DialogLayer/ShopChestAwardDialog/ItemGrid/AwardItem(Clone)/Name"));
                Assert.Equal("Destiny coins: 2", game.Text(Activity + "BottomPanel/DestinyChestView(Clone)/ItemNumText"));
            }
        }

        [Fact]
        public void SpecialOfferCountsDownOnTheHudToItsEnd()
        {
            using (var game = new GameSession())
            {
                // The scout account carries the special offer and starts with 100 diamonds.
                game.LogIn("scout", "gifts", 1);
                Assert.True(game.WaitForMainScreen());
                game.Click("DialogLayer/offLineFightDialog/CloseBtn");
                // Waits until the HUD text holds a time with a colon, because the button may show
                // before its countdown does.
                Assert.True(game.Host.RunUntil(() => game.Shows(Hud + "SpecialBtn/Text") && game.Text(Hud + "SpecialBtn/Text").Contains(":"), 10f));

                // the offer lasts until 25 hours after the servers' start (overdue)
                string[] left = game.Text(Hud + "SpecialBtn/Text").Split(':');
                // The text is hours:minutes:seconds, so 24:59:30, for example, gives 24×3600 +
                // 59×60 + 30 = 89970 seconds.
                long shown = int.Parse(left[0]) * 3600 + int.Parse(left[1]) * 60 + int.Parse(left[2]);
                // 90000 s is 25 hours. The true time left is the start plus that, minus the
                // server's current time.
                long end = game.Servers.Game.StartTime + 90000 - game.Servers.Game.Now;
                // The range allows the shown value to lag the server's clock by up to two seconds
                // or lead it by one.
                Assert.InRange(shown, end - 2, end + 1);

                // once the first fight's level-up (a system, a skill) is closed, the button opens the offer: its bundle
                // bought for 30 of 100 diamonds
                Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/LvUpDialog/BackClick"), 30f));
                // The level-up dialog's back area is clicked twice, once for each of its two
                // entries.
                game.Click("DialogLayer/LvUpDialog/BackClick");
                game.Click("DialogLayer/LvUpDialog/BackClick");
                const string Offer = "DialogLayer/SpecialPackageDialog/";
                game.Click(Hud + "SpecialBtn");
                // Selecting the gift icon fills the content panel, where its item shows a count of
                // 20.
                game.Click(Offer + "Panel/Scroll/GiftBag/ItemIconSpecial(Clone)");
                Assert.Equal("×20", game.Text(Offer + "GiftBagContent/ItemIcon(Clone)/NumText"));
                game.Click(Offer + "mBuy");
                Assert.Contains("SpecialOfferCtrl.buy", game.Servers.Game.Received);
                // The buy is sent as SpecialOfferCtrl.buy, and 100 − 30 leaves 70 diamonds.
                Assert.Equal("70", game.Text(Hud + "PlayerBar/Txt_Diamond"));
                game.Click("DialogLayer/ConfirmDialog/Button");
                // After the confirmation is closed, the bought bundle's buy button is disabled.
                Assert.False(Interactable(game, Offer + "mBuy"));
                // Clicking the mask closes the offer dialog, so its buy button no longer shows.
                game.Click(Offer + "Mask");
                Assert.False(game.Shows(Offer + "mBuy"));
            }
        }

        /// <summary>
        /// Logs in with the hero account and fails the calling test at once if the main screen
        /// never shows. The caller owns the session and disposes it with using.
        /// </summary>
        private static GameSession Start()
        {
            var game = new GameSession();
            game.LogIn("hero", "secret", 1);
            Assert.True(game.WaitForMainScreen());
            return game;
        }

        private static string[] Names(GameSession game, int count)
        {
            var names = new string[count];
            for (int i = 0; i < count; i++)
            {
                names[i] = game.Text(Tasks + "TaskList(Clone)@" + i + "/TaskName");
            }
            return names;
        }

        private static bool Interactable(GameSession game, string path)
        {
            // Find must resolve the path to an object with a Button. IsInteractable is false when
            // the button is switched off or a parent CanvasGroup blocks interaction.
            return game.Host.Find(path).GetComponent<UnityEngine.UI.Button>().IsInteractable();
        }
    }
}
