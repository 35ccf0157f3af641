/*
 * Holds one SIMA element point: its number, a name kept without CR/LF at either end, its added
 * distance, an offset and an optional reference to a center point. The parameterless constructor
 * marks the number as -1 and both distances as Distance.DataEmpty. The other constructor stores
 * the given distance and leaves the name null when the name passed in is null or empty.
 */
using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// エレメントポイント格納用クラス
    /// </summary>
    public class SIMAElementPoint
    {
        #region Constructor/Destructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SIMAElementPoint()
        {
            m_pointName = null;
            PointNo = -1;
            // 加算距離
            AddDist = Distance.DataEmpty;
            Offset = Distance.DataEmpty;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pointName">[STRING]エレメント点名</param>
        /// <param name="pointNo">[INT]BIC番号</param>
        /// <param name="addDist">[DISTANCE]加算距離</param>
        public SIMAElementPoint(string pointName, int pointNo, Distance addDist)
        {
            if (!String.IsNullOrEmpty(pointName))
            {
                PointName = pointName;
            }
            PointNo = pointNo;
            AddDist = addDist;
            Offset = Distance.DataEmpty;
        }
        #endregion Constructor/Destructor

        #region Property

        /// <summary>
        /// BIC番号
        /// </summary>
        public int PointNo { get; set; }

        /// <summary>
        /// エレメント点名
        /// </summary>
        private string m_pointName;
        public string PointName {
            get
            {
                return m_pointName;
            }
            set
            {
                string trimStr = "\r\n";
                // Only carriage-return and line-feed characters are stripped from both ends;
                // spaces and tabs stay, so "P1 \r\n" becomes "P1 ".
                m_pointName = value.Trim(trimStr.ToCharArray());
            }
        }

        /// <summary>
        /// 加算距離
        /// </summary>
        public Distance AddDist { get; set; }

        /// <summary>
        /// 中心となるエレメントポイント（幅杭算出時に参照）
        /// </summary>
        public SIMAElementPoint CenterPoint { get; set; }

        /// <summary>
        /// Offset値
        /// </summary>
        public Distance Offset { get; set; }
        #endregion Property
    }
}
