using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面
    /// </summary>
    /// <remarks>
    /// One cross section at a cumulative distance, as XSectionControlEx.CalcXSection works it out:
    /// the centre of the section on the alignment, the section direction (azimuth of the line to
    /// the right of the road) and every composed point of its build forms. A section that is not a
    /// design section of the DB (a user section between them) has XSectionID 0.
    /// </remarks>
    public class XSection
    {
        public XSection()
        {
            this.Name = string.Empty;
            this.CumulativDist = Distance.DataEmpty;
            this.CenterCoordinate = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            this.CenterComposedPoint = new ComposedPoint();
            this.DirectionAzimuth = (Angle)0.0;
            this.StructureType = StructureType.Road;
        }

        /// <summary>
        /// 主キー (設計横断面でないときは0)
        /// </summary>
        public int XSectionID { get; set; }

        /// <summary>
        /// 横断面名称(測点名)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 累加距離
        /// </summary>
        public Distance CumulativDist { get; set; }

        /// <summary>
        /// 管理断面か
        /// </summary>
        public bool ControlSect { get; set; }

        /// <summary>
        /// 構造物種別
        /// </summary>
        public StructureType StructureType { get; set; }

        /// <summary>
        /// 中心線上の横断中心座標 (Zは中心の計画高)
        /// </summary>
        public Coordinate CenterCoordinate { get; set; }

        /// <summary>
        /// 横断方向の方位角 (進行方向の右向き)
        /// </summary>
        public Angle DirectionAzimuth { get; set; }

        /// <summary>
        /// 中心の構成点
        /// </summary>
        public ComposedPoint CenterComposedPoint { get; set; }

        /// <summary>
        /// 形状リスト
        /// </summary>
        public List<DbBuildForm> BuildForm { get; set; }

        /// <summary>
        /// 形状の ID（形状が無い横断は 0）
        /// </summary>
        public int BuildFormID
        {
            get
            {
                DbBuildForm buildForm = Common.Util.Find(this.BuildForm, 0);
                return (buildForm != null) ? buildForm.BuildFormID : 0;
            }
        }

        /// <summary>
        /// 構成点リスト
        /// </summary>
        public List<ComposedPoint> ComposedPoints { get; set; }
    }
}
