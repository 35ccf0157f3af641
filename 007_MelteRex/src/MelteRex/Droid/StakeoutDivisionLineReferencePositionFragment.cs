/*
 * Handles the reference-position input step for dividing along a straight line. Its view is built
 * from the shared GlobalData.StakeoutDivisionLogic as a StakeoutDivisionLineLogic. The lifecycle
 * matches the circle step: OK is shown on start, events are attached on resume and detached on
 * stop. Unlike the circle step, OK runs view.DoWork(true) directly in the click handler without a
 * progress dialog, and on success opens the point-selection tab screen. The options menu opens
 * station setup.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.App.StakeoutDivisionLineReferencePositionView;
using static ObveDex.Mobile.Common.SelectItemData;
using AApp = global::MelteRex.Droid;

namespace MelteRex.Droid
{
    /// <summary>
    /// 分割点座標入力Fragmentクラスです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionLineReferencePositionFragment")]
    public class StakeoutDivisionLineReferencePositionFragment : BaseReferencePositionFragment
    {

        /// <summary>
        /// 参照位置入力ビューのインスタンスを作成する処理のサブクラス実装
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>ビューのインスタンス(サブクラスから返却値の型の派生クラスを返却する)</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The as-cast gives null when the shared logic was created as another division type,
            // and the view receives that null.
            return new StakeoutDivisionLineReferencePositionView(GlobalData.StakeoutDivisionLogic as StakeoutDivisionLineLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Shows the OK button that drives OnButtonOKClick.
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

                // Only a view of the expected type gets its events set and controls reinitialised.
                StakeoutDivisionLineReferencePositionView view = Instance as StakeoutDivisionLineReferencePositionView;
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

                // Detaching here matches SetEvent in OnResume, so handlers are not stacked across
                // resumes.
                StakeoutDivisionLineReferencePositionView view = Instance as StakeoutDivisionLineReferencePositionView;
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
        /// ボタン「次へ」OKクリック時処理
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // 画面操作を実行する
                StakeoutDivisionLineReferencePositionView view = Instance as StakeoutDivisionLineReferencePositionView;
                if (view != null)
                {
                    // DoWork runs inside the click handler with no dialog, and only a true result
                    // navigates to point selection.
                    if (view.DoWork(true))
                    {
                        // 次画面へ
                        this.StartFragmentEx(typeof(StakeoutDivisionPointSelectTabFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                StakeoutDivisionLineReferencePositionView view = Instance as StakeoutDivisionLineReferencePositionView;

                base.OnOptionsItemSelected(sender, e);

                // SetupOpenSelect is the starting value and the only item handled; it is compared
                // only after GetMenuItem returns true.
                OptionMenuItem menuItem = OptionMenuItem.SetupOpenSelect;
                if (SelectItemData.GetMenuItem<OptionMenuItem>(sender, ref menuItem))
                {
                    // Station setup opens as its own activity module through the parent activity.
                    if (menuItem == OptionMenuItem.SetupOpenSelect)
                    {
                        // 局設定
                        this.ActivityParents.StartActivityModule(typeof(StationSetupActivity));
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
