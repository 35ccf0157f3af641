/*
 * Cross-section management list screen where the user opens, maps, deletes or edits cross-section
 * entries. Tapping a row loads that entry into the view through GetXSecData, clears
 * GlobalData.ZoomRangeXSection and opens the data management tab screen. The row menu button
 * stores the tapped item in SelectData and shows the view's popup menu. The chosen menu item then
 * turns SelectData into a row index with GetSelectedIndex. The edit screen can return result ID
 * 1024, which makes OnActivityResult open the road settings tab screen.
 */
using Android.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 横断測量編集ｰ横断管理ﾒﾆｭｰﾌﾗｸﾞﾒﾝﾄ
    /// </summary>
    public class DataEditXSecRoadXSecManagerListFragment : BaseFormCtrlXSectionSelectListFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            // The list view object comes from the shared GlobalData.DataEditLogic, the same source
            // the map and tab screens of this module use.
            return GlobalData.DataEditLogic.GetDataEditXSecRoadXSecManagerListView();
        }

        #region イベント処理

        /// <summary>ListViewのアイテムが選択された時の処理(横断)</summary>
        /// <param name="data">選択データ情報</param>
        protected override void OnListView_ItemClickXSection(ParcelableData data)
        {
            try
            {
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView;
                // The index comes straight from the tapped item's parcel data.
                int index = data.Index;

                // A negative index or a view of another type skips loading the entry, but the zoom
                // range is still cleared and the tab screen still opens.
                if ((viewInstance != null) && (0 <= index))
                {
                    viewInstance.GetXSecData(index);
                }

                // ｽｹｰﾙ読み込み
                GlobalData.ZoomRangeXSection = null;

                // 詳細検測測設面を起動
                base.StartFragmentEx(typeof(DataEditXSecRoadDataManagerTabFragment));
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>ListViewのアイテムメニューが選択された時の処理</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs(拡張クラス)</param>
        protected override void OnListView_ItemMenuClick(object sender, System.EventArgs e)
        {
            try
            {
                // 選択項目データ取得
                this.SelectData = CustomFragmentAdapter.GetItem(this.ListView, sender);

                // ポップアップメニューの生成と表示
                var popup = new CustomPopupMenu(this.Activity, sender);
                // SelectData is stored before the popup appears because every menu handler below
                // reads it to find the row the menu was opened for.
                popup.Show(SetPopupMenuClick(Instance.PopupMenu));
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>ポップアップメニューのアイテムが選択された時の処理</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        protected override void OnPopupMenu_ItemClick(object sender, System.EventArgs e)
        {
            try
            {
                // The base handler runs first, and this class then dispatches its own menu items.
                base.OnPopupMenu_ItemClick(sender, e);

                // Map only gives the ref argument a starting value; the switch runs only when
                // GetMenuItem returns true.
                ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView.PopupMenuItem menuItem =
                    ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView.PopupMenuItem.Map;

                if (ObveDex.Mobile.Common.SelectItemData.GetMenuItem
                    <ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView.PopupMenuItem>(sender, ref menuItem))
                {
                    // 選択されたポップアップメニュー別の処理
                    switch (menuItem)
                    {
                        // 表示
                        case ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView.PopupMenuItem.Map:
                            ItemMenuClick_Map(this, System.EventArgs.Empty);
                            break;

                        // 削除
                        case ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, System.EventArgs.Empty);
                            break;

                        // 横断測量ポイント編集
                        case ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView.PopupMenuItem.EditXSec:
                            ItemMenuClick_EditXSec(this, System.EventArgs.Empty);
                            break;

                        // Menu values other than Map, Delete and EditXSec are ignored.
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

        /// <summary>表示する</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        private void ItemMenuClick_Map(object sender, System.EventArgs e)
        {
            try
            {
                // ビューインスタンスの取得
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView;
                // Returns without action when no row was captured or the view has a different
                // type.
                if ((this.SelectData == null) || (viewInstance == null)) return;

                // The same index is loaded into the view with GetXSecData and also passed to the
                // map screen in data.Index.
                int index = GetSelectedIndex(this.SelectData, viewInstance.ViewList);

                viewInstance.GetXSecData(index);

                // パラメータをセット
                ParcelableData data = new ParcelableData();
                data.Index = index;

                // 画面表示
                this.StartFragmentEx(typeof(DataEditXSecRoadXSecMapFragment), data);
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
                // インデックスを取得
                int index = GetSelectedIndex(this.SelectData, this.Instance.ViewList);

                // ビューインスタンスの取得
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView;
                // Without a selected row or the expected view type, nothing is deleted.
                if ((this.SelectData == null) || (viewInstance == null)) return;

                // 削除処理
                if (await viewInstance.Delete(index))
                {
                    // 再描画
                    viewInstance.ReInitializeListView();

                    // The list is rebuilt and the controls are reloaded only when Delete returns
                    // true. A cancelled or failed delete leaves the display unchanged.
                    ReinitializeControls(viewInstance);
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>横断測量ポイント編集する</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        private void ItemMenuClick_EditXSec(object sender, System.EventArgs e)
        {
            try
            {
                // ビューインスタンスの取得
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadXSecManagerListView;
                // Returns without opening anything when no row is selected or the view has another
                // type.
                if ((this.SelectData == null) || (viewInstance == null)) return;

                int index = GetSelectedIndex(this.SelectData, viewInstance.ViewList);

                // リストビューから選択したものを取得
                var viewObject = ObveDex.Mobile.Common.Util.Find(viewInstance.ViewList, index);

                // Returns when the row is missing or carries no data, so the edit screen never
                // opens without a record behind it.
                if ((viewObject == null) || (viewObject.SelectItemData == null) || (viewObject.SelectItemData.Data == null))
                {
                    return;
                }
                // The row's data is cast with as to XRadialMeasurePnts.
                var xRadialMeasurePnts = viewObject.SelectItemData.Data as ObveDex.Mobile.App.XRadialMeasurePnts;

                // パラメータをセット
                ParcelableData data = new ParcelableData();
                // This ID becomes the edit screen's XRadialMeasurePntsID in its
                // OnGetParcelableData. A positive value there means the existing record is edited.
                data.ID = xRadialMeasurePnts.XRadialMeasurePntsID;

                // 画面表示
                this.StartFragmentEx(typeof(DataEditXSecRoadXSecManagerEditFragment), data);
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>前画面からの戻り処理</summary>
        /// <param name="data">結果データ</param>
        public override void OnActivityResult(BaseDependOnOSCoreFragment.ResultData data)
        {
            try
            {
                // The base result handling always runs before the user-definition check.
                base.OnActivityResult(data);

                ParcelableData resultData = this.GetResultExtraEx(data);
                // 1024 is the ID that DataEditXSecRoadXSecManagerEditFragment returns when the
                // user chose to start from a user definition.
                const int actMenuUserSelect = 1024;

                // ユーザー定義で始める場合
                if ((data.Result == Result.Ok) && (resultData != null) && (resultData.ID == actMenuUserSelect))
                {
                    // This runs only when all three conditions hold: an Ok result, parcel data
                    // present and ID 1024. Any other return gets only the base handling.
                    this.StartFragmentEx(typeof(SurveyXSectionRoadSettingsTabFragment));
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }
}
