using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi.Connection;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using Xunit;

namespace ObveDexMobile.Drivers.Tests
{
    /// <summary>The program's simulated instrument (model TR_MOCK) from the driver assemblies beside the program.</summary>
    [Collection("Sensor")]
    public class MockDriverTests
    {
        // The mock's site: its station (instrument axis), the circle's zero azimuth and its prisms (N, E, Z).
        internal static readonly Coordinate MockStation = new Coordinate(1000.0, 500.0, 101.5);
        internal const double MockOrientation = 0.4;
        internal static readonly Coordinate[] MockPrisms =
        {
            new Coordinate(1030.0, 520.0, 101.2), new Coordinate(990.0, 540.0, 102.0),
            new Coordinate(975.0, 480.0, 100.8), new Coordinate(1012.0, 468.0, 103.5),
        };

        // The settings live in the registration database, which the program opens at start: a new temporary file for this run.
        static MockDriverTests()
        {
            var path = Path.Combine(Path.GetTempPath(), $"drivers_{Guid.NewGuid():N}.db");
            var db = new DBConnection();
            Assert.True(db.Create(path, DBConnection.DataBaseType.SQLight));
            RegistryMgr.Initialize(db, path);
        }

        /// <summary>The Bluetooth serial link that the TS-motor connection screen gives.</summary>
        internal static TSControl.TInitializeOrionInfo SerialLink => new TSControl.TInitializeOrionInfo { bEnableSerial = true, iRadioSerialPort = 3 };

        /// <summary>Stores the instrument protocol in the settings database, as the connection screens do.</summary>
        internal static void StoreProtocol(TSControl.TSProtocolType protocol)
        {
            var prm = new InstrumentPrmIO();
            prm.Read();
            prm.Protocol = protocol;
            prm.Write();
        }

        /// <summary>Connects the mock as the program does: InitDriver, the stored protocol BrimetoMock, CreateTSContorol, AutoConnect.</summary>
        internal static async Task<TSControl> ConnectMock()
        {
            Assert.True(SensorManagerTS.InitDriver(null));
            StoreProtocol(TSControl.TSProtocolType.BrimetoMock);
            TSControl ts = Utility.CreateTSContorol();
            Assert.NotNull(ts.SensorData);
            Assert.True(await ts.AutoConnect(SerialLink));
            return ts;
        }

        /// <summary>The face-1 readings the mock gives for a point of its site, its circle's zero at the azimuth given.</summary>
        internal static void Direction(Coordinate p, out double ha, out double va, out double sd, double orientation = MockOrientation)
        {
            double dn = p.N - MockStation.N, de = p.E - MockStation.E, dz = p.Z - MockStation.Z;
            double hd = Math.Sqrt(dn * dn + de * de);
            ha = Angle.Normalization(Math.Atan2(de, dn) - orientation);
            va = Math.Atan2(hd, dz);
            sd = Math.Sqrt(hd * hd + dz * dz);
        }

        /// <summary>Turns to a prism and takes one accurate measurement through SensorDataTS.</summary>
        internal static TSControl.TMeasureDistData MeasurePrism(SensorDataTS data, Coordinate prism, double orientation = MockOrientation)
        {
            Direction(prism, out double ha, out double va, out _, orientation);
            // Aimed a little off: the instrument finds the prism itself.
            Assert.True(data.TurnTo((Angle)(ha + 0.002), (Angle)(va - 0.001), true, false, null));
            using var done = new ManualResetEventSlim();
            // The shot is complete once measuring has stopped after the averaged distance.
            MsrDistEventHandler handler = (sender, e) => { if (e.EventType == MsrDistEventType.StopMsr) done.Set(); };
            data.MsrDistChanged += handler;
            try
            {
                Assert.True(data.MeasureStartDist(TSControl.MsrMode.MSR_ACCURATE, TSControl.MsrTarget.TARGET_PR, 1));
                Assert.True(done.Wait(10000));
                Assert.Equal(TSControl.DistDataType.DIST_EXIST, data.CurrentMsrStatus.DistData);
                return data.CurrentMsrData;
            }
            finally
            {
                data.MsrDistChanged -= handler;
            }
        }

        [Fact]
        public void InitDriverRegistersTheDriversBesideTheProgram()
        {
            Exception reported = null;
            Assert.True(SensorManagerTS.InitDriver((sender, ex) => reported = ex));
            Assert.Null(reported);
            // Every model's driver is found by its display name.
            foreach (var type in new[] { SensorManagerTS.DriverType.FOCUS30, SensorManagerTS.DriverType.SSeries, SensorManagerTS.DriverType.XSeries, SensorManagerTS.DriverType.RiSeries, SensorManagerTS.DriverType.Mock })
            {
                Assert.True(SensorManagerTS.SetSesor(type), type.ToString());
            }
        }

        [Fact]
        public async Task AnInstrumentThatDoesNotAnswerTimesOut()
        {
            // The S-Series protocol that the TS-motor screen stores for its models: the S-Series driver
            // finds no instrument on the serial port, and the connect fails as a timeout.
            Assert.True(SensorManagerTS.InitDriver(null));
            StoreProtocol(TSControl.TSProtocolType.BrimetoSSeries);
            TSControl ts = Utility.CreateTSContorol();
            Assert.False(await ts.AutoConnect(SerialLink));
            Assert.Equal((int)BaseConstApi.ConnectError.Timeout, ts.ConnectError);
        }

        [Fact]
        public async Task TheConnectedInstrumentsPpmAndBrightnessStepsAreAnSX10s()
        {
            TSControl ts = await ConnectMock();
            try
            {
                // At 35 degrees C and 900 hPa an SX10's distance meter corrects by 42.5 ppm.
                Assert.Equal(42.5, TSControl.GetDistPPM(35.0, 900.0), 1);
                // The video settings' first brighter step is one the camera takes (-3..3).
                Assert.Equal(2, new VideoImagePrmIO(ProjectSally.Ssi.VisionManager.InstrumentType).ConvertBrightnessType(VideoImagePrmIO.BrightnessType.Bright1));
            }
            finally
            {
                ts.Disconnect();
            }
        }

        [Fact]
        public async Task MeasuringAPrismGivesItsAnglesAndDistance()
        {
            TSControl ts = await ConnectMock();
            try
            {
                SensorDataTS data = ts.SensorData;
                data.PrismConst = (Distance)0.0;
                Direction(MockPrisms[1], out double ha, out double va, out double sd);
                TSControl.TMeasureDistData shot = MeasurePrism(data, MockPrisms[1]);
                Assert.Equal(ha, (double)shot.HA, 9);
                Assert.Equal(va, (double)shot.VA, 9);
                Assert.Equal(sd, (double)shot.SD, 6);
            }
            finally
            {
                ts.Disconnect();
            }
        }
    }
}
