/*
 * Lists the points used to derive coordinate transformation parameters, and recalculates them
 * whenever the screen resumes. OK stays enabled only while the view's IsCalc holds; pressing it
 * runs DoWork and closes the module on success. The centre button opens coordinate selection to
 * add a point. Each row's popup menu acts on the row captured in Data: showing detail,
 * remeasuring, deleting or changing the height correction. Tapping a row toggles its checked
 * state, and every change that can affect the result refreshes the controls and re-reads IsCalc.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using AppResources = ObveDex.Mobile.App.AppResources;

namespace MelteRex.Droid
{
    public class CoordTransListFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The dataCenter argument is ignored in favour of GlobalData.DataCenter.
            return new CoordTransPointListView(GlobalData.DataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
                // OK starts disabled here; OnResume, which runs after OnStart, decides its real
                // state from IsCalc.
                EnabledButtonOK = false;
                VisibleButtonCenter = true;
                ButtonCenterCaption = AppResources.CommonCaption_Add;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                if (Instance is CoordTransPointListView instance)
                {
                    // Recalculation runs before the list and controls are rebuilt, so they and the
                    // IsCalc value read below reflect the current point data, including changes
                    // made in screens started from here.
                    instance.DoCalc(false);
                    instance.ReinitializeListView();
                    ReinitializeControls(Instance);

                    EnabledButtonOK = instance.IsCalc;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [OK]ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                if (Instance is CoordTransPointListView instance)
                {
                    // DoWork is awaited; only a true result shows the completion toast and closes
                    // the module, and any other result leaves the screen open.
                    var ret = await instance.DoWork();

                    if (ret == true)
                    {
                        MesBox.ShowToast("変換パラメータを設定しました。", Sound.CommonSound.Comp);
                        FinishModule();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面中央ボタン
        /// 「追加」が押された場合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                ParcelableData data = new ParcelableData();
                data.Int = 1;
                StartFragmentEx(typeof(CoordTransCoordSelectFragment), data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }


        }

        #region iiObject[List]

        /// <summary>
        /// The row whose menu button was tapped; the Detail, Remeasure, Delete and HConvert actions
        /// all read it after the popup closes.
        /// </summary>
        ViewObject Data { get; set; }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                Data = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                // The row's position is handed to the view before the menu is built from
                // Instance.PopupMenu.
                var index = CustomFragmentAdapter.GetItemIndex(ListView, sender);
                var popup = new CustomPopupMenu(Activity, sender);
                if (Instance is CoordTransPointListView instance)
                {
                    instance.SetIndex(index);
                }
                popup.Show(SetPopupMenuClick(Instance.PopupMenu));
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

                // Delete is only a seed for the ref argument; an item that GetMenuItem does not
                // recognise, or that matches none of the four cases, does nothing.
                var item = BaseCoordTransPointView.PopupMenuItem.Delete;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case BaseCoordTransPointView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case BaseCoordTransPointView.PopupMenuItem.Remeasure:
                            ItemMenuClick_Remeasure(this, EventArgs.Empty);
                            break;
                        case BaseCoordTransPointView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                        case BaseCoordTransPointView.PopupMenuItem.ChangeHConvert:
                            ItemMenuClick_HConvert(this, EventArgs.Empty);
                            break;
                        default:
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
        /// ポップアップメニュー「詳細」が選択された場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                // A fresh edit-logic object is created over the transformation coordinate list and
                // stored globally for the settings screen that is opened next.
                GlobalData.DataEditCoordDetailLogic = new DataEditCoordDetailLogic(GlobalData.DataCenter);
                GlobalData.DataEditCoordDetailLogic.SetList(GlobalData.DataCenter.TransCoordData.CoordList);
                var data = new ParcelableData();
                // The row's position in TransCoordData.CoordList is found with ==, and that
                // position is what the settings screen receives.
                data.Index = GlobalData.DataCenter.TransCoordData.CoordList.FindIndex(input => input == Data.SelectItemData.Data);
                StartFragmentEx(typeof(CoordTransPointConvertSettingFragment), data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニュー「再測定」が選択された場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void ItemMenuClick_Remeasure(object sender, EventArgs e)
        {
            try
            {
                var data = new ParcelableData();
                var list = GlobalData.DataCenter.TransCoordData.CoordList;
                // The selected point is located in the same list that supplies the known
                // coordinate below.
                data.Index = list.FindIndex(input => input == Data.SelectItemData.Data);

                if (data.Index < list.Count)
                {
                    // 座標計算を行うため、既知座標情報をグローバルデータにセットする。
                    var coord = list[data.Index].Kwn;
                    SetSurveyCoordinateToGlobalData(coord);

                    // The measure screen receives the parcel carrying the point's position in the
                    // list.
                    await StartFragmentMeasureEx(typeof(CoordTransMeasureFragment), typeof(CoordTransMeasureFragment), true, data);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニュー「削除」が選択された場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                if (Data != null && Instance is CoordTransPointListView instance)
                {
                    // Delete is awaited; when it returns false, nothing on the screen is
                    // refreshed.
                    var result = await instance.Delete(Data);
                    if (result)
                    {
                        // コントロールの再セット

                        ReinitializeControls(instance);
                        // The OK state is re-read after a deletion, because removing a point can
                        // change whether the calculation holds.
                        EnabledButtonOK = instance.IsCalc;

                        UpdateDisplay();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニュー「高さ補正方法変更」が選択された場合の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ItemMenuClick_HConvert(object sender, EventArgs e)
        {
            try
            {
                if (Data != null && Instance is CoordTransPointListView instance)
                {
                    // HConvert is synchronous, and a true result refreshes only the controls; the
                    // OK state and the display are not re-read here.
                    var result = instance.HConvert(Data);
                    if (result)
                    {
                        // コントロールの再セット
                        ReinitializeControls(instance);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The as cast gives null for any other view type, so a tap does nothing unless
                // both the item and the view are present.
                var dataView = Instance as CoordTransPointListView;
                if (CustomFragmentAdapter.GetItem(sender, e) is ViewObject item && dataView != null)
                {
                    // After the checked state is toggled, the controls, the display and OK are all
                    // refreshed, so OK follows the new selection.
                    dataView.ChangeCheckedState(item);

                    ReinitializeControls(Instance);
                    UpdateDisplay();

                    EnabledButtonOK = dataView.IsCalc;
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
