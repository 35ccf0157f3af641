/*
 * Maps the FormControlMeasurePnts table onto a row object whose property setters mark the row as
 * changed. The static methods each build a throwaway instance so the inherited generic helpers get
 * this table's name and key column. Every write runs an SQL text whose placeholders are first
 * declared by OnSetupParameters and then filled for each item by OnSetupDatas; the key parameter
 * is added only for UPDATE. OnReadFromDB loads a row from a reader and clears the change flag, and
 * GetCreateTable produces the CREATE TABLE text with its link to the Alignment table.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for a group of form-control measure points: the classification (FormControl,
    /// QualityInspection, bySupervisor, byInspector, ExtraFormControl, Any), work name, observer, note,
    /// the alignment measured along and whether the group is written on export (Deliverable).
    /// </summary>
    public class TblFormControlMeasurePnts : BaseTables
    {
        /// <summary>
        /// Table name handed to the base constructor and to SqlCreate.GetCreateTable; it has to
        /// stay identical to the table named in the INSERT and UPDATE texts below.
        /// </summary>
        public const string KEYNAME = "FormControlMeasurePnts";

        #region Fields

        /// <summary>
        /// Key assigned by the database; it stays 0 until the row is stored, which is why the
        /// instance DeleteFromDB checks for a value above 0.
        /// </summary>
        private int _FCMsrPntsID;//主キー

        private string _Classification;

        private string _WorkName;

        private string _Observer;

        private string _Note;

        private int _AlignmentID;

        private bool _Deliverable;
        #endregion

        #region Constructors

        /// <summary>
        /// Each default is assigned through a property setter, so a new row starts with Modified
        /// set to true. Classification starts as an empty string, while WorkName, Observer and Note
        /// start as null, the three columns declared nullable in OnSetupParameters and
        /// GetCreateTable.
        /// </summary>
        public TblFormControlMeasurePnts()
            : base(KEYNAME, "FCMsrPntsID")
        {
            FCMsrPntsID = 0;
            Classification = string.Empty;
            WorkName = null;
            Observer = null;
            Note = null;
            AlignmentID = 0;
            Deliverable = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter is internal, so only code in this assembly, such as OnReadFromDB and
        /// OnSetupLastIndentity, can set the key.
        /// </summary>
        public int FCMsrPntsID
        {
            get { return _FCMsrPntsID; }
            internal set { _FCMsrPntsID = value; Modified = true; }
        }

        public string Classification
        {
            get { return _Classification; }
            set { _Classification = value; Modified = true; }
        }

        public string WorkName
        {
            get { return _WorkName; }
            set { _WorkName = value; Modified = true; }
        }

        public string Observer
        {
            get { return _Observer; }
            set { _Observer = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }

        public int AlignmentID
        {
            get { return _AlignmentID; }
            set { _AlignmentID = value; Modified = true; }
        }

        public bool Deliverable
        {
            get { return _Deliverable; }
            set { _Deliverable = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// The key column is left out of the INSERT because the database assigns it; each inserted
        /// item then receives its key through OnSetupLastIndentity.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblFormControlMeasurePnts> list)
        {
            var table = new TblFormControlMeasurePnts();
            var sql = "INSERT INTO FormControlMeasurePnts (Classification, WorkName, Observer, Note, AlignmentID, Deliverable) VALUES (@Classification, @WorkName, @Observer, @Note, @AlignmentID, @Deliverable)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the FCMsrPntsID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false before anything runs; otherwise this row is wrapped
            // in a one-item list and goes through the same batch insert as the static overload.
            return dbConnection != null && AddToDB(dbConnection, new List<TblFormControlMeasurePnts>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every non-key column is rewritten, so any property left at its constructor default
            // overwrites the stored value; @FCMsrPntsID in the WHERE clause exists only because
            // OnSetupParameters adds it when isUpdate is true.
            var sql = "UPDATE FormControlMeasurePnts SET Classification = @Classification, WorkName = @WorkName, Observer = @Observer, Note = @Note, AlignmentID = @AlignmentID, Deliverable = @Deliverable WHERE FCMsrPntsID = @FCMsrPntsID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _FCMsrPntsID > 0)
            {
                // Deletes by key through the static overload; Modified is set afterwards whatever
                // the result, and _FCMsrPntsID keeps its old value.
                bool ret = DeleteFromDB(dbConnection, _FCMsrPntsID);
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblFormControlMeasurePnts ReadFromDB(DBConnection dbConnection, int fCMsrPntsID)
        {
            var table = new TblFormControlMeasurePnts();
            return table.ReadFromDB<TblFormControlMeasurePnts>(dbConnection, fCMsrPntsID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblFormControlMeasurePnts> SearchDB(DBConnection dbConnection)
        {
            var table = new TblFormControlMeasurePnts();
            // GetOrderCommandUp supplies the ascending order on the key, and the null search
            // condition means no filter.
            return table.SearchDB<TblFormControlMeasurePnts>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblFormControlMeasurePnts> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblFormControlMeasurePnts();
            return table.SearchDB<TblFormControlMeasurePnts>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblFormControlMeasurePnts();
            return table.Count<TblFormControlMeasurePnts>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int fCMsrPntsID)
        {
            var table = new TblFormControlMeasurePnts();
            return table.DeleteFromDB<TblFormControlMeasurePnts>(dbConnection, fCMsrPntsID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblFormControlMeasurePnts();
            return table.DeleteFromDB<TblFormControlMeasurePnts>(dbConnection, searchCondition);
        }

        /// <summary>
        /// desc picks descending key order instead of ascending.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblFormControlMeasurePnts();
            return table.GetPrimarykeyList<TblFormControlMeasurePnts>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// Only declares the parameters; their values are filled later by OnSetupDatas under the
        /// same names. The true flag is passed for exactly the three text columns that may be null.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FCMsrPntsID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Classification", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WorkName", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Observer", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AlignmentID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Deliverable", SqlTool.DBItemType.Bit);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter gives the generic input as this row type, so the same command can be
            // filled once for each item of a batch.
            var item = TConverter<T, TblFormControlMeasurePnts>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@FCMsrPntsID", item.FCMsrPntsID);
            SqlTool.SetObject(sqlCommand, "@Classification", item.Classification);
            SqlTool.SetObject(sqlCommand, "@WorkName", item.WorkName);
            SqlTool.SetObject(sqlCommand, "@Observer", item.Observer);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
            SqlTool.SetObject(sqlCommand, "@AlignmentID", item.AlignmentID);
            // Deliverable goes into a Bit parameter and comes back through GetBool in
            // OnReadFromDB.
            SqlTool.SetObject(sqlCommand, "@Deliverable", item.Deliverable);
        }

        /// <summary>
        /// Each property setter sets Modified while the row is loaded, so Modified is cleared as
        /// the last step; moved higher, a freshly read row would be reported as changed.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            FCMsrPntsID = SqlTool.GetInt(reader, KeyName, "FCMsrPntsID");
            Classification = SqlTool.GetString(reader, KeyName, "Classification");
            // The extra null argument is given only for the nullable columns WorkName, Observer
            // and Note, not for Classification.
            WorkName = SqlTool.GetString(reader, KeyName, "WorkName", null);
            Observer = SqlTool.GetString(reader, KeyName, "Observer", null);
            Note = SqlTool.GetString(reader, KeyName, "Note", null);
            AlignmentID = SqlTool.GetInt(reader, KeyName, "AlignmentID");
            Deliverable = SqlTool.GetBool(reader, KeyName, "Deliverable");
            Modified = false;
        }

        /// <summary>
        /// Gives the just-inserted item the key from GetLastIndentity; the internal setter also
        /// leaves that item with Modified set.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblFormControlMeasurePnts>(input);
            item.FCMsrPntsID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Columns appear in the same order and with the same nullable flags as in
        /// OnSetupParameters; a new column has to be added here, in both SQL texts, in both setup
        /// methods and in OnReadFromDB.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "FCMsrPntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Classification", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "WorkName", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "Observer", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "AlignmentID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Deliverable", SqlTool.DBItemType.Bit);

            // Ties AlignmentID to the Alignment table, so each group must name an alignment that
            // is stored there.
            SqlCreate.AddConstraint(ref items, "AlignmentID", "Alignment");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
