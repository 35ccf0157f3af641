/*
 * Reads a cross-section station's centre height from its stored table row. The isGround flag picks
 * the ground height (HeightCenter) or the entered reference height (HeightInput). A missing
 * connection, station or row gives Distance.DataEmpty instead of an error.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA横断出力の共通処理
    /// </summary>
    internal static class SIMACrossTool
    {
        /// <summary>
        /// 測点の中心高を取得する
        /// </summary>
        /// <param name="dbConnection">DB接続</param>
        /// <param name="xmeasurePnts">測点</param>
        /// <param name="isGround">true：中心の地盤高、false：入力した基準高</param>
        /// <returns>高さ(未登録の場合はDataEmpty)</returns>
        public static Distance GetCenterHeight(DBConnection dbConnection, DbXMeasurePnts xmeasurePnts, bool isGround)
        {
            if (dbConnection == null || xmeasurePnts == null)
            {
                return Distance.DataEmpty;
            }
            DBManager.Tables.TblXMeasurePnts tbl = DBManager.Tables.TblXMeasurePnts.ReadFromDB(dbConnection, xmeasurePnts.XMeasurePntsID);
            if (tbl == null)
            {
                return Distance.DataEmpty;
            }
            return isGround ? tbl.HeightCenter : tbl.HeightInput;
        }
    }
}
