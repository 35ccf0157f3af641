using ObveDex.Mobile.Common;
using System;
using System.Data;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Typed access to command parameters and reader columns. Empty values (DataEmpty, null) are
    /// stored as NULL by the typed setters, and NULL reads back as the empty value of each type.
    /// </summary>
    public static class SqlTool
    {
        /// <summary>
        /// Column and parameter kinds used by the tables.
        /// </summary>
        public enum DBItemType
        {
            Int,
            Double,
            String,
            Bit,
            DateTime,
            Image,
        }

        #region Parameters

        /// <summary>Adds a typed parameter (values are set later with the Set* methods).</summary>
        public static void SetParameters(DBConnection dbConnection, ref DbCommand sqlCommand, string name, DBItemType type)
        {
            SetParameters(dbConnection, ref sqlCommand, name, type, 0, false);
        }

        /// <summary>Adds a typed parameter; isNull marks a nullable column.</summary>
        public static void SetParameters(DBConnection dbConnection, ref DbCommand sqlCommand, string name, DBItemType type, bool isNull)
        {
            SetParameters(dbConnection, ref sqlCommand, name, type, 0, isNull);
        }

        /// <summary>Adds a typed parameter with a size (strings) and a nullable flag.</summary>
        public static void SetParameters(DBConnection dbConnection, ref DbCommand sqlCommand, string name, DBItemType type, int size, bool isNull)
        {
            DbParameter parameter = sqlCommand.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = GetDbType(type);
            parameter.IsNullable = isNull;
            if (size > 0)
            {
                parameter.Size = size;
            }
            parameter.Value = DBNull.Value;
            sqlCommand.Parameters.Add(parameter);
        }

        /// <summary>
        /// Sets a parameter value as it is. Distance, Angle, Temperature and Pressure go in as their
        /// double (an empty one as its marker number); enums go in as their number, bool as 0/1, and
        /// null as NULL.
        /// </summary>
        public static void SetObject(DbCommand sqlCommand, string name, object value)
        {
            object data;
            if (value == null)
            {
                data = DBNull.Value;
            }
            else if (value is Enum)
            {
                data = Convert.ToInt32(value);
            }
            else if (value is bool)
            {
                data = ((bool)value) ? 1 : 0;
            }
            else if (value is Distance || value is Angle || value is Temperature || value is Pressure)
            {
                data = ((IConvertible)value).ToDouble(null);
            }
            else
            {
                data = value;
            }
            sqlCommand.Parameters[name].Value = data;
        }

        /// <summary>Sets a distance; an empty distance is stored as NULL.</summary>
        public static void SetDistance(DbCommand sqlCommand, string name, Distance value)
        {
            sqlCommand.Parameters[name].Value = value.HasValue ? (object)(double)value : DBNull.Value;
        }

        /// <summary>Sets an angle; an empty angle is stored as NULL.</summary>
        public static void SetAngle(DbCommand sqlCommand, string name, Angle value)
        {
            sqlCommand.Parameters[name].Value = value.HasValue ? (object)(double)value : DBNull.Value;
        }

        /// <summary>Sets a temperature; an empty temperature is stored as NULL.</summary>
        public static void SetTemperature(DbCommand sqlCommand, string name, Temperature value)
        {
            sqlCommand.Parameters[name].Value = value.HasValue ? (object)(double)value : DBNull.Value;
        }

        /// <summary>Sets a pressure; an empty pressure is stored as NULL.</summary>
        public static void SetPressure(DbCommand sqlCommand, string name, Pressure value)
        {
            sqlCommand.Parameters[name].Value = value.HasValue ? (object)(double)value : DBNull.Value;
        }

        /// <summary>Sets a date; null is stored as NULL.</summary>
        public static void SetDateTime(DbCommand sqlCommand, string name, DateTime? value)
        {
            sqlCommand.Parameters[name].Value = value.HasValue ? (object)value.Value : DBNull.Value;
        }
        #endregion

        #region Reader

        /// <summary>
        /// Finds a column by name. A joined select may name it "Table.Column"; the plain column
        /// name is matched too. Returns -1 when the reader has no such column.
        /// </summary>
        public static int GetOrdinal(DbDataReader reader, string tableName, string columnName)
        {
            string fullName = string.IsNullOrEmpty(tableName) ? columnName : tableName + "." + columnName;
            int plain = -1;
            for (int i = 0; i < reader.FieldCount; ++i)
            {
                string name = reader.GetName(i);
                if (string.Equals(name, fullName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
                if (plain < 0 && string.Equals(name, columnName, StringComparison.OrdinalIgnoreCase))
                {
                    plain = i;
                }
            }
            return plain;
        }

        /// <summary>Reads a column as an object; NULL or a missing column gives null.</summary>
        public static object GetObject(DbDataReader reader, string tableName, string columnName)
        {
            int index = GetOrdinal(reader, tableName, columnName);
            if (index < 0 || reader.IsDBNull(index))
            {
                return null;
            }
            return reader.GetValue(index);
        }

        /// <summary>Reads an integer; NULL gives 0.</summary>
        public static int GetInt(DbDataReader reader, string tableName, string columnName)
        {
            int? value = GetIntNull(reader, tableName, columnName);
            return value.HasValue ? value.Value : 0;
        }

        /// <summary>Reads a nullable integer.</summary>
        public static int? GetIntNull(DbDataReader reader, string tableName, string columnName)
        {
            object value = GetObject(reader, tableName, columnName);
            return (value == null) ? (int?)null : Convert.ToInt32(value);
        }

        /// <summary>Reads a nullable double.</summary>
        public static double? GetDoubleNull(DbDataReader reader, string tableName, string columnName)
        {
            object value = GetObject(reader, tableName, columnName);
            return (value == null) ? (double?)null : Convert.ToDouble(value);
        }

        /// <summary>Reads a string; NULL gives defaultValue.</summary>
        public static string GetString(DbDataReader reader, string tableName, string columnName, string defaultValue = "")
        {
            object value = GetObject(reader, tableName, columnName);
            return (value == null) ? defaultValue : Convert.ToString(value);
        }

        /// <summary>Reads a bit; NULL gives false.</summary>
        public static bool GetBool(DbDataReader reader, string tableName, string columnName)
        {
            bool? value = GetBoolNull(reader, tableName, columnName);
            return value.HasValue && value.Value;
        }

        /// <summary>Reads a nullable bit.</summary>
        public static bool? GetBoolNull(DbDataReader reader, string tableName, string columnName)
        {
            object value = GetObject(reader, tableName, columnName);
            return (value == null) ? (bool?)null : Convert.ToBoolean(value);
        }

        /// <summary>Reads a date; NULL gives DateTime.MinValue.</summary>
        public static DateTime GetDateTime(DbDataReader reader, string tableName, string columnName)
        {
            DateTime? value = GetDateTimeNull(reader, tableName, columnName);
            return value.HasValue ? value.Value : DateTime.MinValue;
        }

        /// <summary>Reads a nullable date.</summary>
        public static DateTime? GetDateTimeNull(DbDataReader reader, string tableName, string columnName)
        {
            object value = GetObject(reader, tableName, columnName);
            if (value == null)
            {
                return null;
            }
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            return Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Reads a distance; NULL gives Distance.DataEmpty.</summary>
        public static Distance GetDistance(DbDataReader reader, string tableName, string columnName)
        {
            double? value = GetDoubleNull(reader, tableName, columnName);
            return value.HasValue ? (Distance)value.Value : Distance.DataEmpty;
        }

        /// <summary>Reads an angle; NULL gives Angle.DataEmpty.</summary>
        public static Angle GetAngle(DbDataReader reader, string tableName, string columnName)
        {
            double? value = GetDoubleNull(reader, tableName, columnName);
            return value.HasValue ? (Angle)value.Value : Angle.DataEmpty;
        }

        /// <summary>Reads a temperature; NULL gives Temperature.DataEmpty.</summary>
        public static Temperature GetTemperature(DbDataReader reader, string tableName, string columnName)
        {
            double? value = GetDoubleNull(reader, tableName, columnName);
            return value.HasValue ? (Temperature)value.Value : Temperature.DataEmpty;
        }

        /// <summary>Reads a pressure; NULL gives Pressure.DataEmpty.</summary>
        public static Pressure GetPressure(DbDataReader reader, string tableName, string columnName)
        {
            double? value = GetDoubleNull(reader, tableName, columnName);
            return value.HasValue ? (Pressure)value.Value : Pressure.DataEmpty;
        }
        #endregion

        /// <summary>Maps a column kind to the ADO.NET parameter type.</summary>
        private static DbType GetDbType(DBItemType type)
        {
            switch (type)
            {
                case DBItemType.Int:
                    return DbType.Int32;
                case DBItemType.Double:
                    return DbType.Double;
                case DBItemType.Bit:
                    return DbType.Boolean;
                case DBItemType.DateTime:
                    return DbType.DateTime;
                case DBItemType.Image:
                    return DbType.Binary;
            }
            return DbType.String;
        }
    }
}
