/*
 * Talks to a measuring instrument over a serial connection using framed ASCII commands, each
 * answered by ACK or NACK and retried up to three times, with all exchanges serialised on
 * scopedLockField. After Initialize, a polling thread sends "$REC" at the angle update interval
 * and turns PN replies into horizontal and vertical angles while no distance measurement runs.
 * MeasureStartDist sends setup and start commands, then a second thread waits for DataReceived
 * signals and reads PN and SD packets, averaging the requested number of distances or tracking
 * without limit. Results go into fields guarded by fieldSycObject, and change events are raised
 * after that lock is released.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Collections.Generic;

namespace ObveDex.Mobile.Communications.TSControlDR
{
    /// <summary>
    /// Bellerio TS遠隔操作クラス
    /// </summary>
    public class TSRemoteBellerio : TSRemoteBase
    {
        /// <summary>
        /// 角度取得間隔(ms)
        /// </summary>
        const int UpdateAngInterval = 200;
        /// <summary>
        /// デフォルトのタイムアウト時間(ms)
        /// </summary>
        const int DefaultBaseTimeout = 2000;
        /// <summary>
        /// スレッド強制終了後の待ち時間(ms)
        /// </summary>
        const int ThreadAbortTime = 2000;

        /// <summary>
        /// Null while no angle polling thread exists; StartAngleThread creates one only in that
        /// case, and EndAngleThread sets it back to null so Initialize can start a fresh thread.
        /// </summary>
        Thread anglePollingThreadField;
        /// <summary>
        /// Same null-means-stopped rule for the distance thread; EndDistanceThread clears it after
        /// waiting up to ThreadAbortTime, even if the thread has not finished by then.
        /// </summary>
        Thread measureThreadField;
        /// <summary>
        /// Set by MeasureStartDist while it sends its setup commands; the polling thread checks it
        /// together with the measuring status and skips its "$REC" request while either is set.
        /// </summary>
        bool measureStarttingField;
        /// <summary>
        /// Number of distance samples still awaited in averaging mode; ProcDistancePacket
        /// decrements it and computes the average when it reaches 0. With an average count of 0 it
        /// starts at 0 and samples are accepted without limit.
        /// </summary>
        int currentMsrRestField;
        /// <summary>
        /// Cached value returned by the Lumiguide getter; the instrument is never queried for it.
        /// </summary>
        private TsLumiguideSwitch _TsLumiguideSwitch;

        /// <summary>
        /// Timeout passed to ReadLine when CheckResponse waits for ACK/NACK and by the two-argument
        /// GetAnserData; Initialize sets it from BaseTimeout and MeasureStartDist lowers it to 1000
        /// ms while sending its start commands.
        /// </summary>
        int TimeoutForReceiveAck = DefaultBaseTimeout;
        int TimeoutForReceiveData = DefaultBaseTimeout;

        /// <summary>
        /// 角度取得スレッド終了指示用イベント
        /// </summary>
        System.Threading.ManualResetEvent releaseAngleThreadEventField =
            new ManualResetEvent(false);
        /// <summary>
        /// 距離取得スレッド終了指示用イベント
        /// </summary>
        System.Threading.ManualResetEvent releaseDistanceThreadEventField =
            new ManualResetEvent(false);

        /// <summary>
        /// データ受信通知用イベント
        /// </summary>
        System.Threading.AutoResetEvent receivedDataEventField =
            new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// 測距平均取得のための測距回数(平均値取得モード:回数、追尾モード:0)
        /// </summary>
        int currentAveCountField = 1;
        /// <summary>
        /// 距離平均計算用データ保持
        /// </summary>
        ObveDex.Mobile.Common.Distance currentMsrSumField = 0;

        /// <summary>
        /// 同期ロック用オブジェクト
        /// </summary>
        object scopedLockField = new object();
        /// <summary>
        /// フルスペックのTSならfalse
        /// ダイレクトレクティブTSならtrue
        /// 初期値はrecトリガタイプ
        /// </summary>
        private bool InstrumentModel = true;

        /// <summary>
        /// Seeds the base-class timeout with DefaultBaseTimeout and the polling interval with 200
        /// ms; Initialize and PollingAngleDataThread read these values later.
        /// </summary>
        public TSRemoteBellerio()
        {
            baseTimeoutField = DefaultBaseTimeout;
            angleUpdateIntervalField = UpdateAngInterval;
        }

        /// <summary>
        /// COMポート初期化
        /// </summary>
        /// <returns></returns>
        protected override bool Initialize()
        {
            // Stopping both threads first means StartAngleThread below sees a null thread field
            // and starts one new poller, even when Initialize is called again on a live
            // connection.
            EndAllThread();

            // ACK and data waits use whatever BaseTimeout returns at this point, not the
            // DefaultBaseTimeout constant directly.
            TimeoutForReceiveAck = BaseTimeout;
            TimeoutForReceiveData = BaseTimeout;
            StartAngleThread();

            return true;
        }
        /// <summary>
        /// 接続確認
        /// </summary>
        /// <returns></returns>
        protected override bool CheckConnect()
        {
            //接続チェック
            return SendRecvCommand_TryCatch("$AVE", false);
        }


        /// <summary>
        /// TS設定同期処理
        /// </summary>
        /// <param name="mode">true:Windows->Data Collector false:Data Collector->Windows</param>
        /// <returns>true:正常終了 false:失敗</returns>
        public override bool SynchronizeSettings(bool initInstrument, bool mode)
        {
            // Failed exchanges below are called with mode true and throw
            // InvalidOperationException; that, or indexing a CND string that is too short, lands
            // in the catch at the end and the method returns false.
            try
            {
                ObveDex.Mobile.App.AngleV0Direction va0Direction;
                ObveDex.Mobile.Common.Distance prismConst;
                TsMsrTargetType targetType;
                int averageCount;
                ObveDex.Mobile.Common.Temperature temperature;
                ObveDex.Mobile.Common.Pressure pressure;
                // Snapshot of the app-side settings taken under fieldSycObject so the comparisons
                // below work on one consistent set; the lock is released before any serial
                // traffic.
                lock (fieldSycObject)
                {
                    va0Direction = va0DirectionField;
                    prismConst = prismConstField;
                    targetType = targetTypeField;
                    averageCount = averageCountField;
                    temperature = temperatureField;
                    pressure = pressureField;
                }

                // Resetting the flag lets CommGetTargetType query "?TGT" again; if that query
                // times out or fails it sets the flag back to false.
                if (initInstrument)
                {
                    InstrumentModel = true;
                }

                // mode true pushes the app values to the instrument unconditionally and returns
                // true; the vertical-angle origin is not sent in this branch.
                if (mode)
                {
                    //上書き
                    CommSetTargetType(targetType);
                    CommSetPrismConst(prismConst);
                    CommSetAveCount(averageCount);
                    CommSetTmpPress(temperature, pressure);
                }
                else
                {
                    // CommGetCND returns the reply text from index 4 on; positions 9 to 12 of it
                    // are checked and rewritten below, so a string shorter than 13 characters
                    // throws IndexOutOfRangeException and the method returns false.
                    string strCND = CommGetCND();
                    byte[] p = Encoding.ASCII.GetBytes(strCND);
                    //Slope measurement (mode2: SD, V, HD) && H Center of Curvature
                    if (p[9] != '2' || p[10] != 'M' || p[11] != 'D' || p[12] != 'V')
                    {
                        // Only the four bytes at positions 9 to 12 are overwritten; the rest of
                        // the condition string is written back unchanged through CommSetCND.
                        p[9] = (byte)'2';
                        p[10] = (byte)'M';
                        p[11] = (byte)'D';
                        p[12] = (byte)'V';
                        strCND = Encoding.ASCII.GetString(p, 0, p.Length);
                        CommSetCND(strCND);
                    }
                    // The instrument-side origin is derived from the byte at position 12: 'H' maps
                    // to Horizontal and any other value to Compass.
                    ObveDex.Mobile.App.AngleV0Direction va0direction =
                        (p[12] == 'H') ?
                        ObveDex.Mobile.App.AngleV0Direction.Horizontal : ObveDex.Mobile.App.AngleV0Direction.Compass;

                    // Each of these getters sends a query and throws InvalidOperationException
                    // after three failed reads, which aborts the comparison and makes the method
                    // return false.
                    ObveDex.Mobile.Common.Distance distPSM = CommGetPrismConst();
                    TsMsrTargetType distTargetType = CommGetTargetType();
                    int distAverageCount = CommGetAveCount();
                    ObveDex.Mobile.Common.Temperature distTemp;
                    ObveDex.Mobile.Common.Pressure distPress;
                    CommGetTmpPress(out distTemp, out distPress);

                    //値のチェック
                    if (va0Direction != va0direction
                        || System.Math.Abs(prismConst - distPSM) > EPSILON
                        || targetType !=distTargetType
                        || averageCount != distAverageCount
                        || System.Math.Abs(temperature - distTemp) > EPSILON
                        || System.Math.Abs(pressure - distPress) > EPSILON)
                    {

                        // Floating values count as different only when they differ by more than
                        // EPSILON, so tiny rounding gaps between app and instrument are ignored.
                        // DoYouSetData collects only the mismatching pairs, app value first and
                        // instrument value second.
                        DoYouSetData dataToTs = new DoYouSetData();
                        if (va0Direction != va0direction)
                        {
                            dataToTs.SetV0Direction(va0Direction, va0direction);
                        }
                        if (System.Math.Abs(prismConst - distPSM) > EPSILON)
                        {
                            dataToTs.SetPrismConst(prismConst, distPSM);
                        }
                        if (targetType != distTargetType)
                        {
                            dataToTs.SetTargetType(targetType, distTargetType);
                        }
                        if ( averageCount != distAverageCount)
                        {
                            // The two average counts are handed over converted from int to
                            // Distance, the type SetAverage takes.
                            dataToTs.SetAverage((ObveDex.Mobile.Common.Distance)averageCount, (ObveDex.Mobile.Common.Distance)distAverageCount);
                        }
                        if (System.Math.Abs(temperature - distTemp) > EPSILON)
                        {
                            dataToTs.SetTemperature(temperature, distTemp);
                        }
                        if (System.Math.Abs(pressure - distPress) > EPSILON)
                        {
                            dataToTs.SetPressure(pressure, distPress);
                        }

                        // DoYouSetValuesInTS decides whether to synchronise at all and, through
                        // dataToTs.UseDataRecorder, in which direction; the object is also kept in
                        // SyncData. A false result makes the method return false without writing
                        // any of the compared values.
                        bool syncEnable = DoYouSetValuesInTS(dataToTs);
                        SyncData = dataToTs;
                        if (syncEnable)
                        {
                            // UseDataRecorder true means the app values win: only the mismatching
                            // items are written to the instrument, and temperature and pressure
                            // share one command, so a difference in either sends both.
                            if (dataToTs.UseDataRecorder)
                            {
                                if (va0Direction != va0direction)
                                {
                                    // Position 12 is set from the app's origin and the CND string,
                                    // which already carries the values forced at positions 9 to
                                    // 11, is written back.
                                    p[12] = (va0Direction == ObveDex.Mobile.App.AngleV0Direction.Horizontal ? (byte)'H' : (byte)'V');
                                    strCND = Encoding.ASCII.GetString(p, 0, p.Length);
                                    CommSetCND(strCND);
                                }
                                if (targetType != distTargetType)
                                {
                                    CommSetTargetType(targetType);
                                }
                                if (System.Math.Abs(prismConst - distPSM) > EPSILON)
                                {
                                    CommSetPrismConst(prismConst);
                                }
                                if (averageCount != distAverageCount)
                                {
                                    CommSetAveCount(averageCount);
                                }
                                if (System.Math.Abs(temperature - distTemp) > EPSILON
                                    || System.Math.Abs(pressure - distPress) > EPSILON)
                                {
                                    CommSetTmpPress(temperature, pressure);
                                }
                            }
                            else
                            {
                                // Otherwise the instrument values win and are copied into the app
                                // fields under the lock; the vertical-angle origin field is left
                                // as it is.
                                lock (fieldSycObject)
                                {
                                    prismConstField = distPSM;
                                    targetTypeField = distTargetType;
                                    averageCountField = distAverageCount;
                                    temperatureField = distTemp;
                                    pressureField = distPress;
                                }
                            }

                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            // true is returned both when the values already matched and when a synchronisation was
            // carried out.
            return true;
        }
        /// <summary>
        /// COMポート開放
        /// </summary>
        /// <returns></returns>
        public override void Release()
        {
            // Only the two worker threads are stopped here; nothing in this method closes the
            // serial object.
            EndAllThread();
        }
        /// <summary>
        /// 鉛直角原点位置(HOR/ZEN/ COMP)の設定
        /// </summary>
        /// <param name="value"></param>
        public override ObveDex.Mobile.App.AngleV0Direction VA0Direction
        {
            set
            {
                // The field is updated under the lock, but the instrument is written only after
                // the lock is released and only when the value changed, so assigning the same
                // direction again causes no serial traffic.
                bool updateTsSetting = false;
                lock (fieldSycObject)
                {
                    if (va0DirectionField != value)
                    {
                        updateTsSetting = true;
                        va0DirectionField = value;
                    }
                }
                if (updateTsSetting)
                {
                    // CommSetV0Direction reads the CND string, changes one byte and writes it
                    // back; a failure throws InvalidOperationException to the setter's caller
                    // while the field keeps the new value.
                    CommSetV0Direction(value);
                }
            }
        }

        /// <summary>
        /// 平盤Hzを設定
        /// </summary>
        /// <returns></returns>
        public override bool SetHAngle(ObveDex.Mobile.Common.Angle ha)
        {
            // The station offset is subtracted because ProcAnglePacket adds it back to every angle
            // read from the instrument; with an offset of 10° and a wanted 30°, the instrument is
            // set to 20°, later reports 20°, and the app sees 30° again.
            lock (fieldSycObject)
            {
                if (haOffsetStationField.HasValue)
                {
                    ha = (ha - haOffsetStationField).Normalization();
                }
            }

            // Builds a 7-character DMS string padded by FormatZero, without vertical-origin
            // conversion; the result is false on any failure because the TryCatch wrapper swallows
            // exceptions.
            string command = "!HAN" + ToAngleString(ha, ObveDex.Mobile.Common.AngleUnit.DMS, 7, false);
            return SendRecvCommand_TryCatch(command, false);
        }

        /// <summary>
        /// 測距開始
        /// </summary>
        /// <returns></returns>
        public override bool MeasureStartDist(TsMsrMode msrMode)
        {
            //スレッド終了まで待って今回分から処理開始
            EndDistanceThread();

            //測距値初期化
            lock (fieldSycObject)
            {
                // Clearing both the single and the averaged distance under fieldSycObject keeps
                // readers from seeing values of the previous run once the new one starts.
                measureDistDataField.SD = measureDistDataField.aveSD = ObveDex.Mobile.Common.Distance.DataEmpty;
                measureDistStatusField.HasDistData = false;
            }

            //測距回数にもとづいて初期化
            currentAveCountField = currentMsrRestField = AverageCount;
            // Running sum for the averaged distance; ProcDistancePacket adds each accepted SD
            // value and divides by currentAveCountField when currentMsrRestField reaches 0.
            currentMsrSumField = 0;
            //PSM
            List<string> commands = new List<string>();
            // Prism constant and target type are sent only for prism targets; the constant is
            // truncated to thousandths, e.g. -0.0305 gives -30 and "!PSM-030", while 0.0155 gives
            // 15 and "!PSM0015".
            if (TargetPrism)
            {
                int psmConst = (int)(PrismConst * 1000);
                commands.Add(psmConst < 0 ? "!PSM-" + (-psmConst).ToString("D3") : "!PSM0" + psmConst.ToString("D3"));
                // Target-type commands go out only while InstrumentModel is true, the same rule
                // CommSetTargetType follows.
                if (InstrumentModel)
                {
                    commands.Add(TargetType == TsMsrTargetType.TARGET_DR ? "!TGTN" : (TargetType == TsMsrTargetType.TARGET_RS ? "!TGTR" : "!TGTP"));
                }
            }
            // Two-digit average count, e.g. 3 gives "!AVE03" and 0 gives "!AVE00"; "$DNX" follows,
            // then "$MSR" for accurate mode or "$TRK" otherwise.
            commands.Add("!AVE" + currentAveCountField.ToString("D2"));
            commands.Add("$DNX");
            commands.Add(msrMode == TsMsrMode.MSR_ACCURATE ? "$MSR" : "$TRK");
            try
            {
                // Makes the polling thread skip its "$REC" request while this start sequence runs;
                // the finally block clears it again.
                measureStarttingField = true;
                lock (scopedLockField)
                {
                    // The shorter ACK timeout lasts only for these start commands; finally sets
                    // DefaultBaseTimeout back, not the value Initialize took from BaseTimeout.
                    TimeoutForReceiveAck = 1000;
                    foreach (string commad in commands)
                    {
                        // Called with mode true, so a failed exchange throws
                        // InvalidOperationException, which the first catch below hands to
                        // OnInvalidOperation.
                        if (!SendRecvCommand(commad, true))
                        {
                            return false;
                        }
                    }
                    // The new thread first locks scopedLockField to attach its DataReceived
                    // handler, so it waits until this method leaves the lock.
                    StartMeasureThread();
                    // An average count of 0 always reports StartTrackingMsr, even when accurate
                    // mode was requested.
                    if (currentAveCountField == 0)
                    {
                        OnMsrDistChanged(MsrDistEventType.StartTrackingMsr);
                    }
                    else
                    {
                        OnMsrDistChanged(msrMode == TsMsrMode.MSR_ACCURATE ?
                            MsrDistEventType.StartAccurateMsr : MsrDistEventType.StartTrackingMsr);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // A communication failure is reported through OnInvalidOperation without sending a
                // stop command; any other exception instead tries MeasureStopDist.
                OnInvalidOperation();
                return false;
            }
            catch
            {
                MeasureStopDist();
                return false;
            }
            finally
            {
                // Runs also for returns inside the try, so the polling thread is not left paused
                // and the ACK timeout is not left at 1000 ms.
                measureStarttingField = false;
                TimeoutForReceiveAck = DefaultBaseTimeout;
            }
            return true;
        }
        /// <summary>
        /// 測距停止
        /// </summary>
        /// <returns></returns>
        public override bool MeasureStopDist()
        {
            //測距停止指示
            if (!SendRecvCommand_TryCatch("$AVE", false))
            {
                // StopMsr and InvalidOperation are reported only when the status says a
                // measurement is running, so stopping an idle instrument raises no event.
                if (MeasureDistStatus.Measuring)
                {
                    OnInvalidOperation();
                }
                return false;
            }
            //測距スレッド終了
            EndDistanceThread();
            if (MeasureDistStatus.Measuring)
            {
                OnMsrDistChanged(MsrDistEventType.StopMsr);
            }
            return true;
        }
        /// <summary>
        /// 測定データ初期化
        /// </summary>
        /// <returns></returns>
        public override bool MeasureResetDist()
        {
            // The stop result is ignored, so the stored distances are cleared and true is returned
            // even when the stop command failed.
            MeasureStopDist();
            lock (fieldSycObject)
            {
                measureDistDataField.SD = measureDistDataField.aveSD = ObveDex.Mobile.Common.Distance.DataEmpty;
                measureDistStatusField.HasDistData = false;
            }
            return true;
        }
        /// <summary>
        /// 平均値測定回数の設定
        /// </summary>
        /// <param name="Count"></param>
        /// <returns></returns>
        public override bool SetAverageCount(int Count)
        {
            try
            {
                lock (fieldSycObject)
                {
                    // The app value is stored before the command is sent, so after a failed send
                    // the app keeps the new count while the instrument may still hold the old one.
                    averageCountField = Count;
                }
                CommSetAveCount(Count);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ターゲット(見通し点)情報設定
        /// </summary>
        /// <param name="targetCoord"></param>
        /// <param name="targetHeight"></param>
        /// <returns></returns>
        public override bool StakeoutStartDist(ObveDex.Mobile.Common.Coordinate instCoord, ObveDex.Mobile.Common.Distance instHeight,
            ObveDex.Mobile.Common.Coordinate targetCoord, ObveDex.Mobile.Common.Distance targetHeight)
        {
            //ターゲット設定
            try
            {
                // The three commands run in order and each throws on failure; an exception skips
                // the rest, leaves earlier ones applied, and the method returns false.
                CommSetInst(instCoord, instHeight);
                CommSetTarget(targetCoord);
                CommSetTargetHeight(targetHeight);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ターゲット(見通し点)情報クリア
        /// </summary>
        /// <returns></returns>
        public override bool StakeoutStopDist()
        {
            // The fixed 500 ms pause runs whether or not the command succeeded.
            bool ret = SendRecvCommand_TryCatch("$HAN", false);
            //通信切替え待ち
            System.Threading.Thread.Sleep(500);
            return ret;
        }

        /// <summary>
        /// レーザーポインタ状態取得/設定
        /// </summary>
        public override bool LaserPointer
        {
            set
            {
                // Both directions talk to the instrument every time; the getter sends "?LPT" and
                // throws InvalidOperationException after three failed reads rather than returning
                // a cached value.
                CommSetLaserPointer(value);
            }
            get
            {
                return CommGetLaserPointer();
            }
        }

        public override TsLumiguideSwitch Lumiguide
        {
            get
            {
                return _TsLumiguideSwitch;
            }
            set
            {
                // The cached value is stored before the command is sent, so the getter reports the
                // new setting even when CommSetLumiguideSwitch throws.
                _TsLumiguideSwitch = value;
                CommSetLumiguideSwitch(value);
            }
        }

        /// <summary>
        /// 角度取得スレッド開始
        /// </summary>
        private void StartAngleThread()
        {
            // Starting only when no thread is recorded keeps a single poller; EndAngleThread must
            // clear the field before another one can start.
            if (anglePollingThreadField == null)
            {
                anglePollingThreadField = new Thread(PollingAngleDataThread);
                anglePollingThreadField.Start();
            }
        }
        /// <summary>
        /// 測距スレッド開始
        /// </summary>
        private void StartMeasureThread()
        {
            // Same guard for the measurement thread; MeasureStartDist calls EndDistanceThread
            // first, so each measurement gets a new thread.
            if (measureThreadField == null)
            {
                measureThreadField = new Thread(WaitDistanceDataThread);
                measureThreadField.Start();
            }
        }
        /// <summary>
        /// 角度取得スレッド終了
        /// </summary>
        private void EndAngleThread()
        {
            if (anglePollingThreadField != null)
            {
                // Setting the event makes the polling loop's WaitOne return true and lets the
                // release checks in CheckResponse and GetAnserData end their reads early.
                releaseAngleThreadEventField.Set();

                //作業スレッド終了待ち
                if (!anglePollingThreadField.Join(ThreadAbortTime + UpdateAngInterval))
                {
                    // The join allows ThreadAbortTime plus one polling interval, 2200 ms, before
                    // the thread is aborted.
                    anglePollingThreadField.Abort();
                }
                anglePollingThreadField = null;
            }
            // Reset on every call, even when no thread existed, so a thread started later does not
            // find the event already set and exit at once.
            releaseAngleThreadEventField.Reset();
        }
        /// <summary>
        /// 測距スレッド終了
        /// </summary>
        private void EndDistanceThread()
        {
            if (measureThreadField != null)
            {
                // Setting the event ends WaitDistanceData's loop at its next check; the join waits
                // at most ThreadAbortTime and, unlike the angle thread, no abort follows.
                releaseDistanceThreadEventField.Set();

                //作業スレッド終了待ち
                measureThreadField.Join(ThreadAbortTime);
                measureThreadField = null;
            }
            // Reset for the same reason as in EndAngleThread: the next measurement thread would
            // otherwise stop immediately.
            releaseDistanceThreadEventField.Reset();
        }
        /// <summary>
        /// 両スレッド終了
        /// </summary>
        private void EndAllThread()
        {
            // The measurement thread is stopped first, then the poller.
            EndDistanceThread();
            EndAngleThread();
        }

        /// <summary>
        ///距離・角度取得スレッド
        /// </summary>
        private void PollingAngleDataThread()
        {
            // WaitOne with a timeout serves as the polling timer: false after the interval runs
            // the body, true once EndAngleThread sets the event ends the loop. The interval is
            // reread each cycle, so a changed angleUpdateIntervalField applies from the next wait.
            int timeout = angleUpdateIntervalField;
            while (!releaseAngleThreadEventField.WaitOne(timeout, false))
            {
                timeout = angleUpdateIntervalField;
                try
                {
                    // Holding scopedLockField for the whole request and reply keeps other commands
                    // from interleaving with "$REC"; fieldSycObject is taken inside it only to
                    // read the measuring flag.
                    lock (scopedLockField)
                    {
                        bool measuring;
                        lock (fieldSycObject)
                        {
                            measuring = measureDistStatusField.Measuring;
                        }
                        // No request is made while a measurement is starting or running, when the
                        // measurement thread handles PN packets instead, or while angle updates
                        // are disabled.
                        if (!measureStarttingField && !measuring && angleUpdateEnabledField)
                        {
                            if (commObjectField == null)
                            {
                                // A missing serial object is treated as a lost connection: the
                                // catch below reports it and leaves the loop, ending the thread.
                                throw new InvalidOperationException();
                            }
                            SendCommand("$REC");
                            // Passing the release event lets CheckResponse give up when the thread
                            // is being stopped; PN packets arriving before the ACK are already
                            // handled inside CheckResponse.
                            if (CheckResponse(releaseAngleThreadEventField))
                            {
                                string dataPacket;
                                if (GetAnserData(out dataPacket, releaseAngleThreadEventField))
                                {
                                    // Only angle packets are used here; a valid reply of any other
                                    // kind is dropped.
                                    if (dataPacket.Substring(0, 3) == " PN")
                                    {
                                        ProcAnglePacket(dataPacket);
                                    }
                                }
                                // With InstrumentModel false an ACK is sent back after every
                                // acknowledged "$REC", whether or not a data packet was read.
                                if (!InstrumentModel)
                                {
                                    SendAckNack(ACK);
                                }
                            }
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // Reports the failure and leaves the loop without clearing
                    // anglePollingThreadField, so StartAngleThread starts no new poller until
                    // EndAngleThread runs; any other exception is swallowed and polling continues
                    // next cycle.
                    OnInvalidOperation();
                    break;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        ///測距情報取得スレッド
        /// </summary>
        private void WaitDistanceDataThread()
        {
            // The handler is kept in a local so the finally block detaches the same delegate; it
            // only signals receivedDataEventField, and all reading happens in WaitDistanceData.
            SerialDataReceivedEventHandler receivedHdr = null;
            try
            {
                lock (scopedLockField)
                {
                    // Attached under scopedLockField, so this waits until MeasureStartDist has
                    // finished its start commands.
                    receivedHdr = new SerialDataReceivedEventHandler(commObjectField_DataReceived);
                    //受信イベント
                    commObjectField.DataReceived += receivedHdr;
                }

                // Runs until the release event is set, the averaging finishes, or an exception
                // occurs while the status no longer says measuring.
                WaitDistanceData();
            }
            finally
            {
                // The handler is detached on every exit, including exceptions, so DataReceived
                // stops signalling once this thread ends.
                if (receivedHdr != null)
                {
                    //受信イベント削除
                    commObjectField.DataReceived -= receivedHdr;
                }
            }
        }
        /// <summary>
        /// 距離データ取得・処理
        /// </summary>
        private void WaitDistanceData()
        {
            // The release check does not block; the waiting happens in the 200 ms wait on
            // receivedDataEventField, an AutoResetEvent that resets itself after releasing this
            // wait.
            while (!releaseDistanceThreadEventField.WaitOne(0, false))
            {
                //受信短時間に設定
                if (receivedDataEventField.WaitOne(UpdateAngInterval, false))
                {
                    // Reading the reply under scopedLockField keeps it apart from command
                    // exchanges started by other threads.
                    lock (scopedLockField)
                    {
                        try
                        {
                            string dataPacket;
                            // Reads with a 500 ms timeout (200 × 2.5); a false result while the
                            // release event is still clear means a read or checksum failure,
                            // answered with NACK below.
                            if (GetAnserData(out dataPacket, releaseDistanceThreadEventField, (int)(UpdateAngInterval * 2.5)))
                            {

                                // P型：PNコマンドを受信した場合は、角度受信の処理を実行する
                                if (dataPacket.Substring(0, 3) == " PN")
                                {
                                    // During a measurement the instrument's PN packets update the
                                    // angles here instead of through the polling thread.
                                    ProcAnglePacket(dataPacket);
                                    continue;
                                }
                                // D型：SDコマンドを受信した場合のみ、距離の受信処理を実行する
                                if (dataPacket.Substring(0, 3) == " SD")
                                {
                                    // In averaging mode the loop ends once the last sample is
                                    // counted; in tracking mode, with a count of 0, it keeps
                                    // reading until the release event is set.
                                    ProcDistancePacket(dataPacket);

                                    //平均処理
                                    if (currentAveCountField > 0 && currentMsrRestField == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                            else if (!releaseDistanceThreadEventField.WaitOne(0, false))
                            {
                                SendAckNack(NACK);
                            }
                        }
                        catch
                        {
                            // An exception while still measuring is ignored and the loop
                            // continues; once the measuring status is off, the thread ends.
                            if (!measureDistStatusField.Measuring)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 受信データ待ちイベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commObjectField_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Only wakes WaitDistanceData, which does the actual reading under scopedLockField.
            receivedDataEventField.Set();
        }

        /// <summary>
        /// サム計算用ETX位置
        /// </summary>
        /// <param name="len">電文長</param>
        /// <returns>位置</returns>
        private int IndexOfETX(int len)
        {
            // Received frames are checked with their last three bytes taken as ETX, BCC and EOT;
            // for a 13-byte line ETX is at 10, BCC at 11, EOT at 12, and the payload between STX
            // at index 3 and ETX is bytes 4 to 9.
            return (len - 3);
        }
        /// <summary>
        /// サム計算用BCC位置
        /// </summary>
        /// <param name="len">電文長</param>
        /// <returns>位置</returns>
        private int IndexOfBCC(int len)
        {
            // Used both as the checksum position and as the exclusive end of the summed range, so
            // the ETX byte before it is included in the sum.
            return len - 2;
        }
        /// <summary>
        /// サム計算用EOT位置
        /// </summary>
        /// <param name="len">電文長</param>
        /// <returns>位置</returns>
        private int IndexOfEOT(int len)
        {
            return len - 1;
        }
        /// <summary>
        /// サム値計算処理
        /// </summary>
        /// <param name="buf">対象電文</param>
        /// <param name="start">開始位置</param>
        /// <param name="end">終了位置</param>
        /// <returns>計算値</returns>
        private byte CalcBcc(byte[] buf, int start, int end)
        {
            // Sums bytes from start up to, not including, end in a byte, so the sum wraps at 256;
            // the result falls in 32 to 95. E.g. 'R' (82) + 'T' (84) + ACK (6) = 172, 172 % 64 =
            // 44, plus 32 gives 76, the character 'L'.
            byte sum = 0;
            for (int i = start; i < end; ++i)
            {
                sum += buf[i];
            }
            return (byte)(sum % 64 + 32);
        }
        /// <summary>
        /// ACK/NACK送信処理
        /// </summary>
        /// <param name="code">ACK/NACK</param>
        private void SendAckNack(byte code)
        {
            // Fixed 8-byte reply: SOH, 'R', 'T', the ACK or NACK code, checksum, EOT, CR, LF. The
            // checksum covers indexes 1 to 3; for NACK (21) the sum is 187, giving 187 % 64 + 32 =
            // 91.
            byte[] buf = new byte[] { SOH, (byte)'R', (byte)'T', code, 0, EOT, CR, LF };
            buf[IndexOfAcksBCC] = CalcBcc(buf, IndexOfSender, IndexOfAcksBCC);
            commObjectField.Write(Encoding.ASCII.GetString(buf, 0, buf.Length));
        }

        /// <summary>
        /// TSへのコマンド送信
        /// </summary>
        /// <param name="command">送信コマンド</param>
        /// <returns>結果</returns>
        private bool SendCommand(string command)
        {
            // The command text is converted with ASCII encoding, so any non-ASCII character
            // becomes '?' before framing.
            byte[] buf = Encoding.ASCII.GetBytes(command);
            return SendCommand(buf);
        }

        /// <summary>
        /// Commandの前後に決められたバイトシーケンスを付加して
        /// 先頭+Command+後尾 の形で送信。
        /// </summary>
        /// <param name="command">任意の文字データ</param>
        /// <returns>送信に成功したらtrue</returns>
        private bool SendCommand(byte[] command)
        {
            // Frame layout: SOH, 'R', 'T', STX, command, ETX, checksum, EOT, CR, LF. For "$AVE"
            // the frame is 13 bytes and the checksum at index 9 covers indexes 1 to 8.
            List<byte> buffer = new List<byte>(PrefixBytes.Length + command.Length + PostfixBytes.Length);
            buffer.AddRange(PrefixBytes);
            buffer.AddRange(command);
            buffer.AddRange(PostfixBytes);
            byte[] sendBytes = buffer.ToArray();
            //ACK/NACKと同様、前置きと後置きの間の文字数を数えてチェック文字を算出して代入する。
            sendBytes[sendBytes.Length - 4] = CalcBcc(sendBytes, IndexOfSender, sendBytes.Length - 4);
            // A null serial object counts as a failed send, which SendRecvCommand retries like any
            // other failure.
            return (commObjectField != null) && 
                commObjectField.WriteEx( Encoding.ASCII.GetString(sendBytes,0,sendBytes.Length));
        }

        /// <summary>
        /// ACK受信確認処理
        /// </summary>
        /// <param name="release"></param>
        /// <returns></returns>
        private bool CheckResponse(System.Threading.ManualResetEvent release)
        {
            // Reads framed lines until an ACK or NACK arrives and returns true only for ACK; data
            // frames arriving first are checked and, when they are valid PN packets, passed to
            // ProcAnglePacket.
            do
            {
                string lineString = ReadLine(strSOH, strCRLF, TimeoutForReceiveAck);
                byte[] res = Encoding.ASCII.GetBytes(lineString);
                if (res.Length >= 4 && res[IndexOfReceiver] == (byte)'R')
                {
                    if (res[IndexOfACKNACK] == ACK || res[IndexOfACKNACK] == NACK)
                    {
                        //ACK/NACK
                        return (res[IndexOfACKNACK] == ACK);
                    }
                    else if (res.Length >= 8 && res[IndexOfACKNACK] == STX)
                    {
                        // The checksum is recomputed over indexes 1 up to the BCC position, so ETX
                        // is included; frames with a bad checksum or another packet type are
                        // skipped and the next line is read.
                        byte sumCheck = CalcBcc(res, IndexOfSender, IndexOfBCC(res.Length));
                        //電文フォーマット：<SOH>ccc<STX>ccc<ETX><EOT><CR><LR>
                        if (res[IndexOfBCC(res.Length)] == sumCheck &&
                            Encoding.ASCII.GetString(res, 4, 3) == " PN")
                        {
                            string dataPacket = Encoding.ASCII.GetString(res, 4, IndexOfETX(res.Length) - 4);
                            ProcAnglePacket(dataPacket);
                        }
                    }
                }
            } while (release == null || !release.WaitOne(0, false));
            // With a null release event, as SendRecvCommand passes, the loop ends only by
            // returning on ACK/NACK or by an exception from ReadLine; with an event, setting it
            // makes the method return false after the current read.
            return false;
        }
        /// <summary>
        /// データ取得処理
        /// </summary>
        /// <param name="dataPacket">取得データ</param>
        /// <param name="release">ブレイクイベント</param>
        /// <returns>結果</returns>
        private bool GetAnserData(out string dataPacket, System.Threading.ManualResetEvent release)
        {
            return GetAnserData(out dataPacket, release, TimeoutForReceiveAck);
        }
        /// <summary>
        /// データ取得処理
        /// </summary>
        /// <param name="dataPacket"></param>
        /// <param name="release"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        private bool GetAnserData(out string dataPacket, System.Threading.ManualResetEvent release, int timeout)
        {
            dataPacket = null;
            // At most three lines are read. A framed line with a good checksum returns its
            // payload; a framed line with a bad checksum fails at once without further reads; any
            // other line is skipped unless the release event is set.
            for (int i = 0; i < 3; i++)
            {
                string lineString = ReadLine(strSOH, strCRLF, timeout);
                byte[] res = Encoding.ASCII.GetBytes(lineString);
                if (res.Length >= 8 && res[IndexOfReceiver] == (byte)'R' &&
                    res[IndexOfSTX] == STX)
                {
                        //チェック
                        byte sumCheck = CalcBcc(res, IndexOfSender, IndexOfBCC(res.Length));
                        if (res[IndexOfBCC(res.Length)] == sumCheck)
                        {
                            // The payload runs from index 4 to just before ETX; a 13-byte line
                            // yields the 6 bytes at indexes 4 to 9.
                            dataPacket = Encoding.ASCII.GetString(res, 4, IndexOfETX(res.Length) - 4);
                            return true;
                        }
                        else
                        {
                            dataPacket = null;
                            return false;
                        }
                }
                else if (release != null && release.WaitOne(0, false))
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 角度データ受信処理
        /// </summary>
        /// <param name="cmd">電文</param>
        private void ProcAnglePacket(string cmd)
        {
            //PN受信　data切り出し
            string strHz = cmd.Substring(28, 9);
            // The horizontal angle comes from the 9 characters at offset 28 and the vertical angle
            // from those at offset 41, so the packet must be at least 50 characters or Substring
            // throws.
            ObveDex.Mobile.Common.Angle angHz = ParseAngle(strHz, ObveDex.Mobile.Common.AngleUnit.DMS, false);
            string strHaTilt = cmd.Substring(41, 9);
            // Only the vertical angle is converted to the app's zero-direction convention inside
            // ParseAngle.
            ObveDex.Mobile.Common.Angle angVa = ParseAngle(strHaTilt, ObveDex.Mobile.Common.AngleUnit.DMS, true);

            bool modifyAngle = false;
            lock (fieldSycObject)
            {
                //平盤補正
                if (haOffsetStationField.HasValue)
                {
                    // The station offset is added back here, mirroring the subtraction in
                    // SetHAngle, and the sum is normalised.
                    angHz = (angHz + haOffsetStationField).Normalization();
                }
                // angleGetField is set for every packet, but OnAngleChanged fires only when a
                // value changed and only after fieldSycObject is released.
                if (measureAngleDataField.HA != angHz || measureAngleDataField.VA != angVa)
                {
                    measureAngleDataField.HA = angHz;
                    measureAngleDataField.VA = angVa;
                    modifyAngle = true;
                }
                angleGetField = true;
            }

            if (modifyAngle)
            {
                OnAngleChanged();
            }
        }
        /// <summary>
        /// 測定データ受信
        /// </summary>
        /// <param name="cmd">電文</param>
        private void ProcDistancePacket(string cmd)
        {
            //SD受信　data切り出し
            ObveDex.Mobile.Common.Distance distSD = ParseDistance(cmd.Substring(4, 9), ObveDex.Mobile.Common.DistanceUnit.Meter);
            //P型用処理
            string strHz = cmd.Substring(17, 9);
            // SD packets use their own layout: slope distance in the 9 characters at offset 4,
            // parsed in metres, horizontal angle at 17 and vertical angle at 30, so at least 39
            // characters are needed.
            ObveDex.Mobile.Common.Angle angHz = ParseAngle(strHz, ObveDex.Mobile.Common.AngleUnit.DMS, false);
            string strHaTilt = cmd.Substring(30, 9);
            ObveDex.Mobile.Common.Angle angVa = ParseAngle(strHaTilt, ObveDex.Mobile.Common.AngleUnit.DMS, true);

            bool raiseMsrAveEvent = false;
            bool raiseMsrEndEvent = false;
            bool raiseAngleEvent = false;
            lock (fieldSycObject)
            {
                //平盤補正
                if (haOffsetStationField.HasValue)
                {
                    angHz = (angHz + haOffsetStationField).Normalization();
                }
                if (measureAngleDataField.HA != angHz || measureAngleDataField.VA != angVa)
                {
                    measureAngleDataField.HA = angHz;
                    measureAngleDataField.VA = angVa;
                    raiseAngleEvent = true;
                }

                //追尾→測定モード変更中に通信を切り替えているので
                //変更時のNGデータを処理しないように
                if (currentAveCountField == 0 || currentMsrRestField > 0)
                {
                    // Distances are stored only in tracking mode or while averaging samples
                    // remain; once the rest reaches 0, later SD packets still update the angles
                    // but not the distance.
                    measureDistDataField.HA = angHz;
                    measureDistDataField.VA = angVa;
                    measureDistDataField.SD = distSD;
                    measureDistStatusField.HasDistData = true;
                    raiseMsrAveEvent = true;
                    // With an average count of 3 and readings 10.0012, 10.0014 and 10.0013 m, the
                    // rest goes 3, 2, 1, 0 and aveSD becomes 30.0039 / 3 = 10.0013 m.
                    if (currentAveCountField > 0 && currentMsrRestField > 0)
                    {
                        //平均値の証明
                        currentMsrSumField += distSD;
                        if (--currentMsrRestField == 0)
                        {
                            measureDistDataField.aveSD =
                                currentMsrSumField / currentAveCountField;
                            raiseMsrEndEvent = true;
                        }
                    }
                }
            }
            // The events are raised outside the lock in this order; the final average also calls
            // MeasureStopDist, which sends "$AVE" and sets the measurement thread's release event.
            if (raiseAngleEvent)
            {
                OnAngleChanged();
            }
            if (raiseMsrAveEvent)
            {
                OnMsrDistChanged(MsrDistEventType.GetDistData);
            }
            if (raiseMsrEndEvent)
            {
                OnMsrDistChanged(MsrDistEventType.GetAveDist);
                MeasureStopDist();
            }
        }

        /// <summary>
        /// String to Angle変換
        /// </summary>
        /// <param name="strAngle">ASCII文字データ</param>
        /// <param name="unit">度分秒形式</param>
        /// <returns>値</returns>
        private ObveDex.Mobile.Common.Angle ParseAngle(string strAngle, ObveDex.Mobile.Common.AngleUnit unit, bool convertVAOrigin)
        {
            strAngle = strAngle.Trim();

            ObveDex.Mobile.Common.Angle ang = ObveDex.Mobile.Common.Angle.DataEmpty;
            // Only 7 to 9 characters after trimming are accepted; any other length, or text
            // Angle.Parse rejects, gives DataEmpty.
            if (strAngle.Length < 7 || strAngle.Length > 9)
            {
                return ObveDex.Mobile.Common.Angle.DataEmpty;
            }
            // The point goes after 3 characters for 7-character input and after 4 otherwise, one
            // position later for Mil; e.g. "123456789" becomes "1234.56789".
            int iPoint = (strAngle.Length > 7 ? 4 : 3);
            if (unit == ObveDex.Mobile.Common.AngleUnit.Mil)
            {
                iPoint++;
            }
            strAngle = strAngle.Insert(iPoint, ".");
            try
            {
                ang = ObveDex.Mobile.Common.Angle.Parse(strAngle, unit);
            }
            catch
            {
                ang = ObveDex.Mobile.Common.Angle.DataEmpty;
            }

            // Only non-empty vertical angles are converted, after normalisation. Horizontal: π/2 −
            // angle, normalised, so π/3 gives π/6. Compass: π/2 − angle up to π, angle − 3π/2
            // above it, not normalised, so π/3 and 5π/3 both give π/6 while 2π/3 gives −π/6.
            if (ang.HasValue && convertVAOrigin)
            {
                ang = ang.Normalization();

                switch (VA0Direction)
                {
                    case ObveDex.Mobile.App.AngleV0Direction.Horizontal:
                        ang = ObveDex.Mobile.Common.Angle.Normalization((ObveDex.Mobile.Common.Angle)(System.Math.PI / 2) - ang);
                        break;
                    case ObveDex.Mobile.App.AngleV0Direction.Compass:
                        ang = ((double)ang <= System.Math.PI ? (ObveDex.Mobile.Common.Angle)(System.Math.PI / 2) - ang : ang - (ObveDex.Mobile.Common.Angle)((3.0 / 2.0) * System.Math.PI));
                        break;
                    default:
                        break;
                }
            }

            return ang;
        }
        /// <summary>
        /// String to Distance変換
        /// </summary>
        /// <param name="strDist">ASCII文字データ</param>
        /// <param name="unit">単位</param>
        /// <returns>値</returns>
        private static ObveDex.Mobile.Common.Distance ParseDistance(string strDist, ObveDex.Mobile.Common.DistanceUnit unit)
        {
            // Accepted lengths after trimming are 6, 7, 9 and 12; others give DataEmpty. For
            // metres the point goes before the last four digits, otherwise before the last three,
            // e.g. "001234567" in metres becomes "00123.4567".
            strDist = strDist.Trim();

            ObveDex.Mobile.Common.Distance dist = ObveDex.Mobile.Common.Distance.DataEmpty;
            if (strDist.Length != 6 && strDist.Length != 7 && strDist.Length != 9 && strDist.Length != 12)
            {
                return dist;
            }
            int iPoint = strDist.Length
                - (unit == ObveDex.Mobile.Common.DistanceUnit.Meter ? 4 : 3);
            strDist = strDist.Insert(iPoint, ".");
            try
            {
                dist = ObveDex.Mobile.Common.Distance.Parse(strDist.Trim(), unit);
            }
            catch
            {
                dist = ObveDex.Mobile.Common.Distance.DataEmpty;
            }
            return dist;
        }

        /// <summary>
        /// 先頭の符号を考慮して長さを"0"合わせで伸ばす処理
        /// </summary>
        /// <param name="s">対象文字列</param>
        /// <param name="len">総桁数</param>
        /// <returns></returns>
        private string FormatZero(string s, int len)
        {
            // Pads with zeros to len characters, keeping a leading minus sign in front: "-123"
            // with len 7 becomes "-000123" and "12345" becomes "0012345". Strings of len or more
            // are returned unchanged; ZEROSTRING caps the padding at 15 zeros, and an empty string
            // with len above 0 throws at s[0].
            if (s.Length <= len)
            {
                if (s.Length < len)
                {
                    if (s[0] == '-')
                    {
                        s = s.Substring(1);
                        s = "-" + ZEROSTRING.Substring(0, len - s.Length - 1) + s;
                    }
                    else
                    {
                        s = ZEROSTRING.Substring(0, len - s.Length) + s;
                    }
                }
            }
            return s;
        }
        /// <summary>
        /// Angle to String変換
        /// </summary>
        /// <param name="ang">角度</param>
        /// <param name="len">長さ</param>
        /// <returns>ASCII文字データ</returns>
        private string ToAngleString(ObveDex.Mobile.Common.Angle ang, ObveDex.Mobile.Common.AngleUnit unit, int len, bool convertVAOrigin)
        {
            // Applies the same vertical-origin conversion as ParseAngle before formatting;
            // SetHAngle passes false, so horizontal angles are sent unconverted.
            if (convertVAOrigin)
            {
                ang = ang.Normalization();

                switch (VA0Direction)
                {
                    case ObveDex.Mobile.App.AngleV0Direction.Horizontal:
                        ang = ObveDex.Mobile.Common.Angle.Normalization((ObveDex.Mobile.Common.Angle)(System.Math.PI / 2) - ang);
                        break;

                    case ObveDex.Mobile.App.AngleV0Direction.Compass:
                        ang = (((double)ang <= System.Math.PI) ? ((ObveDex.Mobile.Common.Angle)(System.Math.PI / 2) - ang) :
                            (ang - (ObveDex.Mobile.Common.Angle)(1.5 * System.Math.PI)));
                        break;
                    default:
                        break;
                }
            }

            string strAngle;
            switch (unit)
            {
                // For Gon and Mil one character is cut from the formatted text, the one just
                // before its last 4 or 5 characters for Gon and 3 or 4 for Mil; a len of 9 or more
                // selects the longer format.
                case ObveDex.Mobile.Common.AngleUnit.Gon:
                    if (len < 9)
                    {
                        strAngle = ang.ToString("G4");
                        strAngle = strAngle.Substring(0, strAngle.Length - 5) +
                            strAngle.Substring(strAngle.Length - 4, 4);
                    }
                    else
                    {
                        strAngle = ang.ToString("G5");
                        strAngle = strAngle.Substring(0, strAngle.Length - 6) +
                            strAngle.Substring(strAngle.Length - 5, 5);
                    }
                    break;
                case ObveDex.Mobile.Common.AngleUnit.Mil:
                    if (len < 9)
                    {
                        strAngle = ang.ToString("M3");
                        strAngle = strAngle.Substring(0, strAngle.Length - 4) +
                            strAngle.Substring(strAngle.Length - 3, 3);
                    }
                    else
                    {
                        strAngle = ang.ToString("M4");
                        strAngle = strAngle.Substring(0, strAngle.Length - 5) +
                            strAngle.Substring(strAngle.Length - 4, 4);
                    }
                    break;
                default:
                    // For DMS a len below 9 uses "%d%m%s" and longer lengths add "%u"; SetHAngle's
                    // len of 7 takes the short form.
                    strAngle = (len < 9 ? ang.ToString("%d%m%s") :
                        ang.ToString("%d%m%s%u"));
                    break;
            }
            // FormatZero then widens the text to len characters with a zero fill after any sign.
            return FormatZero(strAngle, len);
        }
        /// <summary>
        /// Double(Number) to String変換
        /// </summary>
        /// <param name="dist">数値データ</param>
        /// <param name="digit">長さ</param>
        /// <returns>ASCII文字データ</returns>
        private string ToDistanceString(ObveDex.Mobile.Common.Distance dist, int digit)
        {
            // Works in units of 1/10000, truncated toward zero; the digit count drops by one for
            // negatives so the minus sign keeps the total width. E.g. 1.5 with 7 digits gives
            // "0015000", and -1.5 with 12 gives "-00000015000".
            long val = (long)(dist * 10000);
            digit = (val >= 0) ? digit : digit - 1;
            return val.ToString("D" + digit.ToString());
        }

        /// <summary>
        /// プリズム定数取得
        /// </summary>
        /// <returns></returns>
        private ObveDex.Mobile.Common.Distance CommGetPrismConst()
        {
            // Holding scopedLockField across the query and every reply read keeps the polling
            // thread from consuming these replies. The counter drops only on failed reads, each
            // answered with NACK; PN packets and unrelated valid replies are consumed without
            // using up a retry.
            lock (scopedLockField)
            {
                SendRecvCommand("?PSM", true);
                string answer;
                for (int i = 3; i > 0; )
                {
                    if (GetAnserData(out answer, null))
                    {
                        // With InstrumentModel false every valid reply, including PN packets, is
                        // acknowledged before its type is checked.
                        if (!InstrumentModel)
                        {
                            SendAckNack(ACK);
                        }
                        if (answer.Substring(0, 3) == " PN")
                        {
                            ProcAnglePacket(answer);
                            continue;
                        }
                        if (answer.Substring(0, 3) == "PSM")
                        {
                            // The value is the four characters at offset 4 in thousandths; "-030"
                            // gives -0.030 and "0015" gives 0.015.
                            return (ObveDex.Mobile.Common.Distance)(int.Parse(answer.Substring(4, 4)) / 1000.0);
                        }
                    }
                    else
                    {
                        SendAckNack(NACK);
                        i--;
                    }
                }
            }
            // Reached after three failed reads; SynchronizeSettings catches it and returns false.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// ターゲットタイプ取得
        /// </summary>
        /// <returns></returns>
        private TsMsrTargetType CommGetTargetType()
        {
            lock (scopedLockField)
            {
                // With InstrumentModel false the instrument is not asked and the app's own target
                // type is returned, so SynchronizeSettings finds no difference for it.
                if (!InstrumentModel)
                {
                    return targetTypeField;
                }
                // This exchange sits outside the try, so a failure to get an ACK for "?TGT" throws
                // to the caller instead of switching InstrumentModel.
                SendRecvCommand("?TGT", true);
                try
                {
                    string answer;
                    for (int i = 3; i > 0; )
                    {
                        if (GetAnserData(out answer, null))
                        {
                            if (answer.Substring(0, 3) == " PN")
                            {
                                ProcAnglePacket(answer);
                                continue;
                            }
                            if (answer.Substring(0, 3) == "TGT")
                            {
                                // The character at offset 4 decides: 'N' is TARGET_DR, 'R' is
                                // TARGET_RS and anything else TARGET_PR, the reverse of the
                                // mapping in CommSetTargetType.
                                return (answer[4] == 'N' ? TsMsrTargetType.TARGET_DR : (answer[4] == 'R' ? TsMsrTargetType.TARGET_RS : TsMsrTargetType.TARGET_PR));
                            }
                        }
                        else
                        {
                            SendAckNack(NACK);
                            i--;
                        }
                    }
                }
                catch (TimeoutException)
                {
                    // A timeout or InvalidOperationException while reading the reply switches
                    // InstrumentModel to false, which then skips target-type commands and sends
                    // ACKs after data replies until SynchronizeSettings runs with initInstrument
                    // true.
                    InstrumentModel = false;
                    return targetTypeField;
                }
                catch (InvalidOperationException)
                {
                    InstrumentModel = false;
                    return targetTypeField;
                }
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// 平均値測定回数取得
        /// </summary>
        /// <returns></returns>
        private int CommGetAveCount()
        {
            lock (scopedLockField)
            {
                SendRecvCommand("?AVE", true);
                string answer;
                for (int i = 3; i > 0; )
                {
                    if (GetAnserData(out answer, null))
                    {
                        if (!InstrumentModel)
                        {
                            SendAckNack(ACK);
                        }
                        if (answer.Substring(0, 3) == " PN")
                        {
                            ProcAnglePacket(answer);
                            continue;
                        }
                        if (answer.Substring(0, 3) == " AV")
                        {
                            // The count is parsed from the two characters at offset 5; non-numeric
                            // text throws FormatException to the caller.
                            return int.Parse(answer.Substring(5, 2));
                        }
                    }
                    else
                    {
                        SendAckNack(NACK);
                        i--;
                    }
                }
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// 温度・気圧取得
        /// </summary>
        /// <param name="tmp"></param>
        /// <param name="press"></param>
        private void CommGetTmpPress(out ObveDex.Mobile.Common.Temperature tmp, out ObveDex.Mobile.Common.Pressure press)
        {
            lock (scopedLockField)
            {
                SendRecvCommand("?T-P", true);
                string answer;
                for (int i = 3; i > 0; )
                {
                    if (GetAnserData(out answer, null))
                    {
                        if (!InstrumentModel)
                        {
                            SendAckNack(ACK);
                        }
                        if (answer.Substring(0, 3) == " PN")
                        {
                            ProcAnglePacket(answer);
                            continue;
                        }
                        if (answer.Substring(0, 3) == "TMP")
                        {
                            // Temperature comes from the three characters at offset 4 and pressure
                            // from the four at offset 11; e.g. "-05" parses as -5.
                            tmp = (ObveDex.Mobile.Common.Temperature)Double.Parse(answer.Substring(4, 3));
                            press = (ObveDex.Mobile.Common.Pressure)Double.Parse(answer.Substring(11, 4));
                            return;
                        }
                    }
                    else
                    {
                        SendAckNack(NACK);
                        i--;
                    }
                }
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// 機械条件取得
        /// </summary>
        /// <returns></returns>
        private string CommGetCND()
        {
            lock (scopedLockField)
            {
                SendRecvCommand("?CND", true);
                string answer;
                for (int i = 3; i > 0; )
                {
                    if (GetAnserData(out answer, null))
                    {
                        if (!InstrumentModel)
                        {
                            SendAckNack(ACK);
                        }
                        if (answer.Substring(0, 3) == " PN")
                        {
                            ProcAnglePacket(answer);
                            continue;
                        }
                        if (answer.Substring(0, 3) == "CND")
                        {
                            // Returns everything after the first four characters of the reply;
                            // SynchronizeSettings and CommSetV0Direction change single positions
                            // of it and send it back with "!CND".
                            return answer.Substring(4);
                        }
                    }
                    else
                    {
                        SendAckNack(NACK);
                        i--;
                    }
                }
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// レーザーポインタ取得
        /// </summary>
        /// <returns></returns>
        private bool CommGetLaserPointer()
        {
            lock (scopedLockField)
            {
                SendRecvCommand("?LPT", true);
                string answer;
                for (int i = 3; i > 0; )
                {
                    if (GetAnserData(out answer, null))
                    {
                        // Unlike the other getters, no ACK is sent and PN packets are not
                        // processed; they are read past, and only failed reads count against the
                        // three retries.
                        if (answer.Substring(0, 3) == "LPT")
                        {
                            // Any character other than '0' at offset 4 means on.
                            return (answer[4] == '0' ? false : true);
                        }
                    }
                    else
                    {
                        SendAckNack(NACK);
                        i--;
                    }
                }
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// プリズム定数設定
        /// </summary>
        /// <param name="psmConst"></param>
        private void CommSetPrismConst(ObveDex.Mobile.Common.Distance psmConst)
        {
            string command;
            // Truncates to thousandths and writes a sign character followed by at least three
            // digits, e.g. 0.0155 gives "!PSM0015" and -0.0305 gives "!PSM-030"; magnitudes of
            // 1.000 or more produce four digits.
            int intval = (int)(psmConst * 1000.0);
            if (intval >= 0)
            {
                command = "!PSM0" + intval.ToString("D3");
            }
            else
            {
                command = "!PSM-" + (-intval).ToString("D3");
            }
            SendRecvCommand_Lock(command, true);
        }
        /// <summary>
        /// ターゲットタイプ設定
        /// </summary>
        /// <param name="targetType">ターゲットタイプ</param>
        private void CommSetTargetType(TsMsrTargetType targetType)
        {
            // Skipped entirely when InstrumentModel is false, so in that state the target type is
            // kept only on the app side.
            if (!InstrumentModel)
            {
                return;
            }
            // RS maps to "R", DR to "N", and every other type to "P".
            string command =
                (targetType == TsMsrTargetType.TARGET_RS ? "!TGTR" : (targetType == TsMsrTargetType.TARGET_DR ? "!TGTN" : "!TGTP"));
            SendRecvCommand_Lock(command, true);
        }
        /// <summary>
        /// 平均値測定回数設定
        /// </summary>
        /// <param name="ave"></param>
        private void CommSetAveCount(int ave)
        {
            // At least two digits, e.g. 5 gives "!AVE05"; 100 or more gives a longer field.
            string command = "!AVE" + ave.ToString("D2");
            SendRecvCommand_Lock(command, true);
        }
        /// <summary>
        /// 温度/気圧設定
        /// </summary>
        /// <param name="tmp"></param>
        /// <param name="press"></param>
        private void CommSetTmpPress(ObveDex.Mobile.Common.Temperature tmp, ObveDex.Mobile.Common.Pressure press)
        {
            // Temperature is written as a sign character, '0' or '-', and two digits of its
            // truncated absolute value, then a space and four digits of pressure; e.g. -5.7 and
            // 1013.2 give "!T-P-05 1013", and 25 gives "!T-P025 1013".
            string sign = "0";
            if (tmp < 0)
            {
                sign = "-";
                tmp = -tmp;
            }
            string command = "!T-P" + sign + ((int)tmp).ToString("D2") + " " + ((int)press).ToString("D4");
            SendRecvCommand_Lock(command, true);
        }
        /// <summary>
        /// 鉛直角0方向設定
        /// </summary>
        /// <param name="v0dir"></param>
        private void CommSetV0Direction(ObveDex.Mobile.App.AngleV0Direction v0dir)
        {
            string strCND = CommGetCND();
            byte[] p = Encoding.ASCII.GetBytes(strCND);
            // Only position 16 of the CND string changes here; the string must be at least 17
            // characters, otherwise IndexOutOfRangeException reaches the VA0Direction setter.
            p[16] = (v0dir == ObveDex.Mobile.App.AngleV0Direction.Horizontal ? (byte)'H' : (byte)'V');
            strCND = Encoding.ASCII.GetString(p, 0, p.Length);
            CommSetCND(strCND);
        }
        /// <summary>
        /// 機械条件設定
        /// </summary>
        /// <param name="cnd"></param>
        private void CommSetCND(string cnd)
        {
            string command = "!CND" + cnd;
            SendRecvCommand_Lock(command, true);
        }
        /// <summary>
        /// 観測者情報設定
        /// </summary>
        /// <param name="instCoord">機械点座標</param>
        /// <param name="instHeight">機械高</param>
        private void CommSetInst(ObveDex.Mobile.Common.Coordinate instCoord, ObveDex.Mobile.Common.Distance instHeight)
        {
            // Height uses a 7-character field and each coordinate a 12-character field, separated
            // by spaces, all in units of 1/10000 from ToDistanceString.
            string command = "*!BSE" + ToDistanceString(instHeight, 7) + " "
                + ToDistanceString(instCoord.N, 12) + " "
                + ToDistanceString(instCoord.E, 12) + " "
                + ToDistanceString(instCoord.Z, 12);
            SendRecvCommand_Lock(command, true);
        }
        /// <summary>
        /// ターゲット情報設定
        /// </summary>
        /// <param name="targetCoord">ターゲット座標</param>
        private void CommSetTarget(ObveDex.Mobile.Common.Coordinate targetCoord)
        {
            // Target coordinates use the same 12-character fields and order as CommSetInst,
            // without a height.
            string command = "*!SOC" + ToDistanceString(targetCoord.N, 12) + " "
                + ToDistanceString(targetCoord.E, 12) + " "
                + ToDistanceString(targetCoord.Z, 12);
            SendRecvCommand_Lock(command, true);
        }
        /// <summary>
        /// ターゲット高設定
        /// </summary>
        /// <param name="targetHeight">ターゲット高</param>
        private void CommSetTargetHeight(ObveDex.Mobile.Common.Distance targetHeight)
        {
            // The target height uses the same 7-character field as the instrument height in
            // CommSetInst.
            string command = "*!H-T" + ToDistanceString(targetHeight, 7);
            SendRecvCommand_Lock(command, true);
        }
        /// <summary>
        /// レーザーポインタ設定
        /// </summary>
        /// <param name="mode">true:点灯</param>
        private void CommSetLaserPointer(bool mode)
        {
            // Sends "$LPT1" to switch on and "$LPT0" to switch off; a failed exchange throws
            // InvalidOperationException.
            string command = "$LPT" + (mode ? "1" : "0");
            SendRecvCommand_Lock(command, true);
        }


        private void CommSetLumiguideSwitch(TsLumiguideSwitch mode)
        {
            // TS_LUMI_OFF sends "$COF"; any other value sends "$CON".
            string command = mode == TsLumiguideSwitch.TS_LUMI_OFF ? "$COF" : "$CON";
            SendRecvCommand_Lock(command, true);
        }

        /// <summary>
        /// 送受信コマンド実行：排他処理付き
        /// </summary>
        /// <param name="command">送信コマンド</param>
        /// <param name="mode">true:エラー時例外</param>
        /// <returns></returns>
        private bool SendRecvCommand_TryCatch(string command, bool mode)
        {
            // Every exception is swallowed, so callers get false instead of an exception whatever
            // mode is passed.
            bool ret = false;

            try
            {
                ret = SendRecvCommand_Lock(command, mode);
            }
            catch
            {
            }
            return ret;
        }
        /// <summary>
        /// 送受信コマンド実行：排他処理付き
        /// </summary>
        /// <param name="command"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private bool SendRecvCommand_Lock(string command, bool mode)
        {
            bool prtResult = false;

            // The lock covers only the exchange; the optional exception is thrown after the lock
            // is released.
            lock (scopedLockField)
            {
                prtResult = SendRecvCommand(command);
            }
            ThrowInvalidOperationExxception(prtResult, mode);
            return prtResult;
        }
        /// <summary>
        /// 送受信コマンド実行
        /// </summary>
        /// <param name="command"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private bool SendRecvCommand(string command, bool mode)
        {
            // Takes no lock itself, so callers must already hold scopedLockField, as
            // MeasureStartDist and the Comm getters do.
            bool prtResult = false;

            prtResult = SendRecvCommand(command);
            ThrowInvalidOperationExxception(prtResult, mode);
            return prtResult;
        }
        /// <summary>
        /// 送受信コマンド実行
        /// </summary>
        /// <param name="command"></param>
        /// <returns>結果</returns>
        private bool SendRecvCommand(string command)
        {
            bool result = false;

            // Up to three attempts; a failed send or a NACK each count as one failed attempt and
            // the whole frame is sent again. An exception from CheckResponse leaves the loop at
            // once and reaches the caller.
            for (int i = 0; i < 3; i++)
            {
                if (SendCommand(command))
                {
                    if (CheckResponse(null))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 通信失敗例外発生処理
        /// </summary>
        /// <param name="success"></param>
        /// <param name="mode"></param>
        private void ThrowInvalidOperationExxception(bool success, bool mode)
        {
            // mode selects the error style: true turns a failed exchange into
            // InvalidOperationException, false leaves the caller to check the returned bool.
            if (!success && mode)
            {
                throw new InvalidOperationException();
            }
        }
        //P型/D型で仕様が異なる可能性がるため制限する
        //このクラス文字列テーブル
        private static readonly byte[] PrefixBytes = new byte[] { SOH, (byte)'R', (byte)'T', STX };
        /// <summary>
        /// The zero byte holds the position that SendCommand overwrites with the checksum.
        /// </summary>
        private static readonly byte[] PostfixBytes = new byte[] { ETX, 0x00, EOT, CR, LF };
        private const int MinCommandLen = 8;
        private const int IndexOfSOH = 0;
        //電文データ先頭/0 BCC計算時の開始位置
        private const int IndexOfSender = 1;
        private const int IndexOfReceiver = 2;
        /// <summary>
        /// Data frames carry STX and replies carry ACK or NACK at this same index 3, which is why
        /// CheckResponse and GetAnserData both test it.
        /// </summary>
        private const int IndexOfSTX = 3;
        //ACKもしくはNACKを判定する位置
        private const int IndexOfACKNACK = 3;
        /// <summary>
        /// Position of the checksum in the 8-byte ACK/NACK frame built by SendAckNack.
        /// </summary>
        private const int IndexOfAcksBCC = 4;
        /*コマンド実行用*/
        private const int IndexOfCommand = 4;
        //ASCII対応
        //sync byte
        private const byte SOH = 0x01;//1
        private const byte STX = 0x02;//2
        private const byte ETX = 0x03;
        private const byte EOT = 0x04;
        private const byte CR = 0x0d;
        private const byte LF = 0x0A;
        private const byte ACK = 0x06;
        private const byte NACK = 0x15;
        /// <summary>
        /// パディング用数字テーブル15文字分
        /// </summary>
        private const string ZEROSTRING = "000000000000000";

        /// <summary>
        /// Start and end markers passed to ReadLine when receiving frames.
        /// </summary>
        static readonly string strSOH = System.Text.Encoding.ASCII.GetString(new byte[]{ SOH }, 0, 1);
        static readonly string strCRLF = System.Text.Encoding.ASCII.GetString(new byte[] { CR, LF }, 0, 2);
    }
}
