/*
 * Maps rows of the XMeasurePnts table to objects that track their own changes, and builds the SQL
 * to create, insert, update, read, count and delete them. The static helpers make a throwaway
 * instance only to reach the generic methods of BaseTables, which gets the table name and key
 * column from the constructor. OnSetupParameters declares typed command parameters and
 * OnSetupDatas fills them from a given row; the isUpdate flag adds the key, which only the UPDATE
 * statement uses. OnReadFromDB loads a row without marking it changed, and OnSetupLastIndentity
 * stores the key the database produced. The same eighteen columns, their types and their nullable
 * flags appear in the INSERT and UPDATE text, both parameter methods, the reader and
 * GetCreateTable, so a column change must be made in all of them.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// One cross section of the cross-section width survey: its name and cumulative distance, how its
    /// centre height and width are found (HeightType, WidthType and the input, buffer and result values),
    /// the weather and the instrument and observer it was surveyed with.
    /// </summary>
    internal class TblXMeasurePnts : BaseTables
    {
        /// <summary>
        /// Table name, passed to the base constructor and to GetCreateTable; it must match the
        /// table named in the INSERT and UPDATE text below.
        /// </summary>
        public const string KEYNAME = "XMeasurePnts";

        #region Fields
        /// <summary>
        /// Backing fields are written directly by OnReadFromDB and OnSetupLastIndentity so those
        /// paths skip the change flag that the property setters raise.
        /// </summary>
        private int xMeasurePntsIDField;
        private string nameField;
        private Distance cumulativeDistField;
        private DateTime createDateField;
        private bool surveyDoneField;
        private int heightTypeField;
        private Distance heightInputField;
        private Distance heightCenterField;
        private Distance heightBuffField;
        private Distance heightRefField;
        private int widthTypeField;
        private Distance widthField;
        private Distance widthInputField;
        private Distance widthBuffField;
        private WeatherCode? weatherCodeField;
        private WindScale? windScaleField;
        private string machineNameField;
        private string serialNOField;
        private string observerField;
        #endregion

        /// <summary>
        /// The second base argument names the key column that the base class uses for reads and
        /// deletes by key.
        /// </summary>
        public TblXMeasurePnts()
            : base(KEYNAME, "XMeasurePntsID")
        {
            // Zero means the row has not been stored yet.
            xMeasurePntsIDField = 0;
            // Name starts as an empty string, while the instrument and observer strings below
            // start as null, matching their nullable columns.
            nameField = string.Empty;
            // Every Distance starts as Distance.DataEmpty; SetDistance writes these values out and
            // GetDistance reads them back.
            cumulativeDistField = Distance.DataEmpty;
            // CreateDate stays at the default DateTime until a caller sets it, and that default is
            // what gets stored if nobody does.
            createDateField = default(DateTime);
            surveyDoneField = false;
            heightTypeField = 0;
            heightInputField = Distance.DataEmpty;
            heightCenterField = Distance.DataEmpty;
            heightBuffField = Distance.DataEmpty;
            heightRefField = Distance.DataEmpty;
            widthTypeField = 0;
            widthField = Distance.DataEmpty;
            widthInputField = Distance.DataEmpty;
            widthBuffField = Distance.DataEmpty;
            // Weather and wind start as null, which OnSetupDatas passes as a null object for their
            // nullable columns.
            weatherCodeField = null;
            windScaleField = null;
            machineNameField = null;
            serialNOField = null;
            observerField = null;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XMeasurePntsID
        {
            get { return xMeasurePntsIDField; }
            // The setter is internal because normal code gets the key from the database; like
            // every setter here, it raises Modified only when the value really differs, so
            // assigning the current value leaves the row unchanged.
            internal set { if (xMeasurePntsIDField != value) { xMeasurePntsIDField = value; Modified = true; } }
        }

        /// <summary>Name of the cross section.</summary>
        public string Name
        {
            get { return nameField; }
            // String comparison with != is by value, so setting an equal string does not raise
            // Modified.
            set { if (nameField != value) { nameField = value; Modified = true; } }
        }

        /// <summary>Cumulative distance of the cross section.</summary>
        public Distance CumulativeDist
        {
            get { return cumulativeDistField; }
            // Change detection for Distance depends on that type's != operator.
            set { if (cumulativeDistField != value) { cumulativeDistField = value; Modified = true; } }
        }

        /// <summary>Time the cross section was created or last edited.</summary>
        public DateTime CreateDate
        {
            get { return createDateField; }
            set { if (createDateField != value) { createDateField = value; Modified = true; } }
        }

        /// <summary>True once the cross section is surveyed.</summary>
        public bool SurveyDone
        {
            get { return surveyDoneField; }
            set { if (surveyDoneField != value) { surveyDoneField = value; Modified = true; } }
        }

        /// <summary>How the centre height is found (XSecWidthCalc constants).</summary>
        public int HeightType
        {
            get { return heightTypeField; }
            set { if (heightTypeField != value) { heightTypeField = value; Modified = true; } }
        }

        /// <summary>Height entered or taken from the height reference point.</summary>
        public Distance HeightInput
        {
            get { return heightInputField; }
            set { if (heightInputField != value) { heightInputField = value; Modified = true; } }
        }

        /// <summary>Centre height found.</summary>
        public Distance HeightCenter
        {
            get { return heightCenterField; }
            set { if (heightCenterField != value) { heightCenterField = value; Modified = true; } }
        }

        /// <summary>Height kept while the centre height is being found.</summary>
        public Distance HeightBuff
        {
            get { return heightBuffField; }
            set { if (heightBuffField != value) { heightBuffField = value; Modified = true; } }
        }

        /// <summary>Height of the reference point.</summary>
        public Distance HeightRef
        {
            get { return heightRefField; }
            set { if (heightRefField != value) { heightRefField = value; Modified = true; } }
        }

        /// <summary>How the width to the centre is found.</summary>
        public int WidthType
        {
            get { return widthTypeField; }
            set { if (widthTypeField != value) { widthTypeField = value; Modified = true; } }
        }

        /// <summary>Width found.</summary>
        public Distance Width
        {
            get { return widthField; }
            set { if (widthField != value) { widthField = value; Modified = true; } }
        }

        /// <summary>Width entered.</summary>
        public Distance WidthInput
        {
            get { return widthInputField; }
            set { if (widthInputField != value) { widthInputField = value; Modified = true; } }
        }

        /// <summary>Width kept while the width is being found.</summary>
        public Distance WidthBuff
        {
            get { return widthBuffField; }
            set { if (widthBuffField != value) { widthBuffField = value; Modified = true; } }
        }

        /// <summary>Weather of the survey.</summary>
        public WeatherCode? WeatherCode
        {
            get { return weatherCodeField; }
            // Lifted comparison on a nullable enum treats two nulls as equal and null against any
            // value as different, so clearing a set weather code raises Modified.
            set { if (weatherCodeField != value) { weatherCodeField = value; Modified = true; } }
        }

        /// <summary>Wind of the survey.</summary>
        public WindScale? WindScale
        {
            get { return windScaleField; }
            set { if (windScaleField != value) { windScaleField = value; Modified = true; } }
        }

        /// <summary>Model of the instrument.</summary>
        public string MachineName
        {
            get { return machineNameField; }
            set { if (machineNameField != value) { machineNameField = value; Modified = true; } }
        }

        /// <summary>Serial number of the instrument.</summary>
        public string SerialNO
        {
            get { return serialNOField; }
            set { if (serialNOField != value) { serialNOField = value; Modified = true; } }
        }

        /// <summary>Observer.</summary>
        public string Observer
        {
            get { return observerField; }
            set { if (observerField != value) { observerField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XMeasurePntsID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXMeasurePnts> list)
        {
            // This instance only serves to reach the base method; it is not one of the rows
            // inserted.
            var o = new TblXMeasurePnts();
            // XMeasurePntsID is left out of the column list; each @name must match a parameter
            // declared in OnSetupParameters, or the command will lack a value for it.
            var q = "INSERT INTO XMeasurePnts (Name, CumulativeDist, CreateDate, SurveyDone, HeightType, " +
                "HeightInput, HeightCenter, HeightBuff, HeightRef, WidthType, Width, WidthInput, " +
                "WidthBuff, WeatherCode, WindScale, MachineName, SerialNO, Observer) " +
                "VALUES (@Name, @CumulativeDist, @CreateDate, @SurveyDone, @HeightType, @HeightInput, " +
                "@HeightCenter, @HeightBuff, @HeightRef, @WidthType, @Width, @WidthInput, @WidthBuff, " +
                "@WeatherCode, @WindScale, @MachineName, @SerialNO, @Observer)";
            // The query text is handed to the base overload, which fills the parameters for each
            // row through OnSetupDatas with isUpdate false.
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXMeasurePnts ReadFromDB(DBConnection dbConnection, int xMeasurePntsID)
        {
            var o = new TblXMeasurePnts();
            // Looks up a single row by its key column.
            return o.ReadFromDB<TblXMeasurePnts>(dbConnection, xMeasurePntsID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXMeasurePnts> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXMeasurePnts();
            // A null search condition selects without a filter, and GetOrderCommandUp supplies the
            // ascending key order.
            return o.SearchDB<TblXMeasurePnts>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXMeasurePnts> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXMeasurePnts();
            // Both conditions are passed on unchanged as SQL fragments, so callers write them in
            // SQL syntax.
            return o.SearchDB<TblXMeasurePnts>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXMeasurePnts();
            // Counts rows matching searchCondition through the same base machinery as SearchDB.
            return o.Count<TblXMeasurePnts>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xMeasurePntsID)
        {
            var o = new TblXMeasurePnts();
            // Deletes by key; the result reports the outcome of the base delete.
            return o.DeleteFromDB<TblXMeasurePnts>(dbConnection, xMeasurePntsID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXMeasurePnts();
            return o.DeleteFromDB<TblXMeasurePnts>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXMeasurePnts();
            // desc chooses descending rather than ascending key order for the returned list of
            // XMeasurePntsID values.
            return o.GetPrimarykeyList<TblXMeasurePnts>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every column is rewritten, not just the ones that changed; the WHERE clause needs
            // @XMeasurePntsID, which the parameter methods add only when isUpdate is true.
            var q = "UPDATE XMeasurePnts SET " +
                "Name = @Name, CumulativeDist = @CumulativeDist, CreateDate = @CreateDate, " +
                "SurveyDone = @SurveyDone, HeightType = @HeightType, HeightInput = @HeightInput, " +
                "HeightCenter = @HeightCenter, HeightBuff = @HeightBuff, HeightRef = @HeightRef, " +
                "WidthType = @WidthType, Width = @Width, WidthInput = @WidthInput, " +
                "WidthBuff = @WidthBuff, WeatherCode = @WeatherCode, WindScale = @WindScale, " +
                "MachineName = @MachineName, SerialNO = @SerialNO, Observer = @Observer " +
                "WHERE XMeasurePntsID = @XMeasurePntsID";
            // Passes the text to the base update, which runs it with this instance's values.
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false before reaching the base; wrapping this row in a
            // one-element list reuses the batch insert, so this object gets its new key by the
            // same route as batch rows.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXMeasurePnts>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of zero (the constructor's unsaved value) or below means no stored row, so
            // nothing is sent to the database.
            if (dbConnection != null && xMeasurePntsIDField > 0)
            {
                // Calls the static overload that deletes by key, not the instance method, so there
                // is no recursion.
                bool b = DeleteFromDB(dbConnection, xMeasurePntsIDField);
                // Modified is raised even when b is false, and the key field is left as it was, so
                // the object still carries the deleted row's ID.
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter exists only for UPDATE, because the INSERT text has no
            // @XMeasurePntsID.
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XMeasurePntsID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            // Distances are stored as Double; the columns declared with a trailing true here are
            // the same ones given true in GetCreateTable, while CumulativeDist, also a Distance,
            // has the flag in neither place.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CreateDate", SqlTool.DBItemType.DateTime);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurveyDone", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightInput", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightCenter", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightBuff", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightRef", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WidthType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Width", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WidthInput", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WidthBuff", SqlTool.DBItemType.Double, true);
            // Weather and wind enums are stored as plain integers.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WeatherCode", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WindScale", SqlTool.DBItemType.Int, true);
            // Instrument and observer strings take the flag, unlike Name, matching fields that
            // start out null.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MachineName", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SerialNO", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Observer", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values are read from o, the row being written, and not from this, because the static
            // AddToDB calls this on a throwaway instance while the rows come from the list.
            var o = TConverter<T, TblXMeasurePnts>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XMeasurePntsID", o.xMeasurePntsIDField);
            SqlTool.SetObject(sqlCommand, "@Name", o.nameField);
            // Distances go through SetDistance and CreateDate through SetDateTime, while plain
            // values go through SetObject.
            SqlTool.SetDistance(sqlCommand, "@CumulativeDist", o.cumulativeDistField);
            SqlTool.SetDateTime(sqlCommand, "@CreateDate", o.createDateField);
            SqlTool.SetObject(sqlCommand, "@SurveyDone", o.surveyDoneField);
            SqlTool.SetObject(sqlCommand, "@HeightType", o.heightTypeField);
            SqlTool.SetDistance(sqlCommand, "@HeightInput", o.heightInputField);
            SqlTool.SetDistance(sqlCommand, "@HeightCenter", o.heightCenterField);
            SqlTool.SetDistance(sqlCommand, "@HeightBuff", o.heightBuffField);
            SqlTool.SetDistance(sqlCommand, "@HeightRef", o.heightRefField);
            SqlTool.SetObject(sqlCommand, "@WidthType", o.widthTypeField);
            SqlTool.SetDistance(sqlCommand, "@Width", o.widthField);
            SqlTool.SetDistance(sqlCommand, "@WidthInput", o.widthInputField);
            SqlTool.SetDistance(sqlCommand, "@WidthBuff", o.widthBuffField);
            // A null nullable enum boxes to a null object, and a set one boxes to its enum value.
            SqlTool.SetObject(sqlCommand, "@WeatherCode", o.weatherCodeField);
            SqlTool.SetObject(sqlCommand, "@WindScale", o.windScaleField);
            SqlTool.SetObject(sqlCommand, "@MachineName", o.machineNameField);
            SqlTool.SetObject(sqlCommand, "@SerialNO", o.serialNOField);
            SqlTool.SetObject(sqlCommand, "@Observer", o.observerField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            // KeyName is handed to every getter alongside the column name.
            xMeasurePntsIDField = SqlTool.GetInt(reader, KeyName, "XMeasurePntsID");
            // Name uses the getter overload without an explicit default, unlike the three nullable
            // strings below, which pass null.
            nameField = SqlTool.GetString(reader, KeyName, "Name");
            cumulativeDistField = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            createDateField = SqlTool.GetDateTime(reader, KeyName, "CreateDate");
            surveyDoneField = SqlTool.GetBool(reader, KeyName, "SurveyDone");
            heightTypeField = SqlTool.GetInt(reader, KeyName, "HeightType");
            heightInputField = SqlTool.GetDistance(reader, KeyName, "HeightInput");
            heightCenterField = SqlTool.GetDistance(reader, KeyName, "HeightCenter");
            heightBuffField = SqlTool.GetDistance(reader, KeyName, "HeightBuff");
            heightRefField = SqlTool.GetDistance(reader, KeyName, "HeightRef");
            widthTypeField = SqlTool.GetInt(reader, KeyName, "WidthType");
            widthField = SqlTool.GetDistance(reader, KeyName, "Width");
            widthInputField = SqlTool.GetDistance(reader, KeyName, "WidthInput");
            widthBuffField = SqlTool.GetDistance(reader, KeyName, "WidthBuff");
            // Casting int? to the nullable enum keeps null as null and accepts any integer, even
            // one that is not a defined member.
            weatherCodeField = (WeatherCode?)SqlTool.GetIntNull(reader, KeyName, "WeatherCode");
            windScaleField = (WindScale?)SqlTool.GetIntNull(reader, KeyName, "WindScale");
            // The explicit null default is used for these nullable columns, matching the
            // constructor's starting value.
            machineNameField = SqlTool.GetString(reader, KeyName, "MachineName", null);
            serialNOField = SqlTool.GetString(reader, KeyName, "SerialNO", null);
            observerField = SqlTool.GetString(reader, KeyName, "Observer", null);
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            // o is the row just inserted, which may differ from this instance.
            var o = TConverter<T, TblXMeasurePnts>(input);
            // The key is written to the field, not through the property, so the insert itself does
            // not raise Modified.
            o.xMeasurePntsIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            // Column definitions are gathered in order; their names, types and nullable flags must
            // agree with the parameter setup and the reader.
            var l = new List<SqlCreate>();
            // The key column is declared as the primary key and is the column that
            // OnSetupLastIndentity fills in after an insert.
            SqlCreate.AddPrimaryKey(ref l, "XMeasurePntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref l, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref l, "CreateDate", SqlTool.DBItemType.DateTime);
            SqlCreate.AddItem(ref l, "SurveyDone", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref l, "HeightType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "HeightInput", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "HeightCenter", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "HeightBuff", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "HeightRef", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "WidthType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "Width", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "WidthInput", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "WidthBuff", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "WeatherCode", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "WindScale", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "MachineName", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref l, "SerialNO", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref l, "Observer", SqlTool.DBItemType.String, true);

            // The statement text is built for the given database type from the table name and the
            // collected columns.
            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
