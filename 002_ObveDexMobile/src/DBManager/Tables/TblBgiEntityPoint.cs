/*
 * Stores single-point entities as rows of the BgiEntityPoint table, keyed by EntityID and carrying
 * the owning BgiID. The point P is held in memory as one Coordinate but is spread over the
 * CenterN, CenterE and CenterZ columns. The INSERT text, OnSetupParameters, OnSetupDatas,
 * OnReadFromDB and GetCreateTable must therefore all use the same three names. Static methods
 * reach the generic BaseTables routines through a throwaway instance. The instance AddToDB and
 * DeleteFromDB wrap those routines for one row.
 */
using System;
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiEntityPoint : BaseTables
    {
        public const string KEYNAME = "BgiEntityPoint";

        /// <summary>
        /// A default row has -1 ids and an empty point. DeleteFromDB rejects such a row because -1
        /// is not positive.
        /// </summary>
        public TblBgiEntityPoint()
            : base(KEYNAME, "EntityID")
        {
            EntityID = -1;
            BgiID = -1;
            P = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
        }

        public TblBgiEntityPoint(int entityID, int bgiID)
            : base(KEYNAME, "EntityID")
        {
            EntityID = entityID;
            BgiID = bgiID;
            P = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
        }

        /// <summary>
        /// Primary key. The value set by the caller is what gets inserted, since nothing is read
        /// back after the insert.
        /// </summary>
        internal int EntityID { get; set; }
        internal int BgiID { get; set; }
        /// <summary>
        /// Kept as one Coordinate here but written as CenterN, CenterE and CenterZ.
        /// </summary>
        public Coordinate P { get; set; }

        public static bool AddToDB(DBConnection dbConnection, List<TblBgiEntityPoint> list)
        {
            TblBgiEntityPoint bgiEntityPoint = new TblBgiEntityPoint();
            string query = "INSERT INTO BgiEntityPoint (EntityID, BgiID, CenterN, CenterE, CenterZ) VALUES (@EntityID, @BgiID, @CenterN, @CenterE, @CenterZ)";
            return bgiEntityPoint.AddToDB<TblBgiEntityPoint>(dbConnection, list, query);
        }

        public static TblBgiEntityPoint ReadFromDB(DBConnection dbConnection, int entityID)
        {
            TblBgiEntityPoint bgiEntityPoint = new TblBgiEntityPoint();
            return bgiEntityPoint.ReadFromDB<TblBgiEntityPoint>(dbConnection, entityID);
        }

        public static List<TblBgiEntityPoint> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            TblBgiEntityPoint bgiEntityPoint = new TblBgiEntityPoint();
            return bgiEntityPoint.SearchDB<TblBgiEntityPoint>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// For example, entID 4 gives the condition EntityID = 4, with null as the order condition.
        /// </summary>
        public static List<TblBgiEntityPoint> SearchDB(DBConnection dbConnection,int entID)
        {
            string searchCondition =string.Format("EntityID = {0}", entID.ToString());
            return SearchDB(dbConnection, searchCondition, null);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            TblBgiEntityPoint bgiEntityPoint = new TblBgiEntityPoint();
            return bgiEntityPoint.Count<TblBgiEntityPoint>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int entID)
        {
            TblBgiEntityPoint bgiEntityPoint = new TblBgiEntityPoint();
            return bgiEntityPoint.DeleteFromDB<TblBgiEntityPoint>(dbConnection, entID);
        }

        /// <summary>
        /// Deletes every point of one BgiID. The result is true only when more than zero rows were
        /// removed, so an empty group gives false.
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
        /// A null connection gives false. Otherwise this row is inserted as a one-element list
        /// through the static method.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (null != dbConnection)
            {
                var list = new List<TblBgiEntityPoint>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        /// <summary>
        /// Needs a non-null connection and a positive EntityID. Modified is set after the delete
        /// whether or not it removed anything.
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
        /// The ids are Int and the three centre values are Double, matching the column types in
        /// GetCreateTable.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CenterN", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CenterE", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CenterZ", SqlTool.DBItemType.Double);
        }

        /// <summary>
        /// Splits P into its N, E and Z parts for the three centre parameters.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            TblBgiEntityPoint bgiEntityPoint = TConverter<T, TblBgiEntityPoint>(input);

            SqlTool.SetObject(sqlCommand, "@EntityID", bgiEntityPoint.EntityID);
            SqlTool.SetObject(sqlCommand, "@BgiID", bgiEntityPoint.BgiID);
            SqlTool.SetObject(sqlCommand, "@CenterN", bgiEntityPoint.P.N);
            SqlTool.SetObject(sqlCommand, "@CenterE", bgiEntityPoint.P.E);
            SqlTool.SetObject(sqlCommand, "@CenterZ", bgiEntityPoint.P.Z);
        }

        /// <summary>
        /// Clears Modified because the object now matches the stored row, then rebuilds P from the
        /// three centre columns.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            Modified = false;
            EntityID = SqlTool.GetInt(reader, KeyName, "EntityID");
            BgiID = SqlTool.GetInt(reader, KeyName, "BgiID");
            Distance n = SqlTool.GetDistance(reader, KeyName, "CenterN");
            Distance e = SqlTool.GetDistance(reader, KeyName, "CenterE");
            Distance z = SqlTool.GetDistance(reader, KeyName, "CenterZ");
            P = new Coordinate(n, e, z);
        }

        /// <summary>
        /// EntityID comes from the caller, so nothing is read back after the insert.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            // nothing to do
            return;
        }

        /// <summary>
        /// EntityID is the primary key. Of the three centre columns, only CenterZ gets the extra
        /// true flag. The constraint relates EntityID to the BgiEntity table.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref list, "EntityID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "CenterN", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "CenterE", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "CenterZ", SqlTool.DBItemType.Double,true);
            SqlCreate.AddConstraint(ref list, "EntityID", "BgiEntity");
            return SqlCreate.GetCreateTable(KEYNAME, list);
        }

    }
}
