// Stand-in for the game's servers: the game HTTP API, the account (Spp) API and the chat server, started together
// on this machine from the data under data/ (acts and conf for the game, spp for the account server, push for the
// notices the game server sends through the chat server after an act).
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class StandInServers : IDisposable
    {
        public readonly ActServer Game;
        public readonly ActServer Spp;
        public readonly ChatServer Chat;

        private readonly string mPush;
        private volatile bool mStopped;

        /// <summary>Port 0: any free port.</summary>
        public StandInServers(int gamePort = 0, int sppPort = 0, int chatPort = 0)
        {
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            Game = new ActServer(Path.Combine(data, "acts"), Path.Combine(data, "conf"), gamePort);
            Spp = new ActServer(Path.Combine(data, "spp"), null, sppPort);
            Spp.SessionCookie = "sid";
            Spp.StartTime = Game.StartTime;
            Game.Peer = Spp;
            Chat = new ChatServer(chatPort);
            Chat.Start();
            mPush = Path.Combine(data, "push");
            Game.Answered += Notify;
            foreach (ActServer server in new[] { Game, Spp })
            {
                server.Values["gameUrl"] = Game.Url;
                server.Values["chatHost"] = Chat.Host;
                server.Values["chatPort"] = Chat.Port.ToString();
                server.Start();
            }
        }

        /// <summary>
        /// The notices the game server sends through the chat server after an act (matches found, fights ready):
        /// push/X.json (or its variant for the request, as the acts' answers choose theirs), a list of
        /// {"type": chat message type, "content": text}, each sent to the account that asked. A notice with "after": N
        /// waits until the game clock is N seconds past the act, and with "unless": "Act" is dropped when the account
        /// sent that act in the meantime (a match cancelled).
        /// </summary>
        private void Notify(string act, System.Collections.Generic.Dictionary<string, string> fields)
        {
            string file = Game.Choose(mPush, act, fields);
            string puid;
            if (!File.Exists(file) || !fields.TryGetValue("puid", out puid))
            {
                return;
            }
            int mark = Game.Mark;
            long asked = Game.Now;
            JsonDocument notices = JsonDocument.Parse(File.ReadAllText(file));
            var sending = new Thread(() =>
            {
                using (notices)
                {
                    foreach (JsonElement notice in notices.RootElement.EnumerateArray())
                    {
                        JsonElement after, unless;
                        long due = asked + (notice.TryGetProperty("after", out after) ? after.GetInt64() : 0);
                        while (Game.Now < due && !mStopped)
                        {
                            Thread.Sleep(5);
                        }
                        if (mStopped || notice.TryGetProperty("unless", out unless) && Game.SentSince(mark, unless.GetString(), "puid", puid))
                        {
                            return;
                        }
                        Chat.Notify(puid, notice.GetProperty("type").GetInt32(), notice.GetProperty("content").GetString());
                    }
                }
            }) { IsBackground = true, Name = "push " + act };
            sending.Start();
        }

        public void Dispose()
        {
            mStopped = true;
            Game.Stop();
            Spp.Stop();
            Chat.Stop();
        }
    }
}
