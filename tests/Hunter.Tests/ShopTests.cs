/*
 * Drives the game client end to end through its shop, recharge and VIP screens, checking labels,
 * currency totals and which server actions were sent. Each test builds its own GameSession, logs
 * in, clicks along UI paths built from the constants below and reads text back, and the using
 * block disposes the session at the end. OpenShop holds the common start for most tests, while the
 * arena and smelting tests log in themselves and reach their shop by another route. Checks on the
 * Received lists of Servers.Game and Servers.Spp tell a refusal made by the client apart from one
 * that reached a server.
 */
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Shop, recharge and VIP (job 5): the hero (200 diamonds, VIP 1) from the HUD through the shop tabs, the recharge list and the VIP screens.</summary>
    [Collection("Engine")]
    public class ShopTests
    {
        /// <summary>
        /// Paths are joined by plain string concatenation, so each prefix ends in a slash and Panel
        /// builds on Shop; changing Shop moves every panel path with it.
        /// </summary>
        private const string Hud = "HUDLayer/HUDLayer/";
        private const string Shop = "SceneLayer/ShopView/";
        private const string Panel = Shop + "ButtonPanel/";
        private const string Goods = "SpecialItemMask/Rect/Grid/SpecialItem(Clone)";
        private const string Dialog = "DialogLayer/";

        /// <summary>The hero logged in, the shop opened from the HUD's gold button (on "Buy Gold"), then the tab asked for.</summary>
        private static GameSession OpenShop(string tab = null)
        {
            var game = new GameSession();
            // The hero account sets the starting balances the tests reason from, such as 200
            // diamonds.
            game.LogIn("hero", "secret", 1);
            // Asserting here stops the test at login rather than at a later click on a screen that
            // never appeared.
            Assert.True(game.WaitForMainScreen());
            game.Click(Hud + "BuyGoldBtn");
            // With a null tab the shop stays on the tab it opens with, and DrawsGoldAndChests
            // relies on that to find BuyGoldPanel.
            if (tab != null)
            {
                game.Click(Shop + tab);
            }
            return game;
        }

        [Fact]
        public void BuysGoodsInTheShopAndRefreshesThem()
        {
            using (var game = OpenShop("ShopIconBtn"))
            {
                string goods = Panel + "ShopPanel(Clone)/" + Goods;
                Assert.Equal("Enhance Stone", game.Text(goods + "/Icon/Name"));
                // The price read here is the later clone's (@1), not the bought item's.
                Assert.Equal("16", game.Text(goods + "@1/PriceText"));

                game.Click(goods);
                game.Click(Dialog + "ShopBuyItemView/BuyBtn");
                Assert.Equal("Purchase successful", game.Text(Dialog + "GetItemDialog/TopNameText"));
                // 200 diamonds before and 150 after means the bought stack cost 50, which matches
                // the 250 for five stacks in TooFewDiamondsOrRefreshesStopThePurchase.
                Assert.Equal("150", game.Text(Hud + "PlayerBar/Txt_Diamond"));

                game.Click(Dialog + "GetItemDialog/OKBtn");
                game.Click(Panel + "ShopPanel(Clone)/RefreshBtn");
                // After one refresh the counter reads 1/2; the smelting shop in a later test stops
                // at 1/1.
                Assert.Equal("1/2", game.Text(Panel + "ShopPanel(Clone)/RefreshInfo/Text/Num"));
                Assert.Equal("130", game.Text(Hud + "PlayerBar/Txt_Diamond")); // the refresh's 20
                // The changed name of the first item is the only check that the refresh replaced
                // the goods.
                Assert.Equal("Offering", game.Text(goods + "/Icon/Name"));
            }
        }

        [Fact]
        public void DrawsGoldAndChests()
        {
            using (var game = OpenShop())
            {
                // The diamond cost of this gold is checked only at the end of the test, through
                // the 160 total.
                game.Click(Panel + "BuyGoldPanel(Clone)/BuyGoldBtn");
                Assert.Equal("×2000", game.Text(Dialog + "GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));
                Assert.Equal("7000", game.Text(Hud + "PlayerBar/Txt_Coin"));
                game.Click(Dialog + "GetItemDialog/OKBtn");

                game.Click(Shop + "TreasureIconBtn");
                string chests = Panel + "TresurePanel(Clone)/";
                // The right single draw starts free, and after one use the same label shows its
                // paid price.
                Assert.Equal("Free", game.Text(chests + "RightOneText"));
                game.Click(chests + "LeftOneBtn");
                // The chest award dialog is polled with RunUntil rather than read straight after
                // the click, as the other dialogs are.
                Assert.True(game.Host.RunUntil(() => game.Shows(Dialog + "ShopChestAwardDialog"), 10f));
                Assert.Equal("Enhance Stone", game.Text(Dialog + "ShopChestAwardDialog/ItemGrid/AwardItem(Clone)/Name"));
                Assert.Equal("Left today: 4", game.Text(chests + "LeftLastText"));

                game.Click(Dialog + "ShopChestAwardDialog/AwardBtn");
                game.Click(chests + "RightOneBtn");
                // With the free draw used, the label now shows the 30 diamonds that the next click
                // pays.
                Assert.Equal("30", game.Text(chests + "RightOneText"));
                game.Click(Dialog + "ShopChestAwardDialog/AwardBtn");
                // Worked total: 200 less 10 for gold, 0 for the free draw and 30 for this paid
                // draw gives 160.
                game.Click(chests + "RightOneBtn");
                // the gold bought for 10 and the paid draw's 30
                Assert.Equal("160", game.Text(Hud + "PlayerBar/Txt_Diamond"));
            }
        }

        [Fact]
        public void ShowsMonthCardsGrowthFundAndWeeklyGifts()
        {
            using (var game = OpenShop("MonthCardBtn"))
            {
                // Buying the 88 card raises diamonds from 200 to 260, and the button is disabled
                // afterwards.
                game.Click(Panel + "MonthCardPanel(Clone)/Buy88Btn");
                Assert.Equal("Reward claimed.", game.Text(Dialog + "ConfirmDialog/txt_content"));
                Assert.Equal("260", game.Text(Hud + "PlayerBar/Txt_Diamond"));
                game.Click(Dialog + "ConfirmDialog/Button");
                // The Unity Button component is read directly because interactable has no text to
                // check.
                Assert.False(game.Host.Find(Panel + "MonthCardPanel(Clone)/Buy88Btn").GetComponent<UnityEngine.UI.Button>().interactable);

                game.Click(Shop + "GrowthBtn");
                // For the growth fund, only the presence of the buy image is checked.
                Assert.True(game.Shows(Panel + "GrowthPanel(Clone)/BuyBtn/BuyImg"));
                game.Click(Shop + "VipWeekBtn");
                string gifts = Panel + "VipWeekPanel(Clone)/SpecialItemMask/Rect/Grid/RechargWeekDetail(Clone)";
                Assert.Equal("Weekly Starter Gift", game.Text(gifts + "/DiamondText"));
                // The two labels come from different clones: the name from the first, the price
                // from the second.
                Assert.Equal("3 USD", game.Text(gifts + "@1/PriceText"));
            }
        }

        [Fact]
        public void RechargeIsUnpaidAndTheFirstRechargeGiftWaits()
        {
            using (var game = OpenShop())
            {
                game.Click(Hud + "Btn_Recharge");
                string offers = "SceneLayer/RechargeView/Grid/RechargeDetail(Clone)";
                Assert.Equal("90", game.Text("SceneLayer/RechargeView/diamondNumText"));
                Assert.Equal("Get diamonds (double on first purchase)", game.Text(offers + "/InfoText"));

                game.Click(offers);
                // The test waits for the result dialog and then calls Settle before it reads the
                // actions sent to Spp.
                Assert.True(game.Host.RunUntil(() => game.Shows(Dialog + "ConfirmDialog"), 10f));
                game.Settle();
                // Only Order.* actions are kept, so other traffic to that server does not change
                // the check; exactly create and then get must have been sent, in that order.
                Assert.Equal(new[] { "Order.create", "Order.get" }, game.Servers.Spp.Received.FindAll(act => act.StartsWith("Order.")));
                Assert.Equal("Recharge failed.", game.Text(Dialog + "ConfirmDialog/txt_content"));
                // the touched offer keeps its own labels
                Assert.Equal("Get diamonds (double on first purchase)", game.Text(offers + "/InfoText"));

                game.Click(Hud + "FirstRechargeBtn");
                Assert.Equal("+5 Iron Sword", game.Text(Dialog + "RechargePackageDialog/WeaponItemName"));
                game.Click(Dialog + "RechargePackageDialog/GetPackageBtn");
                // The gift button sends no User.getFristRechargeGift to the game server and leads
                // to the recharge grid instead.
                Assert.DoesNotContain("User.getFristRechargeGift", game.Servers.Game.Received);
                Assert.True(game.Shows("SceneLayer/RechargeView/Grid"));
            }
        }

        [Fact]
        public void VipScreenAndVipGift()
        {
            using (var game = OpenShop())
            {
                game.Click(Hud + "Btn_Head");
                Assert.Equal("VIP 1", game.Text(Dialog + "VIPView/VipLvText"));
                Assert.Equal("10/100", game.Text(Dialog + "VIPView/VipSlider/Text"));
                // RightButton moves the view to the next VIP level, whose gift name is then
                // checked.
                game.Click(Dialog + "VIPView/RightButton");
                Assert.Equal("VIP 2 gift", game.Text(Dialog + "VIPView/VipInfo/VIPGiftText/Name"));
                game.Click(Dialog + "VIPView/CloseBtn");

                game.Click(Hud + "Btn_Activity");
                game.Click("SceneLayer/ActivityView/VipBtn");
                string gifts = "SceneLayer/ActivityView/BottomPanel/VipGiftBagPanel(Clone)/Grid/VipGiftBag(Clone)";
                game.Click(gifts + "/RewardBtn");
                Assert.Equal("VIP Gift", game.Text(Dialog + "GetItemDialog/TopNameText"));
                Assert.Equal("×5", game.Text(Dialog + "GetItemDialog/ItemListPanel/GetItemIcon(Clone)/Text"));

                // claimed, the VIP 1 gift stays claimed; the VIP 2 gift is above the hero's level
                game.Click(Dialog + "GetItemDialog/OKBtn");
                // Reads the override sprite name of a gift's reward image, which is the state that
                // tells a claimed gift from an out-of-reach one here.
                System.Func<string, string> sprite = gift => game.Host.Find(gift + "/RewardBtn/Image").GetComponent<UnityEngine.UI.Image>().overrideSprite.name;
                // Order matters: the first clone is the VIP 1 gift and the @1 clone is the VIP 2
                // gift.
                Assert.Equal(new[] { "HasAward-2", "NotAward-2" }, new[] { sprite(gifts), sprite(gifts + "@1") });
            }
        }

        [Fact]
        public void ArenaShopTellsWhatAnItemIsAndSellsItForCredit()
        {
            using (var game = new GameSession())
            {
                // This account starts with 300 arena credit, and the shop is reached through the
                // task entry tagged @2 and the leaderboard's exchange button.
                game.LogIn("vera", "veteran", 1);
                Assert.True(game.WaitForMainScreen());
                game.Click(Hud + "Btn_Task");
                game.Click("SceneLayer/TaskView/taskGrid/TaskList(Clone)@2/TaskBtn");
                game.Click("SceneLayer/LeaderboardView/ExchangeBtn");
                const string Arena = Shop + "ShopPanel(Clone)/";
                Assert.Equal("300", game.Text(Arena + "TopInfo/NumText"));

                game.Click(Arena + Goods);
                Assert.Equal("Material", game.Text(Dialog + "PropsView/ItemTips/TopName/name"));
                game.Click(Dialog + "PropsView/ItemTips/btns/Buy/buy_Btn");

                Assert.Equal("Destiny Key", game.Text(Dialog + "GetItemDialog/ItemListPanel/GetItemIcon(Clone)/name"));
                // 300 less the 100 left means the Destiny Key cost 200 credit.
                Assert.Equal("100", game.Text(Arena + "TopInfo/NumText"));
                // After the buy, the item's stock label shows one left.
                Assert.Equal("Left: 1", game.Text(Arena + Goods + "/Icon/LevelText"));
            }
        }

        [Fact]
        public void TooFewDiamondsOrRefreshesStopThePurchase()
        {
            using (var game = OpenShop("ShopIconBtn"))
            {
                // the client's own check: 5 stacks cost 250 of the hero's 200 diamonds
                game.Click(Panel + "ShopPanel(Clone)/" + Goods);
                game.Type(Dialog + "ShopBuyItemView/IFNum", "5");
                game.Click(Dialog + "ShopBuyItemView/BuyBtn");
                Assert.Equal("Not enough diamonds. Recharge now?", game.Text(Dialog + "NoDiamondDialog/txt_content"));
                // Because Mall.doBuyGoodsById is absent, the refusal was made by the client before
                // any request was sent.
                Assert.DoesNotContain("Mall.doBuyGoodsById", game.Servers.Game.Received);
                game.Click(Dialog + "NoDiamondDialog/RechargrBtn");
                Assert.True(game.Shows("SceneLayer/RechargeView/Grid"));

                // the server's answer: ten diamond chests (270) refused with the not-enough-diamond code
                game.Click(Hud + "BuyGoldBtn");
                // The shop is reopened from the HUD and switched to the chest tab before the
                // ten-chest draw.
                game.Click(Shop + "TreasureIconBtn");
                game.Click(Panel + "TresurePanel(Clone)/RightTenBtn");
                Assert.True(game.Shows(Dialog + "NoDiamondDialog/RechargrBtn"));

                // the smelting shop (a special shop) allows one refresh a day
                game.Click(Hud + "Bottom/PakageBtn");
                game.Click("SceneLayer/PackageView/smeltingBtn");
                game.Click("SceneLayer/SmeltView/ChangeViewButton");
                game.Click(Shop + "ShopPanel(Clone)/Buttom/RefreshBtn");
                // The second click goes past the one daily refresh, so the counter stays at 1/1
                // and a VIP hint appears instead.
                game.Click(Shop + "ShopPanel(Clone)/Buttom/RefreshBtn");
                Assert.Equal("1/1", game.Text(Shop + "ShopPanel(Clone)/RefreshInfo/Text/Num"));
                Assert.Equal("Raise your VIP level to get more free refreshes.", game.Text(Dialog + "ConfirmDialog/txt_content"));
                // Exactly one doRefresh reached the game server, so the client stopped the second
                // click itself.
                Assert.Single(game.Servers.Game.Received.FindAll(act => act == "Mall.doRefresh"));
            }
        }

        [Fact]
        public void SmeltingShopRefusesGoodsDearerThanThePlayersPoints()
        {
            using (var game = new GameSession())
            {
                game.LogIn("hero", "secret", 1);
                Assert.True(game.WaitForMainScreen());
                game.Click(Hud + "Bottom/PakageBtn");
                game.Click("SceneLayer/PackageView/smeltingBtn");
                game.Click("SceneLayer/SmeltView/ChangeViewButton");

                // the hero has no smelting points; the Divine Essence costs 100 of them
                const string Smelt = Shop + "ShopPanel(Clone)/";
                // The balance is 0 and the price is 100, so the buy must be refused.
                Assert.Equal("0", game.Text(Smelt + "TopInfo/NumText"));
                Assert.Equal("100", game.Text(Smelt + Goods + "/PriceText"));
                game.Click(Smelt + Goods);
                game.Click(Dialog + "PropsView/ItemTips/btns/Buy/buy_Btn");
                Assert.Equal("Not enough smelting points.", game.Text(Dialog + "ConfirmDialog/txt_content"));
                // The absent buy action shows that the points check was made by the client.
                Assert.DoesNotContain("Mall.doBuyGoodsById", game.Servers.Game.Received);
            }
        }
    }
}
