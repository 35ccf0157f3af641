/*
 * Survey list for cross-section width edit data. A row tap opens the detail screen, and the row
 * menu offers detail, edit and delete. Both entry points store the chosen row in SelectData, and
 * each handler turns it into an index with GetSelectedIndex against Instance.ViewList. Edit looks
 * that index up in GlobalData.DataEditLogic.XSecEditData.ListAllData and opens the point screen
 * for xSecData entries or the pole screen for any other entry. After a successful delete, or an Ok
 * return from a child screen, the list is rebuilt, UpdateDisplay(false) runs and the controls are
 * reloaded.
 */
namespace MelteRex.Droid
{
    /// <summary>
    /// 幅編集ｰ横断幅ﾃﾞｰﾀ編集測量Listﾌﾗｸﾞﾒﾝﾄ
    /// </summary>
    public class DataEditXSecWidthDataManagerSurveyFragment : BaseRoadPlanListFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecWidthDataManagerSurveyView();
        }

        #region イベント処理

        /// <summary>ListViewのアイテムが選択された時の処理(ﾌﾗｸﾞﾒﾝﾄを起動する場合は必ず起動する為に必要)</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The tapped row is cast to ViewObject and kept in SelectData so that the detail
                // handler called next can locate it. If the cast gives null, the detail handler
                // opens nothing.
                this.SelectData = CustomFragmentAdapter.GetItem(sender, e) as ObveDex.Mobile.Common.ViewObject;

                // 詳細表示を行う
                ItemMenuClick_Detail(sender, e);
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
                var viewInstance = this.Instance;
                // No menu is shown when there is no view instance.
                if (viewInstance != null)
                {
                    // 選択項目データ取得
                    this.SelectData = CustomFragmentAdapter.GetItem(this.ListView, sender) as ObveDex.Mobile.Common.ViewObject;

                    // ポップアップメニューの生成と表示
                    var popup = new CustomPopupMenu(this.Activity, sender);
                    // SelectData is set before the popup appears, because the detail, edit and
                    // delete handlers read it after a menu item is chosen.
                    popup.Show(SetPopupMenuClick(viewInstance.PopupMenu));
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>ﾎﾟｯﾌﾟｱｯﾌﾟﾒﾆｭｰのｱｲﾃﾑが選択された時の処理</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs</param>
        protected override void OnPopupMenu_ItemClick(object sender, System.EventArgs e)
        {
            try
            {
                // The base handler runs first, and this class then dispatches its own menu items.
                base.OnPopupMenu_ItemClick(sender, e);

                // Detail only gives the ref argument a starting value; the switch runs only when
                // GetMenuItem returns true.
                ObveDex.Mobile.App.DataEditXSecWidthDataManagerSurveyView.PopupMenuItem menuItem =
                    ObveDex.Mobile.App.DataEditXSecWidthDataManagerSurveyView.PopupMenuItem.Detail;

                if (ObveDex.Mobile.Common.SelectItemData.GetMenuItem
                    <ObveDex.Mobile.App.DataEditXSecWidthDataManagerSurveyView.PopupMenuItem>(sender, ref menuItem))
                {
                    // 選択されたﾎﾟｯﾌﾟｱｯﾌﾟﾒﾆｭｰ別の処理
                    switch (menuItem)
                    {
                        // 詳細
                        case ObveDex.Mobile.App.DataEditXSecWidthDataManagerSurveyView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, System.EventArgs.Empty);
                            break;

                        // 編集
                        case ObveDex.Mobile.App.DataEditXSecWidthDataManagerSurveyView.PopupMenuItem.Edit:
                            ItemMenuClick_Edit(this, System.EventArgs.Empty);
                            break;

                        // 削除
                        case ObveDex.Mobile.App.DataEditXSecWidthDataManagerSurveyView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, System.EventArgs.Empty);
                            break;

                        // Menu values other than Detail, Edit and Delete are ignored.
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
        #endregion

        #region 前画面からの戻り処理

        /// <summary>前画面からの戻り処理</summary>
        /// <param name="data">結果データ</param>
        public override void OnActivityResult(BaseDependOnOSCoreFragment.ResultData data)
        {
            try
            {
                base.OnActivityResult(data);

                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecWidthDataManagerSurveyView;

                // Only an Ok result refreshes the list; any other result leaves it as it was.
                if ((viewInstance != null) && (data.Result == Android.App.Result.Ok))
                {
                    // 再描画
                    viewInstance.ReInitializeListView();

                    // The refresh order is list rebuild, then UpdateDisplay(false), then the
                    // control reload, the same order the delete handler uses.
                    UpdateDisplay(false);

                    ReinitializeControls(viewInstance);
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region ﾎﾟｯﾌﾟｱｯﾌﾟﾒﾆｭ-ｸﾘｯｸ処理

        /// <summary>編集する</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs(拡張クラス)</param>
        private void ItemMenuClick_Edit(object sender, System.EventArgs e)
        {
            try
            {
                // The same index selects both the list row and the ListAllData entry.
                int index = GetSelectedIndex(this.SelectData, Instance.ViewList);
                var xSecWidthData = GlobalData.DataEditLogic.XSecEditData;
                var xSecAllData = ObveDex.Mobile.Common.Util.Find(xSecWidthData.ListAllData, index);
                // When no entry exists at that index, no screen opens.
                if (xSecAllData != null)
                {
                    // The entry type chooses the screen. An xSecData entry goes to the point
                    // editor by index; any other type goes to the pole editor with its IDs.
                    if (xSecAllData.AllDataType == ObveDex.Mobile.App.AllDataType.xSecData)
                    {
                        // パラメータをセット
                        ParcelableData data = new ParcelableData();
                        // The point editor reads this Index back in its OnGetParcelableData and
                        // repeats the same ListAllData lookup.
                        data.Index = index;

                        // 画面表示
                        this.StartFragmentEx(typeof(DataEditXSecWidthDataEditPntFragment), data);
                    }
                    else
                    {
                        // パラメータをセット
                        ParcelableData data = new ParcelableData();
                        // DataEditXSecWidthDataEditPoleFragment.OnGetParcelableData reads these
                        // fields back: Int becomes EditID, ID becomes PrevPointID, Pressure
                        // becomes XMeasurePntsID and String becomes PointName.
                        data.Int = xSecAllData.XMeasureTapeOffset.XSTapeOffsetID;
                        data.ID = xSecAllData.XMeasureTapeOffset.XMeasurePntID;
                        // Pressure holds the integer point-set ID, and the pole screen casts it
                        // back to int.
                        data.Pressure = xSecWidthData.XMeasurePnts.XMeasurePntsID;
                        // String carries the pole's name, built by ToStringPole from ListAllData
                        // and the tape offset ID.
                        data.String = ObveDex.Mobile.App.XSecWidthEditData.ToStringPole(xSecWidthData.ListAllData, xSecAllData.XMeasureTapeOffset.XSTapeOffsetID);

                        // 画面表示
                        this.StartFragmentEx(typeof(DataEditXSecWidthDataEditPoleFragment), data);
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
                // The index is computed before the view and data checks below.
                int index = GetSelectedIndex(this.SelectData, Instance.ViewList);

                var xSecWidthData = GlobalData.DataEditLogic.XSecEditData;
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecWidthDataManagerSurveyView;

                // Deletion needs both the survey view and the shared XSecEditData; if either is
                // missing, nothing happens.
                if ((viewInstance != null) && (xSecWidthData != null))
                {
                    // Delete receives the index together with the shared measurement points. A
                    // false result leaves the display untouched.
                    bool result = await viewInstance.Delete(index, xSecWidthData.XMeasurePnts);
                    if (result)
                    {
                        // 再描画
                        viewInstance.ReInitializeListView();
                        // Same refresh order as in OnActivityResult: list rebuild,
                        // UpdateDisplay(false), then the control reload.
                        UpdateDisplay(false);
                        ReinitializeControls(viewInstance);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>詳細表示する</summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント データを含む EventArgs(拡張クラス)</param>
        private void ItemMenuClick_Detail(object sender, System.EventArgs e)
        {
            try
            {
                // A selected row and a view are both required; otherwise no screen opens.
                if ((this.SelectData != null) && (Instance != null))
                {
                    int index = GetSelectedIndex(this.SelectData, Instance.ViewList);

                    // パラメータをセット
                    ParcelableData data = new ParcelableData();
                    // Only the row index is passed to the detail screen.
                    data.Index = index;

                    // 画面表示
                    this.StartFragmentEx(typeof(DataEditXSecWidthDataEditDetailFragment), data);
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
