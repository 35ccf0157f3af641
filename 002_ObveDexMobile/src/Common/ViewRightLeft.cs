/*
 * Offers a right-or-left choice in a select control whose entries are localized texts.
 */
namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 左右
    /// </summary>
    public class ViewRightLeft : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewRightLeft()
        {
            ViewControlType = ViewControlType.Select;
            // Right is added before Left, so Right is the first entry; the constructor sets no
            // Item.
            StackList.Add(new SelectItemData(RightLeft.Right, ToString(RightLeft.Right)));
            StackList.Add(new SelectItemData(RightLeft.Left, ToString(RightLeft.Left)));
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public RightLeft Item
        {
            get
            {
                return (RightLeft)SelectItemData.Data;
            }
            set
            {
                SetData(value, ToString(value));
            }
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Returns the display text of the current selection.
            return SelectItemData.Text;
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <param name="type">左右タイプ</param>
        /// <returns>文字列</returns>
        private static string ToString(RightLeft type)
        {
            switch (type)
            {
                case RightLeft.Right:
                    return App.Properties.Resources.ListView_Right;
                // Any value other than Right, including undefined values, shows the Left text.
                default:
                    return App.Properties.Resources.ListView_Left;
            }
        }
    }
}
