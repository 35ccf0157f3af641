/*
 * Result structs and status codes for geometry calculations: corner cut-offs, division, polygon
 * area, resection and point-in-line or point-in-polygon tests. The status enums use negative
 * numbers for errors.
 */
namespace ObveDex.Mobile.Common.Calculation
{
    public struct CornerCutOffCurveResult
    {
        public Coordinate[] CornerCutOffPtArray;
        public CircleInfo circleInfo;
    }

    public enum CornerCutOffCurveType { CutOffLength, Radius }

    public struct CornerCutOffLineResult
    {
        public Coordinate[] CornerCutOffPtArray;
    }

    public enum CornerCutOffLineType { CutOffLength, PointDistance, PerpendicularLine }

    public struct DivisionResult
    {
        public Coordinate[] DivisionPtArray;
    }

    /// <summary>
    /// All three values are negative; General is -8, not zero.
    /// </summary>
    public enum MeasureOffsetStatus
    {
        ErrorBadOffset = -10,
        ErrorSlopeDistanceZero = -9,
        General = -8
    }

    public struct PolygonArea3DResult
    {
        public Distance PolygonArea;
        public int TriangleNum;
        public Coordinate[,] TrianglePt;
        public Coordinate[] BarycentricPt;
        public bool FullTriangle;
    }

    /// <summary>
    /// Errors run from -10 to -2 and General is 0, so a status below zero marks a failure.
    /// </summary>
    public enum PolygonAreaStatus
    {
        ErrorInvalidCoord = -10,
        ErrorZHasNotValue = -9,
        ErrorSameCoord = -8,
        ErrorInvalidCoordNum = -7,
        ErrorInvalidCrossLine = -6,
        ErrorLineIsOverBorder = -5,
        ErrorOverMaximamCrossLine = -4,
        ErrorPtIsOverBorder = -3,
        ErrorTriangleIsnotFull = -2,
        General = 0
    }

    public struct ResectionKnowsPt
    {
        public Coordinate coordinate;
        public Angle ha;
        public Angle va;
        public Distance sd;
        public Distance th;
        public double hd;
        public double vd;
        public ResectionResidual resectionRegidual;
    }

    /// <summary>
    /// INVALID_DATA (-2) and OUTSIDE_LINE (-1) are negative, so values of 0 or more are INSIDE_LINE
    /// and ON_LINESIDEPOINT.
    /// </summary>
    public enum StatusLineCoord
    {
        INVALID_DATA = -2,
        OUTSIDE_LINE = -1,
        INSIDE_LINE = 0,
        ON_LINESIDEPOINT = 1
    }

    /// <summary>
    /// Ordered -2 to 1, so JUST_ON_LINE (0) sits between outside and inside, and a value of 0 or
    /// more counts the boundary as not outside.
    /// </summary>
    public enum StatusPolygonCoord
    {
        INVALID_DATA = -2,
        OUTSIDE_POLYGON = -1,
        JUST_ON_LINE = 0,
        INSIDE_POLYGON = 1
    }

    public struct TsuikaiHResult
    {
        /// <summary>
        /// Every array element is a nullable int, so an unset entry is null rather than 0.
        /// </summary>
        public int?[,] SrcAngle;
        public int?[] BaikatuSa;
        public int?[] KansokuSa;
        public int?[,] Baikaku;
        public int?[,] Kakusa;
    }

    public enum TsuikaiStatus { ErrorRLisNotAlternative, General }
}
