/*
 * Holds a 15 by 15 byte dot pattern for a point marker, either a fresh all-zero array or one
 * supplied by the caller.
 */
using System;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// ポイントシンボルクラス
    /// </summary>
    public class PointSymbol
    {
        #region 内部変数

        // ドットパターン
        internal Byte[,] m_DotPattern ;
        #endregion

        #region 関数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PointSymbol()
        {
            // シンボル（バイナリビット）配列
            m_DotPattern = new Byte[15, 15];
        }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pattern">ビットパターン</param>
        public PointSymbol(byte[,] pattern)
        {
            // Only the total element count is checked, so any two-dimensional shape with 225
            // elements passes.
            if (pattern.Length != 15 * 15)
            {
                throw new System.ArgumentException("Array size must be [15][15]");
            }
            // The caller's array itself is kept, so later changes to it show in the symbol.
            m_DotPattern = pattern;
        }

        /// <summary>
        /// パターンの設定
        /// </summary>
        /// <param name="pattern">設定パターン</param>
        public void SetPattern(byte[,] pattern)
        {
            m_DotPattern = pattern;
        }
        #endregion
    }
}
