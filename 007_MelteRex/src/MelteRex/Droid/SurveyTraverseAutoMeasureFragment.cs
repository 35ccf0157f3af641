/*
 * Drives the automatic traverse measurement loop against the shared TSControl. OnStart shows a
 * cancellable progress dialog that starts DoAuto on a background task. DoAuto turns the instrument
 * with prism-locked events suppressed, then either goes to results, handles a user cancel, or
 * falls through to DoStartMsr. A zero result there leads through funcAngleChanged into
 * TraverseAutoMeasure, which either finishes on the results page or loops back into DoAuto. A
 * MeasureStopped distance event also enters TraverseAutoMeasure. Cancel, timer ticks and
 * tilt-over-range all funnel into WaitForCanceled, which asks the view to cancel and waits for the
 * DoAuto cancel path before choosing a page itself. Instrument events are subscribed in OnResume
 * and removed in OnPause.
 */
using System;
using System.Timers;
using System.Threading.Tasks;
using Android.Content;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    /// <summary>
    /// 自動測定画面
    /// </summary>
    public class SurveyTraverseAutoMeasureFragment : BaseFragment
    {
        /// <summary>
        /// タイマー
        /// </summary>
        private System.Timers.Timer _Timer = new System.Timers.Timer();

        /// <summary>
        /// _TiltOverRangeBlockFlag 
        /// </summary>
        private bool _TiltOverRangeBlockFlag = false;

        /// <summary>
        /// _IsCanceled
        /// </summary>
        private bool _IsCanceled = false;

        /// <summary>
        /// OnCreateInstanceのオーバーライド
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view gets the shared traverse logic and instrument controller from GlobalData.
            return new SurveyTraverseAutoMeasureView(GlobalData.SurveyTranverseLogic, GlobalData.TSControl);
        }

        /// <summary>
        /// 画面再開時の処理
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:BaseFragment made this necessary")]
        public override async void OnResume()
        {
            try
            {
                base.OnResume();

                SurveyTraverseAutoMeasureView instance = this.Instance as SurveyTraverseAutoMeasureView;
                if (instance != null)
                {
                    if (GlobalData.TSControl != null)
                    {
                        // Each handler added here is removed in OnPause, which keeps one
                        // subscription per resume/pause pair. The timer handler follows the same
                        // pairing.
                        GlobalData.TSControl.MsrDistChanged += this.OnEdmDataReceived;
                        GlobalData.TSControl.TiltOverRange += this.OnTiltOverRange;
                        GlobalData.TSControl.InvalidOperation += this.OnInvalidOperation;
                        GlobalData.TSControl.ConnectionChanged += this.OnConnectionChanged;

                        // The interval is 2000 ms, but the timer is not started here. It starts
                        // only when OnConnectionChanged sees a Connected event.
                        _Timer.Interval = 2000;
                        _Timer.Elapsed += this.OnTimerTick;

                        // An existing controller on the view is kept; only a missing one is filled
                        // in from GlobalData.
                        if (instance.TSControl == null)
                        {
                            instance.TSControl = GlobalData.TSControl;
                        }

                        // Clearing the block flag lets the first tilt-over-range event after each
                        // resume be handled again.
                        this._TiltOverRangeBlockFlag = false;
                    }

                    if (GlobalData.TSControl != null)
                    {
                        // Angle updates are switched on before the view refreshes from the current
                        // angle; OnPause switches them off.
                        GlobalData.TSControl.AngleUpdateEnabled = true;
                    }
                    await instance.OnAngleChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Switches angle updates off and drops the instrument and timer subscriptions made in
        /// OnResume. It stops trace distance measuring if it is running. DoAuto's cancel path also
        /// calls it directly to detach before leaving the screen.
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();

                // Nothing is unsubscribed unless the view is the auto-measure view and a
                // controller exists.
                if (Instance is SurveyTraverseAutoMeasureView && GlobalData.TSControl != null)
                {
                    GlobalData.TSControl.AngleUpdateEnabled = false;
                    GlobalData.TSControl.TiltOverRange -= this.OnTiltOverRange;
                    GlobalData.TSControl.InvalidOperation -= this.OnInvalidOperation;
                    GlobalData.TSControl.ConnectionChanged -= this.OnConnectionChanged;

                    _Timer.Stop();
                    _Timer.Elapsed -= this.OnTimerTick;

                    // 測定中であれば測定停止
                    if (GlobalData.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.TraceDistMeasuring)
                    {
                        // The stop is only sent while trace distance measuring is active.
                        // MsrDistChanged is removed only after the stop request has been issued.
                        TSControl.MeasureStopDist();
                    }

                    GlobalData.TSControl.MsrDistChanged -= this.OnEdmDataReceived;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面開始時
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:BaseFragment made this necessary")]
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // The back key is set to None here. The progress dialog's Cancel button is wired
                // to CancelButton_Clicked, and showing it starts DoAutoStart.
                this.VisibleButtonOK = true;
                this.BackKeyMode = BackKeyType.None;

                Progress = new CustomProgressDialog(this.Activity, AppResources.CommonCaption_Cancel, this.CancelButton_Clicked);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(this.DoAutoStart);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタン クリック
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // OK dismisses any open progress dialog before finishing the fragment.
                if (Progress != null)
                {
                    Progress.Dismiss();
                }

                this.FinishFragmentEx();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 測定値受信時
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        protected async void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            try
            {
                var instance = this.Instance as SurveyTraverseAutoMeasureView;
                // Events that arrive while the fragment has no Activity are dropped.
                if (instance != null && Activity != null)
                {
                    // Every distance event is passed to the view. Only MeasureStopped moves the
                    // automatic loop on to its next step.
                    instance.OnEdmDataReceived(sender, e);

                    if (e.EventType == MsrDistEventType.MeasureStopped)
                    {
                        await TraverseAutoMeasure(instance);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 倒れ変化時の自動測定
        /// </summary>
        private async Task funcAngleChanged()
        {
            try
            {
                var instance = this.Instance as SurveyTraverseAutoMeasureView;
                if (instance != null)
                {
                    // When IsAngle is false, nothing further happens, so the loop ends here.
                    var bBeam = instance.IsAngle;
                    if (bBeam == true)
                    {
                        await instance.OnAngleChanged();

                        await TraverseAutoMeasure(instance);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 傾斜オーバー時
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:BaseFragment made this necessary")]
        protected async void OnTiltOverRange(object sender, EventArgs e)
        {
            try
            {
                // The event is handled only while online with tilt correction enabled. Setting the
                // block flag makes later events ignored until OnResume clears it.
                if (GlobalData.TSControl != null &&
                GlobalData.TSControl.ConnectionState == TSControl.TConnectionState.Online &&
                GlobalData.TSControl.CorrectionTilt != TSControl.CorrectionTiltValue.None &&
                !_TiltOverRangeBlockFlag)
                {
                    this._TiltOverRangeBlockFlag = true;
                    // The caution sound and the bubble or calibration step wait for
                    // WaitForCanceled, which can take up to 5 seconds.
                    await WaitForCanceled();
                    Sound.Play(Sound.CommonSound.Caution);
                    DoBubbleOrCalibration();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 校正の切り分け処理
        /// </summary>
        private async void DoBubbleOrCalibration()
        {
            try
            {
                // IsCheckCalibrationState chooses automatic calibration; otherwise the bubble
                // utility activity is opened.
                if (FieldAndCompensatorCalibrationTool.IsCheckCalibrationState)
                {
                    await DoCalibration();
                }
                else
                {
                    ActivityParents.StartActivityModule(typeof(UtilityBubbleActivity));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// オートキャリブレーション
        /// </summary>
        private async Task DoCalibration()
        {
            FieldAndCompensatorCalibrationTool tool = new FieldAndCompensatorCalibrationTool(this);
            await tool.DoCalibration(null);
        }

        /// <summary>
        /// Invalid Operation検知
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private void OnInvalidOperation(object sender, EventArgs e)
        {
            try
            {
                if (Activity != null)
                {
                    // The controller is disconnected on the UI thread, and only while the fragment
                    // has an Activity.
                    Activity.RunOnUiThread(() =>
                    GlobalData.TSControl.Disconnect());
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 接続変化
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private void OnConnectionChanged(object sender, ConnectionEventArgs e)
        {
            try
            {
                // Connected starts the 2000 ms timer and DisconnectedByUser stops it; every other
                // connection event leaves the timer as it is.
                switch (e.EventType)
                {
                    case ConnectionEventType.Connected:
                        _Timer.Start();
                        break;
                    case ConnectionEventType.DisconnectedByUser:
                        _Timer.Stop();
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
        /// タイマー Tick
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private void OnTimerTick(object sender, EventArgs e)
        {
            try
            {
                // System.Timers raises Elapsed on the thread pool and, with the default AutoReset,
                // keeps repeating. WaitForCanceled stops the timer as its first step, so a tick
                // normally ends the timer.
                Task.Run(async () =>
                {
                    await WaitForCanceled();
                });

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 自動測定開始処理
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private void DoAutoStart()
        {
            try
            {
                // DoAuto runs on a background task. This catch only covers scheduling it; DoAuto
                // catches its own failures and dismisses the dialog.
                Task.Run(async () =>
                {
                    await DoAuto();
                });


            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 自動測定処理
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private async Task DoAuto()
        {
            try
            {
                var instance = this.Instance as SurveyTraverseAutoMeasureView;
                if (instance != null)
                {
                    // Prism-locked events are suppressed only for the duration of DoAutoTurn and
                    // re-enabled before the result is examined.
                    instance.SetEnablePrismLockedEvent(false);

                    var result = instance.DoAutoTurn();

                    instance.SetEnablePrismLockedEvent(true);

                    // True from DoAutoTurn goes to the results page with IsCancel set; false falls
                    // through to the user-cancel check and then to DoStartMsr.
                    if (result == true)
                    {
                        // 自動測定を諦めて自動旋回にするパターンは
                        // 結果画面を表示
                        instance.IsCancel = true;
                        MoveToResultsPage();
                        return;
                    }
                    else if (instance.IsCancel == true)
                    {
                        // ユーザーによる測定中止
                        this.Dispatcher.Invoke(() =>
                        {
                            // On the dispatcher, the fragment detaches through OnPause and moves
                            // to the next page. It then sets _IsCanceled, which ends any
                            // WaitForCanceled poll before it calls MoveToPage again.
                            this.OnPause();
                            this.MoveToPage(instance);
                            this._IsCanceled = true;
                        });
                        return;
                    }

                    // 自動測定に失敗したら、MSR
                    await DoStartMsr();
                }


            }
            catch (Exception ex)
            {
                // A failure anywhere in the loop closes the progress dialog before the error is
                // shown.
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 自動測定開始処理
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private async Task DoStartMsr()
        {
            try
            {
                var instance = this.Instance as SurveyTraverseAutoMeasureView;
                if (instance != null)
                {
                    // The MSR start waits 2 seconds first. Only a result of 0 continues into
                    // funcAngleChanged; any other value stops the loop here.
                    await Task.Delay(2000);

                    var result = await instance.DoStartMsr();
                    if (result == 0)
                    {
                        await funcAngleChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// キャンセルボタン クリック
        /// </summary>
        private void CancelButton_Clicked(object sender, DialogClickEventArgs e)
        {
            // Cancel goes through the same WaitForCanceled path as timer ticks, on a background
            // task.
            Task.Run(async () =>
            {
                await WaitForCanceled();
            });
        }

        /// <summary>
        /// TraverseAutoMeasure
        /// </summary>
        private async Task TraverseAutoMeasure(SurveyTraverseAutoMeasureView instance)
        {
            // 測定完了した場合は自動測定をしない
            if (instance.IsCompleated)
            {
                // A completed traverse ends on the results page. A recorded point runs DoAuto
                // again. If neither is true, nothing happens and the loop stops.
                instance.IsCancel = true;
                MoveToResultsPage();
            }
            else if (instance.IsRecored)
            {
                await DoAuto();
            }
        }

        /// <summary>
        /// 画面遷移
        /// </summary>
        private void MoveToPage(SurveyTraverseAutoMeasureView instance)
        {
            // The page comes from the view's GetTraversePage. List opens the Kakusa fragment.
            // Measure opens the 1L fragment when Is1L is false and the 2RL fragment when it is
            // true. Result calls SetCancel and opens the results page.
            this.Dispatcher.Invoke(() =>
            {
                Progress?.Dismiss();

                var internalView = Instance as SurveyTraverseAutoMeasureView;
                internalView.SetEnablePrismLockedEvent(true);

                switch (internalView.GetTraversePage())
                {
                    case TraversePage.List:
                        base.StartFragmentEx(typeof(SurveyTraverseKakusaFragment));
                        break;

                    case TraversePage.Measure:
                        if (internalView.Is1L == false)
                        {
                            base.StartFragmentEx(typeof(SurveyTraverse1LMeasureFragment));
                        }
                        else
                        {
                            base.StartFragmentEx(typeof(SurveyTraverse2RLMeasureFragment));
                        }
                        break;

                    case TraversePage.Result:
                        internalView.SetCancel();
                        base.StartFragmentEx(typeof(SurveyTraverseResultFragment));
                        break;
                }
            });
        }

        /// <summary>
        /// 結果画面遷移
        /// </summary>
        private void MoveToResultsPage()
        {
            // SetCancel runs before the results page opens on both routes here, including the one
            // where DoAutoTurn returned true.
            this.Dispatcher.Invoke(() =>
            {
                Progress?.Dismiss();

                SurveyTraverseAutoMeasureView internalView = (Instance as SurveyTraverseAutoMeasureView);
                internalView.SetEnablePrismLockedEvent(true);

                // 自動測定を諦めて自動旋回にするパターンもここにあり。
                // よってIsCancelの切り分けが必要
                internalView.SetCancel();
                base.StartFragmentEx(typeof(SurveyTraverseResultFragment));
            });
        }

        /// <summary>
        /// Polls _IsCanceled every 200 ms up to 25 times, about 5 s in all. If the cancel path has
        /// set the flag by then, it returns without navigating; otherwise it calls MoveToPage.
        /// _IsCanceled is never cleared here, so once set, every later call returns after the first
        /// 200 ms delay.
        /// </summary>
        private async Task WaitForCanceled()
        {
            // The timer is stopped before anything else, so a tick that leads here does not
            // repeat.
            _Timer.Stop();

            var instance = this.Instance as SurveyTraverseAutoMeasureView;
            if (instance != null)
            {
                instance.SetCancel();

                for (int i = 0; i < 25; i++)
                {
                    await Task.Delay(200);
                    if (this._IsCanceled == true)
                    {
                        return;
                    }
                }

                // MoveToPage performs its own dispatcher invoke inside this one.
                this.Dispatcher.Invoke(() =>
                {
                    MoveToPage(instance);

                });
            }
        }
    }
}
