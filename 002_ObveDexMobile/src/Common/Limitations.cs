/*
 * Input limits: N, E and Z coordinates within ±9999999.999, and a length limit of 32 for point
 * names, codes and other strings.
 */
namespace ObveDex.Mobile.Common
{
    public static class Limitations
    {
        public const double MinCoordinateNE = -9999999.999;
        public const double MaxCoordinateNE = 9999999.999;
        public const double MinCoordinateZ = -9999999.999;
        public const double MaxCoordinateZ = 9999999.999;
        public const int PointNameLength = 32;
        public const int CodeLength = 32;
        public const int StringLength = 32;
    }
}
