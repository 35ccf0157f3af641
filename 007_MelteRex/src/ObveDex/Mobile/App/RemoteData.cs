namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 遠隔観測（REM/RDM）のデータクラスです。観測方法と観測の種類を保持します。
    /// </summary>
    public class RemoteData : BaseLogicData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public RemoteData(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        /// <summary>
        /// 遠隔観測方法
        /// </summary>
        public RemoteSurvey RemoteSurvey { get; set; }

        /// <summary>
        /// 観測方法のタイプ
        /// </summary>
        public RemoteWay RemoteWay { get; set; }
    }
}
