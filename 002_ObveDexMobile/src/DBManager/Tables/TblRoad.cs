/*
 * Maps the Road row: a route name, a classification, an optional design speed and traffic volume,
 * and an optional link to a CRS row. Static methods run the BaseTables routines through a
 * throwaway instance, and instance methods add, update and delete this row. The three optional
 * values are int? throughout. Their parameters are flagged nullable, they are read with
 * GetIntNull, and their columns are created nullable, so the setters, hooks and schema must stay
 * in step for them.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for the road of a job (RoadGM RoadGm): route name, road classification, design speed,
    /// traffic volume and the coordinate system (CRS) its alignments refer to. A job holds one road,
    /// read with ID 1 for the XML export.
    /// </summary>
    public class TblRoad : BaseTables
    {
        /// <summary>
        /// Table name passed to the base constructor and to GetCreateTable; the SQL strings repeat
        /// it literally.
        /// </summary>
        public const string KEYNAME = "Road";

        #region Fields

        private int _RoadID;//主キー

        private string _RouteName;

        private string _Classification;

        private int? _DesignSpeed;

        private int? _TrafficVolume;

        /// <summary>
        /// Refers to a CRS row; GetCreateTable adds the constraint on this column.
        /// </summary>
        private int? _CrsID;
        #endregion

        #region Constructors

        /// <summary>
        /// Each assignment goes through a setter, so a new row starts with Modified true. The
        /// optional ints start null and the two strings start empty.
        /// </summary>
        public TblRoad()
            : base(KEYNAME, "RoadID")
        {
            RoadID = 0;
            RouteName = string.Empty;
            Classification = string.Empty;
            DesignSpeed = null;
            TrafficVolume = null;
            CrsID = null;
        }
        #endregion

        #region Properties
        public int RoadID
        {
            get { return _RoadID; }
            // The setter is internal, so code outside this assembly cannot assign the key; here
            // OnReadFromDB and OnSetupLastIndentity set it.
            internal set { _RoadID = value; Modified = true; }
        }

        public string RouteName
        {
            get { return _RouteName; }
            set { _RouteName = value; Modified = true; }
        }

        public string Classification
        {
            get { return _Classification; }
            set { _Classification = value; Modified = true; }
        }

        public int? DesignSpeed
        {
            get { return _DesignSpeed; }
            set { _DesignSpeed = value; Modified = true; }
        }

        public int? TrafficVolume
        {
            get { return _TrafficVolume; }
            set { _TrafficVolume = value; Modified = true; }
        }

        public int? CrsID
        {
            get { return _CrsID; }
            set { _CrsID = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblRoad> list)
        {
            var table = new TblRoad();
            // RoadID is omitted so that the database generates it; OnSetupLastIndentity copies
            // that identity onto the inserted item.
            var sql = "INSERT INTO Road (RouteName, Classification, DesignSpeed, TrafficVolume, CrsID) VALUES (@RouteName, @Classification, @DesignSpeed, @TrafficVolume, @CrsID)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the RoadID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // The && stops at a null connection, which returns false with nothing inserted;
            // otherwise the row goes through the list insert as a one-element batch.
            return dbConnection != null && AddToDB(dbConnection, new List<TblRoad>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // RoadID appears only in WHERE, so an update never changes the key; this call resolves
            // to the base two-argument UpdateToDB.
            var sql = "UPDATE Road SET RouteName = @RouteName, Classification = @Classification, DesignSpeed = @DesignSpeed, TrafficVolume = @TrafficVolume, CrsID = @CrsID WHERE RoadID = @RoadID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _RoadID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _RoadID);
                // Modified is set whatever the delete returned, and RoadID keeps its value, so the
                // object still carries the removed key.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblRoad ReadFromDB(DBConnection dbConnection, int roadID)
        {
            var table = new TblRoad();
            return table.ReadFromDB<TblRoad>(dbConnection, roadID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblRoad> SearchDB(DBConnection dbConnection)
        {
            var table = new TblRoad();
            return table.SearchDB<TblRoad>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblRoad> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblRoad();
            return table.SearchDB<TblRoad>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblRoad();
            return table.Count<TblRoad>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int roadID)
        {
            var table = new TblRoad();
            return table.DeleteFromDB<TblRoad>(dbConnection, roadID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblRoad();
            return table.DeleteFromDB<TblRoad>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns only the keys of the rows matching searchCondition, without loading the rows;
        /// desc selects the sort direction.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblRoad();
            return table.GetPrimarykeyList<TblRoad>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @RoadID is declared only for updates, because only the UPDATE text contains that
            // placeholder.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RoadID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RouteName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Classification", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DesignSpeed", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TrafficVolume", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CrsID", SqlTool.DBItemType.Int, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblRoad>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@RoadID", item.RoadID);
            SqlTool.SetObject(sqlCommand, "@RouteName", item.RouteName);
            SqlTool.SetObject(sqlCommand, "@Classification", item.Classification);
            // The int? values are handed to SetObject unchanged, null included, since their
            // parameters were declared nullable.
            SqlTool.SetObject(sqlCommand, "@DesignSpeed", item.DesignSpeed);
            SqlTool.SetObject(sqlCommand, "@TrafficVolume", item.TrafficVolume);
            SqlTool.SetObject(sqlCommand, "@CrsID", item.CrsID);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            RoadID = SqlTool.GetInt(reader, KeyName, "RoadID");
            RouteName = SqlTool.GetString(reader, KeyName, "RouteName");
            Classification = SqlTool.GetString(reader, KeyName, "Classification");
            // The three optional columns use GetIntNull, so a NULL column can come back as a null
            // int? rather than a number.
            DesignSpeed = SqlTool.GetIntNull(reader, KeyName, "DesignSpeed");
            TrafficVolume = SqlTool.GetIntNull(reader, KeyName, "TrafficVolume");
            CrsID = SqlTool.GetIntNull(reader, KeyName, "CrsID");
            // Cleared last because every setter above set it, so a row just read counts as
            // unchanged.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblRoad>(input);
            // Stores the identity the connection produced last on the converted item, not on this
            // helper instance.
            item.RoadID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "RoadID", SqlTool.DBItemType.Int);
            // Unlike PointName in the other tables, RouteName and Classification get no length
            // here, so SqlCreate's default size applies.
            SqlCreate.AddItem(ref items, "RouteName", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "Classification", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "DesignSpeed", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "TrafficVolume", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "CrsID", SqlTool.DBItemType.Int, true);

            // The coordinate system of the road (none when CrsID is NULL).
            SqlCreate.AddConstraint(ref items, "CrsID", "CRS");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
