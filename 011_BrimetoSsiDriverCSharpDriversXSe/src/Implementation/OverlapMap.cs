/*
 * Maps the integer overlap keys 0, 1 and 2 to mosaic layouts of 6, 8 and 12 positions;
 * BasicFeature uses it when applying an overlap parameter.
 */
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;

// ReSharper disable once CheckNamespace
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    internal class OverlapMap: DriverCommon.MappingTable<OverlapMap,int, NumberOfMosaicImages>
    {
        protected override void Fill()
        {
            base.Add(0, NumberOfMosaicImages._6Pos_15Pics);
            base.Add(1, NumberOfMosaicImages._8_Pos_20Pics);
            base.Add(2, NumberOfMosaicImages._12_Pos_30Pics);
        }
    }
}
