// Stand-in for the SSI mock total-station driver: the simulated scanner. It sweeps the frame it is
// given at the angular interval asked, follows each beam to the surfaces of the simulated site and
// hands out the points it meets, line by line, with progress and state changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brimeto.Ssi.DriverCommon.Interfaces.Scanner;
using Brimeto.Ssi.DriverCommon.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Scanner.Points;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Time;
using Brimeto.Ssi.Interfaces.Utilities.Types;

namespace Brimeto.Ssi.Driver.MockTotalStation
{
    internal class MockResolutionAngular : IResolutionAngular
    {
        private SphericalAngles _interval = new SphericalAngles(0.01, 0.01);

        public ResolutionType ResolutionType => ResolutionType.Angular;
        public SphericalAngles ResolutionMin { get; } = new SphericalAngles(0.0005, 0.0005);
        public SphericalAngles ResolutionMax { get; } = new SphericalAngles(0.05, 0.05);

        public SphericalAngles IntervalInRadian
        {
            get => _interval;
            set
            {
                if (value.HorizontalAngle < ResolutionMin.HorizontalAngle || value.HorizontalAngle > ResolutionMax.HorizontalAngle
                    || value.VerticalAngle < ResolutionMin.VerticalAngle || value.VerticalAngle > ResolutionMax.VerticalAngle)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "The interval is outside the scanner's range.");
                }
                _interval = value;
            }
        }

        public bool Equals(IScanResolution other) => other is IResolutionAngular angular
            && angular.IntervalInRadian.HorizontalAngle == _interval.HorizontalAngle && angular.IntervalInRadian.VerticalAngle == _interval.VerticalAngle;
    }

    internal class MockFrameRing : IFrameRing
    {
        public FrameType FrameType => FrameType.Ring;
        public double StartVerticalAngle { get; set; }
        public double StopVerticalAngle { get; set; }
    }

    internal class MockFrameDome : IFrameDome
    {
        public FrameType FrameType => FrameType.Dome;
        public double VerticalAngle { get; set; }
        public double VerticalLimitMax => MockScanner.VerticalLimit;
    }

    internal class MockFramePolygonal : IFramePolygonal
    {
        public FrameType FrameType => FrameType.Polygonal;
        public IList<HaVaAngles> VertexList { get; set; } = new List<HaVaAngles>();
    }

    internal class MockScanParameter : IScanParameter
    {
        public IScanResolution Resolution { get; set; } = new MockResolutionAngular();
        public IFrame Frame { get; set; } = new FrameFull(0.0, MockScanner.VerticalLimit);
        public PointFormatType PointFormatType { get; set; } = PointFormatType.PT_XYZI_I;
        public IScanManagement Manager { get; set; }

        public IScanEstimate EstimateScan()
        {
            var lines = MockScanner.Lines(this);
            int points = lines.Sum(l => l.Count);
            return new ScanEstimate(TimeSpan.FromSeconds(points / MockScanner.PointsPerSecond), points);
        }

        public IAsyncResult BeginEstimateScan(AsyncCallback callback, object state) => SsiAsync.Begin(EstimateScan, callback, state);
        public IScanEstimate EndEstimateScan(IAsyncResult asyncResult) => SsiAsync.End<IScanEstimate>(asyncResult);

        /// <summary>The simulated instrument keeps no scan files: there are no settings to save.</summary>
        public bool SaveParameter() => false;

        public IEnumerable<FrameType> ListAllFrameTypes() => new[] { FrameType.Full, FrameType.FullDome, FrameType.Rectangular, FrameType.Planar, FrameType.Ring, FrameType.Dome, FrameType.Polygonal };
        public IEnumerable<PointFormatType> ListAllPointFormatTypes() => new[] { PointFormatType.PT_XYZI_I };
        public IEnumerable<ResolutionType> ListAllScanResolutionTypes() => new[] { ResolutionType.Angular };
        public IEnumerable<ScanManageType> ListSupportedScanManageTypes() => Enumerable.Empty<ScanManageType>();

        public IFrame CreateScanFrame(FrameType scanFrameType)
        {
            switch (scanFrameType)
            {
                case FrameType.Full:
                case FrameType.FullDome:
                    return new FrameFull(0.0, MockScanner.VerticalLimit);
                // A planar frame is spanned by two opposite corners, as a rectangular one is.
                case FrameType.Rectangular:
                case FrameType.Planar:
                    return new FrameRectangular(0.0, Math.PI);
                case FrameType.Ring:
                    return new MockFrameRing();
                case FrameType.Dome:
                    return new MockFrameDome();
                case FrameType.Polygonal:
                    return new MockFramePolygonal();
                default:
                    throw new OperationNotSupportedException($"The mock scanner has no {scanFrameType} frame.");
            }
        }

        public IScanResolution CreateScanResolution(ResolutionType resolutionType)
        {
            if (resolutionType != ResolutionType.Angular)
            {
                throw new OperationNotSupportedException($"The mock scanner has no {resolutionType} resolution.");
            }
            return new MockResolutionAngular();
        }

        public IScanManagement CreateScanManager(ScanManageType manageType)
        {
            throw new OperationNotSupportedException("The mock scanner keeps no scan files.");
        }
    }

    internal class MockScanner : SsiScannerBase
    {
        public const double VerticalLimit = 2.6;
        public const double PointsPerSecond = 20000.0;

        private readonly MockTotalStationSensor _sensor;
        private volatile bool _stop;
        private volatile bool _suspend;

        public MockScanner(MockTotalStationSensor sensor)
            : base(sensor)
        {
            _sensor = sensor;
        }

        public override IScanParameter CreateScanParameter() => new MockScanParameter();

        /// <summary>The face-1 directions of a scan, one vertical line per horizontal step.</summary>
        public static List<List<SphericalAngles>> Lines(IScanParameter parameter)
        {
            if (!(parameter.Resolution is IResolutionAngular resolution))
            {
                throw new OperationNotSupportedException("The mock scanner takes an angular resolution.");
            }
            double dh = resolution.IntervalInRadian.HorizontalAngle, dv = resolution.IntervalInRadian.VerticalAngle;
            double hFrom = 0.0, hSpan = 2.0 * Math.PI - dh, vFrom, vTo;
            Func<double, double, bool> inside = (h, v) => true;
            switch (parameter.Frame)
            {
                case IFrameRectangular rectangle:
                    hFrom = rectangle.UpperLeftCorner.HorizontalAngle;
                    hSpan = rectangle.HorizontalSpan;
                    vFrom = rectangle.UpperLeftCorner.VerticalAngle;
                    vTo = rectangle.LowerRightCorner.VerticalAngle;
                    break;
                case IFrameRing ring:
                    vFrom = Math.Min(ring.StartVerticalAngle, ring.StopVerticalAngle);
                    vTo = Math.Max(ring.StartVerticalAngle, ring.StopVerticalAngle);
                    break;
                case IFrameDome dome:
                    vFrom = 0.0;
                    vTo = Math.Min(dome.VerticalAngle, dome.VerticalLimitMax);
                    break;
                case FrameFull full:
                    vFrom = full.VerticalAngleMinimum;
                    vTo = full.VerticalAngleMaximum;
                    break;
                case IFramePolygonal polygon when polygon.VertexList != null && polygon.VertexList.Count >= 3:
                    var vertices = polygon.VertexList;
                    hFrom = vertices.Min(p => p.HorizontalAngle);
                    hSpan = vertices.Max(p => p.HorizontalAngle) - hFrom;
                    vFrom = vertices.Min(p => p.VerticalAngle);
                    vTo = vertices.Max(p => p.VerticalAngle);
                    inside = (h, v) => Contains(vertices, h, v);
                    break;
                default:
                    throw new OperationNotSupportedException("The mock scanner cannot scan this frame.");
            }

            var lines = new List<List<SphericalAngles>>();
            int columns = (int)Math.Floor(hSpan / dh + 1e-9) + 1, rows = (int)Math.Floor((vTo - vFrom) / dv + 1e-9) + 1;
            for (int i = 0; i < columns; i++)
            {
                double h = hFrom + i * dh;
                var line = new List<SphericalAngles>();
                for (int j = 0; j < rows; j++)
                {
                    double v = vFrom + j * dv;
                    if (inside(h, v))
                    {
                        line.Add(new SphericalAngles(MockSite.Normalize(h), v));
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        private static bool Contains(IList<HaVaAngles> polygon, double h, double v)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                var a = polygon[i];
                var b = polygon[j];
                if ((a.VerticalAngle > v) != (b.VerticalAngle > v)
                    && h < (b.HorizontalAngle - a.HorizontalAngle) * (v - a.VerticalAngle) / (b.VerticalAngle - a.VerticalAngle) + a.HorizontalAngle)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>Runs the scan to its end, or until StopScan; the points go out through ScanData.</summary>
        public override void StartScan(IScanParameter scanParameter)
        {
            _sensor.CheckConnected();
            if (IsScanning)
            {
                throw new SensorBusyException("A scan is running.");
            }
            var lines = Lines(scanParameter);
            int predicted = lines.Sum(l => l.Count), scanned = 0;
            var started = DateTime.UtcNow;
            _stop = false;
            _suspend = false;
            SetState(ScanState.Started);
            SetState(ScanState.Scanning);
            foreach (var line in lines)
            {
                while (_suspend && !_stop)
                {
                    Thread.Sleep(20);
                }
                if (_stop)
                {
                    break;
                }
                var points = new List<Cartesian3DPointAndLuminance>();
                foreach (var direction in line)
                {
                    // The frame is in circle readings; the beam goes out along the telescope's direction.
                    double distance = MockSite.Cast(direction.HorizontalAngle - _sensor.HorizontalAngleOffset, direction.VerticalAngle, out var surface);
                    if (!double.IsNaN(distance))
                    {
                        double r = distance * Math.Sin(direction.VerticalAngle);
                        points.Add(new Cartesian3DPointAndLuminance(r * Math.Sin(direction.HorizontalAngle), r * Math.Cos(direction.HorizontalAngle),
                            distance * Math.Cos(direction.VerticalAngle), Luminance(surface)));
                    }
                }
                Thread.Sleep((int)(line.Count / PointsPerSecond * 1000.0));
                scanned += line.Count;
                if (points.Count > 0)
                {
                    OnScanData(points);
                }
                var elapsed = DateTime.UtcNow - started;
                var remaining = TimeSpan.FromSeconds((predicted - scanned) / PointsPerSecond);
                LatestScanEstimate = new ScanEstimate(new TimeEstimate(elapsed, remaining, elapsed + remaining), scanned, predicted - scanned, predicted);
                FireScanStatusUpdateEvent(LatestScanEstimate, predicted == 0 ? 1.0 : (double)scanned / predicted);
            }
            SetState(_stop ? ScanState.Cancelled : ScanState.Normal);
        }

        /// <summary>Between Started and the state a scan ends in (Normal, or Cancelled when stopped).</summary>
        private bool IsScanning => ScanningState != ScanState.None && ScanningState != ScanState.Normal && ScanningState != ScanState.Cancelled;

        public override void StopScan()
        {
            if (IsScanning)
            {
                _stop = true;
                SetState(ScanState.Stopping);
            }
        }

        public override void SuspendScan()
        {
            if (ScanningState == ScanState.Scanning)
            {
                _suspend = true;
                SetState(ScanState.Suspended);
            }
        }

        public override void ResumeScan()
        {
            if (ScanningState == ScanState.Suspended)
            {
                SetState(ScanState.Resuming);
                _suspend = false;
                SetState(ScanState.Scanning);
            }
        }

        private static int Luminance(MockSurface surface)
        {
            switch (surface)
            {
                case MockSurface.Target:
                    return 255;
                case MockSurface.Wall:
                    return 170;
                default:
                    return 90;
            }
        }

        private void SetState(ScanState state)
        {
            ScanningState = state;
            OnScanStateChanged(state);
        }
    }
}
