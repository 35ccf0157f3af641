/*
 * Changes the instrument model. The activity opens UtilityChangeInstrumentFragment, which shows
 * the OK button. On OK, the fragment drops the current connection, lets
 * UtilityChangeInstrumentView apply the change, and closes the module.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
namespace MelteRex.Droid
{
    /// <summary>
    /// 機種名変更 アクティビティクラス
    /// </summary>
    public class UtilityChangeInstrumentActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーションタイトル（MainMenuで選択した機能）
        /// </summary>
        public override string ApplicationTitle => AppResources.MainMenu_Utility_ChangeInstrument;

        /// <summary>
        /// アクティビティ生成処理
        /// </summary>
        /// <param name="bundle">状態</param>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                StartFragment(bundle, typeof(UtilityChangeInstrumentFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 機種名変更 フラグメントクラス
    /// </summary>
    public class UtilityChangeInstrumentFragment : BaseFragment
    {
        /// <summary>
        /// 機能インスタンス生成処理
        /// </summary>
        /// <param name="dataCenter">アプリケーションデータコンテナ</param>
        /// <returns>機能インスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var instance = new UtilityChangeInstrumentView();
            return instance;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OK becomes visible once the base start has run; the change itself happens only
                // when the button is pressed.
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 決定ボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The base OK handling runs before anything is changed.
                base.OnButtonOKClick(sender, e);
                var state = Instance as UtilityChangeInstrumentView;
                if (state != null)
                {
                    // The connection is closed before DoWork, so the change is applied with no
                    // link to the instrument; nothing here reopens it.
                    GlobalData.CommDisconnect();
                    if (state.DoWork())
                    {
                        // When DoWork returns true, the selected data's cumulative distance is set
                        // to double.MaxValue cast to Distance. When it returns false, the distance
                        // is left untouched.
                        GlobalData.SelectData.CumulativeDist = (Distance)double.MaxValue;
                    }

                    // The module is finished whatever DoWork returned. If Instance is not a
                    // UtilityChangeInstrumentView, pressing OK does nothing and the screen stays.
                    FinishModule(null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            };
        }
    }
}
