namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 次元
    /// </summary>
    public enum Dimention
    {
        /// <summary>
        /// 2次元
        /// </summary>
        Dimention_2D,
        /// <summary>
        /// 3次元
        /// </summary>
        Dimention_3D,
        _3D = Dimention_3D,
        Vertical = Dimention_3D,
    }
}
