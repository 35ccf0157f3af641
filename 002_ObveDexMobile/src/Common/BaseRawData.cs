using System;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 観測生データの基底クラス。
    /// TS の観測（TSRawData）と衛星測位の観測（GNSSRawData）に共通する点情報と DB 上の ID を持ちます。
    /// </summary>
    public class BaseRawData
    {
        /// <summary>
        /// 点名
        /// </summary>
        public string PointName { get; set; } = String.Empty;

        /// <summary>
        /// コード
        /// </summary>
        public string PointCode { get; set; } = String.Empty;

        /// <summary>
        /// 点種（ビットの組み合わせ）
        /// </summary>
        public int PointType { get; set; }

        /// <summary>
        /// 観測日時。DateTime.MinValue は日時なし。
        /// </summary>
        public DateTime TimeStamp { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// 観測データの ID（DB 保存後に決まる。0 は未保存）
        /// </summary>
        public int RawID { get; set; }

        /// <summary>
        /// 点名管理の ID
        /// </summary>
        public int PointID { get; set; }

        /// <summary>
        /// 器械点の ID
        /// </summary>
        public int StationID { get; set; }

        /// <summary>
        /// この観測から求めた座標の ID（座標が無い場合は null）
        /// </summary>
        public int? CoordID { get; set; }

        /// <summary>
        /// 観測日時をセットする
        /// </summary>
        /// <param name="timeStamp">観測日時</param>
        public void SetTimeStamp(DateTime timeStamp)
        {
            this.TimeStamp = timeStamp;
        }

        /// <summary>
        /// 点情報と ID を input からコピーする（派生クラスの Copy から呼びます）。
        /// </summary>
        /// <param name="input">コピー元</param>
        protected void CopyBase(BaseRawData input)
        {
            this.PointName = input.PointName;
            this.PointCode = input.PointCode;
            this.PointType = input.PointType;
            this.TimeStamp = input.TimeStamp;
            this.RawID = input.RawID;
            this.PointID = input.PointID;
            this.StationID = input.StationID;
            this.CoordID = input.CoordID;
        }

        /// <summary>
        /// 点情報と ID を空にする（派生クラスの Empty/Clear から呼びます）。
        /// </summary>
        protected void ClearBase()
        {
            this.PointName = String.Empty;
            this.PointCode = String.Empty;
            this.PointType = 0;
            this.TimeStamp = DateTime.MinValue;
            this.RawID = 0;
            this.PointID = 0;
            this.StationID = 0;
            this.CoordID = null;
        }
    }
}
