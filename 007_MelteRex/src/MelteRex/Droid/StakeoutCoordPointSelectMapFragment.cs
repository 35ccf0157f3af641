/*
 * Lets the user pick a stakeout target by tapping a point on the map. A CAD entity tap goes
 * through OnCacControlEntityClickedCallback to CadControlEntityClicked. That method sets the
 * shared StakeoutInfo from the view's Coordinate and opens measurement with
 * StartFragmentMeaasureEx, passing both the standard and the GNSS fragment types. OnStart, the
 * parcel handling and the option menu match the list variant. The OK button is captioned New, the
 * station setup menu appears only for non-GNSS instruments, and the stakeout list or search
 * screens are tried before the base menu.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;

namespace MelteRex.Droid
{
    public class StakeoutCoordPointSelectMapFragment : CoordSelectMapFragment
    {
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCoordPointSelectMapView(dataCenter);
		}
        public override void OnStart()
        {
            try
            {
                base.OnStart();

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
                var stakeoutPointSelectMapView = Instance as StakeoutCoordPointSelectMapView;
                if (stakeoutPointSelectMapView != null)
                {
                    // Station setup is offered only when the instrument style is not GNSS.
                    stakeoutPointSelectMapView.UseStationSetupOptionMenu = !ConnectInstrumnetStylePrmIO.IsGNSS;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #region Child triggered events

        protected override void OnCacControlEntityClickedCallback()
        {
            // The callback is synchronous, so it starts the async void method without awaiting it.
            // Exceptions are caught inside that method.
            this.CadControlEntityClicked();
        }

        private async void CadControlEntityClicked()
        {
            try
            {
                CoordSelectMapView view = Instance as CoordSelectMapView;
                // Four conditions must all hold: a map view, a selected coordinate, a non-null
                // GlobalData.SelectData.SurveyCoordinates, and a pass from CheckSelectCoord
                // against the current station. If any fails, the tap does nothing.
                if (view != null && view.Coordinate != null && GlobalData.SelectData.SurveyCoordinates != null && StakeoutTools.CheckSelectCoord(view.Coordinate, GlobalData.DataCenter.CurrentStation))
                {
                    GlobalData.StakeoutLogic.StakeoutInfo = new StakeoutInfo(view.Coordinate);
                    await StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), true, false);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                StakeoutCoordPointSelectMapView view = Instance as StakeoutCoordPointSelectMapView;
                StakeoutCoordPointSelectMapView.OptionMenuItem stakeoutMenuIndex = StakeoutCoordPointSelectMapView.OptionMenuItem.StakeoutCoordList;
                // The sender is matched first against this view's enum, then against
                // BaseCoordSelectMapView's enum for SetSearch. A search passes SearchPointType as
                // Int with Bool set to true, and any other item goes to the base handler.
                if (SelectItemData.GetMenuItem<StakeoutCoordPointSelectMapView.OptionMenuItem>(sender, ref stakeoutMenuIndex) && stakeoutMenuIndex == StakeoutCoordPointSelectMapView.OptionMenuItem.StakeoutCoordList)
                {
                    base.StartFragmentEx(typeof(StakeoutCoordPointSOSelectTabFragment));
                }
                else
                {
                    BaseCoordSelectMapView.OptionMenuItem index = BaseCoordSelectMapView.OptionMenuItem.SetSearch;
                    if (SelectItemData.GetMenuItem<BaseCoordSelectMapView.OptionMenuItem>(sender, ref index) && index == BaseCoordSelectMapView.OptionMenuItem.SetSearch)
                    {
                        var data = new ParcelableData();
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
