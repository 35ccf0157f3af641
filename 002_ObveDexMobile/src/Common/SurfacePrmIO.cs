/*
 * Keeps the surface settings: an upper and a lower tolerance as Distance values, and
 * ReadableTinNumber as an int. The constructor applies defaults through Clear. Read loads the
 * three values from Settings\Surface through RegistryMgr, and Write stores them back, each call
 * passing its default.
 */
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    public class SurfacePrmIO
    {
        private const string keyName = @"Settings\Surface";
        private const string ToleranceMaxReg = "ToleranceMax";
        private const string ToleranceMinReg = "ToleranceMin";
        private const string ReadableTinNumberReg = "ReadableTinNumber";

        /// <summary>
        /// Defaults give a band from -0.05 to +0.05 and a ReadableTinNumber of 50000; the
        /// constructor, Clear, Read and Write all use them.
        /// </summary>
        private class DefaultValue
        {
            public static readonly Distance ToleranceMax = 0.05;
            public static readonly Distance ToleranceMin = -0.05;
            public static readonly int ReadableTinNumber = 50000;
        }

        public SurfacePrmIO()
        {
            Clear();
        }

        // プロパティ
        public Distance ToleranceMax { get; set; }
        public Distance ToleranceMin { get; set; }
        public int ReadableTinNumber { get; set; }

        /// <summary>
        /// レジストリから読み込み
        /// </summary>
        public void Read()
        {
            // ToleranceMin is read with a negative default, so it is held as a signed value rather
            // than a magnitude.
            ToleranceMax = RegistryMgr.GetValue<Distance>(keyName, ToleranceMaxReg, DefaultValue.ToleranceMax);
            ToleranceMin = RegistryMgr.GetValue<Distance>(keyName, ToleranceMinReg, DefaultValue.ToleranceMin);
            ReadableTinNumber = RegistryMgr.GetValue<int>(keyName, ReadableTinNumberReg, DefaultValue.ReadableTinNumber);
        }

        /// <summary>
        /// レジストリから書き込み
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<Distance>(keyName, ToleranceMaxReg, ToleranceMax, DefaultValue.ToleranceMax);
            RegistryMgr.SetValue<Distance>(keyName, ToleranceMinReg, ToleranceMin, DefaultValue.ToleranceMin);
            RegistryMgr.SetValue<int>(keyName, ReadableTinNumberReg, ReadableTinNumber, DefaultValue.ReadableTinNumber);
        }

        /// <summary>
        /// クリア
        /// </summary>
        public void Clear()
        {
            ToleranceMax = DefaultValue.ToleranceMax;
            ToleranceMin = DefaultValue.ToleranceMin;
            ReadableTinNumber = DefaultValue.ReadableTinNumber;
        }
    }
}
