/*
 * Parameter input step for a curve-based division. It builds its view from the shared division
 * logic cast to StakeoutDivisionCurveLogic. It attaches the view's event handlers on resume and
 * detaches them on stop. On OK, it awaits the view's DoWork and moves on to the curve
 * reference-position fragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using Common = ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 分割計算データ（曲線）入力フラグメント
    /// </summary>
    public class CogoDivisionCurvePrmFragment : BaseFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The cast gives null when the shared logic is not the curve kind. The sub menu's
            // curve item sets the curve logic before it opens this fragment.
            return new StakeoutDivisionCurvePrmView(GlobalData.StakeoutDivisionLogic as StakeoutDivisionCurveLogic);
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
        /// フラグメントが再開された時に呼び出されます。
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                StakeoutDivisionCurvePrmView view = Instance as StakeoutDivisionCurvePrmView;
                if (view != null)
                {
                    // SetEvent here is paired with UnSetEvent in OnStop, so handlers are attached
                    // only while the fragment is visible and are not added twice after repeated
                    // resumes.
                    view.SetEvent();
                    ReinitializeControls(view);
                }
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// フラグメントが一時停止された時に呼び出されます。
        /// </summary>
        public override void OnStop()
        {
            try
            {
                base.OnStop();
                StakeoutDivisionCurvePrmView view = Instance as StakeoutDivisionCurvePrmView;
                if (view != null)
                {
                    view.UnSetEvent();
                }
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
            // The method is async void. An exception thrown after the await is still caught by
            // this try block and reported, because it is rethrown inside the method.
            try
            {
                base.OnButtonOKClick(sender, e);
                StakeoutDivisionCurvePrmView view = Instance as StakeoutDivisionCurvePrmView;
                if (view != null)
                {
                    // 入力データのOKボタン処理
                    if (await view.DoWork())
                    {
                        // The next step opens only when the awaited DoWork returns true.
                        StartFragment(typeof(CogoDivisionCurveReferencePositionFragment));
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
