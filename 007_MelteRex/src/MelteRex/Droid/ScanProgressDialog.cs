/*
 * Drives a scan progress dialog shown by Device. Show queues the work delegate on the activity's
 * Dispatcher at Background priority and opens the dialog with the current ProgressData, passing a
 * cancel callback only when a handler was given. Setting ProgressData pushes its values to the
 * dialog, Update resends them with a canceling message once cancel was requested, and Dismiss ends
 * the dialog and resets both flags. ProgressData must be set before Show, which otherwise does
 * nothing.
 */
using ObveDex;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    public class ScanProgressDialog
    {
        BaseActivity _activity;
        EventHandler<Android.Content.DialogClickEventArgs> _CancelHandler;
        ScanProgressData _ScanProgressData;

        public ScanProgressDialog(BaseActivity activity)
        {
            _activity = activity;
        }

        public ScanProgressDialog(BaseActivity activity, string message, EventHandler<Android.Content.DialogClickEventArgs> handler = null)
        {
            _activity = activity;

            _CancelHandler = handler;
        }

        public ScanProgressData ProgressData
        {
            get
            {
                return _ScanProgressData;
            }
            set
            {
                _ScanProgressData = value;

                // Assigning null clears the stored data without touching the dialog.
                if (value != null)
                {
                    Device.UpdateProgressScan(value.Message, value.Title, value.Data, value.ProgressValue);
                }
            }
        }

        public bool IsShowing { get; private set; }

        bool IsCanceling { get; set; }

        public void Show(Action func)
        {
            // Show is skipped when func, the activity or ProgressData is null.
            if (func != null
                && _activity != null
                && ProgressData != null)
            {
                // BeginInvoke only queues func, so the dialog call below runs first from this
                // method and the work starts on a later dispatcher pass.
                IsShowing = true;
                IsCanceling = false;

                //送られたメソッドを非同期で実行する処理
                _activity.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, func);

                // show dialog.
                if (_CancelHandler == null)
                {
                    Device.ShowProgressScan(ProgressData.Message, ProgressData.Title, ProgressData.Data, ProgressData.ProgressValue, null);
                }
                else
                {
                    Device.ShowProgressScan(ProgressData.Message, ProgressData.Title, ProgressData.Data, ProgressData.ProgressValue, CancelFunction);
                }
            }
        }

        /// <summary>
        /// IsCanceling keeps repeated cancel presses from calling the handler again until Dismiss
        /// or the next Show resets it; the handler receives null event args.
        /// </summary>
        private void CancelFunction()
        {
            if (_CancelHandler != null && !IsCanceling)
            {
                IsCanceling = true;

                _CancelHandler(this, null);
            }
        }

        public void Dismiss()
        {
            Device.EndProgress();

            IsShowing = false;
            IsCanceling = false;
        }

        public void Update()
        {
            var progressData = ProgressData;
            if (progressData != null)
            {
                // Once cancel was requested, the fixed canceling text replaces the current message
                // while title, data and progress still update.
                Device.UpdateProgressScan(
                    IsCanceling == true ? "キャンセル中..." : progressData.Message,
                    progressData.Title,
                    progressData.Data,
                    progressData.ProgressValue);
            }
        }

        /// <summary>
        /// Defaults are empty strings and 0, so Show and Update never pass null text from a new
        /// instance.
        /// </summary>
        public class ScanProgressData
        {
            public ScanProgressData()
            {
                Message = string.Empty;
                Title = string.Empty;
                Data = string.Empty;
                ProgressValue = 0;
            }

            public string Message { get; set; }
            public string Title { get; set; }
            public string Data { get; set; }
            public double ProgressValue { get; set; }
        }
    }
}
