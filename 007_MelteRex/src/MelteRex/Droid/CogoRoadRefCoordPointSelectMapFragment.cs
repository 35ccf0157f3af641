/*
 * Map tab for choosing a coordinate point for a road reference result. When a map entity is
 * clicked, the view's current Coordinate must pass IsCalcOK. If it does, the point is stored in
 * CogoLogic as CogoRoad and the road result tab opens, the same hand-off the list tab makes. The
 * options menu matches the list tab: base handling first, then XSectionSpan opens the span
 * selection.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoRoadRefCoordPointSelectMapFragment : CoordSelectMapFragment
    {        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {            return new CogoRoadRefCoordPointSelectMapView(dataCenter);
        }

		#region [[ global method ]]
		public override void OnStart()
        {            try
            {                base.OnStart();
                VisibleButtonOK = true;
				// OK is shown with the New caption, as on the list tab.
				ButtonOKCaption = AppResources.CommonCaption_New;
			}            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion

		#region [[ event method ]]
        /// <summary>
        /// The callback receives no arguments, so the view's Coordinate property is what is checked
        /// and stored. A failed IsCalcOK leaves CogoLogic unchanged.
        /// </summary>
        protected override void OnCacControlEntityClickedCallback()
        {            try
            {                if (Instance is CogoRoadRefCoordPointSelectMapView view &&
                    view.IsCalcOK(view.Coordinate))
                {                    GlobalData.CogoLogic.SetCoordCalc(view.Coordinate, type: CogoLogic.CogoType.CogoRoad);
                    // The road result page picks this coordinate up from index 0 of CoordCalcList.
                    StartFragmentEx(typeof(CogoRoadRefResultTabFragment));
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Base handling runs only if Instance is the road map view.
        /// </summary>
        protected override void OnOptionsItemSelected(System.Object sender, EventArgs e)
        {            try
            {                if (Instance is CogoRoadRefCoordPointSelectMapView view)
                {                    base.OnOptionsItemSelected(sender, e);

                    CogoRoadRefCoordPointSelectMapView.OptionMenuItem menu = default;
                    // Only XSectionSpan leads to another page; other menu values end after the
                    // base handler.
                    if (SelectItemData.GetMenuItem(sender, ref menu) &&
                        menu == CogoRoadRefCoordPointSelectMapView.OptionMenuItem.XSectionSpan)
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
