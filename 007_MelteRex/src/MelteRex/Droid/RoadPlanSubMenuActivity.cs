/*
 * Shows the route-plan submenu. The view comes from the job logic, and each of the three menu
 * items opens its own fragment for the centre line, vertical alignment or cross-section
 * components.
 */
using System;

using Android.OS;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using AndroidView = Android.Views;
using AndroidWidget = Android.Widget;

namespace MelteRex.Droid
{
    /// <summary>
    /// 路線計画サブメニュー画面クラス
    /// </summary>
    public class RoadPlanSubMenuActivity : BaseActivity
    {
        public override string ApplicationTitle => AppResources.MainMenu_Job_DesignData;

        protected override void OnCreate(Bundle bundle)
		{
		    try
		    {
                base.OnCreate(bundle);

                StartFragment(bundle, typeof(RoadPlanSubMenuFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 路線計画サブメニュー画面用フラグメントクラス
    /// </summary>
    public class RoadPlanSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // JobLogic chooses which submenu view is shown.
            return GlobalData.JobLogic.GetRoadPlanSubMenuView();
        }

        /// <summary>
        /// メニューが選択された時
        /// </summary>
        protected override void OnListView_ItemClick(object sender, AndroidWidget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var item = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // CenterLine is only a default; the switch runs only when GetMenuItem recognises
                // the tapped item.
                var menu = RoadPlanSubMenuView.MenuItem.CenterLine;
                if (SelectItemData.GetMenuItem<RoadPlanSubMenuView.MenuItem>(item, ref menu))
                {
                    switch (menu)
                    {
                        case RoadPlanSubMenuView.MenuItem.CenterLine:
                            // 路線情報(中心線)
                            this.StartFragment(typeof(RoadCenterLineTabFragment), null);
                            break;
                        case RoadPlanSubMenuView.MenuItem.VerticalAlignment:
                            // 路線縦断変化点
                            this.StartFragment(typeof(RoadPlanVerticalListFragment), null);
                            break;
                        case RoadPlanSubMenuView.MenuItem.SectionComponent:
                            // 路線横断構成点
                            this.StartFragment(typeof(RoadPlanXsectionTabFragment), null);
                            break;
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
