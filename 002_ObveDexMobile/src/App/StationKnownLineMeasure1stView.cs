/*
 * Takes the first known-point sighting in the known-line station setup. The constructor keeps the
 * shared StationknownLineLogicData and sets the title and the first-point prompt. DoWork rejects a
 * face-2 reading, copies the measured raw data into the shared data and gets the instrument height
 * offset. It then empties the resection list and adds P1 with this reading, returning true only
 * when the list was filled.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 標定・既知点　既知点計測(1/2)のクラスです。
	/// </summary>
	public class StationKnownLineMeasure1stView : BaseStationSetupMeasureView
	{
		/// <summary>
		/// インスタンスの作成
		/// </summary>
		/// <param name="dataCenter">アプリケーションのデータ管理。</param>
		/// <param name="tsControl">TSを扱うクラス</param>
		/// <param name="targetSet">ターゲット測定設定値</param>
		/// <param name="stationknownLineLogicData">標定・直線後方交会データの計算に使用するデータ。</param>
		public StationKnownLineMeasure1stView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, StationknownLineLogicData stationknownLineLogicData) : base(dataCenter,tsControl,targetSet)
		{
			// The logic data is shared with later steps, which read the raw data and the resection
			// list filled here.
			Data = stationknownLineLogicData;
			ViewTitle = Properties.Resources.StationSubMenu_X;
			TitleMessage.TextMain = BaseMeasure.MeasureMessage(Properties.Resources.CommonDetail_PointFirst);
		}

		/// <summary>
		/// 標定・既知点　既知点データ。
		/// </summary>
		private StationknownLineLogicData Data { get; set; }

		/// <summary>
		/// 次元設定。
		/// </summary>
		public override Dimention Dimention
		{
			get
			{
				// The dimension comes from the shared data, so every step of this setup uses the
				// same setting.
				return Data.Dimention;
			}
		}

		/// <summary>
		/// 次のビューに移る処理。
		/// </summary>
		/// <returns>真 計測データを取り込めた場合。</returns>
		public bool DoWork()
		{
			if (Data != null && TSRawDataMeasured != null)
			{
				// The angle is compared in radians. For example, 190° is about 3.316 rad, which
				// exceeds π and is rejected as a face-2 reading.
				if ((double)TSRawDataMeasured.VerticalAngle > Math.PI)
				{
					//1実測は鉛直角が180°以下になるよう観察してください。
					MesBox.ShowWarning(Properties.Resources.StationMessage_MeasureFace1);
					return false;
				}

				// The reading is copied into the existing Data.TSRawData object, so the tsRawData
				// read below holds the measured values.
				Data.TSRawData.Copy(TSRawDataMeasured);

				// 器械高予想から初回視準を取得する。
				Data.InstrumnetHeightData.GetCalcOffset(TSControl);

				// 計算
				TSRawData tsRawData = Data.TSRawData;
				var arrayData = Data.ResectionArray;

				if (tsRawData != null && arrayData != null)
				{
					// Clearing first means this step always leaves the first point as the only
					// entry, even when DoWork runs again.
					arrayData.Clear();

					// 標定作成
					StationResectionTools.AddData(tsRawData, Data.CoordP1, ref arrayData);
					return true;
				}
				return false;
			}
			return false;
		}
	}
}
