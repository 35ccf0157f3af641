/*
 * Holds the in-memory scan settings that the scan views copy their chosen values into, together
 * with the enums that those views and the registry parameter class share. The constructor resets
 * the settings through Clear, so a fresh instance starts with the scan frame type, coarse density,
 * no panorama, a 10 percent overlap, thumbnail check on and fixed exposure off.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using Brimeto.Ssi.Interfaces.Scanner;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// スキャン機能のデータクラスです
    /// </summary>
    public class ScanData : BaseLogicData
    {
        /// <summary>
        /// Members take the implicit values Coarse 0, Standard 1, Fine 2 and Superfine 3; SuperFine
        /// is an alias with the same value 3, so the two names compare equal.
        /// </summary>
        public enum Density_Type
        {
            Coarse,
            Standard,
            Fine,
            Superfine,
            SuperFine = Superfine,
        }
        /// <summary>
        ///　Ring_Range型
        /// </summary>
        public enum RingRange_Type
        {
            /// <summary>
            /// Values equal the angle in degrees, which lets the views pass the setting as an int
            /// and cast it back; for example, (int)Degree270 is 270.
            /// </summary>
            Degree360 = 360,
            Degree270 = 270,
            Degree180 = 180,
            Degree90 = 90
        }
        public enum Panorama_Type
        {
            /// <summary>
            /// None is 0, so a zero-valued field of this type reads as no panorama.
            /// </summary>
            None,
            /// <summary>
            /// 広角
            /// </summary>
            WideAngle,
            /// <summary>
            /// 望遠
            /// </summary>
            Telephoto
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public ScanData(DataCenter dataCenter)
            : base(dataCenter)
        {
            // Construction uses Clear so that a new instance and a later reset start from the same
            // values.
            Clear();
            return;
        }

        #region プロパティ

        /// <summary>
        /// 画像取り込み方法
        /// </summary>
        public Brimeto.Ssi.Interfaces.Utilities.Types.FrameType FrameType { get; set; }
        /// <summary>
        /// 密度
        /// </summary>
        public Density_Type DensityType { get; set; }
        /// <summary>
        /// パノラマ
        /// </summary>
        public Panorama_Type PanoramaType { get; set; }
        /// <summary>
        /// パノラマの重複率
        /// </summary>
        public int PanoramaOverlap { get; set; }
        /// <summary>
        /// サムネイル表示チェック
        /// </summary>
        public bool IsCheckThumbnail { get; set; }
        /// <summary>
        /// パノラマ撮影時の露出設定
        /// 連続撮影開始時にノーマル設定とするか、露出固定とするか状態を保持する。
        /// </summary>
        public bool IsFixedExposure { get; set; }
        /// <summary>スキャン関係の共通ツール情報です</summary>
        public object SurveyScanTools { get; set; }
        #endregion

        /// <summary>
        /// クリアします
        /// </summary>
        public void Clear()
        {
            // Resets six properties and leaves SurveyScanTools as it is. The class has no ring
            // range, length or slope property, so those settings live only in the registry
            // parameters.
            FrameType = Brimeto.Ssi.Interfaces.Utilities.Types.FrameType.FrameTypeScan;
            DensityType = Density_Type.Coarse;
            PanoramaType = Panorama_Type.None;
            PanoramaOverlap = 10;
            IsCheckThumbnail = true;
            IsFixedExposure = false;
        }
    }
}
