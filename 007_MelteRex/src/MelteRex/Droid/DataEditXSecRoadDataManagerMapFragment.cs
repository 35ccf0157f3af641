/*
 * Map screen for cross-section road data management. Its popup menu routes edit and delete actions
 * for the item currently selected in the shared view. The display object comes from
 * GlobalData.DataEditLogic, and each menu handler casts Instance to the management map view and
 * reads the pole ID from its SelectedData. Edit opens the pole edit screen with that ID. Delete
 * awaits the view's Delete and zooms the map again only when Delete reports success. Every handler
 * catches exceptions and shows them through MesBox.
 */
namespace MelteRex.Droid
{
    public class DataEditXSecRoadDataManagerMapFragment : BaseXSecRoadMapFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            // The view object is fetched from the shared logic rather than built here, so state
            // left in it by other screens is visible on this map.
            return GlobalData.DataEditLogic.GetDataEditXSecRoadDataManagerMapView();
        }

        #region イベント処理
        /// <summary>ポップアップメニューのアイテムが選択された時の処理</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        protected override void OnPopupMenu_ItemClick(object sender, System.EventArgs e)
        {
            try
            {
                // Edit only gives the ref argument a starting value; the switch runs only when
                // GetMenuItem returns true.
                ObveDex.Mobile.App.BaseXSecRoadMapView.PopupMenuItem menuItem =
                    ObveDex.Mobile.App.BaseXSecRoadMapView.PopupMenuItem.Edit;

                if (ObveDex.Mobile.Common.SelectItemData.GetMenuItem
                    <ObveDex.Mobile.App.BaseXSecRoadMapView.PopupMenuItem>(sender, ref menuItem))
                {
                    // 選択されたポップアップメニュー別の処理
                    switch (menuItem)
                    {
                        // 編集
                        case ObveDex.Mobile.App.BaseXSecRoadMapView.PopupMenuItem.Edit:
                            ItemMenuClick_Edit(this, System.EventArgs.Empty);
                            break;

                        // 削除
                        case ObveDex.Mobile.App.BaseXSecRoadMapView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, System.EventArgs.Empty);
                            break;

                        // Menu values other than Edit and Delete do nothing here.
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>削除する</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs(拡張クラス)</param>
        private async void ItemMenuClick_Delete(object sender, System.EventArgs e)
        {
            try
            {
                // ビューインスタンスの取得
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadDataManagerMapView;
                // Returns without deleting anything when Instance is not the management map view.
                if (viewInstance == null) return;

                // GetCurrentViewport runs before the delete, and ZoomWindow runs only after a
                // successful one. Neither zoom step happens on the early return above.
                GetCurrentViewport();

                // 削除処理
                if (await viewInstance.Delete(viewInstance.SelectedData.XRadialMeasurePoleID))
                {
                    // Skipped when Delete returns false, so a refused or failed delete leaves the
                    // map view as it was.
                    ZoomWindow();
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>編集する</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs(拡張クラス)</param>
        private void ItemMenuClick_Edit(object sender, System.EventArgs e)
        {
            try
            {
                // ビューインスタンスの取得
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadDataManagerMapView;
                // Without the expected view type, no edit screen opens.
                if (viewInstance == null) return;

                // パラメータをセット
                ParcelableData data = new ParcelableData();
                // Only the selected pole's ID is passed, and it travels in ParcelableData.ID to
                // DataEditXSecRoadDataEditPoleFragment.
                data.ID = viewInstance.SelectedData.XRadialMeasurePoleID;

                // 画面表示
                this.StartFragmentEx(typeof(DataEditXSecRoadDataEditPoleFragment), data);
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }
}
