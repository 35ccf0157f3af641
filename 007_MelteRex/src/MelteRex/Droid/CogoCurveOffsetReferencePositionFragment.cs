/*
 * Collects the reference position for a curve offset. It works on the shared
 * GlobalData.StakeoutOffsetLogic, cast to the curve variant, so it uses the same logic object as
 * the curve parameter screen before it and the offset parameter screen after it. OK runs the
 * view's async DoWork and, if it succeeds, goes on to the offset parameters. The left button runs
 * only the input check and, if that passes, opens the curve offset detail tab.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoCurveOffsetReferencePositionFragment : BaseReferencePositionFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new StakeoutCurveOffsetReferencePositionView(GlobalData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);
        }


		#region [[ global method ]]
		public override void OnStart()
        {            try
            {                base.OnStart();
                // Both OK and the left button are shown, and the left button is relabeled with the
                // map-confirmation caption.
                VisibleButtonOK = true;
                VisibleButtonLeft = true;
                ButtonLeftCaption = AppResources.CommonCaption_ConfirmationMap;
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion

		#region [[ event method ]]
		protected override async void OnButtonOKClick(object sender, EventArgs e)
        {            try
            {                base.OnButtonOKClick(sender, e);

                // OnCreateInstance uses an as-cast, so the view gets null if the shared logic is
                // not the curve variant. Navigation needs both the type match and an awaited
                // DoWork returning true; otherwise the user stays on this screen.
                if (Instance is StakeoutCurveOffsetReferencePositionView view &&
                    await view.DoWork())
                {                    StartFragmentEx(typeof(CogoOffsetPrmFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }

		protected override async void OnButtonLeftClick(object sender, EventArgs e)
        {            try
            {                base.OnButtonLeftClick(sender, e);

                if (Instance is StakeoutCurveOffsetReferencePositionView view)
                {
                    // Only CheckInputData runs here, not DoWork; a false result leaves the user on
                    // this screen.
                    if (await view.CheckInputData())
                        StartFragmentEx(typeof(StakeoutCurveOffsetDetailTabFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
