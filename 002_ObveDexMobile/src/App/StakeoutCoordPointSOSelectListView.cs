/*
 * Drives a checklist of coordinate points for stakeout, where the check on each row becomes a
 * stakeout record in the database. On initialisation it loads every stakeout record and the
 * stakeout parameters. Each row is then given a checked state and an icon from the row's record
 * and, for measured points, from the result of StakeoutCoordPointSelectListView.CaldStakeoutError.
 * Toggling a row, checking all rows, unchecking all rows or applying a saved list only changes the
 * rows on screen. DoWork then writes the checked and unchecked sets to the database and reloads
 * the coordinate control list. DeleteData removes one point's stakeout record after the user
 * confirms.
 */
#region Using Directives

using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;

#endregion





namespace ObveDex.Mobile.App
{
	/// <summary>
	/// StakeoutSelectListViewのプレゼンターです。
	/// </summary>
	public class StakeoutCoordPointSOSelectListView : BaseCoordSelectListView
	{
		/// <summary>
		/// Read in OnInitialzeView and passed to every icon calculation for measured points.
		/// </summary>
		private StakeoutPrmIO StakeoutPrmIO { get; set; } = new StakeoutPrmIO();

		public enum PopupMenuItem
		{
			/// <summary>詳細</summary>
			Detail = 0,
			/// <summary>削除</summary>
			Delete = 1,
		}

		public enum OptionMenuItem
		{
			///<summary>すべてをONにする</summary>
			CheckAllON = 10,
			SelectAll = CheckAllON,
			///<summary>すべてをOFFにする</summary>
			CheckAllOFF = 11,
			UnSelectAll = CheckAllOFF,
		}

		#region 構築・破棄
		/// <summary>新規インスタンスを生成します。</summary>
		public StakeoutCoordPointSOSelectListView(DataCenter dataCenter) : base(dataCenter)
        {
        }
        #endregion

		#region プロパティ
		/// <summary>
		/// Every stakeout record from the database, reloaded after a delete; row text, sorting and
		/// icons look records up here by CoordID.
		/// </summary>
		private List<DbSoCoordItemInfo> SoCoordItemInfoList { get; set; }

		/// <summary>
		/// Holds the row last changed by ChangeCheckedState or DeleteData, with its checked state
		/// taken before any reset.
		/// </summary>
		private DbCheckCoordinate CheckChangedItem { get; set; }

		/// <summary>
		/// Fixed to All, so every type test in GetIconID passes and only the checked, measured and
		/// CoordID values choose the icon.
		/// </summary>
		private Use_StakeoutType UseStakeoutType => Use_StakeoutType.All;

		#endregion

		/// <summary>
		/// Set by the caller before PopupMenu or DeleteData is used; DeleteData reads
		/// SelectItemData.Data from it without a null check.
		/// </summary>
		public ViewObject SelectedData { get; set; }

		public override void OnInitialzeView()
		{
			// Loaded before the base call, because the overrides below read this list and the
			// parameters and would find them empty until this runs.
			SoCoordItemInfoList = DbSoCoordItemInfo.SearchDB(this.DataCenter.DBConnection, (string)null);
			this.StakeoutPrmIO.Read();

			// 基底処理(リストの更新処理は行っていない)
			base.OnInitialzeView();

			// マップを非表示
			MapInfo.VisibleCadControl = false;
		}

		protected override List<CoordinateAllList> OnSortDBCoordinateAllList(SortItemData sortItem, CoordSelectModule.Type searchPointType, List<CoordinateAllList> list)
		{
			return StakeoutCoordPointSelectListView.SortDBCoordinateAllList(sortItem, this.UseStakeoutType, this.SoCoordItemInfoList, list);
		}

		protected override ViewObject CoordinateListAllToViewObject(CoordinateAllList coordData, CoordinateResources prm, CoordinateControlList listAll)
		{
			var listObject = base.CoordinateListAllToViewObject(coordData, prm, listAll);
			if (listObject != null)
			{
				// A coordinate with no stakeout record gets a null argument, which makes
				// ChangeCheckedStateMain force it unchecked with the plain CheckOff icon.
				var coordItemInfo = this.SoCoordItemInfoList?.Find(input => input.CoordID == coordData.CoordBase.CoordID);
				var soInfo = new CoordSOInfo(coordItemInfo);
				if (coordItemInfo != null)
				{
					StakeoutCoordPointSOSelectListView.ChangeCheckedStateMain(this.UseStakeoutType, soInfo, listAll, this.StakeoutPrmIO, ref coordData, ref listObject);
				}
				else
				{
					StakeoutCoordPointSOSelectListView.ChangeCheckedStateMain(this.UseStakeoutType, null, null, null, ref coordData, ref listObject);
				}
			}
			return listObject;
		}

		protected override string ToStringCoordinate(CoordinateAllList coordData, CoordinateResources prm)
		{
			return StakeoutCoordPointSelectListView.ToStringCoordinate(this.SoCoordItemInfoList, coordData, prm, true);
		}

		public override List<SelectItemData> PopupMenu
		{
			get
			{
				var retList = new List<SelectItemData>();
				SelectItemData.AddMenuItem<PopupMenuItem>(Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref retList);

				// Delete is offered only when the selected row's CoordID is among the current rows
				// and the database holds a stakeout record for it.
				var checkList = CreateCheckList(this.ViewList);
				if (IsDeletable(this.DataCenter, this.SelectedData, checkList) != null)
				{
					SelectItemData.AddMenuItem<PopupMenuItem>(Resources.StakeoutCoordListMenuItem_Delete, PopupMenuItem.Delete, ref retList);
				}

				return retList;
			}
		}

		/// <summary>削除可能か</summary>
		private static DbSoCoordItemInfo IsDeletable(DataCenter dataCenter, ViewObject selectedData, List<DbCheckCoordinate> coordinateDeletelList)
		{
			//ビュー
			var selectedItem = ConvertToCoordinateAllList(selectedData);
			// Returns the database record for the selected point, or null when there are no rows,
			// no selection or no record; PopupMenu only tests this for null.
			if (coordinateDeletelList != null && selectedItem != null)
			{
				var deletedItem = coordinateDeletelList.Find(input => input.CoordID == selectedItem.CoordBase.CoordID);
				if (deletedItem != null)
				{
					var dbCoordItem = DbSoCoordItemInfo.SearchDB(dataCenter.DBConnection, deletedItem.CoordID);
					return dbCoordItem;
				}
			}
			return null;
		}

		public override List<SelectItemData> OptionMenuDatas
		{
			get
			{
				var retList = new List<SelectItemData>();
				// Sort uses the base class's Settings value, while the two check items use this
				// class's own enum values 10 and 11.
				SelectItemData.AddMenuItem<BaseCoordSelectListView.OptionMenuItem>(Resources.CommonCaption_Sort, BaseCoordSelectListView.OptionMenuItem.Settings, ref retList);
				SelectItemData.AddMenuItem<StakeoutCoordPointSOSelectListView.OptionMenuItem>(Resources.CommonCaption_CheckAllON, StakeoutCoordPointSOSelectListView.OptionMenuItem.CheckAllON, ref retList);
				SelectItemData.AddMenuItem<StakeoutCoordPointSOSelectListView.OptionMenuItem>(Resources.CommonCaption_CheckAllOFF, StakeoutCoordPointSOSelectListView.OptionMenuItem.CheckAllOFF, ref retList);

				return retList;
			}
		}

		public bool ChangeCheckedState(ViewObject data)
		{
			var coordData = ConvertToCoordinateAllList(data);
			if (coordData != null)
			{
				// Passes the negation of the current state, so each call flips the row: a checked
				// row becomes unchecked and gets the matching icon. Only the view changes; DoWork
				// persists it.
				CoordSOInfo coordSoInfo = ConvertToCoordSOInfo(this.SoCoordItemInfoList, !coordData.Checked, coordData.CoordBase.CoordID);

				ChangeCheckedStateMain(this.UseStakeoutType, coordSoInfo, this.DataCenter.CoordinateControlList, this.StakeoutPrmIO, ref coordData, ref data);

				this.CheckChangedItem = ConvertToDbCheckCoordinate(coordData);
				return true;

			}
			return false;
		}

		private static void ChangeCheckedStateMain(Use_StakeoutType type, CoordSOInfo coordSOInfo, CoordinateControlList listAll, StakeoutPrmIO stakeoutPrmIO, ref CoordinateAllList coordData, ref ViewObject data)
		{
			// The icon is worked out even when data or coordData is null, but it is only applied
			// when both are present.
			var iconId = GetIconID(type, coordSOInfo, listAll, stakeoutPrmIO);
			if (data != null && coordData != null)
			{
				if (coordSOInfo != null)
				{
					coordData.Checked = coordSOInfo.Checked;
				}
				else
				{
					coordData.Checked = false;
				}

				if (data.SelectItemData != null)
				{
					// Puts coordData back into the row so later lookups through
					// ConvertToCoordinateAllList see the new Checked value.
					data.SelectItemData.Data = coordData;
				}

				data.Image = AppResources.GetImage(iconId);

			}

		}

		/// <summary>
		/// Returns null both when the row has no payload and when the payload is not a
		/// CoordinateAllList.
		/// </summary>
		private static CoordinateAllList ConvertToCoordinateAllList(BaseViewObject input)
		{
			if (input != null && input.SelectItemData != null && input.SelectItemData.Data != null)
			{
				return input.SelectItemData.Data as CoordinateAllList;
			}
			return null;
		}

		public void ChangeCheckAll(bool flag)
		{
			var viewList = this.ViewList;
			if (viewList != null)
			{
				for (int i = 0; i < viewList.Count; i++)
				{
					var item = viewList.Find(i);
					var coordData = ConvertToCoordinateAllList(item);
					if (coordData != null)
					{
						// The state passed here is overwritten by flag on the next line, so every
						// row ends with the same state whatever it had before.
						CoordSOInfo coordSoInfo = ConvertToCoordSOInfo(this.SoCoordItemInfoList, !coordData.Checked, coordData.CoordBase.CoordID);
						coordSoInfo.Checked = flag;
						var data = item as ViewObject;
						// Unlike ChangeCheckedState, this passes no coordinate control list into
						// the icon calculation.
						StakeoutCoordPointSOSelectListView.ChangeCheckedStateMain(this.UseStakeoutType, coordSoInfo, null, this.StakeoutPrmIO, ref coordData, ref data);
					}
				}
			}
		}

		/// <summary>表示中のストアデータ</summary>
		public List<DbCheckCoordinate> GetCheckList()
		{
			// A snapshot of CoordID, CoordValue and checked state for every row; it is null when
			// no row holds coordinate data.
			return StakeoutCoordPointSOSelectListView.CreateCheckList(this.ViewList);
		}

		/// <summary>表示中のストアデータ</summary>
		public void SetCheckList(List<DbCheckCoordinate> coordList)
		{
			var viewList = this.ViewList;
			if (viewList != null && coordList != null)
			{
				for (int i = 0; i < viewList.Count; i++)
				{
					var item = viewList.Find(i);
					var coordData = ConvertToCoordinateAllList(item);
					if (coordData != null)
					{
						// Rows whose CoordID is missing from coordList keep their current state.
						// When coordList repeats a CoordID, the first entry wins.
						var checkedTemp = coordList.Find(input => input.CoordID == coordData.CoordBase.CoordID);

						if (checkedTemp != null)
						{
							CoordSOInfo coordSoInfo = ConvertToCoordSOInfo(this.SoCoordItemInfoList, checkedTemp.IsChecked, coordData.CoordBase.CoordID);
							var data = item as ViewObject;
							StakeoutCoordPointSOSelectListView.ChangeCheckedStateMain(this.UseStakeoutType, coordSoInfo, null, this.StakeoutPrmIO, ref coordData, ref data);
						}
					}
				}
			}
		}

		/// <summary>
		/// Never returns null: it builds from the matching record when one exists, otherwise from
		/// an empty CoordSOInfo. In both cases Checked is replaced by check.
		/// </summary>
		private static CoordSOInfo ConvertToCoordSOInfo(List<DbSoCoordItemInfo> soCoordItemInfoList, bool check, int coordID)
		{
			if (soCoordItemInfoList != null)
			{
				var dbItem = soCoordItemInfoList.Find(input => input.CoordID == coordID);
				if (dbItem != null)
				{
					return new CoordSOInfo(dbItem) { Checked = check };
				}
			}
			return new CoordSOInfo() { Checked = check };
		}

		public async Task<bool> DeleteData()
		{
			var dataCenter = this.DataCenter;
			var selectedData = this.SelectedData;
			var selectedItem = selectedData.SelectItemData.Data as CoordinateAllList;
			var viewList = this.ViewList;
			if (viewList != null && selectedItem != null)
			{
				for (int i = 0; i < viewList.Count; i++)
				{
					var item = viewList.Find(i);
					var coordData = ConvertToCoordinateAllList(item);
					// Stops at the first row whose CoordID matches the selection. It returns false
					// if no row matches, the database has no record, or the user declines.
					if (coordData != null && selectedItem.CoordBase.CoordID == coordData.CoordBase.CoordID)
					{
						var dbItem = DbSoCoordItemInfo.SearchDB(dataCenter.DBConnection, selectedItem.CoordBase.CoordID);
						if (dbItem != null)
						{
							// The confirmation text differs for records flagged as measured.
							var resDialog = await MesBox.ShowQuestionAsync(dbItem.Measured ? Resources.StakeoutCoordListMessage_DeleteMeasuredItem : Resources.StakeoutCoordListMessage_DeleteItem);
							if (resDialog == true)
							{
								//観測偏差を削除
								var dbSoItem = this.SoCoordItemInfoList.Find(input => input.CoordID == selectedItem.CoordBase.CoordID);
								if (dbSoItem != null)
								{
									if (dbSoItem.SO_ID != null)
									{
										var coordSoItem = new CoordSOInfo(dbSoItem);
										// The coordinate stored under SO_ID is deleted only when
										// the point is measured but not recorded.
										if (coordSoItem.Measured && !coordSoItem.Recorded)
										{
											CoordinateControl.DeleteCoordinate(this.DataCenter, dbSoItem.SO_ID.Value);
										}
									}
								}


								// The stakeout record is deleted whatever happened to the SO_ID
								// coordinate. The list is then reloaded so the row text below no
								// longer finds the deleted record.
								DbSoCoordItemInfo.DeleteFromDB(dataCenter.DBConnection, selectedItem.CoordBase.CoordID);
								//削除処理後のItem
								this.SoCoordItemInfoList = DbSoCoordItemInfo.SearchDB(this.DataCenter.DBConnection, (string)null);

								// Captured before the reset on the next lines, so it keeps the
								// checked state the row had before deletion.
								this.CheckChangedItem = ConvertToDbCheckCoordinate(coordData);

								var data = item as ViewObject;

								// Null arguments reset the row to unchecked with the plain
								// CheckOff icon, the same as a point that never had a record.
								StakeoutCoordPointSOSelectListView.ChangeCheckedStateMain(this.UseStakeoutType, null, null, null, ref coordData, ref data);
								var prm = new CoordinateResources();

								data.TextSub = ToStringCoordinate(coordData, prm);


								return true;
							}
						}
					}

				}

			}
			return false;
		}

		/// <summary>
		/// Returns null rather than an empty list when no row converts.
		/// </summary>
		private static List<DbCheckCoordinate> CreateCheckList(List<BaseViewObject> viewList)
		{
			List<DbCheckCoordinate> coordList = null;
			if (viewList != null)
			{
				foreach (var item in viewList)
				{
					var coordData = ConvertToCoordinateAllList(item);
					if (coordData != null)
					{
						if (coordList == null) { coordList = new List<DbCheckCoordinate>(); }
						var tempCoord = ConvertToDbCheckCoordinate(coordData);
						coordList.Add(tempCoord);
					}
				}
			}
			return coordList;
		}

		static private DbCheckCoordinate ConvertToDbCheckCoordinate(CoordinateAllList coordData)
		{
			// Only CoordID and CoordValue are copied into the new DbCoordinate; the checked flag
			// goes into IsChecked.
			var retItem = new DbCheckCoordinate(new DbCoordinate() { CoordID = coordData.CoordBase.CoordID, CoordValue = coordData.CoordBase.CoordValue });
			retItem.IsChecked = coordData.Checked;
			return retItem;
		}

		// 表示中のビューから、チェック状態をDBに反映する
		public bool DoWork()
		{
			// Each row falls into exactly one list by its Checked value; a list is null when none
			// of the rows is in that state.
			var listOn = GetCoordList(true, this.ViewList);
			var listOff = GetCoordList(false, this.ViewList);
			return StakeoutCoordPointSOSelectListView.DoWork(this.DataCenter, listOn, listOff);
		}

		private static List<DbCheckCoordinate> GetCoordList(bool checkStatus, List<BaseViewObject> viewList)
		{
			List<DbCheckCoordinate> coordList = null;
			if (viewList != null)
			{
				foreach (var item in viewList)
				{
					var coordData = ConvertToCoordinateAllList(item);
					if (coordData != null)
					{
						if (coordData.Checked == checkStatus)
						{
							if (coordList == null) { coordList = new List<DbCheckCoordinate>(); }
							var tempCoord = ConvertToDbCheckCoordinate(coordData);
							coordList.Add(tempCoord);
						}
					}
				}
			}
			return coordList;
		}

		/// <summary>
		/// Checking a point with no stakeout record creates one through CoordSOInfo.CreateSOInfo.
		/// Unchecking a point with no record does nothing, so records are never created unchecked.
		/// Each existing record is updated one at a time. The method always returns true.
		/// </summary>
		internal static bool DoWork(DataCenter dataCenter, List<DbCheckCoordinate> onList, List<DbCheckCoordinate> offList)
		{
			var dbList = DbSoCoordItemInfo.SearchDB(dataCenter.DBConnection, (string)null);
			//DbList内データがチェックが入っていればONにし、入っていない場合はOFFにする
			if (onList != null)
			{
				foreach (var item in onList)
				{
					var dbItem = dbList?.Find(input => input.CoordID == item.CoordID);
					if (dbItem != null)
					{
						dbItem.Checked = true;
						dbItem.UpdateToDB(dataCenter.DBConnection);
					}
					else
					{
						CoordSOInfo.CreateSOInfo(dataCenter, item.CoordID);
					}
				}
			}
			if (offList != null)
			{
				foreach (var item in offList)
				{
					var dbItem = dbList?.Find(input => input.CoordID == item.CoordID);
					if (dbItem != null)
					{
						dbItem.Checked = false;
						dbItem.UpdateToDB(dataCenter.DBConnection);
					}
				}
			}
			// Reloads the shared coordinate control list, so the rest of the app sees the changes
			// written above.
			dataCenter.CoordinateControlList.GetListCoordSOFromDB(dataCenter.DBConnection);
			return true;

		}

		/// <summary>
		/// Wraps one item for the list-based calls; a null item gives null, not an empty list.
		/// </summary>
		internal static List<DbCheckCoordinate> GetCheckList(DbCheckCoordinate input)
		{
			if (input != null)
			{
				return new List<DbCheckCoordinate>() { input };
			}
			return null;
		}

		/// <summary>
		/// Example: a checked, measured point with error result false gives CheckOn_Red, while a
		/// null coordSOInfo gives CheckOff. A type that excludes the point's measured state also
		/// leaves CheckOff.
		/// </summary>
		static internal DrawableType GetIconID(Use_StakeoutType type, CoordSOInfo coordSOInfo, CoordinateControlList listAll, StakeoutPrmIO stakeoutPrmIO)
		{
			var iconID = DrawableType.CheckOff;

			if (coordSOInfo == null)
			{
				iconID = DrawableType.CheckOff;
			}
			else if (coordSOInfo.Checked)
			{
				if (coordSOInfo.Measured)
				{
					if (type == Use_StakeoutType.All || type == Use_StakeoutType.StakeoutPoint || type == Use_StakeoutType.StakeoutPointMeasured)
					{
						iconID = StakeoutCoordPointSOSelectListView.GetIconMeasured(StakeoutCoordPointSelectListView.CaldStakeoutError(coordSOInfo, listAll, stakeoutPrmIO), true);
					}
				}
				else
				{
					if (type == Use_StakeoutType.All || type == Use_StakeoutType.StakeoutPoint || type == Use_StakeoutType.StakeoutPointNotMeasured)
					{
						iconID = StakeoutCoordPointSOSelectListView.GetIconNotMeasured(coordSOInfo, true);
					}
				}
			}
			else
			{
				if (coordSOInfo.Measured)
				{
					if (type == Use_StakeoutType.All || type == Use_StakeoutType.StakeoutPoint || type == Use_StakeoutType.StakeoutPointMeasured)
					{
						iconID = StakeoutCoordPointSOSelectListView.GetIconMeasured(StakeoutCoordPointSelectListView.CaldStakeoutError(coordSOInfo, listAll, stakeoutPrmIO), false);
					}
				}
				else
				{
					if (type == Use_StakeoutType.All || type == Use_StakeoutType.StakeoutPoint || type == Use_StakeoutType.StakeoutPointNotMeasured)
					{
						iconID = StakeoutCoordPointSOSelectListView.GetIconNotMeasured(coordSOInfo, false);
					}
				}
			}
			return iconID;
		}

		/// <summary>
		/// Maps the error result three ways: null to the plain icon, false to Red, true to Green.
		/// check chooses between the On and Off families.
		/// </summary>
		private static DrawableType GetIconMeasured(bool? input, bool check)
		{
			if (check)
			{
				if (null == input)
				{
					return DrawableType.CheckOn;
				}
				else if (!input.Value)
				{
					return DrawableType.CheckOn_Red;
				}
				else
				{
					return DrawableType.CheckOn_Green;
				}
			}
			else
			{
				if (null == input)
				{
					return DrawableType.CheckOff;
				}
				else if (!input.Value)
				{
					return DrawableType.CheckOff_Red;
				}
				else
				{
					return DrawableType.CheckOff_Green;
				}
			}
		}

		/// <summary>
		/// A CoordID of zero or below, as with an empty CoordSOInfo, gets the plain icon; any
		/// positive CoordID gets the Black variant.
		/// </summary>
		private static DrawableType GetIconNotMeasured(CoordSOInfo coordSOInfo, bool check)
		{
			var iconOn = DrawableType.CheckOn_Black;
			var iconOff = DrawableType.CheckOff_Black;
			if (check)
			{
				if (coordSOInfo.CoordID <= 0)
				{
					return DrawableType.CheckOn;
				}
				else
				{
					return iconOn;
				}
			}
			else
			{
				if (coordSOInfo.CoordID <= 0)
				{
					return DrawableType.CheckOff;
				}
				else
				{
					return iconOff;
				}
			}
		}

	}
}
