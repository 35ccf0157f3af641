using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断の出来形計算結果
    /// </summary>
    /// <remarks>
    /// A measured point against a cross section: its distance along the road from the section
    /// line (FromXSection, positive ahead), its offset from the centre line, the design height at
    /// that offset on the section (HeightPlan, DataEmpty outside the section) and the measured
    /// minus design height. The SubStr texts give the direction of the two differences.
    /// </remarks>
    public class XSecRoadViewData
    {
        public XSecRoadViewData()
        {
            this.Clear();
        }

        public FromXSectionResult CalcResult { get; private set; }

        /// <summary>
        /// 横断からの離れ (前が正)
        /// </summary>
        public Distance FromXSection { get; private set; }

        /// <summary>
        /// 横断からの離れの向き (前/後)
        /// </summary>
        public string FromXSectionSubStr { get; private set; }

        /// <summary>
        /// 中心線からの幅 (右が正)
        /// </summary>
        public Distance FromCenterLine { get; private set; }

        /// <summary>
        /// 計画高
        /// </summary>
        public Distance HeightPlan { get; private set; }

        /// <summary>
        /// 計画高との差 (測定-計画)
        /// </summary>
        public Distance HeightDiff { get; private set; }

        /// <summary>
        /// 計画高との差の向き (高/低)
        /// </summary>
        public string HeightDiffSubStr { get; private set; }

        /// <summary>
        /// 横断に対する点の位置を計算する
        /// </summary>
        /// <returns>横断面か点がないときfalse</returns>
        public bool Calc(DataCenter dataCenter, XSection xSection, Coordinate point)
        {
            this.Clear();
            if (dataCenter == null || xSection == null || point == null || !xSection.CenterCoordinate.IsExist2D() || !point.IsExist2D())
            {
                return false;
            }
            this.CalcResult = ObveDex.Mobile.App.FromXSection.Calculate(xSection, point);
            this.FromXSection = RoundCalc.Round(this.CalcResult.FromXSection);
            this.FromCenterLine = RoundCalc.Round(this.CalcResult.FromCenterLine);
            this.FromXSectionSubStr = GetSubStr((double)this.FromXSection, Properties.Resources.DataEditFormCtrl_Front, Properties.Resources.DataEditFormCtrl_Back);

            this.HeightPlan = CalcHeightPlan(xSection.ComposedPoints, this.CalcResult.FromCenterLine);
            if (this.HeightPlan.HasValue && point.Z.HasValue)
            {
                this.HeightDiff = RoundCalc.Round(point.Z - this.HeightPlan);
                this.HeightDiffSubStr = GetSubStr((double)this.HeightDiff, Properties.Resources.DataEditFormCtrl_Height, Properties.Resources.DataEditFormCtrl_Low);
            }
            return true;
        }

        /// <summary>
        /// 差と向きの文字列 (例 "0.050 高")
        /// </summary>
        public static string ToString(Distance value, string subStr)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }
            return string.IsNullOrEmpty(subStr) ? AppResources.ToStringAbs(value) : string.Format("{0} {1}", AppResources.ToStringAbs(value), subStr);
        }

        /// <summary>
        /// 横断上の幅の位置の計画高
        /// </summary>
        /// <remarks>
        /// Linear between the two points of one build form on either side of the offset, the
        /// first form that spans it; DataEmpty when none does.
        /// </remarks>
        public static Distance CalcHeightPlan(List<ComposedPoint> composedPoints, Distance clLength)
        {
            if (composedPoints != null)
            {
                double cl = (double)clLength;
                for (int i = 0; i < composedPoints.Count - 1; i++)
                {
                    ComposedPoint p0 = composedPoints[i];
                    ComposedPoint p1 = composedPoints[i + 1];
                    if (p0.BuildFormID != p1.BuildFormID || !p0.Height.HasValue || !p1.Height.HasValue)
                    {
                        continue;
                    }
                    double c0 = (double)p0.CLLength;
                    double c1 = (double)p1.CLLength;
                    if (c0 <= cl && cl <= c1)
                    {
                        if (c1 == c0)
                        {
                            return p0.Height;
                        }
                        return (Distance)((double)p0.Height + ((double)p1.Height - (double)p0.Height) * (cl - c0) / (c1 - c0));
                    }
                }
            }
            return Distance.DataEmpty;
        }

        private static string GetSubStr(double value, string plus, string minus)
        {
            if (value > 0)
            {
                return plus;
            }
            return (value < 0) ? minus : string.Empty;
        }

        private void Clear()
        {
            this.CalcResult = new FromXSectionResult();
            this.FromXSection = Distance.DataEmpty;
            this.FromXSectionSubStr = string.Empty;
            this.FromCenterLine = Distance.DataEmpty;
            this.HeightPlan = Distance.DataEmpty;
            this.HeightDiff = Distance.DataEmpty;
            this.HeightDiffSubStr = string.Empty;
        }
    }
}
