/*
 * Maps rows of the TkMeasureData table to objects and back, with BaseTables doing the database
 * work. The static operations build a throwaway instance so the generic base methods know the
 * table and its key, MsrPntID. Per-column work happens in the overrides: OnSetupParameters
 * declares typed parameters, OnSetupDatas fills them from a row, OnReadFromDB loads a row and
 * clears Modified, and OnSetupLastIndentity stores a new key. The Angle and Distance values pass
 * through SqlTool's SetAngle, SetDistance, GetAngle and GetDistance, while enums travel as ints
 * and bools as bit columns. The two SQL strings, both setup overrides, OnReadFromDB and
 * GetCreateTable must keep the same sixteen data columns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one reading of a sighted point (DirPntID): round number and face, survey type, the
    /// angles, the slope distances of both faces, target height and prism constant (each NULL when not
    /// measured), the time, accuracy and target kind, which values were typed in (InputCode bits), and
    /// whether the reading is valid or a re-measurement.
    /// </summary>
    public class TblTkMeasureData : BaseTables
    {
        /// <summary>
        /// KEYNAME names the table for the base and for GetCreateTable, but the INSERT and UPDATE
        /// strings and TblTkDirectionPoint's neighbour table constraint use the literal text, so a
        /// rename has to touch them too.
        /// </summary>
        public const string KEYNAME = "TkMeasureData";

        #region Fields

        private int _MsrPntID;//主キー

        private int _DirPntID;

        private int _TsuikaiNumber;

        private bool _Face2;

        private TkSurveyType _SurveyType;

        /// <summary>
        /// HA and VA are Angle values and the four fields after them are Distance values; these six
        /// are the columns declared with the extra true flag.
        /// </summary>
        private Angle _HA;

        private Angle _VA;

        private Distance _SD1;

        private Distance _SD2;

        private Distance _Ht;

        private Distance _PrismConst;

        /// <summary>
        /// MsrDate is a plain DateTime column with no nullable flag.
        /// </summary>
        private DateTime _MsrDate;

        private int _Accuracy;

        private int _TargetType;

        /// <summary>
        /// InputCode is stored as an int and turned back into TkInputCode with a cast in
        /// OnReadFromDB.
        /// </summary>
        private TkInputCode _InputCode;

        private bool _ValidData;

        private bool _RetryData;
        #endregion

        #region Constructors

        public TblTkMeasureData()
            : base(KEYNAME, "MsrPntID")
        {
            // Every default goes through a property setter, so a new row starts with Modified set.
            MsrPntID = 0;
            DirPntID = 0;
            TsuikaiNumber = 0;
            Face2 = false;
            SurveyType = TkSurveyType.Traverse;
            // The angle and distance fields start as DataEmpty, not zero, so a new row carries no
            // measured value until one is set.
            HA = Angle.DataEmpty;
            VA = Angle.DataEmpty;
            SD1 = Distance.DataEmpty;
            SD2 = Distance.DataEmpty;
            Ht = Distance.DataEmpty;
            PrismConst = Distance.DataEmpty;
            // MsrDate starts at DateTime.MinValue, not the current time.
            MsrDate = DateTime.MinValue;
            Accuracy = 0;
            TargetType = 0;
            // The literal 0 converts to TkInputCode without a cast, giving the value whose
            // underlying integer is zero.
            InputCode = 0;
            ValidData = false;
            RetryData = false;
        }
        #endregion

        #region Properties
        public int MsrPntID
        {
            get { return _MsrPntID; }
            // The internal setter keeps code outside this assembly from assigning the key; here
            // OnSetupLastIndentity and OnReadFromDB set it.
            internal set { _MsrPntID = value; Modified = true; }
        }

        public int DirPntID
        {
            get { return _DirPntID; }
            set { _DirPntID = value; Modified = true; }
        }

        public int TsuikaiNumber
        {
            get { return _TsuikaiNumber; }
            set { _TsuikaiNumber = value; Modified = true; }
        }

        public bool Face2
        {
            get { return _Face2; }
            set { _Face2 = value; Modified = true; }
        }

        public TkSurveyType SurveyType
        {
            get { return _SurveyType; }
            set { _SurveyType = value; Modified = true; }
        }

        public Angle HA
        {
            get { return _HA; }
            set { _HA = value; Modified = true; }
        }

        public Angle VA
        {
            get { return _VA; }
            set { _VA = value; Modified = true; }
        }

        public Distance SD1
        {
            get { return _SD1; }
            set { _SD1 = value; Modified = true; }
        }

        public Distance SD2
        {
            get { return _SD2; }
            set { _SD2 = value; Modified = true; }
        }

        public Distance Ht
        {
            get { return _Ht; }
            set { _Ht = value; Modified = true; }
        }

        public Distance PrismConst
        {
            get { return _PrismConst; }
            set { _PrismConst = value; Modified = true; }
        }

        public DateTime MsrDate
        {
            get { return _MsrDate; }
            set { _MsrDate = value; Modified = true; }
        }

        public int Accuracy
        {
            get { return _Accuracy; }
            set { _Accuracy = value; Modified = true; }
        }

        public int TargetType
        {
            get { return _TargetType; }
            set { _TargetType = value; Modified = true; }
        }

        public TkInputCode InputCode
        {
            get { return _InputCode; }
            set { _InputCode = value; Modified = true; }
        }

        public bool ValidData
        {
            get { return _ValidData; }
            set { _ValidData = value; Modified = true; }
        }

        public bool RetryData
        {
            get { return _RetryData; }
            set { _RetryData = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblTkMeasureData> list)
        {
            var table = new TblTkMeasureData();
            // The key column is not inserted, and @MsrPntID is declared only for updates, so the
            // database assigns it; one INSERT string serves the whole list.
            var sql = "INSERT INTO TkMeasureData (DirPntID, TsuikaiNumber, Face2, SurveyType, HA, VA, SD1, SD2, Ht, PrismConst, MsrDate, Accuracy, TargetType, InputCode, ValidData, RetryData) VALUES (@DirPntID, @TsuikaiNumber, @Face2, @SurveyType, @HA, @VA, @SD1, @SD2, @Ht, @PrismConst, @MsrDate, @Accuracy, @TargetType, @InputCode, @ValidData, @RetryData)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the MsrPntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false through the short-circuit before the base is
            // reached; otherwise the row is inserted as a one-element list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblTkMeasureData>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // The UPDATE rewrites all sixteen columns, so every property must hold the value
            // wanted in the database even when only one was changed, and the WHERE clause matches
            // only the stored row whose key this object holds.
            var sql = "UPDATE TkMeasureData SET DirPntID = @DirPntID, TsuikaiNumber = @TsuikaiNumber, Face2 = @Face2, SurveyType = @SurveyType, HA = @HA, VA = @VA, SD1 = @SD1, SD2 = @SD2, Ht = @Ht, PrismConst = @PrismConst, MsrDate = @MsrDate, Accuracy = @Accuracy, TargetType = @TargetType, InputCode = @InputCode, ValidData = @ValidData, RetryData = @RetryData WHERE MsrPntID = @MsrPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _MsrPntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _MsrPntID);
                // Modified is raised whether or not the delete succeeded.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblTkMeasureData ReadFromDB(DBConnection dbConnection, int msrPntID)
        {
            var table = new TblTkMeasureData();
            return table.ReadFromDB<TblTkMeasureData>(dbConnection, msrPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblTkMeasureData> SearchDB(DBConnection dbConnection)
        {
            var table = new TblTkMeasureData();
            // GetOrderCommandUp is an instance method, which is one reason the throwaway instance
            // is built here.
            return table.SearchDB<TblTkMeasureData>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblTkMeasureData> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblTkMeasureData();
            // The search and order conditions reach the base unchanged.
            return table.SearchDB<TblTkMeasureData>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTkMeasureData();
            // The condition is handed to the base unchanged; what a null condition counts is
            // decided there.
            return table.Count<TblTkMeasureData>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int msrPntID)
        {
            var table = new TblTkMeasureData();
            return table.DeleteFromDB<TblTkMeasureData>(dbConnection, msrPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTkMeasureData();
            return table.DeleteFromDB<TblTkMeasureData>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblTkMeasureData();
            return table.GetPrimarykeyList<TblTkMeasureData>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// The names declared here must match OnSetupDatas and the SQL strings exactly; the key is
        /// declared only when isUpdate is set, because only the UPDATE refers to it.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DirPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TsuikaiNumber", SqlTool.DBItemType.Int);
            // Face2, ValidData and RetryData are bit columns, matching their bool properties.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Face2", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurveyType", SqlTool.DBItemType.Int);
            // The six measured values are doubles with the extra true flag, the same declaration
            // GetCreateTable gives their columns.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HA", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VA", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SD1", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SD2", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Ht", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PrismConst", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrDate", SqlTool.DBItemType.DateTime);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Accuracy", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@InputCode", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ValidData", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RetryData", SqlTool.DBItemType.Bit);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values are read from the converted input row, not from this instance, so the static
            // list insert fills the command from each element in turn.
            var item = TConverter<T, TblTkMeasureData>(input);
            // This test must mirror the one in OnSetupParameters, so that @MsrPntID receives a
            // value exactly when it was declared.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@MsrPntID", item.MsrPntID);
            SqlTool.SetObject(sqlCommand, "@DirPntID", item.DirPntID);
            SqlTool.SetObject(sqlCommand, "@TsuikaiNumber", item.TsuikaiNumber);
            SqlTool.SetObject(sqlCommand, "@Face2", item.Face2);
            SqlTool.SetObject(sqlCommand, "@SurveyType", item.SurveyType);
            // Angles and distances go through SetAngle and SetDistance rather than SetObject, so
            // SqlTool decides how a DataEmpty value reaches the column.
            SqlTool.SetAngle(sqlCommand, "@HA", item.HA);
            SqlTool.SetAngle(sqlCommand, "@VA", item.VA);
            SqlTool.SetDistance(sqlCommand, "@SD1", item.SD1);
            SqlTool.SetDistance(sqlCommand, "@SD2", item.SD2);
            SqlTool.SetDistance(sqlCommand, "@Ht", item.Ht);
            SqlTool.SetDistance(sqlCommand, "@PrismConst", item.PrismConst);
            SqlTool.SetObject(sqlCommand, "@MsrDate", item.MsrDate);
            SqlTool.SetObject(sqlCommand, "@Accuracy", item.Accuracy);
            SqlTool.SetObject(sqlCommand, "@TargetType", item.TargetType);
            // InputCode goes in as the enum value and comes back through an int cast, so its
            // numeric values are what the column holds.
            SqlTool.SetObject(sqlCommand, "@InputCode", item.InputCode);
            SqlTool.SetObject(sqlCommand, "@ValidData", item.ValidData);
            SqlTool.SetObject(sqlCommand, "@RetryData", item.RetryData);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            MsrPntID = SqlTool.GetInt(reader, KeyName, "MsrPntID");
            DirPntID = SqlTool.GetInt(reader, KeyName, "DirPntID");
            TsuikaiNumber = SqlTool.GetInt(reader, KeyName, "TsuikaiNumber");
            Face2 = SqlTool.GetBool(reader, KeyName, "Face2");
            // The cast accepts whatever int is stored, so renumbering TkSurveyType would change
            // the meaning of existing rows.
            SurveyType = (TkSurveyType)SqlTool.GetInt(reader, KeyName, "SurveyType");
            HA = SqlTool.GetAngle(reader, KeyName, "HA");
            VA = SqlTool.GetAngle(reader, KeyName, "VA");
            SD1 = SqlTool.GetDistance(reader, KeyName, "SD1");
            SD2 = SqlTool.GetDistance(reader, KeyName, "SD2");
            Ht = SqlTool.GetDistance(reader, KeyName, "Ht");
            PrismConst = SqlTool.GetDistance(reader, KeyName, "PrismConst");
            MsrDate = SqlTool.GetDateTime(reader, KeyName, "MsrDate");
            Accuracy = SqlTool.GetInt(reader, KeyName, "Accuracy");
            TargetType = SqlTool.GetInt(reader, KeyName, "TargetType");
            // An int cast to an enum is not checked against its declared members, so any stored
            // combination of bits is loaded as it is.
            InputCode = (TkInputCode)SqlTool.GetInt(reader, KeyName, "InputCode");
            ValidData = SqlTool.GetBool(reader, KeyName, "ValidData");
            RetryData = SqlTool.GetBool(reader, KeyName, "RetryData");
            // Cleared last, because every assignment above went through a setter that raised it.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblTkMeasureData>(input);
            // The identity value from the connection is written into the given row, so each
            // element of a list insert receives its own key.
            item.MsrPntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Builds the CREATE TABLE text for the given database type; the column names and types
        /// must stay in step with the parameter declarations.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "MsrPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "DirPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TsuikaiNumber", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Face2", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "SurveyType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "HA", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "VA", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "SD1", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "SD2", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Ht", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "PrismConst", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "MsrDate", SqlTool.DBItemType.DateTime);
            SqlCreate.AddItem(ref items, "Accuracy", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TargetType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "InputCode", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "ValidData", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "RetryData", SqlTool.DBItemType.Bit);

            // DirPntID is the only column tied to another table here, namely TkDirectionPoint.
            SqlCreate.AddConstraint(ref items, "DirPntID", "TkDirectionPoint");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
