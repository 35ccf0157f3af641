/*
 * Backs the coordinate detail of a surface by wrapping the coordinate list view for one surface id
 * and the tolerance settings read at construction. ViewList reinitializes that list view on each
 * read. SetViewCoordDetail takes a selected row and recovers the surface measure point attached to
 * it. It then fills a detail list with the point's coordinates and its theoretical, measured and
 * difference heights, colouring the difference row by the tolerance range.
 */
using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	public class SurfaceCoordEditDetail : BaseLogicData
	{
		public SurfaceCoordEditDetail(DataCenter dataCenter, int surfaceId) : base(dataCenter)
		{
			Data = new DataEditSurfaceCoordListView(dataCenter, surfaceId);
			SurfacePrmIO = new SurfacePrmIO();
			// Tolerances are read only here, so later changes to the settings do not affect the
			// colouring of this instance.
			SurfacePrmIO.Read();
		}

		private DataEditSurfaceCoordListView Data { get; set; }

		private SurfacePrmIO SurfacePrmIO { get; set; }

		public List<BaseViewObject> ViewList
		{
			get
			{
				// Each access reinitializes the list view, and null is returned when that fails.
				if (Data != null && Data.ReinitializeListView())
				{
					return Data.ViewList;
				}
				return null;
			}
		}

		public bool SetViewCoordDetail(BaseViewObject input, ref List<BaseViewObject> listViewDetail)
		{
			var dbSurfaceMeasurePnt = GetInstance(input);
			// Returns false and leaves listViewDetail untouched when the row carries no
			// DbSurfaceMeasurePnt or the target list is null.
			if (dbSurfaceMeasurePnt != null && listViewDetail != null)
			{
				listViewDetail.Clear();

				// 表示用座標作成
				var surveyCoordinate = CoordinateControl.ConvertToSurveyCoordinate(dbSurfaceMeasurePnt);

				// 中段
				// 測定座標
				var viewDetail = new ViewDetail();
				viewDetail.TextMain = FormCtrlView.AddBrakets(ObveDex.Mobile.App.Properties.Resources.CommonDetail_MeasureCoord);
				viewDetail.TextData = dbSurfaceMeasurePnt.PointCtrl.PointName;
				listViewDetail.Add(viewDetail);

				var coordinateResources = new CoordinateResources();
				ListTool.AddListVertical3D(surveyCoordinate.Coordinate, coordinateResources, ref listViewDetail);

				// HeightTheory
				// HeightMeasured
				// HeightDiff
				string textTheory = ((Distance)dbSurfaceMeasurePnt.HeightTheory != Distance.DataEmpty) ? AppResources.ToString(new Distance(dbSurfaceMeasurePnt.HeightTheory)) : "----";
				ListTool.AddList(Resources.SurveySurface_HeightTheory, textTheory, ref listViewDetail);
				string textMeasured = ((Distance)dbSurfaceMeasurePnt.HeightMeasured != Distance.DataEmpty) ? AppResources.ToString(new Distance(dbSurfaceMeasurePnt.HeightMeasured)) : "----";
				ListTool.AddList(Resources.SurveySurface_HeightMeasured, textMeasured, ref listViewDetail);
				string textDiff = ((Distance)dbSurfaceMeasurePnt.HeightDiff != Distance.DataEmpty) ? AppResources.ToString(new Distance(dbSurfaceMeasurePnt.HeightDiff)) : "----";
				ListTool.AddList(Resources.SurveySurface_HeightDiff, textDiff, ref listViewDetail);
				// Colours only the last added row, the height difference, so this call must stay
				// right after that row is added.
				ListTool.SetBackColorLastData(SurfaceMeasureData.GetNavColor((Distance)dbSurfaceMeasurePnt.HeightDiff, SurfacePrmIO.ToleranceMin, SurfacePrmIO.ToleranceMax), ref listViewDetail);

				return true;
			}
			return false;
		}

		private static DbSurfaceMeasurePnt GetInstance(BaseViewObject input)
		{
			if (input != null && input.SelectItemData != null && input.SelectItemData.Data != null)
			{
                // The as-cast yields null for rows that carry other data types.
                return input.SelectItemData.Data as DbSurfaceMeasurePnt;
			}
			return null;
		}
	}
}
