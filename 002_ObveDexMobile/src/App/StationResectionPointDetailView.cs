/*
 * Shows the details of one resection target, chosen by index. It reruns the resection to learn
 * whether the residuals are valid, then lists the target's name, its coordinate (3D when a height
 * exists, otherwise 2D), the raw observation values and, only when the calculation succeeded, the
 * angle and distance residuals.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 現在の値をチェックする
	/// </summary>
	public class StationResectionPointDetailView : BaseDetailView
	{
		private StationResectionPointDetailView()
		{
		}

		/// <summary> 
		/// <para>コンストラクタ</para>
		/// </summary>
		public StationResectionPointDetailView(StationResectionPointLogicData resectionPointData)
			: base(resectionPointData.DataCenter, resectionPointData)
		{
			Intialize();
		}

		private void Intialize()
		{
			ViewList = new List<BaseViewObject>();

			LayoutType = LayoutType.Setting;
		}

		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			// Returns false when the data is not resection data or the index finds no target. The
			// calculation runs before the rows are built, so the residuals shown are current.
			StationResectionPointLogicData stationResectionPointData = data as StationResectionPointLogicData;
			if (stationResectionPointData != null)
			{
				if (Util.Find(stationResectionPointData.ResectionArray, index) != null)
				{
					if (viewList == null)
						viewList = new List<BaseViewObject>();

					bool ret = Calc(stationResectionPointData);
					ResectionArray items = Util.Find(stationResectionPointData.ResectionArray, index);
					if (items != null)
					{
						AddListResectionDateil(items, ret, ref viewList);
					}
					return true;
				}
			}
			return false;
		}

		private static bool Calc(StationResectionPointLogicData data)
		{
			if (data != null)
			{
				Common.Calculation.ResectionResult result = new Common.Calculation.ResectionResult();
				SurveyCoordinate coord = new SurveyCoordinate();
				bool ret = false;

				// The result and coordinate are discarded locals. Only the success flag is used,
				// and it decides whether the residual rows appear. The horizontal-angle limits and
				// the dimension come from the data.
				return StationResectionTools.CalcModule(false,
					data.ResectionArray,
					(Distance)0,
					data.Prm.HAMin,
					data.Prm.HAMax,
					data.Dimention,
					ref result, ref coord, ref ret);
			}
			return false;
		}

		private static bool AddListResectionDateil(ResectionArray pt, bool ret, ref List<BaseViewObject> list)
		{
			if (pt != null)
			{
				// The list is cleared so that only this target's rows remain.
				list.Clear();
				CoordinateResources cr = new CoordinateResources();

				ListTool.AddList(Properties.Resources.CommonDetail_PointName, pt.Coord.PointName, ref list);
				if (pt.Coord.Coordinate.Z != Distance.DataEmpty)
				{
					ListTool.AddListVertical3D(pt.Coord, cr, ref list);
				}
				else
				{
					ListTool.AddListVertical2D(pt.Coord, cr, ref list);
				}

				ListTool.AddList(Properties.Resources.CommonAngle_VA, AppResources.ToStringVA(pt.TSRawData.VerticalAngle), ref list);
				ListTool.AddList(Properties.Resources.CommonAngle_HA, AppResources.ToString(pt.TSRawData.HorizontalAngle), ref list);
				ListTool.AddList(Properties.Resources.CommonDistance_SD, AppResources.ToString(pt.TSRawData.SlopeDistance), ref list);

				ListTool.AddList(Properties.Resources.CommonHeight_Target, AppResources.ToString(pt.TSRawData.TargetHeight), ref list);
				if (ret)
				{
					ListTool.AddList(Properties.Resources.StationDetail_ErrorHA, AppResources.ToString((Angle)pt.ResectionResidual.haGap), ref list);
					ListTool.AddList(Properties.Resources.StationDetail_ErrorHD, AppResources.ToString((Distance)pt.ResectionResidual.hdGap), ref list);
					ListTool.AddList(Properties.Resources.StationDetail_ErrorVD, AppResources.ToString((Distance)pt.ResectionResidual.vdgap), ref list);
				}

				return true;
			}

			return false;
		}
	}
}
