/*
 * Wraps one station row of the cross-section survey and exposes its columns as read-write
 * properties that pass straight through to that row. Setting a property stores nothing.
 * XMeasureControl writes the row it reaches through TblXMeasurePnts, and the ID is read-only here.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断計測の測点クラス
    /// </summary>
    /// <remarks>
    /// One station of a cross-section width survey (row of XMeasurePnts); its measured points are
    /// XMeasurePnt rows. Stored through XMeasureControl.
    /// </remarks>
    public class XMeasurePnts
    {
        /// <summary>
        /// DB用情報
        /// </summary>
        private Tables.TblXMeasurePnts m_measurePnts;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public XMeasurePnts()
        {
            // A station created here is backed by a new, unstored row.
            m_measurePnts = new Tables.TblXMeasurePnts();
        }

        internal XMeasurePnts(Tables.TblXMeasurePnts tbl)
        {
            // Keeps the given row instance itself, so property changes edit the caller's row
            // object.
            m_measurePnts = tbl;
        }

        internal Tables.TblXMeasurePnts TblXMeasurePnts
        {
            // Exposed internally so XMeasureControl can add and update the row.
            get { return m_measurePnts; }
        }

        /// <summary>
        /// 主キー (未登録は0)
        /// </summary>
        public int XMeasurePntsID { get { return m_measurePnts.XMeasurePntsID; } }

        /// <summary>
        /// 測点名
        /// </summary>
        public string Name
        {
            get { return m_measurePnts.Name; }
            set { m_measurePnts.Name = value; }
        }

        /// <summary>
        /// 累加距離
        /// </summary>
        public Distance CumulativeDist
        {
            get { return m_measurePnts.CumulativeDist; }
            set { m_measurePnts.CumulativeDist = value; }
        }

        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime CreateDate
        {
            // Not filled in by this class; the caller sets it.
            get { return m_measurePnts.CreateDate; }
            set { m_measurePnts.CreateDate = value; }
        }

        /// <summary>
        /// 測量済み
        /// </summary>
        public bool SurveyDone
        {
            get { return m_measurePnts.SurveyDone; }
            set { m_measurePnts.SurveyDone = value; }
        }

        /// <summary>
        /// 高さ基準の種類 (XSecWidthCalc.BMWidth など)
        /// </summary>
        public int HeightType
        {
            // A plain int code that this class passes through unchecked.
            get { return m_measurePnts.HeightType; }
            set { m_measurePnts.HeightType = value; }
        }

        /// <summary>
        /// 入力した基準高
        /// </summary>
        public Distance HeightInput
        {
            get { return m_measurePnts.HeightInput; }
            set { m_measurePnts.HeightInput = value; }
        }

        /// <summary>
        /// 中心の地盤高
        /// </summary>
        public Distance HeightCenter
        {
            get { return m_measurePnts.HeightCenter; }
            set { m_measurePnts.HeightCenter = value; }
        }

        /// <summary>
        /// 高さの退避値
        /// </summary>
        public Distance HeightBuff
        {
            get { return m_measurePnts.HeightBuff; }
            set { m_measurePnts.HeightBuff = value; }
        }

        /// <summary>
        /// 基準点の高さ
        /// </summary>
        public Distance HeightRef
        {
            get { return m_measurePnts.HeightRef; }
            set { m_measurePnts.HeightRef = value; }
        }

        /// <summary>
        /// 幅の種類
        /// </summary>
        public int WidthType
        {
            // Like HeightType, a plain int code that is not checked here.
            get { return m_measurePnts.WidthType; }
            set { m_measurePnts.WidthType = value; }
        }

        /// <summary>
        /// 幅杭の中心からの幅
        /// </summary>
        public Distance Width
        {
            get { return m_measurePnts.Width; }
            set { m_measurePnts.Width = value; }
        }

        /// <summary>
        /// 入力した幅
        /// </summary>
        public Distance WidthInput
        {
            get { return m_measurePnts.WidthInput; }
            set { m_measurePnts.WidthInput = value; }
        }

        /// <summary>
        /// 幅の退避値
        /// </summary>
        public Distance WidthBuff
        {
            get { return m_measurePnts.WidthBuff; }
            set { m_measurePnts.WidthBuff = value; }
        }

        /// <summary>
        /// 天候
        /// </summary>
        public WeatherCode? WeatherCode
        {
            // Nullable, so weather and wind can be left unset.
            get { return m_measurePnts.WeatherCode; }
            set { m_measurePnts.WeatherCode = value; }
        }

        /// <summary>
        /// 風力
        /// </summary>
        public WindScale? WindScale
        {
            get { return m_measurePnts.WindScale; }
            set { m_measurePnts.WindScale = value; }
        }

        /// <summary>
        /// 機種名
        /// </summary>
        public string MachineName
        {
            // The instrument and observer details are stored once per station, not per measured
            // point.
            get { return m_measurePnts.MachineName; }
            set { m_measurePnts.MachineName = value; }
        }

        /// <summary>
        /// シリアル番号
        /// </summary>
        public string SerialNO
        {
            get { return m_measurePnts.SerialNO; }
            set { m_measurePnts.SerialNO = value; }
        }

        /// <summary>
        /// 観測者
        /// </summary>
        public string Observer
        {
            get { return m_measurePnts.Observer; }
            set { m_measurePnts.Observer = value; }
        }
    }
}
