/*
 * Serves the station setup menu. The parcel handed down from the activity sets _isFormCtrl, which
 * is passed into each station logic data object this menu creates in GlobalData before opening
 * that method's first screen. Every method except settings first asks the view to check the job
 * and station setup, and stays on the menu when the check fails. The settings item instead runs
 * the view's work behind a progress dialog and closes the module when that work succeeds.
 */
using System;
using Android.Content;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using static ObveDex.Mobile.App.StationSubMenuView;

namespace MelteRex.Droid
{
    public class StationSubMenuFragment : BaseFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return new ObveDex.Mobile.App.StationSubMenuView(dataCenter, GlobalData.TSControl);
        }

        /// <summary>
        /// This is false when no parcel was supplied and the parcel's Bool otherwise. Every logic
        /// data constructor below reads it.
        /// </summary>
        private bool _isFormCtrl;

        protected override void OnGetParcelableData()
        {
            base.OnGetParcelableData();

            ParcelableData parcel = this.GetParcelableExtra();

            bool isFormCtrl = parcel == null ? false : parcel.Bool;

            _isFormCtrl = isFormCtrl;
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ObveDex.Mobile.App.StationSubMenuView instance = this.Instance as ObveDex.Mobile.App.StationSubMenuView;
                ViewDetail viewDetail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                if (viewDetail != null && instance != null)
                {
                    // A null viewDetail or a view of another type leaves the menu as it is, and a
                    // Data value without a case falls into default and does nothing.
                    switch ((MenuItem)viewDetail.SelectItemData.Data)
                    {
                        case MenuItem.StationKnownPoint:
                            if (!instance.CheckJobAndStationSetup(false))
                                break;

                            // A new logic data object replaces any previous one, so each pick of
                            // this item starts from a new object.
                            GlobalData.StationKnownPointLogicData =
                                     new StationKnownPointLogicData(GlobalData.DataCenter, this._isFormCtrl);

                            this.StartFragment(typeof(MelteRex.Droid.StationKnownPointFragment), null);
                            break;

                        case MenuItem.StationResection:
                            if (!instance.CheckJobAndStationSetup(false))
                                break;

                            GlobalData.StationResectionPointLogicData =
                                 new StationResectionPointLogicData(GlobalData.DataCenter, this._isFormCtrl);

                            this.StartFragment(typeof(MelteRex.Droid.StationResectionPointSelectFragment), null);
                            break;

                        case MenuItem.StationBenchmark:
                            // Benchmark and backsight orientation check pass true to
                            // CheckJobAndStationSetup, while the other checked methods pass false.
                            if (!instance.CheckJobAndStationSetup(true))
                                break;

                            GlobalData.StationBenchmarkLogicData =
                                 new StationBenchmarkLogicData(GlobalData.DataCenter, this._isFormCtrl);

                            this.StartFragment(typeof(MelteRex.Droid.StationBenchmarkFragment), null);
                            break;

                        case MenuItem.StationBacksightOrientationCheck:
                            if (!instance.CheckJobAndStationSetup(true))
                                break;

                            // No logic data object is created for this item.
                            this.StartFragment(typeof(MelteRex.Droid.StationBSCheckFragment), null);
                            break;

                        case MenuItem.StationInfomation:
                            if (!instance.CheckJobAndStationSetup(false))
                                break;

                            this.StartFragment(typeof(MelteRex.Droid.StationInfomationFragment), null);

                            break;

                        case MenuItem.StationKnownLine:
                            if (!instance.CheckJobAndStationSetup(false))
                                break;

                            // Known line sets up two objects: its own logic data and a new
                            // resection logic data, both created with the same _isFormCtrl.
                            GlobalData.StationknownLineLogicData =
                                    new StationknownLineLogicData(GlobalData.DataCenter, this._isFormCtrl);

                            GlobalData.StationResectionPointLogicData =
                                    new StationResectionPointLogicData(GlobalData.DataCenter, this._isFormCtrl);

                            this.StartFragment(typeof(MelteRex.Droid.StationKnownLinePoint1stFragment), null);
                            break;

                        case MenuItem.StationSettings:
                            // No job or station check runs for settings. The dialog's Show is
                            // given DoWork to run.
                            this.Progress = new CustomProgressDialog(this.Activity);
                            this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                            this.Progress.Show(this.DoWork);
                            break;

                        default:
                            break;
                    }
                }

            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }

        /// <summary>
        /// This method is async void, so it catches and reports its own exceptions, and errors
        /// cannot reach the caller.
        /// </summary>
        private async void DoWork()
        {
            try
            {
                ObveDex.Mobile.App.StationSubMenuView view = this.Instance as ObveDex.Mobile.App.StationSubMenuView;
                // The awaited DoWrok result decides the outcome: true ends the module, while false
                // or a null view leaves it open.
                if ((view != null) && (await view.DoWrok() == true))
                {
                    this.FinishModule();
                }
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
            finally
            {
                // This runs after the await completes or fails, or right away for a null view. The
                // dialog closes and Progress is cleared for the next settings run.
                this.Progress.Dismiss();
                this.Progress = null;
            }
        }
    }
}
