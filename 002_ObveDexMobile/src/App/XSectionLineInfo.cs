using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断線情報
    /// </summary>
    /// <remarks>
    /// Length, width, height, slope (%) and slope ratio (width per unit height) of one segment of
    /// a cross section. The height is taken from the centre outward, so on the left side (negative
    /// offset) its sign is reversed. A vertical segment has slope and ratio double.MaxValue.
    /// </remarks>
    public class XSectionLineInfo
    {
        /// <summary>
        /// 長さ(斜距離)
        /// </summary>
        public Distance Length { get; set; }

        /// <summary>
        /// 高さ
        /// </summary>
        public Distance Height { get; set; }

        /// <summary>
        /// 幅
        /// </summary>
        public Distance LineWidth { get; set; }

        /// <summary>
        /// 勾配(%)
        /// </summary>
        public double Slope { get; set; }

        /// <summary>
        /// 勾配比(1:n のn)
        /// </summary>
        public double SlopeRatio { get; set; }

        /// <summary>
        /// 2つの構成点の間の線情報を算出する
        /// </summary>
        /// <param name="composedPointBase">[in]始点(中心側)</param>
        /// <param name="composedPoint">[in]終点</param>
        /// <returns>線情報 (点がないときnull)</returns>
        public static XSectionLineInfo CalcXSectionLineInfo(ComposedPoint composedPointBase, ComposedPoint composedPoint)
        {
            if (composedPointBase == null || composedPoint == null)
            {
                return null;
            }
            var info = new XSectionLineInfo();
            double width = RoundCalc.Round((double)composedPoint.CLLength - (double)composedPointBase.CLLength);
            double heightChange = (double)composedPoint.Height - (double)composedPointBase.Height;
            double lineWidth = Math.Abs(width);
            info.LineWidth = lineWidth;
            info.Length = Math.Sqrt(width * width + heightChange * heightChange);
            if (lineWidth == 0)
            {
                info.Height = heightChange;
                info.Slope = double.MaxValue;
                info.SlopeRatio = double.MaxValue;
            }
            else
            {
                double height = (RoundCalc.Round((double)composedPointBase.CLLength) >= 0) ? heightChange : -heightChange;
                info.Height = height;
                info.Slope = RoundCalc.Round(height / lineWidth * 100);
                info.SlopeRatio = RoundCalc.Round(lineWidth / height);
            }
            return info;
        }
    }
}
