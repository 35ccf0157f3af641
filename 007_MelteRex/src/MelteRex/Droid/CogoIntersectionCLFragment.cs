/*
 * Input screen for the InxCL intersection. It works on the shared intersection logic the submenu
 * creates. On a valid OK it hands the view's CoordCalcs collection, not a single coordinate, to
 * CogoLogic tagged InxCL, records this page as the back page, and opens the common result tab.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoIntersectionCLFragment : BaseReferencePositionFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new CogoIntersectionCLView(GlobalData.CogoIntersectionLogic);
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

                // Synchronous DoWork; a false result leaves CogoLogic unchanged and keeps the user
                // on this screen.
                if (Instance is CogoIntersectionCLView view &&
                    view.DoWork())
                {                    GlobalData.CogoLogic.SetCoordCalc(view.CoordCalcs, CogoLogic.CogoType.InxCL);
                    // Set before the result tab starts, so the shared result tab carries this
                    // page's type rather than another flow's.
                    GlobalData.CogoLogic.BackPageType = typeof(CogoIntersectionCLFragment);
                    StartFragment(typeof(CogoResultTabFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
