/*
 * Persists the scan settings (frame type, density, ring range, panorama type, length, slope,
 * panorama overlap, thumbnail check and fixed exposure) as nine values under one registry subkey
 * through RegistryMgr. A caller creates an instance, calls ReadParam to fill the properties,
 * changes the ones it owns and then calls WriteParam, which rewrites all nine values. Calling
 * ReadParam first keeps the values a caller did not touch from being overwritten with the language
 * defaults that the empty constructor leaves in place. Each read and each write passes the
 * matching DefaultValue entry, so both directions share one set of defaults. The instance holds no
 * link to ScanData; the views copy values between the two.
 */
using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces.Scanner;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// スキャン時のパラメータファイル保存時のクラス
    /// </summary>
    public class ScanConformPrmIO
    {
        #region 定数
        /// <summary>
        /// レジストリのサブキー文字列
        /// </summary>
        private const string RegKey = @"App\Scan";
        /// <summary>
        /// FrameType レジストリKey
        /// </summary>
        private const string RegFrameType = @"FrameType";
        /// <summary>
        /// DensityType レジストリKey
        /// </summary>
        private const string RegDensityType = @"DensityType";
        /// <summary>
        /// RingRangeType レジストリKey
        /// </summary>
        private const string RegRingRangeType = @"RingRangeType2";
        /// <summary>
        /// PanoramaType レジストリKey
        /// </summary>
        private const string RegPanoramaType = @"PanoramaType";
        /// <summary>
        /// Length レジストリKey
        /// </summary>
        private const string RegLength = @"Length";
        /// <summary>
        /// Slope レジストリKey
        /// </summary>
        private const string RegSlope = @"Slope";
        /// <summary>
        /// PanoramaOverlap レジストリKey
        /// </summary>
        private const string RegPanoramaOverlap = @"PanoramaOverlap";
        /// <summary>
        /// IsCheckThumbnail
        /// </summary>
        private const string RegIsCheckThumbnail = @"IsCheckThumbnail";
        /// <summary>
        /// IsFixedExposure
        /// </summary>
        private const string RegIsFixedExposure = @"IsFixedExposure";
        #endregion

        /// <summary>
        /// 既定値
        /// </summary>
        private static class DefaultValue
        {
            /// <summary>
            /// frame type
            /// </summary>
            public static readonly Brimeto.Ssi.Interfaces.Utilities.Types.FrameType FrameType = Brimeto.Ssi.Interfaces.Utilities.Types.FrameType.FrameTypeImage;
            /// <summary>
            /// density
            /// </summary>
            public static readonly ScanData.Density_Type DensityType = ScanData.Density_Type.Standard;
            /// <summary>
            /// Ringrange
            /// </summary>
            public static readonly ScanData.RingRange_Type RingRangeType = ScanData.RingRange_Type.Degree360;
            /// <summary>
            /// Panorama
            /// </summary>
            public static readonly ScanData.Panorama_Type PanoramaType = ScanData.Panorama_Type.WideAngle;
            /// <summary>
            /// 長さ
            /// </summary>
            public static readonly Distance Length = (Distance)10d;
            /// <summary>
            /// 傾き
            /// </summary>
            public static readonly Distance Slope = (Distance)0d;
            /// <summary>
            /// パノラマ重複率
            /// </summary>
            public static readonly int PanoramaOverlap = 10;
            /// <summary>
            /// サムネイルチェック
            /// </summary>
            public static readonly bool IsCheckThumbnail = true;
            /// <summary>
            /// 露出固定の使用有無
            /// </summary>
            public static readonly bool IsFixedExposure = true;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScanConformPrmIO()
        {

        }

        #region プロパティ

        /// <summary>
        /// Until ReadParam runs, these hold only language defaults such as zero-valued enums, false
        /// and an overlap of 0, because the constructor assigns nothing.
        /// </summary>
        public Brimeto.Ssi.Interfaces.Utilities.Types.FrameType FrameType { get; set; }
        public ScanData.Density_Type DensityType { get; set; }
        public ScanData.Panorama_Type PanoramaType { get; set; }
        public Distance Length { get; set; }
        public Distance Slope { get; set; }
        public int PanoramaOverlap { get; set; }
        public bool IsCheckThumbnail { get; set; }
        public bool IsFixedExposure { get; set; }
        /// <summary>
        /// Stored as a whole number of degrees; before ReadParam its value is 0, which matches no
        /// named RingRange_Type member.
        /// </summary>
        public ScanData.RingRange_Type RingRangeType { get; set; }
        #endregion

        /// <summary>
        /// PRMファイルに値を書きに出す
        /// </summary>
        public void WriteParam()
        {
            // Writes all nine values every time, including ones the caller never changed, so
            // callers read first to avoid storing the constructor's defaults.
            RegistryMgr.SetValue(RegKey, RegFrameType, FrameType, DefaultValue.FrameType);
            RegistryMgr.SetValue(RegKey, RegDensityType, DensityType, DefaultValue.DensityType);
            // The registry value name for this entry is RingRangeType2 rather than the property
            // name, so any other code reading it must use that name.
            RegistryMgr.SetValue(RegKey, RegRingRangeType, RingRangeType, DefaultValue.RingRangeType);
            RegistryMgr.SetValue(RegKey, RegPanoramaType, PanoramaType, DefaultValue.PanoramaType);
            RegistryMgr.SetValue(RegKey, RegLength, Length, DefaultValue.Length);
            RegistryMgr.SetValue(RegKey, RegSlope, Slope, DefaultValue.Slope);
            RegistryMgr.SetValue(RegKey, RegPanoramaOverlap, PanoramaOverlap, DefaultValue.PanoramaOverlap);
            RegistryMgr.SetValue(RegKey, RegIsCheckThumbnail, IsCheckThumbnail, DefaultValue.IsCheckThumbnail);
            RegistryMgr.SetValue(RegKey, RegIsFixedExposure, IsFixedExposure, DefaultValue.IsFixedExposure);
        }

        /// <summary>
        /// パラメータファイルから値を取り出す
        /// </summary>
        public void ReadParam()
        {
            // Each read passes the same default that WriteParam passes for that key. These
            // defaults differ from ScanData.Clear: for example FrameTypeImage here against
            // FrameTypeScan there, and fixed exposure true here against false there.
            FrameType = RegistryMgr.GetValue(RegKey, RegFrameType, DefaultValue.FrameType);
            DensityType = RegistryMgr.GetValue(RegKey, RegDensityType, DefaultValue.DensityType);
            RingRangeType = RegistryMgr.GetValue(RegKey, RegRingRangeType, DefaultValue.RingRangeType);
            PanoramaType = RegistryMgr.GetValue(RegKey, RegPanoramaType, DefaultValue.PanoramaType);
            Length = RegistryMgr.GetValue(RegKey, RegLength, DefaultValue.Length);
            Slope = RegistryMgr.GetValue(RegKey, RegSlope, DefaultValue.Slope);
            // Overlap is stored as a plain percentage integer, 10 by default, which is the first
            // of the choices the common settings view offers.
            PanoramaOverlap = RegistryMgr.GetValue(RegKey, RegPanoramaOverlap, DefaultValue.PanoramaOverlap);
            IsCheckThumbnail = RegistryMgr.GetValue(RegKey, RegIsCheckThumbnail, DefaultValue.IsCheckThumbnail);
            IsFixedExposure = RegistryMgr.GetValue(RegKey, RegIsFixedExposure, DefaultValue.IsFixedExposure);
        }
    }
}
