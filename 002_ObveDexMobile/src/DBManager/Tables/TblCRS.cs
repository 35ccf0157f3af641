/*
 * Maps rows of the CRS table to objects and back through the BaseTables helpers, with the static
 * methods each creating a throwaway instance to carry the table name and CrsID key into the
 * inherited calls. Unlike the row classes whose setters check for a change, every setter here
 * raises Modified on any assignment, so the constructor, OnReadFromDB and OnSetupLastIndentity all
 * mark the row changed unless they clear it afterwards. OnSetupParameters and OnSetupDatas declare
 * and fill the @ parameters of the INSERT and UPDATE text through the properties. Remark is
 * treated as optional throughout, and GetCreateTable gives the text columns a length of 256.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one coordinate reference system of the road design (RoadGM CRS): its name,
    /// geodetic datum (JGD2000, JGD2011, WGS84, TD), vertical datum with its difference to T.P., the
    /// horizontal ("9(X,Y)") and vertical ("H") coordinate systems and a remark. Road.CrsID refers to
    /// it.
    /// </summary>
    public class TblCRS : BaseTables
    {
        public const string KEYNAME = "CRS";

        #region Fields

        private int _CrsID;//主キー

        private string _CrsName;

        private string _GeodeticDatum;

        private string _VerticalDatumStdName;

        /// <summary>
        /// Kept as a Distance; the constructor starts it at Distance.DataEmpty, it is declared as a
        /// Double parameter and column, and it is read back with GetDistance.
        /// </summary>
        private Distance _VerticalDatumDiffer;

        private string _HorizontalCoordSys;

        private string _VerticalCoordSys;

        /// <summary>
        /// Starts as null, unlike the other text fields, which start empty; reading also falls back
        /// to null.
        /// </summary>
        private string _Remark;
        #endregion

        #region Constructors

        /// <summary>
        /// The base gets the table name and key column; because the defaults go through the
        /// setters, a new row ends its construction with Modified set.
        /// </summary>
        public TblCRS()
            : base(KEYNAME, "CrsID")
        {
            CrsID = 0;
            CrsName = string.Empty;
            GeodeticDatum = string.Empty;
            VerticalDatumStdName = string.Empty;
            VerticalDatumDiffer = Distance.DataEmpty;
            HorizontalCoordSys = string.Empty;
            VerticalCoordSys = string.Empty;
            Remark = null;
        }
        #endregion

        #region Properties
        public int CrsID
        {
            get { return _CrsID; }
            // No comparison with the old value: assigning the same value still marks the row
            // changed, and that holds for every setter below.
            internal set { _CrsID = value; Modified = true; }
        }

        public string CrsName
        {
            get { return _CrsName; }
            set { _CrsName = value; Modified = true; }
        }

        public string GeodeticDatum
        {
            get { return _GeodeticDatum; }
            set { _GeodeticDatum = value; Modified = true; }
        }

        public string VerticalDatumStdName
        {
            get { return _VerticalDatumStdName; }
            set { _VerticalDatumStdName = value; Modified = true; }
        }

        public Distance VerticalDatumDiffer
        {
            get { return _VerticalDatumDiffer; }
            set { _VerticalDatumDiffer = value; Modified = true; }
        }

        public string HorizontalCoordSys
        {
            get { return _HorizontalCoordSys; }
            set { _HorizontalCoordSys = value; Modified = true; }
        }

        public string VerticalCoordSys
        {
            get { return _VerticalCoordSys; }
            set { _VerticalCoordSys = value; Modified = true; }
        }

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblCRS> list)
        {
            var table = new TblCRS();
            // CrsID is left out of the columns; OnSetupParameters and OnSetupDatas add @CrsID only
            // when isUpdate is true.
            var sql = "INSERT INTO CRS (CrsName, GeodeticDatum, VerticalDatumStdName, VerticalDatumDiffer, HorizontalCoordSys, VerticalCoordSys, Remark) " +
                "VALUES (@CrsName, @GeodeticDatum, @VerticalDatumStdName, @VerticalDatumDiffer, @HorizontalCoordSys, @VerticalCoordSys, @Remark)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblCRS ReadFromDB(DBConnection dbConnection, int crsID)
        {
            var table = new TblCRS();
            // The throwaway instance gives the base the table identity; the row returned is built
            // by the base.
            return table.ReadFromDB<TblCRS>(dbConnection, crsID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblCRS> SearchDB(DBConnection dbConnection)
        {
            var table = new TblCRS();
            // A null condition applies no filter; the order text comes from the base.
            return table.SearchDB<TblCRS>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// The condition and order text are passed to the base unchanged.
        /// </summary>
        public static List<TblCRS> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblCRS();
            return table.SearchDB<TblCRS>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// Counts with the condition text as given.
        /// </summary>
        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblCRS();
            return table.Count<TblCRS>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int crsID)
        {
            var table = new TblCRS();
            return table.DeleteFromDB<TblCRS>(dbConnection, crsID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblCRS();
            return table.DeleteFromDB<TblCRS>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                // A null connection returns false before this list is built; a one-item list lets
                // the list insert put the assigned key on this object.
                var list = new List<TblCRS>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Writes all seven data columns each time and finds the row by the current CrsID, so
            // the key must come from an insert or a read first.
            var sql = "UPDATE CRS SET CrsName = @CrsName, GeodeticDatum = @GeodeticDatum, VerticalDatumStdName = @VerticalDatumStdName, VerticalDatumDiffer = @VerticalDatumDiffer, HorizontalCoordSys = @HorizontalCoordSys, VerticalCoordSys = @VerticalCoordSys, Remark = @Remark " +
                "WHERE CrsID = @CrsID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Only a positive key is deleted; Modified is set after the call whatever it returned,
            // and CrsID keeps its value.
            if (dbConnection != null && CrsID > 0)
            {
                bool result = DeleteFromDB(dbConnection, CrsID);
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @CrsID is declared only for UPDATE; the names here must match the SQL strings and
            // OnSetupDatas.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CrsID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CrsName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GeodeticDatum", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VerticalDatumStdName", SqlTool.DBItemType.String);
            // Declared as Double, the type GetCreateTable gives this column, while OnSetupDatas
            // passes the Distance value itself.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VerticalDatumDiffer", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalCoordSys", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VerticalCoordSys", SqlTool.DBItemType.String);
            // Only Remark gets the extra true argument, here and in GetCreateTable, in line with
            // its null default.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Remark", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Unlike the other row classes, values are read through the properties of the
            // converted input rather than its fields.
            var item = TConverter<T, TblCRS>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@CrsID", item.CrsID);
            SqlTool.SetObject(sqlCommand, "@CrsName", item.CrsName);
            SqlTool.SetObject(sqlCommand, "@GeodeticDatum", item.GeodeticDatum);
            SqlTool.SetObject(sqlCommand, "@VerticalDatumStdName", item.VerticalDatumStdName);
            SqlTool.SetObject(sqlCommand, "@VerticalDatumDiffer", item.VerticalDatumDiffer);
            SqlTool.SetObject(sqlCommand, "@HorizontalCoordSys", item.HorizontalCoordSys);
            SqlTool.SetObject(sqlCommand, "@VerticalCoordSys", item.VerticalCoordSys);
            SqlTool.SetObject(sqlCommand, "@Remark", item.Remark);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Each setter raises Modified, so the row is marked changed while it is being loaded.
            CrsID = SqlTool.GetInt(reader, KeyName, "CrsID");
            CrsName = SqlTool.GetString(reader, KeyName, "CrsName");
            GeodeticDatum = SqlTool.GetString(reader, KeyName, "GeodeticDatum");
            VerticalDatumStdName = SqlTool.GetString(reader, KeyName, "VerticalDatumStdName");
            VerticalDatumDiffer = SqlTool.GetDistance(reader, KeyName, "VerticalDatumDiffer");
            HorizontalCoordSys = SqlTool.GetString(reader, KeyName, "HorizontalCoordSys");
            VerticalCoordSys = SqlTool.GetString(reader, KeyName, "VerticalCoordSys");
            // The null default makes a Remark that cannot be read come back as null rather than
            // empty.
            Remark = SqlTool.GetString(reader, KeyName, "Remark", null);
            // This must come after the assignments above; moved earlier, the setters would leave a
            // freshly read row marked as changed.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblCRS>(input);
            // This goes through the CrsID setter, so an inserted row ends up with Modified set.
            item.CrsID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "CrsID", SqlTool.DBItemType.Int);
            // Each text column except Remark is sized 256; Remark gets the same extra true flag as
            // its parameter.
            SqlCreate.AddItem(ref items, "CrsName", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "GeodeticDatum", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "VerticalDatumStdName", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "VerticalDatumDiffer", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "HorizontalCoordSys", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "VerticalCoordSys", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "Remark", SqlTool.DBItemType.String, true);
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
