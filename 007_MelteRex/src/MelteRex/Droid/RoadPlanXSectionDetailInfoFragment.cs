/*
 * Shows the basic-information detail screen for a road plan cross-section and keeps its row
 * position in step with a RoadPlanXSectionData object reached through the view's LogicData. The OK
 * and back handlers copy the view's Index into that object after their base handlers run. OnResume
 * reads the index back to reload that row and refresh buttons and controls. OnDestroy writes -1,
 * so a later resume does not reload. The lifecycle and button overrides catch exceptions and pass
 * them to MesBox.ShowUnexpected instead of letting them leave the callback.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路法線横断図基本情報フラグメントクラス
    /// </summary>
    public class RoadPlanXSectionDetailInfoFragment : BaseDetailFragment
    {
        #region "オーバーライド メソッド"
        /// <summary>
        /// 画面表示用のクラスのインスタンスを生成する
        /// </summary>
        /// <returns>画面表示用のクラスのインスタンスを返す</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Returns the view held by GlobalData.JobLogic.RoadPlanData instead of constructing
            // one, so this fragment's Instance is whatever that property holds when the fragment
            // is created.
            return GlobalData.JobLogic.RoadPlanData.RoadPlanXSectionDetailInfoView;
        }

        /// <summary>
        /// 画面が表示状態になった時に呼び出される
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // Base start runs first. The button refresh follows only when Instance is this
                // view type and IsUserXSection is false, so user-defined cross-sections keep the
                // button state set by the base class.
                base.OnStart();

                // 標準横断形状の場合
                if ((Instance as RoadPlanXSectionDetailInfoView) is RoadPlanXSectionDetailInfoView instance &&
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

                // IsDBRead is set to true whether or not a stored index leads to a reload below.
                if (Instance is RoadPlanXSectionDetailInfoView instance)
                {
                    // 最新情報とする
                    instance.IsDBRead = true;

                    // インデックスを取得する
                    RoadPlanXSectionData data = RoadPlanXSectionData.GetInstance(instance.LogicData);
                    // The check requires an index of 0 or more, so only the reset value of -1
                    // skips the reload.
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
                if ((Instance as RoadPlanXSectionDetailInfoView) is RoadPlanXSectionDetailInfoView instance)
                {
                    // The base OK handler runs before Index is read, so the value saved is the one
                    // the view holds after that handler finishes.
                    base.OnButtonOKClick(sender, e);

                    // インデックスを更新する
                    RoadPlanXSectionData data = RoadPlanXSectionData.GetInstance(instance.LogicData);
                    if (data != null)
                    {
                        // Saving the index is what lets OnResume reload the same row later. If
                        // GetInstance returns null, nothing is saved and UpdateDisplay(false) is
                        // not called.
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
                if ((Instance as RoadPlanXSectionDetailInfoView) is RoadPlanXSectionDetailInfoView instance)
                {
                    // Follows the same order as the OK handler: the base back action runs first,
                    // then the view's Index is saved and the display refreshed.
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
                if ((Instance as RoadPlanXSectionDetailInfoView) is RoadPlanXSectionDetailInfoView instance)
                {
                    // インデックスを初期化する
                    RoadPlanXSectionData data = RoadPlanXSectionData.GetInstance(instance.LogicData);
                    if (data != null)
                    {
                        // With -1 stored, the Index >= 0 test in OnResume fails, so a newly
                        // created fragment starts without reloading the previous row.
                        data.Index = -1;
                    }
                }
                // The index is cleared before base.OnDestroy runs, while Instance is still read
                // from this fragment.
                base.OnDestroy();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
