/*
 * Reference-position input step for a curve-based division. It also offers a confirmation map
 * button. OK awaits DoWork(false) and opens the division point selection tabs. The left button
 * first checks the input, then sets the curve division's own offset logic as the shared offset
 * logic and opens the curve offset detail tabs.
 */
using Android.App;
using Android.Content.PM;
using ObveDex.Mobile.App;
using System;
using Common = ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 分割計算データ入力主基準フラグメント（基準曲線）
    /// </summary>
    public class CogoDivisionCurveReferencePositionFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Like the parameter fragment, this relies on GlobalData.StakeoutDivisionLogic being a
            // StakeoutDivisionCurveLogic; otherwise the view gets null.
            return new CogoDivisionCurveReferencePositionView(GlobalData.StakeoutDivisionLogic as StakeoutDivisionCurveLogic);
        }

        /// <summary>
        /// フラグメントが表示態勢になった時に呼び出されます。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 決定ボタン
                VisibleButtonOK = true;
                // 左ボタン（確認図）
                VisibleButtonLeft = true;
                // The left button is shown with the confirmation map caption; its click is handled
                // in OnButtonLeftClick below.
                ButtonLeftCaption = AppResources.CommonCaption_ConfirmationMap;
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// 決定ボタンクリック
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                CogoDivisionCurveReferencePositionView view = Instance as CogoDivisionCurveReferencePositionView;
                // 座標計算に登録するフラグをOFFにしてから、実行
                if (view != null && await view.DoWork(false))
                {
                    // Point selection is reached only after the awaited DoWork(false) returns
                    // true.
                    StartFragmentEx(typeof(CogoDivisionPointsSelectTabFragment));
                }

            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 左ボタンクリック
        /// </summary>
        protected override async void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonLeftClick(sender, e);
                CogoDivisionCurveReferencePositionView view = Instance as CogoDivisionCurveReferencePositionView;
                if (view != null)
                {   // 曲線補正等の共通方法がないため、StakeoutRoadPointReferencePositionFragment一部を真似ます
                    // The confirmation map opens only when CheckInputData returns true.
                    if (await view.CheckInputData() == true)
                    {
                        // オフセットデータを初期化
                        GlobalData.StakeoutOffsetLogic = new StakeoutCurveOffsetLogic(GlobalData.DataCenter);
                        // When the division logic is the curve kind, the shared offset logic
                        // becomes the one held by that division logic, so the detail tabs work on
                        // the division's own offsets. If the cast fails, no navigation happens.
                        StakeoutDivisionCurveLogic curveDivisionLogic = GlobalData.StakeoutDivisionLogic as StakeoutDivisionCurveLogic;
                        if (curveDivisionLogic != null)
                        {
                            // 分割オフセットの値を使用
                            GlobalData.StakeoutOffsetLogic  = curveDivisionLogic.StakeoutCurveOffsetLogic;
                            // 曲線補正細部タブフラグメント 
                            StartFragmentEx(typeof(StakeoutCurveOffsetDetailTabFragment));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
