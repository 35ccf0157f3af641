/*
 * Lists every raw traverse record of one instrument station, one row per record, under a header
 * row showing the station's instrument name. GetTraverseStationData picks the station. GetData
 * then reads that station's records from the data center and turns each one into a list row whose
 * sub text packs survey type, round, face and timestamp. Each row carries its raw record and a
 * more icon, and the popup menu offers only Detail.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	public class DataEditTraverseMeasureListView : BaseListView
	{
		public DataEditTraverseMeasureListView(DataCenter dataCenter, TraverseData data) : base(dataCenter, data)
		{
			ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
			// The header list holds the single instrument-name row; its caption is fixed here and
			// GetData fills in its value.
			this.ViewListTop = new List<BaseViewObject>();
			this.ViewStationName = new ViewDetail();
			this.ViewStationName.TextMain = Properties.Resources.CommonCaption_Instrument;
			this.ViewListTop.Add(this.ViewStationName);
		}

		#region プロパティ

		/// <summary>
		/// Set by GetTraverseStationData. While it is null, GetData leaves viewList unchanged but
		/// still returns true for TraverseData input.
		/// </summary>
		private TsuikaiStation Station { get; set; }

		private TraverseData TraverseData
		{
			get
			{
				return LogicData as TraverseData;
			}
		}

		public ViewDetail ViewStationName
		{
			get;
			private set;
		}

		public override List<SelectItemData> PopupMenu
		{
			get
			{
				var items = new List<SelectItemData>();

				SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref items);

				return items;
			}
		}

		public enum PopupMenuItem
		{
			Detail,
		}

		#endregion

		#region メソッド

		public void GetTraverseStationData(int stationID)
		{
			Station = TraverseStationTool.GetTraverseStation(DataCenter, stationID);
		}

		protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
		{
			var traverseData = data as TraverseData;

			if (traverseData != null)
			{
				// The header value and the rows are refreshed only when there is both a target
				// list and a chosen station.
				if (viewList != null && Station != null)
				{
					ViewStationName.TextData = Station.InstrumentName;

					SetViewMeasureList(traverseData, Station, ref viewList);
				}

				return true;
			}
			return false;
		}

		private static bool SetViewMeasureList(TraverseData traverseData, TsuikaiStation station, ref List<BaseViewObject> viewList)
		{
			if (viewList != null)
			{
				// **********************************************************************
				// 地点名リストを作成
				// **********************************************************************
				viewList.Clear();
				// Records are read fresh on every call, through the TraverseData's own DataCenter
				// rather than the view's.
				var tsuikaiTSRawDataList = TsuikaiDataControl.GetTsuikaiPointList(traverseData.DataCenter, station);
				if (tsuikaiTSRawDataList != null)
				{
					foreach (var rawData in tsuikaiTSRawDataList)
					{
						var viewObject = GetViewItem(rawData);
						if (viewObject != null)
						{
							viewList.Add(viewObject);
						}
					}
				}
			}
			return true;
		}

		private static ViewObject GetViewItem(TsuikaiTSRawData traverseMeasure)
		{
			ViewObject viewObject = null;
			if (traverseMeasure != null)
			{
				viewObject = new ViewObject();
				// Attaching the raw record keeps it reachable from the row.
				viewObject.SetData(traverseMeasure, string.Empty);
				viewObject.TextMain = traverseMeasure.PointName;
				// Sub text example: the survey type caption, a colon, the type name, a space, the
				// round text, a slash, the face text, a space, then the date and time.
				viewObject.TextSub = string.Format("{0}:{1} {2}/{3} {4}"
                    , Properties.Resources.SurveyTraverseDetail_TkSurveyType
                    , TraverseResources.ToStringTkSurveyType(traverseMeasure.SurveyType)
					, TraverseResources.ToStringTraverseNumver(traverseMeasure.TsuikaiNumber)
					, TraverseResources.ToStringFaseDirection(traverseMeasure)
					, string.Format("{0} {1}", AppResources.ToStringDate(traverseMeasure.TimeStamp), AppResources.ToStringTime(traverseMeasure.TimeStamp)));
				viewObject.ViewControlType = ViewControlType.ListView;
				viewObject.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
			}
			return viewObject;
		}
		#endregion
	}
}
