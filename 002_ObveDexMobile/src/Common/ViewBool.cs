/*
 * Wraps a true/false value in a two-entry select control whose entries display as "OFF" and "ON".
 */
namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// Boolean
    /// </summary>
    public class ViewBool : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewBool()
        {
            // Entries are added with false first and true second, so the list order is fixed
            // regardless of the starting value; the parameterless constructor then starts on true.
            StackList.Add(new SelectItemData(false, ToString(false)));
            StackList.Add(new SelectItemData(true, ToString(true)));
            Item = true;
            ViewControlType = ViewControlType.Bool;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="value">値</param>
        public ViewBool(bool value)
        {
            StackList.Add(new SelectItemData(false, ToString(false)));
            StackList.Add(new SelectItemData(true, ToString(true)));
            Item = value;
            ViewControlType = ViewControlType.Bool;
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public bool Item
        {
            get
            {
                return (bool)SelectItemData.Data;
            }
            set
            {
                SetData(value, ToString(value));
            }
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>文字列</returns>
        internal static string ToString(bool value)
        {
            // This single mapping supplies the text both for the list entries and for Item, so a
            // value set later shows the same words as its list entry.
            return value ? "ON" : "OFF";
        }
    }
}
