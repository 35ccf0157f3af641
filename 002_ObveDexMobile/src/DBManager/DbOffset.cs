namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// 観測データに付くオフセット観測の情報。
    /// OffsetType が OffsetTypes.BASE の観測はオフセットの無い通常の観測です。
    /// </summary>
    public class DbOffset
    {
        /// <summary>
        /// オフセットの種類
        /// </summary>
        public enum OffsetTypes
        {
            /// <summary>
            /// オフセットなし（通常の観測）
            /// </summary>
            BASE = 0,
        }

        /// <summary>
        /// コンストラクタ（オフセットなし）
        /// </summary>
        public DbOffset()
        {
            OffsetType = (int)OffsetTypes.BASE;
        }

        /// <summary>
        /// コピーコンストラクタ（null の場合はオフセットなし）
        /// </summary>
        public DbOffset(DbOffset input)
            : this()
        {
            if (input != null)
            {
                OffsetType = input.OffsetType;
            }
        }

        /// <summary>
        /// オフセットの種類（OffsetTypes または観測画面のオフセット種類の値）
        /// </summary>
        public int OffsetType { get; set; }
    }
}
