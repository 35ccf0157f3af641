/*
 * Holds the job's TransCoordInfo settings row and reads or writes it through BaseTables.
 * ReadFromDB returns the first stored row and WriteToDB picks UPDATE or INSERT from the key, so a
 * caller reads the row, changes its three flags and writes it back. The overrides declare and fill
 * the flag parameters, add the key for an update, load a reader row and store the key the database
 * generates.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for the coordinate transformation settings of a job (one row): whether the
    /// transformation is on, whether heights are transformed too, and whether the parameters
    /// were set up.
    /// </summary>
    public class TblTransCoordInfo : BaseTables
    {
        public const string KEYNAME = "TransCoordInfo";

        #region Fields

        private int _TransCoordInfoID;//主キー

        private bool _Enable;

        private bool _Is3DCalc;

        private bool _IsSettingDone;
        #endregion

        #region Constructors

        /// <summary>
        /// All four setters run here, so a new object starts with Modified true; the key -1 makes
        /// WriteToDB insert it.
        /// </summary>
        public TblTransCoordInfo()
            : base(KEYNAME, "TransCoordInfoID")
        {
            TransCoordInfoID = -1;
            Enable = false;
            Is3DCalc = false;
            IsSettingDone = false;
        }
        #endregion

        #region Properties
        public int TransCoordInfoID
        {
            get { return _TransCoordInfoID; }
            internal set { _TransCoordInfoID = value; Modified = true; }
        }

        public bool Enable
        {
            get { return _Enable; }
            set { _Enable = value; Modified = true; }
        }

        public bool Is3DCalc
        {
            get { return _Is3DCalc; }
            set { _Is3DCalc = value; Modified = true; }
        }

        public bool IsSettingDone
        {
            get { return _IsSettingDone; }
            set { _IsSettingDone = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// The settings row; null when the job has none yet.
        /// </summary>
        public static TblTransCoordInfo ReadFromDB(DBConnection dbConnection)
        {
            var table = new TblTransCoordInfo();
            // The null condition takes every row in the order GetOrderCommandUp gives; if several
            // rows exist, only the first is returned.
            List<TblTransCoordInfo> list = table.SearchDB<TblTransCoordInfo>(dbConnection, null, table.GetOrderCommandUp());
            // Only a null list is tested, so this relies on SearchDB giving null, not an empty
            // list, when no row exists.
            return (list != null) ? list[0] : null;
        }

        /// <summary>
        /// Writes the settings row, adding it when the job has none.
        /// </summary>
        public bool WriteToDB(DBConnection dbConnection)
        {
            // A key above zero comes from a read or an earlier insert and selects the UPDATE; -1
            // from the constructor, or 0, falls through to the INSERT.
            if (TransCoordInfoID > 0)
            {
                var sql = "UPDATE TransCoordInfo SET Enable = @Enable, Is3DCalc = @Is3DCalc, IsSettingDone = @IsSettingDone WHERE TransCoordInfoID = @TransCoordInfoID";
                return base.UpdateToDB(dbConnection, sql);
            }
            var insert = "INSERT INTO TransCoordInfo (Enable, Is3DCalc, IsSettingDone) VALUES (@Enable, @Is3DCalc, @IsSettingDone)";
            // The row goes in as a one-item list, so the key hook receives this object; once it
            // holds the new key, the next call updates instead of inserting again.
            return AddToDB(dbConnection, new List<TblTransCoordInfo> { this }, insert);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @TransCoordInfoID is only needed by the WHERE clause of the UPDATE, so it is
            // declared only then.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TransCoordInfoID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Enable", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Is3DCalc", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@IsSettingDone", SqlTool.DBItemType.Bit);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblTransCoordInfo>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@TransCoordInfoID", item.TransCoordInfoID);
            SqlTool.SetObject(sqlCommand, "@Enable", item.Enable);
            SqlTool.SetObject(sqlCommand, "@Is3DCalc", item.Is3DCalc);
            SqlTool.SetObject(sqlCommand, "@IsSettingDone", item.IsSettingDone);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            TransCoordInfoID = SqlTool.GetInt(reader, KeyName, "TransCoordInfoID");
            Enable = SqlTool.GetBool(reader, KeyName, "Enable");
            Is3DCalc = SqlTool.GetBool(reader, KeyName, "Is3DCalc");
            IsSettingDone = SqlTool.GetBool(reader, KeyName, "IsSettingDone");
            // Cleared last because each setter above sets Modified.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblTransCoordInfo>(input);
            // Setting the key through the property leaves the row marked Modified.
            item.TransCoordInfoID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// The column list must match the parameters above; unlike TransCoord, this table declares
        /// no constraint.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "TransCoordInfoID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Enable", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "Is3DCalc", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "IsSettingDone", SqlTool.DBItemType.Bit);
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
