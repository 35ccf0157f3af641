/*
 * Lists the stored cross-section records sorted by cumulative distance and computes a road
 * XSection for each record that lies on the alignment. GetData fills the rows and also keeps the
 * computed sections in XSectionList. That list can be shorter than the rows, because records whose
 * section cannot be computed are left out. Row actions therefore re-read and re-sort the records
 * and match a section by rounded distance, not by position. Delete removes every record at the
 * chosen distance. The static helpers are also used by the edit view and the map view.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// [メニューポップアップ]データ編集_道路_道路XSECZ管理_一覧
    /// </summary>
    public class DataEditXSecRoadXSecManagerListView : BaseRoadPlanListView
    {
        #region Constants

        /// <summary>
        /// The popup shows Map, EditXSec, Delete in that order, but the values are Map 0, Delete 1,
        /// EditXSec 2, so items are identified by value rather than position.
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// マップ
            /// </summary>
            Map,
            /// <summary>
            /// 削除
            /// </summary>
            Delete,

            /// <summary>
            /// XSEC編集する
            /// </summary>
            EditXSec
        }

        #endregion

        #region Constructors  

        public DataEditXSecRoadXSecManagerListView(DataCenter dataCenter, BaseLogicData data) : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.RoadManagerXSection_Select;
        }

        #endregion

        #region Properties

        private List<XSection> XSectionList { get; set; }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> dataList = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.DataEditXSecWidth_MenuItemDrawing, PopupMenuItem.Map, ref dataList);
                SelectItemData.AddMenuItem(Properties.Resources.DataEditXSecWidth_MenuItemEditXSection, PopupMenuItem.EditXSec, ref dataList);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref dataList);

                return dataList;
            }
        }

        /// <summary>
        /// Reads the section stored by GetXSecData in the logic data; null until a row has been
        /// chosen.
        /// </summary>
        public XSection XSection
        {
            get
            {
                DataEditXSecionData data = LogicData as DataEditXSecionData;
                if (data != null && data.SelectedRoadData != null)
                {
                    return data.SelectedRoadData.UserXSection;
                }

                return null;
            }
        }

        #endregion

        #region Methods

        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            var dataEdit = DataEditXSecionData.GetInstance(data);
            if (dataEdit != null && viewList != null)
            {
                viewList.Clear();
                List<XSection> xSectionList = new List<XSection>();
                // Fresh lists are passed in because GetDataMain appends to a list it is given
                // rather than clearing it.
                bool ownRet = SetViewXSectionListFromControl(DataCenter, ref viewList, ref xSectionList);
                XSectionList = xSectionList;
                return ownRet;
            }

            return false;
        }

        private static bool SetViewXSectionListFromControl(DataCenter dataCenter, ref List<BaseViewObject> viewList, ref List<XSection> xSectionList)
        {
            if (dataCenter != null && viewList != null)
            {
                List<XRadialMeasurePnts> listPnts = null;

                // The rows follow listPnts, so every record gets a row even when its section could
                // not be computed.
                GetDataMain(dataCenter, ref listPnts, ref xSectionList);
                if (listPnts != null)
                {

                    viewList.Clear();

                    foreach (var item in listPnts)
                    {
                        viewList.Add(AddListMain(item));
                    }

                    return true;
                }
            }

            return false;
        }

        private static ViewDetail AddListMain(XRadialMeasurePnts xRadialMeasurePnts)
        {
            if (xRadialMeasurePnts != null)
            {
                ViewDetail ret = new ViewDetail
                {
                    IsGoneImageLeftList = false,
                    TextMain = xRadialMeasurePnts.Name
                };
                // Attaching the record lets a row be traced back to its stored data.
                ret.SetData(xRadialMeasurePnts, string.Empty);

                string angle = AppResources.ToString(xRadialMeasurePnts.CumulativeDist);
                // The subtitle reads as the cumulative label, a colon, and the formatted distance.
                ret.TextSub = string.Format("{0}:{1}", Properties.Resources.CommonRoad_Cumulative, angle);

                ret.ViewControlType = ViewControlType.ListView;
                ret.Image = AppResources.GetImage(DrawableType.ChangedPoint);
                ret.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);

                return ret;
            }

            return null;
        }

        internal static List<XSection> GetXSectionListFromControl(DataCenter dataCenter)
        {
            List<XRadialMeasurePnts> listPnts = null;
            List<XSection> listXSection = null;

            GetDataMain(dataCenter, ref listPnts, ref listXSection);

            return listXSection;
        }

        /// <summary>
        /// Returns true whenever the database list is non-null, even if no section could be
        /// computed. The list is sorted in place, so callers see the records in distance order.
        /// </summary>
        private static bool GetDataMain(DataCenter dataCenter, ref List<XRadialMeasurePnts> listPnts, ref List<XSection> listXSection)
        {
            if (dataCenter != null)
            {
                listPnts = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(dataCenter);
                if (listPnts != null)
                {
                    listPnts.Sort((x, y) =>
                    {
                        return SortCumulativeDist(x, y);
                    });

                    if (listXSection == null)
                    {
                        listXSection = new List<XSection>();
                    }

                    foreach (var item in listPnts)
                    {
                        // A null section is skipped, which is why listXSection may hold fewer
                        // entries than listPnts.
                        XSection xSection = CalcXSection(dataCenter, item.CumulativeDist);
                        if (xSection != null)
                        {
                            listXSection.Add(xSection);
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        private static int SortCumulativeDist(XRadialMeasurePnts x, XRadialMeasurePnts y)
        {
            return RoundCalc.Compare(x.CumulativeDist, y.CumulativeDist);
        }

        internal static XSection CalcXSection(DataCenter dataCenter, Distance cumulativeDist)
        {
            List<DbPVIPnt> pviPoints = null;

            // Grade points are used only when a vertical alignment with a non-zero ID exists;
            // otherwise null is passed and no vertical profile is applied.
            if (dataCenter.Vertical.VerticalID != 0)
            {
                pviPoints = dataCenter.PVIPntList;
            }

            var coordCtrlList = dataCenter.CoordinateControlList;

            // Without GM entries no coordinate can be computed, so every distance yields null.
            if (coordCtrlList.ListGM == null || coordCtrlList.ListGM.Count == 0)
            {
                return null;
            }

            RoadPositionInfo roadPosition = RoadCalculator.CalcCoordinate(cumulativeDist,
                                                                                 0, coordCtrlList.ListEM,
                                                                                 coordCtrlList.ListGM, pviPoints, dataCenter.AlignmentValid, false);
            if (roadPosition != null)
            {
                // The as-built result only acts as a gate here; a null result means no section is
                // built.
                if (RoadCalc.CalcAsBuilt(dataCenter, roadPosition.CenterCoord) != null)
                {
                    XSection xSection = new XSection();

                    // A blank XSection is filled for this distance using the data center's section
                    // type.
                    XSectionControlEx.CalcXSection(dataCenter, cumulativeDist, xSection, dataCenter.XSectType);

                    return xSection;
                }
            }

            return null;
        }

        /// <summary>
        /// Stores the chosen row's section in the logic data, where the XSection property and later
        /// views read it.
        /// </summary>
        public void GetXSecData(int index)
        {
            var data = LogicData as DataEditXSecionData;
            XSection xSection = FindXSectionForRow(index);
            if (xSection != null && data != null)
            {
                data.SelectedRoadData = GetXSecRoadData(DataCenter, xSection);
            }
        }


        public async Task<bool> Delete(int index)
        {
            XSection xSection = FindXSectionForRow(index);
            if (xSection != null)
            {
                var ret = await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, xSection.Name));
                if (ret)
                {
                    var xRadialMeasurePntsList = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(DataCenter);
                    if (xRadialMeasurePntsList != null)
                    {
                        // All records whose rounded distance equals the section's are removed, so
                        // one row's delete can remove several records.
                        var xRadialMeasurePntsTarget = xRadialMeasurePntsList.FindAll(input => RoundCalc.Compare(input.CumulativeDist, xSection.CumulativDist) == 0);
                        if (xRadialMeasurePntsTarget != null)
                        {
                            foreach (var item in xRadialMeasurePntsTarget)
                            {
                                XRadialMeasureControl.DeleteFromDBXRadialMeasurePnts(DataCenter, item.XRadialMeasurePntsID);
                            }
                        }
                        // True is returned once the list is read, even if no record matched; false
                        // means the user declined, the row had no section, or the list could not
                        // be read.
                        return true;
                    }
                }
            }

            return false;
        }

        private XSection FindXSectionForRow(int index)
        {
            var listPnts = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(DataCenter);
            // The bounds check uses the record count, which matches the row count, not
            // XSectionList's count.
            if (listPnts == null || XSectionList == null || index < 0 || index >= listPnts.Count)
            {
                return null;
            }
            // Sorting the same way as GetDataMain makes index refer to the row as displayed.
            listPnts.Sort(SortCumulativeDist);
            XRadialMeasurePnts pnts = listPnts[index];
            // Returns null when the record's section could not be computed, since XSectionList has
            // no entry for it.
            return XSectionList.Find(x => RoundCalc.Compare(x.CumulativDist, pnts.CumulativeDist) == 0);
        }

        public bool ReInitializeListView()
        {
            List<BaseViewObject> viewList = ViewList;
            // GetData clears and refills the current list in place before it is assigned back.
            if (GetData(LogicData, ref viewList))
            {
                ViewList = viewList;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the section in new road data flagged as a user-chosen section; null if either
        /// argument is null.
        /// </summary>
        internal static XSecRoadData GetXSecRoadData(DataCenter dataCenter, XSection xSection)
        {
            if (dataCenter != null && xSection != null)
            {
                XSecRoadData ret = new XSecRoadData(dataCenter);

                ret.UserXSection = new XSection();
                ret.UserXSection = xSection;
                ret.IsUserXSection = true;

                return ret;
            }
            return null;
        }

        #endregion
    }
}
