/*
 * List tab for choosing a coordinate point for a road reference result. Tapping a row resolves it
 * to a SurveyCoordinate and checks it with the view's IsCalcOK. If the check passes, the point is
 * stored in CogoLogic as CogoRoad and the road result tab opens. The options menu runs the base
 * handling, and its XSectionSpan item opens the cross-section span selection.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoRoadRefCoordPointSelectListFragment : BaseCoordSelectListFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new CogoRoadRefCoordPointSelectListView(dataCenter);
        }

		#region [[ global method ]]
		public override void OnStart()
        {            try
            {                base.OnStart();
                // OK is shown and relabeled New.
                VisibleButtonOK = true;
				ButtonOKCaption = AppResources.CommonCaption_New;
			}            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion

		#region [[ event method ]]
		protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {            try
            {                var view = Instance as CoordSelectListAllView;
                // All four conditions must hold: the row is a ViewObject, GetSurveyCoordinate
                // gives a SurveyCoordinate, Instance is a CoordSelectListAllView (the as-cast
                // gives null otherwise), and IsCalcOK accepts the point. If any fails, the tap is
                // ignored.
                if (CustomFragmentAdapter.GetItem(sender, e) is ViewObject o &&
                    GetSurveyCoordinate(o) is SurveyCoordinate coord &&
                    view != null &&
                    view.IsCalcOK(coord))
                {                    GlobalData.CogoLogic.SetCoordCalc(coord, type: CogoLogic.CogoType.CogoRoad);
                    // The road result page reads this point back as the first entry of
                    // CoordCalcList.
                    StartFragmentEx(typeof(CogoRoadRefResultTabFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The base handler runs only when Instance is the road list view; other instances ignore
        /// the menu entirely.
        /// </summary>
        protected override void OnOptionsItemSelected(System.Object sender, EventArgs e)
        {            try
            {                if (Instance is CogoRoadRefCoordPointSelectListView view)
                {                    base.OnOptionsItemSelected(sender, e);

                    CogoRoadRefCoordPointSelectListView.OptionMenuItem menu = default;
                    // After the base handling, only XSectionSpan navigates further. Any other
                    // item, or a failed mapping, stops there.
                    if (SelectItemData.GetMenuItem(sender, ref menu) &&
                        menu == CogoRoadRefCoordPointSelectListView.OptionMenuItem.XSectionSpan)
                    {                        StartFragmentEx(typeof(XSectionSpanSelectFragment));
                    }
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
