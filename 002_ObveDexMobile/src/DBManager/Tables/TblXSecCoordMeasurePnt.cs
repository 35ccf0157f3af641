/*
 * Maps rows of the XSecCoordMeasurePnt table, each tying a stored coordinate to an optional
 * total-station observation and an optional GNSS observation, to objects and back. The static
 * methods create a throwaway instance so the BaseTables methods know the table and key column,
 * then hand them SQL text with named placeholders. OnSetupParameters declares those placeholders
 * and OnSetupDatas fills them from the fields of the row being written. OnReadFromDB loads fields
 * from a reader, and OnSetupLastIndentity copies the new key back after an insert. Property
 * setters raise Modified only on a real change, while reads and key assignment write the fields
 * directly.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Point measured by the cross-section coordinate survey: the coordinate it stored and the raw
    /// observation it comes from.
    /// </summary>
    internal class TblXSecCoordMeasurePnt : BaseTables
    {
        /// <summary>
        /// Passed to the base constructor with the key column name; every static method reaches the
        /// base through a new instance, so this pairing is what picks the table.
        /// </summary>
        public const string KEYNAME = "XSecCoordMeasurePnt";

        #region Fields
        private int xSecCoordMsrPntIDField;
        private int coordIDField;
        /// <summary>
        /// This field and the next are nullable because a point may lack either observation. They
        /// map to nullable columns, which is why both carry the true flag in OnSetupParameters and
        /// GetCreateTable.
        /// </summary>
        private int? tsRawIDField;
        private int? gpsRawIDField;
        #endregion

        public TblXSecCoordMeasurePnt()
            : base(KEYNAME, "XSecCoordMsrPntID")
        {
            // Zero means the row has not been stored yet.
            xSecCoordMsrPntIDField = 0;
            coordIDField = 0;
            tsRawIDField = null;
            gpsRawIDField = null;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XSecCoordMsrPntID
        {
            get { return xSecCoordMsrPntIDField; }
            internal set { if (xSecCoordMsrPntIDField != value) { xSecCoordMsrPntIDField = value; Modified = true; } }
        }

        /// <summary>Coordinate stored for the point.</summary>
        public int CoordID
        {
            get { return coordIDField; }
            set { if (coordIDField != value) { coordIDField = value; Modified = true; } }
        }

        /// <summary>Total-station observation of the point.</summary>
        public int? TSRawID
        {
            get { return tsRawIDField; }
            // The comparison is lifted over int?, so null equals null. Assigning null to a fresh
            // object leaves Modified false, while changing null to 7 sets it.
            set { if (tsRawIDField != value) { tsRawIDField = value; Modified = true; } }
        }

        /// <summary>GNSS observation of the point.</summary>
        public int? GPSRawID
        {
            get { return gpsRawIDField; }
            set { if (gpsRawIDField != value) { gpsRawIDField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XSecCoordMsrPntID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXSecCoordMeasurePnt> list)
        {
            var o = new TblXSecCoordMeasurePnt();
            // The key column is left out because the database assigns it. Each placeholder must
            // have the same name as one declared in OnSetupParameters.
            var q = "INSERT INTO XSecCoordMeasurePnt (CoordID, TSRawID, GPSRawID) " +
                "VALUES (@CoordID, @TSRawID, @GPSRawID)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXSecCoordMeasurePnt ReadFromDB(DBConnection dbConnection, int xSecCoordMsrPntID)
        {
            var o = new TblXSecCoordMeasurePnt();
            return o.ReadFromDB<TblXSecCoordMeasurePnt>(dbConnection, xSecCoordMsrPntID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXSecCoordMeasurePnt> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXSecCoordMeasurePnt();
            // A null condition applies no filter; GetOrderCommandUp supplies the key ordering.
            return o.SearchDB<TblXSecCoordMeasurePnt>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXSecCoordMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXSecCoordMeasurePnt();
            return o.SearchDB<TblXSecCoordMeasurePnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXSecCoordMeasurePnt();
            return o.Count<TblXSecCoordMeasurePnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xSecCoordMsrPntID)
        {
            var o = new TblXSecCoordMeasurePnt();
            return o.DeleteFromDB<TblXSecCoordMeasurePnt>(dbConnection, xSecCoordMsrPntID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXSecCoordMeasurePnt();
            return o.DeleteFromDB<TblXSecCoordMeasurePnt>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXSecCoordMeasurePnt();
            return o.GetPrimarykeyList<TblXSecCoordMeasurePnt>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every column is rewritten whether or not it changed. The WHERE placeholder is
            // declared and filled only on the isUpdate branches below.
            var q = "UPDATE XSecCoordMeasurePnt SET " +
                "CoordID = @CoordID, TSRawID = @TSRawID, GPSRawID = @GPSRawID " +
                "WHERE XSecCoordMsrPntID = @XSecCoordMsrPntID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false before the base is reached. The one-item list sends
            // this object through the static insert, which sets its key.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXSecCoordMeasurePnt>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && xSecCoordMsrPntIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xSecCoordMsrPntIDField);
                // Modified is set whatever b holds. The key field keeps its old value after the
                // delete.
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // Only an update needs the key parameter, because the INSERT text has no
            // @XSecCoordMsrPntID.
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSecCoordMsrPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int);
            // The true argument lets the parameter take null, in step with the int? field it is
            // filled from.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values come from input, which need not be this object; in the static paths this
            // object is a throwaway and the list rows are the inputs.
            var o = TConverter<T, TblXSecCoordMeasurePnt>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XSecCoordMsrPntID", o.xSecCoordMsrPntIDField);
            SqlTool.SetObject(sqlCommand, "@CoordID", o.coordIDField);
            SqlTool.SetObject(sqlCommand, "@TSRawID", o.tsRawIDField);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", o.gpsRawIDField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            xSecCoordMsrPntIDField = SqlTool.GetInt(reader, KeyName, "XSecCoordMsrPntID");
            coordIDField = SqlTool.GetInt(reader, KeyName, "CoordID");
            // GetIntNull pairs with the int? field, keeping a missing observation distinct from
            // the key value 0.
            tsRawIDField = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            gpsRawIDField = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXSecCoordMeasurePnt>(input);
            // The key goes straight into the field, so it does not mark the row Modified as the
            // internal setter would.
            o.xSecCoordMsrPntIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // Nullability here must match OnSetupParameters and the field types: CoordID is
            // required and the two raw references are optional.
            SqlCreate.AddPrimaryKey(ref l, "XSecCoordMsrPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "CoordID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "TSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "GPSRawID", SqlTool.DBItemType.Int, true);

            // Each reference column is tied to its table: CoordID to Coordinate, TSRawID to
            // TSRawData and GPSRawID to GPSRawData.
            SqlCreate.AddConstraint(ref l, "CoordID", "Coordinate");
            SqlCreate.AddConstraint(ref l, "TSRawID", "TSRawData");
            SqlCreate.AddConstraint(ref l, "GPSRawID", "GPSRawData");

            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
