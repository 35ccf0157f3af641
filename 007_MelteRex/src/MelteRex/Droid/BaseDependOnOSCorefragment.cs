/*
 * Builds the fragment's input wiring and manages the vision (camera video) panel. The constructor
 * routes key events to the key handlers and Loaded to OnLoad. Vision setup checks whether the
 * connected instrument has vision, sets panel visibility, and starts video behind a progress
 * dialog. Video start follows a callback chain that can restart or retry and always ends in
 * SetupUIAfterStartVideo, which publishes status and calls OnInitalizeVisionEnd. A pending 3D
 * viewer size wait is cancelled on destroy and on dispose.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SiteMeasure;
using ObveDex.Mobile.Common;
using Android.Content;
using ObveDex.Mobile.App;
using ProjectSally.ViewModel;
using ProjectSally.Ssi;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Vision;
using Communications = ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    public abstract partial class BaseDependOnOSCoreFragment : SiteMeasure.WpfFragment
    {
        /// <summary>
        /// Compared with the remote station ID in AfterStartVideo to choose the stop-and-restart
        /// start sequence.
        /// </summary>
        private const int BrimetoIDInLittleEndian = 655615;

        /// <summary>
        /// Local visibility flag toggled by ChangeVisibleVision and synced from VisionVisibleTool
        /// in OnInitializeVisionModule.
        /// </summary>
        private bool _VisibleVision;
        /// <summary>
        /// Star width of the video column saved when the panel hides and restored when it shows; 0
        /// keeps the column's current width.
        /// </summary>
        protected double ads;

        public BaseDependOnOSCoreFragment()
        {
            ActivityParents = Device.GetTopActivity() as BaseActivity;

            // Key presses and releases are ignored while a message box or progress dialog is
            // showing, so keys meant for the dialog do not trigger screen actions.
            this.KeyDown += new KeyEventHandler((vsender, ve) => {
                if (Device.IsShowingMessageBox || Device.IsShowingProgress)
                {
                    return;
                }
                OnKeyBordClick(vsender, ve);
            });

            _hardButtonJoyStickTools = new HardButtonJoystickTools();

            this.KeyUp += new KeyEventHandler((vsender, ve) =>
            {
                if (Device.IsShowingMessageBox || Device.IsShowingProgress)
                {
                    return;
                }
                OnKeyBordUp(vsender, ve);
            });

            this.Loaded += new RoutedEventHandler((vsender, ve) => {
                OnLoad(vsender, ve);
            });
        }

        #region vision

        public void SetStatusBarVisionIconModule(bool flag)
        {
            Device.VisibleVisionIcon = flag;
        }

        private void InitializeVisionModule(bool doVisionCommand)
        {
            // OnInitalizeVisionStart always runs. OnInitalizeVisionEnd runs at once when there is
            // no vision. With vision it runs only once the video start chain reaches
            // SetupUIAfterStartVideo, so it is not called here when doVisionCommand is false.
            OnInitalizeVisionStart();
            var hasVison = VisionVisibleTool.GetHasVision(GlobalData.TSControl);

            if (hasVison)
            {
                InitializeVisionVisible(hasVison);
                VisionManager.InitializeCurrentParameter();
                if (doVisionCommand)
                {
                    this.StartVideoAndInitializeFocusMode();
                }
            }
            else
            {
                InitializeVisionVisible(hasVison);
                OnInitalizeVisionEnd();
            }
        }

        protected void VisionMenuClickModule()
        {
            // Toggles both the local flag and VisionVisibleTool, notifies subclasses, and starts
            // video only when the panel becomes visible.
            var visible = this.ChangeVisibleVision();
            this.OnVisionVisibleChanged(visible);
            this.OnDispDataChanged(this, EventArgs.Empty);
            if (visible)
            {
                StartVideoAndInitializeFocusMode();
            }
        }

        private bool ChangeVisibleVision()
        {
            var visibleVision = !this._VisibleVision;
            this._VisibleVision = visibleVision;
            VisionVisibleTool.SetVisibleVision(visibleVision);
            return visibleVision;
        }

        protected  void VisionVisibleChangedModule(bool visible)
        {
            // When shown, the video column gets a 600 minimum width and its saved star width back.
            // When hidden, its width is saved, it collapses to 0, and any running stream stops.
            // For example, a 2* column hidden saves 2 and returns as 2* later. VideoControl and
            // VideoGrid must be set and have at least one column.
            if (visible)
            {
                int index = 0;
                this.VideoControl.Visibility = Visibility.Visible;
                this.VideoGrid.ColumnDefinitions[index].MinWidth = 600.0;
                if (ads > 0)
                {
                    this.VideoGrid.ColumnDefinitions[index].Width = new GridLength(ads, GridUnitType.Star);
                }
            }
            else
            {
                int index = 0;
                this.VideoControl.Visibility = Visibility.Collapsed;
                this.ads = this.VideoGrid.ColumnDefinitions[index].Width.Value;
                this.VideoGrid.ColumnDefinitions[index].MinWidth = 0.0;
                this.VideoGrid.ColumnDefinitions[index].Width = new GridLength(0);
                if (VisionManager.IsStreaming)
                {
                    VisionManager.StopVideo();
                }
            }
        }
        #endregion

        public virtual void OnInitializeVisionModule(bool doVisionCommand)
        {
            // The local flag is synced to the tool afterwards, so later menu toggles start from
            // the tool's state.
            this.InitializeVisionModule(doVisionCommand);
            this.OnVisionVisibleChanged(VisionVisibleTool.VisibleVision);
            this._VisibleVision = VisionVisibleTool.VisibleVision;
        }

        public virtual void OnSubscribeSensorEvent()
        {
        }

        protected Grid VideoControl 
        { 
            get;
            set;
        }

        protected Grid VideoGrid
        {
            get;
            set;
        }

        protected void InitializeVisionView(object visionViewModel, object visionToolsViewModel, Grid videoControl, Grid videoGrid)
        {
            // visionToolsViewModel must be a VisionToolsViewModel, since its properties are set
            // without a null check. VideoControl and VideoGrid set here are needed by
            // VisionVisibleChangedModule.
            var viewModel = visionViewModel as VisionViewModel;
            this.SetVisionViewModel(viewModel);
            this.VisionViewModel = viewModel;
            this.VisionToolsViewModel = visionToolsViewModel as VisionToolsViewModel;
            this.VideoControl = videoControl;
            this.VideoGrid = videoGrid;

            this.VisionViewModel.ParentFragment = this;
            this.VisionToolsViewModel.ParentFragment = this;
            this.VisionToolsViewModel.VisibleZoomWideTele = VisionVisibleTool.GetZoomWideTeleType();

            // The capture button is shown only when the instrument type is not Brimeto.
            this.VisionViewModel.IsVisibleCapture = VisionManager.InstrumentType != VisionManager.Instrument_Type.Brimeto ? true : false;

            // Publishes the current zoom, sharpness, brightness and white balance so listeners
            // start from the instrument's present settings.
            SensorManager.Notify(SensorEventType.Vision_Status, new VideoStatus(VisionManager.CurrentZoomLevel, VisionManager.CurrentSharpness, VisionManager.CurrentBrightness, (int)VisionManager.CurrentWhiteBalance));
        }
        /// <summary>
        /// Same as InitializeVisionModule(true): with vision, video starts right away.
        /// </summary>
        protected void InitializeVision()
        {
            this.OnInitalizeVisionStart();
            var hasVison = VisionVisibleTool.GetHasVision(GlobalData.TSControl);

            if (hasVison)
            {
                InitializeVisionVisible(hasVison);
                VisionManager.InitializeCurrentParameter();
                this.StartVideoAndInitializeFocusMode();
            }
            else
            {
                InitializeVisionVisible(hasVison);
                OnInitalizeVisionEnd();
            }
        }

        protected void SetVisionViewModel(VisionViewModel visionViewModel)
        {
            if (visionViewModel != null)
            {
                visionViewModel.SubscribeSensorEvent();
                // Counts as connected only when a control exists and reports Connected. The prism
                // lock state is read from the instrument then, and is false/false otherwise.
                visionViewModel.IsConnected = GlobalData.TSControl != null && GlobalData.TSControl.ConnectionState == Communications.TSControl.TConnectionState.Connected;
                if (visionViewModel.IsConnected)
                {
                    bool targetLocked, trackingEnabled;
                    Communications.TSControl.GetTargetLockedPrism(GlobalData.TSControl, out targetLocked, out trackingEnabled);
                    visionViewModel.SetTargetLockedPrism(targetLocked, trackingEnabled);
                }
                else
                {
                    visionViewModel.SetTargetLockedPrism(false, false);
                }
            }
        }

        protected void StartVideoAndInitializeFocusMode()
        {
            try
            {
                // Returns without starting anything, and without calling OnInitalizeVisionEnd,
                // unless sensor data reports Connected. The progress dialog created next is
                // dismissed by SetupUIAfterStartVideo.
                if (GlobalData.TSControl == null || GlobalData.TSControl.SensorData == null || GlobalData.TSControl.SensorData.ConnectionState != Communications.TSControl.TConnectionState.Connected)
                {
                    return;
                }
                this.Progress = new CustomProgressDialog(this.Activity);
                this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
                this.Progress.Show(this.StartVideoEx);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        private void StartVideoEx()
        {
            // When vision is hidden or a stream is already running, only the UI finishing step
            // runs. Otherwise the result callback picks AfterStartVideo on success or
            // FailedStartVideo on failure.
            if (!VisionVisibleTool.VisibleVision || VisionManager.IsStreaming)
            {
                SetupUIAfterStartVideo();
                return;
            }
            else
            {
                VisionManager.StartVideoEx(VisionManager.CurrentCameraInformation,
                                            VisionManager.CurrentZoomLevel,
                                            VisionManager.VideoQuality,
                                            VisionManager.CurrentFrameRate,
                                            result =>
                                            {
                                                if (result)
                                                {
                                                    AfterStartVideo();
                                                }
                                                else
                                                {
                                                    FailedStartVideo();
                                                }
                                            });
            }
        }

        private void AfterStartVideo()
        {
            // For the station ID matching the constant, the stream is stopped and started again on
            // a worker thread before focus mode is set. For other stations focus mode is set
            // directly. Both branches end in SetupUIAfterStartVideo.
            if ((int)Communications.TSControl.RemoteTotalStationID == BrimetoIDInLittleEndian)
            {
                VisionManager.StopVideo();
                Task.Run(() =>
                {
                    VisionManager.StartVideoEx(VisionManager.CurrentCameraInformation,
                                VisionManager.CurrentZoomLevel,
                                VisionManager.VideoQuality,
                                VisionManager.CurrentFrameRate,
                                result =>
                                {
                                    if (result)
                                    {
                                        VisionManager.ChangeFocusMode(
                                            true,
                                            () =>
                                            {
                                                SetupUIAfterStartVideo();
                                            });
                                    }
                                    else
                                    {
                                        FailedStartVideo();
                                    }
                                });
                });
            }
            else
            {
                VisionManager.ChangeFocusMode(
                    true,
                    () =>
                    {
                        SetupUIAfterStartVideo();
                    });
            }
        }

        private void FailedStartVideo()
        {
            // One retry whose result is ignored: focus mode and UI setup run either way, so the
            // progress dialog is dismissed even if this start also fails.
            VisionManager.StartVideoEx(
                            VisionManager.CurrentCameraInformation,
                            VisionManager.CurrentZoomLevel,
                            VisionManager.VideoQuality,
                            VisionManager.CurrentFrameRate,
                            result =>
                            {
                                VisionManager.ChangeFocusMode(
                                    true,
                                    () =>
                                    {
                                        SetupUIAfterStartVideo();
                                    });
                            });
        }

        private void SetupUIAfterStartVideo()
        {
            // Marshalled to the UI thread because the video callbacks can arrive on other threads.
            // It dismisses the progress dialog, publishes the video status and focus mode, then
            // calls the end hook.
            Dispatcher.Invoke(() => {
                this.Progress?.Dismiss();

                SensorManager.Notify(SensorEventType.Vision_Status,
                                            new VideoStatus(VisionManager.CurrentZoomLevel,
                                                            VisionManager.CurrentSharpness,
                                                            VisionManager.CurrentBrightness,
                                                            (int)VisionManager.CurrentWhiteBalance));

                SensorManager.Notify(SensorEventType.Focus_Position, VisionManager.CurrentFocusMode);
                OnInitalizeVisionEnd();
            });
        }

        protected void SetVisionControl(bool visible)
        {
        }

        public VisionViewModel VisionViewModel
        {
            get;
            protected set;
        }

        public VisionToolsViewModel VisionToolsViewModel
        {
            get;
            protected set;
        }

        protected bool IsVisibleVideoControl
        {
            get { 
                // False when VideoControl has not been set.
                var visibled = this.VideoControl?.Visibility == Visibility.Visible;
                return visibled ? true : false;
            }
        }

        protected virtual void OnInitalizeVisionStart()
        {
        }

        protected virtual void OnInitalizeVisionEnd()
        {
        }

        public virtual void OnVisionMenuClick(object sender, EventArgs e)
        {
            // Toggles through VisionVisibleTool and leaves _VisibleVision unchanged, unlike
            // VisionMenuClickModule.
            var visible = VisionVisibleTool.ChangeVisibleVision();
            this.OnVisionVisibleChanged(visible);
            this.OnDispDataChanged(this, EventArgs.Empty);
            if (VisionVisibleTool.VisibleVision)
            {
                StartVideoAndInitializeFocusMode();
            }
        }

        protected void InitializeVisionVisible(bool isVisibleVideo)
        {
            // The tool decides the starting visibility from whether video exists, and subclasses
            // are then notified of it and of a data change.
            this.OnVisionVisibleChanged(VisionVisibleTool.InitializeVisilbeVision(isVisibleVideo));
            this.OnDispDataChanged(this, EventArgs.Empty);
        }

        protected virtual void OnVisionVisibleChanged(bool visible)
        {
        }

        protected virtual void OnDispDataChanged(object sender, EventArgs e)
        {
        }

        public virtual void OnInitializeVisionViewModelCompleated()
        {
        }

        public void VisionVisibleChange()
        {
            // Only toggles and notifies visibility; it raises no data-change notice and starts no
            // video.
            this.OnVisionVisibleChanged(VisionVisibleTool.ChangeVisibleVision());
        }

        protected void CancelViewer3DSizeWait()
        {
            // Looks up the element named VisionView and does nothing if it is absent or of another
            // type.
            var vision = this.FindName("VisionView") as ProjectSally.View.VisionView;
            if (vision != null)
            {
                vision.CancelViewer3DSizeWait();
            }
        }

        #region override
        public override void OnDestroy()
        {
            // The size wait is cancelled before base teardown, both here and when Dispose is
            // called with disposing true, so it can be cancelled twice.
            this.CancelViewer3DSizeWait();
            base.OnDestroy();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.CancelViewer3DSizeWait();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
