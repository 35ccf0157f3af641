/*
 * Reads and writes a pressure value as text in the registry through RegistryMgr. The public calls
 * take their rounding and unit from ConstantData. The unit chooses two things: a one-letter format
 * code, which is combined with a rounding suffix from RoundEx, and a suffix on the entry name.
 * Values saved in different units therefore sit under different entries, and a read parses the
 * stored text back in the same unit that wrote it.
 */
namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// レジストリの気圧の読み書き処理クラス
    /// </summary>
    public static class RegistryPressure
    {
        #region Publicメソッド

        /// <summary>
        /// レジストリから取得する
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <param name="entry">レジストリエントリ</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値(不正値はPressure.DataEmpty)</returns>
        public static Pressure GetValue(string key, string entry, Pressure defaultValue)
        {
            // Uses ConstantData.PressureRound and ConstantData.PressureUnit, so the entry name and
            // text format match the ones the public SetValue writes.
            return GetValue(key, entry, defaultValue
                , ConstantData.PressureRound, ConstantData.PressureUnit);
        }
        /// <summary>
        /// レジストリに保存する
        /// </summary>
        /// <param name="key">レジストリキー</param>
        /// <param name="entry">レジストリエントリ</param>
        /// <param name="input">値</param>
        /// <returns>保存の成功/失敗</returns>
        public static bool SetValue(string key, string entry, Pressure input)
        {
            // Passes valueAdd as true, so the entry name gets the same unit suffix that GetValue
            // always appends when reading.
            return SetValue(key, entry, input
                , ConstantData.PressureRound, ConstantData.PressureUnit, true);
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
        /// <returns>値(不正値はPressure.DataEmpty)</returns>
        internal static Pressure GetValue(string key, string entry, Pressure defaultValue, double keta, PressureUnit unit)
        {
            // The format string is the unit code from GetUnitFormat followed by the text RoundEx
            // builds from keta; SetValue builds it the same way, so a written value parses back
            // here.
            string unitFormat = GetUnitFormat(unit) + RoundEx.GetRountPrmKeta(keta);
            // The default is formatted like a stored value so RegistryMgr can return it for a
            // missing entry; it then goes through the same parse as real data.
            string defaultStr = defaultValue.ToString(unitFormat);

            // Example: entry "Base" read in InchHg looks up "Base-I", in MillimeterHg "Base-M",
            // and in HechtPascal stays "Base".
            string entry_add = entry + GetAddKey(unit);
            string strVal = RegistryMgr.GetValue<string>(key, entry_add, defaultStr);

            // A null or empty string becomes Pressure.DataEmpty instead of being handed to
            // Pressure.Parse.
            if ((strVal == null) || (strVal.Length == 0))
            {
                return Pressure.DataEmpty;
            }
            else
            {
                // The text is parsed in the unit carried by the entry name, the same unit it was
                // formatted in.
                return Pressure.Parse(strVal, unit);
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
        internal static bool SetValue(string key, string entry, Pressure input, double keta, PressureUnit unit, bool valueAdd)
        {
            // Same format construction as GetValue, so the text written here is what GetValue
            // expects to parse.
            string unitFormat = GetUnitFormat(unit) + RoundEx.GetRountPrmKeta(keta);
            string strVal = input.ToString(unitFormat);
            string entryStr = entry;
            // Only with valueAdd true does the entry name get the unit suffix; with false the bare
            // entry name is written whatever the unit.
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
        internal static string GetUnitFormat(PressureUnit unit)
        {
            // Maps each of the three pressure units to the one-letter code passed to
            // Pressure.ToString.
            switch (unit)
            {
                case PressureUnit.HechtPascal:    return "H";
                case PressureUnit.InchHg:         return "I";
                case PressureUnit.MillimeterHg:   return "M";
            }
            // Any other unit value falls back to the hectopascal code.
            return "H";
        }
        /// <summary>
        /// API/OEMキーに付ける値
        /// </summary>
        /// <param name="unit">単位</param>
        internal static string GetAddKey(PressureUnit unit)
        {
            // Hectopascal keeps the bare entry name; the other two units get a distinct suffix so
            // their values never overwrite each other.
            switch (unit)
            {
                case PressureUnit.HechtPascal:    return string.Empty;
                case PressureUnit.InchHg:         return "-I";
                case PressureUnit.MillimeterHg:   return "-M";
            }
            // Any other unit value also uses the bare entry name, like hectopascal.
            return string.Empty;
        }
        #endregion
    }
}
