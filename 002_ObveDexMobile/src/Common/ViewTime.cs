namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 倍数の選択（係数 × min ～ 係数 × max）
    /// </summary>
    public class ViewTime : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="min">最小の倍数</param>
        /// <param name="max">最大の倍数</param>
        /// <param name="coefficient">係数（1倍の値）</param>
        /// <param name="unit">単位文字列（空なら付けない）</param>
        public ViewTime(int min, int max, int coefficient, string unit)
        {
            // For example min 1, max 10 and coefficient 5 offer 5, 10, ..., 50.
            ViewControlType = ViewControlType.Select;
            UnitString = unit;
            for (int i = min; i <= max; ++i)
            {
                int value = i * coefficient;
                StackList.Add(new SelectItemData(value, ToString(value, unit)));
            }
            Item = min * coefficient;
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public int Item
        {
            get
            {
                return (int)SelectItemData.Data;
            }
            set
            {
                SetData(value, ToString(value, UnitString));
            }
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        public override string ToString()
        {
            return SelectItemData.Text;
        }

        private static string ToString(int value, string unit)
        {
            return string.IsNullOrEmpty(unit) ? value.ToString() : string.Format("{0} {1}", value, unit);
        }
    }
}
