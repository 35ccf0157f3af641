/*
 * Drives a total station over a serial port, framing each command as text plus a three-digit XOR
 * check value and an ETX byte (with CRLF when that terminal type is chosen), then waiting for an
 * ACK reply. Initialize starts a polling thread that repeatedly switches to angle mode and reads
 * vertical and horizontal angles, plus a listener thread, woken by serial data-received events,
 * that watches for the "*RCA" remote request. Each distance request starts a measurement thread
 * that takes readings and can average them. Port exchanges are serialized on scopedLockField, and
 * measured values and status on fieldSycObject. Release stops every thread by setting
 * endAngleUpdateField and signalling the events they wait on.
 */
using System;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Communications.TSControlDR
{
	/// <summary>
	/// Instrument-specific subclass; replies carry the vertical angle before the horizontal one,
	/// and every horizontal angle is corrected by the station offset in both directions.
	/// </summary>
	public class TSRemoteTopcon : TSRemoteBase
	{
		#region "------ 定数/変数/その他定義 ------"

		// AngleChanged()イベント発生間隔 (msec)
		private const int UpdateAngInterval = 1000;

		// コマンド応答用プロパティ初期値
		private const int DefaultBaseTimeout = 2000;

		// 角度データ通知用プロパティ初期値
		private const int TimeoutForAngleData = 3000;

		// 粗測データ通知用プロパティ初期値
		private const int TimeoutForCoarseData = 4000;

		// 精測データ通知用プロパティ初期値
		private const int TimeoutForFineData = 8000;

		// 受信通知への対応タイムアウト時間 (msec)
		private const int TimeoutForReadLine = 500;

		// 制御コード
		private const char ACK_CODE = (char)0x06;
		private const char NCK_CODE = (char)0x15; // ０復帰応答コード
		private const char CR_CODE = (char)0x0D;
		private const char LF_CODE = (char)0x0A;
		/// <summary>
		/// ETX ends every frame built by CreateSendMessage and is also the end symbol that replies
		/// are read up to.
		/// </summary>
		private const char EXT_CODE = (char)0x03;

		// コマンド定義
		private const string GetPrismConstCmd = "PMR"; // TSからプリズム定数読込み
		private const string SetPrismConstCmd = "PMS"; // TSへプリズム定数書込み
		private const string SetTargetPrCmd = "ZB0"; // プリズムに切り替える
		private const string SetTargetDrCmd = "ZB1"; // ダイレクトレフに切り替える
		/// <summary>
		/// The same "C" trigger serves angle polling (sent after Z10) and each distance reading;
		/// only the reply format differs.
		/// </summary>
		private const string MeasureStartDistCmd = "C"; // 測距起動
		private const string MeasureStopDistCmd = "N"; // 測距信号停止
		private const string MeasureVHModeCmd = "Z10"; // 垂直・水平を回転角にモード切替
		private const string SetHAngleCmd = "J"; // 水平角設定
		private const string NormalMeasureStartDistCmd = "Z32"; // 通常測定
		private const string AccurateMeasureStartDistCmd = "Z34"; // 精密測定（トラッキング）
		private const string RotateCmd = "TFA"; // 角度指定回転


		#region ---> Private Field 定義

		// 角度測定ポーリング用スレッドオブジェクト
		private System.Threading.Thread anglePollingThreadField = null;

		// 測定コマンドスレッドオブジェクト
		private System.Threading.Thread measureThreadField = null;

		// 測距終了フラグ
		private bool measureStopField = false;

		// 角度更新終了フラグ
		private bool endAngleUpdateField = false;

		#endregion <--- Private Field 定義

		#endregion

		#region "------ コンストラクタ ------"

		/// <summary>
		/// Defaults hold until Initialize runs, which resets the timeouts and recalculates the
		/// one-byte wait from the baud rate.
		/// </summary>
		public TSRemoteTopcon()
			: base()
		{
			// 規定値の設定
			baseTimeoutField = TSRemoteTopcon.DefaultBaseTimeout;
			// After the first cycle the polling thread waits this interval, about one second,
			// between angle requests.
			angleUpdateIntervalField = TSRemoteTopcon.UpdateAngInterval;

			// 暫定処理
			WaitTimeForOneByteRead = 10; // msec
		}

		#endregion

		#region "------ 外部呼出し用メソッド定義 ------"

		// ログファイル用標準出力定義
		private void WriteLog(string text)
		{
		}

		// CommObjectField プロパティ値を参照すること
		// セッションオープン時に自動呼出しされる
		protected override bool Initialize()
		{
			// 初期化
			TimeoutForCmdReceived = BaseTimeout;
			// Every session open resets all command, data and connect-check timeouts to
			// BaseTimeout (2000 ms unless changed).
			TimeoutForData = BaseTimeout;
			ReadyWaitTime = BaseTimeout;
			// CalcTwoByteSendTime derives the wait from the port's baud rate; without a port the
			// previous value is kept.
			if (commObjectField != null)
				WaitTimeForOneByteRead = CalcTwoByteSendTime(commObjectField.BaudRate);

			// Events and the stop flag are cleared so threads started below do not see a signal
			// left over from a previous Release.
			angleDataReadyField.Reset();
			releaseEventField.Reset();
			endAngleUpdateField = false;

			// ポーリングスレッド起動
			anglePollingThreadField = new System.Threading.Thread(this.PollingAngleData);
			// The polling thread only talks to the instrument while angleUpdateEnabledField is
			// true and no distance measurement is running.
			anglePollingThreadField.Start();

			// リモートコマンドスレッド起動
			m_RemoteCommand = new System.Threading.Thread(this.RemoteCacherCommandReceived);
			// The listener thread registers its data-received handler on commObjectField as soon
			// as it starts.
			m_RemoteCommand.Start();

			// Reports success unconditionally; whether the instrument answers is checked
			// afterwards by CheckConnect.
			return true;
		}

		// 接続確認
		// 角度値取得を確認
		protected override bool CheckConnect()
		{
			// 終了用
			bool saveAngleUpdateEnabled = angleUpdateEnabledField;
			// Succeeds only if the polling thread parses an angle reply within ReadyWaitTime,
			// because PollingAngleDataMain is what sets angleDataReadyField.
			bool result = false;

			// [チェック] 角度データ
			try
			{
				// Polling is forced on for the check so a disabled poller cannot make the check
				// fail; the event is reset so an older reply does not count.
				angleUpdateEnabledField = true;
				angleDataReadyField.Reset();
				result = angleDataReadyField.WaitOne(this.ReadyWaitTime, false);
			}
			catch
			{
				return false;
			}
			finally
			{
				// The caller's polling setting is restored on success, timeout and exception
				// alike.
				angleUpdateEnabledField = saveAngleUpdateEnabled;
			}

			// 戻り値を返す
			return result;
		}

		/// <summary>
		/// When false, SetTargetType sends nothing; it becomes false when a target switch throws
		/// and true again when SynchronizeSettings is called with initInstrument.
		/// </summary>
		private bool InstrumentModel = true;

		// 測定制御パラメータを同期する
		// VHモードに設定している
		public override bool SynchronizeSettings(bool initInstrument, bool mode)
		{
			if (initInstrument == true)
			{
				this.InstrumentModel = true;
			}

			// ターゲットを設定する
			this.SetTargetType(TargetType);

			// 戻り値を返す
			return true;
		}

		// オブジェクトの解放
		public override void Release()
		{
			// 基底クラスの処理
			base.Release();

			// The stop flag ends both background loops, releaseEventField interrupts the poller's
			// interval wait, and m_RemoteCommandEvent wakes the listener blocked in WaitOne.
			endAngleUpdateField = true;
			releaseEventField.Set();
			m_RemoteCommandEvent.Set();

			// スレッド開放処理
			if (measureThreadField != null)
				measureThreadField.Join(TimeoutForReadLine);
			// The measurement thread is given at most 500 ms, while the poller and listener are
			// joined without a limit.
			if (anglePollingThreadField != null)
				anglePollingThreadField.Join();
			if (m_RemoteCommand != null)
				m_RemoteCommand.Join();

			measureThreadField = null;
			anglePollingThreadField = null;

			// Flags and events are cleared after the joins so a later Initialize can start the
			// threads again.
			endAngleUpdateField = false;
			releaseEventField.Reset();
		}

		// 水平角設定
		public override bool SetHAngle(Angle ha)
		{
			// The offset is subtracted before sending, so the instrument holds the raw angle and
			// PollingAngleDataMain adds the offset back on every read.
			lock (fieldSycObject)
			{
				// 基準Hz補正
				if (haOffsetStationField.HasValue)
					ha = (ha - haOffsetStationField).Normalization();
			}

			String tmphAngle;

			tmphAngle = ha.ToString("%d%m%s"); // DMS形式に変換する

			//開始角度の正負判定
			String strSign = "+"; //開始角度の内生,正負符号用

			// Frame is "J" + "+" + the DMS text + "d"; the sign is always "+" because the
			// offset-corrected angle is normalized.
			String strHangle = CreateSendMessage(SetHAngleCmd + strSign + tmphAngle + "d");

			try
			{
				// A bare "J" is sent first to enter horizontal-angle set mode; if that gets no ACK
				// the value is never sent.
				var sendcmd = CreateSendMessage(SetHAngleCmd);
				lock (scopedLockField)
				{
					// レーザーONレスポンス要求はFalseとする
					if (SendRecvCommand(sendcmd, false) == false)
						return false; // 水平角指定モードにできない
				}

				// ３回送信を繰り返しながら指定の角度で失敗したら終了する
				for (int cnt = 0; cnt < 3; cnt++)
				{
					lock (scopedLockField)
					{
						// SendRecvCommand with mode false retries up to three times itself, so
						// this loop can send the value frame up to nine times; no exception is
						// raised on failure.
						if (SendRecvCommand(strHangle, false) == true)
							return true; // 水平角指定モードに成功したのでループを抜ける
					}
				}
			}
			catch
			{
			}

			// 角度指定失敗
			return false;
		}

		// 距離測定起動
		// TsMsrMode に定義されたモードで測定を開始する
		public override bool MeasureStartDist(TsMsrMode msrMode)
		{
			// A running measurement is stopped and joined first so only one measurement thread
			// exists at a time.
			if (MeasureDistStatus.Measuring)
				MeasureStopDist();

			// 最近の距離を破棄しておく。
			lock (fieldSycObject)
			{
				// The previous average is cleared so a caller cannot read a stale average while
				// the new measurement runs.
				measureDistDataField.aveSD = Distance.DataEmpty;
			}

			// ターゲットを確認する
			if (TargetPrism)
			{
				SetPrismConst();
				SetTargetType(TargetType);
			}

			// Signal check runs the same normal measurement; an unknown mode returns false without
			// starting a thread.
			switch (msrMode)
			{
				case TsMsrMode.MSR_NORMAL:
				case TsMsrMode.MSR_SIGNAL_CHECK:
					measureThreadField = new System.Threading.Thread(NormalMeasureStartDist);
					measureThreadField.Start();
					break;
				case TsMsrMode.MSR_ACCURATE:
					measureThreadField = new System.Threading.Thread(AccurateMeasureStartDist);
					measureThreadField.Start();
					break;
				default:
					return false;

			}

			// 戻り値を返す
			return true;
		}

		// 距離測定起動
		private void NormalMeasureStartDist()
		{
			// コマンドを作成する
			string sendCommand = CreateSendMessage(NormalMeasureStartDistCmd);

			// 測定データ受信タイムアウト時間を得る
			int timeoutForData = UpdateAngInterval;

			// Start and stop events bracket MeasureStart, and StopMsr is raised even when
			// MeasureStart fails, because MeasureStart catches its own exceptions.
			OnMsrDistChanged(MsrDistEventType.StartNormalMsr);

			// 測定する
			MeasureStart(sendCommand, timeoutForData);

			OnMsrDistChanged(MsrDistEventType.StopMsr);
		}

		// 距離測定起動
		private void AccurateMeasureStartDist()
		{
			// コマンドを作成する
			string sendCommand = CreateSendMessage(AccurateMeasureStartDistCmd);

			// 測定データ受信タイムアウト時間を得る
			int timeoutForData = UpdateAngInterval;

			OnMsrDistChanged(MsrDistEventType.StartAccMsr);

			// 測定する
			MeasureStart(sendCommand, timeoutForData);

			OnMsrDistChanged(MsrDistEventType.StopMsr);
		}

		// 距離測定終了
		public override bool MeasureStopDist()
		{
			// 測定中の場合、終了する
			if (MeasureDistStatus.Measuring)
			{
				// The flag is seen by the measurement loop, and setting receivedDataEventField
				// releases SendMeasureCommand if it is blocked waiting for data.
				measureStopField = true;

				// 中断通知
				if (receivedDataEventField != null)
					receivedDataEventField.Set();

				// 測定スレッドの終了を待つ
				if ((measureThreadField != null))
				{
					// Joined without a limit, so this call blocks until the current reading
					// attempt returns.
					measureThreadField.Join();
				}

				// ViewMode = Z10 のときコマンドが送れなくなるので、一旦 Viewmode を0に戻す。
				string sendmodeViewCmd = CreateSendMessage(MeasureVHModeCmd);
				// Reports failure through OnInvalidOperation when the mode reset gets no ACK; when
				// nothing is measuring, nothing is sent and true is returned.
				if (SendRecvCommand_TryCatch(sendmodeViewCmd, false))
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

			// 戻り値を返す
			return true;
		}

		//UserCommand Exec
		public override void SendUserCommand(string command)
		{
			// コマンドを送信する
			SendCommand(CreateSendMessage(command));
		}

		// SerialDataReceivedイベントハンドラ登録
		public void RegistDataReceivedEventHandler(SerialDataReceivedEventHandler hander)
		{
			// Handler changes are made under the port lock so they do not interleave with a
			// command exchange on another thread.
			lock (scopedLockField)
			{
				commObjectField.DataReceived += hander;
			}
		}

		// SerialDataReceivedイベントハンドラ解除
		public void ReleaseDataReceivedEventHander(SerialDataReceivedEventHandler hander)
		{
			lock (scopedLockField)
			{
				commObjectField.DataReceived -= hander;
			}
		}

		#endregion

		#region "------ 角度取得用ポーリングスレッド定義 ------"

		// ポーリングスレッド関数
		private void PollingAngleData()
		{

			// Starts at 1 ms so the first poll happens almost at once; later waits use
			// angleUpdateIntervalField.
			int pollingInterval = 1;
			// The loop ends on the stop flag or when Release signals releaseEventField during the
			// interval wait.
			while (!endAngleUpdateField && !releaseEventField.WaitOne(pollingInterval, false))
			{
				// 測定動作中か確認する
				bool measuring;
				lock (fieldSycObject)
				{
					// While a distance measurement runs, the poller stays off the port and angles
					// come from SetMeasureDataMain instead.
					measuring = measureDistStatusField.Measuring;
				}

				// 距離測定または角度測定中である
				if (!measuring && angleUpdateEnabledField)
				{
					// 角度取得する
					lock (this.scopedLockField)
					{
						try
						{
							// The missing-port exception is caught by the general handler below,
							// so polling continues and retries next cycle.
							if (commObjectField == null)
								throw new InvalidOperationException();

							// Stale bytes are discarded so the angle reply is not mixed with
							// earlier traffic.
							commObjectField.DiscardInBuffer();
							string strVPmode = CreateSendMessage(MeasureVHModeCmd);
							// Angle mode (Z10) must be acknowledged before "C"; the angle frame is
							// then read for up to 3000 ms and acknowledged.
							if (SendRecvCommand_TryCatch(strVPmode, false))
							{
								// Angle測定
								string sendCommand = CreateSendMessage(MeasureStartDistCmd);
								if (SendRecvCommand_TryCatch(sendCommand, false))
								{
									// 測定データ
									string dataACK = RecvDataACKCommand(TimeoutForAngleData);
									if (dataACK != string.Empty)
										PollingAngleDataMain(dataACK);
								}
							}
						}
						catch (System.TimeoutException)
						{
							WriteLog("TSRemoteTopcon::PollingAngleData() [TimeoutException]");

							// A timeout ends the polling thread for good; only Release followed by
							// Initialize starts a new one.
							break;

						}
						catch (System.Exception e)
						{
							WriteLog("TSRemoteTopcon::PollingAngleData() [Exception] Exception Message = " + e.Message);
						}
					}
				}

				pollingInterval = angleUpdateIntervalField;
			}
		}

		// 角度取得/メインルーチン
		private void PollingAngleDataMain(string receivedData)
		{
			//<9722077-254!9217988-156%116&23^
			Regex awkPattern = new Regex(@"[<'](?<VA>[0-9]+)(?<HA>[+-][0-9]+)");
			// Matches '<' or '\'' then unsigned vertical digits then signed horizontal digits;
			// anything after them is ignored.
			Match awkMatch = awkPattern.Match(receivedData);

			// Brimeto 表記とは Hz,V の順序が異なっていることに注意
			if (awkMatch.Success)
			{
				String strVAngle = awkMatch.Groups["VA"].Value;
				String strHAngle = awkMatch.Groups["HA"].Value;

				// ConvertToAngle splits by sign: unsigned vertical text keeps three degree digits,
				// signed horizontal text keeps the sign plus three degree digits.
				Angle VAngle = ConvertToAngle(strVAngle);
				Angle HAngle = ConvertToAngle(strHAngle);

				// Memberへの設定
				bool changed = false;
				lock (fieldSycObject)
				{
					// 基準Hz補正
					if (haOffsetStationField.HasValue)
						HAngle = (HAngle + haOffsetStationField).Normalization();

					// Change detection limits OnAngleChanged to new values, and the compare uses
					// the offset-corrected horizontal angle.
					if (measureAngleDataField.VA != VAngle || measureAngleDataField.HA != HAngle)
					{
						// VA, HA が両方同時に変わることは考えにくいが確認のため
						measureAngleDataField.VA = VAngle;
						measureAngleDataField.HA = HAngle;
						changed = true;
					}

				}
				// Set on every successful parse, even when nothing changed, which is what
				// CheckConnect waits for.
				angleDataReadyField.Set();


				// AngleChanged(VAngle, hAngle)
				if (changed)
				{
					OnAngleChanged();
				}

				// 一回取り出してチェックストップ
				angleGetField = true;            // 角度読みだし成功  
			}
			else
			{
				// On no match, neither the cache nor angleDataReadyField is touched, so a waiting
				// CheckConnect can time out.
				WriteLog("TSRemoteTopcon::PollingAngleData() [Error] Matching NG");
			}
		}
		#endregion

		#region "------ 距離取得用メソッド定義 ------"

		// 距離測定起動
		private void MeasureStart(string command, int timeoutForData)
		{
			// 開始状態にする
			lock (fieldSycObject)
			{
				// Clearing the stop flag here allows a fresh run, so MeasureStopDist must be
				// called after this point to stop it.
				measureStopField = false;
				measureDistStatusField.HasDistData = false;
			}

			try
			{
				// Caught below, which reports OnInvalidOperation and clears the remote flags.
				if (commObjectField == null)
					throw new InvalidOperationException();

				// データをクリアする
				lock (scopedLockField)
				{
					commObjectField.DiscardInBuffer();
				}

				Distance aveSDTotal = (Distance)0.0; // 距離の平均値計算用
				if (command != string.Empty)
				{
					// While RemoteMeasureStart is true, data-received events no longer wake the
					// remote listener thread.
					RemoteMeasureStart = true;
					// 測定開始コマンド
					WriteLog("TSRemoteTopcon::MeasureStart() [Write] Message = " + command);
					// Mode true makes a missing ACK throw InvalidOperationException, which ends
					// the run through the catch below.
					if (SendRecvCommand_Lock(command, true) == false)
						return;

					// 測定数繰返し
					int count = 0;
					// An average count of 0 repeats readings until stopped; otherwise the loop
					// ends after that many successful readings.
					while (!measureStopField && (averageCountField == 0 || count < averageCountField))
					{
						WriteLog("TSRemoteTopcon::MeasureStart() [Log] Measure Count = " + count.ToString());
						// No command is sent until DiffMilliseconds(400) returns true; its timer
						// is restarted with DiffMillisecondsInit after each successful reading.
						if (!DiffMilliseconds(400))
						{
							continue;
						}

						if (SendMeasureCommand(timeoutForData))
						{
							DiffMillisecondsInit();
							// Only successful readings count, so failed attempts are retried until
							// stopped.
							count++;
							// 距離平均演算
							if (averageCountField != 0)
							{
								lock (this.fieldSycObject)
								{
									// SD here is the value SetMeasureDataMain just stored for this
									// reading.
									aveSDTotal += this.measureDistDataField.SD;
								}
							}

						}
					}

					// 平均値を計算する
					if (!measureStopField && (averageCountField > 0))
					{
						lock (fieldSycObject)
						{
							// Example: three readings of 10.001, 10.003 and 10.002 m give a total
							// of 30.006 m divided by 3, which is 10.002 m; a stopped run stores no
							// average.
							measureDistDataField.aveSD = aveSDTotal / (Distance)averageCountField;
						}

						//平均値算出完了
						OnMsrDistChanged(MsrDistEventType.GetAveDist);
					}
				}
			}
			catch (InvalidOperationException)
			{
				// Each failure path clears both remote flags so the listener thread can be woken
				// again.
				RemoteCommandBlock = false;
				RemoteMeasureStart = false;
				OnInvalidOperation();
			}
			catch (System.TimeoutException)
			{
				RemoteCommandBlock = false;
				RemoteMeasureStart = false;
				WriteLog("TSRemoteSokkia::MeasureStart() [TimeoutException]");
			}
			catch (System.Exception e)
			{
				RemoteCommandBlock = false;
				RemoteMeasureStart = false;
				WriteLog("TSRemoteSokkia::MeasureStart() [Exception] Exception Messge = " + e.Message);
			}
			finally
			{
				// Resets to the 2000 ms constant, not to BaseTimeout.
				TimeoutForCmdReceived = DefaultBaseTimeout;
			}
		}

		// 距離測定起動サブ
		private bool SendMeasureCommand(int timeoutForData)
		{
			// The abort handler exists only while waiting for data, and the finally block removes
			// it on every exit path.
			SerialDataReceivedEventHandler escapeHandler = null;
			try
			{
				// 測定起動指示
				string sendCmd = CreateSendMessage(MeasureStartDistCmd);
				// Mode true: one send attempt, and a missing ACK throws InvalidOperationException,
				// which is caught below as a plain false.
				if (SendRecvCommand(sendCmd, true) == false)
					return false;

				// 中断ハンドラ登録
				escapeHandler = new SerialDataReceivedEventHandler(commObjectField_DataReceived);
				// WaitOne has no timeout; it returns when serial data arrives or MeasureStopDist
				// sets the event.
				commObjectField.DataReceived += escapeHandler;

				// データまたは中断通知待ち
				receivedDataEventField.WaitOne();

				// 中断ハンドラ解除
				commObjectField.DataReceived -= escapeHandler;

				// 中断した場合、中断する
				if (measureStopField)
					return false;

				// データを受け取る
				string dataACK = RecvDataACKCommand(TimeoutForData);

				if (dataACK != string.Empty)
				{
					// The data frame is acknowledged inside RecvDataACKCommand and then parsed; a
					// parse failure returns false so the reading is not counted.
					return SetMeasureDataMain(dataACK);
				}
				else
				{ return false; }
			}
			catch (InvalidOperationException)
			{
			}
			catch (System.TimeoutException)
			{
				WriteLog("TSRemoteTopcon::SendMeasureCommand() [TimeoutException]");
			}
			catch (System.Exception e)
			{
				WriteLog("TSRemoteTopcon::SendMeasureCommand() [Exception] Exception Message = " + e.Message);
			}
			finally
			{
				if (escapeHandler != null)
				{
					// Removing a delegate that is already removed has no effect, so the second
					// removal after the normal path is harmless.
					commObjectField.DataReceived -= escapeHandler;
				}
			}

			return false;
		}

		// 距離測定メインルーチン
		private bool SetMeasureDataMain(string receivedData)
		{
			// <45984470+95456229-64-101m+00066076+02364751%2447+00036231^

			Regex awkPattern = new Regex(@"[?(](?<SD>[+-][0-9]+)m(?<VA>[0-9]+)(?<HA>[+-][0-9]+)");
			Match awkMatch = awkPattern.Match(receivedData);
			if (awkMatch.Success)
			{
				string strSDistance = awkMatch.Groups["SD"].Value;
				string strVAngle = awkMatch.Groups["VA"].Value;
				string strHAngle = awkMatch.Groups["HA"].Value;

				// 単位を合せる
				lock (fieldSycObject)
				{
					// ConvertToDistance puts the decimal point after the sign and five digits:
					// "+00123456" becomes "+00123.456", that is 123.456 m.
					measureDistDataField.SD = ConvertToDistance(strSDistance);
					measureDistDataField.VA = ConvertToAngle(strVAngle);
					measureDistDataField.HA = ConvertToAngle(strHAngle);
					measureDistStatusField.HasDistData = true;

					// 基準Hz補正
					if (haOffsetStationField.HasValue)
					{
						Angle hAngle = measureDistDataField.HA + haOffsetStationField;
						measureDistDataField.HA = hAngle.Normalization();
					}
					// 角度はポーリング値のキャッシュへ格納する
					measureAngleDataField.VA = measureDistDataField.VA;
					measureAngleDataField.HA = measureDistDataField.HA;

				}
				OnAngleChanged();

				// 測定終了
				OnMsrDistChanged(MsrDistEventType.GetDistData);

				return true;
			}
			else
			{
				WriteLog("TSRemoteTopcon::SendMeasureCommand() [Error] Matching NG");

				return false;
			}
		}

		// SerialDataReceivedイベントハンドラ定義
		private void commObjectField_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// 受信通知
			receivedDataEventField.Set();
		}

		#endregion

		#region "------ リモートコントロール用メソッド定義 ------"

		/// <summary>
		/// True from any SendCommand until an ACK or a completed data receive clears it; while
		/// true, the listener skips reading so it does not consume replies meant for a command.
		/// </summary>
		private bool RemoteCommandBlock
		{
			get { return m_RemoteCommandBlock; }
			set { m_RemoteCommandBlock = value; }
		}

		private bool RemoteMeasureStart
		{
			get { return m_RemoteMeasureStart; }
			set { m_RemoteMeasureStart = value; }
		}

		// ポーリングスレッド関数
		private void RemoteCacherCommandReceived()
		{
			// Listener thread loop: waits for a wake-up, reads one CRLF-terminated line, and
			// raises OnRemoteCommandReceived for a remote request.
			SerialDataReceivedEventHandler escapeHandler = null;

			// 受信通知ハンドラ登録（）
			escapeHandler = new SerialDataReceivedEventHandler(commObjectField_DataReceivedEx);
			commObjectField.DataReceived += escapeHandler;

			// This loop ends when Release sets the stop flag and signals the event.
			while (!endAngleUpdateField)
			{
				//受信通知(*** 引繰返しのタイミングを待つ ***)
				m_RemoteCommandEvent.WaitOne();
				// Release sets the stop flag before signalling, so the wake-up from Release exits
				// here instead of reading.
				if (endAngleUpdateField)
					break;

				// データ受信出来る状態にする
				if (RemoteCommandBlock == false)
				{
					//データ受信（デリミタは「CRLF」でレスポンスは期待しない）
					string strTerm = "\r\n";
					// ReadLine returns empty on timeout or error, and one second attempt is made
					// for a line cut short.
					string receivedData = ReadLine(null, strTerm, TimeoutForReadLine);

					if (receivedData == string.Empty) //データが途中で切れているので再読込
					{
						receivedData = ReadLine(null, strTerm, TimeoutForReadLine);

					}

					if (receivedData != string.Empty)
					{
						// 受信データを解析する
						if (RemoteDataMain(receivedData))
						{
							// リモートＯＮであることを示す
							RemoteMeasureStart = true;
							// The raw line is passed to listeners after RemoteMeasureStart is set,
							// which blocks further wake-ups of this thread.
							OnRemoteCommandReceived(receivedData);
						}
					}
				}

			}

			// 受信通知ハンドラ解除
			if (commObjectField != null)
				commObjectField.DataReceived -= escapeHandler;
		}

		// 受信通知ハンドラ定義
		private void commObjectField_DataReceivedEx(object sender, SerialDataReceivedEventArgs e)
		{
			//角度取得中でなければリモートコマンド解析スレッドを再開する
			if (RemoteMeasureStart == false && angleUpdateEnabledField == false)
				m_RemoteCommandEvent.Set();
		}

		// リモート解析処理
		// 引回し要求を抽出する
		private bool RemoteDataMain(string receivedData)
		{
			// Only an exact "*RCA" line counts; any other text, including one with spaces around
			// it, is ignored.
			return (receivedData == "*RCA") ? true : false;

		}
		#endregion

		#region "------ 通信関連処理定義 ------"

		// 受信文字列を取得する
		// 例外は捕獲される
		protected override string ReadLine(string startSymbol, string endSymbol, int timeout)
		{
			string result = string.Empty;

			try
			{
				// Any exception becomes an empty string, and callers treat empty as failure.
				result = base.ReadLine(startSymbol, endSymbol, timeout);

			}
			catch
			{
				result = string.Empty;
			}

			// 戻り値を返す
			return result;

		}

		// NG_CODEをチェックする
		private bool CheckNextByte(int iNGCode)
		{
			// バッファに格納可能なバイト数を調査する
			if (commObjectField.BytesToRead != 0)
			{
				// 格納している場合、次の文字を調べる
				if (commObjectField.ReadByte() == iNGCode)
					return false;

			}
			else
			{
				// 格納していない場合、規定時間待つ
				System.Threading.Thread.Sleep(WaitTimeForOneByteRead);

				if (commObjectField.BytesToRead != 0)
				{
					if (commObjectField.ReadByte() == iNGCode)
						return false;
				}
			}

			return true;
		}

		// 送信用の文字列を作成する
		private string CreateSendMessage(string command)
		{
			// command + BCC + ETX or command + BCC + ETX + CR + LF
			string result = command + CreateBCCString(command) + EXT_CODE;

			// Example: for "ZB0" the XOR of 0x5A, 0x42 and 0x30 is 0x28, which is 40, so the frame
			// is "ZB0040" then ETX, plus CRLF when selected.
			if (TSControl.TerminalType.CRLF == TerminalEnabled)
			{
				result += "\r\n";
			}

			// 戻り値を返す
			return result;
		}

		// 送信用の BCC 文字列(command)を作成する
		//   Topconの場合 誤り検出はBCC方式を採用している。
		//   アスキーコードに変換した後に該当文字の排他的論理和を計算する。
		//   ・3桁表記は左パディングして出力する。
		//           例「 65 -> 065」  「124 -> 124」
		//   ・[CR][LF]は含まず。
		//	strCommandはBCC計算する文字のみの入力とする。
		//	この命令では[$0x03]は付加しない。
		private string CreateBCCString(string command)
		{

			byte calcBcc = 0;
			foreach (char txtSriakized in command.ToCharArray())
			{
				// Each char is cast to byte, so only its low eight bits enter the XOR; an empty
				// command gives "000".
				calcBcc = (byte)((byte)txtSriakized ^ calcBcc);
			}
			return string.Format("{0:000}", (int)calcBcc);
		}

		// APに対して送信用の ACK 文字列を送信する
		private void SendAck()
		{
			// ACK 文字列を作成する
			string commandAck = CreateSendMessage(ACK_CODE.ToString());

			// 送信する
			SendCommand(commandAck);
		}

		// ACK 文字列を確認する
		private bool CheckResponse()
		{
			// Default mode reads through the exception-swallowing ReadLine.
			return CheckResponse(true);
		}

		// ACK 文字列を確認する
		private bool CheckResponse(bool mode)
		{
			// 終端コードを得る
			string endSymbol = SelectEndSymbol();

			// 文字列を読み込む
			string response = string.Empty;
			if (mode == true)
			{
				// Mode true swallows read errors as a failed check; mode false lets base.ReadLine
				// exceptions reach the caller, which SetTargetType relies on.
				response = ReadLine(ACK_CODE.ToString(), endSymbol, TimeoutForCmdReceived);
			}
			else
			{
				response = base.ReadLine(ACK_CODE.ToString(), endSymbol, TimeoutForCmdReceived);
			}

			// 文字列を判定する
			string expected = ACK_CODE + CreateBCCString(ACK_CODE.ToString());
			// The reply must start with ACK followed by its own check value "006"; an empty read
			// never matches.
			if (response.StartsWith(expected))
			{
				WriteLog("TSRemoteTopcon::CheckResponse() [Success] Response OK");
				return true;
			}
			else
			{
				WriteLog("TSRemoteTopcon::CheckResponse() [Error] Response Error");
				return false;
			}
		}

		private string SelectEndSymbol()
		{
			// コマンドを作成する
			string endSymbol;
			// Must match CreateSendMessage so replies are read up to the same terminator that
			// outgoing frames use.
			if (TSControl.TerminalType.CRLF == TerminalEnabled)
				endSymbol = EXT_CODE + "\r\n";
			else
				endSymbol = EXT_CODE.ToString();

			return endSymbol;
		}
		#endregion

		#region "------ 補助処理定義 ------"

		// 距離変換
		private Distance ConvertToDistance(string value)
		{
			//「+00064768」   → 64.768m(mm)
			//「-00000035」   → -0.035m(mm)
			return Distance.Parse(value.Substring(0, 6) + "." + value.Substring(6, value.Length - 6), DistanceUnit.Meter);
		}

		// 角度変換

		private Angle ConvertToAngle(string value)
		{
			// - on HA
			if (new Regex(@"[+-]+").Match(value).Success)
			{
				// ddddddd（例：+1234567；）
				return Angle.Parse(value.Substring(0, 4) + "-" + value.Substring(4, value.Length - 4), AngleUnit.DMS);
			}
			// + on VA
			else
			{ // ddddddd（例：1947963）
				// Example: "1947963" becomes "194-7963" for unsigned text, while signed text such
				// as "+1234567" becomes "+123-4567".
				return Angle.Parse(value.Substring(0, 3) + "-" + value.Substring(3, value.Length - 3), AngleUnit.DMS);
			}

		}

		// プリズム定数セット
		private void SetPrismConst()
		{

		}

		// 測定ターゲットを確認する
		private void SetTargetType(TsMsrTargetType targetType)
		{
			// After a failed switch throws, target commands stay disabled until
			// SynchronizeSettings re-enables them.
			if (this.InstrumentModel == false)
				return;

			string sendCommand = CreateSendMessage(targetType == TsMsrTargetType.TARGET_DR ? SetTargetDrCmd : SetTargetPrCmd);

			// タイムアウト値を取得する
			int timeout = TimeoutForCmdReceived;
			// A shorter 1000 ms ACK wait is used for the switch and restored afterwards.
			TimeoutForCmdReceived = TSRemoteTopcon.UpdateAngInterval;

			try
			{
				for (int counter = 0; counter < 3; counter++)
				{
					lock (scopedLockField)
					{
						// A single attempt per pass with mode false, so a read exception escapes
						// to the catch and disables later switches.
						if (SendRecvCommandMain(sendCommand, false, 1) == true)
						{
							break;
						}
					}
				}
			}
			catch
			{
				this.InstrumentModel = false;
			}

			// タイムアウト値を戻す
			TimeoutForCmdReceived = timeout;
		}

		#endregion

		#region "------ 追加定義 ------"

		public override bool TurnTo(Angle targetHA, Angle targetVA)
		{
			// Polling is paused and leftover bytes read for up to 3000 ms so a poll reply does not
			// mix with the rotation reply.
			bool restart = this.AngleUpdateEnabled;
			if (restart == true)
			{
				// 角度ポーリングを止める
				this.AngleUpdateEnabled = false;

				// 残りのデータを受信する
				this.ReadLine(null, "\r\n", TimeoutForAngleData);
			}

			bool result = TurnToMain(targetHA, targetVA);

			// 角度ポーリングを戻す
			this.AngleUpdateEnabled = restart;

			// 戻り値を返す
			return result;
		}

		private bool TurnToMain(Angle targetHA, Angle targetVA)
		{
			// コマンドを作成する
			string strHAngle = ToString(targetHA);
			string strVAngle = ToString(targetVA);
			// Vertical angle comes before horizontal, each as sign, three-digit degrees, minutes
			// and seconds.
			string sendCommand = "TFA" + strVAngle + strHAngle + "d";
			string sendMessage = CreateSendMessage(sendCommand);

			// コマンド送受信する
			if (SendRecvCommand_TryCatch(sendMessage, false) == true)
			{
				// データ受信通知待ち
				string recvData = RecvDataACKCommand(20000);

				// 回転状況を判定する
				int result = GetTurnResult(recvData);
				// GetTurnResult returns 0 only for a zero status code; -1 for no match and any
				// other code count as failure.
				switch (result)
				{
					case 0x0000:
						// 正常終了
						return true;
					default:
						// 終了
						return false;
				}
			}
			// データ受信失敗
			else
				return false;
		}

		// dddmmss形式へ角度を変換する
		private string ToString(Angle input)
		{
			return ((double)input >= 0 ? "+" : "-") + string.Format("{0:000}{1:00}{2:00}", (int)input.ToDegree(), input.ToString("%m"), input.ToString("%s"));
		}

		// 回転状況を判定する
		private int GetTurnResult(string receivedData)
		{
			// Four digits after 'T', 'M' or 'S' are parsed as hexadecimal: "T0010" gives 16.
			Regex awkPattern = new Regex(@"[TMS](?<DATA>[0-9]{4})");
			Match awkMatch = awkPattern.Match(receivedData);
			if (awkMatch.Success == true)
				return Convert.ToInt32(awkMatch.Groups["DATA"].Value, 16);
			else
				return -1;

		}

		// コマンドを送信する
		private bool SendCommand(string command)
		{
			if (commObjectField != null)
			{
				// Blocks the remote listener from reading until an ACK or received data clears the
				// flag; without a port nothing is sent.
				RemoteCommandBlock = true;
				return commObjectField.WriteEx(command);
			}
			return false;
		}

		// コマンドを送信し、応答を判定する
		// 例外は抑止される
		private bool SendRecvCommand_TryCatch(string command, bool mode)
		{
			bool result = false;

			try
			{
				// One locked attempt; failures and any exception both come back as false.
				result = SendRecvCommand_Lock(command, mode);

			}
			catch
			{
			}

			return result;
		}

		// コマンドを送信し、応答を判定する
		private bool SendRecvCommand_Lock(string command, bool mode)
		{
			// コマンドを送信する
			bool success = false;
			lock (scopedLockField)
			{
				// Holds the port lock for exactly one send and ACK read, then throws only when
				// mode is true.
				success = SendRecvCommandMain(command, true, 1);
			}
			ThrowInvalidOperationException(success, mode);

			return success;
		}

		// コマンドを送信し、応答を判定する
		private bool SendRecvCommand(string command, bool mode)
		{
			bool success = false;
			// Takes no lock itself; mode true means one attempt and an exception on failure, mode
			// false means up to three quiet attempts.
			int retrySend = mode ? 1 : 3;
			success = SendRecvCommandMain(command, true, retrySend);
			ThrowInvalidOperationException(success, mode);

			return success;
		}

		// コマンドを送信し、応答を判定する
		private bool SendRecvCommandMain(string command, bool mode, int retrySend)
		{
			// コマンドを送信する
			bool success = false;
			// A send that fails, for example with no port, still uses up an attempt; the loop
			// stops at the first ACK.
			for (int count = 0; count < retrySend; count++)
			{
				if (SendCommand(command) == true)
				{
					if (CheckResponse(mode) == true)
					{
						RemoteCommandBlock = false;
						success = true;
						break;
					}
				}
			}
			return success;
		}

		// ThrowInvalidOperationException
		private void ThrowInvalidOperationException(bool success, bool mode)
		{
			// The mode flag here decides only whether failure throws, not how the reply is read.
			if (!success)
			{
				if (mode)
				{
					throw new InvalidOperationException();
				}
			}
		}

		// コマンドを受信し、ACK応答を行う
		private string RecvDataACKCommand(int timeOut)
		{
			// Reads one data frame up to the end symbol, always replies with ACK, then clears any
			// leftovers so the next exchange starts empty.
			try
			{
				// 終端コードを得る
				string endSymbol = SelectEndSymbol();

				// データを受け取る
				string dataReceived = ReadLine(null, endSymbol, timeOut);

				// ACK を返信する
				SendAck();

				// The 100 ms pause gives the instrument time to send anything more before the
				// buffer check.
				System.Threading.Thread.Sleep(100);

				// 残データがあれば受信バッファを破棄する
				if (commObjectField.BytesToRead != 0)
					DiscardInBuffer();

				RemoteCommandBlock = false;
				if (string.IsNullOrEmpty(dataReceived))
				{
					return string.Empty;
				}
				return dataReceived;

			}
			catch
			{
				// 受信バッファを破棄する
				DiscardInBuffer();

				return string.Empty;
			}

		}

		private void DiscardInBuffer()
		{
			try
			{
				// This sends its own ACK and waits 300 ms before clearing, unlike
				// commObjectField.DiscardInBuffer, and any error is swallowed.
				SendAck();

				// ３００ミリ秒待つ
				System.Threading.Thread.Sleep(300);

				// 受信バッファをクリアする
				commObjectField.DiscardInBuffer();
			}
			catch
			{
			}
		}

		#endregion

		#region ---> Private Field 定義

		// 受信検出用イベントオブジェクト
		private System.Threading.AutoResetEvent receivedDataEventField = new System.Threading.AutoResetEvent(false); // 受信待ち

		// ローカル解放用イベントオブジェクト
		private System.Threading.AutoResetEvent releaseEventField = new System.Threading.AutoResetEvent(false);

		// ロックオブジェクト
		private object scopedLockField = new object();

		// 角度確認用イベントオブジェクト
		private System.Threading.ManualResetEvent angleDataReadyField = new System.Threading.ManualResetEvent(false);

		// 接続確認ウエイト時間 (msec)
		private int ReadyWaitTime = TSRemoteTopcon.DefaultBaseTimeout;

		// １バイト受信用ウエイト時間 (msec)
		private int WaitTimeForOneByteRead;

		// コマンドを受け付けるまでの待ち時間 (msec)
		private int TimeoutForCmdReceived = TSRemoteTopcon.DefaultBaseTimeout;

		// 測定データを受け取るまでの待ち時間 (msec)
		private int TimeoutForData = TSRemoteTopcon.DefaultBaseTimeout;

		// リモートコントロール用スレッド
		private System.Threading.Thread m_RemoteCommand;

		// リモートコマンドを取得するかどうかのフラグ
		private bool m_RemoteCommandBlock;

		// リモート開始受信フラグ
		private bool m_RemoteMeasureStart;

		// 受信通知ハンドラオブジェクト
		private System.Threading.AutoResetEvent m_RemoteCommandEvent = new System.Threading.AutoResetEvent(false);

		#endregion <--- Private Field 定義

	}

}
