/*
 * Maps one row of the BgiEntity table to an object and back, holding the layer, owning BgiID,
 * drawing order, type, colour, line style and source kind of a drawing entity. The static methods
 * create a throwaway instance and pass the work to the generic routines of BaseTables. Those
 * routines call back into the overrides below: OnSetupParameters declares the command parameters,
 * OnSetupDatas fills them from a row, OnReadFromDB fills a row from a reader, and
 * OnSetupLastIndentity copies back the key the database assigned. The circle and image tables tie
 * their own EntityID to this table, so a BgiEntity row supplies the key its child geometry row is
 * stored under.
 */
using static ObveDex.Mobile.Cad.CadEntity;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Cad Entity DB
    /// </summary>
    internal class TblBgiEntity : BaseTables
    {
        /// <summary>
        /// Table name, used as the base's table name, as the prefix given to SqlTool when reading
        /// columns, and in the delete built by DeleteFromDBByBgiId.
        /// </summary>
        public const string KEYNAME = "BgiEntity";
        
        /// <summary>
        /// constructor
        /// </summary>
        public TblBgiEntity()
          : base(TblBgiEntity.KEYNAME, "EntityID")
        {
            // -1 marks a row not yet stored, and DeleteFromDB refuses any EntityID not above zero,
            // so a fresh object cannot delete anything. EntityType is not set here and stays 0.
            EntityID = -1;
            LayerID = -1;
            BgiID = -1;
            EOrder = -1;
            ColorCode = -1;
            LineStyle = LineStyle.NONE;
            SourceType = SrcEntityType.None;
        }
        //Primary Key
        //----------------------------------------------------------------------
        /// <summary>
        /// EntityID
        /// </summary>
        public int EntityID { get; internal set; }

        //Column
        //----------------------------------------------------------------------
        /// <summary>
        /// LayerID
        /// </summary>
        public int LayerID { get; set; }
        /// <summary>
        /// BgiID
        /// </summary>
        public int BgiID { get; set; }
        /// <summary>
        /// EOrder
        /// </summary>
        public int EOrder { get; set; }        
        /// <summary>
        /// ColorCode
        /// </summary>
        public int ColorCode { get; set; }
        /// <summary>
        /// EntityType
        /// </summary>
        public int EntityType { get; set; }
        /// <summary>
        /// LineStyle
        /// </summary>
        public LineStyle LineStyle { get; set; }
        /// <summary>
        /// EntityType Measure/CAD
        /// </summary>

        public SrcEntityType SourceType { get; set; }
        /* --- BASIC TRANSCATION PART --- */
        /// <summary>
        /// AddToDB
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblBgiEntity> list)
        {
            // The instance only gives access to the base's generic insert. The SQL names every
            // column but EntityID, so the database supplies the key, which OnSetupLastIndentity
            // reads back with GetLastIndentity.
            TblBgiEntity c = new TblBgiEntity();
            string SQL = "INSERT INTO BgiEntity "
                            + "(LayerID, BgiID, EOrder, EntityType, ColorCode, LineStyle, SourceType) "
                            + "VALUES "
                            + "(@LayerID, @BgiID, @EOrder, @EntityType, @ColorCode, @LineStyle, @SourceType)";
            // The parameter names in this SQL are the ones OnSetupParameters declares when
            // isUpdate is false; with isUpdate true it also adds @EntityID, which this SQL does
            // not use.
            return c.AddToDB(dbConnection, list, SQL);
        }
        /// <summary>
        /// ReadFromDB
        /// </summary>
        public static TblBgiEntity ReadFromDB(DBConnection dbConnection, int entityID)
        {
            // Looks up one row by the key column the constructor names as EntityID.
            TblBgiEntity c = new TblBgiEntity();
            return c.ReadFromDB<TblBgiEntity>(dbConnection, entityID);
        }
        /// <summary>
        /// SearchDB
        /// </summary>
        public static List<TblBgiEntity> SearchDB(DBConnection dbConnection, String searchCondition, String orderCondition)
        {
            // searchCondition and orderCondition are SQL fragments handed to the base as text; the
            // BgiID overload below passes null for the order.
            TblBgiEntity c = new TblBgiEntity();
            return c.SearchDB<TblBgiEntity>(dbConnection, searchCondition, orderCondition);
        }
        /// <summary>
        /// SearchDB
        /// </summary>
        public static List<TblBgiEntity> SearchDB(DBConnection dbConnection, int bgiID)
        {
            // Builds the filter from the number, e.g. bgiID 12 gives "BgiID = 12", which matches
            // every entity of that Bgi.
            String searchCondition = "BgiID = " + bgiID.ToString();
            return SearchDB(dbConnection, searchCondition, null);
        }
        /// <summary>
        /// Count
        /// </summary>
        public static int Count(DBConnection dbConnection, String searchCondition)
        {
            // Counts the rows that match the raw condition text, through the base.
            TblBgiEntity c = new TblBgiEntity();
            return c.Count<TblBgiEntity>(dbConnection, searchCondition);
        }
        /// <summary>
        /// DeleteFromDB
        /// </summary>
        public static bool DeleteFromDB(DBConnection dbConnection, int bgiID)
        {
            // The value goes to the base delete for this table, whose key column the constructor
            // names as EntityID; the instance DeleteFromDB passes its EntityID here, and
            // DeleteFromDBByBgiId is the route for deleting by the BgiID column.
            TblBgiEntity c = new TblBgiEntity();
            return c.DeleteFromDB<TblBgiEntity>(dbConnection, bgiID);
        }
        /// <summary>
        /// DeleteFromDBByBgiId
        /// </summary>
        public static bool DeleteFromDBByBgiId(DBConnection dbConnection, int bgiID)
        {
            // Removes every entity of one Bgi in one statement, e.g. bgiID 7 gives "DELETE FROM
            // BgiEntity WHERE BgiID = 7".
            String SQL = string.Format("DELETE FROM {0} WHERE {1} = {2}", KEYNAME, "BgiID",bgiID.ToString());
            // The base returns a number here; the result is true only when it is above zero, so a
            // Bgi with no entities gives false.
            return (0 < DeleteFromDB(dbConnection, SQL));
        }
        /// <summary>
        /// GetPrimarykeyList
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, String searchCondition, bool desc)
        {
            // The base collects the key values of the matching rows; desc is passed through
            // unchanged.
            TblBgiEntity c = new TblBgiEntity();
            return c.GetPrimarykeyList<TblBgiEntity>(dbConnection, searchCondition, desc);
        }
        /// <summary>
        /// AddToDB
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false without touching the database.
            if (dbConnection != null)
            {
                // Wraps this object in a one-element list so a single insert goes through the same
                // batch path as many.
                List<TblBgiEntity> list = new List<TblBgiEntity>(1);
                list.Add(this);
                return TblBgiEntity.AddToDB(dbConnection, list);
            }
            else
                return false;
        }
        /// <summary>
        /// DeleteFromDB
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // EntityID must be above zero, so an object still holding the -1 from the constructor
            // returns false.
            if ((dbConnection != null) && (EntityID > 0))
            {
                bool b = DeleteFromDB(dbConnection, EntityID);
                // Modified is set true after the delete whatever the delete returned, while
                // OnReadFromDB sets it false after a load.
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
            // Only the update path adds @EntityID; the insert SQL in AddToDB has no such
            // parameter.
            if (isUpdate)
            {
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityID", SqlTool.DBItemType.Int);
            }
            // Every column is declared Int, including the LineStyle and SourceType enums. The
            // names must match both the SQL and OnSetupDatas.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LayerID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EOrder", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ColorCode", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LineStyle", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SourceType", SqlTool.DBItemType.Int);
        }

        /// <summary>
        /// OnSetupDatas
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter turns the generic input into this table's type so its fields can be read.
            TblBgiEntity c = TConverter<T, TblBgiEntity>(input);
            if (isUpdate)
            {
                SqlTool.SetObject(sqlCommand, "@EntityID", c.EntityID);
            }
            SqlTool.SetObject(sqlCommand, "@LayerID", c.LayerID);
            SqlTool.SetObject(sqlCommand, "@BgiID", c.BgiID);
            SqlTool.SetObject(sqlCommand, "@EOrder", c.EOrder);
            SqlTool.SetObject(sqlCommand, "@EntityType", c.EntityType);
            SqlTool.SetObject(sqlCommand, "@ColorCode", c.ColorCode);
            // The enum values are handed to SetObject as they are; OnReadFromDB casts the stored
            // integers back to LineStyle and SrcEntityType.
            SqlTool.SetObject(sqlCommand, "@LineStyle", c.LineStyle);
            SqlTool.SetObject(sqlCommand, "@SourceType", c.SourceType);
        }

        /// <summary>
        /// OnReadFromDB
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Cleared first so a freshly read row counts as unchanged.
            Modified = false;
            EntityID = SqlTool.GetInt(reader, KEYNAME, "EntityID");
            LayerID = SqlTool.GetInt(reader, KEYNAME, "LayerID");
            BgiID = SqlTool.GetInt(reader, KEYNAME, "BgiID");
            EOrder = SqlTool.GetInt(reader, KEYNAME, "EOrder");
            EntityType = SqlTool.GetInt(reader, KEYNAME, "EntityType");
            ColorCode = SqlTool.GetInt(reader, KEYNAME, "ColorCode");
            // The cast accepts any stored integer, even one that matches no enum member.
            LineStyle = (LineStyle)SqlTool.GetInt(reader, KEYNAME, "LineStyle");
            SourceType = (SrcEntityType)SqlTool.GetInt(reader, KEYNAME, "SourceType");
        }

        /// <summary>
        /// OnSetupLastIndentity
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            // Writes the key the database last assigned into the row just inserted; EntityID is
            // the only column this table leaves to the database.
            TblBgiEntity c = TConverter<T, TblBgiEntity>(input);
            c.EntityID = GetLastIndentity(dbConnection);
        }

        /// <summary>
        /// GetCreateTable
        /// </summary>
        internal static String GetCreateTable(DBConnection.DataBaseType type)
        {
            // The column list mirrors the insert SQL plus the EntityID primary key.
            List<SqlCreate> list = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref list, "EntityID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "LayerID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "EOrder", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "EntityType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "ColorCode", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "LineStyle", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "SourceType", SqlTool.DBItemType.Int);
            // SqlCreate turns the list into the statement for the table named by KEYNAME.
            return SqlCreate.GetCreateTable(TblBgiEntity.KEYNAME, list);
        }
    }
}
