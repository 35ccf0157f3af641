/*
 * Stores the vertices of polylines. Each row holds a polyline EntityID, a BgiID, the vertex
 * position VOrder, a coordinate split into N, E and Z columns, and a bulge value. The key values
 * come from the caller: the INSERT lists EntityID and BgiID, the created table has no primary key,
 * and OnSetupLastIndentity writes nothing back. Properties are auto-properties that never touch
 * Modified, and the class has no UpdateToDB. Rows can be removed through the base key delete on
 * EntityID, or all at once for one BgiID.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiPolylineVertex : BaseTables
    {
        /// <summary>
        /// Table name used by the bulk delete and the create statement.
        /// </summary>
        public const string KEYNAME = "BgiPolylineVertex";

        #region Constructors

        public TblBgiPolylineVertex() : base("BgiPolylineVertex", "EntityID")
        {
            // Default vertex: IDs and VOrder are -1, every coordinate part is Distance.DataEmpty,
            // and the bulge is 0.
            this.EntityID = -1;
            this.BgiID = -1;
            this.VOrder = -1;
            this.P = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            this.Bulge = 0.0d;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entityID">ポリラインデータのキー</param>
        /// <param name="bgiID">BGIデータのキー</param>
        public TblBgiPolylineVertex(int bgiID, int entityID)
            : base("BgiPolylineVertex", "EntityID")
        {
            // The arguments come in the order bgiID, then entityID.
            this.EntityID = entityID;
            this.BgiID = bgiID;
            this.VOrder = -1;
            this.P = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            this.Bulge = 0.0d;
        }
        #endregion

        internal Int32 EntityID
        {
            get;
            set;
        }
        internal Int32 BgiID
        {
            get;
            set;
        }
        /// <summary>
        /// Position of the vertex in its polyline; -1 until set.
        /// </summary>
        public Int32 VOrder
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as separate N, E and Z columns and rebuilt from them on read.
        /// </summary>
        public Coordinate P
        {
            get;
            set;
        }
        public Double Bulge
        {
            get;
            set;
        }
        public static bool AddToDB(DBConnection dbConnection, List<TblBgiPolylineVertex> list)
        {
            var table = new TblBgiPolylineVertex();
            // Every column, including EntityID and BgiID, is inserted, because this table has no
            // generated key.
            var sql = "INSERT INTO BgiPolylineVertex (EntityID, BgiID, VOrder, N, E, Z, Bulge) VALUES (@EntityID, @BgiID, @VOrder, @N, @E, @Z, @Bulge)";
            return table.AddToDB(dbConnection, list, sql);
        }
        public static TblBgiPolylineVertex ReadFromDB(DBConnection dbConnection, Int32 entityID)
        {
            var tblBgiLayer = new TblBgiPolylineVertex();
            // Reads by the EntityID key column named in the constructor.
            return tblBgiLayer.ReadFromDB<TblBgiPolylineVertex>(dbConnection, entityID);
        }
        public static List<TblBgiPolylineVertex> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblBgiPolylineVertex();
            return table.SearchDB<TblBgiPolylineVertex>(dbConnection, searchCondition, orderCondition);
        }
        public static List<TblBgiPolylineVertex> SearchDB(DBConnection dbConnection, Int32 bgiID)
        {
            // Compares the argument with EntityID: 7 gives "EntityID = 7". No ordering is passed.
            var searchCondition = "EntityID = " + bgiID.ToString();
            return SearchDB(dbConnection, searchCondition, null);
        }
        public static Int32 Count(DBConnection dbConnection, string searchCondition)
        {
            var project = new TblBgiPolylineVertex();
            return project.Count<TblBgiPolylineVertex>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, Int32 id)
        {
            var table = new TblBgiPolylineVertex();
            return table.DeleteFromDB<TblBgiPolylineVertex>(dbConnection, id);
        }

        public static bool DeleteFromDBByBgiId(DBConnection dbConnection, Int32 bgiID)
        {
            // Removes all vertices whose BgiID matches. Returns true only when the base call
            // reports more than zero rows.
            string sqlText = string.Format("DELETE FROM {0} WHERE {1} = {2}", KEYNAME, "BgiID", bgiID.ToString());
            return (0 < BaseTables.DeleteFromDB(dbConnection, sqlText));
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var project = new TblBgiPolylineVertex();
            return project.GetPrimarykeyList<TblBgiPolylineVertex>(dbConnection, searchCondition, desc);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // Reuses the batch insert with a one-item list; returns false for a null connection.
            if (dbConnection != null)
            {
                var list = new List<TblBgiPolylineVertex>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Requires a positive EntityID. Modified is set to true after the delete, whatever the
            // result.
            if (dbConnection != null && EntityID > 0)
            {
                var result = DeleteFromDB(dbConnection, EntityID);
                Modified = true;
                return result;
            }
            return false;
        }


        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // All seven parameters are declared regardless of isUpdate, since EntityID is one of
            // the inserted values.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VOrder", SqlTool.DBItemType.Int);

            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@N", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@E", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Bulge", SqlTool.DBItemType.Double);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblBgiPolylineVertex>(input);
            SqlTool.SetObject(sqlCommand, "@EntityID", item.EntityID);
            SqlTool.SetObject(sqlCommand, "@BgiID", item.BgiID);
            SqlTool.SetObject(sqlCommand, "@VOrder", item.VOrder);

            // Splits P into its three parts. With the default constructor each part is
            // Distance.DataEmpty.
            SqlTool.SetObject(sqlCommand, "@N", item.P.N);
            SqlTool.SetObject(sqlCommand, "@E", item.P.E);
            SqlTool.SetObject(sqlCommand, "@Z", item.P.Z);
            SqlTool.SetObject(sqlCommand, "@Bulge", item.Bulge);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            Modified = false;
            EntityID = SqlTool.GetInt(reader, KeyName, "EntityID");
            BgiID = SqlTool.GetInt(reader, KeyName, "BgiID");
            VOrder = SqlTool.GetInt(reader, KeyName, "VOrder");

            // N, E, Z and Bulge are all read through GetDistance, and P is rebuilt from the three
            // parts.
            var n = SqlTool.GetDistance(reader, KeyName, "N");
            var e = SqlTool.GetDistance(reader, KeyName, "E");
            var z = SqlTool.GetDistance(reader, KeyName, "Z");
            P = new Coordinate(n, e, z);
            Bulge = SqlTool.GetDistance(reader, KeyName, "Bulge");
        }

        /// <summary>
        /// Nothing is written back: EntityID comes from the caller and is inserted with the row.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
        }

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Every column is added with AddItem and none is a primary key. Only Z gets the extra
            // true argument. A constraint ties EntityID to BgiEntityPolyline.
            SqlCreate.AddItem(ref items, "EntityID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "VOrder", SqlTool.DBItemType.Int);

            SqlCreate.AddItem(ref items, "N", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "E", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "Z", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Bulge", SqlTool.DBItemType.Double);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "EntityID", "BgiEntityPolyline");

            return SqlCreate.GetCreateTable(KEYNAME, items);
        }

        #endregion
    }
}
