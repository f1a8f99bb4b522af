// Stand-in for the game's servers: the game HTTP API, the account (Spp) API and the chat server, started together
// on this machine from the data under data/ (acts and conf for the game, spp for the account server).
using System;
using System.IO;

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
            Chat = new ChatServer(chatPort);
            Chat.Start();
            foreach (ActServer server in new[] { Game, Spp })
            {
                server.Values["gameUrl"] = Game.Url;
                server.Values["chatHost"] = Chat.Host;
                server.Values["chatPort"] = Chat.Port.ToString();
                server.Start();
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
