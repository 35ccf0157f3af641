/*
 * Dense double matrix whose first index is counted by Col and second by Row. It supports copy,
 * zero and vector constructors, element-wise add and subtract, scalar and matrix products,
 * transpose, identity and inversion. Inverse chains the private helpers: ludcmp factors a copy
 * into a row-permuted LU form and records the row swaps in an index array. lubksb then uses that
 * LU and index to solve each column of a right-hand side in place, and mtxjdg decides when
 * iterative refinement of the inverse can stop. Shape mismatches raise ArgumentException, and a
 * matrix with an all-zero row comes back from Inverse filled with Distance.DataEmpty.
 */
using System;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 行列クラス
    /// </summary>
    public class Matrix
    {
        #region デファイン

        /// <summary>
        /// Substitute for an exactly zero pivot in ludcmp, so the later divisions by A[j, j] stay
        /// finite.
        /// </summary>
        private const double TINY = (1.0E-20);
        /// <summary>
        /// Double-precision machine epsilon; mtxjdg treats any correction entry no larger than this
        /// as converged.
        /// </summary>
        private const double MAC_EPS = (2.22044604925e-16);

        /// <summary>
        /// パラメータエラー
        /// </summary>
        private const int PARAM_ERROR = -1;

        #endregion

        #region メンバー定義

        /// <summary>
        /// 行列配列
        /// </summary>
        private double[,] m_matrix;

        /// <summary>
        /// 列数
        /// </summary>
        private int m_Col;

        /// <summary>
        /// 行数
        /// </summary>
        private int m_Row;

        #endregion

        #region プロパティ定義

        /// <summary>
        /// 列数
        /// </summary>
        public int Col
        {
            get { return m_Col; }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int Row
        {
            get { return m_Row; }
        }

        /// <summary>
        /// インデックスで要素の取得と設定をします。
        /// </summary>
        public double this[int ColN, int RowN]
        {
            get
            {
                // Only indices above the stored counts are rejected here. An index equal to Col or
                // Row, or a negative one, is stopped by the underlying array, which throws the
                // same exception type.
                if (ColN > m_Col || RowN > m_Row)
                {
                    throw new IndexOutOfRangeException();
                }

                return m_matrix[ColN, RowN];
            }
            set
            {
                if (ColN > m_Col || RowN > m_Row)
                {
                    throw new IndexOutOfRangeException();
                }

                m_matrix[ColN, RowN] = value;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Matrix(double[,] matrixD)
        {
            // Copies element by element, so later changes to matrixD do not affect this matrix;
            // Col takes the first dimension and Row the second.
            m_matrix = new double[matrixD.GetLength(0), matrixD.GetLength(1)];

            for (int i = 0; i < matrixD.GetLength(0); i++)
            {
                for (int j = 0; j < matrixD.GetLength(1); j++)
                {
                    m_matrix[i, j] = matrixD[i, j];
                }
            }
            m_Col = matrixD.GetLength(0);
            m_Row = matrixD.GetLength(1);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Matrix(Matrix matrixD)
        {
            // Deep copy through the indexer; Inverse relies on this so ludcmp can overwrite its
            // working copy without touching the caller's matrix.
            m_matrix = new double[matrixD.Col, matrixD.Row];
            for (int i = 0; i < matrixD.Col; i++)
            {
                for (int j = 0; j < matrixD.Row; j++)
                {
                    m_matrix[i, j] = matrixD[i, j];
                }
            }

            m_Col = matrixD.Col;
            m_Row = matrixD.Row;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Matrix(int N)
        {
            m_matrix = new double[N, N];
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < N; j++)
                {
                    m_matrix[i, j] = 0.0;
                }
            }

            m_Col = m_Row = N;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Matrix(int ColN, int RowN)
        {
            m_matrix = new double[ColN, RowN];
            for (int i = 0; i < ColN; i++)
            {
                for (int j = 0; j < RowN; j++)
                {
                    m_matrix[i, j] = 0.0;
                }
            }

            m_Col = ColN;
            m_Row = RowN;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Matrix(double[] A)
        {
            // A vector becomes a column-shaped matrix with Col = length and Row = 1; for example,
            // {1, 2, 3} gives a 3×1 matrix.
            int ColN = A.Length;
            m_matrix = new double[ColN, 1];
            for (int i = 0; i < ColN; i++)
            {
                m_matrix[i, 0] = A[i];
            }

            m_Col = ColN;
            m_Row = 1;
        }

        #endregion

        #region Operator

        /// <summary>
        /// 乗算
        /// </summary>
        public static Matrix operator *(Matrix A, Matrix B)
        {
            // The result has A.Col by B.Row entries, so a 2×3 times a 3×4 gives 2×4; the inner
            // sizes A.Row and B.Col must agree.
            Matrix matObj = new Matrix(A.Col, B.Row);

            if (A.Row != B.Col)
            {
                throw new ArgumentException();
            }

            for (int i = 0; i < A.Col; ++i)
            {
                for (int j = 0; j < B.Row; ++j)
                {
                    matObj[i, j] = 0.0;
                    for (int k = 0; k < A.Row; ++k)
                    {
                        // Terms where either factor is exactly zero are skipped; for finite values
                        // the sum is unchanged, since such terms add nothing.
                        if ((A[i, k] != 0.0) && (B[k, j] != 0.0))
                        {
                            matObj[i, j] += A[i, k] * B[k, j];
                        }
                    }
                }
            }

            return matObj;
        }

        /// <summary>
        /// 加算
        /// </summary>
        public static Matrix operator +(Matrix A, Matrix B)
        {
            if (A.Col != B.Col || A.Row != B.Row)
            {
                throw new ArgumentException();
            }

            Matrix matObj = new Matrix(A.Col, B.Row);
            for (int i = 0; i < A.Col; ++i)
            {
                for (int j = 0; j < A.Row; ++j)
                {
                    matObj[i, j] = A[i, j] + B[i, j];
                }
            }

            return matObj;
        }

        /// <summary>
        /// 減算
        /// </summary>
        public static Matrix operator -(Matrix A, Matrix B)
        {
            if (A.Col != B.Col || A.Row != B.Row)
            {
                throw new ArgumentException();
            }

            Matrix matObj = new Matrix(A.Col, A.Row);
            for (int i = 0; i < A.Col; ++i)
            {
                for (int j = 0; j < A.Row; ++j)
                {
                    matObj[i, j] = A[i, j] - B[i, j];
                }
            }

            return matObj;
        }

        /// <summary>
        /// 行列の転置
        /// </summary>
        public static Matrix Transport(Matrix A)
        {
            // The result swaps the two counts, and each element at [i, j] moves to [j, i].
            Matrix matObj = new Matrix(A.Row, A.Col);
            for (int i = 0; i < A.Col; i++)
            {
                for (int j = 0; j < A.Row; j++)
                {
                    matObj[j, i] = A[i, j];
                }
            }

            return matObj;
        }

        /// <summary>
        /// 単位行列の生成
        /// </summary>
        public static Matrix UnitMatrix(Matrix A)
        {
            // Only the size of A is used, and a non-square A is rejected.
            int ColN = A.Col;
            int RowN = A.Row;
            if (ColN != RowN)
            {
                throw new ArgumentException();
            }

            return UnitMatrix(ColN);
        }

        /// <summary>
        /// 単位行列の生成
        /// </summary>
        public static Matrix UnitMatrix(int n)
        {
            Matrix matObj = new Matrix(n, n);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    matObj[i, j] = (i == j) ? 1 : 0;
                }
            }

            return matObj;
        }

        /// <summary>
        /// 定数との乗算
        /// </summary>
        public static Matrix operator *(Matrix A, double k)
        {
            Matrix matObj = new Matrix(A.Col, A.Row);
            for (int i = 0; i < A.Col; ++i)
            {
                for (int j = 0; j < A.Row; ++j)
                {
                    matObj[i, j] = k * A[i, j];
                }
            }

            return matObj;
        }

        /// <summary>
        /// 行列の逆行列
        /// </summary>
        public static Matrix Inverse(Matrix A)
        {
            int ColN = A.Col;
            int RowN = A.Row;
            if (ColN != RowN)
            {
                throw new ArgumentException();
            }

            int n = ColN;
            int[] index = new int[n];
            double d = 1;
            // tempA is a working copy because ludcmp overwrites the matrix it receives.
            Matrix tempA = new Matrix(A);
            Matrix E = new Matrix(n);

            // E is the identity, used both as the right-hand side of the first solve and in the
            // residual A·R − E.
            E = Matrix.UnitMatrix(n);
            Matrix R = new Matrix(E);

            // ludcmp fills index with the row swaps it performs; lubksb must later get this same
            // index with the same LU.
            tempA = Matrix.ludcmp(tempA, index, d);
            // If a row of A has no nonzero entry, ludcmp fills tempA with Distance.DataEmpty and
            // returns it, which is how this check detects that input. The caller then receives
            // that filled matrix rather than an inverse.
            if ((Distance)tempA[0, 0] == Distance.DataEmpty)
            {
                // 計算できないということで、戻る
                return tempA;
            }

            Matrix.lubksb(tempA, R, index);

            // Up to five rounds of iterative refinement follow. F = A·R − E is the residual,
            // solving it with the same LU turns it into a correction, and subtracting that
            // improves R. Example: for A = diag(4, 2), R is already diag(0.25, 0.5), the
            // correction is zero, and the loop exits on its first pass.
            for (int x = 0; x < 5; x++)
            {
                Matrix F = new Matrix(n);
                F = A * R;
                F -= E;

                Matrix.lubksb(tempA, F, index);

                R -= F;

                // Convergence is tested on the correction just applied, not on the residual.
                if (Matrix.mtxjdg(F))
                {
                    break;
                }
            }

            A = tempA;
            E = R;

            return E;
        }

        /// <summary>
        /// 行列A(n×n)をLU分解する。
        /// 結果はlubksbで右辺の置換・代入に用いる。
        /// </summary>
        private static Matrix ludcmp(Matrix A, int[] index, double d)
        {
            int n = A.Col;
            if (A.Col != A.Row)
            {
                throw new ArgumentException();
            }

            Matrix LU = new Matrix(n, n);

            int imax = 0;
            d = 1.0;

            double dummy, aMax, temp, sum;
            double[] vv = new double[n];

            // This first pass records 1/(largest absolute entry) of each row as a scale factor, so
            // pivots are compared relative to their row's size. For example, row [2, −8, 4] gives
            // 0.125.
            for (int i = 0; i < n; i++)
            {
                aMax = 0.0;
                for (int j = 0; j < n; j++)
                {
                    temp = Math.Abs(A[i, j]);
                    if (temp > aMax)
                    {
                        aMax = temp;
                    }
                }

                // An all-zero row makes the matrix singular. Every entry of the input matrix is
                // overwritten with Distance.DataEmpty and that same matrix is returned, with index
                // not filled.
                if (aMax == 0.0)
                {
                    for (int ii = 0; ii < n; ii++)
                    {
                        for (int jj = 0; jj < n; jj++)
                        {
                            A[ii, jj] = (double)Distance.DataEmpty;
                        }
                    }

                    return A;
                }

                vv[i] = 1.0 / aMax;
            }

            // Column by column, entries above the diagonal become U, and those on and below it are
            // reduced by the L·U products already computed; results are written back into A in
            // place.
            for (int j = 0; j < n; j++)
            {
                for (int i = 0; i < j; i++)
                {
                    sum = A[i, j];
                    for (int k = 0; k < i; k++)
                    {
                        sum -= A[i, k] * A[k, j];
                    }
                    A[i, j] = sum;
                }

                aMax = 0.0;
                // Among entries on and below the diagonal, the pivot row has the largest scaled
                // magnitude vv[i]·|sum|, and because of >= a later row wins a tie. Example: sums 1
                // (scale 1) and 3 (scale 0.5) score 1 and 1.5, so the second row is chosen.
                for (int i = j; i < n; i++)
                {
                    sum = A[i, j];
                    for (int k = 0; k < j; k++)
                    {
                        sum -= A[i, k] * A[k, j];
                    }

                    A[i, j] = sum;
                    temp = vv[i] * Math.Abs(sum);
                    if (temp >= aMax)
                    {
                        aMax = temp;
                        imax = i;
                    }
                }

                // Swapping whole rows keeps the earlier L entries aligned with their rows. The
                // displaced row's scale factor moves with it, and d flips sign per swap.
                if (j != imax)
                {
                    for (int k = 0; k < n; k++)
                    {
                        temp = A[imax, k];
                        A[imax, k] = A[j, k];
                        A[j, k] = temp;
                    }

                    d = -d;
                    vv[imax] = vv[j];
                }

                // index[j] records which row was swapped into position j; lubksb replays these
                // swaps on the right-hand side in the same order.
                index[j] = imax;
                if (A[j, j] == 0.0)
                {
                    A[j, j] = TINY;
                }

                // Entries below the diagonal are divided by the pivot to become the L multipliers;
                // L's unit diagonal is implied and not stored.
                if (j != n)
                {
                    dummy = 1.0 / A[j, j];
                    for (int i = j + 1; i < n; i++)
                    {
                        A[i, j] *= dummy;
                    }
                }
            }

            // The result is a fresh copy holding L below the diagonal and U on and above it, in
            // pivoted row order.
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    LU[i, j] = A[i, j];
                }
            }

            return LU;
        }


        /// <summary>
        /// ludcmp()のLU分解の結果を用いて、右辺行列Bの各列に置換と前進・後退代入を実行する。
        /// 結果はBに格納する。
        /// </summary>
        private static void lubksb(Matrix A, Matrix B, int[] index)
        {
            if (A.Col != A.Row)
            {
                throw new ArgumentException();
            }

            int n = A.Col;

            int i, j, jj;
            int ii = 0;
            int ip;
            double sum = 0;

            // Each column of B is a separate right-hand side and is replaced by its solution.
            for (j = 0; j < n; j++)
            {
                ii = 0;
                for (i = 0; i < n; i++)
                {
                    // The swap recorded by ludcmp is applied to this column as the forward pass
                    // reaches row i.
                    ip = index[i];
                    sum = B[ip, j];
                    B[ip, j] = B[i, j];

                    // ii is one past the first row whose permuted value is nonzero. Until it is
                    // set, the subtraction loop is skipped because all earlier entries are zero.
                    if (ii != 0)
                    {
                        for (jj = ii - 1; jj <= i - 1; jj++)
                        {
                            sum -= A[i, jj] * B[jj, j];
                        }
                    }
                    else if (sum != 0.0)
                    {
                        ii = i + 1;
                    }
                    B[i, j] = sum;
                }

                // Back substitution with U runs from the last row upward; it divides by the
                // diagonal, which ludcmp keeps nonzero via TINY.
                for (i = n - 1; i >= 0; i--)
                {
                    sum = B[i, j];
                    for (jj = i + 1; jj < n; jj++)
                    {
                        sum -= A[i, jj] * B[jj, j];
                    }
                    B[i, j] = sum / A[i, i];
                }
            }
        }

        /// <summary>
        /// 行列の誤差判定
        /// </summary>
        private static bool mtxjdg(Matrix R)
        {
            // Only the leading Col×Col block is checked, which covers the whole of the square
            // correction matrix passed in by Inverse.
            int n = R.Col;
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    if (Math.Abs(R[i, j]) > MAC_EPS)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
