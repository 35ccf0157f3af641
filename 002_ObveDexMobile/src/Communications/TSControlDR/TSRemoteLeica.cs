/*
 * Drives a surveying instrument over a serial port with text commands ending in CR or CR LF.
 * Initialize starts a background thread that polls horizontal and vertical angles, applies the
 * station HA offset and raises OnAngleChanged when they change. MeasureStartDist starts a second
 * thread that repeatedly triggers distance readings and can average them. Command exchanges go
 * through SendRecvCommand, which retries under scopedLockField, and the shared measurement fields
 * are guarded by fieldSycObject. Release stops both threads; polling must be running before
 * CheckConnect can succeed.
 */
using System;
using System.Text.RegularExpressions;
using Brimeto.Contracts;

namespace ObveDex.Mobile.Communications.TSControlDR
{
	public class TSRemoteLeica : TSRemoteBase
	{
		private enum Unit
		{
			EN_UNIT_METER,
			EN_UNIT_FEET,
			EN_UNIT_GON,
			EN_UNIT_DEG_10,
			EN_UNIT_DEG_60,
			EN_UNIT_MIL,
			EN_UNIT_METER_10,
			EN_UNIT_FEET_10,
			EN_UNIT_METER_100
		}

		private const int UpdateAngInterval = 500;

		private const int DefaultBaseTimeout = 2000;

		private const int TimeoutForAngleData = 2000;

		private const string SuccessResponse = "?";

		private const string GetPrismConstCmd = "GET/I/WI58";

		private const string SetPrismConstCmd = "PUT/58..16";

		private const string MeasureStartDistCmd = "GET/M/WI31/WI21/WI22";

		private const string GetMeasureDistCmd = "GET/I/WI31";

		private const string MeasureStartAngleCmd = "GET/M/WI21/WI22";

		private const string GetMeasureAngleCmd = "GET/I/WI21/WI22";

		private const string SetHAngleCmd = "PUT/21..04";

		private const string MeasureNormalCmd = "SET/161/1";

		private const string MeasureAccurateCmd = "SET/161/0";

		private const string MeasureAccurateCmdNP = "SET/161/7";

		private const string SetDistanceUnitCmd = "SET/41/0";

		private const string SetAngleUnitCmd = "SET/40/2";

		private const char CR_CODE = '\r';

		private const char LF_CODE = '\n';

		private System.Threading.Thread anglePollingThreadField;

		private System.Threading.Thread measureThreadField;

		/// <summary>
		/// Set by MeasureStopDist (and on InvalidOperationException) and read by the measure thread
		/// between readings; cleared again when a new measurement starts.
		/// </summary>
		private bool measureStopField;

		private bool endAngleUpdateField;

		/// <summary>
		/// Signalled by the serial DataReceived handler or by MeasureStopDist, releasing the
		/// unbounded wait in SendRecvMeasureCommand.
		/// </summary>
		private System.Threading.AutoResetEvent receivedDataEventField = new System.Threading.AutoResetEvent(false);

		/// <summary>
		/// Set by Release to cut short the polling thread's interval wait so it exits without
		/// waiting out the remaining interval.
		/// </summary>
		private System.Threading.AutoResetEvent releaseEventField = new System.Threading.AutoResetEvent(false);

		private const int ReadyWaitTime = 2000;

		/// <summary>
		/// Serialises one command/response exchange on the port; Monitor locks are reentrant, so
		/// the nested locks in SendRecvCommandMain, ReceiveResponse and PollingAngleData do not
		/// deadlock.
		/// </summary>
		private object scopedLockField = new object();

		/// <summary>
		/// Manual-reset: stays set after each successful angle parse until CheckConnect resets it
		/// to wait for a fresh one.
		/// </summary>
		private System.Threading.ManualResetEvent angleDataReadyField = new System.Threading.ManualResetEvent(initialState: false);

		/// <summary>
		/// Pause in milliseconds before ReadLine looks once more for a trailing LF byte;
		/// recalculated from the baud rate in Initialize.
		/// </summary>
		private int WaitTimeForOneByteRead;

		private int TimeoutForCmdReceived = 2000;

		private int TimeoutForResponse = 2000;

		public TSRemoteLeica()
		{
			baseTimeoutField = 2000;
			angleUpdateIntervalField = 500;
			WaitTimeForOneByteRead = 10;
		}

		private void WriteLog(string text)
		{
		}

		protected override bool Initialize()
		{
			// Both waits follow the base timeout, so changing BaseTimeout before Initialize
			// changes every response wait.
			TimeoutForCmdReceived = BaseTimeout;
			TimeoutForResponse = BaseTimeout;
			WaitTimeForOneByteRead = CalcTwoByteSendTime(commObjectField.BaudRate);
			// Events are reset before the thread starts so a signal left over from a previous
			// Release cannot end the new polling loop at once.
			angleDataReadyField.Reset();
			releaseEventField.Reset();
			endAngleUpdateField = false;
			anglePollingThreadField = new System.Threading.Thread(PollingAngleData);
			anglePollingThreadField.Start();
			return true;
		}

		protected override bool CheckConnect()
		{
			bool result = false;
			// The flag is forced on so the polling thread queries even if the caller disabled
			// updates, then restored in finally.
			bool wasAngleUpdateEnabled = angleUpdateEnabledField;
			try
			{
				angleUpdateEnabledField = true;
				angleDataReadyField.Reset();
				// True only if the polling thread parsed an angle reply within 2000 ms; without
				// Initialize having started that thread this always times out.
				result = angleDataReadyField.WaitOne(2000, exitContext: false);
			}
			catch
			{
				return false;
			}
			finally
			{
				angleUpdateEnabledField = wasAngleUpdateEnabled;
			}
			return result;
		}

		public override bool SynchronizeSettings(bool initInstrument, bool mode)
		{
			Mobile.Common.Distance prismConst = GetPrismConst();
			// No parsable prism constant from the instrument is treated as a failed
			// synchronisation.
			if (!prismConst.HasValue)
			{
				return false;
			}
			Mobile.Common.Distance appPrismConst = PrismConst;
			if (System.Math.Abs((double)(appPrismConst - prismConst)) > EPSILON)
			{
				DoYouSetData doYouSetData = new DoYouSetData();
				if (System.Math.Abs((double)(appPrismConst - prismConst)) > EPSILON)
				{
					doYouSetData.SetPrismConst(appPrismConst, prismConst);
				}
				// The user decides: accepting with UseDataRecorder (forced on when mode is true)
				// writes the application's constant to the instrument; accepting without it copies
				// the instrument's value into PrismConst; declining returns false.
				bool flag = DoYouSetValuesInTS(doYouSetData);
				SyncData = doYouSetData;
				if (flag)
				{
					if (mode)
					{
						doYouSetData.UseDataRecorder = mode;
					}
					if (doYouSetData.UseDataRecorder)
					{
						if (!SetPrismConst())
						{
							return false;
						}
						return true;
					}
					PrismConst = prismConst;
					return true;
				}
				return false;
			}
			return true;
		}

		private Mobile.Common.Distance GetPrismConst()
		{
			Mobile.Common.Distance result = Mobile.Common.Distance.DataEmpty;
			measureStopField = false;
			string command = "GET/I/WI58";
			string text = SendRecvCommand(command, null, mode: false);
			// Captures the signed digits after "58." plus two characters and a 0 or 6; the value
			// is read as meters and divided by 10000, so "-300" yields -0.03 m.
			Regex regex = new Regex("58\\..{2}[06](?<PrismConst>[+-][0-9]+)");
			Match match = regex.Match(text ?? string.Empty);
			if (match.Success)
			{
				result = Mobile.Common.Distance.Parse(match.Groups["PrismConst"].Value, Mobile.Common.DistanceUnit.Meter) / 10000.0;
			}
			else
			{
				WriteLog("TSRemoteLeica::GetPrismConst() [Error] Matching NG");
			}
			return result;
		}

		public override void Release()
		{
			base.Release();
			// Base release runs first; then the flag and event both stop the polling loop whether
			// it is waiting or between rounds.
			endAngleUpdateField = true;
			releaseEventField.Set();
			if (measureThreadField != null)
			{
				// The measure thread gets at most 500 ms, while the polling thread is joined
				// without limit.
				measureThreadField.Join(500);
			}
			if (anglePollingThreadField != null)
			{
				anglePollingThreadField.Join();
			}
			measureThreadField = null;
			anglePollingThreadField = null;
			// Flags and events are reset so Initialize can start a fresh polling thread later.
			endAngleUpdateField = false;
			releaseEventField.Reset();
		}

		public override bool SetHAngle(Mobile.Common.Angle ha)
		{
			lock (fieldSycObject)
			{
				// The offset is subtracted here and added back when angles are read, so the
				// instrument holds the raw angle.
				if (haOffsetStationField.HasValue)
				{
					ha = (ha - haOffsetStationField).Normalization();
				}
			}
			string text = ha.ToString("%d%m%s%u");
			// Left-pads with zeros until the formatted angle is 8 or 16 characters long before it
			// is placed after the sign.
			while (text.Length != 8 && text.Length != 16)
			{
				text = "0" + text;
			}
			string command = string.Format("{0}+{1} ", "PUT/21..04", text);
			string response = SendRecvCommand(command, "?", mode: false);
			// SendRecvCommand is called with mode false, so a failed exchange returns null here
			// instead of throwing.
			return !string.IsNullOrEmpty(response);
		}

		public override bool MeasureStartDist(TsMsrMode msrMode)
		{
			if (base.MeasureDistStatus.Measuring)
			{
				// A running measurement is stopped and its thread joined before a new one is
				// started.
				MeasureStopDist();
			}
			lock (fieldSycObject)
			{
				measureDistDataField.aveSD = Mobile.Common.Distance.DataEmpty;
			}
			// With a prism target the instrument's constant is rewritten from the application
			// value before every measurement.
			if (TargetPrism && !SetPrismConst())
			{
				return false;
			}
			switch (msrMode)
			{
			case TsMsrMode.MSR_ACCURATE:
				measureThreadField = new System.Threading.Thread(AccurateMeasureStart);
				measureThreadField.Start();
				break;
			case TsMsrMode.Msr_Normal:
			case TsMsrMode.MSR_TRACE:
				measureThreadField = new System.Threading.Thread(NormalMeasureStart);
				measureThreadField.Start();
				break;
			default:
				return false;
			}
			return true;
		}

		private void NormalMeasureStart()
		{
			// The reflectorless target uses its own code; otherwise normal mode sends "SET/161/1".
			string command = ((TargetType != TsMsrTargetType.TARGET_DR) ? "SET/161/1" : "SET/161/7");
			int timeoutForData = TimeoutForCmdReceived;
			OnMsrDistChanged(MsrDistEventType.StartNormalMsr);
			MeasureStart(command, timeoutForData);
			OnMsrDistChanged(MsrDistEventType.StopMsr);
		}

		private void AccurateMeasureStart()
		{
			string command = ((TargetType != TsMsrTargetType.TARGET_DR) ? "SET/161/0" : "SET/161/7");
			int timeoutForData = TimeoutForCmdReceived;
			OnMsrDistChanged(MsrDistEventType.StartAccMsr);
			MeasureStart(command, timeoutForData);
			OnMsrDistChanged(MsrDistEventType.StopMsr);
		}

		private void MeasureStart(string command, int timeoutForData)
		{
			try
			{
				lock (fieldSycObject)
				{
					measureDistStatusField.HasDistData = false;
					measureStopField = false;
				}
				commObjectField.DiscardInBuffer();
				// mode true makes a failed mode-setting exchange throw InvalidOperationException,
				// caught below and reported through OnInvalidOperation.
				if (string.IsNullOrEmpty(command) || string.IsNullOrEmpty(SendRecvCommand(command, "?", mode: true)))
				{
					return;
				}
				int measureCount = 0;
				Mobile.Common.Distance distance = 0.0;
				while (!measureStopField)
				{
					// averageCountField 0 means measure until stopped; otherwise the loop ends
					// after that many successful readings.
					if (averageCountField != 0 && measureCount >= averageCountField)
					{
						break;
					}
					WriteLog("TSRemoteLeica::MeasureStart() [Log] Measure Count = " + measureCount);
					// A new reading is requested only when DiffMilliseconds(400) returns true;
					// DiffMillisecondsInit restarts that check after each successful reading.
					if (DiffMilliseconds(400) && SendRecvMeasureCommand(timeoutForData))
					{
						TSRemoteBase.DiffMillisecondsInit();
						measureCount++;
						if (averageCountField != 0)
						{
							lock (fieldSycObject)
							{
								distance += measureDistDataField.SD;
							}
						}
					}
				}
				// Example: with three readings 10.001, 10.003 and 10.002 m the sum 30.006 divided
				// by 3 gives aveSD 10.002 m; a stopped run publishes no average.
				if (!measureStopField && averageCountField > 0)
				{
					lock (fieldSycObject)
					{
						measureDistDataField.aveSD = distance / (double)averageCountField;
					}
					OnMsrDistChanged(MsrDistEventType.GetAveDist);
				}
				lock (fieldSycObject)
				{
					measureDistStatusField.HasDistData = true;
				}
			}
			catch (InvalidOperationException)
			{
				measureStopField = true;
				receivedDataEventField.Set();
				measureDistStatusField.Measuring = false;
				OnInvalidOperation();
			}
			catch (TimeoutException)
			{
				WriteLog("TSRemoteLeica::MeasureStart() [TimeoutException]");
			}
			catch (Exception ex)
			{
				WriteLog("TSRemoteLeica::MeasureStart() [Exception] Exception Message = " + ex.Message);
			}
		}

		private bool SendRecvMeasureCommand(int timeoutForData)
		{
			// The handler is attached only for the duration of one request so a DataReceived event
			// wakes this thread; the finally removes it on every path.
			System.IO.Ports.SerialDataReceivedEventHandler serialDataReceivedEventHandler = commObjectField_DataReceived;
			try
			{
				commObjectField.DataReceived += serialDataReceivedEventHandler;
				string text = CreateSendMessage("GET/M/WI31/WI21/WI22");
				WriteLog("TSRemoteLeica::MeasureStartDist() [Write] Message = " + text);
				commObjectField.Write(text);
				// No timeout: this waits until data arrives or MeasureStopDist signals the event,
				// and measureStopField tells the two apart.
				receivedDataEventField.WaitOne();
				commObjectField.DataReceived -= serialDataReceivedEventHandler;
				if (measureStopField)
				{
					return false;
				}
				string endSymbol = SelectEndSymbol();
				string received = ReadLine(null, endSymbol, timeoutForData);
				WriteLog("TSRemoteLeica::MeasureStartDist() [Read] Message = " + received);
				Match match = RegexSlopeDistance(received);
				if (match == null)
				{
					return false;
				}
				if (match.Success)
				{
					string sdValue = match.Groups["SD"].Value;
					string vaValue = match.Groups["VA"].Value;
					string haValue = match.Groups["HA"].Value;
					lock (fieldSycObject)
					{
						measureDistDataField.SD = ConvertToDistance(sdValue);
						measureDistDataField.VA = ConvertToAngle(vaValue);
						measureDistDataField.HA = ConvertToAngle(haValue);
						measureDistStatusField.HasDistData = true;
						// The station HA offset is applied under the same lock, then the corrected
						// angles are copied into the angle data so pollers see the measured
						// direction.
						if (haOffsetStationField.HasValue)
						{
							Mobile.Common.Angle ha = measureDistDataField.HA + haOffsetStationField;
							measureDistDataField.HA = ha.Normalization();
						}
						measureAngleDataField.VA = measureDistDataField.VA;
						measureAngleDataField.HA = measureDistDataField.HA;
					}
					OnAngleChanged();
					OnMsrDistChanged(MsrDistEventType.GetDistData);
					return true;
				}
				WriteLog("TSRemoteLeica::SendMesureCommand() [Error] Matching NG");
				return false;
			}
			catch (TimeoutException)
			{
				WriteLog("TSRemoteLeica::MeasureStartDist() [TimeoutException]");
				return false;
			}
			catch (Exception ex)
			{
				WriteLog("TSRemoteLeica::MeasureStartDist() [Exception] Exception Message =" + ex.Message);
				return false;
			}
			finally
			{
				commObjectField.DataReceived -= serialDataReceivedEventHandler;
			}
		}

		private Mobile.Common.Distance ConvertToDistance(string value)
		{
			// The digits are read as meters and divided by 1000, so "+00012345" becomes 12.345 m.
			return Mobile.Common.Distance.Parse(value, Mobile.Common.DistanceUnit.Meter) / 1000.0;
		}

		private Mobile.Common.Angle ConvertToAngle(string value)
		{
			// Inserts a "-" before the last five characters for DMS parsing, so "+12345678"
			// becomes "+123-45678"; values shorter than five characters throw.
			return Mobile.Common.Angle.Parse(value.Substring(0, value.Length - 5) + "-" + value.Substring(value.Length - 5, 5), Mobile.Common.AngleUnit.DMS);
		}

		private static Match RegexSlopeDistance(string receivedData)
		{
			if (string.IsNullOrEmpty(receivedData))
			{
				return null;
			}
			// Expects slope distance, HA and VA blocks in that order separated by single spaces; a
			// null or empty reply returns null rather than a failed match.
			Regex regex = new Regex("31\\.\\.[0-9][0,6](?<SD>[+-][0-9]+) 21\\.[0-9]{2}4(?<HA>[+-][0-9]+) 22\\.[0-9]{2}4(?<VA>[+-][0-9]+)");
			return regex.Match(receivedData);
		}

		private bool SetPrismConst()
		{
			Mobile.Common.Distance distance;
			lock (fieldSycObject)
			{
				distance = prismConstField * 1000.0;
			}
			// Negative values get their sign from the formatting, so only positive ones need an
			// explicit "+".
			string text = (((double)distance < 0.0) ? "" : "+");
			// Example: a constant of -0.03 m becomes -30 after the first scaling and -300 here,
			// giving "PUT/58..16-00000300 ", which GetPrismConst reads back as -0.03 m.
			string digits = $"{distance * 10.0:00000000}";
			string command = $"{"PUT/58..16"}{text}{digits} ";
			WriteLog("TSRemoteLeica::SetPrismConst [Write] Message = " + command);
			string response = SendRecvCommand(command, "?", mode: false);
			return !string.IsNullOrEmpty(response);
		}

		public override bool MeasureStopDist()
		{
			if (base.MeasureDistStatus.Measuring)
			{
				measureStopField = true;
				if (receivedDataEventField != null)
				{
					// Wakes the measure thread if it is blocked in SendRecvMeasureCommand so the
					// Join below can complete.
					receivedDataEventField.Set();
				}
				if (measureThreadField != null)
				{
					measureThreadField.Join();
				}
				measureDistStatusField.Measuring = false;
				OnMsrDistChanged(MsrDistEventType.StopMsr);
			}
			return true;
		}

		public override void SendUserCommand(string command)
		{
			commObjectField.DiscardInBuffer();
			WriteLog("TSRemoteLeica::SendUserCommand() [Write] Message = " + CreateSendMessage(command));
			commObjectField.Write(CreateSendMessage(command));
		}

		protected override string ReadLine(string startSymbol, string endSymbol, int timeout)
		{
			string result = base.ReadLine(startSymbol, endSymbol, timeout);
			// In CR mode one extra byte is inspected after the line; if it is LF (10) the reply is
			// reported as empty, and any other byte read here is consumed and dropped.
			if (TerminalEnabled == TSControl.TerminalType.CR)
			{
				if (commObjectField.BytesToRead != 0)
				{
					if (commObjectField.ReadByte() == 10)
					{
						return string.Empty;
					}
				}
				else
				{
					System.Threading.Thread.Sleep(WaitTimeForOneByteRead);
					if (commObjectField.BytesToRead != 0 && commObjectField.ReadByte() == 10)
					{
						return string.Empty;
					}
				}
			}
			return result;
		}

		private void PollingAngleData()
		{
			while (!endAngleUpdateField)
			{
				// The wait doubles as the polling interval; a signalled release event ends the
				// loop.
				if (releaseEventField.WaitOne(angleUpdateIntervalField, exitContext: false))
				{
					break;
				}
				bool flag;
				lock (fieldSycObject)
				{
					flag = measureDistStatusField.Measuring;
				}
				// Polling pauses while a distance measurement is running or updates are disabled,
				// keeping the port free for the measure thread.
				if (flag || !angleUpdateEnabledField)
				{
					continue;
				}
				lock (scopedLockField)
				{
					try
					{
						commObjectField.DiscardInBuffer();
						string text = SendRecvCommand("GET/M/WI21/WI22", null, mode: false);
						Regex regex = new Regex("21\\.[0-9]{2}[34](?<HA>[+-][0-9]+) 22\\.[0-9]{2}[34](?<VA>[+-][0-9]+)");
						Match match = regex.Match(text);
						if (match.Success)
						{
							string vaValue = match.Groups["VA"].Value;
							string haValue = match.Groups["HA"].Value;
							Mobile.Common.Angle va = ConvertToAngle(vaValue);
							Mobile.Common.Angle angle = ConvertToAngle(haValue);
							bool angleChanged = false;
							lock (fieldSycObject)
							{
								if (haOffsetStationField.HasValue)
								{
									angle = (angle + haOffsetStationField).Normalization();
								}
								if (measureAngleDataField.VA != va || measureAngleDataField.HA != angle)
								{
									measureAngleDataField.VA = va;
									measureAngleDataField.HA = angle;
									angleChanged = true;
								}
							}
							// Signalled on every successful parse, even when the angles did not
							// change, because CheckConnect only needs proof of a reply.
							angleDataReadyField.Set();
							if (angleChanged)
							{
								OnAngleChanged();
							}
							angleGetField = true;
						}
						else
						{
							WriteLog("TSRemoteLeica::PollingAngleData() [Error] Matching NG");
						}
					}
					catch (TimeoutException)
					{
						WriteLog("TSRemoteLeica::PollingAngleDat() [TimeoutException]");
					}
					catch (Exception ex)
					{
						WriteLog("TSRemoteLeica::PollingAngleData() [Exception] Exception Message = " + ex.Message);
					}
					continue;
				}
			}
		}

		private void commObjectField_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			if (receivedDataEventField != null)
			{
				receivedDataEventField.Set();
			}
		}

		private string SendRecvCommand(string command, string startSymbol, bool mode)
		{
			string recvData = null;
			bool success = false;
			try
			{
				success = SendRecvCommandMain(command, startSymbol, out recvData);
			}
			catch
			{
			}
			// Exceptions from the exchange are swallowed; failure turns into
			// InvalidOperationException only when mode is true, otherwise the caller sees null.
			ThrowInvalidOperationExxception(success, mode);
			return recvData;
		}

		private bool SendRecvCommandMain(string command, string startSymbol, out string recvData)
		{
			bool result = false;
			recvData = null;
			// Up to three full send/receive attempts; the lock is taken per attempt so other
			// threads can use the port between retries.
			for (int i = 0; i < 3; i++)
			{
				lock (scopedLockField)
				{
					if (SendCommand(command) && ReceiveResponse(startSymbol, out recvData))
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		private bool ReceiveResponse(string startSymbol, out string recvData)
		{
			string endSymbol = SelectEndSymbol();
			lock (scopedLockField)
			{
				recvData = ReadLine(startSymbol, endSymbol, TimeoutForResponse);
			}
			WriteLog("TSRemoteLeica::CheckResponse() [Read] Message = " + recvData);
			if (startSymbol == null)
			{
				// Without a start symbol any non-empty line counts; otherwise the whole line must
				// equal it exactly, e.g. "?".
				return !string.IsNullOrEmpty(recvData);
			}
			return string.Compare(recvData, startSymbol) == 0;
		}

		private void ThrowInvalidOperationExxception(bool success, bool mode)
		{
			if (!success && mode)
			{
				throw new InvalidOperationException();
			}
		}

		private bool SendCommand(string command)
		{
			string message = CreateSendMessage(command);
			// Returns false when no port object exists, which counts as a failed attempt in
			// SendRecvCommandMain.
			if (commObjectField != null)
			{
				commObjectField.Write(message);
				return true;
			}
			return false;
		}

		private string CreateSendMessage(string command)
		{
			return command + SelectEndSymbol();
		}

		private string SelectEndSymbol()
		{
			// Yields "\r", or "\r\n" when the terminal type is CRLF; used both for sending and as
			// ReadLine's end marker.
			string text = '\r'.ToString();
			if (TerminalEnabled == TSControl.TerminalType.CRLF)
			{
				text += '\n';
			}
			return text;
		}
	}
}
