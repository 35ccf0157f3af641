using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ジョブのログ
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>
        /// ジョブのログの書き込み先（ログを書かない場合は null）
        /// </summary>
        public LogWriter LogWriter { get; set; }
    }
}
