/*
 * Lets the user pick the stakeout point on one road cross-section, either as one of its composed
 * points or as a side plus an unsigned width from the centre. SetupData takes the cross-section
 * from StakeoutRoadPointLogic, and GetData moves through RoadPlanXSectionData, refreshing the
 * point list and input type each time. Picking on the drawing fills point, side and width
 * together, and DrawStakeoutPoint redraws the marker through the CadControl kept from the last
 * draw. DoWork turns the current choice into a StakeoutInfo on the shared logic object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路の杭打ち点選択：中心からの幅（左が負）と左右・杭名・片勾配の換算
    /// </summary>
    public class StakeoutRoadSelectPointView : BaseXSectionCadControlSelectComposedPntMapView
    {
        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            StationSetup,
            PrevStation,
            NextStation,
        }

        /// <summary>
        /// 道路杭打ちの杭打ち点選択（横断図）：構成点または左右と幅で杭打ち点を決めます。
        /// 前後の横断へは道路の横断一覧（RoadPlanXSectionData）で移ります。
        /// </summary>
        public StakeoutRoadSelectPointView(DataCenter dataCenter, StakeoutRoadPointLogic data)
            : base(dataCenter, data?.RoadPlanXSectionData)
        {
            StakeoutRoadData = data;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.CommonTitle_StakeoutPointSelect;
            LayoutType = LayoutType.Setting;
            ViewListTop = new List<BaseViewObject>();
            ViewXSectionName = new ViewDetail();
            ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;
            ViewListTop.Add(ViewXSectionName);
            // Changing the input method only toggles which rows are visible through
            // ShowStakeoutType; the values in the hidden rows are kept.
            ViewStakeoutType = new SurveyXSectionRoadSelectStakeoutPtView.View_StakeoutType();
            ViewStakeoutType.TextMain = Properties.Resources.CommonDetail_InputMethod;
            ViewStakeoutType.SelectedChanged += (sender, e) => ShowStakeoutType();
            ViewList.Add(ViewStakeoutType);
            ViewStakeoutPoint = new ViewComposedPoint();
            ViewStakeoutPoint.TextMain = Properties.Resources.CommonCoordType_SO;
            ViewList.Add(ViewStakeoutPoint);
            ViewRightLeft = new ViewRightLeft();
            ViewRightLeft.TextMain = Properties.Resources.StakeoutOffset_WidthRL;
            ViewList.Add(ViewRightLeft);
            ViewWidth = new ViewDistance();
            ViewWidth.TextMain = Properties.Resources.SurveyLineOffset_OffsetWidth;
            // The width row takes only a magnitude from 0 to 9999.99. The side comes from
            // ViewRightLeft, and GetRealWidth applies the sign.
            ViewWidth.Min = 0.0;
            ViewWidth.Max = 9999.99;
            ViewWidth.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Width entries are kept in an input stack under this path. DoWork writes to it only
            // after a stakeout point has been accepted.
            ViewWidth.StackPath = StackTool.GetStackPath(null, @"StakeoutRoad\StakeoutWidth");
            ViewList.Add(ViewWidth);
        }

        /// <summary>道路杭打ちのデータ（決定で StakeoutInfo が入る）</summary>
        public StakeoutRoadPointLogic StakeoutRoadData { get; private set; }
        public ViewDetail ViewXSectionName { get; private set; }
        public SurveyXSectionRoadSelectStakeoutPtView.View_StakeoutType ViewStakeoutType { get; private set; }
        public ViewComposedPoint ViewStakeoutPoint { get; private set; }
        public ViewRightLeft ViewRightLeft { get; private set; }
        public ViewDistance ViewWidth { get; private set; }
        private CadControl CadControl { get; set; }

        /// <summary>
        /// The list is built anew on every read. Station setup is offered only when the connected
        /// instrument is not GNSS, while previous and next cross-section are always listed.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.MainMenu_StationSetup, OptionMenuItem.StationSetup, ref list);
                }
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_XSectionPrev, OptionMenuItem.PrevStation, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_XSectionNext, OptionMenuItem.NextStation, ref list);
                return list;
            }
        }

        /// <summary>
        /// 表示する横断を道路杭打ちのデータから取る
        /// </summary>
        public void SetupData()
        {
            var data = StakeoutRoadData;
            if (data != null)
            {
                // A user-defined cross-section always wins. Otherwise a cross-section already
                // shown, such as one reached through GetData, is kept, and data.XSection only
                // fills an empty one.
                XSection = data.IsUserXSection ? data.UserXSection : (XSection ?? data.XSection);
            }
            ViewXSectionName.TextData = (XSection != null) ? XSection.Name : string.Empty;
        }

        /// <summary>
        /// 横断の構成点を杭打ち点の候補にする
        /// </summary>
        public void SetStakeoutPoint(XSection xSection)
        {
            ViewComposedPoint view = ViewStakeoutPoint;
            SurveyXSectionRoadSelectStakeoutPtView.InitViewStakeoutPointMain(xSection, ref view);
        }

        /// <summary>
        /// 構成点が無い横断は左右と幅で指定する
        /// </summary>
        public void SetStakeoutType(XSection xSection)
        {
            // The first stacked input method is restored first. It is then overridden with width
            // input when Util.Find gives null for composed point 0, since there is then no point
            // to choose from.
            ViewStakeoutType.SelectFirstStackList();
            if (xSection == null || Util.Find(xSection.ComposedPoints, 0) == null)
            {
                ViewStakeoutType.Item = RoadPlanXSectionInputPrmView.InputTypeT.W;
            }
            ShowStakeoutType();
        }

        private void ShowStakeoutType()
        {
            // Width input shows the side and width rows and hides the point row; any other method
            // shows only the point row.
            bool width = ViewStakeoutType.Item == RoadPlanXSectionInputPrmView.InputTypeT.W;
            ViewStakeoutPoint.Visible = !width;
            ViewRightLeft.Visible = width;
            ViewWidth.Visible = width;
        }

        /// <summary>
        /// 横断一覧の index 番目の横断に移る
        /// </summary>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // When there is no cross-section at index, false is returned and the current
            // cross-section, rows and logic stay as they are.
            XSection xSection = RoadPlanXSectionData.GetViewXSection(DataCenter, data, index, false, null);
            if (xSection == null)
            {
                return false;
            }
            XSection = xSection;
            if (StakeoutRoadData != null)
            {
                // The logic's XSection is updated too, but SetupData still prefers UserXSection
                // while IsUserXSection is set.
                StakeoutRoadData.XSection = xSection;
            }
            SetupData();
            SetStakeoutPoint(xSection);
            SetStakeoutType(xSection);
            return true;
        }

        public override void OnInitialzeView()
        {
            // Side and width are reset to right and 0 after the type is chosen, so each opening
            // starts on the centre line when width input is used.
            SetupData();
            SetStakeoutPoint(XSection);
            SetStakeoutType(XSection);
            ViewRightLeft.Item = RightLeft.Right;
            ViewWidth.Item = 0;
        }

        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            CadControl = cadControl;
            XSectionCadControl xsecControl = cadControl as XSectionCadControl;
            if (xsecControl != null && XSection != null)
            {
                // The whole drawing is cleared and rebuilt from XSection on each draw. Other
                // control types, or a missing cross-section, draw nothing.
                xsecControl.DeleteEntityAll();
                xsecControl.SetupData(XSection);
                DrawStakeoutPoint();
            }
        }

        private void DrawStakeoutPoint()
        {
            ComposedPoint center = SurveyXSectionRoadSelectStakeoutPtView.FindCenter(XSection);
            ComposedPoint target = ViewStakeoutPoint.Item;
            // In width mode with a centre point, the marker is a temporary point at the signed
            // width and the centre's height; for example, left 2.5 gives CLLength -2.5. Without a
            // centre, the selected composed point is drawn.
            if (ViewStakeoutType.Item == RoadPlanXSectionInputPrmView.InputTypeT.W && center != null)
            {
                target = new ComposedPoint();
                target.CLLength = GetRealWidth(DataCenter, ViewRightLeft.Item, ViewWidth.Item);
                target.Height = center.Height;
            }
            SurveyXSectionRoadSelectStakeoutPtView.DrawLineAndIconMain(CadControl, XSection, center, target);
        }

        public override bool OnSetEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            if (entList != null)
            {
                foreach (CadEntity ent in entList)
                {
                    CadPointEntity pt = ent as CadPointEntity;
                    ComposedPoint found = (pt != null) ? SurveyXSectionRoadSelectStakeoutPtView.FindItemFormCoord(XSection, pt) : null;
                    if (found != null)
                    {
                        ViewStakeoutPoint.Item = found;
                        // Side and width follow the picked point's signed CLLength, so switching
                        // to width input keeps the same position; for example, -3.0 gives left and
                        // 3.0.
                        ViewRightLeft.Item = GetRealRightLeft(DataCenter, found.CLLength);
                        ViewWidth.Item = Math.Abs(found.CLLength);
                        DrawStakeoutPoint();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 地図で選んだ点は OnSetEntitySelected で受けます。
        /// </summary>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            OnSetEntitySelected(entList, me);
        }

        /// <summary>
        /// 横断図は OnCadControlDrawBase で毎回描き直すので、消す層はありません。
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            CadControl = null;
        }

        /// <summary>
        /// 杭打ち点を求めて道路杭打ちのデータに入れる
        /// </summary>
        /// <returns>true:杭打ち点が決まった</returns>
        public bool DoWork()
        {
            // Width input computes the point from the cross-section and the signed width;
            // otherwise the selected composed point is used.
            SurveyCoordinate point = (ViewStakeoutType.Item == RoadPlanXSectionInputPrmView.InputTypeT.W)
                ? SurveyXSectionRoadSelectStakeoutPtView.CalcStakeoutPoint(DataCenter, XSection, GetRealWidth(DataCenter, ViewRightLeft.Item, ViewWidth.Item))
                : SurveyXSectionRoadSelectStakeoutPtView.CalcStakeoutPoint(ViewStakeoutPoint.Item);
            // CheckSelectCoord shows its own warning, so no further message is needed here. On
            // failure, no StakeoutInfo and no width history is written.
            if (point == null || !StakeoutTools.CheckSelectCoord(point, DataCenter.CurrentStation))
            {
                return false;
            }
            StakeoutRoadData.StakeoutInfo = new StakeoutInfo(point, CoordinateControl.StakeoutType.StakeoutRoad_Point);
            ViewWidth.WriteStack();
            return true;
        }

        /// <summary>
        /// 左右と幅から中心からの幅（右が正、左が負）
        /// </summary>
        public static Distance GetRealWidth(DataCenter dataCenter, RightLeft rightLeft, Distance width)
        {
            if (!width.HasValue)
            {
                return Distance.DataEmpty;
            }
            // The magnitude is taken first, so the input's own sign is ignored: Right with -3.5
            // gives 3.5, and Left with 3.5 gives -3.5. An empty width stays DataEmpty.
            double value = Math.Abs((double)width);
            return (Distance)((rightLeft == RightLeft.Left) ? -value : value);
        }

        /// <summary>
        /// 中心からの幅（左が負）の左右
        /// </summary>
        public static RightLeft GetRealRightLeft(DataCenter dataCenter, Distance clLength)
        {
            // An empty width and exactly 0 both count as right.
            return (clLength.HasValue && (double)clLength < 0.0) ? RightLeft.Left : RightLeft.Right;
        }

        /// <summary>
        /// 杭打ち点の点名：横断名に左右（L/R）と中心からの幅を付けたもの（中心は横断名のまま）
        /// </summary>
        public static string GetStkeoutPointName(DataCenter dataCenter, string xSectionName, Distance clLength)
        {
            string name = xSectionName ?? string.Empty;
            // A width that RoundRoad turns into 0, or an empty width, names the point with the
            // cross-section name alone.
            if (!clLength.HasValue || RoundCalc.RoundRoad(clLength) == 0.0)
            {
                return name;
            }
            // The letter comes from the unrounded sign and the number from the absolute value. For
            // example, -3.5 on a section named A gives A, then L, then 3.5 as formatted by
            // ToStringRoad.
            string side = ((double)clLength < 0.0) ? "L" : "R";
            return name + side + RoundEx.ToStringRoad(Math.Abs((double)clLength), false);
        }

        /// <summary>
        /// 計画道路位置の中心からの幅（左が負）と片勾配（%、中心から点への下りが負）。求まらない値はそのままです。
        /// </summary>
        public static void CalcWidthSlope(StakeoutRoadPointLogic data, ref Distance width, ref Distance slope)
        {
            // Without a plan offset, both ref values are left untouched, so callers keep whatever
            // they passed in.
            if (data == null || data.RoadPlan == null || !data.RoadPlan.OffsetDist.HasValue)
            {
                return;
            }
            width = data.RoadPlan.OffsetDist;
            double w = Math.Abs((double)width);
            Distance centerZ = data.RoadPlan.CenterCoord.Z;
            Distance pointZ = data.RoadPlan.OffsetCoord.Z;
            // Slope is set only when the width is non-zero and both heights exist. For example,
            // centre Z 10.00 and point Z 9.80 at width 4.0 gives (9.80 - 10.00) / 4.0 × 100 = -5
            // %.
            if (w > 0.0 && centerZ.HasValue && pointZ.HasValue)
            {
                slope = (Distance)(((double)pointZ - (double)centerZ) / w * 100.0);
            }
        }
    }
}
