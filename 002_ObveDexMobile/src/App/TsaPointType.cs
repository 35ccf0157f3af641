namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 地図表示の点種（各点種が 1 ビット、組み合わせ可、値は DB の点種 PointTypeT のビット）。
    /// CoordinateControl.ConvertPointType が DB の点種から表示専用と用途のビットを除いてこの値にします。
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
        MID = 16,
        /// <summary>測設点</summary>
        SKP = 64,
        /// <summary>伸縮点</summary>
        DKP = 32,
        /// <summary>制御点</summary>
        CNTRL = 256,
        /// <summary>国土基本図</summary>
        JKP = 8,
        /// <summary>衛星測位で求めた点</summary>
        GNSS = 8192,
    }
}
