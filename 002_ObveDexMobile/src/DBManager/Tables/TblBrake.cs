/*
 * Maps one station equation of a horizontal alignment to the Brake table through BaseTables. It
 * records, at a cumulative distance, a before station number (optional) with an added distance,
 * and an after station number with an added distance. Static methods build a throwaway instance so
 * the base helpers know the table and key. They cover insert, read, search, count, delete, and
 * listing keys only. Per row, OnSetupParameters and OnSetupDatas declare and bind the six value
 * columns (plus BrakeID for updates), OnReadFromDB loads them and clears Modified, and
 * OnSetupLastIndentity stores the generated BrakeID after an insert.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one station equation (brake) of a horizontal alignment: at CumulativeDist the
    /// station numbering changes from the before station and added distance (optional) to the after
    /// ones.
    /// </summary>
    public class TblBrake : BaseTables
    {
        /// <summary>
        /// Table name for the base helpers and GetCreateTable. The SQL strings below repeat it
        /// literally.
        /// </summary>
        public const string KEYNAME = "Brake";

        #region Fields

        private int _BrakeID;//主キー

        private int _HorizontalID;

        private Distance _CumulativeDist;

        /// <summary>
        /// Nullable, unlike _AfterStationNO. The table allows the before station to be absent, and
        /// it is read back through GetIntNull.
        /// </summary>
        private int? _BeforStationNO;

        private Distance _BeforAddDist;

        private int _AfterStationNO;

        /// <summary>
        /// Stored in a non-nullable column, whereas _BeforAddDist is nullable.
        /// </summary>
        private Distance _AfterAddDist;
        #endregion

        #region Constructors

        public TblBrake()
            : base(KEYNAME, "BrakeID")
        {
            BrakeID = 0;
            HorizontalID = 0;
            CumulativeDist = Distance.DataEmpty;
            // The before station starts as null and the distances start as DataEmpty. HorizontalID
            // 0 must be replaced with an existing Horizontal key before an insert, because
            // GetCreateTable constrains it.
            BeforStationNO = null;
            BeforAddDist = Distance.DataEmpty;
            AfterStationNO = 0;
            AfterAddDist = Distance.DataEmpty;
        }
        #endregion

        #region Properties
        public int BrakeID
        {
            get { return _BrakeID; }
            // Internal, because BrakeID is filled in from a read or by OnSetupLastIndentity after
            // an insert.
            internal set { _BrakeID = value; Modified = true; }
        }

        public int HorizontalID
        {
            get { return _HorizontalID; }
            set { _HorizontalID = value; Modified = true; }
        }

        public Distance CumulativeDist
        {
            get { return _CumulativeDist; }
            set { _CumulativeDist = value; Modified = true; }
        }

        public int? BeforStationNO
        {
            get { return _BeforStationNO; }
            set { _BeforStationNO = value; Modified = true; }
        }

        public Distance BeforAddDist
        {
            get { return _BeforAddDist; }
            set { _BeforAddDist = value; Modified = true; }
        }

        public int AfterStationNO
        {
            get { return _AfterStationNO; }
            set { _AfterStationNO = value; Modified = true; }
        }

        public Distance AfterAddDist
        {
            get { return _AfterAddDist; }
            set { _AfterAddDist = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblBrake> list)
        {
            // BrakeID is absent from the column list, so the database issues it and
            // OnSetupLastIndentity copies it back into each inserted row.
            var table = new TblBrake();
            var sql = "INSERT INTO Brake (HorizontalID, CumulativeDist, BeforStationNO, BeforAddDist, AfterStationNO, AfterAddDist) VALUES (@HorizontalID, @CumulativeDist, @BeforStationNO, @BeforAddDist, @AfterStationNO, @AfterAddDist)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the BrakeID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection short-circuits to false. Otherwise this row is inserted as a
            // one-element batch.
            return dbConnection != null && AddToDB(dbConnection, new List<TblBrake>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Writes every non-key column, including HorizontalID, so the equation can also be
            // moved to another horizontal alignment. BrakeID must hold the stored key for the
            // WHERE clause to match.
            var sql = "UPDATE Brake SET HorizontalID = @HorizontalID, CumulativeDist = @CumulativeDist, BeforStationNO = @BeforStationNO, BeforAddDist = @BeforAddDist, AfterStationNO = @AfterStationNO, AfterAddDist = @AfterAddDist WHERE BrakeID = @BrakeID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _BrakeID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _BrakeID);
                // Marked Modified whatever the delete returns, so the object is not taken for an
                // unchanged stored row.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblBrake ReadFromDB(DBConnection dbConnection, int brakeID)
        {
            var table = new TblBrake();
            return table.ReadFromDB<TblBrake>(dbConnection, brakeID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblBrake> SearchDB(DBConnection dbConnection)
        {
            var table = new TblBrake();
            return table.SearchDB<TblBrake>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblBrake> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblBrake();
            return table.SearchDB<TblBrake>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblBrake();
            return table.Count<TblBrake>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int brakeID)
        {
            var table = new TblBrake();
            return table.DeleteFromDB<TblBrake>(dbConnection, brakeID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblBrake();
            return table.DeleteFromDB<TblBrake>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            // Passes searchCondition and desc to the base helper, which returns only the keys of
            // matching rows rather than whole row objects.
            var table = new TblBrake();
            return table.GetPrimarykeyList<TblBrake>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // BrakeID is declared only for UPDATE, because the INSERT omits it. The nullable flag
            // is on exactly BeforStationNO and BeforAddDist, the two columns GetCreateTable allows
            // to be null.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BrakeID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BeforStationNO", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BeforAddDist", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AfterStationNO", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AfterAddDist", SqlTool.DBItemType.Double);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblBrake>(input);
            // The key is bound only when updating, matching the parameter declared above.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@BrakeID", item.BrakeID);
            SqlTool.SetObject(sqlCommand, "@HorizontalID", item.HorizontalID);
            SqlTool.SetObject(sqlCommand, "@CumulativeDist", item.CumulativeDist);
            // SetObject on the nullable int sends a null before station through as it stands.
            SqlTool.SetObject(sqlCommand, "@BeforStationNO", item.BeforStationNO);
            SqlTool.SetDistance(sqlCommand, "@BeforAddDist", item.BeforAddDist);
            SqlTool.SetObject(sqlCommand, "@AfterStationNO", item.AfterStationNO);
            SqlTool.SetObject(sqlCommand, "@AfterAddDist", item.AfterAddDist);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            BrakeID = SqlTool.GetInt(reader, KeyName, "BrakeID");
            HorizontalID = SqlTool.GetInt(reader, KeyName, "HorizontalID");
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            // GetIntNull keeps a stored null as null, while the required AfterStationNO is read
            // with GetInt.
            BeforStationNO = SqlTool.GetIntNull(reader, KeyName, "BeforStationNO");
            BeforAddDist = SqlTool.GetDistance(reader, KeyName, "BeforAddDist");
            AfterStationNO = SqlTool.GetInt(reader, KeyName, "AfterStationNO");
            AfterAddDist = SqlTool.GetDistance(reader, KeyName, "AfterAddDist");
            // The setters above all raised Modified, so it is cleared last to mark the loaded row
            // as unchanged.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblBrake>(input);
            // Writes the identity issued by the last insert into that row, so later update and
            // delete calls find it by key.
            item.BrakeID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // BrakeID is the generated key. Only the before station and its added distance may be
            // null.
            SqlCreate.AddPrimaryKey(ref items, "BrakeID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "HorizontalID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "BeforStationNO", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "BeforAddDist", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "AfterStationNO", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "AfterAddDist", SqlTool.DBItemType.Double);

            // Ties each station equation to an existing Horizontal row, so HorizontalID must name
            // one before an insert.
            SqlCreate.AddConstraint(ref items, "HorizontalID", "Horizontal");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
