/*
 * Input step for a line-based division. It wraps the shared division logic in a line
 * reference-position view. When DoWork(false) succeeds, it opens the division point selection
 * tabs.
 */
using ObveDex.Mobile.App;
using System;
using Common = ObveDex.Mobile.Common;

namespace MelteRex.Droid
{

    /// <summary>
    /// 分割計算データ入力主基準フラグメント（基準線）
    /// </summary>
    public class CogoDivisionLineReferencePositionFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The cast gives null unless the sub menu's line item has put a
            // StakeoutDivisionLineLogic into GlobalData.StakeoutDivisionLogic.
            return new CogoDivisionLineReferencePositionView(GlobalData.StakeoutDivisionLogic as StakeoutDivisionLineLogic);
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
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// 決定ボタンクリック
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                CogoDivisionLineReferencePositionView view = Instance as CogoDivisionLineReferencePositionView;
                // 座標計算に登録しない
                if (view != null && view.DoWork(false))
                {
                    // Point selection is reached only when DoWork(false) returns true.
                    StartFragmentEx(typeof(CogoDivisionPointsSelectTabFragment));
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
