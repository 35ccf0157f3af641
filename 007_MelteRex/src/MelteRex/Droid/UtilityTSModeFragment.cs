namespace MelteRex.Droid
{
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　 30Mモード切り替え画面 (クラス) 
    /// </summary>
    public class UtilityTSModeFragment : BaseFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // This screen has no buttons or menu of its own; all behaviour sits in
            // UtilityTSModeView.
            return new UtilityTSModeView(GlobalData.TSControl);
        }
    }
}
