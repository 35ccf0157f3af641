/*
 * Shows the pole management screen for road cross-section observation. It reuses the road
 * cross-section map view from data editing and gives it its own title. IsOK checks that a cross
 * section is present before a pole can be added.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断（道路）観測中の標尺の管理画面。横断図で標尺を選び、編集・削除・追加します。
    /// </summary>
    public class SurveyXSectionRoadPoleManagerView : DataEditXSecRoadDataManagerMapView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSecRoadData">横断データ</param>
        public SurveyXSectionRoadPoleManagerView(DataCenter dataCenter, XSecRoadData xSecRoadData)
            : base(dataCenter, xSecRoadData)
        {
            this.ViewTitle = Properties.Resources.SurveyXSectionWidth_PoleManage;
        }

        /// <summary>
        /// 標尺を追加できるか（横断面がある）
        /// </summary>
        public bool IsOK()
        {
            // With no cross section it warns the user and returns false; otherwise it returns
            // true.
            if (this.XSection == null)
            {
                Common.MesBox.ShowWarning(Properties.Resources.CommonMessage_NoXSectionData);
                return false;
            }
            return true;
        }
    }
}
