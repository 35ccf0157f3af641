/*
 * Maps rows of the TkMeasuringCondition table to objects and back, with BaseTables carrying out
 * the database work. The static operations build a throwaway instance so that the generic base
 * methods get the table name and the key, MsrCndID. The overrides do the per-column work:
 * OnSetupParameters declares the typed parameters, OnSetupDatas fills them from a row,
 * OnReadFromDB loads a row and clears Modified, and OnSetupLastIndentity writes a new key back.
 * The four Angle limits and two Distance limits pass through SqlTool's angle and distance helpers
 * and start as DataEmpty. The SQL strings, both setup overrides, OnReadFromDB and GetCreateTable
 * must keep the same fourteen data columns.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for the measuring condition of one survey type at a traverse station (StationID): the
    /// numbers of horizontal and vertical rounds (HTsuikai, VTsuikai), of distance sets and readings,
    /// the tolerance limits (NULL, read back as empty, when not set), the status (1: done) and the
    /// extra setting bits.
    /// </summary>
    public class TblTkMeasuringCondition : BaseTables
    {
        /// <summary>
        /// TblTkDirectionPoint's GetCreateTable names this table by its literal text in a
        /// constraint, so renaming KEYNAME means changing that string and the SQL strings here as
        /// well.
        /// </summary>
        public const string KEYNAME = "TkMeasuringCondition";

        #region Fields

        private int _MsrCndID;//主キー

        private int _StationID;

        private TkSurveyType _SurveyType;

        /// <summary>
        /// StatusFlags and ExSettingsFlags are plain int columns; this class gives their bits no
        /// meaning of its own.
        /// </summary>
        private int _StatusFlags;

        private int _HTsuikai;

        private int _VTsuikai;

        private int _MsrSet;

        private int _Dokutei;

        /// <summary>
        /// The four Max angle limits and the two Max distance limits that follow are the columns
        /// declared with the extra true flag.
        /// </summary>
        private Angle _MaxBaikakusa;

        private Angle _MaxKansokusa;

        private Angle _MaxHKakusa;

        private Angle _MaxJousuusa;

        private Distance _MaxSetnaiKakusa;

        private Distance _MaxSetkanKakusa;

        private int _ExSettingsFlags;
        #endregion

        #region Constructors

        public TblTkMeasuringCondition()
            : base(KEYNAME, "MsrCndID")
        {
            // Every default goes through a property setter, so a newly built row starts with
            // Modified set.
            MsrCndID = 0;
            StationID = 0;
            // SurveyType starts as Traverse, the same default TblTkMeasureData gives its rows.
            SurveyType = TkSurveyType.Traverse;
            StatusFlags = 0;
            HTsuikai = 0;
            VTsuikai = 0;
            MsrSet = 0;
            Dokutei = 0;
            // The limits start as DataEmpty rather than zero, so a new row carries no tolerance
            // until one is set.
            MaxBaikakusa = Angle.DataEmpty;
            MaxKansokusa = Angle.DataEmpty;
            MaxHKakusa = Angle.DataEmpty;
            MaxJousuusa = Angle.DataEmpty;
            MaxSetnaiKakusa = Distance.DataEmpty;
            MaxSetkanKakusa = Distance.DataEmpty;
            ExSettingsFlags = 0;
        }
        #endregion

        #region Properties
        public int MsrCndID
        {
            get { return _MsrCndID; }
            // The internal setter stops code outside this assembly from assigning the key;
            // OnSetupLastIndentity and OnReadFromDB set it here.
            internal set { _MsrCndID = value; Modified = true; }
        }

        public int StationID
        {
            get { return _StationID; }
            set { _StationID = value; Modified = true; }
        }

        public TkSurveyType SurveyType
        {
            get { return _SurveyType; }
            set { _SurveyType = value; Modified = true; }
        }

        public int StatusFlags
        {
            get { return _StatusFlags; }
            set { _StatusFlags = value; Modified = true; }
        }

        public int HTsuikai
        {
            get { return _HTsuikai; }
            set { _HTsuikai = value; Modified = true; }
        }

        public int VTsuikai
        {
            get { return _VTsuikai; }
            set { _VTsuikai = value; Modified = true; }
        }

        public int MsrSet
        {
            get { return _MsrSet; }
            set { _MsrSet = value; Modified = true; }
        }

        public int Dokutei
        {
            get { return _Dokutei; }
            set { _Dokutei = value; Modified = true; }
        }

        public Angle MaxBaikakusa
        {
            get { return _MaxBaikakusa; }
            set { _MaxBaikakusa = value; Modified = true; }
        }

        public Angle MaxKansokusa
        {
            get { return _MaxKansokusa; }
            set { _MaxKansokusa = value; Modified = true; }
        }

        public Angle MaxHKakusa
        {
            get { return _MaxHKakusa; }
            set { _MaxHKakusa = value; Modified = true; }
        }

        public Angle MaxJousuusa
        {
            get { return _MaxJousuusa; }
            set { _MaxJousuusa = value; Modified = true; }
        }

        public Distance MaxSetnaiKakusa
        {
            get { return _MaxSetnaiKakusa; }
            set { _MaxSetnaiKakusa = value; Modified = true; }
        }

        public Distance MaxSetkanKakusa
        {
            get { return _MaxSetkanKakusa; }
            set { _MaxSetkanKakusa = value; Modified = true; }
        }

        public int ExSettingsFlags
        {
            get { return _ExSettingsFlags; }
            set { _ExSettingsFlags = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblTkMeasuringCondition> list)
        {
            var table = new TblTkMeasuringCondition();
            // The key column is not inserted and @MsrCndID is declared only for updates, so the
            // database assigns the key; the one INSERT string is reused for each row of the list.
            var sql = "INSERT INTO TkMeasuringCondition (StationID, SurveyType, StatusFlags, HTsuikai, VTsuikai, MsrSet, Dokutei, MaxBaikakusa, MaxKansokusa, MaxHKakusa, MaxJousuusa, MaxSetnaiKakusa, MaxSetkanKakusa, ExSettingsFlags) VALUES (@StationID, @SurveyType, @StatusFlags, @HTsuikai, @VTsuikai, @MsrSet, @Dokutei, @MaxBaikakusa, @MaxKansokusa, @MaxHKakusa, @MaxJousuusa, @MaxSetnaiKakusa, @MaxSetkanKakusa, @ExSettingsFlags)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the MsrCndID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false through the short-circuit before the base is
            // reached; otherwise the row goes in as a one-element list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblTkMeasuringCondition>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // The UPDATE rewrites all fourteen columns, so every property, including limits and
            // flags that were not touched, must hold the wanted value, and only the stored row
            // whose key this object holds is matched.
            var sql = "UPDATE TkMeasuringCondition SET StationID = @StationID, SurveyType = @SurveyType, StatusFlags = @StatusFlags, HTsuikai = @HTsuikai, VTsuikai = @VTsuikai, MsrSet = @MsrSet, Dokutei = @Dokutei, MaxBaikakusa = @MaxBaikakusa, MaxKansokusa = @MaxKansokusa, MaxHKakusa = @MaxHKakusa, MaxJousuusa = @MaxJousuusa, MaxSetnaiKakusa = @MaxSetnaiKakusa, MaxSetkanKakusa = @MaxSetkanKakusa, ExSettingsFlags = @ExSettingsFlags WHERE MsrCndID = @MsrCndID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _MsrCndID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _MsrCndID);
                // Modified is raised whether or not the delete succeeded.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblTkMeasuringCondition ReadFromDB(DBConnection dbConnection, int msrCndID)
        {
            var table = new TblTkMeasuringCondition();
            return table.ReadFromDB<TblTkMeasuringCondition>(dbConnection, msrCndID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblTkMeasuringCondition> SearchDB(DBConnection dbConnection)
        {
            var table = new TblTkMeasuringCondition();
            // GetOrderCommandUp is an instance method, which is why the throwaway instance is
            // built before the search.
            return table.SearchDB<TblTkMeasuringCondition>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblTkMeasuringCondition> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblTkMeasuringCondition();
            // The search and order conditions reach the base unchanged.
            return table.SearchDB<TblTkMeasuringCondition>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTkMeasuringCondition();
            return table.Count<TblTkMeasuringCondition>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int msrCndID)
        {
            var table = new TblTkMeasuringCondition();
            return table.DeleteFromDB<TblTkMeasuringCondition>(dbConnection, msrCndID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTkMeasuringCondition();
            return table.DeleteFromDB<TblTkMeasuringCondition>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblTkMeasuringCondition();
            // The condition and the desc flag are handed to the base unchanged.
            return table.GetPrimarykeyList<TblTkMeasuringCondition>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// These declarations must match OnSetupDatas and the SQL strings name for name; the key
        /// appears only when isUpdate is set, because only the UPDATE refers to it.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrCndID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurveyType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StatusFlags", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HTsuikai", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VTsuikai", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrSet", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Dokutei", SqlTool.DBItemType.Int);
            // The six limit columns are doubles with the extra true flag, as in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MaxBaikakusa", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MaxKansokusa", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MaxHKakusa", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MaxJousuusa", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MaxSetnaiKakusa", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MaxSetkanKakusa", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ExSettingsFlags", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values come from the converted input row, not from this instance, which for the
            // static calls is a throwaway.
            var item = TConverter<T, TblTkMeasuringCondition>(input);
            // This test mirrors the one in OnSetupParameters, so @MsrCndID gets a value exactly
            // when it was declared.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@MsrCndID", item.MsrCndID);
            SqlTool.SetObject(sqlCommand, "@StationID", item.StationID);
            SqlTool.SetObject(sqlCommand, "@SurveyType", item.SurveyType);
            SqlTool.SetObject(sqlCommand, "@StatusFlags", item.StatusFlags);
            SqlTool.SetObject(sqlCommand, "@HTsuikai", item.HTsuikai);
            SqlTool.SetObject(sqlCommand, "@VTsuikai", item.VTsuikai);
            SqlTool.SetObject(sqlCommand, "@MsrSet", item.MsrSet);
            SqlTool.SetObject(sqlCommand, "@Dokutei", item.Dokutei);
            // The limits go through SetAngle and SetDistance, not SetObject, so SqlTool decides
            // how a DataEmpty limit reaches its column.
            SqlTool.SetAngle(sqlCommand, "@MaxBaikakusa", item.MaxBaikakusa);
            SqlTool.SetAngle(sqlCommand, "@MaxKansokusa", item.MaxKansokusa);
            SqlTool.SetAngle(sqlCommand, "@MaxHKakusa", item.MaxHKakusa);
            SqlTool.SetAngle(sqlCommand, "@MaxJousuusa", item.MaxJousuusa);
            SqlTool.SetDistance(sqlCommand, "@MaxSetnaiKakusa", item.MaxSetnaiKakusa);
            SqlTool.SetDistance(sqlCommand, "@MaxSetkanKakusa", item.MaxSetkanKakusa);
            SqlTool.SetObject(sqlCommand, "@ExSettingsFlags", item.ExSettingsFlags);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            MsrCndID = SqlTool.GetInt(reader, KeyName, "MsrCndID");
            StationID = SqlTool.GetInt(reader, KeyName, "StationID");
            // The cast takes the stored int as it is, so renumbering TkSurveyType would change the
            // meaning of existing rows.
            SurveyType = (TkSurveyType)SqlTool.GetInt(reader, KeyName, "SurveyType");
            StatusFlags = SqlTool.GetInt(reader, KeyName, "StatusFlags");
            HTsuikai = SqlTool.GetInt(reader, KeyName, "HTsuikai");
            VTsuikai = SqlTool.GetInt(reader, KeyName, "VTsuikai");
            MsrSet = SqlTool.GetInt(reader, KeyName, "MsrSet");
            Dokutei = SqlTool.GetInt(reader, KeyName, "Dokutei");
            // The limits are loaded back through GetAngle and GetDistance, the counterparts of the
            // setters used in OnSetupDatas.
            MaxBaikakusa = SqlTool.GetAngle(reader, KeyName, "MaxBaikakusa");
            MaxKansokusa = SqlTool.GetAngle(reader, KeyName, "MaxKansokusa");
            MaxHKakusa = SqlTool.GetAngle(reader, KeyName, "MaxHKakusa");
            MaxJousuusa = SqlTool.GetAngle(reader, KeyName, "MaxJousuusa");
            MaxSetnaiKakusa = SqlTool.GetDistance(reader, KeyName, "MaxSetnaiKakusa");
            MaxSetkanKakusa = SqlTool.GetDistance(reader, KeyName, "MaxSetkanKakusa");
            ExSettingsFlags = SqlTool.GetInt(reader, KeyName, "ExSettingsFlags");
            // Cleared last, because every assignment above went through a setter that raised it.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblTkMeasuringCondition>(input);
            // The identity value from the connection is written into the given row, so each
            // element of a list insert receives its own key.
            item.MsrCndID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Builds the CREATE TABLE text for the given database type from the same columns that the
        /// SQL strings and parameter declarations use.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "MsrCndID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StationID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "SurveyType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StatusFlags", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "HTsuikai", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "VTsuikai", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "MsrSet", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Dokutei", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "MaxBaikakusa", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "MaxKansokusa", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "MaxHKakusa", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "MaxJousuusa", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "MaxSetnaiKakusa", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "MaxSetkanKakusa", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "ExSettingsFlags", SqlTool.DBItemType.Int);

            // Only StationID is tied to another table here, namely TkStation.
            SqlCreate.AddConstraint(ref items, "StationID", "TkStation");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
