namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本観測のオフセット観測（角度・距離・テープ・ターゲット高・円柱の補正）で、画面の間で受け渡すデータ。
    /// 基準の観測を TSRawData1、続く観測を TSRawData2、TSRawData3 に持ちます。
    /// </summary>
    public class BasicMeasureOffsetLogic
    {
        /// <summary>
        /// オフセット観測の種類。観測データ（TSRawData.Offset.OffsetType）に記録する値です。
        /// Work は通常の観測（DbOffset.OffsetTypes.BASE と同じ 0）です。
        /// </summary>
        public enum OffsetType
        {
            /// <summary>
            /// 通常の観測（オフセットなし）
            /// </summary>
            Work = 0,
            /// <summary>
            /// 角度補正
            /// </summary>
            Angle,
            /// <summary>
            /// 水平距離補正
            /// </summary>
            HD,
            /// <summary>
            /// 斜距離補正
            /// </summary>
            SD,
            /// <summary>
            /// テープ補正
            /// </summary>
            Tape,
            /// <summary>
            /// ターゲット高補正
            /// </summary>
            Target,
            /// <summary>
            /// 円柱（中心を視準した面と片側の縁の 2 観測）
            /// </summary>
            CylinderNormal,
            /// <summary>
            /// 円柱（面と左右の縁の 3 観測）
            /// </summary>
            CylinderDetail,
            /// <summary>
            /// 円柱・器械から（記録は CylinderNormal）
            /// </summary>
            CylinderTS = CylinderNormal,
            /// <summary>
            /// 円柱・斜面（記録は CylinderDetail）
            /// </summary>
            CylinderSlope = CylinderDetail,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public BasicMeasureOffsetLogic(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            BasicMeasureOffsetType = OffsetType.Work;
            TSRawData1 = new TSRawData();
            TSRawData2 = new TSRawData();
            TSRawData3 = new TSRawData();
        }

        /// <summary>
        /// データセンター
        /// </summary>
        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// オフセット観測の種類
        /// </summary>
        public OffsetType BasicMeasureOffsetType { get; set; }

        /// <summary>
        /// 基準の観測
        /// </summary>
        public TSRawData TSRawData1 { get; private set; }

        /// <summary>
        /// 2 回目の観測
        /// </summary>
        public TSRawData TSRawData2 { get; private set; }

        /// <summary>
        /// 3 回目の観測
        /// </summary>
        public TSRawData TSRawData3 { get; private set; }
    }
}
