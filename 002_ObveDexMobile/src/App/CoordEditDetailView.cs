/*
 * Detail screen opened from the coordinate list. BaseDetailView asks GetData for one row index at
 * a time; GetData looks up that row in DataEditCoordDetailLogic.ViewList and fills the display
 * rows through CoordDetailTool.SetViewCoordDetail.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標一覧から開く座標の詳細画面
    /// 一覧に表示していた行（DataEditCoordDetailLogic.ViewList）を順に表示する。
    /// </summary>
    public class CoordEditDetailView : BaseDetailView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">DataEditCoordDetailLogic（一覧の行を保持）</param>
        public CoordEditDetailView(DataEditCoordDetailLogic data) : base(data.DataCenter, data)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.MainMenu_Job_Coordinate;
            this.LayoutType = LayoutType.Setting;
        }

        /// <summary>
        /// 一覧の index 行目の座標の詳細を取得する
        /// </summary>
        /// <param name="data">DataEditCoordDetailLogic</param>
        /// <param name="index">一覧の行</param>
        /// <param name="viewList">詳細の表示項目</param>
        /// <returns>行がある場合 true</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            DataEditCoordDetailLogic logicData = data as DataEditCoordDetailLogic;
            if (logicData != null)
            {
                // An index with no row makes GetData return false, and viewList is left as it was.
                BaseViewObject curData = Util.Find(logicData.ViewList, index);
                if (curData != null)
                {
                    // With a null viewList the row is still reported as present; only the filling
                    // step is skipped.
                    if (viewList != null)
                    {
                        viewList.Clear();
                        // Details are built in a separate list and then added after viewList is
                        // cleared, so the screen shows only this row's details.
                        List<BaseViewObject> tmpList = new List<BaseViewObject>();
                        CoordDetailTool coordDetailTool = new CoordDetailTool(data.DataCenter);
                        // The return value is ignored: a row without coordinate data leaves
                        // viewList empty, yet GetData still returns true.
                        coordDetailTool.SetViewCoordDetail(curData, ref tmpList);
                        viewList.AddRange(tmpList);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
