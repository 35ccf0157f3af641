/*
 * Record page for a road reference result. It builds its view from the shared road point logic and
 * the first coordinate stored in CogoLogic. OK records through the view's DoWork and, on success,
 * goes back to the point selection tab.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoRoadRefResultFragment : BaseFragment
    {        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {            if (GlobalData.CogoLogic != null)
            {                SurveyCoordinate coord = Util.Find<SurveyCoordinate>(GlobalData.CogoLogic.CoordCalcList, 0);
                // Util.Find with index 0 asks for the first SurveyCoordinate in CoordCalcList. If
                // CogoLogic is null or Find gives null, OnCreateInstance returns null and no view
                // is built.
                if (coord != null)
                {                    return new CogoRoadRefResultView(GlobalData.StakeoutRoadPointLogic, coord);
                }            }
            return null;
        }

		#region [[ global method ]]
		public override void OnStart()
        {            try
            {                base.OnStart();
                VisibleButtonOK = true;
				// OK is relabeled Record.
				ButtonOKCaption = AppResources.CommonCaption_Record;
			}            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion

		#region [[ event method ]]
		/// <summary>
		/// The type check also covers the null instance case. After a successful DoWork, the flow
		/// returns to the point selection tab rather than opening a new page.
		/// </summary>
		protected override void OnButtonOKClick(object sender, EventArgs e)
        {            try
            {                if (Instance is CogoRoadRefResultView view &&
                    view.DoWork())
                {                    BackToFragmentEx(typeof(CogoRoadRefCoordPointSelectTabFragment), null);
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
