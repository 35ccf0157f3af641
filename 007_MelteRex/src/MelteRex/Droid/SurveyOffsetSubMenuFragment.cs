/*
 * Curve offset part of the offset survey flow. Its submenu stores whether the reference coordinate
 * is keyed in or selected, then opens the curve parameter screen. OK on that screen leads to the
 * curve reference-position screen. From there, OK opens TS or GNSS measurement, and the left
 * button opens a detail tab once the input passes a check. These views cast
 * GlobalData.StakeoutOffsetLogic with "as" to StakeoutCurveOffsetLogic, so they rely on the curve
 * branch of SurveyOffsetSubMenuFragment having installed that type; any other logic type makes the
 * cast yield null.
 */
using System;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class SurveyCurveOffsetSubMenuFragment : BaseFragment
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
                    // The initial value is only a placeholder, since a found menu item
                    // overwrites it.
                    SurveyOffsetReferencePositionSubMenuView.MenuItem menu = SurveyOffsetReferencePositionSubMenuView.MenuItem.Input;

                    // 決定したメニューの項目の呼び出し
                    if (SelectItemData.GetMenuItem(viewDetail, ref menu) == true)
                    {
                        // Both choices open SurveyCurvePrmFragment. Only the SelectWayCoord
                        // written to the shared logic differs.
                        if (menu == SurveyOffsetReferencePositionSubMenuView.MenuItem.Input)
                        {
                            GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.KeyIn;
                            this.StartFragment(typeof(SurveyCurvePrmFragment));
                        }
                        else
                        {
                            GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.Select;
                            this.StartFragment(typeof(SurveyCurvePrmFragment));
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

    /// <summary>
    /// 逆用　カーブオフセット画面
    /// </summary>
    public class SurveyCurvePrmFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // If the shared logic is not a StakeoutCurveOffsetLogic, this cast passes null to the
            // view.
            return new StakeoutCurveOffsetPrmView(GlobalData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);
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

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                var view = this.Instance as StakeoutCurveOffsetPrmView;
                if (view != null)
                {
                    // SetEvent here is paired with UnSetEvent in OnStop.
                    view.SetEvent();
                    // The controls are reinitialized from the view after its events are attached.
                    this.ReinitializeControls(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnStop()
        {
            try
            {
                base.OnStop();

                var view = this.Instance as StakeoutCurveOffsetPrmView;
                if (view != null)
                {
                    view.UnSetEvent();
                }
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
                base.OnButtonOKClick(sender, e);

                var view = Instance as StakeoutCurveOffsetPrmView;
                // The next screen opens only when the awaited DoWork returns true.
                if (view != null && await view.DoWork() == true)
                {
                    this.StartFragment(typeof(SurveyCurveOffsetReferencePositionFragment));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyCurveOffsetReferencePositionFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new StakeoutCurveOffsetReferencePositionView(GlobalData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;

                VisibleButtonLeft = true;
                // The left button opens the curve offset detail tab from this screen.
                ButtonLeftCaption = AppResources.CommonCaption_ConfirmationMap;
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
                base.OnButtonOKClick(sender, e);

                var view = Instance as StakeoutCurveOffsetReferencePositionView;
                if (view != null && await view.DoWork())
                {
                    // For example, KeyIn gives true and Select gives false, so only keyed-in
                    // coordinates enable the receiver for measurement.
                    bool isEnableReciever = GlobalData.StakeoutOffsetLogic.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.KeyIn;
                    await this.StartFragmentMeaasureEx(typeof(SurveyOffsetMeasureTSFragment), typeof(SurveyOffsetMeasureGNSSFragment), isEnableReciever);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonLeftClick(sender, e);

                var view = Instance as StakeoutCurveOffsetReferencePositionView;
                // Before opening the detail tab, the left button checks the input with
                // CheckInputData instead of DoWork.
                if(view != null && await view.CheckInputData())
                {
                    this.StartFragmentEx(typeof(StakeoutCurveOffsetDetailTabFragment));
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
                var view = this.Instance as StakeoutCurveOffsetReferencePositionView;

                base.OnOptionsItemSelected(sender, e);

                StakeoutCurveOffsetReferencePositionView.OptionMenuItem menu = StakeoutCurveOffsetReferencePositionView.OptionMenuItem.SelectReferenceStation;
                // As on the line offset screen, only a resolved SelectReferenceStation item starts
                // station setup.
                if (SelectItemData.GetMenuItem(sender, ref menu) &&
                    menu == StakeoutCurveOffsetReferencePositionView.OptionMenuItem.SelectReferenceStation)
                {
                    ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
