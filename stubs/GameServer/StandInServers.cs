// Stand-in for the game's servers: the game HTTP API, the account (Spp) API and the chat server, started together
// on this machine from the data under data/ (acts and conf for the game, spp for the account server, push for the
// notices the game server sends through the chat server after an act).
using System;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public class StandInServers : IDisposable
    {
        public readonly ActServer Game;
        public readonly ActServer Spp;
        public readonly ChatServer Chat;

        /// <summary>Port 0: any free port.</summary>
        public StandInServers(int gamePort = 0, int sppPort = 0, int chatPort = 0)
        {
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            Game = new ActServer(Path.Combine(data, "acts"), Path.Combine(data, "conf"), gamePort);
            Spp = new ActServer(Path.Combine(data, "spp"), null, sppPort);
            Spp.SessionCookie = "sid";
            Spp.StartTime = Game.StartTime;
            Chat = new ChatServer(chatPort);
            Chat.Start();
            string push = Path.Combine(data, "push");
            Game.Answered += (act, fields) => Notify(Path.Combine(push, act + ".json"), fields);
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
        /// push/X.json, a list of {"type": chat message type, "content": text}, each sent to the account that asked.
        /// </summary>
        private void Notify(string file, System.Collections.Generic.Dictionary<string, string> fields)
        {
            string puid;
            if (!File.Exists(file) || !fields.TryGetValue("puid", out puid))
            {
                return;
            }
            using (JsonDocument notices = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonElement notice in notices.RootElement.EnumerateArray())
                {
                    Chat.Notify(puid, notice.GetProperty("type").GetInt32(), notice.GetProperty("content").GetString());
                }
            }
        }

        public void Dispose()
        {
            Game.Stop();
            Spp.Stop();
            Chat.Stop();
        }
    }
}
