using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標杭打ちの状態（杭打ち対象にチェックしたか、観測したか、観測座標を記録したか）。
    /// DB の杭打ち情報（DbSoCoordItemInfo）から作ります。
    /// </summary>
    public class CoordSOInfo
    {
        /// <summary>
        /// コンストラクタ（杭打ち情報なし）
        /// </summary>
        public CoordSOInfo()
        {
        }

        /// <summary>
        /// DB の杭打ち情報から作成する（null の場合は杭打ち情報なし）
        /// </summary>
        public CoordSOInfo(DbSoCoordItemInfo input)
        {
            if (input != null)
            {
                this.CoordID = input.CoordID;
                this.SO_ID = input.SO_ID;
                this.Checked = input.Checked;
                this.Measured = input.Measured;
                // The measured point is kept hidden (InvisiblePoint) until it is recorded.
                this.Recorded = input.Measured && ((input.Attributes & PointTypeT.InvisiblePoint) == 0);
            }
        }

        /// <summary>杭打ちする座標の ID</summary>
        public int CoordID { get; set; }

        /// <summary>杭打ちで観測した座標の ID（観測していない場合は null）</summary>
        public int? SO_ID { get; set; }

        /// <summary>杭打ち対象にチェックしたかどうか</summary>
        public bool Checked { get; set; }

        /// <summary>観測したかどうか</summary>
        public bool Measured { get; set; }

        /// <summary>観測した座標を記録したかどうか</summary>
        public bool Recorded { get; set; }

        /// <summary>
        /// 座標を杭打ち対象（チェックあり、未観測）として DB に登録する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="coordID">座標 ID</param>
        /// <returns>登録した杭打ち情報</returns>
        public static CoordSOInfo CreateSOInfo(DataCenter dataCenter, int coordID)
        {
            DbSoCoordItemInfo item = new DbSoCoordItemInfo();
            item.CoordID = coordID;
            item.Checked = true;
            item.Measured = false;
            item.AddToDB(dataCenter.DBConnection);
            return new CoordSOInfo(item);
        }
    }
}
