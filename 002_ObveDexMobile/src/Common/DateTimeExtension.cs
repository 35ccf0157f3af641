using System;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 日時の拡張メソッド
    /// </summary>
    public static class DateTimeExtension
    {
        /// <summary>
        /// UTCの日時をローカル時刻に変換する。<br/>
        /// Times read from an instrument carry no kind, and DateTime.ToLocalTime would take such a
        /// value as already local; here it is always taken as UTC.
        /// </summary>
        public static DateTime ToLocalTimeX(this DateTime utc)
        {
            if (utc.Kind == DateTimeKind.Local)
            {
                return utc;
            }
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
        }
    }
}
