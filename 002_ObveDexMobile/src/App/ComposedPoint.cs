using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 構成点
    /// </summary>
    /// <remarks>
    /// One point of a cross section as shown and measured: its code, offset from the centre line
    /// (CLLength, negative to the left), design height and plane coordinate. A point read from the
    /// DB keeps its record (ComposedPnt); a point made by hand has none and ComposedPntID 0.
    /// </remarks>
    public class ComposedPoint
    {
        public ComposedPoint()
        {
            this.Code = string.Empty;
            this.CLLength = Distance.DataEmpty;
            this.Height = Distance.DataEmpty;
            this.Coordinate = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            this.LocationType = LocationType.Unknown;
        }

        /// <summary>
        /// DBの構成点から作成する(高さ・ｽﾄﾗｲﾄは構成点の値、座標は未算出)
        /// </summary>
        public ComposedPoint(DbComposedPnt composedPnt)
            : this()
        {
            this.ComposedPnt = composedPnt;
            if (composedPnt != null)
            {
                this.Code = composedPnt.CPCode ?? string.Empty;
                this.CLLength = composedPnt.CLOffset;
                this.Height = composedPnt.H;
                this.LocationType = composedPnt.LocationType;
            }
        }

        /// <summary>
        /// 複製
        /// </summary>
        public ComposedPoint(ComposedPoint src)
            : this()
        {
            if (src != null)
            {
                this.ComposedPnt = src.ComposedPnt;
                this.Code = src.Code;
                this.CLLength = src.CLLength;
                this.Height = src.Height;
                this.Coordinate = new Coordinate(src.Coordinate);
                this.LocationType = src.LocationType;
                this.Control = src.Control;
                this.MeasuredFormCtrl = src.MeasuredFormCtrl;
            }
        }

        /// <summary>
        /// DB情報 (手入力の点はnull)
        /// </summary>
        public DbComposedPnt ComposedPnt { get; private set; }

        /// <summary>
        /// 主キー (DBにない点は0)
        /// </summary>
        public int ComposedPntID { get { return (this.ComposedPnt != null) ? this.ComposedPnt.ComposedPntID : 0; } }

        /// <summary>
        /// 形状ID (DBにない点は0)
        /// </summary>
        public int BuildFormID { get { return (this.ComposedPnt != null) ? this.ComposedPnt.BuildFormID : 0; } }

        /// <summary>
        /// 点コード
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// ｽﾄﾗｲﾄ(中心からの離れ、左が負)
        /// </summary>
        public Distance CLLength { get; set; }

        /// <summary>
        /// 計画高
        /// </summary>
        public Distance Height { get; set; }

        /// <summary>
        /// 平面座標 (Zは計画高)
        /// </summary>
        public Coordinate Coordinate { get; set; }

        /// <summary>
        /// 左右位置
        /// </summary>
        public LocationType LocationType { get; set; }

        /// <summary>
        /// 出来形管理点か
        /// </summary>
        public bool Control { get; set; }

        /// <summary>
        /// 出来形計測済みか
        /// </summary>
        public bool MeasuredFormCtrl { get; set; }
    }
}
