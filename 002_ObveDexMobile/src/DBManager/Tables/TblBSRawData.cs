/*
 * Stores one backsight observation in the BSRawData table, linking a point (PointID) to a station
 * setup (StationID) through the BaseTables row pattern. Measured values are held in typed wrappers
 * (Distance, Angle, Temperature, Pressure) that SqlTool converts. Its type-specific Set helpers
 * bind them to double parameters, and its Get helpers read them back. Each static method makes a
 * throwaway instance so that the base helpers know the table and key. Per row, OnSetupParameters
 * declares thirteen value parameters (plus the key for updates), OnSetupDatas fills them,
 * OnReadFromDB loads them and clears Modified, and OnSetupLastIndentity stores the new key after
 * an insert.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one backsight observation of a station setup: the backsight point (PointID), the
    /// station (StationID), slope distance, horizontal and vertical angle, target height, prism
    /// constant, the atmosphere (temperature, pressure, PPM), the time, and the EDM accuracy and
    /// target type.
    /// </summary>
    public class TblBSRawData : BaseTables
    {
        /// <summary>
        /// Used as the table name by the base helpers and by GetCreateTable. The INSERT and UPDATE
        /// strings repeat it literally.
        /// </summary>
        public const string KEYNAME = "BSRawData";

        #region Fields

        private int _BSRawID;//主キー

        private int _PointID;

        private int _StationID;

        private Distance _SD;

        private Angle _HA;

        private Angle _VA;

        private Distance _Ht;

        private Distance _PrismConst;

        private Temperature _Temperature;

        private Pressure _Pressure;

        /// <summary>
        /// A plain nullable double rather than a wrapper. It is bound with SetObject and read with
        /// GetDoubleNull, so null round-trips as a database null.
        /// </summary>
        private double? _PPM;

        /// <summary>
        /// The MsrDate column is not nullable, so an object whose time was never set carries
        /// DateTime.MinValue into the table.
        /// </summary>
        private DateTime _MsrDate;

        private int _Accuracy;

        private int _TargetType;
        #endregion

        #region Constructors

        public TblBSRawData()
            : base(KEYNAME, "BSRawID")
        {
            BSRawID = 0;
            PointID = 0;
            StationID = 0;
            // The measured values start as DataEmpty, and PPM starts as null. These are the
            // columns GetCreateTable marks nullable. PointID and StationID start at 0, and
            // GetCreateTable constrains them to PointNameControl and Station, so they must be set
            // to existing keys before an insert.
            SD = Distance.DataEmpty;
            HA = Angle.DataEmpty;
            VA = Angle.DataEmpty;
            Ht = Distance.DataEmpty;
            PrismConst = Distance.DataEmpty;
            Temperature = Temperature.DataEmpty;
            Pressure = Pressure.DataEmpty;
            PPM = null;
            MsrDate = DateTime.MinValue;
            Accuracy = 0;
            TargetType = 0;
        }
        #endregion

        #region Properties
        public int BSRawID
        {
            get { return _BSRawID; }
            // Internal, because the key is set either from a read or, after an insert, by
            // OnSetupLastIndentity.
            internal set { _BSRawID = value; Modified = true; }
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
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblBSRawData> list)
        {
            // The throwaway instance only carries the table and key names. BSRawID is absent from
            // the column list, so the database assigns it.
            var table = new TblBSRawData();
            // The thirteen columns, the thirteen VALUES names, and the non-key parameters in
            // OnSetupParameters must match one for one.
            var sql = "INSERT INTO BSRawData (PointID, StationID, SD, HA, VA, Ht, PrismConst, Temperature, Pressure, PPM, MsrDate, Accuracy, TargetType) " +
                "VALUES (@PointID, @StationID, @SD, @HA, @VA, @Ht, @PrismConst, @Temperature, @Pressure, @PPM, @MsrDate, @Accuracy, @TargetType)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblBSRawData ReadFromDB(DBConnection dbConnection, int bSRawID)
        {
            var table = new TblBSRawData();
            return table.ReadFromDB<TblBSRawData>(dbConnection, bSRawID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblBSRawData> SearchDB(DBConnection dbConnection)
        {
            var table = new TblBSRawData();
            return table.SearchDB<TblBSRawData>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblBSRawData> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblBSRawData();
            return table.SearchDB<TblBSRawData>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblBSRawData();
            return table.Count<TblBSRawData>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int bSRawID)
        {
            var table = new TblBSRawData();
            return table.DeleteFromDB<TblBSRawData>(dbConnection, bSRawID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblBSRawData();
            return table.DeleteFromDB<TblBSRawData>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false straight away. Otherwise this object is inserted as a
            // one-element batch, which also gives it its new BSRawID.
            if (dbConnection != null)
            {
                var list = new List<TblBSRawData>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every non-key column is written, so the whole object is saved, not just the fields
            // changed since it was read. BSRawID must already hold the stored key for the WHERE
            // clause to match.
            var sql = "UPDATE BSRawData SET PointID = @PointID, StationID = @StationID, SD = @SD, HA = @HA, VA = @VA, Ht = @Ht, PrismConst = @PrismConst, Temperature = @Temperature, Pressure = @Pressure, PPM = @PPM, MsrDate = @MsrDate, Accuracy = @Accuracy, TargetType = @TargetType " +
                "WHERE BSRawID = @BSRawID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && BSRawID > 0)
            {
                bool result = DeleteFromDB(dbConnection, BSRawID);
                // Marked Modified whatever the delete returns, so the object is no longer treated
                // as an unchanged stored row.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // BSRawID is declared only when updating, because the INSERT omits it. Parameters
            // declared with the extra true are the same ones that GetCreateTable creates as
            // nullable.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BSRawID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SD", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HA", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VA", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Ht", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PrismConst", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Temperature", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Pressure", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PPM", SqlTool.DBItemType.Double, true);
            // MsrDate, Accuracy and TargetType have no nullable flag, matching their non-nullable
            // columns, so they always need a value.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrDate", SqlTool.DBItemType.DateTime);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Accuracy", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetType", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter turns the generic input into this row type so that its fields can be
            // read.
            var item = TConverter<T, TblBSRawData>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@BSRawID", item.BSRawID);
            SqlTool.SetObject(sqlCommand, "@PointID", item.PointID);
            SqlTool.SetObject(sqlCommand, "@StationID", item.StationID);
            // The wrapped measures go through the SqlTool setter for their own type, which turns
            // each wrapper into a database value. The plain ints and the nullable PPM go through
            // SetObject.
            SqlTool.SetDistance(sqlCommand, "@SD", item.SD);
            SqlTool.SetAngle(sqlCommand, "@HA", item.HA);
            SqlTool.SetAngle(sqlCommand, "@VA", item.VA);
            SqlTool.SetDistance(sqlCommand, "@Ht", item.Ht);
            SqlTool.SetDistance(sqlCommand, "@PrismConst", item.PrismConst);
            SqlTool.SetTemperature(sqlCommand, "@Temperature", item.Temperature);
            SqlTool.SetPressure(sqlCommand, "@Pressure", item.Pressure);
            SqlTool.SetObject(sqlCommand, "@PPM", item.PPM);
            SqlTool.SetDateTime(sqlCommand, "@MsrDate", item.MsrDate);
            SqlTool.SetObject(sqlCommand, "@Accuracy", item.Accuracy);
            SqlTool.SetObject(sqlCommand, "@TargetType", item.TargetType);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // The getters mirror the setters in OnSetupDatas: wrapper columns use the matching
            // typed reader, PPM uses the nullable-double reader, and the ints use GetInt.
            BSRawID = SqlTool.GetInt(reader, KeyName, "BSRawID");
            PointID = SqlTool.GetInt(reader, KeyName, "PointID");
            StationID = SqlTool.GetInt(reader, KeyName, "StationID");
            SD = SqlTool.GetDistance(reader, KeyName, "SD");
            HA = SqlTool.GetAngle(reader, KeyName, "HA");
            VA = SqlTool.GetAngle(reader, KeyName, "VA");
            Ht = SqlTool.GetDistance(reader, KeyName, "Ht");
            PrismConst = SqlTool.GetDistance(reader, KeyName, "PrismConst");
            Temperature = SqlTool.GetTemperature(reader, KeyName, "Temperature");
            Pressure = SqlTool.GetPressure(reader, KeyName, "Pressure");
            PPM = SqlTool.GetDoubleNull(reader, KeyName, "PPM");
            MsrDate = SqlTool.GetDateTime(reader, KeyName, "MsrDate");
            Accuracy = SqlTool.GetInt(reader, KeyName, "Accuracy");
            TargetType = SqlTool.GetInt(reader, KeyName, "TargetType");
            // Each assignment above raised Modified, so it is reset last to mark the freshly read
            // row as unchanged.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblBSRawData>(input);
            // Copies the identity the database issued for the last insert into that row, so later
            // key-based update and delete calls find it.
            item.BSRawID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // BSRawID is the generated key. The nine measurement columns from SD to PPM are the
            // nullable ones, and the remaining columns are required.
            SqlCreate.AddPrimaryKey(ref items, "BSRawID", SqlTool.DBItemType.Int);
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
            SqlCreate.AddItem(ref items, "Accuracy", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TargetType", SqlTool.DBItemType.Int);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "PointID", "PointNameControl");
            // Together with the PointID constraint just above, this ties each observation to a
            // Station row and a PointNameControl row.
            SqlCreate.AddConstraint(ref items, "StationID", "Station");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
