/*
 * Runs login and payment under different platform settings. UsePlatform writes the two static
 * UpgradeConfig fields and clears MpassportController's private static controller by reflection,
 * so no controller built under the previous setting remains; every test restores the setting it
 * found in a finally block. SignIn drives the login screen through the platform SDK, Recharge buys
 * the first offer, and the assertions compare the ordered Order and Pay requests on the account
 * server (Spp) with the game server's requests. Because this static state is shared, the class
 * joins the Engine collection.
 */
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text;
using allSdk;
using Galletor.Hunter;
using Galletor.Hunter.Platform;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Platforms (job 12): the platform setting picks a Plat_* class that MpassportController signs in and pays through (the SDK stand-in).</summary>
    [Collection("Engine")]
    public class PlatformTests
    {
        private const string Hud = "HUDLayer/HUDLayer/";

        // the setting the test found, restored after it
        private readonly string[] mShipped = { UpgradeConfig.PlatForm, UpgradeConfig.PlatFormSdkLabel };

        /// <summary>The platform setting, as a settings file would give it; the game reads it when it first asks for its platform.</summary>
        private static void UsePlatform(string platform, string label)
        {
            UpgradeConfig.PlatForm = platform;
            UpgradeConfig.PlatFormSdkLabel = label;
            // Without clearing this field the previous platform's controller stays in use; the
            // field is found by name, so renaming it makes GetField return null and this line
            // throw.
            typeof(MpassportController).GetField("controller", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>The game started on the platform, signed in through its SDK (an empty name asks it), the notice closed, logged in.</summary>
        private static GameSession SignIn(string platform, string label)
        {
            UsePlatform(platform, label);
            var game = new GameSession();
            // Picks server 1, then presses login twice with the notice dialog closed in between;
            // the main screen is awaited only after the second press.
            game.Click(GameSession.Login + "ServerListBtn");
            game.Click(GameSession.Login + "ChooseSeverPanel/SingleServerList/1");
            game.Click(GameSession.Login + "loginBtn");
            game.Click("DialogLayer/NoticeDialog/CloseBtn");
            game.Click(GameSession.Login + "loginBtn");
            Assert.True(game.WaitForMainScreen());
            return game;
        }

        /// <summary>Touches the first offer of the recharge list and waits for the order's state.</summary>
        private static void Recharge(GameSession game)
        {
            game.Click(Hud + "Btn_Recharge");
            game.Click("SceneLayer/RechargeView/Grid/RechargeDetail(Clone)");
            // Waits up to 10 seconds for the order result dialog, then settles the session before
            // callers read the request lists.
            Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/ConfirmDialog"), 10f));
            game.Settle();
        }

        [Fact]
        public void SignsInPaysAndSignsOutThroughThePlatformSdk()
        {
            try
            {
                using (var game = SignIn("ANDROID_456", "ANDROID_456"))
                {
                    // On 456 the sign-in goes to the account server as User.loginPlat.
                    Assert.Contains("User.loginPlat", game.Servers.Spp.Received);

                    Recharge(game);
                    // PayApproved is false here, so the order is created and queried but never
                    // paid: no Pay.googlePay request and a failure message.
                    Assert.Equal(new[] { "Order.create", "Order.get" }, game.Servers.Spp.Received.FindAll(act => act.StartsWith("Order.")));
                    Assert.Equal("Recharge failed.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                    Assert.DoesNotContain("Pay.googlePay", game.Servers.Spp.Received);

                    // logging out signs out of the platform, which asks for its sign-in again
                    game.Click(Hud + "Btn_Head");
                    game.Click("DialogLayer/VIPView/LogoutBtn");
                    // After logout the name field is filled from a new platform sign-in, starting
                    // with the display prefix the 456 row of the table below expects.
                    Assert.StartsWith("456用户ANDROID_456_", game.Host.Find(GameSession.Login + "nameInput").GetComponent<InputField>().text);
                }
            }
            finally
            {
                UsePlatform(mShipped[0], mShipped[1]);
            }
        }

        [Fact]
        public void ApprovedPaymentPaysTheOrderAndOpensTheFirstRechargeGift()
        {
            // PayApproved is static, so it is set before the session and reset in finally;
            // otherwise later tests would see approved payments.
            AllSdkPlatform.PayApproved = true;
            try
            {
                using (var game = SignIn("ANDROID_DEFAULT", "Android_HWGooglePlay"))
                {
                    Recharge(game);
                    // With approval, Pay.googlePay sits between Order.create and Order.get, and
                    // the game server then receives User.showUserInfo.
                    Assert.Equal(new[] { "Order.create", "Pay.googlePay", "Order.get" }, game.Servers.Spp.Received.FindAll(act => act.StartsWith("Order.") || act.StartsWith("Pay.")));
                    Assert.Equal("Recharge successful!", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                    Assert.Contains("User.showUserInfo", game.Servers.Game.Received);

                    // A paid account shows the first-recharge button; claiming its package sends
                    // User.getFristRechargeGift and removes the button.
                    game.Click(Hud + "FirstRechargeBtn");
                    game.Click("DialogLayer/RechargePackageDialog/GetPackageBtn");
                    Assert.Contains("User.getFristRechargeGift", game.Servers.Game.Received);
                    Assert.False(game.Shows(Hud + "FirstRechargeBtn"));
                }
            }
            finally
            {
                AllSdkPlatform.PayApproved = false;
                UsePlatform(mShipped[0], mShipped[1]);
            }
        }

        [Fact]
        public void PaidGrowthFundGivesItsDiamonds()
        {
            AllSdkPlatform.PayApproved = true;
            try
            {
                using (var game = SignIn("ANDROID_DEFAULT", "Android_HWGooglePlay"))
                {
                    const string Growth = "SceneLayer/ShopView/ButtonPanel/GrowthPanel(Clone)/BuyBtn";
                    // The growth fund is reached through the shop opened by the HUD's gold button.
                    game.Click(Hud + "BuyGoldBtn");
                    game.Click("SceneLayer/ShopView/GrowthBtn");
                    game.Click(Growth);
                    Assert.True(game.Host.RunUntil(() => game.Shows("DialogLayer/ConfirmDialog"), 10f));
                    game.Settle();
                    Assert.Equal("Recharge successful!", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                    game.Click("DialogLayer/ConfirmDialog/Button");

                    // the panel asks again after a minute: bought, its diamonds to claim
                    game.Host.RunSeconds(60f);
                    game.Click("SceneLayer/ShopView/GrowthBtn");
                    Assert.True(game.Shows(Growth + "/GetImg"));
                    game.Click(Growth);
                    Assert.Contains("User.getGrowthAward", game.Servers.Game.Received);
                    Assert.Equal("Reward claimed.", game.Text("DialogLayer/ConfirmDialog/txt_content"));
                    // The claim adds the fund's diamonds: the player bar reads 300.
                    Assert.Equal("300", game.Text(Hud + "PlayerBar/Txt_Diamond"));

                    // once the claim is confirmed the button stays greyed out
                    game.Click("DialogLayer/ConfirmDialog/Button");
                    // The same BuyBtn path now holds a button that is disabled and drawn with Grey
                    // Material.
                    Button claimed = game.Host.Find(Growth).GetComponent<Button>();
                    Assert.False(claimed.interactable);
                    Assert.Equal("Grey Material", claimed.GetComponent<Image>().material.name);
                }
            }
            finally
            {
                AllSdkPlatform.PayApproved = false;
                UsePlatform(mShipped[0], mShipped[1]);
            }
        }

        [Fact]
        public void EachPlatformReadsItsOwnSignInMessage()
        {
            // class label, platform, name shown, fields sent to the account server ({id} {name} {token}: the SDK sign-in)
            var platforms = new[]
            {
                new[] { "ANDROID_456", "ANDROID_456", "456用户{name}", "userId={id}&userName={name}&sign={token}" },
                new[] { "ANDROID_AMIGO", "ANDROID_AMIGO", "金立用户", "playId={id}&token={token}" },
                new[] { "ANDROID_BAIDUGAME", "ANDROID_BAIDUGAME", "百度用户{id}", "Uin={id}&SessionId={token}" },
                new[] { "ANDROID_DM", "ANDROID_DM", "DM用户{name}", "username={name}&token={token}" },
                new[] { "ANDROID_FANGAME", "ANDROID_FANGAME", "fangame用户{id}", "userId={id}&token={token}&sessionId={token}" },
                new[] { "ANDROID_QIHOO", "ANDROID_QIHOO", "360用户", "access_token={token}" },
                new[] { "ANDROID_HUAWEI", "ANDROID_HUAWEI", "{name}", "access_token={token}" },
                new[] { "ANDROID_LENOVO", "ANDROID_LENOVO", "联想用户", "lpsust={token}" },
                new[] { "ANDROID_MIYU", "ANDROID_MIYU", "{id}", "userid={id}&sessionid={token}" },
                new[] { "ANDROID_OPPO", "ANDROID_OPPO", "{name}", "ssoid={id}&token={token}" },
                new[] { "ANDROID_QIANBAO", "ANDROID_QIANBAO", "{id}", "" },
                new[] { "Android_GoPlay", "Android_GoPlay", "{name}", "id={id}&nickname={name}&token={token}" },
                new[] { "Android_HWGooglePlay", "ANDROID_DEFAULT", "{name}", "id={id}&username={name}&token={token}" },
            };
            // the game started: the account server's session (its cookie) is open, as a platform's sign-in may need it
            using (var game = new GameSession())
            {
                // Every row runs inside one session; the finally restores the setting even when a
                // row fails midway.
                try
                {
                    foreach (string[] p in platforms)
                    {
                        // Rows list the label first but UsePlatform takes the platform first,
                        // hence p[1], p[0]; the Android_HWGooglePlay label runs on the
                        // ANDROID_DEFAULT platform.
                        UsePlatform(p[1], p[0]);
                        MpassportController mpassport = MpassportController.Instance();
                        // The row label is the assertion message, so a failure names its platform.
                        Assert.True(mpassport.IsPlatReady, p[0]);
                        string message = null;
                        // message has to be set by the time Login returns, since the next lines
                        // use it.
                        mpassport.Login(m => message = m, null);
                        AllSdkPlatform sdk = AllSdkPlatform.instance();
                        // {id} and {token} become the SDK's last sign-in values and {name} the
                        // platform name, an underscore and the user id; with platform name P and
                        // user id 7, {name} becomes P_7.
                        string Fill(string s) => s.Replace("{id}", sdk.LoginUserId).Replace("{token}", sdk.LoginToken)
                            .Replace("{name}", mpassport.PlatFormName + "_" + sdk.LoginUserId);

                        // LoginSuccess turns the raw sign-in message into the display name the row
                        // expects.
                        Assert.Equal(Fill(p[2]), mpassport.LoginSuccess(message));
                        var form = new WWWForm();
                        mpassport.LoginPlat(form);
                        Dictionary<string, string> sent = Fields(form);
                        // Each expected key=value must be present with exactly that value, and
                        // extra fields are allowed; an empty row such as ANDROID_QIANBAO checks
                        // nothing because RemoveEmptyEntries leaves no pairs.
                        foreach (string pair in p[3].Split('&', System.StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] kv = Fill(pair).Split('=');
                            Assert.True(sent.TryGetValue(kv[0], out string value) && value == kv[1], p[0] + ": " + pair);
                        }
                    }
                }
                finally
                {
                    UsePlatform(mShipped[0], mShipped[1]);
                }
            }
        }

        /// <summary>
        /// Reads the form's URL-encoded body: splits on &amp;, then on =, and URL-decodes key and
        /// value; a repeated key keeps its last value.
        /// </summary>
        private static Dictionary<string, string> Fields(WWWForm form)
        {
            var fields = new Dictionary<string, string>();
            foreach (string pair in Encoding.UTF8.GetString(form.data).Split('&', System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=');
                // Each pair needs an = sign; a pair without one makes kv[1] throw
                // IndexOutOfRangeException.
                fields[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv[1]);
            }
            return fields;
        }
    }
}
