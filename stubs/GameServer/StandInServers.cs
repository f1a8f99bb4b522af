// Stand-in for the game's servers: the game HTTP API, the account (Spp) API and the chat server, started together
// on this machine from the data under data/ (acts and conf for the game, spp for the account server, push for the
// notices the game server sends through the chat server after an act).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace GameServer
{
    public class StandInServers : IDisposable
    {
        public readonly ActServer Game;
        public readonly ActServer Spp;
        public readonly ChatServer Chat;

        // the push files, chosen and filled as the game's answers are (variants, also on the game's earlier requests, request
        // fields); never started
        private readonly ActServer mPush;
        private readonly string mPushFolder;
        private volatile bool mStopped;
        // the notices not yet sent or dropped, by their time on the game clock
        private readonly List<KeyValuePair<long, TaskCompletionSource<bool>>> mNotices = new List<KeyValuePair<long, TaskCompletionSource<bool>>>();
        private readonly Func<bool> mNoticeDue;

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
            mPushFolder = Path.Combine(data, "push");
            mPush = new ActServer(mPushFolder);
            mPush.Peer = Game;
            Game.Answered += Notify;
            mNoticeDue = noticeDue;
            EngineHost.WaitWhile(mNoticeDue);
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
        /// push/X.json (or its variant for the request, filled from it, as the acts' answers are), a list of
        /// {"type": chat message type, "content": text or JSON object}, each sent to the account that asked, or with
        /// "channel" to everyone in that channel. A notice with "after": N waits until the game clock is N seconds past
        /// the act, and with "unless": "Act" is dropped when the account sent that act in the meantime (a match cancelled).
        /// </summary>
        private void Notify(string act, Dictionary<string, string> fields)
        {
            string puid;
            if (!File.Exists(Game.Choose(mPushFolder, act, fields)) || !fields.TryGetValue("puid", out puid))
            {
                return;
            }
            int mark = Game.Mark;
            long asked = Game.Now;
            // fields holds the asking account's user_X as the game's answer filled them in, so a notice names them too
            JsonDocument notices = JsonDocument.Parse(mPush.Respond(act, fields));
            // each notice is listed before the answer goes out, and the game's first frame at its time waits until it is
            // sent (or dropped): the game hears it at the same virtual time on a busy machine as on an idle one
            var pending = new List<KeyValuePair<long, TaskCompletionSource<bool>>>();
            foreach (JsonElement notice in notices.RootElement.EnumerateArray())
            {
                JsonElement after;
                long due = asked + (notice.TryGetProperty("after", out after) ? after.GetInt64() : 0);
                pending.Add(new KeyValuePair<long, TaskCompletionSource<bool>>(due, new TaskCompletionSource<bool>()));
            }
            lock (mNotices)
            {
                mNotices.AddRange(pending);
            }
            var sending = new Thread(() =>
            {
                try
                {
                    int sent = 0;
                    foreach (JsonElement notice in notices.RootElement.EnumerateArray())
                    {
                        JsonElement unless, channel;
                        long due = pending[sent].Key;
                        while (Game.Now < due && !mStopped)
                        {
                            Thread.Sleep(5);
                        }
                        if (mStopped || notice.TryGetProperty("unless", out unless) && Game.SentSince(mark, unless.GetString(), "puid", puid))
                        {
                            return;
                        }
                        JsonElement content = notice.GetProperty("content");
                        string text = content.ValueKind == JsonValueKind.String ? content.GetString() : content.GetRawText();
                        if (notice.TryGetProperty("channel", out channel))
                        {
                            Chat.Broadcast(channel.GetString(), notice.GetProperty("type").GetInt32(), text);
                        }
                        else
                        {
                            Chat.Notify(puid, notice.GetProperty("type").GetInt32(), text);
                        }
                        pending[sent++].Value.SetResult(true);
                    }
                }
                finally
                {
                    notices.Dispose();
                    pending.ForEach(p => p.Value.TrySetResult(true));
                }
            }) { IsBackground = true, Name = "push " + act };
            sending.Start();
        }

        // a notice whose time on the game clock has come and that is not yet sent or dropped: the engine's frames wait for it
        private bool noticeDue()
        {
            lock (mNotices)
            {
                mNotices.RemoveAll(n => n.Value.Task.IsCompleted);
                return mNotices.Exists(n => n.Key <= Game.Now);
            }
        }

        public void Dispose()
        {
            EngineHost.StopWaiting(mNoticeDue);
            mStopped = true;
            Game.Stop();
            Spp.Stop();
            Chat.Stop();
        }
    }
}
