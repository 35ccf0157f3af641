/*
 * Drives the bubble (tilt) utility screen. It builds a UtilityBubbleView, binds a TiltViewModel as
 * the data context, and starts tilt streaming behind a progress dialog when the fragment starts.
 * Streaming is stopped again on Back, app close or pause. Long work runs inside Task.Run and comes
 * back to the UI through Dispatcher.Invoke, where the dialog is dismissed and the next step is
 * taken, such as finishing or moving to another fragment. For Brimeto RI, SetTargetChange switches
 * the target on start and resets it afterwards. A static view reference and a visibility flag let
 * the static SetStreamingTiltValues forward values only while the screen is shown.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using SiteMeasure;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using ProjectSally;
using ProjectSally.Ssi;
using ObveDex.Mobile.Communications;
using Resources = ObveDex.Mobile.App.AppResources;

namespace MelteRex.Droid
{
    /// <summary>
    /// Sample
    /// </summary>
    public partial class UtilityBubbleFragment : BaseCoreFragment
    {
        /// <summary>
        /// Saved in OnStarted only for the LS_WPF style. It is written back to the camera in
        /// OnTiltStreamingStop for that same style.
        /// </summary>
        private Brimeto.Ssi.Interfaces.Vision.Camera.CameraInformation _savedCameraInformation;
        private bool _isStoppVideo = false;
        /// <summary>
        /// Starts at 1 and is overwritten with the camera's current zoom level in OnStarted for the
        /// LS_WPF style.
        /// </summary>
        int _CurrentZoomLevel = 1;

        /// <summary>
        /// New
        /// </summary>
        public UtilityBubbleFragment()
        {
            InitializeComponent();
            this.InitialzeControls(null, this.ContentList, this.ContentListButton);

            // The view model is created after InitializeComponent and then becomes the data
            // context, so bindings resolve against this instance.
            this.TiltViewModel = new ProjectSally.ViewModel.TiltViewModel();
            this.DataContext = this.TiltViewModel;
        }

        private ProjectSally.ViewModel.TiltViewModel TiltViewModel { get; set; }
        /// <summary>
        /// Both fields are static and shared by every instance of this fragment.
        /// SetUtilityBubbleView sets both, OnStart sets the flag to true, and OnPause clears it.
        /// </summary>
        private static UtilityBubbleView _UtilityBubbleView;
        private static bool _UtilityBubbleVisible;

        protected override void OnGetParcelableData()
        {
            try
            {
                // When the passed data has Bool set to true, the Back/Skip button is hidden. Null
                // data leaves the button as it is.
                this.ParcelableData = GetParcelableExtraEx();
                if (this.ParcelableData != null)
                {
                    if (this.ParcelableData.Bool == true)
                        VisibleButtonBack = false; //Display control [BACK/SKIP]
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }

        }

        /// <summary>
        /// CreateInstance. Override
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is given the shared TSControl. Its three change events are wired to
            // handlers that copy each new value into the view model. Registering the view as the
            // static instance lets SetStreamingTiltValues reach it.
            UtilityBubbleView instance = new UtilityBubbleView(dataCenter, GlobalData.TSControl);
            instance.CorrectionChanged += new EventHandler(this.Instance_CorrectionChanged);
            instance.VideoStatusChanged += new EventHandler(this.Instance_VideoStatusChanged);
            instance.BubbleStatusChanged += new EventHandler(this.Instance_BubbleStatusChanged);

            this.SetUtilityBubbleView(instance);
            return instance;
        }        

        /// <summary>
        /// InitializeControls. Override
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        protected override Android.Views.View InitializeControls(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, BaseView input)
        {
            // Controls are set up from the given view and the content list, and the method returns
            // null rather than an Android view.
            this.OnInitializeControls(input, this.ContentList, null);
            return null;
        }

        private void Grid_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // On each grid resize, the canvas width and the two bubble heights are measured and
            // passed to the view. The result of SetupBubbleTools replaces the view model's
            // BubbleTools.
            double canvasWidth = this.Canvas.Width;
            double bubbleXYHeight = this.BubbleXY.Height;
            double bubbleXHeight = this.BubbleX.Height;
            UtilityBubbleView view = this.Instance as UtilityBubbleView;
            this.TiltViewModel.BubbleTools = view.SetupBubbleTools(canvasWidth, bubbleXYHeight, bubbleXHeight);
        }

        /// <summary>
        /// OnStart. Override
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                _UtilityBubbleVisible = true;
                this.VisibleButtonOK = true;
                // When a TSControl exists, its Activity is first rebound to this activity's
                // dispatcher and job-return handling runs. Only then does the progress dialog
                // start the streaming work.
                TSControl tsControl = GlobalData.TSControl;
                if (tsControl != null)
                {
                    tsControl.Activity = new ActivityWPF(this.Activity.Dispatcher);
                    DoWorkJobReturn(tsControl);
                }
                this.Progress = new CustomProgressDialog(this.Activity);
                this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
                // DoOnStart is launched through the dialog, and it dismisses the dialog itself
                // once streaming has started or failed.
                this.Progress.Show(() => this.DoOnStart());
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }

        private void DoWorkJobReturn(TSControl tsControl)
        {
            UtilityBubbleView n = this.Instance as UtilityBubbleView;
            // The IsJobRetrun flag is cleared before OnJobReturn runs, so a later OnStart does not
            // repeat the job return.
            if (GlobalData.IsJobRetrun && n != null)
            {
                GlobalData.IsJobRetrun = false;
                n.OnJobReturn();
            }
        }

        /// <summary>
        /// DoOnStart
        /// </summary>
        private void DoOnStart()
        {
            Task.Run(async () =>
            {
                try
                {
                    // Tilt streaming is started only after any Brimeto RI target switch has finished,
                    // because the awaits run in sequence on a worker thread.
                    if (UtilityBubbleView.IsBrimetoRi)
                    {
                        await this.SetTargetChange(true);
                    }
                    await this.OnTiltStreamingStart();
                    this._isStoppVideo = false;
                    // OnStarted runs on the worker thread after streaming has begun. For LS_WPF it
                    // saves the camera state that the stop later restores.
                    this.OnStarted();

                    // 終了
                    this.Dispatcher.Invoke(() => this.Progress.Dismiss());
                }
                catch (Exception exp)
                {
                    // Any failure, including one from SetTargetChange or from starting streaming,
                    // dismisses the dialog and is reported on the UI thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.Progress?.Dismiss();
                        MesBox.ShowUnexpected(exp);
                    });
                }
            });
        }

        private async Task SetTargetChange(bool mode)
        {
            UtilityBubbleView n = this.Instance as UtilityBubbleView;
            // A running distance measurement is stopped and awaited before any target change is
            // made.
            if (GlobalData.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.MeasuringDist)
            {
                await TSControl.MeasureStopSyncDist();
            }
            // The prism is set only when the view reports that a change is needed for this mode.
            // After that, the current target settings are read back into GlobalData and TSControl
            // is told the type changed. DoOnStart passes true, and DoWorkEnd and CancelCommon pass
            // false.
            if (n.IsNeetTargetChange(mode))
            {
                HardwareControlMoterView view = new HardwareControlMoterView(GlobalData.TSControl);

                // BrimetoRI ON/OFF
                await view.SetPrism(GlobalData.TargetSetData);
                GlobalData.TargetSetData = ObveDex.Mobile.App.TargetSetReg.ReadCurrent();
                GlobalData.TSControl.SetTargetTypeChanged();
            }
            // With mode true the video is stopped whether or not a target change was made.
            if (mode)
            {
                VisionManager.StopVideo();
            }
        }

        #region Button.Events

        /// <summary>
        /// OnButtonOKClick. Override
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                UtilityBubbleView view = this.Instance as UtilityBubbleView;
                // The view's DoWork runs first. A false result ends the click with no dialog, and
                // a true result starts the background DoWork behind a new progress dialog.
                bool ret =  await view.DoWork();
                if (ret == false)
                {
                    return;
                }

                this.Progress = new CustomProgressDialog(this.Activity);
                this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
                this.Progress.Show(() => this.DoWork());
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }
        private void DoWork()
        {
            Task.Run(async () =>
            {
                // If GlobalData itself is null, the auto-focus wait is skipped and the main work
                // still runs.
                if (GlobalData != null)
                {
                    if (GlobalData.TSControl == null)
                    {
                        this.Dispatcher.Invoke(() => this.Progress?.Dismiss());
                        return;
                    }
                    // Before the main work runs, this waits up to 5000 ms for auto focusing to
                    // finish. If TSControl is null, the whole work is abandoned and the progress
                    // dialog is dismissed.
                    await GlobalData.TSControl?.IsFinishedAutoFocusing(5000);
                }

                // The main work is handed back to the dispatcher from a nested task, so DoWorkMain
                // runs on the UI context and not on the worker thread.
                await Task.Run(() =>
                {
                    // Dispatcher Contexts different
                    this.Dispatcher.Invoke(async () =>
                    {
                        await this.DoWorkMain();
                    });
                });
            }); // Task End
        }

        /// <summary>
        /// DoWork
        /// </summary>
        private async Task DoWorkMain()
        {
            try
            {
                UtilityBubbleView view = this.Instance as UtilityBubbleView;

                // In calibration mode the calibration tool takes over, and DoWorkEnd runs only
                // from its callback. Otherwise DoWorkEnd runs straight away.
                if (view.IsCalibration)
                {
                    await DoCalibration();
                    return;
                }

                DoWorkEnd();
            }
            catch (Exception exp)
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Progress?.Dismiss();
                    MesBox.ShowUnexpected(exp);
                });
            }
        }

        /// <summary>
        /// Calibration
        /// </summary>
        /// <returns></returns>
        private async Task DoCalibration()
        {
            FieldAndCompensatorCalibrationTool tool = new FieldAndCompensatorCalibrationTool(this);
            // When the tool reports false, nothing more happens. On true, a new progress dialog is
            // shown on the UI thread and DoWorkEnd runs through it.
            await tool.DoCalibration((ret) =>
            {
                if (ret == false)
                {
                    return;
                }
                this.Dispatcher.Invoke(() =>
                {
                    this.Progress = new CustomProgressDialog(this.Activity);
                    this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
                    this.Progress.Show(() => this.DoWorkEnd());
                });
            });
        }

        /// <summary>
        /// DoWork2
        /// </summary>
        private async void DoWorkEnd()
        {
            // Because this method is async void, its callers continue before the work inside has
            // finished.
            await Task.Run(async () =>
            {
                if (UtilityBubbleView.IsBrimetoRi)
                {
                    // On the OK path, tilt streaming is stopped only for Brimeto RI. The target is
                    // always reset with mode false.
                    await this.OnTiltStreamingStop();
                }
                await this.SetTargetChange(false);

                // 終了
                this.Dispatcher.Invoke(() =>
                {
                    this.Progress?.Dismiss();
                    // After the dialog closes, the next screen depends on the type of the hosting
                    // activity.
                    FinishFlagmentOrStartFragment();
                });
            }); // Task End
        }

        private void FinishFlagmentOrStartFragment()
        {
            // An exact type comparison is used, so subclasses of these activities fall through to
            // the last branch. The plain sub-menu activity finishes the module, the Ex variant
            // moves on to the correction-setting fragment with empty parcel data, and any other
            // host finishes only this fragment.
            if (this.Activity.GetType().Equals(typeof(UtilityCommSubMenuTSActivity)))
            {
                this.FinishModule();
            }
            else if (this.Activity.GetType().Equals(typeof(UtilityCommSubMenuTSActivityEx)))
            {
                this.StartFragmentEx(typeof(InitSettCorrectionTSFragment), new ParcelableData());
            }
            else
            {
                this.FinishFragment();
            }
        }

        /// <summary>
        /// OnButtonBackClick. Override
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonBackClick(object sender, EventArgs e)
        {
            try
            {
                // Back first stops streaming inside CancelCommon. The base Back handling runs only
                // afterwards, on the UI thread.
                this.CancelCommon(() => base.OnButtonBackClick(sender, e));
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }
        private void CancelCommon(Action action)
        {
            this.Progress = new CustomProgressDialog(this.Activity);
            this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
            this.Progress.Show(() =>
            {
                Task.Run(async () =>
                {
                    // Here streaming is stopped for every style, and the target is reset only for
                    // Brimeto RI. The passed action runs on the UI thread after the dialog is
                    // dismissed.
                    await this.OnTiltStreamingStop();
                    if (UtilityBubbleView.IsBrimetoRi)
                    {
                        await this.SetTargetChange(false);
                    }
                    this.Dispatcher.Invoke(() =>
                    {
                        this.Progress?.Dismiss();
                        action();
                    });
                });
            });
        }

        public override async void OnPause()
        {
            try
            {
                base.OnPause();
                // Pause stops streaming and then clears the visibility flag, so static
                // SetStreamingTiltValues calls are ignored until OnStart sets the flag again. If
                // the stop throws, the flag stays set.
                await this.OnTiltStreamingStop();
                _UtilityBubbleVisible = false;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override async void OnOptionsItemAppCloseSelected(object sender, EventArgs e)
        {
            try
            {
                string appn = this.Activity.ApplicationTitle;
                // The question text puts the hosting activity's title into the exit-ask resource.
                // A no answer leaves the screen untouched.
                if (await MesBox.ShowQuestionAsync(string.Format(AppResources.CommonMenu_ExitAsk, appn)))
                {
//まずSTOPかけて止まるまで待つ
                    this.CancelCommon(() =>
                    {
                        this.FinishModule();
                    });
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void SetUtilityBubbleView(UtilityBubbleView instance)
        {
            _UtilityBubbleView = instance;
            _UtilityBubbleVisible = true;
        }

        /// <summary>
        /// SetStreamingTiltValues
        /// </summary>
        /// <param name="mode"></param>
        public static async Task SetStreamingTiltValues(bool mode)
        {
            // Values are forwarded only when a view has been registered and the screen is marked
            // visible. Otherwise the call completes without doing anything.
            if (_UtilityBubbleView != null && _UtilityBubbleVisible == true)
            {
                await _UtilityBubbleView.SetStreamingTiltValues(mode);
            }
        }
        #endregion

        #region Instance.Events

        private void Instance_CorrectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Each view event passes a ViewBool as the sender. Any other sender, or a null
                // view model, is ignored. The compensator flag follows Item.
                ViewBool vb = sender as ViewBool;

                if (this.TiltViewModel != null && vb != null)
                {
                    this.TiltViewModel.EnableCompensator = vb.Item;
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }

        private void Instance_VideoStatusChanged(object sender, EventArgs e)
        {
            try
            {
                ViewBool vb = sender as ViewBool;

                if (this.TiltViewModel != null && vb != null)
                {
                    this.TiltViewModel.IsShowVideo = vb.Item;
                    // After the view model flag changes, Hoge stops the video and restarts it when
                    // Item is true.
                    Hoge(vb.Item);
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }

        private void Hoge(bool isShowVideo)
        {
            UtilityBubbleView view = this.Instance as UtilityBubbleView;

            // The video is always stopped first. When isShowVideo is true, it is restarted at the
            // view's quality percentage, and the controls stay disabled until streaming is seen.
            VisionManager.StopVideo();
            if (isShowVideo)
            {
                this.IsEnabled = false;
                double percent = view.GetVideoquality();
                ProjectSally.Ssi.VisionManager.StartVideoEx(
                    (Brimeto.Ssi.Interfaces.Vision.Camera.CameraInformation)4,
                    1,
                    percent,
                    Brimeto.Ssi.Interfaces.Vision.Video.FrameRate.fps1, (value) =>
                    {
                        this.Activity.Dispatcher.Invoke(async () =>
                        {
                            // The callback polls IsStreaming every 50 ms and gives up after 20
                            // tries, about one second. It then re-enables the controls and focuses
                            // the list button, whether or not streaming began.
                            int count = 0;
                            while (VisionManager.IsStreaming == false)
                            {
                                if (count == 20)
                                {
                                    break;
                                }
                                await Task.Delay(50);
                                count++;
                            }
                            this.IsEnabled = true;
                            ContentListButton.Focus();
                        });
                    });
            }
        }

        private void Instance_BubbleStatusChanged(object sender, EventArgs e)
        {
            try
            {
                ViewBool vb = sender as ViewBool;

                if (this.TiltViewModel != null && vb != null)
                {
                    this.TiltViewModel.IsShowBubble = vb.Item;
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }

        #endregion

        #region StreamingTask

        /// <summary>
        /// OnStarted
        /// </summary>
        private void OnStarted()
        {
            try
            {
                UtilityBubbleView view = this.Instance as UtilityBubbleView;
                if (view != null)
                {
                    // Only the LS_WPF style copies the view's video and bubble visibility into the
                    // view model and saves the camera information and zoom level.
                    if (view.InstrumentPrm.ConnectInstrumnetStyle == ConnectInstrumnetStyle.LS_WPF)
                    {
                        if (this.TiltViewModel != null)
                        {
                            this.TiltViewModel.IsShowVideo = view.ViewVideo.Item;
                            this.TiltViewModel.IsShowBubble = view.ViewBubble.Item;
                        }

                        _savedCameraInformation = VisionManager.CurrentCameraInformation;
                        _CurrentZoomLevel = VisionManager.CurrentZoomLevel;
                    }
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }


        /// <summary>
        /// OnTiltStreamingStart
        /// </summary>
        /// <returns></returns>
        private async Task OnTiltStreamingStart()
        {
            // Starting the stream is left to the view model and awaited, so DoOnStart continues
            // only once it has finished.
            await this.TiltViewModel.OnStart();
        }

        /// <summary>
        /// OnTiltStreamingStop
        /// </summary>
        /// <returns></returns>
        private async Task OnTiltStreamingStop()
        {
            // This guard makes the stop run at most once per streaming start, although Back, app
            // close, OK and OnPause can each call it. The flag is cleared when streaming is
            // restarted in DoOnStart.
            if (_isStoppVideo == false)
            {
                // The flag is set before the first await. A later call arriving while this stop is
                // still in progress therefore skips it.
                _isStoppVideo = true;
                await this.TiltViewModel.OnStop();

                UtilityBubbleView view = this.Instance as UtilityBubbleView;

                if (view != null)
                {
                    // After the view model stops, the view is returned to its start angle. For
                    // LS_WPF, the camera information saved in OnStarted is then restored.
                    await view.BackToStartAngle();
                    if (view.InstrumentPrm.ConnectInstrumnetStyle == ConnectInstrumnetStyle.LS_WPF)
                    {
                        VisionManager.SetCurrentCameraInformation(_savedCameraInformation);
                    }
                }
            }
        }
        #endregion
    }
}
