/*
 * Maps one IntermediatePnt row to properties and back, under a key the caller supplies rather than
 * one the database generates. Each property setter marks the object Modified, and OnReadFromDB
 * clears that flag once a row has been copied in. The static methods build a temporary instance so
 * they can reach the base class's insert, read, search, count and delete operations. Those
 * operations bind values through the OnSetupParameters and OnSetupDatas overrides and fill read
 * rows through OnReadFromDB. GetCreateTable gives the table definition, with foreign keys to
 * Coordinate and Horizontal.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one intermediate point (station stake) of a horizontal alignment: its cumulative
    /// distance, the tangent direction there and its kind bits (IntermediatePntAttributesT). The point
    /// itself is a Coordinate row: IntermediatePntID is its CoordID, so the key is set by the caller.
    /// </summary>
    public class TblIntermediatePnt : BaseTables
    {
        /// <summary>
        /// Table name handed to the base constructor and to SqlCreate.GetCreateTable, so both
        /// always refer to the same table.
        /// </summary>
        public const string KEYNAME = "IntermediatePnt";

        #region Fields

        /// <summary>
        /// Must equal the CoordID of an existing Coordinate row, per the constraint in
        /// GetCreateTable. 0 means not yet assigned, and the instance DeleteFromDB refuses any key
        /// of 0 or less.
        /// </summary>
        private int _IntermediatePntID;//主キー

        /// <summary>
        /// Owning alignment; GetCreateTable ties this column to the Horizontal table.
        /// </summary>
        private int _HorizontalID;

        /// <summary>
        /// Starts as Distance.DataEmpty, and it is written through SetDistance rather than
        /// SetObject.
        /// </summary>
        private Distance _CumulativeDist;

        private Angle _TangentAngle;

        /// <summary>
        /// Kept as a plain Int column; no bit of it is tested anywhere in this class.
        /// </summary>
        private int _Attributes;
        #endregion

        #region Constructors

        /// <summary>
        /// The constructor goes through the property setters, so a new object starts with Modified
        /// true. A key of 0 and DataEmpty measures mark it as not yet filled.
        /// </summary>
        public TblIntermediatePnt()
            : base(KEYNAME, "IntermediatePntID")
        {
            IntermediatePntID = 0;
            HorizontalID = 0;
            CumulativeDist = Distance.DataEmpty;
            TangentAngle = Angle.DataEmpty;
            Attributes = 0;
        }
        #endregion

        #region Properties
        public int IntermediatePntID
        {
            get { return _IntermediatePntID; }
            set { _IntermediatePntID = value; Modified = true; }
        }

        public int HorizontalID
        {
            get { return _HorizontalID; }
            set { _HorizontalID = value; Modified = true; }
        }

        public Distance CumulativeDist
        {
            get { return _CumulativeDist; }
            set { _CumulativeDist = value; Modified = true; }
        }

        public Angle TangentAngle
        {
            get { return _TangentAngle; }
            set { _TangentAngle = value; Modified = true; }
        }

        public int Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// The insert names IntermediatePntID explicitly because the database does not generate it.
        /// Nothing is written back into the objects after the insert. The result is whatever the
        /// base insert returns for the whole list.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblIntermediatePnt> list)
        {
            var table = new TblIntermediatePnt();
            var sql = "INSERT INTO IntermediatePnt (IntermediatePntID, HorizontalID, CumulativeDist, TangentAngle, Attributes) VALUES (@IntermediatePntID, @HorizontalID, @CumulativeDist, @TangentAngle, @Attributes)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row under the IntermediatePntID already set.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false without reaching the base insert; otherwise this
            // object is inserted as a one-item list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblIntermediatePnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every non-key column is rewritten from the current properties. The row is found by
            // IntermediatePntID, so the key itself cannot be changed by this update.
            var sql = "UPDATE IntermediatePnt SET HorizontalID = @HorizontalID, CumulativeDist = @CumulativeDist, TangentAngle = @TangentAngle, Attributes = @Attributes WHERE IntermediatePntID = @IntermediatePntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // The key test keeps a fresh object, whose key is still 0, from issuing a delete.
            if (dbConnection != null && _IntermediatePntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _IntermediatePntID);
                // Modified is set true whatever the delete returned, so the object no longer
                // counts as matching a stored row.
                Modified = true;
                return ret;
            }
            return false;
        }

        /// <summary>
        /// Builds a temporary instance only to reach the base reader; the generic argument sets the
        /// type of the returned object.
        /// </summary>
        public static TblIntermediatePnt ReadFromDB(DBConnection dbConnection, int intermediatePntID)
        {
            var table = new TblIntermediatePnt();
            return table.ReadFromDB<TblIntermediatePnt>(dbConnection, intermediatePntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblIntermediatePnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblIntermediatePnt();
            return table.SearchDB<TblIntermediatePnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// Both strings go to the base SearchDB unchanged; nothing here checks or escapes them.
        /// </summary>
        public static List<TblIntermediatePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblIntermediatePnt();
            return table.SearchDB<TblIntermediatePnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblIntermediatePnt();
            return table.Count<TblIntermediatePnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Deletes by key. The instance DeleteFromDB calls this after its own key check.
        /// </summary>
        public static bool DeleteFromDB(DBConnection dbConnection, int intermediatePntID)
        {
            var table = new TblIntermediatePnt();
            return table.DeleteFromDB<TblIntermediatePnt>(dbConnection, intermediatePntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblIntermediatePnt();
            return table.DeleteFromDB<TblIntermediatePnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns only the key values, without building row objects; desc is passed to the base to
        /// set the order.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblIntermediatePnt();
            return table.GetPrimarykeyList<TblIntermediatePnt>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@IntermediatePntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalID", SqlTool.DBItemType.Int);
            // The trailing true on these two parameters is the same flag GetCreateTable gives the
            // CumulativeDist and TangentAngle columns.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TangentAngle", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Attributes", SqlTool.DBItemType.Int);
        }

        /// <summary>
        /// Values are set under the same names OnSetupParameters registered. The Distance and Angle
        /// values go through SetDistance and SetAngle; the ints go through SetObject.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblIntermediatePnt>(input);
            SqlTool.SetObject(sqlCommand, "@IntermediatePntID", item.IntermediatePntID);
            SqlTool.SetObject(sqlCommand, "@HorizontalID", item.HorizontalID);
            SqlTool.SetDistance(sqlCommand, "@CumulativeDist", item.CumulativeDist);
            SqlTool.SetAngle(sqlCommand, "@TangentAngle", item.TangentAngle);
            SqlTool.SetObject(sqlCommand, "@Attributes", item.Attributes);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            IntermediatePntID = SqlTool.GetInt(reader, KeyName, "IntermediatePntID");
            HorizontalID = SqlTool.GetInt(reader, KeyName, "HorizontalID");
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            TangentAngle = SqlTool.GetAngle(reader, KeyName, "TangentAngle");
            Attributes = SqlTool.GetInt(reader, KeyName, "Attributes");
            // Cleared last, because each setter above sets Modified to true.
            Modified = false;
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The false argument goes with an insert that supplies the key itself. TblPVIPnt,
            // whose key the database assigns, leaves this argument out.
            SqlCreate.AddPrimaryKey(ref items, "IntermediatePntID", SqlTool.DBItemType.Int, false);
            SqlCreate.AddItem(ref items, "HorizontalID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "TangentAngle", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Attributes", SqlTool.DBItemType.Int);

            // The key is the CoordID of the point's Coordinate row.
            SqlCreate.AddConstraint(ref items, "IntermediatePntID", "Coordinate", "CoordID");
            // Links each point to its alignment row in Horizontal.
            SqlCreate.AddConstraint(ref items, "HorizontalID", "Horizontal");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
