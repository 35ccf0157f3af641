/*
 * Holds the shared state of the angle-and-distance calculation: the method, the reference points
 * P1 to P3, the offset inputs, the computed point and the two result sets. The screens read and
 * write these public properties directly, and the result screen displays and logs the result set
 * that matches AngleWay. Clear resets the inputs, results and points; ClearCoordinate resets only
 * the results and points.
 */
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Common.Calculation;
    using ObveDex.Mobile.App.Properties;

    /// <summary>
    /// 航測座標の計算ロジック
    /// </summary>
    public class CogoAngleDistanceLogic
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンターへの参照</param>
        public CogoAngleDistanceLogic(DataCenter dataCenter)
        {
            // The coordinate objects must exist before Clear runs, because Clear calls Empty on
            // each one rather than replacing it.
            this.DataCenter = dataCenter;
            // AngleWay starts as HA and neither clear method resets it.
            this.AngleWay = AngleWay.HA;
            this.AngleDistResult_dHa = new AngleDistResult_dHa();
            this.AngleDistResult_Ha = new RdmResult();
            this.CoordP1 = new SurveyCoordinate();
            this.CoordP2 = new SurveyCoordinate();
            this.CoordP3 = new SurveyCoordinate();
            this.CoordCalc = new SurveyCoordinate();
            this.OffsetHA = new Angle();
            this.OffsetLength = new Distance();
            // Clear replaces the objects just created for the result sets and the offsets with
            // empty values. OffsetdHA and OffsetdHeight get their first values here.
            this.Clear();
        }

        /// <summary>データセンター</summary>
        public DataCenter DataCenter { get; private set; }
        #endregion

        #region 入力値

        /// <summary>入力方法</summary>
        public AngleWay AngleWay { get; set; }

        /// <summary>角度dHaで算出結果</summary>
        public AngleDistResult_dHa AngleDistResult_dHa { get; set; }

        /// <summary>角度Haで算出結果</summary>
        public RdmResult AngleDistResult_Ha { get; set; }

        /// <summary>既知点P1座標</summary>
        public SurveyCoordinate CoordP1 { get; set; }

        /// <summary>既知点P2座標</summary>
        public SurveyCoordinate CoordP2 { get; set; }

        /// <summary>天測点</summary>
        public SurveyCoordinate CoordP3 { get; set; }

        /// <summary>2次元計算座標</summary>
        public SurveyCoordinate CoordCalc { get; set; }

        /// <summary>方向角_水平角BS</summary>
        public Angle OffsetHA { get; set; }

        /// <summary>方向角_方向角差</summary>
        public Angle OffsetdHA { get; set; }

        /// <summary>距離_端点からのオフセット量</summary>
        public Distance OffsetLength { get; set; }

        /// <summary>距離_端点からの高低差</summary>
        public Distance OffsetdHeight { get; set; }
        #endregion

        #region メソッド

        /// <summary>入力値、ロジック計算の算出座標をクリア</summary>
        public void Clear()
        {
            this.AngleDistResult_dHa = new AngleDistResult_dHa();
            this.AngleDistResult_Ha = new RdmResult();

            // 入力座標
            this.CoordP1.Empty();
            // The coordinate objects are emptied in place, so any other holder of the same
            // reference sees them empty too.
            this.CoordP2.Empty();
            this.CoordP3.Empty();
            this.CoordCalc.Empty();

            // 計算データ
            this.OffsetHA = Angle.DataEmpty;
            // The offsets are set to their DataEmpty values, not zero, so an empty field can be
            // told apart from an entered 0.
            this.OffsetdHA = Angle.DataEmpty;
            this.OffsetLength = Distance.DataEmpty;
            this.OffsetdHeight = Distance.DataEmpty;
        }

        /// <summary>算出座標をクリア</summary>
        public void ClearCoordinate()
        {
            // Unlike Clear, the four offsets and AngleWay are kept, so the offsets entered can be
            // reused.
            this.AngleDistResult_dHa = new AngleDistResult_dHa();
            this.AngleDistResult_Ha = new RdmResult();

            this.CoordP1.Empty();
            this.CoordP2.Empty();
            this.CoordP3.Empty();
            this.CoordCalc.Empty();
        }
        #endregion
    }

    /// <summary>
    /// 角度dhaで算出結果
    /// </summary>
    public class AngleDistResult_dHa
    {
        /// <summary>
        /// 標準出力の項目を作成
        /// </summary>
        public AngleDistResult_dHa()
        {
            // All fields start empty; for dHA the result screen reads both per-pair results, P1-P2
            // and P1-P3.
            this.dHa = Angle.DataEmpty;
            this.HdP1ToP2 = Distance.DataEmpty;
            this.HdP1ToP3 = Distance.DataEmpty;
            this.RdmResultP1ToP2 = new RdmResult();
            this.RdmResultP1ToP3 = new RdmResult();
        }

        /// <summary>
        /// dha
        /// </summary>
        public Angle dHa;

        /// <summary>
        /// hd(P1-P2)
        /// </summary>
        public Distance HdP1ToP2;

        /// <summary>
        /// hd(P1-P3)
        /// </summary>
        public Distance HdP1ToP3;

        /// <summary>
        /// rdm結果(P1-P2)
        /// </summary>
        public RdmResult RdmResultP1ToP2;

        /// <summary>
        /// rdm結果(P1-P3)
        /// </summary>
        public RdmResult RdmResultP1ToP3;
    }
}
