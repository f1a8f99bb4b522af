/*
 * Walks the login screen from game start: the resource requests made at startup, a full login and
 * logout, a refused password and the new account's class choice. Each test opens and disposes its
 * own GameSession, and assertions read both the UI and the request names the game server recorded.
 */
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Start and login (job 1): the game from M6Main against the stand-in servers, through its screens.</summary>
    [Collection("Engine")]
    public class LoginTests
    {
        private const string Hud = "HUDLayer/HUDLayer/";

        [Fact]
        public void LogsInToTheMainScreenAndLogsOut()
        {
            using (var game = new GameSession())
            {
                // the start's resource check: the registry, then the changed package (not the built-in one)
                Assert.Contains("public/u3d_registry/zh_cn/registry_1.patch", game.Servers.Game.Received);
                Assert.Contains("u3d_1/zh_cn/ui_login.unity3d", game.Servers.Game.Received);
                Assert.DoesNotContain("u3d_1/zh_cn/builtin_font.unity3d", game.Servers.Game.Received);
                // Before any login the server text shows server 1 and the server picker is closed.
                Assert.Equal("Server 1 Dawn", game.Text(GameSession.Login + "serverText"));
                Assert.False(game.Shows(GameSession.Login + "ChooseSeverPanel"));
                // Logs in on server 1 by number; after the logout the login screen shows Server 2
                // Dusk instead.
                game.LogIn("hero", "secret", 1);

                Assert.True(game.WaitForMainScreen());
                Assert.Equal("Hero", game.Text(Hud + "PlayerBar/Txt_PlayerName"));
                Assert.Equal("Lv5", game.Text(Hud + "PlayerBar/Txt_Level"));
                Assert.Equal("5000", game.Text(Hud + "PlayerBar/Txt_Coin"));
                Assert.Contains("Green Meadow", game.Text("DialogLayer/offLineFightDialog/ShowText"));
                Assert.Contains("Index.main", game.Servers.Game.Received);
                // hero's first login makes 47 getConf requests; the cache test in the HUD tests
                // compares a later login against this kind of count.
                Assert.Equal(47, game.Servers.Game.Received.FindAll(act => act == "StaticData.getConf").Count);

                // The offline-fight dialog sits over the HUD after login and is closed before the
                // head button is pressed.
                game.Click("DialogLayer/offLineFightDialog/CloseBtn");
                game.Click(Hud + "Btn_Head");
                game.Click("DialogLayer/VIPView/LogoutBtn");

                Assert.True(game.Shows(GameSession.Login + "loginBtn"));
                Assert.False(game.Shows(Hud + "PlayerBar/Txt_PlayerName"));
                Assert.Equal("Server 2 Dusk", game.Text(GameSession.Login + "serverText"));
            }
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessage()
        {
            using (var game = new GameSession())
            {
                // hero's real password is secret, so this login is refused: the server's text
                // shows as a top message and no Index.main request follows.
                game.LogIn("hero", "guess");

                Assert.Equal("Wrong account or password.", game.Text("TopMsgLayer/TopMsgView(Clone)/MsgText"));
                Assert.True(game.Shows(GameSession.Login + "loginBtn"));
                // the server panel closed on the pick; the typed text is the field's own, beside its label
                Assert.False(game.Shows(GameSession.Login + "ChooseSeverPanel"));
                Assert.Equal("Password", game.Text(GameSession.Login + "pwdInput/Label"));
                Assert.Equal("guess", game.Text(GameSession.Login + "pwdInput/Text"));
                Assert.DoesNotContain("Index.main", game.Servers.Game.Received);
            }
        }

        [Fact]
        public void NewAccountChoosesItsClassByTheSexPicked()
        {
            const string Nick = "SceneLayer/CreateNickView/";
            using (var game = new GameSession())
            {
                // newbie has no nickname, so login opens the create-nick view; each sex button
                // rewrites the skill description, and the text follows the most recent click.
                game.LogIn("newbie", "fresh");

                game.Click(Nick + "Bottom/Sex/female");
                Assert.Equal("Mage: powerful spells that hit many enemies.", game.Text(Nick + "SkillInfoText"));
                game.Click(Nick + "Bottom/Sex/barbarian");
                Assert.Equal("Archer: fast attacks from afar.", game.Text(Nick + "SkillInfoText"));
                game.Click(Nick + "Bottom/Sex/male");
                Assert.Equal("Warrior: strong in close combat, with high HP and armor.", game.Text(Nick + "SkillInfoText"));
            }
        }
    }
}
