/*
 * Shows a list of surfaces and routes the user's actions on it. Tapping a row runs the view's work
 * behind a progress dialog and closes the module on success. Each row's popup menu opens detail,
 * rename or delete, and the New button starts an import screen. SurfaceSelectView, created in
 * OnCreateInstance and reached through Instance, does the loading, editing and deleting. The
 * fragment refreshes the list by calling OnInitialzeView and then ReinitializeControls, and every
 * handler reports exceptions through MesBox.ShowUnexpected.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MelteRex.Droid;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class SurfaceSelectFragment : BaseFragment
    {
        #region プロパティ
        /// <summary>
        /// Row chosen by the last tap or menu press; the menu handlers read it later, so a menu
        /// action applies to the row whose menu was opened most recently.
        /// </summary>
        private SurfaceSelectView.View_SurfaceSelect SelectData
        {
            get;
            set;
        }
        #endregion

        #region OnCreateInstance
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurfaceSelectView(dataCenter);
        }
        #endregion

        #region OnStart
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                //[NEW] ボタン表示
                VisibleButtonOK = true;

                //部品
                ButtonOKCaption = AppResources.CommonCaption_New;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region OnFocusControl
        public override void OnFocusControl()
        {
            try
            {
                // Focus goes to the first list row, index 0.
                SetListViewRequestFocus(0);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region OnButtonOKClick
        protected override void OnButtonOKClick(Object sender, EventArgs e)
        {
            try
            {
                // The import screen receives a ParcelableData built with the value 1.
                ParcelableData data = new ParcelableData(1);
                StartFragment(typeof(DataExchangeImportFragment), data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region OnListView_ItemClick
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                SurfaceSelectView.View_SurfaceSelect view = CustomFragmentAdapter.GetItem(sender, e) as SurfaceSelectView.View_SurfaceSelect;
                // The selection is stored before the null check, so a failed cast also clears any
                // earlier selection.
                SelectData = view as SurfaceSelectView.View_SurfaceSelect;
                SurfaceSelectView viewSuf = Instance as SurfaceSelectView;
                if (SelectData == null || viewSuf == null)
                    return;
                // The view is given the chosen row before DoWork, because the background call
                // reads it from the view rather than taking it as an argument.
                viewSuf.ViewSurfaceSelect = SelectData;

                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// Runs view.DoWork off the UI thread and waits for it; the module is finished only when
        /// DoWork returns true.
        /// </summary>
        private async void DoWork()
        {
            bool ret = false;
            try
            {
                //作業
                ret = false;
                // The lambda writes the captured ret, which is read only after the await, so the
                // background result is visible here.
                await Task.Run(() =>
                {
                    SurfaceSelectView viewSuf = Instance as SurfaceSelectView;
                    ret = viewSuf.DoWork();
                });
                // The dialog is dismissed before FinishModule so it does not stay open past the
                // module's end.
                Progress.Dismiss();
                if (ret)
                    FinishModule();
            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region OnListView_ItemMenuClick
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                SurfaceSelectView viewSuf = Instance as SurfaceSelectView;

                SurfaceSelectView.View_SurfaceSelect view = CustomFragmentAdapter.GetItem(ListView, sender) as SurfaceSelectView.View_SurfaceSelect;
                // Unlike a tap, the menu press stores the row even if the cast yields null; the
                // menu handlers then return without acting.
                SelectData = view as SurfaceSelectView.View_SurfaceSelect;

                CustomPopupMenu menu = new CustomPopupMenu(Activity, sender);
                // The menu object is built in every case, but it is shown only when the view
                // instance exists.
                if (viewSuf != null)
                    menu.Show(SetPopupMenuClick(viewSuf.PopupMenu), false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                // Detail is just an initial value that satisfies the ref parameter; sel is acted
                // on only when GetMenuItem returns true.
                SurfaceSelectView.PopupMenuItem sel = SurfaceSelectView.PopupMenuItem.Detail;
                if (SelectItemData.GetMenuItem(sender, ref sel) == true)
                {
                    switch (sel)
                    {
                        case SurfaceSelectView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case SurfaceSelectView.PopupMenuItem.Edit:
                            ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        case SurfaceSelectView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region OnActivityResult
        public override void OnActivityResult(BaseDependOnOSCoreFragment.ResultData data)
        {
            try
            {
                SurfaceSelectView viewSuf = Instance as SurfaceSelectView;

                base.OnActivityResult(data);

                // Results without an extra are ignored, and only an Int value of 1024 triggers any
                // action; other values fall through the switch.
                ParcelableData extra = GetResultExtra(data);
                if (extra == null)
                    return;
                switch (extra.Int)
                {
                    case 1024:
                        if (viewSuf == null)
                            break;
                        // The list is rebuilt and this module is closed before
                        // RoadCenterLineInputActivity is started from the parent activity.
                        viewSuf.OnInitialzeView();
                        ReinitializeControls(viewSuf);
                        FinishModule();

                        ActivityParents.StartActivityModule(typeof(RoadCenterLineInputActivity));
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region ボタンイベント
        /// <summary>サーフェス詳細ItemMenuクリック</summary>
        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                SurfaceSelectView viewSuf = Instance as SurfaceSelectView;
                if (SelectData == null || viewSuf == null)
                    return;

                ParcelableData data = new ParcelableData();
                // The detail screen is told which surface to show through the parcel's ID.
                data.ID = SelectData.Surface.SurfaceID;
                StartFragment(typeof(SurfaceSelectDetailFragment), data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>名称入力ItemMenuクリック</summary>
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                SurfaceSelectView viewSuf = Instance as SurfaceSelectView;
                if (SelectData == null || viewSuf == null)
                    return;

                CustomInputDialog dlg = new CustomInputDialog(Activity);
                dlg.Title = SurfaceSelectView.SurfaceName;
                // The dialog is prefilled with the surface's current name.
                dlg.SetData(SelectData.Surface.Name, 1, 32, typeof(string));
                dlg.ButtonOKClick += (_s, _e) =>
                {
                    // The dialog closes and the list refreshes only when Edit accepts the new
                    // text; otherwise it stays open for another try. EventFinsh is called in both
                    // cases.
                    if (viewSuf.Edit(SelectData.Surfaces, SelectData.Surface, dlg.Text))
                    {
                        viewSuf.OnInitialzeView();
                        ReinitializeControls(viewSuf);
                        dlg.Dismiss();
                    }
                    dlg.EventFinsh();
                };
                dlg.Show();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>データ削除ItemMenuクリック</summary>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                SurfaceSelectView viewSuf = Instance as SurfaceSelectView;
                if (SelectData == null || viewSuf == null)
                    return;

                // The refresh waits for the delete to complete; if Delete throws, the list is not
                // rebuilt and the error is shown instead.
                await viewSuf.Delete(SelectData);
                viewSuf.OnInitialzeView();
                ReinitializeControls(viewSuf);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
