/*
 * Controls a total station over a serial link. A background thread polls the horizontal and
 * vertical angles, and a separate thread runs distance measurements, either single or averaged.
 * The two threads and the public setters share scopedLockField, so each command/reply exchange on
 * the port finishes before the next one starts. fieldSycObject guards the shared measurement data.
 * A setting is written in two steps: RequestChangeMode selects the target, then SendDataCommand
 * sends the value. Initialize starts the polling thread, and Release stops both threads and resets
 * the signals so that Initialize can run again.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.Communications.TSControlDR
{
	using static TSControl;
	using Common;
	
	#region class TSRemotePentax
	/// <summary>
	/// NPRからのリモートコントロール用の通信制御クラスです。
	/// </summary>
	public class TSRemotePentax : TSRemoteBase
	{
		/// <summary>
		/// Used in three places: as the default polling period of the angle thread, as the extra
		/// join wait in Release, and as the pause in SendDataCommand before a data line is sent.
		/// </summary>
		private const int UpdateAngInterval = 500;          // 角度取得間隔（手振れ対策のため長めに）
		/// <summary>
		/// Starting value of the base timeout, and also the value that MeasureStart restores
		/// TimeoutForRequestCmd to when a measurement ends.
		/// </summary>
		private const int DefaultBaseTimeout = 2000;        // 処理完了要求後のディレイ。

		private const string GetType1dataCmd = "a";             // 測定開始要求コマンド
		private const string GetType5dataCmd = "e";             // 角度要求コマンド
		private const string GetType6dataCmd = "f";             // 補正値要求コマンド
		protected const string EndDataCmd = "h";                // データ返送要求コマンド
		private const string ModeControlCmd = "l";              // モード変更リクエスト。これをしないと設定変更できない
		private const string RequestCmd = "q";                   // モード変更許可コマンド

		private const string NormalMeasureStartDistCmd = "?0";  // 通常測定開始コマンド
		private const string AccrateMeasureStartDistCmd = "?0"; // 精密測定開始コマンド

        private const string SetPrsmCmd = "20";                 // 補正値設定コマンド
        private const string SetAngleCmd = "60";                // 水平角セットコマンド
        private const string Set0AngleCmd = "=0";               // 水平角ゼロセットコマンド
        private const string SetAverageCountCmd = ";0";         // 平均回数設定コマンド

        private const string InputModeCmd = ";0";               // IR-Module動作モード要求コマンド
        private const string ConstMeasureModeCmd = ">4";        // 連続測定モード要求コマンド

		protected const string ResponseCode = "m";              // 回答要求コード
		protected const string ResponseSuccess = "i";           // 成功コード

		protected const char EXT_CODE = (char)0x03;				// 拡張コマンドコード
		protected const string CRLF = "\r\n";				// 受信データの終端

		private Thread anglePollingThreadField = null;

		/// <summary>
		/// MeasureStopDist sets this and MeasureStartDist clears it. The measuring loop and
		/// SendMessageCommand check it after each wake-up so they can end early.
		/// </summary>
		protected bool measureStopField = false;
		/// <summary>
		/// Ends the loop in PollingAngleData. Release sets it, then clears it again after the join.
		/// </summary>
		private bool endAngleUpdateField = false;
		private Thread measureThreadField = null;

		/// <summary>
		/// Milliseconds that CheckConnect waits for one successfully parsed angle reply.
		/// </summary>
		private const int ReadyWaitTime = 2000;

		/// <summary>
		/// Reply timeout for mode-change and acknowledgement exchanges. MeasureStart lowers it to
		/// 1000 ms while a measurement runs.
		/// </summary>
		protected int TimeoutForRequestCmd = DefaultBaseTimeout;
		/// <summary>
		/// Reply timeout for the angle and measurement data lines read after a data request.
		/// </summary>
		protected int TimeoutForGetDataCmd = DefaultBaseTimeout;

		/// <summary>
		/// Auto-reset signal from commObjectField_DataReceived or MeasureStopDist to the wait in
		/// SendMessageCommand, which has no timeout. Each Set releases one wait.
		/// </summary>
		protected AutoResetEvent receivedDataEventField = new AutoResetEvent(false);
		/// <summary>
		/// Wakes the polling thread out of its interval wait at once, so Release does not have to
		/// wait out a full polling period.
		/// </summary>
		private AutoResetEvent releaseEventField = new AutoResetEvent(false);
		/// <summary>
		/// Held around every command/reply exchange so the polling thread, the measuring thread and
		/// callers never interleave traffic on the port. Monitor locks are reentrant, so nested
		/// helpers that take it again do not block.
		/// </summary>
		private object scopedLockField = new object();
		/// <summary>
		/// Manual-reset event. It is set after each parsed angle reply and reset by Initialize and
		/// CheckConnect, so CheckConnect only sees replies that arrive after its own reset.
		/// </summary>
		private ManualResetEvent angleDataReadyField = new ManualResetEvent(false);

		public TSRemotePentax()
		{
            // Seeds the base-class timing fields. Initialize later copies BaseTimeout into both
            // reply timeouts.
            baseTimeoutField = DefaultBaseTimeout;
            angleUpdateIntervalField = UpdateAngInterval;
        }

		// Private Method -----------------------------------------
		#region Private Method
		#region Log
		protected void WriteLog(string text)
		{
		}
		#endregion
		#endregion

		#region ■ TSRemoteBase抽象メソッド
		protected override bool Initialize()
		{
			// 処理遅延時間の再設定
			TimeoutForRequestCmd = BaseTimeout;
			TimeoutForGetDataCmd = BaseTimeout;

            // Clearing both events drops any signal left from an earlier run; a stale release
            // signal would make the new polling thread exit on its first wait.
            angleDataReadyField.Reset();
            releaseEventField.Reset();

			endAngleUpdateField = false;
			// The polling thread runs until Release. In each cycle it only talks to the instrument
			// when angle updates are enabled and no distance measurement is running.
			anglePollingThreadField = new Thread(new ThreadStart(PollingAngleData));
			anglePollingThreadField.Start();

			return true;
		}

        protected override bool CheckConnect()
        {
            // Angle updates are forced on only for the wait, and the previous setting is restored
            // in finally. This lets a connection check work even when the caller has updates
            // switched off.
            bool save = angleUpdateEnabledField;
            bool result = false;
            try
            {
                angleUpdateEnabledField = true;
                angleDataReadyField.Reset();
                // True only if the polling thread started by Initialize parses an angle reply
                // within ReadyWaitTime. With the default 500 ms period that allows about four
                // polls.
                result = angleDataReadyField.WaitOne(ReadyWaitTime, false);
            }
            catch
            {
                return false;
            }
            finally
            {
                angleUpdateEnabledField = save;
            }
            return result;
        }

		/// <summary>
		/// 現在のタキセティーに設定されている値が、設定ファイルと一致するか確認し、一致しない場合はあわせておく
		/// </summary>
		/// <returns></returns>
		public override bool SynchronizeSettings(bool initInstrument, bool mode)
		{
			// For this protocol type nothing is read or compared, and the settings count as
			// synchronized.
			if (InstInformation.Protocol == TSProtocolType.Pentax2) {
				return true;
			}
			
            Temperature temp = Temperature.DataEmpty;
            Pressure press = Pressure.DataEmpty;
            Distance prism = Distance.DataEmpty;
            // The bool returned by GetPrismConst is not used. The three values stay DataEmpty
            // unless a reply was parsed, so the HasValue checks below are what catch a failed
            // read.
            GetPrismConst(ref temp, ref press, ref prism);
            if (!temp.HasValue || !press.HasValue || !prism.HasValue)
            {
                return false;
            }

            bool flag = false;
            if (RoundCalc.Compare(this.PrismConst, prism) != 0) flag = true;
            if (RoundCalc.Compare(this.Pressure, press) != 0) flag = true;
            if (RoundCalc.Compare(this.Temperature, temp) != 0 ) flag = true;
            if (flag)
            {
                // Only the values that differ from the configured ones are put into syncData, so
                // DoYouSetValuesInTS sees just the mismatching pairs.
                DoYouSetData syncData = new DoYouSetData();
                if (RoundCalc.Compare(this.PrismConst, prism) != 0) 
                {
                    syncData.SetPrismConst(PrismConst, prism);
                }
                if (RoundCalc.Compare(this.Temperature, temp) != 0)
                {
                    syncData.SetTemperature(this.Temperature, temp);
                }
                if (RoundCalc.Compare(this.Pressure, press) != 0)
                {
                    syncData.SetPressure(this.Pressure, press);
                }

                bool ok = DoYouSetValuesInTS(syncData);
                // SyncData is stored whether or not DoYouSetValuesInTS succeeded.
                this.SyncData = syncData;
                if (ok)
                {
					// A true mode forces the configured values to be written to the instrument,
					// whatever UseDataRecorder was before.
					if (mode)
					{
						syncData.UseDataRecorder = mode;
					}
					
					// Either SetPrismConst pushes the configured values to the instrument, or the
					// values read from the instrument replace the configured ones.
					if (syncData.UseDataRecorder)
					{
						if (!SetPrismConst()) { return false; }
					}
					else
					{
						this.PrismConst = prism;
						this.Temperature = temp;
						this.Pressure = press;
					}
                }
                else
                {
                    return false;
                }
            }
			return true;

        }

        public override void Release()
        {
            base.Release();

            // Setting the end flag and the release event together ends the polling loop, whether
            // it is waiting out the interval or finishing a cycle.
            endAngleUpdateField = true;
            releaseEventField.Set();
            if (measureThreadField != null)
                measureThreadField.Join(UpdateAngInterval);
            if (anglePollingThreadField != null)
                anglePollingThreadField.Join(TimeoutForRequestCmd + UpdateAngInterval);
            measureThreadField = null;
            anglePollingThreadField = null;
            // Clearing the flag and the event afterwards lets a later Initialize start a fresh
            // polling thread.
            endAngleUpdateField = false;
            releaseEventField.Reset();
        }
        #endregion
        #region ■ TSRemoteBase仮想メソッド
        #region ◇ 測角データ関連
        /// <summary>
        /// 既知点オリエンテーション用の設定です。
        /// </summary>
        /// <param name="ha"></param>
        /// <returns></returns>
        /// <remarks>測距中には設定が出来ません。</remarks>
        public override bool SetHAngle(Angle ha)
        {
            lock (fieldSycObject)
            {
                // The caller's angle is in the station frame. Subtracting the offset turns it into
                // the instrument's own reading, which is the inverse of what PollingAngleDataMain
                // adds.
                if (haOffsetStationField != null)
                {
                    ha = (ha - haOffsetStationField).Normalization();
                }
            }
            ha = RoundCalc.Round(ha);
            // After rounding, an exact zero uses the zero-set mode, which needs no data line.
            if (ha == 0.0)
            {
                return RequestChangeMode(Set0AngleCmd);
            }

            // Holding the lock across the mode change and the data exchange keeps the polling
            // thread from sending its angle request between the two.
            lock (this.scopedLockField)
            {
            if (!RequestChangeMode(SetAngleCmd))
            {
                return false;
            }

            // Degrees are the integer part padded to four digits (12 becomes 0012), followed by
            // the minute and second parts. The sign is written as + in every case.
            string hhStr = "HHD +"
                           + string.Format("{0:0000}.{1}.{2}", (int)ha.ToDegree(), ha.ToString("%m"), ha.ToString("%s"));

            // The angle line ends with EXT_CODE, like the line built in CreatePrismContCommand.
            hhStr = hhStr + EXT_CODE;
            return SendDataCommand(hhStr);
            }
        }

        #endregion

        #region ◇ 測距開始関連
        /// <summary>
        /// 測定を開始し、各種データを取得します。
        /// </summary>
        /// <param name="msrMode"></param>
        /// <returns></returns>
        public override bool MeasureStartDist(TsMsrMode msrMode)
        {
            // A measurement that is already running is stopped and joined first, so only one
            // measuring thread exists at a time.
            if (MeasureDistStatus.Measuring)
            {
                MeasureStopDist();
            }

            lock (fieldSycObject)
            {
                // Clearing aveSD means a stopped or failed run cannot leave an average from an
                // earlier run behind.
                measureDistDataField.aveSD = Distance.DataEmpty;
                measureStopField = false;
            }

            // With a prism target, temperature, pressure and prism constant are written before
            // measuring. If that write fails, the measurement does not start.
            if (this.TargetPrism)
            {
                if (!SetPrismConst())
                {
                    return false;
                }
            }

            // MSR_NORMAL and MSR_RAPID share one path. MSR_INDEF and unknown modes start no thread
            // and return false. A true return only means the thread was started, not that a
            // reading was taken.
            switch (msrMode)
            {
                case TsMsrMode.MSR_ACCURATE:
                    measureThreadField = new Thread(new System.Threading.ThreadStart(AccurateMeasureStartDist));
                    measureThreadField.Start();
                    break;
                case TsMsrMode.MSR_NORMAL:
                case TsMsrMode.MSR_RAPID:
                    measureThreadField = new Thread(new System.Threading.ThreadStart(NormalMeasureStartDist));
                    measureThreadField.Start();
                    break;
                case TsMsrMode.MSR_INDEF:
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 通常測定を実行します。
        /// </summary>
        private void NormalMeasureStartDist()
        {
            // The start and stop events bracket the blocking MeasureStart call, so StopMsr follows
            // every run, including stopped and failed ones.
            OnMsrDistChanged(MsrDistEventType.StartNormalMsr);
            MeasureStart(NormalMeasureStartDistCmd);
            OnMsrDistChanged(MsrDistEventType.StopMsr);
        }

        /// <summary>
        /// 精密測定を実行します。
        /// </summary>
        private void AccurateMeasureStartDist()
        {
            OnMsrDistChanged(MsrDistEventType.StartAccMsr);
            MeasureStart(AccrateMeasureStartDistCmd);
            OnMsrDistChanged(MsrDistEventType.StopMsr);
        }
        #endregion

        #region ◇その他
        /// <summary>
        /// 測定停止
        /// </summary>
        /// <returns></returns>
		public override bool MeasureStopDist()
		{
			// Only a running measurement is stopped; otherwise the method just returns true.
			if (MeasureDistStatus.Measuring)
			{
				measureStopField = true;

                // Signalling the receive event releases SendMessageCommand from its wait so it can
                // see the stop flag. The join that follows has no timeout.
                if (receivedDataEventField != null) receivedDataEventField.Set();
                if (measureThreadField != null)
                {
                    measureThreadField.Join();
                }

				OnMsrDistChanged(MsrDistEventType.StopMsr);
			}
			return true;
		}
		/// <summary>
		/// コマンド転送を行う。
		/// </summary>
		/// <param name="command">TSに転送するコマンド文字列</param>
		/// <remarks>戻りデータは利用者側（上位のアプリケーション）で解析します。</remarks>
		public override void SendUserCommand(string command)
		{
			commObjectField.DiscardInBuffer();		// 受信バッファをクリアしておかないと以前受信した文字列が混じって返ってくる。
			// Nothing is read back here.
			SendCommand(command);
		}

		#endregion
		#endregion
		/// <summary>
		/// 受信イベントハンドラを登録
		/// </summary>
		/// <param name="hander"></param>
		public void RegistDataReceivedEventHandler(System.IO.Ports.SerialDataReceivedEventHandler hander)
		{
            // Taken under scopedLockField so the handler list does not change in the middle of an
            // exchange run by another thread.
            lock (scopedLockField)
            {
                commObjectField.DataReceived += hander;
            }
		}
		/// <summary>
		/// 受信イベントハンドラをリリース
		/// </summary>
		/// <param name="hander"></param>
		public void ReleaseDataReceivedEventHander(System.IO.Ports.SerialDataReceivedEventHandler hander)
		{
            lock (scopedLockField)
            {
                commObjectField.DataReceived -= hander;
            }
		}
        /// <summary>
        /// 角度取得スレッドの主処理
        /// </summary>
		private void PollingAngleData()
		{
			string retValue;
            
            while (!endAngleUpdateField)
            {
                // The interval wait doubles as the shutdown check: a release signal returns at
                // once instead of sleeping the full period.
                if (releaseEventField.WaitOne(angleUpdateIntervalField, false))
                {
                    return;
                }

                bool go = false;
                lock (fieldSycObject)
                {
                    // Both flags are read under fieldSycObject. The angle request is skipped while
                    // a distance measurement runs or while updates are disabled.
                    go = ((!measureDistStatusField.Measuring) && angleUpdateEnabledField);
                }

                // 測距中はスキップ
                if (go)
                {
                    lock (scopedLockField)
                    {
                        try
                        {
                            if (commObjectField == null) throw new System.InvalidOperationException();
                            // Old input is discarded first so that the line read below belongs to
                            // this request.
                            commObjectField.DiscardInBuffer();
                            WriteLog("TSRemotePentax::PollingAngleData() [Write] Message = " + GetType5dataCmd);
                            commObjectField.Write(GetType5dataCmd);
                            retValue = ReadLine("HHD", CRLF, TimeoutForGetDataCmd);	// ここで受け取るのはType-5コマンド
                            // An empty reply is skipped without parsing. Any exception in this
                            // cycle, timeout or otherwise, is logged, and the loop continues with
                            // the next cycle.
                            if (retValue != string.Empty)
                            {
                                //角度取得
                                PollingAngleDataMain(retValue);
                            }
                        }
                        catch (TimeoutException)
                        {
                            // Discard.
                            WriteLog("TSRemotePentax::PollingAngleData() [TimeoutException]");
                        }
                        catch (Exception err)
                        {
                            // なにかDiscard.
                            WriteLog("TSRemotePentax::PollingAngleData() [Exception] Exception Message = " + err.Message);
                        }
                    }
                }
            }
		}

        /// <summary>
        /// 角度取得の終了処理
        /// </summary>
        /// <param name="receivedData"></param>
        /// <returns></returns>
        private void PollingAngleDataMain(string receivedData)
        {
            // Expects both angles as a sign, four-digit degrees, then two-digit minutes and
            // seconds, for example HHD +0123.45.06VVD +0090.00.00. Text before or after the match
            // is ignored.
            Regex re = new Regex(@"HHD (?<HA>[+-][0-9]{4}\.[0-9]{2}\.[0-9]{2})VVD (?<VA>[+-][0-9]{4}\.[0-9]{2}\.[0-9]{2})");
            Match ma = re.Match(receivedData);

            if (ma.Success)
            {
                // 切り出し結果に変化があったら、フラグ立てて通知する。
                string strHA = ma.Groups["HA"].Value;
                string strVA = ma.Groups["VA"].Value;

                Angle tmpHA = Angle.Parse(strHA, AngleUnit.DMS);
                Angle tmpVA = Angle.Parse(strVA, AngleUnit.DMS);
                // needNotify becomes true only when HA or VA differs from the stored reading, so
                // listeners are told about changes, not about every poll.
                bool needNotify = false;
                lock (fieldSycObject)
                {
                    if (haOffsetStationField != null)
                    {
                        // Adding the station offset moves the instrument reading into the station
                        // frame, the inverse of SetHAngle.
                        tmpHA = (tmpHA + haOffsetStationField).Normalization();
                    }

                    // データの一致比較はここで行う。
                    if (measureAngleDataField.VA != tmpVA || measureAngleDataField.HA != tmpHA)
                    {
                        measureAngleDataField.VA = tmpVA;
                        measureAngleDataField.HA = tmpHA;

                        needNotify = true;
                    }
                }

                // Set on every parsed reply, changed or not, because CheckConnect only needs proof
                // that the instrument answers.
                angleDataReadyField.Set();
                if (needNotify)
                {
                    OnAngleChanged();
                }

                angleGetField = true;
            }
            else
            {
                // A reply that does not match leaves the stored angles and the ready event
                // untouched.
                WriteLog("TSRemotePentax::PollingAngleData() [Error] Matching NG");
            }

        }

        private void MeasureStart(string command)
        {
            // The lock is held for the whole measurement, so angle polling and setting changes
            // wait until it ends.
            lock (scopedLockField)
            {
                try
                {
                    // Request exchanges such as SetEndMeasure get a shorter 1000 ms timeout while
                    // measuring. The finally block restores DefaultBaseTimeout.
                    TimeoutForRequestCmd = 1000;
                    lock (fieldSycObject)
                    {
                        measureDistStatusField.HasDistData = false;
                    }
                    if (commObjectField == null) throw new System.InvalidOperationException();
                    commObjectField.DiscardInBuffer();

                    int measCount = 0;
                    Distance sdSum = 0.0;

                    // An averageCountField of 0 repeats until stopped. A positive count stops
                    // after that many successful readings. A negative count takes no reading at
                    // all.
                    while (!measureStopField && (averageCountField == 0 || measCount < averageCountField))
                    {
                        WriteLog("TSPentax::MeasureStart() [Log] Measure Count = " + measCount);

                        // A reading counts only when DiffMilliseconds(400) allows a new attempt
                        // and SendMessageCommand succeeds. Failed attempts are retried without
                        // advancing measCount, and DiffMillisecondsInit restarts the gap after
                        // each success.
                        if (DiffMilliseconds(400) && SendMessageCommand(-1))
                        {
                            DiffMillisecondsInit();
                            measCount++;
                            if (averageCountField != 0)
                            {
                                lock (fieldSycObject)
                                {
                                    // Adds the SD of each successful reading, just stored by
                                    // SetMeasureDataMain, to the sum.
                                    sdSum += measureDistDataField.SD;
                                }
                            }
                        }
					}

					// ----------------------------
					// 平均値算出
					// ----------------------------
                    if (!measureStopField && averageCountField > 0)
                    {
                        // Averages only a complete run that was not stopped. For example, three
                        // readings of 10.001, 10.003 and 10.002 m sum to 30.006, giving an aveSD
                        // of 10.002 m.
                        lock (fieldSycObject)
                        {
                            measureDistDataField.aveSD = sdSum / averageCountField;
                        }
                        OnMsrDistChanged(MsrDistEventType.GetAveDist);
                    }
                    return;
                }

                catch (InvalidOperationException)
                {
                    // Port unavailability, I/O errors and unexpected exceptions are reported
                    // through OnInvalidOperation. A timeout is only logged.
                    OnInvalidOperation();
                    return;
                }
                catch (System.IO.IOException)
                {
                    OnInvalidOperation();
                    return;
                }
                catch (TimeoutException)
                {
                    WriteLog("TSRemotePentax::MeasureStart() [TimeoutException]");
                    return;
                }
                catch (Exception e)
                {
                    OnInvalidOperation();
                    WriteLog("TSRemotePentax::MeasureStart() [Exception] Exception Message = " + e.Message);
                    return;
                }
                finally
                {
                    TimeoutForRequestCmd = DefaultBaseTimeout;
                }
            }
        }

        /// <summary>
        /// 測定値文字列を解析して測距値を設定する
        /// </summary>
        /// <param name="receivedData"></param>
        /// <returns></returns>
        private bool SetMeasureDataMain(string receivedData)
        {
            // Besides both angles, the reply must carry SLM, read as metres: an optional sign,
            // four or five integer digits and two or three decimals.
            Regex re = new Regex(@"HHD (?<HHD>[+-][0-9]{4}\.[0-9]{2}\.[0-9]{2})VVD (?<VVD>[+-][0-9]{4}\.[0-9]{2}\.[0-9]{2})SLM (?<SLM>[+-]?[0-9]{4,5}\.[0-9]{2,3})");
            Match ma = re.Match(receivedData);

            if (ma.Success)
            {
                string strHa = ma.Groups["HHD"].Value;
                string strVa = ma.Groups["VVD"].Value;
                string strSd = ma.Groups["SLM"].Value;

                lock(fieldSycObject)
                {
                    measureDistDataField.SD = Distance.Parse(strSd, DistanceUnit.Meter);
                    measureDistDataField.HA = Angle.Parse(strHa, AngleUnit.DMS);
                    measureDistDataField.VA = Angle.Parse(strVa, AngleUnit.DMS);
                    measureDistStatusField.HasDistData = true;

                    // The measured HA is moved into the station frame in the same way as polled
                    // angles. The angle data is overwritten too, so both views agree.
                    if (haOffsetStationField != null)
                    {
                        Angle value = measureDistDataField.HA + haOffsetStationField;
                        measureDistDataField.HA = value.Normalization();
                    }

                    measureAngleDataField.HA = measureDistDataField.HA;
                    measureAngleDataField.VA = measureDistDataField.VA;
                 }
                
				// Events are raised only after the lock is released.
				OnAngleChanged();
                OnMsrDistChanged(MsrDistEventType.GetDistData);

                // A reading only counts as successful if the instrument also confirms the
                // end-of-data request.
                return SetEndMeasure();
            }
            else
            {
                WriteLog("TSRemotePentax::MeasureStart() [Error] Matching NG");
                return false;
            }
        }

        /// <summary>
        /// データ受信イベントを設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void commObjectField_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
            // Runs on the port's receive thread and only signals; the measuring thread does the
            // reading.
            receivedDataEventField.Set();
		}

        #region コマンド送受信系のラッパメソッド
        /// <summary>
        /// PENTAX用
        /// 測定コマンドを発行し、測定値を受信する。
        /// </summary>
        /// <param name="timeoutForData">未使用</param>
        /// <returns>測定値の取得に成功したか</returns>
        protected virtual bool SendMessageCommand(int timeoutForData)
        {
            SerialDataReceivedEventHandler onDataReceived = null;
            try
            {
                if (!SendCommand(GetType1dataCmd))
                {// 測定開始
                    throw new System.InvalidOperationException();
                }

                // The handler is attached only after the send and detached right after the wait,
                // so it signals just for this reply. The wait has no timeout and ends on the first
                // received data or on the signal from MeasureStopDist.
                onDataReceived = new SerialDataReceivedEventHandler(commObjectField_DataReceived);
                commObjectField.DataReceived += onDataReceived;
                receivedDataEventField.WaitOne();
                commObjectField.DataReceived -= onDataReceived;

                // After a stop signal, no line is read.
                if (measureStopField)
                {
                    return false;
                }

                // The full line is read within TimeoutForGetDataCmd. timeoutForData plays no part.
                string retValue = ReadLine("HHD", CRLF, TimeoutForGetDataCmd);

                if (retValue != string.Empty)
                {
                    return SetMeasureDataMain(retValue);
                }
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (TimeoutException)
            {
                WriteLog("TSRemotePentax::MeasureStart() [TimeoutException]");
                return false;
            }
            catch (Exception e)
            {
                WriteLog("TSRemotePentax::MeasureStart() [Exception] Exception Message = " + e.Message);
                return false;
            }
            finally
            {
                // Detaching again in finally covers an exception thrown between attach and detach.
                if (onDataReceived != null)
                {
                    commObjectField.DataReceived -= onDataReceived; 
                }
            }
        }

        /// <summary>
        /// 補正値設定
        /// </summary>
        /// <returns></returns>
        private bool SetPrismConst()
        {
            bool retVal = false;
            lock (this.scopedLockField)
            {
                try
                {
                    // The prism-constant mode is selected first; only then does SendDataCommand
                    // send the values.
                    if (!RequestChangeMode(SetPrsmCmd)) return false;

                    string cParam = CreatePrismContCommand();

                    return SendDataCommand(cParam);
                }
                catch (TimeoutException)
                {
                    WriteLog("TSRemotePentax::SetPrismConst() [TimeoutException]");
                }
                catch (Exception e)
                {
                    WriteLog("TSRemotePentax::SetPrismConst() [Exception] Exception Message = " + e.Message);
                }
                // Reached only after an exception, which has been logged, so the result is false.
                retVal = false;
            }
            return retVal;
        }

        private string CreatePrismContCommand()
        {
            string cParam = string.Empty;

            string cTemp = "TEC {0}{1:000}";
            // The int cast cuts values to whole numbers toward zero. For example, 15.7 becomes TEC
            // +015, and -5 becomes TEC -005, with the minus coming from the number format.
            string tStr = string.Format(cTemp, Flag((int)(double)this.temperatureField), (int)(double)this.temperatureField);

            cTemp = "PRB {0:0000}";
            // Pressure is written as four digits with no sign; for example, 1013 gives PRB 1013.
            string rStr = tStr + string.Format(cTemp, (int)(double)(double)this.pressureField);

            // ＰＰＭコマンドは送らない

            Distance psmCorrect = this.prismConstField * 1000.0; // 微量補正は1mmの桁まで
            cTemp = "PSM {0}{1:00}";
            // The prism constant is scaled by 1000, the inverse of the division in
            // GetPrismConstMain. A scaled value of -30 gives PSM -30, and 0 gives PSM +00. The
            // three fields run together and end with EXT_CODE.
            string pStr = string.Format(cTemp, Flag((int)(double)psmCorrect), (int)(double)psmCorrect);
            cParam = rStr + pStr + EXT_CODE;

            return cParam;
        }
		
        /// <summary>
        /// 符号文字列を返す。負の値は数値側に符号が付くため空文字とする。
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string Flag(int input)
        {
            if (input < 0)
            { return string.Empty; }
            else
            { return "+"; }
        }

        /// <summary>
        /// PENTAX用
		/// タキセティートータルステーション本体から、温度・気圧・補正値を取得する。
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="pres"></param>
        /// <param name="prism"></param>
        /// <returns></returns>
        private bool GetPrismConst(ref Temperature temp, ref Pressure pres, ref Distance prism)
		{
            bool retVal = false;

			lock (this.scopedLockField)
			{
				try
				{					
					// Old input is discarded so that the TEC line read below is the reply to this
					// request.
					commObjectField.DiscardInBuffer();

					// 補正値要求コマンド送信
					if (SendCommand(GetType6dataCmd))
					{
						string receivedData = ReadLine("TEC", CRLF, TimeoutForRequestCmd);
						// temp, pres and prism change only when the reply parses; otherwise they
						// keep the values passed in.
						retVal = GetPrismConstMain(receivedData ,ref temp, ref pres, ref prism);
					}
					else
					{
						return false;
					}
				}
				catch ( TimeoutException )
				{
					// Discard.
                    WriteLog("TSRemotePentax::GetPrismConst() [TimeoutException]");
				}
				catch ( Exception err )
				{
					// なにかDiscard.
                    WriteLog("TSRemotePentax::GetPrismConst() [Exception] Exception Message = " + err.Message);
				}
				// Exceptions are logged and leave retVal false.
				return retVal;
			}
		}

        private bool GetPrismConstMain(string receivedData, ref Temperature temp, ref Pressure pres, ref Distance prism)
        {
            // Matches fields that run together, such as TEC +015PRB 1013PPM +12PSM -30AIM abc.
            // Temperature is two or three signed digits, pressure four digits, and PSM two signed
            // digits. PPM is matched but not captured, and AIM is followed by any three
            // characters.
            Regex re = new Regex(@"TEC (?<TEC>[+-][0-9]{2,3})+PRB (?<PRB>[0-9]{4})+PPM [+-][0-9]+PSM (?<PSM>[+-][0-9]{2})AIM .{3}");
            Match ma = re.Match(receivedData);

            if (ma.Success)
            {
                string strTec = ma.Groups["TEC"].Value;
                string strPrb = ma.Groups["PRB"].Value;
                string strPsm = ma.Groups["PSM"].Value;

                Temperature tTemp = Temperature.Parse(strTec, TemperatureUnit.Celsius);
                Pressure tPres = Pressure.Parse(strPrb, PressureUnit.HechtPascal);
                // PSM arrives in millimetres, so the parsed number is divided by 1000: -30 becomes
                // -0.030.
                Distance tPrism = Distance.Parse(strPsm, DistanceUnit.Meter) / 1000.0;

                temp = tTemp;
                pres = tPres;
                prism = tPrism;
                return true;
			}
            else
            {
                return false;
            }
        }

        /// <summary>
        /// コマンドを送信する
        /// </summary>
        /// <param name="command">送信するコマンド</param>
        /// <returns>送信結果</returns>
        protected bool SendCommand(string command)
        {
            if ( commObjectField != null )
            {
                // Passes on the result of WriteEx; with no port, the send counts as failed.
                return commObjectField.WriteEx(command);
            }
            return false;
        }

        /// <summary>
        /// コマンド送受処理
        /// </summary>
        /// <param name="command">送るコマンド</param>
        /// <param name="mode">失敗時に例外を投げるか</param>
        /// <returns>コマンド送信成功の有無</returns>
		private bool SendRecvCommand_Lock(string command, bool mode)
		{
			bool result = false;
			lock (this.scopedLockField)
			{
				// Only the exchange runs under the lock; the optional throw happens after it is
				// released.
				result = SendRecvCommand(command);
			}
			ThrowInvalidOperationExxception(result, mode);
			return result;
		}

        /// <summary>
        /// コマンド送受処理
        /// </summary>
        /// <param name="command">送るコマンド</param>
        /// <param name="mode">失敗時に例外を投げるか</param>
        /// <returns>コマンド送信成功の有無</returns>
		private bool SendRecvCommand(string command, bool mode)
		{
			bool result = false;
			result = SendRecvCommand(command);
			ThrowInvalidOperationExxception(result, mode);
			return result;
		}

        /// <summary>
        /// コマンド送受処理通常版
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private bool SendRecvCommand(string command)
        {
            return this.SendRecvCommand(command, ResponseSuccess);
        }

        /// <summary>
        /// コマンド送受処理
        /// </summary>
        /// <param name="command">送るコマンド</param>
        /// <param name="retCode">返り値</param>
        /// <returns>コマンド送信成功の有無</returns>
        protected bool SendRecvCommand(string command, string retCode)
        {
            if (SendCommand(command))
            {
                string resultStr = ReadLine(null, CRLF, TimeoutForRequestCmd);
                // Only the last character of the reply line is compared, so a line ending in i
                // succeeds when ResponseSuccess is expected. An empty line makes Substring throw
                // ArgumentOutOfRangeException to the caller.
                resultStr = resultStr.Substring(resultStr.Length - 1, 1);
                return retCode.CompareTo(resultStr) == 0;
            }
            return false;
        }

		/// <summary>
		/// 失敗時、modeがtrueならInvalidOperationExceptionを投げるメソッド
		/// </summary>
		/// <param name="success">trueなら何もしない</param>
		/// <param name="mode">制御フラグ</param>
		private void ThrowInvalidOperationExxception(bool success, bool mode)
		{
			// Throws only when the exchange failed and mode is true; otherwise it returns quietly.
			if (!success)
			{
				if (mode)
				{
					throw (new System.InvalidOperationException());
				}
			}
		}

        /// <summary>
        /// 測定終了コマンドの送信
        /// </summary>
        /// <returns></returns>
        protected bool SetEndMeasure()
        {
            if (!SendCommand(EndDataCmd))
            {
                return false;
            }

            // Unlike SendRecvCommand, ReadLine is told to look for the success code itself before
            // the last character is checked.
            string resultStr = ReadLine(ResponseSuccess, CRLF, TimeoutForRequestCmd);
            resultStr = resultStr.Substring(resultStr.Length - 1, 1);
            if (ResponseSuccess.CompareTo(resultStr) != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// モード変更リクエスト送受
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        protected bool RequestChangeMode(string command)
        {
            lock (this.scopedLockField)
            {
                try
                {
                    // Discarding pending input keeps leftover polling data from being taken as the
                    // answer to the mode request.
                    commObjectField.DiscardInBuffer();

					const string ExecuteCmd = "p";			// コマンド実行コマンド( EXT.COMMAND)
					
                    // Two exchanges: the mode-control request must be acknowledged with
                    // ResponseCode, then p plus the target command with ResponseSuccess. For
                    // example, SetPrsmCmd is sent as p20.
                    if (!SendRecvCommand(ModeControlCmd, ResponseCode)) return false;
                    if (!SendRecvCommand(ExecuteCmd + command, ResponseSuccess)) return false;

                    return true;
                }
                catch (TimeoutException)
                {
                    // Every exception, timeout or otherwise, is reported as false.
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// コマンド送受　モード変更後にデータを送るもの
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private bool SendDataCommand(string command)
        {
            // Takes no lock of its own; callers hold scopedLockField and have already selected the
            // target with RequestChangeMode. Both requests must be answered with ResponseCode, and
            // the data line, sent after a fixed UpdateAngInterval pause, with ResponseSuccess.
            if (!SendRecvCommand(ModeControlCmd, ResponseCode)) return false;
            if (!SendRecvCommand(RequestCmd, ResponseCode)) return false;
            Thread.Sleep(UpdateAngInterval);
			
			return SendRecvCommand(command, ResponseSuccess);
        }

        #endregion 
	}
	#endregion
}
