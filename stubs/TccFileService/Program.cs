// Stand-in for the TCC file service (the job sync's server): serves a folder of this machine.
// Usage: TccFileService <port> <folder> --user NAME --password PASSWORD [--org ORGANIZATION]
using System;
using System.Threading;

namespace TccFileServiceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string Option(string name)
            {
                var i = Array.IndexOf(args, name);
                return i > 1 && i + 1 < args.Length ? args[i + 1] : null;
            }

            if (args.Length < 2 || !int.TryParse(args[0], out var port) || Option("--user") == null || Option("--password") == null)
            {
                Console.Error.WriteLine("Usage: TccFileService <port> <folder> --user NAME --password PASSWORD [--org ORGANIZATION]");
                return 2;
            }

            using (var service = new TccService(port, args[1], Option("--user"), Option("--password"), Option("--org") ?? string.Empty))
            {
                service.Start();
                Console.WriteLine("TCC file service stand-in for {0} on {1}, serving {2}", Option("--user"), service.BaseUrl, args[1]);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }

            return 0;
        }
    }
}
