/*
 * Lets the user limit an export to chosen measurement days. Days come from the first TS raw
 * record, or else the first GPS raw record, of each instrument coordinate that is not a resection
 * point. Readings are merged by local calendar date and sorted newest first. OnInitialzeView loads
 * the days into DateTimeItems and shows them as check rows in ViewList. The toggle in ViewListTop
 * and ChangeCheckedState redraw those rows, and DoWork copies the checked days into the shared
 * Export_Filter and saves the toggle state; InitializeFilter fills a filter the same way without
 * showing a view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using DrawingColor = System.Drawing.Color;

namespace ObveDex.Mobile.DataExchange
{
    public class DataExchangeExportFilterDateTimeView : BaseView
    {
        /// <summary>
        /// One selectable day: DateTime holds the raw timestamp of the first reading found for that
        /// day, and Checked says whether the day goes into the export. Each instance is shared by
        /// reference between DateTimeItems and its row's SelectItemData, so flipping Checked
        /// through one is seen through the other.
        /// </summary>
        private class DateTimeItem
        {
            private DateTimeItem()
            {
                DateTime = DateTime.MinValue;
                Checked = true;
            }

            public DateTimeItem(DateTime input, bool check)
            {
                DateTime = input;
                Checked = check;
            }

            public DateTime DateTime { get; set; }
            public bool Checked { get; set; }
        }

        /// <summary>
        /// The filter object is kept so DoWork can write to it later; only the header rows are
        /// built here, and the day rows wait for OnInitialzeView.
        /// </summary>
        public DataExchangeExportFilterDateTimeView(DataCenter dataCenter, DataExchangeParam.Export_Filter filter)
        {
            DataCenter = dataCenter;
            ExportFilter = filter;
            Initialize();
        }

        private void Initialize()
        {
            // ViewList holds the day rows, and ViewListTop holds the fixed toggle and the
            // timestamp group caption above them.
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
            groupdesc.TextMain = Resources.DataEditFormCtrl_TimeStamp;
            groupdesc.ViewControlSize = ViewControlSize.Small;
            groupdesc.BackColor = DrawingColor.LightGray;
            ViewListTop.Add(groupdesc);
        }

        /// <summary>
        /// Redraws every day row with Enabled set to the new toggle value, then asks the host to
        /// redraw only when SelectItemData reports that the selection changed. If DateTimeItems is
        /// null, AddRange leaves the rows as they are.
        /// </summary>
        private void ViewFilter_SelectedChanged(object sender, EventArgs e)
        {
            ViewBool item = sender as ViewBool;
            if (item != null)
            {
                List<BaseViewObject> viewList = ViewList;
                AddRange(DateTimeItems, item.Item, ref viewList);

                if (!item.SelectItemData.IsSame)
                {
                    if (Invalidate != null)
                    {
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Redraw callback set by the host; it may be null, so each caller tests it first.
        /// </summary>
        public Action Invalidate;

        private DataCenter DataCenter { get; set; }
        private DataExchangeParam.Export_Filter ExportFilter { get; set; }
        private List<DateTimeItem> DateTimeItems { get; set; }

        public ViewBool ViewFilter { get; private set; }

        public static string TabName
        {
            get
            {
                return Resources.DataEditFormCtrl_TimeStamp;
            }
        }

        /// <summary>
        /// Builds the date filter without showing the view. Every DateTimeItem is created checked,
        /// so DateTimes ends up holding every day found, whatever the stored IsFilterDateTime flag
        /// says. With no days found it is an empty list, not null.
        /// </summary>
        public static void InitializeFilter(DataCenter dataCenter, ref DataExchangeParam.Export_Filter filter)
        {
            // Prm
            DataExchangeExportFilterPrmIO filterPrm = new DataExchangeExportFilterPrmIO();
            filterPrm.Read();

            List<DateTimeItem> dateTimeItems = GetDateTimeItemList(dataCenter.DBConnection);

            List<BaseViewObject> viewList = new List<BaseViewObject>();
            AddRange(dateTimeItems, filterPrm.IsFilterDateTime, ref viewList);

            List<DateTime> datetimeList = new List<DateTime>();
            if (dateTimeItems != null)
            {
                foreach (var item in dateTimeItems)
                {
                    if (item.Checked)
                    {
                        datetimeList.Add(item.DateTime);
                    }
                }
            }
            filter.DateTimes = datetimeList;
        }

        #region IView
        /// <summary>
        /// A non-null result from Util.Find on ViewList ends the call here, so rows that were
        /// already built, with the user's check marks, are not reloaded when the view is shown
        /// again.
        /// </summary>
        public override void OnInitialzeView()
        {
            if (Util.Find<BaseViewObject>(ViewList, 0) != null)
            {
                return;
            }
            
            DataExchangeExportFilterPrmIO filterPrm = new DataExchangeExportFilterPrmIO();
            filterPrm.Read();
            // The toggle is restored from the stored settings before the rows are built, because
            // each row takes its Enabled value from it.
            ViewFilter.Item = filterPrm.IsFilterDateTime;

            DateTimeItems = GetDateTimeItemList(DataCenter.DBConnection);

            List<BaseViewObject> viewList = ViewList;
            AddRange(DateTimeItems, ViewFilter.Item, ref viewList);
        }
        #endregion

        /// <summary>
        /// Returns null when the connection is null or no coordinate yields a usable date.
        /// Resection points are dropped before the loop. Each coordinate gives at most one date:
        /// the TS record comes first, and GPS data is read only when that coordinate has no TS
        /// record.
        /// </summary>
        private static List<DateTimeItem> GetDateTimeItemList(DBConnection dbConnection)
        {
            List<DateTimeItem> listDateTime = null;

            if (dbConnection != null)
            {
                // Get All Dates from Coordinate.
                List<DbCoordinate> coordList = DbCoordinate.SearchDbByCodeAndType(dbConnection, string.Empty, DbCoordinate.DbCoordinateFlags.Instrument);
                if (coordList != null)
                {
                    coordList.RemoveAll(coordinate => (coordinate.PointType & DbCoordinate.PointTypeFlags.ResectionPoint) != 0);
                    foreach (var item in coordList)
                    {
                        bool isTS = false;
                        // TS
                        DbTSRawData tsRawItem = Util.Find<DbTSRawData>(DbTSRawData.SearchDbByCoordID(dbConnection, item.CoordID), 0);
                        if (tsRawItem != null)
                        {
                            FindAndAddItem(tsRawItem.MsrDate, ref listDateTime);
                            isTS = true;
                        }

                        // GPS
                        if (!isTS)
                        {
                            DbGPSRawData gpsRawItem = Util.Find<DbGPSRawData>(DbGPSRawData.SearchDbByCoordID(dbConnection, item.CoordID), 0);
                            if (gpsRawItem != null)
                            {
                                FindAndAddItem(gpsRawItem.MsrDate, ref listDateTime);
                            }
                        }
                    }
                }

                // Sort!
                if (listDateTime != null)
                {
                    // Compare returns 1 when a is earlier than b, so later days come first: 3 May
                    // and 1 May sort as 3 May, then 1 May.
                    listDateTime.Sort(delegate(DateTimeItem a, DateTimeItem b)
                    {
                        return Compare(a.DateTime, b.DateTime);
                    });
                }
            }

            return listDateTime;
        }

        /// <summary>
        /// Uses the sign of b minus a, not a minus b, which gives descending order. With a at 10:00
        /// and b at 10:05 the span is +300 s and the result is 1; equal times give 0; a later than
        /// b gives -1.
        /// </summary>
        private static int Compare(DateTime a, DateTime b)
        {
            int ret = -1;

            var timeSpanSec = (b - a);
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
        /// DateTime.MinValue marks a reading with no date and is skipped. The list is created on
        /// the first accepted date, so it stays null while nothing qualifies.
        /// </summary>
        private static void FindAndAddItem(DateTime msrDate, ref List<DateTimeItem> listDateTime)
        {
            if (msrDate != DateTime.MinValue)
            {
                if (listDateTime == null)
                {
                    listDateTime = new List<DateTimeItem>();
                }

                // Days are matched by local calendar date, so readings on the same date count as
                // one day and only the first reading's timestamp is kept.
                DateTimeItem itemFind = listDateTime.Find(input => input.DateTime.ToLocalTime().Date == msrDate.ToLocalTime().Date);
                // A new day is added with Checked true. Its stored timestamp keeps the original
                // value; local time is used only for matching.
                if (itemFind == null)
                {
                    DateTimeItem dateTimeItem = new DateTimeItem(msrDate, true);
                    listDateTime.Add(dateTimeItem);
                }
                else
                {
                    // None Filter!
                    if (itemFind.DateTime == DateTime.MinValue)
                    {
                        DateTimeItem dateTimeItem = new DateTimeItem(msrDate, true);
                        listDateTime.Add(dateTimeItem);
                    }
                }
            }
        }

        private static void AddRange(List<DateTimeItem> dateTimeItems, bool isFilter, ref List<BaseViewObject> viewList)
        {
            AddRangeMain(dateTimeItems, isFilter, ref viewList);
        }

        /// <summary>
        /// Returns false and leaves viewList untouched when listDateTime is null. Otherwise it
        /// clears viewList, or creates it when null, and adds one ListView row per item in list
        /// order. Because viewList is passed by ref, a newly created list reaches only the caller's
        /// local variable.
        /// </summary>
        private static bool AddRangeMain(List<DateTimeItem> listDateTime, bool isEnabled, ref List<BaseViewObject> viewList)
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
                        // SelectItemData carries the DateTimeItem itself so ChangeCheckedState can
                        // get it back from the tapped row; the visible text is only the local
                        // short date.
                        viewItem.SelectItemData = new SelectItemData(item, item.DateTime.ToString());
                        viewItem.TextMain = item.DateTime.ToLocalTime().ToShortDateString();
                        viewItem.Image = item.Checked ? AppResources.GetImage(DrawableType.CheckOn) : AppResources.GetImage(DrawableType.CheckOff);

                        // While the filter is off, rows stay visible but are drawn disabled.
                        viewItem.Enabled = isEnabled;

                        viewList.Add(viewItem);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Flips the item behind the tapped row and redraws all rows, always enabled; the change
        /// reaches DateTimeItems because the item is shared. Returns false when the row is null,
        /// DateTimeItems is null, or the row's data is not a DateTimeItem.
        /// </summary>
        public bool ChangeCheckedState(ViewObject item)
        {
            if (item != null)
            {
                if (DateTimeItems != null)
                {
                    DateTimeItem dateTimeItem = item.SelectItemData.Data as DateTimeItem;
                    if (dateTimeItem != null)
                    {
                        dateTimeItem.Checked = !dateTimeItem.Checked;
                        List<BaseViewObject> viewList = ViewList;
                        AddRangeMain(DateTimeItems, true, ref viewList);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// With the toggle on, DateTimes receives each checked day's stored timestamp in list
        /// order; with it off, DateTimes is set to null. A toggle that is on with nothing checked
        /// gives an empty list, which is not the same as null.
        /// </summary>
        public bool DoWork()
        {
            if (ViewFilter.Item)
            {
                List<DateTime> datetimeList = new List<DateTime>();
                if (DateTimeItems != null)
                {
                    foreach (var item in DateTimeItems)
                    {
                        if (item.Checked)
                        {
                            datetimeList.Add(item.DateTime);
                        }
                    }
                }
                ExportFilter.DateTimes = datetimeList;
            }
            else
            {
                ExportFilter.DateTimes = null;
            }

            // The stored settings are read before the flag is changed, so the written object
            // starts from the stored values rather than a new object's defaults.
            DataExchangeExportFilterPrmIO filterPrm = new DataExchangeExportFilterPrmIO();
            filterPrm.Read();
            filterPrm.IsFilterDateTime = ViewFilter.Item;
            filterPrm.Write(DataExchangeExportFilterPrmIO.Type.DateTime);

            return true;
        }

    }
}
