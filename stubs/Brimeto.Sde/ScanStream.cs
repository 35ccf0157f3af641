// Stand-in for the Brimeto scan data engine (Brimeto.Sde): scan points, the stream that collects
// a scan into a database, and the stand-in's own scan file format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Brimeto.Sde
{
    public class ScanPoint
    {
        public ScanPoint()
        {
        }

        /// <summary>
        /// intensityPercent is the return strength, 0 to 100, kept as Luminance 0 to 1.
        /// </summary>
        public ScanPoint(Point3D coordinates, Vector3D normal, Color color, int intensityPercent)
        {
            Coordinates = coordinates;
            Normal = normal;
            Color = color;
            Luminance = intensityPercent / 100.0f;
        }

        public Point3D Coordinates { get; set; }

        public Vector3D Normal { get; set; }

        public Color Color { get; set; }

        public float Luminance { get; set; }
    }

    /// <summary>
    /// Collects the points of one scan; Close stores them as a new scan of the database.
    /// </summary>
    public class ScanStream : IDisposable
    {
        private readonly Database _database;
        private List<ScanPoint> _points = new List<ScanPoint>();

        private ScanStream(Database database)
        {
            _database = database;
        }

        public static ScanStream Open(Database database)
        {
            if (database == null || !database.IsOpen)
            {
                throw new SdeException("A scan stream needs an open database.");
            }
            return new ScanStream(database);
        }

        public void AddPoint(ScanPoint point)
        {
            if (_points == null)
            {
                throw new SdeException("The scan stream is closed.");
            }
            _points.Add(point);
        }

        /// <summary>
        /// A scan must hold at least one point.
        /// </summary>
        public ScanId Close()
        {
            if (_points == null)
            {
                throw new SdeException("The scan stream is closed.");
            }
            if (_points.Count == 0)
            {
                throw new SdeException("A scan without points cannot be stored.");
            }
            ScanId scan = _database.AddScan(_points, 0);
            _points = null;
            return scan;
        }

        public void Dispose()
        {
            _points = null;
        }
    }

    internal static class ScanFile
    {
        private const string Magic = "SDERWCX1";

        public static void Write(string path, IList<ScanPoint> points)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Magic);
                writer.Write(points.Count);
                foreach (var point in points)
                {
                    writer.Write(point.Coordinates.X); writer.Write(point.Coordinates.Y); writer.Write(point.Coordinates.Z);
                    writer.Write(point.Normal.X); writer.Write(point.Normal.Y); writer.Write(point.Normal.Z);
                    writer.Write(point.Color.A); writer.Write(point.Color.R); writer.Write(point.Color.G); writer.Write(point.Color.B);
                    writer.Write(point.Luminance);
                }
            }
        }

        public static List<ScanPoint> Read(string path)
        {
            if (!File.Exists(path))
            {
                throw new SdeException($"The scan file {path} does not exist.");
            }
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.ReadString() != Magic)
                {
                    throw new SdeException($"{path} is not a scan file.");
                }
                int count = reader.ReadInt32();
                var points = new List<ScanPoint>(count);
                for (int i = 0; i < count; i++)
                {
                    points.Add(new ScanPoint
                    {
                        Coordinates = new Point3D(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble()),
                        Normal = new Vector3D(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble()),
                        Color = Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte()),
                        Luminance = reader.ReadSingle()
                    });
                }
                return points;
            }
        }
    }
}
