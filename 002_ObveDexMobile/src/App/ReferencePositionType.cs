namespace ObveDex.Mobile.App
{
    /// <summary>
    /// リファレンスポイント側
    /// </summary>
    public enum ReferencePositionType
    {
        /// <summary>
        /// 始点側
        /// </summary>
        StartPoint,
        /// <summary>
        /// 終点
        /// </summary>
        EndPoint,
    }
}
