/*
 * Maps a DefinitionList row, a Term with an int, double or text value, to properties and back,
 * under a key the database assigns. The insert leaves DefinitionID out, and OnSetupLastIndentity
 * then writes the generated key into the object. That is what lets a row added through AddToDB
 * later be updated by UpdateToDB. Setters mark the object Modified, and OnReadFromDB clears the
 * flag after copying a row in.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one job setting in the DefinitionList table: a Term with its value, held as
    /// an integer, a double or a text. DBConnection adds a row for each Term an older job file
    /// lacks, and JobVersion keeps the schema version in the row "JobVersion". The table itself is
    /// created by TblDefinitionList.
    /// </summary>
    public class TblJobInfo : BaseTables
    {
        public const string KEYNAME = "DefinitionList";

        #region Fields

        /// <summary>
        /// Stays at -1 until it is set from a read row or by OnSetupLastIndentity. The setter is
        /// internal, so code outside this assembly cannot change the key.
        /// </summary>
        private int _DefinitionID;//主キー

        private string _Term;

        /// <summary>
        /// All three value fields start null, and each maps to a column registered with the
        /// trailing true flag.
        /// </summary>
        private int? _IntData;

        private double? _DoubleData;

        private string _TextData;
        #endregion

        #region Constructors

        /// <summary>
        /// Term starts as an empty string, not null, while the three values start null. Because the
        /// setters are used, a new object starts Modified.
        /// </summary>
        public TblJobInfo()
            : base(KEYNAME, "DefinitionID")
        {
            DefinitionID = -1;
            Term = string.Empty;
            IntData = null;
            DoubleData = null;
            TextData = null;
        }
        #endregion

        #region Properties
        public int DefinitionID
        {
            get { return _DefinitionID; }
            internal set
            {
                _DefinitionID = value;
                Modified = true;
            }
        }

        public string Term
        {
            get { return _Term; }
            set
            {
                _Term = value;
                Modified = true;
            }
        }

        public int? IntData
        {
            get { return _IntData; }
            set
            {
                _IntData = value;
                Modified = true;
            }
        }

        public double? DoubleData
        {
            get { return _DoubleData; }
            set
            {
                _DoubleData = value;
                Modified = true;
            }
        }

        public string TextData
        {
            get { return _TextData; }
            set
            {
                _TextData = value;
                Modified = true;
            }
        }
        #endregion

        #region Operations

        /// <summary>
        /// DefinitionID is left out of the insert so the database chooses it. OnSetupLastIndentity
        /// then copies the generated key back into the inserted object.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblJobInfo> list)
        {
            var table = new TblJobInfo();
            var sql = "INSERT INTO DefinitionList (Term, IntData, DoubleData, TextData) VALUES (@Term, @IntData, @DoubleData, @TextData)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Returns the row of one Term, or null when the job has none.
        /// </summary>
        public static TblJobInfo SearchDB(DBConnection dbConnection, string term)
        {
            // Reads every row and then filters in memory, so the cost grows with the whole table.
            var table = new TblJobInfo();
            List<TblJobInfo> list = table.SearchDB<TblJobInfo>(dbConnection, null, table.GetOrderCommandUp());
            // Matching is exact, case-sensitive string equality. If a Term occurs twice, the first
            // row in key order wins. A null list or no match gives null.
            return (list != null) ? list.Find(delegate (TblJobInfo input) { return input.Term == term; }) : null;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // The row is found by DefinitionID, so the object must come from a read or an earlier
            // AddToDB. Term is rewritten along with the three values.
            var sql = "UPDATE DefinitionList SET Term = @Term, IntData = @IntData, DoubleData = @DoubleData, TextData = @TextData WHERE DefinitionID = @DefinitionID";
            return base.UpdateToDB(dbConnection, sql);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @DefinitionID is registered only for updates, because the insert text has no such
            // parameter.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DefinitionID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Term", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@IntData", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DoubleData", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TextData", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblJobInfo>(input);
            // Mirrors OnSetupParameters: the key is set only for an update.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@DefinitionID", item.DefinitionID);
            SqlTool.SetObject(sqlCommand, "@Term", item.Term);
            SqlTool.SetObject(sqlCommand, "@IntData", item.IntData);
            SqlTool.SetObject(sqlCommand, "@DoubleData", item.DoubleData);
            SqlTool.SetObject(sqlCommand, "@TextData", item.TextData);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            DefinitionID = SqlTool.GetInt(reader, KeyName, "DefinitionID");
            Term = SqlTool.GetString(reader, KeyName, "Term");
            IntData = SqlTool.GetIntNull(reader, KeyName, "IntData");
            DoubleData = SqlTool.GetDoubleNull(reader, KeyName, "DoubleData");
            // Passes null as the fallback, so TextData can read back as null like the int and
            // double values. Term uses the overload without a fallback.
            TextData = SqlTool.GetString(reader, KeyName, "TextData", null);
            // Cleared last, because each setter above sets Modified to true.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblJobInfo>(input);
            // GetLastIndentity reads the key the database gave the last inserted row on this
            // connection. Storing it goes through the internal setter, which also sets Modified.
            item.DefinitionID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion
    }
}
