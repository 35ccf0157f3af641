using System.Collections.Generic;
using System.Text;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// One column or constraint of a table definition. The tables build a list of these and turn
    /// it into a CREATE TABLE statement for SQLite or SQL Server Compact.
    /// </summary>
    public class SqlCreate
    {
        /// <summary>Column name (for a constraint, the referencing column)</summary>
        public string Name { get; private set; }

        /// <summary>Column kind</summary>
        public SqlTool.DBItemType Type { get; private set; }

        /// <summary>Length of a string column (0: no limit)</summary>
        public int Size { get; private set; }

        /// <summary>NULL allowed</summary>
        public bool IsNull { get; private set; }

        /// <summary>Values must be unique</summary>
        public bool IsUnique { get; private set; }

        /// <summary>Key column</summary>
        public bool IsPrimaryKey { get; private set; }

        /// <summary>Key assigned by the database, counting up without reuse</summary>
        public bool IsIdentity { get; private set; }

        /// <summary>Referenced table of a foreign key (null for a column)</summary>
        public string RefTable { get; private set; }

        /// <summary>Referenced column of a foreign key</summary>
        public string RefColumn { get; private set; }

        #region Building the list

        /// <summary>Adds the key column, assigned by the database.</summary>
        public static void AddPrimaryKey(ref List<SqlCreate> list, string name, SqlTool.DBItemType type)
        {
            AddPrimaryKey(ref list, name, type, true);
        }

        /// <summary>Adds the key column; identity false means the caller supplies the key.</summary>
        public static void AddPrimaryKey(ref List<SqlCreate> list, string name, SqlTool.DBItemType type, bool identity)
        {
            Add(ref list, new SqlCreate { Name = name, Type = type, IsPrimaryKey = true, IsIdentity = identity });
        }

        /// <summary>Adds a NOT NULL column.</summary>
        public static void AddItem(ref List<SqlCreate> list, string name, SqlTool.DBItemType type)
        {
            AddItem(ref list, name, type, 0, false, false);
        }

        /// <summary>Adds a column; isNull allows NULL.</summary>
        public static void AddItem(ref List<SqlCreate> list, string name, SqlTool.DBItemType type, bool isNull)
        {
            AddItem(ref list, name, type, 0, isNull, false);
        }

        /// <summary>Adds a column; isNull allows NULL, isUnique forbids repeated values.</summary>
        public static void AddItem(ref List<SqlCreate> list, string name, SqlTool.DBItemType type, bool isNull, bool isUnique)
        {
            AddItem(ref list, name, type, 0, isNull, isUnique);
        }

        /// <summary>Adds a NOT NULL column with a length.</summary>
        public static void AddItem(ref List<SqlCreate> list, string name, SqlTool.DBItemType type, int size)
        {
            AddItem(ref list, name, type, size, false, false);
        }

        /// <summary>Adds a column with a length; isNull allows NULL.</summary>
        public static void AddItem(ref List<SqlCreate> list, string name, SqlTool.DBItemType type, int size, bool isNull)
        {
            AddItem(ref list, name, type, size, isNull, false);
        }

        /// <summary>Adds a column with every option.</summary>
        public static void AddItem(ref List<SqlCreate> list, string name, SqlTool.DBItemType type, int size, bool isNull, bool isUnique)
        {
            Add(ref list, new SqlCreate { Name = name, Type = type, Size = size, IsNull = isNull, IsUnique = isUnique });
        }

        /// <summary>Adds a foreign key to the column of the same name in refTable.</summary>
        public static void AddConstraint(ref List<SqlCreate> list, string name, string refTable)
        {
            AddConstraint(ref list, name, refTable, name);
        }

        /// <summary>Adds a foreign key to refTable.refColumn.</summary>
        public static void AddConstraint(ref List<SqlCreate> list, string name, string refTable, string refColumn)
        {
            Add(ref list, new SqlCreate { Name = name, RefTable = refTable, RefColumn = refColumn });
        }
        #endregion

        #region Statement

        /// <summary>CREATE TABLE statement for SQLite.</summary>
        public static string GetCreateTable(string tableName, List<SqlCreate> list)
        {
            return GetCreateTable(tableName, list, DBConnection.DataBaseType.SQLight);
        }

        /// <summary>
        /// CREATE TABLE statement for the given engine, for example
        /// "CREATE TABLE BgiLayer (LayerID INTEGER PRIMARY KEY AUTOINCREMENT, BgiID INTEGER NOT NULL,
        /// ..., FOREIGN KEY (BgiID) REFERENCES BgiManager (BgiID))".
        /// </summary>
        public static string GetCreateTable(string tableName, List<SqlCreate> list, DBConnection.DataBaseType type)
        {
            var columns = new List<string>();
            var constraints = new List<string>();
            foreach (SqlCreate item in list)
            {
                if (item.RefTable != null)
                {
                    constraints.Add(string.Format("FOREIGN KEY ({0}) REFERENCES {1} ({2})", item.Name, item.RefTable, item.RefColumn));
                }
                else
                {
                    columns.Add(item.GetColumnText(type));
                }
            }
            columns.AddRange(constraints);

            var text = new StringBuilder();
            text.Append("CREATE TABLE ").Append(tableName).Append(" (");
            text.Append(string.Join(", ", columns));
            text.Append(")");
            return text.ToString();
        }

        /// <summary>Column type text of an engine (used by ALTER TABLE as well).</summary>
        public static string GetTypeName(DBConnection.DataBaseType dbType, SqlTool.DBItemType type, int size)
        {
            bool sqlite = (dbType == DBConnection.DataBaseType.SQLight);
            switch (type)
            {
                case SqlTool.DBItemType.Int:
                    return sqlite ? "INTEGER" : "INT";
                case SqlTool.DBItemType.Double:
                    return "FLOAT";
                case SqlTool.DBItemType.Bit:
                    return "BIT";
                case SqlTool.DBItemType.DateTime:
                    return "DATETIME";
                case SqlTool.DBItemType.Image:
                    return sqlite ? "BLOB" : "IMAGE";
            }
            if (size > 0)
            {
                return string.Format("NVARCHAR({0})", size);
            }
            return sqlite ? "TEXT" : "NTEXT";
        }
        #endregion

        private string GetColumnText(DBConnection.DataBaseType type)
        {
            var text = new StringBuilder();
            text.Append(Name).Append(' ').Append(GetTypeName(type, Type, Size));
            if (IsPrimaryKey)
            {
                if (type == DBConnection.DataBaseType.SQLight)
                {
                    // AUTOINCREMENT keeps a deleted key from being handed out again, which
                    // BaseTables.CopyToDB relies on.
                    text.Append(IsIdentity ? " PRIMARY KEY AUTOINCREMENT" : " PRIMARY KEY");
                }
                else
                {
                    text.Append(IsIdentity ? " IDENTITY(1,1) PRIMARY KEY" : " PRIMARY KEY");
                }
                return text.ToString();
            }
            text.Append(IsNull ? " NULL" : " NOT NULL");
            if (IsUnique)
            {
                text.Append(" UNIQUE");
            }
            return text.ToString();
        }

        private static void Add(ref List<SqlCreate> list, SqlCreate item)
        {
            if (list == null)
            {
                list = new List<SqlCreate>();
            }
            list.Add(item);
        }
    }
}
