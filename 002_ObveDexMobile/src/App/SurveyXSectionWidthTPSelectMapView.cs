/*
 * Lets the user choose the backsight turning point by tapping it on the cross-section drawing
 * instead of in a list. It reuses the pole-management drawing view as its base. A tapped CAD point
 * is matched to a measured point through XSecCadDrawTool and kept only if it is in the same TP
 * list the list screen uses. The point is then applied with the list screen's SelectBackSight.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量 後視する TP を横断図から選ぶ画面
    /// </summary>
    public class SurveyXSectionWidthTPSelectMapView : SurveyXSectionWidthPoleManageView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSecData">横断幅杭測量の計測データ</param>
        public SurveyXSectionWidthTPSelectMapView(DataCenter dataCenter, XSecWidthData xSecData)
            : base(dataCenter, xSecData, false, false)
        {
            this.XSecData = xSecData;
        }

        private XSecWidthData XSecData { get; set; }

        public override void OnInitialzeView()
        {
            // Set after base.OnInitialzeView, so this title is the one left on the screen.
            base.OnInitialzeView();
            this.ViewTitle = Properties.Resources.SurveyXSectionWidth_TPSelect;
        }

        /// <summary>
        /// 横断図で選んだ TP を後視点にする
        /// </summary>
        /// <returns>器械が横断の外なら BS（BS の観測）、横断上なら TP（点種の入力）。TP でない点は Error</returns>
        public SurveyXSectionWidthStationBSView.InstrumentPageResult SetEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            if (entList != null && this.XSecData != null)
            {
                // The TP list is read once per tap, before the loop, and every tapped entity is
                // checked against it.
                List<XMeasurePnt> listTP = SurveyXSectionWidthTPSelectListView.GetTPList(this.XSecData);
                // Entities are tried in list order, and the first one that is a known TP is used.
                // Non-point entities and points that are not TPs are skipped.
                foreach (CadEntity entity in entList)
                {
                    CadPointEntity point = entity as CadPointEntity;
                    XSecMapData map = (point != null) ? this.XSecCadDrawTool.FindPoint(point) : null;
                    XMeasurePnt tp = (map != null) ? listTP.Find(p => p.XMeasurePntID == map.XMeasurePntID) : null;
                    if (tp != null)
                    {
                        var result = SurveyXSectionWidthTPSelectListView.SelectBackSight(this.XSecData, tp);
                        // Translates the list screen's results into this screen's: StationMeasure
                        // becomes BS, and ManualInput becomes TP.
                        return (result == SurveyXSectionWidthStationBSView.InstrumentPageResult.StationMeasure)
                            ? SurveyXSectionWidthStationBSView.InstrumentPageResult.BS
                            : SurveyXSectionWidthStationBSView.InstrumentPageResult.TP;
                    }
                }
            }
            return SurveyXSectionWidthStationBSView.InstrumentPageResult.Error;
        }
    }
}
