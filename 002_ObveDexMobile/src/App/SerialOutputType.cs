namespace ObveDex.Mobile.App
{
    /// <summary>
    /// アンテナ計算（GNSS）
    /// </summary>
    public enum SerialOutputType
    {
        /// <summary>
        /// OFF
        /// </summary>
        OFF = 0x01,
        /// <summary>
        /// XYZ
        /// </summary>
        XYZ = 0x02,
        /// <summary>
        /// NMEA
        /// </summary>
        NMEA = 0x03,
        /// <summary>
        /// SITECOMPACTER
        /// </summary>
        SITECOMPACTER = 0x04,
    };
}
