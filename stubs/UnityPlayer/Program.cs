// Stand-in for the Unity player: starts the game and reads one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
            var map = new Dictionary<string, string> { { "*.example", "127.0.0.1:8780" } };
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "--map")
                {
                    string[] kv = args[i + 1].Split('=');
                    map[kv[0]] = kv[1];
                }
                else if (args[i] == "--server") map["*.example"] = args[i + 1];
                else if (args[i] == "--channel") { ThirdInterFace.Instance().SelfPackage = false; ThirdInterFace.Instance().SetChannelID(args[i + 1]); }
                else if (args[i] == "--platform-account") SdkCommonSelf.Instance.Account = args[i + 1];
                else { Console.Error.WriteLine("usage: UnityPlayer [--data DIR] [--server 127.0.0.1:PORT] [--map HOST=127.0.0.1:PORT] [--channel ID] [--platform-account NAME]"); return 2; }
            }
            Player player = Player.Boot(data, map);
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) lines.Add(l);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            // Unlike a real player, whose frames run on their own, idle frames run here only while
            // no command waits; end of input or a quit line ends the run.
            while (true)
            {
                if (lines.TryTake(out string line))
                {
                    if (line.Trim() == "quit") break;
                    Console.Write(player.Execute(line));
                    Console.Out.Flush();
                }
                else if (lines.IsCompleted) break;
                else player.Frame();
            }
            return 0;
        }
    }
}
