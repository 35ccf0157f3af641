/*
 * Maps rows of BgiLayer to objects and back. Each row is a named layer with a colour code, a line
 * style and a visibility flag, and belongs to one BgiManager row through BgiID. Every property
 * setter sets Modified, even when the value is unchanged. Each static method creates a temporary
 * instance to reach the generic BaseTables routines. The overrides supply the parameter list, the
 * bound values, the row loading and the write-back of the generated LayerID. Rows can be deleted
 * one at a time by key, or all at once for one BgiID with a hand-built DELETE.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiLayer : BaseTables
    {
        /// <summary>
        /// Table name used by the bulk delete and the create statement; the constructor passes the
        /// same text as a literal.
        /// </summary>
        public const string KEYNAME = "BgiLayer";

        # region Fields

        private int _LayerID;//主キー

        private int _BgiID;//BgiManagerの参照キー

        private string _LayerName;

        private int _ColorCode;

        private int _LineStyle;

        private bool _Visible;
        # endregion

        #region Constructors

        public TblBgiLayer()
            : base("BgiLayer", "LayerID")
        {
            // -1 marks each ID and code as unset. The instance DeleteFromDB refuses LayerID -1
            // because it needs a positive key.
            LayerID = -1;
            BgiID = -1;
            LayerName = string.Empty;
            ColorCode = -1;
            LineStyle = -1;
            Visible = false;
        }
        #endregion

        #region Properties
        public int LayerID
        {
            get { return _LayerID; }
            // These setters have no equality test, so assigning the same value still sets
            // Modified.
            internal set
            {
                _LayerID = value;
                Modified = true;
            }
        }
        public int BgiID
        {
            get { return _BgiID; }
            internal set
            {
                _BgiID = value;
                Modified = true;
            }
        }

        public string LayerName
        {
            get { return _LayerName; }
            set
            {
                _LayerName = value;
                Modified = true;
            }
        }

        public int ColorCode
        {
            get { return _ColorCode; }
            set
            {
                _ColorCode = value;
                Modified = true;
            }
        }
        public int LineStyle
        {
            get { return _LineStyle; }
            set
            {
                _LineStyle = value;
                Modified = true;
            }
        }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                Modified = true;
            }
        }

        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblBgiLayer> list)
        {
            var table = new TblBgiLayer();
            // The INSERT leaves out LayerID so the database generates it.
            var sql = "INSERT INTO BgiLayer (BgiID, LayerName, ColorCode, LineStyle, Visible) VALUES (@BgiID, @LayerName, @ColorCode, @LineStyle, @Visible)";
            return table.AddToDB(dbConnection, list, sql);
        }
        public static TblBgiLayer ReadFromDB(DBConnection dbConnection, int layerID)
        {
            var tblBgiLayer = new TblBgiLayer();
            return tblBgiLayer.ReadFromDB<TblBgiLayer>(dbConnection, layerID);
        }
        public static List<TblBgiLayer> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblBgiLayer();
            return table.SearchDB<TblBgiLayer>(dbConnection, searchCondition, orderCondition);
        }
        public static List<TblBgiLayer> SearchDB(DBConnection dbConnection, int bgiID)
        {
            // Builds the filter from the integer: bgiID 7 gives "BgiID = 7". No ordering is
            // passed.
            var searchCondition = "BgiID = " + bgiID.ToString();
            return SearchDB(dbConnection, searchCondition, null);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var project = new TblBgiLayer();
            return project.Count<TblBgiLayer>(dbConnection, searchCondition);
        }
        public static bool DeleteFromDB(DBConnection dbConnection, int bgiID)
        {
            // Passes the id to the base key-based delete, the same call the instance DeleteFromDB
            // makes with LayerID.
            var table = new TblBgiLayer();
            return table.DeleteFromDB<TblBgiLayer>(dbConnection, bgiID);
        }
        public static bool DeleteFromDBByBgiId(DBConnection dbConnection, int bgiID)
        {
            // Produces text such as DELETE FROM BgiLayer WHERE BgiID = 7. The result is true only
            // when the base call reports more than zero rows, so a BgiID with no layers yields
            // false.
            string sqlText = string.Format("DELETE FROM {0} WHERE {1} = {2}", KEYNAME, "BgiID", bgiID.ToString());
            return (0 < BaseTables.DeleteFromDB(dbConnection, sqlText));
        }
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var project = new TblBgiLayer();
            return project.GetPrimarykeyList<TblBgiLayer>(dbConnection, searchCondition, desc);
        }
        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Rewrites every data column, including BgiID, on the row matched by LayerID.
            var sql = "UPDATE BgiLayer SET BgiID = @BgiID, LayerName = @LayerName, ColorCode = @ColorCode, LineStyle = @LineStyle, Visible = @Visible WHERE LayerID = @LayerID";
            return base.UpdateToDB(dbConnection, sql);
        }
        public bool AddToDB(DBConnection dbConnection)
        {
            // Reuses the batch insert with a one-item list; a null connection returns false
            // without running anything.
            if (dbConnection != null)
            {
                var list = new List<TblBgiLayer>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Acts only on a positive LayerID. Modified is set to true after the delete, whatever
            // the result.
            if (dbConnection != null && LayerID > 0)
            {
                var result = DeleteFromDB(dbConnection, LayerID);
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @LayerID is declared only for updates because the INSERT has no key placeholder. The
            // other names match those bound in OnSetupDatas.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LayerID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LayerName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ColorCode", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LineStyle", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Visible", SqlTool.DBItemType.Bit);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblBgiLayer>(input);
            // Binds the key only on update, then the five data values, read through the
            // properties.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@LayerID", item.LayerID);
            SqlTool.SetObject(sqlCommand, "@BgiID", item.BgiID);
            SqlTool.SetObject(sqlCommand, "@LayerName", item.LayerName);
            SqlTool.SetObject(sqlCommand, "@ColorCode", item.ColorCode);
            SqlTool.SetObject(sqlCommand, "@LineStyle", item.LineStyle);
            SqlTool.SetObject(sqlCommand, "@Visible", item.Visible);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            Modified = false;
            // Loads every column through the properties after clearing Modified.
            LayerID = SqlTool.GetInt(reader, KeyName, "LayerID");
            BgiID = SqlTool.GetInt(reader, KeyName, "BgiID");
            LayerName = SqlTool.GetString(reader, KeyName, "LayerName");
            ColorCode = SqlTool.GetInt(reader, KeyName, "ColorCode");
            LineStyle = SqlTool.GetInt(reader, KeyName, "LineStyle");
            Visible = SqlTool.GetBool(reader, KeyName, "Visible");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblBgiLayer>(input);
            // Writes the identity from GetLastIndentity into LayerID of the inserted item.
            item.LayerID = BaseTables.GetLastIndentity(dbConnection);
        }

        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // LayerName is declared with length 256. BgiID gets a constraint to BgiManager.
            SqlCreate.AddPrimaryKey(ref items, "LayerID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "LayerName", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "ColorCode", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "LineStyle", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Visible", SqlTool.DBItemType.Bit);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "BgiID", "BgiManager");
            return SqlCreate.GetCreateTable(KEYNAME, items);
        }
        #endregion
    }
}
