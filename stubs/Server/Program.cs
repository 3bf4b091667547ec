// Stand-in for the app's back end (not the real server): `dotnet run --project stubs/Server [port]`.
using System;
using System.Threading;

namespace LanlaTix.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 5080;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port <= 0 || port > 65535))
            {
                Console.Error.WriteLine("usage: LanlaTix.Server [port]");
                return 2;
            }

            using (var server = new LanlaTixServer(port))
            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                server.Start();
                Console.WriteLine($"LanlaTix server stand-in listening on {server.BaseAddress}");
                stop.Wait();
            }
            return 0;
        }
    }
}
