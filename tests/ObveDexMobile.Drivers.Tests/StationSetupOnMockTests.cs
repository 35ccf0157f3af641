/*
 * Tests station setup by known point and by resection, the scan screen's panorama and scan, and a
 * recaptured image on the mock. Each test connects through MockDriverTests.ConnectMock and
 * measures prisms through MockDriverTests.MeasurePrism. A setup is judged by measuring a further
 * prism and finding it on its known coordinates. The ground mark shares the mock station's north
 * and east and lies 1.5 m below its axis at 101.5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.Panorama;
using Logicross.Calc;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using ProjectSally.Ssi;
using Xunit;

namespace ObveDexMobile.Drivers.Tests
{
    /// <summary>Station setup, the scan screen's panorama and scan, and a recaptured image on the mock (TR_MOCK).</summary>
    [Collection("Sensor")]
    public class StationSetupOnMockTests
    {
        // The mock's station ground mark, 1.5 m below the instrument's axis.
        private static readonly Coordinate GroundMark = new Coordinate(1000.0, 500.0, 100.0);

        /// <summary>
        /// Turns a shot's HA, VA and SD into the TSRawData the setup and station calculations take,
        /// with zero as its last Distance.
        /// </summary>
        private static TSRawData RawData(TSControl.TMeasureDistData shot)
        {
            var raw = new TSRawData();
            raw.SetData(shot.HA, shot.VA, shot.SD, (Distance)0.0);
            return raw;
        }

        /// <summary>After the setup the circle reads azimuths: a prism measured then lands on its coordinates.</summary>
        private static void AssertMeasuredOnItsCoordinates(Station station, SensorDataTS data, Coordinate prism)
        {
            // Orientation 0.0 is passed because after setup the circle reads azimuths, so aiming
            // uses the azimuth itself. The three checks hold to 3 decimals, a millimetre.
            Coordinate measured = station.GetTargetCoordinate(RawData(MockDriverTests.MeasurePrism(data, prism, 0.0)));
            Assert.Equal((double)prism.N, (double)measured.N, 3);
            Assert.Equal((double)prism.E, (double)measured.E, 3);
            Assert.Equal((double)prism.Z, (double)measured.Z, 3);
        }

        [Fact]
        public async Task AKnownPointSetupOrientsTheInstrument()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                SensorDataTS data = ts.SensorData;
                // With no prism constant, the measured slope distance is the geometric distance
                // from the site's coordinates.
                data.PrismConst = (Distance)0.0;
                // The backsight T1, by its azimuth from the station. Aimed off, the prism lock turns the
                // telescope onto it: the setup then reads where the telescope points after the shot.
                Coordinate bs = MockDriverTests.MockPrisms[0];
                // The backsight is measured before setup, while the circle's zero is still at
                // azimuth 0.4.
                TSRawData bsShot = RawData(MockDriverTests.MeasurePrism(data, bs));
                // From the ground mark to T1: dE = 20, dN = 30, so the azimuth is atan2(20, 30) ≈
                // 0.5880 rad.
                var angleBS = (Angle)Math.Atan2(bs.E - GroundMark.E, bs.N - GroundMark.N);

                var station = new Station();
                // 101.5 − 100.0: the axis height above the ground mark.
                var height = new InstrumnetHeightData { Height = (Distance)1.5 };
                Assert.True(StationSetupTools.SetStationData_KnowPoint(ts, bsShot, angleBS, new SurveyCoordinate(GroundMark), height, "T1",
                    JobType.SiteMeasure, Dimention.Dimention_3D, StationCoordCheckTool.ControlAndBMPointType.False, ref station));

                // T2 was not used in the setup, so finding it on its coordinates checks the
                // orientation independently.
                AssertMeasuredOnItsCoordinates(station, data, MockDriverTests.MockPrisms[1]);
            }
            finally
            {
                ts.Disconnect();
            }
        }

        [Fact]
        public async Task AResectionOrientsTheInstrument()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                SensorDataTS data = ts.SensorData;
                data.PrismConst = (Distance)0.0;
                var list = new List<ResectionArray>();
                // T1, T2 and T3 are measured while the circle still has the mock's own
                // orientation.
                for (int i = 0; i < 3; i++)
                {
                    Coordinate prism = MockDriverTests.MockPrisms[i];
                    list.Add(new ResectionArray { Coord = new SurveyCoordinate(prism), TSRawData = RawData(MockDriverTests.MeasurePrism(data, prism)) });
                }
                ResectionResult result = null;
                var coordInst = new SurveyCoordinate();
                bool overRange = false;
                // The calculation must succeed and fills the result, the instrument coordinate and
                // the range flag through its ref arguments.
                Assert.True(StationResectionTools.CalcModule(false, list, (Distance)0.0, (Angle)0.0, (Angle)Math.PI, Dimention.Dimention_3D, ref result, ref coordInst, ref overRange));

                // Set up on the last backsight, as the resection results screen does.
                var station = new Station();
                // The last measured backsight, T3, is list[2]; the resection's deltaHA is passed
                // with a default instrument height.
                Assert.True(StationSetupTools.SetStationData_Resection(ts, list[2].TSRawData, coordInst, new InstrumnetHeightData(), result.deltaHA, "T3", (Angle)0.0,
                    JobType.SiteMeasure, Dimention.Dimention_3D, StationCoordCheckTool.ControlAndBMPointType.False, ref station));

                // T4 took no part in the resection, so it gives an independent check.
                AssertMeasuredOnItsCoordinates(station, data, MockDriverTests.MockPrisms[3]);
            }
            finally
            {
                ts.Disconnect();
            }
        }

        [Fact]
        public async Task TheScanScreensPanoramaAndScanAreKept()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                // The scan screen's first frame (Planar) and camera, on the wall north of the station.
                double from = Angle.Normalization(-10.0 * Math.PI / 180.0 - MockDriverTests.MockOrientation);
                var frame = new[] { new Avd(from, 1.49), new Avd(Angle.Normalization(from + 0.7), 1.59) };
                var images = new List<ImageContainer>();
                var panoramaStates = new List<PanoramaState>();
                var scanStates = new List<ScanState>();
                // Subscribed before the panorama starts so the first states and images are not
                // missed; the lists are locked because events come from other threads.
                SensorManager.Subscribe(SensorEventType.PanoramaCapture, o => { lock (images) images.Add((ImageContainer)o); });
                SensorManager.Subscribe(SensorEventType.PanoramaState, o => { lock (panoramaStates) panoramaStates.Add((PanoramaState)o); });
                SensorManager.Subscribe(SensorEventType.ScanState, o => { lock (scanStates) scanStates.Add((ScanState)o); });

                var panorama = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                // As SurveyScanTools starts it: the call's own result is not looked at, the callback's is.
                VisionManager.StartPanorama(FrameType.Planar, frame, 20, false, CameraInformation.CameraInformation2, r => panorama.TrySetResult(r));
                Assert.True(await panorama.Task.WaitAsync(TimeSpan.FromSeconds(30)));
                var scan = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                // The scan starts only after the panorama's callback has reported success,
                // covering the same frame at 0.01 rad.
                Assert.True(ScanManager.StartScan(FrameType.Planar, frame, 0.01, r => scan.TrySetResult(r)));
                Assert.True(await scan.Task.WaitAsync(TimeSpan.FromSeconds(30)));

                // SurveyScanTools keeps what it has seen Started and finish; the 3D viewer waits for Normal.
                Assert.Equal(PanoramaState.Started, panoramaStates.First());
                Assert.Equal(ScanState.Started, scanStates.First());
                // Besides the first states, both managers must have ended in Normal.
                Assert.Equal(PanoramaState.Normal, VisionManager.PanoramaState);
                Assert.Equal(ScanState.Normal, ScanManager.ScanState);
                // Each image is stored with the camera that took it.
                Assert.NotEmpty(images);
                // Every image must carry camera 2's id, the camera the panorama was started with.
                Assert.All(images, image => Assert.Equal((int)CameraInformation.CameraInformation2, image.CameraId));
            }
            finally
            {
                ts.Disconnect();
            }
        }

        [Fact]
        public async Task ARecapturedImageIsCentredOnThePointing()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                // Up at the wall, off the circle's zero.
                double ha = 0.3, va = 1.52;
                // A pointing away from the circle's zero and above level, so a centred image shows
                // both angles are carried.
                Assert.True(ts.SensorData.TurnTo((Angle)ha, (Angle)va, true, false, null));
                var captured = new TaskCompletionSource<ImageContainer>(TaskCreationOptions.RunContinuationsAsynchronously);
                Assert.True(VisionManager.StartCapture(-1, CameraInformation.CameraInformation3, image => captured.TrySetResult(image)));
                ImageContainer container = await captured.Task.WaitAsync(TimeSpan.FromSeconds(30));

                // (0.5, 0.5) is the image's centre in fractions of its size, which must map back
                // to the pointing to 9 decimals.
                var centre = container.PixelToAngles(0.5, 0.5);
                Assert.Equal(ha, centre.HorizontalAngle, 9);
                Assert.Equal(va, centre.VerticalAngle, 9);
                Assert.Equal((int)CameraInformation.CameraInformation3, container.CameraId);
            }
            finally
            {
                ts.Disconnect();
            }
        }
    }
}
