// Stands in for the game's server: the program that runs it.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// dotnet run --project stubs/GameServer -- http://127.0.0.1:5123/ [dataDir]
    /// Serves until stdin closes or Ctrl+C.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? args[0] : "http://127.0.0.1:5123/", args.Length > 1 ? args[1] : null);
            server.Start();
            Console.WriteLine("GameServer listening on " + server.BaseUrl);
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
