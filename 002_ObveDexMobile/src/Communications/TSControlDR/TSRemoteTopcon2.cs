/*
 * Drives a total station over a serial port using framed commands: each command body gets a
 * three-digit XOR checksum, ETX and an optional CR or CRLF terminator. Each framed command is
 * retried up to three times until the instrument answers with a checksummed ACK. Initialize starts
 * a background thread that polls angles into the shared angle data, and MeasureStartDist starts a
 * separate thread that repeats single distance measurements, optionally averaging a fixed count,
 * until stopped. Exchanges that wait for an ACK run under one lock so polling, measuring and
 * settings commands do not interleave. Measured values are guarded by a second lock, and Release
 * stops both threads and resets the events so Initialize can run again.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using System.Text.RegularExpressions;
using ObveDex.Mobile.Common;


namespace ObveDex.Mobile.Communications.TSControlDR
{
    /// <summary>
    /// TOPCON トータルステーションリモート制御クラス②
    /// プリズム・反射シート自動切替制御対応版
    /// </summary>
    public class TSRemoteTopcon2 : TSRemoteBase
    {
        #region const宣言

        /// <summary>
        /// Milliseconds between angle polls; also used as the join timeout for the measurement
        /// thread and as part of the polling thread's join timeout in Release.
        /// </summary>
        const int UpdateAngInterval = 500;
        /// <summary>
        /// Milliseconds used for every receive timeout until Initialize replaces them with
        /// BaseTimeout.
        /// </summary>
        const int DefaultBaseTimeout = 2000;

        #endregion // const宣言


        #region フィールド

        /// <summary>
        /// Loop flag for PollingAngleData; Release sets it and then restores it to false after the
        /// thread has ended.
        /// </summary>
        private bool endAngleUpdateField = false;
        private Thread anglePollingThreadField = null;
        /// <summary>
        /// Sleep in milliseconds that CheckNextByte uses before checking for a trailing byte; the
        /// constructor sets 10 and Initialize recalculates it from the baud rate.
        /// </summary>
        private int WaitTimeForOneByteRead = 0;
        private int TimeoutForCmdReceived = DefaultBaseTimeout;
        private int TimeoutForData = DefaultBaseTimeout;
        /// <summary>
        /// Signalled by the DataReceived handler when measurement data arrives, and by
        /// MeasureStopDist to wake a measurement that is still waiting.
        /// </summary>
        AutoResetEvent receivedDataEventField = new AutoResetEvent(false);
        AutoResetEvent releaseEventField = new AutoResetEvent(false);
        /// <summary>
        /// Serializes serial exchanges: a command, its ACK and any following data line stay
        /// together, so another thread cannot read the replies.
        /// </summary>
        Object scopedLockField = new Object();
        Thread measureThreadField = null;
        /// <summary>
        /// Read by the measurement loop between readings; MeasureStopDist sets it, and MeasureStart
        /// clears it at the start of each run.
        /// </summary>
        bool measureStopField = false;
        /// <summary>
        /// Set after each angle poll that parses successfully, whether or not the angle changed,
        /// and reset by Initialize.
        /// </summary>
        ManualResetEvent angleDataReadyField = new ManualResetEvent(false);
        int ReadyWaitTime = DefaultBaseTimeout;

        #endregion // フィールド


        #region コマンド定義

        /// <summary>
        /// ASCII control characters used to frame messages: ACK reply, NAK, CR and LF terminators,
        /// and ETX end of text.
        /// </summary>
        const char ACK_CODE = '\x06';
        const char NCK_CODE = '\x15';
        const char CR_CODE = '\x0d';
        const char LF_CODE = '\x0a';
        const char ETX_CODE = '\x03';

        /// <summary>
        /// Command bodies only; CreateSendMessage adds the checksum, ETX and terminator before
        /// sending.
        /// </summary>
        const string MoterDriveStandbyCmd = "T30";        
        const string SetHRCmd = "ZB4+";
        const string SetV0H = "ZB60";
        const string SetV0Z = "ZB61";
        const string SetTargetPR = "ZBA0";
        const string SetTargetDR = "ZBA1";
        const string GetPrismConstCmd = "ZP2";
        const string SetPrismConstCmd = "ZP1";
        
        /// <summary>
        /// Requests one distance reading; the reply arrives later as a line starting with "Q".
        /// </summary>
        const string MeasureStartDistCmd = "C11";
        const string MeasureStopDistCmd = "N";
        const string MeasureStartAngleCmd = "C31";
        const string MeasureStopAngleCmd = "N";
        const string SetHAngleCmd = "ZB1";

        /// <summary>
        /// Mode commands sent once by MeasureStart before the reading loop; the choice between them
        /// sets the measurement mode.
        /// </summary>
        const string NormalMeasureStartDistCmd = "ZB22";
        const string AccurateMeasureStartDistCmd = "ZB24";

        #endregion // コマンド定義
     

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TSRemoteTopcon2()
        {
            // Defaults in force until Initialize, which takes its timeouts from BaseTimeout and
            // its byte wait from the port's baud rate.
            this.baseTimeoutField = DefaultBaseTimeout;
            this.angleUpdateIntervalField = UpdateAngInterval;
            this.WaitTimeForOneByteRead = 10;

        }

        private void WriteLog(string text)
        {
        }


        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns>処理結果</returns>
        protected override bool Initialize()
        {
            // Command ACKs, data lines and the ready wait all use the same base timeout value.
            this.TimeoutForCmdReceived = this.BaseTimeout;  // タイムアウト時間をセットする
            this.TimeoutForData = this.BaseTimeout;
            this.ReadyWaitTime = this.BaseTimeout;

            // Without a port the 10 ms byte wait set in the constructor remains.
            if (this.commObjectField != null)
            {
                // 1バイト受信待ち時間を求める
                this.WaitTimeForOneByteRead = CalcTwoByteSendTime(this.commObjectField.BaudRate);
            }

            // Clears events left over from an earlier session; a set releaseEventField would make
            // the new polling thread exit at once.
            this.angleDataReadyField.Reset();
            this.releaseEventField.Reset();
            this.endAngleUpdateField = false;
            // The polling thread runs until Release; it sends nothing while a distance measurement
            // is running or angle updates are disabled.
            this.anglePollingThreadField = new Thread(new ThreadStart(PollingAngleData));
            this.anglePollingThreadField.Start();

            return true;
        }

        /// <summary>
        /// 接続確認
        /// </summary>
        /// <returns>処理結果</returns>
        protected override bool CheckConnect()
        {
            try
            {
                // Succeeds only when the framed standby command is acknowledged within three
                // attempts; mode false returns failure instead of throwing.
                string irStandByCmd = CreateSendMessage(MoterDriveStandbyCmd);
                this.WriteLog("TSRemoteTopcon2::CheckConnect() [Write] Message" + irStandByCmd);
                return SendRecvCommand_Lock(irStandByCmd, false);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// 各種設定を合わせる処理
        /// </summary>
        /// <param name="initInstrument">初期化の時だけ機器状態を変更する場合は true を指定。基本的に true でよい。(現状では使われてない)</param>
        /// <returns>処理結果</returns>
        public override bool SynchronizeSettings(bool initInstrument, bool mode)
        {
            try
            {
                // Pushes the current settings to the instrument in this order; each setter ignores
                // a missing ACK, so only exceptions from elsewhere return false.
                SetHR();
                SetV0Direction(this.va0DirectionField);
                SetTargetType(this.targetTypeField);
                SetPrismConst(this.prismConstField);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// TSコントロールの接続を開放する
        /// </summary>
        /// <remarks>
        /// TSコントロールとの接続が終了する時に呼び出します。
        /// TSコントロールで後処理が必要な場合はこの関数をオーバーライドし、
        /// 後処理を記述します。
        /// </remarks>
        public override void Release()
        {
            // Shutdown runs the base release first, then stops the worker threads of this class.
            base.Release();

            // Setting both the flag and the event makes the polling thread leave its interval wait
            // at once instead of sleeping out the interval.
            this.endAngleUpdateField = true;
            this.releaseEventField.Set();

            if (this.measureThreadField != null)
            {
                // The measurement thread gets one poll interval to finish before it is aborted.
                if (!this.measureThreadField.Join(UpdateAngInterval))
                {
                    this.measureThreadField.Abort();
                }
            }

            if (this.anglePollingThreadField != null)
            {
                // The polling thread may be partway through a command exchange, so it is given a
                // full ACK timeout plus one interval before being aborted.
                if (!this.anglePollingThreadField.Join(this.TimeoutForCmdReceived + UpdateAngInterval))
                {
                    this.anglePollingThreadField.Abort();
                }
            }

            // Restores the flag and event so a later Initialize starts a polling thread that does
            // not exit at once.
            this.measureThreadField = null;
            this.anglePollingThreadField = null;
            this.endAngleUpdateField = false;
            this.releaseEventField.Reset();
        }


        /// <summary>
        /// 水平角値を指定値にセットする
        /// </summary>
        /// <param name="ha">セットする水平角値</param>
        /// <returns>成功時はtrue、失敗時はfalseを返します</returns>
        public override bool SetHAngle(Angle ha)
        {
            try
            {
                // The instrument works in raw angles: the station offset that readings add back is
                // removed here. For example, with offset 10° a requested 100° is sent as 90°, and
                // a later reading of 90° is reported as 100° again.
                lock (this.fieldSycObject)
                {
                    if (this.haOffsetStationField.HasValue)
                    {
                        ha -= this.haOffsetStationField.Value;
                    }
                }
                // The formatted angle is zero-padded to seven characters, so the command is "ZB1",
                // the fixed "+" sign, seven characters and "d".
                string irHzAngStr = FormatZero(ha.Normalization().ToString("%d%m%s"), 7);
                string irSign = "+";
                string irSetHzAngCmd = CreateSendMessage(SetHAngleCmd + irSign + irHzAngStr + "d");
                this.WriteLog("TSRemoteTopcon2::SetHAngle() [Write] Message = " + irSetHzAngCmd);
                if (this.SendRecvCommand_Lock(irSetHzAngCmd, false))
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// 距離測定を開始する
        /// </summary>
        /// <param name="msrMode">測定モード</param>
        /// <returns>成功の場合はtrueを返します</returns>
        public override bool MeasureStartDist(TsMsrMode msrMode)
        {
            // A running measurement is stopped first; MeasureStopDist joins its thread, so only
            // one measurement thread runs at a time.
            if(this.MeasureDistStatus.Measuring)
            {
                this.MeasureStopDist();
            }

            lock (this.fieldSycObject)
            {
                // The average is cleared before each run, so it is only valid again after a run
                // that completes its full count.
                measureDistDataField.aveSD = Distance.DataEmpty;
            }

            // ターゲットがプリズムの場合
            if (this.TargetPrism)
            {
                // Target type and prism constant are sent again before each prism measurement.
                this.SetTargetType(this.targetTypeField);
                this.SetPrismConst(this.prismConstField);
            }

            // The measurement runs on its own thread, so this method returns true as soon as the
            // thread has started.
            switch (msrMode)
            {
                case TsMsrMode.MSR_ACCURATE:   // 精密測定
                    this.measureThreadField = new Thread(new ThreadStart(AccurateMeasureStartDist));
                    this.measureThreadField.Start();
                    break;
                // Normal and tracking modes share one path and both send the normal mode command.
                case TsMsrMode.MSR_NORMAL:     // 標準測定
                case TsMsrMode.MSR_TRACKING:   // 追尾測定
                    this.measureThreadField = new Thread(new ThreadStart(NormalMeasureStartDist));
                    this.measureThreadField.Start();
                    break;
                // For an unknown mode no thread is started, but the average has already been
                // cleared and any prism settings sent.
                default:
                    return false;
            }
            return true;
        }


        private void NormalMeasureStartDist()
        {
            // Raises the start event, blocks in MeasureStart until the run ends, then raises the
            // stop event, whether the run ends normally, stops early or fails.
            string irNormalMeasureStartDistCmd = CreateSendMessage(NormalMeasureStartDistCmd);
            this.OnMsrDistChanged(MsrDistEventType.StartNormalMsr);
            this.MeasureStart(irNormalMeasureStartDistCmd);     // 距離測定を開始する
            this.OnMsrDistChanged(MsrDistEventType.StopMsr);
        }

        private void AccurateMeasureStartDist()
        {
            string irAccurateMeasureStartDistCmd = CreateSendMessage(AccurateMeasureStartDistCmd);
            this.OnMsrDistChanged(MsrDistEventType.StartAccMsr);
            this.MeasureStart(irAccurateMeasureStartDistCmd);     // 距離測定を開始する
            this.OnMsrDistChanged(MsrDistEventType.StopMsr);
        }

        /// <summary>
        /// 距離測定を開始する
        /// </summary>
        /// <param name="command">開始時のコマンド(空の時は測定前コマンドは実行しない)</param>
        private void MeasureStart(string command)
        {
            // Holds the serial lock for the whole run, so the polling thread waits until the
            // measurement ends. The nested locks taken by SendRecvCommand_Lock do not deadlock,
            // because Monitor locks are re-entrant for the same thread.
            lock (this.scopedLockField)
            {
                try
                {
                    // Clears the stop request and the has-data flag under the field lock before
                    // any reading is taken.
                    lock (this.fieldSycObject)
                    {
                        this.measureStopField = false;
                        this.measureDistStatusField.HasDistData = false;
                    }

                    // Thrown here and caught below, where it is reported through
                    // OnInvalidOperation.
                    if (this.commObjectField == null)
                    {
                        throw new InvalidOperationException();
                    }
                    
                    // 距離測定開始コマンドを送信する
                    this.commObjectField.DiscardInBuffer();
                    // Only a non-empty command starts the reading loop; otherwise the run ends
                    // with nothing sent after the input buffer is cleared.
                    if (command != string.Empty)
                    {
                        this.WriteLog("TSRemoteTopcon2::MeasureStart() [Write] Message = " + command);
                        // mode true makes a missing ACK throw InvalidOperationException, so the
                        // return branch is reached only if no exception is thrown.
                        if (!this.SendRecvCommand_Lock(command, true))
                        {
                            this.WriteLog("TSRemoteTopcon2::MeasureStart() [Error] Response Error");
                            return;
                        }

                        // The counter counts only successful readings, so failed attempts are
                        // repeated and do not reduce the average.
                        int irMeasureCountCtl = 0;
                        Distance SumSD = (Distance)0.0;
                        // With averageCountField 0 the loop runs until MeasureStopDist sets the
                        // stop flag. With a count N, it ends after N successful readings or on a
                        // stop request.
                        while (!this.measureStopField &&
                               (this.averageCountField == 0 || (this.averageCountField != 0 && irMeasureCountCtl < this.averageCountField)))
                        {
                            this.WriteLog("TSRemoteTopcon2::MeasureStart() [Log] Measure Count = " + irMeasureCountCtl.ToString());
                            // Each call sends one measure command and parses one reply; the parsed
                            // distance is left in measureDistDataField.SD.
                            if (this.SendMeasureCommand())
                            {
                                irMeasureCountCtl++;
                                // Sum is kept only for averaging; continuous mode just raises an
                                // event for each reading.
                                if (this.averageCountField != 0)
                                {
                                    lock (this.fieldSycObject)
                                    {
                                        SumSD += this.measureDistDataField.SD;
                                    }
                                }
                            }
                        }
                        // A stopped run has fewer than N readings, so no average is stored or
                        // reported for it.
                        if (!this.measureStopField && this.averageCountField > 0)
                        {
                            lock (this.fieldSycObject)
                            {
                                // Example: averageCountField 3 with readings 10.000, 10.002 and
                                // 10.004 m gives a sum of 30.006 and an average of 10.002 m.
                                this.measureDistDataField.aveSD = SumSD / (Distance)this.averageCountField;
                            }
                            this.OnMsrDistChanged(MsrDistEventType.GetAveDist);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // Raised when there is no port or a command gets no ACK after three attempts.
                    this.OnInvalidOperation();
                }
                catch (TimeoutException)
                {
                    this.WriteLog("TSRemoteTopcon2::MeasureStart() [TimeoutException]");
                }
                catch (Exception ex)
                {
                    this.WriteLog("TSRemoteTopcon2::MeasureStart() [Exception] Exception Message = " + ex.Message);
                }
            }
        }


        /// <summary>
        /// 距離測定を１回おこなう
        /// </summary>
        /// <returns>測定して値を取得できればtrueを返す</returns>
        private bool SendMeasureCommand()
        {
            // Kept outside the try block so the finally block can detach the handler after an
            // exception.
            SerialDataReceivedEventHandler irSerialDataReceivedEventHandler = null;
            try
            {
                // mode true: a missing ACK throws and is turned into a false return by the catch
                // below.
                string irMeasureCmd = CreateSendMessage(MeasureStartDistCmd);
                if (this.SendRecvCommand_Lock(irMeasureCmd, true) == false)
                {
                    return false;
                }

                // Attached only for this one reading, so data that arrives outside a measurement
                // does not signal the event.
                irSerialDataReceivedEventHandler = new SerialDataReceivedEventHandler(this.commObjectField_DataReceived);
                this.commObjectField.DataReceived += irSerialDataReceivedEventHandler;
                // Waits with no timeout; the wait ends only when data arrives or MeasureStopDist
                // sets the event.
                this.receivedDataEventField.WaitOne();
                this.commObjectField.DataReceived -= irSerialDataReceivedEventHandler;
                // A wake-up caused by MeasureStopDist is treated as no reading.
                if (this.measureStopField)
                {
                    return false;
                }

                string irEndSymbol = SelectEndSymbol();
                // Reads the reply from "Q" up to the ETX terminator; a stray trailing byte makes
                // ReadLine return empty, and the checksum check then rejects it.
                string irTotalStr = ReadLine("Q", irEndSymbol, this.TimeoutForData);
                this.WriteLog("TSRemoteTopcon2::SendMeasureCommand() [Read] Message = " + irTotalStr);
                // A reply whose checksum does not match is dropped without using any value.
                if (!CheckBCC(irTotalStr))
                {
                    return false;
                }

                // Expected reply: "Q", a signed distance, a literal "m", unsigned vertical-angle
                // digits, then signed horizontal-angle digits.
                Regex irSDHARegex = new Regex(@"[Q](?<SD>[+-][0-9]+)m(?<VA>[0-9]+)(?<HA>[+-][0-9]+)");
                Match irGroup = irSDHARegex.Match(irTotalStr);
                if (irGroup.Success)
                {
                    string irSDValue = irGroup.Groups["SD"].Value;
                    string irVAValue = irGroup.Groups["VA"].Value;
                    string irHAValue = irGroup.Groups["HA"].Value;
                    lock (this.fieldSycObject)
                    {
                        // All fields and the has-data flag are updated inside one lock, so readers
                        // do not see SD from one reply with angles from another.
                        this.measureDistDataField.SD = ConvertToDistance(irSDValue);
                        this.measureDistDataField.VA = ConvertToAngle(irVAValue);
                        this.measureDistDataField.HA = ConvertToAngle(irHAValue);
                        this.measureDistStatusField.HasDistData = true;
                        // The station offset is added to the raw horizontal angle and the result
                        // normalized, matching the subtraction in SetHAngle.
                        if (this.haOffsetStationField.HasValue)
                        {
                            Angle irHAOffset = this.measureDistDataField.HA + this.haOffsetStationField.Value;
                            this.measureDistDataField.HA = irHAOffset.Normalization();
                        }
                        // A distance reply also refreshes the angle data, since the polling thread
                        // is blocked while measuring.
                        this.measureAngleDataField.VA = this.measureDistDataField.VA;
                        this.measureAngleDataField.HA = this.measureDistDataField.HA;
                    }
                    // Events are raised after the lock is released, so handlers can read the data.
                    this.OnAngleChanged();
                    this.OnMsrDistChanged(MsrDistEventType.GetDistData);
                    return true;
                }
                else
                {
                    this.WriteLog("TSRemoteTopcon2::SendMeasureCommand() [Error] Matching NG");
                }
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (TimeoutException)
            {
                this.WriteLog("TSRemoteTopcon2::SendMeasureCommand() [TimeoutException]");
                return false;
            }
            catch (Exception ex)
            {
                this.WriteLog("TSRemoteTopcon2::SendMeasureCommand() [Exception] Exception Message = " + ex.Message);
                return false;
            }
            finally
            {
                // Detaching a second time after the normal path has detached already has no effect
                // on a .NET event.
                if (irSerialDataReceivedEventHandler != null)
                {
                    this.commObjectField.DataReceived -= irSerialDataReceivedEventHandler;
                }
            }
        }


        /// <summary>
        /// Only signals the waiting measurement thread; the data is read by that thread.
        /// </summary>
        private void commObjectField_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            this.receivedDataEventField.Set();
        }

        /// <summary>
        /// 距離測定を停止する
        /// </summary>
        /// <returns>現在の実装ではかならずfalseを返します</returns>
        public override bool MeasureStopDist()
        {
            // Does nothing unless the base status reports a measurement in progress.
            if(this.MeasureDistStatus.Measuring)    // 距離測定中の場合
            {
                // The flag ends the loop, and setting the event releases a reading that is blocked
                // in WaitOne; without it the Join below could wait forever.
                this.measureStopField = true;
                this.receivedDataEventField.Set();          //待機解除 
                // The thread must have ended before the stop and standby commands are sent, or
                // their ACKs could be read as measurement data.
                this.measureThreadField.Join();

                // This constant has the same command text as the distance stop command.
                string irMeasureStopCmd = CreateSendMessage(MeasureStopAngleCmd);
                this.WriteLog("TSRemoteTopcon2::MeasureStopDist() [Write] Message" + irMeasureStopCmd);
                if (!this.SendRecvCommand_Lock(irMeasureStopCmd, false))
                {
                    this.OnInvalidOperation();
                    return false;
                }

                // The standby command's result is ignored; the stop event is raised once the stop
                // command has been acknowledged.
                irMeasureStopCmd = CreateSendMessage(MoterDriveStandbyCmd);
                this.WriteLog("TSRemoteTopcon2::MeasureStopDist() [Write] Message" + irMeasureStopCmd);
                this.SendRecvCommand_Lock(irMeasureStopCmd, false);
                this.OnMsrDistChanged(MsrDistEventType.StopMsr);
            }

            // Both paths return false, as the method's own documentation states.
            return false;
        }

        /// <summary>
        /// ユーザー指定コマンドをトータルステーションに送信する
        /// </summary>
        /// <param name="command">ユーザー指定コマンド</param>
        public override void SendUserCommand(string command)
        {
            // Framed with checksum and terminator, but sent without the lock and without waiting
            // for an ACK.
            this.SendCommand(this.CreateSendMessage(command));
        }


        /// <summary>
        /// トータルステーションからの情報を受け取る際に呼ばれるハンドラを登録する
        /// </summary>
        /// <param name="hander">トータルステーションからの情報を受け取る際に呼ばれるイベント</param>
        public void RegistDataReceivedEventHandler(SerialDataReceivedEventHandler hander)
        {
            // Changes to the handler list are made under the serial lock, so they happen between
            // exchanges.
            lock (this.scopedLockField)
            {
                this.commObjectField.DataReceived += hander;
            }
        }

        /// <summary>
        /// トータルステーションからの情報を受け取る際に呼ばれるハンドラを解除する
        /// </summary>
        /// <param name="hander">トータルステーションからの情報を受け取る際に呼ばれるイベント</param>
        public void ReleaseDataReceivedEventHander(SerialDataReceivedEventHandler hander)
        {
            lock (this.scopedLockField)
            {
                this.commObjectField.DataReceived -= hander;
            }
        }

        /// <summary>
        /// Runs on the thread started by Initialize until Release sets the flag or signals the
        /// release event.
        /// </summary>
        private void PollingAngleData()
        {
            // The first pass waits only 1 ms, so angles are fetched almost at once; later passes
            // wait the configured interval.
            int irWaitInterval = 1;

            while (!this.endAngleUpdateField)
            {
                // Waiting on the release event instead of sleeping lets Release end the thread
                // without waiting out a full interval.
                if (this.releaseEventField.WaitOne(irWaitInterval, false))
                {
                    break;
                }

                bool irMeasuring;
                lock (this.fieldSycObject)
                {
                    irMeasuring = this.measureDistStatusField.Measuring;
                }

                // While measuring, the distance replies supply the angles, so polling skips the
                // port.
                if (!irMeasuring && this.angleUpdateEnabledField)
                {
                    // The lock covers the whole command, ACK and data line; the unlocked
                    // SendRecvCommand is used below because the lock is already held.
                    lock (this.scopedLockField)
                    {
                        try
                        {
                            if (this.commObjectField == null)
                            {
                                throw new InvalidOperationException();
                            }

                            // Clears leftover bytes so the next data read starts at this poll's
                            // reply.
                            this.commObjectField.DiscardInBuffer();
                            string irHVTotalStr = string.Empty;
                            string irMeasureCmd = CreateSendMessage(MeasureStartAngleCmd);
                            // mode true: after three failed attempts it throws
                            // InvalidOperationException, which the generic catch logs, and the
                            // thread keeps polling.
                            if (this.SendRecvCommand(irMeasureCmd, true))
                            {
                                string irEndSymbol = SelectEndSymbol();
                                irHVTotalStr = ReadLine("Q", irEndSymbol, this.TimeoutForData);
                                this.WriteLog("TSRemoteTopcon2::PollingAngleData() [Read] Message " + irHVTotalStr);
                                if (CheckBCC(irHVTotalStr))
                                {
                                    // Angle-only reply: "Q", unsigned vertical digits, then signed
                                    // horizontal digits.
                                    Regex irAngleRegex = new Regex(@"[Q](?<VA>[0-9]+)(?<HA>[+-][0-9]+)");
                                    Match irGroup = irAngleRegex.Match(irHVTotalStr);
                                    if (irGroup.Success)
                                    {
                                        string irVAValue = irGroup.Groups["VA"].Value;
                                        string irHAValue = irGroup.Groups["HA"].Value;
                                        Angle irVAAngle = ConvertToAngle(irVAValue);
                                        Angle irHAAngle = ConvertToAngle(irHAValue);

                                        bool irChanged = false;
                                        lock (this.fieldSycObject)
                                        {
                                            // Offset is applied before the comparison, so the
                                            // stored and new values are both in station terms.
                                            if (this.haOffsetStationField.HasValue)
                                            {
                                                irHAAngle = (irHAAngle + this.haOffsetStationField.Value).Normalization();

                                            }
                                            // Only a real change is stored and reported, which
                                            // prevents an event on every poll.
                                            if (this.measureAngleDataField.VA != irVAAngle ||
                                                this.measureAngleDataField.HA != irHAAngle)
                                            {
                                                this.measureAngleDataField.VA = irVAAngle;
                                                this.measureAngleDataField.HA = irHAAngle;
                                                irChanged = true;
                                            }
                                        }

                                        // Signalled after every parsed poll, even if nothing
                                        // changed.
                                        this.angleDataReadyField.Set();


                                        if (irChanged)
                                        {
                                            this.OnAngleChanged();
                                        }
                                        angleGetField = true;
                                    }
                                    else
                                    {
                                        this.WriteLog("TSRemoteTopcon2::PollingAngleData() [Error] Matching NG");
                                    }
                                }
                            }
                        }
                        catch (TimeoutException)
                        {
                            this.WriteLog("TSRemoteTopcon2::PollingAngleData() [TimeoutException]");
                        }
                        catch (Exception ex)
                        {
                            this.WriteLog("TSRemoteTopcon2::PollingAngleData() [Exception] Exception Message = " + ex.Message);
                        }
                    }
                }

                // Any change to the interval takes effect on the next wait.
                irWaitInterval = this.angleUpdateIntervalField;
            }
        }

        /// <summary>
        /// 通信ラインから文字列を改行まで読み取る
        /// </summary>
        /// <param name="startSymbol">開始条件</param>
        /// <param name="endSymbol">読み取り終わり条件</param>
        /// <param name="timeout">タイムアウト値</param>
        /// <returns>読み取った文字列</returns>
        protected override string ReadLine(string startSymbol, string endSymbol, int timeout)
        {
            // The base read stops at the end symbol; the check below then looks at the byte that
            // follows.
            string irResult = base.ReadLine(startSymbol, endSymbol, timeout);

            // With CRLF the end symbol already contains CR, so a further CR is taken to mean the
            // frame is malformed.
            if (this.TerminalEnabled == TSControl.TerminalType.CRLF)
            {
                if (this.CheckNextByte(CR_CODE) == false)
                {
                    return string.Empty;
                }
            }
            else if (this.TerminalEnabled == TSControl.TerminalType.CR)
            {
                // With CR the end symbol ends at CR, so an LF that follows causes the line to be
                // rejected.
                if (this.CheckNextByte(LF_CODE) == false)
                {
                    return string.Empty;
                }
            }

            // The empty string returned above fails CheckBCC, because without ETX its length is 0,
            // which is less than 4.
            return irResult;
        }

        /// <summary>
        /// Returns false only when the next byte equals iNGCode. If no byte is present after one
        /// sleep, it returns true. Any byte it checks is consumed from the port.
        /// </summary>
        private bool CheckNextByte(int iNGCode)
        {
            // 次のデータを判定する
            if (this.commObjectField.BytesToRead == 0) // 次のデータが読み込めない
            {
                // １バイト読み取り時間待つ
                Thread.Sleep(this.WaitTimeForOneByteRead);
                // Checked once after the sleep; a byte that arrives later is left for the next
                // read.
                if (this.commObjectField.BytesToRead != 0)
                {
                    // 次のデータが I バイト
                    if (this.commObjectField.ReadByte() == iNGCode)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // 次のデータが I バイト
                if (this.commObjectField.ReadByte() == iNGCode)
                {
                    return false;
                }
            }
            // No byte, or a byte other than iNGCode, counts as a good end of line.
            return true;
        }



        /// <summary>
        /// 送信する文字列を生成する
        /// </summary>
        /// <param name="command">仕様書に記述されているコマンド</param>
        /// <returns>生成された送信文字列</returns>
        private string CreateSendMessage(string command)
        {
            string irSendMessage = string.Empty;
            // Frame = body + three-digit checksum + ETX. Example: "N" is 0x4E, which is 78, so it
            // becomes "N078" followed by ETX.
            irSendMessage = command + CreateBCCString(command) + ETX_CODE;

            // The terminator must match what SelectEndSymbol expects from the instrument, since
            // both read TerminalEnabled.
            if (this.TerminalEnabled == TSControl.TerminalType.CRLF)
            {
                irSendMessage += CR_CODE.ToString() + LF_CODE.ToString();
            }
            else if (this.TerminalEnabled == TSControl.TerminalType.CR)
            {
                irSendMessage += CR_CODE;
            }

            return irSendMessage;
        }

        /// <summary>
        /// コマンドからBCCを生成する
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <returns>生成したBCC</returns>
        private string CreateBCCString(string command)
        {
            // Starts at 0, so an empty command gives "000".
            byte irBccByte = 0;

            char[] irCha = command.ToCharArray();
            foreach (char irCh in irCha)
            {
                // XOR of the low byte of each character; the order of the characters does not
                // change the result.
                irBccByte = (byte)((byte)irCh ^ irBccByte);
            }
            // Always three decimal digits, because a byte is at most 255; for example 6 becomes
            // "006".
            return string.Format("{0:000}", (int)irBccByte);
        }

        /// <summary>
        /// Ack(データが正常に受信できましたの返答)を送信
        /// </summary>
        private void SendAck()
        {
            string irSendMessage;
            irSendMessage = CreateSendMessage(ACK_CODE.ToString());
            this.SendCommand(irSendMessage);
        }

        /// <summary>
        /// トータルから受信したメッセージをチェックする
        /// </summary>
        /// <param name="receivedData">受信したデータ</param>
        /// <returns>BCCが一致した場合はtrue、不一致の場合はfalseを返します</returns>
        private bool CheckBCC(string receivedData)
        {
            // Without ETX the whole string is checked, which lets the trailing bytes of a reply be
            // tolerated.
            int irETXPos = receivedData.IndexOf(ETX_CODE);
            // A read that returned an empty string ends up here with length 0 and fails the length
            // check.
            if (irETXPos < 0)
            {
                irETXPos = receivedData.Length;
            }
            if (irETXPos < 4)   // 最低でも 4 文字ある。Q+BCC+ETX+CR+LF
            {
                return false;
            }

            // The three characters before ETX are the received checksum; everything before them is
            // checksummed again. Example: "N078" + ETX has ETX at index 4, reads "078" and
            // computes it over "N".
            string irReadBCC = receivedData.Substring(irETXPos - 3, 3);
            string irCreateBCC = this.CreateBCCString(receivedData.Substring(0, irETXPos - 3));
            return irReadBCC == irCreateBCC;
        }

        /// <summary>
        /// 応答処理
        /// </summary>
        /// <returns>処理結果</returns>
        private bool CheckResponse()
        {
            // Reads from the ACK character up to the end symbol within the command timeout.
            string irEndSymbol = this.SelectEndSymbol();
            string irResponse = base.ReadLine(ACK_CODE.ToString(), irEndSymbol, this.TimeoutForCmdReceived);
            // A valid reply is ACK followed by "006", the checksum of ACK alone; any other text,
            // including a NAK reply, counts as failure.
            string irCheckStr = ACK_CODE + this.CreateBCCString(ACK_CODE.ToString());
            if (string.Compare(irResponse, irCheckStr) == 0)
            {
                this.WriteLog("TSRemoteTopcon2::CheckResponse() [Success] Response OK");
                return true;
            }
            this.WriteLog("TSRemoteTopcon2::CheckResponse() [Error] Response Error");
            return false;
        }

        /// <summary>
        /// 終了文字列を取得する
        /// </summary>
        /// <returns>取得した終了文字列</returns>
        private string SelectEndSymbol()
        {
            // Must match the terminator that CreateSendMessage appends, so that replies are read
            // up to the same bytes.
            string irEndSymbol = string.Empty;
            if (this.TerminalEnabled == TSControl.TerminalType.CRLF)
            {
                irEndSymbol = ETX_CODE.ToString() + CR_CODE.ToString() + LF_CODE.ToString();
            }
            else if (this.TerminalEnabled == TSControl.TerminalType.CR)
            {
                irEndSymbol = ETX_CODE.ToString() + CR_CODE.ToString();
            }
            else
            {
                irEndSymbol = ETX_CODE.ToString();
            }
            return irEndSymbol;
        }

        /// <summary>
        /// 指定文字数まで文字列の先頭に 「0」 を挿入する。
        /// </summary>
        /// <param name="s">挿入する文字列</param>
        /// <param name="len">指定文字数</param>
        /// <returns>文字を挿入した文字列</returns>
        private string FormatZero(string s, int len)
        {
            // Strings that are already long enough are returned unchanged, and the pad must fit
            // within the eleven-zero literal.
            if (s.Length < len)
            {
                // A leading minus stays in front of the zeros. Example: "-1234" with len 7 becomes
                // "-" + "00" + "1234".
                if (s[0] == '-')
                {
                    s = s.Substring(1);
                    // One position is reserved for the sign, so the digits are padded to len - 1.
                    s = '-' + "00000000000".Substring(0, len - s.Length - 1) + s;
                }
                else
                {
                    // Example: "12345" with len 7 becomes "0012345".
                    s = "00000000000".Substring(0, len - s.Length) + s;
                }
            }
            return s;
        }

        /// <summary>
        /// 距離測定結果を距離データ形式に変換する
        /// 距離値(9桁)
        /// </summary>
        /// <param name="value">距離測定結果文字列</param>
        /// <returns>変換した距離データ</returns>
        private Distance ConvertToDistance(string value)
        {
            // Inserts a decimal point after the first six characters, sign included. Example:
            // "+00123456" becomes "+00123.456" and is parsed as 123.456 m.
            return Distance.Parse(value.Substring(0, 6) + "." + value.Substring(6, value.Length - 6), DistanceUnit.Meter);
        }

        /// <summary>
        /// 距離測定結果をAngle形式に変換する 
        /// 角度値(7 桁または 8桁)
        /// </summary>
        /// <param name="value">距離測定結果文字列</param>
        /// <returns>変換したAngleデータ</returns>
        private Angle ConvertToAngle(string value)
        {
            // Signed values (horizontal angles) have one more leading character than unsigned
            // vertical ones, so the split point moves.
            Regex irSignRegex = new Regex(@"[+-]+");
            Match irMatch = irSignRegex.Match(value);
            if (irMatch.Success)
            {
                // Example: "+1234530" becomes "+123-4530" before DMS parsing.
                return Angle.Parse(value.Substring(0, 4) + "-" + value.Substring(4, value.Length - 4), AngleUnit.DMS);
            }
            // Example: "0901520" becomes "090-1520" before DMS parsing.
            return Angle.Parse(value.Substring(0, 3) + "-" + value.Substring(3, value.Length - 3), AngleUnit.DMS);
        }

        /// <summary>
        /// 高さ、反射計算の設定を　【オン】にする
        /// </summary>
        private void SetHR()
        {
            // Its result is ignored, so a missing ACK does not stop SynchronizeSettings.
            string irSetDataCmd = CreateSendMessage(SetHRCmd);
            this.SendRecvCommand_Lock(irSetDataCmd, false);
        }

        /// <summary>
        /// 距離測定の VA 天頂 or 水平 をセットする
        /// </summary>
        /// <param name="v0dir">VA天頂 or 水平</param>
        private void SetV0Direction(ObveDex.Mobile.App.AngleV0Direction v0dir)
        {
            // Any value other than Horizontal selects the zenith command.
            string irSetDataCmd = this.CreateSendMessage(v0dir == ObveDex.Mobile.App.AngleV0Direction.Horizontal ? SetV0H : SetV0Z);
            this.SendRecvCommand_Lock(irSetDataCmd, false);
        }

        /// <summary>
        /// プリズム定数セット
        /// </summary>
        /// <param name="psmConst">プリズム定数(ｍ)</param>
        private void SetPrismConst(Distance psmConst)
        {
            // Metres to millimetres, truncated toward zero. Example: 0.030 m gives 30 and is sent
            // as "ZP1+30"; -0.030 m gives "ZP1-30".
            int irPrismConst = (int)(double)(psmConst * (Distance)1000.0);
            // Only -98 to 98 mm is sent; a value outside that range sends nothing and raises no
            // error.
            if (-99 < irPrismConst && irPrismConst < 99)
            {
                string irCmd;
                if (irPrismConst >= 0)
                {
                    irCmd = CreateSendMessage(SetPrismConstCmd + "+" + irPrismConst.ToString("D2"));
                }
                else
                {
                    // The sign is written separately and the magnitude is padded to two digits, so
                    // -5 mm becomes "ZP1-05".
                    irCmd = CreateSendMessage(SetPrismConstCmd + "-" + (-irPrismConst).ToString("D2"));
                }
                this.SendRecvCommand_Lock(irCmd, false);
            }
        }

        /// <summary>
        /// プリズム定数の取得
        /// </summary>
        /// <returns>プリズム定数</returns>
        private Distance GetPrismConst()
        {
            string irGetPrismConstCmd = this.CreateSendMessage(GetPrismConstCmd);
            for (int i = 0; i < 3; i++)
            {
                lock (this.scopedLockField)
                {
                    if (this.SendRecvCommand(irGetPrismConstCmd, false))
                    {
                        string irEndSymbol = SelectEndSymbol();
                        string irPrismConstStr = ReadLine("Q", irEndSymbol, this.TimeoutForData);
                        if (CheckBCC(irPrismConstStr))
                        {
                            int irPrismConst = int.Parse(irPrismConstStr.Substring(1, 3));
                            if (-99 < irPrismConst && irPrismConst < 99)
                            {
                                return (Distance)irPrismConst / (Distance)1000;
                            }
                        }
                    }
                }
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// ターゲットタイプの設定
        /// </summary>
        /// <param name="target">ターゲットタイプ</param>
        private void SetTargetType(TsMsrTargetType target)
        {
            // Any target other than Prism selects the sheet command.
            string irSetTargetTypeCmd = this.CreateSendMessage((target == TsMsrTargetType.Prism) ? SetTargetPR : SetTargetDR);
            this.SendRecvCommand_Lock(irSetTargetTypeCmd, false);
        }

        /// <summary>
        /// 距離測定の SDVA の角度測定基準
        /// </summary>
        public override ObveDex.Mobile.App.AngleV0Direction VA0Direction
        {
            // Sends a command only when the value changes, and the send happens after the field
            // lock is released.
            set
            {
                bool irChanged = false;
                lock (this.fieldSycObject)
                {
                    if (this.va0DirectionField != value)
                    {
                        irChanged = true;
                        this.va0DirectionField = value;
                    }
                }
                if (irChanged)
                {
                    this.SetV0Direction(value);
                }
            }
        }

        /// <summary>
        /// コマンドをトータルステーションに送信する
        /// </summary>
        /// <param name="command">送信するコマンド</param>
        private bool SendCommand(string command)
        {
            // False when there is no port or when WriteEx reports failure.
            return (this.commObjectField != null && this.commObjectField.WriteEx(command));
        }

        /// <summary>
        /// スレッドセーフでトータルステーションにコマンドを送信する
        /// 例外は吸収する
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <param name="mode">例外時の処理 true:例外を発生させるか falseで例外を吸収する</param>
        /// <returns>成功時true 失敗した時false</returns>
        private bool SendRecvCommand_TryCatch(string command, bool mode)
        {
            bool irResult = false;
            try
            {
                irResult = this.SendRecvCommand_Lock(command, mode);
            }
            catch
            {
            }
            return irResult;
        }

        /// <summary>
        /// Takes the serial lock for the retry loop only; the exception for mode true is thrown
        /// after the lock is released.
        /// </summary>
        private bool SendRecvCommand_Lock(string command, bool mode)
        {
            bool irResult = false;
            lock (this.scopedLockField)
            {
                irResult = this.SendRecvCommand(command);
            }
            this.ThrowInvalidOperationExxception(irResult, mode);
            return irResult;
        }

        /// <summary>
        /// Unlocked form; callers must already hold scopedLockField, as PollingAngleData does.
        /// </summary>
        private bool SendRecvCommand(string command, bool mode)
        {
            bool irResult = false;
            irResult = this.SendRecvCommand(command);
            this.ThrowInvalidOperationExxception(irResult, mode);

            return irResult;
        }

        /// <summary>
        /// コマンドを送信し応答をチェックする
        /// </summary>
        /// <param name="command">送信するコマンド</param>
        /// <returns>応答処理が成功ならtrue 失敗ならfalse</returns>
        private bool SendRecvCommand(string command)
        {
            bool irResult = false;
            // Up to three attempts, each a write followed by an ACK read; the loop stops at the
            // first success.
            for (int i = 0; i < 3; i++)
            {
                if (this.SendCommand(command) && this.CheckResponse())
                {
                    irResult = true;
                    break;
                }
            }
            return irResult;
        }

        /// <summary>
        /// Throws only for a failed exchange with mode true; otherwise the caller gets the false
        /// result.
        /// </summary>
        private void ThrowInvalidOperationExxception(bool success, bool mode)
        {
            if (success == false)
            {
                if (mode)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
