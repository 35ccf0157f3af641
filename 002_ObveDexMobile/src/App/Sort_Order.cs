namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 表示順 タイプ
    /// </summary>
    public enum Sort_Order
    {
        /// <summary>
        /// 新しい順
        /// </summary>
        New,
        /// <summary>
        /// 古い順
        /// </summary>
        Old,
        Asc = Old,
    }
}
