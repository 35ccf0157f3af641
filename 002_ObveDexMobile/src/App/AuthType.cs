namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 認証タイプ
    /// </summary>
    public enum AuthType
    {
        /// <summary>
        /// パスコード認証
        /// </summary>
        Auth_PassCode = 0,
        /// <summary>
        /// AWS認証
        /// </summary>
        Auth_AWS,
        AuthNone,
        Authorization = Auth_PassCode,
        Certification = Auth_PassCode,
        Feature = Auth_AWS,
    }
}
