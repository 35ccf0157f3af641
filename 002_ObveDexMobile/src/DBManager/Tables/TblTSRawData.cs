/*
 * Maps one row of the TSRawData table, seventeen columns in all, between an object and the
 * database. Every property setter raises Modified, and OnReadFromDB clears it once a row is
 * loaded. The static methods build a throwaway instance to reach the inherited BaseTables
 * operations, and the instance AddToDB, UpdateToDB and DeleteFromDB route through them.
 * Measurement values travel as Distance, Angle, Temperature and Pressure objects, turned into
 * nullable double columns by the typed SqlTool setters and back by the matching getters, while PPM
 * and CoordID stay plain nullable values. GetCreateTable lists the same columns plus references to
 * the point, station and coordinate tables.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one raw total-station observation: the point sighted (PointID) from a station
    /// (StationID), slope distance, horizontal and vertical angle, target height, prism constant, the
    /// atmosphere (temperature, pressure, PPM), the time, the coordinate computed from it (CoordID,
    /// null when none), the EDM accuracy and target type, the RawPointTypeT bits (PointType) and the
    /// Attributes bits.
    /// </summary>
    public class TblTSRawData : BaseTables
    {
        /// <summary>
        /// Table name given to the base constructor and to GetCreateTable; the INSERT and UPDATE
        /// strings spell the same name out, so a rename must change both.
        /// </summary>
        public const string KEYNAME = "TSRawData";

        #region Fields

        /// <summary>
        /// Zero until the row is inserted or read; the instance DeleteFromDB treats 0 as a row
        /// never stored.
        /// </summary>
        private int _TSRawID;//主キー

        /// <summary>
        /// Tied to the PointNameControl table by the constraint in GetCreateTable.
        /// </summary>
        private int _PointID;

        /// <summary>
        /// Tied to the Station table by the constraint in GetCreateTable.
        /// </summary>
        private int _StationID;

        /// <summary>
        /// Like the other unit-typed fields below, converted by a typed SqlTool setter and getter
        /// and kept in a nullable double column.
        /// </summary>
        private Distance _SD;

        private Angle _HA;

        private Angle _VA;

        private Distance _Ht;

        private Distance _PrismConst;

        private Temperature _Temperature;

        private Pressure _Pressure;

        /// <summary>
        /// Nullable: passed through SetObject and read back by GetDoubleNull, unlike the unit-typed
        /// fields, which start as DataEmpty rather than null.
        /// </summary>
        private double? _PPM;

        /// <summary>
        /// Starts as DateTime.MinValue; neither the MsrDate parameter nor its column is declared
        /// nullable.
        /// </summary>
        private DateTime _MsrDate;

        /// <summary>
        /// Read back through GetIntNull, and both its parameter and its column are declared
        /// nullable, so null survives a save and a reload.
        /// </summary>
        private int? _CoordID;

        private int _Accuracy;

        private int _TargetType;

        /// <summary>
        /// Held as a raw int; this class stores and reloads the bits without decoding them.
        /// </summary>
        private int _PointType;

        private int _Attributes;
        #endregion

        #region Constructors

        /// <summary>
        /// The assignments go through the setters, so a new instance starts with Modified raised;
        /// nothing is written until AddToDB.
        /// </summary>
        public TblTSRawData()
            : base(KEYNAME, "TSRawID")
        {
            TSRawID = 0;
            PointID = 0;
            StationID = 0;
            SD = Distance.DataEmpty;
            HA = Angle.DataEmpty;
            VA = Angle.DataEmpty;
            Ht = Distance.DataEmpty;
            PrismConst = Distance.DataEmpty;
            Temperature = Temperature.DataEmpty;
            Pressure = Pressure.DataEmpty;
            PPM = null;
            MsrDate = DateTime.MinValue;
            CoordID = null;
            Accuracy = 0;
            TargetType = 0;
            PointType = 0;
            Attributes = 0;
        }
        #endregion

        #region Properties
        public int TSRawID
        {
            get { return _TSRawID; }
            // Internal setter: only code in this assembly, such as OnReadFromDB and
            // OnSetupLastIndentity, assigns the key.
            internal set { _TSRawID = value; Modified = true; }
        }

        public int PointID
        {
            get { return _PointID; }
            set { _PointID = value; Modified = true; }
        }

        public int StationID
        {
            get { return _StationID; }
            set { _StationID = value; Modified = true; }
        }

        public Distance SD
        {
            get { return _SD; }
            set { _SD = value; Modified = true; }
        }

        public Angle HA
        {
            get { return _HA; }
            set { _HA = value; Modified = true; }
        }

        public Angle VA
        {
            get { return _VA; }
            set { _VA = value; Modified = true; }
        }

        public Distance Ht
        {
            get { return _Ht; }
            set { _Ht = value; Modified = true; }
        }

        public Distance PrismConst
        {
            get { return _PrismConst; }
            set { _PrismConst = value; Modified = true; }
        }

        public Temperature Temperature
        {
            get { return _Temperature; }
            set { _Temperature = value; Modified = true; }
        }

        public Pressure Pressure
        {
            get { return _Pressure; }
            set { _Pressure = value; Modified = true; }
        }

        public double? PPM
        {
            get { return _PPM; }
            set { _PPM = value; Modified = true; }
        }

        public DateTime MsrDate
        {
            get { return _MsrDate; }
            set { _MsrDate = value; Modified = true; }
        }

        public int? CoordID
        {
            get { return _CoordID; }
            set { _CoordID = value; Modified = true; }
        }

        public int Accuracy
        {
            get { return _Accuracy; }
            set { _Accuracy = value; Modified = true; }
        }

        public int TargetType
        {
            get { return _TargetType; }
            set { _TargetType = value; Modified = true; }
        }

        public int PointType
        {
            get { return _PointType; }
            set { _PointType = value; Modified = true; }
        }

        public int Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblTSRawData> list)
        {
            var table = new TblTSRawData();
            // TSRawID is left out because the database assigns it; the 16 placeholders must match
            // the names OnSetupParameters declares when isUpdate is false.
            var sql = "INSERT INTO TSRawData (PointID, StationID, SD, HA, VA, Ht, PrismConst, Temperature, Pressure, PPM, MsrDate, CoordID, Accuracy, TargetType, PointType, Attributes) " +
                "VALUES (@PointID, @StationID, @SD, @HA, @VA, @Ht, @PrismConst, @Temperature, @Pressure, @PPM, @MsrDate, @CoordID, @Accuracy, @TargetType, @PointType, @Attributes)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblTSRawData ReadFromDB(DBConnection dbConnection, int tSRawID)
        {
            var table = new TblTSRawData();
            // Loads the row with this key, filling a new object through OnReadFromDB.
            return table.ReadFromDB<TblTSRawData>(dbConnection, tSRawID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblTSRawData> SearchDB(DBConnection dbConnection)
        {
            var table = new TblTSRawData();
            return table.SearchDB<TblTSRawData>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblTSRawData> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblTSRawData();
            // Both conditions go to the base as given; the parameterless overload passes null and
            // GetOrderCommandUp.
            return table.SearchDB<TblTSRawData>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTSRawData();
            // Number of rows matching searchCondition, counted by the base for this table.
            return table.Count<TblTSRawData>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int tSRawID)
        {
            var table = new TblTSRawData();
            return table.DeleteFromDB<TblTSRawData>(dbConnection, tSRawID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTSRawData();
            return table.DeleteFromDB<TblTSRawData>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                // Wraps this row in a one-item list so a single row takes the same path as a
                // batch, including the key write-back in OnSetupLastIndentity.
                var list = new List<TblTSRawData>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            // A null connection gives false without touching the database.
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // All 16 data columns are rewritten; @TSRawID in the WHERE clause is declared only
            // when isUpdate is true, giving 17 parameters for an update.
            var sql = "UPDATE TSRawData SET PointID = @PointID, StationID = @StationID, SD = @SD, HA = @HA, VA = @VA, Ht = @Ht, PrismConst = @PrismConst, Temperature = @Temperature, Pressure = @Pressure, PPM = @PPM, MsrDate = @MsrDate, CoordID = @CoordID, Accuracy = @Accuracy, TargetType = @TargetType, PointType = @PointType, Attributes = @Attributes " +
                "WHERE TSRawID = @TSRawID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Example: TSRawID 0 returns false at once; TSRawID 12 deletes key 12 through the
            // static overload.
            if (dbConnection != null && TSRawID > 0)
            {
                bool result = DeleteFromDB(dbConnection, TSRawID);
                // Modified is raised whatever the delete returned, so the object no longer carries
                // the cleared state OnReadFromDB leaves.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter comes first and only for an update, so an insert gets 16
            // parameters and an update 17.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int);
            // The trailing true declares a nullable parameter; it is given for the same columns
            // GetCreateTable makes nullable, so the two lists must change together.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SD", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HA", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VA", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Ht", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PrismConst", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Temperature", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Pressure", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PPM", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrDate", SqlTool.DBItemType.DateTime);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Accuracy", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Attributes", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values go in under the names OnSetupParameters declared, with the same isUpdate rule
            // for the key.
            var item = TConverter<T, TblTSRawData>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@TSRawID", item.TSRawID);
            SqlTool.SetObject(sqlCommand, "@PointID", item.PointID);
            SqlTool.SetObject(sqlCommand, "@StationID", item.StationID);
            // Typed setters turn the unit objects into the double values the columns hold; the
            // getters in OnReadFromDB reverse this.
            SqlTool.SetDistance(sqlCommand, "@SD", item.SD);
            SqlTool.SetAngle(sqlCommand, "@HA", item.HA);
            SqlTool.SetAngle(sqlCommand, "@VA", item.VA);
            SqlTool.SetDistance(sqlCommand, "@Ht", item.Ht);
            SqlTool.SetDistance(sqlCommand, "@PrismConst", item.PrismConst);
            SqlTool.SetTemperature(sqlCommand, "@Temperature", item.Temperature);
            SqlTool.SetPressure(sqlCommand, "@Pressure", item.Pressure);
            // PPM and CoordID are plain nullable values and go through SetObject, matching their
            // nullable parameters.
            SqlTool.SetObject(sqlCommand, "@PPM", item.PPM);
            // The date has its own setter and is declared as a DateTime parameter rather than a
            // double.
            SqlTool.SetDateTime(sqlCommand, "@MsrDate", item.MsrDate);
            SqlTool.SetObject(sqlCommand, "@CoordID", item.CoordID);
            SqlTool.SetObject(sqlCommand, "@Accuracy", item.Accuracy);
            SqlTool.SetObject(sqlCommand, "@TargetType", item.TargetType);
            SqlTool.SetObject(sqlCommand, "@PointType", item.PointType);
            SqlTool.SetObject(sqlCommand, "@Attributes", item.Attributes);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            TSRawID = SqlTool.GetInt(reader, KeyName, "TSRawID");
            PointID = SqlTool.GetInt(reader, KeyName, "PointID");
            StationID = SqlTool.GetInt(reader, KeyName, "StationID");
            SD = SqlTool.GetDistance(reader, KeyName, "SD");
            HA = SqlTool.GetAngle(reader, KeyName, "HA");
            VA = SqlTool.GetAngle(reader, KeyName, "VA");
            Ht = SqlTool.GetDistance(reader, KeyName, "Ht");
            PrismConst = SqlTool.GetDistance(reader, KeyName, "PrismConst");
            Temperature = SqlTool.GetTemperature(reader, KeyName, "Temperature");
            Pressure = SqlTool.GetPressure(reader, KeyName, "Pressure");
            // The nullable getters keep a database NULL as null instead of a number.
            PPM = SqlTool.GetDoubleNull(reader, KeyName, "PPM");
            MsrDate = SqlTool.GetDateTime(reader, KeyName, "MsrDate");
            CoordID = SqlTool.GetIntNull(reader, KeyName, "CoordID");
            Accuracy = SqlTool.GetInt(reader, KeyName, "Accuracy");
            TargetType = SqlTool.GetInt(reader, KeyName, "TargetType");
            PointType = SqlTool.GetInt(reader, KeyName, "PointType");
            Attributes = SqlTool.GetInt(reader, KeyName, "Attributes");
            // Cleared last because each setter above raised it, so a row just read starts
            // unmodified.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblTSRawData>(input);
            // Writes the identity the connection reports after an insert into the inserted item;
            // this is how AddToDB hands back TSRawID.
            item.TSRawID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Column order and types mirror OnSetupParameters; the trailing true marks the same
            // nullable columns.
            SqlCreate.AddPrimaryKey(ref items, "TSRawID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PointID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StationID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "SD", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "HA", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "VA", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Ht", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "PrismConst", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Temperature", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Pressure", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "PPM", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "MsrDate", SqlTool.DBItemType.DateTime);
            SqlCreate.AddItem(ref items, "CoordID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "Accuracy", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TargetType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PointType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Attributes", SqlTool.DBItemType.Int);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "PointID", "PointNameControl");
            // StationID refers to the Station table, so each observation is tied to an existing
            // station row as well as a point.
            SqlCreate.AddConstraint(ref items, "StationID", "Station");
            // CoordID refers to the Coordinate table; the column is nullable, so an observation
            // without a computed coordinate can still be stored.
            SqlCreate.AddConstraint(ref items, "CoordID", "Coordinate");
            // Builds the statement for the given database type from the column list, under the
            // table name in KEYNAME.
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
