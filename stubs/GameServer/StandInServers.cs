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

        // the push files, chosen and filled as the game's answers are (variants, request fields); never started
        private readonly ActServer mPush;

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
            mPush = new ActServer(push);
            Game.Answered += (act, fields) => Notify(Path.Combine(push, act + ".json"), act, fields);
            Game.Start();
            Spp.Start();
            foreach (ActServer server in new[] { Game, Spp })
            {
                server.Values["gameUrl"] = Game.Url;
                server.Values["chatHost"] = Chat.Host;
                server.Values["chatPort"] = Chat.Port.ToString();
            }
        }

        /// <summary>
        /// The notices the game server sends through the chat server after an act (matches found, fights ready, a horn):
        /// push/X.json, a list of {"type": chat message type, "content": text or JSON object}, each sent to the account
        /// that asked, or with "channel" to everyone in that channel. Variants and request fields as in the answers.
        /// </summary>
        private void Notify(string file, string act, System.Collections.Generic.Dictionary<string, string> fields)
        {
            string puid;
            if (!File.Exists(file) || !fields.TryGetValue("puid", out puid))
            {
                return;
            }
            using (JsonDocument notices = JsonDocument.Parse(mPush.Respond(act, fields)))
            {
                foreach (JsonElement notice in notices.RootElement.EnumerateArray())
                {
                    JsonElement content = notice.GetProperty("content");
                    string text = content.ValueKind == JsonValueKind.String ? content.GetString() : content.GetRawText();
                    JsonElement channel;
                    if (notice.TryGetProperty("channel", out channel))
                    {
                        Chat.Broadcast(channel.GetString(), notice.GetProperty("type").GetInt32(), text);
                    }
                    else
                    {
                        Chat.Notify(puid, notice.GetProperty("type").GetInt32(), text);
                    }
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
