/*
 * Finishes a TS stakeout measurement for batter rails. The base OK handler runs first. Then the
 * measured TS raw data is copied into GlobalData.SelectData, the view sets the measured
 * coordinate, and navigation goes back to BatterRailSelectTabFragment.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class BatterRailStakeoutMeasureTSFragment : BaseStakeoutMeasureTSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter) {
            var ret = GlobalData.BatterRailLogic.GetBatterRailStakeoutMeasureTSView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
            return ret;
        }
        protected override void OnButtonOKClicked(object sender, EventArgs e) {
            try
            {
                base.OnButtonOKClicked(sender, e);
                var view = Instance as BatterRailStakeoutMeasureTSView;
                if (view != null) {
                    // This is the TSRawData that BatterRailSelectElementFragment passes to
                    // SetMeasureUserXSection when it creates its view.
                    GlobalData.SelectData.TSRawData.Copy(view.TSRawDataMeasured);
                    view.SetMeasuredCoordinate();
                    BackToFragmentEx(typeof(BatterRailSelectTabFragment));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
