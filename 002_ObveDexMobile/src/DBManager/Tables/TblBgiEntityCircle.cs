/*
 * Stores the geometry of a circle entity, its centre as three coordinates and its radius, under
 * the EntityID of a BgiEntity row. GetCreateTable declares that EntityID both as the primary key
 * and in a constraint naming BgiEntity. Unlike BgiEntity, the insert writes EntityID itself, so
 * the caller gives the parent's key and OnSetupLastIndentity does nothing. The static methods make
 * a throwaway instance and pass the work to BaseTables, which calls back OnSetupParameters and
 * OnSetupDatas to bind a row and OnReadFromDB to rebuild one. BgiID is kept here too, so all
 * circles of a Bgi can be deleted in one statement.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiEntityCircle : BaseTables
    {
        /// <summary>
        /// Table name, also the prefix passed to SqlTool when reading columns and used in the BgiID
        /// delete.
        /// </summary>
        public const string KEYNAME = "BgiEntityCircle";
        /// <summary>
        /// constructor
        /// </summary>
        public TblBgiEntityCircle()
          : base(TblBgiEntityCircle.KEYNAME, "EntityID")
        {
            // The -1 key makes DeleteFromDB return false until a real EntityID is set; the centre
            // and radius start as Distance.DataEmpty.
            EntityID = -1;
            BgiID = -1;
            Center = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            Radius = Distance.DataEmpty;
        }
        /// <summary>
        /// Constructor with ObjectKey
        /// </summary>
        public TblBgiEntityCircle(int entityID, int bgiID)
          : base(TblBgiEntityCircle.KEYNAME, "EntityID")
        {
            // The insert stores entityID as given, and GetCreateTable ties EntityID to BgiEntity,
            // so this is the key of the parent entity row.
            this.EntityID = entityID;
            this.BgiID = bgiID;
            Center = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            Radius = Distance.DataEmpty;
        }

        /* -- About Columns -- */
        /// <summary>
        /// Id
        /// </summary>
        internal int EntityID { get; set; }
        /// <summary>
        /// BgiID_
        /// </summary>
        internal int BgiID { get; set; }
        /// <summary>
        /// Center
        /// </summary>
        public Coordinate Center { get; set; }
        /// <summary>
        /// Radius
        /// </summary>
        public double Radius { get; set; }

        /* --- BASIC TRANSCATION PART --- */
        /// <summary>
        /// AddToDB
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblBgiEntityCircle> list)
        {
            // EntityID is part of this insert, unlike in BgiEntity, so each row carries its
            // parent's key; the centre is spread over three columns.
            TblBgiEntityCircle c = new TblBgiEntityCircle();
            string SQL = "INSERT INTO BgiEntityCircle "
                            + "(EntityID, BgiID, CenterN, CenterE, CenterZ, Radius) "
                            + "VALUES "
                            + "(@EntityID, @BgiID, @CenterN, @CenterE, @CenterZ, @Radius)";
            return c.AddToDB(dbConnection, list, SQL);
        }
        /// <summary>
        /// ReadFromDB
        /// </summary>
        public static TblBgiEntityCircle ReadFromDB(DBConnection dbConnection, int entityID)
        {
            TblBgiEntityCircle c = new TblBgiEntityCircle();
            return c.ReadFromDB<TblBgiEntityCircle>(dbConnection, entityID);
        }
        /// <summary>
        /// SearchDB
        /// </summary>
        public static List<TblBgiEntityCircle> SearchDB(DBConnection dbConnection, String searchCondition, String orderCondition)
        {
            TblBgiEntityCircle c = new TblBgiEntityCircle();
            return c.SearchDB<TblBgiEntityCircle>(dbConnection, searchCondition, orderCondition);
        }
        /// <summary>
        /// SearchDB
        /// </summary>
        public static List<TblBgiEntityCircle> SearchDB(DBConnection dbConnection, int entID)
        {
            // Filters on EntityID, the primary key, so the list holds at most one circle, e.g.
            // entID 40 gives "EntityID = 40".
            string searchCondition = "EntityID = " + entID.ToString();
            return SearchDB(dbConnection, searchCondition, null);
        }
        /// <summary>
        /// Count
        /// </summary>
        public static int Count(DBConnection dbConnection, String searchCondition)
        {
            TblBgiEntityCircle c = new TblBgiEntityCircle();
            return c.Count<TblBgiEntityCircle>(dbConnection, searchCondition);
        }
        /// <summary>
        /// DeleteFromDB
        /// </summary>
        public static bool DeleteFromDB(DBConnection dbConnection, int id)
        {
            // The id goes to the base delete for this table, whose key column the constructor
            // names as EntityID.
            TblBgiEntityCircle c = new TblBgiEntityCircle();
            return c.DeleteFromDB<TblBgiEntityCircle>(dbConnection, id);
        }
        /// <summary>
        /// DeleteFromDBByBgiId
        /// </summary>
        public static bool DeleteFromDBByBgiId(DBConnection dbConnection, int bgiID)
        {
            // Removes every circle of one Bgi, e.g. bgiID 7 gives "DELETE FROM BgiEntityCircle
            // WHERE BgiID = 7". The result is true only when at least one row was deleted.
            string SQL = string.Format("DELETE FROM {0} WHERE {1} = {2}", KEYNAME, "BgiID", bgiID.ToString());
            return (0 < DeleteFromDB(dbConnection, SQL));
        }

        /// <summary>
        /// AddToDB
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false without a database call; otherwise a one-element list
            // goes through the batch insert.
            if (dbConnection != null)
            {
                List<TblBgiEntityCircle> list = new List<TblBgiEntityCircle>(1);
                list.Add(this);
                return TblBgiEntityCircle.AddToDB(dbConnection, list);
            }
            else
                return false;
        }

        /// <summary>
        /// DeleteFromDB
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Requires a key above zero. Modified is set true afterwards whatever the delete
            // returned.
            if ((dbConnection != null) && (EntityID > 0))
            {
                bool b = DeleteFromDB(dbConnection, EntityID);
                Modified = true;
                return b;
            }
            else
                return false;
        }
        /* --- BASIC TRANSCATION PART END --- */

        /// <summary>
        /// OnSetupParameters
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // isUpdate is not looked at, so the key is always a parameter, as the insert SQL with
            // @EntityID needs.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            // The centre parts and the radius are declared Double, matching the column types in
            // GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CenterN", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CenterE", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CenterZ", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Radius", SqlTool.DBItemType.Double);
        }

        /// <summary>
        /// OnSetupDatas
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // The centre is split into its N, E and Z parts, one parameter each, and TConverter
            // first gives this table's type from the generic input.
            TblBgiEntityCircle c = TConverter<T, TblBgiEntityCircle>(input);
            SqlTool.SetObject(sqlCommand, "@EntityID", c.EntityID);
            SqlTool.SetObject(sqlCommand, "@BgiID", c.BgiID);
            SqlTool.SetObject(sqlCommand, "@CenterN", c.Center.N);
            SqlTool.SetObject(sqlCommand, "@CenterE", c.Center.E);
            SqlTool.SetObject(sqlCommand, "@CenterZ", c.Center.Z);
            SqlTool.SetObject(sqlCommand, "@Radius", c.Radius);
        }

        /// <summary>
        /// OnReadFromDB
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Cleared first so a freshly read row counts as unchanged.
            Modified = false;
            EntityID = SqlTool.GetInt(reader, KEYNAME, "EntityID");
            BgiID = SqlTool.GetInt(reader, KEYNAME, "BgiID");
            // Each centre part is read as a Distance, and the three are joined back into a
            // Coordinate, reversing the split in OnSetupDatas.
            Distance n = SqlTool.GetDistance(reader, KEYNAME, "CenterN");
            Distance e = SqlTool.GetDistance(reader, KEYNAME, "CenterE");
            Distance z = SqlTool.GetDistance(reader, KEYNAME, "CenterZ");
            Center = new Coordinate(n, e, z);
            // The radius is read as a Distance and stored in the double property.
            Radius = SqlTool.GetDistance(reader, KEYNAME, "Radius");
        }

        /// <summary>
        /// OnSetupLastIndentity
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            //It doesn't exist id column
            return;
        }

        /// <summary>
        /// GetCreateTable
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            // EntityID is the primary key here too, but it is not left to the database; the
            // constraint below ties it to BgiEntity.
            SqlCreate.AddPrimaryKey(ref list, "EntityID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "CenterN", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "CenterE", SqlTool.DBItemType.Double);
            // Of these columns, only CenterZ gets the extra true argument to AddItem.
            SqlCreate.AddItem(ref list, "CenterZ", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "Radius", SqlTool.DBItemType.Double);
            // Links EntityID to the BgiEntity table, so a circle shares its key with its parent
            // entity row.
            SqlCreate.AddConstraint(ref list, "EntityID", "BgiEntity");
            return SqlCreate.GetCreateTable(TblBgiEntityCircle.KEYNAME, list);
        }
    }
}
