/*
 * Shows read-only details of the curve given by the curve-offset input. On each initialisation it
 * reruns the offset calculation with zero extension, width and height. It then lists the start,
 * end and center coordinates as N and E rows, the radius, the arc length and the two HA values.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 曲線オフセットの確認画面（詳細）：入力から決まる曲線の要素を一覧表示します
    /// </summary>
    public class StakeoutCurveOffsetDetailListView : BaseView
    {
        private StakeoutCurveOffsetLogic Data { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">曲線オフセットのデータ</param>
        public StakeoutCurveOffsetDetailListView(StakeoutCurveOffsetLogic data)
        {
            Data = data;
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;
            ViewTitle = Properties.Resources.CommonItem_Detail;
        }

        /// <summary>
        /// 初期化：基準の曲線（延長・幅・高さ 0）を計算し、その要素を表示します
        /// </summary>
        public override void OnInitialzeView()
        {
            // Cleared first, so repeated initialisation starts from an empty list; with null data
            // the screen stays empty.
            ViewList.Clear();
            var data = Data;
            if (data == null)
            {
                return;
            }
            // Passed by ref, so the result is read from data after the call.
            BasicCalc2D.Status status = StakeoutOffsetPrmView.CalcStakeOutCurveOffsetMain(ref data, Distance.Zero, Distance.Zero, Distance.Zero);
            // Both General and ErrorHearPin count as usable; any other status shows a warning and
            // leaves the list empty.
            if (status != BasicCalc2D.Status.General && status != BasicCalc2D.Status.ErrorHearPin)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return;
            }
            CurveOffsetResult result = data.CurveOffsetResult;
            AddCoord(Properties.Resources.CommonDetail_StartPoint, result.CoordP1);
            AddCoord(Properties.Resources.CommonDetail_EndPoint, result.CoordP2);
            AddCoord(Properties.Resources.CommonDetail_CenterCoord, result.CoordP0);
            Add(Properties.Resources.CommonRoad_Radius, result.Radius);
            Add(Properties.Resources.RoadManagerRoad_CurveLength, result.ArcLength);
            Add(string.Format(Properties.Resources.StakeoutOffset_HA_X, 1), result.HA1);
            Add(string.Format(Properties.Resources.StakeoutOffset_HA_X, 2), result.HA2);
        }

        /// <summary>
        /// Each coordinate becomes two rows, labelled with the point name plus N and E.
        /// </summary>
        private void AddCoord(string text, Coordinate coord)
        {
            Add(text + " " + Properties.Resources.CommonCoordinate_N, coord.N);
            Add(text + " " + Properties.Resources.CommonCoordinate_E, coord.E);
        }

        /// <summary>
        /// The two overloads differ only in row type; every row is read-only.
        /// </summary>
        private void Add(string textMain, Distance value)
        {
            var view = new ViewDistance(value);
            view.TextMain = textMain;
            view.ReadOnly = true;
            ViewList.Add(view);
        }

        private void Add(string textMain, Angle value)
        {
            var view = new ViewAngle(value);
            view.TextMain = textMain;
            view.ReadOnly = true;
            ViewList.Add(view);
        }
    }
}
