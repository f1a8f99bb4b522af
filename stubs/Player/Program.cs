// Stand-in for the Unity player on a phone: starts the stand-in servers on the addresses of the game's settings,
// creates the GameObject holding M6Main (the game's start) and runs frames. Standard input is the touch screen:
//   tree | click PATH | hold PATH SECONDS | type PATH TEXT | wait SECONDS | quit   (a PATH with spaces goes in double quotes)
// Options: --data DIR (the phone's storage: PlayerPrefs and files; default a new temp folder, removed on quit);
//          --free-ports (the servers on free ports, the game's settings pointed at them).
using System;
using Galletor.Hunter;
using GameServer;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null;
            bool freePorts = Array.IndexOf(args, "--free-ports") >= 0;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            var host = new EngineHost(data);
            using (var servers = freePorts ? new StandInServers()
                : new StandInServers(new Uri(UpgradeConfig.HttpRoot).Port, new Uri(UpgradeConfig.SppRoot).Port, UpgradeConfig.ChatPort))
            {
                if (freePorts)
                {
                    UpgradeConfig.SetServers(servers.Game.Url, servers.Spp.Url, servers.Chat.Host, servers.Chat.Port);
                }
                host.Start<M6Main>();
                Settle(host);
                Console.WriteLine("ready");
                string line;
                while (!Application.isQuitting && (line = Console.ReadLine()) != null)
                {
                    try
                    {
                        if (!Run(host, line.Trim()))
                        {
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error: " + e.Message);
                    }
                }
                if (!Application.isQuitting)
                {
                    // the input ended: the player closes as on quit
                    Application.Quit();
                    host.RunFrames(1);
                }
            }
            return 0;
        }

        /// <summary>One command; false on quit.</summary>
        private static bool Run(EngineHost host, string line)
        {
            string rest;
            string command = Next(line, out rest);
            switch (command)
            {
                case "":
                    return true;
                case "tree":
                    Console.Write(host.Tree());
                    break;
                case "click":
                    host.Click(Next(rest, out rest));
                    Settle(host);
                    break;
                case "hold":
                    string held = Next(rest, out rest);
                    host.Hold(held, float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    Settle(host);
                    break;
                case "type":
                    string path = Next(rest, out rest);
                    host.Type(path, rest);
                    Settle(host);
                    break;
                case "wait":
                    host.RunSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    Application.Quit();
                    host.RunFrames(1);
                    return false;
                default:
                    Console.WriteLine("error: unknown command '" + command + "' (tree, click PATH, hold PATH SECONDS, type PATH TEXT, wait SECONDS, quit)");
                    return true;
            }
            Console.WriteLine("ok");
            return true;
        }

        /// <summary>Frames until the network is quiet, then a virtual second for what it started.</summary>
        private static void Settle(EngineHost host)
        {
            host.RunUntil(() => !host.NetworkBusy, 30f);
            host.RunSeconds(1f);
            host.RunUntil(() => !host.NetworkBusy, 30f);
        }

        /// <summary>The first word of text (or a double-quoted part), and the rest.</summary>
        private static string Next(string text, out string rest)
        {
            text = text.TrimStart();
            int end;
            string word;
            if (text.StartsWith("\""))
            {
                end = text.IndexOf('"', 1);
                end = end < 0 ? text.Length : end;
                word = text.Substring(1, Math.Max(0, end - 1));
                end = Math.Min(text.Length, end + 1);
            }
            else
            {
                end = text.IndexOf(' ');
                end = end < 0 ? text.Length : end;
                word = text.Substring(0, end);
            }
            rest = text.Substring(end).TrimStart();
            return word;
        }
    }
}
