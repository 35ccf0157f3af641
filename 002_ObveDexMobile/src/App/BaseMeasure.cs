/*
 * Static helpers shared by measurement screens. One sets the distance PPM on raw total station
 * data from the meteorological correction switch. One reads the stored temperature and pressure.
 * One builds the message shown while measuring, which differs between a total station and a GNSS
 * connection.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 測定情報
	/// </summary>
	public class BaseMeasure
	{
		/// <summary>
		/// TSコントロールのPPMを設定する
		/// </summary>
		/// <param name="tsControl">ミラーテック等のTSコントロール</param>
		/// <param name="tsRawData">トータルステーションのロー・データ</param>
		public static void SetPPM(TSControl tsControl, ref TSRawData tsRawData)
		{
			// A null control is treated like correction OFF, so the raw data always receives a PPM
			// value, zero whenever meteorological correction does not apply.
			if (tsControl != null && tsControl.CorrectionMeteorological == TSControl.CorrectionValue.ON)
			{
				tsRawData.SetPPM(TSControl.GetDistPPM());
			}
			else
			{
				tsRawData.SetPPM(0);
			}
		}

		/// <summary>
		/// 現在の温度と気圧を読み込む
		/// </summary>
		/// <param name="temp">気温：出力値</param>
		/// <param name="press">気圧：出力値</param>
		public static void ReadTempPressPrm(out Temperature temp, out Pressure press)
		{
			CorrectionPrmIO correctionIO = new CorrectionPrmIO();
			correctionIO.Read();

			// 現在の温度と気圧を読み込む
			temp = correctionIO.Temperature;
			press = correctionIO.Pressure;
		}

		/// <summary>
		/// 観測中の画面に表示される文言
		/// </summary>
		/// <param name="value">ターゲット</param>
		public static string MeasureMessage(string value)
		{
			// TSならターゲットの文言を返す
			if (!ConnectInstrumnetStylePrmIO.IsGNSS)
			{
				string str = string.Empty;
				// With a null or empty target, the generic target caption is placed into the same
				// title format instead.
				if (value == null || value == string.Empty)
				{
					str = Resources.TargetSet_Target;
				}
				else
				{
					str = value;
				}
				return string.Format(Resources.View_MeasureTitle_Mes, str);
			}
			// GNSSなら観測点の文言を返す
			else
			{
				// GNSS uses a plain observation message when there is no point name, otherwise the
				// point name is formatted into the observation text.
				if (value == null || value == string.Empty)
				{
					return Resources.ObservationMessage;
				}
				else
				{
					return string.Format(Resources.ObservationPoint, value);
				}
			}
		}
	}
}
