/*
 * Maps one row of XRadialMeasurePnt, a measured point under a XRadialMeasurePnts cross section, to
 * an object that tracks its own changes, and wraps the BaseTables helpers for insert, read,
 * search, count, update and delete. The row points to its parent through XRadialMeasurePntsID and
 * to up to two observation rows through the nullable TSRawID and GPSRawID; XRadialMeasurePole rows
 * point back to this row's key. Static wrappers build a fresh instance to reach the inherited
 * instance helpers, while the overridden hooks declare and fill the SQL parameters, load a row and
 * store the key the database assigned. Adding a column means changing both SQL strings, both
 * parameter hooks, OnReadFromDB and GetCreateTable together.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// One measured point of a radial cross-section survey (XRadialMeasurePntsID) and the raw
    /// observation it comes from.
    /// </summary>
    internal class TblXRadialMeasurePnt : BaseTables
    {
        public const string KEYNAME = "XRadialMeasurePnt";

        #region Fields
        private int xRadialMeasurePntIDField;
        private int xRadialMeasurePntsIDField;
        private int? tsRawIDField;
        private int? gpsRawIDField;
        private bool poleExistField;
        #endregion

        public TblXRadialMeasurePnt()
            : base(KEYNAME, "XRadialMeasurePntID")
        {
            // Zero means the row has not been stored yet.
            xRadialMeasurePntIDField = 0;
            // The parent key starts at 0 and is written as it stands by the insert, so it has to
            // be set to a stored XRadialMeasurePnts key first.
            xRadialMeasurePntsIDField = 0;
            // The two observation keys start as null, not 0; they are declared with the extra true
            // flag in OnSetupParameters and GetCreateTable and read back with GetIntNull into
            // int?.
            tsRawIDField = null;
            gpsRawIDField = null;
            poleExistField = false;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XRadialMeasurePntID
        {
            get { return xRadialMeasurePntIDField; }
            // Outside the assembly the key can only be read.
            internal set { if (xRadialMeasurePntIDField != value) { xRadialMeasurePntIDField = value; Modified = true; } }
        }

        /// <summary>Cross section (XRadialMeasurePnts) the point belongs to.</summary>
        public int XRadialMeasurePntsID
        {
            get { return xRadialMeasurePntsIDField; }
            // Setters raise Modified only on a real change: after reading a row with
            // XRadialMeasurePntsID 3, assigning 3 leaves Modified false, assigning 4 sets it true.
            set { if (xRadialMeasurePntsIDField != value) { xRadialMeasurePntsIDField = value; Modified = true; } }
        }

        /// <summary>Total-station observation of the point.</summary>
        public int? TSRawID
        {
            get { return tsRawIDField; }
            // Comparison uses lifted int? semantics: null to 7 and 7 to null both count as
            // changes, null to null does not.
            set { if (tsRawIDField != value) { tsRawIDField = value; Modified = true; } }
        }

        /// <summary>GNSS observation of the point.</summary>
        public int? GPSRawID
        {
            get { return gpsRawIDField; }
            set { if (gpsRawIDField != value) { gpsRawIDField = value; Modified = true; } }
        }

        /// <summary>True while pole points follow the point.</summary>
        public bool PoleExist
        {
            get { return poleExistField; }
            // Stored in a Bit column; nothing in this class compares it with the
            // XRadialMeasurePole rows that actually exist for the point.
            set { if (poleExistField != value) { poleExistField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XRadialMeasurePntID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXRadialMeasurePnt> list)
        {
            var o = new TblXRadialMeasurePnt();
            // The key column is absent from the INSERT, so the parameter hooks only add
            // @XRadialMeasurePntID when isUpdate is true.
            var q = "INSERT INTO XRadialMeasurePnt (XRadialMeasurePntsID, TSRawID, GPSRawID, PoleExist) " +
                "VALUES (@XRadialMeasurePntsID, @TSRawID, @GPSRawID, @PoleExist)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXRadialMeasurePnt ReadFromDB(DBConnection dbConnection, int xRadialMeasurePntID)
        {
            var o = new TblXRadialMeasurePnt();
            // Loads the row with this key through OnReadFromDB; what comes back when no row
            // matches is left to the base helper.
            return o.ReadFromDB<TblXRadialMeasurePnt>(dbConnection, xRadialMeasurePntID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXRadialMeasurePnt> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXRadialMeasurePnt();
            return o.SearchDB<TblXRadialMeasurePnt>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXRadialMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXRadialMeasurePnt();
            // Both condition strings go to the base helper unchanged, so they must use this
            // table's column names.
            return o.SearchDB<TblXRadialMeasurePnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXRadialMeasurePnt();
            // Takes the same kind of condition as SearchDB but gives only the number of matching
            // rows.
            return o.Count<TblXRadialMeasurePnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xRadialMeasurePntID)
        {
            var o = new TblXRadialMeasurePnt();
            // Deletes by key alone, with no key check and no change to any object's Modified flag.
            return o.DeleteFromDB<TblXRadialMeasurePnt>(dbConnection, xRadialMeasurePntID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXRadialMeasurePnt();
            // A condition on XRadialMeasurePntsID removes every point of one cross section in one
            // call; XRadialMeasurePole rows that refer to those points are not touched here.
            return o.DeleteFromDB<TblXRadialMeasurePnt>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXRadialMeasurePnt();
            // Returns only the keys of matching rows, largest first when desc is true.
            return o.GetPrimarykeyList<TblXRadialMeasurePnt>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every data column, nullable keys included, is rewritten from the object, and the row
            // is found by its key alone.
            var q = "UPDATE XRadialMeasurePnt SET " +
                "XRadialMeasurePntsID = @XRadialMeasurePntsID, TSRawID = @TSRawID, " +
                "GPSRawID = @GPSRawID, PoleExist = @PoleExist " +
                "WHERE XRadialMeasurePntID = @XRadialMeasurePntID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false before any work; otherwise the object runs through the
            // list insert as a list of one.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXRadialMeasurePnt>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && xRadialMeasurePntIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xRadialMeasurePntIDField);
                // Modified is set whether or not the delete succeeded, and the field still holds
                // the deleted key afterwards.
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XRadialMeasurePntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XRadialMeasurePntsID", SqlTool.DBItemType.Int);
            // The trailing true on both observation keys matches the same flag on those columns in
            // GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PoleExist", SqlTool.DBItemType.Bit);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values come from the converted input row, not from this instance, because the static
            // AddToDB runs a whole list through one fresh instance.
            var o = TConverter<T, TblXRadialMeasurePnt>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XRadialMeasurePntID", o.xRadialMeasurePntIDField);
            SqlTool.SetObject(sqlCommand, "@XRadialMeasurePntsID", o.xRadialMeasurePntsIDField);
            // The int? values go to SetObject as they are, so what a null becomes in the command
            // is up to SqlTool.
            SqlTool.SetObject(sqlCommand, "@TSRawID", o.tsRawIDField);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", o.gpsRawIDField);
            SqlTool.SetObject(sqlCommand, "@PoleExist", o.poleExistField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            xRadialMeasurePntIDField = SqlTool.GetInt(reader, KeyName, "XRadialMeasurePntID");
            xRadialMeasurePntsIDField = SqlTool.GetInt(reader, KeyName, "XRadialMeasurePntsID");
            // GetIntNull rather than GetInt, because these two columns are the nullable ones and
            // their fields are int?.
            tsRawIDField = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            gpsRawIDField = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
            poleExistField = SqlTool.GetBool(reader, KeyName, "PoleExist");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXRadialMeasurePnt>(input);
            // The field is written directly, not through the key setter, so receiving a key does
            // not set Modified.
            o.xRadialMeasurePntIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // Column types must match OnSetupParameters: Int for the three keys, with the true
            // flag on the two observation keys, and Bit for PoleExist.
            SqlCreate.AddPrimaryKey(ref l, "XRadialMeasurePntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "XRadialMeasurePntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "TSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "GPSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "PoleExist", SqlTool.DBItemType.Bit);

            // Target tables are named as plain strings; XRadialMeasurePnts is the KEYNAME of
            // TblXRadialMeasurePnts, so a rename there must be copied here.
            SqlCreate.AddConstraint(ref l, "XRadialMeasurePntsID", "XRadialMeasurePnts");
            SqlCreate.AddConstraint(ref l, "TSRawID", "TSRawData");
            SqlCreate.AddConstraint(ref l, "GPSRawID", "GPSRawData");

            // KEYNAME here is also the table name written into the INSERT and UPDATE strings
            // above.
            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
