/*
 * Runs the instrument's field and compensator calibration from a fragment, showing progress and
 * reporting success or failure through a caller's callback. DoCalibration sets the static
 * ConstApiTS.IsCalibrationing flag, then an idle-state check decides on the UI dispatcher whether
 * to finish, run or abort the calibration. Every ending goes through CallBackClose, which is
 * Close, so the caller's callback runs and the flag is cleared on the dispatcher. The progress
 * dialog is the fragment's own Progress property, shared with the rest of that fragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Threading.Tasks;
using Android.Content;
using System.Windows.Threading;

namespace MelteRex.Droid {
    /// <summary>
    /// 現場と設定の共通ツール
    /// </summary>
    public class FieldAndCompensatorCalibrationTool {
        #region Construct
        /// <summary>
        /// Keeps the fragment for its dispatcher, activity and progress dialog, and takes the total
        /// station controller from its global data.
        /// </summary>
        public FieldAndCompensatorCalibrationTool(BaseDependOnOSCoreFragment fragment) {
            Fragment = fragment;
            TSControl = fragment.GlobalData.TSControl;
        }
        #endregion

        #region PublicMethod
        /// <summary>
        /// The callback receives true when calibration ends successfully and false otherwise; while
        /// another calibration holds the static flag, the call returns without doing anything and
        /// the callback is never invoked.
        /// </summary>
        public async Task DoCalibration(Action<bool> callback) {
            if (!ConstApiTS.IsCalibrationing) {
                CallBackCalibration = callback;
                CallBackClose = Close;
                // Set before any awaiting, so a second call arriving in the meantime is rejected
                // by the check above.
                ConstApiTS.IsCalibrationing = true;
                try {
                    await DoCalibrationModule();
                }
                catch {
                    // Only a thrown exception clears the flag here; normal endings clear it in
                    // Close.
                    ConstApiTS.IsCalibrationing = false;
                    throw;
                }
            }
        }
        #endregion

        #region PrivateMethod
        /// <summary>
        /// 較正実行
        /// z軸整準補正，コンペンセータ補正
        /// </summary>
        private async Task DoCalibrationModule() {
            // Waits up to 12000 for the instrument's idle state, which selects the branch taken in
            // the overload below.
            var calibrationState = await TSControl.CheckIdleDataState(12000);
            // Hands the state to the overload through the fragment's dispatcher, so the dialogs it
            // touches are handled on that thread.
            await Task.Run(() => Dispatcher.Invoke(() => DoCalibrationModule(calibrationState)));
        }

        private async Task DoCalibrationModule(TSControl.CalibrationState calibrationState) {
            switch (calibrationState) {
            // Already completed: the calibration is ended with success and reported as true
            // without starting anything.
            case TSControl.CalibrationState.Completed:
                await TSControl.EndFieldAndCompensatorCalibration(true);
                Progress.Dismiss();
                CallBackClose?.Invoke(true);
                break;
            // In-progress and finished sub-states all continue the calibration: the existing
            // dialog is dismissed and replaced by a fresh one whose display starts
            // DoCalibrationMain with the same state.
            case TSControl.CalibrationState.FieldCalibrating:
            case TSControl.CalibrationState.CompensatorCalibrating:
            case TSControl.CalibrationState.FieldCalibrationFinished:
            case TSControl.CalibrationState.CompensatorCalibrationFinished:
            case TSControl.CalibrationState.LengthVerificationFinished:
            case TSControl.CalibrationState.TiltAngleHorizontalAngleVerificationFinished:
                Progress.Dismiss();
                Progress = new CustomProgressDialog(Fragment.Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(() => DoCalibrationMain(calibrationState));
                break;
            // Any other state is an error: the calibration is ended with false, and the state's
            // error message is shown before false is reported.
            default:
                await TSControl.EndFieldAndCompensatorCalibration(false);
                Progress.Dismiss();
                MesBox.ShowError(TSControl.GetCalibrationErrorMessageString(calibrationState));
                CallBackClose?.Invoke(false);
                break;
            }
        }

        /// <summary>
        /// Starts calibration off the UI thread; the controller reports through the callback, where
        /// a null result means success and anything else is turned into an error message.
        /// </summary>
        private void DoCalibrationMain(TSControl.CalibrationState calibrationState) {
            Task.Run(() => {
                try {
                    TSControl.StartFieldAndCompensatorCalibration(
                        calibrationState, ret => {
                            Dispatcher.Invoke(() => {
                                Progress.Dismiss();
                                if (ret != null) {
                                    MesBox.ShowError(TSControl.GetCalibrationedErrorMessageString(ret));
                                    CallBackClose?.Invoke(false);
                                }
                                else {
                                    CallBackClose?.Invoke(true);
                                }
                            });
                        });
                }
                catch (Exception exp) {
                    Dispatcher.Invoke(() => {
                        Progress.Dismiss();
                        MesBox.ShowUnexpected(exp);
                        CallBackClose?.Invoke(false);
                    });
                }
            });
        }

        /// <summary>
        /// Target of CallBackClose for every ending of a run.
        /// </summary>
        private void Close(bool input) {
            Dispatcher.Invoke(() => {
                CallBackCalibration?.Invoke(input);
                // Cleared after the caller's callback runs, so a DoCalibration call made inside
                // that callback still sees the flag set and is ignored.
                ConstApiTS.IsCalibrationing = false;
            });
        }
        #endregion

        #region PrivateProperty
        private BaseDependOnOSCoreFragment Fragment { get; set; }
        private TSControl TSControl { get; set; }
        private Dispatcher Dispatcher {
            get { return Fragment.Dispatcher; }
        }
        private CustomProgressDialog Progress {
            get { return Fragment.Progress; }
            set { Fragment.Progress = value; }
        }
        private Action<bool> CallBackCalibration { get; set; }
        private Action<bool> CallBackClose { get; set; }
        /// <summary>
        /// True only when the remote total station ID, cast to int, equals the fixed value 655615.
        /// </summary>
        public static bool IsCheckCalibrationState {
            get { return (int)TSControl.RemoteTotalStationID == 655615; }
        }
        #endregion

        #region privateEvent
        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        private async void CancelEvent(object sender, DialogClickEventArgs e) {
            try {
                // When the cancel request returns false, the dialog is closed and false is
                // reported at once.
                if (!TSControl.CancelCompensatorOrFieldCalibrationAutomaticCalibration()) {
                    Progress.Dismiss();
                    CallBackClose?.Invoke(false);
                }
                else {
                    const int interval = 200;
                    const int timeout = 180000;
                    // Polls every 200 ms for 180000 / 200 = 900 rounds, about three minutes,
                    // waiting for the ending path to clear the flag.
                    for (int count = timeout / interval, i = 0; i < count; i++) {
                        // Once Close has cleared the flag the run has already ended, so nothing
                        // more is reported.
                        if (!ConstApiTS.IsCalibrationing) return;
                        await Task.Delay(interval);
                    }
                    // On timeout the dialog is dismissed and failure is reported.
                    Progress.Dismiss();
                    CallBackClose?.Invoke(false);
                }
            }
            catch (Exception exp) {
                MesBox.ShowUnexpected(exp);
            }
        }
        #endregion
    } //End of class FieldAndCompensatorCalibrationTool
} //End of namespace MelteRex.Droid
