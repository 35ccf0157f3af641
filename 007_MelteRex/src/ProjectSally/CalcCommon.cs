namespace ProjectSally
{
    /// <summary>
    /// CalcCommon
    /// </summary>
    public static class CalcCommon
    {
        /// <summary>
        /// Data Delete
        /// </summary>
        public const double DataDelete = -1E-37;
    }
}
