/*
 * Exposes a cross-section measurement-point record as public properties. Each property reads and
 * writes through m_measurePnt, which the constructor creates fresh and which assembly code can
 * replace through DbXMeasurePnt. XMeasurePntID is read-only, and the other properties are writable
 * pass-throughs.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断計測クラス
    /// </summary>
    public class XMeasurePnt
    {
        /// <summary>
        /// DB用情報
        /// </summary>
        private ObveDex.Mobile.DBManager.DbXMeasurePnt m_measurePnt;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public XMeasurePnt()
        {
            // Gives the properties a backing record from the start.
            m_measurePnt = new ObveDex.Mobile.DBManager.DbXMeasurePnt();
        }
        internal ObveDex.Mobile.DBManager.DbXMeasurePnt DbXMeasurePnt
        {
            get { return m_measurePnt; }
            // Replacing the record changes what every property reads and writes. A null record
            // makes every property access throw.
            set { m_measurePnt = value; }
        }
        /// <summary>
        /// 主キー
        /// </summary>
        public int XMeasurePntID { get { return m_measurePnt.XMeasurePntID; } }
        /// <summary>
        /// XMeasurePntsテーブルのキー
        /// </summary>
        public int XMeasurePntsID 
        { 
            get { return m_measurePnt.XMeasurePntsID; } 
            set { m_measurePnt.XMeasurePntsID = value; } 
        }
        /// <summary>
        /// 親のXMPnts
        /// </summary>
        public int? ParentID 
        { 
            // ParentID, TSRawID and GPSRawID are nullable ints and pass null through unchanged.
            get { return m_measurePnt.ParentID; } 
            set { m_measurePnt.ParentID = value; } 
        }
        /// <summary>
        /// 全観測TSRawData
        /// 必須
        /// </summary>
        public int? TSRawID 
        { 
            get { return m_measurePnt.TSRawID; }
            set { m_measurePnt.TSRawID = value; } 
        }
        /// <summary>
        /// GPSエラー時のTS補正で使用するGPS測量
        /// 任意
        /// </summary>
        public int? GPSRawID 
        { 
            get { return m_measurePnt.GPSRawID; }
            set { m_measurePnt.GPSRawID = value; } 
        }
        /// <summary>
        /// 測点ごとの始点からの累距
        /// </summary>
        public double StakeLen 
        { 
            // The cumulative distance is a plain double here, with no Distance wrapper.
            get { return m_measurePnt.StakeLen; } 
            set { m_measurePnt.StakeLen = value; } 
        }
        /// <summary>
        /// 測点ごとの計測状態
        /// </summary>
        public int MsrState 
        { 
            // MsrState and PointType are passed through as raw ints with no interpretation here.
            get { return m_measurePnt.MsrState; } 
            set { m_measurePnt.MsrState = value; } 
        }
        /// <summary>
        /// 測点ごとの後視点フラグ
        /// </summary>
        public bool BackSight 
        { 
            get { return m_measurePnt.BackSight; } 
            set { m_measurePnt.BackSight = value; } 
        }
        /// <summary>
        /// 測点ごとの測定点計測状態
        /// </summary>
        public int PointType 
        { 
            get { return m_measurePnt.PointType; } 
            set { m_measurePnt.PointType = value; } 
        }
        /// <summary>
        /// TPのカウント
        /// </summary>
        public int TPNumber 
        { 
            get { return m_measurePnt.TPNumber; } 
            set { m_measurePnt.TPNumber = value; } 
        }
        /// <summary>
        /// Sort済み（ソートされた部下を持つか、単なるプラグポイントであるかを判断する)
        /// </summary>
        public bool NoSortFlag 
        { 
            get { return m_measurePnt.NoSortFlag; } 
            set { m_measurePnt.NoSortFlag = value; } 
        }

        /// <summary>
        /// 左右側情報
        /// </summary>
        public int LeftSide
        {
            // The side is stored as an int rather than a bool, and its values are not interpreted
            // here.
            get { return m_measurePnt.LeftSide; }
            set { m_measurePnt.LeftSide = value; }
        }
    }
}
