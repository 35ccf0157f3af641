/*
 * Maps rows of the BuildFormTemplate table, each a named template owned by a section set, to
 * objects and back using the BaseTables helpers. The static methods build a throwaway instance to
 * carry the table name and TemplateID key into the inherited generic calls. For writes,
 * OnSetupParameters declares and OnSetupDatas fills the @ parameters named in the INSERT and
 * UPDATE text, adding the key only for updates. After an insert OnSetupLastIndentity puts the new
 * key on the row; OnReadFromDB loads a row without marking it changed, and GetCreateTable lists
 * the same three columns.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Named build form template of a section set; its points are in TemplatePnt, and a form-control
    /// measure point names the template it was measured for.
    /// </summary>
    internal class TblBuildFormTemplate : BaseTables
    {
        /// <summary>
        /// Given to the base constructor and to GetCreateTable; the SQL strings write the table
        /// name out separately.
        /// </summary>
        public const string KEYNAME = "BuildFormTemplate";

        #region Fields
        /// <summary>
        /// Written directly by OnReadFromDB and OnSetupLastIndentity, so those paths leave Modified
        /// untouched.
        /// </summary>
        private int templateIDField;
        private int xSectionsIDField;
        private string nameField;
        #endregion

        /// <summary>
        /// Gives the base the table name and the TemplateID key column; the static methods create
        /// one only to call the inherited helpers.
        /// </summary>
        public TblBuildFormTemplate()
            : base(KEYNAME, "TemplateID")
        {
            // Zero means the row has not been stored yet.
            templateIDField = 0;
            xSectionsIDField = 0;
            nameField = string.Empty;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int TemplateID
        {
            get { return templateIDField; }
            // Modified is raised only on a real change; the setter is internal, so outside the
            // assembly the key can be read but not set.
            internal set { if (templateIDField != value) { templateIDField = value; Modified = true; } }
        }

        /// <summary>Section set (XSections) the template belongs to.</summary>
        public int XSectionsID
        {
            get { return xSectionsIDField; }
            set { if (xSectionsIDField != value) { xSectionsIDField = value; Modified = true; } }
        }

        /// <summary>Name of the template (the buildFormName of the job XML).</summary>
        public string Name
        {
            get { return nameField; }
            // Value comparison of strings: the same text is no change, while null against empty
            // counts as one.
            set { if (nameField != value) { nameField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the TemplateID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblBuildFormTemplate> list)
        {
            var o = new TblBuildFormTemplate();
            // TemplateID is not in the column list; the key parameter is added only when isUpdate
            // is true, matching this statement.
            var q = "INSERT INTO BuildFormTemplate (XSectionsID, Name) " +
                "VALUES (@XSectionsID, @Name)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblBuildFormTemplate ReadFromDB(DBConnection dbConnection, int templateID)
        {
            var o = new TblBuildFormTemplate();
            return o.ReadFromDB<TblBuildFormTemplate>(dbConnection, templateID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblBuildFormTemplate> SearchDB(DBConnection dbConnection)
        {
            var o = new TblBuildFormTemplate();
            // With no condition every row is returned; the order text comes from the base.
            return o.SearchDB<TblBuildFormTemplate>(dbConnection, null, o.GetOrderCommandUp());
        }

        /// <summary>
        /// Both text arguments go to the base unchanged.
        /// </summary>
        public static List<TblBuildFormTemplate> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblBuildFormTemplate();
            return o.SearchDB<TblBuildFormTemplate>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// The condition text is passed on as given; the instance only supplies table identity.
        /// </summary>
        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblBuildFormTemplate();
            return o.Count<TblBuildFormTemplate>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int templateID)
        {
            var o = new TblBuildFormTemplate();
            return o.DeleteFromDB<TblBuildFormTemplate>(dbConnection, templateID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblBuildFormTemplate();
            return o.DeleteFromDB<TblBuildFormTemplate>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns keys only; condition and desc go to the base unchanged.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblBuildFormTemplate();
            return o.GetPrimarykeyList<TblBuildFormTemplate>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Writes both data columns each time and matches the row by the current TemplateID, so
            // the key must come from an insert or a read first.
            var q = "UPDATE BuildFormTemplate SET " +
                "XSectionsID = @XSectionsID, Name = @Name " +
                "WHERE TemplateID = @TemplateID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection stops here with false; otherwise the one-item list lets the list
            // insert store the new key on this object.
            return dbConnection != null && AddToDB(dbConnection, new List<TblBuildFormTemplate>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of zero or less skips the delete; after a delete Modified is set whatever the
            // result, and the key field is not cleared.
            if (dbConnection != null && templateIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, templateIDField);
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @TemplateID is declared only for UPDATE; names and types must line up with
            // OnSetupDatas and both SQL strings.
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TemplateID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionsID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values come from the fields of the converted input, not from this instance.
            var o = TConverter<T, TblBuildFormTemplate>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@TemplateID", o.templateIDField);
            SqlTool.SetObject(sqlCommand, "@XSectionsID", o.xSectionsIDField);
            SqlTool.SetObject(sqlCommand, "@Name", o.nameField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            templateIDField = SqlTool.GetInt(reader, KeyName, "TemplateID");
            xSectionsIDField = SqlTool.GetInt(reader, KeyName, "XSectionsID");
            nameField = SqlTool.GetString(reader, KeyName, "Name");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblBuildFormTemplate>(input);
            // Setting the field instead of the setter keeps Modified as it was.
            o.templateIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // Must list the same columns as OnSetupParameters and OnReadFromDB; the constraint
            // names XSections as the table XSectionsID points at.
            SqlCreate.AddPrimaryKey(ref l, "TemplateID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "XSectionsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "Name", SqlTool.DBItemType.String);

            SqlCreate.AddConstraint(ref l, "XSectionsID", "XSections");

            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
