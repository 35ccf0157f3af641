/*
 * Result tab of the cross-section road data manager; its view comes from GlobalData.DataEditLogic
 * instead of being created here.
 */
using MelteRex.Droid;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// DataEdit→Cross section→Cross section result
    /// </summary>
    public class DataEditXSecRoadDataManagerResultFragment : BaseRoadPlanListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecRoadDataManagerResultView();
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                DataEditXSecRoadDataManagerResultView view = (Instance as DataEditXSecRoadDataManagerResultView);

                if (view != null)
                {
                    // Rows are rebuilt and the controls rebound on every resume, so results
                    // changed on other tabs or screens appear when this tab comes back.
                    view.ReInitializeListView();
                    ReinitializeControls(Instance);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
