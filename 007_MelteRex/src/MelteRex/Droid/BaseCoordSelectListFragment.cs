/*
 * Base list screen for choosing a survey coordinate. When created, it reads the navigation parcel
 * to tell the shared view which coordinate type to search and which coordinate to mark, and on
 * start it scrolls back to the remembered row. Tapping a row converts its entry to a survey
 * coordinate, stores it in global data and finishes back to the caller. The row menu and options
 * menu open the manual input, detail editing, type sorting, station setup or height output
 * screens. ParcelableData is read by these handlers and also overwritten by GetSearchPointType, so
 * the order of calls decides which parcel it holds.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;
using System.Linq;


namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択の基底クラスフラグメント
    /// </summary>
    public abstract class BaseCoordSelectListFragment : BaseReferencePositionFragment
    {
        #region Properties
        /// <summary>
        /// 選択データ
        /// </summary>
        protected ViewObject SelectData
        {
            // Set by the row menu handler to the row whose menu was opened, and read later by
            // ItemMenuClick_Detail. It keeps its last value until another row menu is opened.
            get;
            set;
        }

        /// <summary>
        /// 測点リストのZ列表示フラグ
        /// </summary>
        protected bool Is3DChecked
        {
            // Read only when a row is tapped: if true and the chosen coordinate has no Z value,
            // the user must accept a 0.000 m height before the selection goes ahead. Nothing in
            // this class sets it.
            get;
            set;
        }
        #endregion Properties

        #region Override events
        /// <summary>
        /// Parcel内のデータを取得
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // Runs the base handling before this screen's parcel logic.
                base.OnGetParcelableData();

                ParcelableData = null;                          // 現在地から遷移して戻った場合にも座標一覧画面が更新される為、一旦リセットする
                var view = Instance as BaseCoordSelectListView;
                if (view != null)
                {
                    // Order matters here: GetSearchPointType reloads ParcelableData from the
                    // extras before the next line reads CoordID. With no parcel, the type falls
                    // back to Fixed and CoordID to -1.
                    view.SearchPointType = GetSearchPointType();
                    view.CoordID = (ParcelableData != null) ? ParcelableData.CoordID : -1;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// 検索対象の座標タイプを取得
        /// </summary>
        /// <returns>座標タイプ</returns>
        private CoordSelectModule.Type GetSearchPointType()
        {
            // Side effect: replaces ParcelableData with the parcel passed to this screen. The
            // parcel's Int carries the type as an integer, as the TypeChange menu does with
            // (int)view.SearchPointType.
            ParcelableData = GetParcelableExtraEx();
            return (ParcelableData != null) ? (CoordSelectModule.Type)ParcelableData.Int : CoordSelectModule.Type.Fixed;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                var view = Instance as BaseCoordSelectListView;
                if (view != null)
                {
                    // A negative Index means no remembered row, so the list keeps its default
                    // scroll position.
                    if (view.Index >= 0)
                    {
                        ListView.SetSelection(view.Index);
                    }
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// 破棄時
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// ListViewイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected async override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var data = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                // Null when the tapped item isn't a ViewObject or its data isn't a coordinate
                // entry; such taps do nothing.
                var coord = GetSurveyCoordinate(data);
                if (Is3DChecked && coord != null && !coord.IsExist3D())
                {
                    // Answering no leaves the screen open with nothing stored.
                    if (!await MesBox.ShowQuestionAsync("座標のZ値が未入力です。" + Environment.NewLine + " 0.000mで計算します。よろしいですか？ "))
                    {
                        return;
                    }
                }

                if (coord != null)
                {
                    // The chosen coordinate goes into shared global data, and FinishEx hands the
                    // current parcel back to the caller.
                    SetSurveyCoordinateToGlobalData(coord);
                    FinishEx(ParcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ItemMenuイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                var view = Instance;
                if (view != null)
                {
                    // Remembers the row so that a later Detail choice in the popup knows which
                    // coordinate to open.
                    SelectData = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                    var popup = new CustomPopupMenu(Activity, sender);
                    // The popup items come from the view's PopupMenu definition, wired to click
                    // handlers by SetPopupMenuClick.
                    popup.Show(SetPopupMenuClick(view.PopupMenu), false);
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        /// <summary>
        /// コンテキストメニュのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                // New is only a starting value for the ref argument. The switch runs only when
                // GetMenuItem reports a menu item, and it uses the id left in place.
                var id = BaseCoordSelectListView.PopupMenuItem.New;
                if (SelectItemData.GetMenuItem(sender, ref id))
                {
                    switch (id)
                    {
                        case BaseCoordSelectListView.PopupMenuItem.New:
                            ItemMenuClick_New(this, EventArgs.Empty);
                            break;

                        case BaseCoordSelectListView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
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
        /// アクティビティから戻ってきた時の処理
        /// </summary>
        /// <param name="data"></param>
        public override void OnActivityResult(ResultData data)
        {
            try
            {
                var view = Instance as BaseCoordSelectListView;
                // The base call may replace ParcelableData with data returned by the child screen.
                // If a parcel is present, its Index is passed so the list reinitializes at that
                // row. The controls are then rebuilt from the updated view.
                base.OnActivityResult(data);
                if (ParcelableData != null)
                {
                    view.ReinitializeListView(ParcelableData.Index);
                }
                else
                {
                    view.ReinitializeListView();
                }
                ReinitializeControls(Instance);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        #endregion Override events

        #region OptionMenu

        /// <summary>
        /// オプションメニューアイテムのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                var view = Instance as BaseCoordSelectListView;
                var id = BaseCoordSelectListView.OptionMenuItem.TypeChange;
                // One parcel is created up front and used only by the two cases that pass data.
                var parcel = new ParcelableData();
                if (SelectItemData.GetMenuItem(sender, ref id))
                {
                    switch (id)
                    {
                        case BaseCoordSelectListView.OptionMenuItem.StnSetup:
                            // 現在地へ
                            ActivityParents.StartActivity(typeof(StationSetupActivity));
                            break;

                        case BaseCoordSelectListView.OptionMenuItem.ManualInputCoord:
                            // 手入力画面
                            StartFragmentEx(typeof(CoordInputManualFragment));
                            break;

                        case BaseCoordSelectListView.OptionMenuItem.TypeChange:
                            // 座標：座標タイプ選択
                            parcel.Int = (int)view.SearchPointType;
                            StartFragmentEx(typeof(CoordSelectSortListTabFragment), parcel);
                            break;

                        case BaseCoordSelectListView.OptionMenuItem.HeightOutput:
                            // 標：標高データ出力
                            parcel.Int = (int)CoordSelectModule.FileWriteType.Height;
                            StartFragmentEx(typeof(CoordSelectControlJobListFragment), parcel);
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
        /// ボタンOKクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                // 手入力画面
                StartFragmentEx(typeof(CoordInputManualFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }
        #endregion OptionMenu

        #region Public methods

        /// <summary>
        /// 座標選択リスト画面を開いた場合の初期選択コントロールを設定
        /// </summary>
        public override void OnFocusControl()
        {
            try
            {
                // フォーカスを当てる
                SetListViewRequestFocus();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// 選択項目を取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns>選択項目</returns>
        protected SurveyCoordinate GetSurveyCoordinate(ViewObject data)
        {
            if (data != null)
            {
                // Only CoordinateAllList entries can be converted. Other row data gives null, and
                // the callers then skip selection.
                var item = data.SelectItemData.Data as BaseCoordSelectListView.CoordinateAllList;
                if (item != null)
                {
                    return CoordinateControl.ConvertToSurveyCoordinate(item.CoordBase);
                }
            }
            return null;
        }

        /// <summary>
        /// 新規登録画面の表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ItemMenuClick_New(object sender, System.EventArgs e)
        {
            try
            {
                // 手入力画面
                StartFragmentEx(typeof(CoordInputManualFragment));
            }
            catch(Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }

        /// <summary>
        /// 座標編集画面の表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ItemMenuClick_Detail(object sender, System.EventArgs e)
        {
            try
            {
                if (SelectData != null && Instance != null)
                {
                    // Finds where the remembered row sits in the view's list and sends that as
                    // Index, so the editor opens at the same entry.
                    var pos = GetSelectedIndex(SelectData, Instance.ViewList);
                    ParcelableData data = new ParcelableData();
                    data.Index = pos;
                    // A new detail logic is created on every call and given the whole current
                    // list, replacing any earlier one in global data. This lets the editor step
                    // through the same rows.
                    GlobalData.DataEditCoordDetailLogic = new DataEditCoordDetailLogic(GlobalData.DataCenter);
                    GlobalData.DataEditCoordDetailLogic.SetList(Instance.ViewList);
                    // GetSearchPointType also reassigns ParcelableData here. The new parcel
                    // carries the search type as Int.
                    data.Int = (int)GetSearchPointType();
                    StartCoordEditDetailFragment(data);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }

        /// <summary>
        /// 座標編集画面の呼び出し
        /// </summary>
        /// <param name="data"></param>
        protected virtual void StartCoordEditDetailFragment(ParcelableData data)
        {
            // Virtual so that subclasses can open a different editor with the same parcel.
            StartFragmentEx(typeof(CoordEditDetailFragment), data);
        }
        #endregion Private methods
    }
}
