/*
 * Entry point of the remote survey: the activity takes its title from resources and opens a
 * submenu fragment. Picking Reset or MainControl replaces GlobalData.RemoteData with a new object
 * built on the data center. It marks that object as coming from this activity and records which
 * way was chosen. It then passes both the TS and the GNSS RDM measure fragment types to
 * StartFragmentMeaasureEx. Picking REM opens the REM measure screen directly and leaves RemoteData
 * unchanged.
 */
using System;


using Android.OS;
using Android.Views;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;


namespace MelteRex.Droid
{
    /// <summary>
    /// リモート測量画面
    /// </summary>
    public class SurveyRemoteActivity : BaseActivity
    {
        public override string ApplicationTitle
        {
            get { return AppResources.MainMenu_Survey_Remote; }
        }


        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                StartFragment(bundle, typeof(SurveyRemoteSubMenuFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

    }



    /// <summary>
    /// リモート測量サブメニュー画面
    /// </summary>
    public class SurveyRemoteSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyRemoteSubMenuView();
        }

        protected override async void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var viewDetail = this.CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // MainControl is only the starting value the ref parameter needs; the switch runs
                // only when GetMenuItem returns true and sets the item.
                var item = SurveyRemoteSubMenuView.MenuItem.MainControl;
                if (SelectItemData.GetMenuItem(viewDetail, ref item))
                {
                    switch (item)
                    {
                        case SurveyRemoteSubMenuView.MenuItem.Reset:
                        case SurveyRemoteSubMenuView.MenuItem.MainControl:
                            {
                                // The new RemoteData replaces the object in GlobalData before the
                                // RDM measure screens are created, because their views are built
                                // from GlobalData.RemoteData.
                                GlobalData.RemoteData = new RemoteData(GlobalData.DataCenter);
                                GlobalData.RemoteData.RemoteSurvey = RemoteSurvey.SurveyRemoteActivity;
                                // Example: choosing Reset stores RemoteWay.Reset, and choosing
                                // MainControl stores RemoteWay.MainControl.
                                GlobalData.RemoteData.RemoteWay = (item == SurveyRemoteSubMenuView.MenuItem.Reset) ? RemoteWay.Reset : RemoteWay.MainControl;
                                await StartFragmentMeaasureEx(typeof(SurveyRemoteRDMMeasureTSFragment), typeof(SurveyRemoteRDMMeasureGNSSFragment), false, true);
                                break;
                            }
                        case SurveyRemoteSubMenuView.MenuItem.REM:
                            {
                                // REM does not create a RemoteData; its measure view is built
                                // without one.
                                StartFragment(typeof(SurveyRemoteREMMeasureFragment), null);
                                break;
                            }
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
