using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Brimeto.Ssi;
using Brimeto.Ssi.DriverManagement;
using Brimeto.Ssi.DriverProxy;

namespace DriverHost
{
    /// <summary>Who this host is, as the driver manager asks.</summary>
    public sealed class HostDetails : IIsvDetails
    {
        public IIsvDetails IsvDetails => this;
        public string IsvName => "DriverHost example";
        public string ApplicationId => "DriverHost";
    }

    /// <summary>The host's part: load the driver assemblies, list the drivers, create each driver and its sensor.</summary>
    public static class Host
    {
        /// <summary>The driver assemblies this solution builds.</summary>
        public static readonly string[] DriverFiles =
        {
            "Brimeto.Ssi.Driver.DalroRio.Windows.dll",
            "Brimeto.Ssi.Driver.CarpoBased.Driver.TsGeocom.Windows.dll",
            "RSeriesProxy.dll",
            "CalriRa.Proxy.dll",
            "Brimeto.Ssi.Driver.CarpoBased.Driver.EvroLor.Windows.dll",
            "Brimeto.Ssi.Driver.CSharpDrivers.XSeries.dll",
        };

        /// <summary>Registers each driver assembly found in the folder; reports the ones missing.</summary>
        public static DriverManager LoadDrivers(string folder, TextWriter output)
        {
            var manager = new DriverManager(new HostDetails());
            foreach (var file in DriverFiles)
            {
                var path = Path.Combine(folder, file);
                if (!File.Exists(path))
                {
                    output.WriteLine($"{file}: not found");
                    continue;
                }
                manager.RegisterDriverAssembly(Assembly.LoadFrom(path));
            }
            return manager;
        }

        /// <summary>
        /// Prints each driver's information, then creates each driver and its sensor. Returns the display
        /// names of the drivers whose sensor could not be created (bridges with no real driver behind them).
        /// </summary>
        public static IList<string> Report(DriverManager manager, TextWriter output)
        {
            var drivers = manager.ListAvailableDrivers();
            foreach (var info in drivers)
            {
                output.WriteLine($"{info.DisplayName} | {info.UniqueId} | v{info.Version} | licence {info.LicenseName} | {info.Copyright}");
            }

            var failed = new List<string>();
            foreach (var info in drivers)
            {
                var driver = manager.CreateDriver(info);
                var kind = driver is ProxyDriverBridge bridge ? $"bridge to '{bridge.WrappedDriverName}'" : "driver";
                try
                {
                    using var sensor = driver.CreateSensor();
                    var links = string.Join(",", sensor.ListSupportedConnectionTypes());
                    output.WriteLine($"{info.DisplayName}: {kind}, sensor {sensor.GetType().FullName}, state {sensor.ConnectionState}, links [{links}]");
                }
                catch (DriverException ex)
                {
                    failed.Add(info.DisplayName);
                    output.WriteLine($"{info.DisplayName}: {kind} has no real driver behind it ({ex.Message})");
                }
            }
            return failed;
        }
    }

    public static class Program
    {
        /// <param name="args">Optionally the host and port of an X-Series instrument to connect to.</param>
        public static int Main(string[] args)
        {
            var manager = Host.LoadDrivers(AppContext.BaseDirectory, Console.Out);
            Host.Report(manager, Console.Out);
            if (args.Length == 2)
            {
                XSeriesSession.Run(manager, args[0], int.Parse(args[1]), Console.Out);
            }
            return 0;
        }
    }
}
