/*
 * Tries each driver display name in turn against one host and port, writing one report block per
 * driver. A found driver yields a sensor that is connected over TCP/IP. Its properties are
 * printed, then angles are measured and a scan is started only where the sensor returns those
 * interfaces. A missing driver, or an SsiException on connecting, is reported and the loop goes on
 * to the next name.
 */
using System;
using System.IO;
using System.Linq;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverManagement;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.SensorProperties;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;

namespace DriverHost
{
    /// <summary>
    /// Connects the X-Series driver, directly and through the X-Series proxy (005), to the instrument at
    /// host:port (e.g. the stand-in stubs/XSeriesInstrument), prints its hardware information, measures
    /// angles and runs a small scan where the sensor offers those interfaces.
    /// </summary>
    public static class XSeriesSession
    {
        /// <summary>
        /// The array order is the run order, and each entry must equal a driver's DisplayName
        /// exactly, since the lookup compares with ==.
        /// </summary>
        public static readonly string[] DisplayNames = { "Brimeto X-Series Driver", "Brimeto X-Series Proxy Driver" };

        public static void Run(DriverManager manager, string host, int port, TextWriter output)
        {
            foreach (var name in DisplayNames)
            {
                var info = manager.ListAvailableDrivers().FirstOrDefault(d => d.DisplayName == name);
                if (info == null)
                {
                    output.WriteLine($"{name}: not loaded");
                    continue;
                }

                // The using declaration disposes the sensor at the end of each iteration, also
                // when a failed connection continues with the next name.
                using var sensor = manager.CreateDriver(info).CreateSensor();
                var parameter = (IConnectionParameterIPSettings)sensor.CreateConnectionParameter(ConnectionParameterType.IPSettings);
                parameter.Host = host;
                parameter.Port = port;
                // Only SsiException is caught; any other exception from Connect leaves Run, and
                // the remaining names are not tried.
                try
                {
                    sensor.Connect(new ConnectionSettings(ConnectionType.TCPIP, parameter));
                }
                catch (SsiException ex)
                {
                    output.WriteLine($"{name}: connecting to {host}:{port} failed ({ex.Message})");
                    continue;
                }

                output.WriteLine($"{name}: {sensor.ConnectionState} to {host}:{port}");
                var properties = sensor.GetInterface<ISsiSensorProperties>();
                // A property that comes back null prints as empty text, since ?. gives null here.
                output.WriteLine($"  hardware: {properties.GetProperty(SensorPropertyType.Name)?.Value}, serial {properties.GetProperty(SensorPropertyType.SerialNumber)?.Value}, firmware {properties.GetProperty(SensorPropertyType.Firmware)?.Value}");

                var notLicensed = $"not offered: the host's licence does not cover '{info.LicenseName}'";
                // A null interface is reported with the licence message built above; no other
                // cause is told apart.
                var measurement = sensor.GetInterface<ISsiMeasurement>();
                if (measurement == null)
                {
                    output.WriteLine($"  measurement: {notLicensed}");
                }
                else
                {
                    var angles = measurement.Measure(new MeasurementSettings(MeasurementType.Angle)).GetObservation<IAngleObservation>().Angles;
                    output.WriteLine($"  angles: Hz {angles.HorizontalAngle:F5} rad, V {angles.VerticalAngle:F5} rad");
                }

                var scanner = sensor.GetInterface<ISsiScanner>();
                if (scanner == null)
                {
                    output.WriteLine($"  scanner: {notLicensed}");
                }
                else
                {
                    RunSmallScan(scanner, output);
                }

                sensor.Disconnect();
            }
        }

        /// <summary>A high-speed level 1 scan with the instrument's other settings; prints progress and files.</summary>
        private static void RunSmallScan(ISsiScanner scanner, TextWriter output)
        {
            var parameter = scanner.CreateScanParameter();
            // Only a preset resolution is changed; any other resolution kind, and every other
            // setting, stays as CreateScanParameter returned it.
            if (parameter.Resolution is IResolutionPreset preset)
            {
                preset.PresetType = PresetType.HighSpeed;
                preset.SubLevel = 1;
            }

            // The handlers are attached before StartScan so that events raised during the scan
            // reach the writer. P0 multiplies by 100 and rounds, so a Percentage of 0.42 prints as
            // 42 with the culture's percent sign.
            scanner.ScanStatusUpdate += (sender, e) => output.WriteLine($"  scan: {e.Percentage:P0}");
            scanner.ScanFileCreated += (sender, e) => output.WriteLine($"  scan file: {e.File.Path}/{e.File.Name}, {e.File.Size} bytes");
            scanner.StartScan(parameter);
        }
    }
}
