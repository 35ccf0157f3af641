namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// CAD内部で使用する座標クラス （転送などのコストを総監するために軽量構造体で構成）
    /// </summary>
    internal struct CadCoordinate
    {
        #region 内部変数

        /// <summary>
        /// x座標(東方向)
        /// </summary>
        public double X ;

        /// <summary>
        /// y座標(北方向)
        /// </summary>
        public double Y ;
        #endregion

        #region 関数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="x">x座標(東方向)</param>
        /// <param name="y">y座標(北方向)</param>
        public CadCoordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="coord">座標</param>
        public CadCoordinate(Common.Coordinate coord)
        {
            X = (double)coord.E;
            Y = (double)coord.N;
        }

        /// <summary>
        /// CADの座標をInstrumentSDKの座標に変換します。
        /// </summary>
        /// <returns>InstrumentSDKの座標</returns>
        public Common.Coordinate ToCoordinate()
        {
            // Common.Coordinate takes North first, so Y and X are swapped back here.
            return new Common.Coordinate(Y, X);
        }
        #endregion
    }
}
