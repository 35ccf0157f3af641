/*
 * Maps five white balance types to the instrument modes mode_1 through mode_5, from Sun to Grass
 * in the order listed. BasicFeature uses this lookup when it applies the parameter of type
 * CapturedSurface.
 */
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.Interfaces.Vision.Image;

// ReSharper disable once CheckNamespace
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    internal class WhiteBalanceMap:DriverCommon.MappingTable<WhiteBalanceMap,WhiteBalanceType, WhiteBalanceMode>
    {
        protected override void Fill()
        {
            base.Add(WhiteBalanceType.Mode_Sun, WhiteBalanceMode.mode_1);
            base.Add(WhiteBalanceType.Mode_Cloude, WhiteBalanceMode.mode_2);
            base.Add(WhiteBalanceType.Mode_General, WhiteBalanceMode.mode_3);
            base.Add(WhiteBalanceType.Mode_Sky, WhiteBalanceMode.mode_4);
            base.Add(WhiteBalanceType.Mode_Grass, WhiteBalanceMode.mode_5);
        }
    }
}
