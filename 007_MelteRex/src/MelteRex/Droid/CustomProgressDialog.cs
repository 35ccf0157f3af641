/*
 * Shows a device progress display while the given work runs on the activity's dispatcher. Show
 * sets IsShowing and queues the work at background priority, then hands
 * SiteMeasure.Device.ShowProgress a wait callback and, if a handler was given, a cancel function.
 * Dismiss ends the progress and clears IsShowing, and the wait callback uses that flag to stop
 * polling.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ProjectSally;

namespace MelteRex.Droid
{
    public class CustomProgressDialog
    {
        private BaseActivity _activity;
        private EventHandler<DialogClickEventArgs> _CancelHandler;

        public CustomProgressDialog(BaseActivity activity)
        {
            _activity = activity;
        }

        public CustomProgressDialog(BaseActivity activity, string title, EventHandler<DialogClickEventArgs> handler = null)
        {
            _activity = activity;
            _CancelHandler = handler;
        }


        public string Message { set; get; }

        public void Show(Action func)
        {
            // Show does nothing at all when func or the activity is null.
            if (func != null && _activity != null)
            {
                IsShowing = true;

                // BeginInvoke queues func and returns without waiting for it to finish.
                _activity.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, func);

                // Without a handler, null is passed as the cancel function.
                if (_CancelHandler == null)
                {
                    SiteMeasure.Device.ShowProgress(Message, waitOneCallBack, null);
                }
                else
                {
                    SiteMeasure.Device.ShowProgress(Message, waitOneCallBack, CancelFunction);
                }
            }
        }

        void CancelFunction()
        {
            if (_CancelHandler != null)
                _CancelHandler.Invoke(this, null);
        }

        /// <summary>
        /// Polls in 100 ms steps until IsShowing is false or more than 1000 ms have passed, then
        /// returns the flag. For example, a Dismiss at 350 ms makes it return false after about 400
        /// ms; with no Dismiss it returns true after about 1100 ms.
        /// </summary>
        bool waitOneCallBack()
        {
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            do
            {
                System.Threading.Tasks.Task.Delay(100).Wait();
            } while (stopWatch.ElapsedMilliseconds <= 1000 && IsShowing);
            stopWatch.Stop();

            return IsShowing;
        }

        public void Dismiss()
        {
            SiteMeasure.Device.EndProgress();
            IsShowing = false;
        }

        public bool IsShowing { get; private set; } = false;
    }
}
