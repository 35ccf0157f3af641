/*
 * Road point selection within COGO. Its view is built from the shared DataCenter and
 * GlobalData.StakeoutRoadPointLogic. When OK's DoWork succeeds, the stakeout target coordinate
 * goes into CogoLogic as RoadPoint, this page becomes the back page, and the common result tab
 * opens.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoRoadSelectPointFragment : BaseStakeoutRoadSelectPointFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new StakeoutRoadSelectPointView(GlobalData.DataCenter, GlobalData.StakeoutRoadPointLogic);
        }


		#region [[ global method ]]
		public override void OnStart()
        {            try
            {                base.OnStart();
                VisibleButtonOK = true;
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion

		#region [[ event method ]]
		/// <summary>
		/// The base OK handler is not called here; the handler goes straight to the view type check
		/// and DoWork.
		/// </summary>
		protected override void OnButtonOKClick(object sender, EventArgs e)
        {            try
            {                if (Instance is StakeoutRoadSelectPointView view &&
                    view.DoWork())
                {                    GlobalData.CogoLogic.SetCoordCalc(view.StakeoutRoadData.StakeoutInfo.TargetCoordinate, CogoLogic.CogoType.RoadPoint);
                    // Stored before the result tab starts, as every flow that uses
                    // CogoResultTabFragment does.
                    GlobalData.CogoLogic.BackPageType = typeof(CogoRoadSelectPointFragment);
                    StartFragmentEx(typeof(CogoResultTabFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
