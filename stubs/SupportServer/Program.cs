// Stand-in for the support server (update information, log upload by FTP, mail CGI).
// Usage: SupportServer <http port> <ftp port> <folder> --user NAME --password PASSWORD
//        --ftp-user NAME --ftp-password PASSWORD [--public /url/prefix/ ...]
using System;
using System.Collections.Generic;
using System.Threading;

namespace SupportServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string Option(string name)
            {
                var i = Array.IndexOf(args, name);
                return i > 2 && i + 1 < args.Length ? args[i + 1] : null;
            }

            var publicPrefixes = new List<string>();
            for (int i = 3; i + 1 < args.Length; i++)
            {
                if (args[i] == "--public")
                    publicPrefixes.Add(args[i + 1]);
            }

            if (args.Length < 3 || !int.TryParse(args[0], out var httpPort) || !int.TryParse(args[1], out var ftpPort)
                || Option("--user") == null || Option("--password") == null || Option("--ftp-user") == null || Option("--ftp-password") == null)
            {
                Console.Error.WriteLine("Usage: SupportServer <http port> <ftp port> <folder> --user NAME --password PASSWORD --ftp-user NAME --ftp-password PASSWORD [--public /url/prefix/ ...]");
                return 2;
            }

            using (var service = new SupportService(httpPort, ftpPort, args[2], Option("--user"), Option("--password"),
                       publicPrefixes, Option("--ftp-user"), Option("--ftp-password")))
            {
                service.Start();
                Console.WriteLine("Support server stand-in on {0} and ftp://127.0.0.1:{1}/, serving {2}", service.BaseUrl, ftpPort, args[2]);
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
