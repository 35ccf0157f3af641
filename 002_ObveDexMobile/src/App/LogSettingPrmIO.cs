/*
 * Persists the log export filters (span, category, item) under the key App\Log through
 * RegistryMgr. Read loads all three, passing All as the fallback for each, and Write stores the
 * current property values back.
 */
using ObveDex.Mobile.Common;
namespace ObveDex.Mobile.App
{
    internal class LogSettingPrmIO
    {
        private const string RegSpan = "Span";
        private const string RegCategory = "Category";
        private const string RegItem = "Item";

        /// <summary>
        /// Fallbacks passed to RegistryMgr.GetValue in Read; each is the All member of its enum.
        /// </summary>
        private class DefaultValue
        {
            public static readonly LogSettings.RangeType Span = LogSettings.RangeType.All;
            public static readonly LogSettings.LogClassCode Category = LogSettings.LogClassCode.All;
            public static readonly LogSettings.LogFamilyCode Item = LogSettings.LogFamilyCode.All;
        }

        public LogSettings.RangeType Span { get; set; }
        public LogSettings.LogClassCode Category { get; set; }
        public LogSettings.LogFamilyCode Item { get; set; }

        public void Read()
        {
            Span = RegistryMgr.GetValue(RegKeyName, RegSpan, DefaultValue.Span);
            Category = RegistryMgr.GetValue(RegKeyName, RegCategory, DefaultValue.Category);
            Item = RegistryMgr.GetValue(RegKeyName, RegItem, DefaultValue.Item);
        }

        public void Write()
        {
            RegistryMgr.SetValue(RegKeyName, RegSpan, Span);
            RegistryMgr.SetValue(RegKeyName, RegCategory, Category);
            RegistryMgr.SetValue(RegKeyName, RegItem, Item);
        }

        private static string RegKeyName => @"App\Log";
    }
}
