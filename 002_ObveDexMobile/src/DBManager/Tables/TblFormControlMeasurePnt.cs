/*
 * Maps one FormControlMeasurePnt row, a measured point within a form-control group, to an object
 * and moves it to and from the database through BaseTables. Every setter raises Modified, and
 * OnReadFromDB clears it once all thirteen columns are loaded. The static methods supply the SQL
 * and conditions; OnSetupParameters declares the placeholders and OnSetupDatas fills them in the
 * same order, with the key added only for updates, and OnSetupLastIndentity writes the identity
 * reported by GetLastIndentity into the item's key. GetCreateTable builds the matching table,
 * where every nullable property maps to a nullable column and most ID columns carry a constraint
 * to their table.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one measured point of a form-control group (FCMsrPntsID): the raw observation it
    /// comes from (one of TSRawID, GPSRawID, ImpRawID), the cross section, build form and template (0
    /// for none) it was measured for, the targeted composed point or, without one, the code the user
    /// typed, its cumulative distance and centre-line offset, and a note.
    /// </summary>
    public class TblFormControlMeasurePnt : BaseTables
    {
        /// <summary>
        /// Passed to the base and used by GetCreateTable as the table name; the INSERT and UPDATE
        /// strings name the table literally, so a rename touches both.
        /// </summary>
        public const string KEYNAME = "FormControlMeasurePnt";

        #region Fields

        private int _FCMsrPntID;//主キー

        /// <summary>
        /// Non-nullable and constrained to FormControlMeasurePnts, so the default 0 has to be
        /// replaced with an existing group key before the row is inserted.
        /// </summary>
        private int _FCMsrPntsID;

        /// <summary>
        /// TSRawID, GPSRawID and ImpRawID are all nullable and each is constrained to its own
        /// raw-data table, so an unused source is stored as NULL.
        /// </summary>
        private int? _TSRawID;

        private int? _GPSRawID;

        private int? _ImpRawID;

        /// <summary>
        /// XSectionID and BuildFormID are nullable and constrained, unlike TemplateID below.
        /// </summary>
        private int? _XSectionID;

        private int? _BuildFormID;

        /// <summary>
        /// A plain int with no constraint in GetCreateTable, so its value, 0 included, is not
        /// checked against another table.
        /// </summary>
        private int _TemplateID;

        /// <summary>
        /// Nullable and constrained to ComposedPnt; UserCode below is the nullable text used when
        /// this is null.
        /// </summary>
        private int? _TargetPointID;

        private string _UserCode;

        /// <summary>
        /// Stored as Double columns and read back with SqlTool.GetDistance; both start as
        /// Distance.DataEmpty.
        /// </summary>
        private Distance _CumulativeDist;

        private Distance _CLOffset;

        private string _Note;
        #endregion

        #region Constructors

        /// <summary>
        /// All fields are assigned through their properties, so a new object starts with Modified
        /// true and every optional ID set to null.
        /// </summary>
        public TblFormControlMeasurePnt()
            : base(KEYNAME, "FCMsrPntID")
        {
            FCMsrPntID = 0;
            FCMsrPntsID = 0;
            TSRawID = null;
            GPSRawID = null;
            ImpRawID = null;
            XSectionID = null;
            BuildFormID = null;
            TemplateID = 0;
            TargetPointID = null;
            UserCode = null;
            CumulativeDist = Distance.DataEmpty;
            CLOffset = Distance.DataEmpty;
            Note = null;
        }
        #endregion

        #region Properties
        public int FCMsrPntID
        {
            get { return _FCMsrPntID; }
            // The key setter is internal; here only OnReadFromDB and OnSetupLastIndentity assign
            // it.
            internal set { _FCMsrPntID = value; Modified = true; }
        }

        public int FCMsrPntsID
        {
            get { return _FCMsrPntsID; }
            set { _FCMsrPntsID = value; Modified = true; }
        }

        public int? TSRawID
        {
            get { return _TSRawID; }
            set { _TSRawID = value; Modified = true; }
        }

        public int? GPSRawID
        {
            get { return _GPSRawID; }
            set { _GPSRawID = value; Modified = true; }
        }

        public int? ImpRawID
        {
            get { return _ImpRawID; }
            set { _ImpRawID = value; Modified = true; }
        }

        public int? XSectionID
        {
            get { return _XSectionID; }
            set { _XSectionID = value; Modified = true; }
        }

        public int? BuildFormID
        {
            get { return _BuildFormID; }
            set { _BuildFormID = value; Modified = true; }
        }

        public int TemplateID
        {
            get { return _TemplateID; }
            set { _TemplateID = value; Modified = true; }
        }

        public int? TargetPointID
        {
            get { return _TargetPointID; }
            set { _TargetPointID = value; Modified = true; }
        }

        public string UserCode
        {
            get { return _UserCode; }
            set { _UserCode = value; Modified = true; }
        }

        public Distance CumulativeDist
        {
            get { return _CumulativeDist; }
            set { _CumulativeDist = value; Modified = true; }
        }

        public Distance CLOffset
        {
            get { return _CLOffset; }
            set { _CLOffset = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblFormControlMeasurePnt> list)
        {
            // A temporary instance carries this table's name and key column into the base insert.
            var table = new TblFormControlMeasurePnt();
            // The key column is left out so the database assigns it; the twelve placeholders must
            // match the names declared in OnSetupParameters with isUpdate false.
            var sql = "INSERT INTO FormControlMeasurePnt (FCMsrPntsID, TSRawID, GPSRawID, ImpRawID, XSectionID, BuildFormID, TemplateID, TargetPointID, UserCode, CumulativeDist, CLOffset, Note) VALUES (@FCMsrPntsID, @TSRawID, @GPSRawID, @ImpRawID, @XSectionID, @BuildFormID, @TemplateID, @TargetPointID, @UserCode, @CumulativeDist, @CLOffset, @Note)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the FCMsrPntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection short-circuits to false; otherwise this row is inserted as a
            // one-element list so single and batch inserts share one path.
            return dbConnection != null && AddToDB(dbConnection, new List<TblFormControlMeasurePnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // @FCMsrPntID in the WHERE clause exists only because the setup methods add it when
            // isUpdate is true.
            var sql = "UPDATE FormControlMeasurePnt SET FCMsrPntsID = @FCMsrPntsID, TSRawID = @TSRawID, GPSRawID = @GPSRawID, ImpRawID = @ImpRawID, XSectionID = @XSectionID, BuildFormID = @BuildFormID, TemplateID = @TemplateID, TargetPointID = @TargetPointID, UserCode = @UserCode, CumulativeDist = @CumulativeDist, CLOffset = @CLOffset, Note = @Note WHERE FCMsrPntID = @FCMsrPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _FCMsrPntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _FCMsrPntID);
                // Modified is raised whether or not the delete reported success; the key field
                // keeps its value.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblFormControlMeasurePnt ReadFromDB(DBConnection dbConnection, int fCMsrPntID)
        {
            var table = new TblFormControlMeasurePnt();
            return table.ReadFromDB<TblFormControlMeasurePnt>(dbConnection, fCMsrPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblFormControlMeasurePnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblFormControlMeasurePnt();
            return table.SearchDB<TblFormControlMeasurePnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// Both condition strings are passed to the base unchanged.
        /// </summary>
        public static List<TblFormControlMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblFormControlMeasurePnt();
            return table.SearchDB<TblFormControlMeasurePnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblFormControlMeasurePnt();
            return table.Count<TblFormControlMeasurePnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int fCMsrPntID)
        {
            var table = new TblFormControlMeasurePnt();
            return table.DeleteFromDB<TblFormControlMeasurePnt>(dbConnection, fCMsrPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblFormControlMeasurePnt();
            return table.DeleteFromDB<TblFormControlMeasurePnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// desc switches the returned keys to descending order.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblFormControlMeasurePnt();
            return table.GetPrimarykeyList<TblFormControlMeasurePnt>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // Declares parameters in the column order of GetCreateTable; only the key depends on
            // isUpdate.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FCMsrPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FCMsrPntsID", SqlTool.DBItemType.Int);
            // The trailing true marks the nullable parameters, matching the nullable flags in
            // GetCreateTable and the GetIntNull and GetString reads.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ImpRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BuildFormID", SqlTool.DBItemType.Int, true);
            // Declared without the nullable flag because TemplateID is a plain int that always
            // carries a value.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TemplateID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetPointID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@UserCode", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CLOffset", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter casts the generic input to this row type; values are then bound under the
            // same names the SQL uses.
            var item = TConverter<T, TblFormControlMeasurePnt>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@FCMsrPntID", item.FCMsrPntID);
            SqlTool.SetObject(sqlCommand, "@FCMsrPntsID", item.FCMsrPntsID);
            SqlTool.SetObject(sqlCommand, "@TSRawID", item.TSRawID);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", item.GPSRawID);
            SqlTool.SetObject(sqlCommand, "@ImpRawID", item.ImpRawID);
            SqlTool.SetObject(sqlCommand, "@XSectionID", item.XSectionID);
            SqlTool.SetObject(sqlCommand, "@BuildFormID", item.BuildFormID);
            SqlTool.SetObject(sqlCommand, "@TemplateID", item.TemplateID);
            SqlTool.SetObject(sqlCommand, "@TargetPointID", item.TargetPointID);
            SqlTool.SetObject(sqlCommand, "@UserCode", item.UserCode);
            SqlTool.SetObject(sqlCommand, "@CumulativeDist", item.CumulativeDist);
            SqlTool.SetObject(sqlCommand, "@CLOffset", item.CLOffset);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Non-nullable integers use GetInt and nullable ones GetIntNull, so a NULL in a
            // nullable column comes back as null.
            FCMsrPntID = SqlTool.GetInt(reader, KeyName, "FCMsrPntID");
            FCMsrPntsID = SqlTool.GetInt(reader, KeyName, "FCMsrPntsID");
            TSRawID = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            GPSRawID = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
            ImpRawID = SqlTool.GetIntNull(reader, KeyName, "ImpRawID");
            XSectionID = SqlTool.GetIntNull(reader, KeyName, "XSectionID");
            BuildFormID = SqlTool.GetIntNull(reader, KeyName, "BuildFormID");
            TemplateID = SqlTool.GetInt(reader, KeyName, "TemplateID");
            TargetPointID = SqlTool.GetIntNull(reader, KeyName, "TargetPointID");
            // UserCode and Note fall back to null when the column is NULL.
            UserCode = SqlTool.GetString(reader, KeyName, "UserCode", null);
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            CLOffset = SqlTool.GetDistance(reader, KeyName, "CLOffset");
            Note = SqlTool.GetString(reader, KeyName, "Note", null);
            // Must come after all the assignments above, since each property set raises Modified
            // again.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblFormControlMeasurePnt>(input);
            // Stores the identity reported by GetLastIndentity in the item passed in, which may be
            // any row of the batch.
            item.FCMsrPntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The primary key is added first; the rest follow the order and nullability of the
            // parameters.
            SqlCreate.AddPrimaryKey(ref items, "FCMsrPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "FCMsrPntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "GPSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "ImpRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "XSectionID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "BuildFormID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "TemplateID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TargetPointID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "UserCode", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "CLOffset", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);

            // Each constrained column is linked to the table it refers to; TemplateID, UserCode,
            // the distances and Note get none.
            SqlCreate.AddConstraint(ref items, "FCMsrPntsID", "FormControlMeasurePnts");
            SqlCreate.AddConstraint(ref items, "TSRawID", "TSRawData");
            SqlCreate.AddConstraint(ref items, "GPSRawID", "GPSRawData");
            SqlCreate.AddConstraint(ref items, "ImpRawID", "ImpRawData");
            SqlCreate.AddConstraint(ref items, "XSectionID", "XSection");
            SqlCreate.AddConstraint(ref items, "BuildFormID", "BuildForm");
            // The referenced column is named explicitly as ComposedPntID, since it differs from
            // this column's name TargetPointID.
            SqlCreate.AddConstraint(ref items, "TargetPointID", "ComposedPnt", "ComposedPntID");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
