/*
 * Splits a polygon into triangles by finding the diagonals used for triangle-by-triangle (三斜) area
 * measurement. Call AutoSansyaInit, then HenkaTenSet once for each vertex, then AutoSansy, then
 * read the diagonals through the two GetAutoTaikakuCnt overloads. The vertices stay stored between
 * AutoSansy calls, but the diagonal list is rebuilt on every call. AutoSansy works by ear
 * clipping: FindEar and Cross look for a convex corner with no other vertex inside it, and
 * AutoSansy cuts that corner off, records one diagonal and repeats.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 三斜求積の自動分割：多角形の変化点（番号順に周回）を平面上で三角形に分ける対角線を求めます。
    /// 残りの頂点列の先頭から、凸で他の頂点を含まない角（耳）を順に切り取ります。
    /// </summary>
    public class CalcAutoSansya
    {
        /// <summary>
        /// 自動分割の結果
        /// </summary>
        public enum ASErroCode
        {
            /// <summary>
            /// 正常終了
            /// </summary>
            SUCCESS = 0,

            /// <summary>
            /// 変化点が3点未満、または座標の無い変化点がある
            /// </summary>
            NON_HENKA = 1,

            /// <summary>
            /// 三角形に分割できない（辺の交差・一直線など）
            /// </summary>
            NON_SANSYA = 2
        }

        /// <summary>
        /// 変化点（点番号→座標）
        /// </summary>
        private readonly SortedDictionary<int, Coordinate> m_HenkaTen = new SortedDictionary<int, Coordinate>();

        /// <summary>
        /// 対角線（両端の点番号）
        /// </summary>
        private readonly List<long[]> m_Taikaku = new List<long[]>();

        /// <summary>
        /// 変化点と結果を消去します。
        /// </summary>
        public void AutoSansyaInit()
        {
            // Clearing the vertices matters before a new polygon, because HenkaTenSet only
            // overwrites by number; leftover higher numbers from an earlier, larger polygon would
            // otherwise stay in the outline.
            m_HenkaTen.Clear();
            m_Taikaku.Clear();
        }

        /// <summary>
        /// 変化点を設定します。
        /// </summary>
        /// <param name="no">点番号（1から、周回の順）</param>
        /// <param name="n">N座標</param>
        /// <param name="e">E座標</param>
        /// <param name="z">Z座標</param>
        public void HenkaTenSet(int no, Distance n, Distance e, Distance z)
        {
            // Setting the same number twice keeps only the last coordinate. The boundary order
            // comes from the sorted keys, not from the order of the calls.
            m_HenkaTen[no] = new Coordinate(n, e, z);
        }

        /// <summary>
        /// 三角形に分割する対角線を求めます。
        /// </summary>
        public ASErroCode AutoSansy()
        {
            // Earlier results are dropped first, so every failure below leaves zero diagonals.
            m_Taikaku.Clear();
            if (m_HenkaTen.Count < 3)
            {
                return ASErroCode.NON_HENKA;
            }
            // The ascending point numbers give the boundary order. Gaps in the numbering are
            // allowed.
            List<int> rest = new List<int>(m_HenkaTen.Keys);
            double orientation = 0.0;
            for (int i = 0; i < rest.Count; i++)
            {
                Coordinate p = m_HenkaTen[rest[i]];
                Coordinate q = m_HenkaTen[rest[(i + 1) % rest.Count]];
                if (!p.IsExist2D())
                {
                    return ASErroCode.NON_HENKA;
                }
                // Shoelace sum, twice the signed area, taken with E as the horizontal axis. It is
                // positive for an anticlockwise outline. Its sign is the reference for the
                // convexity test, and the sum also doubles as the coordinate check: each vertex is
                // tested when it is p.
                orientation += (double)p.E * q.N - (double)q.E * p.N;
            }
            // Zero area, for example when every point lies on one straight line, gives no
            // triangles to cut.
            if (orientation == 0.0)
            {
                return ASErroCode.NON_SANSYA;
            }

            // Each pass removes one vertex and records one diagonal, so n vertices give n − 3
            // diagonals. Example: an anticlockwise square 1(0,0), 2(E1,N0), 3(1,1), 4(0,1) clips
            // vertex 1 first and records {4, 2}.
            while (rest.Count > 3)
            {
                int ear = FindEar(rest, Math.Sign(orientation));
                if (ear < 0)
                {
                    // Partial diagonals are discarded, so a failed split reports a count of 0.
                    m_Taikaku.Clear();
                    return ASErroCode.NON_SANSYA;
                }
                int prev = rest[(ear + rest.Count - 1) % rest.Count];
                int next = rest[(ear + 1) % rest.Count];
                // The diagonal joins the two neighbours of the clipped corner.
                m_Taikaku.Add(new long[] { prev, next });
                rest.RemoveAt(ear);
            }
            return ASErroCode.SUCCESS;
        }

        /// <summary>
        /// 対角線の数を返します。
        /// </summary>
        public int GetAutoTaikakuCnt()
        {
            return m_Taikaku.Count;
        }

        /// <summary>
        /// 対角線の両端の点番号を返します。
        /// </summary>
        /// <param name="index">対角線のインデックス</param>
        /// <param name="tenNo1">始点の点番号</param>
        /// <param name="tenNo2">終点の点番号</param>
        public void GetAutoTaikakuCnt(int index, ref long tenNo1, ref long tenNo2)
        {
            // index must be below the count from the other overload.
            tenNo1 = m_Taikaku[index][0];
            tenNo2 = m_Taikaku[index][1];
        }

        /// <summary>
        /// 切り取れる角（凸で、三角形の内部や辺上に他の頂点が無い）のインデックス。無ければ -1
        /// </summary>
        private int FindEar(List<int> rest, int orientation)
        {
            for (int i = 0; i < rest.Count; i++)
            {
                Coordinate a = m_HenkaTen[rest[(i + rest.Count - 1) % rest.Count]];
                Coordinate b = m_HenkaTen[rest[i]];
                Coordinate c = m_HenkaTen[rest[(i + 1) % rest.Count]];
                // A corner whose turn has the opposite sign is reflex and is skipped. A straight
                // corner (sign 0) is skipped as well.
                if (Math.Sign(Cross(a, b, c)) != orientation)
                {
                    continue;
                }
                bool empty = true;
                for (int j = 0; j < rest.Count && empty; j++)
                {
                    int no = rest[j];
                    // The corner's own three vertices are skipped, compared by point number.
                    if (j == i || no == rest[(i + rest.Count - 1) % rest.Count] || no == rest[(i + 1) % rest.Count])
                    {
                        continue;
                    }
                    Coordinate p = m_HenkaTen[no];
                    // Using >= 0 means that a vertex lying on an edge of the candidate triangle
                    // also blocks the ear.
                    empty = !(Cross(a, b, p) * orientation >= 0 && Cross(b, c, p) * orientation >= 0 &&
                              Cross(c, a, p) * orientation >= 0);
                }
                if (empty)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// a→b→c の回転（E を横軸、N を縦軸として左回りが正）
        /// </summary>
        private static double Cross(Coordinate a, Coordinate b, Coordinate c)
        {
            // Example: a(0,0), b(E1,N0), c(E1,N1) gives 1·1 − 0·1 = 1, a left turn.
            return ((double)b.E - a.E) * ((double)c.N - a.N) - ((double)b.N - a.N) * ((double)c.E - a.E);
        }
    }
}
