namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 文字列_Password
    /// </summary>
    public class ViewStringPassword : ViewString
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewStringPassword()
        {
            // Only masks the input; validation and storage are inherited unchanged.
            IsPassword = true;
        }
    }
}
