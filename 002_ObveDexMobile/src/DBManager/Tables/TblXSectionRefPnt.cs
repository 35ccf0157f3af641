/*
 * Maps rows of the XSectionRefPnt table to objects and back. The static methods create a throwaway
 * instance only to reach the base class's generic calls with this table's name and key column. The
 * row data itself travels in the list or object passed in. The protected overrides declare the
 * command parameters, fill them from a given row, read a row from a reader, and store a newly
 * assigned key back into the inserted row. Property setters raise Modified only when the value
 * actually changes.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Reference point of the cross sections (a section line aims at it): the coordinate it stands for,
    /// its group, the time it was measured and a note.
    /// </summary>
    internal class TblXSectionRefPnt : BaseTables
    {
        /// <summary>
        /// Table name, used for the base constructor, the CREATE TABLE text and as the key name
        /// given to every SqlTool read.
        /// </summary>
        public const string KEYNAME = "XSectionRefPnt";

        #region Fields
        private int xSectionRefPntIDField;
        private int coordIDField;
        private string groupNameField;
        private DateTime msrDateField;
        private string noteField;
        #endregion

        public TblXSectionRefPnt()
            : base(KEYNAME, "XSectionRefPntID")
        {
            // Zero means the row has not been stored yet.
            xSectionRefPntIDField = 0;
            coordIDField = 0;
            groupNameField = null;
            msrDateField = default(DateTime);
            noteField = null;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XSectionRefPntID
        {
            get { return xSectionRefPntIDField; }
            // The setter is internal, so only code in this assembly can change the key; setting
            // the same value leaves Modified as it was.
            internal set { if (xSectionRefPntIDField != value) { xSectionRefPntIDField = value; Modified = true; } }
        }

        /// <summary>Coordinate of the point.</summary>
        public int CoordID
        {
            get { return coordIDField; }
            set { if (coordIDField != value) { coordIDField = value; Modified = true; } }
        }

        /// <summary>Group the point belongs to.</summary>
        public string GroupName
        {
            get { return groupNameField; }
            // String != compares by value, so assigning equal text to GroupName or Note does not
            // mark the row changed.
            set { if (groupNameField != value) { groupNameField = value; Modified = true; } }
        }

        /// <summary>Time the point was measured.</summary>
        public DateTime MsrDate
        {
            get { return msrDateField; }
            set { if (msrDateField != value) { msrDateField = value; Modified = true; } }
        }

        /// <summary>Note of the point.</summary>
        public string Note
        {
            get { return noteField; }
            set { if (noteField != value) { noteField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XSectionRefPntID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXSectionRefPnt> list)
        {
            var o = new TblXSectionRefPnt();
            var q = "INSERT INTO XSectionRefPnt (CoordID, GroupName, MsrDate, Note) " +
                "VALUES (@CoordID, @GroupName, @MsrDate, @Note)";
            // The INSERT text names no key column, since the database assigns it. Its parameter
            // names must match those OnSetupParameters declares when isUpdate is false.
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXSectionRefPnt ReadFromDB(DBConnection dbConnection, int xSectionRefPntID)
        {
            var o = new TblXSectionRefPnt();
            return o.ReadFromDB<TblXSectionRefPnt>(dbConnection, xSectionRefPntID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXSectionRefPnt> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXSectionRefPnt();
            return o.SearchDB<TblXSectionRefPnt>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXSectionRefPnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXSectionRefPnt();
            // Both conditions are handed to the base unchanged; SearchDB without conditions passes
            // null and the ascending order text instead.
            return o.SearchDB<TblXSectionRefPnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXSectionRefPnt();
            return o.Count<TblXSectionRefPnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xSectionRefPntID)
        {
            var o = new TblXSectionRefPnt();
            return o.DeleteFromDB<TblXSectionRefPnt>(dbConnection, xSectionRefPntID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXSectionRefPnt();
            return o.DeleteFromDB<TblXSectionRefPnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns only keys, in ascending or descending order as desc selects, without building
        /// row objects.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXSectionRefPnt();
            return o.GetPrimarykeyList<TblXSectionRefPnt>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // @XSectionRefPntID in the WHERE clause exists only because OnSetupParameters and
            // OnSetupDatas add it when isUpdate is true.
            var q = "UPDATE XSectionRefPnt SET " +
                "CoordID = @CoordID, GroupName = @GroupName, MsrDate = @MsrDate, Note = @Note " +
                "WHERE XSectionRefPntID = @XSectionRefPntID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // The row is wrapped in a one-element list so a single insert takes the same path as
            // the batch, and this object receives the new key. A null connection gives false
            // without any call.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXSectionRefPnt>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of 0 marks a row never stored, so there is nothing to delete.
            if (dbConnection != null && xSectionRefPntIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xSectionRefPntIDField);
                // The object is marked changed after the attempt, whether or not a row was
                // deleted.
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
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionRefPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int);
            // GroupName and Note carry the same true flag here as in GetCreateTable, unlike the
            // Int and DateTime columns.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GroupName", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrDate", SqlTool.DBItemType.DateTime);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // The values come from the converted input row, not from this instance. The static
            // callers run this on a throwaway object.
            var o = TConverter<T, TblXSectionRefPnt>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XSectionRefPntID", o.xSectionRefPntIDField);
            SqlTool.SetObject(sqlCommand, "@CoordID", o.coordIDField);
            SqlTool.SetObject(sqlCommand, "@GroupName", o.groupNameField);
            // MsrDate goes through SetDateTime rather than SetObject, matching the DateTime
            // parameter declared above.
            SqlTool.SetDateTime(sqlCommand, "@MsrDate", o.msrDateField);
            SqlTool.SetObject(sqlCommand, "@Note", o.noteField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            // Each column is read by name, so column order in the query does not matter; null is
            // the fallback given for the string columns.
            xSectionRefPntIDField = SqlTool.GetInt(reader, KeyName, "XSectionRefPntID");
            coordIDField = SqlTool.GetInt(reader, KeyName, "CoordID");
            groupNameField = SqlTool.GetString(reader, KeyName, "GroupName", null);
            msrDateField = SqlTool.GetDateTime(reader, KeyName, "MsrDate");
            noteField = SqlTool.GetString(reader, KeyName, "Note", null);
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXSectionRefPnt>(input);
            // The key goes into the input row, which for the batch insert is each list element
            // rather than the throwaway object.
            o.xSectionRefPntIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        /// <summary>
        /// The column list mirrors the parameters above; a new column has to be added here, in both
        /// SQL texts and in every override.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref l, "XSectionRefPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "CoordID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "GroupName", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref l, "MsrDate", SqlTool.DBItemType.DateTime);
            SqlCreate.AddItem(ref l, "Note", SqlTool.DBItemType.String, true);

            // Adds a constraint on CoordID that names the Coordinate table.
            SqlCreate.AddConstraint(ref l, "CoordID", "Coordinate");

            // The same column list yields CREATE TABLE text for the given database type.
            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
