/*
 * Starts an InstrumentService on a loopback port chosen by FreePort and registers the X-Series
 * driver assembly with a DriverManager. It picks the one driver with the expected display name,
 * creates a sensor from it and, unless told not to, connects that sensor to the service over
 * TCP/IP. Tests reach the service through Instrument and the driver-side objects through Driver
 * and Sensor. Dispose disconnects a sensor that is still connected, then disposes the service.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries;
using Brimeto.Ssi.DriverManagement;
using XSeriesInstrumentStandIn;

namespace XSeries.Tests
{
    /// <summary>
    /// The instrument stand-in on a free 127.0.0.1 port and an X-Series sensor created through the
    /// driver manager, connected to it.
    /// </summary>
    internal sealed class Rig : IDisposable
    {
        /// <summary>
        /// Supplies the ISV name and application id that the DriverManager constructor takes;
        /// IsvDetails returns the object itself.
        /// </summary>
        private sealed class TestApplication : IIsvDetails
        {
            public IIsvDetails IsvDetails => this;
            public string IsvName => "XSeries.Tests";
            public string ApplicationId => "xseries-tests";
        }

        public Rig(string packageVersion = "2.5.1.0", bool connect = true)
        {
            // The service gets model "X7" and the given package version, and is started before the
            // sensor connects to Instrument.Port below.
            Instrument = new InstrumentService(FreePort(), "X7", packageVersion);
            Instrument.Start();
            var manager = new DriverManager(new TestApplication());
            manager.RegisterDriverAssembly(typeof(XSeriesDriver).Assembly);
            // Single throws unless exactly one registered driver has this display name.
            Driver = manager.CreateDriver(manager.ListAvailableDrivers().Single(d => d.DisplayName == "Brimeto X-Series Driver"));
            Sensor = (XSeriesSensorImpl)Driver.CreateSensor();
            // Passing connect false leaves the sensor disconnected, so a test can call Connect
            // itself, for example with Settings for another port.
            if (connect)
            {
                Sensor.Connect(Settings(Instrument.Port));
            }
        }

        public InstrumentService Instrument { get; }
        public ISensorDriver Driver { get; }
        public XSeriesSensorImpl Sensor { get; }

        public ConnectionSettings Settings(int port)
        {
            var parameter = (IConnectionParameterIPSettings)Sensor.CreateConnectionParameter(ConnectionParameterType.IPSettings);
            parameter.Host = "127.0.0.1";
            parameter.Port = port;
            return new ConnectionSettings(ConnectionType.TCPIP, parameter);
        }

        public static int FreePort()
        {
            // Binding to port 0 makes the OS pick an unused loopback port, which is read back and
            // then released for the service to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Polls the condition every 100 ms; false when it did not come true in time.</summary>
        public static bool WaitUntil(Func<bool> condition, double seconds = 15)
        {
            // The condition is tested before each deadline check and then every 100 ms, so the
            // default of 15 seconds allows about 150 polls.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }

                Thread.Sleep(100);
            }

            return true;
        }

        public void Dispose()
        {
            // Disconnect is only called when the sensor is not already Disconnected, which covers
            // rigs built with connect false.
            if (Sensor.ConnectionState != ConnectionState.Disconnected)
            {
                Sensor.Disconnect();
            }

            Instrument.Dispose();
        }
    }
}
