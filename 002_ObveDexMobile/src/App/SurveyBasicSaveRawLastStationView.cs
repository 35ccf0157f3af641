/*
 * Reuses the station returned by SurveyBasicRecordFlow.GetLastStation for raw recording.
 * OnInitialzeView shows that station's names and height as read-only. DoWork copies the station
 * into the current one and marks it set up unless it was a local setup. In LandXML mode it also
 * applies the station's backsight angle to the reading and to the instrument.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// Survet Basic Save Raw Data Last Station (入力済み器械点を利用してのRaw)
	/// </summary>
	public class SurveyBasicSaveRawLastStationView : BaseSurveyBasicSaveRawStationView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="tsRawData">回転方向角データ</param>
		public SurveyBasicSaveRawLastStationView(DataCenter dataCenter, TSRawData tsRawData) : base(dataCenter, tsRawData)
		{
			ViewTitle = Properties.Resources.ViewTitle_LastStation;
		}

		/// <summary>
		/// 作業実行
		/// </summary>
		/// <param name="tsRawData">回転方向角データ</param>
		/// <param name="tsControl"></param>
		/// <returns></returns>
		public bool DoWork(TSRawData tsRawData, TSControl tsControl)
		{
			// SetupLastStation's result is ignored, so this always reports success.
			BasicMsrInputRawLastStationTool.SetupLastStation(DataCenter, tsControl, tsRawData);
			return true;
		}

        /// <summary>
        /// 初期化完了
        /// ヒントごとラストステーションの情報を表示
        /// </summary>
        public override void OnInitialzeView()
		{


			// With no last station, the rows keep their initial empty values and stay editable.
			Station lastStation = SurveyBasicRecordFlow.GetLastStation(DataCenter);
			if (lastStation != null)
			{
				ViewBSName.Item = lastStation.BackSightName;
				ViewInstName.Item = lastStation.InstrumentName;
				ViewHeightInstWay.InstrumnetHeightData = lastStation.InstrumnetHeightData;
				ViewBSName.ReadOnly = true;
				ViewInstName.ReadOnly = true;
				ViewHeightInst.ReadOnly = true;
				ViewHeightInstWay.ReadOnly = true;
			}
		}
	}

	/// <summary>
	/// Basic input raw last station
	/// Basicに一番近い器械点を参照して、回転記録器を記録する
	/// </summary>
	internal class BasicMsrInputRawLastStationTool
	{
		/// <summary>
		/// ラストの器械点をセットアップする
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="tsControl">回転角制御</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <returns>セットアップ成功</returns>
		static public bool SetupLastStation(DataCenter dataCenter, TSControl tsControl, TSRawData tsRawData)
		{
			Station lastStation = SurveyBasicRecordFlow.GetLastStation(dataCenter);
			if (dataCenter != null && tsRawData != null && tsRawData != null
				&& lastStation != null)
			{
				// The angle is taken from the last station before that station is copied into the
				// current one.
				SetHangle(tsControl, tsRawData, lastStation);
				// ラストの器械点と器械高プロパーティを移行
				dataCenter.CurrentStation.Copy(lastStation);
				// A local setup is copied but is not marked as set up.
				if (lastStation.SetupWay != SetupWay.Local)
				{
					dataCenter.CurrentStation.SetSetupDone(true);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// 方向角設定
		/// </summary>
		/// <param name="tsControl">回転角制御</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <param name="lastStation">最終器械点</param>
		/// <returns></returns>
		private static bool SetHangle(TSControl tsControl, TSRawData tsRawData, Station lastStation)
		{
			if (tsControl != null && tsRawData != null
				&& lastStation != null)
			{
				DebugPrmIO debugPrmIO = new DebugPrmIO();
				debugPrmIO.Read();
				if (debugPrmIO.StationSetupWay == StationSetupWay.LandXML)
				{
					// The reading gets the normalized backsight angle and keeps its vertical
					// angle; the instrument receives the backsight angle without normalization.
					Angle angle = lastStation.BackSightAngle;
					angle = angle.Normalization();
					tsRawData.SetAngle(angle
									, tsRawData.VerticalAngle);
					tsControl.SetHAngle(lastStation.BackSightAngle);        // 水平角セット
				}
				return true;
			}
			return false;
		}
	}
}
