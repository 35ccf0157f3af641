namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Small helpers for building SQL text.
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// Builds a search condition on an integer column, for example "BgiID = 5". The value is
        /// an int, so the text cannot carry SQL; no value gives "BgiID IS NULL".
        /// </summary>
        public static string MakeID(string columnName, int? id)
        {
            return id.HasValue ? string.Format("{0} = {1}", columnName, id.Value) : columnName + " IS NULL";
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted literal, such as the file
        /// path in a connection string ("Data Source='...'").
        /// </summary>
        public static string ConvertSpecialChar(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            return input.Replace("'", "''");
        }
    }
}
