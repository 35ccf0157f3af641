/*
 * Stores in the registry the step used to advance point names, and falls back to 1 when nothing is
 * saved.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 点名設定の入出力クラスです。点名を自動で進めるときの増分を保持します。
    /// </summary>
    public class NamePrmIO
    {
        // レジストリキー
        private const string keyName = @"Settings\Name";
        private const string RegIncrement = "Increment";

        public NamePrmIO()
        {
            Increment = DefaultValue.Increment;
        }

        /// <summary>
        /// 点名のインクリメント量
        /// </summary>
        public int Increment { get; set; }

        /// <summary>
        /// 設定を読み込みます。値がなければ 1 ずつ進めます。
        /// </summary>
        public void Read()
        {
            Increment = RegistryMgr.GetValue<int>(keyName, RegIncrement, DefaultValue.Increment);
        }

        /// <summary>
        /// 設定を書き込みます。
        /// </summary>
        public void Write()
        {
            // The default is passed along with the value to RegistryMgr.SetValue.
            RegistryMgr.SetValue(keyName, RegIncrement, Increment, DefaultValue.Increment);
        }

        private static class DefaultValue
        {
            /// <summary>
            /// This is used both for the constructor value and for the fallback in Read, so a new
            /// object and a missing registry entry behave the same.
            /// </summary>
            public static readonly int Increment = 1;
        }
    }
}
