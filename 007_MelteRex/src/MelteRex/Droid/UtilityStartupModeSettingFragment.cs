/*
 * Startup mode setting screen built on BaseInitSettFragment, so its view's DoWork runs when the
 * fragment is destroyed. The view is created with the global TS control. The options menu's
 * parameter reset item reinitializes the view and redraws the screen.
 */
namespace MelteRex.Droid
{
    using System;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　起動モード設定 画面 (クラス) 
    /// </summary>
    public class UtilityStartupModeSettingFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The dataCenter argument is not used; only the global TS control is passed.
            return new UtilityStartupModeSettingView(GlobalData.TSControl);
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                UtilityStartupModeSettingView target = this.Instance as UtilityStartupModeSettingView;
                target.DoWork();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// オプションメニューのメニューが押下された際に呼び出されます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント データを格納しているクラス</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                // The view is fetched before the base handler runs and is used only for the reset
                // item.
                UtilityStartupModeSettingView target = this.Instance as UtilityStartupModeSettingView;

                // 基底クラスのイベントハンドラ実装を呼び出す
                base.OnOptionsItemSelected(sender, e);

                // メニューが押下された場合
                UtilityStartupModeSettingView.OptionMenuItem optionMenuItem = default(UtilityStartupModeSettingView.OptionMenuItem);
                // Only Intializeparameter is handled; any other item, or a sender that is not a
                // menu item, does nothing.
                if (SelectItemData.GetMenuItem(sender, ref optionMenuItem))
                {
                    switch (optionMenuItem)
                    {
                        case UtilityStartupModeSettingView.OptionMenuItem.Intializeparameter:    // 全てのパラメータの初期化
                            target.Initializeparameter();
                            // Redraws after the reset so the screen shows the reinitialized
                            // values.
                            this.Invalidate();
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }
    }
}
