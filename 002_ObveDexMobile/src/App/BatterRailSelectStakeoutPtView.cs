/*
 * Settings screen that turns a horizontal distance from the start of the chosen slope line into
 * the stakeout point. The constructor builds two rows: a help message, and a distance input
 * limited to 0–999.99 that is saved under a stack path. DoWork checks the input, asks
 * BatterRailLogic.CalcSlopePoint for the point and checks it against the current station. Only
 * then does it store the point in BatterRailData.StakeoutCoordinate and save the input. The CAD
 * view only displays the cross section; taps select nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り：選んだのり面の上で、始点から水平に離れた杭打ち点を決めます。
    /// </summary>
    public class BatterRailSelectStakeoutPtView : BaseXSectionCadControlSelectComposedPntMapView
    {
        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            Station,
        }

        public BatterRailSelectStakeoutPtView(BatterRailLogic logic)
            : base(logic.DataCenter, null)
        {
            Logic = logic;
            XSection = logic.XSection;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.CommonTitle_StakeoutPointSelect;
            LayoutType = LayoutType.Setting;
            ViewHelpMessage = new ViewDetail(Properties.Resources.BatterRailSelectStakeoutPtHelpMessage, string.Empty);
            ViewList.Add(ViewHelpMessage);
            ViewHorizontalOffset = new ViewDistance();
            ViewHorizontalOffset.TextMain = Properties.Resources.BatterRailLabel_HorizontalStartPoint;
            ViewHorizontalOffset.Min = (Distance)0.0;
            ViewHorizontalOffset.Max = (Distance)999.99;
            ViewHorizontalOffset.Item = (Distance)0.0;
            ViewHorizontalOffset.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The stack entry under this path is what WriteStack updates after a successful
            // DoWork.
            ViewHorizontalOffset.StackPath = StackTool.GetStackPath(null, @"BatterRail\HorizontalOffset");
            ViewList.Add(ViewHorizontalOffset);
        }

        private BatterRailLogic Logic { get; set; }

        public ViewDetail ViewHelpMessage { get; private set; }
        public ViewDistance ViewHorizontalOffset { get; private set; }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.MainMenu_StationSetup, OptionMenuItem.Station, ref list);
                }
                return list;
            }
        }

        /// <summary>
        /// 杭打ち点を求めて丁張りのデータに入れる
        /// </summary>
        public bool DoWork()
        {
            // An empty input warns and stops before any calculation.
            if (!ViewHorizontalOffset.Item.HasValue)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }
            SurveyCoordinate point = Logic.CalcSlopePoint(ViewHorizontalOffset.Item);
            if (point == null)
            {
                // A null point means the logic couldn't place the offset on the slope.
                // StakeoutCoordinate stays as it was.
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return false;
            }
            // If the station check fails, false is returned without another warning here, and
            // StakeoutCoordinate is not changed.
            if (!StakeoutTools.CheckSelectCoord(point, DataCenter.CurrentStation))
            {
                return false;
            }
            Logic.BatterRailData.StakeoutCoordinate = point;
            // The input is saved only after the point has been accepted.
            ViewHorizontalOffset.WriteStack();
            return true;
        }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // There is no per-index lookup; the view has data only if a section was given at
            // construction.
            return XSection != null;
        }

        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            XSectionCadControl xsecControl = cadControl as XSectionCadControl;
            if (xsecControl != null && XSection != null)
            {
                xsecControl.DeleteEntityAll();
                xsecControl.SetupData(XSection);
            }
        }

        /// <summary>
        /// Always false, so taps on the drawing select nothing on this screen.
        /// </summary>
        public override bool OnSetEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            return false;
        }

        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            OnSetEntitySelected(entList, me);
        }

        /// <summary>
        /// Unlike the element view, this removes the whole section setup from the control, not just
        /// one layer.
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            XSectionCadControl xsecControl = cadControl as XSectionCadControl;
            if (xsecControl != null)
            {
                xsecControl.DeleteSetupData();
            }
        }
    }
}
