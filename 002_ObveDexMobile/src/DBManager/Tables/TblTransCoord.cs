/*
 * Keeps one row of the TransCoord table in memory and moves it to and from the database through
 * the BaseTables base class. Each static helper builds a throwaway TblTransCoord so the base works
 * on this table's name and key column, then inserts a list, reads all rows or deletes all rows.
 * The overrides supply the per-table parts: OnSetupParameters declares the @ parameters,
 * OnSetupDatas fills them from one row, OnReadFromDB loads a reader row and OnSetupLastIndentity
 * stores the generated key. GetCreateTable declares the same columns in the same order and ties
 * KnownCoordID to Coordinate.CoordID.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one known point of the coordinate transformation: the job coordinate of the
    /// known point (KnownCoordID), the observed position with its name, whether it is used and
    /// how, and the GNSS observation it came from (RawID, added to older job files).
    /// </summary>
    public class TblTransCoord : BaseTables
    {
        /// <summary>
        /// Table name handed to the base constructor and to GetCreateTable; the INSERT text spells
        /// the name out too, so a rename has to change both.
        /// </summary>
        public const string KEYNAME = "TransCoord";

        #region Fields

        private int _TransCoordID;//主キー

        private int _KnownCoordID;

        private Distance _ObsN;

        private Distance _ObsE;

        private Distance _ObsZ;

        private string _ObsPointName;

        private bool _Checked;

        private int _UseType;

        private int? _RawID;
        #endregion

        #region Constructors

        /// <summary>
        /// Every field is set through its property, so a new row already has Modified true; -1 in
        /// TransCoordID and KnownCoordID marks both as not yet assigned.
        /// </summary>
        public TblTransCoord()
            : base(KEYNAME, "TransCoordID")
        {
            TransCoordID = -1;
            KnownCoordID = -1;
            ObsN = Distance.DataEmpty;
            ObsE = Distance.DataEmpty;
            ObsZ = Distance.DataEmpty;
            ObsPointName = string.Empty;
            // A new point starts checked, with UseType 0 and no GNSS observation, since RawID is
            // null.
            Checked = true;
            UseType = 0;
            RawID = null;
        }
        #endregion

        #region Properties
        public int TransCoordID
        {
            get { return _TransCoordID; }
            internal set { _TransCoordID = value; Modified = true; }
        }

        public int KnownCoordID
        {
            get { return _KnownCoordID; }
            set { _KnownCoordID = value; Modified = true; }
        }

        public Distance ObsN
        {
            get { return _ObsN; }
            set { _ObsN = value; Modified = true; }
        }

        public Distance ObsE
        {
            get { return _ObsE; }
            set { _ObsE = value; Modified = true; }
        }

        public Distance ObsZ
        {
            get { return _ObsZ; }
            set { _ObsZ = value; Modified = true; }
        }

        public string ObsPointName
        {
            get { return _ObsPointName; }
            set { _ObsPointName = value; Modified = true; }
        }

        public bool Checked
        {
            get { return _Checked; }
            set { _Checked = value; Modified = true; }
        }

        public int UseType
        {
            get { return _UseType; }
            set { _UseType = value; Modified = true; }
        }

        public int? RawID
        {
            get { return _RawID; }
            set { _RawID = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblTransCoord> list)
        {
            var table = new TblTransCoord();
            // TransCoordID is left out of the column list so the database assigns it; every @ name
            // in the text must be one that OnSetupParameters declares.
            var sql = "INSERT INTO TransCoord (KnownCoordID, ObsN, ObsE, ObsZ, ObsPointName, Checked, UseType, RawID) VALUES (@KnownCoordID, @ObsN, @ObsE, @ObsZ, @ObsPointName, @Checked, @UseType, @RawID)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Every known point in key order; null when there is none.
        /// </summary>
        public static List<TblTransCoord> SearchDB(DBConnection dbConnection)
        {
            var table = new TblTransCoord();
            // The null condition selects every row, and GetOrderCommandUp supplies the ordering.
            return table.SearchDB<TblTransCoord>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// Removes every known point; returns the number removed.
        /// </summary>
        public static int DeleteAllFromDB(DBConnection dbConnection)
        {
            var table = new TblTransCoord();
            return table.DeleteFromDB<TblTransCoord>(dbConnection, (string)null);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TransCoordID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@KnownCoordID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ObsN", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ObsE", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ObsZ", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ObsPointName", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Checked", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@UseType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RawID", SqlTool.DBItemType.Int, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblTransCoord>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@TransCoordID", item.TransCoordID);
            SqlTool.SetObject(sqlCommand, "@KnownCoordID", item.KnownCoordID);
            SqlTool.SetObject(sqlCommand, "@ObsN", item.ObsN);
            SqlTool.SetObject(sqlCommand, "@ObsE", item.ObsE);
            // ObsZ, the flagged Distance column, is written through SetDistance, whereas ObsN and
            // ObsE go through SetObject.
            SqlTool.SetDistance(sqlCommand, "@ObsZ", item.ObsZ);
            SqlTool.SetObject(sqlCommand, "@ObsPointName", item.ObsPointName);
            SqlTool.SetObject(sqlCommand, "@Checked", item.Checked);
            SqlTool.SetObject(sqlCommand, "@UseType", item.UseType);
            SqlTool.SetObject(sqlCommand, "@RawID", item.RawID);
        }

        /// <summary>
        /// Each property setter sets Modified, so the Modified = false at the end must stay last or
        /// a row just read would look changed.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            TransCoordID = SqlTool.GetInt(reader, KeyName, "TransCoordID");
            KnownCoordID = SqlTool.GetInt(reader, KeyName, "KnownCoordID");
            ObsN = SqlTool.GetDistance(reader, KeyName, "ObsN");
            ObsE = SqlTool.GetDistance(reader, KeyName, "ObsE");
            ObsZ = SqlTool.GetDistance(reader, KeyName, "ObsZ");
            ObsPointName = SqlTool.GetString(reader, KeyName, "ObsPointName");
            Checked = SqlTool.GetBool(reader, KeyName, "Checked");
            UseType = SqlTool.GetInt(reader, KeyName, "UseType");
            // GetIntNull keeps RawID nullable, matching the int? property and the flagged column.
            RawID = SqlTool.GetIntNull(reader, KeyName, "RawID");
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblTransCoord>(input);
            // The key goes through the property, so the inserted row is left marked Modified.
            item.TransCoordID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Returns the CREATE TABLE text for the given database type; keep the column list in step
        /// with OnSetupParameters and the INSERT text.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "TransCoordID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "KnownCoordID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "ObsN", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "ObsE", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "ObsZ", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "ObsPointName", SqlTool.DBItemType.String, 256, true);
            SqlCreate.AddItem(ref items, "Checked", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "UseType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "RawID", SqlTool.DBItemType.Int, true);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "KnownCoordID", "Coordinate", "CoordID");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
