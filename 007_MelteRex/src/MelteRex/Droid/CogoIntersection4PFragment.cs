/*
 * Input screen for the Inx4p intersection. Its view works on GlobalData.CogoIntersectionLogic,
 * which the intersection submenu recreates before opening this page. On a valid OK, the computed
 * coordinate goes into the shared CogoLogic tagged Inx4p, and this page is recorded as the back
 * page. Then the common COGO result tab is started.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoIntersection4PFragment : BaseReferencePositionFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new CogoIntersection4PView(GlobalData.CogoIntersectionLogic);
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

                // DoWork is synchronous here. If it returns false, CogoLogic is left untouched and
                // no navigation happens.
                if (Instance is CogoIntersection4PView view &&
                    view.DoWork())
                {                    GlobalData.CogoLogic.SetCoordCalc(view.CoordCalc, CogoLogic.CogoType.Inx4p);
                    // The result tab is shared by the intersection, offset and road-point flows.
                    // Each flow stores its own page type here before starting it.
                    GlobalData.CogoLogic.BackPageType = typeof(CogoIntersection4PFragment);
                    StartFragment(typeof(CogoResultTabFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
