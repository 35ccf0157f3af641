using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using DrawingColor = System.Drawing.Color;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// Screen listing the point attributes (BM, CC, CP, SS, EM, UDF and their GNSS kinds); each
    /// can be ticked on or off for export.
    /// </summary>
    public class DataExchangeExportFilterAttributeView : BaseView
    {
        public DataExchangeExportFilterAttributeView(DataCenter dataCenter, DataExchangeParam.Export_Filter filter)
        {
            ExportFilter = filter;
            Initialize();
        }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            ViewListTopBackColor = DrawingColor.Empty;
            ViewListTop = new List<BaseViewObject>();

            ViewTitle = Resources.DataExchangeExportTitle;

            LayoutType = LayoutType.Normal;

            ViewFilter = new ViewBool();
            ViewFilter.TextMain = Resources.DataExchangeExport_Filter;
            ViewFilter.SelectedChanged += ViewFilter_SelectedChanged;
            ViewListTop.Add(ViewFilter);

            ViewDetail groupdesc = new ViewDetail();
            groupdesc.TextMain = Resources.DataExchangeExport_Attribute;
            groupdesc.ViewControlSize = ViewControlSize.Small;
            groupdesc.BackColor = DrawingColor.LightGray;
            ViewListTop.Add(groupdesc);

            // The labels and the rows shown follow the coordinate list's attribute screen: the
            // GNSS control points only with the GNSS ledger package, the GNSS measured points only
            // when both TS and GNSS are installed.
            bool isLedger = AppPackageTool.CheckPackage(AppPackage.GNSS_Ledger);
            bool isTSAndGNSS = AppPackageTool.CheckPackage(AppPackage.TSBasic) && AppPackageTool.CheckPackage(AppPackage.GNSSBasic);

            ViewUseCP = AddItem(isLedger ? Resources.CommonCoordType_CP_DesignData : Resources.CommonCoordType_CP, true);
            ViewUseCP_GNSS = AddItem(Resources.CommonCoordType_CP_GNSS, isLedger);
            ViewUseBM = AddItem(Resources.CommonCoordType_BM, true);
            ViewUseSS = AddItem(isTSAndGNSS ? Resources.CommonCoordType_SS_TS : Resources.CommonCoordType_SS, true);
            ViewUseSS_GNSS = AddItem(Resources.CommonCoordType_SS_GNSS, isTSAndGNSS);
            ViewUseCC = AddItem(Resources.CommonCoordType_CC, true);
            ViewUseEM = AddItem(Resources.CommonCoordType_EM, true);
            ViewUseUDF = AddItem(Resources.CommonCoordType_UDF, true);
        }

        /// <summary>
        /// Every attribute starts ticked, as every day and station does on the other tabs.
        /// </summary>
        private ViewBool AddItem(string text, bool visible)
        {
            ViewBool item = new ViewBool(true);
            item.TextMain = text;
            item.Visible = visible;
            ViewList.Add(item);
            return item;
        }

        private void ViewFilter_SelectedChanged(object sender, EventArgs e)
        {
            ViewBool item = sender as ViewBool;
            if (item != null)
            {
                SetEnabled(item.Item);

                // Invalidate is raised only when the switch value really changed.
                if (!item.SelectItemData.IsSame)
                {
                    if (Invalidate != null)
                    {
                        Invalidate();
                    }
                }
            }
        }

        public Action Invalidate;

        private DataExchangeParam.Export_Filter ExportFilter { get; set; }

        public ViewBool ViewFilter { get; private set; }
        public ViewBool ViewUseBM { get; private set; }
        public ViewBool ViewUseCC { get; private set; }
        public ViewBool ViewUseUDF { get; private set; }
        public ViewBool ViewUseCP { get; private set; }
        public ViewBool ViewUseCP_GNSS { get; private set; }
        public ViewBool ViewUseEM { get; private set; }
        public ViewBool ViewUseSS { get; private set; }
        public ViewBool ViewUseSS_GNSS { get; private set; }

        public static string TabName
        {
            get
            {
                return Resources.DataExchangeExport_Attribute;
            }
        }

        /// <summary>
        /// Builds the filter without the screen: every attribute is taken.
        /// </summary>
        public static void InitializeFilter(ref DataExchangeParam.Export_Filter filter)
        {
            filter.Attribs = new DataExchangeParam.Export_Filter.Attrib
            {
                IsBM = true,
                IsCC = true,
                IsUDF = true,
                IsCP = true,
                IsCP_GNSS = true,
                IsEM = true,
                IsSS = true,
                IsSS_GNSS = true,
            };
        }

        #region IView
        public override void OnInitialzeView()
        {
            DataExchangeExportFilterPrmIO filterPrm = new DataExchangeExportFilterPrmIO();
            filterPrm.Read();
            ViewFilter.Item = filterPrm.IsFilterAttribute;

            SetEnabled(ViewFilter.Item);
        }
        #endregion

        private void SetEnabled(bool isEnabled)
        {
            foreach (BaseViewObject item in ViewList)
            {
                item.Enabled = isEnabled;
            }
        }

        /// <summary>
        /// Writes the ticked attributes when filtering is on, or null meaning no attribute filter
        /// when it is off, then saves only the switch state. A hidden GNSS row follows its TS row,
        /// so without those packages the GNSS kinds go with the plain ones.
        /// </summary>
        public bool DoWork()
        {
            if (ViewFilter.Item)
            {
                ExportFilter.Attribs = new DataExchangeParam.Export_Filter.Attrib
                {
                    IsBM = ViewUseBM.Item,
                    IsCC = ViewUseCC.Item,
                    IsUDF = ViewUseUDF.Item,
                    IsCP = ViewUseCP.Item,
                    IsCP_GNSS = ViewUseCP_GNSS.Visible ? ViewUseCP_GNSS.Item : ViewUseCP.Item,
                    IsEM = ViewUseEM.Item,
                    IsSS = ViewUseSS.Item,
                    IsSS_GNSS = ViewUseSS_GNSS.Visible ? ViewUseSS_GNSS.Item : ViewUseSS.Item,
                };
            }
            else
            {
                ExportFilter.Attribs = null;
            }

            DataExchangeExportFilterPrmIO filterPrm = new DataExchangeExportFilterPrmIO();
            // Reads first so that the other saved settings are written back unchanged.
            filterPrm.Read();
            filterPrm.IsFilterAttribute = ViewFilter.Item;
            filterPrm.Write(DataExchangeExportFilterPrmIO.Type.Attribute);

            return true;
        }
    }
}
