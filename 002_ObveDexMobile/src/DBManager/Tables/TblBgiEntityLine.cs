/*
 * Stores line entities as rows of the BgiEntityLine table: two 3D end points plus a bulge value,
 * keyed by EntityID and carrying the owning BgiID. The static methods create a throwaway instance
 * only to reach the generic BaseTables routines. This table's behaviour in those routines comes
 * from the overrides here: OnSetupParameters declares the typed parameters, OnSetupDatas fills
 * them from one row, and OnReadFromDB rebuilds a row from a reader. Parameter names in the INSERT
 * text, the column names read back and the columns in GetCreateTable must stay in step, so
 * renaming a column means editing all of them. The instance AddToDB and DeleteFromDB wrap the
 * static versions for a single row.
 */
using System;
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiEntityLine : BaseTables
    {

        /// <summary>
        /// Table name, passed to the base constructor and also used to build the raw DELETE
        /// statement in DeleteFromDBByBgiId.
        /// </summary>
        public const string KEYNAME = "BgiEntityLine";

        /// <summary>
        /// A default row uses -1 for both ids and for Bulge, and empty coordinates, so an unfilled
        /// instance is recognisable. DeleteFromDB refuses such a row because its EntityID is not
        /// positive.
        /// </summary>
        public TblBgiEntityLine()
            : base(KEYNAME, "EntityID")
        {
            EntityID = -1;
            BgiID = -1;
            P1 = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            P2 = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            Bulge = -1;
        }

        /// <summary>
        /// Used when the ids are already known; both points and the bulge still start empty until
        /// the caller sets them.
        /// </summary>
        public TblBgiEntityLine(int entityID, int bgiID)
            : base(KEYNAME, "EntityID")
        {
            EntityID = entityID;
            BgiID = bgiID;

            P1 = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            P2 = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            Bulge = -1;
        }

        /// <summary>
        /// Primary key. It is written exactly as given on insert, because OnSetupLastIndentity does
        /// not read a generated value back.
        /// </summary>
        internal int EntityID{get;set;}
        internal int BgiID{get;set;}
        public Coordinate P1{get;set;}
        public Coordinate P2{get;set;}
        public double Bulge{get;set;}

        public static bool AddToDB(DBConnection dbConnection, List<TblBgiEntityLine> list)
        {
            TblBgiEntityLine bgiEntityLine = new TblBgiEntityLine();
            string query = "INSERT INTO BgiEntityLine (EntityID, BgiID, N1, E1, Z1, N2, E2, Z2, Bulge) VALUES (@EntityID, @BgiID, @N1, @E1, @Z1, @N2, @E2, @Z2, @Bulge)";
            return bgiEntityLine.AddToDB<TblBgiEntityLine>(dbConnection, list, query);
        }

        public static TblBgiEntityLine ReadFromDB(DBConnection dbConnection, int entityID)
        {
            TblBgiEntityLine bgiEntityLine = new TblBgiEntityLine();
            return bgiEntityLine.ReadFromDB<TblBgiEntityLine>(dbConnection, entityID);
        }

        public static List<TblBgiEntityLine> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            TblBgiEntityLine bgiEntityLine = new TblBgiEntityLine();
            return bgiEntityLine.SearchDB<TblBgiEntityLine>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// Finds rows by key. For example, entID 12 gives the condition EntityID = 12, and null is
        /// passed as the order condition. Since the value is an int, the text holds only digits and
        /// possibly a minus sign.
        /// </summary>
        public static List<TblBgiEntityLine> SearchDB(DBConnection dbConnection,int entID)
        {
            string searchCondition =string.Format("EntityID = {0}", entID.ToString());
            return SearchDB(dbConnection, searchCondition, null);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            TblBgiEntityLine bgiEntityLine = new TblBgiEntityLine();
            return bgiEntityLine.Count<TblBgiEntityLine>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int entID)
        {
            TblBgiEntityLine bgiEntityLine = new TblBgiEntityLine();
            return bgiEntityLine.DeleteFromDB<TblBgiEntityLine>(dbConnection, entID);
        }

        /// <summary>
        /// Removes all lines of one BgiID at once; for example, bgiID 7 builds DELETE FROM
        /// BgiEntityLine WHERE BgiID = 7. It returns true only when BaseTables.DeleteFromDB reports
        /// more than zero rows, so a BgiID with no lines gives false.
        /// </summary>
        public static bool DeleteFromDBByBgiId(DBConnection dbConnection, int bgiID)
        {
            string sqlCommand = string.Format("DELETE FROM {0} WHERE {1} = {2}",
                KEYNAME,    // {0}
                "BgiID",    // {1}
                bgiID.ToString());   // {2}
            return 0 < BaseTables.DeleteFromDB(dbConnection, sqlCommand);
        }

        /// <summary>
        /// A null connection returns false before any list is built. Otherwise the row goes through
        /// the static batch insert as a one-element list.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (null != dbConnection)
            {
                var list = new List<TblBgiEntityLine>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        /// <summary>
        /// Only rows with a positive EntityID are deleted, so a default instance (-1) returns
        /// false. Modified is set after the call whatever the delete returned.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if ((null != dbConnection)
                && (0 < EntityID))
            {
                bool result = DeleteFromDB(dbConnection, EntityID);
                Modified = true;

                return result;
            }
            return false;
        }

        /// <summary>
        /// Registers the nine typed parameters: the two ids as Int, and all six coordinate values
        /// plus the bulge as Double. These types match the columns declared in GetCreateTable.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@N1", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@E1", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z1", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@N2", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@E2", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z2", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Bulge", SqlTool.DBItemType.Double);
        }

        /// <summary>
        /// Copies one row into the registered parameters, splitting each Coordinate into its N, E
        /// and Z parts.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            TblBgiEntityLine bgiEntityLine = TConverter<T, TblBgiEntityLine>(input);

            SqlTool.SetObject(sqlCommand, "@EntityID", bgiEntityLine.EntityID);
            SqlTool.SetObject(sqlCommand, "@BgiID", bgiEntityLine.BgiID);
            SqlTool.SetObject(sqlCommand, "@N1", bgiEntityLine.P1.N);
            SqlTool.SetObject(sqlCommand, "@E1", bgiEntityLine.P1.E);
            SqlTool.SetObject(sqlCommand, "@Z1", bgiEntityLine.P1.Z);
            SqlTool.SetObject(sqlCommand, "@N2", bgiEntityLine.P2.N);
            SqlTool.SetObject(sqlCommand, "@E2", bgiEntityLine.P2.E);
            SqlTool.SetObject(sqlCommand, "@Z2", bgiEntityLine.P2.Z);
            SqlTool.SetObject(sqlCommand, "@Bulge", bgiEntityLine.Bulge);
        }

        /// <summary>
        /// Rebuilds the row from the current reader record and clears Modified, since freshly read
        /// data matches the stored row. Each point is assembled again from its three columns in N,
        /// E, Z order.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            Modified = false;
            EntityID = SqlTool.GetInt(reader, KeyName, "EntityID");
            BgiID = SqlTool.GetInt(reader, KeyName, "BgiID");
            Distance n1 = SqlTool.GetDistance(reader, KeyName, "N1");
            Distance e1 = SqlTool.GetDistance(reader, KeyName, "E1");
            Distance z1 = SqlTool.GetDistance(reader, KeyName, "Z1");
            P1 = new Coordinate(n1, e1, z1);
            Distance n2 = SqlTool.GetDistance(reader, KeyName, "N2");
            Distance e2 = SqlTool.GetDistance(reader, KeyName, "E2");
            Distance z2 = SqlTool.GetDistance(reader, KeyName, "Z2");
            P2 = new Coordinate(n2, e2, z2);
            // Bulge is read through the distance reader and stored as a double, so it is converted
            // the same way as the coordinates.
            Bulge = SqlTool.GetDistance(reader, KeyName, "Bulge");
        }

        /// <summary>
        /// The key is supplied by the caller, so EntityID is left as it was after insert.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            // nothing to do
            return;
        }

        /// <summary>
        /// Builds the CREATE TABLE text with EntityID as primary key, followed by the same columns
        /// the INSERT names. Z1 and Z2 pass an extra true flag that the other columns do not. The
        /// constraint relates EntityID to the BgiEntity table.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref list, "EntityID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "N1", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "E1", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Z1", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "N2", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "E2", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Z2", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "Bulge", SqlTool.DBItemType.Double);
            SqlCreate.AddConstraint(ref list, "EntityID", "BgiEntity");
            return SqlCreate.GetCreateTable(KEYNAME, list);
        }
    }
}
