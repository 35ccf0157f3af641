/*
 * Lets the user limit an export to chosen stations. A station is offered when it has raw data and
 * at least one of its TS raw records points at an instrument coordinate that is not a resection
 * point. Offered stations are sorted by setup date, newest first. OnInitialzeView reloads
 * StationItems from the database and shows them as check rows in ViewList; the toggle and
 * ChangeCheckedState redraw them. DoWork copies the checked station IDs into the shared
 * Export_Filter and saves the toggle state, and InitializeFilter works out the same ID list
 * without a view.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using DrawingColor = System.Drawing.Color;

namespace ObveDex.Mobile.DataExchange
{
    public class DataExchangeExportFilterStationView : BaseView
    {
        /// <summary>
        /// One selectable station with its display name and check state; the same instance is
        /// referenced by StationItems and by its row's SelectItemData.
        /// </summary>
        private class StationItem
        {
            private StationItem()
            {
                DbStation = null;
                Checked = false;
            }

            /// <summary>
            /// GetStationName fills the name through a ref string that starts empty. An empty
            /// result later makes the row show the resection caption instead of a station name.
            /// </summary>
            public StationItem(DBConnection dBConnection, DbStation station, bool check)
            {
                string name = string.Empty;
                DataEditBasicMeasureStationData.GetStationName(dBConnection, station, ref name);
                StationName = name;

                DbStation = station;
                Checked = check;
            }

            public DbStation DbStation { get; private set; }
            public string StationName { get; private set; }
            public bool Checked { get; set; }
        }

        /// <summary>
        /// Only the header rows are built here; the station rows are loaded by OnInitialzeView.
        /// </summary>
        public DataExchangeExportFilterStationView(DataCenter dataCenter, DataExchangeParam.Export_Filter filter)
        {
            DataCenter = dataCenter;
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
            groupdesc.TextMain = Resources.CommonCaption_Instrument;
            groupdesc.ViewControlSize = ViewControlSize.Small;
            groupdesc.BackColor = DrawingColor.LightGray;
            groupdesc.BackColor = DrawingColor.LightGray;
            ViewListTop.Add(groupdesc);
        }

        /// <summary>
        /// Redraws every station row with Enabled set to the new toggle value and calls Invalidate
        /// only when SelectItemData reports a change. When StationItems is null, the rows stay as
        /// they are.
        /// </summary>
        private void ViewFilter_SelectedChanged(object sender, EventArgs e)
        {
            ViewBool item = sender as ViewBool;
            if (item != null)
            {
                List<BaseViewObject> viewList = ViewList;
                AddRange(StationItems, item.Item, ref viewList);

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

        private DataCenter DataCenter { get; set; }
        private DataExchangeParam.Export_Filter ExportFilter { get; set; }
        private List<StationItem> StationItems { get; set; }

        public ViewBool ViewFilter { get; private set; }

        public static string TabName
        {
            get
            {
                return Resources.CommonCaption_Instrument;
            }
        }


        /// <summary>
        /// Every StationItem is created checked, so StationIDs receives the ID of every offered
        /// station whatever the stored IsFilterStation flag says. It is an empty list when no
        /// station is offered.
        /// </summary>
        public static void InitializeFilter(DataCenter dataCenter, ref DataExchangeParam.Export_Filter filter)
        {
            // Prm
            DataExchangeExportFilterPrmIO filterPrm = new DataExchangeExportFilterPrmIO();
            filterPrm.Read();

            List<StationItem> dateTimeItems = GetStationItemList(dataCenter.DBConnection);

            List<BaseViewObject> viewList = new List<BaseViewObject>();
            AddRange(dateTimeItems, filterPrm.IsFilterStation, ref viewList);

            List<int> stationIdList = new List<int>();
            if (dateTimeItems != null)
            {
                foreach (var item in dateTimeItems)
                {
                    if (item.Checked)
                    {
                        stationIdList.Add(item.DbStation.StationID);
                    }
                }
            }
            filter.StationIDs = stationIdList;
        }

        #region IView
        /// <summary>
        /// Nothing here guards rows that already exist: each call reloads StationItems from the
        /// database and replaces the earlier items, so every check mark goes back to checked.
        /// </summary>
        public override void OnInitialzeView()
        {
            DataExchangeExportFilterPrmIO filterPrm = new DataExchangeExportFilterPrmIO();
            filterPrm.Read();
            ViewFilter.Item = filterPrm.IsFilterStation;

            StationItems = GetStationItemList(DataCenter.DBConnection);

            List<BaseViewObject> viewList = ViewList;
            AddRange(StationItems, ViewFilter.Item, ref viewList);
        }
        #endregion

        /// <summary>
        /// Fetches TS raw records and stations once each, with a null search string, then matches
        /// them in memory station by station. Resection coordinates are removed first so they never
        /// make a station eligible. When coordList is null, FindAndAddItem skips every station and
        /// the result is null.
        /// </summary>
        private static List<StationItem> GetStationItemList(DBConnection dbConnection)
        {
            List<StationItem> ret = null;

            if(dbConnection != null){
                List<DbCoordinate> coordList = DbCoordinate.SearchDbByCodeAndType(dbConnection, string.Empty, DbCoordinate.DbCoordinateFlags.Instrument);
                if (coordList != null)
                {
                    coordList.RemoveAll(coordinate => (coordinate.PointType & DbCoordinate.PointTypeFlags.ResectionPoint) != 0);
                }

                List<DbTSRawData> tsRaws = DbTSRawData.SearchDB(dbConnection, (string)null);
                List<DbStation> stations = DbStation.SearchDB(dbConnection, (string)null);

                if (stations != null)
                {
                    foreach (var station in stations)
                    {
                        FindAndAddItem(dbConnection, station, coordList, tsRaws, ref ret);
                    }

                }
                // Sort!
                if (ret != null)
                {
                    // Sorting reads SetupDate.Value, so every offered station needs a setup date.
                    ret.Sort(delegate(StationItem a, StationItem b)
                        {
                            return Compare(a.DbStation.SetupDate, b.DbStation.SetupDate);
                        });
                }
            }

            return ret;
        }

        /// <summary>
        /// Sorts by setup date, newest first: a positive b minus a gives 1, so the earlier a goes
        /// after b. For example, a on 1 June and b on 4 June differ by +3 days and give 1. Both
        /// arguments need values, because Nullable.Value throws InvalidOperationException when
        /// empty.
        /// </summary>
        private static int Compare(DateTime? a, DateTime? b)
        {
            int ret = -1;

            var timeSpanSec = (b.Value - a.Value);
            if (timeSpanSec.TotalSeconds > 0)
            {
                ret = 1;
            }
            else if (timeSpanSec.TotalSeconds == 0)
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Adds the station once, checked, when it passes the guard (no null inputs and
        /// CountRawData above zero) and at least one of its TS raw records has a CoordID found in
        /// coordList. For example, a station with three TS records, two on kept coordinates and one
        /// on a removed resection point, yields one item. resultCoordinates only records that a
        /// match occurred.
        /// </summary>
        private static void FindAndAddItem(DBConnection dbConnection, DbStation station, List<DbCoordinate> coordList, List<DbTSRawData> tsRawList, ref List<StationItem> listDateTime)
        {
            if (station != null && coordList != null && tsRawList != null && station.CountRawData(dbConnection) > 0)
            {
                List<DbCoordinate> resultCoordinates = null;
                // List.FindAll returns an empty list rather than null when nothing matches, so a
                // station with no TS records simply finds no coordinates.
                List<DbTSRawData> tsRawItems = tsRawList.FindAll(delegate(DbTSRawData input)
                         {
                             return input.StationID == station.StationID;
                         });
                if (tsRawItems != null)
                {
                    foreach (var tsRawItem in tsRawItems)
                    {
                        DbCoordinate coord = coordList.Find(delegate(DbCoordinate input)
                               {
                                   return input.CoordID == tsRawItem.CoordID;
                               });
                        if (coord != null)
                        {
                            if (resultCoordinates == null)
                            {
                                resultCoordinates = new List<DbCoordinate>();
                            }
                            resultCoordinates.Add(coord);
                        }
                    }
                }

                if (resultCoordinates != null)
                {
                    StationItem item = new StationItem(dbConnection, station, true);
                    if (listDateTime == null)
                    {
                        listDateTime = new List<StationItem>();
                    }
                    listDateTime.Add(item);
                }

            }
        }
        private static void AddRange(List<StationItem> stationItems, bool isFilter, ref List<BaseViewObject> viewList)
        {
            AddRangeMain(stationItems, isFilter, ref viewList);
        }

        /// <summary>
        /// Returns false without touching viewList when the item list is null. Otherwise it clears
        /// viewList, or creates it when null, and adds one row per station in list order.
        /// </summary>
        private static bool AddRangeMain(List<StationItem> listDateTime, bool isEnabled, ref List<BaseViewObject> viewList)
        {
            if (listDateTime != null)
            {
                if (viewList != null)
                {
                    viewList.Clear();
                }
                else
                {
                    viewList = new List<BaseViewObject>();
                }

                if (listDateTime != null)
                {
                    foreach (var item in listDateTime)
                    {
                        // Filter Checked.
                        ViewObject viewItem = new ViewObject();
                        viewItem.ViewControlType = ViewControlType.ListView;
                        // The row carries the StationItem for ChangeCheckedState and shows the
                        // setup date as a local short date, so SetupDate needs a value here as
                        // well.
                        viewItem.SelectItemData = new SelectItemData(item, item.DbStation.SetupDate.Value.ToLocalTime().ToShortDateString());
                        viewItem.TextMain = item.DbStation.SetupDate.Value.ToLocalTime().ToShortDateString();
                        // The second line of text is the known-point caption, the station-name
                        // caption, a colon and the name; a station with no name shows only the
                        // resection caption.
                        string textSub = string.Empty;
                        if (!string.IsNullOrEmpty(item.StationName))
                        {
                            textSub = string.Format("{0} {1}:{2}", Resources.StationSubMenu_KnowPoint, Resources.StationDetail_StationName, item.StationName);
                        }
                        else
                        {
                            textSub = string.Format("{0}", Resources.StationSubMenu_Resection);
                        }
                        viewItem.TextSub = textSub;
                        viewItem.Image = item.Checked ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);

                        // While the filter is off, rows are shown disabled rather than hidden.
                        viewItem.Enabled = isEnabled;

                        viewList.Add(viewItem);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Flips the station behind the tapped row and redraws all rows enabled. Returns false when
        /// the row is null, StationItems is null, or the row's data is not a StationItem.
        /// </summary>
        public bool ChangeCheckedState(ViewObject item)
        {
            if (item != null)
            {
                if (StationItems != null)
                {
                    StationItem stationItem = item.SelectItemData.Data as StationItem;
                    if (stationItem != null)
                    {
                        stationItem.Checked = !stationItem.Checked;
                        List<BaseViewObject> viewList = ViewList;
                        AddRangeMain(StationItems, true, ref viewList);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// With the toggle on, StationIDs gets the IDs of checked stations in setup-date order,
        /// which may be an empty list; with the toggle off, StationIDs is null.
        /// </summary>
        public bool DoWork()
        {
            if (ViewFilter.Item)
            {
                List<int> stationIdList = new List<int>();
                if (StationItems != null)
                {
                    foreach (var item in StationItems)
                    {
                        if (item.Checked)
                        {
                            stationIdList.Add(item.DbStation.StationID);
                        }
                    }
                }
                ExportFilter.StationIDs = stationIdList;
            }
            else
            {
                ExportFilter.StationIDs = null;
            }

            // The stored settings are read before IsFilterStation is set, then written back with
            // the Station type.
            DataExchangeExportFilterPrmIO filterPrm = new DataExchangeExportFilterPrmIO();
            filterPrm.Read();
            filterPrm.IsFilterStation = ViewFilter.Item;
            filterPrm.Write(DataExchangeExportFilterPrmIO.Type.Station);

            return true;
        }
    }
}
