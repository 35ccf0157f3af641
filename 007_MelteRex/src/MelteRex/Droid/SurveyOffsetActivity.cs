/*
 * Builds the offset survey flow. The activity opens a submenu, and the chosen entry puts a new
 * line or curve offset logic into GlobalData.StakeoutOffsetLogic. The later screens shown here
 * read that shared instance. The line branch then asks whether the reference position is keyed in
 * or selected, stores the answer as SelectWayCoord, and opens the reference-position screen. OK on
 * that screen leads to TS or GNSS measurement. After a measurement, both measurement fragments
 * open a result tab with Results and Record pages, and recording on Results closes that page.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class SurveyOffsetActivity : BaseActivity
    {
        public override string ApplicationTitle { get { return AppResources.MainMenu_Survey_Offset; } }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Only the submenu is opened here. The offset logic is created later, when a menu
                // item is chosen.
                this.StartFragment(bundle, typeof(SurveyOffsetSubMenuFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyOffsetSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyOffsetSubMenuView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail viewDetail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                if (viewDetail != null)
                {
                    // LineOffset is only a starting value. GetMenuItem overwrites it through ref
                    // when the item resolves.
                    SurveyOffsetSubMenuView.MenuItem menu = SurveyOffsetSubMenuView.MenuItem.LineOffset;

                    // 決定したメニューの項目の呼び出し
                    if (SelectItemData.GetMenuItem(viewDetail, ref menu) == true)
                    {
                        switch (menu)
                        {
                            case SurveyOffsetSubMenuView.MenuItem.LineOffset:
                                // A new logic replaces any previous one, so choosing again from
                                // this menu starts with new offset state.
                                GlobalData.StakeoutOffsetLogic = new StakeoutLineOffsetLogic(GlobalData.DataCenter);
                                this.StartFragment(typeof(SurveyLineOffsetSubMenuFragment));
                                break;
                            // Every item other than LineOffset falls into this default and selects
                            // the curve offset branch.
                            default:
                                GlobalData.StakeoutOffsetLogic = new StakeoutCurveOffsetLogic(GlobalData.DataCenter);
                                this.StartFragment(typeof(SurveyCurveOffsetSubMenuFragment));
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

    public class SurveyLineOffsetSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyOffsetReferencePositionSubMenuView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail viewDetail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                if (viewDetail != null)
                {
                    SurveyOffsetReferencePositionSubMenuView.MenuItem menu = SurveyOffsetReferencePositionSubMenuView.MenuItem.Input;

                    // 決定したメニューの項目の呼び出し
                    if (SelectItemData.GetMenuItem(viewDetail, ref menu) == true)
                    {
                        ParcelableData intentData = new ParcelableData();

                        // Both choices open the same reference-position screen. Only
                        // SelectWayCoord differs, and it later decides the receiver flag passed to
                        // measurement.
                        if (menu == SurveyOffsetReferencePositionSubMenuView.MenuItem.Input)
                        {
                            GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.KeyIn;
                            this.StartFragment(typeof(SurveyLineOffsetReferencePositionFragment));
                        }
                        else
                        {
                            GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.Select;
                            this.StartFragment(typeof(SurveyLineOffsetReferencePositionFragment));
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

    public class SurveyLineOffsetReferencePositionFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is built over the offset logic installed by SurveyOffsetSubMenuFragment.
            return new StakeoutLineOffsetReferencePositionView(GlobalData.StakeoutOffsetLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The base OK handling runs before the view's own DoWork.
                base.OnButtonOKClick(sender, e);

                var view = Instance as StakeoutLineOffsetReferencePositionView;
                if (view != null && view.DoWork() == true)
                {
                    // The flag is true only for keyed-in coordinates. KeyIn gives true, and Select
                    // gives false.
                    bool isEnableReciever = GlobalData.StakeoutOffsetLogic.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.KeyIn;
                    await this.StartFragmentMeaasureEx(typeof(SurveyOffsetMeasureTSFragment), typeof(SurveyOffsetMeasureGNSSFragment), isEnableReciever);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as StakeoutLineOffsetReferencePositionView;

                // The base handling of the option menu runs first.
                base.OnOptionsItemSelected(sender, e);

                StakeoutLineOffsetReferencePositionView.OptionMenuItem menu = StakeoutLineOffsetReferencePositionView.OptionMenuItem.SelectReferenceStation;
                // The menu variable starts at SelectReferenceStation, but it counts only when
                // GetMenuItem resolves the sender to that item.
                if (SelectItemData.GetMenuItem(sender, ref menu) &&
                    menu == StakeoutLineOffsetReferencePositionView.OptionMenuItem.SelectReferenceStation)
                {
                    // Station setup is opened as a separate activity module, not as a fragment
                    // inside this activity.
                    ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyOffsetMeasureTSFragment : BaseMeasureTSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The TS view gets the shared instrument control, target settings and offset logic
            // from GlobalData.
            return new SurveyLineOffsetMeasureTSView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.StakeoutOffsetLogic);
        }

        /// <summary>
        /// 計測ボタンを押下
        /// </summary>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                // The result tab opens after the base handler returns, with no check of its
                // outcome. Only an exception skips the navigation.
                base.OnButtonOKClicked(sender, e);
                StartFragmentEx(typeof(SurveyOffsetResultTabFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyOffsetMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyOffsetMeasureGNSSView(dataCenter, GlobalData.GNSSControl, GlobalData.StakeoutOffsetLogic);
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                // This follows the same order as the TS fragment: base measurement handling first,
                // then the shared result tab.
                StartFragmentEx(typeof(SurveyOffsetResultTabFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyOffsetResultTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // The Results tab is added before the Record tab.
                TabContent tabContent1 = new TabContent(typeof(SurveyOffsetResultFragment), AppResources.CommonCaption_Results);
                TabContent tabContent2 = new TabContent(typeof(SurveyOffsetRecordFragment), AppResources.CommonCaption_Record);
                TabContentList.Add(tabContent1);
                TabContentList.Add(tabContent2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyOffsetResultFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The result view reads the same shared offset logic that the measurement views were
            // built with.
            return new SurveyOffsetResultView(GlobalData.StakeoutOffsetLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var view = Instance as SurveyOffsetResultView;
                // The page closes only when DoWork returns true. Otherwise it stays open.
                if (view != null && view.DoWork())
                {
                    FinishFragmentEx();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
