/*
 * Lets the user pick a stakeout target from the coordinate list. A tapped point must pass
 * StakeoutTools.CheckSelectCoord against the current station; it then becomes the shared
 * StakeoutInfo. The measurement screen opens through StartFragmentMeaasureEx, which receives both
 * the standard and the GNSS measurement fragment types. Detail requests go to
 * StakeoutCoordPointDetailFragment. The option menu adds the stakeout coordinate list and a search
 * screen on top of the base list's menu.
 */
using Android.Widget;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;

namespace MelteRex.Droid
{
    public class StakeoutCoordPointSelectListFragment : BaseCoordSelectListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new StakeoutCoordPointSelectListView(dataCenter);
        }
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // The OK button is shown with the New caption. No click handler for it is
                // overridden in this class.
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_New;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();
                var stakeoutPointSelectListView = Instance as StakeoutCoordPointSelectListView;
                if (stakeoutPointSelectListView != null)
                {
                    // The station setup option menu is offered only when the connected instrument
                    // style is not GNSS. If Instance is not a StakeoutCoordPointSelectListView,
                    // the flag is left unchanged.
                    stakeoutPointSelectListView.UseStationSetupOptionMenu = !ConnectInstrumnetStylePrmIO.IsGNSS;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #region Child triggered events

        protected override async void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewObject item = this.CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                SurveyCoordinate selected = GetSurveyCoordinate(item);
                // A row that yields no SurveyCoordinate, or that fails the check against
                // GlobalData.DataCenter.CurrentStation, is ignored without any message from this
                // method.
                if (selected != null && StakeoutTools.CheckSelectCoord(selected, GlobalData.DataCenter.CurrentStation))
                {
                    GlobalData.StakeoutLogic.StakeoutInfo = new StakeoutInfo(selected);
                    // StakeoutInfo is replaced before the await, so it is already in place when
                    // the measurement screen opens.
                    await StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), true, false);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void StartCoordEditDetailFragment(ParcelableData data)
        {
            this.StartFragmentEx(typeof(StakeoutCoordPointDetailFragment), data);
        }
        #endregion
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                StakeoutCoordPointSelectListView view = Instance as StakeoutCoordPointSelectListView;
                StakeoutCoordPointSelectListView.OptionMenuItem stakeoutMenuIndex = StakeoutCoordPointSelectListView.OptionMenuItem.StakeoutCoordList;
                // The sender is matched first against this view's own menu enum, where
                // StakeoutCoordList opens the stakeout coordinate selection tabs. Only if that
                // match fails is the sender checked against the base enum for SetSearch. Any other
                // item goes to the base handler.
                if (SelectItemData.GetMenuItem<StakeoutCoordPointSelectListView.OptionMenuItem>(sender, ref stakeoutMenuIndex) && stakeoutMenuIndex == StakeoutCoordPointSelectListView.OptionMenuItem.StakeoutCoordList)
                {
                    base.StartFragmentEx(typeof(StakeoutCoordPointSOSelectTabFragment));
                }
                else
                {
                    BaseCoordSelectListView.OptionMenuItem index = BaseCoordSelectListView.OptionMenuItem.SetSearch;
                    if (SelectItemData.GetMenuItem<BaseCoordSelectListView.OptionMenuItem>(sender, ref index) && index == BaseCoordSelectListView.OptionMenuItem.SetSearch)
                    {
                        var data = new ParcelableData();
                        // The search screen receives the view's current SearchPointType as Int,
                        // with Bool set to true.
                        data.Int = (int)view.SearchPointType;
                        data.Bool = true;

                        StartFragmentEx(typeof(CoordSelectSortListTabFragment), data);
                    }
                    else
                    {
                        base.OnOptionsItemSelected(sender, e);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
