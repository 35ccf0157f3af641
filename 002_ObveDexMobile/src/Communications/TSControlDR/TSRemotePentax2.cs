/*
 * Reuses the polling, measuring thread and command helpers of the base class, but changes how the
 * horizontal angle is set and how a reading is requested and decoded. A reading carries the
 * horizontal angle plus horizontal and vertical distance parts. The slope distance and vertical
 * angle are computed from these parts, stored, and then confirmed with SetEndMeasure.
 */
using System;
using System.IO.Ports;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.Communications.TSControlDR
{
	using static TSControl;
	using Common;

    #region class TSRemotePentax2
    public class TSRemotePentax2 : TSRemotePentax
    {
        private const string GetType2dataCmd = "b";             //測定開始Ｒコマンド
        private const string Set0AngleCmd = "=0";               // 水平角ゼロセットコマンド
		private const string SetAngleCmd = "=1" ;				// モード変更コマンド

        private const char CR_CODE = (char)0x0D;
        private const char LF_CODE = (char)0x0A;

        public TSRemotePentax2()
        {
        }

		#region TSRemoteBase仮想メソッド
		#region 測角データ関連

		public override bool SetHAngle(Angle ha) 
		{
			// With IsUseHACommand off, no command is sent and the call reports success.
			if (!IsUseHACommand)
			{
				return true;
			}
			else
			{
				return this.SetHAngleMain(ha);
			}
		}
		#endregion
		#endregion
       
		/// <summary>
		/// HACOMMAND使用時の水平角設定処理です。
		/// </summary>
    	private bool SetHAngleMain(Angle ha)
		{
			lock (fieldSycObject)
			{
				if (haOffsetStationField != null)
				{
					// Uses the same station-frame conversion and zero handling as SetHAngle in the
					// base class.
					ha = (ha - haOffsetStationField).Normalization();       
				}
			}
            ha = RoundCalc.Round(ha);
            if (ha == 0.0)
            {
                return RequestChangeMode(Set0AngleCmd);
            }
        
			// Degrees are padded to three digits, followed by a dot and then the minute and second
			// parts with no separator between them. The line ends with CRLF.
			string saStr = string.Format("{0:000}.{1}{2}", (int)ha.ToDegree(), ha.ToString("%m"), ha.ToString("%s")) + CRLF;
			
			// Unlike the base class, the angle line goes out right after the mode change as a
			// single exchange expecting ResponseSuccess, without the SendDataCommand handshake or
			// pause.
			if (!RequestChangeMode(SetAngleCmd)) 
			{
				return false;
			}
			else
			{
				return SendRecvCommand(saStr,ResponseSuccess);
			}
		}
		public override bool SetHAngleTest(Angle ha)
		{
			if (!IsUseHACommand)
			{
				return true;
			}
			else
			{
				return this.SetHAngleMain(ha);
			}
		}

        /// <summary>
        /// 測定コマンドを発行し、測定値を受信する。
        /// </summary>
        /// <param name="timeoutForData">未使用</param>
        /// <returns>測定値の取得に成功したか</returns>
        protected override bool SendMessageCommand(int timeoutForData)
        {
            SerialDataReceivedEventHandler onDataReceived = null;
            try
            {
                // Sends its own reading request. The wait, stop check and line read follow the
                // base pattern, and because SetMeasureDataMain in the base is private, the call
                // below binds to this class's version.
                if (!SendCommand(GetType2dataCmd))      //連続測定開始
                {
                    // A failed send throws, and the general catch below logs it and returns false.
                    throw new System.IndexOutOfRangeException();
                }
                
                onDataReceived = new SerialDataReceivedEventHandler(commObjectField_DataReceived);
                commObjectField.DataReceived += onDataReceived;
                receivedDataEventField.WaitOne();
               
                commObjectField.DataReceived -= onDataReceived;

                if (measureStopField)
                {
                    return false;
                }

                string retValue = ReadLine("HHD", CRLF, TimeoutForGetDataCmd);

                WriteLog("TSRemotePentax::MeasureStart() [Read] Message = " + retValue);
                if (retValue != string.Empty)
                {
                    return SetMeasureDataMain(retValue);
                }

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
                commObjectField.DataReceived -= onDataReceived;
            }
        }

		private bool GetMsrData(out TsMeasureDistData msrData, string receivedType2Data)
		{
			msrData = new TsMeasureDistData();

			// Expects the horizontal angle followed by HOM and VEM values in metres, each with
			// four or five integer digits and two or three decimals. HOM may only be unsigned or
			// carry a plus sign.
			Regex re = new Regex(@"HHD (?<HHD>[+-][0-9]{4}\.[0-9]{2}\.[0-9]{2})HOM (?<HOM>[+]?[0-9]{4,5}\.[0-9]{2,3})VEM (?<VEM>[+-]?[0-9]{4,5}\.[0-9]{2,3})");
			Match ma = re.Match(receivedType2Data);
			
			if (ma.Success)
			{
				string strHa = ma.Groups["HHD"].Value;
				string strHom = ma.Groups["HOM"].Value;
				string strVem = ma.Groups["VEM"].Value;

				msrData.HA = Angle.Parse(strHa, AngleUnit.DMS);
				Distance hom = Distance.Parse(strHom, DistanceUnit.Meter);       
				Distance vem = Distance.Parse(strVem, DistanceUnit.Meter); 
				
				if (haOffsetStationField != null)
				{
					Angle value = msrData.HA + haOffsetStationField;
					msrData.HA = value.Normalization();
				}
				
				// A zero horizontal part means a vertical line: SD is the vertical magnitude, and
				// VA is π when VEM is negative and 0 otherwise.
				if (hom == (Distance)0.0) 
				{
					msrData.SD = Math.Abs(vem);
					if (vem < 0D)
					{
						msrData.VA = Math.PI;
					}
					else
					{
						msrData.VA = (double)0.0;
					}
				}
				else
				{
					// Otherwise SD is the Pythagorean length and VA is measured from the vertical.
					// For example, HOM 3 and VEM 4 give SD 5 and VA = π/2 − atan2(4, 3) ≈ 0.6435
					// rad, about 36.87°.
					msrData.SD = Math.Sqrt(hom * hom + vem * vem);
					msrData.VA = Angle.Normalization(Math.PI / 2.0 - Math.Atan2(vem, hom));
				}
				return true;
			}
			else 
			{
				return false;
			}
		}
		/// <summary>
		/// 測定値文字列を解析して測距値を登録する
		/// </summary>
		/// <param name="receivedData">受信した測定値文字列</param>
		/// <returns>測距値の登録  不備があったらfalse</returns>
		private bool SetMeasureDataMain(string receivedData)
		{
			// 斜距離は水平距離と鉛直距離から求める
			TsMeasureDistData msrData;
			// msrData already has the station offset applied, so its HA is stored unchanged in
			// both the distance and angle data.
			if (GetMsrData(out msrData, receivedData))
			{
				lock(fieldSycObject)
				{
                    measureDistDataField.SD = msrData.SD;
					measureDistStatusField.HasDistData = true;
					measureAngleDataField.HA = measureDistDataField.HA = msrData.HA;
					measureAngleDataField.VA = measureDistDataField.VA = msrData.VA;
				}

				OnAngleChanged();
				OnMsrDistChanged(MsrDistEventType.GetDistData);

				// As in the base class, success depends on the instrument confirming the
				// end-of-data request.
				return SetEndMeasure();  
			}
			else 
			{
				return false;
			}
		}
    }
    #endregion
}
