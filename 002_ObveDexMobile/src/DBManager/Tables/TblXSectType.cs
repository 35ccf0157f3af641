/*
 * Maps rows of the XSectType table, a key plus a name, to objects and back. The static methods
 * create a throwaway instance so BaseTables knows the table and key column, and pass it SQL with
 * named placeholders. OnSetupParameters declares those placeholders and OnSetupDatas fills them
 * from the row being written. OnReadFromDB loads a row from a reader, and OnSetupLastIndentity
 * stores the key the database assigned on insert. The Name setter raises Modified only on an
 * actual change.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Kind of work of a build form (for example 掘削工), written as the xSectType of the job XML.
    /// </summary>
    internal class TblXSectType : BaseTables
    {
        /// <summary>
        /// Used both as the table name in the base constructor and as the table name in
        /// GetCreateTable, so the schema and the queries name the same table.
        /// </summary>
        public const string KEYNAME = "XSectType";

        #region Fields
        private int xSectTypeIDField;
        private string nameField;
        #endregion

        public TblXSectType()
            : base(KEYNAME, "XSectTypeID")
        {
            // Zero means the row has not been stored yet.
            xSectTypeIDField = 0;
            // Name starts as an empty string rather than null. Its column is created without the
            // nullable flag.
            nameField = string.Empty;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XSectTypeID
        {
            get { return xSectTypeIDField; }
            internal set { if (xSectTypeIDField != value) { xSectTypeIDField = value; Modified = true; } }
        }

        /// <summary>Name of the kind of work.</summary>
        public string Name
        {
            get { return nameField; }
            // String != compares values, so null and "" differ. On a fresh object, assigning ""
            // leaves Modified false, while assigning null sets it.
            set { if (nameField != value) { nameField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XSectTypeID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXSectType> list)
        {
            var o = new TblXSectType();
            // Only Name is inserted; the key comes from the database and is copied back by
            // OnSetupLastIndentity.
            var q = "INSERT INTO XSectType (Name) " +
                "VALUES (@Name)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXSectType ReadFromDB(DBConnection dbConnection, int xSectTypeID)
        {
            var o = new TblXSectType();
            return o.ReadFromDB<TblXSectType>(dbConnection, xSectTypeID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXSectType> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXSectType();
            // A null condition means no filter; the order comes from GetOrderCommandUp.
            return o.SearchDB<TblXSectType>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXSectType> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXSectType();
            return o.SearchDB<TblXSectType>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXSectType();
            return o.Count<TblXSectType>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xSectTypeID)
        {
            var o = new TblXSectType();
            return o.DeleteFromDB<TblXSectType>(dbConnection, xSectTypeID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXSectType();
            return o.DeleteFromDB<TblXSectType>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXSectType();
            return o.GetPrimarykeyList<TblXSectType>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // The WHERE clause uses the key placeholder, which exists only when the parameter
            // setup runs with isUpdate true.
            var q = "UPDATE XSectType SET " +
                "Name = @Name " +
                "WHERE XSectTypeID = @XSectTypeID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection short-circuits to false. Otherwise this object goes through the
            // static insert as a one-item list, so it gets its key.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXSectType>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && xSectTypeIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xSectTypeIDField);
                // Modified is set whether or not the delete succeeded, and xSectTypeIDField keeps
                // its value.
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
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectTypeID", SqlTool.DBItemType.Int);
            // Name is declared without the nullable flag, matching its column in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values are read from input, which in the static paths is a list row rather than this
            // throwaway instance.
            var o = TConverter<T, TblXSectType>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XSectTypeID", o.xSectTypeIDField);
            SqlTool.SetObject(sqlCommand, "@Name", o.nameField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            xSectTypeIDField = SqlTool.GetInt(reader, KeyName, "XSectTypeID");
            // The fields are loaded in the same column set that GetCreateTable defines.
            nameField = SqlTool.GetString(reader, KeyName, "Name");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXSectType>(input);
            // The key is written to the field, bypassing the setter, so assigning it does not mark
            // the row Modified.
            o.xSectTypeIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref l, "XSectTypeID", SqlTool.DBItemType.Int);
            // Name is created as a non-nullable string column, and the table has no constraints to
            // other tables.
            SqlCreate.AddItem(ref l, "Name", SqlTool.DBItemType.String);

            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
