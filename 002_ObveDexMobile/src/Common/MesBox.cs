/*
 * Static front end for user messages: the host UI registers alert, confirm and toast delegates
 * through Initialize, and the display methods funnel into them, marshalled onto Dispatcher when
 * one is set. IsTest suppresses alerts and toasts but not questions. A single shared OnMessageDone
 * callback runs whenever an alert, confirm or toast reports completion. Some methods only start a
 * message, while ShowErrorAsync2, the question methods and ShowRecordMessageSync await its
 * completion. ShowUnexpected writes exception details to a log file, and ShowRecordMessage can
 * also flash the tracklight through TSControl.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;
using Forms = System.Windows.Forms;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// メッセージボックスのクラス
    /// </summary>
    public class MesBox
    {
        #region delegate

        /// <summary>
        /// Each handler receives a completion callback, which MesBox uses to raise OnMessageDone
        /// and, in the waiting methods, to end the wait.
        /// </summary>
        public delegate Task ShowAlertDialogHandler(string message, string positiveText, Action onMessageDone = null);

        public delegate Task<bool> ShowConfirmDialogHandler(string message, string positiveText, string negativeText, Action onMessageDone = null);

        public delegate Task ShowToastDialogHandler(string message, int dispTime, System.Windows.Media.Brush bgBrush, Action onMessageDone = null);

        #endregion

        #region メンバー定義

        private static ShowAlertDialogHandler _ShowAlertDialg;

        private static ShowConfirmDialogHandler _ShowConfirmDialog;

        private static ShowToastDialogHandler _ShowToastDialog;

        /// <summary>
        /// Shared by every message type: once set, it fires after each later alert, confirm or
        /// toast completes, until SetOnMessageDone replaces it.
        /// </summary>
        private static Action OnMessageDone;

        #endregion

        #region パブリック定義

        /// <summary>
        /// Intialize
        /// </summary>
        public static void Initialize(ShowAlertDialogHandler funcShowAlertDialg, ShowConfirmDialogHandler funcShowConfirmDialog, ShowToastDialogHandler funcShowToastTialog)
        {
            // Any handler may be null; alert and toast calls use ?.Invoke, so they then do
            // nothing.
            _ShowAlertDialg = funcShowAlertDialg;
            _ShowConfirmDialog = funcShowConfirmDialog;
            _ShowToastDialog = funcShowToastTialog;
        }

        /// <summary>
        /// Replaces the shared callback, and passing null clears it; it is not reset after it
        /// fires.
        /// </summary>
        public static void SetOnMessageDone(Action onMessageOone)
        {
            if (OnMessageDone != null)
                OnMessageDone = null;
            OnMessageDone = onMessageOone;
        }

        /// <summary>
        /// テスト用モード（メッセージ表示なし）では、値をtrueに設定してください。
        /// false is attempt.
        /// </summary>
        public static bool IsTest { get; set; }

        /// <summary>
        /// 警告メッセージ表示
        /// Warning message display
        /// </summary>
        public static void ShowWarning(string message)
        {
            ShowMain(message, Resources.CommonMessageCaption_Warning);
        }

        /// <summary>
        /// メッセージ表示
        /// Show message.
        /// </summary>
        private static void ShowMain(string message, string caption)
        {
            // The alert handler's positiveText is always the OK resource string.
            if (IsTest)
                return;

            ShowAlertDialogMain(message, Resources.CommonCaption_OK);
        }

        /// <summary>
        /// Show message.
        /// </summary>
        private static void ShowAlertDialogMain(string message, string caption)
        {
            // With a Dispatcher set, the handler is started on the dispatcher's thread through a
            // synchronous Invoke. The Task it returns is not awaited, so this returns once the
            // dialog has been started.
            if (Dispatcher != null)
            {
                Dispatcher.Invoke(() =>
                {
                    _ShowAlertDialg?.Invoke(message, caption, () =>
                    {
                        // OnMessageDone is invoked only when SetOnMessageDone has set it.
                        OnMessageDone?.Invoke();
                    });
                });
            }
            else
            {
                _ShowAlertDialg?.Invoke(message, caption, () =>
                {
                    OnMessageDone?.Invoke();
                });
            }
        }

        /// <summary>
        /// エラーメッセージ表示
        /// Error message display
        /// </summary>
        public static void ShowError(string message)
        {
            ShowMain(message, Resources.CommonMessageCaption_Error);
        }

        /// <summary>
        /// 警告メッセージ表示
        /// Warning message display
        /// </summary>
        public static async Task<bool> ShowWarningAsync(string message)
        {
            return await ShowMainAsync(message, Resources.CommonMessageCaption_Warning);
        }

        /// <summary>
        /// メッセージ表示
        /// Show message.
        /// </summary>
        private static async Task<bool> ShowMainAsync(string message, string caption)
        {
            // In test mode the caller gets true without any dialog.
            if (IsTest)
                return true;

            // The result is always true, whatever the user does, and the method returns after a 1
            // ms delay without waiting for the dialog to close.
            ShowAlertDialogMain(message, Resources.CommonCaption_OK);
            await Task.Delay(1);
            return true;
        }

        /// <summary>
        /// エラーメッセージ表示
        /// Error message display
        /// </summary>
        public static async Task<bool> ShowErrorAsync(string message)
        {
            return await ShowMainAsync(message, Resources.CommonMessageCaption_Error);
        }

        /// <summary>
        /// エラーメッセージ表示
        /// </summary>
        public static async Task ShowErrorAsync2(string message)
        {
            // Unlike ShowErrorAsync, this waits for the user: the completion callback clears
            // isWaiting and the loop polls it every 100 ms.
            string caption = Resources.CommonCaption_OK;
            if (IsTest)
                return;

            bool isWaiting = true;

            // Error message display
            if (Dispatcher != null)
            {
                Dispatcher.Invoke(() =>
                {
                    _ShowAlertDialg?.Invoke(message, caption, () =>
                    {
                        OnMessageDone?.Invoke();
                        isWaiting = false;
                    });
                });

                // The wait has no timeout; it ends only when the handler calls the completion
                // callback.
                while (isWaiting)
                    await Task.Delay(100);
            }
            else
            {
                _ShowAlertDialg?.Invoke(message, caption, () =>
                {
                    OnMessageDone?.Invoke();
                    isWaiting = false;
                });

                while (isWaiting)
                    await Task.Delay(100);
            }
        }

        /// <summary>
        /// OKメッセージ表示
        /// On popup.
        /// </summary>
        public static async Task<bool> ShowOKAsync(string message, string caption)
        {
            return await ShowMainAsync(message, caption);
        }

        /// <summary>
        /// OKメッセージ表示
        /// Show message.
        /// </summary>
        public static async Task<bool> ShowOKAsync(string message)
        {
            return await ShowMainAsync(message, Resources.CommonMessageCaption_Question);
        }

        /// <summary>
        /// 質問表示
        /// </summary>
        public static async Task<bool> ShowQuestion(string message, string caption)
        {
            return await ShowQuestionMain(message);
        }

        /// <summary>
        /// 質問表示
        /// </summary>
        private static async Task<bool> ShowQuestionMain(string message)
        {
            if (Dispatcher != null)
            {
                bool ret = false;
                // Dispatcher.Invoke runs the async lambda on the dispatcher thread and hands back
                // its Task. Awaiting that Task means ret holds the user's choice before it is
                // returned.
                await Dispatcher.Invoke(async () =>
                {
                    bool okCancel = await _ShowConfirmDialog(message, Resources.CommonCaption_OK, Resources.CommonCaption_Cancel, () =>
                    {
                        OnMessageDone?.Invoke();
                    });
                    ret = okCancel;
                    return;
                });
                return ret;
            }
            else
            {
                // Without a Dispatcher, the confirm handler is called on the current thread and
                // its result is passed straight through.
                return await _ShowConfirmDialog(message, Resources.CommonCaption_OK, Resources.CommonCaption_Cancel, () =>
                {
                    OnMessageDone?.Invoke();
                });
            }
        }

        /// <summary>
        /// 質問メッセージ表示
        /// </summary>
        public static async Task<bool> ShowQuestionAsync(string message)
        {
            return await ShowQuestionMain(message);
        }

        /// <summary>
        /// 質問メッセージ表示
        /// </summary>
        public static void ShowQuestion(string message, EventHandler funcClickYes, EventHandler funcClickNo)
        {
            // result = "Yes" or "No"
            DialogResult result = Forms.MessageBox.Show(message, Resources.CommonMessageCaption_Question, MessageBoxButtons.YesNo);
            // This overload bypasses the registered delegates and IsTest and shows a blocking
            // Windows Forms box. Any result other than Yes, including a closed box, goes to
            // funcClickNo, and both handlers get a null sender.
            if (DialogResult.Yes == result)
            {
                if (funcClickYes != null)
                    funcClickYes(null, EventArgs.Empty);
            }
            else
            {
                if (funcClickNo != null)
                    funcClickNo(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 警告メッセージ表示(Thread)
        /// Warning message display
        /// </summary>
        public static void ShowWarningThread(string message)
        {
            ShowMain(message, Resources.CommonMessageCaption_Warning);
        }

        /// <summary>
        /// エラーメッセージ表示(Thread)
        /// Error message display
        /// </summary>
        public static void ShowErrorThread(string message)
        {
            ShowMain(message, Resources.CommonMessageCaption_Error);
        }

        /// <summary>
        /// トーストメッセージ表示
        /// Toast message display
        /// </summary>
        public static void ShowToast(string message)
        {
            // Passing Sound.CommonSound.Err means no sound is played, because ShowToastMain treats
            // Err as silence.
            ShowToastMain(message, 500, System.Windows.Media.Brushes.White, Sound.CommonSound.Err);
        }

        /// <summary>
        /// Err doubles as the no-sound value, so any other sound is played before the toast
        /// appears. The optional action is chained after OnMessageDone in the completion callback.
        /// </summary>
        private static void ShowToastMain(string message, int dispTime, System.Windows.Media.Brush bgBrush, Sound.CommonSound sound = Sound.CommonSound.Err, Action action = null)
        {
            if (IsTest)
                return;

            // 音が再生する
            if (Sound.CommonSound.Err != sound)
                ObveDex.Mobile.Common.Sound.Play(sound);

            // ポップアップ表示終了処理
            _ShowToastDialog?.Invoke(message, dispTime, bgBrush, () =>
            {
                // The toast callback, like the alert callback, allows OnMessageDone to be unset.
                OnMessageDone?.Invoke();
                action?.Invoke();
            });
        }

        /// <summary>
        /// トーストメッセージ表示
        /// Toast message display
        /// </summary>
        public static void ShowToast(string message, int dispTime)
        {
            ShowToastMain(message, dispTime, System.Windows.Media.Brushes.White, Sound.CommonSound.Err);
        }

        /// <summary>
        /// トーストメッセージ表示
        /// Toast message display
        /// </summary>
        public static void ShowToast(string message, int dispTime, System.Drawing.Color bgBrush)
        {
            // The System.Drawing.Color is converted to a WPF brush by copying its alpha, red,
            // green and blue bytes.
            System.Windows.Media.SolidColorBrush mediaBrush =
            new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromArgb(bgBrush.A, bgBrush.R, bgBrush.G, bgBrush.B));
            ShowToastMain(message, dispTime, mediaBrush, Sound.CommonSound.Err);
        }

        /// <summary>
        /// トーストメッセージ表示
        /// Toast message display
        /// </summary>
        public static void ShowToast(string message, Sound.CommonSound sound, Action action = null)
        {
            ShowToastMain(message, 500, System.Windows.Media.Brushes.White, sound, action);
        }

        /// <summary>
        /// トーストメッセージキャンセル
        /// Cancel toast message
        /// </summary>
        public static void ShowToastCancel()
        {
        }

        public static bool IsToasting
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// UNEXPECTED エラー表示
        /// Unexpected error sehow
        /// </summary>
        public static void ShowUnexpected(Exception exp)
        {
            // With a Dispatcher, logging is queued onto its thread as an async lambda. Invoke
            // returns at the first await, so the file write happens after this method has
            // returned.
            if (Dispatcher != null)
            {
                Dispatcher.Invoke(async () =>
                {
                    await Task.Delay(1);
                    ShowUnexpected(exp, string.Empty);
                });
            }
            else
            {
                ShowUnexpected(exp, string.Empty);
            }
        }

        /// <summary>
        /// UNEXPECTED エラー表示
        /// Unexpected error sehow
        /// </summary>
        public static void ShowUnexpected(Exception exp, string msg)
        {
            try
            {
                // Nothing is shown on screen, and a null exception writes nothing.
                if (exp != null)
                {
                    DateTime dt = DateTime.Now;
                    // The header is the local time as a four-digit year, then two-digit month,
                    // day, hour, minute and second, joined by hyphens. The optional message, stack
                    // trace and exception message follow, each ending in a newline.
                    string timestamp = String.Format("{0}-{1}-{2}-{3}-{4}-{5}",
                        dt.Year.ToString("0000"), dt.Month.ToString("00"), dt.Day.ToString("00"), dt.Hour.ToString("00"), dt.Minute.ToString("00"), dt.Second.ToString("00")) + '\n';
                    if (!string.IsNullOrEmpty(msg))
                    {
                        timestamp = timestamp + msg + '\n';
                    }

                    if (exp.StackTrace != null)
                    {
                        timestamp = timestamp + exp.StackTrace + '\n';
                    }

                    if (exp.Message != null)
                    {
                        timestamp = timestamp + exp.Message + '\n';
                    }

                    // Appends to error.txt in the folder combined from AppDownloadPath and
                    // AppPath, encoded as Shift_JIS. Any failure, such as a missing folder or
                    // encoding, is swallowed by the empty catch.
                    System.IO.File.AppendAllText(System.IO.Path.Combine(System.IO.Path.Combine(ConstantData.AppDownloadPath, ConstantData.AppPath), "error.txt"), timestamp, System.Text.Encoding.GetEncoding("Shift_Jis"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// データレコーディング中メッセージ表示
        /// </summary>
        public static void ShowRecordLogMessage()
        {
            ShowToast(Resources.CommonMessage_RecordLog, Sound.CommonSound.SKY_Stt);
        }

        /// <summary>
        /// データレコーディング出来たメッセージ表示 ver 1.2
        /// </summary>
        public static void ShowRecordMessage(Action action = null)
        {
            // Tracklight point will be lighting.
            InportExportPrmIO inportExportData = new InportExportPrmIO();
            // Read loads the InportExportPrmIO settings, whose RecordGuide flag decides whether
            // the tracklight flash happens.
            inportExportData.Read();
            if (inportExportData.RecordGuide)
            {
                if (TSControl != null)
                {
                    if (TSControl.ConnectionState == TSControl.TConnectionState.Connected)
                    {
                        // Only a light that is currently OFF is flashed: it is switched to LOW,
                        // held for 500 ms by blocking the calling thread, then switched OFF. This
                        // runs even when IsTest is set.
                        if (TSControl.Tracklight == TSControl.TracklightSwitch.OFF)
                        {
                            TSControl.Tracklight = TSControl.TracklightSwitch.LOW;
                            System.Threading.Thread.Sleep(500);

                            TSControl.Tracklight = TSControl.TracklightSwitch.OFF;
                        }
                    }
                }
            }
            ShowToast(Resources.CommonMessage_RecordData, Sound.CommonSound.SKY_Stt, action);
        }

        /// <summary>
        /// データレコーディング出来たメッセージ表示 ver 1.2
        /// </summary>
        public static async Task ShowRecordMessageSync()
        {
            if (IsTest)
                return;

            // Waits for the toast's completion callback but gives up after the 16th 100 ms delay
            // (count > 15), so about 1.6 s at most.
            bool isWaiting = true;
            ShowRecordMessage(() =>
            {
                isWaiting = false;
            });

            int count = 0;
            while (isWaiting)
            {
                await Task.Delay(100);
                count++;
                if (count > 15)
                    break;
            }
        }

        /// <summary>
        /// 後視点の座標統合完了メッセージ表示
        /// </summary>
        public static void ShowStationSetupMessage()
        {
            ShowToast(Resources.StationMessage_Complete, Sound.CommonSound.SKY_Stt);
        }

        /// <summary>
        /// RAWデータ記録完了メッセージ表示
        /// </summary>
        public static void ShowRecordRawDataMessage(TSRawData tsRawData)
        {
            // 角度データ記録完了メッセージ表示
            if ((null == tsRawData) || (tsRawData.SlopeDistance == Distance.DataEmpty))
            {
                // A missing record or an empty slope distance means only angles were recorded, so
                // the angle-data message is shown instead.
                ShowToast(Resources.CommonMessage_RecordAngleData, Sound.CommonSound.SKY_Stt);
                return;
            }

            // RAWデータ記録完了メッセージ表示
            ShowToast(Resources.CommonMessage_RecordRawData, Sound.CommonSound.SKY_Stt);
        }

        /// <summary>
        /// TSControl
        /// </summary>
        public static TSControl TSControl { get; set; }

        /// <summary>
        /// Dispatcher
        /// </summary>
        public static System.Windows.Threading.Dispatcher Dispatcher { get; set; }

        #endregion
    }
}
