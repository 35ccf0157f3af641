/*
 * Runs the Bgi management screens: BgiManagerActivity hosts BgiManagerFragment, which lists
 * entries as checkable rows. OK applies the view's DoWork and ends the module. The center "New"
 * button opens DataExchangeImportFragment. Each row's menu button opens a popup whose choice opens
 * BgiMapCheckFragment or BgiLayerManagerFragment, or deletes the entry after confirmation. The row
 * whose menu was opened is kept in _BgiManager and read by every popup action, so a row menu must
 * be opened before any of them runs. BgiMapCheckFragment gets its BgiID from the parcelable extra,
 * reloads data on pause and draws onto a CAD control behind a progress dialog.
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
using ObveDex.Mobile.BgiManager;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;

using MelteRex.Droid;

namespace MelteRex.Droid
{
    #region BgiManagerActivity

    public class BgiManagerActivity : BaseActivity
    {
        /// <summary>
        /// The title comes from the view's static name, so it needs no instance.
        /// </summary>
        public override string ApplicationTitle => BgiManagerView.BgiManagerName;
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // The saved-state bundle is handed on to the fragment start after base setup.
                StartFragment(bundle, typeof(BgiManagerFragment));
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    #endregion

    #region BgiManagerFragment

    public class BgiManagerFragment : BaseFragment
    {
        /// <summary>
        /// Set in OnListView_ItemMenuClick and read by ItemMenuClick_Map,
        /// ItemMenuClick_LayerManager, ItemMenuClick_Delete and DoDelete; it stays null until a row
        /// menu has been opened.
        /// </summary>
        private DbBgiManager _BgiManager;

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new BgiManagerView(dataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
                // Besides OK, a center button captioned "New" is shown; it leads to the import
                // fragment.
                VisibleButtonCenter = true;
                ButtonCenterCaption = AppResources.CommonCaption_New;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // The returned data is discarded here; this fragment keeps no BgiID of its own.
                GetParcelableExtraEx();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                var parcelableData = new ParcelableData(2);
                // The import fragment is started with ParcelableData built from 2; this list is
                // not refreshed at this point.
                StartFragment(typeof(DataExchangeImportFragment), parcelableData);
            }
            catch (Exception err)
            {
                MesBox.ShowUnexpected(err);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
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
        /// Unlike the layer manager's DoWork, this runs synchronously inside the callback passed to
        /// Progress.Show. FinishModule(null) ends the module rather than only this fragment, and
        /// the dialog is dismissed after that call.
        /// </summary>
        private void DoWork()
        {
            try
            {
                (Instance as BgiManagerView).DoWork();
                FinishModule(null);
                Progress.Dismiss();
            }
            catch (Exception e)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var Instance = base.Instance as BgiManagerView;
                var item = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                if (item != null && Instance != null)
                {
                    Instance.ChangeCheckedState(item);
                    this.ReinitializeControls(base.Instance);
                    // After the list is rebuilt, UpdateDisplay(false) also refreshes the display.
                    UpdateDisplay(false);
                }
            }
            catch (Exception err)
            {
                MesBox.ShowUnexpected(err);
            }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                var Instance = base.Instance as BgiManagerView;
                // The row is resolved from the ListView and the menu button that raised the event,
                // not from a position.
                var item = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                if (item != null && Instance != null)
                {
                    // Kept for the popup actions that follow, which all act on this row.
                    _BgiManager = Instance.GetBgiControl(item);
                    var popupMenu = new CustomPopupMenu(Activity, sender);
                    // Popup entries come from the view's PopupMenu, wrapped by SetPopupMenuClick
                    // so a choice reaches OnPopupMenu_ItemClick.
                    popupMenu.Show(SetPopupMenuClick(Instance.PopupMenu), false);
                }
            }
            catch (Exception err)
            {
                MesBox.ShowUnexpected(err);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                // Map only seeds the ref argument; an unrecognised item leaves the switch without
                // any action.
                BgiManagerView.PopupMenuItem mi = BgiManagerView.PopupMenuItem.Map;
                if (SelectItemData.GetMenuItem(sender, ref mi))
                {
                    switch (mi)
                    {
                        case BgiManagerView.PopupMenuItem.Map:
                            //表示選択
                            ItemMenuClick_Map();
                            break;
                        case BgiManagerView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete();
                            break;
                        case BgiManagerView.PopupMenuItem.LayerManager:
                            //画層マネージャー
                            ItemMenuClick_LayerManager();
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                MesBox.ShowUnexpected(err);
            }
        }

        private void ItemMenuClick_Map()
        {
            try
            {
                //表示選択
                var parcelableData = new ParcelableData(_BgiManager.BgiID);
                // BgiMapCheckFragment reads this value back as Int in its OnGetParcelableData.
                StartFragment(typeof(BgiMapCheckFragment), parcelableData);
            }
            catch (Exception e)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }

        }

        /// <summary>
        /// Has no try/catch of its own; it is called synchronously from OnPopupMenu_ItemClick,
        /// whose handler catches its exceptions.
        /// </summary>
        private void ItemMenuClick_LayerManager()
        {
            var parcelableData = new ParcelableData(_BgiManager.BgiID);
            StartFragment(typeof(BgiLayerManagerFragment), parcelableData);
        }


        /// <summary>
        /// Awaits a confirmation that shows the entry's Title. Only a true answer opens the
        /// progress dialog and runs DoDelete; if the user declines, nothing changes.
        /// </summary>
        private async void ItemMenuClick_Delete()
        {
            try
            {
                var Instance = base.Instance as BgiManagerView;
                if (Instance != null)
                {
                    var result = await Instance.CheckDelete(_BgiManager.Title);
                    if (result)
                    {
                        Progress = new CustomProgressDialog(Activity);
                        Progress.Message = AppResources.CommonMessage_ProgressDoing;
                        Progress.Show(() => DoDelete());
                    }
                }
            }
            catch (Exception e)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }
        }

        private void DoDelete()
        {
            try
            {
                var Instance = base.Instance as BgiManagerView;
                if (Instance != null)
                {
                    // Order matters: the entry is deleted, the view reloads its data, and the
                    // controls are rebuilt, so the list no longer shows the entry by the time the
                    // dialog closes.
                    Instance.DeleteData(_BgiManager.BgiID);
                    Instance.OnInitialzeView();
                    this.ReinitializeControls(Instance);
                    Progress.Dismiss();
                }
            }
            catch (Exception e)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnFocusControl()
        {
            try
            {
                // Puts focus on the first row, index 0.
                SetListViewRequestFocus(0);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    #endregion

    #region BgiMapCheckFragment

    public class BgiMapCheckFragment : BaseCoordSelectMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new BgiMapCheckView(dataCenter);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                // Same pattern as the layer manager: the extra's Int becomes the view's BgiID, and
                // nothing is set if either the extra or the view is missing.
                this.ParcelableData = GetParcelableExtraEx();

                var Instance = base.Instance as BgiMapCheckView;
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

        protected override void OnCadControlDrawBase()
        {
            try
            {
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                // Drawing runs inside the progress dialog's callback, and DoWorkBgiDraw dismisses
                // the dialog.
                Progress.Show(() => DoWorkBgiDraw());
            }
            catch (Exception err)
            {
                MesBox.ShowUnexpected(err);
            }
        }

        private void DoWorkBgiDraw()
        {
            try
            {
                var Instance = base.Instance as BgiMapCheckView;
                // The CAD control is obtained for the view's CadControlType, and the view draws
                // its base into it. Painting starts only if the image view exists.
                CadControl cadControl = GetCadControl(CadControlImageView, Instance.CadControlType);
                Instance.OnCadControlDrawBase(cadControl);
                if (CadControlImageView != null)
                    CadControlImageView.StartPaint();
                Progress.Dismiss();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnPause()
        {
            try
            {
                base.OnPause();

                //前回表示地図範囲をクリアして、OnResumeで再設定する
                GlobalData.ZoomRange = null;

                // After the zoom range is cleared, Bgi data is reloaded behind a new progress
                // dialog.
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(() => DoWork());
            }
            catch (Exception e)
            {
                if (Progress != null)
                    Progress.Show(() => DoWork());
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// LoadBgiData runs on a pool thread. The dialog is dismissed through the dispatcher, with
        /// a null check on Progress first.
        /// </summary>
        private async void DoWork()
        {
            try
            {
                await Task.Run(() =>
                {
                    (Instance as BgiMapCheckView).LoadBgiData();
                });
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (Progress != null)
                        Progress.Dismiss();
                }));
            }
            catch (Exception e)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }
        }
    }
    #endregion
}
