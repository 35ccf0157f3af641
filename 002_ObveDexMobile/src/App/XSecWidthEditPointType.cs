using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭の計測点の種類（XMeasurePnt.PointType と比較する値）
    /// </summary>
    public enum XSecWidthEditPointType
    {
        /// <summary>BM（高さの基準にした水準点）</summary>
        BM = XMsrPointTypeT.BMPoint,
    }
}
