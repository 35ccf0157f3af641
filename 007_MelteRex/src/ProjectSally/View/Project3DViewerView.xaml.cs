using HelixToolkit.Wpf.SharpDX;
using HelixToolkit.Wpf.SharpDX.Utilities;
using Logicross;
using Logicross.Calc;
using Logicross.Database;
using Database = Logicross.Database.Database;
using ProjectSally.Controls;
using ProjectSally.DatabaseExtensions;
using ProjectSally.HelixCustomObjects;
using ProjectSally.Model;
using ProjectSally.Sde;
using ProjectSally.Sde.ModelObject;
using ProjectSally.Shader;
using ProjectSally.Ssi;
using ProjectSally.ViewModel;
using SharpDX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Brimeto.Sde;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Vision.Panorama;
using Color = System.Windows.Media.Color;
using DbCoordinateExt = ProjectSally.DatabaseExtensions.DbCoordinateExt;
using PerspectiveCamera = HelixToolkit.Wpf.SharpDX.PerspectiveCamera;
using Point = System.Windows.Point;
using ProjectionCamera = HelixToolkit.Wpf.SharpDX.ProjectionCamera;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace ProjectSally.View
{
    /// <summary>
    /// Project3DViewerView.xaml の相互作用ロジック
    /// </summary>
    public partial class Project3DViewerView : BaseView
    {
        /// <summary>
        ///     The key was released.
        /// </summary>
        private const uint KEYEVENTF_KEYUP = 2;

        /// <summary>
        /// VK SHIFT キーコード.
        /// </summary>
        private const byte VK_SHIFT = 16;

        /// <summary>
        /// Read by the idle timer on each one-second tick; while it is false the timer stops
        /// itself, and PostRedisplay starts it again.
        /// </summary>
        private bool _invalidateDisplay;
        private const double FOV = 45;
        /// <summary>
        /// Default near plane for ResizeSdeView; the call from the visibility handler passes
        /// _nearPlaneDistance instead.
        /// </summary>
        private const double NearPlanePersp = 1.0;
        private const double FarPlane = 2000;
        private const double FPS = 30;
        /// <summary>
        /// Animation length in milliseconds for LookTo and animated ZoomToExtents; FlyToStation
        /// also adds it to its own animation time to size the wait window.
        /// </summary>
        private const int AnimationTime = 500;

        /// <summary>
        /// Taken from the DataContext in the constructor and set to null in the Unloaded handler,
        /// so code that can run after unloading reaches it through ?. .
        /// </summary>
        public ViewModel.Project3DViewerViewModel ViewModel { get; private set; }

        /// <summary>Gets the client display list.</summary>
        public ClientModelList ClientDisplayList => this.ViewModel?.ScanData;

        /// <summary>
        /// CLR wrapper for the dependency property below. Only assignments through this setter push
        /// the colour to SdeViewHandler at once; WPF bindings and styles call SetValue directly and
        /// skip the wrapper, but ResizeSdeView and UpdatePointCloudBackgroundColor read the stored
        /// value again.
        /// </summary>
        public Color PointCloudBackground
        {
            get { return (Color)GetValue(PointCloudBackgroundProperty); }
            set
            {
                SetValue(PointCloudBackgroundProperty, value);
                UpdatePointCloudBackgroundColor();
            }
        }

        /// <summary>
        /// Opaque white (alpha 255, red, green and blue 255), used as the dependency property
        /// default.
        /// </summary>
        private static Color _defaultPointCloudBackgroundColor = Color.FromArgb(255, 255, 255, 255);

        public static readonly DependencyProperty PointCloudBackgroundProperty =
            DependencyProperty.Register("PointCloudBackground", typeof(Color), typeof(Project3DViewerView),
                new PropertyMetadata(_defaultPointCloudBackgroundColor));

        /// <summary>
        /// COLORS
        /// </summary>
        private Color[] _boundingBoxColors = new Color[]
                                             {
                                                 Color.FromRgb(213, 0, 0),
                                                 Color.FromRgb(255, 234, 0),
                                                 Color.FromRgb(170,0,255),
                                                 Color.FromRgb(48,79,254),
                                                 Color.FromRgb(0,200,83),
                                                 Color.FromRgb(144,202,249),
                                                 Color.FromRgb(255,109,0),
                                                 Color.FromRgb(0,131,143),
                                                 Color.FromRgb(255,128,171),
                                                 Color.FromRgb(121,85,72)
                                             };

        /// <summary>
        /// The animation wait timer
        /// </summary>
        private DispatcherTimer _animationWaitTimer = new DispatcherTimer(DispatcherPriority.Background);

        /// <summary>
        /// Near clip distance shared by the Helix camera, the SDE perspective and the viewport's
        /// near zoom limit, so both renderers clip at the same depth.
        /// </summary>
        private readonly float _nearPlaneDistance = 0.1f;
        /// <summary>
        /// Far clip distance, paired with _nearPlaneDistance in Helix_Loaded and in the
        /// ResizeSdeView call made when the view becomes visible.
        /// </summary>
        private float _farPlanceDistance = 10000;

        /// <summary>
        /// ã‚¹ã‚­ãƒ£ãƒ³ç©ºé–“ã‚’ã‚«ã‚¹ã‚¿ãƒ ç©ºé–“ã«ç§»å‹•ã•ã›ã‚‹ã‚ˆã†ã®å¤‰æ›è¡Œåˆ—
        /// </summary>
        private Matrix3D _scanTransformMatrix = new Matrix3D
                                                {
                                                    M11 = 1, M12 = 0, M13 = 0, M14 = 0,
                                                    M21 = 0, M22 = 0, M23 = -1, M24 = 0,
                                                    M31 = 0, M32 = 1, M33 = 0, M34 = 0,
                                                    OffsetX = 0, OffsetY = 0, OffsetZ = 0, M44 = 1,
                                                };

        /// <summary>
        /// ReloadScanDataItem adds the grid overlay only while this is true.
        /// </summary>
        private bool _gridShow = false;

        /// <summary>
        /// Directions in viewport space after _scanTransformMatrix is applied: +Y is up, -Z is
        /// north and +X is east, matching the E, Z and S axis labels and the N/E/S/W view cube
        /// faces set in Helix_Loaded.
        /// </summary>
        private readonly Vector3D _upDir = new Vector3D(0.0, 1.0, 0.0);
        private readonly Vector3D _downDir = new Vector3D(0.0, -1.0, 0.0);
        private readonly Vector3D _northDir = new Vector3D(0.0, 0.0, -1.0);
        private readonly Vector3D _eastDir = new Vector3D(1.0, 0.0, 0.0);
        private readonly Vector3D _westDir = new Vector3D(-1.0, 0.0, 0.0);
        private readonly Vector3D _southDir = new Vector3D(0.0, 0.0, 1.0);

        /// <summary>
        /// Both bindings use a plain left click, so AddRotateGesture and AddPanGesture keep only
        /// one of them in the camera controller at a time.
        /// </summary>
        private InputBinding _rotateBinding;
        private InputBinding _panBinding;
        /// <summary>
        /// Each PanRotate_CheckChanged call that finds a camera controller inverts this flag before
        /// installing a gesture. Starting from true, one flip gives pan mode and a second flip
        /// gives rotate mode.
        /// </summary>
        private bool _panRotateMode = true;     // With:True  Not :False

        // For data render
        private bool _directionShow = true;
        /// <summary>
        /// These four flags and _coordNoNameDataShow are toggled by ShowButton_Click and read by
        /// GetUnionPointList and ReloadScanDataItem; _directionShow is read only by the direction
        /// timer.
        /// </summary>
        private bool _setupDataShow = true;
        private bool _resectionDataShow = true;
        private bool _collectDataShow = true;
        private bool _coordDataShow = true;
        /// <summary>
        /// Passed through to AddPointItemModels as its last argument; it does not decide which
        /// points are collected.
        /// </summary>
        private bool _coordNoNameDataShow = true;

        /// <summary>
        /// Set by FlyToStation while the station info panel is shown; Helix_CameraChanged clears it
        /// and collapses the panel once the animation wait timer has stopped.
        /// </summary>
        private bool _displayingText = false;
        /// <summary>
        /// Owns the overlay models (direction angle, lines, points, grid). It is built from the
        /// viewport and the scan transform so overlays share the point cloud's space.
        /// </summary>
        private ScanItemModelHandler _stationModelHandler = null;

        /// <summary>
        /// When true, GetUnionPointList leaves out the CoordDataModel coordinates even if
        /// _coordDataShow is on.
        /// </summary>
        private bool _skipPointRender = false;
        /// <summary>
        /// Ticks once per second and stops itself while _invalidateDisplay is false; PostRedisplay
        /// starts it again if it is not running.
        /// </summary>
        private DispatcherTimer _idleTimer = new DispatcherTimer(DispatcherPriority.Background);
        /// <summary>
        /// Holds the fade-in storyboard until it completes, then the fade-out storyboard;
        /// Close_Click stops whichever one is held.
        /// </summary>
        private System.Windows.Media.Animation.Storyboard _toastStoryboard;
        /// <summary>
        /// Created after the fade-in completes and dropped on its single tick, so it is non-null
        /// only while a toast is fully shown.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _toastHideTimer;

        /// <summary>
        /// Refreshes the instrument direction overlay every second; it runs only while the view is
        /// visible.
        /// </summary>
        private DispatcherTimer _checkDirectionAngleTimer = new DispatcherTimer(DispatcherPriority.Background);
        /// <summary>
        /// The Project3D Viewer Constructor
        /// </summary>
        public Project3DViewerView()
        {
            // Named elements such as ButtonColorCodedIntensity, Viewport and rangeBox exist only
            // after InitializeComponent, so every line below depends on it running first.
            InitializeComponent();

            this.ButtonColorCodedIntensity.Visibility = System.Windows.Visibility.Visible;
            this.ButtonColorHeight.Visibility = System.Windows.Visibility.Visible;

            // add station handler
            this._stationModelHandler = new ScanItemModelHandler(Viewport, _scanTransformMatrix);

            // The DataContext must already be a Project3DViewerViewModel set from the XAML:
            // another type makes the cast throw, and a null context fails on the next line.
            ViewModel = (ViewModel.Project3DViewerViewModel)this.DataContext;
            // When the view model finishes loading, the stored range filter is copied into
            // rangeBox and a forced redraw is requested.
            this.ViewModel.DataLoaded += () =>
            {
                var regScan = ProjectManager.GetContainer<RegScan>();

                // region
                this.rangeBox.Value = regScan.RangeFilter;

                this.PostRedisplay();
            };

            #region Binding
            // The same gesture feeds two commands; which one acts depends on which binding is
            // currently in InputBindings.
            _rotateBinding = new InputBinding(CameraController.RotateCommand, new MouseGesture(MouseAction.LeftClick));
            _panBinding = new InputBinding(CameraController.PanCommand, new MouseGesture(MouseAction.LeftClick));
            #endregion

            #region Event

            Viewport.Loaded += Helix_Loaded;
            Viewport.RenderExceptionOccurred += Viewport_RenderExceptionOccurred;
            // Every camera move can hide the station info panel; see Helix_CameraChanged.
            Viewport.CameraChanged += Helix_CameraChanged;

            // Turns off the viewport's camera info, field-of-view and frame-rate read-outs.
            this.ShowDebugOptions(false);
            // Called with null arguments, which the handler does not read. If the controller is
            // already present this performs the first flip of _panRotateMode.
            this.PanRotate_CheckChanged(null, null);

            this.ViewModel.Zoom += this.ViewModel_Zoom;
            this.ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;

            // The lambda is async so the hide branch can wait for the SDE render to cancel, and
            // the show branch can wait for the initial render, without blocking the UI thread.
            this.IsVisibleChanged += async (s, e) =>
            {
                if (!this.IsVisible)
                {
                    // The direction timer is stopped before the overlays are removed so a tick
                    // cannot add the direction model back after RemoveAll.
                    _checkDirectionAngleTimer.Stop();

                    // Dispose code
                    // Clear main model view
                    this.ViewModel.Dispose();
                    // Clears every overlay built by _stationModelHandler; they are rebuilt when
                    // DisplayItems changes or a show toggle is pressed.
                    _stationModelHandler.RemoveAll();
                    SdeViewHandler.CancelRender();
                    // Polls every 100 ms; await returns control to the dispatcher between polls,
                    // so the UI keeps running until IsRenderComplete turns true.
                    while (!SdeViewHandler.IsRenderComplete)
                    {
                        await Task.Delay(100);
                    }
                    // The overlay redraw callback is optional; ?. skips it when none is
                    // registered.
                    ProjectManager.RedrawOverlay?.Invoke();
                }
                else
                {
                    // Starting the timer here means the first direction refresh arrives about one
                    // second after the view appears.
                    _checkDirectionAngleTimer.Start();

                    // Clear coordinate overlay
                    OverlayDataModel.Instance().ClearCoordinateOverlay();
                    // Both overlay kinds are cleared before this view draws its own.
                    OverlayDataModel.Instance().ClearScanOverlay();

                    // Update button setting
                    var pointSize = ProjectManager.GetContainer<RegScan>().PointSize;
                    // EL, L and M are matched explicitly and any other value falls to the S
                    // branch. The "-B" icon variants are the ones PointSize_Checked_Unchecked uses
                    // when the menu is closed.
                    if (pointSize == SdePointSize.EL)
                    {
                        this.PointSize.Content = Properties.Resources.PointSizeEL;
                        this.PointSize.Icon = Application.Current.Resources["Icon-ScanPointSizeEL-B"] as Viewbox;
                    }
                    else if (pointSize == SdePointSize.L)
                    {
                        this.PointSize.Content = Properties.Resources.PointSizeL;
                        this.PointSize.Icon = Application.Current.Resources["Icon-ScanPointSizeL-B"] as Viewbox;
                    }
                    else if (pointSize == SdePointSize.M)
                    {
                        this.PointSize.Content = Properties.Resources.PointSizeM;
                        this.PointSize.Icon = Application.Current.Resources["Icon-ScanPointSizeM-B"] as Viewbox;
                    }
                    else
                    {
                        this.PointSize.Content = Properties.Resources.PointSizeS;
                        this.PointSize.Icon = Application.Current.Resources["Icon-ScanPointSizeS-B"] as Viewbox;
                    }

                    var connect = ProjectManager.GetContainer<RegCommon>();
                    // The stored mode is cast to SdeColorMode for the comparisons below.
                    var col = (SdeColorMode)connect.ScanColorMode;
                    var isScanColor = connect.IsStationScanColor;

                    // Height, Grayscale and Rgb are tested first, so IsStationScanColor chooses
                    // between the station and scan icons only for any other mode, such as the
                    // AllCoColor mode set by Color_Button_Click.
                    if (col == SdeColorMode.Height)
                    {
                        ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Height"] as Viewbox;
                    }
                    else if (col == SdeColorMode.Grayscale)
                    {
                        ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Grayscale"] as Viewbox;
                    }
                    else if (col == SdeColorMode.Rgb)
                    {
                        ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Color"] as Viewbox;
                    }
                    else if (isScanColor)
                    {
                        ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Station"] as Viewbox;
                    }
                    else
                    {
                        ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Scan"] as Viewbox;
                    }

                    // Load only the database when it starts.
                    await System.Threading.Tasks.Task.Run(() =>
                    {
                        // Runs on a thread pool thread; ?. covers a view model already cleared by
                        // Unloaded.
                        this.ViewModel?.ResetPositionInMeter();
                    });

                    // Null until Helix_Loaded has added the scan model, in which case the
                    // render-mode changes below are skipped.
                    var model = GetScanModelWithViewHandlerFromViewport();
                    if (model != null)
                    {
                        model.ClientDisplayList = this.ClientDisplayList;
                        model.RenderOnlyWhenCameraChanges = false;
                    }
                    // Resizes the SDE image to the viewport's current pixel size with a 60 degree
                    // field of view, matching the Helix camera set up in Helix_Loaded.
                    ResizeSdeView(fov: 60, nearPlane: _nearPlaneDistance, farPlane: _farPlanceDistance);
                    ZoomToExtents();
                    // A worker thread waits for the SDE render and, every 100 ms, asks the UI
                    // thread to re-render. Dispatcher.Invoke blocks the worker until the UI thread
                    // has run the invalidation, so requests do not pile up.
                    await Task.Run(() =>
                    {
                        while (!SdeViewHandler.IsRenderComplete)
                        {
                            Thread.Sleep(100);
                            Viewport.Dispatcher.Invoke(() =>
                            {
                                Viewport.InvalidateRender();
                            });
                        }
                    });

                    if (model != null)
                    {
                        model.RenderOnlyWhenCameraChanges = true;
                    }
                }
            };

            // Stops itself on a tick when no redisplay is pending; PostRedisplay restarts it.
            _idleTimer.Tick += (s, e) =>
            {
                if (!this._invalidateDisplay)
                {
                    _idleTimer.Stop();
                }
            };
            _idleTimer.Interval = TimeSpan.FromSeconds(1);
            _idleTimer.Start();

            // One-shot timer: it stops on its first tick, so IsEnabled is true only during the
            // window FlyToStation sets, and Helix_CameraChanged reads it as "fly-to animation
            // still running".
            _animationWaitTimer.Tick += (s, e) => { this._animationWaitTimer.Stop(); };

            _checkDirectionAngleTimer.Tick += (s, e) =>
            {
                // Disabled first so that every early return leaves the direction toggle unusable.
                this.DirectionShow.IsEnabled = false;
                // While a scan or a panorama is running, the tick does nothing, and any direction
                // model already shown stays as it is.
                if (ScanManager.ScanState != ScanState.Normal || VisionManager.PanoramaState != PanoramaState.Normal)
                {
                    return;
                }

                var station = InstrumentDataModel.Instance().LastInstrumentPoint;
                var height = InstrumentDataModel.Instance().LastInstrumentHeight;
                // Without a known instrument point the toggle stays disabled and nothing is drawn.
                if (station == null)
                {
                    return;
                }

                this.DirectionShow.IsEnabled = true;
                if (_directionShow)
                {
                    // GetPoint(0.0) gives the station ground point and the instrument height is
                    // added to Z, e.g. a station Z of 10.000 with height 1.500 puts the direction
                    // origin at 11.500.
                    var xyz = station.GetPoint(0.0);
                    xyz.Z += height;
                    // Draws the current horizontal and vertical angles from MeasureDataModel from
                    // the instrument position; this runs again on every tick while the toggle is
                    // on.
                    this._stationModelHandler.AddDirectionAngleItemModel(xyz, MeasureDataModel.Instance().HA, MeasureDataModel.Instance().VA);
                }
                else
                {
                    // With the toggle off, each tick removes the direction model.
                    this._stationModelHandler.RemoveDirectionAngleItemModel();
                }
            };
            // Only the interval is set here; the visibility handler starts and stops this timer.
            _checkDirectionAngleTimer.Interval = TimeSpan.FromSeconds(1);
            #endregion
        }

        /// <summary>
        /// Returns the first <see cref="ScanModelWithViewHandler"/> object found in the <see cref="Viewport"/> or null if no object is found.
        /// </summary>
        private ScanModelWithViewHandler GetScanModelWithViewHandlerFromViewport()
        {
            // Returns the first match in item order; Helix_Loaded adds one scan model per load.
            foreach (var item in this.Viewport.Items)
            {
                if (item is ScanModelWithViewHandler model)
                {
                    return model;
                }
            }
            return null;
        }

        private void Viewport_RenderExceptionOccurred(object sender, RelayExceptionEventArgs e)
        {
            // Render exceptions raised by the viewport are logged and not rethrown.
            Logger.Error(e.Exception);
        }

        /// <summary>
        /// デバッグオプションのに対する処理.
        /// </summary>
        /// <param name="show">true:有効, false:無効</param>
        private void ShowDebugOptions(bool show)
        {
            // One flag switches all three Helix diagnostic overlays together.
            this.Viewport.ShowCameraInfo = show;
            this.Viewport.ShowFieldOfView = show;
            this.Viewport.ShowFrameRate = show;
        }

        /// <summary>
        /// Handles the <see cref="ViewModel_Zoom"/> event.
        /// </summary>
        private void ViewModel_Zoom(double step)
        {
            // Forwards the view model's zoom step to the Helix camera controller.
            this.Viewport.CameraController.Zoom(step);
        }

        /// <summary>
        /// After this handler ViewModel is null, so later handlers that use it without ?. would
        /// fail.
        /// </summary>
        private void Project3DViewerView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Dispose();
            this.ViewModel = null;

            Viewport.Loaded -= Helix_Loaded;
            Viewport.RenderExceptionOccurred -= Viewport_RenderExceptionOccurred;

            // Forces a full garbage collection and then blocks until pending finalizers have run.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void AddRotateGesture()
        {
            // Removing the other binding first keeps just one left-click binding in the
            // controller.
            Viewport.CameraController.InputBindings.Remove(this._panBinding);
            Viewport.CameraController.InputBindings.Add(this._rotateBinding);
        }

        private void AddPanGesture()
        {
            // Mirror of AddRotateGesture: rotate out, pan in.
            Viewport.CameraController.InputBindings.Remove(this._rotateBinding);
            Viewport.CameraController.InputBindings.Add(this._panBinding);
        }

        /// <summary>
        /// Orbits the camera to face along lookDirection while keeping the point it currently looks
        /// at. Vector3D is a struct, so normalizing the parameters leaves the readonly direction
        /// fields unchanged.
        /// </summary>
        private void LookTo(Vector3D lookDirection, Vector3D upDirection, bool movePos = true)
        {
            lookDirection.Normalize();
            upDirection.Normalize();

            if (Viewport.Camera is ProjectionCamera camera)
            {
                // The current focus point is position + look direction; the new look vector keeps
                // the old length, so the camera ends the same distance from it.
                var cameraFocusPos = camera.Position + camera.LookDirection;
                var length = camera.LookDirection.Length;
                lookDirection *= length;

                // E.g. with focus (0,0,0) and a look length of 10, LookTo(_eastDir) gives look
                // vector (10,0,0) and position (-10,0,0).
                var focusPos = cameraFocusPos - lookDirection;
                if (!movePos)
                {
                    // With movePos false, the camera keeps its position and only turns.
                    focusPos = Viewport.Camera.Position;
                }

                Viewport.Camera.AnimateTo(
                    focusPos,
                    lookDirection,
                    upDirection,
                    AnimationTime);
            }
        }

        /// <summary>
        /// パーススペースの色の更新.
        /// </summary>
        private void UpdatePointCloudBackgroundColor()
        {
            // Forwards the dependency property value to the SDE renderer.
            SdeViewHandler.SetBackgroundColor(PointCloudBackground);
        }

        /// <summary>
        /// 画像サイズの変更.
        /// </summary>
        private void ResizeSdeView(double fov = 60, double nearPlane = NearPlanePersp, double farPlane = 10000)
        {
            // Actual sizes are truncated to whole pixels, e.g. 799.6 becomes 799; the background
            // colour is reapplied after each resize.
            SdeViewHandler.Resize((int)Viewport.ActualWidth, (int)Viewport.ActualHeight, fov, nearPlane, farPlane);
            SdeViewHandler.SetBackgroundColor(PointCloudBackground);
        }

        /// <summary>
        /// スキャン空間からカスタム空間への変換.
        /// </summary>
        /// <param name="point">カスタム空間に移動したい点</param>
        private void TransformToScanSpace(ref Point3D point)
        {
            // WPF Matrix3D multiplies row vectors, so _scanTransformMatrix maps (x, y, z) to (x,
            // z, -y): scan Z becomes viewport up and scan Y becomes -Z (north). E.g. (1, 2, 3)
            // becomes (1, 3, -2).
            point = _scanTransformMatrix.Transform(point);
        }

        /// <summary>
        /// 点のドラブルグリックされたときに飛ぶ処理
        /// </summary>
        /// <param name="item">飛びたい目的先の ScanStationItem</param>
        private void FlyToStation(ScanStationItem item, int animationTime = 0)
        {
            // Uses the first bounding box in the list; an empty list throws here.
            var innerBound = item.StationIncludedBoundingBoxes[0];
            // Uses the station position when a station item is attached, else the box's minimum
            // corner.
            var scanStationPos = item.StationItem != null ? item.StationItem.StationPosition : innerBound.Location;
            this.TransformToScanSpace(ref scanStationPos);

            // The box centre is taken in scan space and converted afterwards, like the station
            // position.
            var center = innerBound.Location + new Vector3D(innerBound.SizeX / 2, innerBound.SizeY / 2, innerBound.SizeZ / 2);
            this.TransformToScanSpace(ref center);

            var station = scanStationPos;
            // When the station sits within 1.0 of the box centre by DistanceTo2D, the eye is moved
            // 1 unit back along X and Y so the look vector keeps a usable direction.
            if (center.DistanceTo2D(station) < 1.0)
            {
                station = new Point3D(station.X - 1, station.Y - 1, station.Z);
            }

            // The look vector is normalized and then scaled by the original distance, so the
            // camera target lands on the box centre.
            var lookDir = center - station;
            var dist = lookDir.Length;
            lookDir.Normalize();
            var upDir = this._upDir;
            var forwardDir = lookDir;
            forwardDir.Normalize();

            // The wait window is the animation time plus AnimationTime, e.g. 500 + 500 = 1000 ms;
            // camera-change events inside it do not hide the info panel.
            this._animationWaitTimer.Interval = TimeSpan.FromMilliseconds(animationTime + AnimationTime);
            this._animationWaitTimer.Start();
            // The camera flies to the station with the up direction fixed to viewport +Y.
            Viewport.Camera.AnimateTo(station, lookDir * dist, upDir, animationTime);

            this.ScanNameTextBlock.Text = item.ScanIndex;
            this.StationNameTextBlock.Text = $"【器械点】{item.StationName}";
            // The X label shows the Y component and the Y label the X component, with three
            // decimals, e.g. position (12.3456, 7.8, 1.2) shows "X：7.800 m" and "Y：12.346 m".
            this.XCoordTextBlock.Text = $"X：{item.StationItem.StationPosition.Y:F3} m";
            this.YCoordTextBlock.Text = $"Y：{item.StationItem.StationPosition.X:F3} m";
            this.ZCoordTextBlock.Text = $"Z：{item.StationItem.StationPosition.Z:F3} m";

            // The panel stays until a camera change arrives after the wait timer has stopped.
            this.StationControlGrid.Visibility = Visibility.Visible;
            //for change the text. when camera changed the text will be disappear.
            this._displayingText = true;
        }

        /// <summary>
        /// Also called directly with null arguments from Helix_Loaded.
        /// </summary>
        private void Helix_CameraChanged(object sender, RoutedEventArgs e)
        {
            // Camera events fired by the fly-to animation itself do not close the panel, because
            // the wait timer is still enabled.
            if (this._displayingText && !this._animationWaitTimer.IsEnabled)
            {
                this._displayingText = false;
                this.StationControlGrid.Visibility = Visibility.Collapsed;
            }

            // validate camera
            this.ValidateHelixCamera();
        }

        /// <summary>
        /// Reads the controller's target, position and look direction and discards them; any effect
        /// comes from the getters themselves, and ?. skips all three when there is no controller.
        /// </summary>
        private void ValidateHelixCamera()
        {
            _ = this.Viewport.CameraController?.CameraTarget;
            _ = this.Viewport.CameraController?.CameraPosition;
            _ = this.Viewport.CameraController?.CameraLookDirection;
        }

        /// <summary>
        /// Runs when the viewport has loaded: it configures the camera and controller, adds the
        /// scan model and re-attaches the viewport.
        /// </summary>
        private void Helix_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast uses as, so a camera that is not a PerspectiveCamera leads to a
            // NullReferenceException on the next line.
            var camera = Viewport.Camera as PerspectiveCamera;
            camera.FieldOfView = 60;
            camera.NearPlaneDistance = this._nearPlaneDistance;
            camera.FarPlaneDistance = this._farPlanceDistance;
            // The SDE renderer gets the same 60 degree field of view and clip planes as the Helix
            // camera so both images line up.
            SdeViewHandler.ToPerspective(60, _nearPlaneDistance, _farPlanceDistance);
            Helix_CameraChanged(this, null);
            // Zoom limits equal the clip planes, so zooming cannot move the target out of the
            // visible depth range.
            Viewport.ZoomDistanceLimitNear = _nearPlaneDistance;
            Viewport.ZoomDistanceLimitFar = _farPlanceDistance;
            if (Viewport.CameraController != null)
            {
                // All five controller sensitivities are halved from the library's default of 1.
                Viewport.CameraController.MoveSensitivity = 0.5;
                Viewport.CameraController.ZoomSensitivity = 0.5;
                Viewport.CameraController.RotationSensitivity = 0.5;
                Viewport.CameraController.LeftRightPanSensitivity = 0.5;
                Viewport.CameraController.UpDownPanSensitivity = 0.5;
            }

            // Rotation and zoom centre on the point under the mouse instead of the camera target.
            Viewport.RotateAroundMouseDownPoint = true;
            Viewport.ZoomAroundMouseDownPoint = true;
            Viewport.ShowCoordinateSystem = true;
            Viewport.CoordinateSystemHeight = 100;
            Viewport.CoordinateSystemWidth = 100;
            // Axis labels follow the transformed space: X is east, Y is up (scan Z) and Z is
            // south.
            Viewport.CoordinateSystemLabelX = "E";
            Viewport.CoordinateSystemLabelY = "Z";
            Viewport.CoordinateSystemLabelZ = "S";
            Viewport.CoordinateSystemVerticalPosition = VerticalAlignment.Bottom;
            Viewport.CoordinateSystemHorizontalPosition = HorizontalAlignment.Left;
            Viewport.ShowViewCube = true;
            Viewport.ViewCubeFrontText = "N";
            Viewport.ViewCubeBackText = "S";
            Viewport.ViewCubeRightText = "E";
            Viewport.ViewCubeLeftText = "W";
            Viewport.ViewCubeHeight = 100;
            Viewport.ViewCubeWidth = 100;
            Viewport.ShowCameraTarget = true;
            // Rendering uses a custom effects manager and renderer, needed by the custom scan
            // geometry.
            Viewport.EffectsManager = new CustomEffectsManager(new CustomRenderer());

            // Second flip of _panRotateMode now that the controller exists; which mode results
            // depends on whether the constructor's call also found a controller.
            PanRotate_CheckChanged(null, null);

            var height = Viewport.ActualHeight;
            var width = Viewport.ActualWidth;

            // add scan model
            var scanModel = new ScanModelWithViewHandler(Viewport)
            {
                GetUnionPointListFunc = this.GetUnionPointList,
                Geometry = new ScanGeometry((int)(SdeViewHandler.Width), (int)(SdeViewHandler.Height))
                               {
                                   Center = new SharpDX.Vector3(0f, 0f, 0f)
                               },

                Transform = new MatrixTransform3D(this._scanTransformMatrix),
            };
            // The scan model's geometry is sized from the SDE image's width and height, its
            // transform is the scan matrix, and GetUnionPointList supplies the points it must
            // always render.
            Viewport.Items.Add(scanModel);

            // Adds the default lights to the viewport before ReAttach re-initialises it with the
            // new items and effects manager.
            Viewport.AddDefaultLights(false);
            Viewport.ReAttach();
        }

        /// <summary>
        /// Gets the union list of the mandatory to render points.
        /// </summary>
        /// <returns></returns>
        private List<DbCoordinateExt> GetUnionPointList()
        {
            // Collects every coordinate the show flags allow, without repeats. If all four data
            // flags are off, the list stays empty.
            var pointlist = new List<DbCoordinateExt>();

            // data show
            if (this._setupDataShow || this._resectionDataShow || this._collectDataShow || this._coordDataShow)
            {
                Database.Select<DbScanStation>();
                // Stations whose instrument coordinate cannot be found are skipped entirely,
                // collect points included.
                foreach (var stat in Database.Select<DbScanStation>())
                {
                    var instCoord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", stat.InstCoordId));
                    if (instCoord != null)
                    {
                        // A station with any resection row takes the resection branch, otherwise
                        // the setup branch, so a station never contributes both.
                        if (Database.Count<DbScanResection>(WhereSelector.Gen("ScanStationId", stat.Id)) > 0)
                        {
                            // Do resection
                            if (this._resectionDataShow)
                            {
                                // Duplicates are filtered with List.Contains, which compares with
                                // the element type's Equals.
                                if (!pointlist.Contains(instCoord))
                                {
                                    pointlist.Add(instCoord);
                                }
                                foreach (var resection in Database.Select<DbScanResection>(WhereSelector.Gen("ScanStationId", stat.Id)))
                                {
                                    foreach (var resectionPoints in Database.Select<DbScanResectionMeasurement>(WhereSelector.Gen("ScanResectionId", resection.Id)))
                                    {
                                        // Every measured known point of every resection of the
                                        // station is added.
                                        var knownCoord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", resectionPoints.PointId));
                                        if (!pointlist.Contains(knownCoord))
                                        {
                                            pointlist.Add(knownCoord);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Do setup
                            if (this._setupDataShow)
                            {
                                if (!pointlist.Contains(instCoord))
                                {
                                    pointlist.Add(instCoord);
                                }
                                // In the setup branch the backsight coordinate is added next to
                                // the instrument coordinate.
                                var bsCoord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", stat.BSCoordId));
                                if (!pointlist.Contains(bsCoord))
                                {
                                    pointlist.Add(bsCoord);
                                }
                            }
                        }

                        // Do collect
                        foreach (var collect in Database.Select<DbScanCollect>(WhereSelector.Gen("ScanStationId", stat.Id)))
                        {
                            // The instrument coordinate is added here only when the station has at
                            // least one collect row.
                            if (this._collectDataShow)
                            {
                                if (!pointlist.Contains(instCoord))
                                {
                                    pointlist.Add(instCoord);
                                }
                                // Each collect row adds the coordinate its PointId refers to.
                                var point = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", collect.PointId));
                                if (!pointlist.Contains(point))
                                {
                                    pointlist.Add(point);
                                }
                            }
                        }
                    }
                }

                // Do coords
                if (this._coordDataShow && !this._skipPointRender)
                {
                    // With only _coordDataShow on, no station adds anything and the list holds
                    // just these coordinates.
                    foreach (var coord in CoordDataModel.Instance().CurrentCoordinates)
                    {
                        if (!pointlist.Contains(coord))
                        {
                            pointlist.Add(coord);
                        }
                    }
                }
            }

            return pointlist;
        }

        /// <summary>
        /// Gets a values indicating whether the Drawn has a center.
        /// </summary>
        private bool HasCenter(out Point3D startLoc, out Vector3D endLoc)
        {
            // Rect3D.Empty as the start value lets the first Union take the other box unchanged.
            var totalRect = Rect3D.Empty;
            // Items form groups: a non-member acts as a header whose visibility gates the members
            // after it, e.g. a hidden header drops its members until the next header.
            var scanStationItemVisible = true;

            // calc all scan stations.
            foreach (var item in this.ViewModel.DisplayItems)
            {
                if (!item.IsGroupMember)
                {
                    scanStationItemVisible = item.IsVisible;
                }
                else if (scanStationItemVisible && item.IsVisible)
                {
                    // Only the first bounding box of each visible member counts.
                    totalRect.Union(item.StationIncludedBoundingBoxes[0]);
                }
            }

            // calc all other coords (points, scan setups ...ect.)
            var allCoordinate = this.GetUnionPointList();
            foreach (var coord in allCoordinate)
            {
                if (coord.IsValid3D)
                {
                    // Each valid coordinate enters as (Y, X, Z × 2) in scan space.
                    totalRect.Union(new Point3D(coord.Y, coord.X, coord.Z * 2));
                }
            }

            double totalpos = 0;
            startLoc = default;
            endLoc = default;
            // Without a scan model totalpos stays 0 and the method returns false.
            var model = GetScanModelWithViewHandlerFromViewport();
            if (model != null)
            {
                var modelMatrix = model.ModelMatrix.ToMatrix3D();

                // The box corner is transformed as a point; the size is transformed as a vector,
                // which WPF does without the matrix offset, so endLoc is a size and not a far
                // corner.
                startLoc = modelMatrix.Transform(totalRect.Location);
                endLoc = modelMatrix.Transform(new Vector3D(
                                                           totalRect.SizeX,
                                                           totalRect.SizeY,
                                                           totalRect.SizeZ));

                // totalpos is |x| + |y| + |z| of the transformed box centre, e.g. centre (0.3,
                // 0.2, 0.4) gives 0.9, below 1, so the scene counts as having no centre.
                var xpos = startLoc.X + (endLoc.X / 2);
                var ypos = startLoc.Y + (endLoc.Y / 2);
                var zpos = startLoc.Z + (endLoc.Z / 2);
                totalpos = Math.Abs(xpos) + Math.Abs(ypos) + Math.Abs(zpos);
            }

            if (totalRect.IsEmpty || totalpos < 1)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Zooms to extents.
        /// </summary>
        private void ZoomToExtents(bool fromAbove = true, bool enableAnimation = true)
        {
            // With no usable extents the camera is put at (0, -150, 0) looking at the origin with
            // Z up.
            if (!this.HasCenter(out var startLoc, out var endLoc))
            {
                //no scan station
                Viewport.Camera.UpDirection = new Vector3D(0.0, 0.0, 1.0);
                Viewport.Camera.Position = new Point3D(0, -150, 0);
                if (Viewport.CameraController != null)
                {
                    Viewport.CameraController.CameraTarget = new Point3D(0, 0, 0);
                }
                Viewport.Camera.LookDirection = new Vector3D(0, 150, 0);

                return;
            }

            // The centre is the start corner plus half the size vector.
            var center = startLoc + (endLoc * 0.5);

            // Half the size vector's length, e.g. size (6, 8, 0) gives 10 × 0.5 = 5; a zero size
            // falls back to 10.
            var diameter = endLoc.Length * 0.5;
            if (diameter <= 0.0)
            {
                diameter = 10.0; // just to set up the camera if there are no cameras or coordinates to show
            }

            var camera = Viewport.Camera as PerspectiveCamera;
            if (camera != null)
            {
                try
                {
                    // Distance at which the half-size fits the vertical field of view: with 60
                    // degrees, 5 / tan(30°) ≈ 8.66.
                    var radius1 = diameter / Math.Tan(0.5 * camera.FieldOfView * Math.PI / 180d);

                    //workaround: hFov=90 => r2=0 => needs LookFrom() fix
                    var fovy = camera.FieldOfView / Viewport.ActualWidth * Viewport.ActualHeight;
                    // Second distance from the field of view scaled by height/width, e.g. 60 × 600
                    // / 800 = 45 degrees gives 5 / tan(22.5°) ≈ 12.07; the smaller of the two
                    // distances (8.66 here) is used.
                    var radius2 = diameter / Math.Tan(0.5 * fovy * Math.PI / 180d);
                    var radius = Math.Min(radius1, radius2);
                    // From above, the camera looks along -Y (down) with an up vector of (90, 0,
                    // -1), which points mostly along +X.
                    var direction = new Vector3D(0, -1, 0);
                    var up = new Vector3D(90, 0, -1);
                    // With fromAbove false, the current look and up directions are kept and only
                    // the distance and target change.
                    if (!fromAbove)
                    {
                        direction = camera.LookDirection;
                        up = camera.UpDirection;
                    }

                    direction.Normalize();
                    // Places the camera at radius distance from the centre along direction,
                    // animated for AnimationTime ms when enabled.
                    camera.LookAt(
                        center,
                        (direction * radius),
                        up,
                        enableAnimation ? AnimationTime : 0);
                }

                catch
                {
                    // init camera
                    Viewport.Camera.UpDirection = new Vector3D(0.0, 0.0, 1.0);
                    // Any exception while fitting resets the camera to the same default view used
                    // when there is no centre.
                    Viewport.Camera.Position = new Point3D(0, -150, 0);
                    Viewport.CameraController.CameraTarget = new Point3D(0, 0, 0);
                    Viewport.Camera.LookDirection = new Vector3D(0, 150, 0);
                }
            }
        }

        /// <summary>
        /// Posts the redisplay.
        /// </summary>
        private void PostRedisplay()
        {
            // ForceRender makes the scan model draw on the next frame even if the camera has not
            // moved.
            var modelHandler = GetScanModelWithViewHandlerFromViewport();
            if (modelHandler != null)
            {
                modelHandler.ForceRender = true;
            }

            Viewport.InvalidateRender();

            // Restarts the idle timer so the once-per-second check runs again.
            if (!this._idleTimer.IsEnabled)
            {
                this._idleTimer.Start();
            }
        }

        /// <summary>
        /// The point data is changed
        /// </summary>
        private void ReloadScanDataItem()
        {
            // Removing everything first keeps repeated reloads from stacking overlays.
            this._stationModelHandler.RemoveAll();

            // data show
            if (this._setupDataShow || this._resectionDataShow || this._collectDataShow || this._coordDataShow)
            {
                // stations collects target points (backsights, resection and collect points),
                // instruments collects the instrument points; both lists skip repeats.
                var stations = new List<DbCoordinateExt>();
                var instruments = new List<DbCoordinateExt>();

                Database.Select<DbScanStation>();
                foreach (var stat in Database.Select<DbScanStation>())
                {
                    var instCoord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", stat.InstCoordId));
                    if (instCoord != null)
                    {
                        if (Database.Count<DbScanResection>(WhereSelector.Gen("ScanStationId", stat.Id)) > 0)
                        {
                            // Do resection
                            if (this._resectionDataShow)
                            {
                                if (!instruments.Contains(instCoord))
                                {
                                    instruments.Add(instCoord);
                                }
                                foreach (var resection in Database.Select<DbScanResection>(WhereSelector.Gen("ScanStationId", stat.Id)))
                                {
                                    foreach (var resectionPts in Database.Select<DbScanResectionMeasurement>(WhereSelector.Gen("ScanResectionId", resection.Id)))
                                    {
                                        var knownCoord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", resectionPts.PointId));
                                        if (!stations.Contains(knownCoord))
                                        {
                                            stations.Add(knownCoord);
                                        }

                                        // A line labelled "R" joins the instrument to each
                                        // resection point, once per measurement row even when the
                                        // point repeats.
                                        this._stationModelHandler.AddLineItemModel("R", instCoord, knownCoord);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Do setup
                            if (this._setupDataShow)
                            {
                                if (!instruments.Contains(instCoord))
                                {
                                    instruments.Add(instCoord);
                                }
                                var bsCoord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", stat.BSCoordId));
                                if (!stations.Contains(bsCoord))
                                {
                                    stations.Add(bsCoord);
                                }

                                // A line labelled "K" joins the instrument to its backsight.
                                this._stationModelHandler.AddLineItemModel("K", instCoord, bsCoord);
                            }
                        }

                        // Do collect
                        foreach (var collectPt in Database.Select<DbScanCollect>(WhereSelector.Gen("ScanStationId", stat.Id)))
                        {
                            if (this._collectDataShow)
                            {
                                if (!instruments.Contains(instCoord))
                                {
                                    instruments.Add(instCoord);
                                }
                                var collect = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", collectPt.PointId));
                                if (!stations.Contains(collect))
                                {
                                    stations.Add(collect);
                                }

                                // A line labelled "C" joins the instrument to each collected
                                // point.
                                this._stationModelHandler.AddLineItemModel("C", instCoord, collect);
                            }
                        }
                    }
                }

                // Do coords
                this._stationModelHandler.AddPointItemModels(instruments, PointImageType.Rect, this._coordNoNameDataShow);
                // Target points are drawn as triangles and instruments as rectangles; a coordinate
                // in both lists gets both symbols.
                this._stationModelHandler.AddPointItemModels(stations, PointImageType.Triangle, this._coordNoNameDataShow);
            }

            // grid
            if (this._gridShow)
            {
                // The grid is added only when HasCenter finds extents.
                if (this.HasCenter(out var startLoc, out var endLoc))
                {
                    var center = startLoc + (endLoc * 0.5);
                    // Subtracts start coordinates from components of the size vector HasCenter
                    // returns; the larger of the X and Z differences sets the grid size, e.g.
                    // start (2, 0, 3) with size (10, 5, 4) gives 8 and 1, so 8.
                    var xDist = endLoc.X - startLoc.X;
                    var yDist = endLoc.Z - startLoc.Z;
                    this._stationModelHandler.AddGridItemModel(center, xDist > yDist ? xDist : yDist);
                }
            }
        }

        /// <summary>
        /// Only a DisplayItems change rebuilds the overlays; other properties are ignored, as are
        /// changes that arrive after the view model has gone or while the list is null.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DisplayItems")
            {
                if (this.ViewModel == null)
                {
                    return;
                }

                if (this.ViewModel.DisplayItems == null)
                {
                    return;
                }

                this.ReloadScanDataItem();
            }
        }

        /// <summary>
        /// Menus are closed even when there is no controller yet; in that case the mode flag and
        /// the button stay as they are.
        /// </summary>
        private void PanRotate_CheckChanged(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            if (Viewport.CameraController == null)
            {
                return;
            }

            // Flip first, then install the gesture and button text and icon for the new mode.
            this._panRotateMode = !this._panRotateMode;
            if (!this._panRotateMode)
            {
                this.AddPanGesture();
                PanRotateSwitch.Content = Properties.Resources.ModePan;
                PanRotateSwitch.Icon = Application.Current.Resources["Icon-ModelPan"] as Viewbox;
            }
            else
            {
                this.AddRotateGesture();
                PanRotateSwitch.Content = Properties.Resources.ModeRotate;
                PanRotateSwitch.Icon = Application.Current.Resources["Icon-ModelRotate"] as Viewbox;
            }
        }

        /// <summary>
        /// ContinueWith runs on a thread pool thread, so the cleanup is marshalled back to the UI
        /// thread through Dispatcher.Invoke.
        /// </summary>
        private async void Close_Click(object sender, RoutedEventArgs e)
        {
            this.HideStack();

            await Task.Delay(100).ContinueWith(_ =>
            {
                Viewport.Dispatcher.Invoke(() =>
                {
                    // Detaches the viewport from its renderer before the toast state is torn down.
                    Viewport.Detach();

                    // Stopping the storyboard and removing the handler keeps OnShowToastCompleted
                    // from starting a hide timer afterwards.
                    if (_toastStoryboard != null)
                    {
                        _toastStoryboard.Stop();
                        _toastStoryboard.Completed -= OnShowToastCompleted;
                        _toastStoryboard = null;
                    }

                    if (_toastHideTimer != null)
                    {
                        _toastHideTimer.Stop();
                        _toastHideTimer.Tick -= OnTickToastHideTimer;
                        _toastHideTimer = null;
                    }

                    // Opacity is set to 0 directly so the toast is gone even if a fade was stopped
                    // midway.
                    this.toastBorder.Opacity = 0;
                });
            });
        }

        /// <summary>
        /// Hides the stack.
        /// </summary>
        private void HideStack()
        {
            // Unchecks all five toolbar toggles; each menu-opening handler calls this and then
            // checks its own button, so only one menu is open at a time.
            this.List.IsChecked = false;
            this.PointSize.IsChecked = false;
            this.ScanColor.IsChecked = false;
            this.DataShowSwitch.IsChecked = false;
            this.LookDir.IsChecked = false;
        }

        /// <summary>
        /// Fits the view from above with animation, after closing the menus.
        /// </summary>
        private void ZoomToExtents_Up(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.ZoomToExtents();
        }

        /// <summary>
        /// Handled is set to false so the click keeps routing to other handlers after the menus
        /// close; the four handlers below do the same.
        /// </summary>
        private void CloseOptions_Down(object sender, RoutedEventArgs e)
        {
            e.Handled = false;
            this.HideStack();
        }

        private void CloseOptions2_Down(object sender, RoutedEventArgs e)
        {
            e.Handled = false;
            this.HideStack();
        }

        private void CloseOptions3_Down(object sender, RoutedEventArgs e)
        {
            e.Handled = false;
            this.HideStack();
        }

        private void CloseOptions4_Down(object sender, RoutedEventArgs e)
        {
            e.Handled = false;
            this.HideStack();
        }

        private void CloseOptions5_Down(object sender, RoutedEventArgs e)
        {
            e.Handled = false;
            this.HideStack();
        }

        /// <summary>
        /// Looks straight down (-Y) with east as the screen's up direction.
        /// </summary>
        private void OnLookToUp(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.LookTo(this._downDir, this._eastDir);
        }

        /// <summary>
        /// Orbits to face north (-Z) with world up; the east, west and south handlers below differ
        /// only in direction.
        /// </summary>
        private void OnLookToNorth(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.LookTo(this._northDir, this._upDir);
        }

        private void OnLookToEast(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.LookTo(this._eastDir, this._upDir);
        }

        private void OnLookToWest(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.LookTo(this._westDir, this._upDir);
        }

        private void OnLookToSouth(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.LookTo(this._southDir, this._upDir);
        }

        /// <summary>
        /// Looks straight up (+Y) with west as the screen's up direction.
        /// </summary>
        private void OnLookToDown(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.LookTo(this._upDir, this._westDir);
        }

        /// <summary>
        /// Buttons are told apart by their Name; every Button sender, known name or not, ends with
        /// an overlay rebuild. The direction toggle changes no overlay itself; the direction timer
        /// applies it within a second.
        /// </summary>
        private void ShowButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                if (button.Name == "DirectionShow")
                {
                    this._directionShow = !this._directionShow;
                    DirectionShow.Content = this._directionShow ? "ON" : "OFF";
                }
                else if (button.Name == "SetupShow")
                {
                    this._setupDataShow = !this._setupDataShow;
                    SetupShow.Content = this._setupDataShow ? "ON" : "OFF";
                }
                else if (button.Name == "ResectionShow")
                {
                    this._resectionDataShow = !this._resectionDataShow;
                    ResectionShow.Content = this._resectionDataShow ? "ON" : "OFF";
                }
                else if (button.Name == "CollectShow")
                {
                    this._collectDataShow = !this._collectDataShow;
                    CollectShow.Content = this._collectDataShow ? "ON" : "OFF";
                }
                else if (button.Name == "CoordShow")
                {
                    this._coordDataShow = !this._coordDataShow;
                    CoordShow.Content = this._coordDataShow ? "ON" : "OFF";
                }
                else if (button.Name == "CoordNoNameShow")
                {
                    this._coordNoNameDataShow = !this._coordNoNameDataShow;
                    CoordNoNameShow.Content = this._coordNoNameDataShow ? "ON" : "OFF";
                }

                this.ReloadScanDataItem();
            }
        }

        /// <summary>
        /// Makes every item visible, rebuilds the view model's draw list and forces a redraw.
        /// </summary>
        private void AllSelectButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.ViewModel.DisplayItems)
            {
                item.IsVisible = true;
            }

            this.ViewModel.ReloadDrawList();
            this.PostRedisplay();
        }

        /// <summary>
        /// Same as AllSelectButton_Click, hiding every item instead.
        /// </summary>
        private void AllUnselectButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.ViewModel.DisplayItems)
            {
                item.IsVisible = false;
            }

            this.ViewModel.ReloadDrawList();
            this.PostRedisplay();
        }

        /// <summary>
        /// Applies the range filter from rangeBox and reloads the data off the UI thread, with a
        /// busy ring shown meanwhile.
        /// </summary>
        private async void SetButton_Click(object sender, RoutedEventArgs e)
        {
            this.HideStack();

            busyRing.IsBusy = true;
            filteringGrid.Visibility = Visibility.Visible;

            // The value is read on the UI thread before Task.Run because WPF controls can only be
            // touched from the thread that owns them.
            double filter = this.rangeBox.Value;
            await Task.Run(() =>
            {
                // The worker disposes the current data, stores the container with the new
                // RangeFilter and reloads positions.
                this.ViewModel.Dispose();
                var regScan = ProjectManager.GetContainer<RegScan>();
                ProjectManager.SetContainer<RegScan>(regScan, false);
                regScan.RangeFilter = filter;
                this.ViewModel.ResetPositionInMeter();

                // list load & reflesh 3d view
                Viewport.Dispatcher.Invoke(() => {
                    // Hides the busy ring and the filtering grid on the UI thread once loading is
                    // done.
                    this.busyRing.IsBusy = false;
                    this.filteringGrid.Visibility = System.Windows.Visibility.Hidden;
                });
            });
        }

        /// <summary>
        /// Button tags "1" to "4" map to EL, L, M and S; any other tag returns early and leaves the
        /// menus open. The "-W" icon variants are used because the menu is open at this point.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is Project3DViewerViewModel viewModel)
            {
                SdePointSize pointSize;
                var str = (string)((Button)sender).Tag;
                if (str == "1")
                {
                    pointSize = SdePointSize.EL;
                    this.PointSize.Content = Properties.Resources.PointSizeEL;
                    this.PointSize.Icon = Application.Current.Resources["Icon-ScanPointSizeEL-W"] as Viewbox;
                }
                else if (str == "2")
                {
                    pointSize = SdePointSize.L;
                    this.PointSize.Content = Properties.Resources.PointSizeL;
                    this.PointSize.Icon = Application.Current.Resources["Icon-ScanPointSizeL-W"] as Viewbox;
                }
                else if (str == "3")
                {
                    pointSize = SdePointSize.M;
                    this.PointSize.Content = Properties.Resources.PointSizeM;
                    this.PointSize.Icon = Application.Current.Resources["Icon-ScanPointSizeM-W"] as Viewbox;
                }
                else if (str == "4")
                {
                    pointSize = SdePointSize.S;
                    this.PointSize.Content = Properties.Resources.PointSizeS;
                    this.PointSize.Icon = Application.Current.Resources["Icon-ScanPointSizeS-W"] as Viewbox;
                }
                else
                {
                    return;
                }

                // The view model changes point size first; the setting is then saved to RegScan
                // and a redraw is forced.
                viewModel.ChangePointSize(pointSize);

                var regScan = ProjectManager.GetContainer<RegScan>();
                regScan.PointSize = pointSize;
                ProjectManager.SetContainer<RegScan>(regScan, false);
                this.PostRedisplay();
            }

            this.HideStack();
        }

        /// <summary>
        /// Scan and station colouring both use AllCoColor and differ only by IsStationScanColor;
        /// the other three buttons leave that flag as it was.
        /// </summary>
        private void Color_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is Project3DViewerViewModel viewModel)
            {
                var regCommon = ProjectManager.GetContainer<RegCommon>();

                var button = sender as Button;
                if (button == this.ButtonScanColor)
                {
                    regCommon.ScanColorMode = SdeColorMode.AllCoColor;
                    regCommon.IsStationScanColor = false;
                    this.ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Scan"] as Viewbox;
                }
                else if (button == this.ButtonStationColor)
                {
                    regCommon.ScanColorMode = SdeColorMode.AllCoColor;
                    regCommon.IsStationScanColor = true;
                    this.ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Station"] as Viewbox;
                }
                else if (button == this.ButtonGrayScaleIntensity)
                {
                    regCommon.ScanColorMode = SdeColorMode.Grayscale;
                    this.ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Grayscale"] as Viewbox;
                }
                else if (button == this.ButtonColorCodedIntensity)
                {
                    regCommon.ScanColorMode = SdeColorMode.Rgb;
                    this.ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Color"] as Viewbox;
                }
                else if (button == this.ButtonColorHeight)
                {
                    regCommon.ScanColorMode = SdeColorMode.Height;
                    this.ScanColor.Icon = Application.Current.Resources["Icon-ScanColor-Height"] as Viewbox;
                }

                // The container is saved and ChangeScanColorMode is called even for a sender that
                // matches none of the buttons.
                ProjectManager.SetContainer<RegCommon>(regCommon, false);

                viewModel.ChangeScanColorMode();
                this.PostRedisplay();
            }

            this.HideStack();
        }

        private void GoTo_CLicked(object sender, RoutedEventArgs e)
        {
            // The button's DataContext supplies the station item to fly to.
            var item = (sender as Button).DataContext as ScanStationItem;

            // With AnimationTime as the animation length, the info panel is protected for 500 +
            // 500 = 1000 ms.
            this.FlyToStation(item, AnimationTime);

            this.HideStack();
        }

        /// <summary>
        /// Rebuilds the draw list and forces a redraw after a station's visibility toggle.
        /// </summary>
        private void Checked_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as ToggleButton).DataContext as ScanStationItem;

            this.ViewModel.ReloadDrawList();
            this.PostRedisplay();
        }

        /// <summary>
        /// Same rebuild as Checked_Click for an unchecked toggle.
        /// </summary>
        private void UnChecked_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as ToggleButton).DataContext as ScanStationItem;

            this.ViewModel.ReloadDrawList();
            this.PostRedisplay();
        }

        /// <summary>
        /// Opens the data panel and loads the stored range filter into rangeBox.
        /// </summary>
        private void DataShow_Click(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.DataShowSwitch.IsChecked = true;

            var region = ProjectManager.GetContainer<RegScan>();
            this.rangeBox.Value = region.RangeFilter;
        }

        /// <summary>
        /// The handlers below each open one menu after HideStack has closed the others.
        /// </summary>
        private void PointSize_Click(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.PointSize.IsChecked = true;
        }

        private void ScanColor_Click(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.ScanColor.IsChecked = true;
        }

        private void List_Click(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.List.IsChecked = true;
        }

        private void LookDir_Click(object sender, RoutedEventArgs e)
        {
            this.HideStack();
            this.LookDir.IsChecked = true;
        }

        /// <summary>
        /// Other command buttons only close the menus.
        /// </summary>
        private void CommandButton_Click(object sender, RoutedEventArgs e)
        {
            this.HideStack();
        }

        /// <summary>
        /// The sender is the ScanStationItem itself; only visible group members fly, so
        /// double-clicking a header does nothing.
        /// </summary>
        private void Listbox_DoubleClicked(object sender, EventArgs e)
        {
            if (!(sender is ScanStationItem item))
            {
                return;
            }

            if (item.IsVisible && item.IsGroupMember)
            {
                this.FlyToStation(item, AnimationTime);
                this.HideStack();
            }
        }

        /// <summary>
        /// Icons use the "-W" variant while the menu is checked and "-B" otherwise, keyed by the
        /// stored point size with S as the fallback.
        /// </summary>
        private void PointSize_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            var size = ProjectManager.GetContainer<RegScan>().PointSize;
            if (size == SdePointSize.EL)
            {
                this.PointSize.Icon = Application.Current.Resources[$"Icon-ScanPointSizeEL{(this.PointSize.IsChecked.Value ? "-W" : "-B")}"] as Viewbox;
            }
            else if (size == SdePointSize.L)
            {
                this.PointSize.Icon = Application.Current.Resources[$"Icon-ScanPointSizeL{(this.PointSize.IsChecked.Value ? "-W" : "-B")}"] as Viewbox;
            }
            else if (size == SdePointSize.M)
            {
                this.PointSize.Icon = Application.Current.Resources[$"Icon-ScanPointSizeM{(this.PointSize.IsChecked.Value ? "-W" : "-B")}"] as Viewbox;
            }
            else
            {
                this.PointSize.Icon = Application.Current.Resources[$"Icon-ScanPointSizeS{(this.PointSize.IsChecked.Value ? "-W" : "-B")}"] as Viewbox;
            }
        }

        private void DataShow_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same "-W"/"-B" switch for the data-show button.
            this.DataShowSwitch.Icon = Application.Current.Resources[$"Icon-ScanData-Show{(this.DataShowSwitch.IsChecked.Value ? "-W" : "-B")}"] as Viewbox;
        }

        private void LookDir_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same "-W"/"-B" switch for the view-direction button.
            this.LookDir.Icon = Application.Current.Resources[$"Icon-View{(this.LookDir.IsChecked.Value ? "-W" : "-B")}"] as Viewbox;
        }

        /// <summary>
        /// Fades the toast to 0.4 opacity over 200 ms; when the fade completes,
        /// OnShowToastCompleted starts a 5 s timer, which then calls HideToast.
        /// </summary>
        private void ShowToast(string message)
        {
            // create storyboard
            _toastStoryboard = new Storyboard();
            _toastStoryboard.Completed += OnShowToastCompleted;

            var fade_anim = new DoubleAnimation
            {
                From = 0.0,
                To = 0.4,
                Duration = TimeSpan.FromMilliseconds(200),
                EasingFunction = new QuadraticEase()
            };
            Storyboard.SetTarget(fade_anim, toastBorder);
            Storyboard.SetTargetProperty(fade_anim, new PropertyPath(UIElement.OpacityProperty));
            _toastStoryboard.Children.Add(fade_anim);

            // begin
            toastBlock.Text = message;
            _toastStoryboard.Begin();
        }

        /// <summary>
        /// Fades from 0.4 back to 0 over 200 ms. No Completed handler is attached, so
        /// _toastStoryboard keeps this storyboard until a later show or Close_Click replaces or
        /// stops it.
        /// </summary>
        private void HideToast()
        {
            _toastStoryboard = new Storyboard();
            var fade_anim = new DoubleAnimation
            {
                From = 0.4,
                To = 0.0,
                Duration = TimeSpan.FromMilliseconds(200),
                EasingFunction = new QuadraticEase()
            };
            Storyboard.SetTarget(fade_anim, toastBorder);
            Storyboard.SetTargetProperty(fade_anim, new PropertyPath(UIElement.OpacityProperty));
            _toastStoryboard.Children.Add(fade_anim);
            _toastStoryboard.Begin();
        }

        /// <summary>
        /// Detaches and drops the fade-in storyboard before the hide timer is created.
        /// </summary>
        private void OnShowToastCompleted(object sender, EventArgs e)
        {
            _toastStoryboard.Completed -= OnShowToastCompleted;
            _toastStoryboard.Children.Clear();
            _toastStoryboard = null;

            // set timer for hide.
            _toastHideTimer = new DispatcherTimer(DispatcherPriority.Background);
            // The toast stays at full opacity for 5 seconds before fading out.
            _toastHideTimer.Interval = TimeSpan.FromSeconds(5);
            _toastHideTimer.Tick += OnTickToastHideTimer;
            _toastHideTimer.Start();
        }

        /// <summary>
        /// One-shot: the handler is removed and the timer stopped and dropped before the fade-out
        /// begins.
        /// </summary>
        private void OnTickToastHideTimer(object sender, EventArgs e)
        {
            _toastHideTimer.Tick -= OnTickToastHideTimer;
            _toastHideTimer.Stop();
            _toastHideTimer = null;

            HideToast();
        }
    }
}
