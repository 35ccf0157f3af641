/*
 * Loads the project's scan stations from the database, moves and turns each matching point cloud
 * to its station, and keeps three lists in step. _internalItems holds one item per scan in
 * scan-number order. DisplayItems puts a header before each station's scans for the view, and
 * ScanData holds the models that are drawn. ResetPositionInMeter runs a load under
 * SdeManager.DataLoadingSemaphore: it calls PrepareSingleCloud or PrepareMultiCloud per scan
 * record, then CreateDisplayItems on the UI dispatcher, then ReloadDrawList. Dispose empties all
 * three lists, and the file also holds small ICommand classes.
 */
using Logicross.Database;
using Database = Logicross.Database.Database;
using ProjectSally.Model;
using ProjectSally.Sde;
using ProjectSally.Sde.ModelObject;
using static Brimeto.Sde.ScanId;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Brimeto.Sde;
using Logicross.TotalStation.Calc;
using ProjectSally.DatabaseExtensions;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using ProjectSally.Properties;

namespace ProjectSally.ViewModel
{
    public class Project3DViewerViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised with a zoom delta: -ZoomStep from ZoomInCommand and +ZoomStep from
        /// ZoomOutCommand.
        /// </summary>
        public event Action<double> Zoom;
        /// <summary>
        /// Raised on the UI dispatcher right before DisplayItems is rebuilt after a load, and
        /// before it is replaced by an empty list in Dispose.
        /// </summary>
        public event Action DataLoaded;

        public SyncCommand<TurnTo> StartJoystickCommand { get; }
        public SyncCommand StopJoystickCommand { get; }
        public SyncCommand ZoomInCommand { get; }
        public SyncCommand ZoomOutCommand { get; }

        /// <summary>
        /// Range filter in effect at the last load or Dispose; ResetPositionInMeter compares it
        /// with the current filter to build the flag it passes to SdeManager.GetInRangeClouds.
        /// </summary>
        private double _currentRange;
        private const double NormalJoystickSize = 48;
        private const double LargeJoystickSize = 72;
        /// <summary>
        /// Size of each zoom step sent through Zoom.
        /// </summary>
        private const double ZoomStep = 0.5;

        public ProjectDataModel CurrentProject
        {
            get => ProjectManager.CurrentProject;
        }

        /// <summary>
        /// Maps a station point name to its palette color while station coloring is on. It is
        /// cleared at each load and each color-mode change, so palette slots are handed out again
        /// from index 0.
        /// </summary>
        private Dictionary<string, Color> _colorMap = new Dictionary<string, Color>();
        /// <summary>
        /// True until a load completes and again after Dispose. While it is true, the Prepare
        /// methods append new items instead of comparing them with existing ones.
        /// </summary>
        private bool _isFirstLoad = true;

        /// <summary>
        /// View list made of a header item (IsGroupMember false) followed by that station's scan
        /// items; ReloadDrawList relies on this order.
        /// </summary>
        public List<ScanStationItem> DisplayItems { get; set; } = new List<ScanStationItem>();
        /// <summary>
        /// One item per loaded scan, where slot n-1 belongs to scan number n; update loads replace
        /// entries in place by that index.
        /// </summary>
        private List<ScanStationItem> _internalItems = new List<ScanStationItem>();
        /// <summary>
        /// Models that are drawn; ReloadDrawList rebuilds this list from the visible members of
        /// visible groups.
        /// </summary>
        public ClientModelList ScanData { get; set; } = new ClientModelList();
        public Project3DViewerViewModel()
        {
            ZoomInCommand = new SyncCommand(ZoomIn);
            ZoomOutCommand = new SyncCommand(ZoomOut);
            // Seeding with the current filter makes the first load report an unchanged range
            // unless the filter changes in between.
            _currentRange = ProjectManager.GetContainer<RegScan>().RangeFilter;
            // Whoever invokes ProjectManager.ResetScanData clears this view model's loaded data.
            ProjectManager.ResetScanData = Dispose;
        }
        public override void Dispose()
        {
            base.Dispose();
            // After a reset, the next load passes false as the range-changed flag unless the
            // filter changes again.
            _currentRange = ProjectManager.GetContainer<RegScan>().RangeFilter;
            foreach (var item in ScanData)
            {
                item.Dispose();
            }
            ScanData.Clear();
            foreach (var item in _internalItems)
            {
                item.Model.Dispose();
            }
            _internalItems.Clear();
            DisplayItems.Clear();
            // Invoke is synchronous, so bound views already hold the empty list when this method
            // continues.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                DataLoaded?.Invoke();
                this.DisplayItems = new List<ScanStationItem>();
                this.RaisePropertyChanged(nameof(this.DisplayItems));
            });
            // The next ResetPositionInMeter appends fresh items numbered from 1.
            _isFirstLoad = true;
            // Forces a full collection and waits for finalizers before Dispose returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Only scan items are touched; CreateDisplayItems creates header items without a Model.
        /// </summary>
        public void ChangePointSize(SdePointSize ps)
        {
            foreach (var item in DisplayItems)
            {
                if (item.IsGroupMember)
                {
                    item.Model.SetPointSize(ps);
                }
            }
        }
        /// <summary>
        /// Station colors are handed out again in DisplayItems order, so the first station listed
        /// gets palette index 0.
        /// </summary>
        public void ChangeScanColorMode()
        {
            _colorMap.Clear();
            foreach (var item in DisplayItems)
            {
                if (item.IsGroupMember)
                {
                    UpdateColor(item);
                }
            }
        }

        /// <summary>
        /// async void: callers cannot await this method or catch its exceptions. The semaphore
        /// keeps it from overlapping other code that waits on DataLoadingSemaphore.
        /// </summary>
        public async void ResetPositionInMeter()
        {
            await SdeManager.DataLoadingSemaphore.WaitAsync();
            try
            {
                var rangeFilter = ProjectManager.GetContainer<RegScan>().RangeFilter;
                // The second argument is true only when the filter differs from the one used by
                // the previous load.
                IEnumerable<Cloud> cloudList = SdeManager.GetInRangeClouds(rangeFilter, rangeFilter != _currentRange);
                _currentRange = rangeFilter;
                IEnumerable<DbScanStation> dbScanStationList = Database.Select<DbScanStation>();
                _colorMap.Clear();
                // 1-based scan number, passed by ref through every station; it sets both the
                // item's label and its slot in _internalItems.
                int scanIndex = 1;
                foreach (var dbScanStation in dbScanStationList)
                {
                    DbCoordinateExt station = Database.Select<DbCoordinateExt>(WhereSelector.Gen("Id", dbScanStation.InstCoordId)).FirstOrDefault();
                    // Id 0 means the station has no stored coordinate, so a coordinate named FREE
                    // at the origin is used instead.
                    if (dbScanStation.InstCoordId == 0)
                        station = new DbCoordinateExt(0, "FREE", 0, 0, 0);
                    DbCoordinateExt backSight = Database.Select<DbCoordinateExt>(WhereSelector.Gen("Id", dbScanStation.BSCoordId)).FirstOrDefault();
                    if (dbScanStation.BSCoordId == 0)
                        backSight = new DbCoordinateExt(0, "FREE", 0, 0, 0);
                    // Heading = negated direction angle from station to backsight, plus the
                    // backsight angle stored with the scan station. Values within 1e-10 of zero
                    // become exactly 0, so the Prepare methods keep the unrotated axes.
                    var stationAngle = -BasicCalc.DirectionAngle(station.GetPoint(), backSight.GetPoint());
                    var deviceAngle = dbScanStation.BSAngle;
                    var direction = (stationAngle + deviceAngle);
                    if (Math.Abs(direction) <= 1e-10)
                        direction = 0;
                    var dbScanDataList = Database.Select<DbScanData>(WhereSelector.Gen("ScanStationId", dbScanStation.Id));
                    foreach (var dbScanData in dbScanDataList)
                    {
                        string fileName = GetFileName(dbScanData.FileName);
                        // The stored name is cut to its last path component and split on ';'. One
                        // part names one cloud file; several parts mean the scan is summed from
                        // several clouds.
                        var fileNames = fileName.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (fileNames.Length == 1)
                        {
                            // !_isFirstLoad selects update mode: compare and replace by scan
                            // number instead of appending.
                            PrepareSingleCloud(cloudList, fileName, station, dbScanStation, dbScanData, direction, ref scanIndex, !_isFirstLoad);
                        }
                        else
                        {
                            PrepareMultiCloud(cloudList, fileNames, station, dbScanStation, dbScanData, direction, ref scanIndex, !_isFirstLoad);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An exception anywhere in the loop ends the load here. The semaphore is released,
                // DisplayItems and ScanData keep their old contents, and _internalItems may
                // already hold part of the new load.
                SdeManager.DataLoadingSemaphore.Release();
                return;
            }
            var grouped = new Dictionary<string, List<ScanStationItem>>();
            foreach (var item in _internalItems)
            {

                if (!grouped.ContainsKey(item.StationName))
                {
                    grouped.Add(item.StationName, new List<ScanStationItem>());
                }
                grouped[item.StationName].Add(item);
            }
            // Dispatcher.Invoke blocks until the UI thread has raised DataLoaded and rebuilt
            // DisplayItems, so ReloadDrawList below walks the new list.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                DataLoaded?.Invoke();
                this.CreateDisplayItems();
            });
            ReloadDrawList();
            // From now on, loads run in update mode.
            _isFirstLoad = false;
            SdeManager.DataLoadingSemaphore.Release();
        }

        /// <summary>
        /// Handles every cloud whose file name equals the scan's: it moves the cloud to the
        /// station, turns it about the vertical axis by direction, and creates or refreshes the
        /// matching ScanStationItem. In update mode scanIndex goes up once per matched cloud; on a
        /// first load it goes up only when an item is appended.
        /// </summary>
        private void PrepareSingleCloud(IEnumerable<Cloud> cloudList, string dbScanFileName, DbCoordinateExt station, DbScanStation dbScanStation, DbScanData dbScanData, double direction, ref int scanIndex, bool isUpdate = false)
        {
            foreach (var cloud in cloudList)
            {
                if (GetFileName(cloud.GetFilePath()) != dbScanFileName) continue;
                // StationItem combines the station coordinate with the station's true height,
                // giving the position the cloud is moved to.
                var stationItem = new StationItem(station, dbScanStation.GetTrueHeight()) { Name = GetPointName(station) };
                cloud.SetPositionInMeter(stationItem.StationPosition);

                var coordinateSystem = new CoordinateSystem()
                {
                    XDirection = new Vector3D(1, 0, 0),
                    YDirection = new Vector3D(0, 1, 0),
                    ZDirection = new Vector3D(0, 0, 1)
                };
                if (direction != 0)
                {
                    // Rotation about Z: X axis (cos, sin, 0), Y axis (-sin, cos, 0). For example,
                    // direction = π/2 gives X = (0, 1, 0) and Y = (-1, 0, 0).
                    coordinateSystem.XDirection = new Vector3D(Math.Cos(direction), Math.Sin(direction), 0);
                    coordinateSystem.YDirection = new Vector3D(-Math.Sin(direction), Math.Cos(direction), 0);
                    coordinateSystem.ZDirection = new Vector3D(0, 0, 1);
                }
                cloud.SetOrientation(coordinateSystem);

                var color = dbScanData.ScanColor.Split(',');
                // The four parsed values are discarded; these calls only throw when ScanColor does
                // not hold at least four comma-separated byte values, which ends the load early.
                byte.Parse(color[0]);
                byte.Parse(color[1]);
                byte.Parse(color[2]);
                byte.Parse(color[3]);

                // When the list holds more than scanIndex items, the item already in this scan's
                // slot is recolored in the current mode.
                if (_internalItems.Count > scanIndex)
                {
                    UpdateColor(_internalItems[scanIndex - 1]);
                }

                // In update mode, a slot whose station position matches exactly on X, Y and Z
                // keeps its existing item and model. Any difference builds a new item.
                if (isUpdate && scanIndex <= _internalItems.Count && _internalItems[scanIndex - 1].StationItem.StationPosition.X == stationItem.StationPosition.X &&
                        _internalItems[scanIndex - 1].StationItem.StationPosition.Y == stationItem.StationPosition.Y &&
                        _internalItems[scanIndex - 1].StationItem.StationPosition.Z == stationItem.StationPosition.Z)
                {
                }
                else
                {
                    var sdeModel = new Brimeto.Sde.Model(cloud);
                    sdeModel.SetPointSize(ProjectManager.GetContainer<RegScan>().PointSize);
                    var dbInstCoord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", dbScanStation.InstCoordId));
                    // Label is the instrument point's name, FREE for id 0, or --- when a non-zero
                    // id has no matching row.
                    string stationName = "---";
                    if (dbInstCoord != null)
                        stationName = GetPointName(dbInstCoord);
                    else if (dbScanStation.InstCoordId == 0)
                        stationName = "FREE";
                    // The number is padded to three digits, so scanIndex 7 gives Resources.Scan +
                    // "007"; numbers above 999 keep all their digits.
                    var scanStationItem = new ScanStationItem(dbScanData.ScanVisible)
                    {
                        ScanIndex = Resources.Scan + scanIndex.ToString().PadLeft(3, '0'),
                        StationName = stationName,
                        StationItem = stationItem,
                        Model = sdeModel,
                        FileName = dbScanFileName,
                    };
                    UpdateColor(scanStationItem);
                    scanStationItem.SetBoundingBoxes();
                    // An existing slot is replaced in place; past the end of the list, the item is
                    // appended as on a first load.
                    if (isUpdate && scanIndex <= _internalItems.Count)
                    {
                        _internalItems[scanIndex - 1] = scanStationItem;
                    }
                    else
                    {
                        // On a first load the counter advances only here. In update mode it
                        // advances after each matched cloud instead.
                        if (!isUpdate) scanIndex++;
                        if (dbScanData.ScanVisible)
                        {
                            // Only visible scans join ScanData at this point; ReloadDrawList
                            // rebuilds ScanData from DisplayItems after the load.
                            ScanData.Add(sdeModel);
                        }
                        _internalItems.Add(scanStationItem);
                    }
                }
                if (isUpdate) scanIndex++;
            }
        }

        /// <summary>
        /// Merges every cloud whose file name is in the list into one cloud, then places, turns and
        /// records it as PrepareSingleCloud does. Each record therefore yields at most one item and
        /// advances scanIndex at most once.
        /// </summary>
        private void PrepareMultiCloud(IEnumerable<Cloud> cloudList, string[] dbScanFileNames, DbCoordinateExt station, DbScanStation dbScanStation, DbScanData dbScanData, double direction, ref int scanIndex, bool isUpdate = false)
        {
            var selCloudList = cloudList
                .Where(x => dbScanFileNames.Contains(GetFileName(x.GetFilePath())));

            // The filtered query is enumerated again to size the array. Names are kept in cloud
            // order and joined with ';' to form the item's FileName.
            string[] multiFileName = new string[selCloudList.Count()];
            Cloud sumCloud = null;
            int i = 0;
            foreach (var cloud in selCloudList)
            {
                multiFileName[i++] = GetFileName(cloud.GetFilePath());
                // The first matched cloud is used as is; each further one is combined with the
                // running sum, so three files give Cloud(Cloud(a, b), c). With no match sumCloud
                // stays null and the scan is skipped.
                if (sumCloud == null)
                {
                    sumCloud = cloud;
                    continue;
                }
                sumCloud = new Cloud(sumCloud, cloud, new SdeCloudAdditionOperator());
            }
            var stationItem = new StationItem(station, dbScanStation.GetTrueHeight()) { Name = GetPointName(station) };
            // Returning here also leaves scanIndex unchanged in update mode.
            if (sumCloud == null) return;
            sumCloud.SetPositionInMeter(stationItem.StationPosition);

            var coordinateSystem = new CoordinateSystem()
            {
                XDirection = new Vector3D(1, 0, 0),
                YDirection = new Vector3D(0, 1, 0),
                ZDirection = new Vector3D(0, 0, 1)
            };
            if (direction != 0)
            {
                coordinateSystem.XDirection = new Vector3D(Math.Cos(direction), Math.Sin(direction), 0);
                coordinateSystem.YDirection = new Vector3D(-Math.Sin(direction), Math.Cos(direction), 0);
                coordinateSystem.ZDirection = new Vector3D(0, 0, 1);
            }
            sumCloud.SetOrientation(coordinateSystem);

            var color = dbScanData.ScanColor.Split(',');
            byte.Parse(color[0]);
            byte.Parse(color[1]);
            byte.Parse(color[2]);
            byte.Parse(color[3]);
            // Recolors the item already in this scan's slot whenever that slot exists (count >=
            // scanIndex).
            if (_internalItems.Count >= scanIndex)
            {
                UpdateColor(_internalItems[scanIndex - 1]);
            }
            // Same exact position test as the single-cloud path: an unchanged station keeps its
            // existing item and model.
            if (isUpdate && scanIndex <= _internalItems.Count && _internalItems[scanIndex - 1].StationItem.StationPosition.X == stationItem.StationPosition.X &&
                    _internalItems[scanIndex - 1].StationItem.StationPosition.Y == stationItem.StationPosition.Y &&
                    _internalItems[scanIndex - 1].StationItem.StationPosition.Z == stationItem.StationPosition.Z)
            {
            }
            else
            {
                var sdeModel = new Brimeto.Sde.Model(sumCloud);
                sdeModel.SetPointSize(ProjectManager.GetContainer<RegScan>().PointSize);
                var dbInstCoord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", dbScanStation.InstCoordId));
                string stationName = "---";
                if (dbInstCoord != null)
                    stationName = GetPointName(dbInstCoord);
                else if (dbScanStation.InstCoordId == 0)
                    stationName = "FREE";
                var scanStationItem = new ScanStationItem(dbScanData.ScanVisible)
                {
                    ScanIndex = Resources.Scan + scanIndex.ToString().PadLeft(3, '0'),
                    StationName = stationName,
                    StationItem = stationItem,
                    Model = sdeModel,
                    FileName = string.Join(";", multiFileName),
                };
                UpdateColor(scanStationItem);
                scanStationItem.SetBoundingBoxes();
                if (isUpdate && scanIndex <= _internalItems.Count)
                {
                    _internalItems[scanIndex - 1] = scanStationItem;
                }
                else
                {
                    if (!isUpdate) scanIndex++;
                    if (dbScanData.ScanVisible)
                    {
                        ScanData.Add(sdeModel);
                    }
                    _internalItems.Add(scanStationItem);
                }
            }
            if (isUpdate) scanIndex++;
        }

        /// <summary>
        /// In the single color, panoramic image and grayscale intensity modes, turning on station
        /// coloring gives all scans of one station a shared palette color; with it off, each scan's
        /// own color is used. Other modes call their own setter on the item, and modes not listed
        /// leave the item as it is.
        /// </summary>
        private void UpdateColor(ScanStationItem scanStationItem)
        {
            var regCommon = ProjectManager.GetContainer<RegCommon>();
            switch (regCommon.ScanColorMode)
            {
                case SdeColorMode.SingleColor:
                case SdeColorMode.PanoramicImage:
                case SdeColorMode.GrayScaleIntensity:
                    if (!regCommon.IsStationScanColor)
                    {
                        scanStationItem.SetScanColor();
                        break;
                    }
                    Color currentColor;
                    if (this._colorMap.ContainsKey(scanStationItem.StationItem.Name))
                    {
                        currentColor = this._colorMap[scanStationItem.StationItem.Name];
                    }
                    else
                    {
                        // A new station name takes the next palette slot and wraps around: with an
                        // 8-color palette the ninth station gets 8 - 8 = 0.
                        int mapIndex = this._colorMap.Count;
                        while (mapIndex >= Controls.ColorSelector.ColorPalettes.Count)
                        {
                            mapIndex -= Controls.ColorSelector.ColorPalettes.Count;
                        }
                        currentColor = Controls.ColorSelector.ColorPalettes[mapIndex];
                        this._colorMap.Add(scanStationItem.StationItem.Name, currentColor);
                    }
                    scanStationItem.SetStationColor(currentColor);
                    break;
                case SdeColorMode.GrayScaleReflectance:
                    scanStationItem.SetGrayScaleIntensityColor();
                    break;
                case SdeColorMode.ColorCodedIntensity:
                    scanStationItem.SetColorCodedIntensityColor();
                    break;
                case SdeColorMode.HeightColored:
                    scanStationItem.SetHeightColor();
                    break;
                default:
                    break;
            }
        }

        private string GetFileName(string filePath) => System.IO.Path.GetFileName(filePath);
        /// <summary>
        /// A null or empty name is shown as No_name.
        /// </summary>
        private string GetPointName(DbCoordinateExt point)
        {
            string pointName = string.IsNullOrEmpty(point.Name) ? "No_name" : point.Name;
            return pointName ?? "";
        }

        /// <summary>
        /// Walks DisplayItems in order. Each header sets whether the members after it are enabled,
        /// and a member is drawn only if both its header and itself are visible. For example, a
        /// hidden header followed by two visible scans adds neither scan, and both get
        /// IsHeaderEnabled false. Members before any header count as enabled.
        /// </summary>
        internal void ReloadDrawList()
        {
            this.ScanData.Clear();
            bool isfGroupHeaderEnabled = true;
            foreach (var item in DisplayItems)
            {
                if (!item.IsGroupMember)
                {
                    isfGroupHeaderEnabled = item.IsVisible;
                    continue;
                }

                // Refreshes the member's own visibility before it is tested below.
                item.UpdateIsVisible();
                item.IsHeaderEnabled = isfGroupHeaderEnabled;

                if (isfGroupHeaderEnabled == false || item.IsVisible == false) continue;
                this.ScanData.Add(item.Model);
            }
        }
        private void ZoomIn()
        {
            Zoom?.Invoke(-ZoomStep);
        }

        private void ZoomOut()
        {
            Zoom?.Invoke(ZoomStep);
        }

        /// <summary>
        /// Groups _internalItems by StationName and emits one header per group followed by its
        /// members. Each header's visibility is restored from RegScan.GroupVisible.
        /// ResetPositionInMeter calls this through the UI dispatcher.
        /// </summary>
        private void CreateDisplayItems()
        {
            var grouped = new Dictionary<string, List<ScanStationItem>>();
            foreach (var item in _internalItems)
            {
                if (!grouped.ContainsKey(item.StationName))
                {
                    grouped.Add(item.StationName, new List<ScanStationItem>());
                }
                grouped[item.StationName].Add(item);
            }
            var regScan = ProjectManager.GetContainer<RegScan>();
            var displayItems = new List<ScanStationItem>();
            foreach (var groupName in grouped.Keys)
            {
                var groupItem = new ScanStationItem(true)
                {
                    ScanIndex = groupName,
                    IsGroupMember = false,
                };
                // Visibility is keyed by the group name up to its first ':', so "A:1" and "A:2"
                // share the key "A". Keys not seen before start visible and are recorded.
                var stationName = groupItem.ScanIndex.Split(new char[] { ':' })[0];
                if (!regScan.GroupVisible.ContainsKey(stationName))
                {
                    regScan.GroupVisible.Add(stationName, true);
                    groupItem.IsVisible = true;
                }
                else
                {
                    groupItem.IsVisible = regScan.GroupVisible[stationName];
                }
                displayItems.Add(groupItem);
                foreach (var item in grouped[groupName])
                {
                    item.IsGroupMember = true;
                    displayItems.Add(item);
                }
            }
            // Writes the container back so that new GroupVisible entries are kept.
            ProjectManager.SetContainer<RegScan>(regScan);
            // Publishing null first makes bound views let go of the old list before the new one
            // arrives.
            DisplayItems = null;
            RaisePropertyChanged("DisplayItems");
            DisplayItems = displayItems;
            RaisePropertyChanged("DisplayItems");
        }
    }

    /// <summary>
    /// Awaits an async delegate on Execute and ignores calls that arrive while an earlier run is
    /// still pending. The delegate receives Test, not the command parameter.
    /// </summary>
    public class AsyncCommand : System.Windows.Input.ICommand
    {
        private readonly Func<object, Task> _execute;
        private readonly Func<bool> _canExecute;
        /// <summary>
        /// Set for the length of an awaited run; it is checked and set without locking.
        /// </summary>
        bool _executing;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// null matches the Func&lt;bool&gt; overload, since it is more specific than object. Test
        /// therefore stays null and there is no condition.
        /// </summary>
        public AsyncCommand(Func<object, Task> execute)
                : this(execute, null)
        { }

        /// <summary>
        /// Stores the value handed to the delegate on every execution; no condition is attached.
        /// </summary>
        public AsyncCommand(Func<object, Task> execute, object item)
                : this(execute, (Func<bool>)null)
        {
            Test = item;
        }

        public AsyncCommand(Func<object, Task> execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public object Test { get; set; }

        /// <summary>
        /// The parameter is ignored; with no condition, the command can always execute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke() ?? true;
        }

        /// <summary>
        /// A second Execute while the first run is pending returns at once. _executing is cleared
        /// only after the awaited task completes.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (_executing)
                return;

            _executing = true;
            await _execute(Test);
            _executing = false;
        }
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Typed variant: the parameter is cast to T for both the condition and the delegate. A
    /// parameter of another type throws InvalidCastException, and null throws when T is a value
    /// type.
    /// </summary>
    public class AsyncCommand<T> : System.Windows.Input.ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;
        bool _executing;

        public event EventHandler CanExecuteChanged;

        public AsyncCommand(Func<T, Task> execute)
                : this(execute, null)
        { }

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke((T)parameter) ?? true;
        }

        /// <summary>
        /// Same rule as AsyncCommand: calls made during a pending run are ignored.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (_executing)
                return;

            _executing = true;
            await _execute((T)parameter);
            _executing = false;
        }
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Runs an Action synchronously on each Execute and ignores the parameter. CanExecuteChanged
    /// fires only through RaiseCanExecuteChanged.
    /// </summary>
    public class SyncCommand : System.Windows.Input.ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        public SyncCommand(Action execute)
                : this(execute, null)
        { }

        public SyncCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }
        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke() ?? true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Typed synchronous command: the condition and the action both receive the parameter cast to
    /// T, with the same cast rules as AsyncCommand&lt;T&gt;.
    /// </summary>
    public class SyncCommand<T> : System.Windows.Input.ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        public SyncCommand(Action<T> execute)
                : this(execute, null)
        { }

        public SyncCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }
        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke((T)parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
