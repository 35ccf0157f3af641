/*
 * Keeps the scan distance range settings: an overall enable flag, separate enable flags for the
 * lower and upper limits, and the two limits. The constructor and Clear set the defaults. Read
 * loads each value from Settings\ScanRange through RegistryMgr with its default passed along, and
 * Write stores them back. ClearMinMax resets only the limits and keeps the flags.
 */
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    public class ScanRangePrmIO
    {
        private const string keyName = @"Settings\ScanRange";
        private const string EnableReg = "Enable";
        private const string EnableMinimumReg = "EnableMinimum";
        private const string EnableMaximumReg = "EnableMaximum";
        private const string MinimumReg = "Minimum";
        private const string MaximumReg = "Maximum";

        /// <summary>
        /// Defaults shared by Clear, ClearMinMax, Read and Write are all flags off and limits of
        /// 2.0 and 50.0. Distance accepts these double literals through an implicit conversion.
        /// </summary>
        private class DefaultValue
        {
            public static readonly bool Enable = false;
            public static readonly bool EnableMinimum = false;
            public static readonly bool EnableMaximum = false;
            public static readonly Distance Minimum = 2.0;
            public static readonly Distance Maximum = 50.0;
        }

        public ScanRangePrmIO()
        {
            // Starts from the same defaults as Clear, so they are defined in one place.
            Clear();
        }

        // プロパティ
        /// <summary>
        /// 有効/無効
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// 有効/無効
        /// </summary>
        public bool EnableMinimum { get; set; }

        /// <summary>
        /// 有効/無効
        /// </summary>
        public bool EnableMaximum { get; set; }

        /// <summary>
        /// 距離下限
        /// </summary>
        public Distance Minimum { get; set; }

        /// <summary>
        /// 距離上限
        /// </summary>
        public Distance Maximum { get; set; }

        /// <summary>
        /// レジストリから読み込み
        /// </summary>
        public void Read()
        {
            Enable = RegistryMgr.GetValue<bool>(keyName, EnableReg, DefaultValue.Enable);
            EnableMinimum = RegistryMgr.GetValue<bool>(keyName, EnableMinimumReg, DefaultValue.EnableMinimum);
            EnableMaximum = RegistryMgr.GetValue<bool>(keyName, EnableMaximumReg, DefaultValue.EnableMaximum);
            Enable = RegistryMgr.GetValue<bool>(keyName, EnableReg, DefaultValue.Enable);
            // The limits are read independently of the flags, so a stored limit is loaded even
            // while its flag is off.
            Minimum = RegistryMgr.GetValue<Distance>(keyName, MinimumReg, DefaultValue.Minimum);
            Maximum = RegistryMgr.GetValue<Distance>(keyName, MaximumReg, DefaultValue.Maximum);
        }

        /// <summary>
        /// レジストリから書き込み
        /// </summary>
        public void Write()
        {
            // Stores all five values, each with its default passed along.
            RegistryMgr.SetValue<bool>(keyName, EnableReg, Enable, DefaultValue.Enable);
            RegistryMgr.SetValue<bool>(keyName, EnableMinimumReg, EnableMinimum, DefaultValue.EnableMinimum);
            RegistryMgr.SetValue<bool>(keyName, EnableMaximumReg, EnableMaximum, DefaultValue.EnableMaximum);
            RegistryMgr.SetValue<Distance>(keyName, MinimumReg, Minimum, DefaultValue.Minimum);
            RegistryMgr.SetValue<Distance>(keyName, MaximumReg, Maximum, DefaultValue.Maximum);
        }

        /// <summary>
        /// クリア
        /// </summary>
        public void Clear()
        {
            Enable = DefaultValue.Enable;
            EnableMinimum = DefaultValue.EnableMinimum;
            EnableMaximum = DefaultValue.EnableMaximum;
            Minimum = DefaultValue.Minimum;
            Maximum = DefaultValue.Maximum;
        }

        /// <summary>
        /// 距離下限上限クリア
        /// </summary>
        public void ClearMinMax()
        {
            // Leaves Enable, EnableMinimum and EnableMaximum as they are.
            Minimum = DefaultValue.Minimum;
            Maximum = DefaultValue.Maximum;
        }
    }
}
