/*
 * Shows the cross section in a CAD view, lets the user tap a line as the slope face, and lists the
 * result rows for it. A tapped line is stored in Logic.BatterRailSelectData.SelectedLine and drawn
 * thick and blue on its own layer with the measured point's icon. The tap then triggers CalcAll,
 * which rebuilds the rows through the detail view's shared helpers. The section comes from Logic
 * when it is user-defined; otherwise it comes from the road plan data for the current index and is
 * written back into Logic. The CAD control is kept on each base draw so later taps can redraw the
 * overlay.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り：横断図でのり面（線分）を選び、実測点との関係を表示します。
    /// </summary>
    public class BatterRailSelectElementView : BaseXSectionCadControlSelectComposedPntMapView
    {
        /// <summary>
        /// Overlay layer. Lines on it are skipped when picking, and it is deleted and recreated on
        /// every overlay redraw.
        /// </summary>
        private const string LayerName = "BatterRail";

        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            Station,
            PrevSection,
            NextSection,
        }

        public BatterRailSelectElementView(BatterRailLogic logic)
            : base(logic.DataCenter, logic.RoadPlanXSectionData)
        {
            Logic = logic;
            XSection = logic.XSection;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.MainMenu_Stakeout_BatterRail;
            LayoutType = LayoutType.Normal;
        }

        private BatterRailLogic Logic { get; set; }
        private CadControl CadControl { get; set; }
        private string SelectedText { get; set; }

        /// <summary>タブの名前</summary>
        public static string TabName
        {
            get { return Properties.Resources.CommonItem_Map; }
        }

        /// <summary>
        /// Station setup is offered only when not in GNSS mode. Previous/next section is offered
        /// only when the section isn't user-defined.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.MainMenu_StationSetup, OptionMenuItem.Station, ref list);
                }
                if (!Logic.IsUserXSection)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_XSectionPrev, OptionMenuItem.PrevSection, ref list);
                    SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_XSectionNext, OptionMenuItem.NextSection, ref list);
                }
                return list;
            }
        }

        /// <summary>
        /// 横断を決めた測定があれば、それを実測にする（まだ実測が無いとき）
        /// </summary>
        public void SetMeasureUserXSection(BaseRawData rawData)
        {
            // Acts only when the reading counts as measured and no 2D measured coordinate exists
            // yet, so an earlier measurement is never replaced.
            if (StakeoutTools.IsMeasured(rawData) && !Logic.BatterRailData.MeasuredCoordinate.IsExist2D())
            {
                Logic.BatterRailData.RawData = RawDataTool.GetNewInstance(rawData);
                Logic.BatterRailData.SetMeasuredCoordinate(DataCenter.GetTargetCoordinate(rawData, false));
            }
        }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // A user-defined section ignores the index; the result is false if Logic holds none.
            if (Logic.IsUserXSection)
            {
                XSection = Logic.XSection;
                return XSection != null;
            }
            XSection xSection = RoadPlanXSectionData.GetViewXSection(DataCenter, data, index, false, null);
            if (xSection == null)
            {
                return false;
            }
            XSection = xSection;
            // Pushing the looked-up section into Logic makes calculations use the section on
            // screen.
            Logic.XSection = xSection;
            return true;
        }

        /// <summary>
        /// のり面と実測点の関係を計算し直して一覧にする
        /// </summary>
        public void CalcAll(XSection xSection)
        {
            if (xSection != null)
            {
                XSection = xSection;
                Logic.XSection = xSection;
            }
            ViewList.Clear();
            List<BaseViewObject> list = ViewList;
            BatterRailSelectDetailView.AddResult(Logic.CalcResult(), ref list);
            BatterRailSelectDetailView.SetBackColor(ViewList, SelectedText);
        }

        public void SetResultItem(object item)
        {
            SelectedText = (item as BaseViewObject)?.TextMain;
        }

        public void SetBackColor(object item)
        {
            BatterRailSelectDetailView.SetBackColor(ViewList, SelectedText);
        }

        /// <summary>
        /// 選んだのり面を消す
        /// </summary>
        public void ClearSelctData()
        {
            // Clearing the line and then recalculating with the current section refreshes the
            // rows.
            Logic.BatterRailSelectData.SelectedLine = null;
            CalcAll(null);
        }

        public bool LogBatterRail()
        {
            return Logic.LogBatterRail(XSection);
        }

        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            // Kept even when the control isn't an XSectionCadControl, so DrawBatterRailInfo can
            // still draw on it.
            CadControl = cadControl;
            XSectionCadControl xsecControl = cadControl as XSectionCadControl;
            if (xsecControl != null && XSection != null)
            {
                // The section is rebuilt from scratch, then the overlay is redrawn from the stored
                // selection.
                xsecControl.DeleteEntityAll();
                xsecControl.SetupData(XSection);
                DrawBatterRailInfo(Logic.BatterRailSelectData.SelectedLine);
            }
        }

        /// <summary>
        /// 選んだのり面と実測点を描く
        /// </summary>
        public void DrawBatterRailInfo(CadLineEntity line)
        {
            // There is nothing to draw on before the first base draw.
            if (CadControl == null)
            {
                return;
            }
            var draw = new CadDraw(CadControl);
            // Deleting and recreating the layer removes the previous highlight and icon.
            draw.DeleteLayer(LayerName);
            draw.CreateLayer(LayerName);
            if (line != null)
            {
                var selected = draw.DrawLine(line.LocationStart, line.LocationEnd, CadDraw.CadDrawColor.Blue, CadEntity.LineStyle.SOLID);
                selected.LineWidth = 3;
            }
            double w, h;
            // The icon appears only when Logic can place the measured coordinate in the section. h
            // goes first and w second, with w negated for river-type sections: w=3, h=10 gives
            // (10,-3) for a river and (10,3) otherwise.
            if (Logic.GetSectionPosition(Logic.BatterRailData.MeasuredCoordinate.Coordinate, out w, out h))
            {
                double direction = XSectionCadControl.IsStructureTypeRiver(XSection) ? -1.0 : 1.0;
                draw.DrawIcon(DrawableType.Targetpo, new Coordinate((Distance)h, (Distance)(direction * w)));
            }
        }

        public override bool OnSetEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            if (entList != null)
            {
                foreach (CadEntity ent in entList)
                {
                    CadLineEntity line = ent as CadLineEntity;
                    // The first line not on the overlay layer wins, so the highlight itself can't
                    // be picked again.
                    if (line != null && line.Layer != LayerName)
                    {
                        Logic.BatterRailSelectData.SelectedLine = line;
                        DrawBatterRailInfo(line);
                        CalcAll(null);
                        return true;
                    }
                }
            }
            return false;
        }

        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            OnSetEntitySelected(entList, me);
        }

        /// <summary>
        /// Removes only the overlay layer; the section drawing stays.
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            if (cadControl != null)
            {
                new CadDraw(cadControl).DeleteLayer(LayerName);
            }
        }
    }
}
