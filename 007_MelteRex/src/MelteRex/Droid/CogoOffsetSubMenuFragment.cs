/*
 * Lets the user choose a line or curve offset and sets up shared state for that flow. Each branch
 * resets CogoLogic and replaces GlobalData.StakeoutOffsetLogic with the variant the next views
 * cast it to. It then sets SelectWayCoord to Coordinate and opens the first page of that flow.
 * Line goes straight to the reference position; Curve starts with the curve parameters.
 */
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoOffsetSubMenuFragment : BaseFragment
    {        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {            return new CogoOffsetSubMenuView();
        }


		#region [[ event method ]]
		protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {            try
            {                CogoOffsetSubMenuView.MenuItem menu = default;
                // Ignores taps that are not a ViewDetail or that GetMenuItem cannot map to a menu
                // value.
                if (CustomFragmentAdapter.GetItem(sender, e) is ViewDetail viewDetail &&
                    SelectItemData.GetMenuItem(viewDetail, ref menu))
                {                    var parcelable = new ParcelableData();

                    switch (menu)
                    {                        case CogoOffsetSubMenuView.MenuItem.Line:
                            GlobalData.CogoLogic = new CogoLogic();
                            // The later line views cast the shared logic with as
                            // StakeoutLineOffsetLogic. Creating this exact variant here keeps that
                            // cast from yielding null.
                            GlobalData.StakeoutOffsetLogic = new StakeoutLineOffsetLogic(GlobalData.DataCenter);
                            // Both branches start with SelectWayCoord set to Coordinate, before
                            // the first page is shown.
                            GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.Coordinate;
                            // Line skips any parameter page and opens the reference position
                            // screen directly.
                            StartFragmentEx(typeof(CogoLineOffsetReferencePositionFragment));
                            break;

                        case CogoOffsetSubMenuView.MenuItem.Curve:
                            GlobalData.CogoLogic = new CogoLogic();
                            // The curve parameter and curve reference views both cast to
                            // StakeoutCurveOffsetLogic, so this variant must be created here.
                            GlobalData.StakeoutOffsetLogic = new StakeoutCurveOffsetLogic(GlobalData.DataCenter);
                            GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.Coordinate;
                            // Curve starts on the parameter screen, and its OK leads on to the
                            // curve reference position.
                            StartFragmentEx(typeof(CogoCurvePrmFragment));
                            break;
                    }
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
