using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理計測点
    /// </summary>
    /// <remarks>
    /// One recorded form-control point as the views use it: its DB row, the measured coordinate
    /// (with the point name) found through its raw observation, the measure type of its group and
    /// the code of the point it was measured for (the composed point's code, or the code the user
    /// typed when there is no composed point).
    /// </remarks>
    public class FormControlMeasurePoint
    {
        /// <summary>
        /// 計測区分 (計測点群のClassification)
        /// </summary>
        public enum MeasureSectionType
        {
            /// <summary>出来形管理 (FormControl)</summary>
            Controled,
            /// <summary>品質検査 (QualityInspection)</summary>
            QualityInspection,
            /// <summary>監督員 (bySupervisor)</summary>
            BySupervisor,
            /// <summary>検査員 (byInspector)</summary>
            ByInspector,
            /// <summary>任意断面 (ExtraFormControl)</summary>
            ExtraFormControl,
            /// <summary>その他 (Any)</summary>
            Any,
        }

        public FormControlMeasurePoint()
        {
            this.DbFormControlMeasurePnt = new DbFormControlMeasurePnt();
            this.SurveyCoordinate = new SurveyCoordinate();
            this.Type = MeasureSectionType.Controled;
            this.TargetPointCode = string.Empty;
            this.Note = string.Empty;
            this.CLLength = Distance.DataEmpty;
            this.MeasureCumulative = Distance.DataEmpty;
        }

        /// <summary>
        /// 複製 (DBの行は共有し、座標は複製する)
        /// </summary>
        public FormControlMeasurePoint(FormControlMeasurePoint src)
            : this()
        {
            if (src != null)
            {
                this.DbFormControlMeasurePnt = src.DbFormControlMeasurePnt;
                this.SurveyCoordinate = (src.SurveyCoordinate != null) ? new SurveyCoordinate(src.SurveyCoordinate) : null;
                this.Type = src.Type;
                this.TargetPointCode = src.TargetPointCode;
                this.Note = src.Note;
                this.CLLength = src.CLLength;
                this.MeasureCumulative = src.MeasureCumulative;
            }
        }

        /// <summary>
        /// DBの計測点から作成する
        /// </summary>
        /// <param name="dbPnt">計測点</param>
        /// <param name="type">計測点群の計測区分</param>
        /// <param name="surveyCoordinate">計測座標 (生データから求めたもの、無いときはnull)</param>
        /// <param name="targetPointCode">対象構成点のコード (無いときは入力コード)</param>
        public FormControlMeasurePoint(DbFormControlMeasurePnt dbPnt, MeasureSectionType type, SurveyCoordinate surveyCoordinate, string targetPointCode)
            : this()
        {
            this.DbFormControlMeasurePnt = dbPnt;
            this.Type = type;
            this.SurveyCoordinate = surveyCoordinate ?? new SurveyCoordinate();
            this.TargetPointCode = targetPointCode ?? dbPnt.UserCode ?? string.Empty;
            this.Note = dbPnt.Note ?? string.Empty;
            this.CLLength = dbPnt.CLOffset;
            this.MeasureCumulative = dbPnt.CumulativeDist;
        }

        /// <summary>
        /// DB情報
        /// </summary>
        public DbFormControlMeasurePnt DbFormControlMeasurePnt { get; private set; }

        /// <summary>
        /// 対象構成点ID (入力コードの点はnull)
        /// </summary>
        public int? TargetPointID { get { return this.DbFormControlMeasurePnt.TargetPointID; } }

        /// <summary>
        /// 計測区分
        /// </summary>
        public MeasureSectionType Type { get; set; }

        /// <summary>
        /// 計測座標 (点名付き)
        /// </summary>
        public SurveyCoordinate SurveyCoordinate { get; set; }

        /// <summary>
        /// 対象点コード
        /// </summary>
        public string TargetPointCode { get; set; }

        /// <summary>
        /// 備考
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 計測ｽﾄﾗｲﾄ (中心からの離れ)
        /// </summary>
        public Distance CLLength { get; set; }

        /// <summary>
        /// 計測累加距離
        /// </summary>
        public Distance MeasureCumulative { get; set; }

        /// <summary>
        /// 標高を内部精度で丸めた座標を返す (標高が無いときはそのまま)
        /// </summary>
        public static SurveyCoordinate RoundSurveyCoordinateHeight(SurveyCoordinate input)
        {
            if (input == null)
            {
                return null;
            }
            SurveyCoordinate result = new SurveyCoordinate(input);
            Coordinate coordinate = input.Coordinate;
            if (coordinate.Z != Distance.DataEmpty)
            {
                coordinate.Z = RoundCalc.Round(coordinate.Z);
                result.Coordinate = coordinate;
            }
            return result;
        }
    }
}
