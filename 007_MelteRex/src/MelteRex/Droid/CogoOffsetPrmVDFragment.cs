/*
 * Second parameter screen in the offset flow, reached only for 3D. After DoWork(false) succeeds,
 * it finishes the same hand-off as the 2D path: it stores the target coordinate in CogoLogic with
 * a type chosen from DataType, then opens the result tab.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{    public class CogoOffsetPrmVDFragment : BaseReferencePositionFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new StakeoutOffsetPrmVDView(GlobalData.StakeoutOffsetLogic);
        }


		#region [[ global method ]]
		public override void OnStart()
        {            try
            {                base.OnStart();
                // OK is the only button shown.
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

                // On false, CogoLogic keeps whatever it held before and the user stays here.
                if (Instance is StakeoutOffsetPrmVDView view &&
                    view.DoWork(false))
                {                    CogoLogic.CogoType type = GlobalData.StakeoutOffsetLogic.DataType == BaseStakeoutOffsetLogic.Data_Type.Cut_Fill ? CogoLogic.CogoType.StakeoutPrmCF : CogoLogic.CogoType.StakeoutPrmRL;
                    GlobalData.CogoLogic.SetCoordCalc(view.StakeoutInfo.TargetCoordinate, type);
                    // The back page is CogoOffsetPrmFragment, not this screen, the same value the
                    // 2D path records.
                    GlobalData.CogoLogic.BackPageType = typeof(CogoOffsetPrmFragment);
                    StartFragmentEx(typeof(CogoResultTabFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
