/*
 * Drives the map screen where cross-section lines are added, edited and recorded, and passes the
 * cross-section between screens through GlobalData.SelectData.XSection. The view is built from
 * that global and the incoming parcel ID. The OK button and the Edit and Insert popup items save
 * the view's XSection back to the global and open RoadPlanXSectionInputPrmFragment with an ID and
 * Index describing the request. Delete works in place, and the Offset option opens
 * RoadPlanXSectionInputOffsetFragment the same way. The Record button runs the view's DoWork under
 * a progress dialog and returns to RoadPlanXsectionTabFragment when it succeeds.
 */
using Android.Runtime;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Drawing;
using System.Windows.Forms;
using Menu = Android.Views.IMenu;
using MenuInflater = Android.Views.MenuInflater;
using MenuItem = Android.Views.IMenuItem;

namespace MelteRex.Droid
{
    /// <summary>
    /// 横断線作成地図フラグメントクラス
    /// </summary>
    public class RoadPlanXSectionInputMapFragment : BaseSelectMapFragment
    {
        #region "オーバーライド メソッド"
        /// <summary>
        /// 画面が表示状態になった時に呼び出される
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // OK is shown captioned as Add and the centre button as Record. The centre
                // button's enabled state is decided separately, in OnResume and after a delete.
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Add;

                VisibleButtonCenter = true;
                ButtonCenterCaption = AppResources.CommonCaption_Record2;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面表示用のクラスのインスタンスを生成する
        /// </summary>
        /// <param name="dataCenter">データセンタークラス</param>
        /// <returns>画面表示用のクラスのインスタンスを返す</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // 画面表示用クラスのインスタンス作成
            RoadPlanXSectionInputMapView instance =
                new RoadPlanXSectionInputMapView(dataCenter, null);

            // 画面表示用クラス初期化処理
            InitializeView(instance);

            // 画面表示用クラスのインスタンスを返す
            return instance;
        }

        /// <summary>
        /// 画面表示用クラスの初期化処理
        /// </summary>
        /// <param name="instance">画面表示用のクラスのインスタンス</param>
        private void InitializeView(RoadPlanXSectionInputMapView instance)
        {
            // パラメータクラス取得
            this.ParcelableData = GetParcelableExtraEx();

            // パラメータを取得
            int id = this.ParcelableData != null ? this.ParcelableData.ID : 0;

            // ビューコントロールを初期化
            instance.XSection = GlobalData.SelectData.XSection;
            // id is the incoming parcel's ID, or 0 when no parcel arrived. XSection is set from
            // GlobalData.SelectData.XSection before this call, so initialisation works on the
            // cross-section the previous screen stored there.
            instance.InitializeView(id);
        }

        /// <summary>
        /// 処理が終了して、フラグメントが活性化状態になった時に呼び出される
        /// </summary>
        public override void OnResume()
        {
            try
            {
                // After the base resume, the Record button is enabled only while IsEditXSection is
                // true, so coming back from another screen re-evaluates it.
                base.OnResume();

                // 表示中断時処理
                if ((Instance as RoadPlanXSectionInputMapView) is RoadPlanXSectionInputMapView instance)
                {
                    // [記録]ボタン
                    EnabledButtonCenter = instance.IsEditXSection;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 図形がクリックされた時のメニュー表示処理を実行する要求を行う
        /// </summary>
        /// <param name="entList">対象図形リスト</param>
        /// <param name="me">マウスイベントクラス</param>
        protected override void OnCadControlEntityClicked(
            System.Collections.Generic.List<CadEntity> entList,
            MouseEventArgs me)
        {
            try
            {
                // The base click handling runs first. The view then receives the clicked entities
                // and a callback, and the callback casts sender directly to a Point holding the
                // click position.
                base.OnCadControlEntityClicked(entList, me);
                if ((Instance as RoadPlanXSectionInputMapView) is RoadPlanXSectionInputMapView instance)
                {
                    instance.OnCadControlEntitySelected(entList, me, new EventHandler((sender, e) =>
                    {
                        CustomPopupMenu popup = new CustomPopupMenu(base.Activity, PopView);

                        // The click point is handed to the CAD control before the popup is shown,
                        // and Invalidate redraws the map once the popup is up.
                        Point point = (Point)sender;
                        CadControlImageView.SetClickPoint(point);

                        // Menu entries come from Instance.PopupMenu passed through
                        // SetPopupMenuClick, and the popup is anchored to the CAD control image
                        // view.
                        popup.Show(base.SetPopupMenuClick(Instance.PopupMenu),
                                    base.CadControlImageView,
                                    false);
                        this.Invalidate();
                    }));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// オプションメニューアイテムをクリックしたときに呼び出される
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // item starts as Offset and is overwritten through the ref argument. The switch
                // runs only when GetMenuItem returns true, and Offset is the only item acted on
                // here; any other item falls to default and does nothing.
                RoadPlanXSectionInputMapView.OptionMenuItem item =
                    RoadPlanXSectionInputMapView.OptionMenuItem.Offset;

                // オプションメニュー情報を取得
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        // [オフセット]を押した場合
                        case RoadPlanXSectionInputMapView.OptionMenuItem.Offset:
                            // オフセット入力動作
                            ItemMenuClick_Offset(this, EventArgs.Empty);
                            break;

                        default:
                            // 他のメニュー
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
        /// オプションメニューアイテムをクリックしたときに呼び出される
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // Edit is only the starting value for the ref argument. Nothing happens if
                // GetMenuItem returns false, and only Edit, Delete and Insert are dispatched.
                RoadPlanXSectionInputMapView.PopupMenuItem item =
                        RoadPlanXSectionInputMapView.PopupMenuItem.Edit;

                // ポップアップメニュー情報を取得
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        // [編集]を押した場合
                        case RoadPlanXSectionInputMapView.PopupMenuItem.Edit:
                            // 編集動作
                            ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;

                        // [削除]を押した場合
                        case RoadPlanXSectionInputMapView.PopupMenuItem.Delete:
                            // 削除動作
                            ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;

                        // [挿入]を押した場合
                        case RoadPlanXSectionInputMapView.PopupMenuItem.Insert:
                            // 挿入動作
                            ItemMenuClick_Insert(this, EventArgs.Empty);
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
        /// [記録]ボタンをクリック時に呼び出される
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonCenterClick(sender, e);
                // The base handler runs first. A new CustomProgressDialog is then kept in Progress
                // so that DoWork can dismiss it when it ends.
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressCreating;
                Progress.Show(DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [記録]の実行
        /// </summary>
        private void DoWork()
        {
            try
            {
                // 画面処理を実行する
                if ((Instance as RoadPlanXSectionInputMapView) is RoadPlanXSectionInputMapView instance)
                {
                    // Progress is dismissed on success, on failure and on an exception. Only
                    // success navigates back to RoadPlanXsectionTabFragment; a false result leaves
                    // this screen as it was.
                    if (instance.DoWork())
                    {
                        Progress.Dismiss();
                        BackToFragmentEx(typeof(RoadPlanXsectionTabFragment));
                    }
                    else
                    {
                        Progress.Dismiss();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are shown as a warning carrying only the message, unlike the
                // other handlers, which use ShowUnexpected.
                Progress.Dismiss();
                MesBox.ShowWarning(ex.Message);
            }
        }

        /// <summary>
        /// [OK]ボタンをクリック時に呼び出される
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // The XSection is saved to the global before navigation because
                // RoadPlanXSectionInputPrmFragment copies GlobalData.SelectData.XSection when it
                // creates its view.
                if ((Instance as RoadPlanXSectionInputMapView) is RoadPlanXSectionInputMapView instance)
                {
                    // 入力情報をグローバルデータに保存する
                    GlobalData.SelectData.XSection = instance.XSection;

                    // ID -1 together with Index -1 marks a new entry. By comparison, EditInsert
                    // sends ID 0 for edit and ID -1 for insert, both with the view's current
                    // Index.
                    ParcelableData data = new ParcelableData();
                    data.ID = -1;       // 新規作成
                    data.Index = -1;    // 新規作成

                    // 形状名設定画面を表示
                    StartFragmentEx(typeof(RoadPlanXSectionInputPrmFragment), data);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [削除]を押した場合の動作
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                // 削除処理
                if ((Instance as RoadPlanXSectionInputMapView) is RoadPlanXSectionInputMapView instance)
                {
                    // Delete is awaited inside an async void handler, so control may return to the
                    // popup dispatcher before deletion finishes. Only a true result re-evaluates
                    // the Record button and redraws.
                    if (await instance.Delete())
                    {
                        // [記録]ボタン
                        EnabledButtonCenter = instance.IsEditXSection;

                        Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [編集]を押した場合の動作
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            // Edit and Insert both go through EditInsert, and any exception it throws is caught by
            // these wrappers, since EditInsert has no handler of its own.
            try
            {
                // 編集画面呼び出し
                EditInsert(true);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [編集][挿入]したときの動作
        /// </summary>
        /// <param name="isEdit">編集の場合はtrue</param>
        private void EditInsert(bool isEdit)
        {
            // Does nothing unless Instance is this view type. The global XSection is written after
            // the parcel is filled but before StartFragmentEx, because the parameter screen reads
            // it while creating its view.
            if ((Instance as RoadPlanXSectionInputMapView) is RoadPlanXSectionInputMapView instance)
            {
                ParcelableData data = new ParcelableData();
                // Edit sends ID 0 and insert sends ID -1, and both pass the view's Index, so ID is
                // the only field that differs between the two requests.
                if (isEdit)
                {
                    // 値にインデックスを設定する
                    data.ID = 0;
                    data.Index = instance.Index;
                }
                else
                {
                    // 値の初期化
                    data.ID = -1;
                    data.Index = instance.Index;
                }

                // 入力情報をグローバルデータに保存する
                GlobalData.SelectData.XSection = instance.XSection;

                // 入力動作
                StartFragmentEx(typeof(RoadPlanXSectionInputPrmFragment), data);
            }
        }

        /// <summary>
        /// [挿入]を押した場合の動作
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_Insert(object sender, EventArgs e)
        {
            try
            {
                // 挿入画面呼び出し
                EditInsert(false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [オフセット]を押した場合の動作
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_Offset(object sender, EventArgs e)
        {
            try
            {
                // As with edit and insert, XSection goes to the global first because
                // RoadPlanXSectionInputOffsetFragment copies it from there when it creates its
                // view. No parcel is passed.
                if ((Instance as RoadPlanXSectionInputMapView) is RoadPlanXSectionInputMapView instance)
                {
                    // 入力情報をグローバルデータに保存する
                    GlobalData.SelectData.XSection = instance.XSection;

                    // オフセット設定画面を表示
                    StartFragmentEx(typeof(RoadPlanXSectionInputOffsetFragment));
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
