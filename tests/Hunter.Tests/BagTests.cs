/*
 * Opens the hero's bag from the HUD and checks its counts, pages, locked slots and item dialogs,
 * and what using, selling or wearing an item changes. Each test gets a fresh session from OpenBag
 * and disposes it. With the default password the bag holds 6 items in 30 slots and the hero has
 * 5000 gold. The sorted order puts the Starter Pack at 0, two gift boxes at 1, 20 stones at 2, an
 * attack gem at 3 and a +2 helmet at 5. Removing one item shifts the ones after it down one slot,
 * which the counts below rely on.
 */
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The bag (job 3): open it from the HUD, turn its pages, item details, use, sell, the get-item dialog.</summary>
    [Collection("Engine")]
    public class BagTests
    {
        private const string Bag = "SceneLayer/PackageView/";
        /// <summary>
        /// Append a slot index to this prefix, such as Items + "5/Slot", to address that grid
        /// entry.
        /// </summary>
        private const string Items = Bag + "Grid/PackageItem(Clone)@";
        private const string Tips = "DialogLayer/PropsView/";

        /// <summary>Logged in as the hero (level 5, or the account of that password) with the bag open; the bag sorts by
        /// quality, then type.</summary>
        private static GameSession OpenBag(string password = "secret")
        {
            // The caller owns the returned session and disposes it through using.
            var game = new GameSession();
            game.LogIn("hero", password, 1);
            Assert.True(game.WaitForMainScreen());
            game.Click("HUDLayer/HUDLayer/Bottom/PakageBtn");
            return game;
        }

        [Fact]
        public void OpensTheBagAndPricesItsLockedSlots()
        {
            using (var game = OpenBag())
            {
                Assert.Contains("Bag.main", game.Servers.Game.Received);
                // The count reads as items held, then bag slots.
                Assert.Equal("6/30", game.Text(Bag + "text"));
                Assert.Equal("1/2", game.Text(Bag + "PageText"));
                Assert.Equal("×20", game.Text(Items + "2/Slot/Num"));
                Assert.Equal("+2", game.Text(Items + "5/Slot/Text"));
                // Neither the first nor the last slot on page 1 is locked. The locked slots start
                // on page 2.
                Assert.False(game.Shows(Items + "0/Slot/Limit") || game.Shows(Items + "29/Slot/Limit"));
                // Page 1 has no left button, and the last page has no right button.
                Assert.False(game.Shows(Bag + "LeftBtn"));

                game.Click(Bag + "RightBtn");

                Assert.Equal("2/2", game.Text(Bag + "PageText"));
                // the slot opens an hour after the servers' start (nextOpenTime): the countdown to it, give or take a second
                System.TimeSpan left = System.TimeSpan.Parse(game.Text(Items + "0/Slot/LockTime"));
                // The expected countdown is StartTime + 3600 − Now seconds. The range of one
                // second either side absorbs the time the click took.
                Assert.InRange(left.TotalSeconds, game.Servers.Game.StartTime + 3600 - game.Servers.Game.Now - 1, game.Servers.Game.StartTime + 3600 - game.Servers.Game.Now + 1);
                Assert.False(game.Shows(Bag + "RightBtn"));

                // opening the second locked slot opens the first too: both slots' prices add up
                game.Click(Items + "1/Slot");
                // Two slots are bought for 30 diamonds in total, and the count shows ×2.
                Assert.Equal("Spend 30 diamonds to open more bag slots?", game.Text("DialogLayer/PackageDialog/txt_content"));
                Assert.Equal("×2", game.Text("DialogLayer/PackageDialog/txt_num"));
                game.Click("DialogLayer/PackageDialog/Ok");
                // The bag grows from 30 to 32 slots. The first locked slot's countdown is cleared.
                Assert.Equal("6/32", game.Text(Bag + "text"));
                Assert.Equal("", game.Text(Items + "0/Slot/LockTime"));
                // The slot just bought can no longer be clicked, so it cannot be bought again.
                Assert.False(game.Host.Find(Items + "1/Slot").GetComponent<UnityEngine.UI.Button>().interactable);
                game.Click(Bag + "LeftBtn");
                Assert.Equal("1/2", game.Text(Bag + "PageText"));
            }
        }

        [Fact]
        public void OpensAllGiftsAndShowsWhatTheyGave()
        {
            using (var game = OpenBag())
            {
                game.Click(Items + "1/Slot");
                Assert.Equal("Hunter Gift Box", game.Text(Tips + "ItemTips/TopInfo/ItemType"));
                Assert.Equal("Gift bag", game.Text(Tips + "ItemTips/TopName/name"));
                // The gift box stack holds 2.
                Assert.Equal("2", game.Text(Tips + "ItemTips/TopInfo/ItemNum"));

                // Use-all opens both boxes at once, and the get-item dialog lists what they gave
                // together.
                game.Click(Tips + "ItemTips/btns/alluseItem/alluse_btn");

                const string got = "DialogLayer/GetItemDialog/";
                Assert.Equal("Gift Opened", game.Text(got + "TopNameText"));
                Assert.Equal("Enhance Stone", game.Text(got + "ItemListPanel/GetItemIcon(Clone)/name"));
                Assert.Equal("×10", game.Text(got + "ItemListPanel/GetItemIcon(Clone)/Text"));
                game.Click(got + "OKBtn");
                // The boxes are gone, so 6 items become 5. The stones move from slot 2 to slot 1,
                // and 20 + 10 = 30.
                Assert.Equal("5/30", game.Text(Bag + "text"));
                Assert.Equal("×30", game.Text(Items + "1/Slot/Num"));
            }
        }

        [Fact]
        public void UsesAPackAndTheBagForgetsIt()
        {
            using (var game = OpenBag())
            {
                game.Click(Items + "0/Slot");
                Assert.Equal("Starter Pack", game.Text(Tips + "ItemTips/TopInfo/ItemType"));
                // A pack shows only the plain item tips: no equipment panels and no expiry mark.
                Assert.False(game.Shows(Tips + "WeaponTips") || game.Shows(Tips + "GodHeadWeaponTips") || game.Shows(Tips + "ItemTips/TopInfo/overDueImage"));
                game.Click(Tips + "ItemTips/btns/useItem/use_btn");

                Assert.Contains("Bag.useItem", game.Servers.Game.Received);
                // Using the pack shows no get-item dialog. The bag, the gold and the stone stack
                // are checked directly.
                Assert.False(game.Shows("DialogLayer/GetItemDialog"));
                Assert.Equal("5/30", game.Text(Bag + "text"));
                // With the pack gone, slot 0 now holds the gift boxes, ×2.
                Assert.Equal("×2", game.Text(Items + "0/Slot/Num"));
                // the pack's 1000 gold and 5 stones
                Assert.Equal("6000", game.Text("HUDLayer/HUDLayer/PlayerBar/Txt_Coin"));
                // The stones move to slot 1: 20 + 5 = 25. Gold goes from 5000 to 6000.
                Assert.Equal("×25", game.Text(Items + "1/Slot/Num"));
            }
        }

        [Fact]
        public void SellsAGemAndTellsItsPrice()
        {
            using (var game = OpenBag())
            {
                game.Click(Items + "3/Slot");
                Assert.Equal("Attack gem", game.Text(Tips + "ItemTips/TopName/name"));
                // The sale price in the tips, 30, is the same amount the sale pays.
                Assert.Equal("30", game.Text(Tips + "ItemTips/SaleInfo/SaleItem/Sale"));

                game.Click(Tips + "ItemTips/btns/material/sell_btn");

                Assert.Contains("Bag.sellItem", game.Servers.Game.Received);
                Assert.Equal("Sold for 30 gold.", game.Text("DialogLayer/ConfirmDialog/txt_content"));

                game.Click("DialogLayer/ConfirmDialog/Button");
                Assert.Equal("5/30", game.Text(Bag + "text"));
                // 5000 + 30 = 5030. The gem is gone, so the bag holds 5 items.
                Assert.Equal("5030", game.Text("HUDLayer/HUDLayer/PlayerBar/Txt_Coin"));
            }
        }

        [Fact]
        public void EquipmentDetailsShowPowerAndAttributesAndWearIt()
        {
            using (var game = OpenBag())
            {
                // Slot 5 is equipment, so WeaponTips opens in place of ItemTips.
                game.Click(Items + "5/Slot");

                const string weapon = Tips + "WeaponTips/";
                Assert.Equal("Leather Helmet", game.Text(weapon + "TopInfo/type"));
                Assert.Equal("【All classes】Helmet", game.Text(weapon + "TopName/name"));
                Assert.Equal("+2", game.Text(weapon + "TopInfo/plus"));
                Assert.Equal("238", game.Text(weapon + "TopInfo/BattleNum"));
                Assert.StartsWith("HP +120", game.Text(weapon + "MiddleInfo/WeaponInfo"));
                // The helmet has one gem slot. Slot numbers start at 1, so inlay0 reads "slot 1"
                // and no inlay1 exists.
                Assert.Equal("Gem slot 1: empty", game.Text(weapon + "InlayList/inlay0/EffectText"));
                Assert.False(game.Shows(weapon + "InlayList/inlay1") || game.Shows(Tips + "ItemTips"));

                game.Click(weapon + "btns/Package/equip_Btn");
                Assert.Contains("Equip.fitup", game.Servers.Game.Received);
                // Equip.fitup is sent, and the attribute view's helmet shows the same +2.
                Assert.Equal("+2", game.Text("SceneLayer/AttributeView/helmet/EquipInfo/PlusText"));
            }
        }

        [Fact]
        public void EachGemSlotOfAPurpleCloakReadsItsOwnNumber()
        {
            // With the master password, slot 0 holds the purple cloak.
            using (var game = OpenBag("master"))
            {
                game.Click(Items + "0/Slot");
                const string inlay = Tips + "WeaponTips/InlayList/inlay";
                Assert.Equal("Gem slot 2: empty", game.Text(inlay + "1/EffectText"));
                Assert.Equal("Gem slot 3: empty", game.Text(inlay + "2/EffectText"));
                // inlay1 and inlay2 read slots 2 and 3, and there is no inlay3, so the cloak has
                // three gem slots.
                Assert.False(game.Shows(inlay + "3"));
            }
        }
    }
}
