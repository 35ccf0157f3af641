/*
 * Stores the per-polyline record in the BgiEntityPolyline table: the EntityID key, the owning
 * BgiID and whether the shape is closed. No vertex data passes through this class; only those
 * three values are written and read. The static methods run the generic BaseTables operations
 * through a throwaway instance, whose behaviour for this table comes from the overrides below.
 * Parameter and column names must therefore stay in step across the INSERT text, those overrides
 * and GetCreateTable.
 */
using System;
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiEntityPolyline : BaseTables
    {

        public const string KEYNAME = "BgiEntityPolyline";

        /// <summary>
        /// A fresh row is open (Closed is false) and has -1 ids. DeleteFromDB refuses it until a
        /// positive EntityID is set.
        /// </summary>
        public TblBgiEntityPolyline()
            : base(KEYNAME, "EntityID")
        {
            EntityID = -1;
            BgiID = -1;
            Closed = false;
        }

        public TblBgiEntityPolyline(int entityID, int bgiID)
            : base(KEYNAME, "EntityID")
        {
            EntityID = entityID;
            BgiID = bgiID;
            Closed = false;
        }

        /// <summary>
        /// Primary key, inserted as given because OnSetupLastIndentity reads nothing back.
        /// </summary>
        internal int EntityID { get; set; }
        internal int BgiID { get; set; }
        /// <summary>
        /// Persisted as a Bit column and restored with GetBool.
        /// </summary>
        public bool Closed { get; internal set; }

        public static bool AddToDB(DBConnection dbConnection, List<TblBgiEntityPolyline> list)
        {
            TblBgiEntityPolyline bgiEntityPolyline = new TblBgiEntityPolyline();
            string query = "INSERT INTO BgiEntityPolyline (EntityID, BgiID, Closed) VALUES (@EntityID, @BgiID, @Closed)";
            return bgiEntityPolyline.AddToDB<TblBgiEntityPolyline>(dbConnection, list, query);
        }

        public static TblBgiEntityPolyline ReadFromDB(DBConnection dbConnection, int entityID)
        {
            TblBgiEntityPolyline bgiEntityPolyline = new TblBgiEntityPolyline();
            return bgiEntityPolyline.ReadFromDB<TblBgiEntityPolyline>(dbConnection, entityID);
        }

        public static List<TblBgiEntityPolyline> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            TblBgiEntityPolyline bgiEntityPolyline = new TblBgiEntityPolyline();
            return bgiEntityPolyline.SearchDB<TblBgiEntityPolyline>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// For example, entID 9 becomes the condition EntityID = 9, with no order condition.
        /// </summary>
        public static List<TblBgiEntityPolyline> SearchDB(DBConnection dbConnection,int entID)
        {
            string searchCondition =string.Format("EntityID = {0}", entID.ToString());
            return SearchDB(dbConnection, searchCondition, null);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            TblBgiEntityPolyline bgiEntityPolyline = new TblBgiEntityPolyline();
            return bgiEntityPolyline.Count<TblBgiEntityPolyline>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int entID)
        {
            TblBgiEntityPolyline bgiEntityPolyline = new TblBgiEntityPolyline();
            return bgiEntityPolyline.DeleteFromDB<TblBgiEntityPolyline>(dbConnection, entID);
        }

        /// <summary>
        /// Deletes every polyline record of a BgiID. Returns true only when at least one row was
        /// removed, so a BgiID with no polylines gives false.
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
        /// Returns false for a null connection. Otherwise the row is inserted as a one-element
        /// list.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (null != dbConnection)
            {
                var list = new List<TblBgiEntityPolyline>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        /// <summary>
        /// A non-positive EntityID, such as the default -1, makes this return false without
        /// touching the database. Modified is set after any attempted delete.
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
        /// Closed is declared with the Bit type, matching the column created for it.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Closed", SqlTool.DBItemType.Bit);
        }

        /// <summary>
        /// Fills the three parameters from one row; the bool goes to the Bit parameter directly.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            TblBgiEntityPolyline bgiEntityPolyline = TConverter<T, TblBgiEntityPolyline>(input);

            SqlTool.SetObject(sqlCommand, "@EntityID", bgiEntityPolyline.EntityID);
            SqlTool.SetObject(sqlCommand, "@BgiID", bgiEntityPolyline.BgiID);
            SqlTool.SetObject(sqlCommand, "@Closed", bgiEntityPolyline.Closed);
        }

        /// <summary>
        /// Clears Modified because the values now match the stored row.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            Modified = false;
            EntityID = SqlTool.GetInt(reader, KeyName, "EntityID");
            BgiID = SqlTool.GetInt(reader, KeyName, "BgiID");
            Closed = SqlTool.GetBool(reader, KeyName, "Closed");
        }

        /// <summary>
        /// The key is supplied by the caller, so EntityID stays as it was after insert.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            // nothing to do
            return;
        }

        /// <summary>
        /// EntityID is the primary key, Closed is a Bit column, and the constraint relates EntityID
        /// to the BgiEntity table.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref list, "EntityID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "Closed", SqlTool.DBItemType.Bit);
            SqlCreate.AddConstraint(ref list, "EntityID", "BgiEntity");
            return SqlCreate.GetCreateTable(KEYNAME, list);
        }
    }
}
