namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断（道路）観測中の標尺の追加・編集画面（データ編集の標尺の編集と共通）
    /// </summary>
    public class SurveyXSectionRoadDataEditPoleView : DataEditXSecRoadDataEditPoleView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSecRoadData">横断データ</param>
        public SurveyXSectionRoadDataEditPoleView(DataCenter dataCenter, XSecRoadData xSecRoadData)
            : base(dataCenter, xSecRoadData)
        {
        }
    }
}
