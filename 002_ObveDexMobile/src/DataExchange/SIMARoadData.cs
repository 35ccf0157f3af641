/*
 * Holds one road of a SIMA file: group and serial numbers, name, road type, setup distances and
 * the ordered list of element blocks. Blocks are appended with AddToSectionList, and
 * GetCumulativeDist searches them by point name for an added distance. CompareByGroupNo orders
 * roads by group number and then serial number, with nulls first.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// 道路データ格納用クラス
    /// </summary>
    public class SIMARoadData
    {
        #region enum

        /// <summary>
        /// 道路種別列挙
        /// </summary>
        public enum RoadType
        {
            IP_LINE = 0,            // IPライン
            MAIN_LINE,              // メイン線
            CENTER_LINE,            // センター線
            WIDTH_PALING_LINE_LEFT, // 幅杭左側道路線
            WIDTH_PALING_LINE_RIGHT // 幅杭右側道路線
        }
        #endregion enum

        #region Constructor/Destructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="groupNo">グループ番号</param>
        /// <param name="roadNo">道路通し番号</param>
        /// <param name="roadName">道路名</param>
        /// <param name="roadType">道路種別</param>
        public SIMARoadData(int groupNo, int roadNo, string roadName, RoadType roadType)
        {
            SectionList = new List<SIMAElementSection>();
            GroupNo = groupNo;
            Name = roadName;
            No = roadNo;
            Type = roadType;
            StartAddDist = Distance.DataEmpty;
            StationPitch = Distance.DataEmpty;
            MiddlePitch = Distance.DataEmpty;
        }
        #endregion Constructor/Destructor

        #region Property
        /// <summary>
        /// グループ番号
        /// </summary>
        public int GroupNo { get; set; }

        /// <summary>
        /// 道路名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 道路通し番号
        /// </summary>
        public int No { get; set; }

        /// <summary>
        /// 道路種別
        /// </summary>
        public SIMARoadData.RoadType Type { get; set; }

        /// <summary>
        /// 開始点加算距離
        /// </summary>
        public Distance StartAddDist { get; set; }

        /// <summary>
        /// 側点間隔
        /// </summary>
        public Distance StationPitch { get; set; }

        /// <summary>
        /// 中線ポイント間隔
        /// </summary>
        public Distance MiddlePitch { get; set; }

        /// <summary>
        /// セクションリスト
        /// </summary>
        public List<SIMAElementSection> SectionList { get; set; }
        #endregion Property

        #region Method
        /// <summary>
        /// エレメントリストにエレメントを追加
        /// </summary>
        /// <param name="section">[SIMAElementSection]エレメントブロック</param>
        public void AddToSectionList(SIMAElementSection section)
        {
            if (section != null)
            {
                // Recreates the list if a caller set the public property to null; a null section
                // is ignored without any signal.
                if (SectionList == null)
                {
                    SectionList = new List<SIMAElementSection>();
                }
                SectionList.Add(section);
            }
        }

        /// <summary>
        /// 加算距離取得
        /// </summary>
        /// <param name="searchPoint">[SIMAElementPoint]検索ポイント</param>
        /// <returns>距離</returns>
        public Distance GetCumulativeDist(SIMAElementPoint searchPoint)
        {
            if (SectionList != null && searchPoint != null)
            {
                // Sections and their points are walked in stored order and the first point with an
                // equal name and a set AddDist wins, so a same-named point whose distance is still
                // DataEmpty is skipped in favour of a later one.
                foreach (SIMAElementSection item in SectionList)
                {
                    foreach (SIMAElementPoint point in item.ElementPntList)
                    {
                        if ((point.PointName == searchPoint.PointName) && (point.AddDist != Distance.DataEmpty))
                        {
                            return point.AddDist;
                        }
                    }
                }
            }
            // DataEmpty is also returned when SectionList or searchPoint is null, or when no point
            // matches.
            return Distance.DataEmpty;
        }

        #endregion Method


        /// <summary>
        /// グループ番号+道路番号で昇順
        /// </summary>
        public static int CompareByGroupNo(SIMARoadData lhs, SIMARoadData rhs)
        {
            // Null sorts before any road, and two nulls compare equal.
            if (lhs == null)
            {
                if (rhs != null) { return -1; }
                return 0;
            }
            if (rhs == null) { return 1; }
            // グループ番号が小さければ小さい値
            if (lhs.GroupNo < rhs.GroupNo) { return -1; }
            // Group number decides first and the serial number breaks ties: group 1 with number 3
            // sorts after group 1 with number 2 but before group 2 with number 1.
            if (lhs.GroupNo > rhs.GroupNo) { return 1; }
            // 道路通し番号が小さければ小さい値
            if (lhs.No < rhs.No) { return -1; }
            if (lhs.No > rhs.No) { return 1; }
            return 0;
        }
    }
}
