/*
 * Lists coordinates for editing, with the OK button captioned for creating a new one. Tapping a
 * row starts nothing; actions come through the row popup menu (add, edit, delete) and through the
 * options menu, whose delete entry opens the bulk-delete tabs once CoordEditListView confirms
 * something can be deleted. Edit copies the selected coordinate into global data before opening
 * the input screen, and a single delete refreshes the list only when the view reports success.
 */
using System;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標編集リストフラグメント
    /// </summary>
    public class CoordEditListFragment : BaseCoordSelectListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordEditListView(dataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_New;
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// Empty body, so a row tap does nothing; rows are acted on through the popup menu instead.
        /// </summary>
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                // The base handler runs first; only the Delete option is handled here.
                base.OnOptionsItemSelected(sender, e);

                // Cancel is the fallback value, and it is ignored just like any item GetMenuItem
                // cannot read.
                BaseCoordSelectListView.OptionMenuItem menuItem = BaseCoordSelectListView.OptionMenuItem.Cancel;
                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    if (menuItem != BaseCoordSelectListView.OptionMenuItem.Cancel)
                    {
                        if (menuItem == BaseCoordSelectListView.OptionMenuItem.Delete)
                        {
                            this.ItemSubMenuClick_Delete(this, EventArgs.Empty);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                // View is the starting value and, like any other unmatched item, falls to the
                // default case and does nothing.
                BaseCoordSelectListView.PopupMenuItem popupmenuItem1 = BaseCoordSelectListView.PopupMenuItem.View;
                if (SelectItemData.GetMenuItem(sender, ref popupmenuItem1))
                {
                    switch (popupmenuItem1)
                    {
                        case BaseCoordSelectListView.PopupMenuItem.Add:
                            this.ItemMenuClick_New(this, EventArgs.Empty);
                            break;
                        case BaseCoordSelectListView.PopupMenuItem.Edit:
                            this.ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        case BaseCoordSelectListView.PopupMenuItem.Delete:
                            this.ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        /// <summary>
        /// ダイアログ：編集を選択
        /// </summary>
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                // The selected row is resolved to its survey coordinate; only if IsEditData
                // accepts it is it stored in global data and CoordInputEditFragment opened.
                var surveyCoordinate = this.GetSurveyCoordinate(this.SelectData);
                var instane = this.Instance as CoordEditListView;
                if (instane != null)
                {
                    if (instane.IsEditData(surveyCoordinate))
                    {
                        this.SetSurveyCoordinateToGlobalData(surveyCoordinate);
                        this.StartFragmentEx(typeof(CoordInputEditFragment));
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        /// <summary>
        /// ダイアログ：削除を選択
        /// </summary>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                var surveyCoordinate = this.GetSurveyCoordinate(this.SelectData);
                var instane = this.Instance as CoordEditListView;
                if (instane != null)
                {
                    // DeleteData returns a nullable bool, and GetValueOrDefault treats null like
                    // false, so only a true result rebuilds the controls and redraws the list.
                    bool? rt = await instane.DeleteData(surveyCoordinate);
                    if (rt.GetValueOrDefault())
                    {
                        this.ReinitializeControls(this.Instance);
                        this.UpdateDisplay(false);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected void ItemSubMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                var instance = this.Instance as CoordEditListView;
                if (instance != null)
                {
                    // The delete tabs open only when CheckDeletableCoordinate returns true.
                    if (instance.CheckDeletableCoordinate())
                    {
                        this.StartFragmentEx(typeof(CoordDeleteTabFragment));
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
