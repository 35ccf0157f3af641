/*
 * Presents ComposedPoint objects in a select control, showing each one by its Code. The list
 * starts empty and is filled through the base class's stack-list add path, which this class
 * overrides.
 */
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// フルコード
    /// </summary>
    public class ViewComposedPoint : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewComposedPoint()
        {
            ViewControlType = ViewControlType.Select;
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public ComposedPoint Item
        {
            get
            {
                // The as-cast yields null when the current data is not a ComposedPoint instead of
                // throwing.
                return SelectItemData.Data as ComposedPoint;
            }
            set
            {
                SetData(value, ToString(value));
            }
        }

        /// <summary>
        /// スタックリスト要素追加
        /// </summary>
        protected override void OnStackListAdd<T>(T item)
        {
            // Only ComposedPoint items get an entry; null and items of any other type are silently
            // dropped.
            var value = item as ComposedPoint;
            if (value != null)
            {
                var temp = new SelectItemData(value, ToString(value));
                StackList.Add(temp);
            }
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Returns the display text of the current selection, which is the Code set through
            // Item or the list, not a fresh format of the object.
            return SelectItemData.Text;
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <param name="composedPoint">フルコード</param>
        /// <returns>文字列</returns>
        private static string ToString(ComposedPoint composedPoint)
        {
            // A null point shows as an empty string, so clearing Item leaves a blank display
            // rather than failing.
            if (composedPoint != null)
            {
                return composedPoint.Code;
            }
            return string.Empty;
        }
    }
}
