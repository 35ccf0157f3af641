/*
 * Loads and stores the search range angles, VA and HA, as two values under the registry key
 * Settings\Search. Read passes the DefaultValue angles to RegistryMgr.GetValue as the fallback
 * argument. Write stores both current properties. UtilitySearchView reads this class when its tab
 * is shown and writes it before each search.
 */
#region

using System;
using ObveDex.Mobile.Common;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 検索設定の入出力クラス
    /// </summary>
    internal class SearchPrmIO
    {
        public Angle SearchVA { get; set; }

        public Angle SearchHA { get; set; }

        /// <summary>
        /// 検索設定を読み込む
        /// </summary>
        public void Read()
        {
            this.SearchVA = RegistryMgr.GetValue<Angle>(RegKeyName, RegSearchVA, DefaultValue.SearchVA);
            this.SearchHA = RegistryMgr.GetValue<Angle>(RegKeyName, RegSearchHA, DefaultValue.SearchHA);
        }

        /// <summary>
        /// 検索設定を書き込む
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue(RegKeyName, RegSearchVA, this.SearchVA);
            RegistryMgr.SetValue(RegKeyName, RegSearchHA, this.SearchHA);
        }

        #region const

        /// <summary>
        /// デフォルト値
        /// </summary>
        private class DefaultValue
        {
            // 7,200″～180,000″
            public static readonly Angle SearchVA = Angle.DmsToRadian(108000);
            /// <summary>
            /// Both defaults sit inside the range noted above, which matches the Min and Max bounds
            /// UtilitySearchView sets on its VA and HA fields.
            /// </summary>
            public static readonly Angle SearchHA = Angle.DmsToRadian(36000);
        }

        /// <summary>
        /// レジストリのキー名
        /// </summary>
        private static string RegKeyName
        {
            // Exposed as a property rather than a const, but it always returns the same key that
            // Read and Write use.
            get { return "Settings\\Search"; }
        }

        private const String RegSearchVA = "SearchVA";

        private const String RegSearchHA = "SearchHA";

        #endregion
    }
}
