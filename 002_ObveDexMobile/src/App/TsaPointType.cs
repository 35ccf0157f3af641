namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 地図表示の点種（各点種が 1 ビット、組み合わせ可）。
    /// CoordinateControl.ConvertPointType が DB の点種（PointTypeT）からこの値に変換します。
    /// </summary>
    public enum TsaPointType
    {
        /// <summary>未定義点</summary>
        UDF = 0,
        /// <summary>任意点</summary>
        CP = 1,
        /// <summary>基準点</summary>
        BM = 2,
        /// <summary>中間点</summary>
        MID = 4,
        /// <summary>測設点</summary>
        SKP = 8,
        /// <summary>伸縮点</summary>
        DKP = 16,
        /// <summary>制御点</summary>
        CNTRL = 32,
        /// <summary>国土基本図</summary>
        JKP = 64,
        /// <summary>衛星測位で求めた点</summary>
        GNSS = 128,
    }
}
