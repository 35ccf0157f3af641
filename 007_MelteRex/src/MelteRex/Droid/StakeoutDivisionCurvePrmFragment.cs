/*
 * Handles the parameter input step for dividing along a curve. Its view is built from the shared
 * GlobalData.StakeoutDivisionLogic as a StakeoutDivisionCurveLogic, which the curve option of the
 * division menu creates. View events are attached on resume and released on stop. OK awaits the
 * view's asynchronous DoWork and continues to the curve reference-position fragment only when
 * DoWork reports success. Handler exceptions are reported through MesBox.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using AApp = global::MelteRex.Droid;

namespace MelteRex.Droid
{
    /// <summary>
    /// 分岐点座標入力Fragmentクラスです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionCurvePrmFragment")]
    public class StakeoutDivisionCurvePrmFragment : BaseFragment
    {

        /// <summary>
        /// 画面インスタンス作成処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面ベース</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The as-cast gives null when the shared logic is not a curve logic; the view receives
            // that null.
            return new StakeoutDivisionCurvePrmView(GlobalData.StakeoutDivisionLogic as StakeoutDivisionCurveLogic);
        }


        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Shows the OK button; unlike the circle reference step, this step shows no
                // progress dialog.
                VisibleButtonOK = true;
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

                // Events are wired and controls reinitialised only when Instance is the expected
                // view type.
                StakeoutDivisionCurvePrmView view = Instance as StakeoutDivisionCurvePrmView;
                if (view != null)
                {
                    // イベントを設定する
                    view.SetEvent();

                    // 再初期化処理
                    this.ReinitializeControls(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnStop()
        {
            try
            {
                base.OnStop();

                // Releasing events here balances SetEvent in OnResume across repeated resume and
                // stop cycles.
                StakeoutDivisionCurvePrmView view = Instance as StakeoutDivisionCurvePrmView;
                if (view != null)
                {
                    // イベント解除
                    view.UnSetEvent();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Because the handler awaits DoWork, an exception thrown after the await is still caught
        /// by this try block and shown through MesBox.
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // 画面操作を実行する
                StakeoutDivisionCurvePrmView view = Instance as StakeoutDivisionCurvePrmView;
                if (view != null)
                {
                    // A false result leaves the user on the parameter screen; true goes on to the
                    // reference-position step.
                    if (await view.DoWork())
                    {
                        // 次画面へ
                        this.StartFragment(typeof(StakeoutDivisionCurveReferencePositionFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
