/*
 * Lists the computed relation between the chosen slope line and the measured point as label/value
 * rows, and highlights the row the user picked. CalcAll can switch the cross section, rebuilds
 * ViewList from BatterRailLogic.CalcResult and reapplies the highlight. OnInitialzeView runs it
 * with the section already held by the logic. AddResult and SetBackColor are static and internal,
 * so the map-based selection view builds identical rows. SelectedText is kept between rebuilds and
 * matches rows by their label, so the highlight survives recalculation.
 */
using System.Collections.Generic;
using System.Drawing;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り：選んだのり面と実測点の関係の一覧
    /// </summary>
    public class BatterRailSelectDetailView : BaseView
    {
        public BatterRailSelectDetailView(BatterRailLogic logic)
        {
            Logic = logic;
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;
            ViewTitle = Properties.Resources.MainMenu_Stakeout_BatterRail;
        }

        private BatterRailLogic Logic { get; set; }

        /// <summary>選んだ結果の行の見出し</summary>
        private string SelectedText { get; set; }

        public override void OnInitialzeView()
        {
            CalcAll(Logic.XSection);
        }

        /// <summary>
        /// のり面と実測点の関係を計算し直して一覧にする
        /// </summary>
        public void CalcAll(XSection xSection)
        {
            // A null section keeps the one already in Logic, so CalcAll(null) only recalculates.
            if (xSection != null)
            {
                Logic.XSection = xSection;
            }
            ViewList.Clear();
            // A local variable is needed because a property can't be passed by ref; it refers to
            // the same list as ViewList.
            List<BaseViewObject> list = ViewList;
            AddResult(Logic.CalcResult(), ref list);
            // The argument is ignored; the highlight comes from SelectedText.
            SetBackColor(null);
        }

        /// <summary>
        /// 結果の一覧（計算できないときは未計算の行だけ）
        /// </summary>
        internal static void AddResult(BatterRailLogic.Result result, ref List<BaseViewObject> list)
        {
            // A null result gives one "not calculated" row and no value rows.
            if (result == null)
            {
                list.Add(new ViewDetail(Properties.Resources.BatterRailLabel_Uncalculation, string.Empty));
                return;
            }
            Add(ref list, Properties.Resources.BatterRailLabel_SlopeLength, result.SlopeLength);
            Add(ref list, Properties.Resources.BatterRailLabel_HorizontalWidth, result.HorizontalWidth);
            Add(ref list, Properties.Resources.BatterRailLabel_VerticalHeight, result.VerticalHeight);
            // Infinite gradients show "-". Otherwise 12.345 prints as 12.35% and a ratio of 1.5
            // prints as 1:1.500.
            list.Add(new ViewDetail(Properties.Resources.BatterRailLabel_SlopeGradient,
                double.IsInfinity(result.SlopeGradient) ? "-" : string.Format("{0:0.00}%", result.SlopeGradient)));
            list.Add(new ViewDetail(Properties.Resources.BatterRailLabel_SlopeGradientRatio,
                double.IsInfinity(result.SlopeGradientRatio) ? "-" : string.Format("1:{0:0.000}", result.SlopeGradientRatio)));
            Add(ref list, Properties.Resources.BatterRailLabel_MeasurePointSlopeLength, result.MeasurePointSlopeLength);
            // Signed differences get a side word instead of a minus: zero or above is Out or
            // Upper, below is In or Lower.
            Add(ref list, Properties.Resources.BatterRailLabel_PerpendicularDiffernece, result.PerpendicularDifference,
                result.PerpendicularDifference >= 0.0 ? Properties.Resources.BatterRailLabel_Out : Properties.Resources.BatterRailLabel_In);
            Add(ref list, Properties.Resources.BatterRailLabel_HeightDifference, result.HeightDifference,
                result.HeightDifference >= 0.0 ? Properties.Resources.BatterRailLabel_Upper : Properties.Resources.BatterRailLabel_Lower);
            Add(ref list, Properties.Resources.BatterRailLabel_HorizontalDiffernece, result.HorizontalDifference);
            Add(ref list, Properties.Resources.BatterRailLabel_HorizontalStartPoint, result.HorizontalStartPoint);
            Add(ref list, Properties.Resources.BatterRailLabel_HeightStartPoint, result.HeightStartPoint);
            Add(ref list, Properties.Resources.BatterRailLabel_SeaLevel, result.SeaLevel);
        }

        /// <summary>
        /// Formats the absolute value as a distance and then restores the sign. NaN gives "-" with
        /// no side word. With a side word, -0.25 becomes that word, a space and the formatted 0.25.
        /// Without one, it becomes "-" followed by the formatted 0.25.
        /// </summary>
        private static void Add(ref List<BaseViewObject> list, string text, double value, string side = null)
        {
            string data = double.IsNaN(value) ? "-" : AppResources.ToString((Distance)System.Math.Abs(value));
            if (side != null && !double.IsNaN(value))
            {
                data = side + " " + data;
            }
            else if (!double.IsNaN(value) && value < 0.0)
            {
                data = "-" + data;
            }
            list.Add(new ViewDetail(text, data));
        }

        /// <summary>
        /// 選んだ結果の行を記憶する
        /// </summary>
        public void SetResultItem(object item)
        {
            // Anything that isn't a BaseViewObject clears the selection, because SelectedText
            // becomes null.
            SelectedText = (item as BaseViewObject)?.TextMain;
        }

        /// <summary>
        /// 選んだ結果の行だけ色を変える
        /// </summary>
        public void SetBackColor(object item)
        {
            SetBackColor(ViewList, SelectedText);
        }

        internal static void SetBackColor(List<BaseViewObject> list, string selectedText)
        {
            foreach (BaseViewObject row in list)
            {
                // Every row whose label equals the selection is highlighted. A null selection
                // clears all highlights.
                row.BackColor = (selectedText != null && row.TextMain == selectedText) ? Color.LightSkyBlue : Color.Empty;
            }
        }

        /// <summary>
        /// 結果をログに記録する
        /// </summary>
        public bool LogBatterRail(XSection xSection)
        {
            return Logic.LogBatterRail(xSection);
        }
    }
}
