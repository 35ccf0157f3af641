/*
 * Exercises communication helpers without real hardware: serial port name filtering, geoid height
 * lookup from a temporary ISG grid, writing to an unopened port, FTP upload against an in-process
 * loopback server, queued sensor commands on a DispatchProxy sensor, Wi-Fi channel listing,
 * software horizontal angle rotation, and the placeholder driver's port check. RecordingSensor
 * answers every sensor call with a default value and logs its name. OnRecordingSensor installs it
 * as the shared static Sensor and starts the command thread. NoChannelWifiSensor reuses it to
 * change a single call. ServeOnce runs one scripted FTP session per accepted client, so each login
 * in the FTP test needs its own ServeOnce call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;
using Brimeto.Ssi.Interfaces.WifiConfiguration;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Communications.TSControlDR;
using Xunit;
using PortData = ObveDex.Mobile.Communications.SerialPortTool.SerialPortData;

namespace ObveDexMobile.Tests
{
    public class CommunicationsTests
    {
        [Fact]
        public void PortFiltersSelectByNameAndBluetoothPeer()
        {
            // Two Bluetooth entries share the same description, but only COM5 carries the peer
            // name "TS-1", and it is the only one FilterBluetoothDevice is expected to keep.
            var ports = new List<PortData>
            {
                new PortData(1, "通信ポート (COM1)", @"ACPI\PNP0501\1", ""),
                new PortData(5, "Bluetooth リンク経由の標準シリアル (COM5)", @"BTHENUM\{00001101-0000-1000-8000-00805F9B34FB}_LOCALMFG&0002\7&1&0&001122334455_C00000000", "TS-1"),
                new PortData(6, "Bluetooth リンク経由の標準シリアル (COM6)", @"BTHENUM\{00001101-0000-1000-8000-00805F9B34FB}_LOCALMFG&0000\7&1&0&000000000000_000000000", ""),
            };
            // The name filters are expected to keep a port whose description contains any of the
            // given strings. "Serial Port" matches nothing here, so only COM1 comes back through
            // "通信ポート".
            Assert.Equal(new[] { 1 }, SerialPortTool.Filter(ports, new List<string> { "Serial Port", "通信ポート" }).ConvertAll(p => p.PortNo));
            Assert.Equal(new[] { 5, 6 }, SerialPortTool.Filter(ports, new List<string> { "Bluetooth リンク経由" }).ConvertAll(p => p.PortNo));
            Assert.Equal(new[] { 5 }, SerialPortTool.FilterBluetoothDevice(ports).ConvertAll(p => p.PortNo));
        }

        [Fact]
        public void GeoidHeightOfAnIsgFileIsFoundOnlyInsideItsGrid()
        {
            // A 3 x 3 grid from 35°00' N, 139°00' E in 1' steps; rows run from north to south.
            string path = Path.Combine(Path.GetTempPath(), $"geoid_{System.Guid.NewGuid():N}.isg");
            // The south row is the last line, at 35°00'; the middle row lies at 35°01'. The first
            // query point sits at the centre of the south-west cell.
            File.WriteAllLines(path, new[]
            {
                "begin_of_head", "ISG format = 2.0", "lat min = 35°00'00\"", "lon min = 139°00'00\"",
                "delta lat = 0°01'00\"", "delta lon = 0°01'00\"", "nrows = 3", "ncols = 3", "nodata = -9999.0000", "end_of_head",
                "30.2000 30.3000 30.4000", "30.1000 30.2000 30.3000", "30.0000 30.1000 30.2000",
            });
            CoordinateManager manager = CoordinateManager.GetInstance();
            // Initialization is repeated in the finally block, so the manager goes through the
            // same setup again once the temporary file is no longer in use.
            manager.InitGSIGEO2024();
            try
            {
                // GetGeoidHeight takes latitude and longitude in radians, so the degree values are
                // scaled here.
                double deg = System.Math.PI / 180.0;
                Assert.True(manager.GetGeoidHeight((35.0 + 0.5 / 60) * deg, (139.0 + 0.5 / 60) * deg, out double inside, path));
                // The cell corners are 30.0 and 30.1 on the south row and 30.1 and 30.2 on the
                // middle row. Their average at the centre is (30.0+30.1+30.1+30.2)/4 = 30.1.
                Assert.Equal(30.1, inside, 4);
                // A point north of the grid has no geoid height: the file's nodata value is not one.
                Assert.False(manager.GetGeoidHeight(36.0 * deg, 139.0 * deg, out double outside, path));
                Assert.True(double.IsNaN(outside));
            }
            finally
            {
                manager.InitGSIGEO2024();
                File.Delete(path);
            }
        }

        [Fact]
        public void WriteExOnAClosedPortFails()
        {
            // No device: the port is never opened, so nothing can be sent.
            var port = new BaseSerialPort { PortName = "COM250" };
            // The port was never opened, so the write is expected to report false rather than
            // throw.
            Assert.False(port.WriteEx("GET/M/WI11\r\n"));
        }

        // A minimal FTP server for one session: answers the commands the client sends and
        // stores an uploaded file in memory.
        private static async Task<(string file, string name)> ServeOnce(TcpListener listener, string password)
        {
            using (var client = await listener.AcceptTcpClientAsync())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            {
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                await writer.WriteLineAsync("220-Welcome\r\n220 ready");
                TcpListener data = null;
                string file = null, name = null;
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    // "CWD logfiles" splits into cmd "CWD" and arg "logfiles". A bare "QUIT" has
                    // no space, so arg becomes "".
                    string cmd = line.Split(' ')[0], arg = line.Length > cmd.Length ? line.Substring(cmd.Length + 1) : "";
                    switch (cmd)
                    {
                        case "USER": await writer.WriteLineAsync("331 password"); break;
                        case "PASS": await writer.WriteLineAsync(arg == password ? "230 ok" : "530 denied"); break;
                        case "TYPE": await writer.WriteLineAsync("200 ok"); break;
                        case "CWD": await writer.WriteLineAsync(arg == "logfiles" ? "250 ok" : "550 no"); break;
                        case "PASV":
                            // The data listener uses a free port. The 227 reply encodes it as high
                            // and low byte, for example 50000 becomes 195,80 because 195*256+80 =
                            // 50000.
                            data = new TcpListener(IPAddress.Loopback, 0);
                            data.Start();
                            int port = ((IPEndPoint)data.LocalEndpoint).Port;
                            await writer.WriteLineAsync($"227 Entering Passive Mode (127,0,0,1,{port / 256},{port % 256})");
                            break;
                        case "STOR":
                            name = arg;
                            await writer.WriteLineAsync("150 open");
                            // STOR records its argument exactly as received. The later assertion
                            // therefore proves the client sends only the file name and not the
                            // local path.
                            using (var dc = await data.AcceptTcpClientAsync())
                            using (var dr = new StreamReader(dc.GetStream()))
                            {
                                file = await dr.ReadToEndAsync();
                            }
                            data.Stop();
                            await writer.WriteLineAsync("226 done");
                            break;
                        case "QUIT": await writer.WriteLineAsync("221 bye"); return (file, name);
                        default: await writer.WriteLineAsync("502 no"); break;
                    }
                }
                // Reached when the client closes the control connection without sending QUIT.
                return (file, name);
            }
        }

        [Fact]
        public async Task FtpUploadsAFileIntoTheDirectory()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The server task starts before the client connects and is awaited only at the
                // end. Its result carries the uploaded text and the name.
                var server = ServeOnce(listener, "secret");
                var ftp = new FTP("127.0.0.1") { Port = port, ConnectionTimeout = 5000 };
                Assert.True(ftp.Connect("user", "secret"));
                // The server answers 550 to any directory other than "logfiles", so this must fail
                // while the session stays usable.
                Assert.False(ftp.ChangeDirectory("missing"));
                Assert.True(ftp.ChangeDirectory("logfiles"));
                using (var content = new MemoryStream(Encoding.ASCII.GetBytes("log line")))
                {
                    Assert.True(ftp.SendFile(content, "/tmp/out/20261213.zip"));
                }
                ftp.Disconnect();
                Assert.Equal(("log line", "20261213.zip"), await server);

                // Wrong password: the login is refused and the client is left disconnected.
                server = ServeOnce(listener, "secret");
                // The server replies 530 to a wrong password. The client must report false and end
                // up disconnected.
                Assert.False(ftp.Connect("user", "wrong"));
                Assert.False(ftp.IsConnected);
                await server;
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>A connected sensor that is also its own satellite interface.</summary>
        public interface IRecordedSensor : ISensor, ISsiSatellites { }

        /// <summary>Notes the name of each call made to the sensor and answers with an empty value.</summary>
        public class RecordingSensor : DispatchProxy
        {
            /// <summary>
            /// Calls is locked on every access because the command thread adds entries while the
            /// test thread reads them.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                lock (Calls) { Calls.Add(method.Name); }
                // Reporting Connected lets connection checks pass. Returning the proxy from
                // GetInterface makes it serve as every interface the proxied type declares.
                if (method.Name == "get_ConnectionState") return ConnectionState.Connected;
                if (method.Name == "GetInterface") return this;
                // Every other call returns the default of a value type, or null for reference
                // types and void.
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }

            public bool Called(string name)
            {
                // The match is by substring, so "SatelliteStreaming" is found for either the Start
                // or the Stop call.
                lock (Calls) { return Calls.Exists(call => call.Contains(name)); }
            }
        }

        /// <summary>Runs the command thread on a recording sensor, as after a connect.</summary>
        private sealed class OnRecordingSensor : SensorManagerCommon
        {
            public static void Run(Action<RecordingSensor> test)
            {
                // Sensor is shared static state. It is cleared and the command thread aborted in
                // finally, so no later test sees this proxy.
                IRecordedSensor sensor = DispatchProxy.Create<IRecordedSensor, RecordingSensor>();
                Sensor = sensor;
                CommandThread.Start();
                try
                {
                    test((RecordingSensor)(object)sensor);
                }
                finally
                {
                    CommandThread.Abort();
                    Sensor = null;
                }
            }
        }

        [Fact]
        public void StoppingSatelliteStreamingStopsIt()
        {
            OnRecordingSensor.Run(recorder =>
            {
                SensorDataGNSS.GetInstance().StopSatelliteStreaming();
                // SpinUntil returns false on timeout without failing. The assertions that follow
                // report whether the queued call ran.
                SpinWait.SpinUntil(() => recorder.Called("SatelliteStreaming"), 3000);
                Assert.True(recorder.Called("StopSatelliteStreaming"));
                Assert.False(recorder.Called("StartSatelliteStreaming"));
            });
        }

        /// <summary>A connected sensor that is also its own Wi-Fi configuration interface.</summary>
        public interface IWifiSensor : ISensor, ISsiWifiConfiguration { }

        /// <summary>A recording sensor whose Wi-Fi settings hold no parameters, so no channel entry.</summary>
        public class NoChannelWifiSensor : RecordingSensor
        {
            /// <summary>
            /// Settings with no parameters make the channel lookup find no Channel entry.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.Name == "GetWifiSettings" ? new WifiSettings(new IWifiParameter[0]) : base.Invoke(method, args);
        }

        [Fact]
        public void WifiSettingsWithoutAChannelSupportNoChannels()
        {
            IWifiSensor sensor = DispatchProxy.Create<IWifiSensor, NoChannelWifiSensor>();
            // An empty list, not null, is expected: the sensor passed its checks and has a Wi-Fi
            // interface, but offers no channel parameter.
            Assert.Empty(ConstApiTS.GetListSupportedWifiChannels(sensor));
        }

        /// <summary>A driver whose instrument cannot set its horizontal angle, so a rotation is kept as an offset.</summary>
        private sealed class SoftwareHARemote : TSRemoteBase
        {
            /// <summary>
            /// The raw angle is set directly on the protected field, so no instrument read is
            /// involved.
            /// </summary>
            public SoftwareHARemote(double rawHA) { measureAngleDataField.HA = rawHA; }
            protected override bool Initialize() => false;
            protected override bool CheckConnect() => false;
            public override bool MeasureStartDist(TsMsrMode msrMode) => false;
            public override bool MeasureStopDist() => false;
        }

        [Fact]
        public void TwoRotationsOfASoftwareHorizontalAngleAddUp()
        {
            var remote = new SoftwareHARemote(Math.PI / 6);
            remote.RotateHAngle(Math.PI / 6);
            remote.RotateHAngle(Math.PI / 6);
            // π/6 raw plus two rotations of π/6 gives π/2, compared to nine decimal places.
            Assert.Equal(Math.PI / 2, (double)remote.MeasureAngleData.HA, 9);
        }

        [Fact]
        public void APortCheckThatCannotStartLeavesThePortFree()
        {
            // The placeholder driver, used until a model is chosen, starts on no port.
            var remote = new TSRemoteDummy();
            var port = new BaseSerialPort { PortName = "COM250" };
            // COM250 has no device behind it, so the check fails and the driver must stay
            // disconnected.
            Assert.False(remote.CheckSerialPort(port));
            Assert.False(remote.IsConnect);
            Assert.False(remote.Connect(port, false, false, false));
        }
    }
}
