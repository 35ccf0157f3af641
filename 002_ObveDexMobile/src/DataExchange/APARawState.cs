using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Communications;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// Handle the DB Export State.
    /// Specific to APA format and the APA Traverse RAW state.
    /// </summary>
    internal class APARawState : State
    {
        /// <summary>
        /// Set by SetCurrentV0Direction at the start of each export and read by CreateFBlockString,
        /// so a call to CreateFBlockString made before any export uses whatever value was last
        /// stored.
        /// </summary>
        public static AngleV0Direction _AngleV0Direction;
        public APARawState() { }

        public override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Produces the whole export in one call: one A and one B block, then per station a B (only
        /// when the date line changes), C (only when conditions change), D and E before the first
        /// observation, and one F per observation, closed by a single Z block.
        /// </summary>
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();

            // Receive input process.
            if (context == null || param == null || param.DataCenter == null || param.DataCenter.DBConnection == null)
            {
                // Returning null here ends the caller's state loop with an empty list.
                return null;
            }

            // Get Parameter..
            SetCurrentV0Direction();
            DBConnection dbConnection = param.DataCenter.DBConnection;

            // Data Confirmation.
            List<DbStation> stationList = DbStation.GetStationListFromDB(dbConnection);
            // An empty or null station list aborts the export with a no-data error instead of
            // writing a header with no stations.
            if (Util.Find(stationList, 0) == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }

            string lastBBlock = string.Empty;
            string lastCBlock = string.Empty;

            AddList_BlockA(param, ref stringList);
            AddList_BlockB(param, dbConnection, stationList, ref lastBBlock, ref stringList);

            foreach (DbStation station in stationList) // Loop between the stations.
            {
                // May return null when the station has no observation data and no initial
                // backsight; such a station is skipped.
                List<DbTSRawData> stationRawList = GetStationRawList(dbConnection, station);
                if (stationRawList == null)
                    continue;
                bool first = true;
                int index = 0;

                foreach (DbTSRawData tsRawData in stationRawList) // Loop between the measurements.
                {
                    CheckCancel(context);

                    // Emitted only ahead of a station's first observation; clearing lastCBlock
                    // when the date changes forces a fresh C block under the new B block.
                    if (first) { AddList_BlockBAgain(param, tsRawData, ref lastBBlock, ref lastCBlock, ref stringList); }
                    AddList_BlockC(param.Settings, tsRawData, ref lastCBlock, ref stringList);
                    // D and E follow the first C block so the station setup sits after its
                    // conditions; D lists the count and time span of the whole station list.
                    if (first) { AddList_BlockD(dbConnection, station, stationRawList, ref stringList); AddList_BlockE(ref stringList); first = false; }
                    // index restarts at zero for each station and becomes the direction number in
                    // the F block, so the first observation is numbered 001.
                    AddList_BlockF(param, dbConnection, index, tsRawData, station, ref stringList);

                    index++;
                }
            }

            AddList_BlockZ(ref stringList);

            // Null tells the context loop that no further state follows; everything is produced in
            // this single pass.
            return null;
        }

        #region Shared Methods

        /// <summary>
        /// Get DbTSRawData list from Database in DbStation.
        /// </summary>
        /// <param name="dbConnection">the connection to the database.</param>
        /// <param name="station">the selected DbStation.</param>
        /// <returns>List of raw data in DbTSRawData format.</returns>
        private static List<DbTSRawData> GetStationRawList(DBConnection dbConnection, DbStation station)
        {
            if (dbConnection == null || station == null)
                return null;

            // Get observation data.
            List<DbTSRawData> tsRawDataList = null;
            // Observations and stake-out shots are merged, so the station's F numbering runs
            // across both kinds.
            DbBasicMeasurePnt.SearchDbByStationID(dbConnection, station.StationID, out tsRawDataList);

            // Get stake out data.
            List<DbTSRawData> tskoRawDataList = null;
            DbStakeOut.SearchDbByStationID(dbConnection, station.StationID, out tskoRawDataList);

            // Combine the list.
            if (tsRawDataList != null)
            {
                // Stake-out data is appended to observation data when both exist; with no
                // observations the stake-out list is used alone.
                if (tskoRawDataList != null)
                    tsRawDataList.AddRange(tskoRawDataList);
            }
            else
            {
                tsRawDataList = tskoRawDataList;
            }

            // Initial BS.
            if (!station.LocalCoordSys)
                InsertStationRawData(dbConnection, station, ref tsRawDataList);

            // Sort by the measure date.
            if (Util.Find(tsRawDataList, 0) != null)
                tsRawDataList.Sort(MsrDate);

            return tsRawDataList;
        }

        /// <summary>
        /// Insert station raw data to TSRawDataList. (for initial BS)
        /// Must be last execute after get all kind of list.
        /// </summary>
        /// <param name="dbConnection">the connection to the database.</param>
        /// <param name="station">the selected DbStation.</param>
        /// <param name="tsRawDataList">the list to insert into.</param>
        /// <returns>true if the initial BS was inserted.</returns>
        private static bool InsertStationRawData(DBConnection dbConnection, DbStation station, ref List<DbTSRawData> tsRawDataList)
        {
            if (dbConnection == null || station == null)
                return false;

            // DbBsRawData store the measure data.
            List<DbBSRawData> bsRawList = DbBSRawData.SearchDbByStationID(dbConnection, station.StationID);
            if (bsRawList != null)
            {
                DbBSRawData bsRawData = Util.Find(bsRawList, 0);
                if (bsRawData != null)
                {
                    DbTSRawData initialBS = new DbTSRawData();
                    initialBS.Accuracy = bsRawData.Accuracy;
                    // The horizontal angle comes from the station's entered backsight angle, not
                    // from the stored reading, so with BackSight zeroing it later reduces to zero.
                    initialBS.HA = station.BSInputAngle;
                    initialBS.Ht = bsRawData.Ht;
                    initialBS.MsrDate = bsRawData.MsrDate;
                    initialBS.PointID = bsRawData.PointID;
                    initialBS.PPM = bsRawData.PPM;
                    initialBS.Pressure = bsRawData.Pressure;
                    initialBS.PrismConst = bsRawData.PrismConst;
                    initialBS.SD = bsRawData.SD;
                    initialBS.StationID = bsRawData.StationID;
                    initialBS.TargetType = bsRawData.TargetType;
                    initialBS.Temperature = bsRawData.Temperature;
                    initialBS.VA = bsRawData.VA;
                    if (tsRawDataList == null)
                        tsRawDataList = new List<DbTSRawData>();
                    tsRawDataList.Insert(0, initialBS);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sort by measure date.
        /// </summary>
        private static int MsrDate(DbTSRawData lhs, DbTSRawData rhs)
        {
            return DateTime.Compare(lhs.MsrDate, rhs.MsrDate);
        }

        #endregion Shared Methods

        #region Section A: Header

        /// <summary>
        /// Add A-Block.
        /// </summary>
        /// <param name="param">the parameters.</param>
        /// <returns>true if successful.</returns>
        private static bool AddList_BlockA(DataExchangeParam param, ref List<string> stringList)
        {
            if (param != null && stringList != null)
            {
                stringList.Add(CreateABlockString(param));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create A-Block text.
        /// </summary>
        /// <param name="param">the parameters.</param>
        /// <returns>the A-Block text if successful.</returns>
        internal static string CreateABlockString(DataExchangeParam param)
        {
            if (param != null)
            {
                // DspCode selects the long header carrying the software name and version;
                // otherwise a fixed short header is written.
                if (!param.Settings.DspCode)
                    return AddEnd("A,01,");
                else
                    return AddEnd(string.Format("A,02,{0:s},{1:s},", param.Const.SoftName, param.Const.SoftVersion));
            }
            return string.Empty;
        }

        #endregion Section A: Header

        #region Section B: Target Site Name,Device Model ID,Serial Number

        /// <summary>
        /// Add B-Block.
        /// </summary>
        /// <param name="param">the parameters.</param>
        /// <returns>true if successful.</returns>
        private static bool AddList_BlockB(DataExchangeParam param, DBConnection dbConnection, List<DbStation> stationList, ref string lastBBlock, ref List<string> stringList)
        {
            if (param != null && stationList != null)
            {
                DateTime msrDate = GetMsrDate(dbConnection, stationList);                
                // The observer field is always passed as null, leaving it empty in the block.
                string newBBlock = CreateBBlockString(param.Job.JobName, param.Const.InstrumentName, param.Const.SerialNumber, null, msrDate);

                lastBBlock = newBBlock;
                stringList.Add(newBBlock);
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get min date from DbBsRawData and then DbTSRawData.
        /// </summary>
        /// <param name="dbConnection">the connection to the database.</param>
        /// <param name="stationList">the current project Stations.</param>
        /// <returns>the UTC time.</returns>
        private static DateTime GetMsrDate(DBConnection dbConnection, List<DbStation> stationList)
        {
            DateTime utcDate;
            // MaxValue marks "no date found"; the result stays MaxValue when nothing is stored.
            DateTime max = DateTime.MaxValue;
            utcDate = new DateTime(max.Ticks, DateTimeKind.Utc);

            if (dbConnection == null || stationList == null)
                return utcDate;

            // Get from Bs Detail data.
            foreach (DbStation station in stationList)
            {
                List<DbBSRawData> bsRawList = DbBSRawData.SearchDbByStationID(dbConnection, station.StationID);
                if (bsRawList != null)
                {
                    foreach (DbBSRawData bsRawData in bsRawList)
                    {
                        // Stored dates are retagged as UTC without shifting ticks, so later
                        // ToLocalTime calls treat them as UTC.
                        bsRawData.MsrDate = new DateTime(bsRawData.MsrDate.Ticks, DateTimeKind.Utc);
                        if (utcDate > bsRawData.MsrDate)
                            utcDate = bsRawData.MsrDate;
                    }

                    // Get from TS Detail data.
                    if (utcDate == DateTime.MaxValue)
                    {
                        List<DbTSRawData> tsRawList = DbTSRawData.SearchDbByStationID(dbConnection, station.StationID);
                        if (tsRawList != null)
                        {
                            foreach (DbTSRawData tsRawData in tsRawList)
                            {
                                tsRawData.MsrDate = new DateTime(tsRawData.MsrDate.Ticks, DateTimeKind.Utc);
                                if (utcDate > tsRawData.MsrDate)
                                {
                                    utcDate = tsRawData.MsrDate;
                                    // Stops at the first TS entry earlier than the current
                                    // minimum, so this is the first such entry, not necessarily
                                    // the earliest.
                                    break; // Only need first.
                                }
                            }
                        }
                    }
                }
            }

            return utcDate;
        }

        /// <summary>
        /// Add (again) B-Block. Add if measure time different.
        /// </summary>
        /// <param name="param">the parameters.</param>
        /// <param name="tsRawData">the current selected TSRawData.</param>
        /// <returns>true if successful.</returns>
        private static bool AddList_BlockBAgain(DataExchangeParam param, DbTSRawData tsRawData, ref string lastBBlock, ref string lastCBlock, ref List<string> stringList)
        {
            if (param != null && tsRawData != null)
            {
                DateTime msrDate = new DateTime(tsRawData.MsrDate.Ticks, DateTimeKind.Utc);
                string newBBlock = CreateBBlockString(param.Job.JobName, param.Const.InstrumentName, param.Const.SerialNumber, null, msrDate);

                // B blocks differ only by the local yy/MM/dd date, so a new one is written only
                // when the day changes.
                if (string.Compare(lastBBlock, newBBlock) != 0)
                {
                    lastBBlock = newBBlock;
                    stringList.Add(newBBlock);
                    lastCBlock = string.Empty;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create B-Block text.
        /// </summary>
        /// <param name="jobName">the current selected job name.</param>
        /// <param name="instrument">TS name.</param>
        /// <param name="serialNumber">TS serial number.</param>
        /// <param name="observer">default is empty.</param>
        /// <param name="time">the measure time.</param>
        /// <returns>the B-Block text if successful.</returns>
        internal static string CreateBBlockString(string jobName, string instrument, string serialNumber, string observer, DateTime time)
        {
            return AddEnd(string.Format("B,{0:s},{1:s},{2:s},{3:s},{4:s},",
                jobName,
                instrument,
                serialNumber,
                observer,
                time.ToLocalTime().ToString("yy/MM/dd")));
        }

        #endregion Section B: Target Site Name,Device Model ID,Serial Number

        #region C-Block: Measurement Condition

        /// <summary>
        /// Add C-Block. Add if current C different with last C.
        /// </summary>
        /// <param name="observ">the observe parameters.</param>
        /// <param name="tsRawData">the current TSRawData.</param>
        /// <returns>true if successful.</returns>
        private static bool AddList_BlockC(DataExchangeParam.SettingsPrm observ, DbTSRawData tsRawData, ref string lastCBlock, ref List<string> stringList)
        {
            if (observ != null && tsRawData != null && stringList != null)
            {
                string newCBlock = CreateCBlockString(
                    WeatherCode.Undefined,                  // weatherCode
                    0,                                      // windScale
                    tsRawData.Temperature,                  // temperature
                    tsRawData.Pressure,                     // pressure
                    tsRawData.PPM,                          // PPM
                    observ.Meteorological                   // Enable PPM
                    );

                // Repeated identical conditions are written once; a change in temperature,
                // pressure or PPM writes a new C block.
                if (string.Compare(lastCBlock, newCBlock) != 0)
                {
                    stringList.Add(newCBlock);
                    lastCBlock = newCBlock;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create C-Block text.
        /// </summary>
        /// <param name="weatherCode">the code for weather.</param>
        /// <param name="windScale">the index for wind speed.</param>
        /// <param name="temprature">temperature.</param>
        /// <param name="pressure">air pressure.</param>
        /// <param name="ppmValue">the value of ppm.</param>
        /// <param name="meteorological">allow the correction of ppm value</param>
        /// <returns>the C-Block text if successful.</returns>
        internal static string CreateCBlockString(
            WeatherCode weatherCode,
            int windScale,
            Temperature temprature,
            Pressure pressure,
            double? ppmValue,
            bool meteorological)
        {
            int distPPM = 0;
            if (ppmValue == null)
            {
                // A stored PPM wins; otherwise PPM is derived from temperature and pressure only
                // when meteorological correction is on, else zero.
                distPPM = meteorological ? (int)(double)Distance.Round(TSControl.GetDistPPM(temprature, pressure), DistanceUnit.Meter) : 0;
            }
            else
            {
                distPPM = (int)(double)Distance.Round(ppmValue.Value, DistanceUnit.Meter);
            }

            // The last field is always written as 1.
            return AddEnd(string.Format("C,{0:D},{1:D},{2:s},{3:s},{4:D},{5:D},",
                (int)weatherCode,
                windScale,
                temprature.ToString(),
                pressure.ToString(),
                distPPM,
                1));
        }

        #endregion C-Block: Measurement Condition

        #region D-Block: Setting Station

        /// <summary>
        /// Add D-Block.
        /// </summary>
        /// <param name="station">the current setting DbStation.</param>
        /// <param name="tsRawDataList">the TSRawData list for current DbStation.</param>
        /// <returns>true if successful.</returns>
        private static bool AddList_BlockD(DBConnection dbConnection, DbStation station, List<DbTSRawData> tsRawDataList, ref List<string> stringList)
        {
            if (dbConnection != null && station != null && tsRawDataList != null)
            {
                string stnPointName = GetStationName(dbConnection, station);
                InstrumnetHeightData instData = new InstrumnetHeightData(station);
                // The observation count is padded to three digits after the fixed 9911 text, so 7
                // observations give 9911007.
                string newDBlock = CreateDBlockString(stnPointName, instData.HeightTrue, tsRawDataList);

                stringList.Add(newDBlock);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Get station name from Database DbPointNameControl table.
        /// </summary>
        /// <param name="dbConnection">the connection to the database.</param>
        /// <param name="station">the selected DbStation.</param>
        /// <returns>Station Name or Empty if not exist.</returns>
        private static string GetStationName(DBConnection dbConnection, DbStation station)
        {
            string name = string.Empty;
            if (station.StnPointID.HasValue)
            {
                DbPointNameControl pnc = DbPointNameControl.SearchDB(dbConnection, station.StnPointID.Value);
                if (pnc != null)
                    name = pnc.PointName;
            }
            return name;
        }

        /// <summary>
        /// Create D-Block text.
        /// </summary>
        /// <param name="stnPointName">the station name, if null then empty.</param>
        /// <param name="hi">the instrument height.</param>
        /// <param name="tsRawDataList">the TSRawData list for current station.</param>
        /// <returns>the D-Block text if successful.</returns>
        internal static string CreateDBlockString(string stnPointName, Distance hi, List<DbTSRawData> tsRawDataList)
        {
            if (tsRawDataList != null)
            {
                DateTime startTime = GetDateTimeUTC(tsRawDataList, false);
                DateTime endTime = GetDateTimeUTC(tsRawDataList, true);

                // Convert UTC Time to local time.
                startTime = startTime.ToLocalTime();
                endTime = endTime.ToLocalTime();

                return AddEnd(string.Format("D,{0:s},{1:s},{2:dist},{3:s},{4:s}{5:000},{6:s},{7:s},",
                    stnPointName,
                    string.Empty,
                    ToStringOutput(hi),
                    "0",
                    "9911",
                    tsRawDataList.Count,
                    startTime.ToString("HH:mm"),
                    endTime.ToString("HH:mm")));
            }
            return string.Empty;
        }

        /// <summary>
        /// Get DateTime UTC.
        /// </summary>
        /// <param name="tsRawDataList">the TSRawData list.</param>
        /// <param name="mode"> false=first-MsrDate, true=end-MsrDate</param>
        /// <returns>UTC Time</returns>
        private static DateTime GetDateTimeUTC(List<DbTSRawData> tsRawDataList, bool mode)
        {
            if (tsRawDataList != null)
            {
                // Relies on the list being sorted by measure date, so index 0 is the start time
                // and the last index the end time.
                int index = !mode ? 0 : tsRawDataList.Count - 1;
                DbTSRawData tsRawData = Util.Find(tsRawDataList, index);
                if (tsRawData != null)
                {
                    return new DateTime(tsRawData.MsrDate.Ticks, DateTimeKind.Utc);
                }
            }
            DateTime max = DateTime.MaxValue;
            return max;
        }

        #endregion D-Block: Setting Station

        #region E-Block
        /// <summary>
        /// Add E-Block.
        /// </summary>
        private static bool AddList_BlockE(ref List<string> stringList)
        {
            if (stringList != null)
            {
                stringList.Add(CreateEBlockString(false));
                return true;
            }
            return false;
        }
        #endregion E-Block

        #region F-Block: Angle Distance Data

        /// <summary>
        /// Add F-Block. (s-v-h-h-v)
        /// </summary>
        /// <param name="param">the parameters.</param>
        /// <param name="dbConnection">the connection to the database.</param>
        /// <param name="index">the index of the measurement within the station.</param>
        /// <param name="tsRawData">the current selected TSRawData.</param>
        /// <param name="station">the current DbStation | DbStation.BSInputAngle.</param>
        /// <returns>true if successful.</returns>
        private static bool AddList_BlockF(DataExchangeParam param, DBConnection dbConnection, int index, DbTSRawData tsRawData, DbStation station, ref List<string> stringList)
        {
            if (stringList != null)
            {
                stringList.Add(CreateFBlockStringByTSRawData(param, dbConnection, index, tsRawData, station.BSInputAngle));
                return true;
            }
            return false;
        }

        #endregion

        #region Z-Block
        /// <summary>
        /// Z-Block
        /// </summary>
        private static bool AddList_BlockZ(ref List<string> stringList)
        {
            if (stringList != null)
            {
                stringList.Add(CreateZBlockString());
                return true;
            }
            return false;
        }
        #endregion Z-Block

        #region Shared Methods

        public static void SetCurrentV0Direction()
        {
            AnglePrmIO anglePrmIO = new AnglePrmIO();
            anglePrmIO.Read();
            _AngleV0Direction = anglePrmIO.V0Direction;
        }

        #endregion Shared Methods

        #region Create Methods

        internal static string CreateFBlockStringByTkMeasureData(DataExchangeParam.SettingsPrm settings, DBConnection dbCconnection, DbTkMeasuringCondition tkMeasuringCondition, DbTkMeasureData tkMeasureData, int directionIndex)
        {
            if (dbCconnection != null && tkMeasureData != null)
            {
                DbTkDirectionPoint tkDirPnt = DbTkDirectionPoint.SearchDB(dbCconnection, tkMeasureData.DirPntID);
                if (tkDirPnt != null)
                {
                    string pt = tkDirPnt.PointName;
                    string code = tkDirPnt.FCode;
                    Distance ht = tkMeasureData.Ht;
                    Angle va = tkMeasureData.VA;
                    Angle ha = tkMeasureData.HA;
                    Distance sd1 = tkMeasureData.SD1;
                    Distance sd2 = tkMeasureData.SD2;
                    Distance prismConst = tkMeasureData.PrismConst;

                    // Check points drop the horizontal angle; after the first set they also drop
                    // the vertical angle.
                    if (tkDirPnt.PointType == TkPointType.Check)
                    {
                        if (tkMeasureData.TsuikaiNumber == 1)
                        {
                            ha = Angle.DataEmpty;
                        }
                        else
                        {
                            ha = Angle.DataEmpty;
                            va = Angle.DataEmpty;
                        }
                    }

                    // With VTsuikai zero, vertical angle and height are kept only for the first
                    // set on face I; otherwise only for sets up to VTsuikai.
                    if (tkMeasuringCondition.VTsuikai == 0)
                    {
                        if (tkMeasureData.TsuikaiNumber != 1 || tkMeasureData.Face2)
                        {
                            va = Angle.DataEmpty;
                            ht = Distance.DataEmpty;
                        }
                    }
                    else if (tkMeasuringCondition.VTsuikai < tkMeasureData.TsuikaiNumber)
                    {
                        va = Angle.DataEmpty;
                        ht = Distance.DataEmpty;
                    }

                    // The prism constant is cleared when neither face has a slope distance, so no
                    // constant is written for angle-only shots.
                    if (sd1 == Distance.DataEmpty && sd2 == Distance.DataEmpty)
                    {
                        prismConst = Distance.DataEmpty;
                    }

                    string inputCode = string.Empty;
                    // Builds three digits in HA, VA, SD order, one for each flag set; HA and SD
                    // flagged give "101".
                    inputCode += (tkMeasureData.InputCode & TkInputCode.HA) == TkInputCode.HA ? "1" : "0";
                    inputCode += (tkMeasureData.InputCode & TkInputCode.VA) == TkInputCode.VA ? "1" : "0";
                    inputCode += (tkMeasureData.InputCode & TkInputCode.SD) == TkInputCode.SD ? "1" : "0";

                    int hTsuikai = tkMeasuringCondition.HTsuikai == 0 ? 0 : tkMeasureData.TsuikaiNumber;
                    return CreateFBlockString(settings.DspCode, tkMeasureData.Face2, hTsuikai, directionIndex, pt, code, ht, va, ha, sd1, sd2, prismConst, inputCode);
                }
            }
            return string.Empty;
        }

        private static string CreateFBlockStringByTSRawData(DataExchangeParam param, DBConnection dbConnection, int index, DbTSRawData tsRawData, Angle bsInputAngle)
        {
            if (dbConnection != null && tsRawData != null)
            {
                DbPointNameControl pnControl = DbPointNameControl.SearchDB(dbConnection, tsRawData.PointID);
                if (pnControl != null)
                {
                    string pt = pnControl.PointName;
                    string code = pnControl.FCode;
                    Distance ht = tsRawData.Ht;
                    Angle va = tsRawData.VA;
                    Angle ha = tsRawData.HA;
                    if (param.Settings.H0Direction == AngleH0Direction.BackSight)
                    {
                        // With BackSight zeroing, angles are reduced by the backsight angle and
                        // normalized, so the initial backsight itself reads zero.
                        ha = Angle.Normalization(tsRawData.HA - bsInputAngle);
                    }
                    Distance sd = tsRawData.SD;
                    Distance prismConst = tsRawData.PrismConst;

                    // Raw traverse data is always written as face I, set number 9, with no second
                    // distance and input code 000.
                    return CreateFBlockString(param.Settings.DspCode, false, 0, index,
                        pt, code, ht, va, ha, sd, Distance.DataEmpty, prismConst, "000");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Create F-Block text.
        /// </summary>
        /// <param name="dspCode">output the prism constant and the code after the input code.</param>
        /// <param name="face2">the face loop.</param>
        /// <param name="hTsuikai">number of HA Tsuikai.</param>
        /// <param name="directionIndex">the zero-based index of the direction.</param>
        /// <param name="pt">station point name.</param>
        /// <param name="code">control point code.</param>
        /// <param name="ht">target height or prism offset.</param>
        /// <param name="va">VA data, true face version.</param>
        /// <param name="ha">HA data, index vision.</param>
        /// <param name="sd1">SD data, raw data(avg), Face I.</param>
        /// <param name="sd2">SD data, raw data(avg), Face Ⅱ.</param>
        /// <param name="prismConst">the prism constant.</param>
        /// <param name="inputCode">the list input code of HA, VA, SD.</param>
        /// <returns>the F-Block text if successful.</returns>
        internal static string CreateFBlockString(
            bool dspCode,
            bool face2,
            int hTsuikai,
            int directionIndex,
            string pt,
            string code,
            Distance ht,
            Angle va,
            Angle ha,
            Distance sd1,
            Distance sd2,
            Distance prismConst,
            string inputCode)
        {
            // Face II gives "l", face I "r"; a zero set number becomes 9; e.g. face I, set 2,
            // index 0 gives r2001.
            string fNumber = string.Format("{0:s}{1:D}{2:000}",
                    face2 ? "l" : "r",
                    hTsuikai == 0 ? 9 : hTsuikai,
                    directionIndex + 1);
            string pc = AppResources.ToString_PrismConst(prismConst, 1, false);
            string sdOutput = sd1.HasValue ? ToStringOutput(ht) : string.Empty;
            string msg = string.Empty;

            // The short form puts the prism constant in the second field; the DspCode form leaves
            // it empty and appends prism constant and code at the end.
            if (!dspCode)
            {
                msg = string.Format("F,{0:s},{1:s},{2:s},{3:s},{4:s},{5:s},{6:s},{7:s},,,{8:s},",
                    pt,
                    pc,
                    sdOutput,
                    fNumber,
                    ToStringOutput(ha),
                    ToStringOutputVA(va, _AngleV0Direction),
                    ToStringOutput(sd1),
                    ToStringOutput(sd2),
                    inputCode);
            }
            else
            {
                msg = string.Format("F,{0:s},{1:s},{2:s},{3:s},{4:s},{5:s},{6:s},{7:s},,,{8:s},{9:s},{10:s},",
                    pt,
                    string.Empty,
                    sdOutput,
                    fNumber,
                    ToStringOutput(ha),
                    ToStringOutputVA(va, _AngleV0Direction),
                    ToStringOutput(sd1),
                    ToStringOutput(sd2),
                    inputCode,
                    pc,
                    code);
            }

            return AddEnd(msg);
        }

        /// <summary>
        /// Create E-Block text.
        /// </summary>
        /// <param name="retry">Face Ⅰ sight distance exceeds the counterpart error.</param>
        /// <returns>the E-Block text.</returns>
        internal static string CreateEBlockString(bool retry)
        {
            string msg = "E,{0:s},";
            string status = retry ? "1" : "0"; // Default "0: Not"
            return AddEnd(string.Format(msg, status));
        }

        /// <summary>
        /// Create Z-Block text.
        /// </summary>
        /// <returns>the Z-Block text.</returns>
        internal static string CreateZBlockString()
        {
            return AddEnd("Z,");
        }

        #endregion
    }
}
