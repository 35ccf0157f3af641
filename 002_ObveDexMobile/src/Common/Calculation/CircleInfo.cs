namespace ObveDex.Mobile.Common.Calculation
{
    /// <summary>
    /// Being a struct, the record is copied on assignment, so editing a copy leaves the original
    /// unchanged.
    /// </summary>
    public struct CircleInfo
    {
        /// <summary>
        /// Center
        /// </summary>
        public Coordinate center;
        /// <summary>
        /// Radius
        /// </summary>
        public Distance Radius;
        /// <summary>
        /// Arc Length
        /// </summary>
        public Distance ArcLength;
    }
}
