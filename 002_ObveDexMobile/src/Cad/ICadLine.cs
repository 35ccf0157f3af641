namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// ライン属性の情報を表すインターフェース
    /// </summary>
    public interface ICadLine
    {
        /// <summary>
        /// ライン属性の Style 項目を取得します。
        /// </summary>
        /// <returns>
        /// 呼び出されると、ライン属性の Style 項目。
        /// </returns>
        CadEntity.LineStyle GetLineStyle();

        /// <summary>
        /// ライン属性の Width 項目を取得します。
        /// </summary>
        /// <returns>
        /// 呼び出されると、ライン属性の Width 項目。
        /// </returns>
        int GetLineWidth();
    }
}
