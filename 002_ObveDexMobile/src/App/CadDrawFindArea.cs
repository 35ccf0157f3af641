/*
 * Collects coordinates and finds the smallest N/E rectangle that holds all of them. Coordinates
 * without a 2D position are dropped on entry, so FindDrawArea only ever sees points with N and E.
 * An empty collection resets both corners to new Coordinate instances and returns false.
 */
namespace ObveDex.Mobile.App
{
    // =================================================================
    //  [0] include(s)
    // -----------------------------------------------------------------
    using System.Collections.Generic;
    using ObveDex.Mobile.Common;

    // =================================================================
    //  [1] public class
    // -----------------------------------------------------------------
    /// <summary>
    /// 描画範囲（ズーム範囲）を求めるクラス
    /// </summary>
    /// <remarks>
    /// AddList で座標を集め、FindDrawArea で全座標を囲む矩形を CoordStart（最小側）と
    /// CoordEnd（最大側）に求める．求めた範囲は Clear の後も保持される．
    /// </remarks>
    public class CadDrawFindArea
    {
        /// <summary>
        /// 範囲を求める座標リスト
        /// </summary>
        private List<Coordinate> m_CoordList = new List<Coordinate>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CadDrawFindArea()
        {
            // The corners start as new Coordinate instances, the same state FindDrawArea sets when
            // there are no points.
            CoordStart = new Coordinate();
            CoordEnd = new Coordinate();
        }

        /// <summary>
        /// 描画範囲の始点（N,E の最小側）．未計算時は未設定．
        /// </summary>
        public Coordinate CoordStart { get; private set; }

        /// <summary>
        /// 描画範囲の終点（N,E の最大側）．未計算時は未設定．
        /// </summary>
        public Coordinate CoordEnd { get; private set; }

        /// <summary>
        /// 座標リストをクリアする（求めた範囲はそのまま）
        /// </summary>
        public void Clear()
        {
            m_CoordList.Clear();
        }

        /// <summary>
        /// 範囲を求める座標を追加する．平面位置のない座標は対象外．
        /// </summary>
        public void AddList(Coordinate coord)
        {
            // Because points are filtered here, the min/max loop needs no check of its own.
            if (coord.IsExist2D())
            {
                m_CoordList.Add(coord);
            }
        }

        /// <summary>
        /// 追加した座標を囲む範囲を求める
        /// </summary>
        /// <returns>範囲が求まった場合 true．座標がない場合は範囲を未設定にして false．</returns>
        public bool FindDrawArea()
        {
            if (m_CoordList.Count == 0)
            {
                CoordStart = new Coordinate();
                CoordEnd = new Coordinate();
                return false;
            }

            // Starting from the opposite extremes lets the first coordinate set all four bounds.
            // With a single point, both corners equal that point, giving a zero-size area.
            double minN = double.MaxValue;
            double minE = double.MaxValue;
            double maxN = double.MinValue;
            double maxE = double.MinValue;
            foreach (Coordinate coord in m_CoordList)
            {
                // Each axis is bounded on its own. Points (10,5) and (3,8) give start (3,5) and
                // end (10,8), so each corner combines N and E taken from different points.
                if (coord.N < minN) minN = coord.N;
                if (coord.E < minE) minE = coord.E;
                if (coord.N > maxN) maxN = coord.N;
                if (coord.E > maxE) maxE = coord.E;
            }
            CoordStart = new Coordinate(minN, minE);
            CoordEnd = new Coordinate(maxN, maxE);
            return true;
        }
    }
}
