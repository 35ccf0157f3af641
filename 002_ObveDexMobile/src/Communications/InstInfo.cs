namespace ObveDex.Mobile
{
    /// <summary>
    /// 機器情報
    /// </summary>
    public static class InstInfo
    {
        /// <summary>
        /// 機器情報の補助定義
        /// </summary>
        public static class Tool
        {
            /// <summary>
            /// 画面の選択肢を変えるGNSSアンテナ(受信機が報告するアンテナID)
            /// </summary>
            /// <remarks>
            /// The receiver IDs of these three antennas are not recorded anywhere in this tree (the
            /// known ones are in AntennaVM.Antenna_ID). Until they are filled in, the values lie
            /// outside the range a receiver reports, so no connected antenna takes the special
            /// branches and the rover screen offers the choices of an ordinary antenna.
            /// </remarks>
            public enum _Antenna
            {
                /// <summary>
                /// SPECTRA Vega (FKA)
                /// </summary>
                SPECTRA_Vega_FKA = -1,

                /// <summary>
                /// SPECTRA GEO Spectra Precision iBU10 II (VRSのみ)
                /// </summary>
                SPECTRAGEOSpectraPrecision_iBU10_II = -2,

                /// <summary>
                /// SP85Q (VRSのみ)
                /// </summary>
                SP85Q_1 = -3,
            }
        }
    }
}
