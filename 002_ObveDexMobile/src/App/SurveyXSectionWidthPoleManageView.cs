/*
 * Provides the cross-section width survey screen that shows either pole management or measure
 * settings. The mode depends on the base view's PoleMode. The screen draws the section's measured
 * points on an XSectionCadControl through XSecCadDrawTool. It reads the previous point's ID and
 * name from the shared XSecCadDrawTool.XSecWidthCadDraw. When the constructor flag asks for it,
 * the screen also offers three option-menu entries.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;


namespace ObveDex.Mobile.App
{
	public class SurveyXSectionWidthPoleManageView : BaseXSecWidthMapView
	{
        /// <summary>
        /// PoleLine has the same value as Pole, and Return has the same value as Next, so a handler
        /// comparing values cannot tell either pair apart.
        /// </summary>
        public enum OptionMenuItem
        {
            Next,
            StationSetup,
            Pole,
            PoleLine = Pole,
            Return = Next,
        }
        public SurveyXSectionWidthPoleManageView(DataCenter dataCenter, BaseLogicData data, bool flag, bool addOptionMenu)
            : base(dataCenter, data, flag)
        {
            // Decides whether OptionMenuDatas returns the three entries or null.
            AddOptionMenu = addOptionMenu;
        }
        #region プロパティ
        private bool AddOptionMenu { get; set; }
        #endregion

        public override void OnInitialzeView()
        {
            base.OnInitialzeView();

            ViewTitle = PoleMode ? Resources.SurveyXSectionWidth_PoleManage : Resources.SurveyXSectionWidth_MeasureSettings;

            if (GetInstance(LogicData) is XSecWidthData xSecData)
            {
                AddTopItem(Resources.CommonRoad_XSectionName, xSecData.XMeasurePnts.Name);
            }
        }
        /// <summary>
        /// Returns null both for null input and for logic data of any other type, so callers only
        /// need one null check.
        /// </summary>
        private static XSecWidthData GetInstance(BaseLogicData input)
        {
            if (input == null) { return null; }

            if (input is XSecWidthData xSecData) { return xSecData; }

            return null;
        }
        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            try
            {
                var cadCtrl = cadControl as XSectionCadControl;

                var data = GetInstance(LogicData);
                var xSectionPnts = data.XMeasurePnts;

                // Both checks return before CadControl is assigned, so a failed draw leaves the
                // earlier control in place; any exception is shown through MesBox and not
                // rethrown.
                if (xSectionPnts == null) { return; }
                if (cadCtrl == null) { return; }

                CadControl = cadControl;

                XSecCadDrawTool.DrawElement(DataCenter, xSectionPnts, ref cadCtrl);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // Always reports false and never adds to viewList.
            return false;
        }
        #region CAD図面描画処理

        /// <summary>
        /// Reads the drawer held by XSecCadDrawTool, so the value changes after each draw.
        /// </summary>
        public int PrevPointID { get { return XSecCadDrawTool.XSecWidthCadDraw.PrevPointID; } }

        /// <summary>
        /// 新しいポールを付ける点（最後に計測した点）の名称
        /// </summary>
        public string GetPointName()
        {
            XSecWidthCadDraw draw = XSecCadDrawTool.XSecWidthCadDraw;
            if (draw == null) { return string.Empty; }

            // Builds edit data over every record the drawer holds, then formats the name of the
            // point with PrevPointID; with no drawer the name is empty.
            var editData = new XSecWidthEditData(DataCenter);
            editData.Initialize(draw.ListAllData);
            return editData.ToStringFW(draw.PrevPointID);
        }


        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                if (AddOptionMenu)
                {
                    var result = new List<SelectItemData>();

                    SelectItemData.AddMenuItem(Resources.SurveyXSectionWidth_StationNextXSection, OptionMenuItem.Next, ref result);
                    SelectItemData.AddMenuItem(Resources.SurveyXSectionWidth_StationChange, OptionMenuItem.StationSetup, ref result);
                    SelectItemData.AddMenuItem(Resources.SurveyXSectionWidth_PoleManage, OptionMenuItem.Pole, ref result);

                    return result;
                }

                // When AddOptionMenu is false the view offers no option menu at all.
                return null;
            }
        }
        #endregion
    }
}
