// Stand-in for the X-Series scanning total station: starts its web service.
// Usage: XSeriesInstrument <port> [--model X7|X9] [--package 2.5.1.0] [--speed 60]
using System;
using System.Threading;

namespace XSeriesInstrumentStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: XSeriesInstrument <port> [--model X7|X9] [--package 2.5.1.0] [--speed 60]");
                return 2;
            }

            string Option(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i > 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }

            var model = Option("--model", "X7");
            var package = Option("--package", "2.5.1.0");
            using (var service = new InstrumentService(port, model, package,
                       double.Parse(Option("--speed", "60"), System.Globalization.CultureInfo.InvariantCulture)))
            {
                service.Start();
                Console.WriteLine("X-Series instrument stand-in ({0}, firmware {1}) on http://127.0.0.1:{2}/", model, package, port);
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
