/*
 * Shows the drawing of one road cross-section, picked by the inherited Index. OnInitialzeView
 * first builds XSectionList through the list view's static helper and only then runs base
 * initialization, so GetData and drawing can find the section. OnCadControlDrawBase stores the
 * control it receives in CadControl, which the base class uses for selection, toasts and redraw
 * after delete. The constructor passes false for pole mode, so line selection is ignored in this
 * view.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// [メニュー]データ編集_道路_道路XSECZ管理_編集_測量点
    /// </summary>
    public class DataEditXSecRoadXSecMapView : BaseXSecRoadMapView
    {
        #region Constructors  

        public DataEditXSecRoadXSecMapView(DataCenter dataCenter, RoadPlanXSectionData roadPlanXSectionData, XSecRoadData xSecRoadData) : base(dataCenter, roadPlanXSectionData, xSecRoadData.GetXSection(), false)
        {
        }

        #endregion

        #region Properties

        private List<XSection> XSectionList { get; set; }

        #endregion

        #region Methods

        public override void OnInitialzeView()
        {
            try
            {
                // This must run before the base call, because GetData and drawing read
                // XSectionList by index.
                XSectionList = DataEditXSecRoadXSecManagerListView.GetXSectionListFromControl(DataCenter);

                base.OnInitialzeView();
            }

            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The title is updated only when viewList is non-null, but a found section returns true
        /// either way.
        /// </summary>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            XSection xSection = Util.Find(XSectionList, index);
            if (xSection != null)
            {
                if (viewList != null)
                {
                    ViewTopitemName.TextData = xSection.Name;
                }

                return true;
            }

            return false;
        }

        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            try
            {
                // Storing the control here is what gives the base class's selection, toast and
                // delete methods a control to use.
                CadControl = cadControl;

                DrawElement(CadControl,XSecCadDrawTool, XSectionList, Index);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }

        /// <summary>
        /// Returns true only when a section exists at the index, the control is non-null and the
        /// draw tool reports success.
        /// </summary>
        private static bool DrawElement(CadControl cadControl, XSecRoadCadDrawTool xSecCadDrawTool, List<XSection> xSectionList, int index)
        {
            XSection xSection = Util.Find(xSectionList, index);
            if (xSection != null)
            {
                if (cadControl != null)
                {
                    if (xSecCadDrawTool.DrawElement(xSection, cadControl))
                    {
                        // 描画に成功
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Draws on the control passed in.
        /// </summary>
        public bool DrawElement(int index,ref XSectionCadControl roadCadControl)
        {
            // Unlike OnCadControlDrawBase, this does not update the CadControl property, so
            // base-class selection and deletion keep using the control stored earlier.
            return DrawElement(roadCadControl, XSecCadDrawTool, XSectionList, index);
        }
        #endregion
    }
}
