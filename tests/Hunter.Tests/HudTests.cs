/*
 * Drives the logged-in main screen through a GameSession: each test logs in one of the server's
 * accounts, clicks scene paths and asserts on shown text, on visibility and on the request names
 * the game server recorded. The path constants are prefixes that child names are appended to, so a
 * renamed node breaks every test that builds on that prefix. Each session sits in a using block
 * and is disposed when its test ends. The Engine collection keeps xUnit from running these tests
 * in parallel with the other classes in that collection.
 */
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The main screen and its HUD (job 2) and the widgets at work in it (job 13). scout/gifts: Lv9, a login
    /// gift waiting, the adventure guide not seen, gift codes open; newbie/fresh: a new player, then the guide.</summary>
    [Collection("Engine")]
    public class HudTests
    {
        /// <summary>
        /// Each prefix ends in a slash so a child name can be appended directly; the (Clone)
        /// segments match objects Unity instantiated from prefabs at runtime.
        /// </summary>
        private const string Hud = "HUDLayer/HUDLayer/";
        /// <summary>
        /// Points at the first gift entry in the gift dialog's grid; both gift tests read its title
        /// and press its award button through this prefix.
        /// </summary>
        private const string Gift = "DialogLayer/GiftInfoDialog/GiftItemGrid/GiftItemInfo(Clone)/";
        private const string LvUp = "DialogLayer/LvUpDialog/";
        /// <summary>
        /// The gift-code form inside the activity view, reached from the HUD's activity button.
        /// </summary>
        private const string Code = "SceneLayer/ActivityView/BottomPanel/ExchangeGift(Clone)/";
        /// <summary>
        /// The received-items dialog; both the gift claim and the valid gift code end in it.
        /// </summary>
        private const string Got = "DialogLayer/GetItemDialog/";
        private const string Settings = "DialogLayer/SettingDialog/";

        /// <summary>
        /// Logs in without naming a server and fails the test at once if the main screen never
        /// appears, so every caller starts from the HUD; the caller owns the session and disposes
        /// it.
        /// </summary>
        private static GameSession Enter(string name, string password)
        {
            var game = new GameSession();
            game.LogIn(name, password);
            Assert.True(game.WaitForMainScreen());
            return game;
        }

        /// <summary>
        /// The back button is hidden on the index view and appears only once another scene is open;
        /// pressing it returns to the index view and hides the button again.
        /// </summary>
        [Fact]
        public void MainScreenShowsThePlayerAndTheBackButtonLeadsHome()
        {
            const string Back = Hud + "HUDTopBtns/TopGrid/backBtn";
            using (var game = Enter("hero", "secret"))
            {
                Assert.Equal("15.00%", game.Text(Hud + "PlayerBar/Txt_ExpProgress"));
                Assert.Equal("10001", game.Text(Hud + "PlayerBar/ID/ID"));
                Assert.True(game.Shows(Hud + "PlayerBar/ISV_Vip/Num/0/1"));
                Assert.False(game.Shows(Back));
                Assert.False(game.Shows(Hud + "SpecialBtn") || game.Shows(Hud + "RedBagButton"));

                game.Click(Hud + "Btn_Task");
                // The task view is what makes the back button visible; it was checked hidden
                // before the click.
                Assert.True(game.Shows("SceneLayer/TaskView") && game.Shows(Back));
                game.Click(Back);
                Assert.True(game.Shows("SceneLayer/IndexView"));
                Assert.False(game.Shows("SceneLayer/TaskView") || game.Shows(Back));
            }
        }

        /// <summary>
        /// scout has a login gift pending, so the activity button carries its new mark and the gift
        /// button opens the day 2 entry.
        /// </summary>
        [Fact]
        public void GiftWaveOpensTheGiftsAndClaimsOne()
        {
            using (var game = Enter("scout", "gifts"))
            {
                Assert.True(game.Shows(Hud + "Btn_Activity/newIcon"));
                game.Click(Hud + "GO_Gift");
                Assert.Equal("Day 2 gift", game.Text(Gift + "TitleText"));
                Assert.Equal("×2000", game.Text(Gift + "ItemGrid/ItemIcon(Clone)/NumText"));

                // Claiming adds 2000 gold: the coin display reads 5000, so scout starts at 3000;
                // the gift button is gone once the claim is made.
                game.Click(Gift + "AwardButton");
                Assert.Equal("Big Horn", game.Text(Got + "ItemListPanel/GetItemIcon(Clone)/name"));
                Assert.Equal("5000", game.Text(Hud + "PlayerBar/Txt_Coin"));
                Assert.False(game.Shows(Hud + "GO_Gift"));

                // Confirming the received items posts the gold message and clears the claimed
                // entry from the grid, but the gift dialog stays open until its mask is touched.
                game.Click(Got + "OKBtn");
                Assert.Equal("Gold +2000", game.Text("TopMsgLayer/TopMsgView(Clone)/MsgText"));
                Assert.False(game.Shows(Gift + "TitleText"));
                game.Click("DialogLayer/GiftInfoDialog/Mask");
                Assert.False(game.Shows("DialogLayer/GiftInfoDialog"));
            }
        }

        [Fact]
        public void LevelUpShowsWhatUnlockedOneAfterAnother()
        {
            using (var game = Enter("scout", "gifts"))
            {
                // Accepting the doubled offline reward takes scout from Lv9 to Lv10; coins are the
                // 3000 scout starts with (the gift test ends at 5000 after +2000) + 960 + 40 =
                // 4000.
                game.Click("DialogLayer/offLineFightDialog/DoubleBtn");
                // the doubled 960 and the first idle fight's 40
                Assert.Equal(new[] { "Lv10", "4000" }, new[] { game.Text(Hud + "PlayerBar/Txt_Level"), game.Text(Hud + "PlayerBar/Txt_Coin") });
                // The level-up dialog is not up at once; RunUntil keeps the host running until it
                // shows or 10 seconds pass, and returns whether it showed.
                Assert.True(game.Host.RunUntil(() => game.Shows(LvUp + "LevelText"), 10f));
                Assert.Equal("Level 10!", game.Text(LvUp + "LevelText"));
                Assert.Equal("Unlocked: Endless", game.Text(LvUp + "FunctionText"));

                // Each BackClick moves to the next unlock of the same level (the mode, then the
                // skill); after the last one the dialog closes and the gift dialog is up.
                game.Click(LvUp + "BackClick");
                Assert.Equal("New skill: Fireball", game.Text(LvUp + "FunctionText"));
                game.Click(LvUp + "BackClick");
                Assert.False(game.Shows(LvUp + "LevelText"));
                Assert.Equal("Day 2 gift", game.Text(Gift + "TitleText"));

                // the first-recharge gift follows the gifts, and touching outside closes it
                game.Click("DialogLayer/GiftInfoDialog/Mask");
                Assert.Equal("+5 Iron Sword", game.Text("DialogLayer/RechargePackageDialog/WeaponItemName"));
                game.Click("DialogLayer/RechargePackageDialog/Mask");
                Assert.False(game.Shows("DialogLayer/RechargePackageDialog"));
            }
        }

        [Fact]
        public void WrongGiftCodeIsRefusedAndTheRightOneRaisesTheVipLevel()
        {
            using (var game = Enter("scout", "gifts"))
            {
                // For this account the activity view opens with the gift-code form showing.
                game.Click(Hud + "Btn_Activity");
                game.Type(Code + "_Input", "ABCD-EFGH-IJKL");
                game.Click(Code + "getGiftBtn");
                // The refusal arrives only as a top message, and no received-items dialog opens,
                // so nothing was granted.
                Assert.Equal("This code is invalid or has been used.", game.Text("TopMsgLayer/TopMsgView(Clone)/MsgText"));
                Assert.False(game.Shows(Got + "OKBtn"));

                // The same field is typed again, so the second request carries only the valid
                // code.
                game.Type(Code + "_Input", "HUNT-ER20-VIP1");
                game.Click(Code + "getGiftBtn");
                Assert.Equal("Hunter Gift Box", game.Text(Got + "ItemListPanel/GetItemIcon(Clone)/name"));

                // Confirming the received box raises the VIP level to 1; the VIP level-up dialog's
                // check button then opens the VIP view at that same level.
                game.Click(Got + "OKBtn");
                Assert.Equal("VIP 1", game.Text("DialogLayer/VIPLvUpDialog/VipLvText"));
                Assert.True(game.Shows(Hud + "PlayerBar/ISV_Vip/Num/0/1"));
                game.Click("DialogLayer/VIPLvUpDialog/CheckBtn");
                Assert.Equal("VIP 1", game.Text("DialogLayer/VIPView/VipLvText"));
            }
        }

        /// <summary>
        /// hero starts with music on and auto smelting off; the changes go to the server only when
        /// OK is pressed.
        /// </summary>
        [Fact]
        public void SettingsAreSavedAndShownAgain()
        {
            using (var game = Enter("hero", "secret"))
            {
                game.Click(Hud + "Btn_Head");
                game.Click("DialogLayer/VIPView/OptionBtn");
                Assert.False(IsGrey(game, "MusicOpenBtn"));
                Assert.True(IsGrey(game, "SmeltOpenBtn"));

                game.Click(Settings + "MusicOpenBtn");
                game.Click(Settings + "S_BlueBtn");
                game.Click(Settings + "OK_Btn");
                Assert.Contains("User.isOpenAutoSmelting", game.Servers.Game.Received);
                // The confirm dialog carries the saved message after the User.isOpenAutoSmelting
                // request.
                Assert.Equal("Settings saved.", game.Text("DialogLayer/ConfirmDialog/txt_content"));

                game.Click(Hud + "Btn_Head");
                game.Click("DialogLayer/VIPView/OptionBtn");
                // Reopening the dialog reads back the saved state: music off and the white option
                // grey, while smelting and the blue option are drawn normally.
                Assert.True(IsGrey(game, "MusicOpenBtn") && IsGrey(game, "S_WhiteBtn"));
                Assert.False(IsGrey(game, "SmeltOpenBtn") || IsGrey(game, "S_BlueBtn"));
            }
        }

        // a switch is off when its "on" side is drawn grey
        private static bool IsGrey(GameSession game, string button)
        {
            // Reads the material of the switch's Open child image; a null material counts as not
            // grey, and only a material named exactly Grey Material counts as grey, so renaming
            // that material would flip every answer.
            var material = game.Host.Find(Settings + button + "/Open").GetComponent<Image>().material;
            return material != null && material.name == "Grey Material";
        }

        [Fact]
        public void NewPlayerGuideIsFinishedOnTheServerAndAdventureStaysLocked()
        {
            using (var game = new GameSession())
            {
                // newbie has no nickname yet, so login lands on the create-nick view instead of
                // the main screen.
                game.LogIn("newbie", "fresh");
                game.Type("SceneLayer/CreateNickView/input_name", "Rook");
                game.Click("SceneLayer/CreateNickView/btn_create");
                game.Click("DialogLayer/OpeningDialog/Mask");
                game.Host.Click("DialogLayer/OpeningDialog/Mask");
                // The guide's skip button must appear within 30 seconds before the main screen is
                // awaited; once the main screen is up, User.finishNewHand has been sent and
                // neither the guide layer nor the offline-fight dialog remains.
                Assert.True(game.Host.RunUntil(() => game.Shows("NewHandLayer/NewHandLayer/SkipBtn"), 30f));

                Assert.True(game.WaitForMainScreen());
                Assert.Contains("User.finishNewHand", game.Servers.Game.Received);
                Assert.False(game.Shows("NewHandLayer/NewHandLayer") || game.Shows("DialogLayer/offLineFightDialog"));
                Assert.Equal("Rook", game.Text(Hud + "PlayerBar/Txt_PlayerName"));
                Assert.Equal("Lv1", game.Text(Hud + "PlayerBar/Txt_Level"));

                // Rook is Lv1, below the level 5 adventure needs, so the button raises only a
                // confirm dialog and the adventure view stays closed.
                game.Click(Hud + "Btn_Adventure");
                Assert.Equal("Adventure unlocks at level 5.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                Assert.False(game.Shows("SceneLayer/AdventureView"));

                // the idle fight that the finished guide started stops with the logout
                game.Click("DialogLayer/ConfirmDialog/Button");
                game.Click(Hud + "Btn_Head");
                game.Click("DialogLayer/VIPView/LogoutBtn");
                // Counts Fight.fight requests at logout, then runs 30 more seconds; an unchanged
                // count shows that no idle fight request went out after the logout.
                int fights = game.Servers.Game.Received.FindAll(act => act == "Fight.fight").Count;
                game.Host.RunSeconds(30f);
                Assert.Equal(fights, game.Servers.Game.Received.FindAll(act => act == "Fight.fight").Count);
            }
        }

        [Fact]
        public void AdventureButtonGlowsUntilTheFirstVisit()
        {
            using (var game = Enter("scout", "gifts"))
            {
                // scout has not visited adventure yet: the button shows the AlfaImage glow, and
                // the first visit sends User.updateGuide and removes it.
                Assert.True(game.Shows(Hud + "Btn_Adventure/AlfaImage"));
                game.Click(Hud + "Btn_Adventure");
                Assert.True(game.Shows("SceneLayer/AdventureView"));
                Assert.Contains("User.updateGuide", game.Servers.Game.Received);
                Assert.False(game.Shows(Hud + "Btn_Adventure/AlfaImage"));
            }
        }

        [Fact]
        public void StaticDataIsReadBackFromTheCacheOnTheNextLogin()
        {
            using (var game = Enter("hero", "secret"))
            {
                // The first login's getConf count is the baseline; a second login must leave it
                // unchanged and ask only for changed data.
                int downloads = game.Servers.Game.Received.FindAll(act => act == "StaticData.getConf").Count;
                game.Click(Hud + "Btn_Head");
                game.Click("DialogLayer/VIPView/LogoutBtn");
                // Only the password is typed after logout, so the login screen must still hold the
                // account name.
                game.Type(GameSession.Login + "pwdInput", "secret");
                game.Host.Click(GameSession.Login + "loginBtn");
                // The loading view has to show during the second login and be gone once the main
                // screen is up.
                Assert.True(game.Host.RunUntil(() => game.Shows("TopMsgLayer/LoadingView(Clone)"), 10f));

                Assert.True(game.WaitForMainScreen());
                Assert.False(game.Shows("TopMsgLayer/LoadingView(Clone)"));
                // getChangedData is counted twice, once for each login in this session.
                Assert.Equal(2, game.Servers.Game.Received.FindAll(act => act == "StaticData.getChangedData").Count);
                Assert.Equal(downloads, game.Servers.Game.Received.FindAll(act => act == "StaticData.getConf").Count);
            }
        }
    }
}
