// Stands in for the game's servers: the command line that starts the server stand-in.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Server server = new Server();
            int http = 8780, tcp = 8781;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http": http = int.Parse(args[i + 1]); break;
                    case "--tcp": tcp = int.Parse(args[i + 1]); break;
                    case "--res": server.DataDir = args[i + 1]; break;
                    case "--max-online": server.MaxOnline = int.Parse(args[i + 1]); break;
                    case "--room-time": server.RoomTime = uint.Parse(args[i + 1]); break;
                    case "--version": server.Version = args[i + 1]; break;
                    case "--notice": server.Notice = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: GameServer [--http PORT] [--tcp PORT] [--res DIR] [--max-online N] [--room-time SECONDS] [--version V] [--notice TEXT]"); return 2;
                }
            }
            server.Start(http, tcp);
            Console.WriteLine("game server stand-in: http://127.0.0.1:" + server.HttpPort + "/  rooms tcp 127.0.0.1:" + server.TcpPort + "  data " + server.DataDir);
            // A console line "broadcast TEXT" sends the scrolling broadcast to every player online;
            // "mail TEXT [ITEM]" sends every role a mail, with one of the item (its id) when the line ends with one;
            // "season" ends the season.
            new Thread(() =>
            {
                string line;
                uint item;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.StartsWith("broadcast ")) server.Broadcast(line.Substring(10), 1);
                    if (line.Trim() == "season") server.EndSeason();
                    if (!line.StartsWith("mail ")) continue;
                    int cut = line.LastIndexOf(' ');
                    if (cut > 4 && uint.TryParse(line.Substring(cut + 1), out item)) server.Mail(line.Substring(5, cut - 5), item);
                    else server.Mail(line.Substring(5), 0);
                }
            }) { IsBackground = true }.Start();
            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
