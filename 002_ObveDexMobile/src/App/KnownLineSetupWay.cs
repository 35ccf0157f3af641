using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 既知線による局設置の計算方法（StationSetupPrmIO.Station_SetupWay の値）
    /// </summary>
    public static class KnownLineSetupWay
    {
        /// <summary>
        /// 2 点の座標から交会で器械点を求める方法
        /// </summary>
        public const StationSetupPrmIO.Station_SetupWay Resection = StationSetupPrmIO.Station_SetupWay.Coordinate;
    }
}
