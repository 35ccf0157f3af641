/*
 * List screen for the division points. The base view first builds its coordinate list, then the
 * shared corner-point helper rebuilds it from the logic's StakeoutInfos. The per-row coordinate
 * text is left empty.
 */
using System;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出寸する座標一覧画面
    /// </summary>
    public class StakeoutDivisionPointSelectListView : BaseCoordSelectListView
    {
        /// <summary>
        /// 杭打ち等分割データ
        /// </summary>
        private BaseStakeoutDivisionLogic Data { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        public StakeoutDivisionPointSelectListView(DataCenter dataCenter, BaseStakeoutDivisionLogic data) : base(dataCenter)
        {
            Data = data;

            SearchPointType = CoordSelectModule.Type.AllPoint;
        }

        /// <summary>
        /// 初期化を行う。
        /// </summary>
        public override void OnInitialzeView()
        {
            base.OnInitialzeView();

            // A property cannot be passed by ref, so the list goes through a local and is written
            // back only when the helper returns true.
            var list = ViewList;
            if (StakeoutCornerPointSelectListView.ReinitializeListViewMain(Data.StakeoutInfos, ref list))
            {
                ViewList = list;
            }
        }

        /// <summary>
        /// 座標を文字列化する
        /// </summary>
        /// <param name="item"></param>
        /// <param name="prm"></param>
        /// <returns></returns>
        protected override string ToStringCoordinate(CoordinateAllList item, CoordinateResources prm)
        {
            // Returns an empty string for every item, so rows get no coordinate text from this
            // method.
            return string.Empty;
        }
    }
}
