/*
 * Maps one ComposedPnt table row to an object and back: the properties hold the column values, the
 * static methods hand this table's names to the generic BaseTables operations, and the protected
 * overrides give those operations what they need. A write goes through OnSetupParameters, which
 * declares the typed parameters, and then OnSetupDatas, which copies one row's fields into them. A
 * read goes through OnReadFromDB, and after an insert OnSetupLastIndentity stores the generated
 * key back into the row. The parameter names, the INSERT and UPDATE column lists, the reader
 * column names and the GetCreateTable columns must stay in step, so a new column needs an edit in
 * each of them.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// One composed point of a build form: its code, side, offset from the centre line and height,
    /// and how the segment from the point before it is given (SlopeType).
    /// </summary>
    internal class TblComposedPnt : BaseTables
    {
        /// <summary>
        /// Passed to the base constructor with the key column name, and used by GetCreateTable as
        /// the name of the created table.
        /// </summary>
        public const string KEYNAME = "ComposedPnt";

        #region Fields
        /// <summary>
        /// The constructor, OnReadFromDB and OnSetupLastIndentity write these fields directly,
        /// which bypasses the setters and so leaves Modified untouched.
        /// </summary>
        private int composedPntIDField;
        private int buildFormIDField;
        private string cpCodeField;
        private LocationType locationTypeField;
        private ComponentType? componentTypeField;
        private bool seriesPntField;
        private SlopeType slopeTypeField;
        private bool? existenceField;
        private Distance clOffsetField;
        private Distance hField;
        #endregion

        public TblComposedPnt()
            : base(KEYNAME, "ComposedPntID")
        {
            // Zero means the row has not been stored yet.
            composedPntIDField = 0;
            buildFormIDField = 0;
            cpCodeField = string.Empty;
            locationTypeField = LocationType.Unknown;
            componentTypeField = null;
            // SeriesPnt starts as true, so a new point joins the point before it unless a caller
            // clears it.
            seriesPntField = true;
            slopeTypeField = SlopeType.Center;
            existenceField = null;
            // Both distances start as Distance.DataEmpty, the same starting value TblCoordinate
            // and TblCrossPnt use for distances not yet given.
            clOffsetField = Distance.DataEmpty;
            hField = Distance.DataEmpty;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int ComposedPntID
        {
            get { return composedPntIDField; }
            // Each setter here compares before assigning and raises Modified only on a real
            // change, so assigning the value a row already holds leaves a freshly read row
            // unmodified. This setter is internal, so code outside the assembly cannot change the
            // key.
            internal set { if (composedPntIDField != value) { composedPntIDField = value; Modified = true; } }
        }

        /// <summary>Build form the point belongs to.</summary>
        public int BuildFormID
        {
            get { return buildFormIDField; }
            set { if (buildFormIDField != value) { buildFormIDField = value; Modified = true; } }
        }

        /// <summary>Code of the point.</summary>
        public string CPCode
        {
            get { return cpCodeField; }
            // In C#, != on strings compares their contents, so assigning an equal string from
            // elsewhere does not mark the row.
            set { if (cpCodeField != value) { cpCodeField = value; Modified = true; } }
        }

        /// <summary>Left, centre or right of the centre line.</summary>
        public LocationType LocationType
        {
            get { return locationTypeField; }
            set { if (locationTypeField != value) { locationTypeField = value; Modified = true; } }
        }

        /// <summary>Kind of component the point bounds; null when not given.</summary>
        public ComponentType? ComponentType
        {
            get { return componentTypeField; }
            // For a nullable, null equals null but null differs from any value, so clearing a set
            // ComponentType does mark the row.
            set { if (componentTypeField != value) { componentTypeField = value; Modified = true; } }
        }

        /// <summary>False when the point does not join the point before it.</summary>
        public bool SeriesPnt
        {
            get { return seriesPntField; }
            set { if (seriesPntField != value) { seriesPntField = value; Modified = true; } }
        }

        /// <summary>How the segment from the point before it is given.</summary>
        public SlopeType SlopeType
        {
            get { return slopeTypeField; }
            set { if (slopeTypeField != value) { slopeTypeField = value; Modified = true; } }
        }

        /// <summary>Whether the point exists on site; null when not given.</summary>
        public bool? Existence
        {
            get { return existenceField; }
            set { if (existenceField != value) { existenceField = value; Modified = true; } }
        }

        /// <summary>Offset from the centre line (negative to the left).</summary>
        public Distance CLOffset
        {
            get { return clOffsetField; }
            set { if (clOffsetField != value) { clOffsetField = value; Modified = true; } }
        }

        /// <summary>Height of the point.</summary>
        public Distance H
        {
            get { return hField; }
            set { if (hField != value) { hField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the ComposedPntID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblComposedPnt> list)
        {
            // This instance only carries the table's names into the base call; the rows written
            // come from list, and OnSetupDatas reads each row's own fields.
            var o = new TblComposedPnt();
            var q = "INSERT INTO ComposedPnt (BuildFormID, CPCode, LocationType, ComponentType, SeriesPnt, " +
                "SlopeType, Existence, CLOffset, H) " +
                "VALUES (@BuildFormID, @CPCode, @LocationType, @ComponentType, @SeriesPnt, @SlopeType, " +
                "@Existence, @CLOffset, @H)";
            // Values are bound by parameter name, so the column order in the statement need not
            // follow the order of OnSetupParameters.
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblComposedPnt ReadFromDB(DBConnection dbConnection, int composedPntID)
        {
            var o = new TblComposedPnt();
            return o.ReadFromDB<TblComposedPnt>(dbConnection, composedPntID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblComposedPnt> SearchDB(DBConnection dbConnection)
        {
            var o = new TblComposedPnt();
            return o.SearchDB<TblComposedPnt>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblComposedPnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblComposedPnt();
            // Both conditions are passed on to the base query unchanged.
            return o.SearchDB<TblComposedPnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblComposedPnt();
            return o.Count<TblComposedPnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int composedPntID)
        {
            var o = new TblComposedPnt();
            // Unlike the instance DeleteFromDB, this passes any key on, including 0.
            return o.DeleteFromDB<TblComposedPnt>(dbConnection, composedPntID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblComposedPnt();
            return o.DeleteFromDB<TblComposedPnt>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblComposedPnt();
            return o.GetPrimarykeyList<TblComposedPnt>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every column is rewritten, not only the changed ones. The row is found through
            // @ComposedPntID, which OnSetupParameters declares only when isUpdate is set.
            var q = "UPDATE ComposedPnt SET " +
                "BuildFormID = @BuildFormID, CPCode = @CPCode, LocationType = @LocationType, " +
                "ComponentType = @ComponentType, SeriesPnt = @SeriesPnt, SlopeType = @SlopeType, " +
                "Existence = @Existence, CLOffset = @CLOffset, H = @H " +
                "WHERE ComposedPntID = @ComposedPntID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false before any work. Otherwise the one-element list goes
            // through the same insert as a batch, so this row also gets its key back.
            return dbConnection != null && AddToDB(dbConnection, new List<TblComposedPnt>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of 0 is the constructor's value, so an object never stored sends no DELETE.
            if (dbConnection != null && composedPntIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, composedPntIDField);
                // Modified is raised whatever the delete returned, and composedPntIDField keeps
                // its old value, so calling this again sends the same DELETE.
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // Only the UPDATE names @ComposedPntID, so the INSERT gets no key parameter.
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ComposedPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BuildFormID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CPCode", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LocationType", SqlTool.DBItemType.Int);
            // The trailing true marks ComponentType, Existence and H as nullable, as are their
            // columns in GetCreateTable. CLOffset is declared without it.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ComponentType", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SeriesPnt", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SlopeType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Existence", SqlTool.DBItemType.Bit, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CLOffset", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@H", SqlTool.DBItemType.Double, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter turns the generic input into this class. Fields are read from that row
            // (o), not from this instance, which for the static methods is only a blank helper.
            var o = TConverter<T, TblComposedPnt>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@ComposedPntID", o.composedPntIDField);
            SqlTool.SetObject(sqlCommand, "@BuildFormID", o.buildFormIDField);
            SqlTool.SetObject(sqlCommand, "@CPCode", o.cpCodeField);
            SqlTool.SetObject(sqlCommand, "@LocationType", o.locationTypeField);
            SqlTool.SetObject(sqlCommand, "@ComponentType", o.componentTypeField);
            SqlTool.SetObject(sqlCommand, "@SeriesPnt", o.seriesPntField);
            SqlTool.SetObject(sqlCommand, "@SlopeType", o.slopeTypeField);
            SqlTool.SetObject(sqlCommand, "@Existence", o.existenceField);
            // The two distances go through SetDistance rather than SetObject, the counterpart of
            // SqlTool.GetDistance in OnReadFromDB.
            SqlTool.SetDistance(sqlCommand, "@CLOffset", o.clOffsetField);
            SqlTool.SetDistance(sqlCommand, "@H", o.hField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            // Each value is fetched by its column name.
            composedPntIDField = SqlTool.GetInt(reader, KeyName, "ComposedPntID");
            buildFormIDField = SqlTool.GetInt(reader, KeyName, "BuildFormID");
            cpCodeField = SqlTool.GetString(reader, KeyName, "CPCode");
            // The int casts accept any stored number without checking that it names a member of
            // LocationType or SlopeType, so renumbering those enums changes the meaning of rows
            // already stored.
            locationTypeField = (LocationType)SqlTool.GetInt(reader, KeyName, "LocationType");
            // GetIntNull gives an int?, and the cast to ComponentType? keeps a null column as
            // null.
            componentTypeField = (ComponentType?)SqlTool.GetIntNull(reader, KeyName, "ComponentType");
            seriesPntField = SqlTool.GetBool(reader, KeyName, "SeriesPnt");
            slopeTypeField = (SlopeType)SqlTool.GetInt(reader, KeyName, "SlopeType");
            existenceField = SqlTool.GetBoolNull(reader, KeyName, "Existence");
            clOffsetField = SqlTool.GetDistance(reader, KeyName, "CLOffset");
            hField = SqlTool.GetDistance(reader, KeyName, "H");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblComposedPnt>(input);
            // Writing the field rather than the property stores the new key without raising
            // Modified on the inserted row.
            o.composedPntIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // The column types and nullable flags repeat those in OnSetupParameters, so a change
            // to one must be made in the other.
            SqlCreate.AddPrimaryKey(ref l, "ComposedPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "BuildFormID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "CPCode", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref l, "LocationType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "ComponentType", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "SeriesPnt", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref l, "SlopeType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "Existence", SqlTool.DBItemType.Bit, true);
            SqlCreate.AddItem(ref l, "CLOffset", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref l, "H", SqlTool.DBItemType.Double, true);

            // Links BuildFormID to the BuildForm table; unlike in TblControlPoint, no referenced
            // column is named.
            SqlCreate.AddConstraint(ref l, "BuildFormID", "BuildForm");

            // The SQL strings above spell the table name out, so changing KEYNAME alone would not
            // change them.
            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
