/*
 * Axis-aligned rectangle with X as east and Y as north, used for entity extents. It starts as a
 * point, as a pair of corners sorted per axis, or as an inverted empty box from Init. The +
 * operator merges two boxes into their union, so a running total can begin empty and grow entity
 * by entity.
 */
using System;
using System.Linq;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// "Extents"class
    /// </summary>
    internal class Extents
    {
        #region  変数

        // 表示範囲(最小座標)
        private CadCoordinate m_Min;

        /// <summary>
        /// 表示範囲(最大座標)
        /// </summary>
        private CadCoordinate m_Max;
        #endregion

        #region 関数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Extents()
        {
            // Starts empty: Min at double.MaxValue and Max at double.MinValue, so any real box
            // wins every comparison in the + operator.
            Init();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        public Extents(double x, double y)
        {
            // A single point gives a box of zero width and height.
            m_Min.X = m_Max.X = x;
            m_Min.Y = m_Max.Y = y;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="x1">x座標</param>
        /// <param name="y1">y座標</param>
        /// <param name="x2">x座標</param>
        /// <param name="y2">y座標</param>
        public Extents(double x1,double y1, double x2, double y2)
        {
            // Corners are sorted per axis, so Min never exceeds Max here.
            m_Min.X = Math.Min(x1, x2);
            m_Min.Y = Math.Min(y1, y2);
            m_Max.X = Math.Max(x1, x2);
            m_Max.Y = Math.Max(y1, y2);
        }

        /// <summary>
        /// 表示範囲(最小座標)
        /// </summary>
        public CadCoordinate Min
        {
            // CadCoordinate is a struct, so Min returns a copy; change one component through MinX
            // or MinY rather than through Min.
            get
            {
                return m_Min;
            }
            set
            {
                m_Min = value;
            }
        }

        /// <summary>
        /// 表示範囲(最大座標)
        /// </summary>
        public CadCoordinate Max
        {
            get
            {
                return m_Max;
            }
            set
            {
                m_Max = value;
            }
        }

        /// <summary>
        /// "Extents"中心取得
        /// </summary>
        public CadCoordinate Center     
        {
            get
            {
                // On the empty box from Init the sums are double.MaxValue + double.MinValue, which
                // is 0, so the center reads (0, 0).
                double cEast = (m_Max.X + m_Min.X)/2d;
                double cNorth = (m_Max.Y + m_Min.Y) / 2d;
                return new CadCoordinate(cEast, cNorth);
            }
        }

        /// <summary>
        /// 最小X座標
        /// </summary>
        public double MinX
        {
            get
            {
                return m_Min.X;
            }
            set
            {
                m_Min.X = value;
            }
        }

        /// <summary>
        /// 最小Y座標
        /// </summary>
        public double MinY
        {
            get
            {
                return m_Min.Y;
            }
            set
            {
                m_Min.Y = value;
            }
        }

        /// <summary>
        /// 最大X座標
        /// </summary>
        public double MaxX
        {
            get
            {
                return m_Max.X;
            }
            set
            {
                m_Max.X = value;
            }
        }

        /// <summary>
        /// 最大Y座標
        /// </summary>
        public double MaxY
        {
            get
            {
                return m_Max.Y;
            }
            set
            {
                m_Max.Y = value;
            }
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Max below Min marks the box as empty; GetWidth and GetHeight return 0 for it.
            m_Min.X = m_Min.Y = double.MaxValue;
            m_Max.X = m_Max.Y = double.MinValue;
            
        }

        /// <summary>
        /// 高さを返します
        /// </summary>
        /// <returns></returns>
        public double GetHeight()
        {
            // A flat or empty box yields 0 rather than a negative height.
            if (m_Max.Y > m_Min.Y)
            {
                return m_Max.Y - m_Min.Y;
            }
            return 0;
        }

        /// <summary>
        /// 幅を返します
        /// </summary>
        /// <returns></returns>
        public double GetWidth()
        {
            if (m_Max.X > m_Min.X)
            {
                return m_Max.X - m_Min.X;
            }
            return 0;
        }

        /// <summary>
        /// 範囲の設定
        /// </summary>
        /// <param name="minX">最小X座標</param>
        /// <param name="minY">最小Y座標</param>
        /// <param name="maxX">最大X座標</param>
        /// <param name="maxY">最大Y座標</param>
        public void SetExtents(double minX, double minY, double maxX, double maxY)
        {
            // Values are stored as given, without reordering; min above max produces a box that
            // GetWidth and GetHeight treat as empty.
            m_Min.X = minX;
            m_Min.Y = minY;
            m_Max.X = maxX;
            m_Max.Y = maxY;
        }

        /// <summary>
        /// "Extents"のプラス演算子 (システム利用を許可しません)
        /// </summary>
        /// <param name="A">被シェア種A</param>
        /// <param name="B">被シェア種B</param>
        /// <returns>演算結果</returns>
        public static Extents operator +(Extents A, Extents B)
        {
            // Union of two boxes: the default constructor empties the result, then the initializer
            // overwrites all four sides. Example: (0,0)-(2,1) plus (1,-1)-(3,0) gives
            // (0,-1)-(3,1), and adding an Init box changes nothing.
            return new Extents()
            {
                MinX = (A.MinX < B.MinX) ? A.MinX : B.MinX,
                MinY = (A.MinY < B.MinY) ? A.MinY : B.MinY,
                MaxX = (A.MaxX > B.MaxX) ? A.MaxX : B.MaxX,
                MaxY = (A.MaxY > B.MaxY) ? A.MaxY : B.MaxY
            };
        }
        #endregion
    }
}
