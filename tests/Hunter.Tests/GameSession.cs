using System;
using System.Reflection;
using Galletor.Hunter;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.MainInterface;
using GameServer;
using UnityEngine;
using UnityEngine.UI;

namespace Hunter.Tests
{
    /// <summary>
    /// The game as a player runs it: the stand-in servers in-process on free ports, the settings pointed at them,
    /// M6Main started on a new engine host, and the touch screen (click, type, read) as stubs/Player offers it.
    /// Disposing stops the servers. Tests using it go in [Collection("Engine")].
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        public const string Login = "SceneLayer/LoginView/";

        /// <summary>
        /// New servers for each session, so a test's Received list holds only that session's
        /// requests.
        /// </summary>
        public readonly StandInServers Servers = new StandInServers();
        public readonly EngineHost Host;

        // the session a failed test left open: the next one ends it first
        private static GameSession sOpen;

        public GameSession()
        {
            // A session still open is ended before the settings and the engine host are set up
            // again.
            if (sOpen != null)
            {
                sOpen.Dispose();
            }
            sOpen = this;
            // Set before Start so that the game started next points at this session's servers.
            UpgradeConfig.SetServers(Servers.Game.Url, Servers.Spp.Url, Servers.Chat.Host, Servers.Chat.Port);
            Host = new EngineHost();
            Host.Start<M6Main>();
            // the game's controllers last as long as the process; the loading view's keeps the layer its constructor
            // found, so each run makes it again, as a new process would
            typeof(LoadingViewController).GetConstructor(System.Type.EmptyTypes).Invoke(LoadingViewController.Instance, null);
            // and the chat's 5 s send interval, which a world line of the last run started, ends on that run's clock
            // (its alarm went with the run's TimeManager): a new process starts without it
            typeof(MainInterfaceController).GetField("waitchatInterval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(MainInterfaceController.Instance, false);
            Settle();
        }

        /// <summary>Frames until the network is quiet, then a virtual second for what it started (as the player does after a touch).</summary>
        public void Settle()
        {
            // The second wait catches requests that the virtual second started. Neither timeout is
            // checked, so a stuck request shows up as a failed assertion later.
            Host.RunUntil(() => !Host.NetworkBusy, 30f);
            Host.RunSeconds(1f);
            Host.RunUntil(() => !Host.NetworkBusy, 30f);
        }

        public void Click(string path)
        {
            Host.Click(path);
            Settle();
        }

        public void Type(string path, string text)
        {
            Host.Type(path, text);
            Settle();
        }

        /// <summary>The text of the Text component at path.</summary>
        public string Text(string path)
        {
            return Host.Find(path).GetComponent<Text>().text;
        }

        /// <summary>Whether an active object is at path.</summary>
        public bool Shows(string path)
        {
            try
            {
                // Host.Find throws InvalidOperationException when no active object is at path; any
                // other exception still propagates.
                Host.Find(path);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>On the login screen: pick the server (its place in the list), type name and password, touch login.</summary>
        public void LogIn(string name, string password, int server = 0)
        {
            Click(Login + "ServerListBtn");
            Click(Login + "ChooseSeverPanel/SingleServerList/" + server);
            Type(Login + "nameInput", name);
            Type(Login + "pwdInput", password);
            Click(Login + "loginBtn");
        }

        /// <summary>Frames until the main screen (IndexView with the HUD) shows; false after maxSeconds.</summary>
        public bool WaitForMainScreen(float maxSeconds = 30f)
        {
            // Settles even after a timeout, so the caller gets false only once the network is
            // quiet.
            bool shown = Host.RunUntil(() => Shows("SceneLayer/IndexView") && Shows("HUDLayer"), maxSeconds);
            Settle();
            return shown;
        }

        /// <summary>The game quits once its requests are answered (nothing of this run waits on a later one).</summary>
        public void Dispose()
        {
            // Only the latest session tears down. Disposing one that has already ended, or been
            // replaced by a newer one, does nothing.
            if (sOpen != this)
            {
                return;
            }
            sOpen = null;
            // Requests still in flight are answered before the quit, so no reply lands in the next
            // session.
            Host.RunUntil(() => !Host.NetworkBusy, 30f);
            Application.Quit();
            // One frame lets the quit be handled before the servers go away.
            Host.RunFrames(1);
            Servers.Dispose();
        }
    }
}
