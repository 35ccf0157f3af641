/*
 * Maps rows of the BuildForm table to objects and back through the shared BaseTables helpers. Each
 * static method creates a throwaway instance only so the inherited generic methods run with this
 * table's name and key column, then hands them SQL text, a key or a search condition. Writes rely
 * on two overrides kept in step: OnSetupParameters declares the @ parameters and OnSetupDatas
 * fills them from a row, using the same names as the INSERT and UPDATE strings.
 * OnSetupLastIndentity stores the new key on an inserted row, OnReadFromDB loads one, and
 * GetCreateTable describes the same five columns.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// One build form (the shape of one kind of work) of a cross section. Attributes holds the
    /// BuildFormAttributesT bits and the before/after change flags (0x04 before, 0x10 after).
    /// </summary>
    internal class TblBuildForm : BaseTables
    {
        /// <summary>
        /// Handed to the base constructor and used as the table name in GetCreateTable; the SQL
        /// strings spell BuildForm out on their own, so renaming the table means editing them too.
        /// </summary>
        public const string KEYNAME = "BuildForm";

        #region Fields
        /// <summary>
        /// OnReadFromDB and OnSetupLastIndentity write these fields directly, bypassing the
        /// setters, so those paths never raise Modified.
        /// </summary>
        private int buildFormIDField;
        private int xSectionIDField;
        private string nameField;
        private int xSectTypeIDField;
        private int attributesField;
        #endregion

        /// <summary>
        /// Gives the base the table name and key column; every static method below builds one of
        /// these only to reach the inherited helpers.
        /// </summary>
        public TblBuildForm()
            : base(KEYNAME, "BuildFormID")
        {
            // Zero means the row has not been stored yet.
            buildFormIDField = 0;
            xSectionIDField = 0;
            nameField = string.Empty;
            xSectTypeIDField = 0;
            attributesField = 0;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int BuildFormID
        {
            get { return buildFormIDField; }
            // Setters raise Modified only when the value differs, so assigning the current value
            // leaves a clean row clean.
            internal set { if (buildFormIDField != value) { buildFormIDField = value; Modified = true; } }
        }

        /// <summary>Cross section the form belongs to.</summary>
        public int XSectionID
        {
            get { return xSectionIDField; }
            set { if (xSectionIDField != value) { xSectionIDField = value; Modified = true; } }
        }

        /// <summary>Name of the build form.</summary>
        public string Name
        {
            get { return nameField; }
            // String != compares by value, so "A" to "A" is no change, but null to empty is.
            set { if (nameField != value) { nameField = value; Modified = true; } }
        }

        /// <summary>Kind of work (XSectType).</summary>
        public int XSectTypeID
        {
            get { return xSectTypeIDField; }
            set { if (xSectTypeIDField != value) { xSectTypeIDField = value; Modified = true; } }
        }

        /// <summary>Attribute bits of the form.</summary>
        public int Attributes
        {
            get { return attributesField; }
            set { if (attributesField != value) { attributesField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the BuildFormID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblBuildForm> list)
        {
            var o = new TblBuildForm();
            // BuildFormID is left out of the column list; OnSetupParameters and OnSetupDatas add
            // @BuildFormID only when isUpdate is true, which matches this statement.
            var q = "INSERT INTO BuildForm (XSectionID, Name, XSectTypeID, Attributes) " +
                "VALUES (@XSectionID, @Name, @XSectTypeID, @Attributes)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblBuildForm ReadFromDB(DBConnection dbConnection, int buildFormID)
        {
            var o = new TblBuildForm();
            return o.ReadFromDB<TblBuildForm>(dbConnection, buildFormID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblBuildForm> SearchDB(DBConnection dbConnection)
        {
            var o = new TblBuildForm();
            // A null condition applies no filter; only the order text comes from the base.
            return o.SearchDB<TblBuildForm>(dbConnection, null, o.GetOrderCommandUp());
        }

        /// <summary>
        /// searchCondition and orderCondition are SQL text passed to the base unchanged.
        /// </summary>
        public static List<TblBuildForm> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblBuildForm();
            return o.SearchDB<TblBuildForm>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// Counts through the same condition text; the instance only carries the table identity.
        /// </summary>
        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblBuildForm();
            return o.Count<TblBuildForm>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int buildFormID)
        {
            var o = new TblBuildForm();
            return o.DeleteFromDB<TblBuildForm>(dbConnection, buildFormID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblBuildForm();
            return o.DeleteFromDB<TblBuildForm>(dbConnection, searchCondition);
        }

        /// <summary>
        /// The condition and the desc flag are passed on unchanged; the list holds keys only, not
        /// rows.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblBuildForm();
            return o.GetPrimarykeyList<TblBuildForm>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every data column is written each time, changed or not, and the row is found by the
            // current key, so the key must first come from an insert or a read.
            var q = "UPDATE BuildForm SET " +
                "XSectionID = @XSectionID, Name = @Name, XSectTypeID = @XSectTypeID, " +
                "Attributes = @Attributes " +
                "WHERE BuildFormID = @BuildFormID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false before any list is built; otherwise the row goes into
            // a one-item list so the list insert's key assignment lands on this object.
            return dbConnection != null && AddToDB(dbConnection, new List<TblBuildForm>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Only a positive key is deleted; Modified is set after the call whatever it returned,
            // and the key field keeps its old value.
            if (dbConnection != null && buildFormIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, buildFormIDField);
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter exists only for UPDATE; names and types must match OnSetupDatas
            // and both SQL strings, or a statement meets an unbound or unknown parameter.
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BuildFormID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectTypeID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Attributes", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values are taken from the fields of the converted input, not from this instance,
            // which for static calls is only the throwaway helper.
            var o = TConverter<T, TblBuildForm>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@BuildFormID", o.buildFormIDField);
            SqlTool.SetObject(sqlCommand, "@XSectionID", o.xSectionIDField);
            SqlTool.SetObject(sqlCommand, "@Name", o.nameField);
            SqlTool.SetObject(sqlCommand, "@XSectTypeID", o.xSectTypeIDField);
            SqlTool.SetObject(sqlCommand, "@Attributes", o.attributesField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            buildFormIDField = SqlTool.GetInt(reader, KeyName, "BuildFormID");
            xSectionIDField = SqlTool.GetInt(reader, KeyName, "XSectionID");
            nameField = SqlTool.GetString(reader, KeyName, "Name");
            xSectTypeIDField = SqlTool.GetInt(reader, KeyName, "XSectTypeID");
            attributesField = SqlTool.GetInt(reader, KeyName, "Attributes");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblBuildForm>(input);
            // Writing the field rather than the internal setter leaves Modified as it was on the
            // inserted row.
            o.buildFormIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // Column names and types here must match OnSetupParameters and OnReadFromDB; a column
            // added in one place and not the others breaks reads or writes.
            SqlCreate.AddPrimaryKey(ref l, "BuildFormID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "XSectionID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref l, "XSectTypeID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "Attributes", SqlTool.DBItemType.Int);

            // Names XSection and XSectType as the tables that XSectionID and XSectTypeID point at.
            SqlCreate.AddConstraint(ref l, "XSectionID", "XSection");
            SqlCreate.AddConstraint(ref l, "XSectTypeID", "XSectType");

            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
