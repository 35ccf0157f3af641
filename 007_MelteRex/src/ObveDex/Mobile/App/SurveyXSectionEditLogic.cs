namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 路線座標 横断（幅員）の観測・編集画面の制御クラスです。
    /// 編集中の横断データと測点管理データ、画面の表示方法を保持します。
    /// </summary>
    public class SurveyXSectionEditLogic
    {
        /// <summary>
        /// 横断画面の表示方法
        /// </summary>
        public enum SurveyXSectionDisplayType
        {
            None,
            Normal,
            FullScreen,
            DataEdit,
            ExecutionWDH,
            ExecutionWDHAdd,
            ManagerEdit,
            Result,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public SurveyXSectionEditLogic(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            this.XSecData = new XSecWidthData(dataCenter);
            this.XSecManageData = new XSecWidthManageData(dataCenter);
            this.XSectionDisplayType = SurveyXSectionDisplayType.None;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 観測中の横断データ
        /// </summary>
        public XSecWidthData XSecData { get; private set; }

        /// <summary>
        /// 測点の追加・編集の管理データ
        /// </summary>
        public XSecWidthManageData XSecManageData { get; private set; }

        /// <summary>
        /// 横断画面の表示方法
        /// </summary>
        public SurveyXSectionDisplayType XSectionDisplayType { get; set; }

        /// <summary>
        /// 測点の追加か編集かを設定します。
        /// </summary>
        public void SetXSectionManageType(XSectionManageType type)
        {
            this.XSecManageData.XSectionManageType = type;
        }
    }
}
