namespace ObveDex.Mobile.Misc
{
    /// <summary>
    /// Stand-in for the product's passcode decoder (package authorization). The real passcode
    /// scheme is not part of this tree, so no passcode is ever decoded: every passcode is refused,
    /// which leaves the package authorization check in force.
    /// </summary>
    public class Encript
    {
        /// <summary>
        /// パスコードからシリアルナンバー・パッケージ・バージョンを求める。
        /// 復号できないため、シリアルナンバーは空、パッケージとバージョンは 0 にします（認証は失敗します）。
        /// </summary>
        /// <param name="passCode">パスコード</param>
        /// <param name="serial">シリアルナンバー</param>
        /// <param name="package">パッケージ</param>
        /// <param name="version">バージョン</param>
        /// <returns>復号できた場合は true（常に false）</returns>
        public bool ReverseFromPassCode(string passCode, ref string serial, ref int package, ref int version)
        {
            serial = string.Empty;
            package = 0;
            version = 0;
            return false;
        }
    }
}
