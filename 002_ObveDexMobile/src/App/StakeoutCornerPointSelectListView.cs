/*
 * Lists the stakeout points of a StakeoutCornerLogic so one can be picked. OnInitialzeView hands
 * the logic's StakeoutInfos to ReinitializeListViewMain. That method reads the stakeout parameters
 * once and turns each non-null StakeoutInfo into a ViewObject through StakeoutInfoToViewObject.
 * Each row shows the target point name, its coordinate text (with a second difference line once
 * measured) and a status icon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 逆打ち計算での計算点選択
    /// [座標選択] > [リスト表示]
    /// </summary>
    public class StakeoutCornerPointSelectListView : BaseCoordSelectListView
    {
        /// <summary>
        /// 逆打ち計算。
        /// </summary>
        private StakeoutCornerLogic Data { get; set; }

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data"></param>
        public StakeoutCornerPointSelectListView(DataCenter dataCenter, StakeoutCornerLogic data)
            : base(dataCenter)
        {
            this.Data = data;
            this.SearchPointType = CoordSelectModule.Type.AllPoint;
        }

        #endregion

        #region OnInitialzeView

        /// <summary>
        /// リスト初期化。
        /// </summary>
        public override void OnInitialzeView()
        {
            // ViewList is a property and cannot be passed by ref, so it goes through a local that
            // is assigned back only when ReinitializeListViewMain returns true.
            var localViewList = this.ViewList;
            if (ReinitializeListViewMain(this.Data.StakeoutInfos, ref localViewList))
            {
                this.ViewList = localViewList;
            }
        }

        /// <summary>
        /// リスト初期化。
        /// </summary>
        /// <param name="stakeoutInfos"></param>
        /// <param name="viewList"></param>
        /// <returns>初期化true/失敗false</returns>
        internal static bool ReinitializeListViewMain(List<StakeoutInfo> stakeoutInfos, ref List<BaseViewObject> viewList)
        {
            // The list is emptied before anything else, even when stakeoutInfos is null and the
            // method returns false.
            if (viewList != null)
            {
                viewList.Clear();
            }
            if (stakeoutInfos != null)
            {
                var prm = new CoordinateResources();
                var stakeoutPrmIO = new StakeoutPrmIO();
                // Parameters are read once and shared by every item, so all rows judge their
                // status against the same settings.
                stakeoutPrmIO.Read();
                foreach (var item in stakeoutInfos)
                {
                    var viewObject = StakeoutInfoToViewObject(item, prm, stakeoutPrmIO);
                    // Null entries give a null ViewObject and are skipped, so the list can be
                    // shorter than stakeoutInfos.
                    if (viewObject != null)
                    {
                        viewList.Add(viewObject);
                    }
                }
                // An empty stakeoutInfos still returns true and leaves viewList empty; only a null
                // stakeoutInfos returns false.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 計算点リストビューの作成。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="prm"></param>
        /// <param name="stakeoutPrmIO"></param>
        /// <returns></returns>
        internal static ViewObject StakeoutInfoToViewObject(StakeoutInfo item, CoordinateResources prm, StakeoutPrmIO stakeoutPrmIO)
        {
            ViewObject viewObject = null;
            if (item != null)
            {
                viewObject = new ViewObject();
                viewObject.SetData(item, string.Empty);
                viewObject.TextMain = item.TargetCoordinate.PointName;
                viewObject.TextSub = ToStringCoordinate(item, prm);
                viewObject.ViewControlType = ViewControlType.ListView;
                // The icon follows the status worked out from the item and the stored parameters,
                // the same status-to-icon mapping the map view uses.
                var drawnableType = StakeoutTools.GetIconOn(StakeoutTools.GetStakeoutStatus(item, stakeoutPrmIO));
                viewObject.Image = AppResources.GetImage(drawnableType);
            }
            return viewObject;
        }

        /// <summary>
        /// 座標を取得する。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="prm"></param>
        /// <returns></returns>
        private static string ToStringCoordinate(StakeoutInfo item, CoordinateResources prm)
        {
            var str = ListTool.GetStringCoordinate(item.TargetCoordinate.Coordinate, prm);
            // Unmeasured items show the target coordinate alone.
            if (StakeoutTools.IsMeasured(item.RawData) == true)
            {
                //【座標リスト】,【計算点選択】画面と同じく座標リストに設計値と計測値の差の表示をする
                var s = ListTool.GetStringCoordinateDiff(item.CalcDiffCoordinate(), prm);
                // Joining with CR LF makes a two-line sub-text: target coordinate first,
                // difference second.
                str = string.Format("{0}\r\n{1}", str, s);
            }
            return str;
        }

        /// <summary>
        /// 座標を取得する。
        /// </summary>
        /// <param name="item"></param>
        /// <param name="prm"></param>
        /// <returns></returns>
        protected override string ToStringCoordinate(BaseCoordSelectListView.CoordinateAllList item, CoordinateResources prm)
        {
            // Rows here are built by the static ToStringCoordinate overload, so this base-class
            // hook returns an empty string.
            return string.Empty;
        }
        #endregion

    }
}
