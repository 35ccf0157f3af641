/*
 * Takes the parameters for a curve offset and is the first screen after Curve is chosen in the
 * offset submenu. Its view wraps the shared offset logic cast to StakeoutCurveOffsetLogic. The
 * view's events are attached in OnResume and detached in OnStop, so they are hooked up only while
 * the screen is in the foreground. OK awaits the view's DoWork and, on success, opens the curve
 * reference position screen.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoCurvePrmFragment : BaseFragment
    {        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {            return new StakeoutCurveOffsetPrmView(GlobalData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);
        }


		#region [[ global method ]]
		public override void OnStart()
        {            try
            {                base.OnStart();
                // Only OK is shown here; there is no left button on this page.
                VisibleButtonOK = true;
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {            try
            {                base.OnResume();

                if (Instance is StakeoutCurveOffsetPrmView view)
                {
                    // SetEvent runs on every resume, before the controls are reinitialized, and
                    // OnStop pairs it with UnSetEvent.
                    view.SetEvent();
                    ReinitializeControls(view);
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnStop()
        {            try
            {                base.OnStop();

                // Matches the SetEvent call in OnResume.
                if (Instance is StakeoutCurveOffsetPrmView view)
                    view.UnSetEvent();
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion

		#region [[ event method ]]
		protected override async void OnButtonOKClick(object sender, EventArgs e)
        {            try
            {                base.OnButtonOKClick(sender, e);

                // Handlers are async void, so any exception from the awaited DoWork surfaces
                // inside this try and reaches MesBox.ShowUnexpected. A false result keeps the user
                // on this screen.
                if (Instance is StakeoutCurveOffsetPrmView view &&
                    await view.DoWork())
                {                    StartFragment(typeof(CogoCurveOffsetReferencePositionFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
