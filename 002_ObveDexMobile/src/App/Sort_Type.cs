namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 表示順 タイプ
    /// </summary>
    public enum Sort_Type
    {
        /// <summary>
        /// 座標生成順ID
        /// </summary>
        CoordID,
        /// <summary>
        /// 点名
        /// </summary>
        PointName,
        Asc_Desc,
    }
}
