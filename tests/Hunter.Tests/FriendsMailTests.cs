/*
 * Drives the friends, worship and mail screens as a logged-in player. Controls are touched by
 * scene path, then the test reads Text components, Button states and the names of requests the
 * game server recorded. Each fact gets its own session from LogIn and ends it with using, so the
 * next fact starts on a new engine host. Every Click and Type settles the network first, so each
 * assertion sees the state after the server has answered. The digits appended after a path ending
 * in '@' pick one of several same-named clones.
 */
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Friends, worship and mail (job 7): the social screen from the HUD and the mailbox from the main screen, as the hero.</summary>
    [Collection("Engine")]
    public class FriendsMailTests
    {
        private const string Social = "SceneLayer/SocialView/";
        private const string Friends = Social + "BottomGO/FriendsView(Clone)/";
        private const string Worship = Social + "BottomGO/WorshipView(Clone)/";
        /// <summary>
        /// Ends in '@' so a row index is appended, as in Ranks + "2/WorshipButton".
        /// </summary>
        private const string Ranks = Worship + "RankListGrid/WorshipRankDetail(Clone)@";
        private const string Search = "DialogLayer/SearchUserDialog/";
        private const string Mails = "DialogLayer/MailView/MainPanel/MailList/MailRect/Grid/MailDetailInfo(Clone)@";
        /// <summary>
        /// The first number counts the mails still in the box: it drops from 2 to 1 when a gift is
        /// taken.
        /// </summary>
        private const string MailCount = "DialogLayer/MailView/MainPanel/TopTips/NumInfo/NumText";
        private const string Mail = "DialogLayer/MailDetailDialog/";

        /// <summary>
        /// Logs in as "hero" on the server at position 1 in the list and fails the test if the main
        /// screen never shows. The caller owns the returned session and must dispose it.
        /// </summary>
        private static GameSession LogIn()
        {
            var game = new GameSession();
            game.LogIn("hero", "secret", 1);
            Assert.True(game.WaitForMainScreen());
            return game;
        }

        /// <summary>
        /// Host.Find throws InvalidOperationException when nothing active is at the path, so this
        /// throws for a hidden button rather than returning false.
        /// </summary>
        private static bool Enabled(GameSession game, string path)
        {
            return game.Host.Find(path).GetComponent<Button>().interactable;
        }

        [Fact]
        public void WorshipsAPlayerThenFindsOneToBefriend()
        {
            using (var game = LogIn())
            {
                game.Click("HUDLayer/HUDLayer/Btn_Friends");
                game.Click(Social + "WorshipBtn");
                // Row 2 is read before worshipping so the later checks are known to apply to the
                // same player.
                Assert.Equal("<color=#57F10B>33级</color> Orin", game.Text(Ranks + "2/UserInfoText"));
                game.Click(Ranks + "2/WorshipButton");

                // One worship leaves the row at 6 and disables its button, so a player can be
                // worshipped only once.
                Assert.Equal("Worshipped 6 times", game.Text(Ranks + "2/WorshipText"));
                Assert.False(Enabled(game, Ranks + "2/WorshipButton"));
                Assert.Equal("Worships today: <color=#57F10B>2</color>", game.Text(Worship + "LastWorshipTimeText"));
                // Proves the worship reached the server, not only the screen.
                Assert.Contains("Ranking.worShipOpt", game.Servers.Game.Received);

                game.Click(Social + "FriendBtn");
                Assert.Equal("Friends: <color=#57F10B>2</color>", game.Text(Friends + "FriendNumText"));
                Assert.Equal("Tamsin", game.Text(Friends + "FriendGrid/FriendDetail(Clone)@0/NameText"));
                Assert.Equal("Power: 7210", game.Text(Friends + "FriendGrid/FriendDetail(Clone)@1/BattleText"));
                // The expected date follows the server's own StartTime rather than the test
                // machine's clock. 100000 s is about 27.8 hours before the start, converted to
                // local time and formatted as yyyy/M/d, so it lands one or two calendar days
                // earlier.
                System.DateTime lastOnline = System.DateTimeOffset.FromUnixTimeSeconds(game.Servers.Game.StartTime - 100000).LocalDateTime;
                Assert.Equal("Last online " + lastOnline.ToString("yyyy/M/d"), game.Text(Friends + "FriendGrid/FriendDetail(Clone)@1/LastLoginText"));
                // Deleting first asks with the friend's level and name; Friend.del is sent only
                // after ok_btn is touched.
                game.Click(Friends + "FriendGrid/FriendDetail(Clone)@1/Btn_Delete");
                Assert.Equal("Remove level 30 Kest from your friends?", game.Text("DialogLayer/AffirmDialog/txt_content"));
                game.Click("DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                Assert.Contains("Friend.del", game.Servers.Game.Received);

                game.Click(Friends + "SearchFriendBtn");
                // An unknown name gives only a top message; the known name then fills NameGrid
                // with a row whose object is named 91011.
                game.Type(Search + "InputNameField", "Nobody");
                game.Click(Search + "SearchBtn");
                Assert.Equal("No player has that name.", game.Text("TopMsgLayer/TopMsgView(Clone)/MsgText"));
                game.Type(Search + "InputNameField", "Mira");
                game.Click(Search + "SearchBtn");
                Assert.Equal("<color=#57F10B>Lv.33 Mira</color>  <color=#E30BFD>【Iron Wolves】</color>", game.Text(Search + "NameGrid/91011"));
                // Touching the result only asks for confirmation; the fact stops there, so no
                // friend request is checked.
                game.Click(Search + "NameGrid/91011");
                Assert.Equal("Send a friend request to Mira?", game.Text("DialogLayer/AffirmDialog/txt_content"));
            }
        }

        [Fact]
        public void WorshipStopsAtTenADayAndOncePerPlayer()
        {
            using (var game = LogIn())
            {
                game.Click("HUDLayer/HUDLayer/Btn_Friends");
                game.Click(Social + "WorshipBtn");
                // Row 1's button is already off before any worship in this run.
                Assert.False(Enabled(game, Ranks + "1/WorshipButton"));
                Assert.Equal("<color=#E41401>Not ranked</color>", game.Text(Worship + "MyRankText"));

                // After BattleNumBtn the daily counter reads 10 and the player's own rank shows 3.
                game.Click(Worship + "BattleNumBtn");
                Assert.Equal("Worships today: <color=#E41401>10</color>", game.Text(Worship + "LastWorshipTimeText"));
                Assert.Equal("<color=#57F10B>3</color>", game.Text(Worship + "MyRankText"));
                // At 10 worships the touch is refused with a dialog. Row 0's count stays at 12,
                // and no Ranking.worShipOpt is recorded, so the refusal is made before any request
                // goes out.
                game.Click(Ranks + "0/WorshipButton");

                Assert.Equal("You have already worshipped today.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                Assert.Equal("Worshipped 12 times", game.Text(Ranks + "0/WorshipText"));
                Assert.DoesNotContain("Ranking.worShipOpt", game.Servers.Game.Received);
            }
        }

        [Fact]
        public void ReadsAGiftMailAndTakesItsAward()
        {
            using (var game = LogIn())
            {
                game.Click("SceneLayer/CombatUIView/EmailBtn");
                // Two mails at first: Arena Report in row 0 and the gift in row 1.
                Assert.Equal("2/20", game.Text(MailCount));
                Assert.Equal("Arena Report", game.Text(Mails + "0/MailName"));
                // The expected intro is 20 characters and ends mid-word, so the list shows only
                // the start of the mail's text.
                Assert.Equal("Thanks for waiting d", game.Text(Mails + "1/MailIntro"));

                // GetBtn opens the detail dialog, which lists the gift's two award items with
                // their counts.
                game.Click(Mails + "1/GetBtn");
                Assert.Equal("Maintenance Gift", game.Text(Mail + "TitleText"));
                Assert.Equal("×1000", game.Text(Mail + "ItemGridGO/ItemIcon(Clone)@0/NumText"));
                Assert.Equal("×5", game.Text(Mail + "ItemGridGO/ItemIcon(Clone)@1/NumText"));
                // Taking the award closes the dialog, drops the count to 1, sends Mail.getAward
                // and lifts the coin bar to 6000. Arena Report keeps row 0.
                game.Click(Mail + "AwardBtn");

                Assert.False(game.Shows(Mail + "TitleText"));
                Assert.Equal("1/20", game.Text(MailCount));
                Assert.Equal("Arena Report", game.Text(Mails + "0/MailName"));
                Assert.Contains("Mail.getAward", game.Servers.Game.Received);
                Assert.Equal("6000", game.Text("HUDLayer/HUDLayer/PlayerBar/Txt_Coin"));

                // the box keeps one dark mask behind it however often its list is redrawn; touching it closes the box
                Assert.False(game.Shows("DialogLayer/MailView/BackMask@1"));
                // Touching the mask closes the whole mailbox.
                game.Click("DialogLayer/MailView/BackMask");
                Assert.False(game.Shows("DialogLayer/MailView"));
            }
        }

        [Fact]
        public void MailWithoutAwardIsDeletedAndAnEmptyBoxCloses()
        {
            using (var game = LogIn())
            {
                game.Click("SceneLayer/CombatUIView/EmailBtn");
                // Arena Report has no items, so its detail shows no ItemIcon.
                game.Click(Mails + "0/GetBtn");
                Assert.False(game.Shows(Mail + "ItemGridGO/ItemIcon(Clone)"));
                // FindAll keeps arrival order: opening the box sent Mail.main, and AwardBtn on a
                // mail without items sent Mail.deleteMail instead of Mail.getAward. The gift then
                // moves up to row 0.
                game.Click(Mail + "AwardBtn");
                Assert.Equal(new[] { "Mail.main", "Mail.deleteMail" }, game.Servers.Game.Received.FindAll(act => act.StartsWith("Mail.")));
                Assert.Equal("Maintenance Gift", game.Text(Mails + "0/MailName"));

                // Taking the last mail's award empties the box. The mailbox closes and the main
                // screen's email button is hidden too.
                game.Click(Mails + "0/GetBtn");
                game.Click(Mail + "AwardBtn");

                Assert.False(game.Shows("DialogLayer/MailView"));
                Assert.False(game.Shows("SceneLayer/CombatUIView/EmailBtn"));
                Assert.Equal("Mail.getAward", game.Servers.Game.Received.FindLast(act => act.StartsWith("Mail.")));
            }
        }
    }
}
