using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭の地図に描く点の種類
    /// </summary>
    public enum MapPointType
    {
        /// <summary>ポール（テープ計測の点）</summary>
        Pole = XMsrPointTypeT.PoleData,
    }
}
