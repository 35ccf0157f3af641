namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.DBManager;

    public partial class FormCtrlData
    {
        /// <summary>
        /// 利用者データの計測対象の種類 (ItemUserTypeと比べる)
        /// </summary>
        public static class UserType
        {
            /// <summary>
            /// 手入力：点コードを入力する (構成点を選ばない標高)
            /// </summary>
            public const FormCtrlItemUserType HandInput = FormCtrlItemUserType.Height;
        }
    }
}
