/*
 * Maps a PVIPnt row to properties and back, under a key the database assigns. AddToDB leaves
 * PVIPntID out of the insert, and OnSetupLastIndentity stores the generated key in the object.
 * After that, UpdateToDB and the instance DeleteFromDB can find the row. Property setters mark the
 * object Modified and OnReadFromDB clears the flag. The static methods create a temporary instance
 * to reach the base operations, which bind values through OnSetupParameters and OnSetupDatas.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one PVI point of a vertical alignment: its kind (start, intermediate, end), its
    /// cumulative distance and height, the vertical curve length (VCL, written to XML only when
    /// VCLExport is set) and the vertical curve radius (VCR).
    /// </summary>
    public class TblPVIPnt : BaseTables
    {
        /// <summary>
        /// Table name handed to the base constructor and to SqlCreate.GetCreateTable.
        /// </summary>
        public const string KEYNAME = "PVIPnt";

        #region Fields

        /// <summary>
        /// Stays 0 until a read or an insert sets it. The setter is internal, so only this assembly
        /// assigns keys.
        /// </summary>
        private int _PVIPntID;//主キー

        private int _VerticalID;

        /// <summary>
        /// Stored in an Int column and cast back to VerticalPviType on read, so renumbering the
        /// enum would change the meaning of rows already stored.
        /// </summary>
        private VerticalPviType _PVItype;

        private Distance _CumulativeDist;

        private Distance _PH;

        /// <summary>
        /// VCL and VCR are registered and created with the trailing true flag that CumulativeDist
        /// and PH do not get.
        /// </summary>
        private Distance _VCL;

        /// <summary>
        /// Kept in a Bit column.
        /// </summary>
        private bool _VCLExport;

        private Distance _VCR;
        #endregion

        #region Constructors

        /// <summary>
        /// PVItype defaults to StartPoint and every Distance to DataEmpty; going through the
        /// setters leaves a new object Modified.
        /// </summary>
        public TblPVIPnt()
            : base(KEYNAME, "PVIPntID")
        {
            PVIPntID = 0;
            VerticalID = 0;
            PVItype = VerticalPviType.StartPoint;
            CumulativeDist = Distance.DataEmpty;
            PH = Distance.DataEmpty;
            VCL = Distance.DataEmpty;
            VCLExport = false;
            VCR = Distance.DataEmpty;
        }
        #endregion

        #region Properties
        public int PVIPntID
        {
            get { return _PVIPntID; }
            internal set { _PVIPntID = value; Modified = true; }
        }

        public int VerticalID
        {
            get { return _VerticalID; }
            set { _VerticalID = value; Modified = true; }
        }

        public VerticalPviType PVItype
        {
            get { return _PVItype; }
            set { _PVItype = value; Modified = true; }
        }

        public Distance CumulativeDist
        {
            get { return _CumulativeDist; }
            set { _CumulativeDist = value; Modified = true; }
        }

        public Distance PH
        {
            get { return _PH; }
            set { _PH = value; Modified = true; }
        }

        public Distance VCL
        {
            get { return _VCL; }
            set { _VCL = value; Modified = true; }
        }

        public bool VCLExport
        {
            get { return _VCLExport; }
            set { _VCLExport = value; Modified = true; }
        }

        public Distance VCR
        {
            get { return _VCR; }
            set { _VCR = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// PVIPntID is left out, so the database picks the key. OnSetupLastIndentity then stores it
        /// in each inserted object.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblPVIPnt> list)
        {
            var table = new TblPVIPnt();
            var sql = "INSERT INTO PVIPnt (VerticalID, PVItype, CumulativeDist, PH, VCL, VCLExport, VCR) VALUES (@VerticalID, @PVItype, @CumulativeDist, @PH, @VCL, @VCLExport, @VCR)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the PVIPntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false at once; otherwise this object is inserted as a
            // one-item list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblPVIPnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Rewrites every column except the key. The row is found by PVIPntID, which is still 0
            // on an object that was never read or inserted.
            var sql = "UPDATE PVIPnt SET VerticalID = @VerticalID, PVItype = @PVItype, CumulativeDist = @CumulativeDist, PH = @PH, VCL = @VCL, VCLExport = @VCLExport, VCR = @VCR WHERE PVIPntID = @PVIPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // The key test keeps an object that was never read or inserted from issuing a delete.
            if (dbConnection != null && _PVIPntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _PVIPntID);
                // Modified is set true whatever the delete returned, so the object no longer
                // counts as matching a stored row.
                Modified = true;
                return ret;
            }
            return false;
        }

        /// <summary>
        /// Returns whatever the base reader gives for this key.
        /// </summary>
        public static TblPVIPnt ReadFromDB(DBConnection dbConnection, int pVIPntID)
        {
            var table = new TblPVIPnt();
            return table.ReadFromDB<TblPVIPnt>(dbConnection, pVIPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblPVIPnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblPVIPnt();
            return table.SearchDB<TblPVIPnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// Both strings go to the base SearchDB unchanged.
        /// </summary>
        public static List<TblPVIPnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblPVIPnt();
            return table.SearchDB<TblPVIPnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblPVIPnt();
            return table.Count<TblPVIPnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Deletes by key. The instance DeleteFromDB calls this after its own key check.
        /// </summary>
        public static bool DeleteFromDB(DBConnection dbConnection, int pVIPntID)
        {
            var table = new TblPVIPnt();
            return table.DeleteFromDB<TblPVIPnt>(dbConnection, pVIPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblPVIPnt();
            return table.DeleteFromDB<TblPVIPnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns only key values; desc is passed to the base to set the order.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblPVIPnt();
            return table.GetPrimarykeyList<TblPVIPnt>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @PVIPntID is registered only for updates, because the insert text lacks it. The
            // remaining parameters appear in both SQL texts.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PVIPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VerticalID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PVItype", SqlTool.DBItemType.Int);
            // CumulativeDist and PH are registered without the trailing true that VCL and VCR get,
            // matching the column definitions in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PH", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCL", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCLExport", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VCR", SqlTool.DBItemType.Double, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblPVIPnt>(input);
            // The key is set only for an update, mirroring OnSetupParameters.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@PVIPntID", item.PVIPntID);
            SqlTool.SetObject(sqlCommand, "@VerticalID", item.VerticalID);
            // The enum value is passed to SetObject as is, into a parameter registered as Int.
            SqlTool.SetObject(sqlCommand, "@PVItype", item.PVItype);
            // CumulativeDist and PH go through SetObject, while VCL and VCR go through
            // SetDistance. This is the same split as the trailing flag in OnSetupParameters.
            SqlTool.SetObject(sqlCommand, "@CumulativeDist", item.CumulativeDist);
            SqlTool.SetObject(sqlCommand, "@PH", item.PH);
            SqlTool.SetDistance(sqlCommand, "@VCL", item.VCL);
            SqlTool.SetObject(sqlCommand, "@VCLExport", item.VCLExport);
            SqlTool.SetDistance(sqlCommand, "@VCR", item.VCR);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            PVIPntID = SqlTool.GetInt(reader, KeyName, "PVIPntID");
            VerticalID = SqlTool.GetInt(reader, KeyName, "VerticalID");
            // The stored int is cast straight to the enum; no range check is made, so an unknown
            // number yields an unnamed VerticalPviType value.
            PVItype = (VerticalPviType)SqlTool.GetInt(reader, KeyName, "PVItype");
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            PH = SqlTool.GetDistance(reader, KeyName, "PH");
            VCL = SqlTool.GetDistance(reader, KeyName, "VCL");
            VCLExport = SqlTool.GetBool(reader, KeyName, "VCLExport");
            VCR = SqlTool.GetDistance(reader, KeyName, "VCR");
            // Cleared last, because each setter above sets Modified to true.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblPVIPnt>(input);
            // The generated key is stored through the internal setter, which also marks the object
            // Modified.
            item.PVIPntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // No third argument here, unlike the tables whose key the caller supplies; this goes
            // with the insert that omits PVIPntID.
            SqlCreate.AddPrimaryKey(ref items, "PVIPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "VerticalID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PVItype", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "PH", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "VCL", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "VCLExport", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "VCR", SqlTool.DBItemType.Double, true);

            // VerticalID gets the only foreign key; PVIPntID refers to no other table.
            SqlCreate.AddConstraint(ref items, "VerticalID", "Vertical");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
