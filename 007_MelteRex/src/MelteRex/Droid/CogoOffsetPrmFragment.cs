/*
 * Offset parameter screen shared by the line and curve offset flows, working on the base
 * GlobalData.StakeoutOffsetLogic. After OK's DoWork(false) succeeds, the path depends on the
 * logic's Dimention. If it is not 3D, the target coordinate goes straight into CogoLogic and the
 * result tab opens. If it is 3D, the VD parameter screen opens first, and that screen finishes the
 * same hand-off.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoOffsetPrmFragment : BaseReferencePositionFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new StakeoutOffsetPrmView(GlobalData.StakeoutOffsetLogic);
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
		protected override void OnButtonOKClick(object sender, EventArgs e)
        {            try
            {                base.OnButtonOKClick(sender, e);

                // If DoWork returns false, nothing is stored and neither branch runs.
                if (Instance is StakeoutOffsetPrmView view &&
                    view.DoWork(false))
                {                    if (GlobalData.StakeoutOffsetLogic.Dimention != Dimention._3D)
                    {                        CogoLogic.CogoType type = GlobalData.StakeoutOffsetLogic.DataType == BaseStakeoutOffsetLogic.Data_Type.Cut_Fill ? CogoLogic.CogoType.StakeoutPrmCF : CogoLogic.CogoType.StakeoutPrmRL;
                        // The result type follows DataType: Cut_Fill selects StakeoutPrmCF, and
                        // any other value selects StakeoutPrmRL.
                        GlobalData.CogoLogic.SetCoordCalc(view.StakeoutInfo.TargetCoordinate, type);
                        // Recorded before the result tab opens. The VD screen stores this same
                        // page type.
                        GlobalData.CogoLogic.BackPageType = typeof(CogoOffsetPrmFragment);
                        StartFragmentEx(typeof(CogoResultTabFragment));
                    }                    else
                    {                        StartFragment(typeof(CogoOffsetPrmVDFragment));
                    }
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
