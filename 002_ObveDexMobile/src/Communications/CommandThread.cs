/*
 * Runs one background worker that drains the shared CommandItem queue, executing at most one
 * normal command per wake-up and handling Begin/End groups specially. Producers wake it through
 * the static AutoResetEvent after queuing, and the worker re-signals itself while work remains.
 * Between a Begin and the End with the same CommandID, other queued set commands are cancelled and
 * either parked on a delay list or dropped. Once the group closes, the delay list is served ahead
 * of the main queue. A failed command while the sensor is not connected clears the queue, stops
 * the loop and raises ConnectionChange with ConnectionFailed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Brimeto.Ssi.Connection;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Communications
{
    static class CommandThread
    {
        /// <summary>
        /// Identity of the current worker. The loop runs only while this still refers to it, so
        /// clearing or replacing it ends an older loop at its next check.
        /// </summary>
        static Thread? m_Thread;
        /// <summary>
        /// Set by Abort and by lost-connection handling to end the loop.
        /// </summary>
        static bool m_ThreadStop;

        /// <summary>
        /// Event which is trigged when connection is changed.
        /// </summary>
        public static EventHandler<ConnectionStateChangedEventArgs>? ConnectionChange;
        static AutoResetEvent? m_AutoResetEvent;

        /// <summary>
        /// Event which wakes up the thread.
        /// </summary>
        public static AutoResetEvent? AutoResetEvent
        {
            get
            {
                return m_AutoResetEvent;
            }
            set
            {
                m_AutoResetEvent = value;
            }
        }

        /// <summary>
        /// Start thread.
        /// </summary>
        public static void Start()
        {
            // Calling Start while a worker exists only clears the stop flag and any pending
            // signal; no second thread is created.
            m_ThreadStop = false;

            if (AutoResetEvent == null)
            {
                AutoResetEvent = new AutoResetEvent(false);
            }
            // A wake-up signalled before Start is discarded here, so items queued earlier wait for
            // the next signal.
            AutoResetEvent.Reset();
            if (m_Thread == null)
            {
                // Background thread, so it does not keep the process alive.
                m_Thread = new Thread(CommandThreadMain);
                m_Thread.IsBackground = true;
                m_Thread.Priority = ThreadPriority.Normal;
                m_Thread.Start();
            }
        }

        /// <summary>
        /// Abort the thread.
        /// </summary>
        public static void Abort()
        {
            try
            {
                // Clears the queue before stopping; setting m_Thread to null makes the running
                // loop fail its condition at the next check.
                CommandItem.ListData.Clear();
                m_ThreadStop = true;
                if (m_Thread != null)
                {
                    m_Thread = null;
                }
                if(AutoResetEvent != null)
                {
                    AutoResetEvent.Close();
                    AutoResetEvent = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Main method of thread.
        /// </summary>
        static void CommandThreadMain()
        {
            try
            {
                // The sensor is captured once when the thread starts, the SensorDataTS one first
                // with SensorDataGNSS as fallback; DoInThread does nothing while it fails the
                // instance check.
                var sensor = SensorDataTS.GetInstance().Sensor;
                if (sensor == null)
                {
                    sensor = SensorDataGNSS.GetInstance().Sensor;
                }
                // Group state persists across wake-ups: nextID holds the Begin command's ID,
                // beginEndFlag marks an open group and beginMeasureFlag an active measurement,
                // while listDelay holds set commands parked during a group.
                var nextID = CommandItem.ID.None;  
                var listDelay = new List<CommandItem>();
                bool beginEndFlag = false;
                bool beginMeasureFlag = false;
                while (!m_ThreadStop && m_Thread == Thread.CurrentThread)
                {
                    AutoResetEvent!.WaitOne();
                    AutoResetEvent.Reset();
                    var list = CommandItem.ListData;
                    DoInThread(sensor, ref list, ref listDelay, ref nextID, ref beginEndFlag,ref beginMeasureFlag);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            finally
            {
                // Cleared only if no newer worker has replaced it, so a later Start can create a
                // fresh thread without disturbing another one.
                if (m_Thread == Thread.CurrentThread)
                {
                    m_Thread = null;
                }
            }
        }

        static bool DoInThread(Brimeto.Ssi.ISensor? sensor, ref List<CommandItem> list, ref List<CommandItem> listDelay, ref CommandItem.ID nextID, ref bool beginEndFlag,ref bool beginMeasureFlag)
        {
            // Returns false and does nothing when the captured sensor fails the instance check or
            // the queue is null.
            if (BaseConstApi.CheckInstance(sensor) && list != null)
            {
                WriteLineFunctions("遅延:", listDelay);
                WriteLineFunctions("配列:", list);
                if (beginEndFlag)
                {
                    // index stays 0 because every branch removes the head item, so the loop always
                    // looks at the new head. The loop runs once for each item present when the
                    // pass starts.
                    int index = 0;
                    for (int i = list.Count; i > 0; i--)
                    {
                        var data = CommandItem.GetCommandItem(index, list);
                        if (data != null)
                        {
                            //Function of get only.
                            if (data.OnGetFunction != null)
                            {
                                // A get command with the group's ID is released without running;
                                // any other get command is executed even while the group is open.
                                if (data.CommandID == nextID)
                                {
                                    data.CancelInThread();
                                }
                                else if (!data.DoInThread())
                                {
                                    // A failure stops the worker only when the connection is gone;
                                    // otherwise the item is removed and the pass continues.
                                    if (BaseConstApi.Sensor!.ConnectionState != ConnectionState.Connected)
                                    {
                                        CommandItem.ListData.Clear();
                                        m_ThreadStop = true;
                                        ConnectionChange?.Invoke(null, new ConnectionStateChangedEventArgs(null, ConnectionState.ConnectionFailed));
                                        Thread.Sleep(1);
                                        return false;
                                    }
                                }
                                CommandItem.RemoveList(index, ref list);
                            }
                            //Function of set only.
                            else if (data.OnSetFunction != null)
                            {
                                // Only an End whose ID matches the Begin closes the group; any
                                // other set command, including an End with a different ID, falls
                                // to the cancel branch below.
                                if(data.CommandAttribute == CommandItem.Attribute.End && data.CommandID == nextID)
                                {
                                    var flag =  data.DoInThread();
                                    if (!flag)
                                    {
                                        if (BaseConstApi.Sensor!.ConnectionState != ConnectionState.Connected)
                                        {
                                            CommandItem.ListData.Clear();
                                            m_ThreadStop = true;
                                            ConnectionChange?.Invoke(null, new ConnectionStateChangedEventArgs(null, ConnectionState.ConnectionFailed));
                                            Thread.Sleep(1);
                                            return false;
                                        }
                                    }
                                    CommandItem.RemoveList(index, ref list);
                                    beginEndFlag = false;
                                    nextID = CommandItem.ID.None;
                                    // A failed StartSurvey end empties the queue and raises
                                    // ConnectionChange with Connected rather than
                                    // ConnectionFailed.
                                    if (!flag && data.CommandID == CommandItem.ID.StartSurvey)
                                    {
                                        //Failed StartSurvey.
                                        CommandItem.ListData.Clear();
                                        AutoResetEvent!.Set();
                                        ConnectionChange?.Invoke(null, new ConnectionStateChangedEventArgs(null, ConnectionState.Connected));
                                        return false;
                                    }
                                    // After the End the thread wakes itself for the next pass and
                                    // leaves group mode, so later items run in normal mode.
                                    if (list.Count == 0)
                                    {
                                        AutoResetEvent!.Set();
                                        break;
                                    }
                                    AutoResetEvent!.Set();
                                    break;
                                }
                                else
                                {
                                    // The waiting caller is released first, so its SetCommand
                                    // returns true even though the command may run later from the
                                    // delay list or never.
                                    data.CancelInThread();
                                    // Example: with a group opened by Begin Turn, a queued Search
                                    // is cancelled and kept because Search differs from Turn, then
                                    // runs from listDelay after End Turn closes the group; a
                                    // queued JoystickStart is dropped.
                                    if (IsAddDelayList(data, nextID))
                                    {
                                        listDelay.Add(data);
                                        WriteLineDelay("遅延登録", data);
                                    }
                                    else
                                    {
                                        WriteLineDelay("破棄処理", data);
                                    }
                                    CommandItem.RemoveList(index, ref list);
                                }
                            }
                        }
                    }
                }
                else
                {
                    int index = 0;
                    // Outside a group exactly one item runs per pass, taken from the delay list
                    // when it has any and otherwise from the main queue; the pass re-signals
                    // itself only while the list it used still holds items.
                    if (DoInThread_Normal(index, ref listDelay, ref beginEndFlag, ref nextID, ref beginMeasureFlag))
                    {
                        if (listDelay.Count > 0)
                        {
                            AutoResetEvent!.Set();
                        }
                        return true;
                    }
                    if (DoInThread_Normal(index, ref list, ref beginEndFlag, ref nextID, ref beginMeasureFlag))
                    {
                        if (list.Count > 0)
                        {
                            AutoResetEvent!.Set();
                        }
                        return true;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs or skips the item at index, always 0 from callers, and removes it. Returns false
        /// for an empty list and for the two failure exits that clear the queue.
        /// </summary>
        static bool DoInThread_Normal(int index, ref List<CommandItem> list, ref bool beginEndFlag, ref CommandItem.ID nextID,ref bool beginMeasureFlag)
        {
            var data = CommandItem.GetCommandItem(index, list);
            bool flagTimeOut = false;
            if (data != null)
            {
                // A Begin set command opens a group, so later passes take the group branch until
                // the End with this ID runs; the Begin itself still runs below.
                if (data.OnSetFunction != null && data.CommandAttribute == CommandItem.Attribute.Begin)
                {
                    beginEndFlag = true;
                    nextID = data.CommandID;
                }
                // beginMeasureFlag is raised by MeasureStart and lowered only by MeasureCancel.
                if (data.OnSetFunction != null && data.CommandAttribute == CommandItem.Attribute.Normal && data.CommandID == CommandItem.ID.MeasureStart)
                {
                    beginMeasureFlag = true;
                }
                if (data.OnSetFunction != null && data.CommandAttribute == CommandItem.Attribute.Normal && data.CommandID == CommandItem.ID.MeasureCancel)
                {
                    beginMeasureFlag = false;
                }
                // While a measurement is active, UpdateDisplay is released without calling its
                // delegate, and flagTimeOut stops the normal run below.
                if (data.OnSetFunction != null && data.CommandAttribute == CommandItem.Attribute.Normal && data.CommandID == CommandItem.ID.UpdateDisplay && beginMeasureFlag)
                {
                    flagTimeOut = true;
                    data.DoInThread(false);
                }
                if (!flagTimeOut && !data.DoInThread())
                {
                    // A Begin that fails does not leave the group open.
                    if (data.CommandAttribute == CommandItem.Attribute.Begin)
                    {
                        beginEndFlag = false;
                    }
                    // This check comes before the connection check, so a failed StartSurvey
                    // empties both lists and reports Connected even when the link is down.
                    if (data.CommandID == CommandItem.ID.StartSurvey)
                    {
                        //Failed StartSurvey.
                        list.Clear();
                        CommandItem.ListData.Clear();
                        AutoResetEvent!.Set();
                        ConnectionChange?.Invoke(null, new ConnectionStateChangedEventArgs(null, ConnectionState.Connected));
                        return false;
                    }
                    if (BaseConstApi.Sensor!.ConnectionState != ConnectionState.Connected)
                    {
                        CommandItem.ListData.Clear();
                        m_ThreadStop = true;
                        ConnectionChange?.Invoke(null, new ConnectionStateChangedEventArgs(null, ConnectionState.ConnectionFailed));
                        Thread.Sleep(1);
                        return false;
                    }
                   
                }
                // A failed command on a sensor that is still connected is removed just like a
                // successful one.
                CommandItem.RemoveList(index, ref list);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides what happens to a set command cancelled during a group: true parks it on the
        /// delay list to run after the group, and false drops it. Get commands and null give false.
        /// JoystickStart, JoystickStop and TrackingStart are dropped, while Reticle,
        /// StartPositioning and Video are kept even if they share the group's ID. Any other command
        /// is kept unless its ID equals nextID.
        /// </summary>
        static bool IsAddDelayList(CommandItem? data, CommandItem.ID nextID)
        {
            if (data != null)
            {
                if(data.OnSetFunction != null)
                {
                    if (data.CommandID == CommandItem.ID.JoystickStart
                        || data.CommandID == CommandItem.ID.JoystickStop)
                    {
                        return false;
                    }
                    if (data.CommandID == CommandItem.ID.Reticle)
                    {
                        return true;
                    }
                    if (data.CommandID == CommandItem.ID.TrackingStart)
                    {
                        return false;
                    }
                    if (data.CommandID == CommandItem.ID.StartPositioning)
                    {
                        return true;
                    }
                    if (data.CommandID == CommandItem.ID.Video)
                    {
                        return true;
                    }
                    return data.CommandID != nextID;
                }
            }
            return false;
        }

        static bool WriteLineFunctions(string input, List<CommandItem> list)
        {
            return false;
        }
        static bool WriteLineDelay(string input, CommandItem data)
        {
            return false;
        }
    }
}
