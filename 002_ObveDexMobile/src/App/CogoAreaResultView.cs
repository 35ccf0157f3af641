/*
 * Shows the area calculation result for the points the user picked and draws that polygon on the
 * map. The constructor takes each entry's SurveyCoordinate, and Calc runs CogoCalcAreaData.Calc
 * and fills ViewListTop with rows for 3D area, 2D area and perimeter. DoWork writes the log record
 * and clears the caller's map list, but only when the last Calc succeeded. OnCadControlDrawBase
 * rebuilds a dedicated layer with the perimeter, the points and, when a 3D result exists, the
 * triangulation diagonals. Calc must run before DoWork, because CalcResult stays false until then.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 面積計算結果画面制御クラス
	/// </summary>
	public class CogoAreaResultView : BaseDetailMapView
	{
		/// <summary>
		/// Layer that holds this view's drawing; it is deleted and recreated on each redraw so
		/// earlier drawings do not pile up.
		/// </summary>
		private static string LayerName = "AreaCalcResult";

		private CogoCalcAreaData CalcAreaData { get; set; }
		private CadDraw CadDraw { get; set; }
		private List<CogoAreaMapData> AreaMapList { get; set; }
		
		private List<SurveyCoordinate> CoordList { get; set; }

		/// <summary>
		/// Outcome of the most recent Calc; DoWork decides between logging and warning from this
		/// value alone.
		/// </summary>
		private bool CalcResult { get; set; }

		public CogoAreaResultView(DataCenter dataCenter, List<CogoAreaMapData> areaMapList)
		{
			// Initialize runs first so ViewListTop exists before Calc writes into it; the empty
			// CoordList it sets is then replaced by GetCoordList, which may be null.
			Initialize();
			this.DataCenter = dataCenter;
			CalcAreaData = new CogoCalcAreaData();
			AreaMapList = areaMapList;
			CoordList = GetCoordList(areaMapList);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			ViewListTop = new List<BaseViewObject>();
			ViewList = new List<BaseViewObject>();
			ViewTitle = Resources.CommonDetail_CalcResult;
			CoordList = new List<SurveyCoordinate>();
		}

		/// <summary>
		/// Keeps the input order and returns null, not an empty list, for a null or empty input,
		/// which later makes CalcMain return false.
		/// </summary>
		private static List<SurveyCoordinate> GetCoordList(List<CogoAreaMapData> areaMapList)
		{
			List<SurveyCoordinate> list = null;
			if (areaMapList != null)
			{
				foreach (CogoAreaMapData data in areaMapList)
				{
					if (list == null)
					{
						list = new List<SurveyCoordinate>();
					}
					list.Add(data.SurveyCoordinate);
				}
			}
			return list;
		}

		/// <summary>
		/// 計算処理
		/// </summary>
		public bool Calc()
		{
			// ViewListTop is passed by ref and refilled in place by SetViewData, so the rows
			// belong to the same list object.
			List<BaseViewObject> list = ViewListTop;
			CalcResult = CalcMain(CalcAreaData, CoordList, ref list);
			return CalcResult;
		}

		/// <summary>
		/// With null data or no coordinates, nothing is calculated and the rows are left untouched;
		/// otherwise rows are rebuilt even when the calculation fails, showing whatever values it
		/// reached.
		/// </summary>
		private static bool CalcMain(CogoCalcAreaData calcAreaData, List<SurveyCoordinate> coordList, ref List<BaseViewObject> list)
		{
			if ((calcAreaData != null) && (coordList != null))
			{
				bool result = calcAreaData.Calc(coordList);
				SetViewData(calcAreaData, ref list);
				return result;
			}
			return false;
		}

		private static void SetViewData(CogoCalcAreaData calcAreaData, ref List<BaseViewObject> list)
		{
			if (calcAreaData != null && list != null)
			{
				list.Clear();
				// A 3D area of DataEmpty, meaning no triangulation was found, is shown as the
				// uncalculated label instead of a number.
				ListTool.AddList(Resources.DataEditFormCtrlView_Areas3D, calcAreaData.Areas3D == Distance.DataEmpty ? 
					Resources.BatterRailLabel_Uncalculation : AppResources.ToStringArea(calcAreaData.Areas3D), ref list);
				ListTool.AddList(Resources.DataEditFormCtrlView_Areas2D, AppResources.ToStringArea(calcAreaData.Areas2D), ref list);
				ListTool.AddList(Resources.CogoArea_SurroundLength, calcAreaData.Length, ref list);
			}
		}

		public bool DoWork()
		{
			if (CalcResult)
			{
				// The log is written from CoordList, a separate list, so clearing AreaMapList
				// afterwards empties only the caller's list, which the constructor stored by
				// reference.
				LogArea(DataCenter, CalcAreaData, CoordList);
				MesBox.ShowRecordLogMessage();
				AreaMapList.Clear();
				return true;
			}
			MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);
			return false;
		}


		/// <summary>
		/// ログファイル出力メソッド
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <param name="calcAreaData"></param>
		/// <param name="coordList"></param>
		private static bool LogArea(DataCenter dataCenter, CogoCalcAreaData calcAreaData, List<SurveyCoordinate> coordList)
		{
			// Nothing is written if any argument is null; the surface-area value is added only
			// when a 3D area exists, and one Apex child follows per point in selection order.
			if ((dataCenter != null) && (calcAreaData != null) && (coordList != null))
			{
				LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
				logRecord.LogStart(TagNo.CogoArea);
				logRecord.LogOutValue(AtrNo.CogoAra_AREA, AppResources.ToStringArea(calcAreaData.Areas2D));
				logRecord.LogOutValue(AtrNo.CogoAra_PER, calcAreaData.Length);
				if (calcAreaData.Areas3D != Distance.DataEmpty)
				{
					logRecord.LogOutValue(AtrNo.CogoAra_SA, AppResources.ToStringArea(calcAreaData.Areas3D));
				}
				foreach (SurveyCoordinate coord in coordList)
				{
					logRecord.LogStart(TagNo.Apex);
					logRecord.LogChildCalArea(coord.PointName, coord.Coordinate);
					logRecord.LogEnd();
				}
				logRecord.LogEnd();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 地図オプションメニューデータリストを取得する。
		/// </summary>
		public override List<SelectItemData> PopupMenuMap
		{
			get{ return GetPopupMenuMap_RotateScalePointName();}
		}

		/// <summary>
		/// Rows are produced by Calc, so this per-item hook supplies nothing.
		/// </summary>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			return false;
		}

		public override void OnCadControlDrawBase(CadControl cadcontrol)
		{
			try
			{
				// Only a RoadCadControl is drawn on; any other control type is ignored without a
				// message.
				RoadCadControl roadCad = cadcontrol as RoadCadControl;
				if (roadCad != null)
				{
					RoadCadControl = roadCad;
					CadDraw = new CadDraw(roadCad);
					CadDraw.DeleteLayer(LayerName);
					CadDraw.CreateLayer(LayerName);
					DrawArea(CadDraw, this.CalcAreaData, CoordList);
				}
			}
			catch (Exception exception)
			{
				MesBox.ShowUnexpected(exception);
			}
		}
		/// <summary>
		/// Diagonals are drawn only when a 3D area exists and TaiList is not null; a 3-point
		/// polygon has no diagonal list, so only its outline appears.
		/// </summary>
		private static bool DrawArea(CadDraw cadDraw, CogoCalcAreaData calcAreaData, List<SurveyCoordinate> coordList)
		{
			if (cadDraw != null && calcAreaData != null && coordList != null)
			{
				// データ線と点を描画する
				DrawDataLineAndPoint(cadDraw, coordList);

				// 3次元面積計算時のみ三角形分割線を描画する
				if (calcAreaData.Areas3D != Distance.DataEmpty && calcAreaData.TaiList != null)
				{
					// 三角形分割方法に従い線を引く。
					for (int i = 0; i < calcAreaData.TaiList.Count; ++i)
					{
						Coordinate start, end;
						calcAreaData.GetTaikakuStartEndCoordinate(i, out start, out end);
						cadDraw.DrawLine(start, end).ColorNumber = 1;
					}
				}
				return true;
			}
			return false;
		}

		private static bool DrawDataLineAndPoint(CadDraw cadDraw, List<SurveyCoordinate> pntList)
		{
			if (cadDraw != null && pntList != null)
			{
				DrawLine(cadDraw, pntList);
				for (int i = 0; i < pntList.Count; ++i)
				{
					cadDraw.DrawPoint(pntList[i], AppResources.GetImage(DrawableType.PointGreen));
				}
				return true;
			}
			return false;
		}
		private static void DrawLine(CadDraw cadDraw, List<SurveyCoordinate> pntList)
		{
			int locMax = pntList.Count;
			for (int i = 0; i < locMax; ++i)
			{
				int next = 0;
				// Wraps the last index to 0 to close the polygon; with 4 points the segments are
				// 0-1, 1-2, 2-3 and 3-0.
				next = (i + 1 == locMax) ? 0 : i + 1;

				cadDraw.DrawLine(pntList[i].Coordinate, pntList[next].Coordinate).ColorNumber = 1;
			}
		}
		/// <summary>
		/// The layer is removed by the next OnCadControlDrawBase, not here.
		/// </summary>
		public override void OnDeleteLayer(CadControl cadControl)
		{
		}
		public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
		{
		}
	}
}
