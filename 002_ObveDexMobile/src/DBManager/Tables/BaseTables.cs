using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Base of every table row class. A derived class names its table and key column, builds the
    /// command parameters (OnSetupParameters), fills them from a row (OnSetupDatas), reads a row
    /// (OnReadFromDB) and takes the key the database assigned (OnSetupLastIndentity). The shared
    /// add, update, delete, search, read and count run here, always on the connection's open
    /// transaction if there is one.
    /// </summary>
    public abstract class BaseTables
    {
        /// <summary>
        /// Reads one row of a joined select into the list (the list is created by the callee).
        /// </summary>
        public delegate void OnReadFunction<T>(DbDataReader reader, ref List<T> list);

        /// <summary>
        /// A row found for deletion: the coordinate it points to and that coordinate's point.
        /// </summary>
        public class CoordDeleteParam
        {
            public int coordID;
            public int? pointID;
        }

        /// <param name="keyName">Table name</param>
        /// <param name="primaryKey">Key column, assigned by the database on insert</param>
        protected BaseTables(string keyName, string primaryKey)
        {
            KeyName = keyName;
            PrimaryKey = primaryKey;
        }

        #region Properties

        /// <summary>Table name</summary>
        public string KeyName { get; private set; }

        /// <summary>Key column name</summary>
        public string PrimaryKey { get; private set; }

        /// <summary>Set by every property change; cleared by the row classes after a read.</summary>
        public bool Modified { get; set; }
        #endregion

        #region Hooks

        /// <summary>Adds the parameters of an insert or update (with the key for an update).</summary>
        protected abstract void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate);

        /// <summary>Fills the parameters from one row.</summary>
        protected abstract void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input);

        /// <summary>Reads this row from the current reader position.</summary>
        internal abstract void OnReadFromDB(DbDataReader reader);

        /// <summary>Takes the key assigned by the last insert into the row.</summary>
        protected virtual void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
        }

        /// <summary>Casts a generic row to the row class of the table.</summary>
        protected U TConverter<T, U>(T input)
        {
            return (U)(object)input;
        }
        #endregion

        #region Instance operations

        /// <summary>
        /// Inserts every row with sqlText, one command reused, inside one transaction; each row
        /// takes its assigned key. Returns false (and rolls back) on the first failure.
        /// </summary>
        public bool AddToDB<T>(DBConnection dbConnection, List<T> list, string sqlText) where T : BaseTables
        {
            if (dbConnection == null || list == null)
            {
                return false;
            }
            dbConnection.BeginTransaction();
            try
            {
                using (DbCommand command = CreateCommand(dbConnection, sqlText))
                {
                    DbCommand sqlCommand = command;
                    OnSetupParameters(dbConnection, ref sqlCommand, false);
                    foreach (T item in list)
                    {
                        OnSetupDatas(dbConnection, ref sqlCommand, false, item);
                        sqlCommand.ExecuteNonQuery();
                        OnSetupLastIndentity(dbConnection, item);
                    }
                }
                dbConnection.CommitTransaction();
                return true;
            }
            catch (DbException)
            {
                dbConnection.RollBackTransaction();
                return false;
            }
            catch
            {
                dbConnection.RollBackTransaction();
                throw;
            }
        }

        /// <summary>Updates this row with sqlText; true when a row was changed, false on a database error.</summary>
        public bool UpdateToDB(DBConnection dbConnection, string sqlText)
        {
            if (dbConnection == null)
            {
                return false;
            }
            using (DbCommand command = CreateCommand(dbConnection, sqlText))
            {
                DbCommand sqlCommand = command;
                OnSetupParameters(dbConnection, ref sqlCommand, true);
                OnSetupDatas(dbConnection, ref sqlCommand, true, this);
                try
                {
                    return (0 < sqlCommand.ExecuteNonQuery());
                }
                catch (DbException)
                {
                    return false;
                }
            }
        }

        /// <summary>Reads the row with the given key; null when there is none.</summary>
        public T ReadFromDB<T>(DBConnection dbConnection, int id) where T : BaseTables, new()
        {
            List<T> list = SearchDB<T>(dbConnection, string.Format("{0} = @id", PrimaryKey), null, id);
            return (list != null && list.Count > 0) ? list[0] : null;
        }

        /// <summary>
        /// Reads the rows matching searchCondition (a WHERE phrase without "WHERE"; null for all),
        /// ordered by orderCondition (an ORDER BY phrase without "ORDER BY"; null for none).
        /// Returns null when no row matches.
        /// </summary>
        public List<T> SearchDB<T>(DBConnection dbConnection, string searchCondition, string orderCondition) where T : BaseTables, new()
        {
            return SearchDB<T>(dbConnection, searchCondition, orderCondition, null);
        }

        /// <summary>
        /// Runs a whole SELECT command and reads each row into a new T. Returns null when no row
        /// comes back.
        /// </summary>
        public List<T> SearchDB<T>(DBConnection dbConnection, string commandText) where T : BaseTables, new()
        {
            if (dbConnection == null)
            {
                return null;
            }
            using (DbCommand command = CreateCommand(dbConnection, commandText))
            {
                return ReadRows<T>(command);
            }
        }

        /// <summary>Counts the rows matching searchCondition (null for all).</summary>
        public int Count<T>(DBConnection dbConnection, string searchCondition) where T : BaseTables
        {
            if (dbConnection == null)
            {
                return 0;
            }
            using (DbCommand command = CreateCommand(dbConnection, "SELECT COUNT(*) FROM " + KeyName + Where(searchCondition)))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>Same as Count&lt;T&gt; for this table.</summary>
        public int Count(DBConnection dbConnection, string searchCondition)
        {
            return Count<BaseTables>(dbConnection, searchCondition);
        }

        /// <summary>Deletes the row with the given key; true when a row was deleted.</summary>
        public bool DeleteFromDB<T>(DBConnection dbConnection, int id) where T : BaseTables
        {
            if (dbConnection == null)
            {
                return false;
            }
            using (DbCommand command = CreateCommand(dbConnection, string.Format("DELETE FROM {0} WHERE {1} = @id", KeyName, PrimaryKey)))
            {
                AddValue(command, "@id", id);
                return (0 < command.ExecuteNonQuery());
            }
        }

        /// <summary>Same as DeleteFromDB&lt;T&gt; for this table.</summary>
        public bool DeleteFromDB(DBConnection dbConnection, int id)
        {
            return DeleteFromDB<BaseTables>(dbConnection, id);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public int DeleteFromDB<T>(DBConnection dbConnection, string searchCondition) where T : BaseTables
        {
            if (dbConnection == null)
            {
                return 0;
            }
            return DeleteFromDB(dbConnection, "DELETE FROM " + KeyName + Where(searchCondition));
        }

        /// <summary>Returns the keys of the rows matching searchCondition, ascending or descending.</summary>
        public List<int> GetPrimarykeyList<T>(DBConnection dbConnection, string searchCondition, bool desc) where T : BaseTables
        {
            var list = new List<int>();
            if (dbConnection == null)
            {
                return list;
            }
            string sqlText = string.Format("SELECT {0} FROM {1}{2} ORDER BY {0} {3}", PrimaryKey, KeyName, Where(searchCondition), desc ? "DESC" : "ASC");
            using (DbCommand command = CreateCommand(dbConnection, sqlText))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(Convert.ToInt32(reader.GetValue(0)));
                }
            }
            return list;
        }

        /// <summary>Same as GetPrimarykeyList&lt;T&gt; for this table.</summary>
        public List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            return GetPrimarykeyList<BaseTables>(dbConnection, searchCondition, desc);
        }

        /// <summary>Order phrase for ascending keys.</summary>
        public string GetOrderCommandUp()
        {
            return PrimaryKey + " ASC";
        }

        /// <summary>Order phrase for descending keys.</summary>
        public string GetOrderCommandDown()
        {
            return PrimaryKey + " DESC";
        }

        /// <summary>
        /// Copies a list into the table keeping each row's key: a row stored under a smaller key
        /// than it had is deleted and stored again (the key column counts up without reuse),
        /// until it reaches its key or passes it. Runs in one transaction.
        /// </summary>
        public bool CopyToDB<T>(DBConnection dbConnection, List<T> list, OnFuncCalcDiffID<T> calcDiffID, OnFuncAddToDB<T> addToDB, OnfuncDeleteFromDB deleteFromDB) where T : BaseTables
        {
            if (dbConnection == null || list == null)
            {
                return false;
            }
            var items = new List<T>(list);
            // CalcDiffID against 0 is the row's own key.
            items.Sort(delegate (T x, T y) { return calcDiffID(x, 0).CompareTo(calcDiffID(y, 0)); });

            dbConnection.BeginTransaction();
            try
            {
                foreach (T item in items)
                {
                    int wanted = calcDiffID(item, 0);
                    var one = new List<T>(1) { item };
                    while (true)
                    {
                        if (!addToDB(dbConnection, one))
                        {
                            dbConnection.RollBackTransaction();
                            return false;
                        }
                        int assigned = calcDiffID(item, 0);
                        if (calcDiffID(item, wanted) >= 0)
                        {
                            break;
                        }
                        // Stored under a smaller key: drop it and take the next key.
                        deleteFromDB(dbConnection, assigned);
                    }
                }
                dbConnection.CommitTransaction();
                return true;
            }
            catch (DbException)
            {
                dbConnection.RollBackTransaction();
                return false;
            }
            catch
            {
                dbConnection.RollBackTransaction();
                throw;
            }
        }
        #endregion

        #region Static operations

        /// <summary>Key assigned by the last insert on this connection.</summary>
        public static int GetLastIndentity(DBConnection dbConnection)
        {
            string sqlText = (dbConnection.DBType == DBConnection.DataBaseType.SQLight) ? "SELECT last_insert_rowid()" : "SELECT @@IDENTITY";
            using (DbCommand command = CreateCommand(dbConnection, sqlText))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>Runs a DELETE statement; returns the number of rows deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string sqlText)
        {
            if (dbConnection == null)
            {
                return 0;
            }
            using (DbCommand command = CreateCommand(dbConnection, sqlText))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a select and hands each row to readFunction.</summary>
        public static void ReadFromDB<T>(DBConnection dbConnection, string sqlText, OnReadFunction<T> readFunction, ref List<T> list)
        {
            if (dbConnection == null)
            {
                return;
            }
            using (DbCommand command = CreateCommand(dbConnection, sqlText))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    readFunction(reader, ref list);
                }
            }
        }

        /// <summary>
        /// Runs the select built for a delete and returns, per row, the coordinate (the row key
        /// column, which holds the coordinate ID) and its PointID when the select has one. Null
        /// when nothing matches.
        /// </summary>
        public static List<CoordDeleteParam> GetCoordDeleteParams(DBConnection dbConnection, string sqlText, string tableName, string keyName)
        {
            List<CoordDeleteParam> list = null;
            if (dbConnection == null)
            {
                return list;
            }
            using (DbCommand command = CreateCommand(dbConnection, sqlText))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    if (list == null)
                    {
                        list = new List<CoordDeleteParam>();
                    }
                    list.Add(new CoordDeleteParam
                    {
                        coordID = SqlTool.GetInt(reader, tableName, keyName),
                        pointID = SqlTool.GetIntNull(reader, "Coordinate", "PointID"),
                    });
                }
            }
            return list;
        }

        /// <summary>Number of columns of a table (0 when the table does not exist).</summary>
        public static int GetColumnCounts(DBConnection dbConnection, string tableName)
        {
            return GetColumnNames(dbConnection, tableName).Count;
        }

        /// <summary>Adds one column to a table.</summary>
        public static void AddColumn(DBConnection dbConnection, string tableName, string columnName, SqlTool.DBItemType type)
        {
            string sqlText = string.Format("ALTER TABLE {0} ADD {1} {2}", tableName, columnName, SqlCreate.GetTypeName(dbConnection.DBType, type, 0));
            using (DbCommand command = CreateCommand(dbConnection, sqlText))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Adds the listed columns that the table does not have yet.</summary>
        public static void AddNewColumn(DBConnection dbConnection, string tableName, List<ColumnItem> columns)
        {
            List<string> existing = GetColumnNames(dbConnection, tableName);
            foreach (ColumnItem column in columns)
            {
                if (!existing.Exists(delegate (string name) { return string.Equals(name, column.Name, StringComparison.OrdinalIgnoreCase); }))
                {
                    AddColumn(dbConnection, tableName, column.Name, column.Type);
                }
            }
        }
        #endregion

        #region Internal

        /// <summary>Creates a command on the connection, inside the open transaction if any.</summary>
        internal static DbCommand CreateCommand(DBConnection dbConnection, string sqlText)
        {
            DbCommand command = dbConnection.SqlConnection.CreateCommand();
            command.CommandText = sqlText;
            if (dbConnection.DBType == DBConnection.DataBaseType.SQLight && dbConnection.Transaction != null)
            {
                command.Transaction = dbConnection.Transaction;
            }
            return command;
        }

        private static void AddValue(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        private static string Where(string searchCondition)
        {
            return string.IsNullOrEmpty(searchCondition) ? string.Empty : " WHERE " + searchCondition;
        }

        private List<T> SearchDB<T>(DBConnection dbConnection, string searchCondition, string orderCondition, int? id) where T : BaseTables, new()
        {
            if (dbConnection == null)
            {
                return null;
            }
            string sqlText = "SELECT * FROM " + KeyName + Where(searchCondition);
            if (!string.IsNullOrEmpty(orderCondition))
            {
                sqlText += " ORDER BY " + orderCondition;
            }
            using (DbCommand command = CreateCommand(dbConnection, sqlText))
            {
                if (id.HasValue)
                {
                    AddValue(command, "@id", id.Value);
                }
                return ReadRows<T>(command);
            }
        }

        private static List<T> ReadRows<T>(DbCommand command) where T : BaseTables, new()
        {
            List<T> list = null;
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var item = new T();
                    item.OnReadFromDB(reader);
                    if (list == null)
                    {
                        list = new List<T>();
                    }
                    list.Add(item);
                }
            }
            return list;
        }

        private static List<string> GetColumnNames(DBConnection dbConnection, string tableName)
        {
            var names = new List<string>();
            using (DbCommand command = CreateCommand(dbConnection, "SELECT * FROM " + tableName + " WHERE 1 = 0"))
            {
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; ++i)
                        {
                            names.Add(reader.GetName(i));
                        }
                    }
                }
                catch (DbException)
                {
                    // No such table.
                }
            }
            return names;
        }
        #endregion
    }
}
