/*
 * Status light setting screen built on BaseInitSettFragment, so its view's DoWork runs on the
 * destroy path of the base class. The view takes the global TS control. Choosing the parameter
 * reset item in the options menu reinitializes the view and redraws it.
 */
namespace MelteRex.Droid
{
    using System;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　ステータス灯設定画面 (クラス) 
    /// </summary>
    public class UtilityStatusLightSettingFragment : BaseInitSettFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Only the global TS control is passed; the dataCenter argument is left unused.
            return new UtilityStatusLightSettingView(GlobalData.TSControl);
        }

        /// <summary>
        /// FragmentがOptionsMenuを使用した場合、破棄する直前に呼び出される。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                UtilityStatusLightSettingView target = this.Instance as UtilityStatusLightSettingView;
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
                // Read before the base handler runs, and needed only when the reset item is
                // chosen.
                UtilityStatusLightSettingView target = this.Instance as UtilityStatusLightSettingView;

                // 基底クラスのイベントハンドラ実装を呼び出す
                base.OnOptionsItemSelected(sender, e);

                // メニューが押下された場合
                UtilityStatusLightSettingView.OptionMenuItem optionMenuItem = default(UtilityStatusLightSettingView.OptionMenuItem);
                // A false result, or any item other than Intializeparameter, leaves the screen
                // unchanged.
                if (SelectItemData.GetMenuItem(sender, ref optionMenuItem))
                {
                    switch (optionMenuItem)
                    {
                        case UtilityStatusLightSettingView.OptionMenuItem.Intializeparameter:    // 全てのパラメータの初期化
                            target.Initializeparameter();
                            // Invalidate follows the reset so the reinitialized values appear on
                            // screen.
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
