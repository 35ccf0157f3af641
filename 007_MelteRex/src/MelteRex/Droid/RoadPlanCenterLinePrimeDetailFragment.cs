/*
 * Detail screen for one centre-line prime row. It takes its view from the shared road plan data
 * and calls the base OnVisibleButton after starting.
 */
namespace MelteRex.Droid
{
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    using System;

    public class RoadPlanCenterLinePrimeDetailFragment : BaseDetailFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLinePrimeDetailView;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                base.OnVisibleButton();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
