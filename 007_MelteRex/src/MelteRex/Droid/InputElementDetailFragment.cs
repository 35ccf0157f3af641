/*
 * Detail screen for one centre-line input element. It takes its view from the shared road plan
 * data, and after the base start-up it calls OnVisibleButton on the base.
 */
namespace MelteRex.Droid
{
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    using System;

    public class InputElementDetailFragment : BaseDetailFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLineInputElementDetailView;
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
