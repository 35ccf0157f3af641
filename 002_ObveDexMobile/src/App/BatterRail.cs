using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り（Batter Rail）で共通に使う定義
    /// </summary>
    public static class BatterRail
    {
        /// <summary>
        /// 測点の表示形式。ジョブの測点表示形式（<see cref="PointDspStyle"/>）と同じ値を持ち、互いに変換・比較できます。
        /// 既定値は No.+追加距離 です。
        /// </summary>
        public struct PointDisplayStyle : System.IEquatable<PointDisplayStyle>
        {
            private readonly PointDspStyle m_Style;

            public PointDisplayStyle(PointDspStyle style)
            {
                this.m_Style = style;
            }

            public static implicit operator PointDisplayStyle(PointDspStyle style)
            {
                return new PointDisplayStyle(style);
            }

            public static implicit operator PointDspStyle(PointDisplayStyle style)
            {
                return style.m_Style;
            }

            public static bool operator ==(PointDisplayStyle a, PointDisplayStyle b)
            {
                return a.m_Style == b.m_Style;
            }

            public static bool operator !=(PointDisplayStyle a, PointDisplayStyle b)
            {
                return a.m_Style != b.m_Style;
            }

            public bool Equals(PointDisplayStyle other)
            {
                return this.m_Style == other.m_Style;
            }

            public override bool Equals(object obj)
            {
                return obj is PointDisplayStyle other && this.Equals(other);
            }

            public override int GetHashCode()
            {
                return (int)this.m_Style;
            }

            public override string ToString()
            {
                return this.m_Style.ToString();
            }
        }
    }
}
