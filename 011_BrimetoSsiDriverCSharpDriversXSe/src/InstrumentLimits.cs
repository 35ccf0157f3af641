/*
 * Value type holding the minimum and maximum vertical-angle position limits for F1 and F2. It is
 * copied on assignment.
 */
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    internal struct InstrumentLimits
    {
        public double PositionLimitVerticalAngleF1Min;
        public double PositionLimitVerticalAngleF1Max;
        public double PositionLimitVerticalAngleF2Min;
        public double PositionLimitVerticalAngleF2Max;
    }
}
