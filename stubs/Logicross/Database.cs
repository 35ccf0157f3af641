// Stand-in for the Logicross database library: maps classes derived from DbTableBase, whose
// properties carry [DbColumn], to the tables of one SQLite file (table = class name, column =
// property name, integer key "Id"). Every value goes to SQLite as a parameter.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Logicross.Database
{
    /// <summary>The storage class of a column.</summary>
    public enum DbColumn
    {
        Int,
        Real,
        Text,
        Bool,
        /// <summary>An enumeration, stored as its number.</summary>
        Number,
    }

    /// <summary>Marks a property stored in a column of its class's table.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class DbColumnAttribute : Attribute
    {
        public DbColumn Column { get; set; }
        public bool IsNotNull { get; set; }
    }

    /// <summary>A row of a table: the key that the database gives it on insert.</summary>
    public abstract class DbTableBase
    {
        public int Id { get; set; }
    }

    public enum Comparison
    {
        Equal,
        EQ = Equal,
        Equals = Equal,
        Greater,
    }

    /// <summary>A WHERE clause: conditions joined by AND, each value a parameter.</summary>
    public class WhereSelector
    {
        private readonly List<(string Column, object Value, Comparison Comparison)> _conditions = new List<(string, object, Comparison)>();

        public static WhereSelector Gen(string column, object value, Comparison comparison = Comparison.Equal)
        {
            return new WhereSelector().And(column, value, comparison);
        }

        public WhereSelector And(string column, object value, Comparison comparison = Comparison.Equal)
        {
            _conditions.Add((column, value, comparison));
            return this;
        }

        internal string ToSql(SQLiteCommand command)
        {
            var sql = new StringBuilder();
            for (int i = 0; i < _conditions.Count; i++)
            {
                var (column, value, comparison) = _conditions[i];
                string name = "@w" + i;
                sql.Append(i == 0 ? " WHERE " : " AND ").Append(Database.Quote(column)).Append(Operator(comparison)).Append(name);
                command.Parameters.AddWithValue(name, Database.ToDb(value));
            }
            return sql.ToString();
        }

        private static string Operator(Comparison comparison)
        {
            switch (comparison)
            {
                case Comparison.Greater: return " > ";
                default: return " = ";
            }
        }
    }

    /// <summary>The open database of the current job.</summary>
    public static class Database
    {
        private static readonly object _lock = new object();
        private static readonly HashSet<Type> _created = new HashSet<Type>();
        private static SQLiteConnection _connection;

        /// <summary>Lets Database.WhereSelector name the selector too.</summary>
        public class WhereSelector : Logicross.Database.WhereSelector
        {
        }

        /// <summary>Opens the file <paramref name="fileName"/> in the folder <paramref name="name"/> under the support's root folder.</summary>
        public static void Initialize(Logicross.Support.Database.DatabaseSupport support, string name, string fileName)
        {
            string folder = Path.Combine(support.RootDir, name);
            Directory.CreateDirectory(folder);
            Open(Path.Combine(folder, fileName));
        }

        public static void Open(string fileName)
        {
            lock (_lock)
            {
                Close();
                _connection = new SQLiteConnection($"Data Source={fileName}");
                _connection.Open();
            }
        }

        public static void Close()
        {
            lock (_lock)
            {
                _connection?.Dispose();
                _connection = null;
                _created.Clear();
            }
        }

        public static void Dispose()
        {
            Close();
        }

        public static IEnumerable<T> Select<T>(Logicross.Database.WhereSelector where = null) where T : DbTableBase, new()
        {
            lock (_lock)
            {
                var columns = Columns(typeof(T));
                using (var command = Command<T>())
                {
                    command.CommandText = $"SELECT Id, {string.Join(", ", columns.Select(c => Quote(c.Name)))} FROM {Quote(typeof(T).Name)}"
                        + (where?.ToSql(command) ?? "") + " ORDER BY Id";
                    var rows = new List<T>();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var row = new T { Id = Convert.ToInt32(reader.GetValue(0)) };
                            for (int i = 0; i < columns.Count; i++)
                            {
                                columns[i].SetValue(row, FromDb(reader.GetValue(i + 1), columns[i].PropertyType));
                            }
                            rows.Add(row);
                        }
                    }
                    return rows;
                }
            }
        }

        public static T SelectFirst<T>(Logicross.Database.WhereSelector where = null) where T : DbTableBase, new()
        {
            return Select<T>(where).FirstOrDefault();
        }

        public static long Count<T>(Logicross.Database.WhereSelector where = null) where T : DbTableBase, new()
        {
            lock (_lock)
            {
                using (var command = Command<T>())
                {
                    command.CommandText = $"SELECT COUNT(*) FROM {Quote(typeof(T).Name)}" + (where?.ToSql(command) ?? "");
                    return Convert.ToInt64(command.ExecuteScalar());
                }
            }
        }

        /// <summary>Adds the row and gives it the new Id.</summary>
        public static bool Insert<T>(T item) where T : DbTableBase, new()
        {
            lock (_lock)
            {
                var columns = Columns(typeof(T));
                using (var command = Command<T>())
                {
                    var names = columns.Select(c => Quote(c.Name)).ToList();
                    var values = columns.Select((c, i) => "@p" + i).ToList();
                    if (item.Id != 0)
                    {
                        names.Insert(0, "Id");
                        values.Insert(0, "@id");
                        command.Parameters.AddWithValue("@id", item.Id);
                    }
                    command.CommandText = names.Count == 0
                        ? $"INSERT INTO {Quote(typeof(T).Name)} DEFAULT VALUES"
                        : $"INSERT INTO {Quote(typeof(T).Name)} ({string.Join(", ", names)}) VALUES ({string.Join(", ", values)})";
                    AddValues(command, columns, item);
                    command.ExecuteNonQuery();
                    item.Id = (int)_connection.LastInsertRowId;
                    return true;
                }
            }
        }

        public static bool Insert<T>(IEnumerable<T> items) where T : DbTableBase, new()
        {
            return InTransaction(items, Insert);
        }

        /// <summary>Writes the row's values over the row with its Id; false when there is none.</summary>
        public static bool Update<T>(T item) where T : DbTableBase, new()
        {
            lock (_lock)
            {
                var columns = Columns(typeof(T));
                if (columns.Count == 0)
                {
                    return Count<T>(Logicross.Database.WhereSelector.Gen("Id", item.Id)) > 0;
                }
                using (var command = Command<T>())
                {
                    command.CommandText = $"UPDATE {Quote(typeof(T).Name)} SET {string.Join(", ", columns.Select((c, i) => Quote(c.Name) + " = @p" + i))} WHERE Id = @id";
                    command.Parameters.AddWithValue("@id", item.Id);
                    AddValues(command, columns, item);
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        public static bool Update<T>(IEnumerable<T> items) where T : DbTableBase, new()
        {
            return InTransaction(items, Update);
        }

        /// <summary>Updates a stored row (Id set and found), else inserts it; false when that fails.</summary>
        public static bool InsertOrUpdate<T>(T item) where T : DbTableBase, new()
        {
            try
            {
                lock (_lock)
                {
                    return (item.Id != 0 && Update(item)) || Insert(item);
                }
            }
            catch (SQLiteException ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        public static bool InsertOrUpdate<T>(IEnumerable<T> items) where T : DbTableBase, new()
        {
            return InTransaction(items, InsertOrUpdate);
        }

        public static bool Delete<T>(T item) where T : DbTableBase, new()
        {
            return Delete<T>(Logicross.Database.WhereSelector.Gen("Id", item.Id)) > 0;
        }

        /// <summary>Removes the rows the selector picks (all without one); returns how many.</summary>
        public static int Delete<T>(Logicross.Database.WhereSelector where) where T : DbTableBase, new()
        {
            lock (_lock)
            {
                using (var command = Command<T>())
                {
                    command.CommandText = $"DELETE FROM {Quote(typeof(T).Name)}" + (where?.ToSql(command) ?? "");
                    return command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Drops every table of the file; each is made again when next used.</summary>
        public static void DropAll()
        {
            lock (_lock)
            {
                var tables = new List<string>();
                using (var command = Connection().CreateCommand())
                {
                    command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tables.Add(reader.GetString(0));
                        }
                    }
                }
                foreach (var table in tables)
                {
                    using (var command = Connection().CreateCommand())
                    {
                        command.CommandText = "DROP TABLE " + Quote(table);
                        command.ExecuteNonQuery();
                    }
                }
                _created.Clear();
            }
        }

        private static bool InTransaction<T>(IEnumerable<T> items, Func<T, bool> action)
        {
            lock (_lock)
            {
                using (var transaction = Connection().BeginTransaction())
                {
                    bool all = true;
                    foreach (var item in items.ToList())
                    {
                        all &= action(item);
                    }
                    transaction.Commit();
                    return all;
                }
            }
        }

        private static SQLiteConnection Connection()
        {
            return _connection ?? throw new InvalidOperationException("The database is not open.");
        }

        /// <summary>A command on the open file, after making the table of <typeparamref name="T"/> if it is not there.</summary>
        private static SQLiteCommand Command<T>()
        {
            var connection = Connection();
            if (_created.Add(typeof(T)))
            {
                var columns = Columns(typeof(T)).Select(c =>
                {
                    var attribute = c.GetCustomAttribute<DbColumnAttribute>(true);
                    return $"{Quote(c.Name)} {SqlType(attribute.Column)}" + (attribute.IsNotNull ? " NOT NULL" : "");
                });
                using (var create = connection.CreateCommand())
                {
                    create.CommandText = $"CREATE TABLE IF NOT EXISTS {Quote(typeof(T).Name)} (Id INTEGER PRIMARY KEY AUTOINCREMENT"
                        + string.Concat(columns.Select(c => ", " + c)) + ")";
                    create.ExecuteNonQuery();
                }
            }
            return connection.CreateCommand();
        }

        private static List<PropertyInfo> Columns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.Name != nameof(DbTableBase.Id) && p.GetCustomAttribute<DbColumnAttribute>(true) != null)
                .OrderBy(p => p.MetadataToken).ToList();
        }

        private static void AddValues(SQLiteCommand command, List<PropertyInfo> columns, object item)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                command.Parameters.AddWithValue("@p" + i, ToDb(columns[i].GetValue(item)));
            }
        }

        private static string SqlType(DbColumn column)
        {
            switch (column)
            {
                case DbColumn.Real: return "REAL";
                case DbColumn.Text: return "TEXT";
                default: return "INTEGER";
            }
        }

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        internal static object ToDb(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is Enum)
            {
                return Convert.ToInt64(value);
            }
            if (value is bool b)
            {
                return b ? 1L : 0L;
            }
            return value;
        }

        private static object FromDb(object value, Type type)
        {
            if (value == null || value is DBNull)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(value));
            }
            if (type == typeof(bool))
            {
                return Convert.ToInt64(value) != 0;
            }
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace Logicross.Support.Database
{
    /// <summary>Where Database.Initialize finds the jobs' folders: the root of the file system given to Setup.</summary>
    public class DatabaseSupport
    {
        public string RootDir => Logicross.Setup.CurrentFileSystem?.RootDir ?? Directory.GetCurrentDirectory();
    }
}
