namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// One column of a table: its name and kind. Used to add the columns an older job file lacks.
    /// </summary>
    public class ColumnItem
    {
        public ColumnItem(string name, SqlTool.DBItemType type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>Column name</summary>
        public string Name { get; private set; }

        /// <summary>Column kind</summary>
        public SqlTool.DBItemType Type { get; private set; }
    }
}
