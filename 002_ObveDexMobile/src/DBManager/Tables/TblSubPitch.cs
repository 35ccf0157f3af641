/*
 * Maps one row of the SubPitch table between an object and the database. Every property setter
 * raises Modified, and OnReadFromDB clears it after loading a row. The static methods each build a
 * throwaway instance so the inherited BaseTables operations know the table name and key column.
 * The instance AddToDB, UpdateToDB and DeleteFromDB route through those operations. The overrides
 * declare and fill the SQL parameters, load a row from a reader and store the key of a fresh
 * insert, and GetCreateTable describes the same five columns for creating the table.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one sub-pitch range of a horizontal alignment: between StartCumulativeDist and
    /// EndCumulativeDist intermediate stakes (IntermediatePntAttributesT.SubPitchStake) are set every
    /// Pitch.
    /// </summary>
    public class TblSubPitch : BaseTables
    {
        /// <summary>
        /// Table name given to the base constructor and to GetCreateTable; the INSERT and UPDATE
        /// strings below spell the same name out, so a rename must change both.
        /// </summary>
        public const string KEYNAME = "SubPitch";

        #region Fields

        /// <summary>
        /// Zero until the row is inserted or read; the instance DeleteFromDB treats 0 as a row
        /// never stored.
        /// </summary>
        private int _SubPitchID;//主キー

        /// <summary>
        /// Tied to the Horizontal table by the constraint added in GetCreateTable.
        /// </summary>
        private int _HorizontalID;

        private Distance _StartCumulativeDist;

        private Distance _EndCumulativeDist;

        private Distance _Pitch;
        #endregion

        #region Constructors

        /// <summary>
        /// The assignments go through the setters, so a new instance starts with Modified raised.
        /// </summary>
        public TblSubPitch()
            : base(KEYNAME, "SubPitchID")
        {
            SubPitchID = 0;
            HorizontalID = 0;
            StartCumulativeDist = Distance.DataEmpty;
            EndCumulativeDist = Distance.DataEmpty;
            Pitch = Distance.DataEmpty;
        }
        #endregion

        #region Properties
        public int SubPitchID
        {
            get { return _SubPitchID; }
            // Internal setter: only code in this assembly, such as OnReadFromDB and
            // OnSetupLastIndentity, assigns the key.
            internal set { _SubPitchID = value; Modified = true; }
        }

        public int HorizontalID
        {
            get { return _HorizontalID; }
            set { _HorizontalID = value; Modified = true; }
        }

        public Distance StartCumulativeDist
        {
            get { return _StartCumulativeDist; }
            set { _StartCumulativeDist = value; Modified = true; }
        }

        public Distance EndCumulativeDist
        {
            get { return _EndCumulativeDist; }
            set { _EndCumulativeDist = value; Modified = true; }
        }

        public Distance Pitch
        {
            get { return _Pitch; }
            set { _Pitch = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblSubPitch> list)
        {
            var table = new TblSubPitch();
            // The key column is left out because the database assigns it; the placeholder names
            // must match those OnSetupParameters declares when isUpdate is false.
            var sql = "INSERT INTO SubPitch (HorizontalID, StartCumulativeDist, EndCumulativeDist, Pitch) VALUES (@HorizontalID, @StartCumulativeDist, @EndCumulativeDist, @Pitch)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the SubPitchID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // Short-circuits: with a null connection nothing is sent and false comes back.
            return dbConnection != null && AddToDB(dbConnection, new List<TblSubPitch>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // SubPitchID in the WHERE clause is the one parameter OnSetupParameters adds only for
            // updates; all four data columns are rewritten each time.
            var sql = "UPDATE SubPitch SET HorizontalID = @HorizontalID, StartCumulativeDist = @StartCumulativeDist, EndCumulativeDist = @EndCumulativeDist, Pitch = @Pitch WHERE SubPitchID = @SubPitchID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _SubPitchID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _SubPitchID);
                // Modified is raised whatever the delete returned, so the object no longer carries
                // the cleared state OnReadFromDB leaves.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblSubPitch ReadFromDB(DBConnection dbConnection, int subPitchID)
        {
            var table = new TblSubPitch();
            // Loads the row with this key, filling a new object through OnReadFromDB.
            return table.ReadFromDB<TblSubPitch>(dbConnection, subPitchID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblSubPitch> SearchDB(DBConnection dbConnection)
        {
            var table = new TblSubPitch();
            return table.SearchDB<TblSubPitch>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblSubPitch> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblSubPitch();
            // Both conditions go to the base as given; the parameterless overload passes null and
            // GetOrderCommandUp.
            return table.SearchDB<TblSubPitch>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblSubPitch();
            return table.Count<TblSubPitch>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int subPitchID)
        {
            var table = new TblSubPitch();
            return table.DeleteFromDB<TblSubPitch>(dbConnection, subPitchID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblSubPitch();
            return table.DeleteFromDB<TblSubPitch>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblSubPitch();
            // Returns only key values of the matching rows; desc selects the reverse order.
            return table.GetPrimarykeyList<TblSubPitch>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter comes first and only for an update, so an insert declares 4
            // parameters and an update 5, matching the placeholders in the two SQL strings.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SubPitchID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StartCumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EndCumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Pitch", SqlTool.DBItemType.Double);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Fills the parameters declared in OnSetupParameters from the row TConverter yields,
            // with the same isUpdate rule for the key.
            var item = TConverter<T, TblSubPitch>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@SubPitchID", item.SubPitchID);
            SqlTool.SetObject(sqlCommand, "@HorizontalID", item.HorizontalID);
            SqlTool.SetObject(sqlCommand, "@StartCumulativeDist", item.StartCumulativeDist);
            SqlTool.SetObject(sqlCommand, "@EndCumulativeDist", item.EndCumulativeDist);
            SqlTool.SetObject(sqlCommand, "@Pitch", item.Pitch);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            SubPitchID = SqlTool.GetInt(reader, KeyName, "SubPitchID");
            HorizontalID = SqlTool.GetInt(reader, KeyName, "HorizontalID");
            StartCumulativeDist = SqlTool.GetDistance(reader, KeyName, "StartCumulativeDist");
            EndCumulativeDist = SqlTool.GetDistance(reader, KeyName, "EndCumulativeDist");
            Pitch = SqlTool.GetDistance(reader, KeyName, "Pitch");
            // Cleared last because each setter above raised it, so a row just read starts
            // unmodified.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblSubPitch>(input);
            // Writes the identity the connection reports after an insert into the inserted item;
            // this is how AddToDB hands back SubPitchID.
            item.SubPitchID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Column names and types mirror OnSetupParameters; none of the data columns is
            // declared nullable.
            SqlCreate.AddPrimaryKey(ref items, "SubPitchID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "HorizontalID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StartCumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "EndCumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "Pitch", SqlTool.DBItemType.Double);

            // Ties HorizontalID to the Horizontal table.
            SqlCreate.AddConstraint(ref items, "HorizontalID", "Horizontal");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
