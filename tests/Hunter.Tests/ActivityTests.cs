using Xunit;

namespace Hunter.Tests
{
    /// <summary>Activities, tasks and the leaderboard (job 10), from the main screen's HUD.</summary>
    [Collection("Engine")]
    public class ActivityTests
    {
        private const string Hud = "HUDLayer/HUDLayer/";
        private const string Activity = "SceneLayer/ActivityView/";
        private const string Rebate = Activity + "BottomPanel/AllServerRebatePanel(Clone)/";
        private const string Tasks = "SceneLayer/TaskView/taskGrid/";
        private const string Board = "SceneLayer/LeaderboardView/";

        [Fact]
        public void ActivityScreenListsARebateAndTakesItsAward()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "AllServerRebateBtn");

                Assert.Equal("Recharge 1000 diamonds in total during the event to claim the reward", game.Text(Rebate + "Grid/RebateDetail(Clone)/IntroText"));
                game.Click(Rebate + "Grid/RebateDetail(Clone)/AllServer/Button");

                Assert.Contains("Recharge.award", game.Servers.Game.Received);
                Assert.Equal("Enhance Stone", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/name"));
                Assert.Equal("×3", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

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

                game.Click(Activity + "AllServerRebateBtn");
                Assert.StartsWith("Ends in 1 days 1 hours 0 minutes", game.Text(Rebate + "RuleText"));
                game.Host.RunSeconds(60f);
                Assert.StartsWith("Ends in 1 days 0 hours 59 minutes", game.Text(Rebate + "RuleText"));
            }
        }

        [Fact]
        public void TaskScreenTakesADailyAward()
        {
            using (var game = Start())
            {
                game.Click(Hud + "Btn_Task");

                Assert.Equal("Win 3 fights", game.Text(Tasks + "TaskList(Clone)@0/TaskName"));
                Assert.Equal("(3/3)", game.Text(Tasks + "TaskList(Clone)@0/TaskProgress"));
                game.Click(Tasks + "TaskList(Clone)@0/TaskBtn");

                Assert.Contains("Assignment.drawAward", game.Servers.Game.Received);
                Assert.Equal("×500", game.Text("DialogLayer/GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click("DialogLayer/GetItemDialog/OKBtn");

                // the list comes again from the server: the task taken, after those still to do
                Assert.Equal("Win 3 fights", game.Text(Tasks + "TaskList(Clone)@2/TaskName"));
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
                Assert.False(game.Shows(Tasks + "TaskList(Clone)@4"));
                Assert.True(Interactable(game, Tasks + "TaskList(Clone)@1/TaskBtn"));
                Assert.False(Interactable(game, Tasks + "TaskList(Clone)@3/TaskBtn"));
                Assert.Equal("", game.Text(Tasks + "TaskList(Clone)@3/TaskProgress"));

                game.Click("SceneLayer/TaskView/TaskPanel/TopBtn/BtnMask/BtnRect/Grid/AchievementTaskBtn");

                // a finished achievement gives way to the next of its chain; gold achievements count the player's gold
                Assert.Equal(new[] { "Reach level 10", "Hold 50000 gold" }, Names(game, 2));
                Assert.False(game.Shows(Tasks + "TaskList(Clone)@2"));
                Assert.Equal("(5/10)", game.Text(Tasks + "TaskList(Clone)@0/TaskProgress"));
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
                game.Click(Tasks + "TaskList(Clone)@2/TaskBtn");

                Assert.Equal("Rank: 12  Score: 340", game.Text(Board + "Txt_Rank"));
                Assert.Equal("Challenges left: 4/5", game.Text(Board + "Txt_Time"));
                Assert.Equal("Bram", game.Text(Board + "Tf_ItemList/Prefab_ChallengeItem(Clone)@1/Txt_Name"));
                Assert.Equal("<color=#ffffff>Rank 8</color>", game.Text(Board + "Tf_ItemList/Prefab_ChallengeItem(Clone)@1/Txt_Rank"));

                // the total list, ten a page from the server (Hero 12th on the second); the rewards by rank range
                const string Total = Board + "Center/Content/TotalList/";
                game.Click(Board + "Center/SelectBar/TotalListBtn");
                Assert.Equal("Orin", game.Text(Total + "Tf_TotalList/Prefab_ChallengeItem(Clone)@0/Txt_Name"));
                game.Click(Total + "Btn_Next");
                Assert.Contains("Arena.rankList", game.Servers.Game.Received);
                Assert.Equal("2", game.Text(Total + "PageText"));
                Assert.Equal("<color=#ffffff>Rank 12</color>", game.Text(Total + "Tf_TotalList/Prefab_ChallengeItem(Clone)@1/Txt_Rank"));
                Assert.False(game.Shows(Total + "Tf_TotalList/Prefab_ChallengeItem(Clone)@2"));
                game.Click(Board + "Center/SelectBar/RewardBtn");
                Assert.False(game.Shows(Total + "PageText"));
                Assert.Equal("<color=#ff7700>第4~10名</color>", game.Text(Board + "Center/Content/Reward/Tf_RewardList/Prefab_RewardItem(Clone)@3/ranking"));
                game.Click(Board + "Center/SelectBar/ChallengeBtn");
                game.Click(Board + "Tf_ItemList/Prefab_ChallengeItem(Clone)@1/Btn_Challenge");

                Assert.Contains("Arena.battle", game.Servers.Game.Received);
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
                Assert.Equal("X1", game.Text(Board + "Txt_Outbreak"));

                // a burst costs 20 diamonds and 20 more for each one already taken
                game.Click(Board + "Btn_Outbreak");
                Assert.Contains("40", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                Assert.Contains("Arena.outbreak", game.Servers.Game.Received);
                Assert.Equal("X2", game.Text(Board + "Txt_Outbreak"));
                Assert.Equal("160", game.Text(Hud + "Txt_Diamond"));

                game.Click(Board + "Tf_ItemList/Prefab_ChallengeItem(Clone)@2/Btn_Challenge");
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
                Assert.Equal("Server-wide stock left: 38/50", game.Text(Offer + "Nums"));

                game.Click(Offer + "BuyBtn");
                Assert.Contains("ServerPanicBuyCtrl.buy", game.Servers.Game.Received);
                Assert.Equal("Server-wide stock left: 37/50", game.Text(Offer + "Nums"));
                Assert.Equal("80", game.Text(Hud + "Txt_Diamond"));
            }
        }

        [Fact]
        public void DestinyChestDrawSpendsTwoCoins()
        {
            using (var game = new GameSession())
            {
                game.LogIn("master", "master", 1);
                Assert.True(game.WaitForMainScreen());
                game.Click(Hud + "Btn_Activity");
                game.Click(Activity + "TreasureBtn");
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
                game.LogIn("scout", "gifts", 1);
                Assert.True(game.WaitForMainScreen());
                game.Click("DialogLayer/offLineFightDialog/CloseBtn");
                Assert.True(game.Host.RunUntil(() => game.Shows(Hud + "SpecialBtn/Text") && game.Text(Hud + "SpecialBtn/Text").Contains(":"), 10f));

                // the offer lasts until 25 hours after the servers' start (overdue)
                string[] left = game.Text(Hud + "SpecialBtn/Text").Split(':');
                long shown = int.Parse(left[0]) * 3600 + int.Parse(left[1]) * 60 + int.Parse(left[2]);
                long end = game.Servers.Game.StartTime + 90000 - game.Servers.Game.Now;
                Assert.InRange(shown, end - 2, end + 1);

                // once the first fight's level-up (a system, a skill) is closed, the button opens the offer: its bundle
                // bought for 30 of 100 diamonds
                Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/LvUpDialog/BackClick"), 30f));
                game.Click("DialogLayer/LvUpDialog/BackClick");
                game.Click("DialogLayer/LvUpDialog/BackClick");
                const string Offer = "DialogLayer/SpecialPackageDialog/";
                game.Click(Hud + "SpecialBtn");
                game.Click(Offer + "Panel/Scroll/GiftBag/ItemIconSpecial(Clone)");
                Assert.Equal("×20", game.Text(Offer + "GiftBagContent/ItemIcon(Clone)/NumText"));
                game.Click(Offer + "mBuy");
                Assert.Contains("SpecialOfferCtrl.buy", game.Servers.Game.Received);
                Assert.Equal("70", game.Text(Hud + "Txt_Diamond"));
                game.Click("DialogLayer/ConfirmDialog/Button");
                Assert.False(Interactable(game, Offer + "mBuy"));
                game.Click(Offer + "Mask");
                Assert.False(game.Shows(Offer + "mBuy"));
            }
        }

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
            return game.Host.Find(path).GetComponent<UnityEngine.UI.Button>().IsInteractable();
        }
    }
}
