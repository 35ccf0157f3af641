/*
 * Controls a surveying instrument over a serial port by exchanging text commands that end in CRLF
 * and may carry a two-hex-digit checksum. Each command is answered either by a reply line or by a
 * single ACK byte. Initialize starts two threads: one polls angles and one listens for remote
 * "*RCA" lines. MeasureStartDist adds a third thread that reads distance lines until an average is
 * complete or a stop is requested, and Release ends all of them. The threads share the port
 * through scopedLockField, and the measured values sit in base-class fields guarded by
 * fieldSycObject. The RemoteCommandBlock and RemoteMeasureStart flags stop the listener from
 * reading lines meant for command exchanges or measurements.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Threading;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System.Collections.Generic;

namespace ObveDex.Mobile.Communications.TSControlDR
{
    /// <summary>
    /// Class of the measurement equipment is Sokkia.
    /// </summary>
    public class TSRemoteSokkia : TSRemoteBase
    {
        #region Constant items

        /// <summary>Acquisition interval of angle information</summary>
        private const int UpdateAngInterval = 500;

        /// <summary>Prescribed value of timeout</summary>
        private const int DefaultBaseTimeout = 2000;

        /// <summary>Timeout of response of the distance data</summary>
        private const int TimeoutForDistData = 60000;

        /// <summary>Timeout of response of the angle data</summary>
        private const int TimeoutForAngleData = 2000;

        /// <summary>Timeout of read of the line</summary>
        private const int TimeoutForReadLine = 500;

        #endregion
        #region Constant items that correspond to communication directive

        /// <summary>Response code to show success</summary>
        private const char ACK_CODE = (char)0x06;

        /// <summary>If the checksum is different, answer NAK to ST, and ST will also send the defect data again. </summary>
        private const char NAK_CODE = (char)0x15;

        /// <summary>Acquisition command of instrument constant and installed condition</summary>
        private const string GetInstrumentParamCmd = "A";

        /// <summary>Acquisition command of measurement conditions</summary>
        private const string GetMeasureParamCmd = "B";

        /// <summary>Setting command of measurement conditions</summary>
        private const string SetMeasureParamCmd = "/B";

        /// <summary>Acquisition command of prism type which is used as output</summary>
        private const string GetTargetCmd = "C";

        /// <summary>Setting command of prism type which is used as output</summary>
        private const string SetTargetCmd = "/C";

        /// <summary>Starting command of angle measurement</summary>
        private const char MeasureStartAngleCmd = (char)0x00;

        /// <summary>starting command of distance measurement</summary>
        private const char MeasureStartDistCmd = (char)0x11;

        /// <summary>Stopping command of distance measurement</summary>
        private const char MeasureStopDistCmd = (char)0x12;

        /// <summary>Setting command of HA</summary>
        private const string SetHAngleCmd = "/Dc";

        /// <summary>Acquisition command of tracing distance</summary>
        private const string MeasureTrackingCmd = "Xe";

        /// <summary>Acquisition command of normal distance</summary>
        private const string MeasureNormalCmd = "Xd";

        /// <summary>Acquisition command of accurate distance</summary>
        private const string MeasureAccurateCmd = "Xb";

        /// <summary>Rotation command</summary>
        private const string RotateCmd = "*DHA";

        #endregion
        #region variables

        /// <summary>A thread to do polling of the angle data</summary>
        private Thread anglePollingThreadField = null;

        /// <summary>Thread that do measurement of the distance</summary>
        private Thread measureThreadField = null;

        /// <summary>flag of stopping measurement</summary>
        private bool measureStopField = false;

        /// <summary>Whether to end updating of the angle data.</summary>
        private bool endAngleUpdateField = false;

        /// <summary>
        /// ReadyWaitTime is the base for several derived waits. It gives the 2500 ms thread joins
        /// in Release (with the 500 ms interval added), the 1000 ms ACK timeout during
        /// MeasureStart, the 200 ms wait slices in WaitDistanceData and the 400 ms value passed to
        /// DiffMilliseconds.
        /// </summary>
        private const int ReadyWaitTime = 2000;

        /// <summary>Timeout of the response</summary>
        private int TimeoutForResponse = 2000;

        /// <summary>Timeout of the data</summary>
        private int TimeoutForData = 2000;

        /// <summary>Timeout of the target type</summary>
        private int TimeoutForTargetType = 2000;

        /// <summary>Event of received data of serial port</summary>
        private AutoResetEvent receivedDataEventField =  new AutoResetEvent(false);

        /// <summary>Event to end thread of polling of the angle data</summary>
        private AutoResetEvent releaseEventField = new AutoResetEvent(false);

        /// <summary>
        /// Taken around send-then-read sequences on the port by callers, the polling thread, the
        /// measurement thread and the remote-command listener, so one thread's reply is not
        /// consumed by another between the send and the read. Adding and removing DataReceived
        /// handlers also happens under it.
        /// </summary>
        private object scopedLockField = new object();

        /// <summary>Event to stop polling of the angle data once</summary>
        private ManualResetEvent angleDataReadyField = new ManualResetEvent(false);
        /// <summary>
        /// While false, SetTargetType sends nothing and reports success. GetTargetType clears it
        /// when the C reply does not match its pattern or an exception occurs, and
        /// SynchronizeSettings sets it again when asked to initialize the instrument.
        /// </summary>
        private bool InstrumentModel = true;// A-B∔A-C for to first Communication or after Power-Off.

        /// <summary>Thread that receives the remote command.</summary>
        Thread m_RemoteCommand = null;
        /// <summary>
        /// Wakes the remote-command listener. commObjectField_DataReceivedEx sets it on incoming
        /// data while RemoteMeasureStart is false. Release sets it after raising
        /// endRemoteCommandField so that the blocked WaitOne returns and the loop can exit.
        /// </summary>
        AutoResetEvent m_RemoteCommandEvent =  new AutoResetEvent(false);

        /// <summary>Whether to end the thread that receives the remote command.</summary>
        private bool endRemoteCommandField = false;
        /// <summary>
        /// Number of readings accepted in the current measurement. MeasureStart resets it to 0, and
        /// WaitDistanceData compares it with averageCountField to decide when averaging is
        /// complete.
        /// </summary>
        int currentMsrRestField = 0;

        /// <summary>
        /// A ManualResetEvent, so it stays signalled once set. WaitDistanceData tests it with a
        /// zero timeout on every pass, and EndDistanceThread resets it after the join so that a
        /// newly started measurement thread does not leave its loop at once.
        /// </summary>
        ManualResetEvent releaseDistanceThreadEventField = new ManualResetEvent(false);
        /// <summary>
        /// Upper bound in milliseconds that EndDistanceThread waits for the measurement thread
        /// before dropping its reference to it.
        /// </summary>
        private const int ThreadAbortTime = 2000;

        /// <summary>Count of average</summary>
        int currentAveCountField = 1;

        /// <summary>Total of measurement data</summary>
        Distance currentMsrSumField = 0;

        #endregion
        #region initialization method

        /// <summary>
        /// Constructor
        /// </summary>
        public  TSRemoteSokkia()
        {
            // These base-class fields are used later. Initialize copies BaseTimeout into
            // TimeoutForResponse and TimeoutForData, and PollingAngleData waits
            // angleUpdateIntervalField between polls.
            baseTimeoutField = DefaultBaseTimeout;
            angleUpdateIntervalField = UpdateAngInterval;
        }

        /// <summary>
        /// Write log.
        /// </summary>
        /// <param name="text">Log text</param>
        private void WriteLog(string text)
        {
        }
        /// <summary>
        /// Initialization
        /// </summary>
        protected override bool Initialize()
        {
            // Both timeouts follow the base timeout here. MeasureStart later lowers
            // TimeoutForResponse during its start sequence and then sets it to DefaultBaseTimeout,
            // not back to this value.
            TimeoutForResponse = BaseTimeout;
            TimeoutForData = BaseTimeout;

            // The events and the end flag are reset before the thread starts, so a Set or a true
            // left over from a previous Release cannot end the new polling loop on its first pass.
            angleDataReadyField.Reset();
            releaseEventField.Reset();
            endAngleUpdateField = false;

            //Start thread polling of the angle data
            anglePollingThreadField = new Thread(new ThreadStart(PollingAngleData));
            anglePollingThreadField.Start();

            // Any measurement thread from an earlier session is stopped and the release event is
            // reset before the listener starts, so StartMeasureThread later sees a null field and
            // creates a fresh thread.
            EndDistanceThread();
            // This thread runs until Release sets endRemoteCommandField and signals its event.
            endRemoteCommandField = false;
            m_RemoteCommand = new Thread(RemoteCacherCommandReceived);
            m_RemoteCommand.Start();

            return true;
        }

        /// <summary>
        /// Equipment connection confirmation
        /// </summary>
        protected override bool CheckConnect()
        {
            // Queries the instrument information once. If that fails and RetryConnect is true, it
            // tries exactly one more time, and a true result from either attempt counts as
            // connected.
            return GetInstrumentInfo() || (RetryConnect && GetInstrumentInfo());
        }

        /// <summary>
        /// Synchronization of setting
        /// </summary>
        public override bool SynchronizeSettings(bool initInstrument, bool mode)
        {
            // A-B
            Distance dataA = GetPrismConst();
            // An empty value means the B reply timed out, did not match its pattern or failed the
            // checksum rule. Synchronization then stops without changing either side.
            if (!dataA.HasValue)
            {
                return(false);
            }

            // A-C
            TsMsrTargetType dataC = GetTargetType();
            // GetTargetType returns -1 cast to the enum only on a checksum-rule failure. An
            // unmatched reply or an exception returns TARGET_PR and clears InstrumentModel
            // instead, so synchronization continues in those cases.
            if (dataC == (TsMsrTargetType)(-1))
            {
                return (false);
            }

            // Instrument Initialization
            if(initInstrument == true)
            {
                // This runs after GetTargetType, so a flag cleared by this call's own failed C
                // read is set back when initialization is requested.
                InstrumentModel = true;
            }

            // The application's current values. They are compared with the instrument's, using
            // EPSILON as the tolerance for the prism constant and exact equality for the target
            // type.
            Distance opedbl = PrismConst;
            TsMsrTargetType opemode = TargetType;

            // The user is consulted only when at least one value differs. When both match, the
            // method returns true without sending anything.
            if (Math.Abs(opedbl - dataA) > EPSILON || opemode != dataC)
            {
                // Only the differing items are recorded, each with the application value and the
                // instrument value, for the base-class confirmation in DoYouSetValuesInTS.
                DoYouSetData setdata = new DoYouSetData();

                // A-B
                if (Math.Abs(opedbl - dataA) > EPSILON) setdata.SetPrismConst(opedbl, dataA);
                // A-C
                if (opemode != dataC) setdata.SetTargetType(opemode, dataC);

                // The confirmation decides the direction of the synchronization. A refusal returns
                // false and leaves both sides as they were.
                if (DoYouSetValuesInTS(setdata))
                {
                    SyncData = setdata;
                    // A true mode forces the values toward the instrument, whatever the
                    // confirmation chose for UseDataRecorder.
                    if (mode == true)
                    {
                        setdata.UseDataRecorder = mode;
                    }

                    if (setdata.UseDataRecorder)
                    {
                        // Only the differing items are written. Each write failure returns false
                        // at once, so the prism constant may already have been changed on the
                        // instrument when the target-type write fails.
                        if (Math.Abs(opedbl - dataA) > EPSILON && !SetPrismConst())
                        {
                            return false;
                        }

                        if (opemode != dataC && !SetTargetType(opemode))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // In the other direction nothing is sent: the instrument's values are
                        // adopted locally.
                        PrismConst = dataA;
                        TargetType = dataC;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Release
        /// </summary>
        public override void Release()
        {
            // The base class is released first, and then the three threads of this class are
            // stopped.
            base.Release();

            //End thread of polling of the angle data
            endAngleUpdateField = true;
            // Setting releaseEventField makes the interval wait in PollingAngleData return true at
            // once instead of after up to 500 ms, so the loop exits without sending another poll.
            releaseEventField.Set();
            if (measureThreadField != null)
            {
                // The measurement thread gets only 500 ms here. EndDistanceThread below signals it
                // through its own event and waits up to 2000 ms more.
                measureThreadField.Join(UpdateAngInterval);
            }

            if (anglePollingThreadField != null)
            {
                // The 2500 ms budget covers a poll already in progress, whose angle reply may take
                // up to the 2000 ms TimeoutForAngleData plus the interval.
                anglePollingThreadField.Join(ReadyWaitTime + UpdateAngInterval);
            }
            // The flag must be set before the event, so that the woken listener sees it on its
            // check after WaitOne and breaks instead of reading the port.
            endRemoteCommandField = true;
            if (m_RemoteCommand != null)
            {
                m_RemoteCommandEvent.Set();
                m_RemoteCommand.Join(ReadyWaitTime + UpdateAngInterval);
                // Cleared so that the next Initialize creates a new listener thread.
                m_RemoteCommand = null;
            }
            EndDistanceThread();

            measureThreadField = null;
            anglePollingThreadField = null;

            // The flag and the event are restored only after the threads are gone, so that the
            // next Initialize starts from the same state as construction.
            endAngleUpdateField = false;
            releaseEventField.Reset();
        }

        #endregion

        #region Equipment control command

        /// <summary>
        /// Turn instrument to specified HA
        /// </summary>
        public override bool SetHAngle(Angle ha)
        {
            try
            {
                // get a original value of HA from station data.
                lock (fieldSycObject){
                    // Callers give HA in the station frame. Subtracting the station offset gives
                    // the instrument's own reading, which is the reverse of the addition in
                    // PollingAngleDataMain. For example, a requested 5° with a 10° offset becomes
                    // 5° − 10° before Normalization.
                    if (haOffsetStationField.HasValue)
                    {
                        ha = (ha - haOffsetStationField).Normalization();
                    }
                }

                lock (scopedLockField)
                {
                    // Stale bytes are dropped so that the byte read after sending is the reply to
                    // this command.
                    DiscardInBuffer();
                    //Send HA as Sokkia format

                    string  strHano = ha.ToString("%d.%m%s");
                    string  strSpace = " ";

                    // Builds "/Dc <angle>". The slash form matches CreateSendMessage's pattern, so
                    // a checksum is appended when checksums are enabled.
                    string snd_command = CreateSendMessage(SetHAngleCmd + strSpace + strHano);

                    // With mode false the command is tried up to three times, and a missing ACK
                    // gives false rather than an exception.
                    if (SendRecvACKCommand(snd_command, false))
                        return true;
                }
            }
            catch (TimeoutException)
            {
                WriteLog("TSRemoteSokkia::SetHAngle() [TimeoutException].");
            }
            catch (Exception ex)
            {
                WriteLog("TSRemoteSokkia::SetHAngle() [Exception] Exception Message = " + ex.Message);
            }

            //SetDR timeout or exception
            return false;
        }

        /// <summary>
        /// Start distance measurement
        /// </summary>
        public override bool MeasureStartDist(TsMsrMode msrMode)
        {
            if (MeasureDistStatus.Measuring)
            {
                // A measurement still running is stopped first, which waits for its thread to
                // finish.
                MeasureStopDist();
            }

            lock (fieldSycObject)
            {
                // Cleared so that no average from a previous run is reported before this run
                // completes one.
                measureDistDataField.aveSD = Distance.DataEmpty;
            }

            if (TargetPrism)
            {
                // With a prism target, the prism constant and prism type are written to the
                // instrument before each start, and either failure aborts the start.
                if (!SetPrismConst())
                {
                    return false;
                }

                if (!SetTargetType(TargetType))
                {
                    return false;
                }
            }

            // Makes sure measureThreadField is null and the release event is reset, because
            // StartMeasureThread creates a thread only when the field is null.
            EndDistanceThread();

            // MeasureStart reports its failures through OnInvalidOperation and the flags it
            // clears, not through a return value.
            MeasureStart(msrMode);

            return true;
        }

        /// <summary>
        /// Stop distance measurement
        /// </summary>
        public override bool MeasureStopDist()
        {
            if (MeasureDistStatus.Measuring)
            {
                // The stop flag is set before the waits are signalled, because WaitDistanceData
                // checks measureStopField after a line that fails to parse.
                measureStopField = true;
                if (receivedDataEventField != null)
                {
                    // Wakes any wait on the received-data event so the waiting code re-checks its
                    // exit conditions.
                    receivedDataEventField.Set();
                }
                if (measureThreadField != null)
                {
                    releaseDistanceThreadEventField.Set();
                    // This Join has no timeout. WaitDistanceData checks the release event on every
                    // pass, waiting at most 200 ms for data plus the time of any read already in
                    // progress.
                    measureThreadField.Join();
                }

                EndDistanceThread();

                // After the thread has ended, the stop command 0x12 is sent again from here, and
                // only a successful write reports StopMsr.
                string cmd = CreateSendMessage(MeasureStopDistCmd.ToString());

                if (SendCommand(cmd))
                {
                    OnMsrDistChanged(MsrDistEventType.StopMsr);
                    
                    return true;
                }
                else
                {
                    OnInvalidOperation();
                    return false;
                }
            }

            // When no measurement is running, this returns true without sending anything.
            return true;
        }

        /// <summary>
        /// Send user command
        /// </summary>
        public override void  SendUserCommand(string command)
        {
            // The text is sent with CRLF, and with a checksum only under CreateSendMessage's
            // rules. No reply is read.
            SendCommand(CreateSendMessage(command));
        }
        /// <summary>
        /// Register the received data event of serial port.
        /// </summary>
        /// <param name="hander">The received data event</param>
        public void RegistDataReceivedEventHandler(SerialDataReceivedEventHandler hander)
        {
            lock (scopedLockField)
            {
                // The handler is added under the port lock so that it does not race with the
                // handlers that the measurement and listener threads add and remove.
                commObjectField.DataReceived += hander;
            }
        }

        /// <summary>
        /// Release the received data event of serial port.
        /// </summary>
        /// <param name="hander">The received data event</param>
        public void ReleaseDataReceivedEventHander(SerialDataReceivedEventHandler hander)
        {
            lock (scopedLockField)
            {
                commObjectField.DataReceived -= hander;
            }
        }

        #endregion
        #region Main processing of polling

        /// <summary>
        /// Polling thread of the angle data
        /// </summary>
        private void PollingAngleData()
        {
            while (!endAngleUpdateField)
            {
                // Each pass first waits one interval. A signal on releaseEventField during that
                // wait ends the thread at once.
                if (releaseEventField.WaitOne(angleUpdateIntervalField, false))
                {
                    break;
                }

                bool msrState;
                lock (fieldSycObject)
                {
                    // The state is read once under the data lock. While a distance measurement
                    // runs, the measurement thread owns the port traffic and updates the angles
                    // itself, so polling pauses.
                    msrState = measureDistStatusField.Measuring;
                }

                if (!msrState && angleUpdateEnabledField)
                {
                    lock (scopedLockField)
                    {
                        try
                        {
                            if (commObjectField == null)
                            {
                                // Thrown inside this try, so a missing port only causes this poll
                                // to be logged and skipped.
                                throw new InvalidOperationException();
                            }

                            DiscardInBuffer();

                            //Sokkiaの場合
                            string cmd = CreateSendMessage(MeasureStartAngleCmd.ToString());
                            // Waits up to 2000 ms for the reply line. With mode false no exception
                            // escapes, and an empty string means no reply came.
                            string res = SendRecvCommand(cmd, false, TimeoutForAngleData);

                            if (res != string.Empty)
                            {
                                PollingAngleDataMain(res);
                            }
                        }
                        catch (TimeoutException)
                        {
                            WriteLog("TSRemoteSokkia::PollingAngleData() [TimeoutException]");
                        }
                        catch (Exception ex)
                        {
                            WriteLog("TSRemoteSokkia::PollingAngleData() [Exception] Exception Message = " + ex.Message);
                        }
                    }
                }
            }
        }

        private void PollingAngleDataMain(string receivedData)
        {
            // Expects three whitespace-separated fields in the order SD, VA, HA, then an optional
            // two-character checksum after an optional whitespace character.
            Regex vaAndHaRegex = new Regex(@"(?<SD>[^\s]*)[\s](?<VA>[^\s]*)[\s](?<HA>[^\s]*)([\s]?(?<ChkSum>.{2}))?");

            Match vaAndHaMacth = vaAndHaRegex.Match(receivedData);
            if (vaAndHaMacth.Success)
            {
                string VA = vaAndHaMacth.Groups["VA"].Value;
                string HA = vaAndHaMacth.Groups["HA"].Value;
                string SD = vaAndHaMacth.Groups["SD"].Value;
                string ChkSum = vaAndHaMacth.Groups["ChkSum"].Value;

                // The angles are converted before the checksum check. A field shorter than three
                // characters makes ConvertToAngle throw, and PollingAngleData's catch handles
                // that.
                Angle VAAngle = ConvertToAngle(VA);
                Angle HAAngle = ConvertToAngle(HA);
                if (!CheckCkS(VA, HA, SD, ChkSum))
                {
                    // When the checksum rule fails, the stored angles stay unchanged and no event
                    // is raised.
                    return;
                }

                bool updateFlag = false;

                lock (fieldSycObject)
                {
                    //Revision and unification of HA
                    if (haOffsetStationField.HasValue)
                    {
                        // The station offset is added so that stored and reported HA are in the
                        // station frame, matching the subtraction in SetHAngle.
                        HAAngle = (HAAngle + haOffsetStationField).Normalization();
                    }
                    //A null check of VA value
                    if (measureAngleDataField.VA != VAAngle || measureAngleDataField.HA != HAAngle)
                    {
                        //Correspond to the fact that it is to the Angle.Empty even if it is written in Like "E000" at the time of no data. //By A
                        measureAngleDataField.VA = VAAngle;
                        measureAngleDataField.HA = HAAngle;

                        // Only a changed VA or HA raises OnAngleChanged, so identical repeated
                        // polls do not notify listeners.
                        updateFlag = true;
                    }
                }

                // Set on every reply that parses and passes the checksum rule, whether or not the
                // values changed.
                angleDataReadyField.Set();

                if (updateFlag)
                {
                    // Raised after the data lock is released, so handlers can read the angle data
                    // without blocking on fieldSycObject.
                    OnAngleChanged();
                }
                angleGetField = true;
            }
            else
            {
                WriteLog("TSRemoteSokkia::PollingAngleData() [Error] Matching NG");
            }
        }

        /// <summary>
        /// Matching of checksum
        /// </summary>
        private bool CheckCkS(string vaString, string haString, string sdString, string chkSum)
        {
            bool result = true;

            // With checksums on, the sum covers "SD VA HA " including the trailing space, and a
            // missing checksum fails. With checksums off, any checksum present fails instead.
            if (ChecksumEnabled)
            {
                //Calculate whether it is normal
                string RecvStr = sdString + " " + vaString + " " + haString + " ";

                //A comparison of checksum
                //Checksum of the acquisition data is a blank, too. The error may be possible, except for them and data  
                if ((chkSum == string.Empty) || (CalcCkS(RecvStr) != chkSum))
                {
                    result = false;
                }
            }
            else
            {
                if (chkSum != string.Empty)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Main processing of the distance measurement
        /// </summary>
        private void MeasureStart(TsMsrMode msrMode)
        {
            // The whole start sequence holds the port lock. The measurement thread started inside
            // it blocks on the same lock until this method returns.
            lock (scopedLockField)
            {

                try
                {
                    // The ACK timeout is shortened to 1000 ms for the start sequence.
                    TimeoutForResponse = ReadyWaitTime / 2;

                    lock (fieldSycObject)
                    {
                        measureDistStatusField.HasDistData = false;
                        measureStopField = false;

                        // currentAveCountField only decides which start event is raised.
                        // WaitDistanceData reads averageCountField directly when counting
                        // readings.
                        currentAveCountField = AverageCount;
                        currentMsrRestField = 0;
                        currentMsrSumField = 0.0;
                    }

                    if (commObjectField == null)
                    {
                        throw new InvalidOperationException();
                    }

                    // Old input is dropped so that the ACK read next belongs to the mode command.
                    DiscardInBuffer();

                    string cmd = string.Empty;
                    // Accurate, normal and tracing modes map to the commands Xb, Xd and Xe. Any
                    // other mode leaves the command empty.
                    switch (msrMode)
                    {
                        case TsMsrMode.MSR_ACCURATE:
                            cmd = MeasureAccurateCmd;
                            break;
                        case TsMsrMode.MSR_NORMAL:
                            cmd = MeasureNormalCmd;
                            break;
                        case TsMsrMode.MSR_TRACING:
                            cmd = MeasureTrackingCmd;
                            break;

                    }

                    string start_cmd = CreateSendMessage(cmd);

                    if (start_cmd != string.Empty)
                    {

                        // With mode true there is one try, and a missing ACK throws
                        // InvalidOperationException. The catch below clears both flags and raises
                        // OnInvalidOperation.
                        if (!SendRecvACKCommand(start_cmd,true))
                        {
                            return;
                        }

                        // After the mode is accepted, 0x11 starts the measurement. No ACK is
                        // awaited, and the results arrive as lines that the measurement thread
                        // reads.
                        string sd_cmd = CreateSendMessage(MeasureStartDistCmd.ToString());
                        if (!SendCommand(sd_cmd))
                        {
                            return;
                        }
                        // Both flags are set before the thread starts. RemoteMeasureStart stops
                        // DataReceivedEx from waking the listener, and RemoteCommandBlock makes
                        // the listener skip reading, so distance lines reach only the measurement
                        // thread.
                        RemoteMeasureStart = true;
                        RemoteCommandBlock = true;
                        StartMeasureThread();
                        // A count of 0 means tracking: WaitDistanceData keeps taking readings
                        // until it is released or stopped.
                        if (currentAveCountField == 0)
                        {
                            OnMsrDistChanged(MsrDistEventType.StartTrackingMsr);
                        }
                        else
                        {
                            OnMsrDistChanged(msrMode == TsMsrMode.MSR_ACCURATE ? MsrDistEventType.StartAccurateMsr : MsrDistEventType.StartQuickMsr);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // The flags are cleared on every failure path so that the remote-command
                    // listener resumes reading.
                    RemoteCommandBlock = false;
                    RemoteMeasureStart = false;
                    OnInvalidOperation();
                }
                catch (TimeoutException)
                {
                    RemoteCommandBlock = false;
                    RemoteMeasureStart = false;
                    WriteLog("TSRemoteSokkia::MeasureStart() [TimeoutException]");
                }
                catch (Exception ex)
                {
                    RemoteCommandBlock = false;
                    RemoteMeasureStart = false;
                    OnInvalidOperation();
                    WriteLog("TSRemoteSokkia::MeasureStart() [Exception] Exception Messge = " + ex.Message);
                }
                finally
                {
                    // Runs on success and on failure, restoring 2000 ms rather than the
                    // BaseTimeout value set by Initialize.
                    TimeoutForResponse = DefaultBaseTimeout;
                }
            }
        }

        private bool SendMeasureCommand(int timeoutForData)
        {
            SerialDataReceivedEventHandler readFunc = null ;

            try
            {
                string send_cmd = CreateSendMessage(MeasureStartDistCmd.ToString());

                if (!SendCommand(send_cmd))
                {
                    return false;
                }

                readFunc = new SerialDataReceivedEventHandler(commObjectField_DataReceived);
                commObjectField.DataReceived += readFunc;

                receivedDataEventField.WaitOne();
                commObjectField.DataReceived -= readFunc;

                if (measureStopField)
                {
                    return false;
                }

                string data = ReadLine(null, "\r\n", TimeoutForReadLine);

                if (data != string.Empty)
                {
                    data = CheckRemoteData(data);
                    return SetMeasureDataMain(data);
                }

                return false;

            }
            catch (TimeoutException)
            {
                WriteLog("TSRemoteSokkia::SendMeasureCommand() [TimeoutException].");

                List<byte> recBytes = new List<byte>();
                while (commObjectField.BytesToRead > 0)
                {
                    recBytes.Add((byte)commObjectField.ReadByte());
                }
                String value = System.Text.Encoding.ASCII.GetString(recBytes.ToArray(), 0, recBytes.Count);
                WriteLog("TSRemoteSokkia::SendMeasureCommand() [Read] Message = " + value);

            }
            catch (Exception ex)
            {
                WriteLog("TSRemoteSokkia::SendMeasureCommand() [Exception] Exception Message = " + ex.Message);
            }
            finally
            {
                if (readFunc != null)
                {
                    commObjectField.DataReceived -= readFunc;
                }
            }

            return false;
        }

        private bool SetMeasureDataMain(string receivedData)
        {
            // Each field is a run of at least four characters from the class [0-9|E], in the order
            // SD, VA, HA, followed by an optional two-character checksum.
            Regex dataRegex = new Regex(@"(?<SD>[0-9|E]{4,})[\s](?<VA>[0-9|E]{4,})[\s](?<HA>[0-9|E]{4,})([\s]?(?<ChkSum>.{2}))?");

            Match Match = dataRegex.Match(receivedData);

            if (Match.Success)
            {
                string SD = Match.Groups["SD"].Value;
                string VA = Match.Groups["VA"].Value;
                string HA = Match.Groups["HA"].Value;
                string ChkSum = Match.Groups["ChkSum"].Value;

                // Checked before anything is stored, so a reply that fails the checksum rule
                // leaves the previous distance data in place.
                if (!CheckCkS(VA, HA, SD, ChkSum))
                {
                    return false;
                }

                lock (fieldSycObject)
                {
                    //Correspond to the fact that it is to the Angle.Empty even if it is written in Like "E000" at the time of no data. //By A 
                    measureDistDataField.SD = ConvertToDistance(SD);
                    measureDistDataField.VA = ConvertToAngle(VA);
                    measureDistDataField.HA = ConvertToAngle(HA);
                    // HasDistData marks that at least one reading of this measurement has been
                    // stored.
                    measureDistStatusField.HasDistData = true;

                    //Revision and unification of HA
                    if (haOffsetStationField.HasValue)
                    {
                        // The station offset is added, as in angle polling, so distance readings
                        // and polled angles share one HA frame.
                        Angle currentHA = measureDistDataField.HA + haOffsetStationField;
                        measureDistDataField.HA = currentHA.Normalization();
                    }

                    //Update from distance measurement.Angle data。
                    measureAngleDataField.VA = measureDistDataField.VA ;//backUp
                    // The angle data are overwritten from the distance reading because angle
                    // polling is paused while a measurement runs.
                    measureAngleDataField.HA = measureDistDataField.HA ;//backup

                }

                // Both events are raised outside the data lock: the angle change first, then the
                // new distance.
                OnAngleChanged();
                OnMsrDistChanged(MsrDistEventType.GetDistData);

                return true;

            }
            else
            {
                WriteLog("TSRemoteSokkia::SendMeasureCommand() [Error] Matching NG");
            }

            return false;

        }

        private void commObjectField_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Only signals the waiting thread. The reading itself happens on that thread under the
            // port lock.
            receivedDataEventField.Set();
        }

        private string CheckRemoteData(string receivedData)
        {
            // Skips "*RCA" lines mixed into the measurement stream and returns the first other
            // line. For example, "*RCA" followed by a data line returns the data line, and an
            // empty read ends the loop and returns an empty string.
            while (true)
            {
                if (!RemoteDataMain(receivedData))
                {
                    break;
                }
                receivedData = ReadLine(null, "\r\n", TimeoutForReadLine);
            }
            return receivedData;
        }

        /// <summary>
        /// Starting of the measurement thread
        /// </summary>
        private void  StartMeasureThread()
        {
            // A thread is created only when none is recorded, so callers clear the field through
            // EndDistanceThread before a new start.
            if (measureThreadField == null)
            {
                //Start measurement thread (thread to read measurement results)
                measureThreadField = new Thread(new ThreadStart(WaitDistanceDataThread));
                measureThreadField.Start();
            }
        }

        private void WaitDistanceDataThread()
        {
            SerialDataReceivedEventHandler readFunc = null;

            try
            {
                // Blocks until MeasureStart releases the port lock, so the handler is registered
                // only after the start sequence has finished.
                lock (scopedLockField)
                {
                    readFunc = new SerialDataReceivedEventHandler(commObjectField_DataReceived);
                    commObjectField.DataReceived += readFunc;
                }

                WaitDistanceData();

                // Reached when averaging completes, on release or on stop. The stop command is
                // sent in each case, then the flags are cleared so the listener resumes.
                string stop_cmd = CreateSendMessage(MeasureStopDistCmd.ToString());

                SendCommand(stop_cmd);
                RemoteCommandBlock = false;
                RemoteMeasureStart = false;
            }
            finally
            {
                if (readFunc != null)
                {
                    commObjectField.DataReceived -= readFunc;
                }

                // StopMsr is raised from finally, so it fires even if registering or waiting
                // throws.
                OnMsrDistChanged(MsrDistEventType.StopMsr);
            }
        }
        private void WaitDistanceData()
        {
            // The loop ends when the release event is set, when the averaging count is reached, or
            // when a line fails to parse after a stop was requested.
            while (!releaseDistanceThreadEventField.WaitOne(0, false))
            {
                // Waits in 200 ms slices so that the release event is checked regularly even when
                // no data arrives.
                if (receivedDataEventField.WaitOne(ReadyWaitTime/10, false))
                {
                    lock (scopedLockField)
                    {
                        try
                        {
                            string distData = ReadLine(null, "\r\n", TimeoutForReadLine);
                            if (distData != string.Empty)
                            {
                                distData = CheckRemoteData(distData);
                                // When the base-class DiffMilliseconds check with 400 returns
                                // false, the reading is dropped and the loop waits again.
                                // DiffMillisecondsInit is called after each accepted reading.
                                if (DiffMilliseconds(ReadyWaitTime / 5) == false){
                                    continue;
                                }
                                if (SetMeasureDataMain(distData))
                                {

                                    DiffMillisecondsInit();
                                    // Measured count is incremented.
                                    currentMsrRestField++;
                                    // Total of the measurement data is added.
                                    if (averageCountField != 0)
                                    {
                                        lock (fieldSycObject)
                                        {
                                            // The sum is kept only when averaging is requested. In
                                            // tracking mode (count 0) readings are stored but not
                                            // summed.
                                            currentMsrSumField += measureDistDataField.SD;
                                        }
                                    }
                                    // Check a count of average.
                                    if (currentMsrRestField >= averageCountField && averageCountField != 0)
                                    {
                                        // Calculates an average when average is specified.
                                        if (averageCountField > 0)
                                        {
                                            lock (fieldSycObject)
                                            {
                                                // For example, with a count of 3 and readings of
                                                // 10.001, 10.003 and 10.002 m, the sum is 30.006 and
                                                // aveSD becomes 10.002 m.
                                                measureDistDataField.aveSD = currentMsrSumField / (Distance)averageCountField;
                                            }
                                            OnMsrDistChanged(MsrDistEventType.GetAveDist);
                                        }

                                        lock (fieldSycObject)
                                        {
                                            measureDistStatusField.HasDistData = true;
                                        }
                                        // Leaving the loop makes WaitDistanceDataThread send the
                                        // stop command.
                                        break;
                                    }

                                }
                                else if (measureStopField)
                                {
                                    // A line that does not parse after a stop was requested ends
                                    // the loop. Without a stop request, such lines are ignored.
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// End the distance thread
        /// </summary>
        private void EndDistanceThread()
        {
            if (measureThreadField != null)
            {
                releaseDistanceThreadEventField.Set();
                measureThreadField.Join(ThreadAbortTime);
                measureThreadField = null;
            }
            // Reset even when no thread existed, so a Set left by MeasureStopDist does not end the
            // next measurement at once.
            releaseDistanceThreadEventField.Reset();
        }

        /// <summary>
        /// SendCommand sets it before each write. It is cleared on ACK, after the read in
        /// SendRecvCommandMain, and when a measurement ends or fails to start. The listener reads
        /// the port only while it is false.
        /// </summary>
        private bool RemoteCommandBlock
        {
            get
            {
                return(m_RemoteCommandBlock);
            }
            set
            {
                m_RemoteCommandBlock = value;
            }
        }
        /// <summary>
        /// True while a measurement runs or after a remote "*RCA" line is accepted. While it is
        /// true, commObjectField_DataReceivedEx does not wake the listener.
        /// </summary>
        private bool RemoteMeasureStart
        {
            get
            {
                return(m_RemoteMeasureStart);
            }
            set
            {
                m_RemoteMeasureStart = value;
            }
        }

        /// <summary>Flag to show instrument state </summary>
        private bool m_RemoteCommandBlock = false;
        private bool m_RemoteMeasureStart = false;


        /// <summary>
        /// Receive the remote command.
        /// </summary>
        private void RemoteCacherCommandReceived()
        {
            // The handler stays registered for the thread's whole life and is removed after the
            // loop ends.
            SerialDataReceivedEventHandler readFunc = null;
            readFunc = new SerialDataReceivedEventHandler(commObjectField_DataReceivedEx);
            commObjectField.DataReceived += readFunc;

            // do no ending until operating command.
            while (!endRemoteCommandField)
            {
                // The wait is signalled by every DataReceived event while no measurement is
                // running, so a single line is read here under the port lock, never while a
                // command exchange holds it.
                m_RemoteCommandEvent.WaitOne();
                // Re-checked after every wake, because Release signals the event only to end the
                // loop.
                if (endRemoteCommandField)
                {
                    break;
                }

                string remoteData = null;
                lock (scopedLockField)
                {
                    if (!RemoteCommandBlock)
                    {
                        string EndCode = "\r\n";

                        string distData = ReadLine(null , EndCode ,TimeoutForReadLine) ;
                        if (distData != string.Empty)
                        {
                            // Only the exact line "*RCA" counts as a remote command. Other lines
                            // are read and dropped here.
                            if (RemoteDataMain(distData))
                            {
                                // After "*RCA" the listener is not woken again until
                                // RemoteMeasureStart is cleared, which the measurement thread does
                                // on exit and MeasureStart does on failure.
                                RemoteMeasureStart = true;      // Local Block by "ON"
                                remoteData = distData;
                            }
                        }
                    }
                }

                // The event is raised outside the port lock, so a handler can start a measurement,
                // which takes that lock.
                if (remoteData != null)
                {
                    // Shoot the change of the measured value event.
                    OnRemoteCommandReceived(remoteData);
                }
            }
            commObjectField.DataReceived -= readFunc;
        }
        private void commObjectField_DataReceivedEx(object sender, SerialDataReceivedEventArgs e)
        {
            // While the instrument is operated in communication, do not do a transaction.
            if (RemoteMeasureStart != true )
                m_RemoteCommandEvent.Set();
        }
        private bool RemoteDataMain(string receivedData)
        {
            // True only for the exact text "*RCA".
            bool ret = (receivedData != "*RCA") ? false : true;
            return ret;
        }

        /// <summary>
        /// Make transmit message
        /// </summary>
        private string CreateSendMessage(string command)
        {
            //If SetMeasureParamCmd command is issued,the no sum Chek Sum is added
            string ret_cmd = command;

            // A checksum is added only for commands that start with '*' or contain a slash
            // followed by a capital letter. Plain query letters and control characters get only
            // CRLF.
            if (ChecksumEnabled)
            {
                Regex regex = new Regex(@"/[A-Z][a-z]?");
                Match cmd_match = regex.Match(command);

                if (command[0] == '*')
                {
                    //回転Command sum Chek Sum is added
                    ret_cmd += ("," + CalcCkS("," + command));
                }
                else if (cmd_match.Success)
                {
                    // The sum of "," + command equals the sum of command + ",", so the checksum
                    // covers the command and its separating comma. For example, "/C 2" sums
                    // 47+67+32+50+44 = 240 and is sent as "/C 2,F0" plus CRLF.
                    ret_cmd += ("," + CalcCkS("," + command));
                }
            }
            return ret_cmd + "\r\n";
        }
        private void SendAck()
        {
            string ack_cmd = CreateSendMessage(ACK_CODE.ToString());
            SendCommand(ack_cmd);
        }
        /// <summary>
        /// Adds the low byte of each character code in an int, keeps the low 8 bits and formats
        /// them as two uppercase hex digits. For example, "AAAAA" gives 5 × 65 = 325, then 325 −
        /// 256 = 69, which becomes "45".
        /// </summary>
        public static string CalcCkS(string value)
        {
            byte ckSum;
            int sum = 0;
            string str = value;
            foreach (char c in str)
            {
                byte ascii = (byte)c;
                sum = sum + ascii;
            }
            ckSum = (byte)sum;

            return string.Format("{0:X2}", ckSum);
        }

        #endregion

        #region Conversion of data

        /// <summary>
        /// Check the measurement value.(In a case of an error, number display space in front)
        /// </summary>
        /// <param name="GroupID">Group ID</param>
        /// <param name="MsrValue">Measurement value</param>
        private bool CheckMeasureData(string GroupID, string MsrValue)
        {
            Regex ErrorRegex = new Regex(@"E[0-9]{3}");
            if (ErrorRegex.Match(MsrValue).Success)
            {
                WriteLog("TSRemoteSokkia::CheckMeasureData() [Error data] Message = " + GroupID + MsrValue);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Data conversion SSSS.SSSS-> Distance 
        /// </summary>
        private Distance ConvertToDistance(string value)
        {
            // A dot is inserted after the fourth character. For example, "00123456" becomes
            // "0012.3456", parsed as meters. A value shorter than four characters makes Substring
            // throw.
            return Distance.Parse(value.Substring(0, 4) + "." + value.Substring(4), DistanceUnit.Meter);
        }

        /// <summary>
        /// Data conversion DDD.DDDD-> Angle
        /// </summary>
        private Angle ConvertToAngle(string value)
        {
            // A hyphen is inserted after three degree digits. For example, "0903000" becomes
            // "090-3000" before Angle.Parse in DMS units. A value shorter than three characters
            // throws.
            return Angle.Parse(value.Substring(0, 3) + "-" + value.Substring(3,value.Length - 3), AngleUnit.DMS);
        }

        #endregion

        #region Acquisition of the instrument information

        /// <summary>
        /// Acquisition of instrument setting information
        /// </summary>
        private bool GetInstrumentInfo()
        {
            lock (scopedLockField)
            {
                try
                {
                    // Also sets the data timeout that GetPrismConst uses later.
                    TimeoutForData = BaseTimeout;
                    DiscardInBuffer();
                    measureStopField = false;

                    string cmd = CreateSendMessage(GetInstrumentParamCmd);
                    string rcvdata = SendRecvCommand(cmd, false, TimeoutForData);
                    // Drops anything before the reply's leading letter, and returns null for an
                    // empty reply or one with no such letter.
                    rcvdata = checkRecvData(rcvdata);
                    if (rcvdata == null)
                        return false;

                    // The expected reply is "A " followed by two free fields and two four-digit
                    // fields, with an optional checksum after a comma.
                    Regex regex = new Regex(@"A[\s][^,]*,[^,]*,[0-9]{4},[0-9]{4}(,(?<ChkSum>.{2}))?");
                    Match match = regex.Match(rcvdata);
                    if (match.Success)
                    {
                        string ChkSum = match.Groups["ChkSum"].Value;

                        if (ChecksumEnabled)
                        {
                            // The last two characters are excluded, so the summed range ends with
                            // the comma before the checksum, as CreateSendMessage does when
                            // sending.
                            string cheksumRange = rcvdata.Substring(0, rcvdata.Length - 2);
                            //A comparison of checksum
                            if (ChkSum != string.Empty && CalcCkS(cheksumRange) == ChkSum)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // With checksums off, only a reply without a checksum is accepted.
                            if (ChkSum == string.Empty)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        WriteLog("TSRemoteSokkia::GetInstrumentInfo() [Error] Matching NG");
                    }
                }
                catch (TimeoutException)
                {
                    WriteLog("TSRemoteSokkia::GetInstrumentInfo() [TimeoutException]");
                }
                catch (Exception ex)
                {
                    WriteLog("TSRemoteSokkia::GetInstrumentInfo() [Exception] Exception Message = " + ex.Message);
                }
            }

            // Any other path, including a checksum-rule failure, a timeout or a failed match,
            // reports no connection.
            return false;
        }
        private string checkRecvData(string recvData)
        {
            if (string.IsNullOrEmpty (recvData)) {
                return null;
            }
 
            // The reply is scanned for byte 0x41, the ASCII code of 'A', which starts a valid A
            // reply.
            byte[] ascii = Encoding.GetEncoding("shift_jis").GetBytes(recvData);
            for (int i = 0; i < ascii.Length; i++) {
                if (ascii[i] == 0x41) {
                    return recvData.Substring(i);
                }
            }
            return null;
        }


        /// <summary>
        /// Get the prism constant.
        /// </summary>
        private Distance GetPrismConst()
        {
            // Stays DataEmpty on every failure path, which SynchronizeSettings checks through
            // HasValue.
            Distance tempPrismConst = Distance.DataEmpty;

            lock (scopedLockField)
            {
                try
                {
                    DiscardInBuffer();
                    measureStopField = false;

                    string cmd = CreateSendMessage(GetMeasureParamCmd);
                    // With mode false a failure yields an empty string, which the regex below then
                    // fails to match.
                    string rcvdata = SendRecvCommand(cmd, false, TimeoutForData);

                    // The expected reply is twelve comma-separated fields after "B ". The fourth
                    // is the prism constant as one or two digits with an optional minus, and the
                    // last two must be 0.
                    Regex regex = new Regex(@"B [0-9],[0-9],[0-9],(?<PrismConst>-?[0-9]{1,2}),[0-9],[0-9],[0-9],[0-9],[0-9],[0-9],0,0(,(?<ChkSum>.{2}))?");
                    Match match = regex.Match(rcvdata);
                    if (match.Success)
                    {

                        string strPrismConst = match.Groups["PrismConst"].Value;

                        if (ChecksumEnabled)
                        {
                            string cheksumRange = rcvdata.Substring(0, rcvdata.Length - 2);
                            string ChkSum = match.Groups["ChkSum"].Value;
                            //A comparison of checksum
                            if ((ChkSum == string.Empty) || (CalcCkS(cheksumRange) != ChkSum))
                            {
                                return Distance.DataEmpty;
                            }
                        }
                        else
                        {
                            if (match.Groups["ChkSum"].Value != string.Empty)
                            {
                                return Distance.DataEmpty;
                            }
                        }

                        // The field is in millimeters, so it is divided by 1000. For example,
                        // "-30" becomes -0.030 m.
                        tempPrismConst = Distance.Parse(strPrismConst, DistanceUnit.Meter) / 1000;
                    }
                    else
                    {
                        WriteLog("TSRemoteSokkia::GetPrismConst() [Error] Matching NG");
                    }
                }
                catch (TimeoutException)
                {
                    WriteLog("TSRemoteSokkia::GetPrismConst() [TimeoutException]");
                }
                catch (Exception ex)
                {
                    WriteLog("TSRemoteSokkia::GetPrismConst() [Exception] Exception Message = " + ex.Message);
                }
            }

            return tempPrismConst;
        }
        /// <summary>
        /// Set the prism constant.
        /// </summary>
        private bool SetPrismConst()
        {
            lock (scopedLockField)
            {
                try
                {
                    DiscardInBuffer();

                    Distance currentPrism = PrismConst;

                    // Only the fourth of twelve fields is filled, with the constant scaled back to
                    // millimeters. For example, -0.030 m × 1000 = -30. The empty fields are left
                    // unchanged by the instrument's parameter command.
                    string sendParam = ",,," + (currentPrism * 1000).ToString() + ",,,,,,,,";

                    string param_str = SetMeasureParamCmd + " " + sendParam;

                    string param_cmd = CreateSendMessage(param_str);

                    // Up to three tries. A missing ACK returns false without throwing.
                    return SendRecvACKCommand(param_cmd, false);
                }
                catch (TimeoutException)
                {
                    WriteLog("TSRemoteSokkia::SetPrismConst() [TimeoutException]");
                    return false;

                }
                catch (Exception ex)
                {
                    WriteLog("TSRemoteSokkia::SetPrismConst() [Exception] Exception Message = " + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Get TS prism type
        /// </summary>
        private TsMsrTargetType GetTargetType()
        {
            TsMsrTargetType targetType = TsMsrTargetType.TARGET_PR;

            
            lock (scopedLockField)
            {
                try
                {
                    DiscardInBuffer();

                    string cmd = CreateSendMessage(GetTargetCmd);
                    // Uses its own fixed 2000 ms timeout rather than the base timeout.
                    string rcvdata = SendRecvCommand(cmd, false, TimeoutForTargetType);


                    // The expected reply is "C " with one digit, followed by an optional comma and
                    // checksum.
                    Regex regex = new Regex(@"C (?<TargetType>[0-9])(,(?<ChkSum>.{2}))?");
                    Match match = regex.Match(rcvdata);

                    if (match.Success)
                    {

                        if (ChecksumEnabled)
                        {
                            string cheksumRange = rcvdata.Substring(0, rcvdata.Length - 2);
                            string ChkSum = match.Groups["ChkSum"].Value;
                            //A comparison of checksum
                            if (ChkSum == string.Empty || CalcCkS(cheksumRange) != ChkSum)
                            {
                                return (TsMsrTargetType)(-1);
                            }
                        }
                        else
                        {
                            if (match.Groups["ChkSum"].Value != string.Empty)
                            {
                                return (TsMsrTargetType)(-1);
                            }
                        }
                        // Digit 2 maps to TARGET_Pr1 and digit 0 to TARGET_Seesheet. Any other
                        // digit maps to TARGET_PR.
                        string trgType = match.Groups["TargetType"].Value;
                        //Revision of the prism mode
                        switch (trgType)
                        {
                            case "2":
                                targetType = TsMsrTargetType.TARGET_Pr1;
                                break;
                            case "0":
                                targetType = TsMsrTargetType.TARGET_Seesheet;
                                break;
                            default:
                                targetType = TsMsrTargetType.TARGET_PR;
                                break;
                        }
                    }
                    else
                    {
                        WriteLog("TSRemoteSokkia::GetTargetType() [Error] Matching NG");
                        // Clearing the flag makes later SetTargetType calls return true without
                        // sending.
                        InstrumentModel = false ;
                    }
                }
                catch (Exception ex)
                {
                    WriteLog("TSRemoteSokkia::SetPrismConst() [Exception] Exception Message = " + ex.Message);
                    InstrumentModel = false ;
                }
            }

            return targetType;
        }
        /// <summary>
        /// Set TS prism type
        /// </summary>
        private bool SetTargetType(TsMsrTargetType targetType)
        {
            if (InstrumentModel == false)
            {
                return true;
            }
            lock (scopedLockField)
            {
                try
                {
                    DiscardInBuffer();
                    //By  Positions No ON S/S are set up in the shape of the prism, usually. 
                    string trgType = targetType == TsMsrTargetType.TARGET_Seesheet ? "0" : "2";

                    // TARGET_Seesheet is sent as "0" and every other type as "2", so TARGET_PR is
                    // written as "2" and read back by GetTargetType as TARGET_Pr1.
                    string param_str = SetTargetCmd + " " + trgType;

                    string param_cmd = CreateSendMessage(param_str);
                    return SendRecvACKCommand(param_cmd, false);
                }
                catch
                {
                }
            }
            // Reached only after an exception, which is reported as success like the disabled
            // case.
            return true;
        }

        public override bool TurnTo(Angle targetHA, Angle targetVA)
        {
            bool savedAngleRead = AngleUpdateEnabled;
            bool ret;

            if (savedAngleRead)
            {
                // Polling is switched off, and the port lock waits for any poll in flight. A line
                // still left is read and dropped so that it is not taken as the rotation's reply.
                AngleUpdateEnabled = false;
            }

            lock (scopedLockField)
            {
                // A line is drained only when polling was on and bytes are still waiting.
                if (savedAngleRead && commObjectField != null && commObjectField.BytesToRead != 0)
                {
                    //Wait finish of angle transmission
                    ReadLine(null, "\r\n", TimeoutForAngleData);
                }

                // The rotation runs under the port lock, so no poll or listener read can take its
                // ACK or its "OK".
                ret = TurnToMain(targetHA, targetVA);
            }

            // The caller's polling setting is restored after the lock is released, whether or not
            // the rotation succeeded.
            AngleUpdateEnabled = savedAngleRead;

            return ret;
        }

        private bool TurnToMain(Angle targetHA, Angle targetVA)
        {
            // Both angles are sent as given in DDD.MMSS form. Unlike SetHAngle, no station offset
            // is removed here.
            string HA = ToString(targetHA);
            string VA = ToString(targetVA);

            // The command starts with '*', so CreateSendMessage appends a checksum when checksums
            // are enabled.
            string rot_cmd = CreateSendMessage(RotateCmd + HA + "VA" + VA);
            //Example ←　By　Sokkia specifications .
            //"*DHA359.5059VA090.0000,68\r\n"
            //"OK\r\n"
            if (SendRecvACKCommand(rot_cmd, false))
            {
                //Positions No. OK of finish of rotating
                //If finishing its rotating to read it by waiting until finish
                //Because the waiting time of the rotating period is varied within a large range.
                //If it isn't an example of revolving for a long time, it is likely to generate the time-out error that is usually checked if the response of the command was normal.
                return (ReadLine(null, "\r\n", 20000) == "OK") ? true : false;
                //The check sum isn't made correspond for the present.
            }
            // Reached when no ACK arrived after three tries.
            return false;
        }

        /// <summary>
        /// Cast from angle → character column of the format that Sokkia makes for setting HA
        /// </summary>
        private string ToString(Angle  input)
        {
            // This produces three degree digits, a decimal point, two minute digits and two second
            // digits. For example, 359°50'59" becomes "359.5059", the form used in the rotation
            // command.
            return string.Format("{0:000}.{1:00}{2:00}", 
                                           (int)input.ToDegree(),
                                           input.ToString("%m"),
                                           input.ToString("%s"));
        }
        #endregion

        #region communication operations
        protected override string ReadLine(string startSymbol, string endSymbol, int timeout)
        {
            string recvData = string.Empty;

            try
            {
                // The base read is used first. An empty result with bytes still waiting is retried
                // once with the same timeout.
                recvData = base.ReadLine(startSymbol, endSymbol, timeout);

                //I try wait for a time till it is finally thrown away in the buffer if Carriage Return is received beyond anticipation 
                if (recvData == string.Empty && commObjectField.BytesToRead != 0)
                {
                    recvData = base.ReadLine(startSymbol, endSymbol, timeout);
                }
            }
            catch
            {
                // Any exception, including a timeout, becomes an empty string, so callers test for
                // emptiness rather than catching.
                recvData = string.Empty;
            }

            return recvData;
        }

        /// <summary>
        /// Send the command.
        /// </summary>
        private bool SendCommand(string command)
        {
            if (commObjectField != null)
            {
                // Old input is discarded before every write, so replies read afterwards belong to
                // this command.
                DiscardInBuffer();
                RemoteCommandBlock = true;      // Local Block by "ON"
                // RemoteCommandBlock stays true until an ACK or a completed read clears it.
                return commObjectField.WriteEx(command);
            }

            return false;
        }

        /// <summary>
        /// Send the command.(check ACK)
        /// </summary>
        /// <param name="command">Sent out character column</param>
        /// <param name="mode">true:sends once and throws when no response(ACK) comes; false:sends up to 3 times</param>
        private bool SendRecvACKCommand(string command, bool mode)
        {
            bool ret = false;

            try
            {
                // One try when mode is true and three otherwise. Exceptions from the attempts are
                // swallowed before the throw decision below.
                int RetryCount = (mode) ? 1 : 3;
                ret = SendRecvACKCommand(command, RetryCount);
            }
            catch
            {
            }

            // Throws InvalidOperationException only for a failed exchange with mode true.
            ThrowInvalidOperationExxception(ret, mode);

            return ret;
        }


        private bool SendRecvACKCommand(string command, int retrySend)
        {
            bool success = false;

            for (int i = 0; i < retrySend; i++)
            {

                if (SendCommand(command))
                {
                    try
                    {


                        // A single reply byte is read with TimeoutForResponse, which is 1000 ms
                        // during MeasureStart and otherwise 2000 ms or BaseTimeout.
                        if (ReadByte(TimeoutForResponse) == ACK_CODE)
                        {
                            RemoteCommandBlock = false;
                            success = true;
                            break;
                        }
                        // Any other byte, such as NAK, leads to a 500 ms pause and a discard of
                        // the rest of the input before the next try.
                        Thread.Sleep(TimeoutForReadLine);
                        DiscardInBuffer(); 
                    }
                    catch (TimeoutException)
                    {
                        // On a timeout the input is discarded and the next try is sent at once.
                        DiscardInBuffer();
                    }
                }
            }

            return success;
        }

        private void ThrowInvalidOperationExxception(bool success, bool mode)
        {
            if (!success)
            {
                // Failures with mode false are left to the caller's return-value check.
                if (mode)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        private string SendRecvCommand(string command, bool mode, int timeOut)
        {
            string recv_data = string.Empty;

            try
            {
                recv_data = SendRecvCommandMain(command, mode, timeOut);
            }
            catch
            {
            }

            // An empty reply counts as failure. It throws only with mode true and is returned as
            // is otherwise.
            bool success = (recv_data != string.Empty) ? true : false;

            ThrowInvalidOperationExxception(success, mode);

            return recv_data;
        }

        private string SendRecvCommandMain(string command, bool mode, int timeOut)
        {

            // Sending is retried only when SendCommand returns false. The first successful send
            // returns whatever ReadLine yields, an empty string included.
            for (int i = 0; i < 3; i++)
            {
                if (SendCommand(command))
                {
                    string retVal = ReadLine(null, "\r\n", timeOut);

                    // The block is lifted once the reply read is done, whether or not a line
                    // arrived.
                    RemoteCommandBlock = false;       // Local Block by "OFF"

                    return retVal;
                }
            }

            return string.Empty;
        }

        private void DiscardInBuffer()
        {

            if (commObjectField != null)
            {
                try
                {
                    // After the library discard, the byte count is read once and that many bytes
                    // are read singly with TimeoutForResponse. Any error during this is ignored,
                    // and nothing happens when there is no port.
                    commObjectField.DiscardInBuffer();

                    //Inside of the buffer still remains, too.
                    if (commObjectField.BytesToRead != 0)
                    {
                        int byteToRead = commObjectField.BytesToRead;

                        for (int i = 0; i < byteToRead; i++)
                        {
                            ReadByte(TimeoutForResponse);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}
