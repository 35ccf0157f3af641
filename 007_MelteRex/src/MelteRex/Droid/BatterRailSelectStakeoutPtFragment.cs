/*
 * Shows the design-point stakeout screen for batter rails, using a view from
 * GlobalData.BatterRailLogic. Only the OK button is shown. When the view's DoWork succeeds, OK
 * awaits the TS or GNSS stakeout-measure fragment, whose own OK copies the measurement into
 * GlobalData.SelectData and returns to BatterRailSelectTabFragment. The options menu opens station
 * setup.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class BatterRailSelectStakeoutPtFragment : BaseXSectionMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            var ret = GlobalData.BatterRailLogic.GetBatterRailSelectStakeoutPtView();
            return ret;
        }

        #region AndroidLifeCycle
        public override void OnStart()
        {
            try {
                base.OnStart();

                VisibleButtonOK = true;
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
#endregion

        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try {
                var view = Instance as BatterRailSelectStakeoutPtView;
                // DoWork must return true before measuring starts. A false result keeps the user
                // on this screen.
                if ((view != null) && (view.DoWork())) {
                    // The pair is the TS and the GNSS stakeout-measure fragment.
                    // StartFragmentMeaasureEx is awaited so its exceptions land in this catch.
                    await StartFragmentMeaasureEx(typeof(BatterRailStakeoutMeasureTSFragment), typeof(BatterRailStakeoutMeasureGNSSFragment), true, true);

                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnOptionsItemSelected(object sender, EventArgs e) {
            try {
                base.OnOptionsItemSelected(sender, e);
                BatterRailSelectStakeoutPtView.OptionMenuItem menu = (BatterRailSelectStakeoutPtView.OptionMenuItem)0;
                // menu starts as the enum's zero value and is acted on only when GetMenuItem
                // resolves an item from sender. Station is the only case handled.
                if (SelectItemData.GetMenuItem<BatterRailSelectStakeoutPtView.OptionMenuItem>(sender, ref menu)) {
                    switch (menu)
                    {
                        case BatterRailSelectStakeoutPtView.OptionMenuItem.Station:
                        {
                            // 器械点設定
                            ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;
                        }
                    }
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
