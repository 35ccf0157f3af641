using System.Globalization;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 点名の操作
    /// </summary>
    public static class PointNameUtility
    {
        /// <summary>
        /// 点名の末尾の数字に increment を加えた点名を返す。
        /// 末尾の数字の桁数（先頭の 0 を含む）は保ちます（"P09" + 1 は "P10"、"P009" + 1 は "P010"、"P99" + 1 は "P100"）。
        /// 末尾が数字でない場合は点名の後に increment を付けます（"A" + 1 は "A1"、空は "1"）。
        /// 結果が負になる場合は 0 にします。
        /// </summary>
        /// <param name="pointName">元の点名</param>
        /// <param name="increment">増分</param>
        /// <returns>新しい点名</returns>
        public static string IncrementPointName(string pointName, int increment)
        {
            string name = pointName ?? string.Empty;
            int start = name.Length;
            // Only ASCII 0–9 count. Other digits accepted by char.IsDigit stay in the prefix.
            while (start > 0 && char.IsDigit(name[start - 1]) && name[start - 1] < 128)
            {
                start--;
            }
            if (start == name.Length)
            {
                return name + (increment < 0 ? 0 : increment).ToString(CultureInfo.InvariantCulture);
            }
            string digits = name.Substring(start);
            decimal value;
            // decimal parses digit runs far beyond int range. Only a run too long for decimal
            // reaches the fallback below.
            if (!decimal.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out value))
            {
                return name + increment.ToString(CultureInfo.InvariantCulture);
            }
            decimal next = value + increment;
            if (next < 0)
            {
                next = 0;
            }
            // The width is kept only as a minimum. "007" with -10 is clamped to 0 and becomes
            // "000".
            string number = next.ToString(CultureInfo.InvariantCulture).PadLeft(digits.Length, '0');
            return name.Substring(0, start) + number;
        }
    }
}
