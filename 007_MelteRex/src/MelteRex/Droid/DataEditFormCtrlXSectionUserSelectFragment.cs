/*
 * List of user-entered cross-section measure points, with a popup on each row for detail, edit and
 * delete. The row menu button stores the tapped row in SelectData and shows the view's popup. The
 * chosen item then runs one of three handlers, each reading the row's
 * DataEditFormCtrlUserXSectionItemData from SelectData. Detail and edit store SetDetail's result
 * in GlobalData.DataEditLogic.FormCtrlData before opening the next screen. Delete awaits the
 * view's removal and refreshes the list when it succeeds.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlXSectionUserSelectFragment : BaseFragment
    {
        /// <summary>
        /// Row last opened through the menu button; OnListView_ItemMenuClick sets it before any
        /// popup item can be chosen.
        /// </summary>
        private ViewDetail SelectData
        {
            get;
            set;
        }

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditFormCtrlUserXSectionView();
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                // The row is looked up from this ListView and the button that raised the event.
                this.SelectData = CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewDetail;

                CustomPopupMenu popupMenu = new CustomPopupMenu(this.Activity, sender);
                popupMenu.Show(this.SetPopupMenuClick(this.Instance.PopupMenu));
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
                DataEditFormCtrlXSectionUserSelectView.PopupMenuItem item = default(DataEditFormCtrlXSectionUserSelectView.PopupMenuItem);
                // Items GetMenuItem cannot resolve, and values outside the three cases, do
                // nothing.
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case DataEditFormCtrlXSectionUserSelectView.PopupMenuItem.DETAIL:
                            this.ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case DataEditFormCtrlXSectionUserSelectView.PopupMenuItem.EDIT:
                            this.ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        case DataEditFormCtrlXSectionUserSelectView.PopupMenuItem.DELETE:
                            this.ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                var instance = this.Instance as DataEditFormCtrlXSectionUserSelectView;
                var data = this.SelectData.SelectItemData.Data as DataEditFormCtrlUserXSectionItemData;
                if (data != null && instance != null)
                {
                    // SetDetail takes the current FormCtrlData and the row data and returns the
                    // object to store; the detail fragment then reads that shared data.
                    GlobalData.DataEditLogic.FormCtrlData = instance.SetDetail(GlobalData.DataEditLogic.FormCtrlData, data);
                    this.StartFragment(typeof(DataEditFormCtrlDetailFragment));
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                var instance = this.Instance as DataEditFormCtrlXSectionUserSelectView;
                var data = this.SelectData.SelectItemData.Data as DataEditFormCtrlUserXSectionItemData;
                if (data != null && instance != null)
                {
                    // The list refreshes only when DeleteMsrPoint reports true. The view is
                    // rebuilt before ReinitializeControls so the controls reload from the updated
                    // list.
                    if (await instance.DeleteMsrPoint(data.FormControlMeasurePoint))
                    {
                        instance.OnInitialzeView();
                        ReinitializeControls(this.Instance);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                var instance = this.Instance as DataEditFormCtrlXSectionUserSelectView;
                var data = this.SelectData.SelectItemData.Data as DataEditFormCtrlUserXSectionItemData;
                if (data != null && instance != null)
                {
                    GlobalData.DataEditLogic.FormCtrlData = instance.SetDetail(GlobalData.DataEditLogic.FormCtrlData, data);
                    // This is assigned after SetDetail's result has replaced FormCtrlData, so it
                    // is not overwritten. DataEditFormCtrlUserRecordFragment, created inside the
                    // tab, sets up its view from this point.
                    GlobalData.DataEditLogic.FormCtrlData.FormControlMeasurePoint = data.FormControlMeasurePoint;
                    this.StartFragment(typeof(DataEditFormCtrlUserRecordTabFragment));
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
