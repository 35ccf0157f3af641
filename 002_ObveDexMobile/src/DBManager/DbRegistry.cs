/*
 * Stores named settings as rows of the table named by TblJobInfo.KEYNAME, one row per value. The
 * Term column is the key path joined to the entry by a backslash. The constructor normalizes the
 * key path once, and every method builds its Term from it. GetValue finds the row by exact Term,
 * and ToValue turns it back into the type asked for. SetValue clears all three data columns, and
 * then StoreValue fills the one that suits the value. DeleteValue and GetKeys match by Term prefix
 * with an escaped LIKE pattern. Each call runs its own command with no transaction, so a read
 * followed by a write is not atomic.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager.Tables;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Settings kept like registry values in the DefinitionList table of the registration
    /// database. A value is one row whose Term is "key path\entry"; integers (and enums) go to
    /// IntData, double-based values (double, Distance, Angle, Temperature, Pressure) to DoubleData
    /// and everything else as text to TextData. Key paths may use '\' or '/'.
    /// </summary>
    public class DbRegistry
    {
        /// <summary>
        /// Key paths and subKey use this separator after '/' is converted. An entry name is not
        /// converted.
        /// </summary>
        private const char Separator = '\\';

        private readonly DBConnection dbConnection;

        /// <summary>Key path without a trailing separator (a trailing "\*" is dropped)</summary>
        private readonly string keyPath;

        /// <param name="dbConnection">Registration database</param>
        /// <param name="keyPath">Key path, for example "SiteMeasure\Settings\Coordinate"</param>
        public DbRegistry(DBConnection dbConnection, string keyPath)
        {
            this.dbConnection = dbConnection;
            // A null path becomes empty. For example "A/B/" becomes "A\B".
            string path = (keyPath ?? string.Empty).Replace('/', Separator).TrimEnd(Separator);
            if (path.EndsWith(Separator + "*"))
            {
                path = path.Substring(0, path.Length - 2);
            }
            this.keyPath = path;
        }

        #region Values

        /// <summary>Reads a value; defaultValue when it is not stored.</summary>
        public T GetValue<T>(string entry, T defaultValue)
        {
            bool isExist = false;
            // Callers of this overload cannot tell a stored value from the default.
            return GetValue<T>(entry, defaultValue, ref isExist);
        }

        /// <summary>Reads a value; isExist tells whether it was stored.</summary>
        public T GetValue<T>(string entry, T defaultValue, ref bool isExist)
        {
            // Reset first, so it is false on every path that returns defaultValue.
            isExist = false;
            TblJobInfo row = Find(GetTerm(entry));
            if (row == null)
            {
                return defaultValue;
            }
            // Null when the column this type reads is empty. For example, an entry stored as text
            // but read as int gives defaultValue.
            object value = ToValue(typeof(T), row);
            if (value == null)
            {
                return defaultValue;
            }
            isExist = true;
            // The cast works only when ToValue produced an object of type T. See ToValue for what
            // each type yields.
            return (T)value;
        }

        /// <summary>Writes a value, replacing a stored one.</summary>
        public bool SetValue<T>(string entry, T value)
        {
            string term = GetTerm(entry);
            TblJobInfo row = Find(term);
            bool isNew = (row == null);
            if (isNew)
            {
                row = new TblJobInfo();
                row.Term = term;
            }
            // All three columns are cleared. Otherwise a value stored earlier as an int and now as
            // text would keep its IntData, and GetValue<int> would still return the old number.
            row.IntData = null;
            row.DoubleData = null;
            row.TextData = null;
            // A null value leaves all three columns empty. The row is still written, and GetValue
            // then returns its default.
            StoreValue(value, row);
            // Find and insert are separate statements, so the insert is chosen only from what Find
            // saw just before.
            return isNew ? TblJobInfo.AddToDB(dbConnection, new List<TblJobInfo> { row }) : row.UpdateToDB(dbConnection);
        }

        /// <summary>
        /// Deletes one value, or with a null or empty entry the whole key with everything under
        /// it.
        /// </summary>
        public bool DeleteValue(string entry)
        {
            using (DbCommand command = BaseTables.CreateCommand(dbConnection, string.Empty))
            {
                if (string.IsNullOrEmpty(entry))
                {
                    // Matches every Term under the key, sub-keys included. '!' is declared as the
                    // escape character for the pattern built by EscapeLike.
                    command.CommandText = "DELETE FROM " + TblJobInfo.KEYNAME + " WHERE Term LIKE @prefix ESCAPE '!'";
                    // For a key "A_B" the pattern is "A!_B\%", so the underscore matches only
                    // itself.
                    AddParameter(command, "@prefix", EscapeLike(keyPath + Separator) + "%");
                }
                else
                {
                    command.CommandText = "DELETE FROM " + TblJobInfo.KEYNAME + " WHERE Term = @term";
                    AddParameter(command, "@term", GetTerm(entry));
                }
                // True when at least one row was removed.
                return (0 < command.ExecuteNonQuery());
            }
        }

        /// <summary>
        /// Lists the full paths of the keys directly under this key (or under this key's subKey).
        /// </summary>
        public List<string> GetKeys(string subKey)
        {
            // An empty subKey lists keys directly under this key. Otherwise '/' in subKey is
            // converted first.
            string parent = string.IsNullOrEmpty(subKey) ? keyPath : keyPath + Separator + subKey.Replace('/', Separator);
            string prefix = parent + Separator;
            var keys = new List<string>();
            using (DbCommand command = BaseTables.CreateCommand(dbConnection, "SELECT Term FROM " + TblJobInfo.KEYNAME + " WHERE Term LIKE @prefix ESCAPE '!' ORDER BY Term"))
            {
                AddParameter(command, "@prefix", EscapeLike(prefix) + "%");
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // With prefix "S\" the term "S\X\Y\v" leaves rest "X\Y\v". The separator
                        // at index 1 gives key "S\X", and "S\v" has none, so it is skipped.
                        string rest = Convert.ToString(reader.GetValue(0)).Substring(prefix.Length);
                        int end = rest.IndexOf(Separator);
                        // A term with no further separator is a value of the parent, not a key.
                        if (end > 0)
                        {
                            string key = prefix + rest.Substring(0, end);
                            // Many terms share one child key, so each key is added once. Because
                            // the query orders by Term, keys come out in that order.
                            if (!keys.Contains(key))
                            {
                                keys.Add(key);
                            }
                        }
                    }
                }
            }
            return keys;
        }
        #endregion

        #region Internal

        private string GetTerm(string entry)
        {
            // A null entry gives a Term that ends in the separator.
            return keyPath + Separator + (entry ?? string.Empty);
        }

        private TblJobInfo Find(string term)
        {
            using (DbCommand command = BaseTables.CreateCommand(dbConnection, "SELECT * FROM " + TblJobInfo.KEYNAME + " WHERE Term = @term"))
            {
                AddParameter(command, "@term", term);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // Only the first matching row is read.
                    if (reader.Read())
                    {
                        var row = new TblJobInfo();
                        row.OnReadFromDB(reader);
                        return row;
                    }
                }
            }
            return null;
        }

        private static void StoreValue(object value, TblJobInfo row)
        {
            if (value == null)
            {
                return;
            }
            // Bool is stored as 1 or 0. Enums, longs and shorts go through Convert.ToInt32, which
            // throws OverflowException for a long outside the Int32 range.
            if (value is int || value is Enum || value is bool || value is long || value is short)
            {
                row.IntData = Convert.ToInt32(value);
            }
            else if (value is double || value is float || value is Distance || value is Angle || value is Temperature || value is Pressure)
            {
                // The number is taken through IConvertible with no format provider. A float is
                // widened to double.
                row.DoubleData = ((IConvertible)value).ToDouble(null);
            }
            else
            {
                // Invariant culture keeps stored text the same whatever the device's culture.
                row.TextData = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private static object ToValue(Type type, TblJobInfo row)
        {
            if (type.IsEnum)
            {
                // Enum.ToObject builds the value from the stored integer, so 2 reads back as the
                // enum value 2 even if no member is named for it.
                return row.IntData.HasValue ? Enum.ToObject(type, row.IntData.Value) : null;
            }
            if (type == typeof(int))
            {
                // The int? is boxed as a plain int, or as null when IntData is empty, so
                // GetValue's cast to int works.
                return row.IntData;
            }
            if (type == typeof(bool))
            {
                // Any nonzero integer reads as true.
                return row.IntData.HasValue ? (object)(row.IntData.Value != 0) : null;
            }
            if (type == typeof(double))
            {
                return row.DoubleData;
            }
            if (type == typeof(Distance))
            {
                return row.DoubleData.HasValue ? (object)(Distance)row.DoubleData.Value : null;
            }
            if (type == typeof(Angle))
            {
                return row.DoubleData.HasValue ? (object)(Angle)row.DoubleData.Value : null;
            }
            if (type == typeof(Temperature))
            {
                return row.DoubleData.HasValue ? (object)(Temperature)row.DoubleData.Value : null;
            }
            if (type == typeof(Pressure))
            {
                return row.DoubleData.HasValue ? (object)(Pressure)row.DoubleData.Value : null;
            }
            // string and object read the text (an int or double stored under object reads as its
            // text too).
            if (row.TextData != null)
            {
                return row.TextData;
            }
            if (row.IntData.HasValue)
            {
                // A type of object gets the boxed number, and string gets its decimal text.
                return (type == typeof(object)) ? (object)row.IntData.Value : row.IntData.Value.ToString();
            }
            if (row.DoubleData.HasValue)
            {
                // Invariant culture, so 1.5 reads as "1.5" and not "1,5".
                return (type == typeof(object)) ? (object)row.DoubleData.Value : row.DoubleData.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return null;
        }

        private static string EscapeLike(string text)
        {
            // '!' is escaped first, so the escapes added for '%' and '_' are not doubled. For
            // example "a_b%" becomes "a!_b!%".
            return text.Replace("!", "!!").Replace("%", "!%").Replace("_", "!_");
        }

        private static void AddParameter(DbCommand command, string name, string value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
        #endregion
    }
}
