/*
 * Lists the turning points (TPs) recorded for the current cross section, so the user can choose
 * one as the backsight. OnInitialzeView builds the list through GetTPList and adds one menu item
 * per TP, with the TP's list index as the item's data. DoWork turns a chosen index back into the
 * point and hands it to SelectBackSight. Both static helpers are internal, and the map-based
 * selection screen calls them too.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量 後視する TP を一覧から選ぶ画面
    /// </summary>
    public class SurveyXSectionWidthTPSelectListView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSecData">横断幅杭測量の計測データ</param>
        public SurveyXSectionWidthTPSelectListView(DataCenter dataCenter, XSecWidthData xSecData)
        {
            this.DataCenter = dataCenter;
            this.XSecData = xSecData;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.SubMenu;
            this.ViewTitle = Properties.Resources.SurveyXSectionWidth_TPSelect;
            this.ListTP = new List<XMeasurePnt>();
        }

        private DataCenter DataCenter { get; set; }

        private XSecWidthData XSecData { get; set; }

        /// <summary>
        /// 測点の TP（一覧の順）
        /// </summary>
        public List<XMeasurePnt> ListTP { get; private set; }

        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            list.Clear();
            // ListTP is kept so that the index stored in each menu item maps back to the same
            // point in DoWork. The list must stay unchanged between building the menu and calling
            // DoWork.
            this.ListTP = GetTPList(this.XSecData);
            for (int i = 0; i < this.ListTP.Count; i++)
            {
                ListTool.AddMenuItem<int>(DrawableType.PointGreen, XSecWidthCalc.GetTPName(this.ListTP[i]), i, ref list);
            }
        }

        /// <summary>
        /// 測点の TP（BS 以外の TP の点）
        /// </summary>
        internal static List<XMeasurePnt> GetTPList(XSecWidthData data)
        {
            // Missing data gives an empty list, so callers can count and index the result without
            // a null check.
            if (data == null)
            {
                return new List<XMeasurePnt>();
            }
            List<XMeasurePnt> all = data.XMeasureControl.GetXMeasurePntListFromDB(data.XMeasurePnts.XMeasurePntsID);
            // Keeps points that are not already the backsight and that have the TPPoint bit set in
            // their point-type flags. A null database result also yields an empty list instead of
            // null.
            return (all != null) ? all.FindAll(p => !p.BackSight && (p.PointType & XMsrPointTypeT.TPPoint) != 0) : new List<XMeasurePnt>();
        }

        /// <summary>
        /// 選んだ TP を後視点にする
        /// </summary>
        /// <param name="index">一覧の位置</param>
        /// <returns>器械が横断の外なら BS の観測、横断上なら据付を記録して点種の入力</returns>
        public SurveyXSectionWidthStationBSView.InstrumentPageResult DoWork(int index)
        {
            // An index outside the list, for example -1 when nothing is selected, returns Error
            // instead of throwing.
            if (index < 0 || index >= this.ListTP.Count)
            {
                return SurveyXSectionWidthStationBSView.InstrumentPageResult.Error;
            }
            return SelectBackSight(this.XSecData, this.ListTP[index]);
        }

        /// <summary>
        /// 計測点を後視点（BS）にする。器械が横断の外なら BS の観測へ、横断上ならその点の上の据付を記録します。
        /// </summary>
        internal static SurveyXSectionWidthStationBSView.InstrumentPageResult SelectBackSight(XSecWidthData data, XMeasurePnt pnt)
        {
            // Builds a turning-point backsight whose parent ID and own ID are both the chosen
            // point's ID, and uses the point's stake length as the stake height.
            BSPointData bs = new BSPointData();
            bs.XSectionBSPoint = XSectionBSPoint.TurningPoint;
            bs.ParentID = pnt.XMeasurePntID;
            bs.XMeasurePntID = pnt.XMeasurePntID;
            bs.PointType = pnt.PointType;
            bs.TPNumber = pnt.TPNumber;
            bs.HeightStake = (Distance)pnt.StakeLen;
            // The backsight is set up and the measurement state updated before the branch, so both
            // outcomes continue from the new backsight.
            data.InitXMeasurePntBS(bs);
            data.SetMsrState();
            // When the instrument is off the cross section, the backsight still has to be
            // observed. Otherwise MeasureAngle_XSection is called and the flow moves on to manual
            // input.
            if (data.InstrumentPosition == InstrumentPosition.Other)
            {
                return SurveyXSectionWidthStationBSView.InstrumentPageResult.StationMeasure;
            }
            data.MeasureAngle_XSection();
            return SurveyXSectionWidthStationBSView.InstrumentPageResult.ManualInput;
        }
    }
}
