/*
 * Shows the division points held in a BaseStakeoutDivisionLogic as a checkable list and returns
 * the coordinates of the checked ones. ChangeCheckedState flips an item's Checked flag and then
 * calls OnInitialzeView. OnInitialzeView rebuilds every row from Data.StakeoutInfos, so the check
 * image follows the flag. IsOKEnabled and DoWork read the same Checked flags, so they see a toggle
 * as soon as it is made.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public class CogoDivisionPointsSelectListView : BaseView
	{
		private BaseStakeoutDivisionLogic Data { get; set; }

		public CogoDivisionPointsSelectListView(BaseStakeoutDivisionLogic data)
		{
			this.Data = data;

			ViewTitle = Properties.Resources.MainMenu_Cogo_Division;
		}

		/// <summary>
		/// チェックの状態を切り替える
		/// </summary>
		/// <param name="item">選択箇所</param>
		/// <returns>true：状態切り替え false：状態変更なし</returns>
		public bool ChangeCheckedState(ViewObject item)
		{
			if (item != null && this.Data != null && this.Data.StakeoutInfos != null) {
				StakeoutInfo divPointItem = item.SelectItemData.Data as StakeoutInfo;
				if (divPointItem != null) {
					//Logic用を切り替え
					divPointItem.Checked = !divPointItem.Checked;

					// Find compares references, so a row built from this same list matches its own
					// StakeoutInfo, and the copy below keeps the two flags in step.
					StakeoutInfo dataItem = this.Data.StakeoutInfos.Find(delegate(StakeoutInfo input) {
							return input == divPointItem;
					});
					if (dataItem != null) {
						dataItem.Checked = divPointItem.Checked;
					}

					//リストの表示画像を切り替える意味で初期化
					OnInitialzeView();
					return true;
				}
			}

			return false;
		}

		public override void OnInitialzeView()
		{
			List<BaseViewObject> viewList = ViewList;
			// ReinitializeListViewMain may create the list through ref, so the result is written
			// back. When it returns false because there are no StakeoutInfos, ViewList is left as
			// it was.
			if (ReinitializeListViewMain(this.Data.StakeoutInfos, ref viewList)) {
				ViewList = viewList;
			}
		}

		private static bool ReinitializeListViewMain(List<StakeoutInfo> pointList, ref List<BaseViewObject> list)
		{
			if (pointList != null) {
				if (list == null) {
					list = new List<BaseViewObject>();
				}

				list.Clear();

				

				CoordinateResources r = new CoordinateResources();

				// Null entries get no row. Each row keeps its StakeoutInfo through SetData, and
				// ChangeCheckedState reads it back from there.
				foreach (StakeoutInfo s in pointList) {
					if (s != null) {
						ViewObject viewObj = new ViewObject();
						viewObj.SetData(s, string.Empty);

						viewObj.TextMain = s.TargetCoordinate.PointName;
						viewObj.TextSub = ListTool.GetStringCoordinate(s.TargetCoordinate.Coordinate, r);

						viewObj.ViewControlType = ViewControlType.ListView;

						viewObj.Image = s.Checked ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);

						list.Add(viewObj);
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// チェックされているデータの取得
		/// </summary>
		/// <returns>チェックされている比例配分点リスト　null：なしの場合</returns>
		public List<SurveyCoordinate> DoWork()
		{
			List<SurveyCoordinate> retList = null;

			BaseStakeoutDivisionLogic divData = this.Data;
			if (divData != null && divData.StakeoutInfos != null) {
				//チェックの部分のみを保存
				foreach (StakeoutInfo p in divData.StakeoutInfos) {
					// The list is created at the first entry, before the check test. No infos, or
					// an empty list, gives null; infos with none checked give an empty list.
					if (retList == null) {
						retList = new List<SurveyCoordinate>();
					}

					if (p.Checked == true) {
						retList.Add(p.TargetCoordinate);
					}
				}
			}

			return retList;
		}

		/// <summary>
		/// OKボタンの押下可否
		/// </summary>
		public bool IsOKEnabled {
			get {
				if (Data != null && Data.StakeoutInfos != null) {
					return Data.StakeoutInfos.Exists(delegate(StakeoutInfo input) {
						return input.Checked;
					});
				}

				return false;
			}
		}
	}
}
