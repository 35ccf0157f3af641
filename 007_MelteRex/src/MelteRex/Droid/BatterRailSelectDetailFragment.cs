/*
 * Shows the detail tab of the batter-rail selection, using a view that GlobalData.BatterRailLogic
 * supplies. This tab and the element tab share the logic's XSection: the element tab copies its
 * view's XSection into the logic on resume, and this tab recalculates from that value each time it
 * resumes. Tapping a list item picks a result and redraws. The three buttons go to measuring (TS
 * or GNSS fragment), go to design-point stakeout, or log the current XSection. Each handler shows
 * its exceptions with MesBox.ShowUnexpected rather than passing them on.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class BatterRailSelectDetailFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var ret = GlobalData.BatterRailLogic.GetBatterRailSelectDetailView();
            return ret;
        }

        #region AndroidLifeCycle
        /// <summary>
        /// Sets up the three action buttons on each start: OK measures, Left stakes out and Center
        /// records.
        /// </summary>
        public override void OnStart() {
            try {
                base.OnStart();

                VisibleButtonOK = true;
                VisibleButtonLeft = true;
                VisibleButtonCenter = true;

                ButtonOKCaption = AppResources.CommonCaption_Survey;
                ButtonLeftCaption = AppResources.CommonCaption_Stakeout;
                ButtonCenterCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // 描画要求
                var view = Instance as BatterRailSelectDetailView;
                if (view != null)
                {
                    // Recalculation comes before Invalidate so the redraw uses values for the
                    // logic's current XSection; if Instance is not a BatterRailSelectDetailView,
                    // the cast gives null and nothing is drawn.
                    view.CalcAll(GlobalData.BatterRailLogic.XSection);
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try {
                var item = CustomFragmentAdapter.GetItem(sender, e);
                var view = Instance as BatterRailSelectDetailView;
                // The tapped item becomes the view's result and is highlighted, then the view
                // redraws. If the adapter returns no item, the tap is ignored.
                if (item != null && view != null) {
                    view.SetResultItem(item);
                    view.SetBackColor(item);
                    Invalidate();
                    UpdateDisplay(false);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonOKClick(object sender, EventArgs e) {
            try {
                // The pair is the TS and the GNSS measuring fragment. The call is awaited, so
                // exceptions from the started task still reach this catch even though the handler
                // is async void.
                await StartFragmentMeaasureEx(typeof(BatterRailMeasureTSFragment), typeof(BatterRailMeasureGNSSFragment), true, true);
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try {
                // 設計点ストアクアウト
                StartFragmentEx(typeof(BatterRailSelectStakeoutPtFragment), (Action)null);
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonCenterClick(object sender, EventArgs e) {
            try
            {
                var view = Instance as BatterRailSelectDetailView;
                if (view != null) {
                    // Logs the shared logic's XSection through the view and stays on this screen.
                    view.LogBatterRail(GlobalData.BatterRailLogic.XSection);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
