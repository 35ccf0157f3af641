/*
 * Runs the screen where a user cross-section shape is named or picked before it is drawn on the
 * map. The incoming parcel ID, or 0 when none arrives, initialises the view. List-item menus offer
 * Select and Copy. Copy opens CommonXSectionSelectTabFragment tagged with ViewCopyXSectionName.ID,
 * so the returned result can be recognised in OnActivityResult and applied with SetXSection. After
 * a successful view DoWork, OnDoWork publishes UserXSection to GlobalData.SelectData.XSection and
 * opens RoadPlanXSectionInputMapFragment with BuildFormID, which that fragment passes to its view
 * as the ID.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

using Menu = Android.Views.IMenu;
using MenuInflater = Android.Views.MenuInflater;
using MenuItem = Android.Views.IMenuItem;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路法線横断図横断形状作成フラグメントクラス
    /// </summary>
    public class RoadPlanXSectionInputNameFragment : BaseXSectionUserSelectFragment
    {
        #region "オーバーライド メソッド"
        /// <summary>
        /// 画面表示用のクラスのインスタンスを生成する
        /// </summary>
        /// <param name="dataCenter">データセンタークラス</param>
        /// <returns>画面表示用のクラスのインスタンスを返す</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new RoadPlanXSectionInputNameView(dataCenter);
        }

        /// <summary>
        /// パラメータを取得して、初期設定を取得する
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtraEx();

                // ID falls back to 0 when no parcel arrived, and the view is initialised only when
                // Instance is a RoadPlanXSectionInputNameView.
                int id = this.ParcelableData != null ? this.ParcelableData.ID : 0;
                if (Instance is RoadPlanXSectionInputNameView instance)
                {
                    // 画面表示用のクラスの初期化
                    instance.InitialzeView(id);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面が表示状態になった時に呼び出される
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // [OK]ボタンは常時表示
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// リストビューの項目のメニューボタンをクリックした時に呼び出される
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                // IDで選択
                if (CustomFragmentAdapter.GetItem(ListView, sender) is ViewObject viewObject && 
                    (Instance as RoadPlanXSectionInputNameView) is RoadPlanXSectionInputNameView instance)
                {
                    // SetPopupMenu receives the tapped item before the base handler runs. When the
                    // item is not a ViewObject or the view type differs, neither call is made.
                    instance.SetPopupMenu(viewObject);
                    base.OnListView_ItemMenuClick(sender, e);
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
                // When GetMenuItem recognises the sender, the method returns after the switch even
                // for items other than Select and Copy. Only unrecognised senders fall through to
                // OnPopupMenuItemClick.
                RoadPlanXSectionInputNameView.PopupMenuItem item =
                    RoadPlanXSectionInputNameView.PopupMenuItem.Select;

                // ポップアップメニュー情報を取得
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        // [横断選択]を押した場合
                        case RoadPlanXSectionInputNameView.PopupMenuItem.Select:
                            // 選択動作
                            ItemMenuClick_Select(this, EventArgs.Empty);
                            break;

                        // [横断コピー]を押した場合
                        case RoadPlanXSectionInputNameView.PopupMenuItem.Copy:
                            // 横断図コピー動作
                            ItemMenuClick_SelectXSection(this, EventArgs.Empty);
                            break;
                    }

                    return;
                }

                // 他のメニュー
                OnPopupMenuItemClick(Instance, sender);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// [横断コピー]を押した場合の動作
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_SelectXSection(object sender, EventArgs e)
        {
            try
            {
                ParcelableData data = new ParcelableData();
                if (Instance is RoadPlanXSectionInputNameView instance)
                {
                    // The request is tagged with ViewCopyXSectionName.ID, and OnActivityResult
                    // compares the returned ID with this value to pick out the copy result.
                    data.ID = instance.ViewCopyXSectionName.ID;
                    StartFragmentEx(typeof(CommonXSectionSelectTabFragment), data);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// リクエストを実行した画面がOKを返したときに、データを受信して処理を行う
        /// </summary>
        /// <param name="data">リザルトデータ情報</param>
        public override void OnActivityResult(ResultData data)
        {
            try
            {
                ParcelableData parcelableData = GetResultExtraEx(data);
                // Results are handled only when parcel data comes back and Instance is this view.
                // A matching ID applies the returned Index as the cross-section, and any other ID
                // goes to the base handler. For example, a returned ID equal to
                // ViewCopyXSectionName.ID with Index 3 calls SetXSection(3) and redraws.
                if (parcelableData != null &&
                    (Instance as RoadPlanXSectionInputNameView) is RoadPlanXSectionInputNameView instance)
                {
                    // 横断図コピー動作の場合
                    if (parcelableData.ID == instance.ViewCopyXSectionName.ID)
                    {
                        instance.SetXSection(parcelableData.Index);
                        Invalidate();
                    }
                    else
                    {
                        base.OnActivityResult(data);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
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
                // CalcUserXSection runs only after the base OK handling has completed without
                // throwing.
                base.OnButtonOKClick(sender, e);
                CalcUserXSection();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面処理を実行する
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnDoWork(object sender, EventArgs e)
        {
            try
            {
                // DoWork runs first and gates everything: only a true result publishes
                // UserXSection to the global and opens the map screen.
                if ((Instance as RoadPlanXSectionInputNameView) is RoadPlanXSectionInputNameView instance &&
                     instance.DoWork())
                {
                    // 入力情報をグローバルデータに設定
                    GlobalData.SelectData.XSection = instance.UserXSection;

                    ParcelableData data = new ParcelableData();
                    // BuildFormID becomes the parcel ID that RoadPlanXSectionInputMapFragment
                    // hands to its view's InitializeView.
                    data.ID = instance.BuildFormID;

                    // 入力地図画面を表示
                    StartFragmentEx(typeof(RoadPlanXSectionInputMapFragment), data);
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
