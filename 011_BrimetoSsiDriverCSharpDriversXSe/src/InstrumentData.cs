/*
 * Plain struct holding two doubles, Ha and Va, copied on assignment.
 */
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    internal struct InstrumentData
    {
        public double Ha;
        public double Va;
    }
}
