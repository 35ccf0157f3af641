/*
 * Loads and stores the seven point name prefixes as string values under the Project key, each with
 * its own default, for JobPrm. Read builds a new set from the stored values, and Write stores a
 * given set unless it is null.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    internal class RoadInfoPrmIO
    {
        /// <summary>
        /// These are the defaults passed for each prefix. NO, IP, BC, EC and SP end with a dot,
        /// while KA and KE do not.
        /// </summary>
        private class DefaultValue
        {
            public static readonly string PrefixNO = "NO.";
            public static readonly string PrefixIP = "IP.";
            public static readonly string PrefixBC = "BC.";
            public static readonly string PrefixEC = "EC.";
            public static readonly string PrefixKA = "KA";
            public static readonly string PrefixKE = "KE";
            public static readonly string PrefixSP = "SP.";
        }

        private const string PrefixKey = "Project";
        private const string m_RoadNameValue = "RoadName";

        public static PointPrefixInfo Read()
        {
            // A new PointPrefixInfo is built on every call. The value names here must match those
            // used by Write, or a prefix that was written would not be read back.
            return new PointPrefixInfo
            {
                PrefixNO = RegistryMgr.GetValue<string>(PrefixKey, "prefixNO", DefaultValue.PrefixNO),
                PrefixIP = RegistryMgr.GetValue<string>(PrefixKey, "prefixIP", DefaultValue.PrefixIP),
                PrefixBC = RegistryMgr.GetValue<string>(PrefixKey, "prefixBC", DefaultValue.PrefixBC),
                PrefixEC = RegistryMgr.GetValue<string>(PrefixKey, "prefixEC", DefaultValue.PrefixEC),
                PrefixKA = RegistryMgr.GetValue<string>(PrefixKey, "prefixKA", DefaultValue.PrefixKA),
                PrefixKE = RegistryMgr.GetValue<string>(PrefixKey, "prefixKE", DefaultValue.PrefixKE),
                PrefixSP = RegistryMgr.GetValue<string>(PrefixKey, "prefixSP", DefaultValue.PrefixSP)
            };
        }

        public static bool Write(PointPrefixInfo pre)
        {
            // A null set writes nothing and returns false. Otherwise all seven values are written
            // with their defaults, and true is returned.
            if (pre != null)
            {
                RegistryMgr.SetValue<string>(PrefixKey, "prefixNO", pre.PrefixNO, DefaultValue.PrefixNO);
                RegistryMgr.SetValue<string>(PrefixKey, "prefixIP", pre.PrefixIP, DefaultValue.PrefixIP);
                RegistryMgr.SetValue<string>(PrefixKey, "prefixBC", pre.PrefixBC, DefaultValue.PrefixBC);
                RegistryMgr.SetValue<string>(PrefixKey, "prefixEC", pre.PrefixEC, DefaultValue.PrefixEC);
                RegistryMgr.SetValue<string>(PrefixKey, "prefixKA", pre.PrefixKA, DefaultValue.PrefixKA);
                RegistryMgr.SetValue<string>(PrefixKey, "prefixKE", pre.PrefixKE, DefaultValue.PrefixKE);
                RegistryMgr.SetValue<string>(PrefixKey, "prefixSP", pre.PrefixSP, DefaultValue.PrefixSP);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
