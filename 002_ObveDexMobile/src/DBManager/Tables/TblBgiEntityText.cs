/*
 * Stores text entities in the BgiEntityText table: a base point, a height, an anchor position, a
 * rotation angle and the string itself. EntityID is the key and BgiID links each row to its group.
 * After an insert, OnSetupLastIndentity writes the value from GetLastIndentity into the row's
 * EntityID, so the key held in memory follows what the database reports. The anchor is kept as an
 * Int column and cast back to the enum on read. As with the other table classes, the static
 * methods reach the generic BaseTables routines through a throwaway instance shaped by the
 * overrides here.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiEntityText : BaseTables
    {
        public const string KEYNAME = "BgiEntityText";

        /// <summary>
        /// Defaults are -1 ids, an empty point, height 0, the Unknown anchor, an empty rotation
        /// angle and an empty string, so Text is not null on a new row.
        /// </summary>
        public TblBgiEntityText()
            : base(KEYNAME, "EntityID")
        {
            EntityID = -1;
            BgiID = -1;
            BasePoint = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            Height = 0;
            Anchor = CadTextEntity.AnchorPosition.Unknown;
            RotationAngle = Angle.DataEmpty;
            Text = string.Empty;
        }

        /// <summary>
        /// Sets the ids but leaves every geometric and text value at the same empty defaults as the
        /// parameterless constructor.
        /// </summary>
        public TblBgiEntityText(int entityID, int bgiID)
            : base(KEYNAME, "EntityID")
        {
            EntityID = entityID;
            BgiID = bgiID;
            BasePoint = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            Height = 0;
            Anchor = CadTextEntity.AnchorPosition.Unknown;
            RotationAngle = Angle.DataEmpty;
            Text = string.Empty;
        }

        /// <summary>
        /// Primary key. After an insert it is replaced with the value GetLastIndentity returns.
        /// </summary>
        internal int EntityID { get; set; }
        internal int BgiID { get; set; }
        public Coordinate BasePoint{get;set;}
        /// <summary>
        /// A plain double, read back through the distance reader.
        /// </summary>
        public double Height{get;set;}
        /// <summary>
        /// Stored as its int value in the Anchor column.
        /// </summary>
        public CadTextEntity.AnchorPosition Anchor {get;set;}
        /// <summary>
        /// Sent as the Rotation parameter, which is typed Double.
        /// </summary>
        public Angle RotationAngle{get;set;}
        /// <summary>
        /// Written to a String column that is created with a length argument of 256.
        /// </summary>
        public string Text {get;set;}

        public static bool AddToDB(DBConnection dbConnection, List<TblBgiEntityText> list)
        {
            TblBgiEntityText bgiEntityText = new TblBgiEntityText();
            string query = "INSERT INTO BgiEntityText (EntityID, BgiID, N, E, Z, Height, Anchor, Rotation, Text) VALUES (@EntityID, @BgiID, @N, @E, @Z, @Height, @Anchor, @Rotation, @Text)";
            return bgiEntityText.AddToDB<TblBgiEntityText>(dbConnection, list, query);
        }

        public static TblBgiEntityText ReadFromDB(DBConnection dbConnection, int entityID)
        {
            TblBgiEntityText bgiEntityText = new TblBgiEntityText();
            return bgiEntityText.ReadFromDB<TblBgiEntityText>(dbConnection, entityID);
        }

        public static List<TblBgiEntityText> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            TblBgiEntityText bgiEntityText = new TblBgiEntityText();
            return bgiEntityText.SearchDB<TblBgiEntityText>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// For example, entID 3 gives the condition EntityID = 3, with null as the order condition.
        /// </summary>
        public static List<TblBgiEntityText> SearchDB(DBConnection dbConnection,int entID)
        {
            string searchCondition =string.Format("EntityID = {0}", entID.ToString());
            return SearchDB(dbConnection, searchCondition, null);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            TblBgiEntityText bgiEntityText = new TblBgiEntityText();
            return bgiEntityText.Count<TblBgiEntityText>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int entID)
        {
            TblBgiEntityText bgiEntityText = new TblBgiEntityText();
            return bgiEntityText.DeleteFromDB<TblBgiEntityText>(dbConnection, entID);
        }

        /// <summary>
        /// Removes every text row of one BgiID. Returns true only when more than zero rows were
        /// deleted.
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
        /// Returns false on a null connection. Otherwise the row is inserted as a one-element list,
        /// which also triggers the identity read-back.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (null != dbConnection)
            {
                var list = new List<TblBgiEntityText>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        /// <summary>
        /// Requires a positive EntityID, so a row that was never stored or read (still -1) returns
        /// false. Modified is set after the call regardless of the result.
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
        /// Anchor is registered as Int and Rotation as Double, while Text is a String parameter.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EntityID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@N", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@E", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Height", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Anchor", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Rotation", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Text", SqlTool.DBItemType.String);
        }

        /// <summary>
        /// The enum and the Angle object are handed to SetObject as they are, against the Int and
        /// Double parameters declared for them.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            TblBgiEntityText bgiEntityText = TConverter<T, TblBgiEntityText>(input);

            SqlTool.SetObject(sqlCommand, "@EntityID", bgiEntityText.EntityID);
            SqlTool.SetObject(sqlCommand, "@BgiID", bgiEntityText.BgiID);
            SqlTool.SetObject(sqlCommand, "@N", bgiEntityText.BasePoint.N);
            SqlTool.SetObject(sqlCommand, "@E", bgiEntityText.BasePoint.E);
            SqlTool.SetObject(sqlCommand, "@Z", bgiEntityText.BasePoint.Z);
            SqlTool.SetObject(sqlCommand, "@Height", bgiEntityText.Height);
            SqlTool.SetObject(sqlCommand, "@Anchor", bgiEntityText.Anchor);
            SqlTool.SetObject(sqlCommand, "@Rotation", bgiEntityText.RotationAngle);
            SqlTool.SetObject(sqlCommand, "@Text", bgiEntityText.Text);
        }

        /// <summary>
        /// Clears Modified, rebuilds BasePoint from the N, E and Z columns, then restores the
        /// remaining values column by column.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            Modified = false;
            EntityID = SqlTool.GetInt(reader, KeyName, "EntityID");
            BgiID = SqlTool.GetInt(reader, KeyName, "BgiID");
            Distance n = SqlTool.GetDistance(reader, KeyName, "N");
            Distance e = SqlTool.GetDistance(reader, KeyName, "E");
            Distance z = SqlTool.GetDistance(reader, KeyName, "Z");
            BasePoint = new Coordinate(n, e, z);
            // Height is read with the distance reader and kept as a double.
            Height = SqlTool.GetDistance(reader, KeyName, "Height");
            // The stored int is cast straight to AnchorPosition. A C# enum cast accepts any int,
            // including one that names no member, without error.
            Anchor = (CadTextEntity.AnchorPosition)SqlTool.GetInt(reader, KeyName, "Anchor");
            RotationAngle = SqlTool.GetAngle(reader, KeyName, "Rotation");
            Text = SqlTool.GetString(reader, KeyName, "Text");
        }

        /// <summary>
        /// Reads the last identity from the connection and stores it as the converted row's
        /// EntityID, so the key in memory reflects what the database reports after the insert.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            TblBgiEntityText bgiEntityText = TConverter<T, TblBgiEntityText>(input);
            bgiEntityText.EntityID = BaseTables.GetLastIndentity(dbConnection);
            return;
        }

        /// <summary>
        /// EntityID is the primary key and Z takes the extra true flag. Text is created with a
        /// length argument of 256, and the constraint relates EntityID to the BgiEntity table.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref list, "EntityID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "N", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "E", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Z", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref list, "Height", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Anchor", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "Rotation", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Text", SqlTool.DBItemType.String, 256);
            SqlCreate.AddConstraint(ref list, "EntityID", "BgiEntity");
            return SqlCreate.GetCreateTable(KEYNAME, list);
        }

    }
}
