/*
 * List tab of the resection point selection, showing the points gathered in the shared resection
 * array. With no parameter from the previous screen, OnStart shows OK and an Add center button. OK
 * stays disabled until the view reports IsCalc; Add opens the coordinate-selection tabs. Tapping a
 * row toggles its checked state. A popup menu per row offers detail, delete and re-measure, and
 * the row it was opened for is kept in Data for these actions. After each list change, the
 * controls are reinitialized, the display is updated and OK is re-evaluated; OK computes and opens
 * the results screen.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「測量計算(TS搭載)」：「点選択」タブ「リスト」フラグメント
    /// </summary>
    public class StationResectionPointSelectListFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// ビューのインスタンスを生成する。
        /// </summary>
        /// <param name="dataCenter">計算データ</param>
        /// <returns>ビューのインスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new StationResectionPointSelectListView(GlobalData.StationResectionPointLogicData);
        }

        /// <summary>
        /// 前画面からのパラメーターを取得します。
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                // Stays null when the tab is opened without an extra; OnStart sets up the buttons
                // only in that case.
                ParcelableData = GetParcelableExtra();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
		/// 表示中に呼ばれる
		/// </summary>
		public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Button setup depends only on whether a parameter arrived, not on its content.
                if (ParcelableData == null)
                {
                    //GUI初期表示
                    VisibleButtonOK = true;
                    EnabledButtonOK = false;

                    VisibleButtonCenter = true;
                    ButtonCenterCaption = AppResources.CommonCaption_Add;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 再表示
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Resuming rebuilds the list so that points added or edited on the measurement
                // screen appear, and OK follows the new IsCalc.
                var instance = Instance as StationResectionPointSelectListView;
                if (instance != null)
                {
                    //リストビュー再初期化
                    instance.ReinitializeListView();

                    //画面の再初期化
                    this.ReinitializeControls(Instance);

                    //取り込むボタンの制御
                    EnabledButtonOK = instance.IsCalc;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタンが押下された場合
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as StationResectionPointSelectListView;
                if (instance != null)
                {
                    // A false result keeps the tab showing with no navigation.
                    if (instance.DoWork())
                    {
                        //遷移する
                        StartFragmentEx(typeof(StationResectionPointResultsFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 中止または中立ボタンが押下された場合
        /// </summary>
        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                var param = new ParcelableData();
                // The coordinate-selection screen receives 4 when IsFormCtrl is set and 1
                // otherwise; this fragment does not read the value itself.
                param.Int =  GlobalData.StationResectionPointLogicData.IsFormCtrl ? 4 : 1;
                StartFragmentEx(typeof(StationResectionPointCoordSelectFragment), param);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// オンションメニューが選択された時。
        /// </summary>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // Same handling as the selection screen: only the Setting item opens a screen.
                var result = BaseStationResectionPointView.OptionMenuItem.Setting;
                if (SelectItemData.GetMenuItem<BaseStationResectionPointView.OptionMenuItem>(sender,
                                                                                             ref result))
                {
                    switch (result)
                    {
                        case BaseStationResectionPointView.OptionMenuItem.Setting:
                            StartFragmentEx(typeof(StationResectionPointSettingsFragment));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニュー表示データ格納領域
        /// </summary>
        private ViewObject Data { get; set; }

        /// <summary>
        /// リストビューのポップアップメニュー項目押下時の処理
        /// </summary>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            // The row is looked up through the adapter from ListView and the sender, because a
            // menu click carries no item-click arguments.
            try
            {
                //ポップアップメニュー表示データ格納
                Data = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;

                //ポップアップメニューのインスタンス取得
                var popup = new CustomPopupMenu(Activity, sender);
                // Data is assigned before the menu is shown, so whichever item is chosen acts on
                // this row.
                popup.Show(SetPopupMenuClick(Instance.PopupMenu));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニュー項目押下時の処理
        /// </summary>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                // Detail is only the starting value passed by ref. Nothing runs unless GetMenuItem
                // returns true, and items outside the three cases match nothing.
                var result = BaseStationResectionPointView.PopupMenuItem.Detail;
                if (SelectItemData.GetMenuItem<BaseStationResectionPointView.PopupMenuItem>(sender, ref result))
                {
                    switch (result)
                    {
                        case BaseStationResectionPointView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case BaseStationResectionPointView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                        case BaseStationResectionPointView.PopupMenuItem.ReMeasure:
                            ItemMenuClick_ReMeasure(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Finds the row's data in ResectionArray using == against each stored element. FindIndex
        /// yields -1 when nothing matches, and the detail screen receives that value as is.
        /// </summary>
        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                var param = new ParcelableData();
                param.Index = GlobalData.StationResectionPointLogicData.ResectionArray.FindIndex((input) => input == Data.SelectItemData.Data);

                //表示画面へ遷移する
                StartFragmentEx(typeof(StationResectionPointDetailFragment), param);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Awaits the view's Delete, and only a true result refreshes the controls, OK state and
        /// display; a missing Data or view skips everything.
        /// </summary>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                var view = Instance as StationResectionPointSelectListView;

                // 入力画面データ更新
                if (Data != null && view != null)
                {
                    //選択アイテムを削除
                    if(await view.Delete(Data))
                    {
                        //再初期化
                        ReinitializeControls(view);

                        //取り込むボタンの制御
                        EnabledButtonOK = view.IsCalc;

                        //再表示
                        UpdateDisplay(false);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Uses the view's own GetDataIndex and navigates only when it is not -1. The parameter
        /// carries this fragment's type name in String and the index in Index;
        /// StationResectioPointMeasureFragment uses the index to edit that entry in place.
        /// </summary>
        private void ItemMenuClick_ReMeasure(object sender, EventArgs e)
        {
            try
            {
                var view = Instance as StationResectionPointSelectListView;
                if (Data != null && view != null)
                {
                    var index = view.GetDataIndex(Data);
                    if (index != -1)
                    {
                        //画面遷移
                        var param = new ParcelableData();
                        param.String = this.GetType().ToString();
                        param.Index = index;

                        // The cast assumes the row holds a ResectionArray; any other data gives
                        // null, the member access throws, and the catch reports it. CoordResection
                        // is set before the screen opens, as the coordinate tabs do for a new
                        // point.
                        GlobalData.StationResectionPointLogicData.CoordResection = (Data.SelectItemData.Data as ResectionArray).Coord;

                        StartFragmentProgress(typeof(StationResectioPointMeasureFragment), param);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
		/// リストビューのアイテムにクリック時のイベント取得
		/// </summary>
		protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                //選択している状態を切り替える
                var instance = Instance as StationResectionPointSelectListView;

                // 入力画面データ更新
                var data = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                // Only a row backed by a ViewObject is toggled. After toggling, the controls are
                // reinitialized and redrawn, and OK is recomputed, because IsCalc can change with
                // each check.
                if (data != null && instance != null)
                {
                    instance.ChangeCheckedState(data);

                    //再初期化
                    ReinitializeControls(Instance);

                    //再表示
                    UpdateDisplay(false);

                    //取り込むボタンの制御
                    EnabledButtonOK = instance.IsCalc;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
