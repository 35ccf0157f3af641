/*
 * Represents one named survey point: a coordinate value plus name, ID, code, note, class,
 * point-type bits, data source, recording function and timestamp. The parameterless and value
 * constructors start from Empty, so unset strings are empty and enums are Undefined. The copy
 * constructor takes every field from its input. The nested constant classes and enums give the
 * DBManager point-type, data-source and function values names for this layer. IsEmpty, IsExist2D
 * and IsExist3D look only at the coordinate value.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 名前の付いた測量座標 1 点。
    /// 座標値に、点名・座標 ID・コード・備考・点種（PointTypeT のビットの組み合わせ）・データの出所・
    /// 記録した機能・記録日時を持ちます。
    /// </summary>
    public class SurveyCoordinate
    {
        #region 定義

        /// <summary>
        /// 点種のビット（DBManager.PointTypeT と同じ値）。Type とのビット積で判定します。
        /// </summary>
        public static class TypeT
        {
            /// <summary>
            /// Each constant takes its value from PointTypeT, so the numbers stored in Type match
            /// the database's point-type numbers.
            /// </summary>
            public const int Undefined = PointTypeT.Undefined;
            public const int ControlPoint = PointTypeT.ControlPoint;
            public const int BenchMarkPoint = PointTypeT.BenchMarkPoint;
            public const int MeasurePoint = PointTypeT.MeasurePoint;
            public const int StakeoutPoint = PointTypeT.StakeoutPoint;
            public const int InvisiblePoint = PointTypeT.InvisiblePoint;
            public const int CalculatedPoint = PointTypeT.CalculatedPoint;
            public const int ControlPointGNSS = PointTypeT.ControlPointGNSS;
            public const int SurfaceMeasurePoint = PointTypeT.SurfaceMeasurePoint;
        }

        /// <summary>
        /// 基準点として記録する座標の種類（Type に設定する値）
        /// </summary>
        public static class CoordinateType
        {
            /// <summary>
            /// 三角点（基準点）
            /// </summary>
            public const int Triangle = PointTypeT.ControlPoint;

            /// <summary>
            /// 衛星測位で補正した座標
            /// </summary>
            public const int Corrected = PointTypeT.ControlPointGNSS;
        }

        /// <summary>
        /// 座標の区分（Type と比較する値）
        /// </summary>
        public static class CoordType
        {
            /// <summary>
            /// 拠点位置（衛星測位の基準局位置として記録した基準点）
            /// </summary>
            public const int ReferencePosition = CoordinateType.Triangle | CoordinateType.Corrected;
        }

        /// <summary>
        /// 面観測の座標の種類
        /// </summary>
        [Flags]
        public enum CoordinateTypeT
        {
            /// <summary>
            /// 観測点
            /// </summary>
            Standard = PointTypeT.MeasurePoint,

            /// <summary>
            /// 面との差を求めるための観測点
            /// </summary>
            InversePosition = PointTypeT.SurfaceMeasurePoint,
        }

        /// <summary>
        /// 計算結果として記録する座標の種類
        /// </summary>
        public enum ObservationTypeT
        {
            /// <summary>
            /// 計算点
            /// </summary>
            Point = PointTypeT.CalculatedPoint,
        }

        /// <summary>
        /// 座標データの出所（DBManager.DataSource と同じ値、最後は座標画面だけが使う単独測位）
        /// </summary>
        public enum DataSourceT
        {
            /// <summary>
            /// Mirrors DBManager.DataSource, so each listed value keeps its number when cast
            /// between the two enums.
            /// </summary>
            Undefined = ObveDex.Mobile.DBManager.DataSource.Undefined,
            ManuallyInput = ObveDex.Mobile.DBManager.DataSource.ManuallyInput,
            Upload = ObveDex.Mobile.DBManager.DataSource.Upload,
            Design = ObveDex.Mobile.DBManager.DataSource.Design,
            AutomaticallyInput = ObveDex.Mobile.DBManager.DataSource.AutomaticallyInput,
            Measure = ObveDex.Mobile.DBManager.DataSource.Measure,
            Resection = ObveDex.Mobile.DBManager.DataSource.Resection,
            Gnss = ObveDex.Mobile.DBManager.DataSource.Gnss,
            /// <summary>
            /// GnssAlonePositioning has no explicit value, so C# gives it the value of Gnss plus
            /// one.
            /// </summary>
            GnssAlonePositioning,
        }

        /// <summary>
        /// 座標を記録した機能（DBManager.RecordedFunction と同じ値）
        /// </summary>
        public enum RecordedFunctionT
        {
            /// <summary>
            /// Mirrors DBManager.RecordedFunction member by member, so each value keeps its number
            /// when cast between the two enums.
            /// </summary>
            Undefined = ObveDex.Mobile.DBManager.RecordedFunction.Undefined,
            BasicMeasure = ObveDex.Mobile.DBManager.RecordedFunction.BasicMeasure,
            FormControl = ObveDex.Mobile.DBManager.RecordedFunction.FormControl,
            XSecCoordMeasure = ObveDex.Mobile.DBManager.RecordedFunction.XSecCoordMeasure,
            ExistingMeasure = ObveDex.Mobile.DBManager.RecordedFunction.ExistingMeasure,
            Stakeout = ObveDex.Mobile.DBManager.RecordedFunction.Stakeout,
            StakeoutRoad = ObveDex.Mobile.DBManager.RecordedFunction.StakeoutRoad,
            StationSetup = ObveDex.Mobile.DBManager.RecordedFunction.StationSetup,
            XRadialMeasure = ObveDex.Mobile.DBManager.RecordedFunction.XRadialMeasure,
            SurfaceMeasure = ObveDex.Mobile.DBManager.RecordedFunction.SurfaceMeasure,
            Other = ObveDex.Mobile.DBManager.RecordedFunction.Other,
            RemoteRDM = ObveDex.Mobile.DBManager.RecordedFunction.RemoteRDM,
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ（空の座標）
        /// </summary>
        public SurveyCoordinate()
        {
            // Empty sets every field: empty strings, ID 0, Undefined type, source and function,
            // and DateTime.MinValue as the timestamp.
            Empty();
        }

        /// <summary>
        /// コピーコンストラクタ（null の場合は空）
        /// </summary>
        public SurveyCoordinate(SurveyCoordinate input)
        {
            // Copy empties this point on a null input, so every field is assigned either way.
            Copy(input);
        }

        /// <summary>
        /// 座標値から作成する
        /// </summary>
        public SurveyCoordinate(Coordinate coordinate)
            : this()
        {
            // The parameterless constructor runs first, so all fields other than the coordinate
            // keep their empty values.
            this.Coordinate = coordinate;
        }

        /// <summary>
        /// 座標値の各成分から作成する
        /// </summary>
        public SurveyCoordinate(Distance n, Distance e, Distance z)
            : this(new Coordinate(n, e, z))
        {
        }

        /// <summary>
        /// 座標値の各成分と点名から作成する
        /// </summary>
        public SurveyCoordinate(Distance n, Distance e, Distance z, string pointName)
            : this(n, e, z)
        {
            // A null name is stored as an empty string, the same value Empty sets.
            this.PointName = pointName ?? string.Empty;
        }

        /// <summary>
        /// 座標値の各成分と点種・点名・コードから作成する
        /// </summary>
        public SurveyCoordinate(Distance n, Distance e, Distance z, int type, string pointName, string pointCode)
            : this(n, e, z, pointName)
        {
            // Type is stored as given and may combine several point-type bits. For example,
            // ControlPoint | ControlPointGNSS is the value of CoordType.ReferencePosition.
            this.Type = type;
            this.PointCode = pointCode ?? string.Empty;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 座標値
        /// </summary>
        public Coordinate Coordinate { get; set; }

        /// <summary>
        /// 点名
        /// </summary>
        public string PointName { get; set; }

        /// <summary>
        /// 座標 ID（0 は DB 未登録、負の値は DB に無い一時的な点）
        /// </summary>
        public int CoordID { get; set; }

        /// <summary>
        /// コード
        /// </summary>
        public string PointCode { get; set; }

        /// <summary>
        /// 備考
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 等級（基準点の級）
        /// </summary>
        public string Class { get; set; }

        /// <summary>
        /// 点種（PointTypeT のビットの組み合わせ）
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// データの出所
        /// </summary>
        public DataSourceT DataSource { get; set; }

        /// <summary>
        /// 記録した機能
        /// </summary>
        public RecordedFunctionT RecordedFunction { get; set; }

        /// <summary>
        /// 記録日時（DateTime.MinValue は日時なし）
        /// </summary>
        public DateTime TimeStamp { get; set; }
        #endregion

        #region メソッド

        /// <summary>
        /// 空にする
        /// </summary>
        public void Empty()
        {
            // Every field is reset, including CoordID to 0 and TimeStamp to DateTime.MinValue,
            // which the property comments define as "not registered" and "no timestamp".
            this.Coordinate = new Coordinate();
            this.PointName = string.Empty;
            this.CoordID = 0;
            this.PointCode = string.Empty;
            this.Note = string.Empty;
            this.Class = string.Empty;
            this.Type = TypeT.Undefined;
            this.DataSource = DataSourceT.Undefined;
            this.RecordedFunction = RecordedFunctionT.Undefined;
            this.TimeStamp = DateTime.MinValue;
        }

        /// <summary>
        /// 座標値の N・E・Z がどれも無い場合は true
        /// </summary>
        public bool IsEmpty()
        {
            // Only the three coordinate components count. A point with a name or code but no N, E
            // and Z is still empty, while a point with only Z is not.
            return (!this.Coordinate.N.HasValue && !this.Coordinate.E.HasValue && !this.Coordinate.Z.HasValue);
        }

        /// <summary>
        /// N と E がある場合は true
        /// </summary>
        public bool IsExist2D()
        {
            // Delegates to the coordinate value, so name, ID and type have no effect on the
            // result.
            return this.Coordinate.IsExist2D();
        }

        /// <summary>
        /// N・E・Z がある場合は true
        /// </summary>
        public bool IsExist3D()
        {
            // Needs Z as well as N and E, so a point with only N and E fails here but passes
            // IsExist2D.
            return this.Coordinate.IsExist3D();
        }

        /// <summary>
        /// input の内容をコピーする。null の場合は空にする。
        /// </summary>
        public void Copy(SurveyCoordinate input)
        {
            // A null input is treated as an empty point rather than as an error.
            if (input == null)
            {
                Empty();
                return;
            }
            // Every field, including CoordID and TimeStamp, is taken from input, so the result
            // also keeps the input's database ID.
            this.Coordinate = input.Coordinate;
            this.PointName = input.PointName;
            this.CoordID = input.CoordID;
            this.PointCode = input.PointCode;
            this.Note = input.Note;
            this.Class = input.Class;
            this.Type = input.Type;
            this.DataSource = input.DataSource;
            this.RecordedFunction = input.RecordedFunction;
            this.TimeStamp = input.TimeStamp;
        }

        /// <summary>
        /// "点名(N,E,Z)" 形式の文字列
        /// </summary>
        public override string ToString()
        {
            // Produces the point name followed by the coordinate's own string form in parentheses.
            // With an empty name the text starts with the parenthesis.
            return string.Format("{0}({1})", this.PointName, this.Coordinate);
        }
        #endregion
    }
}
