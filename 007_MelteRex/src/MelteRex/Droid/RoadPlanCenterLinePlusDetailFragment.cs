/*
 * Detail screen for one centre-line plus row. It takes its view from the shared road plan data and
 * calls the base OnVisibleButton after starting.
 */
namespace MelteRex.Droid
{
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    using System;

    public class RoadPlanCenterLinePlusDetailFragment : BaseDetailFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLinePlusDetailView;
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
