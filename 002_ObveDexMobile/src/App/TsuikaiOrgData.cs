/*
 * Holds one original reading: right and left raw data ids, horizontal and vertical angles, and two
 * slope distances. The constructor calls Clear, so every new instance starts with zero ids and
 * DataEmpty values.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class TsuikaiOrgData
    {
        public TsuikaiOrgData()
        {
            Clear();
        }

        /// <summary>DbTk_RawData_TABLEのOrgDataIdR値を取得／設定します。</summary>
        public int OrgDataIdR { get; set; }
        /// <summary>DbTk_RawData_TABLE_LのOrgDataIdL値を取得／設定します。</summary>
        public int OrgDataIdL { get; set; }

        /// <summary>水平角を取得／設定します。</summary>
        public Angle HAngle{ get; set; }

        /// <summary>鉛直角を取得／設定します。</summary>
        public Angle VAngle { get; set; }

        /// <summary>斜距離１を取得／設定します。</summary>
        public Distance SDistance1 { get; set; }

        /// <summary>斜距離２を取得／設定します。</summary>
        public Distance SDistance2 { get; set; }

        /// <summary>
        /// データをクリアします。
        /// </summary>
        public void Clear()
        {
            // Resets both ids to 0, and the steps below set every angle and distance to DataEmpty,
            // which is the same state a new instance starts in.
            OrgDataIdR = 0;
            OrgDataIdL = 0;

            //角
            HAngle = Angle.DataEmpty;
            VAngle = Angle.DataEmpty;
            //距離
            SDistance1 = Distance.DataEmpty;
            SDistance2 = Distance.DataEmpty;
        }
    }
}
