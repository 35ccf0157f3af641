/*
 * Reads and writes a temperature value as text in the registry through RegistryMgr. The public
 * calls take their rounding and unit from ConstantData. The unit chooses a one-letter format code,
 * combined with a rounding suffix from RoundEx, and an optional suffix on the entry name. Celsius
 * and Fahrenheit values therefore sit under separate entries, and a read parses the stored text
 * back in the unit it was written in.
 */
namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// レジストリの気温の読み書き処理クラス
    /// </summary>
    public static class RegistryTemperature
    {
        #region Publicメソッド

        /// <summary>
        /// レジストリから取得する
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <param name="entry">レジストリエントリ</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値(不正値はTemperature.DataEmpty)</returns>
        public static Temperature GetValue(string key, string entry, Temperature defaultValue)
        {
            // Uses ConstantData.TemperatureRound and ConstantData.TemperatureUnit, matching the
            // entry name and format that the public SetValue writes.
            return GetValue(key, entry, defaultValue
                , ConstantData.TemperatureRound, ConstantData.TemperatureUnit);
        }
        /// <summary>
        /// レジストリに保存する
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <param name="entry">レジストリエントリ</param>
        /// <param name="input">値</param>
        /// <returns>保存の成功/失敗</returns>
        public static bool SetValue(string key, string entry, Temperature input)
        {
            // Passes valueAdd as true so the entry name gets the unit suffix, the same name
            // GetValue builds when reading.
            return SetValue(key, entry, input
                , ConstantData.TemperatureRound, ConstantData.TemperatureUnit, true);
        }
        #endregion

        #region 内部処理

        /// <summary>
        /// レジストリから取得する
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <param name="entry">レジストリエントリ</param>
        /// <param name="keta">偏平処理桁</param>
        /// <param name="unit">単位</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値(不正値はTemperature.DataEmpty)</returns>
        internal static Temperature GetValue(string key, string entry, Temperature defaultValue, double keta, TemperatureUnit unit)
        {
            // Unit code from GetUnitFormat plus the RoundEx text for keta; SetValue builds the
            // identical string, so saved text parses back here.
            string unitFormat = GetUnitFormat(unit) + RoundEx.GetRountPrmKeta(keta);
            // The default is formatted like stored data so RegistryMgr can return it for a missing
            // entry, and it is then parsed like any stored value.
            string defaultStr = defaultValue.ToString(unitFormat);

            // Example: entry "Temp" read in Fahrenheit looks up "Temp-F"; in Celsius it stays
            // "Temp".
            string entry_add = entry + GetAddKey(unit);
            string strVal = RegistryMgr.GetValue<string>(key, entry_add, defaultStr);

            // A null or empty string becomes Temperature.DataEmpty rather than reaching
            // Temperature.Parse.
            if ((strVal == null) || (strVal.Length == 0))
            {
                return Temperature.DataEmpty;
            }
            else
            {
                // The text is parsed in the unit that the entry name encodes.
                return Temperature.Parse(strVal, unit);
            }
        }

        /// <summary>
        /// レジストリに保存する
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <param name="entry">レジストリエントリ</param>
        /// <param name="input">値</param>
        /// <param name="keta">偏平処理桁</param>
        /// <param name="unit">単位</param>
        /// <param name="valueAdd">ValueをRoundとUnitで加工</param>
        /// <returns>保存の成功/失敗</returns>
        internal static bool SetValue(string key, string entry, Temperature input, double keta, TemperatureUnit unit, bool valueAdd)
        {
            // Built exactly as in GetValue so the round trip uses one format.
            string unitFormat = GetUnitFormat(unit) + RoundEx.GetRountPrmKeta(keta);
            string strVal = input.ToString(unitFormat);
            string entryStr = entry;
            // Only with valueAdd true is the unit suffix appended; with false the bare entry name
            // is written for either unit.
            if (valueAdd)
            {
                entryStr += GetAddKey(unit);
            }
            // The success flag is whatever RegistryMgr.SetValue reports.
            return RegistryMgr.SetValue<string>(key, entryStr, strVal);
        }
        /// <summary>
        /// 出力フォーマットの取得
        /// </summary>
        /// <param name="unit">単位</param>
        /// <returns>出力フォーマット</returns>
        internal static string GetUnitFormat(TemperatureUnit unit)
        {
            // Maps the two temperature units to the one-letter code passed to
            // Temperature.ToString.
            switch (unit)
            {
                case TemperatureUnit.Celsius:      return "C";
                case TemperatureUnit.Fahrenheit:   return "F";
            }
            // Any other unit value falls back to the Celsius code.
            return "C";
        }

        /// <summary>
        /// API/OEMキーに付ける値
        /// </summary>
        /// <param name="unit">単位</param>
        internal static string GetAddKey(TemperatureUnit unit)
        {
            // Celsius keeps the bare entry name and Fahrenheit adds a suffix, so the two units
            // never share an entry.
            switch (unit)
            {
                case TemperatureUnit.Celsius:      return string.Empty;
                case TemperatureUnit.Fahrenheit:   return "-F";
            }
            // Any other unit value uses the bare entry name, like Celsius.
            return string.Empty;            
        }
        #endregion

    }
}
