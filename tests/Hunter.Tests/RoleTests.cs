/*
 * Drives the role screens from the HUD: attributes and titles, god heads, the artifact, martial
 * skills, sacrifice, meridians, additions and totems. Start logs the hero account into server 1
 * and presses one HUD button, so each test begins on the screen it checks; different passwords
 * (secret, master, rookie) lead to characters with different data. Number and Sprite read an
 * ImgStrView value or a sprite name where a text read does not apply. Several expected numbers
 * follow from others, and the comments trace that arithmetic.
 */
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.View.Common;
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Role, titles, god head, martial (job 6): the role screens from the HUD against the stand-in servers.</summary>
    [Collection("Engine")]
    public class RoleTests
    {
        private const string Hud = "HUDLayer/HUDLayer/";
        private const string Role = "SceneLayer/AttributeView/";
        private const string Titles = "DialogLayer/TitleDialog/";
        private const string Martial = "SceneLayer/MartialView/";

        /// <summary>
        /// Logs in as hero on server 1 with the given password, fails if the main screen does not
        /// appear, then presses the given HUD path; the caller disposes the session.
        /// </summary>
        private static GameSession Start(string password, string hudButton)
        {
            var game = new GameSession();
            game.LogIn("hero", password, 1);
            Assert.True(game.WaitForMainScreen());
            game.Click(Hud + hudButton);
            return game;
        }

        /// <summary>
        /// Reads the value field of the node's ImgStrView component, which carries the power
        /// figures here.
        /// </summary>
        private static string Number(GameSession game, string path)
        {
            return game.Host.Find(path).GetComponent<ImgStrView>().value;
        }

        /// <summary>
        /// Returns the name of the Image's sprite; a node with no Image or no sprite throws instead
        /// of returning null.
        /// </summary>
        private static string Sprite(GameSession game, string path)
        {
            return game.Host.Find(path).GetComponent<Image>().sprite.name;
        }

        [Fact]
        public void RoleScreenShowsAttributesAndPowerAndChangesTitle()
        {
            using (var game = Start("secret", "Bottom/AttributBtn"))
            {
                Assert.Equal("60", game.Text(Role + "Txt_Fighting"));
                Assert.Equal("40", game.Text(Role + "Txt_Defense"));
                Assert.Equal("900", game.Text(Role + "Txt_Life"));
                Assert.Equal("2292", Number(game, Role + "Isv_power"));
                Assert.Equal("rookie", Sprite(game, Role + "TitleButton"));

                game.Click(Role + "TitleButton");
                // The third grid entry is the owned dragon_slayer title, with an Attack +50 bonus.
                game.Click(Titles + "TitleGrid/TitleDetail(Clone)@2");
                Assert.Equal("Title bonus (owned)", game.Text(Titles + "AddAttriTitleText"));
                Assert.Contains("Attack +50", game.Text(Titles + "AddAttriText"));
                game.Click(Titles + "EquipButton");

                Assert.False(game.Shows(Titles + "EquipButton"));
                Assert.Contains("User.changeTitle", game.Servers.Game.Received);
                // Dragon slayer replaces the rookie title: 60 - 5 + 50 = 105 fighting and 900 - 50
                // + 500 = 1350 life, where the rookie's +5 and +50 are the drops seen when it
                // comes off below; power rises 3527 - 2292 = 1235, the added power shown.
                Assert.Equal("105", game.Text(Role + "Txt_Fighting"));
                Assert.Equal("1350", game.Text(Role + "Txt_Life"));
                Assert.Equal("3527", Number(game, Role + "Isv_power"));
                Assert.Equal("1235", Number(game, Role + "Isv_addPower"));
                Assert.Equal("dragon_slayer", Sprite(game, Role + "TitleButton"));

                // taken off, it takes its own bonus with it (the hero wore the rookie title before)
                game.Click(Role + "TitleButton");
                // Entry 0 is the no-title choice; equipping it leaves hero's bare 55 fighting and
                // 850 life.
                game.Click(Titles + "TitleGrid/TitleDetail(Clone)@0");
                game.Click(Titles + "EquipButton");
                Assert.Equal("55", game.Text(Role + "Txt_Fighting"));
                Assert.Equal("850", game.Text(Role + "Txt_Life"));
            }
        }

        [Fact]
        public void TitleListMarksTitlesNotOwnedAndTakesTheTitleOff()
        {
            // Master wears no title: each title counts from the one worn
            using (var game = Start("master", "Bottom/AttributBtn"))
            {
                System.Func<string[]> attributes = () => new[] { game.Text(Role + "Txt_Fighting"), game.Text(Role + "Txt_Defense"), game.Text(Role + "Txt_Life") };
                System.Action<int> wear = title =>
                {
                    game.Click(Role + "TitleButton");
                    game.Click(Titles + "TitleGrid/TitleDetail(Clone)@" + title);
                    game.Click(Titles + "EquipButton");
                };
                wear(2);
                // Master's bare 150/100/2000 (seen at the end) plus title 2 gives 200/120/2500, so
                // title 2 adds 50 attack, 20 defense and 500 life.
                Assert.Equal(new[] { "200", "120", "2500" }, attributes());
                wear(1);
                // Swapping to title 1 drops title 2's bonus first: 150 + 5, 100 + 0, 2000 + 50,
                // the same +5 and +50 the rookie title gave hero.
                Assert.Equal(new[] { "155", "100", "2050" }, attributes());

                game.Click(Role + "TitleButton");
                game.Click(Titles + "TitleGrid/TitleDetail(Clone)@3");
                // An unowned title can be inspected, with the way to get it, but its equip button
                // is disabled.
                Assert.Equal("Title bonus (not owned)", game.Text(Titles + "AddAttriTitleText"));
                Assert.Equal("Reach level 50.", game.Text(Titles + "GetWayText"));
                Assert.False(game.Host.Find(Titles + "EquipButton").GetComponent<Button>().interactable);

                // Entry 0 lists no bonus, and equipping it sets the title button's sprite to the
                // one named 0.
                game.Click(Titles + "TitleGrid/TitleDetail(Clone)@0");
                Assert.Equal("", game.Text(Titles + "AddAttriText"));
                game.Click(Titles + "EquipButton");

                Assert.Equal("0", Sprite(game, Role + "TitleButton"));
                Assert.Equal(new[] { "150", "100", "2000" }, attributes());
            }
        }

        [Fact]
        public void GodHeadStarUpBuysMissingEssenceOrAddsStarExperience()
        {
            using (var game = Start("secret", "Btn_GodHead"))
            {
                Assert.Equal("<color=#0054ff>Sun God +1</color>", game.Text(Role + "Center/GodHead/AdvanceLevel/name"));
                Assert.Equal("55", game.Text(Role + "Txt_Fighting"));
                Assert.Equal("1540", Number(game, Role + "Isv_power"));

                game.Click(Role + "StarLevelUpButton");
                const string View = "SceneLayer/GodHeadView/";
                // the god head view keeps the HUD's bottom bar alone: the player bar and what it holds are hidden
                Assert.False(game.Shows(Hud + "PlayerBar/Txt_PlayerName"));
                Assert.True(game.Shows(Hud + "Bottom/IndexBtn"));
                // Star progress 40/200, and the cost shows none of the 2 Divine Essence held, in
                // red.
                Assert.Equal("40/200", game.Text(View + "Txt_Progress"));
                Assert.Equal("Cost: Divine Essence 0/<color=#ff0000>2</color>", game.Text(View + "Txt_Consume"));

                // not enough essence: the buy dialog offers the two missing, nothing is sent
                game.Click(View + "Btn_StarUp");
                Assert.Equal("Divine Essence", game.Text("DialogLayer/AttriBuyItemView/ItemNameText"));
                // The buy dialog prices the two missing essence at 40 diamonds, 20 each.
                Assert.Equal("40", game.Text("DialogLayer/AttriBuyItemView/ItemBuyPriceText"));
                Assert.DoesNotContain("Godhead.starLevelUp", game.Servers.Game.Received);
                game.Click("DialogLayer/AttriBuyItemView/Mask");

                // auto buy: the server pays and adds star experience
                game.Click(View + "Toggle_AutoBuy");
                game.Click(View + "Btn_StarUp");
                Assert.Contains("Godhead.starLevelUp", game.Servers.Game.Received);
                Assert.Equal("50/200", game.Text(View + "Txt_Progress"));
                game.Click(View + "Btn_Return");
                // Diamonds read 160 on the HUD, 40 less than the 200 this character holds (the
                // artifact test ends at 100 after spending 100).
                Assert.Equal("160", game.Text(Hud + "PlayerBar/Txt_Diamond"));
            }
        }

        [Fact]
        public void ArtifactAdvancesAndBuysItsStonesWithDiamonds()
        {
            using (var game = Start("secret", "Bottom/AttributBtn"))
            {
                const string View = "SceneLayer/ArtifactView/";
                game.Click(Role + "Btn_Advance");
                Assert.Equal("Bronze Blade", game.Text(View + "Txt_Name"));
                // Advancing the Bronze Blade opens the advance dialog and renames it Silver Blade;
                // stones read 19 held against 2 needed.
                game.Click(View + "Btn_Advance");

                Assert.True(game.Shows("DialogLayer/AdvanceDialog"));
                Assert.Equal("Silver Blade", game.Text(View + "Txt_Name"));
                Assert.Equal("Enhance Stone <color=#57F10B>19/2</color>", game.Text(View + "Txt_Item"));

                // two stones at 50 diamonds each
                game.Click(View + "Btn_Buy");
                // One AddBtn press takes the count from one stone to two, so the price goes from
                // 50 to 100.
                game.Click("DialogLayer/AttriBuyItemView/AddBtn");
                Assert.Equal("100", game.Text("DialogLayer/AttriBuyItemView/ItemBuyPriceText"));
                game.Click("DialogLayer/AttriBuyItemView/BuyBtn");

                // Mall.directBuyItem delivers the stones, 19 + 2 = 21 held, and 100 diamonds
                // remain.
                Assert.Contains("Mall.directBuyItem", game.Servers.Game.Received);
                Assert.Equal("Enhance Stone <color=#57F10B>21/2</color>", game.Text(View + "Txt_Item"));
                Assert.Equal("100", game.Text(Hud + "PlayerBar/Txt_Diamond"));
            }
        }

        [Fact]
        public void GodHeadSetIsCompletedAndRaisedAndAnAwakenedGodHeadFights()
        {
            // The try makes sure the god-head state is reset even when an assertion fails partway
            // through.
            try
            {
                using (var game = Start("master", "Btn_GodHead"))
                {
                    const string Use = Role + "Center/GodHead/UseGO/";
                    // The attribute button's tip lists the god head's skill together with its
                    // star-up note.
                    game.Click(Use + "attrBtn");
                    Assert.Contains("【god head】Whirlwind</color><color=#808080>(Star up)", game.Text("DialogLayer/TipsDialog/TipsText"));
                    game.Click(Use + "ring/Effect");
                    Assert.Equal("Attack +15\nHit +5\nCritical +5", game.Text("DialogLayer/PropsView/GodHeadWeaponTips/MiddleInfo/WeaponInfo"));

                    // the ring's tips take it off; the empty slot offers it from the bag again
                    const string Tips = "DialogLayer/PropsView/GodHeadWeaponTips/btns/AttrUser/";
                    // Taking the ring off leaves its slot marked with the new-item icon; choosing
                    // the ring from the bag list wears it again and clears the mark.
                    game.Click(Tips + "disboard_Btn");
                    Assert.True(game.Shows(Use + "ring/_NewIcon"));
                    game.Click(Use + "ring/Effect");
                    const string Ring = "DialogLayer/WeaponListView/WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid/WeaponDetail(Clone)/0/";
                    Assert.Equal("Sun God Ring +0", game.Text(Ring + "WeaponName"));
                    game.Click(Ring + "chooseBtn");
                    Assert.False(game.Shows(Use + "ring/_NewIcon"));

                    // forging the worn ring pays 2000 gold and two Divine Essence, and offers the next forge
                    game.Click(Use + "ring/Effect");
                    // The forge view first offers Radiant; after UseBtn it moves on to offer
                    // Blazing, and gold reads 98000, that is 100000 - 2000.
                    game.Click(Tips + "forge_Btn");
                    const string Forge = "SceneLayer/ForgeView/ButtomPanel/ShowEquip(Clone)/";
                    Assert.Equal("Radiant Sun God Ring", game.Text(Forge + "TopView/AdvanceItem/TopItemAfter/Name"));
                    game.Click(Forge + "UseBtn");
                    Assert.True(game.Host.RunUntil(() => game.Text(Forge + "TopView/AdvanceItem/TopItemAfter/Name") == "Blazing Sun God Ring", 10f));
                    // The next forge wants 4 Divine Essence, and 8 are held.
                    Assert.Equal("Divine Essence\t<color=#57F10B>8/4</color>", game.Text(Forge + "UseInfo/material/materialText"));
                    Assert.Equal("98000", game.Text(Hud + "PlayerBar/Txt_Coin"));
                    game.Click("SceneLayer/ForgeView/back_Btn");
                    game.Click(Hud + "Btn_GodHead");

                    // the bag holds the missing piece of the Sun God's set: one touch wears it, the next raises the quality
                    Assert.Equal("zi_yjcd", Sprite(game, Use + "Evolution/Image"));
                    game.Click(Use + "Evolution");
                    Assert.Contains("Godhead.fitEquip", game.Servers.Game.Received);
                    Assert.Equal("zi_shengping", Sprite(game, Use + "Evolution/Image"));
                    // The second touch raises the Sun God from +1 to +2, and a second skill icon
                    // shows.
                    game.Click(Use + "Evolution");
                    Assert.Equal("<color=#0054ff>Sun God +2</color>", game.Text(Role + "Center/GodHead/AdvanceLevel/name"));
                    Assert.Equal("700", game.Text(Role + "Txt_Life"));
                    Assert.True(game.Shows(Use + "skillicon2bg/Image"));

                    // a Moon Shard awakens the Moon God, who then goes to fight
                    game.Click(Role + "Godhead_RightBtn");
                    Assert.Equal("Materials(1/1)", game.Text(Role + "Center/GodHead/UnlockGO/UnlockInfo/materialText"));
                    game.Click(Role + "UnlockButton");
                    Assert.Equal("<color=#0054ff>Moon God +1</color>", game.Text(Role + "Center/GodHead/AdvanceLevel/name"));
                    // Once the Moon God is equipped to fight, its equip button is disabled.
                    game.Click(Role + "GodheadEquipBtn");
                    Assert.Equal("God head equipped.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                    Assert.False(game.Host.Find(Role + "GodheadEquipBtn").GetComponent<Button>().interactable);
                }
            }
            finally
            {
                // the controller outlives the session in this process: the next start knows no god head, as a new app
                GodHeadController.Instance.fightGodHead = 0;
                GodHeadController.Instance.GodHead = null;
            }
        }

        [Fact]
        public void MountWeaponSkinAndWingsTabsShowTheirArtifactsSkill()
        {
            using (var game = Start("master", "Bottom/AttributBtn"))
            {
                // Each tab's SkillBtn opens a tip for that tab's skill: Whirlwind on the mount
                // tab, Slash on the artifact tab and Fireball on the eternal tab; only Slash lists
                // a next level.
                game.Click(Role + "Top/Scroll/Grid/MountBtn");
                game.Click(Role + "SkillBtn");
                Assert.Equal("<color=#E30BFD>Whirlwind</color>  <color=#57F10B> 1级</color>\nSkill: Hits all enemies.", game.Text("DialogLayer/TipsDialog/TipsText"));
                game.Click(Role + "Top/Scroll/Grid/ArtifactBtn");
                game.Click(Role + "SkillBtn");
                Assert.Equal("<color=#E30BFD>Slash</color>  <color=#57F10B> 1级</color>\nSkill: A quick cut.\nNext level: A quicker, deeper cut.", game.Text("DialogLayer/TipsDialog/TipsText"));
                game.Click(Role + "Top/Scroll/Grid/EternalBtn");
                game.Click(Role + "SkillBtn");
                Assert.Equal("<color=#E30BFD>Fireball</color>  <color=#57F10B> 1级</color>\nSkill: Burns one enemy.", game.Text("DialogLayer/TipsDialog/TipsText"));
            }
        }

        [Fact]
        public void MartialSkillLevelsUpToItsLastLevel()
        {
            using (var game = Start("secret", "Bottom/MartialBtn"))
            {
                const string Detail = Martial + "bottom/MartialDetail/";
                // Slash starts at 1级, with no parent-martial mark and a cost of one Enhance Stone
                // out of 20 held.
                Assert.Equal("1级", game.Text(Detail + "BringSkillList/0/Level"));
                Assert.False(game.Shows(Detail + "BringSkillList/0/ParentMartial"));
                Assert.Equal("Description: A quick cut.\nNext level: A quicker, deeper cut.\nRequires level <color=lime>3</color>",
                    game.Text(Detail + "martialState/detailText"));
                Assert.Equal("Enhance Stone\t<color=#57F10B>20/1</color>", game.Text(Detail + "UseInfo/material/materialText"));

                game.Click(Detail + "martialState/martialUpBtn");
                // The level-up is not instant; RunUntil waits until the level text reads 2级.
                Assert.True(game.Host.RunUntil(() => game.Text(Detail + "BringSkillList/0/Level") == "2级", 10f));

                Assert.Contains("Skill.levelUp", game.Servers.Game.Received);
                Assert.Equal("2级", game.Text(Detail + "BringSkillList/0/Level"));
                // 2级 is the last level: the text shows no next level, the button is disabled, and
                // gold is 5000 - 100 = 4900.
                Assert.Equal("Description: A quicker, deeper cut.\nNext level: none\nMax level reached", game.Text(Detail + "martialState/detailText"));
                Assert.False(game.Host.Find(Detail + "martialState/martialUpBtn").GetComponent<Button>().interactable);
                Assert.Equal("4900", game.Text(Hud + "PlayerBar/Txt_Coin"));
            }
        }

        [Fact]
        public void SkillCostShowsAgainAfterALastLevelSkillWasViewed()
        {
            using (var game = Start("secret", "Bottom/MartialBtn"))
            {
                const string Detail = Martial + "bottom/MartialDetail/";
                // Viewing Whirlwind in slot 1 hides the UseInfo cost panel; going back to Slash
                // must bring back its stone and 100 gold cost.
                game.Click(Detail + "BringSkillList/1");
                Assert.Equal("Whirlwind", game.Text(Detail + "martialState/TopInfo/martialName"));
                Assert.False(game.Shows(Detail + "UseInfo"));

                game.Click(Detail + "BringSkillList/0");
                Assert.Equal("Enhance Stone\t<color=#57F10B>20/1</color>", game.Text(Detail + "UseInfo/material/materialText"));
                Assert.Equal("<color=#FF7800>100</color>", game.Text(Detail + "UseInfo/price/priceText"));
            }
        }

        [Fact]
        public void GodSacrificeFeedsOfferingsAndPurpleEquipmentToTheAltar()
        {
            using (var game = Start("master", "Bottom/MartialBtn"))
            {
                const string Dialog = "DialogLayer/GodSacrifactDialog/";
                game.Click(Martial + "UnderstandBtn");
                game.Click(Martial + "bottom/GodBody/GodSacrificeGo/GodStoneGO(Clone)/GodStoneImg");
                // The altar holds 40 of 3000 experience before anything is offered.
                Assert.Equal("40/3000", game.Text(Dialog + "ExpText"));

                // two Offerings (1000 each) and the level 5 purple cloak (quality 3 x level 5)
                game.Click(Dialog + "FullButton");
                // The pending 2015 is 1000 + 1000 + 15; after Equip.sacrifice it is added, so 40 +
                // 2015 = 2055.
                Assert.Equal("40<color=#00ff00>+2015</color>/3000", game.Text(Dialog + "ExpText"));
                // The cloak takes the third slot, index 2, showing its +5.
                Assert.Equal("+5", game.Text(Dialog + "ItemGrid/2/LvText"));
                game.Click(Dialog + "SacrificeButton");

                Assert.Contains("Equip.sacrifice", game.Servers.Game.Received);
                Assert.Equal("2055/3000", game.Text(Dialog + "ExpText"));
                // Filling again right after the sacrifice is refused with a confirm dialog.
                game.Click(Dialog + "FullButton");
                Assert.Equal("Requirements not met.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
            }
        }

        [Fact]
        public void GodSacrificeTakesChosenItemsBackOneByOne()
        {
            using (var game = Start("master", "Bottom/MartialBtn"))
            {
                const string Dialog = "DialogLayer/GodSacrifactDialog/";
                const string List = "DialogLayer/WeaponListView/WeaponTips/btns/Close_Btn";
                const string Offered = "DialogLayer/WeaponListView/WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid/WeaponDetail(Clone)";
                game.Click(Martial + "UnderstandBtn");
                game.Click(Martial + "bottom/GodBody/GodSacrificeGo/GodStoneGO(Clone)/GodStoneImg");
                game.Click(Dialog + "FullButton");

                // the first Offering goes back, then the cloak in the third slot; each opens the list to choose again
                game.Click(Dialog + "ItemGrid/0/Effect");
                // Removing slot 0 opens the choose list holding one Offering, the one just
                // returned; after the list closes, 1000 + 15 = 1015 is pending.
                Assert.Equal("Offering +0", game.Text(Offered + "@0/0/WeaponName"));
                Assert.False(game.Shows(Offered + "@1"));
                game.Click(List);
                Assert.Equal("40<color=#00ff00>+1015</color>/3000", game.Text(Dialog + "ExpText"));
                // Removing the cloak in slot 2 takes off its 15: 1015 - 15 = 1000.
                game.Click(Dialog + "ItemGrid/2/Effect");
                game.Click(List);
                Assert.Equal("40<color=#00ff00>+1000</color>/3000", game.Text(Dialog + "ExpText"));
            }
        }

        [Fact]
        public void MeridiansOpenAtLevelTwelveAndLightTheNextAcupoint()
        {
            // The secret character is Lv5, under the level 12 meridians need, so only the refusal
            // shows; that session is disposed before the master session starts.
            using (var game = Start("secret", "Bottom/MartialBtn"))
            {
                game.Click(Martial + "RegulatingBtn");
                Assert.Equal("Meridians unlock at level 12.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                Assert.False(game.Shows(Martial + "bottom/RegulatingDetail/LevelUpBtn"));
            }
            using (var game = Start("master", "Bottom/MartialBtn"))
            {
                const string Detail = Martial + "bottom/RegulatingDetail/";
                game.Click(Martial + "RegulatingBtn");
                // Master has point 1001 lit, with its bonus as the name, and point 1002 ready to
                // light at a 70% chance.
                Assert.Equal("HP+50", game.Text(Detail + "RegulatingPont/Star_1/1001/PointName"));
                Assert.Equal("可激活", game.Text(Detail + "RegulatingPont/Star_1/1002/PointName"));
                Assert.Equal("Success chance: 70%", game.Text(Detail + "CurrentInfoGO/Posiility"));

                // Charging lights the point and moves to star 2, whose first point is Cloud Gate;
                // the star 1 group is hidden afterwards.
                game.Click(Detail + "LevelUpBtn");
                Assert.True(game.Host.RunUntil(() => game.Shows(Detail + "RegulatingPont/Star_2/2001/name"), 10f));

                Assert.Contains("Acupoint.charge", game.Servers.Game.Received);
                Assert.Equal("Cloud Gate", game.Text(Detail + "RegulatingPont/Star_2/2001/name"));
                Assert.Equal("Attribute bonus\nAttack+5%", game.Text(Detail + "TopInfo/detail"));
                Assert.False(game.Shows(Detail + "RegulatingPont/Star_1"));

                // Cloud Gate lit, the last point waits for level 60
                game.Click(Detail + "LevelUpBtn");
                // Once charged, Cloud Gate's point name becomes its Attack+10 bonus; point 2002
                // shows its level 60 requirement, and the All text reads Level.
                Assert.True(game.Host.RunUntil(() => game.Text(Detail + "RegulatingPont/Star_2/2001/PointName") == "Attack+10", 10f));
                Assert.Equal("60级可激活", game.Text(Detail + "RegulatingPont/Star_2/2002/PointName"));
                Assert.Equal("Level", game.Text(Detail + "All"));
                // Pressing again at master's level is refused with the level-too-low message.
                game.Click(Detail + "LevelUpBtn");
                Assert.Equal("Your level is too low to open this point.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
            }
        }

        [Fact]
        public void AdditionsCountTheQualityAndForgeOfTheWornEquipment()
        {
            // Ash wears a purple cloak +25, a white helmet +12 and a white sword +3
            using (var game = Start("rookie", "Bottom/AttributBtn"))
            {
                const string Rows = "DialogLayer/AttriAdditionDialog/Panel/Scroll View/Grid/AttriAdditionDialogLv(Clone)@";
                // count(n) reads the Num text of row n in the addition dialog.
                System.Func<int, string> count = row => game.Text(Rows + row + "/Num");
                game.Click(Role + "AdditionQualityBtn");
                Assert.Equal("Quality bonus", game.Text("DialogLayer/AttriAdditionDialog/TopNameText"));
                // The quality view has three rows, with one counted item in the first, and no
                // fourth row.
                Assert.Equal(new[] { "(1/10)", "(0/10)", "(0/10)" }, new[] { count(0), count(1), count(2) });
                Assert.False(game.Shows(Rows + "3"));

                game.Click("DialogLayer/AttriAdditionDialog/Mask");
                Assert.False(game.Shows("DialogLayer/AttriAdditionDialog"));
                game.Click(Role + "AdditionForgeBtn");
                Assert.Equal("Forge bonus", game.Text("DialogLayer/AttriAdditionDialog/TopNameText"));
                // The forge view counts two items in the first row and one in the second, and runs
                // to at least ten rows, the tenth still at (0/10).
                Assert.Equal(new[] { "(2/10)", "(1/10)", "(0/10)" }, new[] { count(0), count(1), count(2) });
                Assert.Equal("(0/10)", count(9));
            }
        }

        [Fact]
        public void TotemIsActivatedAndShowsItsLevelWhileTheNextWaits()
        {
            using (var game = Start("master", "Bottom/MartialBtn"))
            {
                const string Totems = Martial + "bottom/TotemDetail/";
                game.Click(Martial + "TotemBtn");
                Assert.Equal("Bear Totem", game.Text(Totems + "go/TotemsState/TopInfo/martialName"));
                // Before activation the Bear Totem shows no level text and no parent-martial mark.
                Assert.False(game.Shows(Totems + "BringSkillList/0/Level") || game.Shows(Totems + "BringSkillList/0/ParentMartial"));

                // activating costs the totem's 1000 gold and five stones; a totem has one level
                game.Click(Totems + "TotemsState/martialUpBtn");
                // Activation sends Skill.mountSkill; gold drops 100000 - 1000 = 99000, and with
                // only one level the button is disabled and the detail reads max level.
                Assert.Contains("Skill.mountSkill", game.Servers.Game.Received);
                Assert.Equal("1级", game.Text(Totems + "BringSkillList/0/Level"));
                Assert.False(game.Host.Find(Totems + "TotemsState/martialUpBtn").GetComponent<Button>().interactable);
                Assert.Equal("99000", game.Text(Hud + "PlayerBar/Txt_Coin"));
                Assert.Equal("Description: A totem that blesses your team.\nNext level: none\nMax level reached", game.Text(Totems + "go/TotemsState/detailText"));

                // The Wolf Totem in slot 1 is not active yet: no level text and an enabled button.
                game.Click(Totems + "BringSkillList/1");
                Assert.Equal("Wolf Totem", game.Text(Totems + "go/TotemsState/TopInfo/martialName"));
                Assert.False(game.Shows(Totems + "BringSkillList/1/Level"));
                Assert.True(game.Host.Find(Totems + "TotemsState/martialUpBtn").GetComponent<Button>().interactable);
            }
        }

        [Fact]
        public void SkillIsMountedInAnEmptySlot()
        {
            using (var game = Start("secret", "Bottom/MartialBtn"))
            {
                const string Detail = Martial + "bottom/MartialDetail/";
                // Slot 2 is empty, so touching it lists the unmounted skills, with Fireball
                // offered at 10级.
                game.Click(Detail + "BringSkillList/2");
                Assert.Equal("Fireball", game.Text(Detail + "NoEquipSkillGrid/MartialItem(Clone)/Name"));
                Assert.Equal("10级", game.Text(Detail + "NoEquipSkillGrid/MartialItem(Clone)/Level"));
                game.Click(Detail + "NoEquipSkillGrid/MartialItem(Clone)");

                // Mounting sends Skill.mountSkill and puts the fireball sprite into the slot's
                // overrideSprite; hero is Lv5, so the skill shows as locked until level 10.
                Assert.Contains("Skill.mountSkill", game.Servers.Game.Received);
                Assert.Equal("fireball", game.Host.Find(Detail + "BringSkillList/2/Image").GetComponent<Image>().overrideSprite.name);
                Assert.Equal("Fireball (locked)", game.Text(Detail + "martialState/TopInfo/martialName"));
                Assert.EndsWith("Unlocks at level 10", game.Text(Detail + "martialState/detailText"));
            }
        }
    }
}
