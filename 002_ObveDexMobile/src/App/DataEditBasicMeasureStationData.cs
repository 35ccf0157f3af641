/*
 * Collects the stations that have basic measurement data and turns them into list rows and detail
 * rows. SetViewStationList reads stations, basic measurement points, total station raw data and
 * calculated coordinates. It keeps each station that is linked through raw data to a basic
 * measurement point or to a non-check calculated coordinate, and sorts them newest setup first. It
 * then filters each station, possibly deleting unused local stations, before building a row and
 * recording the station in StationList, so rows and stations share indexes. SetViewStationDetail
 * separately fills the detail rows for a single station.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本測量game点内容一览 获取game点DbStation处理class
    /// </summary>
    public class DataEditBasicMeasureStationData : BaseLogicData
    {
        /// <summary>
        /// 建构子
        /// </summary>
        public DataEditBasicMeasureStationData(DataCenter dataCenter) : base(dataCenter)
        {

        }

        /// <summary>
        /// game点
        /// </summary>
        public List<DbStation> StationList { get; private set; }

        /// <summary>
        /// game点内容一览
        /// </summary>
        /// <param name="listViewDetail">game点内容一览</param>
        /// <returns>成功?(true:成功  false:失败)</returns>
        public bool SetViewStationList(ref List<BaseViewObject> listViewDetail)
        {
            // This is null when there is no connection or no station qualifies;
            // SetViewStationListMain then returns false and leaves listViewDetail untouched.
            List<DbStation> dbStationList = GetStationList(DataCenter);                        
            List<DbStation> stationList = new List<DbStation>();
            bool ret = SetViewStationListMain(DataCenter, dbStationList, ref stationList, ref listViewDetail);
            // StationList is replaced even on failure, so it never keeps stations from an earlier
            // call; entry i is the station behind row i of listViewDetail.
            StationList = stationList;
            return ret;
        }

        /// <summary>
        /// 获取game点
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <returns>game点</returns>
        private static List<DbStation> GetStationList(DataCenter dataCenter)
        {
            if (dataCenter != null && dataCenter.DBConnection != null)
            {
                DBConnection dBConnection = dataCenter.DBConnection;

                List<DbStation> stationList = null;
                List<DbCoordinate> coordList = DbCoordinate.SearchDbByCodeAndType(dBConnection, string.Empty, CoordinateType.Calc);
                if (coordList != null)
                {
                    // Coordinates with the Check bit set in PointType are dropped, so a station is
                    // not kept only because its raw data points at a check coordinate.
                    coordList.RemoveAll(coordinate => ((coordinate.PointType & (int)CoordDataType.Check) != 0));
                }
                
                List<DbBasicMeasurePnt> bscPntList = DbBasicMeasurePnt.SearchDB(dBConnection, null);
                List<DbTSRawData> tsRawList = DbTSRawData.SearchDB(dBConnection, null);
                List<DbStation> dbStationList = DbStation.SearchDB(dBConnection, null);
                if (dbStationList != null)
                {
                    // Stations linked to a basic measurement point are added first, then stations
                    // linked to a calculated coordinate. Both passes skip a StationID that is
                    // already present, so each station appears once.
                    foreach (var station in dbStationList)
                    {
                        FindAndAddItem(dBConnection, station, bscPntList, tsRawList, ref stationList);
                    }
                    foreach (var station in dbStationList)
                    {
                        FindAndAddItem(dBConnection, station, coordList, tsRawList, ref stationList);
                    }
                }
                // stationList stays null when neither pass found a station, and null is returned.
                if(stationList != null)
                {
                    // Sorts by setup date with the latest first; see Compare.
                    stationList.Sort(
                    (DbStation a, DbStation b) =>
                    {
                        return Compare(a.SetupDate, b.SetupDate);
                    }
                );
                }
                return stationList;

            }
            return null;
        }

        /// <summary>
        /// Orders two setup dates newest first, and the casts need both dates to have values.
        /// Example: a = 10:00 and b = 09:00 give b − a = −3600 s, so the result is −1 and a sorts
        /// before b. Equal times give 0.
        /// </summary>
        private static int Compare(DateTime? a , DateTime? b)
        {
            DateTime dateA = (DateTime)a;
            double states = (((DateTime)b) - dateA).TotalSeconds;
            if (states == 0)
            {
                return 0;
            }
            if(states < 0)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 发现并添加
        /// </summary>
        /// <param name="dbConnection">DB连接</param>
        /// <param name="station">设站数据</param>
        /// <param name="basicMeasurePntList">基本测量data清单</param>
        /// <param name="tsRawList">全站仪入力data</param>
        /// <param name="stationList">game点清单(设站数据)</param>
        private static void FindAndAddItem(DBConnection dbConnection, DbStation station, List<DbBasicMeasurePnt> basicMeasurePntList, List<DbTSRawData> tsRawList, ref List<DbStation> stationList)
        {
            if (station != null && basicMeasurePntList != null && tsRawList != null)
            {
                
                // For each basic measurement point, its raw data record is found by TSRawID. The
                // station qualifies when that record's StationID equals this station's.
                foreach (var item in basicMeasurePntList)
                {
                    var tar = tsRawList.Find((input) => input.TSRawID == item.TSRawID);
                    if (tar != null && tar.StationID == station.StationID)
                    {
                        // The list is created on the first match, so stationList stays null if no
                        // station ever matches.
                        if (stationList == null)
                        {
                            stationList = new List<DbStation>();
                            stationList.Add(station);
                        }
                        else if (stationList.Find((input) => input.StationID == station.StationID) == null)
                        {
                            stationList.Add(station);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 发现并添加
        /// </summary>
        /// <param name="dbConnection">DB连接</param>
        /// <param name="station">设站数据</param>
        /// <param name="coordList">座标data(计算)</param>
        /// <param name="tsRawList">全站仪入力data</param>
        /// <param name="stationList">game点清单(设站数据)</param>
        private static void FindAndAddItem(DBConnection dbConnection, DbStation station, List<DbCoordinate> coordList, List<DbTSRawData> tsRawList, ref List<DbStation> stationList)
        {
            // Stations with no raw data in the database are skipped before any list search.
            if (station != null && coordList != null && tsRawList != null && station.CountRawData(dbConnection) > 0)
            {
                List<DbCoordinate> coordInputList = null;
                // Only this station's raw data records are kept. Each record whose CoordID names a
                // coordinate in coordList counts as a link.
                List<DbTSRawData> tempTsRawList = tsRawList.FindAll((input) => input.StationID == station.StationID);
                if (tempTsRawList != null)
                {
                    foreach (var tsRawItem in tempTsRawList)
                    {
                        var tar = coordList.Find((input) => input.CoordID == tsRawItem.CoordID);
                        if (tar != null)
                        {
                            if (coordInputList == null)
                            {
                                coordInputList = new List<DbCoordinate>();
                            }
                            coordInputList.Add(tar);
                        }
                    }
                }
                // One link is enough; coordInputList is used only to tell whether any link exists.
                if (coordInputList != null)
                {
                    if (stationList == null)
                    {
                        stationList = new List<DbStation>();
                    }
                    if (stationList.Find((input) => input.StationID == station.StationID) == null)
                    {
                        stationList.Add(station);
                    }
                }
            }
        }
        
        /// <summary>
        /// 基本测量game点内容一览处理
        /// </summary>
        /// <param name="dataCenter">DataCenter(数据设施)</param>
        /// <param name="inputList">DbStation清单(DB入力)</param>
        /// <param name="stationList">game点清单(出力)</param>
        /// <param name="listViewDetail">詳情清单</param>
        /// <returns>成功?(true:成功  false:失败)</returns>
        private static bool SetViewStationListMain(DataCenter dataCenter, List<DbStation> inputList, ref List<DbStation> stationList, ref List<BaseViewObject> listViewDetail)
        {
            // Returns false without touching the rows when any input is null, which includes the
            // case where GetStationList found nothing.
            if (dataCenter != null && inputList != null && listViewDetail != null)
            {
                listViewDetail.Clear();
                foreach (var station in inputList)
                {
                    // A station rejected here is skipped, and ClearUnUseStation may already have
                    // deleted it from the database.
                    if (!ClearUnUseStation(dataCenter, station))
                    {
                        continue;
                    }
                    string pointName = string.Empty;
                    // A station is skipped when GetStationName rejects it, which happens when its
                    // first raw data record has a DbXMeasurePnt entry.
                    if (!GetStationName(dataCenter.DBConnection, station, ref pointName))
                    {
                        continue;
                    }
                    var viewDetail = AddList(dataCenter, station, pointName);
                    if (viewDetail != null)
                    {
                        listViewDetail.Add(viewDetail);
                        // The station and its row are added together, which keeps StationList
                        // index-aligned with the rows.
                        stationList.Add(station);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false to drop a station from the list. It first deletes the station when the
        /// station has no basic measurement points, is not the current station, has no raw data,
        /// uses a local coordinate system and has no named control point. A DCException is shown
        /// and the station is kept. A null current station drops every station.
        /// </summary>
        private static bool ClearUnUseStation(DataCenter dataCenter, DbStation station)
        {
            if (dataCenter != null && dataCenter.CurrentStation != null && station != null)
            {
                var bscMList = DbBasicMeasurePnt.SearchDbByStationID(dataCenter.DBConnection, station.StationID);
                if (bscMList == null || bscMList.Count == 0)
                {
                    if (dataCenter.CurrentStation.StationID != station.StationID
                        && station.CountRawData(dataCenter.DBConnection) == 0
                        && station.LocalCoordSys)
                    {
                        try
                        {
                            DbPointNameControl controlPointName = null;
                            if (station.StnPointID != null)
                            {
                                controlPointName = DbPointNameControl.SearchDB(dataCenter.DBConnection, (int)station.StnPointID);
                            }
                            if (controlPointName == null || string.IsNullOrEmpty(controlPointName.PointName))
                            {
                                // DeleteStationWithBS removes the station from the database before
                                // its row is skipped, so building the list can change stored data.
                                StationControl.DeleteStationWithBS(dataCenter, station);
                                return false;
                            }
                        }
                        catch (DCException dcex)
                        {
                            MesBox.ShowUnexpected(dcex);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 取得game点名称
        /// </summary>
        /// <param name="dbConnection">DB连接</param>
        /// <param name="station">game点data</param>
        /// <param name="stationName">game点名</param>
        /// <returns>成功?(true:成功  false:失败)</returns>
        internal static bool GetStationName(DBConnection dbConnection, DbStation station, ref string stationName)
        {
            if (dbConnection != null && station != null)
            {
                // When StnPointID is null or 0, no control point is looked up and the name stays
                // as it was passed in.
                if (station.StnPointID != null && station.StnPointID != 0)
                {
                    DbPointNameControl dbControlName = DbPointNameControl.SearchDB(dbConnection, station.StnPointID.Value);
                    if (dbControlName != null && !string.IsNullOrEmpty(dbControlName.PointName))
                    {
                        stationName = dbControlName.PointName;
                    }
                }
                // When no name was found for a station using a local coordinate system, only its
                // first raw data record decides. If that record has no DbXMeasurePnt entry, the
                // loop breaks and the method returns true. If it has one, the method returns false
                // and the station is not listed. A station with no raw data also returns true.
                if (stationName == string.Empty && station.LocalCoordSys)
                {
                    List<DbTSRawData> tsRawList = DbTSRawData.SearchDbByStationID(dbConnection, station.StationID);
                    if (tsRawList != null)
                    {
                        foreach (var tsRaw in tsRawList)
                        {
                            DbXMeasurePnt xMsr = DbXMeasurePnt.SearchDbByTSRawID(dbConnection, tsRaw.TSRawID);
                            if (xMsr == null)
                            {
                                break;
                            }
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// add动作
        /// </summary>
        /// <param name="dataCenter">DataCenter(数据设施)</param>
        /// <param name="station">game点data</param>
        /// <param name="pointName">控制点名</param>
        /// <returns>game点row内容数据</returns>
        private static ViewDetail AddList(DataCenter dataCenter, DbStation station, string pointName)
        {
            if (dataCenter != null && station != null)
            {
                //1row//
                string strDate = ((DateTime)station.SetupDate).ToLocalTime().ToShortDateString();
                ViewDetail viewdetail = new ViewDetail();
                // SetupDate must have a value; it is shown as a local short date in the main text.
                viewdetail.TextMain = strDate;

                //2row
            
                Coordinate coord = new Coordinate(station.Ni, station.Ei, station.Zi);
                string mes = string.Empty;
                // A non-empty name marks a known-point station and shows that name. An empty name
                // is labelled as a resection.
                if (!string.IsNullOrEmpty(pointName))
                {
                    mes = string.Format("{0} {1}:{2}", 
                        Properties.Resources.StationSubMenu_KnowPoint,
                        Properties.Resources.StationDetail_StationName,
                        pointName);
                }
                else
                {
                    mes = string.Format("{0}",
                        Properties.Resources.StationSubMenu_Resection);
                }

                viewdetail.TextSub = mes;
                viewdetail.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More); 
                // This compares with CurrentStation, which ClearUnUseStation already required to
                // be non-null for every listed station.
                viewdetail.Image = dataCenter.CurrentStation.StationID == station.StationID ? AppResources.GetImage(DrawableType.Icon_Job_Current) : AppResources.GetImage(DrawableType.Icon_Job);
                // The DbStation is carried on the row, so selecting the row hands back the station
                // itself.
                viewdetail.SelectItemData.Data = station;
                viewdetail.ViewControlType = ViewControlType.ListView;
                return viewdetail;
            }
            return null;
        }

        /// <summary>
        /// 设定game点详细内容一览
        /// </summary>
        /// <param name="station">game点data</param>
        /// <param name="listViewDetail">详细内容一览</param>
        /// <returns>成功?(true:成功  false:失败)</returns>
        public bool SetViewStationDetail(DbStation station, ref List<BaseViewObject> listViewDetail)
        {
            return SetViewStationDetailMain(DataCenter, station, ref listViewDetail);
        }

        /// <summary>
        /// 设定game点详细内容一览处理
        /// </summary>
        /// <param name="dataCenter">DataCenter(数据设施)</param>
        /// <param name="station">game点data</param>
        /// <param name="listViewDetail">詳情清单</param>
        /// <returns>成功?(true:成功  false:失败)</returns>
        private static bool SetViewStationDetailMain(DataCenter dataCenter, DbStation station, ref List<BaseViewObject> listViewDetail)
        {
            // Both names start empty, so a missing control point or backsight leaves an empty
            // value in its row.
            string stationName = string.Empty;
            string bsName = string.Empty;
            if (GetPointName(dataCenter, station, ref stationName, ref bsName))
            {
                AddList(station, stationName, bsName, ref listViewDetail);
            }
            // Always reports success. Rows are written only when dataCenter, station and
            // listViewDetail are non-null, and the list is then cleared and refilled.
            return true;
        }

        /// <summary>
        /// 取得点名
        /// </summary>
        /// <param name="dataCenter">DataCenter(数据设施)</param>
        /// <param name="station">game点data</param>
        /// <param name="stationName">控制点名</param>
        /// <param name="bsName">控制点(反方位角)名</param>
        /// <returns>成功?(true:成功  false:失败)</returns>
        private static bool GetPointName(DataCenter dataCenter, DbStation station, ref string stationName, ref string bsName)
        {
            if (dataCenter != null && station != null)
            {
                //点名
                if (station.StnPointID != null)
                {
                    // A missing record leaves stationName unchanged; a record with an empty
                    // PointName is copied as it is.
                    DbPointNameControl pntContInfo = DbPointNameControl.SearchDB(dataCenter.DBConnection, (int)station.StnPointID);
                    if (pntContInfo != null)
                    {
                        stationName = pntContInfo.PointName;
                    }
                }

                //反方位角控制点
                List<DbBSRawData> bsRawList = DbBSRawData.SearchDbByStationID(dataCenter.DBConnection, station.StationID);
                // Only the first backsight raw data record supplies the backsight name; when
                // Util.Find yields null, bsName stays empty.
                DbBSRawData firstBSRawInp = Util.Find(bsRawList, 0);    //前头DbBSRawData
                if (firstBSRawInp != null)
                {                    
                    DbPointNameControl pntContInfo = DbPointNameControl.SearchDB(dataCenter.DBConnection, firstBSRawInp.PointID);
                    if (pntContInfo != null)
                    {
                        bsName = pntContInfo.PointName;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// List<BaseViewObject> add动作
        /// </summary>
        /// <param name="station">game点data</param>
        /// <param name="stationName">控制点名</param>
        /// <param name="bsName">控制点(反方位角)名</param>
        /// <param name="listViewDetail">詳情一览</param>
        /// <returns>成功?(true:成功  false:失败)</returns>
        private static bool AddList(DbStation station, string stationName, string bsName, ref List<BaseViewObject> listViewDetail)
        {
            if (station != null && listViewDetail != null)
            {
                // Clears the list first, so the detail always shows a single station.
                listViewDetail.Clear();

                //1row:点名
                listViewDetail.Add(new ViewDetail(Properties.Resources.StationDetail_StationName, stationName));

                //2row:game点座标
                CoordinateResources coordResources = new CoordinateResources();
                ListTool.AddListVertical3D(new Coordinate(station.Ni, station.Ei, station.Zi), coordResources, ref listViewDetail);

                //3row:仪器高
                InstrumnetHeightData instHeightData = new InstrumnetHeightData();
                // Height, horizontal and vertical offsets and measurement type are packed together
                // so ListTool renders the instrument height rows from one object.
                instHeightData.SetInstrumentHeight(station.Hi, station.HiOffsetHorizontal, station.HiOffsetVertical, station.HeightMeasurementType);
                ListTool.AddListInstrumentHeightData(instHeightData, ref listViewDetail);

                //4row:控制点
                listViewDetail.Add(new ViewDetail(Properties.Resources.StationDetail_BSName, bsName));

                //5row:入力角度 
                listViewDetail.Add(new ViewDetail(Properties.Resources.StationDetail_BSAngle, AppResources.ToString(station.BSInputAngle, true)));
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// 取得DataEditBasicMeasureStationData
        /// </summary>
        /// <param name="input">抽象class</param>
        /// <returns>DataEditBasicMeasureStationData</returns>
        public static DataEditBasicMeasureStationData GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }
            // Returns null for null input or for a logic object of another type.
            return input as DataEditBasicMeasureStationData;
        }
    }
}
