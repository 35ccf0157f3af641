/*
 * Manages a map-based view of the resection targets held in a StationResectionPointLogicData. The
 * view lists the targets, lets the user delete a target or toggle whether it is used, and reruns
 * the resection after each change. ReinitializeListView first applies the 2D/3D setting from the
 * stored station setup, then rebuilds the top list from the current data. Every edit goes through
 * the shared ResectionPointData object, so the list, the calculation and the rebuilt rows all see
 * the same targets.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
	public class BaseStationResectionPointView : BaseCoordSelectMapView
	{
		/// <summary>
		/// Setting is an alias of Settings with the same value 0. Only Settings is ever added to
		/// the option menu.
		/// </summary>
		public enum OptionMenuItem
		{
			Settings = 0,
			Setting = Settings,
			Detail = 1,
			SaveImage = 2,
		}

		/// <summary>
		/// 座標の画面で視準点を選ぶ方法
		/// </summary>
		public enum TargetSelectType
		{
			ManualInput = 1,
			FormDrugDrop = 4,
		}

		public enum PopupMenuItem
		{
			Delete = 0,
			ReMeasure = 1,
			Detail = 2,
		}

		/// <summary>
		/// Initialize must run before ReinitializeListView, because it creates the ViewListTop that
		/// the rebuild clears and refills. ResectionPointData must be set before the rebuild as
		/// well.
		/// </summary>
		internal BaseStationResectionPointView(StationResectionPointLogicData data)
			: base(data.DataCenter)
		{
			Initialize();
			ResectionPointData = data;

			this.ReinitializeListView();
		}


		private void Initialize()
		{
			ViewListTop = new List<BaseViewObject>();
			ViewListTopBackColor = Color.Empty;

			ViewList = new List<BaseViewObject>();

			ViewTitle = Properties.Resources.StationSubMenu_Resection;

			LayoutType = LayoutType.Normal;
		}

		#region 公開処理

		protected StationResectionPointLogicData ResectionPointData { get; set; }

		public override List<SelectItemData> OptionMenuDatas
		{
			get
			{
				List<SelectItemData> list = new List<SelectItemData>();

				SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.CommonCaption_Settings, OptionMenuItem.Settings, ref list);

				return list;
			}
		}

		public override List<SelectItemData> PopupMenu
		{
			get
			{
				List<SelectItemData> list = new List<SelectItemData>();
				SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref list);
				SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref list);
				SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonTitle_ReMeasure, PopupMenuItem.ReMeasure, ref list);

				return list;
			}
		}

		/// <summary>
		/// Asks for confirmation using the target's point name, removes the target, reruns the
		/// resection without the true flag that DoWork passes, and rebuilds the list. Returns false
		/// when either argument is null, when the row is not a ResectionArray, when the user
		/// declines, or when no matching target is found.
		/// </summary>
		public async Task<bool> Delete(ViewObject data)
		{
			if (data != null && ResectionPointData != null)
			{
				// The local copy exists only because DeleteMain takes a ref parameter. It refers
				// to the same object, so a removal also changes ResectionPointData.
				StationResectionPointLogicData resectionPointData = ResectionPointData;

				ResectionArray resectionItem = data.SelectItemData.Data as ResectionArray;
				bool sw = resectionItem != null;

				if (sw)
				{
					sw = await MesBox.ShowQuestionAsync(String.Format(Properties.Resources.CommonMessage_DeleteData, resectionItem.Coord.PointName));
				}

				if (sw)
				{
					if (DeleteMain(data, ref resectionPointData))
					{
						StationResectionTools.CalcResection(ResectionPointData, false);
						return ReinitializeListView();
					}
				}

			}

			return false;
		}

		/// <summary>
		/// Matches targets by CoordID rather than by reference, and removes only the first match.
		/// FindIndex returns -1 when nothing matches, and the range check turns that into false.
		/// </summary>
		private static bool DeleteMain(ViewObject item, ref StationResectionPointLogicData data)
		{
			if (data != null && data.ResectionArray != null && item != null)
			{
				ResectionArray resectionItem = item.SelectItemData.Data as ResectionArray;

				if (resectionItem != null)
				{
					int i = data.ResectionArray.FindIndex(input => input.Coord.CoordID == resectionItem.Coord.CoordID);
					if (0 <= i && i < data.ResectionArray.Count)
					{
						data.ResectionArray.RemoveAt(i);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uses reference equality, unlike DeleteMain. Returns -1 for a null row, for missing data,
		/// or for an item not in the list.
		/// </summary>
		public int GetDataIndex(ViewObject item)
		{
			if (item != null && ResectionPointData != null)
			{
				ResectionArray resectionItem = item.SelectItemData.Data as ResectionArray;

				if (resectionItem != null)
				{
					return ResectionPointData.ResectionArray.FindIndex(input => input == resectionItem);
				}
			}
			return -1;
		}

		/// <summary>
		/// Flips the row's Checked flag, mirrors it onto the list entry, reruns the resection and
		/// rebuilds the list. The recalculation therefore includes or excludes this target.
		/// </summary>
		public bool ChangeCheckedState(ViewObject item)
		{
			if (item != null && ResectionPointData != null)
			{
				ResectionArray resectionItem = item.SelectItemData.Data as ResectionArray;

				if (resectionItem != null)
				{
					resectionItem.Checked = !resectionItem.Checked;

					ResectionPointData.ResectionArray.Find(input => input == resectionItem).Checked = resectionItem.Checked;

					StationResectionTools.CalcResection(ResectionPointData, false);
					ReinitializeListView();

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// リストを作り直し
		/// </summary>
		/// <returns></returns>
		public virtual bool ReinitializeListView()
		{
			// ChangeDimention may rerun the resection, so it runs before the rows are built from
			// the results.
			StationResectionPointLogicData data = ResectionPointData;

			// 次元の変更を迎える
			ChangeDimention(ref data);

			// 再新規
			ViewListTop.Clear();
			// list is the ViewListTop object itself, so AddListdata fills the view's field
			// directly.
			List<BaseViewObject> list = ViewListTop;

			CoordinateResources cr = new CoordinateResources();

			StationResectionPointResultsView.AddListdata(ResectionPointData, cr, ref list);

			foreach (BaseViewObject item in list)
				item.ViewControlSize = ViewControlSize.Small;

			// Always reports success once the list has been rebuilt.
			return true;
		}

		/// <summary>
		/// 次元の変更
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private static bool ChangeDimention(ref StationResectionPointLogicData data)
		{
			if (data != null)
			{
				StationSetupPrmIO prm = new StationSetupPrmIO();
				prm.Read();
				// For example, if the stored setting is 3D and the data holds 2D, the data
				// switches to 3D and the resection is recomputed. Returns true only when the
				// dimension actually changed.
				if (prm.Dimention != data.Dimention)
				{
					data.Dimention = prm.Dimention;
					StationResectionTools.CalcResection(data, false);
					return true;
				}
			}
			return false;
		}

		public bool IsCalc
		{
			get 
			{ 
				StationResectionPointLogicData data = ResectionPointData;
				// False when there is no data. Otherwise the answer comes entirely from IsCalcMain
				// over the target list.
				return data != null &&
					   StationResectionTools.IsCalcMain(data.ResectionArray);
			}
		}

		public bool DoWork()
		{
			StationResectionPointLogicData data = ResectionPointData;

			// This is the only call here that passes true to CalcResection. Delete, the check
			// toggle and ChangeDimention all pass false.
			bool sw = true;
			return StationResectionTools.CalcResection(data, sw);
		}

		/// <summary>
		/// Converts a target's residual into a planar error length. With measured horizontal
		/// distance d, distance residual r and angle residual a, the error is the gap between the
		/// point at distance d on the sight line and the point at distance d−r rotated by a. For
		/// example, d=100, r=0.02, a=0 gives tangential 0, radial 100−99.98=0.02, and a length of
		/// 0.02.
		/// </summary>
		protected static Distance CalcErrorLength(Station station, ResectionArray pt)
		{
			Distance dist = station.GetTargetHorizontalDistance(pt.TSRawData);
			Distance reflectDist = (Distance)pt.ResectionResidual.hdGap;
			Angle angle = (Angle)pt.ResectionResidual.haGap;

			angle = angle.Normalization();
			Distance tangLThis = (dist - reflectDist) * (Distance)Math.Sin(angle);
			Distance radLThis = dist - (dist - reflectDist) * (Distance)Math.Cos(angle);
			return (Distance)Math.Sqrt((radLThis * radLThis) + (tangLThis * tangLThis));
		}
		#endregion

	}
}
