/*
 * Exercises the equipment screens end to end. Each test logs in as the hero or the smith and
 * reaches the role page, the forge or the smelting view from the HUD. It then clicks through and
 * asserts on the texts shown and on requests the fake game server received. OpenForge builds on
 * Start by going through the bag. AfterTheEffect waits out the forge's success effect, so reads
 * after an enhance, star-up or compose must come after it.
 */
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Equipment, forge and smelting (job 4), each reached from the HUD.</summary>
    [Collection("Engine")]
    public class ForgeTests
    {
        private const string Hud = "HUDLayer/HUDLayer/";
        private const string Role = "SceneLayer/AttributeView/";
        private const string Forge = "SceneLayer/ForgeView/";
        private const string Panel = Forge + "ButtomPanel/";
        private const string Smelt = "SceneLayer/SmeltView/";

        /// <summary>The hero is level 5, the smith 20 (at the enhance cap); both wear a +3 Iron Sword.</summary>
        private static GameSession Start(string password = "secret")
        {
            var game = new GameSession();
            // Only the password secret logs in as hero; any other password logs in as smith, with
            // that password.
            game.LogIn(password == "secret" ? "hero" : "smith", password, 1);
            Assert.True(game.WaitForMainScreen());
            return game;
        }

        /// <summary>The forge (or smelting) from the bag: the forge opens on enhancing the sword.</summary>
        private static GameSession OpenForge(string password = "secret", string button = "buildBtn")
        {
            var game = Start(password);
            game.Click(Hud + "Bottom/PakageBtn");
            // button names a bag view button: buildBtn opens the forge, smeltingBtn the smelting
            // view.
            game.Click("SceneLayer/PackageView/" + button);
            return game;
        }

        /// <summary>The success effect plays five seconds before the panel shows the new state.</summary>
        private static void AfterTheEffect(GameSession game)
        {
            // Six seconds of frames leave one second past the five-second effect; Settle then runs
            // before any read.
            game.Host.RunSeconds(6f);
            game.Settle();
        }

        [Fact]
        public void WearsAHelmetAndTakesOffTheSwordOnTheRolePage()
        {
            using (var game = Start("smith"))
            {
                game.Click(Hud + "Bottom/AttributBtn");
                game.Click(Role + "helmet");
                const string list = "DialogLayer/EquipmentDialog/";
                Assert.Equal("Choose Helmet", game.Text(list + "Txt_TopName"));
                Assert.Equal("Leather Helmet +2", game.Text(list + "ScrollView/Viewport/Tf_Grid/EquipmentDialogItem(Clone)/Txt_Name"));

                // The one listed helmet is selected, which sends Equip.fitup; the helmet slot then
                // shows its +2.
                game.Click(list + "ScrollView/Viewport/Tf_Grid/EquipmentDialogItem(Clone)/Btn_Select");
                Assert.Contains("Equip.fitup", game.Servers.Game.Received);
                Assert.Equal("+2", game.Text(Role + "helmet/EquipInfo/PlusText"));

                game.Click(Role + "weapon");
                // Taking off the sword sends Equip.unload and leaves the weapon slot's Add marker.
                game.Click("DialogLayer/PropsView/WeaponTips/btns/AttrUser/disboard_Btn");
                Assert.Contains("Equip.unload", game.Servers.Game.Received);
                Assert.True(game.Shows(Role + "weapon/Add"));

                // worn again, the smith's sword keeps its +3, its star and its ruby
                game.Click(Role + "weapon");
                // Once unloaded, the sword sits in the list at index 0 and is picked from there.
                game.Click(list + "ScrollView/Viewport/Tf_Grid/EquipmentDialogItem(Clone)@0/Btn_Select");
                Assert.Equal("+3", game.Text(Role + "weapon/EquipInfo/PlusText"));
                game.Click(Role + "weapon");
                const string tips = "DialogLayer/PropsView/WeaponTips/";
                Assert.Equal("400", game.Text(tips + "TopInfo/BattleNum"));
                Assert.True(game.Shows(tips + "MiddleInfo/starList/0"));
                Assert.Equal("<color=#57F10B>Adds attack.</color>", game.Text(tips + "InlayList/inlay0/EffectText"));
            }
        }

        [Fact]
        public void EnhancesTheSwordWithStones()
        {
            using (var game = OpenForge())
            {
                const string show = Panel + "ShowEquip(Clone)/";
                Assert.Equal("+3", game.Text(show + "ChangeInfo/plusNum/plusBefore"));
                // The material text reads held/needed: 20 stones held, 4 needed per enhance.
                Assert.Equal("Enhance Stone\t<color=#57F10B>20/4</color>", game.Text(show + "UseInfo/material/materialText"));

                game.Click(show + "StrengBtn");
                AfterTheEffect(game);

                // After one enhance the sword is +4 and 20 - 4 = 16 stones remain.
                Assert.Equal("+4", game.Text(Forge + "Grid/WeaponItem(Clone)/WeaponBack/Streng"));
                Assert.Equal("Enhance Stone\t<color=#57F10B>16/4</color>", game.Text(show + "UseInfo/material/materialText"));
                Assert.Equal("4700", game.Text(Hud + "PlayerBar/Txt_Coin"));
            }
        }

        [Fact]
        public void StarsUpTheSword()
        {
            using (var game = OpenForge())
            {
                game.Click(Forge + "Advance_Btn");
                const string up = Panel + "Upstar(Clone)/";
                Assert.Equal("0星", game.Text(up + "BeforeStar"));
                Assert.Equal("90%", game.Text(up + "UseInfo/probability/probabilityText"));

                game.Click(up + "UseBtn");
                AfterTheEffect(game);

                // The star-up takes the sword from 0 to 1 star; the stone line now reads 18 held
                // and 1 needed.
                Assert.Equal("1星", game.Text(up + "BeforeStar"));
                Assert.Equal("4850", game.Text(Hud + "PlayerBar/Txt_Coin"));
                Assert.Equal("Enhance Stone\t<color=#57F10B>18/1</color>", game.Text(up + "UseInfo/material/materialText"));
            }
        }

        [Fact]
        public void TakesTheRubyOutAndAsksThePriceToSetOne()
        {
            using (var game = OpenForge("smith"))
            {
                game.Click(Forge + "Mosaic_Btn");
                const string slot = Panel + "MosaicView(Clone)/MaterialsGo/0/";
                game.Click(slot + "Effect");
                Assert.Equal("Ruby", game.Text("DialogLayer/GemListView/currentGem/GemNameText"));

                // Choosing the current gem takes it out and sends Equip.gemUnload; the slot then
                // shows its new icon marker.
                game.Click("DialogLayer/GemListView/currentGem/ChooseBtn");
                Assert.Contains("Equip.gemUnload", game.Servers.Game.Received);
                Assert.True(game.Shows(slot + "_NewIcon"));

                game.Click(slot + "Effect");
                // Picking a gem for the empty slot only asks with the price in a confirm dialog;
                // the test never confirms, so no gem is set.
                game.Click("DialogLayer/GemListView/emptyChooseGrid/GemDetail(Clone)/0/ChooseBtn");
                Assert.Equal("Setting the gem costs 10000 gold.", game.Text("DialogLayer/AffirmDialog/txt_content"));
            }
        }

        [Fact]
        public void ReforgesTheSwordAndKeepsTheNewAttribute()
        {
            using (var game = OpenForge("smith"))
            {
                game.Click(Forge + "Change_Btn");
                const string soph = Panel + "Sophistication(Clone)/";
                Assert.Equal("Attack（+20）White", game.Text(soph + "kk/attack/Title"));

                // Reforging shows the rolled value first; only Save applies it, after which the
                // title changes from +20 White to +26 Green.
                game.Click(soph + "SophistBtn");
                Assert.Equal("12", game.Text(soph + "attackNum"));
                game.Click(soph + "SaveBth");

                Assert.Equal("Attack（+26）Green", game.Text(soph + "kk/attack/Title"));
                Assert.Equal("199900", game.Text(Hud + "PlayerBar/Txt_Coin"));
            }
        }

        [Fact]
        public void ComposesThreeRubiesIntoAGreatRuby()
        {
            using (var game = OpenForge())
            {
                game.Click(Forge + "Compose_Btn");
                const string compose = Panel + "CompoundView(Clone)/";
                Assert.Equal("80%", game.Text(compose + "ProbabilityText"));
                Assert.Equal("Ruby<color=#57F10B>（3/3）</color>", game.Text(compose + "MaterialText"));

                // Composing uses all three rubies, so the line drops from 3/3 to 0/3 and its color
                // changes.
                game.Click(compose + "ComposeBtn");
                AfterTheEffect(game);

                Assert.Equal("Ruby<color=#E41401>（0/3）</color>", game.Text(compose + "MaterialText"));
                Assert.Equal("4000", game.Text(Hud + "PlayerBar/Txt_Coin"));
            }
        }

        [Fact]
        public void LockedForgeTabsTellTheLevelTheyOpenAt()
        {
            using (var game = OpenForge())
            {
                game.Click(Forge + "Mosaic_Btn");
                // The hero's level 5 is below the tab's opening level, so the click shows a
                // message and the panel stays on the enhance view without opening the gem view.
                Assert.Equal("Gems功能Lv7开启！", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                Assert.True(game.Shows(Panel + "ShowEquip(Clone)"));
                Assert.False(game.Shows(Panel + "MosaicView(Clone)"));
            }
        }

        [Fact]
        public void AtTheEnhanceCapTheForgeLeadsOnToAdvancing()
        {
            using (var game = OpenForge("smith"))
            {
                Assert.Equal("Enhance cap reached. Advance it to enhance further; advancing needs level 11.", game.Text(Panel + "EquipMax(Clone)/Info/IntroText"));
                // At the cap, the panel's button switches to the star-up view, showing the sword's
                // 1 star, and sends no Equip.levelUp.
                game.Click(Panel + "EquipMax(Clone)/UseBtn");
                Assert.Equal("1星", game.Text(Panel + "Upstar(Clone)/BeforeStar"));
                Assert.DoesNotContain("Equip.levelUp", game.Servers.Game.Received);
            }
        }

        [Fact]
        public void SmeltsTheChosenEquipmentFromTheWeaponList()
        {
            using (var game = OpenForge("secret", "smeltingBtn"))
            {
                const string first = Smelt + "SmeltMartialPanel/SmeltMartialDetail(Clone)";
                game.Click(first);
                game.Click(first);
                // The first weapon in the list is chosen for the slot, which then shows its level.
                game.Click("DialogLayer/WeaponListView/WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid/WeaponDetail(Clone)/0/chooseBtn");
                Assert.Equal("1级", game.Text(first + "/LevelText"));

                game.Click(Smelt + "SmeltButton");

                // The 25 points show in the count, in the result label and, after switching views,
                // in the shop's top count.
                Assert.Equal("25", game.Text(Smelt + "SmeltNumText"));
                Assert.Equal("Smelting points +25", game.Text(Smelt + "SmeltResult/TextLayer/InfoLabe"));
                game.Click(Smelt + "ChangeViewButton");
                Assert.Equal("25", game.Text("SceneLayer/ShopView/ShopPanel(Clone)/TopInfo/NumText"));
            }
        }

        [Fact]
        public void SmeltingWhatTheServerRefusesShowsWhyAndKeepsThePoints()
        {
            using (var game = OpenForge("secret", "smeltingBtn"))
            {
                game.Click(Smelt + "SmeltMartialPanel/SmeltMartialDetail(Clone)");
                // With nothing chosen from the weapon list, the server refuses; its message shows
                // on the top layer and the points stay 0.
                game.Click(Smelt + "SmeltButton");
                Assert.Equal("Those items are not in your bag.", game.Text("TopMsgLayer/TopMsgView(Clone)/MsgText"));
                Assert.Equal("0", game.Text(Smelt + "SmeltNumText"));
            }
        }
    }
}
