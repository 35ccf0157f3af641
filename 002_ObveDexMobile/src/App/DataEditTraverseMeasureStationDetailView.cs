/*
 * Shows the setup of one instrument station, chosen by index from the station list loaded once in
 * the constructor. GetData rebuilds the list in three titled sections. The instrument point
 * section holds its name, instrument height and backsight. The weather section holds weather code,
 * wind code, temperature and pressure. The operator section holds instrument model, serial number
 * and observer. GetData returns false when data is not a TraverseData or no station exists at
 * index.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	public class DataEditTraverseMeasureStationDetailView : BaseDetailView
	{
		public DataEditTraverseMeasureStationDetailView(DataCenter dataCenter, TraverseData traverseData) : base(dataCenter, traverseData)
		{
			ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
			this.StationList = TraverseStationTool.GetTraverseStationList(traverseData.DataCenter);
		}
		#region プロパティ

		private List<TsuikaiStation> StationList { get; set; }

		#endregion

		#region メソッド

		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			var traverseData = data as TraverseData;

			if (traverseData != null)
			{
				var tsuikaiStation = StationList.Find(index);
				if (tsuikaiStation != null)
				{
					if (viewList != null)
					{
						// **********************************************************************
						// 器械点情報を取得
						// **********************************************************************
						SetViewStationList(tsuikaiStation, ref viewList);
					}

					return true;
				}
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Clears the list first, so rows from a previously viewed station never remain; it always
		/// returns true.
		/// </summary>
		private static bool SetViewStationList(TsuikaiStation station, ref List<BaseViewObject> viewList)
		{
			if (viewList != null)
			{
				// パーティ情報リストを作成
				viewList.Clear();
				// The section titles here are literal text, while the field captions come from
				// resources.
				ListTool.AddHelpMessage("器械点", ref viewList);

				ListTool.AddList(Properties.Resources.StationDetail_StationName, station.InstrumentName, ref viewList);
				ListTool.AddListInstrumentHeightData(station.InstrumnetHeightData, ref viewList);
				ListTool.AddList(Properties.Resources.CommonCaption_BS, station.BackSightName, ref viewList);

				ListTool.AddHelpMessage("気象情報", ref viewList);

				// ViewWeather and ViewWind turn the weather and wind codes into text.
				ListTool.AddList(Properties.Resources.SettingsWeatherCode, ViewWeather.ToString(station.WeatherCode), ref viewList);
				ListTool.AddList(Properties.Resources.SettingsWindCode, ViewWind.ToString(station.WindCode), ref viewList);
				ListTool.AddList(Properties.Resources.SettingsCorrection_Temperature, AppResources.ToString(station.Temparature), ref viewList);
				ListTool.AddList(Properties.Resources.SettingsCorrection_Pressure, AppResources.ToString(station.Pressure), ref viewList);

				ListTool.AddHelpMessage("作業者情報", ref viewList);

				ListTool.AddList(Properties.Resources.SettingsInstrument_ModelName, station.ModelName, ref viewList);
				ListTool.AddList(Properties.Resources.SettingsInstrument_SerialNo, station.SerialNO, ref viewList);
				ListTool.AddList(Properties.Resources.SettingsObserver_Name, station.Observer, ref viewList);
			}
			return true;
		}
	}
}
