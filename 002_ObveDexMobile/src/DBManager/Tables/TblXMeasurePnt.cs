/*
 * Holds one row of the XMeasurePnt table and carries it to and from the database through
 * BaseTables. Static helpers build a throwaway TblXMeasurePnt so the base works on this table's
 * name and key column, for insert, read by key, search, count, key listing and delete; the
 * instance methods insert, update or delete this row. The setters mark Modified only when the new
 * value differs, and the read and key hooks write the backing fields directly, so loading a row or
 * storing its key does not mark it changed. OnSetupParameters and OnSetupDatas bind the eleven
 * data columns, plus the key for an update, in the order GetCreateTable declares them.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// One measured point of a cross-section width survey (XMeasurePntsID): the raw observation it
    /// comes from, its distance along the section, side and kind, and its measuring state.
    /// </summary>
    internal class TblXMeasurePnt : BaseTables
    {
        /// <summary>
        /// Table name for the base constructor and GetCreateTable; the SQL texts spell it out
        /// separately.
        /// </summary>
        public const string KEYNAME = "XMeasurePnt";

        #region Fields
        /// <summary>
        /// Backing fields; OnReadFromDB, OnSetupDatas and OnSetupLastIndentity use them directly,
        /// bypassing the change check in the setters.
        /// </summary>
        private int xMeasurePntIDField;
        private int xMeasurePntsIDField;
        private int? parentIDField;
        /// <summary>
        /// TSRawID and GPSRawID link to TSRawData and GPSRawData through the constraints in
        /// GetCreateTable; either may be null.
        /// </summary>
        private int? tsRawIDField;
        private int? gpsRawIDField;
        private Distance stakeLenField;
        private int msrStateField;
        private bool backSightField;
        private int pointTypeField;
        private int tpNumberField;
        private bool noSortFlagField;
        private int leftSideField;
        #endregion

        /// <summary>
        /// Fields are assigned directly, so construction itself does not set Modified, unlike the
        /// table classes that initialise through their setters.
        /// </summary>
        public TblXMeasurePnt()
            : base(KEYNAME, "XMeasurePntID")
        {
            // Zero means the row has not been stored yet.
            xMeasurePntIDField = 0;
            xMeasurePntsIDField = 0;
            parentIDField = null;
            tsRawIDField = null;
            gpsRawIDField = null;
            // StakeLen starts as Distance.DataEmpty rather than zero; every nullable link starts
            // as null.
            stakeLenField = Distance.DataEmpty;
            msrStateField = 0;
            backSightField = false;
            pointTypeField = 0;
            tpNumberField = 0;
            noSortFlagField = false;
            leftSideField = 0;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XMeasurePntID
        {
            get { return xMeasurePntIDField; }
            // Modified is set only on a real change: assigning 5 to a key that is already 5 leaves
            // the flag as it was.
            internal set { if (xMeasurePntIDField != value) { xMeasurePntIDField = value; Modified = true; } }
        }

        /// <summary>Cross section (XMeasurePnts) the point belongs to.</summary>
        public int XMeasurePntsID
        {
            get { return xMeasurePntsIDField; }
            set { if (xMeasurePntsIDField != value) { xMeasurePntsIDField = value; Modified = true; } }
        }

        /// <summary>Parent the point is sorted under; null for none.</summary>
        public int? ParentID
        {
            get { return parentIDField; }
            // The int? comparison is lifted: null to null counts as equal and does nothing, while
            // null to 3 or 3 to null marks the row.
            set { if (parentIDField != value) { parentIDField = value; Modified = true; } }
        }

        /// <summary>Total-station observation of the point.</summary>
        public int? TSRawID
        {
            get { return tsRawIDField; }
            set { if (tsRawIDField != value) { tsRawIDField = value; Modified = true; } }
        }

        /// <summary>GNSS observation of the point.</summary>
        public int? GPSRawID
        {
            get { return gpsRawIDField; }
            set { if (gpsRawIDField != value) { gpsRawIDField = value; Modified = true; } }
        }

        /// <summary>Distance of the point from the start of the section.</summary>
        public Distance StakeLen
        {
            get { return stakeLenField; }
            // Whether an equal StakeLen is skipped depends on the != that Distance defines.
            set { if (stakeLenField != value) { stakeLenField = value; Modified = true; } }
        }

        /// <summary>Measuring state of the point.</summary>
        public int MsrState
        {
            get { return msrStateField; }
            set { if (msrStateField != value) { msrStateField = value; Modified = true; } }
        }

        /// <summary>True for a back-sight point.</summary>
        public bool BackSight
        {
            get { return backSightField; }
            set { if (backSightField != value) { backSightField = value; Modified = true; } }
        }

        /// <summary>Kind of point (centre, width, turning point ...).</summary>
        public int PointType
        {
            get { return pointTypeField; }
            set { if (pointTypeField != value) { pointTypeField = value; Modified = true; } }
        }

        /// <summary>Number of the turning point.</summary>
        public int TPNumber
        {
            get { return tpNumberField; }
            set { if (tpNumberField != value) { tpNumberField = value; Modified = true; } }
        }

        /// <summary>True when the point is kept out of the sort.</summary>
        public bool NoSortFlag
        {
            get { return noSortFlagField; }
            set { if (noSortFlagField != value) { noSortFlagField = value; Modified = true; } }
        }

        /// <summary>Side of the centre line the point is on.</summary>
        public int LeftSide
        {
            get { return leftSideField; }
            set { if (leftSideField != value) { leftSideField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XMeasurePntID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXMeasurePnt> list)
        {
            var o = new TblXMeasurePnt();
            // XMeasurePntID is left out of the columns so the database assigns it; every @ name
            // here must be one that OnSetupParameters declares.
            var q = "INSERT INTO XMeasurePnt (XMeasurePntsID, ParentID, TSRawID, GPSRawID, StakeLen, MsrState, " +
                "BackSight, PointType, TPNumber, NoSortFlag, LeftSide) " +
                "VALUES (@XMeasurePntsID, @ParentID, @TSRawID, @GPSRawID, @StakeLen, @MsrState, " +
                "@BackSight, @PointType, @TPNumber, @NoSortFlag, @LeftSide)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXMeasurePnt ReadFromDB(DBConnection dbConnection, int xMeasurePntID)
        {
            var o = new TblXMeasurePnt();
            // Loads the row with this key through OnReadFromDB.
            return o.ReadFromDB<TblXMeasurePnt>(dbConnection, xMeasurePntID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXMeasurePnt> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXMeasurePnt();
            return o.SearchDB<TblXMeasurePnt>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXMeasurePnt();
            // Both conditions pass unchanged to the base SearchDB; the parameterless overload uses
            // null and the key order.
            return o.SearchDB<TblXMeasurePnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXMeasurePnt();
            // searchCondition goes unchanged to the base Count.
            return o.Count<TblXMeasurePnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xMeasurePntID)
        {
            var o = new TblXMeasurePnt();
            // The instance DeleteFromDB calls this only for a key above zero.
            return o.DeleteFromDB<TblXMeasurePnt>(dbConnection, xMeasurePntID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXMeasurePnt();
            return o.DeleteFromDB<TblXMeasurePnt>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXMeasurePnt();
            // desc is passed through to choose the order of the returned keys.
            return o.GetPrimarykeyList<TblXMeasurePnt>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Rewrites all eleven data columns; @XMeasurePntID in the WHERE clause is the only row
            // selector, so the key must come from a read or an insert.
            var q = "UPDATE XMeasurePnt SET " +
                "XMeasurePntsID = @XMeasurePntsID, ParentID = @ParentID, TSRawID = @TSRawID, " +
                "GPSRawID = @GPSRawID, StakeLen = @StakeLen, MsrState = @MsrState, " +
                "BackSight = @BackSight, PointType = @PointType, TPNumber = @TPNumber, " +
                "NoSortFlag = @NoSortFlag, LeftSide = @LeftSide " +
                "WHERE XMeasurePntID = @XMeasurePntID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false without running anything; otherwise this row is
            // inserted as a one-item list and takes its new key there.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXMeasurePnt>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && xMeasurePntIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xMeasurePntIDField);
                // Modified is set after the call whether or not the delete succeeded.
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @XMeasurePntID is declared only for the UPDATE, whose WHERE clause needs it.
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XMeasurePntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XMeasurePntsID", SqlTool.DBItemType.Int);
            // The trailing true on ParentID, TSRawID, GPSRawID and StakeLen matches the flag on
            // the same columns in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ParentID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StakeLen", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrState", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BackSight", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TPNumber", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@NoSortFlag", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LeftSide", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Reading the backing fields gives the same values the properties would return.
            var o = TConverter<T, TblXMeasurePnt>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XMeasurePntID", o.xMeasurePntIDField);
            SqlTool.SetObject(sqlCommand, "@XMeasurePntsID", o.xMeasurePntsIDField);
            SqlTool.SetObject(sqlCommand, "@ParentID", o.parentIDField);
            SqlTool.SetObject(sqlCommand, "@TSRawID", o.tsRawIDField);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", o.gpsRawIDField);
            // StakeLen, the one Distance column, is written through SetDistance; the rest go
            // through SetObject.
            SqlTool.SetDistance(sqlCommand, "@StakeLen", o.stakeLenField);
            SqlTool.SetObject(sqlCommand, "@MsrState", o.msrStateField);
            SqlTool.SetObject(sqlCommand, "@BackSight", o.backSightField);
            SqlTool.SetObject(sqlCommand, "@PointType", o.pointTypeField);
            SqlTool.SetObject(sqlCommand, "@TPNumber", o.tpNumberField);
            SqlTool.SetObject(sqlCommand, "@NoSortFlag", o.noSortFlagField);
            SqlTool.SetObject(sqlCommand, "@LeftSide", o.leftSideField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            xMeasurePntIDField = SqlTool.GetInt(reader, KeyName, "XMeasurePntID");
            xMeasurePntsIDField = SqlTool.GetInt(reader, KeyName, "XMeasurePntsID");
            // The three optional links are read with GetIntNull into the int? fields, matching
            // their flagged columns.
            parentIDField = SqlTool.GetIntNull(reader, KeyName, "ParentID");
            tsRawIDField = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            gpsRawIDField = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
            stakeLenField = SqlTool.GetDistance(reader, KeyName, "StakeLen");
            msrStateField = SqlTool.GetInt(reader, KeyName, "MsrState");
            backSightField = SqlTool.GetBool(reader, KeyName, "BackSight");
            pointTypeField = SqlTool.GetInt(reader, KeyName, "PointType");
            tpNumberField = SqlTool.GetInt(reader, KeyName, "TPNumber");
            noSortFlagField = SqlTool.GetBool(reader, KeyName, "NoSortFlag");
            leftSideField = SqlTool.GetInt(reader, KeyName, "LeftSide");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXMeasurePnt>(input);
            // Writing the field directly stores the generated key without marking the row
            // Modified, unlike the other table classes, which set the key through a property.
            o.xMeasurePntIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        /// <summary>
        /// Returns the CREATE TABLE text; the column order and the true flags mirror
        /// OnSetupParameters.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref l, "XMeasurePntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "XMeasurePntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "ParentID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "TSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "GPSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "StakeLen", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "MsrState", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "BackSight", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref l, "PointType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "TPNumber", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "NoSortFlag", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref l, "LeftSide", SqlTool.DBItemType.Int);

            // The three constraints tie the section, and each observation link, to its table;
            // ParentID gets none.
            SqlCreate.AddConstraint(ref l, "XMeasurePntsID", "XMeasurePnts");
            SqlCreate.AddConstraint(ref l, "TSRawID", "TSRawData");
            SqlCreate.AddConstraint(ref l, "GPSRawID", "GPSRawData");

            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
