/*
 * Builds the observation list and the detail rows for editing base point survey data. SetViewList
 * gathers the TS observations of one station, and SetViewListAll gathers GNSS observations. Each
 * first takes the observations linked from base point survey records, then adds raw observations
 * of coordinates recorded by the BasicMeasure function that are not already listed. CreateLap
 * turns each observation into a BasicMeasureLap, and SetViewListMain sorts the rows newest first,
 * stores them in BasicMeasureList and fills the view list. After that, a row index in the view
 * matches the same index in BasicMeasureList, and SetViewDetail expands one chosen lap.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データ編集 > 基準点測量 の観測一覧・詳細のデータ処理クラス
    /// 基準点測量観測（BasicMsrPnt）と、基準点測量で座標だけを記録した観測（その他の観測）を扱う。
    /// </summary>
    public class DataEditBasicMeasureData : BaseLogicData
    {
        /// <summary>
        /// 一覧の 1 行分の観測
        /// </summary>
        public class BasicMeasureLap
        {
            /// <summary>基準点測量観測ID（その他の観測は 0）</summary>
            public int BasicMsrPntID { get; set; }

            /// <summary>TS観測ID</summary>
            public int? TSRawID { get; set; }

            /// <summary>GNSS観測ID</summary>
            public int? GPSRawID { get; set; }

            /// <summary>点名</summary>
            public string PointName { get; set; } = string.Empty;

            /// <summary>属性</summary>
            public string PointCode { get; set; } = string.Empty;

            /// <summary>備考</summary>
            public string Note { get; set; } = string.Empty;

            /// <summary>TS観測データ（GNSS観測のときは null）</summary>
            public DbTSRawData TSRawData { get; set; }

            /// <summary>GNSS観測データ（TS観測のときは null）</summary>
            public DbGPSRawData GNSSRawData { get; set; }

            /// <summary>観測日時</summary>
            public DateTime MsrDate
            {
                // The date is taken from the TS data first, then from the GNSS data. When both are
                // null the result is DateTime.MinValue, which ToStringMsrDate shows as an empty
                // string and which sorts last in the newest-first order.
                get
                {
                    if (TSRawData != null)
                    {
                        return TSRawData.MsrDate;
                    }
                    return GNSSRawData != null ? GNSSRawData.MsrDate : DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataEditBasicMeasureData(DataCenter dataCenter) : base(dataCenter)
        {
            // The list starts empty, so BasicMeasureList is never null before a list has been
            // built.
            BasicMeasureList = new List<BasicMeasureLap>();
        }

        /// <summary>
        /// 一覧に表示している観測（一覧の行の順）
        /// </summary>
        public List<BasicMeasureLap> BasicMeasureList { get; private set; }

        /// <summary>
        /// TS観測一覧（指定した局で観測したもの）
        /// </summary>
        /// <param name="stationID">局ID</param>
        /// <param name="listView">一覧</param>
        /// <returns>成否</returns>
        public bool SetViewList(int stationID, ref List<BaseViewObject> listView)
        {
            // When there is no connection or no target list, the method returns false without
            // touching listView, and the previous BasicMeasureList stays as it was.
            if (DataCenter == null || DataCenter.DBConnection == null || listView == null)
            {
                return false;
            }
            DBConnection dbConnection = DataCenter.DBConnection;
            List<BasicMeasureLap> list = new List<BasicMeasureLap>();

            // 基準点測量観測
            List<DbBasicMeasurePnt> basicList = DbBasicMeasurePnt.SearchDbByStationID(dbConnection, stationID);
            if (basicList != null)
            {
                foreach (var basic in basicList)
                {
                    // Base point records without a TS observation are skipped here; records with a
                    // GPSRawID are listed by SetViewListAll instead.
                    if (!basic.TSRawID.HasValue)
                    {
                        continue;
                    }
                    DbTSRawData tsRaw = DbTSRawData.SearchDB(dbConnection, basic.TSRawID.Value);
                    // A record whose TS observation is not found is left out of the list rather
                    // than shown with empty data.
                    if (tsRaw != null)
                    {
                        list.Add(CreateLap(dbConnection, basic, tsRaw, null));
                    }
                }
            }

            // その他の観測：基準点測量で座標として記録した観測のうち、この局のもの
            foreach (var coord in GetOtherMeasureCoordinates(dbConnection))
            {
                // Coordinates of every station are searched here; the station filter is applied to
                // each raw observation below.
                List<DbTSRawData> tsRawList = DbTSRawData.SearchDbByCoordID(dbConnection, coord.CoordID);
                if (tsRawList == null)
                {
                    continue;
                }
                foreach (var tsRaw in tsRawList)
                {
                    // The Exists check stops an observation that is both linked from a base point
                    // record and tied to a recorded coordinate from appearing twice. For example,
                    // TSRawID 12 added in the first loop is not added again here.
                    if (tsRaw.StationID == stationID && !list.Exists(lap => lap.TSRawID == tsRaw.TSRawID))
                    {
                        list.Add(CreateLap(dbConnection, null, tsRaw, null));
                    }
                }
            }

            // SetViewListMain sorts list in place and makes it the new BasicMeasureList.
            SetViewListMain(list, ref listView);
            return true;
        }

        /// <summary>
        /// GNSS観測一覧（全観測）
        /// </summary>
        /// <param name="listView">一覧</param>
        /// <returns>成否</returns>
        public bool SetViewListAll(ref List<BaseViewObject> listView)
        {
            if (DataCenter == null || DataCenter.DBConnection == null || listView == null)
            {
                return false;
            }
            // No station ID is used anywhere in this method, so unlike SetViewList the GNSS
            // observations are listed regardless of station.
            DBConnection dbConnection = DataCenter.DBConnection;
            List<BasicMeasureLap> list = new List<BasicMeasureLap>();

            // 基準点測量観測
            List<DbBasicMeasurePnt> basicList = DbBasicMeasurePnt.SearchDB(dbConnection, null);
            if (basicList != null)
            {
                foreach (var basic in basicList)
                {
                    if (!basic.GPSRawID.HasValue)
                    {
                        continue;
                    }
                    DbGPSRawData gnssRaw = DbGPSRawData.SearchDB(dbConnection, basic.GPSRawID.Value);
                    if (gnssRaw != null)
                    {
                        list.Add(CreateLap(dbConnection, basic, null, gnssRaw));
                    }
                }
            }

            // その他の観測
            foreach (var coord in GetOtherMeasureCoordinates(dbConnection))
            {
                List<DbGPSRawData> gnssRawList = DbGPSRawData.SearchDbByCoordID(dbConnection, coord.CoordID);
                if (gnssRawList == null)
                {
                    continue;
                }
                foreach (var gnssRaw in gnssRawList)
                {
                    // Duplicates are detected by GPSRawID only; there is no station check as in
                    // the TS list.
                    if (!list.Exists(lap => lap.GPSRawID == gnssRaw.GPSRawID))
                    {
                        list.Add(CreateLap(dbConnection, null, null, gnssRaw));
                    }
                }
            }

            SetViewListMain(list, ref listView);
            return true;
        }

        /// <summary>
        /// 観測の詳細
        /// </summary>
        /// <param name="item">観測</param>
        /// <param name="listViewDetail">詳細一覧</param>
        /// <returns>成否</returns>
        public bool SetViewDetail(BasicMeasureLap item, ref List<BaseViewObject> listViewDetail)
        {
            // Rows are appended without clearing listViewDetail, so the caller must pass an empty
            // list to get only this lap's rows.
            if (item == null || listViewDetail == null)
            {
                return false;
            }
            listViewDetail.Add(new ViewDetail(Properties.Resources.CommonDetail_PointName, item.PointName));
            listViewDetail.Add(new ViewDetail(Properties.Resources.CommonDetail_Attribute, item.PointCode));
            // TS data takes precedence over GNSS data. A lap with neither shows only its name,
            // attribute, date and note.
            if (item.TSRawData != null)
            {
                DbTSRawData tsRaw = item.TSRawData;
                listViewDetail.Add(new ViewDetail(Properties.Resources.CommonAngle_HA, AppResources.ToString(tsRaw.HA)));
                listViewDetail.Add(new ViewDetail(Properties.Resources.CommonAngle_VA, AppResources.ToStringVA(tsRaw.VA)));
                listViewDetail.Add(new ViewDetail(Properties.Resources.CommonDistance_SD, AppResources.ToString(tsRaw.SD, true)));
                // 目標高は記録されていない（DataEmpty）ときは表示しない
                if (tsRaw.Ht != Distance.DataEmpty)
                {
                    listViewDetail.Add(new ViewDetail(Properties.Resources.CommonHeight_Target, AppResources.ToString(tsRaw.Ht, true)));
                }
            }
            else if (item.GNSSRawData != null)
            {
                DbGPSRawData gnssRaw = item.GNSSRawData;
                listViewDetail.Add(new ViewDetail(Properties.Resources.Items_Lat, AppResources.ToStringLatLon(gnssRaw.Latitude, true)));
                listViewDetail.Add(new ViewDetail(Properties.Resources.Items_Lon, AppResources.ToStringLatLon(gnssRaw.Longitude, true)));
                listViewDetail.Add(new ViewDetail(Properties.Resources.CommonDetail_Elevation, AppResources.ToString(gnssRaw.WgsHgt, true)));
                listViewDetail.Add(new ViewDetail(Properties.Resources.CommonGNSS_AntennaHeight, AppResources.ToString(gnssRaw.AntennaHeight, true)));
            }
            // For a lap with no observation date, the date row holds an empty string.
            listViewDetail.Add(new ViewDetail(Properties.Resources.CommonDetail_MeasureTime, ToStringMsrDate(item.MsrDate)));
            listViewDetail.Add(new ViewDetail(Properties.Resources.CommonDetail_Note, item.Note));
            return true;
        }

        /// <summary>
        /// 基準点測量で座標として記録した（BasicMsrPnt を持たない）観測の座標
        /// </summary>
        private static List<DbCoordinate> GetOtherMeasureCoordinates(DBConnection dbConnection)
        {
            // A null search result becomes an empty list, so both list builders can loop over it
            // without a null check.
            List<DbCoordinate> coordList = DbCoordinate.SearchDbByRecordedFunction(dbConnection, RecordedFunction.BasicMeasure);
            return coordList ?? new List<DbCoordinate>();
        }

        /// <summary>
        /// 観測 1 件分のデータを作成
        /// 基準点測量観測は点名管理から点名・属性を、BasicMsrPnt から備考を取る。
        /// その他の観測は座標から点名・属性・備考を取る。
        /// </summary>
        private BasicMeasureLap CreateLap(DBConnection dbConnection, DbBasicMeasurePnt basic, DbTSRawData tsRaw, DbGPSRawData gnssRaw)
        {
            BasicMeasureLap lap = new BasicMeasureLap();
            lap.TSRawData = tsRaw;
            lap.GNSSRawData = gnssRaw;
            // The IDs are copied from the raw rows so that the duplicate checks in SetViewList and
            // SetViewListAll can compare laps by ID.
            lap.TSRawID = tsRaw != null ? (int?)tsRaw.TSRawID : null;
            lap.GPSRawID = gnssRaw != null ? (int?)gnssRaw.GPSRawID : null;
            if (basic != null)
            {
                lap.BasicMsrPntID = basic.BasicMsrPntID;
                lap.Note = basic.Note ?? string.Empty;
                // Both callers pass a non-null basic only together with one raw row, so the point
                // ID comes from whichever row is present. If no point name entry is found, the
                // name and attribute stay empty strings.
                int pointID = tsRaw != null ? tsRaw.PointID : gnssRaw.PointID;
                DbPointNameControl pointCtrl = DbPointNameControl.SearchDB(dbConnection, pointID);
                if (pointCtrl != null)
                {
                    lap.PointName = pointCtrl.PointName ?? string.Empty;
                    lap.PointCode = pointCtrl.FCode ?? string.Empty;
                }
            }
            else
            {
                // For other observations, the name, attribute and note come from the coordinate.
                // An observation without a CoordID, or whose coordinate is not found, keeps empty
                // strings and a BasicMsrPntID of 0.
                int? coordID = tsRaw != null ? tsRaw.CoordID : gnssRaw.CoordID;
                SurveyCoordinate coordinate = coordID.HasValue ? CoordinateControl.SearchCoordinateByID(DataCenter, coordID.Value) : null;
                if (coordinate != null)
                {
                    lap.PointName = coordinate.PointName ?? string.Empty;
                    lap.PointCode = coordinate.PointCode ?? string.Empty;
                    lap.Note = coordinate.Note ?? string.Empty;
                }
            }
            return lap;
        }

        /// <summary>
        /// 一覧の作成（観測日時の新しい順）
        /// </summary>
        private void SetViewListMain(List<BasicMeasureLap> list, ref List<BaseViewObject> listView)
        {
            // Comparing b to a gives descending order, so an observation at 10:05 comes before one
            // at 09:30. List.Sort is not stable, so laps with equal dates may change order.
            list.Sort((a, b) => b.MsrDate.CompareTo(a.MsrDate));
            // BasicMeasureList is replaced only here, together with the view rows, which keeps the
            // two in the same order.
            BasicMeasureList = list;

            // The view list is cleared before it is refilled, so each call replaces the rows
            // instead of adding to them.
            listView.Clear();
            foreach (var lap in list)
            {
                ViewDetail viewDetail = new ViewDetail();
                viewDetail.TextMain = lap.PointName;
                viewDetail.TextSub = ToStringMsrDate(lap.MsrDate);
                viewDetail.Image = AppResources.GetImage(DrawableType.Icon_CoordObserve);
                viewDetail.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                // The lap itself is attached, so a selected row hands back its BasicMeasureLap
                // directly.
                viewDetail.SelectItemData.Data = lap;
                viewDetail.ViewControlType = ViewControlType.ListView;
                listView.Add(viewDetail);
            }
        }

        /// <summary>
        /// 観測日時の文字列（日付と時刻。ローカル時刻への変換は AppResources が行う）
        /// </summary>
        private static string ToStringMsrDate(DateTime msrDate)
        {
            // DateTime.MinValue is what MsrDate returns when a lap has no raw data, so it is shown
            // as blank.
            if (msrDate == DateTime.MinValue)
            {
                return string.Empty;
            }
            return AppResources.ToStringDate(msrDate) + " " + AppResources.ToStringTime(msrDate);
        }

        /// <summary>
        /// 取得DataEditBasicMeasureData
        /// </summary>
        /// <param name="input">抽象class</param>
        /// <returns>DataEditBasicMeasureData（型が違うときは null）</returns>
        public static DataEditBasicMeasureData GetInstance(BaseLogicData input)
        {
            // The as cast alone would also give null here; a value of another type gives null as
            // well.
            if (input == null)
            {
                return null;
            }
            return input as DataEditBasicMeasureData;
        }
    }
}
