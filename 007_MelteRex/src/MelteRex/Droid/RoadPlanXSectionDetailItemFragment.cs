/*
 * Shows the item-list detail screen for a road plan cross-section and uses the same index hand-off
 * as the basic-information fragment. The OK and back handlers store the view's Index into the
 * RoadPlanXSectionData reached through LogicData. OnResume reloads that row with GetCurrentData
 * and refreshes buttons and controls. OnDestroy writes -1 so no reload follows. D-pad handling
 * maps the right key to the OK handler and the left key to the back handler, so key presses go
 * through the same index-saving code as button taps. Exceptions in the lifecycle, button and key
 * overrides are shown through MesBox.ShowUnexpected.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路法線横断図項目一覧フラグメントクラス
    /// </summary>
    public class RoadPlanXSectionDetailItemFragment : BaseDetailFragment
    {
        #region "オーバーライド メソッド"
        /// <summary>
        /// 画面表示用のクラスのインスタンスを生成する
        /// </summary>
        /// <returns>画面表示用のクラスのインスタンスを返す</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view comes from GlobalData.JobLogic.RoadPlanData.RoadPlanXSectionDetailItemView
            // rather than being constructed here.
            return GlobalData.JobLogic.RoadPlanData.RoadPlanXSectionDetailItemView;
        }

        /// <summary>
        /// 画面が表示状態になった時に呼び出される
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // The button refresh follows base.OnStart only for a standard cross-section, where
                // IsUserXSection is false. Otherwise the base class's button state stays.
                base.OnStart();

                // 標準横断形状の場合
                if ((Instance as RoadPlanXSectionDetailItemView) is RoadPlanXSectionDetailItemView instance &&
                    !instance.IsUserXSection)
                {
                    // ボタン表示更新
                    OnVisibleButton();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面が活性化状態になった時に呼び出される
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // The pattern match skips the whole reload when Instance is not this view type.
                // When it matches, IsDBRead is set before the stored index is examined.
                if (Instance is RoadPlanXSectionDetailItemView instance)
                {
                    // 最新情報とする
                    instance.IsDBRead = true;

                    // インデックスを取得する
                    RoadPlanXSectionData data = RoadPlanXSectionData.GetInstance(instance.LogicData);
                    // Index is reset to -1 in OnDestroy; this check skips only that value, so a
                    // stored index of 0 also reloads the current data.
                    if (data != null && data.Index >= 0)
                    {
                        // 現在データを取得する
                        instance.GetCurrentData(data.Index);

                        // ボタン表示更新
                        OnVisibleButton();

                        // コントロール状態を更新する
                        ReinitializeControls(Instance);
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
                // リストビューを更新する
                if ((Instance as RoadPlanXSectionDetailItemView) is RoadPlanXSectionDetailItemView instance)
                {
                    // Index is read from the view only after the base OK handler finishes, so
                    // whatever that handler leaves on the view is what OnResume will reload.
                    base.OnButtonOKClick(sender, e);

                    // インデックスを更新する
                    RoadPlanXSectionData data = RoadPlanXSectionData.GetInstance(instance.LogicData);
                    if (data != null)
                    {
                        // When GetInstance returns null, neither the stored index nor the display
                        // is updated.
                        data.Index = instance.Index;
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
        /// [戻る]ボタンをクリック時に呼び出される
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                // リストビューを更新する
                if ((Instance as RoadPlanXSectionDetailItemView) is RoadPlanXSectionDetailItemView instance)
                {
                    // Mirrors the OK handler: the base back action runs, then the index is saved
                    // and UpdateDisplay(false) runs.
                    base.OnButtonLeftClick(sender, e);

                    // インデックスを更新する
                    RoadPlanXSectionData data = RoadPlanXSectionData.GetInstance(instance.LogicData);
                    if (data != null)
                    {
                        data.Index = instance.Index;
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
        /// フラグメントを破棄する前に呼び出される
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                if ((Instance as RoadPlanXSectionDetailItemView) is RoadPlanXSectionDetailItemView instance)
                {
                    // インデックスを初期化する
                    RoadPlanXSectionData data = RoadPlanXSectionData.GetInstance(instance.LogicData);
                    if (data != null)
                    {
                        // Writing -1 makes the Index >= 0 test in OnResume fail, so the next
                        // fragment does not reload this row.
                        data.Index = -1;
                    }
                }
                // The index is cleared before the base destroy logic runs.
                base.OnDestroy();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region "コントロールイベント"
        /// <summary>
        /// コントロールキー押下（D-Pad）時に呼び出される
        /// </summary>
        /// <param name="keyCode">キーコード情報</param>
        protected override void OnKeyUpDpad(BaseDependOnOSCoreFragment.Keycode keyCode)
        {
            try
            {
                // Only right and left are handled. Right calls OnButtonOKClick and left calls
                // OnButtonLeftClick, each with this fragment as sender and EventArgs.Empty; every
                // other key code does nothing here.
                switch (keyCode)
                {
                    //--------------------------
                    // 移動（D-Pad）キーの場合
                    //--------------------------
                    // 右
                    case BaseDependOnOSCoreFragment.Keycode.DpadRight:
                        OnButtonOKClick(this, EventArgs.Empty);
                        break;

                    // 左
                    case BaseDependOnOSCoreFragment.Keycode.DpadLeft:
                        OnButtonLeftClick(this, EventArgs.Empty);
                        break;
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
