/*
 * Holds the three export-filter switches (date, station, attribute) and moves them between one
 * settings registry key and three properties, each false when nothing is stored. The expected
 * order is Read, change the switch that the caller's screen owns, then Write with that screen's
 * type. Because Write stores only that one value, each filter screen saves its own switch without
 * overwriting the switches saved by the other screens.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// 出力フィルタ設定の入出力クラスです。日付・器械点・属性それぞれで絞り込むかを保持します。
    /// </summary>
    public class DataExchangeExportFilterPrmIO
    {
        // レジストリキー
        private const string keyName = @"Settings\DataExchange\ExportFilter";
        /// <summary>
        /// These are the value names under keyName; renaming one makes a saved switch read as its
        /// default of false.
        /// </summary>
        private const string RegIsFilterDateTime = "IsFilterDateTime";
        private const string RegIsFilterStation = "IsFilterStation";
        private const string RegIsFilterAttribute = "IsFilterAttribute";

        /// <summary>
        /// フィルタの種類
        /// </summary>
        public enum Type
        {
            /// <summary>日付</summary>
            DateTime,
            /// <summary>器械点</summary>
            Station,
            /// <summary>属性</summary>
            Attribute,
        }

        public DataExchangeExportFilterPrmIO()
        {
            // An instance that is never Read reports every filter as off.
            IsFilterDateTime = DefaultValue.IsFilterDateTime;
            IsFilterStation = DefaultValue.IsFilterStation;
            IsFilterAttribute = DefaultValue.IsFilterAttribute;
        }

        /// <summary>
        /// 日付で絞り込むか
        /// </summary>
        public bool IsFilterDateTime { get; set; }

        /// <summary>
        /// 器械点で絞り込むか
        /// </summary>
        public bool IsFilterStation { get; set; }

        /// <summary>
        /// 属性で絞り込むか
        /// </summary>
        public bool IsFilterAttribute { get; set; }

        public void Read()
        {
            // A missing registry value yields the default, false.
            IsFilterDateTime = RegistryMgr.GetValue<bool>(keyName, RegIsFilterDateTime, DefaultValue.IsFilterDateTime);
            IsFilterStation = RegistryMgr.GetValue<bool>(keyName, RegIsFilterStation, DefaultValue.IsFilterStation);
            IsFilterAttribute = RegistryMgr.GetValue<bool>(keyName, RegIsFilterAttribute, DefaultValue.IsFilterAttribute);
        }

        /// <summary>
        /// 指定した種類の設定だけを書き込みます。他の画面の設定は変えません。
        /// </summary>
        public void Write(Type type)
        {
            // A Type value outside the three cases writes nothing.
            switch (type)
            {
                case Type.DateTime:
                    RegistryMgr.SetValue(keyName, RegIsFilterDateTime, IsFilterDateTime, DefaultValue.IsFilterDateTime);
                    break;
                case Type.Station:
                    RegistryMgr.SetValue(keyName, RegIsFilterStation, IsFilterStation, DefaultValue.IsFilterStation);
                    break;
                case Type.Attribute:
                    RegistryMgr.SetValue(keyName, RegIsFilterAttribute, IsFilterAttribute, DefaultValue.IsFilterAttribute);
                    break;
            }
        }

        /// <summary>
        /// This is the single source of the defaults used by the constructor, Read and Write.
        /// </summary>
        private static class DefaultValue
        {
            public static readonly bool IsFilterDateTime = false;
            public static readonly bool IsFilterStation = false;
            public static readonly bool IsFilterAttribute = false;
        }
    }
}
