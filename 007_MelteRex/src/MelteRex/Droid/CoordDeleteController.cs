/*
 * Builds a two-tab screen for deleting coordinates, with a list tab and a map tab, and drives the
 * list tab. On the list, tapping a row toggles its checked state, and the OK button, captioned
 * Delete, runs the deletion under a progress dialog. The list fragment keeps its view in Instance.
 * After every change it reloads the rows, then calls ReinitializeControls and UpdateDisplay so the
 * controls follow the check state. A row's item menu stores that row in Data before showing the
 * popup, and the popup's Detail entry uses the stored row to find its index and open the detail
 * fragment through shared logic in GlobalData.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class CoordDeleteTabFragment : BaseTabFragment
    {
        #region Base method (Original -> Derived)

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Tabs are added in this order, so the list is index 0 and the map index 1;
                // setting CurrentTab to 0 below therefore opens on the list.
                TabContent tabList = new TabContent(typeof(CoordDeleteListFragment), AppResources.CommonItem_List);
                TabContent tabMap = new TabContent(typeof(CoordDeleteMapFragment), AppResources.CommonItem_Map);

                this.TabContentList.Add(tabList);
                this.TabContentList.Add(tabMap);

                //Set First Tab
                this.CurrentTab = 0;
            }
            catch (Exception ex)
            {
                // Each handler in these fragments reports any exception through
                // MesBox.ShowUnexpected, so it does not escape the Android callback.
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }

    public class CoordDeleteListFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is built over GlobalData.DataCenter; the dataCenter argument is not passed
            // on.
            return new CoordDeleteListView(GlobalData.DataCenter);
        }

        #region OnStart Event
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Shows the OK button relabelled as Delete; OnButtonOKClick handles it.
                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonMenuItem_Delete;

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region Resume Event

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Rows are reloaded each time the fragment resumes; the cast guard skips this when
                // Instance is not a CoordDeleteListView.
                CoordDeleteListView view = this.Instance as CoordDeleteListView;
                if (null != view)
                {
                    view.ReinitializeListView();
                    this.ReinitializeControls(this.Instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region Callback fom Event Handler (Derived -> Drivered)

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                CoordDeleteListView view = this.Instance as CoordDeleteListView;
                // A tap toggles the checked mark of the tapped row and opens nothing; controls and
                // display are then rebuilt from the new check state.
                ViewObject obj = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                if ((null != obj) && (null != view))
                {
                    view.ChangeCheckedState(obj);
                    this.ReinitializeControls(this.Instance);
                    this.UpdateDisplay(false);
                }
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
                // The new dialog is kept in Progress and runs DoWork; DoWork's finally block
                // dismisses it and clears the field.
                this.Progress = new CustomProgressDialog(this.Activity);
                this.Progress.Message = AppResources.CommonMessage_ProgressDeleting;
                this.Progress.Show(this.DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Awaits the view's Delete, and only a true result leads to a refresh. The finally block
        /// dismisses the dialog whether the delete returns false, throws or succeeds.
        /// </summary>
        private async void DoWork()
        {
            CoordDeleteListView view = null;
            try
            {
                view = this.Instance as CoordDeleteListView;

                bool isOK = (null != view);
                if (isOK)
                {
                    isOK = await view.Delete();
                }

                //Update display
                if (isOK && (null != this.Activity))
                {
                    // The refresh is posted with RunOnUiThread and skipped when the fragment has
                    // no Activity; rows are reloaded first, then controls, then display, the same
                    // order as after a row tap.
                    this.Activity.RunOnUiThread(() => { view.ReinitializeListView(); this.ReinitializeControls(this.Instance); this.UpdateDisplay(false); });
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            finally
            {
                this.Progress.Dismiss();
                this.Progress = null;
            }
        }

        /// <summary>
        /// Row whose item menu was last opened; it is set only in OnListView_ItemMenuClick and read
        /// by ItemMenuClick_Detail.
        /// </summary>
        private ViewObject Data { get; set; }
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                this.Data = CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewObject;
                CustomPopupMenu popUp = new CustomPopupMenu(this.Activity, sender);
                // Popup entries come from the view's PopupMenu, wired through SetPopupMenuClick to
                // OnPopupMenu_ItemClick.
                popUp.Show(this.SetPopupMenuClick(this.Instance.PopupMenu), false);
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

                // item starts as DetailCoordinate, and the switch runs only when GetMenuItem
                // returns true; DetailCoordinate is the only entry handled.
                BaseDeleteCoordView.PopupMenuItem item = BaseDeleteCoordView.PopupMenuItem.DetailCoordinate;
                if (SelectItemData.GetMenuItem<BaseDeleteCoordView.PopupMenuItem>(sender, ref item))
                {
                    switch (item)
                    {
                        case BaseDeleteCoordView.PopupMenuItem.DetailCoordinate:
                            this.ItemMenuClick_Detail(this, EventArgs.Empty);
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

        #region Item Menu

        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                CoordDeleteListView view = this.Instance as CoordDeleteListView;
                if (null != view)
                {
                    // A fresh detail logic over CoordinateDeletelList is stored in GlobalData.
                    // CoordDeleteDetailFragment.OnCreateInstance reads it from there, so it must
                    // be set before that fragment starts.
                    GlobalData.DataEditCoordDetailLogic = new DataEditCoordDetailLogic(GlobalData.DataCenter);
                    GlobalData.DataEditCoordDetailLogic.SetList(GlobalData.DataCenter.CoordinateDeletelList);

                    ParcelableData parcelableData = new ParcelableData();
                    // The index is found by reference equality of the underlying data objects, not
                    // by list position; FindIndex gives -1 when no row holds the same object as
                    // Data.
                    parcelableData.Index = view.ViewList.FindIndex(delegate (BaseViewObject input) { return ReferenceEquals((input.SelectItemData.Data), Data.SelectItemData.Data); });
                    this.StartFragmentEx(typeof(CoordDeleteDetailFragment), parcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
