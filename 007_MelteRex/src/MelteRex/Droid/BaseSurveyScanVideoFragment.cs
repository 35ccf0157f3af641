/*
 * Drives a survey scan screen that shows live camera video, lets the user set up scan areas and
 * measure a distance, then runs a scan behind a progress dialog. The constructor and SetCallback
 * connect the view's setting changes to the shared SurveyScanTools, and connect that object's
 * progress, completion, dismiss and estimate callbacks back to this fragment. Those callbacks can
 * arrive off the UI thread, so each UI change is sent through the Dispatcher. A scan starts in
 * OnButtonOKClick, which registers OnConnectionLostScaner globally. OnProgressDismiss removes that
 * handler again. The ScanCancelState field is shared by the cancel button, the reconnect path and
 * the connection-lost wait loop, so a scan is cancelled at most once and the wait loop knows
 * whether cancelling has finished.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using WinControls = System.Windows.Controls;
using Logicross;

using ProjectSally.Ssi;
using ProjectSally.View;
using ProjectSally.ViewModel;
using System.Runtime;
using ProjectSally.Model;
using System.Windows;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;

using ObveDex.Mobile.Common;
using MelteRex.Droid.ViewModel;
using BaseView = ObveDex.Mobile.Common.BaseView;

namespace MelteRex.Droid
{
    /// <summary>
    /// Base fragment for the survey scan video screen
    /// </summary>
    public abstract partial class BaseSurveyScanVideoFragment : BaseCoreFragment
    {
        #region " Constants "

        /// <summary>
        /// Parcelable ID for ManualMeasureParameterGroupData
        /// </summary>
        protected const int ManualMeasureID = 128;

        /// <summary>
        /// Parcelable ID for MeasureSettingParameterData
        /// </summary>
        protected const int MeasureSettingID = 129;

        #endregion " Constants "

        #region " Constractors "

        /// <summary>
        /// constractor
        /// </summary>
        public BaseSurveyScanVideoFragment()
        {
            // The scan tools come from global scan data rather than being created here, so every
            // screen that reads GlobalData.ScanData works on the same object.
            SurveyScanTools = GlobalData.ScanData.SurveyScanTools as SurveyScanTools;

            InitializeComponent();
            // InitializeComponent must run first, because it creates the VisionView and
            // VisionToolsView whose data contexts are read just below.
            InitialzeControls(null, ContentList, ContentListButton);

            var vm = this.VisionView.DataContext as VisionViewModel;
            var vmVisionTools = this.VisionToolsView.DataContext as VisionToolsViewModel;
            // Both view models get a back reference to this fragment so they can reach it; the
            // casts assume the views carry exactly these view model types.
            vm.ParentFragment = this;
            vmVisionTools.ParentFragment = this;
        }

        #endregion " Constractors "


        /// <summary>
        /// Tracks cancelling for the current scan: Idle means no cancel has been asked for, Pending
        /// means a cancel is running, and Done means OnCancelScanDone has finished.
        /// </summary>
        enum CancelState
        {
            Idle = 0,
            Pending = 1,
            Done = 2
        }

        /// <summary>
        /// Reset to Idle when a scan starts and when ScanCompleted runs; read by the cancel
        /// callback, the reconnect callback and the loop in OnConnectionLostScaner.
        /// </summary>
        CancelState ScanCancelState;

        #region " Properties "

        /// <summary>
        /// SurveyScanTools
        /// </summary>
        protected SurveyScanTools SurveyScanTools { get; private set; }

        /// <summary>
        /// Wires callbacks in both directions. The view's frame, density, panorama, ring range and
        /// calculation changes go to SurveyScanTools, and that object's progress, completion,
        /// dismiss and estimate events come back here. The same view is returned so the call can be
        /// chained.
        /// </summary>
        protected BaseSurveyScanVideoView SetCallback(BaseSurveyScanVideoView instance)
        {
            instance.SetFrameTypeChanged(this.SurveyScanTools.OnSetFrameTypeChanged);
            instance.SetDensityTypeChanged(this.SurveyScanTools.OnSetDensityTypeChanged);
            instance.SetPanoramaTypeChanged(this.SurveyScanTools.OnSetPanoramaTypeChanged);
            instance.SetRingRangeTypeChanged(this.SurveyScanTools.OnSetRingRangeTypeChanged);

            // Both parameters of SetCalcPrmChanged are given the same Calc handler.
            instance.SetCalcPrmChanged(this.SurveyScanTools.Calc, this.SurveyScanTools.Calc);

            // The object returned by InitializeCallBack becomes this fragment's binding source, so
            // bindings only resolve after SetCallback has run.
            var dataContext = this.SurveyScanTools.InitializeCallBack();
            this.DataContext = dataContext;

            this.SurveyScanTools.SetProgressChanged(OnProgressChanged);
            this.SurveyScanTools.SetScanCompleted(OnScanCompleted);
            this.SurveyScanTools.SetProgressDismiss(OnProgressDismiss);
            this.SurveyScanTools.SetEstimated(OnEstimated);
            return instance;
        }

        /// <summary>
        /// Created fresh for each scan in the Scan branch of OnButtonOKClick; the progress, dismiss
        /// and reconnect handlers all assume it already exists.
        /// </summary>
        private ScanProgressDialog _ProgressScan;

        private void OnProgressChanged(object e)
        {
            // UIはDispacherからでないとエラーになる

            this.Dispatcher.Invoke(
             new Action(() =>
             {
                 try
                 {
                     // The dialog text is changed first and then Update redraws the dialog; any
                     // exception is shown to the user instead of escaping the Dispatcher call.
                     ProgressChangedMain(e);


                     _ProgressScan.Update();
                 }
                 catch (Exception ex)
                 {
                     MesBox.ShowUnexpected(ex);
                 }
             })
         );
        }

        /// <summary>
        /// The argument's runtime type picks the case. SurveyScanTools signals that a phase is
        /// starting and resets the dialog text for panorama or scan at zero progress;
        /// PanoramaProgress and ScanProgress carry the progress numbers. If the dialog has no
        /// progress data, nothing changes.
        /// </summary>
        private void ProgressChangedMain(object e)
        {
            var instance = Instance as BaseSurveyScanVideoView;

            var progressData = _ProgressScan.ProgressData;
            double prgVal = 0.0;
            string msg = string.Empty;

            #region for paranoma

            // A SurveyScanTools argument means the panorama phase is starting when IsStartPanorama
            // is true, so the dialog shows the panorama title and message at zero progress.
            var worker = e as SurveyScanTools;

            if (worker != null && progressData != null && worker.IsStartPanorama)
            {
                SetProgressDataPanorama(ref progressData);
            }

            var progress1 = e as PanoramaProgress;
            if (progress1 != null && progressData != null)
            {
                // Counts become a percentage, for example 3 of 12 images gives 3.0 / 12.0 * 100 =
                // 25.
                prgVal = (double)progress1.Complete / (double)progress1.Total * 100;
                msg = instance.GetProgressData(progress1.Complete, progress1.Total);
                SetProgressDataPanorama(ref progressData, prgVal, msg);
            }

            #endregion for paranoma

            #region for scan

            // The same SurveyScanTools argument with IsStartPanorama false switches the dialog to
            // the scan title and message.
            worker = e as SurveyScanTools;

            if (worker != null && progressData != null && !worker.IsStartPanorama)
            {
                SetProgressDataScan(ref progressData);
            }

            var progress2 = e as ScanProgress;
            if (progress2 != null && progressData != null)
            {
                // Done is scaled straight to a percentage, so a Done of 0.4 shows as 40; the text
                // shows the remaining time instead of counts.
                prgVal = progress2.Done * 100;
                msg = instance.GetProgressData(progress2.TimeRemaining);
                SetProgressDataScan(ref progressData, prgVal, msg);
            }

            #endregion for scan
        }

        /// <summary>
        /// プログレス(for panorama)データ設定
        /// </summary>
        /// <param name="progressValue">プログレス値</param>
        private void SetProgressDataPanorama(ref ScanProgressDialog.ScanProgressData progressData, double progressValue = 0, string data = "")
        {
            // Fills every field of the progress data. With the default arguments the dialog shows
            // the panorama title at 0 with empty detail text.
            var instance = Instance as BaseSurveyScanVideoView;
            progressData.Message = instance.ProgressMessagePanorama;
            progressData.Title = instance.ProgressTitelPanorama;
            progressData.ProgressValue = progressValue;
            progressData.Data = data;
        }

        /// <summary>
        /// プログレス(for scan)データ設定
        /// </summary>
        /// <param name="progressValue">プログレス値</param>
        private void SetProgressDataScan(ref ScanProgressDialog.ScanProgressData progressData, double progressValue = 0, string data = "")
        {
            // Same as the panorama setter but takes the scan title and message from the view.
            var instance = Instance as BaseSurveyScanVideoView;
            progressData.Message = instance.ProgressMessageScan;
            progressData.Title = instance.ProgressTitleScan;

            progressData.ProgressValue = progressValue;
            progressData.Data = data;
        }

        /// <summary>
        /// Runs on the UI thread. It closes the scan dialog and turns Back and OK on again, since
        /// these were turned off when the scan started.
        /// </summary>
        private void OnProgressDismiss()
        {
            this.Dispatcher.Invoke(
                new Action(() =>
                {
                    _ProgressScan.Dismiss();
                    EnabledButtonBack = true;
                    EnabledButtonOK = true;

                    // Removing the global handler means a connection loss after the scan ends no
                    // longer reaches OnConnectionLostScaner.
                    GlobalData.OnConnectionLostScaner = null;
                })
            );
        }

        /// <summary>
        /// Order matters: the scan dialog is closed and the buttons are restored before
        /// ScanCompleted restarts the video under its own progress dialog.
        /// </summary>
        private void OnScanCompleted(bool isSuccess)
        {
            this.Dispatcher.Invoke(
                new Action(() =>
                {
                    try
                    {
                        OnProgressDismiss();

                        ScanCompleted(isSuccess);

                        // The thumbnail step only runs after a successful scan that included a
                        // panorama.
                        if (isSuccess && (Instance as BaseSurveyScanVideoView).ViewPanoramaType.Item != ScanData.Panorama_Type.None)
                        {
                            ScanConformPrmIO conform = new ScanConformPrmIO();
                            // The stored confirmation setting chooses between opening the
                            // thumbnail screen and deleting the thumbnail that was just taken.
                            conform.ReadParam();

                            if (conform.IsCheckThumbnail)
                            {
                                StartFragment(typeof(SurveyScanThumbnailFragment), null);
                            }
                            else
                            {
                                SurveyScanTools.DeleteThumbnail();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MesBox.ShowUnexpected(ex);
                    }
                })
            );
        }

        #region 3D初期化

        /// <summary>
        /// Puts the screen back to the pre-scan state behind a busy dialog. Video is restarted
        /// first, and once it is running the scan areas are cleared (only after success) and the
        /// overlay is restarted. The hardware is then restored on a background thread, and the
        /// dialog closes on the UI thread.
        /// </summary>
        private void ScanCompleted(bool isSuccess)
        {
            //メッセージポップアップ        
            ScanCancelState = CancelState.Idle;
            // This replaces the shared Progress dialog object, which DoReconnectResumeScanMain
            // also uses.
            Progress = new CustomProgressDialog(Activity);
            Progress.Message = AppResources.CommonMessage_ProgressDoing;
   
            Progress.Show(() =>
            {
                VisionManager.StartVideo(VisionManager.CurrentCameraInformation, VisionManager.CurrentZoomLevel, async () =>
                {
                    if (isSuccess)
                    {
                        //Model要素を削除
                        SurveyScanTools.OnScanAreaAllDetete();
                    }
                    //Overray要素を再度アサインする
                    SurveyScanTools.OverlayStart();
                    // UndoHardware runs off the UI thread, and any failure is ignored so the busy
                    // dialog still closes.
                    await Task.Run(() =>
                    {
                        try
                        {
                            SurveyScanTools.UndoHardware();
                        }
                        catch
                        {
                            //なにもしない
                        }
                        Dispatcher.Invoke(() =>
                        {
                            Progress.Dismiss();
                        });
                    }
                    );
                });
            });

        }

    #endregion

        /// <summary>
        /// Turns the estimate into detail text. A zero count or zero time gives an empty string
        /// instead of "0". For example, a count of 12 shows 12 followed by the image unit, and a
        /// time of 1:02:03 passes hours 1, minutes 2, seconds 3.
        /// </summary>
        private void OnEstimated()
        {
            int panoramaCount;
            TimeSpan panoramaTime;
            int scanCount;
            TimeSpan scanTime;

            SurveyScanTools.CalcEstimat(out panoramaCount, out panoramaTime, out scanCount, out scanTime);

            var instance = Instance as BaseSurveyScanVideoView;
            instance.ViewPanoramaDetail.TextData = panoramaCount == 0 ? "" : string.Format("{0}枚", panoramaCount);
            instance.ViewScanDetail.TextData = scanTime == TimeSpan.Zero ? "" : AppResources.ToStringTimeRemaining(scanTime.Hours, scanTime.Minutes, scanTime.Seconds);
        }

        /// <summary>
        /// Registered globally while a scan runs. Connected goes straight to reconnect and resume.
        /// Any other event waits in 200 ms steps. The wait ends early if the TSControl is Ready
        /// again. Otherwise the scan is cancelled and the module is finished once the time limit
        /// passes or a cancel has finished.
        /// </summary>
        private async void OnConnectionLostScaner(ConnectionEventType eventType)
        {
            if (eventType == ConnectionEventType.Connected)
            {
                DoReconectResumeScan();
                return;
            }
            var startTime = DateTime.Now;
            TimeSpan elapsed;
            do
            {
                await Task.Delay(200);
                // eventType is the argument captured on entry and never changes inside the loop,
                // so only the TSControl state check can end the wait early. A TSControl that is
                // present and Ready again ends the wait without dismissing or cancelling
                // anything.
                if (eventType == ConnectionEventType.Connected || GlobalData.TSControl != null && GlobalData.TSControl.ConnectionState == TSControl.TConnectionState.Ready)
                    return;
                elapsed = DateTime.Now - startTime;
            } while (ScanCancelState == CancelState.Pending || elapsed.Minutes < 5 && ScanCancelState != CancelState.Done);
            // Done means a cancel finished while waiting, so the user is told to connect the
            // device; otherwise the timeout message is shown.
            var title = ScanCancelState == CancelState.Done ? AppResources.CommunicationsMsg_ConnectDevice : AppResources.SurveyScanMessage_CancelByTimeout;
            //キャンセルする
            OnProgressDismiss();
            // The screen is restored as for a failed scan, so the scan areas are kept.
            ScanCompleted(false);
            await MesBox.ShowErrorAsync2(title);
            // Runs only after the user closes the error message.
            FinishModule();
        }


        /// <summary>
        ///  再接続にて復帰するための処理
        /// </summary>
        private void DoReconectResumeScan()
        {
            try
            {
                // The connecting dialog is shown, and the reconnect attempt runs inside it.
                Logger.Info("OnConnectionLostScaner DoReconect_ResumeScan");
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressConnecting;
                Progress.Show(DoReconnectResumeScanMain);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The reconnect runs from inside the shown dialog, as its comment says, and the result
        /// callback chooses the path. Success resumes the scan. Failure cancels the scan only while
        /// the state is Idle, so a cancel that is already Pending or Done is not repeated.
        /// </summary>
        private void DoReconnectResumeScanMain()
        {
            ///再接無事した時のサウンドを設定する
            Sound.Play(Sound.CommonSound.CommConnecting);
            Task.Run(
         async () => {
             try
             {
                 //接続するにはダイアログ内で実施しないと二重起動する。
                 await GlobalData.CommReconnectAsync(this.Dispatcher, async (ret) =>
                  {
                      Progress?.Dismiss();
                      if (ret)
                      {
                          Sound.Play(Sound.CommonSound.CommConnected);
                          SurveyScanTools.ResumueScan();
                      }else if (ScanCancelState == CancelState.Idle){

                          // Setting Pending before the awaits stops the dialog's cancel button
                          // from starting a second cancel during this one.
                          ScanCancelState = CancelState.Pending;
                          //キャンセルする
                          await SurveyScanTools.OnCancelScan(this,null);
                          await OnCancelScanDone(this, null);
                          _ProgressScan.Dismiss();
                          EnabledButtonBack = true;
                          EnabledButtonOK = true;
                      }
                  });
             }
             catch (Exception ex)
             {
                 // If the reconnect throws, the scan dialog is closed and the buttons are turned
                 // back on, so the screen is not left locked.
                 _ProgressScan.Dismiss();
                 EnabledButtonBack = true;
                 EnabledButtonOK = true;
                 MesBox.ShowUnexpected(ex);
             }
             
         });
        }

        #endregion

        #region " Base Overrides "

        /// <summary>
        /// Fills the measure button model with the button image for the not-measuring state and
        /// with the target height and prism constant from global settings. The method returns null
        /// on every path.
        /// </summary>
        protected override Android.Views.View InitializeControls(LayoutInflater inflater, ViewGroup container, BaseView input)
        {
            try
            {
                OnInitializeControls(input, ContentList, ContentListTop);
                var instance = Instance as BaseSurveyScanVideoView;
                // Assumes ButtonModel is already the MeasureButtonModel created in
                // OnInitializeButtonControls.
                var mmodel = ButtonModel as MeasureButtonModel;
                mmodel.ImageItemMeasure = instance.GetDrawableMsrButton(false);
                mmodel.ImageHT = instance.DrawableHeightTarget;
                mmodel.ImagePrism = instance.DrawablePrismPrm;
                mmodel.TextHT = AppResources.ToString(GlobalData.TargetSetData.HeightTargetTotal);
                // The prism constant is formatted with the extra arguments 1 and true.
                mmodel.TextPrism = AppResources.ToString_PrismConst(GlobalData.TargetSetData.PrismConst, 1, true);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

            return null;
        }

        protected override void OnInitializeButtonControls(WinControls.ListView contentListButton)
        {
            // The four handlers are passed in the order OK, center, left, back, matching the
            // constructor's parameter order.
            var model = new MeasureButtonModel(
                new EventHandler(OnButtonOKClick),
                new EventHandler(OnButtonCenterClick),
                new EventHandler(OnButtonLeftClick),
                new EventHandler(OnButtonBackClick)
            );

            // ButtonModel is set even when there is no list to show it, because other handlers
            // cast it to MeasureButtonModel.
            ButtonModel = model;

            if (contentListButton != null)
            {
                // The button list is bound through a one-item list holding the model.
                var SourceButton = new System.Collections.Generic.List<MeasureButtonModel>();
                SourceButton.Add(model);
                contentListButton.ItemsSource = SourceButton;
            }
       
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                if (this.VisionView != null)
                {
                    var vmVision = this.VisionView.DataContext as VisionViewModel;
                    if (vmVision != null)
                    {
                        vmVision.SubscribeSensorEvent();
                    }
                }

                // The fragment stays disabled until the video start callback has restarted the
                // overlay and turned it back on.
                this.IsEnabled = false;
                VisionManager.StartVideo(VisionManager.CurrentCameraInformation, VisionManager.CurrentZoomLevel, () =>
                {
                    this.SurveyScanTools.OverlayStart();
                    // The start callback may run off the UI thread, so the enabled flag is set
                    // through the activity's Dispatcher.
                    Activity.Dispatcher.Invoke(new Action(() =>
                    {
                        this.IsEnabled = true;
                    }
                    ));
                });
                VisibleButtonOK = true;
                ButtonCenterCaption = AppResources.CommonCaption_Measure;

                var instance = Instance as BaseSurveyScanVideoView;
                // The start page shows the center and left buttons with the scan parameter model
                // off. Any other page hides those buttons and turns the model on, which is the
                // same pair of states used by OnButtonOKClick and OnButtonBackClick.
                var isStart = (instance.PageType == BaseSurveyScanVideoView.Page_Type.Start);

                SurveyScanTools.SetScanParameterModel(!isStart);
                SetVisibleButton(isStart);

                // 3D is turned on here and turned off again in OnPause.
                SetIsEnable3D(true);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void SetIsEnable3D(bool value)
        {
            var vm = this.VisionView.DataContext as VisionViewModel;
            if (vm != null)
            {
                vm.IsEnable3D = value;
            }
        }

        /// <summary>
        /// Subscribes to distance results while the screen is visible; OnPause removes the same
        /// handler, so resuming again does not add it twice.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                if (GlobalData.TSControl != null)
                {
                    GlobalData.TSControl.MsrDistChanged += OnEdmDataReceived;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnPause()
        {
            try
            {
                base.OnPause();

                if (GlobalData.TSControl != null)
                {
                    // A distance measurement still running when the screen leaves is stopped
                    // before the handler is removed.
                    if (GlobalData.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.Measuring)
                    {
                        TSControl.MeasureStopDist();
                    }
                    GlobalData.TSControl.MsrDistChanged -= OnEdmDataReceived;
                }
                var instance = Instance as BaseSurveyScanVideoView;
                // The view writes out its data, and the scan parameter model and 3D view are
                // turned off, so returning to the screen starts again from OnStart's settings.
                instance.OnWriteData();

                SurveyScanTools.SetScanParameterModel(false);
                SetIsEnable3D(false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 終了処理
        /// エラーの場合も呼び出される
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                // The handler is queued on the Dispatcher and its task is discarded, so OnDestroy
                // does not wait for it. The one-millisecond delay moves the camera setting flag
                // into a later continuation.
                _ = this.Dispatcher.Invoke(async () =>
                {
                    await Task.Delay(1);
                    var vmVisionTools = this.VisionToolsView.DataContext as VisionToolsViewModel;
                    if (vmVisionTools != null)
                        vmVisionTools.IsEnableCameraSetting = true;
                });
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnActivityResult(ResultData data)
        {
            try
            {
                var instance = Instance as BaseSurveyScanVideoView;
                if (instance != null)
                {
                    // The parcel ID tells which child screen returned. A manual measurement copies
                    // the slope distance into the length field, and measure settings are passed on
                    // to the view. A null parcel or any other ID is ignored.
                    var parcel = GetResultExtraEx(data);

                    if (parcel != null && parcel.ID == ManualMeasureID)
                    {
                        instance.ViewLength.Item = GlobalData.SelectData.TSRawData.SlopeDistance;
                    }
                    else if (parcel != null && parcel.ID == MeasureSettingID)
                    {
                        instance.OnMsrSettingsChanged(GlobalData.TargetSetData);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
        #region Button Event


        /// <summary>
        /// 測定ボタンクリックイベント
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as BaseSurveyScanVideoView;
                // The view decides the next step from whether the scan area is ready, and each
                // state below leads to another screen or to starting the scan.
                var isArea = ScanParameterModel.Instance().IsAreaReady;
                var state = await instance.DoWork(isArea);

                switch (state)
                {
                    case BaseSurveyScanVideoView.StateType.Exit:
                        ItemMenuClick_Settings(this, EventArgs.Empty);
                        break;

                    case BaseSurveyScanVideoView.StateType.SecItchOver:

                        // This switches to the scan parameter page; OnButtonBackClick reverses it.
                        SurveyScanTools.SetScanParameterModel(true);
                        SetVisibleButton(false);
                        break;

                    case BaseSurveyScanVideoView.StateType.ConnectionInstruments:
                        ActivityParents.StartActivity(typeof(UtilityCommSubMenuTSActivity));
                        break;

                    case BaseSurveyScanVideoView.StateType.InstrumentHeight:
                        ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                        break;

                    case BaseSurveyScanVideoView.StateType.Scan:
                        {
                            // The global connection-lost handler is only in place during the scan
                            // and is removed again in OnProgressDismiss.
                            GlobalData.OnConnectionLostScaner = OnConnectionLostScaner;
                            ScanCancelState = CancelState.Idle;
                            _ProgressScan = new ScanProgressDialog(Activity, "", async (s, evt) =>
                            {
                                // Only the first cancel tap while Idle does anything; later taps
                                // find Pending or Done and are ignored.
                                if (ScanCancelState == CancelState.Idle)
                                {
                                    ScanCancelState = CancelState.Pending;
                                    //キャンセルする
                                    await SurveyScanTools.OnCancelScan(s, evt);
                                    await OnCancelScanDone(s, evt);
                                }
                            });
                            _ProgressScan.ProgressData = new ScanProgressDialog.ScanProgressData();
                            // The dialog runs the scan work, and OK and Back stay off until
                            // OnProgressDismiss turns them back on.
                            _ProgressScan.Show(SurveyScanTools.DoWork);
                            EnabledButtonOK = false;
                            EnabledButtonBack = false;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Whatever step failed, an open scan dialog is closed and the buttons are turned
                // back on.
                if (_ProgressScan?.IsShowing == true)
                    _ProgressScan.Dismiss();
                EnabledButtonBack = true;
                EnabledButtonOK = true;
                MesBox.ShowUnexpected(ex);
            }
        }

        private void SetVisibleButton(bool visible)
        {
            VisibleButtonCenter = visible;
            VisibleButtonLeft = visible;
        }

        /// <summary>
        /// Nothing is awaited here. Setting Done stops the wait loop in OnConnectionLostScaner and
        /// picks the connect-device message there.
        /// </summary>
        public async Task OnCancelScanDone(object sender, DialogClickEventArgs e)
        {
            ScanCancelState = CancelState.Done;
        }

        /// <summary>
        /// 戻るボタンクリックイベント
        /// </summary>
        protected override void OnButtonBackClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as BaseSurveyScanVideoView;
                // When the view cannot go back by itself, the screen returns to the start page
                // state instead of leaving the fragment.
                if (instance.DoBack())
                {
                    base.OnButtonBackClick(sender, e);
                }
                else
                {
                    SurveyScanTools.SetScanParameterModel(false);
                    SetVisibleButton(true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// メジャー設定ボタンイベント
        /// </summary>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                var parcelable = new ParcelableData();
                // The ID lets OnActivityResult recognise the return from the measure settings
                // screen.
                parcelable.ID = MeasureSettingID;
                StartFragment(typeof(MeasureSettingFragment), parcelable);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as BaseSurveyScanVideoView;
                if (instance != null)
                {
                    // With a direct Bluetooth link to the instrument, the connection is checked
                    // and the view measures. Otherwise the manual entry screen opens, and its
                    // result comes back to OnActivityResult under ManualMeasureID.
                    if (instance.DebugPrmIO.CommWay == CommWay.BluetoothAppToTS)
                    {
                        bool mret = await GlobalData.CheckConnectedTS();
                        if (!mret)
                            return;
                        instance.OnButtonMsrClick(sender, e);
                    }
                    else
                    {
                        ParcelableData parcelable = new ParcelableData();
                        parcelable.ID = ManualMeasureID;
                        StartFragment(typeof(ManualMeasureFragment), parcelable);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion Button Event

        #region MenuEvent

        /// <summary>
        /// メニューボタンクリックイベント
        /// </summary>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                var resultItem = BaseSurveyScanVideoView.OptionMenuItem.None;
                var selectItemMenu = Instance as BaseSurveyScanVideoView;

                // Only the Settings item does anything here, and it opens the settings tab with no
                // parcel, unlike ItemMenuClick_Settings.
                if (SelectItemData.GetMenuItem(sender, ref resultItem))
                {
                    if (selectItemMenu != null && resultItem == BaseSurveyScanVideoView.OptionMenuItem.Settings)
                    {
                        StartFragment(typeof(SurveyScanSettingsTabFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// リストメニューボタンクリック(スキャン領域メニュー)
        /// </summary>
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var data = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                if (data != null && Instance != null)
                {
                    // Only items whose data is a MenuItem are handled; any other item data is
                    // ignored.
                    if (data.SelectItemData.Data is BaseSurveyScanVideoView.MenuItem)
                    {
                        switch ((BaseSurveyScanVideoView.MenuItem)data.SelectItemData.Data)
                        {
                            case BaseSurveyScanVideoView.MenuItem.Delete_Scan_Area:  // スキャン領域の削除
                                {
                                    SurveyScanTools.OnScanAreaDelete();
                                }
                                break;
                            case BaseSurveyScanVideoView.MenuItem.Delete_All:  // 全スキャン領域の削除
                                {
                                    // This is the same clearing call that ScanCompleted makes
                                    // after a successful scan.
                                    SurveyScanTools.OnScanAreaAllDetete();
                                }
                                break;

                            case BaseSurveyScanVideoView.MenuItem.Reverse_Scan_Area:    //スキャン領域を内外反転
                                {
                                    SurveyScanTools.OnScanAreteReverse();
                                }
                                break;

                            // The ring range choices go to the shared ScanParameterModel instance,
                            // not to SurveyScanTools.
                            case BaseSurveyScanVideoView.MenuItem.Ring_360:  // スキャン範囲を360°へ
                                {
                                    ScanParameterModel.Instance().ToRing360();
                                }
                                break;

                            case BaseSurveyScanVideoView.MenuItem.Ring_270: // スキャン範囲を270°へ
                                {
                                    ScanParameterModel.Instance().ToRing270();
                                }
                                break;

                            case BaseSurveyScanVideoView.MenuItem.Ring_180: // スキャン範囲を180°へ
                                {
                                    ScanParameterModel.Instance().ToRing180();
                                }
                                break;

                            case BaseSurveyScanVideoView.MenuItem.Undone: // スキャン範囲を90°へ
                                {
                                    ScanParameterModel.Instance().ToRing90();
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion MenuEvent

        #region "Data Event"

        /// <summary>
        /// 測定データ取得イベント
        /// </summary>
        protected virtual void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            try
            {
                // These events may come from the instrument's thread, so every UI change is sent
                // through the Dispatcher.
                switch (e.EventType)
                {
                    // Starting or stopping a measurement disables the controls and changes the
                    // center caption to abort, until StopMeasured turns them back on.
                    case MsrDistEventType.StartMeasuring:
                    case MsrDistEventType.Stopping:
                        Dispatcher.Invoke(() =>
                        {
                            // ボタンの状態を更新する
                            OnMsrControlsStateChange(false);
                        });
                        break;

                    case MsrDistEventType.StopMeasured:
                        Dispatcher.Invoke(() =>
                        {
                            OnMsrControlsStateChange(true);
                        });
                        break;

                    case MsrDistEventType.Success:
                        {
                            var instance = Instance as BaseSurveyScanVideoView;

                            // SD データを取得
                            TSControl.TMeasureDistData msrData = GlobalData.TSControl.MeasureDistData;
                            TSControl.MeasureStopDist();

                            // 値を代入とオーバーレイさせるのはメインスレッドだけで
                            Dispatcher.Invoke(() =>
                            {
                                instance.ViewLength.Item = msrData.SD;
                            });
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// With enabled false, Left and OK are turned off, the center caption becomes abort, and
        /// the image for the measuring state is shown. The center button's enabled state is not
        /// changed here.
        /// </summary>
        private void OnMsrControlsStateChange(bool enabled)
        {
            try
            {
                EnabledButtonLeft = enabled;
                EnabledButtonOK = enabled;
                var mmodel = ButtonModel as MeasureButtonModel;
                ButtonCenterCaption = enabled ? AppResources.CommonCaption_Measure : AppResources.CommonCaption_Abort;

                var item = (Instance as BaseSurveyScanVideoView).GetDrawableMsrButton(!enabled);
                mmodel.ImageItemMeasure = item;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion "Data Event"

        #region "PopupMenu Event"

        /// <summary>
        /// サブメニュー設定時
        /// </summary>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                var popupMenu = new CustomPopupMenu(Activity, sender);
                // The menu items come from the view's PopupMenu list, and selections go to
                // OnPopupMenu_ItemClick.
                popupMenu.Show(SetPopupMenuClick(Instance.PopupMenu));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ListView(Measure) Item Menu Button Click
        /// </summary>
        protected override void OnListView_ItemStackClick(object sender, EventArgs e)
        {
            OnListViewItemStackClick(this.Instance, sender);
        }

        /// <summary>
        /// PopupMenu Item Select
        /// </summary>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                var resultItem = BaseSurveyScanVideoView.PopupMenuItem.None;

                // A recognised popup item is only acted on when it is Settings; anything not
                // recognised goes to the shared popup handler with the view.
                if (SelectItemData.GetMenuItem(sender, ref resultItem))
                {
                    if (resultItem == BaseSurveyScanVideoView.PopupMenuItem.Settings)
                    {
                        ItemMenuClick_Settings(this, EventArgs.Empty);
                    }
                }
                else
                {
                    OnPopupMenuItemClick(this.Instance, sender);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Opens the settings tab with a parcel whose Bool is true; the Exit state of
        /// OnButtonOKClick also uses this handler.
        /// </summary>
        private void ItemMenuClick_Settings(object sender, EventArgs e)
        {
            try
            {
                var parcelable = new ParcelableData();
                parcelable.Bool = true;
                StartFragment(typeof(SurveyScanSettingsTabFragment), parcelable);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion "PopupMenu Event"
    }
}
