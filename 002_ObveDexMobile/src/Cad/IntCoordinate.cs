namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// CAD内部で使用する整数座標クラス （転送などのコストを総監するために軽量構造体で構成）
    /// </summary>
    internal struct IntCoordinate
    {
        #region 内部変数

        /// <summary>
        /// x座標(東方向)
        /// </summary>
        public int X;

        /// <summary>
        /// y座標(北方向)
        /// </summary>
        public int Y;
        #endregion

        #region 関数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="x">x座標(東方向)</param>
        /// <param name="y">y座標(北方向)</param>
        public IntCoordinate(int x, int y)
        {
            X = x;
            Y = y;
        }
        #endregion
    }
}
