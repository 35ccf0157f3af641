/*
 * Drives the scan and vision managers against the mock instrument connected by
 * MockDriverTests.ConnectMock, disconnecting in each test's finally block. Scan tests create a
 * ScanListener before starting, so it is subscribed to the SensorManager events before any arrive.
 * They then await the completion callback through a TaskCompletionSource with a time limit and
 * check the points and states collected. Vision tests turn the telescope, capture an image or run
 * video, and check the frame size, the distance and the settings held by the camera's video
 * feature. The "Sensor" collection makes xUnit run these tests one after another with the other
 * sensor tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Scanner.Points;
using Brimeto.Ssi.Interfaces.Utilities.Point;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Video;
using ObveDex.Mobile.Common;
using Logicross.Calc;
using ObveDex.Mobile.Communications;
using ProjectSally.Ssi;
using Xunit;

namespace ObveDexMobile.Drivers.Tests
{
    /// <summary>The scan and vision screens' managers on the mock connected as the program connects it.</summary>
    [Collection("Sensor")]
    public class MockScanVisionTests
    {
        // A frame on the mock's wall (north 1040, 4.5 m high above the instrument's ground): azimuths
        // -10 to 30 degrees, zenith angles 1.49 to 1.59 rad, as circle readings.
        private static readonly double FrameFrom = Normalize(-10.0 * Math.PI / 180.0 - MockDriverTests.MockOrientation);
        /// <summary>
        /// The second corner lies 0.7 rad further round, so the frame is 0.7 rad wide (-10 to 30
        /// degrees) and 0.1 rad tall. FrameFrom is -0.1745 - 0.4 = -0.5745, normalized to 5.7087;
        /// adding 0.7 gives 6.4087, which folds to 0.1255. The frame therefore crosses the circle's
        /// zero.
        /// </summary>
        private static readonly Avd[] WallFrame = { new Avd(FrameFrom, 1.49), new Avd(Normalize(FrameFrom + 0.7), 1.59) };

        /// <summary>
        /// C#'s % keeps the sign of the dividend, so 2π is added and % taken again to bring
        /// negatives into [0, 2π): -0.5745 becomes 5.7087.
        /// </summary>
        private static double Normalize(double a) => (a % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);

        /// <summary>Collects the points and states the scan screens are told about.</summary>
        private sealed class ScanListener
        {
            /// <summary>
            /// Filled from the sensor's event threads, so every write and read of these lists is
            /// done under a lock on the list.
            /// </summary>
            public readonly List<Cartesian3DPointAndLuminance> Points = new List<Cartesian3DPointAndLuminance>();
            public readonly List<ScanState> States = new List<ScanState>();
            /// <summary>
            /// Only the first progress report counts, because later ones fail TrySetResult.
            /// Asynchronous continuations keep the awaiting test off the event thread.
            /// </summary>
            public readonly TaskCompletionSource<double> FirstProgress = new TaskCompletionSource<double>(TaskCreationOptions.RunContinuationsAsynchronously);

            public ScanListener()
            {
                // Only Cartesian3DPointAndLuminance points are kept; other point kinds in a
                // ScanData batch are dropped by OfType.
                SensorManager.Subscribe(SensorEventType.ScanData, o => { lock (Points) Points.AddRange(((IEnumerable<I3DPoint>)o).OfType<Cartesian3DPointAndLuminance>()); });
                SensorManager.Subscribe(SensorEventType.ScanState, o => { lock (States) States.Add((ScanState)o); });
                SensorManager.Subscribe(SensorEventType.ScanProgress, o => FirstProgress.TrySetResult(((ScanProgress)o).Done));
            }
        }

        [Fact]
        public async Task ScanningAFrameGivesItsPointsOnTheWall()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                var listener = new ScanListener();
                // Step between points in radians, used both for the estimate and the scan so their
                // counts can be compared.
                const double density = 0.01;
                // 0.7 rad by 0.1 rad at 0.01 rad: 71 columns of 11 points.
                Assert.True(ScanManager.Estimate(FrameType.Rectangular, WallFrame, density, out int predicted, out TimeSpan time));
                // 71 × 11 = 781 points are expected.
                Assert.Equal(71 * 11, predicted);

                var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                Assert.True(ScanManager.StartScan(FrameType.Rectangular, WallFrame, density, result => done.TrySetResult(result)));
                // WaitAsync throws a TimeoutException after 30 s instead of letting a scan that
                // never ends hang the test.
                Assert.True(await done.Task.WaitAsync(TimeSpan.FromSeconds(30)));

                // Every predicted point must arrive, no more and no fewer.
                Assert.Equal(predicted, listener.Points.Count);
                double o = MockDriverTests.MockOrientation;
                foreach (var p in listener.Points)
                {
                    // Instrument frame to site: x towards the circle's quarter, y towards its zero.
                    double north = MockDriverTests.MockStation.N + p.Y * Math.Cos(o) - p.X * Math.Sin(o);
                    // The wall is a vertical plane at north 1040, so each point's north must equal
                    // it to 6 decimals while its height only has to fall within the wall's span.
                    double height = MockDriverTests.MockStation.Z + p.Z;
                    Assert.Equal(1040.0, north, 6);
                    Assert.InRange(height, 100.0, 106.0);
                }
                // The whole state sequence must match, so any extra or repeated state fails the
                // test.
                Assert.Equal(new[] { ScanState.Started, ScanState.Scanning, ScanState.Normal }, listener.States);
            }
            finally
            {
                ts.Disconnect();
            }
        }

        [Fact]
        public async Task StoppingAScanEndsItEarly()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                var listener = new ScanListener();
                // The whole ring around the instrument at the finest steps takes minutes.
                var ring = new[] { new Avd(0.0, 1.2), new Avd(0.0, 1.9) };
                // Only the predicted count is used here, as the bound for the early stop.
                Assert.True(ScanManager.Estimate(FrameType.Ring, ring, 0.001, out int predicted, out _));

                var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                Assert.True(ScanManager.StartScan(FrameType.Ring, ring, 0.001, result => done.TrySetResult(result)));
                // Waiting for the first progress report makes sure the scan is running before it
                // is cancelled.
                await listener.FirstProgress.Task.WaitAsync(TimeSpan.FromSeconds(30));
                Assert.True(ScanManager.CancelScan());
                // The callback's result is not checked; only the final state and the points decide
                // the test.
                await done.Task.WaitAsync(TimeSpan.FromSeconds(30));

                Assert.Equal(ScanState.Cancelled, ScanManager.ScanState);
                // At least one point came in, and fewer than half the ring's points, so the scan
                // stopped well before its end.
                Assert.InRange(listener.Points.Count, 1, predicted / 2);
            }
            finally
            {
                ts.Disconnect();
            }
        }
    

        [Fact]
        public async Task CapturingAnImageGivesAFrameOfTheCameraSize()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                // Looking due north (azimuth 0) level at the wall 40 m away.
                Assert.True(ts.SensorData.TurnTo((Angle)Normalize(-MockDriverTests.MockOrientation), (Angle)(Math.PI / 2), true, false, null));
                var captured = new TaskCompletionSource<ImageContainer>(TaskCreationOptions.RunContinuationsAsynchronously);
                Assert.True(VisionManager.StartCapture(2048, CameraInformation.Standard, image => captured.TrySetResult(image)));
                ImageContainer container = await captured.Task.WaitAsync(TimeSpan.FromSeconds(30));

                Assert.NotNull(container);
                Assert.Equal(2048, container.Width);
                Assert.Equal(1536, container.Height);
                // A 54-byte header and 4 bytes per pixel: 54 + 2048 × 1536 × 4 = 12,582,966 bytes.
                Assert.Equal(54 + 2048 * 1536 * 4, container.CaptureImage.Stream.Length);
                // The station is at north 1000 and the wall at north 1040, so the level line due
                // north meets it at 40 m.
                Assert.Equal(40.0, container.ImageSlopeDistance, 6);
            }
            finally
            {
                ts.Disconnect();
            }
        }

        [Fact]
        public async Task TheCameraSettingsTheProgramChangesReachTheMocksVideo()
        {
            TSControl ts = await MockDriverTests.ConnectMock();
            try
            {
                // Video events come from the sensor's threads, so statuses are kept in a
                // concurrent queue and frames counted with Interlocked.
                var statuses = new System.Collections.Concurrent.ConcurrentQueue<VideoStatus>();
                int frames = 0;
                SensorManager.Subscribe(SensorEventType.VideoStatus, o => statuses.Enqueue((VideoStatus)o));
                SensorManager.Subscribe(SensorEventType.VideoCapture, o => System.Threading.Interlocked.Increment(ref frames));
                var started = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                Assert.True(VisionManager.StartVideoEx(CameraInformation.Standard, VisionManager.MinZoomLevel, VisionManager.VideoQuality, FrameRate.fps1, r => started.TrySetResult(r)));
                Assert.True(await started.Task.WaitAsync(TimeSpan.FromSeconds(10)));
                // Image settings: brightness +1 and sharpness fine, as the SX table sends them.
                async Task Confirmed(Func<VideoStatus, bool> status)
                {
                    // Polls at most 100 times at 50 ms, about 5 s. It returns without failing if
                    // the status never appears; the later assertions catch that case.
                    for (int i = 0; i < 100 && !statuses.ToArray().Any(status); i++)
                    {
                        await Task.Delay(50);
                    }
                }
                Assert.True(VisionManager.ChangeBrightness(2));
                await Confirmed(v => v.Brightness == 2);
                Assert.True(VisionManager.ChangeSharpness(2));
                // The second check also needs brightness 2, so changing the sharpness must not
                // reset the brightness.
                await Confirmed(v => v.Sharpness == 2 && v.Brightness == 2);
                // Counting restarts once both settings are confirmed, so only frames in the 2.5 s
                // window below are counted.
                System.Threading.Interlocked.Exchange(ref frames, 0);
                await Task.Delay(2500);

                // At the 1 fps asked, at most three frames in 2.5 s.
                Assert.InRange(System.Threading.Volatile.Read(ref frames), 1, 3);
                var video = VisionManager.ISsiVision.GetCamera(CameraInformation.Standard).GetFeature<ICameraFeatureVideo>(CameraFeatureType.Video);
                // Reads the video feature's non-public Parameters property by reflection; the test
                // depends on that property name and its type.
                var held = (IEnumerable<ICaptureParameter>)video.GetType().GetProperty("Parameters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(video);
                Assert.Equal(2, held.OfType<ICaptureParameterSharpness>().First(p => p.Type == CaptureParameterType.Sharpness).SharpnessModifier);
                Assert.Equal(2, held.OfType<ICaptureParameterBrightness>().First(p => p.Type == CaptureParameterType.Brightness).Brightness);
            }
            finally
            {
                ts.Disconnect();
            }
        }
    }
}
