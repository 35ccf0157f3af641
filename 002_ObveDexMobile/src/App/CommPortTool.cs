/*
 * Reports the communication port as connected: AutoConnect ignores its tsControl argument and
 * always returns true, so callers never stop at this check.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    class CommPortTool
    {
        /// <summary>
        /// 通信ポートの接続確認（常に接続済みとして扱う）
        /// </summary>
        /// <returns></returns>
        public static bool AutoConnect(Communications.TSControl tsControl)
        {
            return true;
        }
    }
}
