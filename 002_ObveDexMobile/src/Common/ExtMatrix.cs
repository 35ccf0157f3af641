/*
 * Stores a dense matrix of doubles as a row-by-column array with M rows and N columns. Values go
 * in by index with SetValue, or in row order with PushValue, whose PushM/PushN cursor persists
 * between calls. Transpose, Invert and Multiply each build a new matrix and leave this one
 * unchanged. Invert and Multiply return null when the shapes do not fit. Invert runs Gauss-Jordan
 * elimination in place on a copy, swapping rows when a diagonal entry is near zero.
 */
using System;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 行列クラス
    /// </summary>
    public class ExtMatrix
    {
        private double[,] m_Mtrx;
        private static readonly double ESPL = 1.0e-20;
        /// <summary>
        /// A value counts as zero only when its magnitude is strictly below 1.0e-20, so exactly
        /// plus or minus 1.0e-20 counts as nonzero.
        /// </summary>
        private static Func<double, bool> FZERO = x => { return ((x < ESPL && x > -ESPL) ? true : false); };

        #region プロパティ
        /// <summary>
        /// 行列の行数
        /// </summary>
        public int M { get; protected set; }

        /// <summary>
        /// 行列の列数
        /// </summary>
        public int N { get; protected set; }

        /// <summary>
        /// 行確定
        /// </summary>
        public int PushM { get; set; }

        /// <summary>
        /// 列確定
        /// </summary>
        public int PushN { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="m">行数</param>
        /// <param name="n">列数</param>
        public ExtMatrix(int m, int n)
        {
            this.M = m;
            this.N = n;

            m_Mtrx = new double[m, n];
        }

        /// <summary>
        /// コンストラクタ（protected）
        /// </summary>
        /// <param name="mtrx"></param>
        protected ExtMatrix(double[,] mtrx)
        {
            this.M = mtrx.GetLength(0);
            this.N = mtrx.GetLength(1);

            // The array is kept as storage without copying, so the results of Transpose, Invert
            // and Multiply each own the fresh array built for them.
            this.m_Mtrx = mtrx;
        }

        /// <summary>
        /// 値を登録
        /// </summary>
        /// <param name="m">行</param>
        /// <param name="n">列</param>
        /// <param name="val">値</param>
        public void SetValue(int m, int n, double val)
        {
            m_Mtrx[m, n] = val;
        }

        /// <summary>
        /// 値を登録
        /// </summary>
        /// <param name="vals"></param>
        public void PushValue(params double[] vals)
        { 
            // Fills in row order and wraps to the start. On a 2x3 matrix, pushing 1 to 7 puts 1 2
            // 3 in row 0 and 4 5 6 in row 1, then 7 overwrites [0,0].
            foreach (var v in vals)
            {
                m_Mtrx[PushM, PushN] = v;
                PushN++;
                if (PushN > N - 1)
                {
                    PushN = 0;
                    PushM++;
                    if (PushM > M - 1)
                    {
                        PushM = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 値を取得
        /// </summary>
        /// <param name="m">行</param>
        /// <param name="n">列</param>
        /// <returns>値</returns>
        public double GetValue(int m, int n)
        {
            return m_Mtrx[m, n];
        }

        /// <summary>
        /// 転置行列の取得
        /// </summary>
        /// <returns></returns>
        public ExtMatrix Transpose()
        {
            // Element [m,n] moves to [n,m], so a 2x3 matrix gives a 3x2 result.
            double[,] mtrx_trn = new double[N, M];
            for (int m = 0; m < M; m++)
            {
                for (int n = 0; n < N; n++)
                {
                    mtrx_trn[n, m] = m_Mtrx[m, n]; // 転置
                }
            }

            ExtMatrix me = new ExtMatrix(mtrx_trn);
            return me;
        }

        /// <summary>
        /// 行列を反転
        /// </summary>
        /// <returns>反転行列</returns>
        public ExtMatrix Invert()
        {
            double[,] mtrx = new double[M, N];
            double E, EE;
            if (M != N) { return null; }
            mtrx = CopyMatrix();
            // piv[k] records which row was swapped into row k, so the final loop can undo that
            // swap on the columns.
            int[] piv = new int[N];

            for (int k = 0; k < N; k++)
            {
                piv[k] = k;
                // A pivot is searched for only when the diagonal is near zero, and the whole row
                // is swapped with the first later row whose column k entry is not near zero.
                if (FZERO(mtrx[k, k]))
                {
                    for (int p = k + 1; p < N; p++)
                    {
                        if (!FZERO(mtrx[p, k])) { piv[k] = p; break; }
                    }
                    if (piv[k] != k)
                    {
                        for (int j = 0; j < N; j++)
                        {
                            double tmp = mtrx[k, j];
                            mtrx[k, j] = mtrx[piv[k], j];
                            mtrx[piv[k], j] = tmp;
                        }
                    }
                }
                // If no usable pivot was found, the diagonal is set to 0 and the row is not
                // scaled. Column k of the other rows is then set to 0 below instead of dividing by
                // E.
                E = mtrx[k, k];
                if (FZERO(E)) { mtrx[k, k] = 0.0; } //対角項が逆数にならないよう処理（fzero等号では少数squartで正しく処理されない場合がある）
                else
                {
                    for (int j = 0; j < N; j++)
                    {
                        // Row k is divided by E and its diagonal becomes 1/E, so the inverse
                        // builds up in the same array. For [[2,1],[0,1]], the first pass turns row
                        // 0 into [0.5, 0.5].
                        mtrx[k, j] = j != k ? mtrx[k, j] / E : 1.0 / E;
                    }
                }
                // Each other row loses EE times row k, and its column k entry becomes -EE/E.
                // Continuing the example, the second pass takes EE = 0.5 in row 0 and ends with
                // [[0.5,-0.5],[0,1]], the inverse.
                for (int i = 0; i < N; i++)
                {
                    if (i != k)
                    {
                        EE = mtrx[i, k];
                        for (int j = 0; j < N; j++)
                        {
                            //対角項と同行、同列も掃き出す
                            if (j != k) mtrx[i, j] -= mtrx[k, j] * EE;
                            //対角項は逆数を求めている
                            else mtrx[i, j] = FZERO(E) ? 0.0 : -EE / E;
                        }
                    }
                }
            }
            // Row swaps made during elimination show up as column swaps in the result, and they
            // are undone here in reverse order.
            for (int k = N - 1; k >= 0; k--)
            {
                if (piv[k] == k) continue;
                for (int i = 0; i < N; i++)
                {
                    double tmp = mtrx[i, k];
                    mtrx[i, k] = mtrx[i, piv[k]];
                    mtrx[i, piv[k]] = tmp;
                }
            }

            ExtMatrix me = new ExtMatrix(mtrx);
            return me;
        }

        /// <summary>
        /// 行列の乗算
        /// </summary>
        /// <param name="mtrx">乗算する行列</param>
        /// <returns></returns>
        public ExtMatrix Multiply(ExtMatrix mtrx)
        {
            // This matrix's column count must equal the other matrix's row count; an MxN matrix
            // times an NxP matrix gives an MxP result.
            if (N != mtrx.M) { return null; }

            double[,] mtrxResult = new double[M, mtrx.N];
            double val;

            for (int m = 0; m < M; m++)
            {
                for (int n = 0; n < mtrx.N; n++)
                {
                    val = 0.0F;
                    for (int k = 0; k < N; k++)
                    {
                        val += m_Mtrx[m, k] * mtrx.GetValue(k, n);
                    }
                    mtrxResult[m, n] = val;
                }
            }

            ExtMatrix me = new ExtMatrix(mtrxResult);
            return me;
        }

        /// <summary>
        /// 行列のコピーを取得
        /// </summary>
        /// <returns></returns>
        public double[,] CopyMatrix()
        {
            // Copies element by element, so changes to the returned array do not reach this
            // matrix.
            double[,] mtrxCopy = new double[M, N];
            for (int i = 0; i < M; i++)
            {
                for (int j = 0; j < N; j++)
                {
                    mtrxCopy[i, j] = m_Mtrx[i, j];
                }
            }
            return mtrxCopy;
        }
    }
}
