/*
 * Maps the FormCtrlTarget table onto a row object: one target per row, belonging to a
 * cross-section set, with three enum columns stored as integers. The static methods each build a
 * throwaway instance so the inherited generic helpers get this table's name and key column. INSERT
 * and UPDATE texts get their placeholders declared by OnSetupParameters and filled by
 * OnSetupDatas, the key parameter only for UPDATE. OnReadFromDB casts the stored integers back to
 * the enums and clears the change flag, and GetCreateTable yields the CREATE TABLE text linked to
 * XSections.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one form-control target of a cross-section set (XSectionsID): the work type, the
    /// controlled item, the scope and region names and the kind of its target points. Its composed
    /// points are rows of FormCtrlTargetPnt.
    /// </summary>
    public class TblFormCtrlTarget : BaseTables
    {
        /// <summary>
        /// Table name handed to the base constructor and to GetCreateTable; it must match the table
        /// named in the INSERT and UPDATE texts.
        /// </summary>
        public const string KEYNAME = "FormCtrlTarget";

        #region Fields

        /// <summary>
        /// Database-assigned key; 0 means the row has not been stored, and the instance
        /// DeleteFromDB then does nothing.
        /// </summary>
        private int _FormCtrlTargetID;//主キー

        /// <summary>
        /// Cross-section set that owns this target; GetCreateTable links it to the XSections table.
        /// </summary>
        private int _XSectionsID;

        /// <summary>
        /// Stored as its integer value and cast back when read, so renumbering FormCtrlWorkType
        /// members would change the meaning of rows already stored; the same holds for ControlItem
        /// and TargetPntType.
        /// </summary>
        private FormCtrlWorkType _WorkType;

        private FormCtrlItemType _ControlItem;

        private string _TargetScope;

        /// <summary>
        /// The spelling TargetRegio is the column name used in both SQL texts, the parameter names,
        /// OnReadFromDB and GetCreateTable; renaming it means changing all of them together.
        /// </summary>
        private string _TargetRegio;

        private FormCtrlPntType _TargetPntType;
        #endregion

        #region Constructors

        /// <summary>
        /// Every default goes through a setter, so a new target starts with Modified set. Its
        /// defaults are RE_CutWork, Height, ShoulderToe and two empty strings.
        /// </summary>
        public TblFormCtrlTarget()
            : base(KEYNAME, "FormCtrlTargetID")
        {
            FormCtrlTargetID = 0;
            XSectionsID = 0;
            WorkType = FormCtrlWorkType.RE_CutWork;
            ControlItem = FormCtrlItemType.Height;
            TargetScope = string.Empty;
            TargetRegio = string.Empty;
            TargetPntType = FormCtrlPntType.ShoulderToe;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The internal setter keeps key assignment inside this assembly, where OnReadFromDB and
        /// OnSetupLastIndentity use it.
        /// </summary>
        public int FormCtrlTargetID
        {
            get { return _FormCtrlTargetID; }
            internal set { _FormCtrlTargetID = value; Modified = true; }
        }

        public int XSectionsID
        {
            get { return _XSectionsID; }
            set { _XSectionsID = value; Modified = true; }
        }

        public FormCtrlWorkType WorkType
        {
            get { return _WorkType; }
            set { _WorkType = value; Modified = true; }
        }

        public FormCtrlItemType ControlItem
        {
            get { return _ControlItem; }
            set { _ControlItem = value; Modified = true; }
        }

        public string TargetScope
        {
            get { return _TargetScope; }
            set { _TargetScope = value; Modified = true; }
        }

        public string TargetRegio
        {
            get { return _TargetRegio; }
            set { _TargetRegio = value; Modified = true; }
        }

        public FormCtrlPntType TargetPntType
        {
            get { return _TargetPntType; }
            set { _TargetPntType = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblFormCtrlTarget> list)
        {
            var table = new TblFormCtrlTarget();
            // FormCtrlTargetID is not in the column list; the database assigns it, and
            // OnSetupLastIndentity copies it back onto each inserted item.
            var sql = "INSERT INTO FormCtrlTarget (XSectionsID, WorkType, ControlItem, TargetScope, TargetRegio, TargetPntType) VALUES (@XSectionsID, @WorkType, @ControlItem, @TargetScope, @TargetRegio, @TargetPntType)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the FormCtrlTargetID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // Returns false on a null connection without calling the database; otherwise reuses
            // the batch insert with a one-item list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblFormCtrlTarget>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // All six non-key columns are overwritten from the current property values; the
            // @FormCtrlTargetID placeholder is declared only when OnSetupParameters runs with
            // isUpdate true.
            var sql = "UPDATE FormCtrlTarget SET XSectionsID = @XSectionsID, WorkType = @WorkType, ControlItem = @ControlItem, TargetScope = @TargetScope, TargetRegio = @TargetRegio, TargetPntType = @TargetPntType WHERE FormCtrlTargetID = @FormCtrlTargetID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _FormCtrlTargetID > 0)
            {
                // The static delete by key does the work; Modified is set whatever it returns, and
                // the key field keeps its value.
                bool ret = DeleteFromDB(dbConnection, _FormCtrlTargetID);
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblFormCtrlTarget ReadFromDB(DBConnection dbConnection, int formCtrlTargetID)
        {
            var table = new TblFormCtrlTarget();
            return table.ReadFromDB<TblFormCtrlTarget>(dbConnection, formCtrlTargetID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblFormCtrlTarget> SearchDB(DBConnection dbConnection)
        {
            var table = new TblFormCtrlTarget();
            // GetOrderCommandUp gives ascending key order; null means no search condition.
            return table.SearchDB<TblFormCtrlTarget>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblFormCtrlTarget> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblFormCtrlTarget();
            return table.SearchDB<TblFormCtrlTarget>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblFormCtrlTarget();
            return table.Count<TblFormCtrlTarget>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int formCtrlTargetID)
        {
            var table = new TblFormCtrlTarget();
            return table.DeleteFromDB<TblFormCtrlTarget>(dbConnection, formCtrlTargetID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblFormCtrlTarget();
            return table.DeleteFromDB<TblFormCtrlTarget>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblFormCtrlTarget();
            return table.GetPrimarykeyList<TblFormCtrlTarget>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// The three enum columns are declared Int, and no column here is passed the nullable flag,
        /// so TargetScope and TargetRegio are treated as required strings.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FormCtrlTargetID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionsID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WorkType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ControlItem", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetScope", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetRegio", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetPntType", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter gives the generic input as this row type, so one command serves each item
            // of a batch insert.
            var item = TConverter<T, TblFormCtrlTarget>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@FormCtrlTargetID", item.FormCtrlTargetID);
            SqlTool.SetObject(sqlCommand, "@XSectionsID", item.XSectionsID);
            // The enum values are handed to SetObject as they are, against parameters declared as
            // Int in OnSetupParameters.
            SqlTool.SetObject(sqlCommand, "@WorkType", item.WorkType);
            SqlTool.SetObject(sqlCommand, "@ControlItem", item.ControlItem);
            SqlTool.SetObject(sqlCommand, "@TargetScope", item.TargetScope);
            SqlTool.SetObject(sqlCommand, "@TargetRegio", item.TargetRegio);
            SqlTool.SetObject(sqlCommand, "@TargetPntType", item.TargetPntType);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            FormCtrlTargetID = SqlTool.GetInt(reader, KeyName, "FormCtrlTargetID");
            XSectionsID = SqlTool.GetInt(reader, KeyName, "XSectionsID");
            // A plain cast from the stored int succeeds even for a number with no named member: a
            // stored 99 becomes (FormCtrlWorkType)99 without an error.
            WorkType = (FormCtrlWorkType)SqlTool.GetInt(reader, KeyName, "WorkType");
            ControlItem = (FormCtrlItemType)SqlTool.GetInt(reader, KeyName, "ControlItem");
            TargetScope = SqlTool.GetString(reader, KeyName, "TargetScope");
            TargetRegio = SqlTool.GetString(reader, KeyName, "TargetRegio");
            TargetPntType = (FormCtrlPntType)SqlTool.GetInt(reader, KeyName, "TargetPntType");
            // Setters set Modified during loading, so it is cleared only after every column has
            // been read.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblFormCtrlTarget>(input);
            // The key from GetLastIndentity is written to the item just inserted, which becomes
            // its FormCtrlTargetID.
            item.FormCtrlTargetID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Column order and types mirror OnSetupParameters; a new column also needs both SQL texts,
        /// both setup methods and OnReadFromDB.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "FormCtrlTargetID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "XSectionsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "WorkType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "ControlItem", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TargetScope", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "TargetRegio", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "TargetPntType", SqlTool.DBItemType.Int);

            // Links XSectionsID to the XSections table, so every target belongs to a stored
            // cross-section set.
            SqlCreate.AddConstraint(ref items, "XSectionsID", "XSections");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
