/*
 * Keeps the last manually entered horizontal angle, vertical angle and slope distance in the
 * registry under one key, so the manual measurement screen can offer them again. The constructor
 * and Read both fall back to the DefaultValue set, and Write stores the current three properties.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 手動観測値の入出力クラスです。前回入力した水平角、鉛直角、斜距離を保持します。
    /// </summary>
    public class ManualMeasurePrmIO
    {
        // レジストリキー
        private const string keyName = @"Settings\ManualMeasure";
        /// <summary>
        /// These value names live under keyName. Read and Write must use the same names, or saved
        /// values are not found.
        /// </summary>
        private const string RegHorizontal = "Horizontal";
        private const string RegVertical = "Vertical";
        private const string RegSlopeDistance = "SlopeDistance";

        public ManualMeasurePrmIO()
        {
            Horizontal = DefaultValue.Horizontal;
            Vertical = DefaultValue.Vertical;
            SlopeDistance = DefaultValue.SlopeDistance;
        }

        /// <summary>
        /// 水平角
        /// </summary>
        public Angle Horizontal { get; set; }

        /// <summary>
        /// 鉛直角
        /// </summary>
        public Angle Vertical { get; set; }

        /// <summary>
        /// 斜距離
        /// </summary>
        public Distance SlopeDistance { get; set; }

        /// <summary>
        /// 設定を読み込みます。未入力なら水平角 0°、鉛直角 90°、斜距離は空です。
        /// </summary>
        public void Read()
        {
            Horizontal = RegistryAngle.GetValue(keyName, RegHorizontal, DefaultValue.Horizontal);
            Vertical = RegistryAngle.GetValue(keyName, RegVertical, DefaultValue.Vertical);
            SlopeDistance = RegistryDistance.GetValue(keyName, RegSlopeDistance, DefaultValue.SlopeDistance);
        }

        public void Write()
        {
            RegistryAngle.SetValue(keyName, RegHorizontal, Horizontal);
            RegistryAngle.SetValue(keyName, RegVertical, Vertical);
            RegistryDistance.SetValue(keyName, RegSlopeDistance, SlopeDistance);
        }

        private static class DefaultValue
        {
            /// <summary>
            /// Zero is cast directly, while Vertical goes through DegreeToRadian, so these Angle
            /// values hold radians.
            /// </summary>
            public static readonly Angle Horizontal = (Angle)0.0;
            // 天頂 0° のとき水平視準は 90°
            public static readonly Angle Vertical = Angle.DegreeToRadian(90);
            /// <summary>
            /// With an empty default, the distance field starts blank when nothing has been saved
            /// yet.
            /// </summary>
            public static readonly Distance SlopeDistance = Distance.DataEmpty;
        }
    }
}
