/*
 * Maps one Horizontal row to a change-tracked object and back, doing its SQL work through the
 * BaseTables helpers. Every property setter raises Modified, and OnReadFromDB clears it after
 * loading, so a freshly read row starts clean. OnSetupParameters declares the typed parameters and
 * OnSetupDatas binds one row's values to them; the INSERT and the UPDATE text share both. The
 * static methods build a throwaway instance only to reach the instance helpers and the table key.
 * GetCreateTable gives the matching CREATE TABLE text for a database type.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for the horizontal alignment of a road: start and end stations, start cumulative
    /// distance and length, the input method and state, the station intervals and the start tangent
    /// (angle and distance to the first IP). HorizontalID is the AlignmentID of its alignment, so it
    /// is set by the caller, not by the database.
    /// </summary>
    public class TblHorizontal : BaseTables
    {
        /// <summary>
        /// Table name, passed to the base class as the key name and used by GetCreateTable; the SQL
        /// strings below spell the same name out literally, so a rename must touch them too.
        /// </summary>
        public const string KEYNAME = "Horizontal";

        #region Fields

        /// <summary>
        /// Key of the row; the INSERT writes it itself and nothing fills it in afterwards, so it
        /// must be set before AddToDB.
        /// </summary>
        private int _HorizontalID;//主キー

        private string _Name;

        private int _StartStationNO;

        private Distance _StartAddDist;

        private Distance _CumulativeDist;

        private int _EndStationNO;

        private Distance _EndAddDist;

        private Distance _Length;

        private HorizontalMethod _Method;

        private InputStat _InputStat;

        private Distance _IntervalMain;

        private Distance _IntervalSub;

        private Angle _TangentAngle;

        private Distance _LengthToIP;

        private string _Note;
        #endregion

        #region Constructors

        /// <summary>
        /// Starts a blank row: key 0 (the value DeleteFromDB treats as not stored), empty strings,
        /// DataEmpty distances and angle, the IPCoord method and the Unfixed state. Each value
        /// passes through its setter, so the new object comes out with Modified set.
        /// </summary>
        public TblHorizontal()
            : base(KEYNAME, "HorizontalID")
        {
            HorizontalID = 0;
            Name = string.Empty;
            StartStationNO = 0;
            StartAddDist = Distance.DataEmpty;
            CumulativeDist = Distance.DataEmpty;
            EndStationNO = 0;
            EndAddDist = Distance.DataEmpty;
            Length = Distance.DataEmpty;
            Method = HorizontalMethod.IPCoord;
            InputStat = InputStat.Unfixed;
            IntervalMain = Distance.DataEmpty;
            IntervalSub = Distance.DataEmpty;
            TangentAngle = Angle.DataEmpty;
            LengthToIP = Distance.DataEmpty;
            Note = string.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Every setter here sets Modified even when the value is unchanged, which is why
        /// OnReadFromDB has to clear it last.
        /// </summary>
        public int HorizontalID
        {
            get { return _HorizontalID; }
            set { _HorizontalID = value; Modified = true; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; Modified = true; }
        }

        public int StartStationNO
        {
            get { return _StartStationNO; }
            set { _StartStationNO = value; Modified = true; }
        }

        public Distance StartAddDist
        {
            get { return _StartAddDist; }
            set { _StartAddDist = value; Modified = true; }
        }

        public Distance CumulativeDist
        {
            get { return _CumulativeDist; }
            set { _CumulativeDist = value; Modified = true; }
        }

        public int EndStationNO
        {
            get { return _EndStationNO; }
            set { _EndStationNO = value; Modified = true; }
        }

        public Distance EndAddDist
        {
            get { return _EndAddDist; }
            set { _EndAddDist = value; Modified = true; }
        }

        public Distance Length
        {
            get { return _Length; }
            set { _Length = value; Modified = true; }
        }

        public HorizontalMethod Method
        {
            get { return _Method; }
            set { _Method = value; Modified = true; }
        }

        public InputStat InputStat
        {
            get { return _InputStat; }
            set { _InputStat = value; Modified = true; }
        }

        public Distance IntervalMain
        {
            get { return _IntervalMain; }
            set { _IntervalMain = value; Modified = true; }
        }

        public Distance IntervalSub
        {
            get { return _IntervalSub; }
            set { _IntervalSub = value; Modified = true; }
        }

        public Angle TangentAngle
        {
            get { return _TangentAngle; }
            set { _TangentAngle = value; Modified = true; }
        }

        public Distance LengthToIP
        {
            get { return _LengthToIP; }
            set { _LengthToIP = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// Inserts every row of list with one INSERT statement; its column list and parameter names
        /// must match OnSetupParameters and OnSetupDatas, which declare and fill all fifteen,
        /// HorizontalID included.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblHorizontal> list)
        {
            var table = new TblHorizontal();
            var sql = "INSERT INTO Horizontal (HorizontalID, Name, StartStationNO, StartAddDist, CumulativeDist, EndStationNO, EndAddDist, Length, Method, InputStat, IntervalMain, IntervalSub, TangentAngle, LengthToIP, Note) VALUES (@HorizontalID, @Name, @StartStationNO, @StartAddDist, @CumulativeDist, @EndStationNO, @EndAddDist, @Length, @Method, @InputStat, @IntervalMain, @IntervalSub, @TangentAngle, @LengthToIP, @Note)";
            // The instance only lends its key name and overrides to the base insert.
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row under the HorizontalID already set.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false before the static overload is reached; otherwise
            // this row goes in as a one-item list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblHorizontal>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Rewrites every column but the key from this object, matching the row by
            // HorizontalID; the INSERT's parameter set serves here too, since @HorizontalID is
            // declared either way.
            var sql = "UPDATE Horizontal SET Name = @Name, StartStationNO = @StartStationNO, StartAddDist = @StartAddDist, CumulativeDist = @CumulativeDist, EndStationNO = @EndStationNO, EndAddDist = @EndAddDist, Length = @Length, Method = @Method, InputStat = @InputStat, IntervalMain = @IntervalMain, IntervalSub = @IntervalSub, TangentAngle = @TangentAngle, LengthToIP = @LengthToIP, Note = @Note WHERE HorizontalID = @HorizontalID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _HorizontalID > 0)
            {
                // The static overload does the delete on a throwaway instance; Modified is then
                // raised on this object whatever the result.
                bool ret = DeleteFromDB(dbConnection, _HorizontalID);
                Modified = true;
                return ret;
            }
            return false;
        }

        /// <summary>
        /// Loads one row by its key through the base helper on a throwaway instance.
        /// </summary>
        public static TblHorizontal ReadFromDB(DBConnection dbConnection, int horizontalID)
        {
            var table = new TblHorizontal();
            return table.ReadFromDB<TblHorizontal>(dbConnection, horizontalID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblHorizontal> SearchDB(DBConnection dbConnection)
        {
            var table = new TblHorizontal();
            return table.SearchDB<TblHorizontal>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// searchCondition and orderCondition are handed to the base helper unchanged.
        /// </summary>
        public static List<TblHorizontal> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblHorizontal();
            return table.SearchDB<TblHorizontal>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// Counts the rows matching searchCondition through the base helper.
        /// </summary>
        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblHorizontal();
            return table.Count<TblHorizontal>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int horizontalID)
        {
            var table = new TblHorizontal();
            return table.DeleteFromDB<TblHorizontal>(dbConnection, horizontalID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblHorizontal();
            return table.DeleteFromDB<TblHorizontal>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns the HorizontalID values of the matching rows, in descending order when desc is
        /// true.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblHorizontal();
            return table.GetPrimarykeyList<TblHorizontal>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// Declares one typed parameter per column without looking at isUpdate, because
        /// HorizontalID is both an inserted value and the UPDATE key. The last four pass true, as
        /// do the same four columns in GetCreateTable.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StartStationNO", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StartAddDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EndStationNO", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EndAddDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Length", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Method", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@InputStat", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@IntervalMain", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@IntervalSub", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TangentAngle", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LengthToIP", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        /// <summary>
        /// Binds one row's values after converting input to TblHorizontal. Method and InputStat go
        /// into Int parameters as enum values, and three of the four flagged columns go through
        /// SetDistance and SetAngle rather than SetObject.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblHorizontal>(input);
            SqlTool.SetObject(sqlCommand, "@HorizontalID", item.HorizontalID);
            SqlTool.SetObject(sqlCommand, "@Name", item.Name);
            SqlTool.SetObject(sqlCommand, "@StartStationNO", item.StartStationNO);
            SqlTool.SetObject(sqlCommand, "@StartAddDist", item.StartAddDist);
            SqlTool.SetObject(sqlCommand, "@CumulativeDist", item.CumulativeDist);
            SqlTool.SetObject(sqlCommand, "@EndStationNO", item.EndStationNO);
            SqlTool.SetObject(sqlCommand, "@EndAddDist", item.EndAddDist);
            SqlTool.SetObject(sqlCommand, "@Length", item.Length);
            SqlTool.SetObject(sqlCommand, "@Method", item.Method);
            SqlTool.SetObject(sqlCommand, "@InputStat", item.InputStat);
            SqlTool.SetObject(sqlCommand, "@IntervalMain", item.IntervalMain);
            SqlTool.SetDistance(sqlCommand, "@IntervalSub", item.IntervalSub);
            SqlTool.SetAngle(sqlCommand, "@TangentAngle", item.TangentAngle);
            SqlTool.SetDistance(sqlCommand, "@LengthToIP", item.LengthToIP);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
        }

        /// <summary>
        /// Reads one data row column by column; each setter marks the object modified, so Modified
        /// is cleared at the end to leave the row clean. Method and InputStat are cast back from
        /// stored integers with no range check, so an out-of-range number is kept as an undefined
        /// enum value.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            HorizontalID = SqlTool.GetInt(reader, KeyName, "HorizontalID");
            Name = SqlTool.GetString(reader, KeyName, "Name");
            StartStationNO = SqlTool.GetInt(reader, KeyName, "StartStationNO");
            StartAddDist = SqlTool.GetDistance(reader, KeyName, "StartAddDist");
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            EndStationNO = SqlTool.GetInt(reader, KeyName, "EndStationNO");
            EndAddDist = SqlTool.GetDistance(reader, KeyName, "EndAddDist");
            Length = SqlTool.GetDistance(reader, KeyName, "Length");
            Method = (HorizontalMethod)SqlTool.GetInt(reader, KeyName, "Method");
            InputStat = (InputStat)SqlTool.GetInt(reader, KeyName, "InputStat");
            IntervalMain = SqlTool.GetDistance(reader, KeyName, "IntervalMain");
            IntervalSub = SqlTool.GetDistance(reader, KeyName, "IntervalSub");
            TangentAngle = SqlTool.GetAngle(reader, KeyName, "TangentAngle");
            LengthToIP = SqlTool.GetDistance(reader, KeyName, "LengthToIP");
            Note = SqlTool.GetString(reader, KeyName, "Note");
            Modified = false;
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Builds the CREATE TABLE text for the given database type from the same fifteen columns,
        /// in the same order and types, as the parameter setup; a new column must also be added to
        /// both SQL strings, OnSetupParameters, OnSetupDatas and OnReadFromDB.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The extra false on the key goes with an INSERT that supplies HorizontalID itself
            // rather than reading a key back afterwards.
            SqlCreate.AddPrimaryKey(ref items, "HorizontalID", SqlTool.DBItemType.Int, false);
            SqlCreate.AddItem(ref items, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "StartStationNO", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StartAddDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "EndStationNO", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "EndAddDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "Length", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "Method", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "InputStat", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "IntervalMain", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "IntervalSub", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "TangentAngle", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "LengthToIP", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);

            // One horizontal alignment per alignment, under the same ID.
            SqlCreate.AddConstraint(ref items, "HorizontalID", "Alignment", "AlignmentID");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
