/*
 * Drives a point-cloud scan on the sensor's ISsiScanner through queued CommandItems. Each public
 * method packs the sensor, an input, an ...InThread handler and the caller's bool callback into a
 * CommandItem, and returns what SetCommand reports. Start and resume are asynchronous. Their
 * handler calls the scanner's Begin method with a ...Completed method and the CommandItem as
 * state. That completion queues a second CommandItem whose handler calls the matching End method
 * and then reports to the caller's callback. Stop and suspend finish inside their own handler, and
 * the static _startScan flag shared by all handlers decides whether the End calls run.
 */
using System;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces.Scanner;

namespace ProjectSally.Ssi
{
    public class SensorDataScan : ObveDex.Mobile.Communications.BaseConstApi
    {
        /// <summary>
        /// Set true once a start or resume has been handed to the scanner, and false after a stop
        /// or suspend that did not throw; completion handlers call End only while it is true.
        /// </summary>
        static bool _startScan = false;  //開始フラグ

        /// <summary>
        /// 点群スキャンを開始する
        /// </summary>
        /// <param name="scanParameter"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool BeginStartScan(IScanParameter scanParameter, Action<bool> callback)
        {
            var tmp = new ObveDex.Mobile.Communications.CommandItem();          // パラメータ格納 
            // scanParameter travels as the item's input and is read back with GetInput in the
            // handler, while callback is kept on the item for GetCallBack.
            tmp.SetFunction(Sensor, scanParameter, BeginStartScanInThread, callback);

            // The return value comes from SetCommand, not from the scanner; the scan's real
            // outcome arrives later through callback.
            return tmp.SetCommand();
        }

        /// <summary>
        /// スキャン開始
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        static bool BeginStartScanInThread(CommandItem data)
        {
            if (data == null)
            {
                return false;
            }

            // When CheckInstance rejects the sensor, the caller's callback gets false at once and
            // no scan is begun.
            if (CheckInstance(data.Sensor))
            {

                var instance = data.Sensor.GetInterface<ISsiScanner>();
                var parameter = data.GetInput<IScanParameter>(null);
                // data is passed as the async state so the completion side can reach the caller's
                // callback; the callback is not called here but only after EndStartScan.
                instance.BeginStartScan(parameter, BeginStartScanCompleted, data);

                // The flag is set only after Begin returns, so a throwing BeginStartScan leaves it
                // unchanged.
                _startScan = true;
                return true;
            }

            var func1 = GetCallBack(data) as Action<bool>;
            if (func1 != null)
            {
                func1(false);
            }
            return false;
        }

        /// <summary>
        /// スキャンの開始完了
        /// </summary>
        /// <param name="ar"></param>
        static void BeginStartScanCompleted(IAsyncResult ar)
        {
            var tmp = new ObveDex.Mobile.Communications.CommandItem();
            // The completion is queued as its own command, with ar as input and no callback of its
            // own, so End runs in a queued handler rather than directly in this method.
            tmp.SetFunction(Sensor, ar, BeginStartScanCompletedInThread, null);

            tmp.SetCommand();
        }

        static bool BeginStartScanCompletedInThread(CommandItem data)
        {
            if (data == null)
            {
                return false;
            }

            if (CheckInstance(data.Sensor))
            {
                var instance = data.Sensor.GetInterface<ISsiScanner>();
                var ar = data.GetInput<IAsyncResult>(null);
                var ret = false;
                try
                {
                    // If a stop or suspend cleared the flag before this runs, EndStartScan is
                    // skipped and ret still becomes true.
                    if (_startScan)
                    {
                        instance.EndStartScan(ar);
                    }
                    ret = true;
                }
                catch (Exception ex)
                {
                    // An End failure is shown to the user and reported as false to the callback,
                    // yet the handler still returns true.
                    MesBox.ShowUnexpected(ex);
                }

                // GetCallBack is given ar here rather than a CommandItem, so another overload is
                // used; the original item was the state passed at begin.
                var func1 = GetCallBack(ar) as Action<bool>;
                if (func1 != null)
                {
                    func1(ret);
                }
                return true;
            }

            // If the sensor check fails at completion, End is never called and the caller's
            // callback is never invoked.
            return false;
        }

        /// <summary>
        /// レーザスキャンを再開する。
        /// </summary>
        /// <param name="callback">コールバック関数</param>
        /// <returns>True:開始 False:エラー</returns>
        public static bool BeginResumeScan(Action<bool> callback)
        {
            CommandItem tmp = new ObveDex.Mobile.Communications.CommandItem();
            // 0 is the input, which BeginResumeScanInThread never reads.
            tmp.SetFunction(Sensor, 0, BeginResumeScanInThread, callback);

            return tmp.SetCommand();
        }

        static bool BeginResumeScanInThread(CommandItem data)
        {
            if (data == null)
            {
                return false;
            }

            if (CheckInstance(data.Sensor))
            {
                var instance = data.Sensor.GetInterface<ISsiScanner>();
                // Resume takes no scan parameter; otherwise it mirrors the start path, including
                // setting _startScan after Begin returns.
                instance.BeginResumeScan(BeginResumeScanCompleted, data);

                _startScan = true;
                return true;
            }

            var func1 = GetCallBack(data) as Action<bool>;
            if (func1 != null)
            {
                func1(false);
            }
            return false;
        }

        static void BeginResumeScanCompleted(IAsyncResult ar)
        {
            var tmp = new ObveDex.Mobile.Communications.CommandItem();
            tmp.SetFunction(Sensor, ar, BeginResumeScanCompletedInThread, null);

            tmp.SetCommand();
        }

        static bool BeginResumeScanCompletedInThread(CommandItem data)
        {
            if (data == null)
            {
                return false;
            }

            if (CheckInstance(data.Sensor))
            {
                var instance = data.Sensor.GetInterface<ISsiScanner>();
                var ar = data.GetInput<IAsyncResult>(null);
                var ret = false;
                try
                {
                    // Same rule as start: EndResumeScan is skipped once the flag has been cleared.
                    if (_startScan)
                    {
                        instance.EndResumeScan(ar);
                    }
                    ret = true;
                }
                catch (Exception ex)
                {
                    MesBox.ShowUnexpected(ex);
                }

                var func1 = GetCallBack(ar) as Action<bool>;
                if (func1 != null)
                {
                    func1(ret);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// スキャンを停止する
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool StopScan(Action<bool> callback)
        {
            var tmp = new ObveDex.Mobile.Communications.CommandItem();   // パラメータ格納 
            tmp.SetFunction(Sensor, 0, BeginStopScanInThread, callback);

            return tmp.SetCommand();
        }

        /// <summary>
        /// Stop is synchronous. The callback gets true only if StopScan returns without throwing
        /// and false otherwise, and the handler returns true in both cases.
        /// </summary>
        static bool BeginStopScanInThread(CommandItem data)
        {
            if (data == null)
            {
                return false;
            }

            if (CheckInstance(data.Sensor))
            {
                var instance = data.Sensor.GetInterface<ISsiScanner>();
                try
                {
                    instance.StopScan();
                    // Cleared only after StopScan succeeds, so a throwing stop leaves the flag as
                    // it was.
                    _startScan = false;

                    var func1 = GetCallBack(data) as Action<bool>;
                    if (func1 != null)
                    {
                        func1(true);
                    }
                }
                catch
                {
                    // Any exception is swallowed here and turned into a false callback.
                    var func2 = GetCallBack(data) as Action<bool>;
                    if (func2 != null)
                    {
                        func2(false);
                    }
                }
                return true;
            }

            var func = GetCallBack(data) as Action<bool>;
            if (func != null)
            {
                func(false);
            }
            return false;
        }

        /// <summary>
        /// スキャンを一時停止する
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool SuspendScan(Action<bool> callback)
        {
            var tmp = new ObveDex.Mobile.Communications.CommandItem();     // パラメータ格納 
            tmp.SetFunction(Sensor, 0, BeginSuspendInThread, callback);

            return tmp.SetCommand();
        }

        /// <summary>
        /// Same shape as the stop handler but calls SuspendScan; suspend also clears _startScan, so
        /// a pending start or resume completion skips its End call.
        /// </summary>
        static bool BeginSuspendInThread(CommandItem data)
        {
            if (data == null)
            {
                return false;
            }

            if (CheckInstance(data.Sensor))
            {
                var instance = data.Sensor.GetInterface<ISsiScanner>();
                try
                {
                    instance.SuspendScan();
                    _startScan = false;

                    var func1 = GetCallBack(data) as Action<bool>;
                    if (func1 != null)
                    {
                        func1(true);
                    }
                }
                catch
                {
                    var func2 = GetCallBack(data) as Action<bool>;
                    if (func2 != null)
                    {
                        func2(false);
                    }
                }
                return true;
            }

            var func = GetCallBack(data) as Action<bool>;
            if (func != null)
            {
                func(false);
            }
            return false;
        }

        /// <summary>
        /// Returns the callback stored on the item, or null for a null item; callers cast it to
        /// Action&lt;bool&gt; and skip the call when the cast gives null.
        /// </summary>
        static object GetCallBack(CommandItem data)
        {
            if (data != null)
            {
                return data.Callback;
            }
            return null;
        }
    }
}
