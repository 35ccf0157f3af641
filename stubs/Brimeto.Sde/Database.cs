// Stand-in for the Brimeto scan data engine (Brimeto.Sde): the point-cloud database. A database is
// one index file (e.g. Sde.sdb) listing its scans and clouds; each scan's points live in their own
// file in the "Sde.rwi" folder beside it, named by the scan's FilePath ("/Sde.rwi/<name>.rwcx").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Brimeto.Sde
{
    public class Database : IDisposable
    {
        private const string IndexMagic = "SDESDB01";
        internal const string ScanFolder = "Sde.rwi";

        private static bool _automaticSaving = true;

        private readonly List<ScanId> _scans = new List<ScanId>();
        private readonly List<CloudId> _clouds = new List<CloudId>();
        private readonly List<string> _removedScanFiles = new List<string>();
        private int _nextScanNumber = 1;

        private Database(string fileName)
        {
            FileName = Path.GetFullPath(fileName);
        }

        public string FileName { get; }

        public bool IsOpen { get; private set; }

        internal string ScanDirectory => Path.Combine(Path.GetDirectoryName(FileName), ScanFolder);

        /// <summary>
        /// When on (the default), every change is written at once; when off, only Save writes.
        /// </summary>
        public static void AutomaticSaving(bool enable)
        {
            _automaticSaving = enable;
        }

        public static Database Create(string fileName)
        {
            Library.CheckInitialized();
            var database = new Database(fileName) { IsOpen = true };
            database.Save();
            return database;
        }

        public static Database Open(string fileName)
        {
            Library.CheckInitialized();
            var database = new Database(fileName);
            database.ReadIndex();
            database.IsOpen = true;
            return database;
        }

        public ICollection<ScanId> GetScanIdList()
        {
            CheckOpen();
            return _scans.ToList();
        }

        public ICollection<CloudId> GetCloudIdList()
        {
            CheckOpen();
            return _clouds.ToList();
        }

        public void AddCloudId(Cloud cloud)
        {
            CheckOpen();
            foreach (var scan in cloud.ScanList)
            {
                if (scan.Owner != this)
                {
                    throw new SdeException($"The scan {scan.FilePath} is not in this database.");
                }
            }
            _clouds.Add(new CloudId(this, cloud.ScanList, cloud.Mask));
            Changed();
        }

        /// <summary>
        /// Removes a scan (with every cloud built on it) or a cloud from the database that holds it.
        /// </summary>
        public static void RemoveId(ScanId scan)
        {
            Database owner = scan?.Owner ?? throw new SdeException("The scan is in no database.");
            owner.CheckOpen();
            owner._clouds.RemoveAll(x => x.ScanList.Contains(scan));
            if (owner._scans.Remove(scan))
            {
                owner._removedScanFiles.Add(owner.GetScanFullPath(scan));
            }
            scan.Owner = null;
            owner.Changed();
        }

        public static void RemoveId(CloudId cloud)
        {
            Database owner = cloud?.Owner ?? throw new SdeException("The cloud is in no database.");
            owner.CheckOpen();
            owner._clouds.Remove(cloud);
            cloud.Owner = null;
            owner.Changed();
        }

        public static void RemoveIdList(IEnumerable<ScanId> scans)
        {
            foreach (var scan in scans.ToList())
            {
                RemoveId(scan);
            }
        }

        public static void RemoveIdList(IEnumerable<CloudId> clouds)
        {
            foreach (var cloud in clouds.ToList())
            {
                RemoveId(cloud);
            }
        }

        public static IEnumerable<Cloud> CreateCloudListFromCloudIdList(IEnumerable<CloudId> clouds)
        {
            return clouds.Select(x => new Cloud(x.ScanList, x.Mask)).ToList();
        }

        public static IEnumerable<Cloud> CreateCloudListFromScanIdList(IEnumerable<ScanId> scans)
        {
            return scans.Select(x => new Cloud(x)).ToList();
        }

        /// <summary>
        /// Copies a scan file into the database as a new scan. A name that is not found as given
        /// is looked up in the database's scan folder. The progress callback gets 0 and 1.
        /// </summary>
        public ScanId ImportRwcx(string fileName, Action<double> progress, int scanIndex)
        {
            CheckOpen();
            string source = File.Exists(fileName) ? fileName : Path.Combine(ScanDirectory, Path.GetFileName(fileName));
            progress?.Invoke(0);
            List<ScanPoint> points = ScanFile.Read(source);
            ScanId scan = AddScan(points, scanIndex);
            progress?.Invoke(1);
            return scan;
        }

        public void Save()
        {
            CheckOpen();
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            foreach (var file in _removedScanFiles)
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            _removedScanFiles.Clear();
            using (var writer = new BinaryWriter(File.Create(FileName)))
            {
                writer.Write(IndexMagic);
                writer.Write(_nextScanNumber);
                writer.Write(_scans.Count);
                foreach (var scan in _scans)
                {
                    writer.Write(scan.FilePath);
                    writer.Write(scan.PointCount);
                    WritePoint(writer, scan.PositionInMeter);
                    WriteVector(writer, scan.Orientation.XDirection);
                    WriteVector(writer, scan.Orientation.YDirection);
                    WriteVector(writer, scan.Orientation.ZDirection);
                }
                writer.Write(_clouds.Count);
                foreach (var cloud in _clouds)
                {
                    writer.Write(cloud.ScanList.Count);
                    foreach (var scan in cloud.ScanList)
                    {
                        writer.Write(_scans.IndexOf(scan));
                    }
                    writer.Write(cloud.Mask != null);
                    if (cloud.Mask != null)
                    {
                        writer.Write(cloud.Mask.Length);
                        foreach (bool keep in cloud.Mask)
                        {
                            writer.Write(keep);
                        }
                    }
                }
            }
        }

        public void Close()
        {
            IsOpen = false;
        }

        public void Dispose()
        {
            Close();
        }

        internal ScanId AddScan(IList<ScanPoint> points, int scanIndex)
        {
            CheckOpen();
            string name = $"Scan{_nextScanNumber++:D4}.rwcx";
            var scan = new ScanId(this, "/" + ScanFolder + "/" + name, points.Count) { ScanIndex = scanIndex };
            ScanFile.Write(GetScanFullPath(scan), points);
            _scans.Add(scan);
            Changed();
            return scan;
        }

        internal string GetScanFullPath(ScanId scan)
        {
            return Path.Combine(ScanDirectory, Path.GetFileName(scan.FilePath));
        }

        internal void Changed()
        {
            if (_automaticSaving)
            {
                Save();
            }
        }

        private void CheckOpen()
        {
            if (!IsOpen)
            {
                throw new SdeException($"The database {FileName} is closed.");
            }
        }

        private void ReadIndex()
        {
            using (var reader = new BinaryReader(File.OpenRead(FileName)))
            {
                if (reader.ReadString() != IndexMagic)
                {
                    throw new SdeException($"{FileName} is not a scan database.");
                }
                _nextScanNumber = reader.ReadInt32();
                int scanCount = reader.ReadInt32();
                for (int i = 0; i < scanCount; i++)
                {
                    var scan = new ScanId(this, reader.ReadString(), reader.ReadInt64())
                    {
                        PositionInMeter = ReadPoint(reader),
                        Orientation = new ScanId.CoordinateSystem
                        {
                            XDirection = ReadVector(reader),
                            YDirection = ReadVector(reader),
                            ZDirection = ReadVector(reader)
                        }
                    };
                    _scans.Add(scan);
                }
                int cloudCount = reader.ReadInt32();
                for (int i = 0; i < cloudCount; i++)
                {
                    int count = reader.ReadInt32();
                    var scans = new List<ScanId>();
                    for (int n = 0; n < count; n++)
                    {
                        scans.Add(_scans[reader.ReadInt32()]);
                    }
                    bool[] mask = null;
                    if (reader.ReadBoolean())
                    {
                        mask = new bool[reader.ReadInt32()];
                        for (int n = 0; n < mask.Length; n++)
                        {
                            mask[n] = reader.ReadBoolean();
                        }
                    }
                    _clouds.Add(new CloudId(this, scans, mask));
                }
            }
        }

        private static void WritePoint(BinaryWriter writer, Point3D p)
        {
            writer.Write(p.X); writer.Write(p.Y); writer.Write(p.Z);
        }

        private static void WriteVector(BinaryWriter writer, Vector3D v)
        {
            writer.Write(v.X); writer.Write(v.Y); writer.Write(v.Z);
        }

        private static Point3D ReadPoint(BinaryReader reader)
        {
            return new Point3D(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
        }

        private static Vector3D ReadVector(BinaryReader reader)
        {
            return new Vector3D(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
        }
    }
}
