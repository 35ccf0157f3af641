/*
 * Integer bit constants for point, stake and cross-section attributes; values combine with | and
 * are tested with &, and zero means no attribute.
 */
namespace ObveDex.Mobile.DBManager
{
    public static class BuildFormAttributesT
    {
        public const int None = 0;
        public const int Begin = 1;
        public const int Change = 2;
        public const int End = 4;
        public const int XSectChg = 16;
        /// <summary>
        /// Covers Begin, Change and End (1 | 2 | 4); for example 18 &amp; 7 gives 2, Change, while
        /// XSectChg (16) lies outside the mask.
        /// </summary>
        public const int EdgeTypeMask = 7;
    }

    public static class DefaultValueRoad
    {
        public const string PrefixNo = "NO.";
        public const double Pitch = 20.0;
    }

    public static class IntermediatePntAttributesT
    {
        public const int None = 0;
        public const int NumberStake = 1;
        public const int PlusStake = 2;
        public const int SubPitchStake = 4;
        public const int BrakeStake = 8;
    }

    /// <summary>
    /// Each type is its own power of two from 1 to 16384, so a point can carry several, e.g.
    /// ControlPoint | MeasurePoint is 33.
    /// </summary>
    public static class PointTypeT
    {
        public const int Undefined = 0;
        public const int ControlPoint = 1;
        public const int BenchMarkPoint = 2;
        public const int ElementPoint = 4;
        public const int IntersectionPoint = 8;
        public const int IntermediatePoint = 16;
        public const int MeasurePoint = 32;
        public const int StakeoutPoint = 64;
        public const int InvisiblePoint = 128;
        public const int CalculatedPoint = 256;
        public const int XSecCoordMsrPoint = 512;
        public const int XRadialMsrPoint = 1024;
        public const int XSectionRefPoint = 2048;
        public const int XSecRawMsrRefPoint = 4096;
        public const int ControlPointGNSS = 8192;
        public const int SurfaceMeasurePoint = 16384;
    }

    /// <summary>
    /// ControlPoint and MeasurePoint keep PointTypeT's 1 and 32; Face1 (65536) and Face2 (131072)
    /// sit above every PointTypeT bit, so they can be OR-ed in without collision.
    /// </summary>
    public static class RawPointTypeT
    {
        public const int Undefined = 0;
        public const int ControlPoint = 1;
        public const int MeasurePoint = 32;
        public const int Face1 = 65536;
        public const int Face2 = 131072;
    }

    public static class XMsrPointTypeT
    {
        public const int CenterPoint = 1;
        public const int PrevPoint = 2;
        public const int WidthPoint = 4;
        public const int ChangePoint = 8;
        public const int TPPoint = 16;
        public const int BMPoint = 32;
        public const int PoleData = 64;
    }

    public static class XSectAttributesT
    {
        public const int None = 0;
        public const int NumberStake = 1;
        public const int PlusStake = 2;
        public const int SubPitchStake = 4;
        public const int InputStake = 256;
        /// <summary>
        /// 2^30, the highest bit below the int sign bit, set well apart from the stake bits 1 to
        /// 256.
        /// </summary>
        public const int DesignedData = 1073741824;
    }
}
