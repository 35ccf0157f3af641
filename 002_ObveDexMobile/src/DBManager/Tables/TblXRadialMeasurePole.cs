/*
 * Maps one row of XRadialMeasurePole, a pole point under one XRadialMeasurePnt point, to an object
 * that tracks its own changes, and wraps the BaseTables helpers for insert, read, search, count,
 * update and delete. Besides its parent key, a row holds two optional observation keys and four
 * Distance values: the width and height offsets, CLLength and Height. Static wrappers build a
 * fresh instance to reach the inherited instance helpers, while the overridden hooks declare and
 * fill the SQL parameters, load a row and store the key the database assigned. The INSERT, the
 * UPDATE, both parameter hooks, OnReadFromDB and GetCreateTable list the seven data columns in the
 * same order and must be kept in step.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Pole point of a radial cross-section survey, offset from its measured point
    /// (XRadialMeasurePntID), with its distance from the centre line and its height.
    /// </summary>
    internal class TblXRadialMeasurePole : BaseTables
    {
        public const string KEYNAME = "XRadialMeasurePole";

        #region Fields
        private int xRadialMeasurePoleIDField;
        private int xRadialMeasurePntIDField;
        private int? tsRawIDField;
        private int? gpsRawIDField;
        private Distance offsetWField;
        private Distance offsetHField;
        private Distance clLengthField;
        private Distance heightField;
        #endregion

        public TblXRadialMeasurePole()
            : base(KEYNAME, "XRadialMeasurePoleID")
        {
            // Zero means the row has not been stored yet.
            xRadialMeasurePoleIDField = 0;
            // The parent key starts at 0 and is written as it stands by the insert, so it has to
            // be set to a stored XRadialMeasurePnt key first.
            xRadialMeasurePntIDField = 0;
            // The two observation keys start as null, not 0, and are handled as nullable all the
            // way through: flagged parameters, flagged columns and GetIntNull on reading.
            tsRawIDField = null;
            gpsRawIDField = null;
            // All four distances start as Distance.DataEmpty.
            offsetWField = Distance.DataEmpty;
            offsetHField = Distance.DataEmpty;
            clLengthField = Distance.DataEmpty;
            heightField = Distance.DataEmpty;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XRadialMeasurePoleID
        {
            get { return xRadialMeasurePoleIDField; }
            // Outside the assembly the key can only be read.
            internal set { if (xRadialMeasurePoleIDField != value) { xRadialMeasurePoleIDField = value; Modified = true; } }
        }

        /// <summary>Measured point the pole belongs to.</summary>
        public int XRadialMeasurePntID
        {
            get { return xRadialMeasurePntIDField; }
            // Setters raise Modified only on a real change: after reading a row with
            // XRadialMeasurePntID 8, assigning 8 leaves Modified false, assigning 9 sets it true.
            set { if (xRadialMeasurePntIDField != value) { xRadialMeasurePntIDField = value; Modified = true; } }
        }

        /// <summary>Total-station observation stored for the pole.</summary>
        public int? TSRawID
        {
            get { return tsRawIDField; }
            // Comparison uses lifted int? semantics: null to 7 and 7 to null both count as
            // changes, null to null does not.
            set { if (tsRawIDField != value) { tsRawIDField = value; Modified = true; } }
        }

        /// <summary>GNSS observation stored for the pole.</summary>
        public int? GPSRawID
        {
            get { return gpsRawIDField; }
            set { if (gpsRawIDField != value) { gpsRawIDField = value; Modified = true; } }
        }

        /// <summary>Width offset (negative to the left).</summary>
        public Distance OffsetW
        {
            get { return offsetWField; }
            // Distance values are compared with the Distance type's own != operator, so what
            // counts as a change is decided there.
            set { if (offsetWField != value) { offsetWField = value; Modified = true; } }
        }

        /// <summary>Height offset.</summary>
        public Distance OffsetH
        {
            get { return offsetHField; }
            set { if (offsetHField != value) { offsetHField = value; Modified = true; } }
        }

        /// <summary>Distance of the pole from the centre line.</summary>
        public Distance CLLength
        {
            get { return clLengthField; }
            // Held the same way as the offsets, but its column and parameter carry the extra true
            // flag that OffsetW and OffsetH lack.
            set { if (clLengthField != value) { clLengthField = value; Modified = true; } }
        }

        /// <summary>Height of the pole.</summary>
        public Distance Height
        {
            get { return heightField; }
            set { if (heightField != value) { heightField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XRadialMeasurePoleID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXRadialMeasurePole> list)
        {
            var o = new TblXRadialMeasurePole();
            // The key column is absent from the INSERT, so the parameter hooks only add
            // @XRadialMeasurePoleID when isUpdate is true.
            var q = "INSERT INTO XRadialMeasurePole (XRadialMeasurePntID, TSRawID, GPSRawID, OffsetW, OffsetH, " +
                "CLLength, Height) " +
                "VALUES (@XRadialMeasurePntID, @TSRawID, @GPSRawID, @OffsetW, @OffsetH, @CLLength, @Height)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXRadialMeasurePole ReadFromDB(DBConnection dbConnection, int xRadialMeasurePoleID)
        {
            var o = new TblXRadialMeasurePole();
            // Loads the row with this key through OnReadFromDB; what comes back when no row
            // matches is left to the base helper.
            return o.ReadFromDB<TblXRadialMeasurePole>(dbConnection, xRadialMeasurePoleID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXRadialMeasurePole> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXRadialMeasurePole();
            return o.SearchDB<TblXRadialMeasurePole>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXRadialMeasurePole> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXRadialMeasurePole();
            // Both condition strings go to the base helper unchanged, so they must use this
            // table's column names.
            return o.SearchDB<TblXRadialMeasurePole>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXRadialMeasurePole();
            // Takes the same kind of condition as SearchDB but gives only the number of matching
            // rows.
            return o.Count<TblXRadialMeasurePole>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xRadialMeasurePoleID)
        {
            var o = new TblXRadialMeasurePole();
            // Deletes by key alone, with no key check and no change to any object's Modified flag.
            return o.DeleteFromDB<TblXRadialMeasurePole>(dbConnection, xRadialMeasurePoleID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXRadialMeasurePole();
            // A condition on XRadialMeasurePntID removes every pole of one measured point in one
            // call.
            return o.DeleteFromDB<TblXRadialMeasurePole>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXRadialMeasurePole();
            // Returns only the keys of matching rows, largest first when desc is true.
            return o.GetPrimarykeyList<TblXRadialMeasurePole>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // All seven data columns, nullable ones included, are rewritten from the object
            // whether or not Modified is set, and the row is found by its key alone.
            var q = "UPDATE XRadialMeasurePole SET " +
                "XRadialMeasurePntID = @XRadialMeasurePntID, TSRawID = @TSRawID, " +
                "GPSRawID = @GPSRawID, OffsetW = @OffsetW, OffsetH = @OffsetH, " +
                "CLLength = @CLLength, Height = @Height " +
                "WHERE XRadialMeasurePoleID = @XRadialMeasurePoleID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false before any work; otherwise the object runs through the
            // list insert as a list of one.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXRadialMeasurePole>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && xRadialMeasurePoleIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xRadialMeasurePoleIDField);
                // Modified is set whether or not the delete succeeded, and the field still holds
                // the deleted key afterwards.
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XRadialMeasurePoleID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XRadialMeasurePntID", SqlTool.DBItemType.Int);
            // The trailing true on both observation keys matches the same flag on those columns in
            // GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
            // The offsets are declared without the true flag, while CLLength and Height below
            // carry it, exactly as in GetCreateTable; the two places must agree.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@OffsetW", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@OffsetH", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CLLength", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Height", SqlTool.DBItemType.Double, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values come from the converted input row, not from this instance, because the static
            // AddToDB runs a whole list through one fresh instance.
            var o = TConverter<T, TblXRadialMeasurePole>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XRadialMeasurePoleID", o.xRadialMeasurePoleIDField);
            SqlTool.SetObject(sqlCommand, "@XRadialMeasurePntID", o.xRadialMeasurePntIDField);
            // The int? values go to SetObject as they are, so what a null becomes in the command
            // is up to SqlTool.
            SqlTool.SetObject(sqlCommand, "@TSRawID", o.tsRawIDField);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", o.gpsRawIDField);
            // All four distances go through SetDistance, so turning a Distance, including
            // DataEmpty, into a column value is left to SqlTool.
            SqlTool.SetDistance(sqlCommand, "@OffsetW", o.offsetWField);
            SqlTool.SetDistance(sqlCommand, "@OffsetH", o.offsetHField);
            SqlTool.SetDistance(sqlCommand, "@CLLength", o.clLengthField);
            SqlTool.SetDistance(sqlCommand, "@Height", o.heightField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            xRadialMeasurePoleIDField = SqlTool.GetInt(reader, KeyName, "XRadialMeasurePoleID");
            xRadialMeasurePntIDField = SqlTool.GetInt(reader, KeyName, "XRadialMeasurePntID");
            // GetIntNull rather than GetInt, because these two columns are the nullable ones and
            // their fields are int?.
            tsRawIDField = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            gpsRawIDField = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
            // GetDistance is used for all four distance columns, whether or not the column carries
            // the nullable flag.
            offsetWField = SqlTool.GetDistance(reader, KeyName, "OffsetW");
            offsetHField = SqlTool.GetDistance(reader, KeyName, "OffsetH");
            clLengthField = SqlTool.GetDistance(reader, KeyName, "CLLength");
            heightField = SqlTool.GetDistance(reader, KeyName, "Height");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXRadialMeasurePole>(input);
            // The field is written directly, not through the key setter, so receiving a key does
            // not set Modified.
            o.xRadialMeasurePoleIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // Column types must match OnSetupParameters: Int for the three keys, Double for the
            // four distances.
            SqlCreate.AddPrimaryKey(ref l, "XRadialMeasurePoleID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "XRadialMeasurePntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "TSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "GPSRawID", SqlTool.DBItemType.Int, true);
            // The offsets have no true flag, while CLLength and Height do, as in
            // OnSetupParameters.
            SqlCreate.AddItem(ref l, "OffsetW", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref l, "OffsetH", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref l, "CLLength", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "Height", SqlTool.DBItemType.Double, true);

            // Target tables are named as plain strings; XRadialMeasurePnt is the KEYNAME of
            // TblXRadialMeasurePnt, so a rename there must be copied here.
            SqlCreate.AddConstraint(ref l, "XRadialMeasurePntID", "XRadialMeasurePnt");
            SqlCreate.AddConstraint(ref l, "TSRawID", "TSRawData");
            SqlCreate.AddConstraint(ref l, "GPSRawID", "GPSRawData");

            // KEYNAME here is also the table name written into the INSERT and UPDATE strings
            // above.
            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
