/*
 * A WPF user control that hosts a Helix SharpDX viewport and renders the point clouds listed in
 * ScanData from a camera fixed at the origin, turning the camera to follow the HaVa angles. Setup
 * waits for Helix to load and report a nonzero size, then builds a ScanModelWithViewHandler whose
 * ScanGeometry matches the viewport's pixel size. Size changes are debounced by a timer and
 * rebuild that geometry and resize SdeViewHandler to match. Changing ScanData or BasePosition
 * rebuilds the display list: each item's files are merged into one cloud, placed relative to
 * BasePosition, rotated by its station's angle and coloured. _haSec and _vaSec cache the last
 * applied angles, and several paths reset them so the next HaVa value is reapplied.
 */
#region --- NameSpace ---
using HelixToolkit.Wpf.SharpDX;
using Logicross.Calc;
using Logicross.Database;
using Database = Logicross.Database.Database;
using Logicross.TotalStation.Calc;
using ProjectSally.DatabaseExtensions;
using ProjectSally.HelixCustomObjects;
using ProjectSally.Sde;
using ProjectSally.Sde.ModelObject;
using ProjectSally.Shader;
using ProjectSally.Ssi;
using SharpDX;
using SharpDX.Direct3D11;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Brimeto.Sde;
using static Brimeto.Sde.ScanId;
using Color = System.Windows.Media.Color;
using PerspectiveCamera = HelixToolkit.Wpf.SharpDX.PerspectiveCamera;

#endregion

namespace ProjectSally.Controls
{
    public partial class Viewer3DControl : UserControl
    {
        #region --- private variables ---

        /// <summary>
        /// Both the Helix camera and SdeViewHandler.Resize receive these planes, so the two
        /// renderers share the same depth range.
        /// </summary>
        private const double NearPlanePersp = 0.1;
        private const double FarPlane = 100;
        /// <summary>
        /// ApplyViewportSize skips a non-forced resize only when both dimensions move by less than
        /// this. For example, 800x600 to 800.3x600.2 is ignored, while 801x600 is applied.
        /// </summary>
        private const double SizeChangeTolerance = 0.5;

        private Matrix3D _scanTransformMatrix = new Matrix3D(
            1, 0, 0, 0,
            0, 0, -1, 0,
            0, 1, 0, 0,
            0, 0, 0, 1);

        /// <summary>
        /// The last size applied to the scan geometry and the view handler. It stays zero until
        /// GetWidhHeightAsync finds a nonzero size.
        /// </summary>
        private double _width;
        private double _height;
        /// <summary>
        /// Debounces SizeChanged, so a burst of resize events ends in a single ApplyViewportSize
        /// call.
        /// </summary>
        private readonly DispatcherTimer _resizeTimer;

        /// <summary>
        /// Mirrors ImageContainer.IsImageFlipped. InternalUpdateHaVa negates the up direction while
        /// this is true.
        /// </summary>
        private bool _flipped = false;
        /// <summary>
        /// Helix_Loaded applies these starting camera values once. Afterwards HaVa drives the
        /// directions, and the FieldOfView property replaces _fov.
        /// </summary>
        private Vector3D _upDir = new Vector3D(0, -1, 0);
        private Vector3D _lookDir = new Vector3D(0, 0, -1);
        private double _fov = 53.0;
        private ClientCamera _clientCameraRef;
        private ScanModelWithViewHandler _scanModel;
        /// <summary>
        /// True while InternalUpdateScanData rebuilds the models. InternalUpdateHaVa makes no
        /// camera changes during that time.
        /// </summary>
        private bool _isDataSetting = false;

        /// <summary>
        /// The last applied angles in whole arc seconds. Comparing these lets tiny angle changes be
        /// skipped, and resetting them to zero makes the next nonzero angles be applied again.
        /// </summary>
        private long _haSec = 0;
        private long _vaSec = 0;

        /// <summary>
        /// Cancels the size-polling wait. Helix_Loaded replaces it each time setup starts, and
        /// Unloaded cancels it.
        /// </summary>
        private System.Threading.CancellationTokenSource _getWidthHeightCts;
        /// <summary>
        /// _isInitializingHelix covers the await in Helix_Loaded, and _isLoaded covers the period
        /// after it, so setup runs at most once successfully.
        /// </summary>
        private bool _isInitializingHelix = false;
        private bool _isLoaded = false; // Helixの初期化済みフラグ

        #endregion --- private variables ---

        public Viewer3DControl()
        {
            InitializeComponent();

            // In the designer nothing is wired up, so _resizeTimer and the event handlers stay
            // unset.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            ClientCameraRef = new ClientCamera();

            _isLoaded = false;
            // Camera and geometry setup waits for Loaded because the viewport has no size until
            // layout.
            Helix.Loaded += Helix_Loaded;
            Helix.SizeChanged += Helix_SizeChanged;
            // Background priority lets the tick run after pending layout and input work.
            _resizeTimer = new DispatcherTimer(DispatcherPriority.Background)
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };
            _resizeTimer.Tick += ResizeTimer_Tick;

            Helix.EffectsManager = new CustomEffectsManager(new CustomRenderer());
            // This model has no geometry. Helix_Loaded replaces it with one whose geometry is
            // sized to the viewport.
            _scanModel = new ScanModelWithViewHandler(Helix)
            {
                UseDepth = false
            };

            // Unloaded only cancels a pending size wait. The Helix handlers stay attached, so a
            // later Loaded can retry setup if the earlier one never completed.
            Unloaded += Viewer3DControl_Unloaded;
        }

        private void Viewer3DControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A cancelled wait makes GetWidhHeightAsync return false, so Helix_Loaded returns
            // before setup.
            CancelGetWidhHeightAsync();
        }

        private void Helix_Unloaded(object sender, RoutedEventArgs e)
        {
            Viewport.Detach();
            Viewport.RemoveDefaultLights();
            _scanModel.Detach();
            _scanModel = null;
        }

        private async void Helix_Loaded(object sender, RoutedEventArgs e)
        {
            // Resetting the cached angles makes the first HaVa after a (re)load update the camera.
            _haSec = 0;
            _vaSec = 0;

            if (_isLoaded || _isInitializingHelix)
                return;

            _isInitializingHelix = true;
            // Cancels any earlier wait still pending before a fresh token source is created.
            ResetGetWidthHeightCancellation();

            try
            {
                var cancellationToken = _getWidthHeightCts.Token;
                var ready = await GetWidhHeightAsync(cancellationToken);
                // After cancellation _isLoaded stays false, so a later Loaded event retries setup
                // from the start.
                if (!ready)
                    return;

                // Once this is set, SizeChanged events start the debounce timer instead of being
                // ignored.
                _isLoaded = true;

                // The camera sits at the origin looking along -Z with up along -Y. Scaling the
                // look direction by 10 changes only its length.
                Helix.Camera.UpDirection = _upDir;
                Helix.Camera.Position = new Point3D(0, 0, 0);
                Helix.Camera.LookDirection = _lookDir * 10;

                // The viewport's camera is expected to be a PerspectiveCamera, because its field
                // of view and planes are set here.
                var camera = Helix.Camera as PerspectiveCamera;
                camera.FieldOfView = _fov;
                camera.NearPlaneDistance = NearPlanePersp;
                camera.FarPlaneDistance = FarPlane;

                Helix.ShowViewCube = false;

                // The scan model's geometry has one cell per viewport pixel. Index 0 makes it the
                // first item in the viewport.
                _scanModel = new ScanModelWithViewHandler(Helix)
                {
                    Geometry = CreateScanGeometry(),
                    UseDepth = false
                };

                Viewport.Items.Insert(0, _scanModel);
                // Forced because _width and _height already hold these values, so the tolerance
                // check would otherwise skip the call.
                ApplyViewportSize(_width, _height, force: true);

                Viewport.AddDefaultLights(true);
                // The viewport is reattached after the model and lights are added.
                Viewport.ReAttach();
            }
            finally
            {
                _isInitializingHelix = false;
            }
        }

        private void Helix_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Before setup completes, Helix_Loaded applies the size itself. Zero sizes (for
            // example a collapsed viewport) are ignored.
            if (!_isLoaded || e.NewSize.Width <= 0 || e.NewSize.Height <= 0)
                return;

            // Stopping and then starting restarts the 100 ms interval. The tick therefore fires
            // only 100 ms after the last size change.
            _resizeTimer.Stop();
            _resizeTimer.Start();
        }

        private void ResizeTimer_Tick(object sender, EventArgs e)
        {
            _resizeTimer.Stop();
            // The current actual size is read at tick time rather than the size carried by an
            // earlier event.
            ApplyViewportSize(Helix.ActualWidth, Helix.ActualHeight, force: false);
        }

        public void CancelGetWidhHeightAsync()
        {
            // Only cancels. The token source is disposed by the next
            // ResetGetWidthHeightCancellation.
            _getWidthHeightCts?.Cancel();
        }

        private void ResetGetWidthHeightCancellation()
        {
            _getWidthHeightCts?.Cancel();
            _getWidthHeightCts?.Dispose();
            _getWidthHeightCts = new System.Threading.CancellationTokenSource();
        }

        /// <summary>
        /// Polls every 100 ms until both dimensions are nonzero, preferring Helix's size and
        /// falling back to this control's own size. For example, if Helix reports 0 wide but the
        /// control reports 640, _width becomes 640. Returns true once a size is found and false if
        /// cancelled before that.
        /// </summary>
        private async Task<bool> GetWidhHeightAsync(System.Threading.CancellationToken cancellationToken)
        {
            _width = Helix.ActualWidth > 0 ? Helix.ActualWidth : ActualWidth;
            _height = Helix.ActualHeight > 0 ? Helix.ActualHeight : ActualHeight;

            while (_width == 0 || _height == 0)
            {
                if (cancellationToken.IsCancellationRequested)
                    return false;

                try
                {
                    await Task.Delay(100, cancellationToken);
                    _width = Helix.ActualWidth > 0 ? Helix.ActualWidth : ActualWidth;
                    _height = Helix.ActualHeight > 0 ? Helix.ActualHeight : ActualHeight;
                    if (_width != 0 && _height != 0)
                        break;
                }
                catch (OperationCanceledException)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Dimensions are rounded to whole pixels, so 799.6 x 600.4 becomes 800 x 600. The centre
        /// is at the origin, where the camera sits.
        /// </summary>
        private ScanGeometry CreateScanGeometry()
        {
            return new ScanGeometry(
                (int)Math.Round(_width),
                (int)Math.Round(_height))
            {
                Center = new SharpDX.Vector3(0f, 0f, 0f)
            };
        }

        /// <summary>
        /// The geometry is pixel-sized, so every accepted size change rebuilds it. SdeViewHandler
        /// is resized with the same rounded size and the current FieldOfView so the two stay in
        /// step. The force flag bypasses the tolerance check.
        /// </summary>
        private void ApplyViewportSize(double width, double height, bool force)
        {
            if (width <= 0 || height <= 0)
                return;

            if (!force && Math.Abs(_width - width) < SizeChangeTolerance && Math.Abs(_height - height) < SizeChangeTolerance)
                return;

            _width = width;
            _height = height;

            if (_scanModel != null)
            {
                _scanModel.Geometry = CreateScanGeometry();
                // ForceRender makes the new geometry draw on the next frame.
                _scanModel.ForceRender = true;
            }

            SdeViewHandler.Resize((long)Math.Round(_width), (long)Math.Round(_height), FieldOfView, NearPlanePersp, FarPlane);
            _scanModel?.InvalidateRender();
            Viewport?.InvalidateRender();
        }

        #region --- public variables ---

        /// <summary>
        /// View3DControl
        /// </summary>
        public Viewport3DX Viewport
        {
            get
            {
                return Helix;
            }
        }


        /// <summary>
        /// BasePosition shares the ScanData callback, so moving the base rebuilds every cloud at
        /// its new relative position.
        /// </summary>
        public static DependencyProperty BasePositionProperty = DependencyProperty.Register(
            "BasePosition",
            typeof(Point3D),
            typeof(Viewer3DControl),
            new PropertyMetadata(new Point3D(0, 0, 0), OnScanDataPropertyChangedCallback));

        public Point3D BasePosition
        {
            get { return (Point3D)GetValue(BasePositionProperty); }
            set { SetValue(BasePositionProperty, value); }
        }

        /// <summary>
        /// The rebuild runs only when a different collection is assigned. Changing items inside the
        /// same collection triggers nothing.
        /// </summary>
        public static DependencyProperty ScanDataProperty = DependencyProperty.Register(
            "ScanData",
            typeof(IEnumerable<OverlayScanDataItem>),
            typeof(Viewer3DControl),
            new PropertyMetadata(null, OnScanDataPropertyChangedCallback));

        public IEnumerable<OverlayScanDataItem> ScanData
        {
            get { return (IEnumerable<OverlayScanDataItem>)GetValue(ScanDataProperty); }
            set { SetValue(ScanDataProperty, value); }
        }

        /// <summary>
        /// The change callback updates only the Helix camera. SdeViewHandler picks up a new value
        /// on the next ApplyViewportSize or scan-data rebuild.
        /// </summary>
        public static DependencyProperty FieldOfViewProperty = DependencyProperty.Register(
            "FieldOfView",
            typeof(double),
            typeof(Viewer3DControl),
            new PropertyMetadata(60.0, OnFieldOfViewPropertyChangedCallback));

        public double FieldOfView
        {
            get { return (double)GetValue(FieldOfViewProperty); }
            set { SetValue(FieldOfViewProperty, value); }
        }

        /// <summary>
        /// The Ha and Va values are used as radians: they are passed to Math.Sin and
        /// AngUtil.RadToSec.
        /// </summary>
        public static DependencyProperty HaVaProperty = DependencyProperty.Register(
            "HaVa",
            typeof(Avd),
            typeof(Viewer3DControl),
            new PropertyMetadata(null, OnHaVaPropertyChangedCallback));

        public Avd HaVa
        {
            get { return (Avd)GetValue(HaVaProperty); }
            set { SetValue(HaVaProperty, value); }
        }

        public static DependencyProperty ImageContainerProperty = DependencyProperty.Register(
            "ImageContainer",
            typeof(ImageContainer),
            typeof(Viewer3DControl),
            new PropertyMetadata(null, OnImageContainerPropertyChangedCallback));

        public ImageContainer ImageContainer
        {
            get { return (ImageContainer)GetValue(ImageContainerProperty); }
            set { SetValue(ImageContainerProperty, value); }
        }

        /// <summary>
        /// This property has no change callback. Its value is read only when models are built, so a
        /// change shows after the next ScanData rebuild.
        /// </summary>
        public static DependencyProperty PointSizeProperty = DependencyProperty.Register(
            "PointSize",
            typeof(SdePointSize),
            typeof(Viewer3DControl),
            new PropertyMetadata(SdePointSize.Small));

        public SdePointSize PointSize
        {
            get { return (SdePointSize)GetValue(PointSizeProperty); }
            set { SetValue(PointSizeProperty, value); }
        }

        public static DependencyProperty IsVisibleViewportProperty = DependencyProperty.Register(
            "IsVisibleViewport",
            typeof(bool),
            typeof(Viewer3DControl),
            new PropertyMetadata(true, OnIsVisibleViewportPropertyChangedCallback));

        public bool IsVisibleViewport
        {
            get { return (bool)GetValue(IsVisibleViewportProperty); }
            set { SetValue(IsVisibleViewportProperty, value); }
        }

        /// <summary>
        /// Client camera setting reference
        /// </summary>
        public ClientCamera ClientCameraRef
        {
            get { return _clientCameraRef; }
            set
            {
                if (this._clientCameraRef != value)
                {
                    this._clientCameraRef = value;
                }
            }
        }
        #endregion --- public variables ---

        private static void OnIsVisibleViewportPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Viewer3DControl control)
            {
                // Viewportの表示を切り替える
                control.Viewport.Visibility = control.IsVisibleViewport ? Visibility.Visible : Visibility.Hidden;
                // HaVa updates are ignored while the viewport is hidden. The reset lets the next
                // HaVa after showing it move the camera even if the angles match the cached ones.
                control._haSec = 0;
                control._vaSec = 0;
            }
        }

        // Properyの変更通知コールバック--------------------------------------------------------
        private static void OnScanDataPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Viewer3DControl control)
            {
                control.InternalUpdateScanData();
            }
        }

        /// <summary>
        /// Runs on the UI thread. It disposes the old models and renders an empty view, then builds
        /// one model per ScanData item with a matching cloud, database row and station row. It
        /// assigns the new list at the end.
        /// </summary>
        private async void InternalUpdateScanData()
        {
            // Set before the null check so that InternalUpdateHaVa stays idle from the start of
            // the rebuild.
            _isDataSetting = true;
            if (_scanModel == null) return;

            // The old models are disposed before the list is cleared and new ones are built.
            foreach (var item in _scanModel.ClientDisplayList)
            {
                item.Dispose();
            }

            _scanModel.ClientDisplayList.Clear();

            ClientModelList clientModelList = new ClientModelList();
            // Cancels any render in progress and redraws with the now-empty list, so old data
            // disappears during the load.
            SdeViewHandler.CancelRender();
            _scanModel.ForceRender = true;
            _scanModel.InvalidateRender();

            if (ScanData != null)
            {
                SdeViewHandler.Resize((long)_width, (long)_height, FieldOfView, NearPlanePersp, FarPlane);

                // The Helix camera gets the same field of view and planes as SdeViewHandler.
                var camera = Viewport.Camera as PerspectiveCamera;

                camera.FieldOfView = FieldOfView;
                camera.NearPlaneDistance = NearPlanePersp;
                camera.FarPlaneDistance = FarPlane;

                // Both lists are loaded once per rebuild, so the per-item lookups below search
                // memory.
                var dbScanDataList = Database.Select<DbScanData>();
                var allClouds = SdeManager.GetClouds();

                // Held across the loop so clouds are not loaded at the same time elsewhere. It is
                // released in the finally block even if the loop throws.
                await  SdeManager.DataLoadingSemaphore.WaitAsync();
                try
                {
                // Maps an instrument point number to its palette colour, so in station-colour mode
                // scans from the same station share a colour.
                Dictionary<int, Color> scanColor = new Dictionary<int, Color>();

                foreach (var scan in ScanData)
                {
                    Cloud cloud = null;

                    // Empty entries are dropped, so "a;;b" yields two file names.
                    var dataFiles = scan.DataFile.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (var i = 0; i < dataFiles.Length; i++)
                    {
                        var file = dataFiles[i];

                        // 高速化： 10000 行程度のデータベースなので、あらかじめ SelectAll で取っておいて、通常の reference で呼び出した方が高速だった。

                        var scanCloud = allClouds.FirstOrDefault(x => x.GetFilePath() == $"/Sde.rwi/{file}");

                        // Files with no matching cloud are skipped. The first match becomes the
                        // cloud, and each later match is combined with SdeCloudAdditionOperator,
                        // so three found files give one combined cloud.
                        if (scanCloud != null)
                        {
                            if (cloud == null)
                            {
                                cloud = scanCloud;
                            }
                            else
                            {
                                cloud = new Cloud(cloud, scanCloud, new SdeCloudAdditionOperator());
                            }
                        }
                    }

                    if (cloud != null)
                    {
                        // The row is matched on the whole DataFile string, not on single file
                        // names. Items without a matching row produce no model.
                        var dbScanData = dbScanDataList.FirstOrDefault(x => x.FileName == scan.DataFile);
                        if (dbScanData != null)
                        {
                            var dbScanStation = Database.SelectFirst<DbScanStation>(Database.WhereSelector.Gen("Id", dbScanData.ScanStationId));
                            // A scan with no station row is skipped. Missing coordinates fall
                            // back to the origin below.
                            if (dbScanStation == null)
                                continue;
                            var dbInstCoord = Database.SelectFirst<DbCoordinateExt>(Database.WhereSelector.Gen("Id", dbScanStation.InstCoordId));
                            var dbBSCoord = Database.SelectFirst<DbCoordinateExt>(Database.WhereSelector.Gen("Id", dbScanStation.BSCoordId));
                            if (dbInstCoord == null)
                            {
                                dbInstCoord = new DbCoordinateExt(0, "FREE", 0, 0, 0);
                            }

                            if (dbBSCoord == null)
                            {
                                dbBSCoord = new DbCoordinateExt(0, "FREE", 0, 0, 0);
                            }

                            // The rotation is the negated direction angle from instrument to
                            // backsight plus the station's BSAngle. The result feeds Math.Cos and
                            // Math.Sin, so it is in radians.
                            double basicDirecAngle = -BasicCalc.DirectionAngle(dbInstCoord.GetPoint(), dbBSCoord.GetPoint());
                            var scanAngle = dbScanStation.BSAngle;

                            double rotAngle = basicDirecAngle + scanAngle;
                            // Near-zero values are snapped to exactly zero, so the identity axes
                            // below are kept.
                            if (Math.Abs(rotAngle) <= 1e-10)
                            {
                                rotAngle = 0.0;
                            }


                            // The cloud is placed relative to BasePosition, raised by Height. For
                            // example, Position (105,203,10), base (100,200,0) and Height 1.5
                            // place it at (5,3,11.5).
                            var v = scan.Position - BasePosition;
                            cloud.SetPositionInMeter(new Point3D(v.X, v.Y, v.Z + scan.Height));

                            CoordinateSystem coordSys = new CoordinateSystem
                            {
                                XDirection = new Vector3D(1, 0, 0),
                                YDirection = new Vector3D(0, 1, 0),
                                ZDirection = new Vector3D(0, 0, 1)
                            };

                            // Rotates the axes about Z by rotAngle. At π/2, X becomes (0,1,0) and
                            // Y becomes (-1,0,0).
                            if (rotAngle != 0)
                            {
                                coordSys.XDirection = new Vector3D(Math.Cos(rotAngle), Math.Sin(rotAngle), 0);
                                coordSys.YDirection = new Vector3D(-Math.Sin(rotAngle), Math.Cos(rotAngle), 0);
                                coordSys.ZDirection = new Vector3D(0, 0, 1);
                            }

                            cloud.SetOrientation(coordSys);

                            var model = new Brimeto.Sde.Model(cloud);

                            var regCommon = ProjectManager.GetContainer<RegCommon>();
                            // The stored colour mode is cast through long to the SdeColorMode
                            // enum.
                            var colorMode = (SdeColorMode)(long)regCommon.ScanColorMode;
                            model.SetColorMode(colorMode);

                            if (colorMode == SdeColorMode.kConstant)
                            {
                                model.SetBlending(-0.2, 1.0, 0.4);

                                byte a, r, g, b;
                                if (!regCommon.IsStationScanColor)
                                {
                                    // ScanColor holds decimal A,R,G,B bytes separated by commas,
                                    // so "255,255,0,0" gives opaque red. A malformed value throws,
                                    // and the finally block still releases the semaphore.
                                    var color = dbScanData.ScanColor.Split(new char[] { ',' });
                                    a = byte.Parse(color[0]);
                                    r = byte.Parse(color[1]);
                                    g = byte.Parse(color[2]);
                                    b = byte.Parse(color[3]);
                                }
                                else
                                {
                                    // A station that already has a colour reuses it.
                                    if (scanColor.ContainsKey(dbInstCoord.No))
                                    {
                                        a = scanColor[dbInstCoord.No].A;
                                        r = scanColor[dbInstCoord.No].R;
                                        g = scanColor[dbInstCoord.No].G;
                                        b = scanColor[dbInstCoord.No].B;
                                    }
                                    else
                                    {
                                        // Wraps the index around the palette. With 8 colours, the
                                        // tenth new station (count 9) gets index 1.
                                        var index = scanColor.Count;
                                        while (index >= ColorSelector.ColorPalettes.Count)
                                        {
                                            index = index - ColorSelector.ColorPalettes.Count;
                                        }

                                        var newColor = ColorSelector.ColorPalettes[index];
                                        a = newColor.A;
                                        r = newColor.R;
                                        g = newColor.G;
                                        b = newColor.B;
                                        scanColor.Add(dbInstCoord.No, newColor);
                                    }
                                }

                                model.SetColor(Color.FromArgb(a, r, g, b));
                            }

                            // PointSize is read at build time, so later changes do not reach these
                            // models.
                            model.SetPointSize(PointSize);
                            clientModelList.Add(model);
                        }
                    }
                }

                }
                finally
                {
                    SdeManager.DataLoadingSemaphore.Release();
                }
            }

            // Assigned even when ScanData is null, which leaves the display empty.
            _scanModel.ClientDisplayList = clientModelList;
            // Resetting the cached angles makes the next HaVa reapply the camera direction to the
            // new data.
            _haSec = 0;
            _vaSec = 0;
            _scanModel.ForceRender = true;
            _scanModel.InvalidateRender();
            _isDataSetting = false;
        }

        private static void OnFieldOfViewPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Viewer3DControl control)
            {
                control.InternalUpdateFieldOfView();
            }
        }

        private void InternalUpdateFieldOfView()
        {
            // A NaN field of view is ignored and the previous value kept.
            if (!double.IsNaN(FieldOfView))
                (Helix.Camera as PerspectiveCamera).FieldOfView = FieldOfView;
        }

        private static void OnHaVaPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Viewer3DControl control)
            {
                control.InternalUpdateHaVa();
            }
        }

        /// <summary>
        /// Turns the camera to the HaVa angles, with Ha measured around Z from +Y toward +X and Va
        /// measured down from +Z.
        /// </summary>
        private void InternalUpdateHaVa()
        {
            if (HaVa == null)
                return;

            // Converting to whole arc seconds makes changes smaller than that resolution count as
            // unchanged.
            var haSec = AngUtil.RadToSec(HaVa.Ha);
            var vaSec = AngUtil.RadToSec(HaVa.Va);
            // && binds tighter than ||. The update is skipped when both angles are unchanged or
            // when the viewport is hidden.
            if (haSec == _haSec && vaSec == _vaSec || !IsVisibleViewport)
                return;

            // During a scan-data rebuild the angles are not cached, so the same values are applied
            // after the rebuild.
            if (HaVa != null && _isDataSetting == false)
            {
                if (_scanModel?.ClientDisplayList != null && ScanData != null)
                {
                    // The look direction is a unit vector from the angles. Ha=0 and Va=π/2 give
                    // (0,1,0), looking along +Y; Va=0 looks straight up along +Z.
                    var newLookDir = new Vector3D()
                    {
                        X = +Math.Sin(HaVa.Ha) * Math.Sin(HaVa.Va),
                        Y = +Math.Cos(HaVa.Ha) * Math.Sin(HaVa.Va),
                        Z = +Math.Cos(HaVa.Va)
                    };

                    // The up vector is perpendicular to the look direction (their dot product is
                    // zero). Ha=0 and Va=π/2 give (0,0,1).
                    var newUpDir = new Vector3D()
                    {
                        X = -Math.Sin(HaVa.Ha) * Math.Cos(HaVa.Va),
                        Y = -Math.Cos(HaVa.Ha) * Math.Cos(HaVa.Va),
                        Z = +Math.Sin(HaVa.Va)
                    };

                    if (_flipped)
                    {
                        // For flipped images the up direction is reversed, which turns the view
                        // 180° around the look direction.
                        newUpDir.Negate();
                    }

                    Helix.Camera.LookDirection = newLookDir;
                    Helix.Camera.UpDirection = newUpDir;

                    // Cached only after the camera is actually changed, so a skipped update is
                    // retried on the next HaVa change.
                    _haSec = haSec;
                    _vaSec = vaSec;
                }
            }
        }

        private static void OnImageContainerPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Viewer3DControl control)
            {
                control.InternalUpdateImageContainer();
            }
        }

        private void InternalUpdateImageContainer()
        {
            if (ImageContainer == null)
            {
                _flipped = false;
                return;
            }

            // Only changes the flag. The camera picks it up on the next HaVa change that passes
            // the arc-second comparison.
            _flipped = ImageContainer.IsImageFlipped;
        }
    }
}
