/*
 * Input screen for one composed point. The user picks an input method and enters two of these
 * values: width from center, relative height, slope in percent and slope ratio 1:n. The chosen
 * method decides which fields are visible and which values CalcComposedPntPrmMain turns into a
 * width and a relative height. OnDoWork then creates the point and edits, inserts or appends it in
 * XSection. The static check and calculation methods use no view state.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／横断：構成点の入力方式と値（幅・比高・こう配・勾配）
    /// 入力方式ごとに中心からの幅と比高を求める計算は、杭打ちのオフセット入力でも使います。
    /// </summary>
    public class RoadPlanXSectionInputPrmView : BaseRoadCenterLineInputView
    {
        /// <summary>
        /// 入力方式
        /// </summary>
        public enum InputTypeT
        {
            /// <summary>幅＋勾配（1:n）</summary>
            W_GD,
            /// <summary>幅＋比高</summary>
            W_H,
            /// <summary>幅＋こう配（%）</summary>
            W_VP,
            /// <summary>比高＋勾配（1:n）</summary>
            H_GD,
            /// <summary>幅</summary>
            W,
            /// <summary>構成点</summary>
            ComposedPioint,
        }

        /// <summary>
        /// 入力方式の選択ビュー（幅＋勾配、幅＋比高、幅＋こう配、比高＋勾配）
        /// </summary>
        public class ViewXSectionInputTypeT : ViewObject
        {
            public ViewXSectionInputTypeT()
                : base()
            {
                // Only four methods are offered; W and ComposedPioint have names in ToString but
                // cannot be chosen from this list.
                StackList.Add(new SelectItemData(InputTypeT.W_GD, ToString(InputTypeT.W_GD)));
                StackList.Add(new SelectItemData(InputTypeT.W_H, ToString(InputTypeT.W_H)));
                StackList.Add(new SelectItemData(InputTypeT.W_VP, ToString(InputTypeT.W_VP)));
                StackList.Add(new SelectItemData(InputTypeT.H_GD, ToString(InputTypeT.H_GD)));
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// 選択している入力方式
            /// </summary>
            public InputTypeT Item
            {
                // Reads back the enum value stored by SetData or by the selection.
                get { return (InputTypeT)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            public static string ToString(InputTypeT type)
            {
                switch (type)
                {
                    case InputTypeT.W_H:
                        return AddString(Properties.Resources.CommonRoad_Width_FromCenterPoint, Properties.Resources.CommonRoad_RelativeHeight);
                    case InputTypeT.W_VP:
                        return AddString(Properties.Resources.CommonRoad_Width_FromCenterPoint, Properties.Resources.CommonRoad_Slope);
                    case InputTypeT.H_GD:
                        return AddString(Properties.Resources.CommonRoad_RelativeHeight, Properties.Resources.CommonRoad_SlopeRatio);
                    case InputTypeT.W:
                        return Properties.Resources.CommonRoad_Width_FromCenterPoint;
                    case InputTypeT.ComposedPioint:
                        return Properties.Resources.CommonRoad_ComposedPioint;
                }
                // Reached for W_GD and for any value not listed, giving the width plus slope-ratio
                // name.
                return AddString(Properties.Resources.CommonRoad_Width_FromCenterPoint, Properties.Resources.CommonRoad_SlopeRatio);
            }

            /// <summary>
            /// 2つの項目名をつないだ表示名（例：「幅＋勾配」）
            /// </summary>
            protected static string AddString(string first, string second)
            {
                // For example, names "Width" and "Slope" join as "Width+Slope".
                return string.Format("{0}+{1}", first, second);
            }
        }

        public RoadPlanXSectionInputPrmView(DataCenter dataCenter)
            : base(dataCenter)
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewTitle = Properties.Resources.RoadPlanXSection_TitleInput;

            ViewInputType = new ViewXSectionInputTypeT { TextMain = Properties.Resources.CommonDetail_InputMethod };
            // The handler shows only the fields the chosen method needs.
            ViewInputType.SelectedChanged += inputTypeSelectedChanged;
            ViewList.Add(ViewInputType);

            // Width allows ±9999.99, relative height ±999.99, slope ±100 percent, and slope ratio
            // ±10 shown without a unit.
            ViewWidth = new ViewDistance { TextMain = Properties.Resources.CommonRoad_Width_FromCenterPoint, Min = (Distance)(-9999.99), Max = (Distance)9999.99 };
            ViewList.Add(ViewWidth);
            ViewDiffHeight = new ViewDistance { TextMain = Properties.Resources.CommonRoad_RelativeHeight, Min = (Distance)(-999.99), Max = (Distance)999.99 };
            ViewList.Add(ViewDiffHeight);
            ViewSlope = new ViewDistance { TextMain = Properties.Resources.CommonRoad_Slope, Min = (Distance)(-100.0), Max = (Distance)100.0, UnitString = "%" };
            ViewList.Add(ViewSlope);
            ViewSlopeRatio = new ViewDistance { TextMain = Properties.Resources.CommonRoad_SlopeRatio, Min = (Distance)(-10.0), Max = (Distance)10.0, IsAddUnit = false };
            ViewList.Add(ViewSlopeRatio);
        }

        public ViewXSectionInputTypeT ViewInputType { get; private set; }
        public ViewDistance ViewWidth { get; private set; }
        public ViewDistance ViewDiffHeight { get; private set; }
        public ViewDistance ViewSlope { get; private set; }
        public ViewDistance ViewSlopeRatio { get; private set; }

        /// <summary>
        /// 入力する横断面
        /// </summary>
        public XSection XSection { get; set; }

        public override void OnInitialzeView()
        {
            // Defaults to width plus slope ratio; an edit then switches to width plus height.
            ViewInputType.Item = InputTypeT.W_GD;
            // 編集（ID 0、Index が点の番号）はその点の幅と比高から始めます。
            ComposedPoint point = (ID == 0 && XSection != null) ? Util.Find(XSection.ComposedPoints, Index) : null;
            if (point != null)
            {
                ViewInputType.Item = InputTypeT.W_H;
                ViewWidth.Item = point.CLLength;
                // The stored height is shown relative to the section's center, the same form
                // OnDoWork passes to CreatePoint.
                ViewDiffHeight.Item = (Distance)((double)point.Height - XSectionInputTool.GetCenterHeight(XSection));
            }
        }

        public override void OnGetViewData()
        {
        }

        /// <summary>
        /// 入力から構成点を作り、横断面の点を編集（ID 0）・挿入（Index の前）・追加します。
        /// </summary>
        public override System.Threading.Tasks.Task<bool> OnDoWork()
        {
            Distance offset;
            Distance height;
            // No section, or values incomplete or invalid for the chosen method, gives a warning
            // and false.
            if (XSection == null ||
                !CalcComposedPntPrmMain(ViewInputType.Item, ViewWidth.Item, ViewSlope.Item, ViewSlopeRatio.Item, ViewDiffHeight.Item, out offset, out height))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CheckInputData);
                return System.Threading.Tasks.Task.FromResult(false);
            }
            bool isEdit = (ID == 0);
            // An edited point keeps the code of the point it replaces; inserted and appended
            // points get an empty code.
            ComposedPoint old = isEdit ? Util.Find(XSection.ComposedPoints, Index) : null;
            ComposedPoint point = XSectionInputTool.CreatePoint(XSection, offset, height, (old != null) ? old.Code : string.Empty);
            // SetPoint decides from Index and isEdit whether to replace, insert or append.
            XSectionInputTool.SetPoint(XSection, point, Index, isEdit);
            return System.Threading.Tasks.Task.FromResult(true);
        }

        /// <summary>
        /// 入力方式で使う2つの値だけを表示します。
        /// </summary>
        private void inputTypeSelectedChanged(object sender, EventArgs e)
        {
            InputTypeT type = ViewInputType.Item;
            // Width is hidden only for height plus ratio; height shows for width plus height and
            // height plus ratio, slope only for width plus percent, and ratio for both ratio
            // methods.
            ViewWidth.Visible = type != InputTypeT.H_GD;
            ViewDiffHeight.Visible = type == InputTypeT.W_H || type == InputTypeT.H_GD;
            ViewSlope.Visible = type == InputTypeT.W_VP;
            ViewSlopeRatio.Visible = type == InputTypeT.W_GD || type == InputTypeT.H_GD;
        }

        #region 計算

        /// <summary>
        /// 入力方式で使う値がそろっているか（勾配は 0 不可）
        /// </summary>
        public static bool CheckInputDataMain(InputTypeT type, Distance width, Distance slope, Distance slopeRatio, Distance diffHeight)
        {
            switch (type)
            {
                case InputTypeT.W_GD:
                    // A zero ratio is rejected because this method divides by it; height plus
                    // ratio only multiplies, so 0 is accepted there and gives width 0.
                    return width.HasValue && slopeRatio.HasValue && (double)slopeRatio != 0.0;
                case InputTypeT.W_H:
                    return width.HasValue && diffHeight.HasValue;
                case InputTypeT.W_VP:
                    return width.HasValue && slope.HasValue;
                case InputTypeT.H_GD:
                    return diffHeight.HasValue && slopeRatio.HasValue;
                case InputTypeT.W:
                    return width.HasValue;
            }
            // ComposedPioint and unlisted methods never pass.
            return false;
        }

        /// <summary>
        /// 入力方式の値から中心からの幅（符号は width の側）と比高を求めます。
        /// 幅＋勾配は比高 = |幅| / n、幅＋こう配は比高 = |幅| × こう配 / 100、比高＋勾配は幅 = |比高| × |n| です。
        /// </summary>
        /// <param name="offsetDistance">中心からの幅</param>
        /// <param name="heightDistance">比高</param>
        /// <returns>求まらないときは false</returns>
        public static bool CalcComposedPntPrmMain(InputTypeT type, Distance width, Distance slope, Distance slopeRatio, Distance diffHeight,
                                                  out Distance offsetDistance, out Distance heightDistance)
        {
            // Outputs start empty so a false result carries no leftover values.
            offsetDistance = Distance.DataEmpty;
            heightDistance = Distance.DataEmpty;
            if (!CheckInputDataMain(type, width, slope, slopeRatio, diffHeight))
            {
                return false;
            }
            switch (type)
            {
                case InputTypeT.W_GD:
                    offsetDistance = width;
                    // The height takes the sign of n, not of the width: width -4.0 with n 2.0
                    // gives height 2.0, and with n -2.0 gives -2.0.
                    heightDistance = (Distance)(Math.Abs((double)width) / (double)slopeRatio);
                    return true;
                case InputTypeT.W_H:
                    offsetDistance = width;
                    heightDistance = diffHeight;
                    return true;
                case InputTypeT.W_VP:
                    offsetDistance = width;
                    // The sign again comes from the slope: width 3.0 at -2 percent gives height
                    // -0.06.
                    heightDistance = (Distance)(Math.Abs((double)width) * (double)slope / 100.0);
                    return true;
                case InputTypeT.H_GD:
                    {
                        // The side is taken from whatever width value is held, and the point goes
                        // right when there is none: height -1.5, n 2.0 and width -1.0 give offset
                        // -3.0.
                        double side = (width.HasValue && (double)width < 0.0) ? -1.0 : 1.0;
                        offsetDistance = (Distance)(side * Math.Abs((double)diffHeight) * Math.Abs((double)slopeRatio));
                        heightDistance = diffHeight;
                        return true;
                    }
                case InputTypeT.W:
                    offsetDistance = width;
                    // Width only puts the point at relative height 0, level with the center.
                    heightDistance = (Distance)0.0;
                    return true;
            }
            return false;
        }

        #endregion
    }
}
