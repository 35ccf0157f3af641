/*
 * Maps a TkStation database row to an object holding one station record: its name, Hi distance
 * with horizontal and vertical offsets, height measurement type, model, serial number, observer,
 * eccentric point flag, weather, wind scale, temperature, pressure, PPM and atmospheric correction
 * flag. Property setters raise Modified only when a value actually changes, and OnReadFromDB
 * clears it after a load. The static methods create a throwaway instance and call the generic
 * BaseTables routines for insert, copy, read, search, count, delete and key listing. The base
 * class calls back into OnSetupParameters, OnSetupDatas, OnReadFromDB and OnSetupLastIndentity to
 * bind parameters, fill values, load rows and store new identities. GetCreateTable builds the
 * matching table schema.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// TkStation テーブル
    /// </summary>
    internal class TblTkStation : BaseTables
    {
        /// <summary>
        /// Primary key value; it stays 0 until it is read from a row or assigned from the last
        /// identity after an insert.
        /// </summary>
        private int stationIDField;

        private string stationNameField;

        /// <summary>
        /// Hi distance; it starts as Distance.DataEmpty and is bound through SetObject rather than
        /// SetDistance.
        /// </summary>
        private Common.Distance hiField;

        /// <summary>
        /// Horizontal Hi offset; the constructor does not set it, so it starts at the type's
        /// default, and a NULL read from the database is turned into 0.
        /// </summary>
        private Common.Distance hiOffsetHorizontalField;

        /// <summary>
        /// Vertical Hi offset; it has the same NULL-to-0 rule on read as the horizontal offset.
        /// </summary>
        private Common.Distance hiOffsetVerticalField;

        private Common.HeightMeasurementType heightMeasurementTypeField;

        private string modelNameField;

        private string serialNoField;

        private string observerField;

        private bool eccentricPntField;

        private WeatherCode weatherCodeField;

        private int windScaleField;

        private Common.Temperature temperatureField;

        private Common.Pressure pressureField;

        /// <summary>
        /// Nullable so that a NULL PPM column round-trips as null instead of a number.
        /// </summary>
        private double? ppmField;

        private bool atmosphericCorrectionField;

        /// <summary>
        /// Passes the table name and key column to the base class; KeyName, used by every SqlTool
        /// getter below, comes from here. Three fields (the two Hi offsets and the height
        /// measurement type) are not set here and keep their type defaults.
        /// </summary>
        public TblTkStation() : base("TkStation", "StationID")
        {
            stationIDField = 0;
            stationNameField = "";
            hiField = Common.Distance.DataEmpty;
            modelNameField = null;
            serialNoField = null;
            observerField = null;
            eccentricPntField = false;
            weatherCodeField = WeatherCode.Undefined;
            windScaleField = 0;
            temperatureField = Common.Temperature.DataEmpty;
            pressureField = Common.Pressure.DataEmpty;
            ppmField = null;
            atmosphericCorrectionField = false;
        }

        /// <summary>
        /// The setter is internal, so outside the assembly the key can only come from the database.
        /// </summary>
        public int StationID
        {
            get { return stationIDField; }
            internal set
            {
                // Each setter follows this pattern: the field is written and Modified is raised
                // only on a real change, so assigning the same value leaves a freshly read record
                // unmodified.
                if (stationIDField != value)
                {
                    stationIDField = value;
                    Modified = true;
                }
            }
        }

        public string StationName
        {
            get { return stationNameField; }
            set
            {
                if (stationNameField != value)
                {
                    stationNameField = value;
                    Modified = true;
                }
            }
        }

        public Common.Distance Hi
        {
            get { return hiField; }
            set
            {
                if (hiField != value)
                {
                    hiField = value;
                    Modified = true;
                }
            }
        }

        public Common.Distance HiOffsetHorizontal
        {
            get { return hiOffsetHorizontalField; }
            set
            {
                if (hiOffsetHorizontalField != value)
                {
                    hiOffsetHorizontalField = value;
                    Modified = true;
                }
            }
        }

        public Common.Distance HiOffsetVertical
        {
            get { return hiOffsetVerticalField; }
            set
            {
                if (hiOffsetVerticalField != value)
                {
                    hiOffsetVerticalField = value;
                    Modified = true;
                }
            }
        }

        public Common.HeightMeasurementType HeightMeasurementType
        {
            get { return heightMeasurementTypeField; }
            set
            {
                if (heightMeasurementTypeField != value)
                {
                    heightMeasurementTypeField = value;
                    Modified = true;
                }
            }
        }

        public string ModelName
        {
            get { return modelNameField; }
            set
            {
                if (modelNameField != value)
                {
                    modelNameField = value;
                    Modified = true;
                }
            }
        }

        public string SerialNo
        {
            get { return serialNoField; }
            set
            {
                if (serialNoField != value)
                {
                    serialNoField = value;
                    Modified = true;
                }
            }
        }

        public string Observer
        {
            get { return observerField; }
            set
            {
                if (observerField != value)
                {
                    observerField = value;
                    Modified = true;
                }
            }
        }

        public bool EccentricPnt
        {
            get { return eccentricPntField; }
            set
            {
                if (eccentricPntField != value)
                {
                    eccentricPntField = value;
                    Modified = true;
                }
            }
        }

        public WeatherCode WeatherCode
        {
            get { return weatherCodeField; }
            set
            {
                if (weatherCodeField != value)
                {
                    weatherCodeField = value;
                    Modified = true;
                }
            }
        }

        public int WindScale
        {
            get { return windScaleField; }
            set
            {
                if (windScaleField != value)
                {
                    windScaleField = value;
                    Modified = true;
                }
            }
        }

        public Common.Temperature Temperature
        {
            get { return temperatureField; }
            set
            {
                if (temperatureField != value)
                {
                    temperatureField = value;
                    Modified = true;
                }
            }
        }

        public Common.Pressure Pressure
        {
            get { return pressureField; }
            set
            {
                if (pressureField != value)
                {
                    pressureField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// For the nullable double, != treats null and a number as different, so changing null to 0
        /// still marks the record modified.
        /// </summary>
        public double? PPM
        {
            get { return ppmField; }
            set
            {
                if (ppmField != value)
                {
                    ppmField = value;
                    Modified = true;
                }
            }
        }

        public bool AtmosphericCorrection
        {
            get { return atmosphericCorrectionField; }
            set
            {
                if (atmosphericCorrectionField != value)
                {
                    atmosphericCorrectionField = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// TkStationのリストを登録する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="list">リスト</param>
        /// <returns>結果</returns>
        public static bool AddToDB(DBConnection dbConnection, List<TblTkStation> list)
        {
            // The instance only supplies the table metadata and parameter callbacks to the base
            // AddToDB; the rows themselves come from the list.
            TblTkStation instance = new TblTkStation();
            // The column list and the parameter names follow the same order as OnSetupParameters;
            // StationID is left out because the new key is read back afterwards through
            // OnSetupLastIndentity.
            const string commandText = "INSERT INTO TkStation (StationName, Hi, HiOffsetHorizontal, HIOffsetVertical, HeightMeasurementType, ModelName, SerialNo, Observer, EccentricPnt, WeatherCode, WindScale, Temperature, Pressure, PPM, AtmosphericCorrection) VALUES (@StationName, @Hi, @HiOffsetHorizontal, @HiOffsetVertical, @HeightMeasurementType, @ModelName, @SerialNo, @Observer, @EccentricPnt, @WeatherCode, @WindScale, @Temperature, @Pressure, @PPM, @AtmosphericCorrection)";
            return instance.AddToDB(dbConnection, list, commandText);
        }

        /// <summary>
        /// TkStationのリストをDBにコピーする。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="list">リスト</param>
        /// <returns>結果</returns>
        public static bool CopyToDB(DBConnection dbConnection, List<TblTkStation> list)
        {
            TblTkStation instance = new TblTkStation();
            // Hands the base copy routine three delegates: CalcDiffID for key offsets, and the
            // static AddToDB and the key-based DeleteFromDB of this class.
            return instance.CopyToDB(dbConnection, list, CalcDiffID, AddToDB, DeleteFromDB);
        }

        /// <summary>
        /// Gives the distance between an item's key and a given id; for example, StationID 7 and id
        /// 5 give 2.
        /// </summary>
        private static int CalcDiffID(TblTkStation item, int id)
        {
            return item.StationID - id;
        }

        /// <summary>
        /// TkStationをDBから読み取る。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="stationID">StationID</param>
        /// <returns>TkStation</returns>
        public static TblTkStation ReadFromDB(DBConnection dbConnection, int stationID)
        {
            // Typed as BaseTables so that the call binds to the base generic ReadFromDB and not to
            // the static overloads this class declares with the same names; the same applies to
            // the other static wrappers.
            BaseTables instance = new TblTkStation();
            return instance.ReadFromDB<TblTkStation>(dbConnection, stationID);
        }

        /// <summary>
        /// TkStationをDBから検索する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <returns>TkStationリスト</returns>
        public static List<TblTkStation> SearchDB(DBConnection dbConnection)
        {
            TblTkStation instance = new TblTkStation();
            BaseTables table = instance;
            // Searches with no condition (null), ordered by the string returned from
            // GetOrderCommandUp.
            return table.SearchDB<TblTkStation>(dbConnection, null, instance.GetOrderCommandUp());
        }

        /// <summary>
        /// TkStationをDBから検索する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="searchCondition">検索条件 e.g.Mode=='固定'</param>
        /// <param name="orderCondition">ソート条件 e.g.Mode Desc</param>
        /// <returns>TkStationリスト</returns>
        public static List<TblTkStation> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            // Both strings go to the base search as they are; the comment examples show SQL-like
            // fragments such as a condition and a sort.
            BaseTables instance = new TblTkStation();
            return instance.SearchDB<TblTkStation>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// DBのレコード数を取得する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="searchCondition">検索条件 e.g.Mode=='固定'</param>
        /// <returns>レコード数</returns>
        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            BaseTables instance = new TblTkStation();
            return instance.Count<TblTkStation>(dbConnection, searchCondition);
        }

        /// <summary>
        /// TkStationをDBから削除する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="stationID">StationID</param>
        /// <returns>結果</returns>
        public static bool DeleteFromDB(DBConnection dbConnection, int stationID)
        {
            BaseTables instance = new TblTkStation();
            return instance.DeleteFromDB<TblTkStation>(dbConnection, stationID);
        }

        /// <summary>
        /// 条件に一致するTkStationをDBから削除する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="searchCondition">検索条件 e.g.Mode=='固定'</param>
        /// <returns>結果</returns>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            BaseTables instance = new TblTkStation();
            return instance.DeleteFromDB<TblTkStation>(dbConnection, searchCondition);
        }

        /// <summary>
        /// DBの存在するPrimarykeyのリストを取得する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <param name="searchCondition">検索条件 e.g.Mode=='固定'</param>
        /// <param name="desc">DESCソートならTrue</param>
        /// <returns>Primarykeyのリスト</returns>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            BaseTables instance = new TblTkStation();
            return instance.GetPrimarykeyList<TblTkStation>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// Writes every column of this record back to the row with the same StationID; StationID
        /// itself is only used in the WHERE clause.
        /// </summary>
        public bool UpdateToDB(DBConnection dbConnection)
        {
            string commandText = "UPDATE TkStation SET StationName = @StationName, Hi = @Hi, HiOffsetHorizontal = @HiOffsetHorizontal, HiOffsetVertical = @HiOffsetVertical, HeightMeasurementType = @HeightMeasurementType, ModelName = @ModelName, SerialNo = @SerialNo, Observer = @Observer, EccentricPnt = @EccentricPnt, WeatherCode = @WeatherCode, WindScale = @WindScale, Temperature = @Temperature, Pressure = @Pressure, PPM = @PPM, AtmosphericCorrection = @AtmosphericCorrection WHERE StationID = @StationID";
            // The base UpdateToDB calls OnSetupParameters and OnSetupDatas with isUpdate set, so
            // @StationID gets bound for this command.
            return UpdateToDB(dbConnection, commandText);
        }

        /// <summary>
        /// TkStationを登録する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <returns>結果</returns>
        public bool AddToDB(DBConnection dbConnection)
        {
            // With no connection it returns false and nothing is sent; otherwise it wraps this
            // record in a one-item list for the static insert.
            if (dbConnection != null)
            {
                List<TblTkStation> list = new List<TblTkStation>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        /// <summary>
        /// TkStationをDBから削除する。
        /// </summary>
        /// <param name="dbConnection">DBコネクション</param>
        /// <returns>結果</returns>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Only runs for a record that has a positive key, that is, one that has been stored or
            // read; a new record with StationID 0 returns false at once.
            if (dbConnection != null && stationIDField > 0)
            {
                bool ret = DeleteFromDB(dbConnection, stationIDField);
                // Modified is raised after the delete whatever ret is, so the object no longer
                // counts as matching a stored row.
                Modified = true;
                return ret;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate)
            {
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int);
            }
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Hi", SqlTool.DBItemType.Double);
            // The trailing true on this and several later parameters matches the flag given to the
            // same columns in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HiOffsetHorizontal", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HiOffsetVertical", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightMeasurementType", SqlTool.DBItemType.Int, true);
            // ModelName and SerialNo have a length of 32 here, the same size used for their
            // columns in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ModelName", SqlTool.DBItemType.String, 32, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SerialNo", SqlTool.DBItemType.String, 32, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Observer", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EccentricPnt", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WeatherCode", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WindScale", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Temperature", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Pressure", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PPM", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AtmosphericCorrection", SqlTool.DBItemType.Bit);
        }

        /// <summary>
        /// Fills the parameter values from the input item, which the base passes as T and
        /// TConverter turns back into TblTkStation. Fields are read directly, so no setter logic
        /// runs.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate, T input)
        {
            TblTkStation foundData = TConverter<T, TblTkStation>(input);

            if (isUpdate)
            {
                // Bound only on update, matching the conditional declaration in OnSetupParameters.
                SqlTool.SetObject(sqlCommand, "@StationID", foundData.stationIDField);
            }
            SqlTool.SetObject(sqlCommand, "@StationName", foundData.stationNameField);
            SqlTool.SetObject(sqlCommand, "@Hi", foundData.hiField);
            // The two offsets go through SetDistance while Hi, Temperature and Pressure are handed
            // to SetObject as they are.
            SqlTool.SetDistance(sqlCommand, "@HiOffsetHorizontal", foundData.hiOffsetHorizontalField);
            SqlTool.SetDistance(sqlCommand, "@HiOffsetVertical", foundData.hiOffsetVerticalField);
            // Enums are passed as their enum values, and the reader side reads them back with
            // GetInt and a cast.
            SqlTool.SetObject(sqlCommand, "@HeightMeasurementType", foundData.heightMeasurementTypeField);
            SqlTool.SetObject(sqlCommand, "@ModelName", foundData.modelNameField);
            SqlTool.SetObject(sqlCommand, "@SerialNo", foundData.serialNoField);
            SqlTool.SetObject(sqlCommand, "@Observer", foundData.observerField);
            SqlTool.SetObject(sqlCommand, "@EccentricPnt", foundData.eccentricPntField);
            SqlTool.SetObject(sqlCommand, "@WeatherCode", foundData.weatherCodeField);
            SqlTool.SetObject(sqlCommand, "@WindScale", foundData.windScaleField);
            SqlTool.SetObject(sqlCommand, "@Temperature", foundData.temperatureField);
            SqlTool.SetObject(sqlCommand, "@Pressure", foundData.pressureField);
            // PPM may be null here; a null value is passed to SetObject unchanged.
            SqlTool.SetObject(sqlCommand, "@PPM", foundData.ppmField);
            SqlTool.SetObject(sqlCommand, "@AtmosphericCorrection", foundData.atmosphericCorrectionField);
        }

        /// <summary>
        /// Loads one row into this object's fields, bypassing the setters.
        /// </summary>
        internal override void OnReadFromDB(System.Data.Common.DbDataReader reader)
        {
            // Cleared first so that a freshly loaded record starts out as unmodified; the direct
            // field writes below never raise it again.
            Modified = false;

            stationIDField = SqlTool.GetInt(reader, KeyName, "StationID");
            stationNameField = SqlTool.GetString(reader, KeyName, "StationName");
            hiField = SqlTool.GetDistance(reader, KeyName, "Hi");
            // A missing offset (Distance without a value) is stored as 0 instead of empty; for
            // example, a NULL HiOffsetVertical reads back as a 0 distance.
            Common.Distance offset = SqlTool.GetDistance(reader, KeyName, "HiOffsetHorizontal");
            hiOffsetHorizontalField = offset.HasValue ? offset : (Common.Distance)0d;
            offset = SqlTool.GetDistance(reader, KeyName, "HiOffsetVertical");
            hiOffsetVerticalField = offset.HasValue ? offset : (Common.Distance)0d;
            // The integer is cast straight to the enum with no range check, so an unknown number
            // gives an enum value with no name.
            heightMeasurementTypeField = (Common.HeightMeasurementType)SqlTool.GetInt(reader, KeyName, "HeightMeasurementType");
            // The three optional strings are read with a null default rather than an empty string,
            // matching the constructor's null initial values.
            modelNameField = SqlTool.GetString(reader, KeyName, "ModelName", null);
            serialNoField = SqlTool.GetString(reader, KeyName, "SerialNo", null);
            observerField = SqlTool.GetString(reader, KeyName, "Observer", null);
            eccentricPntField = SqlTool.GetBool(reader, KeyName, "EccentricPnt");
            // As with HeightMeasurementType, the stored integer is cast directly to WeatherCode.
            weatherCodeField = (WeatherCode)SqlTool.GetInt(reader, KeyName, "WeatherCode");
            windScaleField = SqlTool.GetInt(reader, KeyName, "WindScale");
            temperatureField = SqlTool.GetTemperature(reader, KeyName, "Temperature");
            pressureField = SqlTool.GetPressure(reader, KeyName, "Pressure");
            // GetDoubleNull keeps a database NULL as a null PPM.
            ppmField = SqlTool.GetDoubleNull(reader, KeyName, "PPM");
            atmosphericCorrectionField = SqlTool.GetBool(reader, KeyName, "AtmosphericCorrection");
        }

        /// <summary>
        /// Called by the base after an insert to store the generated key into the inserted item;
        /// writing the field directly leaves Modified as it was.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            TblTkStation foundData = TConverter<T, TblTkStation>(input);
            foundData.stationIDField = GetLastIndentity(dbConnection);
        }

        /// <summary>
        /// Builds the column definitions in the same order and with the same types, lengths and
        /// flags as OnSetupParameters, with StationID as an integer primary key.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> items = new List<SqlCreate>();
            // StationID is the only primary key, matching the key name passed to the base
            // constructor.
            SqlCreate.AddPrimaryKey(ref items, "StationID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StationName", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "Hi", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "HiOffsetHorizontal", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "HiOffsetVertical", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "HeightMeasurementType", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "ModelName", SqlTool.DBItemType.String, 32, true);
            SqlCreate.AddItem(ref items, "SerialNo", SqlTool.DBItemType.String, 32, true);
            SqlCreate.AddItem(ref items, "Observer", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "EccentricPnt", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "WeatherCode", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "WindScale", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Temperature", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "Pressure", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "PPM", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "AtmosphericCorrection", SqlTool.DBItemType.Bit);

            // Turns the column list into the table-creation text for TkStation.
            return SqlCreate.GetCreateTable("TkStation", items);
        }
    }
}
