/*
 * Wraps one sensor operation as a queued command and lets the calling thread block until a
 * background worker has run it. A caller first stores the sensor, the input and either a set-style
 * or a get-style delegate with SetFunction, GetFunction or their 2 variants. It then calls
 * SetCommand or GetCommand, which append the item to the static shared queue ListData under
 * lockObject and wake CommandThread through its event. The worker later calls DoInThread or
 * CancelInThread on the item, and these set the per-item events that the caller's WaitOne and
 * WaitOneForGet block on. Inputs, features and results pass between the two threads as untyped
 * objects that are read back by cast.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// Command information class.
    /// </summary>
    class CommandItem
    {
        /// <summary>
        /// Default timeout value. (unit : millisecond)
        /// </summary>
        public static readonly int SetTimeOut = 3000;

        /// <summary>
        /// Function of setting only.
        /// </summary>
        public Func<CommandItem, bool>? OnSetFunction;

        /// <summary>
        /// Function of getting only.
        /// </summary>
        public Func<CommandItem, Object?>? OnGetFunction;

        /// <summary>
        /// Exception.
        /// </summary>
        public Exception? Exception { get; set; }

        /// <summary>
        /// ISensor
        /// </summary>
        public Brimeto.Ssi.ISensor? Sensor { get; set; }

        /// <summary>
        /// Callback function that will post when processes are complete.
        /// </summary>
        public Object? Callback { get; private set; }

        /// <summary>
        /// Extra function.
        /// </summary>
        public Object? Feature { get; private set; }
        /// <summary>
        /// Input stored by SetFunction, GetFunction&lt;T&gt; and the 2 variants and read back with
        /// GetInput; GetFunction without input leaves it unchanged, so a reused item keeps its
        /// earlier input.
        /// </summary>
        Object? ObjectInput { get; set; }
        /// <summary>
        /// Value returned by OnGetFunction. It is written on the worker thread in DoInThread and
        /// read by the caller in GetCommand after AutoResetEventForGet fires; it stays null until
        /// then, so GetResult yields the default.
        /// </summary>
        Object? ObjectResult { get; set; }
        AutoResetEvent? AutoResetEventBlock { get; set; }
        /// <summary>
        /// Completion event: the worker sets it at the end of DoInThread and CancelInThread, and
        /// SetCommand and the second wait in GetCommand block on it.
        /// </summary>
        AutoResetEvent? AutoResetEvent { get; set; }
        /// <summary>
        /// Set once OnGetFunction's result is stored, or when the get is cancelled, and always
        /// before completion is signalled, so GetCommand can read ObjectResult first.
        /// </summary>
        AutoResetEvent? AutoResetEventForGet { get; set; }
        /// <summary>
        /// Guards adds to and removals from the shared queue; the worker's reads through
        /// GetCommandItem do not take it.
        /// </summary>
        internal static readonly Object lockObject = new Object();
        /// <summary>
        /// Single queue shared by every instance and by CommandThread; AddList and AddRangeList
        /// recreate it through their ref parameter if it has been set to null.
        /// </summary>
        static List<CommandItem>? m_ListData = new List<CommandItem>();
        /// <summary>
        /// Attribute
        /// </summary>
        public enum Attribute
        {
            /// <summary>
            /// Normal command.
            /// </summary>
            Normal = 0,

            /// <summary>
            /// Command start.
            /// </summary>
            Begin,

            /// <summary>
            /// Command end.
            /// </summary>
            End
        }

        /// <summary>
        /// Marks whether the item opens a group (Begin), closes one (End) or is a plain command;
        /// CommandThread reads it together with CommandID to decide grouping.
        /// </summary>
        public Attribute CommandAttribute
        {
            get
            {
                return m_CommandAttribute;
            }
            set
            {
                m_CommandAttribute = value;
            }
        }

        /// <summary>
        /// Starts as -1, which matches no named Attribute, until SetCommand or GetCommand assigns
        /// it; an item queued through the list overload of SetCommand keeps whatever was set on it
        /// earlier.
        /// </summary>
        Attribute m_CommandAttribute = (Attribute)(-1);

        /// <summary>
        /// Command ID
        /// </summary>
        public enum ID
        {
            None = 0,
            Turn,
            Flip,
            JoystickStart,
            JoystickStop,
            Search,
            TrackingStart,
            TrackingStop,
            TrackingCancel,
            Reticle,
            MeasureStart,
            MeasureStop,
            MeasureCancel,
            UpdateDisplay,
            Face2Update,
            Target,
            StartRTKBaseSurvey,
            StartSurvey,
            EndSurvey,
            StartPositioning,
            StopPositioning,
            SetSatelliteMask,
            StartSatelliteStreaming,
            StopSatelliteStreaming,
            SetReset,
            StartCalibration,
            ConfirmCalibration,
            CancelCalibration,
            StartStreamingTiltValues,
            StopStreamingTiltValues,
            StartStreamingImuData,
            StopStreamingImuData,
            Video,
            Disconnect,
        }

        /// <summary>
        /// In group mode the worker compares this with the Begin item's ID: a matching End closes
        /// the group, and a get command with the matching ID is cancelled.
        /// </summary>
        public ID CommandID
        {
            get
            {
                return m_CommandID;
            }
            set
            {
                m_CommandID = value;
            }
        }
        ID m_CommandID;

        /// <summary>
        /// CommandItem
        /// </summary>
        public CommandItem()
        {
            // All three events start unsignalled, so a waiter blocks until the worker acts on this
            // item.
            AutoResetEvent = new AutoResetEvent(false);
            AutoResetEventForGet = new AutoResetEvent(false);
            AutoResetEventBlock = new AutoResetEvent(false);
        }

        /// <summary>
        /// Prepares a set-style command whose delegate receives this item and reads its input
        /// through GetInput. Any earlier OnGetFunction stays in place, and DoInThread runs the set
        /// delegate in preference to it.
        /// </summary>
        public void SetFunction<T>(Brimeto.Ssi.ISensor? sensor, T input,  Func<CommandItem, bool> function, Object? callback = null)
        {
            Sensor = sensor;
            ObjectInput = input;
            OnSetFunction = function;
            Callback = callback;
        }

        /// <summary>
        /// For a command that takes no input (the input is null), so no type can be inferred.
        /// </summary>
        public void SetFunction(Brimeto.Ssi.ISensor? sensor, Object? input, Func<CommandItem, bool> function, Object? callback = null)
        {
            SetFunction<Object?>(sensor, input, function, callback);
        }

        /// <summary>
        /// Get-style setup with a callback but no input; ObjectInput keeps any value it already
        /// had.
        /// </summary>
        public void GetFunction(Brimeto.Ssi.ISensor? sensor,  Func<CommandItem, Object?> function, Object? callback = null)
        {
            Sensor = sensor;
            OnGetFunction = function;
            Callback = callback;
        }

        /// <summary>
        /// Get-style setup with input; unlike the overload above it leaves Callback unchanged.
        /// </summary>
        public void GetFunction<T>(Brimeto.Ssi.ISensor? sensor, T input, Func<CommandItem, Object?> function)
        {
            Sensor = sensor;
            ObjectInput = input;
            OnGetFunction = function;
        }

        /// <summary>
        /// 実行<br/>
        /// execution
        /// </summary>
        /// <returns>
        /// 結果<br/>
        /// A result.
        /// </returns>
        public Boolean DoInThread()
        {
            return DoInThread(true);
        }

        /// <summary>
        /// With mode false the delegate is skipped but the same events are still set, which lets
        /// the worker release a waiting caller without touching the sensor.
        /// </summary>
        public Boolean DoInThread(bool mode)
        {
            AutoResetEventBlock!.Set();
            bool ret = true;
            // The single-pass loop lets break jump straight to the completion signal once a set or
            // get delegate has been handled.
            for (int i = 0; i < 1; i++)
            {
                try
                {
                    // A set delegate takes precedence, and its break skips AutoResetEventForGet,
                    // so only get commands raise that event.
                    if (OnSetFunction != null)
                    {
                        if (mode)
                        {
                            ret = OnSetFunction(this);
                        }
                        break;
                    }
                    if (OnGetFunction != null)
                    {
                        if (mode)
                        {
                            ObjectResult = OnGetFunction(this);
                        }
                        // Signalling here, before AutoResetEvent, lets GetCommand read
                        // ObjectResult between its two waits.
                        if(AutoResetEventForGet != null)
                        {
                            AutoResetEventForGet.Set();
                        }
                        break;
                    }
                }
                catch (Brimeto.Ssi.NotConnectedException ex)
                {
                    // Each sensor exception is shown to the user and turned into a false result,
                    // which CommandThread then checks against the connection state.
                    MesBox.ShowUnexpected(ex);
                    ret = false;
                }
                catch (Brimeto.Ssi.SensorBusyException ex)
                {
                    MesBox.ShowUnexpected(ex);
                    ret = false;
                }
                catch (Brimeto.Ssi.OperationNotSupportedException ex)
                {
                    MesBox.ShowUnexpected(ex);
                    ret = false;
                }
                catch (Brimeto.Ssi.OperationTimeoutException ex)
                {
                    MesBox.ShowUnexpected(ex);
                    ret = false;
                }
                catch (Brimeto.Ssi.DriverException ex)
                {
                    MesBox.ShowUnexpected(ex);
                    ret = false;
                }
                catch (Brimeto.Ssi.SensorException ex)
                {
                    MesBox.ShowUnexpected(ex);
                    ret = false;
                }
                catch (Brimeto.Ssi.SsiException ex)
                {
                    MesBox.ShowUnexpected(ex);
                    return false;
                }
                catch (Exception ex)
                {
                    MesBox.ShowUnexpected(ex);
                    WhenException();
                    ret = false;
                }

            }
            // Reached after success and after the caught failures that set ret, so a caller
            // blocked in SetCommand wakes either way; the boolean returned here is seen only by
            // CommandThread.
            if (AutoResetEvent != null)
            {
                AutoResetEvent.Set();
            }
            return ret;
        }
        static bool WhenException()
        {
            return true;
        }

        /// <summary>
        /// 待機解除<br/>
        /// Step cancel.
        /// </summary>
        public void CancelInThread()
        {
            // Cancelling sets the same events that running does. A waiting SetCommand therefore
            // returns true, and a waiting GetCommand returns the unchanged ObjectResult, which is
            // the default for an item that never ran, all without the delegate being called.
            AutoResetEventBlock!.Set();
            try
            {
                if (OnGetFunction != null)
                {
                    if(AutoResetEventForGet != null)
                    {
                        AutoResetEventForGet.Set();
                    }
                }
            }
            catch (Exception)
            {
                WhenException();
            }
            if (AutoResetEvent != null)
            {
                AutoResetEvent.Set();
            }
        }

        /// <summary>
        /// 通信スレッドに通信コマンドを登録後、<br/>
        /// 待機状態に入る。(タイムアウト値は「SetTimeOut」とする)<br/>
        /// 登録されたコマンドの実行が完了し、<br/>
        /// 成功が返されると待機状態が解除される。<br/>
        /// After the communication command is registered in the communication thread, <br/>
        /// it enters the standby state. (Timeout value is “SetTimeOut”.) <br/>
        /// The execution of the registered command is completed. Stand-by state is released when success is returned.
        /// </summary>
        /// <returns>
        /// true: success / false: failure
        /// </returns>
        public Boolean SetCommand(CommandItem.Attribute type,CommandItem.ID commandID, int millisecondsTimeout, Boolean waitOne)
        {
            // Attribute and ID are recorded before queuing so that CommandThread sees them as soon
            // as the item is in the list.
            CommandAttribute = type;
            CommandID = commandID;
            // If the check fails the item is never queued; a callback that is an Action or an
            // Action<Boolean> is still invoked, the latter with false, so code waiting on it can
            // continue.
            if (BaseConstApi.CheckInstance(Sensor))
            {
                AddList(this, ref m_ListData);
                Start();
                // Without waitOne this returns true as soon as the item is queued. With it, the
                // result only says whether completion was signalled in time: with SetTimeOut, a
                // command still running after 3000 ms yields false while the item stays queued for
                // the worker.
                return !waitOne ||(waitOne&&WaitOne(millisecondsTimeout));
            }
            if(Callback is Action action)
            {
                action?.Invoke();
            }
            else if (Callback is Action<Boolean> action1)
            {
                action1?.Invoke(false);
            }
            return false;
        }

        /// <summary>
        /// Creates the list when it is null, then appends under lockObject; a null item adds
        /// nothing and returns false.
        /// </summary>
        static Boolean AddList(CommandItem? data, ref List<CommandItem>? listData)
        {
            if (listData == null)
            {
                listData = new List<CommandItem>();
            }
            if (data != null)
            {
                lock (lockObject)
                {
                    listData.Add(data);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only wakes the worker and returns false when CommandThread.Start has not yet created its
        /// event; an item already queued then waits for the next wake-up.
        /// </summary>
        Boolean Start()
        {
            if (CommandThread.AutoResetEvent != null)
            {
                CommandThread.AutoResetEvent.Set();
                return true;
            }
            return false;
        }

        Boolean WaitOne(int millisecondsTimeout)
        {
            AutoResetEvent? e1 = AutoResetEvent;
            AutoResetEvent? e2 = AutoResetEventBlock;
            return WaitOne(millisecondsTimeout, ref e1, ref e2, string.Empty);
        }

        /// <summary>
        /// Sets the block event and then waits. Both outcomes reset the event, so an extra signal
        /// is not left for the next wait. Returns false when the event is null or the timeout
        /// passes.
        /// </summary>
        static Boolean WaitOne(int millisecondsTimeout, ref AutoResetEvent? autoResetEvent, ref AutoResetEvent? autoResetEventBlock, string data)
        {
            autoResetEventBlock!.Set();
            if (autoResetEvent != null)
            {
                if (!autoResetEvent.WaitOne(millisecondsTimeout, false))
                {
                    autoResetEvent.Reset();
                    return false;
                }
                autoResetEvent.Reset();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通信スレッドに通信コマンドを登録後、<br/>
        /// 待機状態に入る。<br/>
        /// 登録されたコマンドの実行が完了し、<br/>
        /// 成功が返されると待機状態が解除される。<br/>
        /// After the communication command is registered in the communication thread, <br/>
        /// it enters the standby state. <br/>
        /// The execution of the registered command is completed. Stand-by state is released when success is returned.
        /// </summary>
        /// <returns>
        /// true: success / false: failure
        /// </returns>
        public Boolean SetCommand(CommandItem.Attribute type, CommandItem.ID commandID, int millisecondsTimeout)
        {
            return SetCommand(type, commandID, millisecondsTimeout, true);
        }

        public Boolean SetCommand(CommandItem.Attribute type, CommandItem.ID commandID)
        {
            return SetCommand(type, commandID, SetTimeOut);
        }

        public Boolean SetCommand(int millisecondsTimeout)
        {
            return SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, millisecondsTimeout);
        }

        public Boolean SetCommand(int timeout, Boolean waitOne)
        {
            return SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, timeout, waitOne);
        }

        public Boolean SetCommand()
        {
            return SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None);
        }

        public Boolean SetCommand(CommandItem.Attribute type, CommandItem.ID commandID , Boolean waitOne)
        {
            return SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, SetTimeOut, waitOne);
        }

        /// <summary>
        /// Queues a whole batch at once. The wait is on this instance's own completion event, not
        /// on the events of the listed items, and the attribute and ID are not set here.
        /// </summary>
        public Boolean SetCommand(List<CommandItem>? list, int millisecondsTimeout, Boolean waitOne)
        {
            if (BaseConstApi.CheckInstance(Sensor))
            {
                AddRangeList(list, ref m_ListData);
                Start();
                return !waitOne || (waitOne && WaitOne(millisecondsTimeout));
            }
            return false;
        }

        public Boolean SetCommand(List<CommandItem>? list, int millisecondsTimeout)
        {
            return SetCommand(list, millisecondsTimeout, true);
        }

        /// <summary>
        /// Same null handling as AddList, but all items are appended inside one lock.
        /// </summary>
        static Boolean AddRangeList(List<CommandItem>? list, ref List<CommandItem>? listData)
        {
            if (listData == null)
            {
                listData = new List<CommandItem>();
            }
            if (list != null)
            {
                lock (lockObject)
                {
                    listData.AddRange(list);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通信スレッドに通信コマンドを登録後、<br/>
        /// 待機状態に入る。<br/>
        /// 登録されたコマンドの実行が完了し、<br/>
        /// 成功が返されると待機状態が解除される。<br/>
        /// After the communication command is registered in the communication thread, <br/>
        /// it enters the standby state. <br/>
        /// The execution of the registered command is completed. Stand-by state is released when success is returned.
        /// </summary>
        /// <returns>
        /// The result, or the default value on failure.
        /// </returns>
        public TResult GetCommand<TResult>(CommandItem.Attribute type, CommandItem.ID commandID, TResult defaultValue)
        {
            // Get commands default to a 1000 ms timeout, unlike the 3000 ms SetTimeOut used by
            // SetCommand.
            return GetCommand<TResult>(type, commandID, 1000, defaultValue);
        }

        public TResult GetCommand<TResult>(CommandItem.Attribute type, CommandItem.ID commandID)
        {
            return GetCommand<TResult>(type, commandID, default(TResult)!);
        }

        /// <summary>
        /// Waits twice, each time with the full timeout: first for the result-ready event, then for
        /// completion, so a 1000 ms timeout can block for about 2000 ms. The value is returned only
        /// when both waits succeed; otherwise defaultValue is returned.
        /// </summary>
        public TResult GetCommand<TResult>(CommandItem.Attribute type, CommandItem.ID commandID, int millisecondsTimeout, TResult defaultValue)
        {
            CommandAttribute = type;
            CommandID = commandID;
            if (BaseConstApi.CheckInstance(Sensor))
            {
                AddList(this, ref m_ListData);
                Start();

                if (WaitOneForGet(millisecondsTimeout))
                {
                    var value = GetResult<TResult>(defaultValue);
                    if (!WaitOne(millisecondsTimeout))
                    {
                        return defaultValue;
                    }
                    return value;
                }

            }
            return defaultValue;
        }

        /// <summary>
        /// Same as WaitOne but on AutoResetEventForGet, which DoInThread sets only after storing
        /// the get result.
        /// </summary>
        Boolean WaitOneForGet(int millisecondsTimeout)
        {
            AutoResetEvent? e1 = AutoResetEventForGet;
            AutoResetEvent? e2 = AutoResetEventBlock;
            return WaitOne(millisecondsTimeout, ref e1, ref e2, string.Empty);
        }

        public TResult GetCommand<TResult>(TResult defaultValue)
        {
            return GetCommand<TResult>(CommandItem.Attribute.Normal, CommandItem.ID.None, defaultValue);
        }

        public TResult GetCommand<TResult>()
        {
            return GetCommand<TResult>(default(TResult)!);
        }

        public TResult GetInput<TResult>()
        {
            return GetInput<TResult>(default(TResult)!);
        }

        /// <summary>
        /// A null input yields defaultValue; a non-null input of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public TResult GetInput<TResult>(TResult defaultValue)
        {
            if (ObjectInput == null)
            {
                return defaultValue;
            }
            return (TResult)ObjectInput;
        }

        /// <summary>
        /// Same rule as GetInput, applied to the stored get result.
        /// </summary>
        public TResult GetResult<TResult>(TResult defaultValue)
        {
            if (ObjectResult == null)
            {
                return defaultValue;
            }
            return (TResult)ObjectResult;
        }

        /// <summary>
        /// Replaces the result only when one is already stored; while ObjectResult is null the call
        /// changes nothing.
        /// </summary>
        public void SetResult<TResult>(TResult value)
        {
            if (ObjectResult != null)
            {
                ObjectResult = value;
            }
        }

        /// <summary>
        /// A null list or an out-of-range index returns false without removing anything; only the
        /// removal itself runs under lockObject.
        /// </summary>
        public static bool RemoveList(int index, ref List<CommandItem> list)
        {
            if (list != null && 0 <= index && index < list.Count)
            {
                lock (lockObject)
                {
                    list.RemoveAt(index);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exposes the live shared queue itself, so CommandThread's Clear calls act directly on the
        /// queue producers add to.
        /// </summary>
        public static List<CommandItem>? ListData
        {
            get
            {
                return m_ListData;
            }
            set
            {
                m_ListData = value;
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an index outside the list, which CommandThread
        /// relies on to detect an empty queue.
        /// </summary>
        public static CommandItem? GetCommandItem(int index, List<CommandItem> list)
        {
            if (list != null && 0 <= index && index < list.Count)
            {
                return list[index];
            }
            return null;
        }

        /// <summary>
        /// Like SetFunction, plus an extra Feature value that the delegate can read back with
        /// GetFeature.
        /// </summary>
        public void SetFunction2<T,TT>(Brimeto.Ssi.ISensor? sensor, T feature, TT input, Func<CommandItem, bool> function, Object? callback = null)
        {
            Sensor = sensor;
            Feature = feature;
            ObjectInput = input;
            Callback = callback;
            OnSetFunction = function;
        }

        /// <summary>
        /// Get-style setup with a Feature and no input; ObjectInput and Callback keep their earlier
        /// values.
        /// </summary>
        public void GetFunction2<T>(Brimeto.Ssi.ISensor? sensor,T feature, Func<CommandItem, Object?> function)
        {
            Sensor = sensor;
            Feature = feature;
            OnGetFunction = function;
        }

        /// <summary>
        /// Get-style setup with both a Feature and an input; Callback is left unchanged.
        /// </summary>
        public void GetFunction2<T, TT>(Brimeto.Ssi.ISensor? sensor, T feature, TT input, Func<CommandItem, object?> function)
        {
            Sensor = sensor;
            Feature = feature;
            ObjectInput = input;
            OnGetFunction = function;
        }

        /// <summary>
        /// Cast rules match GetInput: null gives defaultValue and a wrong type throws.
        /// </summary>
        public TTT GetFeature<TTT>(TTT defaultValue)
        {
            if (Feature == null)
            {
                return defaultValue;
            }
            return (TTT)Feature;
        }

        public TTT GetFeature<TTT>()
        {
            return GetFeature<TTT>(default(TTT)!);
        }
    }
}
