// Stand-in for the Brimeto scan data engine (Brimeto.Sde): scans, clouds and the custom point
// filter. A cloud is a set of scans with an optional keep-mask over their points, in scan order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Brimeto.Sde
{
    public class ScanId
    {
        internal ScanId(Database owner, string filePath, long pointCount)
        {
            Owner = owner;
            FilePath = filePath;
            PointCount = pointCount;
        }

        /// <summary>
        /// Axes of the scan's own frame in the database frame; unset axes are the unit axes.
        /// </summary>
        public class CoordinateSystem
        {
            public Vector3D XDirection { get; set; } = new Vector3D(1, 0, 0);
            public Vector3D YDirection { get; set; } = new Vector3D(0, 1, 0);
            public Vector3D ZDirection { get; set; } = new Vector3D(0, 0, 1);
        }

        internal Database Owner { get; set; }

        internal int ScanIndex { get; set; }

        public string FilePath { get; }

        public long PointCount { get; }

        /// <summary>Instrument position of the scan.</summary>
        public Point3D PositionInMeter { get; set; }

        public CoordinateSystem Orientation { get; set; } = new CoordinateSystem();

        /// <summary>
        /// Points in the database frame: the stored points turned by Orientation and moved by
        /// PositionInMeter.
        /// </summary>
        internal List<ScanPoint> ReadPoints()
        {
            if (Owner == null)
            {
                throw new SdeException($"The scan {FilePath} was removed from its database.");
            }
            List<ScanPoint> points = ScanFile.Read(Owner.GetScanFullPath(this));
            foreach (var point in points)
            {
                Point3D p = point.Coordinates;
                point.Coordinates = PositionInMeter + Orientation.XDirection * p.X + Orientation.YDirection * p.Y + Orientation.ZDirection * p.Z;
            }
            return points;
        }
    }

    public class CloudId
    {
        internal CloudId(Database owner, IList<ScanId> scanList, bool[] mask)
        {
            Owner = owner;
            ScanList = scanList.ToList();
            Mask = mask;
        }

        internal Database Owner { get; set; }

        internal bool[] Mask { get; }

        public IList<ScanId> ScanList { get; }
    }

    public class Cloud
    {
        public Cloud(ScanId scan) : this(new List<ScanId> { scan }, null)
        {
        }

        /// <summary>
        /// Runs the filter over the source cloud's points, pointsPerCall at a time (0: all in one
        /// call). This cloud keeps the points the filter marks true; result gets the others.
        /// </summary>
        public Cloud(Cloud source, FilterCustom filter, int pointsPerCall, out Cloud result)
        {
            List<ScanPoint> points = source.ReadAllPoints();
            bool[] sourceMask = source.Mask ?? Enumerable.Repeat(true, points.Count).ToArray();
            var keep = new bool[points.Count];
            var rest = new bool[points.Count];
            int[] indexes = Enumerable.Range(0, points.Count).Where(i => sourceMask[i]).ToArray();
            int step = (pointsPerCall > 0) ? pointsPerCall : Math.Max(indexes.Length, 1);
            bool stopped = false;
            for (int start = 0; start < indexes.Length; start += step)
            {
                int count = Math.Min(step, indexes.Length - start);
                var batch = new CustomFilterPoint[count];
                for (int n = 0; n < count; n++)
                {
                    Point3D p = points[indexes[start + n]].Coordinates;
                    batch[n] = new CustomFilterPoint { X = p.X, Y = p.Y, Z = p.Z, IsTrue = SdeBool.False };
                }
                // The batch that returns Stop is still applied; later batches go to the rest.
                bool filtered = !stopped;
                if (filtered)
                {
                    stopped = filter.Invoke(batch, count) == SdeCallbackResult.Stop;
                }
                for (int n = 0; n < count; n++)
                {
                    bool isKept = filtered && batch[n].IsTrue == SdeBool.True;
                    keep[indexes[start + n]] = isKept;
                    rest[indexes[start + n]] = !isKept;
                }
            }
            ScanList = source.ScanList.ToList();
            Mask = keep;
            result = new Cloud(ScanList, rest);
        }

        /// <summary>A cloud of the points of both clouds, by the given operator.</summary>
        public Cloud(Cloud first, Cloud second, SdeCloudAdditionOperator addition)
        {
            ScanList = first.ScanList.Concat(second.ScanList).ToList();
            Mask = addition.Combine(first, second);
        }

        internal Cloud(IList<ScanId> scanList, bool[] mask)
        {
            ScanList = scanList.ToList();
            Mask = mask;
        }

        public IList<ScanId> ScanList { get; }

        internal bool[] Mask { get; }

        public long PointCount => (Mask == null) ? ScanList.Sum(x => x.PointCount) : Mask.LongCount(x => x);

        internal List<ScanPoint> ReadAllPoints()
        {
            return ScanList.SelectMany(x => x.ReadPoints()).ToList();
        }

        /// <summary>The points of the cloud, each with its scan: the points the mask keeps.</summary>
        internal List<(ScanPoint Point, ScanId Scan)> ReadPointsWithScan()
        {
            var all = ScanList.SelectMany(scan => scan.ReadPoints().Select(point => (point, scan))).ToList();
            return (Mask == null) ? all : all.Where((x, i) => i < Mask.Length && Mask[i]).ToList();
        }
    }

    /// <summary>Adds clouds: the result holds the scans of both, each with its own points kept.</summary>
    public class SdeCloudAdditionOperator
    {
        internal bool[] Combine(Cloud first, Cloud second)
        {
            if (first.Mask == null && second.Mask == null)
            {
                return null;
            }
            return MaskOf(first).Concat(MaskOf(second)).ToArray();
        }

        private static IEnumerable<bool> MaskOf(Cloud cloud)
        {
            return cloud.Mask ?? Enumerable.Repeat(true, (int)cloud.ScanList.Sum(x => x.PointCount));
        }
    }

    public enum SdeBool
    {
        False = 0,
        True = 1,
    }

    public enum SdeCallbackResult
    {
        /// <summary>Stop filtering; the points not yet seen are not kept.</summary>
        Stop = 0,
        Continue = -1,
    }

    /// <summary>A point handed to a custom filter; the filter sets IsTrue to keep it.</summary>
    public struct CustomFilterPoint
    {
        public double X;
        public double Y;
        public double Z;
        public SdeBool IsTrue;
    }

    public class FilterCustom
    {
        public delegate SdeCallbackResult Callback(CustomFilterPoint[] pointList, long count);

        private readonly Callback _callback;

        public FilterCustom(Callback callback)
        {
            _callback = callback ?? throw new ArgumentNullException(nameof(callback));
        }

        internal SdeCallbackResult Invoke(CustomFilterPoint[] pointList, long count)
        {
            return _callback(pointList, count);
        }
    }
}
