/*
 * Shows the layers of one Bgi entry as a checkable list, with the entry's BgiID taken from the
 * parcelable extra and handed to BgiLayerManagerView. Row clicks and the check-all and uncheck-all
 * menu entries change checked states in the view and then rebuild the list. OK runs the view's
 * DoWork on a pool thread behind a progress dialog, then closes the fragment on the dispatcher
 * thread. The fragment only routes UI events; the view holds the data and does the work.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

using ObveDex.Mobile;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;

using MelteRex.Droid;

namespace MelteRex.Droid
{
    #region BgiLayerManagerFragment

    public class BgiLayerManagerFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new BgiLayerManagerView(dataCenter);
        }
        
        /// <summary>
        /// Passes the extra's Int to the view as BgiID; if the extra or the view is missing, BgiID
        /// is left as it was. Errors go to a message box instead of propagating.
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtraEx();

                var Instance = base.Instance as BgiLayerManagerView;
                if (this.ParcelableData != null && Instance != null)
                {
                    Instance.BgiID = this.ParcelableData.Int;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Only the OK button is shown; tapping it reaches OnButtonOKClick.
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // A new dialog is created on every OK tap and kept in Progress so that DoWork can
                // dismiss it later.
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(() => DoWork());
            }
            catch (Exception err)
            {
                MesBox.ShowUnexpected(err);
            }
        }

        /// <summary>
        /// async void, so no caller can observe failures; every exception is caught here. The
        /// view's DoWork runs on the thread pool. Closing the fragment and dismissing the dialog go
        /// through Dispatcher.Invoke so they run on the dispatcher's thread rather than the pool
        /// thread.
        /// </summary>
        private async void DoWork()
        {
            try
            {
                await Task.Run(() =>
                {
                    (Instance as BgiLayerManagerView).DoWork();
                });
                this.Dispatcher.Invoke(new Action(() => 
                {
                    //選択確定しメイン画面へ戻す
                    FinishFragment(null);
                    // Dismissed after FinishFragment has been called, inside the same dispatched
                    // action.
                    Progress.Dismiss();
                }));
            }
            catch (Exception e)
            {
                // On failure the dialog is closed but the fragment stays open, so the user can
                // retry.
                Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// A click toggles that row's checked state in the view, then ReinitializeControls rebuilds
        /// the list so the check marks show the new state. Clicks that do not resolve to a
        /// ViewObject are ignored.
        /// </summary>
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var Instance = base.Instance as BgiLayerManagerView;
                var item = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                if (item != null && Instance != null)
                {
                    Instance.ChangeCheckedState(item);
                    this.ReinitializeControls(base.Instance);
                }
            }
            catch (Exception err)
            {
                MesBox.ShowUnexpected(err);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                var Instance = base.Instance as BgiLayerManagerView;
                // CheckAll only seeds the ref argument; GetMenuItem replaces it when it returns
                // true. Menu items other than the two cases below do nothing.
                BgiLayerManagerView.OptionMenuItem mi = BgiLayerManagerView.OptionMenuItem.CheckAll;
                if (SelectItemData.GetMenuItem(sender, ref mi))
                {
                    switch (mi)
                    {
                        case BgiLayerManagerView.OptionMenuItem.CheckAll:
                            Instance.ChangeCheckAll(true);
                            this.ReinitializeControls(base.Instance);
                            break;
                        case BgiLayerManagerView.OptionMenuItem.UncheckedAll:
                            Instance.ChangeCheckAll(false);
                            this.ReinitializeControls(base.Instance);
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                MesBox.ShowUnexpected(err);
            }
        }

    }
    #endregion
}
