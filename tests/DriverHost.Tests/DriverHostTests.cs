/*
 * Tests for Host, which loads the driver files from a folder and reports each problem to the given
 * writer. The first two tests load from the build output folder. ListAvailableDrivers gives each
 * driver's display name and license name, and Report writes one line per driver and returns the
 * names of the drivers it could not set up. The last test loads from an empty folder to see one
 * message per missing file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DriverHost.Tests
{
    public class DriverHostTests
    {
        [Fact]
        public void LoadDrivers_ListsEveryBuiltDriverPublicOrNot()
        {
            // TextWriter.Null discards the load messages, since only the resulting driver list is
            // checked.
            var manager = Host.LoadDrivers(AppContext.BaseDirectory, TextWriter.Null);

            // ToDictionary throws on a repeated display name, so this also proves each driver is
            // listed once.
            var drivers = manager.ListAvailableDrivers().ToDictionary(d => d.DisplayName, d => d.LicenseName);

            // The count includes drivers whose driver classes are internal, so loading must not be
            // limited to public types.
            Assert.Equal(6, drivers.Count);
            Assert.Equal("DalroRio", drivers["Brimeto X-Series Proxy Driver"]);
            Assert.Equal("DalroRio", drivers["Brimeto X-Series Driver"]);
            Assert.Equal("BrimetoRSeries", drivers["Brimeto RSeries Proxy Driver"]); // internal driver class
            Assert.Equal("CalriRa", drivers["CalriRa Proxy Driver"]);                 // internal driver class
            Assert.Equal("TsGeocom", drivers["TsGeocom Proxy Driver"]);
            Assert.Equal("EvroLor", drivers["EvroLor Proxy Driver"]);
        }

        [Fact]
        public void Report_CreatesEachSensor_BridgingXSeriesProxyToTheXSeriesDriver()
        {
            var manager = Host.LoadDrivers(AppContext.BaseDirectory, TextWriter.Null);
            var output = new StringWriter();

            var failed = Host.Report(manager, output);

            // Assert.Equal compares arrays element by element, so the order in which Report
            // returns the failed names is part of what is tested.
            Assert.Equal(new[] { "TsGeocom Proxy Driver", "Brimeto RSeries Proxy Driver", "CalriRa Proxy Driver", "EvroLor Proxy Driver" }, failed);
            var text = output.ToString();
            // A bridge line names its target driver, the sensor type made, the sensor's starting
            // state and its link types.
            Assert.Contains("Brimeto X-Series Proxy Driver: bridge to 'Brimeto.Ssi.Driver.DalroRio', sensor Brimeto.Ssi.Driver.CSharpDrivers.XSeries.XSeriesSensorImpl, state Disconnected, links [TCPIP,TCPIPWifi]", text);
            Assert.Contains("Brimeto X-Series Driver: driver, sensor Brimeto.Ssi.Driver.CSharpDrivers.XSeries.XSeriesSensorImpl", text);
            Assert.Contains("TsGeocom Proxy Driver: bridge to 'Brimeto.Ssi.Driver.CarpoBased.Driver.TsGeocom' has no real driver behind it", text);
        }

        [Fact]
        public void LoadDrivers_ReportsMissingDriverFiles()
        {
            // A fresh empty temp folder, so none of Host.DriverFiles can be found there.
            var folder = Directory.CreateTempSubdirectory().FullName;
            var output = new StringWriter();

            var manager = Host.LoadDrivers(folder, output);

            Assert.Empty(manager.ListAvailableDrivers());
            // One "not found" message is expected per entry of Host.DriverFiles, counted by regex
            // over all the output.
            Assert.Equal(Host.DriverFiles.Length, Regex.Matches(output.ToString(), "not found").Count);
        }
    }
}
