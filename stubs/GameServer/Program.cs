// Stand-in for the game's server: the console start, `dotnet run --project stubs/GameServer -- [port] [httpPort] [dataFolder]`.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Starts the server from optional port, HTTP port and data arguments; Ctrl+C or Ctrl+Break
    /// stops it.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : Server.DEFAULT_PORT;
            int httpPort = args.Length > 1 ? int.Parse(args[1]) : Server.DEFAULT_HTTP_PORT;
            string data = args.Length > 2 ? args[2] : Server.FindDataFolder();
            Server server = new Server(port, httpPort, Server.RepliesFolder(), data);
            server.Start();
            Console.WriteLine("game server on 127.0.0.1:" + server.Port + ", http on 127.0.0.1:" + server.HttpPort + ", data " + data);
            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                quit.Set();
            };
            quit.WaitOne();
            server.Stop();
        }
    }
}
