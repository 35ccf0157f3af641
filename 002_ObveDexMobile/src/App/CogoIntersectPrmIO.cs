/*
 * Persists the two radius values used by the intersection views under one settings key. Read loads
 * Radius1 and Radius2 through RegistryMgr, passing DefaultValue.Radius along. Write stores the
 * current properties back with the same default, so callers set the properties between the two
 * calls.
 */
namespace ObveDex.Mobile.App
{
    #region Using Directives

    using ObveDex.Mobile.Common;

    #endregion

    /// <summary>
    /// 交叉計算ｐａｒａｍｅｔｅｒ
    /// </summary>
    internal class CogoIntersectPrmIO
    {
        #region 類別

        /// <summary>
        ///  類別：CogoIntersectPrmIO.預設值
        /// </summary>
        private class DefaultValue
        {
            #region 公用欄位

            /// <summary>
            /// Ten units, passed as the default argument for both radius keys.
            /// </summary>
            public static readonly Distance Radius = (Distance)10d;

            #endregion
        };
        #endregion

        #region 欄位

        /// <summary>
        /// 登錄檔鍵值：半徑 R1
        /// </summary>
        private const string RegRadius1 = "Radius1";

        /// <summary>
        /// 登錄檔鍵值：半徑 R2
        /// </summary>
        private const string RegRadius2 = "Radius2";
        #endregion

        #region 屬性

        /// <summary>
        /// 半徑 R1
        /// </summary>
        public Distance Radius1 { get; set; }

        /// <summary>
        /// 半徑 R2
        /// </summary>
        public Distance Radius2 { get; set; }

        /// <summary>
        /// 登錄檔鍵值 
        /// </summary>
        /// <value>登錄檔鍵值</value>
        private static string RegKeyName
        {
            get
            {
                // The key is shared by every intersection view that uses this class, so a radius
                // saved from one view is what the others read back.
                return @"App\CogoIntersect";
            }
        }
        #endregion

        #region 公用方法

        /// <summary>
        /// 讀取
        /// </summary>
        public void Read()
        {
            // 讀取登錄檔
            Radius1 = RegistryMgr.GetValue(RegKeyName, RegRadius1, DefaultValue.Radius);
            Radius2 = RegistryMgr.GetValue(RegKeyName, RegRadius2, DefaultValue.Radius);
        }

        /// <summary>
        /// 寫入
        /// </summary>
        public void Write()
        {
            // 寫入登錄檔
            RegistryMgr.SetValue(RegKeyName, RegRadius1, Radius1, DefaultValue.Radius);
            RegistryMgr.SetValue(RegKeyName, RegRadius2, Radius2, DefaultValue.Radius);
        }
        #endregion
    }
}
