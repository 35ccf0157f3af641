/*
 * Lets subclasses run a delegate on the UI thread of the activity held in their sensor data.
 * Invoke posts it to that thread directly. BeginInvoke first goes through the thread pool and
 * swallows any exception the delegate throws. Both do nothing when no activity is set.
 */
using System;
using System.Threading;


namespace ObveDex.Mobile.Communications
{
    public abstract class BaseControl
    {
        protected BaseSensorData BaseSensorData { get; set; }
        /// <summary>
        /// Reads and writes go through BaseSensorData, so a subclass must assign it first;
        /// otherwise any access, including the null check in Invoke, throws.
        /// </summary>
        public virtual ActivityWPF Activity
        {
            get { return BaseSensorData.Activity; }
            set { BaseSensorData.Activity = value; }
        }

        public void Invoke(Delegate method, object[] @params)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                    {
                        if (method != null)
                        {
                            // Exceptions from the delegate are not caught here, so they surface on
                            // the UI thread.
                            method.DynamicInvoke(@params);
                        }
                    }
                );
            }
        }
        public void BeginInvoke(Delegate method, params object[] @params)
        {
            if (Activity != null)
            {
                // Queuing on the pool lets the caller return at once; the delegate runs on the UI
                // thread at some later point.
                ThreadPool.QueueUserWorkItem(a =>
                {
                    Activity.RunOnUiThread(() =>
                        {
                            try
                            {
                                if (method != null)
                                {
                                    method.DynamicInvoke(@params);
                                }
                            }
                            catch
                            {
                            }
                        }
                    );
                });
            }
        }
    }
}
