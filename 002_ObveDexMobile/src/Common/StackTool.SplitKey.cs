namespace ObveDex.Mobile.Common
{
    public partial class StackTool
    {
        /// <summary>
        /// スタックのパスの区切り（"Common" + SplitKey + "SearchRangeVA" のように使う）。
        /// 他の画面がパスに書いている "\" と同じです。
        /// </summary>
        public const string SplitKey = @"\";
    }
}
