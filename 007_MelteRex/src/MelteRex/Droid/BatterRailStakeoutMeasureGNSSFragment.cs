/*
 * Finishes a GNSS stakeout measurement for batter rails. On OK the base handler runs first. Then
 * the measured GNSS raw data is copied into GlobalData.SelectData, the view sets the measured
 * coordinate, and navigation goes back to BatterRailSelectTabFragment.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class BatterRailStakeoutMeasureGNSSFragment : BaseStakeoutMeasureGNSSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter) {
            var ret = GlobalData.BatterRailLogic.GetBatterRailStakeoutMeasureGNSSView(dataCenter, GlobalData.GNSSControl);
            return ret;
        }
        protected override void OnButtonOKClicked(object sender, EventArgs e) {
            try
            {
                base.OnButtonOKClicked(sender, e);
                var view = Instance as BatterRailStakeoutMeasureGNSSView;
                if (view != null) {
                    // The copy and SetMeasuredCoordinate both run before BackToFragmentEx, so the
                    // shared data already holds this measurement when the selection tabs come
                    // back.
                    GlobalData.SelectData.GNSSRawData.Copy(view.GNSSRawDataMeasured);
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
