// Stand-in for the Brimeto SSI SDK: scanner events and calls, angular resolution, the frame shapes
// (ring, dome, polygon) and the frame type, as SiteMeasure (002) calls them. Begin/End pairs run the
// blocking call on the thread pool (SsiAsync).
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Types;

namespace Brimeto.Ssi.Interfaces.Scanner
{
    public partial class ScanStateChangeEventArgs : EventArgs
    {
        public ScanStateChangeEventArgs(ScanState state)
        {
            State = state;
        }

        public ScanState State { get; }
    }

    public partial class ScanProgressEventArgs : EventArgs
    {
        public ScanProgressEventArgs(double percentageDone, IScanEstimate estimate)
        {
            PercentageDone = percentageDone;
            Estimate = estimate;
        }

        /// <summary>Part of the scan done, 0 to 1.</summary>
        public double PercentageDone { get; }

        public IScanEstimate Estimate { get; }
    }

    public partial class ScanDataEventArgs : EventArgs
    {
        public ScanDataEventArgs(object pointSet)
        {
            PointSet = pointSet;
        }

        /// <summary>The points just scanned, in the point format of the scan parameter.</summary>
        public object PointSet { get; }
    }

    /// <summary>A scan resolution given as the angle between neighbouring points (radians).</summary>
    public partial interface IResolutionAngular : IScanResolution
    {
        SphericalAngles IntervalInRadian { get; set; }
        SphericalAngles ResolutionMin { get; }
        SphericalAngles ResolutionMax { get; }
    }

    public partial interface ISsiScanner
    {
        event EventHandler<ScanStateChangeEventArgs> ScanStateChanged;
        event EventHandler<ScanProgressEventArgs> ScanProgress;
        event EventHandler<ScanDataEventArgs> ScanData;

        IAsyncResult BeginStartScan(IScanParameter scanParameter, AsyncCallback callback, object state = null)
            => SsiAsync.Begin(() => StartScan(scanParameter), callback, state);

        void EndStartScan(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);

        IAsyncResult BeginResumeScan(AsyncCallback callback, object state = null) => SsiAsync.Begin(ResumeScan, callback, state);

        void EndResumeScan(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.Scanner
{
    public abstract partial class SsiScannerBase
    {
        private readonly EventAdapter<ScanStatusUpdateEventArgs, ScanProgressEventArgs> _scanProgress =
            new EventAdapter<ScanStatusUpdateEventArgs, ScanProgressEventArgs>(e => new ScanProgressEventArgs(e.Percentage, e.Estimate));

        public event EventHandler<ScanStateChangeEventArgs> ScanStateChanged;
        public event EventHandler<ScanDataEventArgs> ScanData;

        /// <summary>The scan status updates, in the form the application listens to.</summary>
        public event EventHandler<ScanProgressEventArgs> ScanProgress
        {
            add => ScanStatusUpdate += _scanProgress.Add(value);
            remove => ScanStatusUpdate -= _scanProgress.Remove(value);
        }

        /// <summary>Announces a new scan state to ScanStateChanged.</summary>
        protected void OnScanStateChanged(ScanState state) => ScanStateChanged?.Invoke(this, new ScanStateChangeEventArgs(state));

        /// <summary>Hands newly scanned points to ScanData.</summary>
        protected void OnScanData(object pointSet) => ScanData?.Invoke(this, new ScanDataEventArgs(pointSet));
    }
}

namespace Brimeto.Ssi.Interfaces.Utilities.Frame
{
    public partial interface IFrameRectangular
    {
        /// <summary>The horizontal angle the frame spans from its left to its right corner (radians).</summary>
        double HorizontalSpan
        {
            get
            {
                double span = LowerRightCorner.HorizontalAngle - UpperLeftCorner.HorizontalAngle;
                return span < 0.0 ? span + 2.0 * Math.PI : span;
            }
        }
    }

    /// <summary>A band all around the instrument between two vertical angles (radians).</summary>
    public partial interface IFrameRing : IFrame
    {
        double StartVerticalAngle { get; set; }
        double StopVerticalAngle { get; set; }
    }

    /// <summary>Everything above a vertical angle (radians), up to the largest the instrument allows.</summary>
    public partial interface IFrameDome : IFrame
    {
        double VerticalAngle { get; set; }
        double VerticalLimitMax { get; }
    }

    /// <summary>A polygon of directions.</summary>
    public partial interface IFramePolygonal : IFrame
    {
        IList<HaVaAngles> VertexList { get; set; }

        /// <summary>The horizontal angle (radians) the vertices span, going round from the first.</summary>
        double HorizontalSpan
        {
            get
            {
                var vertices = VertexList;
                if (vertices == null || vertices.Count < 2)
                {
                    return 0.0;
                }
                double first = vertices[0].HorizontalAngle;
                return vertices.Max(v =>
                {
                    double span = v.HorizontalAngle - first;
                    return span < 0.0 ? span + 2.0 * Math.PI : span;
                });
            }
        }
    }
}

namespace Brimeto.Ssi.Interfaces.Utilities.Time
{
    public partial class TimeEstimate
    {
        public TimeSpan TimeRemaining => RemainingDuration;
    }
}

namespace Brimeto.Ssi.Interfaces.Utilities.Types
{
    /// <summary>The shape of a scan or panorama frame, and the frame kinds the scan screens keep.</summary>
    public enum FrameType
    {
        Full,
        Rectangular,
        Ring,
        Dome,
        FullDome,
        Polygonal,
        Planar,
        Unknown,
        FrameTypeImage,
        FrameTypeScan,
        FrameTypeAll,
        Box,
        FullSphere,
        LeftHandSphere,
        RightHandSphere,
        DoubleSphere,
    }
}
