/*
 * Owns the project's single Sde point database and the stream one scan writes into, all through
 * static state that every caller shares. Call Init once, then OpenDatabase, then StartScan, which
 * opens the stream and resets the counters. AddPoints only queues each batch; OnDoWork, subscribed
 * by OpenDatabase, filters the points by the configured scan range and writes them to the stream.
 * FinishScan drains the queue, closes the stream, stores a range-limited cloud per session scan
 * and returns their file names joined by semicolons, while CancelScan closes the stream and
 * deletes those scans. CloseDatabase cancels a running scan before saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ObveDex.Mobile.Common;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Logicross.TotalStation.Calc;
using SiteMeasure;
using Brimeto.Sde;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces.Scanner.Points;
using Brimeto.Ssi.Interfaces.Utilities.Point;

namespace ProjectSally.Sde
{
    public static class SdeManager
    {
        /// <summary>
        /// Batches from AddPoints wait here until OnDoWork handles them. FinishScan and CancelScan
        /// call WaitForIdle on this queue before they close the stream.
        /// </summary>
        private static ProcessingQueue<IEnumerable<I3DPoint>> _scanDataProcessingQueue = new ProcessingQueue<IEnumerable<I3DPoint>>();
        /// <summary>
        /// Set by StartScan and cleared by FinishScan or CancelScan. OnDoWork drops every batch
        /// that arrives while it is false.
        /// </summary>
        private static bool _isScanRunning = false;
        private static Database _database = null;
        /// <summary>
        /// Scan ids closed in the current session: StartScan clears the list, FinishScan reports it
        /// and DeleteScan() removes these scans from the database.
        /// </summary>
        private static List<ScanId> _scans = new List<ScanId>();
        /// <summary>
        /// Flips on each batch handled while memory use is over the limit, so OnDoWork forces a
        /// collection on every other such batch rather than on all of them.
        /// </summary>
        private static bool _memoryRefreshed = false;

        public static SemaphoreSlim DataLoadingSemaphore = new SemaphoreSlim(1, 1);

        private static readonly Point3D _origin = new Point3D(0, 0, 0);
        private static Vector3D _normal;
        private static ScanStream _stream = null;
        /// <summary>
        /// Both counters start at zero in StartScan and rise together for each stored point.
        /// _pointCount decides whether a scan is empty; _totalScanCount is the value callers read.
        /// </summary>
        private static long _pointCount = 0;
        private static long _totalScanCount = 0;
        /// <summary>
        /// The range limits are read once per StartScan and checked for every point in OnDoWork, so
        /// they must be set before the first batch is handled.
        /// </summary>
        private static ScanRangePrmIO _scanRange;

        /// <summary>
        /// Closing first lets this run while a database is already open. If closing fails,
        /// _database stays set, CreateDatabase throws, and the method logs the error and returns
        /// false.
        /// </summary>
        public static bool OpenDatabase()
        {
            try
            {
                CloseDatabase();
                _scanDataProcessingQueue.DoWork += OnDoWork;
                CreateDatabase();
                return true;
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
                return false;
            }
        }
        public static void Init()
        {
            Library.Init();
            Library.RenderCacheSize = 200000000;
            Library.CloudCacheSize = 20000000;
            // With automatic saving off, changes reach the file only through the explicit Save
            // calls made throughout this class.
            Database.AutomaticSaving(false);
            SdeViewHandler.Initialize();
        }
        public static void Defenestrate()
        {
            Library.Uninit();
            SdeViewHandler.Dispose();
        }
        public static void CloseDatabase()
        {
            if (_database != null)
            {
                try
                {
                    // A running scan is cancelled first, so its stream is closed and its scans are
                    // deleted before the save.
                    if (_isScanRunning)
                    {
                        CancelScan();
                    }
                    _database.Save();
                    _database.Close();
                    _database.Dispose();
                    _database = null;
                    Logicross.Logger.Trace("Sde: Close database.");

                    _scanDataProcessingQueue.DoWork -= OnDoWork;
                }
                catch (Exception ex)
                {
                    Logicross.Logger.Error(ex);
                }
            }
            // The forced collection runs even when no database was open.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        public static bool StartScan(Vector3D normal)
        {
            try
            {
                Logicross.Logger.Trace("Sde: Start scan.");
                _normal = normal;
                // The flag is set before the stream opens. If opening the stream or reading the
                // range throws, the flag is reset and the method returns false.
                _isScanRunning = true;
                _stream = Brimeto.Sde.ScanStream.Open(_database);
                _pointCount = 0;
                _totalScanCount = 0;

                _scanRange = new ScanRangePrmIO();
                _scanRange.Read();

                _scans.Clear();
                _memoryRefreshed = false;

                return true;
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
                _isScanRunning = false;
                return false;
            }
        }
        public static void CancelScan()
        {
            try
            {
                if (_stream != null && _isScanRunning)
                {
                    Logicross.Logger.Trace("Sde: Cancel scan.");
                    // Cleared before waiting, so batches that still arrive are dropped instead of
                    // reaching the stream while it closes.
                    _isScanRunning = false;
                    _scanDataProcessingQueue.WaitForIdle();
                    // A scan with no stored point gets one transparent point at the origin before
                    // Close, the same step FinishScan takes.
                    if (_pointCount == 0)
                    {
                        Logicross.Logger.Trace("Sde: Scaned points is zero.");
                        _stream.AddPoint(new ScanPoint(new Point3D(0, 0, 0), new Vector3D(0, 0, 0), Color.FromArgb(0, 0, 0, 0), 100));
                    }
                    ScanId scan = _stream.Close();
                    _scans.Add(scan);
                    _stream.Dispose();
                    _stream = null;
                    // DeleteScan() removes every scan in _scans, so cancelling discards this scan
                    // together with any other closed in the same session.
                    DeleteScan();
                }
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
            }
        }
        /// <summary>
        /// Removes whichever scan id comes last in the database's list, which need not be one from
        /// _scans. FinishScan calls it right after closing an empty scan.
        /// </summary>
        static bool DeleteLastScan()
        {
            try
            {
                if (_database == null || _database.GetScanIdList().Count() == 0)
                    return false;

                var scan = _database.GetScanIdList().Last();
                Logicross.Logger.Trace($"Sde: Delete last scan. [{scan.FilePath}]");
                Database.RemoveId(scan);
                _database.Save();
                return true;
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
                return false;
            }
        }
        static bool DeleteScan()
        {
            try
            {
                if (_database == null || _database.GetScanIdList().Count() == 0 || _scans.Count == 0)
                    return false;

                foreach (var item in _scans)
                {
                    Logicross.Logger.Trace($"Sde: Delete scan. [{item.FilePath}]");
                }
                Database.RemoveIdList(_scans);
                _scans.Clear();
                _database.Save();
                return true;
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// fileName takes the semicolon-joined form that FinishScan returns, and empty entries are
        /// skipped. Only the first name found in the database is removed, and the method returns
        /// true at once. For "a;b", only a is removed if it exists, and b is tried only when a is
        /// missing; a null fileName lands in the catch and gives false.
        /// </summary>
        public static bool DeleteScan(string fileName)
        {
            try
            {
                if (_database == null)
                    return false;

                var fileNames = fileName.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var file in fileNames)
                {
                    var scan = _database.GetScanIdList().Where(x => x.FilePath == file).FirstOrDefault();
                    if (scan != null)
                    {
                        Logicross.Logger.Trace($"Sde: Delete scan. [{scan.FilePath}]");
                        Database.RemoveId(scan);
                        _database.Save();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
            }
            return false;
        }
        /// <summary>
        /// Returns true when the scan stored no point and holds only the placeholder point;
        /// fileName still names it. With no open stream it returns false, leaves fileName empty and
        /// reports the count from the last scan.
        /// </summary>
        public static bool FinishScan(out string fileName, out int scanCount, double range)
        {
            bool result = false;
            fileName = "";
            if (_stream != null)
            {
                Logicross.Logger.Trace("Sde: Finish scan.");
                _scanDataProcessingQueue.WaitForIdle();
                // Cleared only after the drain, so batches still queued when this is called are
                // stored; batches that arrive later are dropped instead of reaching the stream
                // while it closes.
                _isScanRunning = false;
                if (_pointCount == 0)
                {
                    result = true;
                    _stream.AddPoint(new ScanPoint(new Point3D(0, 0, 0), new Vector3D(0, 0, 0), Color.FromArgb(0, 0, 0, 0), 100));
                }
                ScanId scan = _stream.Close();
                _scans.Add(scan);
                // An empty scan that follows others already in _scans is taken off the list,
                // deleted as the database's last scan and reported as false.
                if (result && _scans.Count > 1)
                {
                    result = false;
                    _scans.Remove(scan);
                    DeleteLastScan();
                }
                if (result)
                {
                    Logicross.Logger.Trace("Sde: Scaned points is zero.");
                }
                _stream.Dispose();

                // Each scan in the list gets a cloud holding only the points within range of the
                // scan's position; a range of 0 or less keeps the whole scan.
                foreach (var item in _scans)
                {
                    AddCloudInRange(item, range);
                }
                _database.Save();

                // Scans with paths p1 and p2 give "p1;p2".
                fileName = string.Join(";", _scans.Select(x => x.FilePath));
            }
            // Read after the queue has drained, so the count includes the points stored from it.
            scanCount = (int)_totalScanCount;
            _stream = null;
            return result;
        }
        /// <summary>
        /// When the scan and cloud counts differ, or isRefresh is set, every cloud is rebuilt: all
        /// clouds are removed, one per scan is added through AddCloudInRange, and the database is
        /// saved. Clouds with no points left after filtering are left out of the result.
        /// </summary>
        public static IEnumerable<Cloud> GetInRangeClouds(double range, bool isRefresh)
        {
            if (GetScanIdList().Count() != GetCloudIdList().Count() || isRefresh)
            {
                var cloudIds = GetCloudIdList();
                foreach (var cloud in cloudIds)
                {
                    foreach (var scan in cloud.ScanList)
                    {
                        Logicross.Logger.Trace($"Sde: Delete exit cloud. [{scan.FilePath}]");
                    }
                }
                Database.RemoveIdList(cloudIds);
                foreach (var scan in GetScanIdList())
                {
                    AddCloudInRange(scan, range);
                }
                _database.Save();
            }
            return Database.CreateCloudListFromCloudIdList(GetCloudIdList()).Where(x => x.PointCount != 0);
        }
        /// <summary>
        /// Builds one unfiltered cloud per scan without storing it, and leaves out clouds that have
        /// no points.
        /// </summary>
        public static IEnumerable<Cloud> GetClouds()
        {
            return Database.CreateCloudListFromScanIdList(GetScanIdList()).Where(x => x.PointCount != 0);
        }
        /// <summary>
        /// Only queues the batch, so the method returns before any point is stored; OnDoWork stores
        /// the points later, and only while a scan is running.
        /// </summary>
        public static void AddPoints(IEnumerable<I3DPoint> points)
        {
            _scanDataProcessingQueue.QueueForWork(points);
        }
        /// <summary>
        /// Removes every scan and then every cloud but saves nothing itself, so the removal reaches
        /// the file only at the next Save. Returns false on every path.
        /// </summary>
        public static bool ClearScan()
        {
            try
            {
                if (_database == null)
                    return false;

                Logicross.Logger.Trace("Sde: Clear all scans.");
                if (GetScanIdList().Count() != 0)
                {
                    Database.RemoveIdList(GetScanIdList());
                }
                if (GetCloudIdList().Count() != 0)
                {
                    Database.RemoveIdList(GetCloudIdList());
                }
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
            }
            return false;
        }
        /// <summary>
        /// Matches one exact FilePath, so a semicolon-joined name from FinishScan that holds two
        /// scans matches nothing and gives 0.
        /// </summary>
        public static long GetScanPointsCount(string fileName)
        {
            try
            {
                if (_database == null) return 0;

                ScanId scan = GetScanIdList().FirstOrDefault(x => x.FilePath == fileName);
                if (scan != null)
                {
                    return scan.PointCount;
                }
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
            }
            return 0;
        }
        /// <summary>
        /// Works on its own Database object, created at the same path CreateDatabase uses, not on
        /// _database. Each file is imported, then that database is saved and closed; any exception
        /// is logged and gives false.
        /// </summary>
        public static bool LoadExistScanData(params string[] fileNames)
        {
            try
            {
                var database = Database.Create(Path.Combine(App.RootDir, ProjectManager.CurrentProject.Name, ProjectManager.CurrentProject.Name + " Files", "Sde.sdb"));
                foreach (var item in fileNames)
                {
                    Logicross.Logger.Trace($"Sde: Load exist scan. [/Sde.rwi/{item}]");
                    database.ImportRwcx(item, null, 0);
                }
                database.Save();
                database.Close();
                return true;
            }
            catch (Exception ex)
            {
                Logicross.Logger.Error(ex);
            }
            return false;
        }

        #region Helper
        /// <summary>
        /// An empty list stands in when no database is open, so callers can count and enumerate
        /// without a null check.
        /// </summary>
        private static IEnumerable<ScanId> GetScanIdList()
        {
            if (_database != null)
            {
                return _database.GetScanIdList(); ;
            }
            else
            {
                ICollection<ScanId> list = new List<ScanId>();
                return list;
            }
        }
        private static IEnumerable<CloudId> GetCloudIdList()
        {
            if (_database != null)
            {
                return _database.GetCloudIdList();
            }
            else
            {
                ICollection<CloudId> list = new List<CloudId>();
                return list;
            }
        }
        /// <summary>
        /// The filter keeps a point when its straight-line distance from the scan position is at
        /// most range. With the position at (0, 0, 0), a point at (3, 4, 0) is 5 away, so it is
        /// kept for range 5 and dropped for range 4.
        /// </summary>
        private static void AddCloudInRange(ScanId scanId, double range)
        {
            Logicross.Logger.Trace($"Sde: Add cloud. [{scanId.FilePath}]");
            if (range <= 0)
            {
                _database.AddCloudId(new Cloud(scanId));
            }
            else
            {
                var pos = scanId.PositionInMeter;
                var filter = new FilterCustom((CustomFilterPoint[] pointList, long count) =>
                {
                    for (int n = 0; n < count; n++)
                    {
                        double dist = Math.Sqrt(Math.Pow((pos.X - pointList[n].X), 2)
                                  + Math.Pow((pos.Y - pointList[n].Y), 2)
                                  + Math.Pow((pos.Z - pointList[n].Z), 2));
                        pointList[n].IsTrue = (SdeBool)((dist <= range) ? 1 : 0);
                    }
                    return (SdeCallbackResult)(-1);
                });
                Cloud cloud = new Cloud(new Cloud(scanId), filter, 0, out Cloud result);
                _database.AddCloudId(cloud);
            }
        }
        /// <summary>
        /// Runs once for each queued batch and uses only the Cartesian3DPointAndLuminance items in
        /// it. The lock on _stream keeps the writes of handlers that run at the same moment apart.
        /// </summary>
        private static void OnDoWork(object sender, ProcessingQueueEventArgs<IEnumerable<I3DPoint>> e)
        {
            if (!_isScanRunning) return;

            IEnumerable<Cartesian3DPointAndLuminance> received = e.Work.OfType<Cartesian3DPointAndLuminance>().Cast<Cartesian3DPointAndLuminance>();
            List<Cartesian3DPointAndLuminance> pointList = received.ToList();

            lock (_stream)
            {
                // Once the working set passes about 2 GB and at least one point is stored, the
                // first such batch forces a collection, the next only resets the flag, and the
                // third collects again.
                if (Environment.WorkingSet > 2000000000 && _pointCount != 0)
                {
                    if (!_memoryRefreshed)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        _memoryRefreshed = true;
                    }
                    else
                    {
                        _memoryRefreshed = false;
                    }
                }

                foreach (var p in pointList)
                {
                    var pos = new Point3D(p.X, p.Y, p.Z);

                    // A limit applies only when both Enable and the matching minimum or maximum
                    // switch are on. With Minimum 1 and Maximum 50, points at 0.5 and 60 are
                    // skipped, and points at exactly 1 or 50 are kept.
                    var rangePoint = Math.Abs(_origin.DistanceTo2D(pos));
                    if (_scanRange.Enable && _scanRange.EnableMinimum && rangePoint < _scanRange.Minimum)
                        continue;
                    if (_scanRange.Enable && _scanRange.EnableMaximum && rangePoint > _scanRange.Maximum)
                        continue;

                    // Luminance is divided by 255, so 255 becomes 1.0 and 51 becomes 0.2; no
                    // normal or colour is set on the point.
                    var sdePoint = new ScanPoint
                    {
                        Coordinates = pos,
                        Luminance = (float)p.Luminance / 255.0f
                    };

                    _stream.AddPoint(sdePoint);
                    _pointCount++;
                    _totalScanCount++;
                }
            }
        }

        /// <summary>
        /// Counts the points stored since StartScan, so during a scan it trails any batches still
        /// in the queue.
        /// </summary>
        public static int GetCurrentScanCount()
        {
            return (int)_totalScanCount;
        }

        /// <summary>
        /// For project P the file is App.RootDir/P/P Files/Sde.sdb. The folder is created when it
        /// is missing, and an existing file is opened rather than created.
        /// </summary>
        private static void CreateDatabase()
        {
            if (_database != null)
            {
                throw new Exception("Database is currently open.");
            }

            var fileDirectory = Path.Combine(App.RootDir, ProjectManager.CurrentProject.Name, ProjectManager.CurrentProject.Name + " Files");
            var fileName = Path.Combine(fileDirectory, "Sde") + ".sdb";
            Directory.CreateDirectory(fileDirectory);
            if (File.Exists(fileName))
            {
                Logicross.Logger.Trace($"Sde: Open database. [{fileName}]");
                _database = Database.Open(fileName);
            }
            else
            {
                Logicross.Logger.Trace($"Sde: Create database. [{fileName}]");
                _database = Database.Create(fileName);
            }
        }
        #endregion
    }
}
