/*
 * Keeps the unit and display-rounding settings. It reads and writes six values under one registry
 * key through RegistryMgr, each with its own default. Apply copies the values into the static
 * ConstantData, which the rest of the program reads, so a changed setting takes effect there only
 * when Apply is called. The static members list the rounding steps that may be chosen. The first
 * entry of each list matches the default rounding for the default units.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 単位と表示桁の設定の入出力クラスです。
    /// 読み書きした値は Apply で ConstantData に反映し、表示・入出力がそれに従います。
    /// </summary>
    public class UnitPrmIO
    {
        // レジストリキー
        private const string keyName = @"Settings\Unit";
        private const string RegDistanceUnit = "DistanceUnit";
        private const string RegAngleUnit = "AngleUnit";
        private const string RegTemperatureUnit = "TemperatureUnit";
        private const string RegPressureUnit = "PressureUnit";
        private const string RegDistanceRound = "DistanceRound";
        private const string RegAngleRound = "AngleRound";

        /// <summary>
        /// Starts from the defaults, so Apply on a fresh instance sets the standard units.
        /// </summary>
        public UnitPrmIO()
        {
            DistanceUnit = DefaultValue.DistanceUnit;
            AngleUnit = DefaultValue.AngleUnit;
            TemperatureUnit = DefaultValue.TemperatureUnit;
            PressureUnit = DefaultValue.PressureUnit;
            DistanceRound = DefaultValue.DistanceRound;
            AngleRound = DefaultValue.AngleRound;
        }

        /// <summary>距離の単位</summary>
        public DistanceUnit DistanceUnit { get; set; }
        /// <summary>角度の単位</summary>
        public AngleUnit AngleUnit { get; set; }
        /// <summary>温度の単位</summary>
        public TemperatureUnit TemperatureUnit { get; set; }
        /// <summary>気圧の単位</summary>
        public PressureUnit PressureUnit { get; set; }
        /// <summary>距離の表示桁（丸め）</summary>
        public double DistanceRound { get; set; }
        /// <summary>角度の表示桁（丸め、角度の単位の刻み）</summary>
        public double AngleRound { get; set; }

        public void Read()
        {
            DistanceUnit = RegistryMgr.GetValue<DistanceUnit>(keyName, RegDistanceUnit, DefaultValue.DistanceUnit);
            AngleUnit = RegistryMgr.GetValue<AngleUnit>(keyName, RegAngleUnit, DefaultValue.AngleUnit);
            TemperatureUnit = RegistryMgr.GetValue<TemperatureUnit>(keyName, RegTemperatureUnit, DefaultValue.TemperatureUnit);
            PressureUnit = RegistryMgr.GetValue<PressureUnit>(keyName, RegPressureUnit, DefaultValue.PressureUnit);
            // Rounding is stored as a step value. For example, 0.001 keeps three decimals.
            DistanceRound = RegistryMgr.GetValue<double>(keyName, RegDistanceRound, DefaultValue.DistanceRound);
            AngleRound = RegistryMgr.GetValue<double>(keyName, RegAngleRound, DefaultValue.AngleRound);
        }

        /// <summary>
        /// Saves the current property values. Until Apply is called, these can differ from what
        /// ConstantData holds.
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue(keyName, RegDistanceUnit, DistanceUnit, DefaultValue.DistanceUnit);
            RegistryMgr.SetValue(keyName, RegAngleUnit, AngleUnit, DefaultValue.AngleUnit);
            RegistryMgr.SetValue(keyName, RegTemperatureUnit, TemperatureUnit, DefaultValue.TemperatureUnit);
            RegistryMgr.SetValue(keyName, RegPressureUnit, PressureUnit, DefaultValue.PressureUnit);
            RegistryMgr.SetValue(keyName, RegDistanceRound, DistanceRound, DefaultValue.DistanceRound);
            RegistryMgr.SetValue(keyName, RegAngleRound, AngleRound, DefaultValue.AngleRound);
        }

        /// <summary>
        /// 設定を ConstantData に反映します（距離の丸めは座標と測距値の両方）。
        /// </summary>
        public void Apply()
        {
            ConstantData.DistanceUnit = DistanceUnit;
            ConstantData.AngleUnit = AngleUnit;
            ConstantData.TemperatureUnit = TemperatureUnit;
            ConstantData.PressureUnit = PressureUnit;
            // One distance rounding drives both coordinate display and measured-distance display,
            // so this class cannot set the two to different values.
            ConstantData.DistanceCoordinateRound = DistanceRound;
            ConstantData.DistanceMeasureRound = DistanceRound;
            ConstantData.AngleRound = AngleRound;
        }

        /// <summary>
        /// 角度の単位ごとに選べる表示桁（DMS・Degree は秒、Gon・Mil はその単位の刻み）。
        /// 先頭が既定値です。
        /// </summary>
        public static double[] GetAngleRounds(AngleUnit unit)
        {
            // The steps depend on the unit, so after the angle unit changes a stored AngleRound
            // may not be in the new list. For example, 5.0 is a valid DMS step but not a Gon step.
            switch (unit)
            {
                case AngleUnit.Gon:
                    return new[] { 0.0002, 0.001 };
                case AngleUnit.Mil:
                    return new[] { 0.005, 0.02 };
                default:
                    // DMS, Degree and any other unit not listed above get the seconds list.
                    return new[] { 1.0, 5.0, 10.0 };
            }
        }

        /// <summary>選べる距離の表示桁</summary>
        public static readonly double[] DistanceRounds = { 0.001, 0.0001 };

        private static class DefaultValue
        {
            public static readonly DistanceUnit DistanceUnit = DistanceUnit.Meter;
            public static readonly AngleUnit AngleUnit = AngleUnit.DMS;
            public static readonly TemperatureUnit TemperatureUnit = TemperatureUnit.Celsius;
            public static readonly PressureUnit PressureUnit = PressureUnit.HechtPascal;
            public static readonly double DistanceRound = 0.001;
            public static readonly double AngleRound = 1.0;
        }
    }
}
