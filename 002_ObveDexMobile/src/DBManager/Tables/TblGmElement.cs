/*
 * Maps the GmElement table onto a row object, one geometry element of a horizontal alignment per
 * row, holding typed Distance and Angle values. Writes run one of two SQL texts whose placeholders
 * OnSetupParameters declares and OnSetupDatas fills, with the key parameter added only for UPDATE;
 * Distance and Angle values pass through SqlTool conversion helpers on the way in and out.
 * OnReadFromDB rebuilds the nullable IP key and direction and clears the change flag. The static
 * methods each build a throwaway instance so the inherited helpers get this table's name and key,
 * and GetCreateTable produces the CREATE TABLE text with links to Horizontal, ElementPnt and PI.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one geometry element of a horizontal alignment: a line, curve or clothoid from
    /// the start element point to the end one, with its optional IP, turning direction, radii R1/R2,
    /// clothoid parameter A, length (written to XML only when LengthExport is set) and the cumulative
    /// distance and tangent angle at its start.
    /// </summary>
    public class TblGmElement : BaseTables
    {
        /// <summary>
        /// Table name for the base constructor and GetCreateTable; it must match the table named in
        /// the INSERT and UPDATE texts.
        /// </summary>
        public const string KEYNAME = "GmElement";

        #region Fields

        /// <summary>
        /// Database-assigned key; 0 until stored, and the instance DeleteFromDB then does nothing.
        /// </summary>
        private int _GmElementID;//主キー

        /// <summary>
        /// Alignment that owns this element, linked to the Horizontal table in GetCreateTable.
        /// </summary>
        private int _HorizontalID;

        private string _ElementName;

        /// <summary>
        /// Start and end both refer to ElementPnt rows by ElementPntID, as the constraints in
        /// GetCreateTable declare.
        /// </summary>
        private int _StartPntID;

        private int _EndPntID;

        /// <summary>
        /// Null when the element has no IP; the column is created nullable, written as null and
        /// read back through GetIntNull.
        /// </summary>
        private int? _PI_ID;

        /// <summary>
        /// Kept as its integer value and cast back when read, so renumbering LineElementType
        /// members would change the meaning of rows already stored.
        /// </summary>
        private LineElementType _LineType;

        private string _LineName;

        /// <summary>
        /// Nullable enum: null goes to the database as a null Int and comes back as null.
        /// </summary>
        private DirectionType? _Direction;

        /// <summary>
        /// R1, R2, A and Length start as Distance.DataEmpty and are written through
        /// SqlTool.SetDistance into nullable Double columns.
        /// </summary>
        private Distance _R1;

        private Distance _R2;

        private Distance _A;

        private Distance _Length;

        private bool _LengthExport;

        /// <summary>
        /// Unlike the other Distance values, this one is declared as a non-nullable Double in both
        /// OnSetupParameters and GetCreateTable.
        /// </summary>
        private Distance _CumulativeDist;

        /// <summary>
        /// Written with SetAngle and read with GetAngle, stored in a nullable Double column.
        /// </summary>
        private Angle _TangentAngle;
        #endregion

        #region Constructors

        /// <summary>
        /// Each default goes through a setter, so a new element starts with Modified set; it starts
        /// as a straight line with no IP and no direction, and every Distance and Angle value is
        /// empty.
        /// </summary>
        public TblGmElement()
            : base(KEYNAME, "GmElementID")
        {
            GmElementID = 0;
            HorizontalID = 0;
            ElementName = string.Empty;
            StartPntID = 0;
            EndPntID = 0;
            PI_ID = null;
            LineType = LineElementType.StraightLine;
            LineName = string.Empty;
            Direction = null;
            R1 = Distance.DataEmpty;
            R2 = Distance.DataEmpty;
            A = Distance.DataEmpty;
            Length = Distance.DataEmpty;
            LengthExport = false;
            CumulativeDist = Distance.DataEmpty;
            TangentAngle = Angle.DataEmpty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The internal setter keeps key assignment in this assembly, where OnReadFromDB and
        /// OnSetupLastIndentity use it.
        /// </summary>
        public int GmElementID
        {
            get { return _GmElementID; }
            internal set { _GmElementID = value; Modified = true; }
        }

        public int HorizontalID
        {
            get { return _HorizontalID; }
            set { _HorizontalID = value; Modified = true; }
        }

        public string ElementName
        {
            get { return _ElementName; }
            set { _ElementName = value; Modified = true; }
        }

        public int StartPntID
        {
            get { return _StartPntID; }
            set { _StartPntID = value; Modified = true; }
        }

        public int EndPntID
        {
            get { return _EndPntID; }
            set { _EndPntID = value; Modified = true; }
        }

        public int? PI_ID
        {
            get { return _PI_ID; }
            set { _PI_ID = value; Modified = true; }
        }

        public LineElementType LineType
        {
            get { return _LineType; }
            set { _LineType = value; Modified = true; }
        }

        public string LineName
        {
            get { return _LineName; }
            set { _LineName = value; Modified = true; }
        }

        public DirectionType? Direction
        {
            get { return _Direction; }
            set { _Direction = value; Modified = true; }
        }

        public Distance R1
        {
            get { return _R1; }
            set { _R1 = value; Modified = true; }
        }

        public Distance R2
        {
            get { return _R2; }
            set { _R2 = value; Modified = true; }
        }

        public Distance A
        {
            get { return _A; }
            set { _A = value; Modified = true; }
        }

        public Distance Length
        {
            get { return _Length; }
            set { _Length = value; Modified = true; }
        }

        public bool LengthExport
        {
            get { return _LengthExport; }
            set { _LengthExport = value; Modified = true; }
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
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblGmElement> list)
        {
            var table = new TblGmElement();
            // All 15 non-key columns are inserted, and the database assigns the key, which
            // OnSetupLastIndentity copies back onto each item.
            var sql = "INSERT INTO GmElement (HorizontalID, ElementName, StartPntID, EndPntID, PI_ID, LineType, LineName, Direction, R1, R2, A, Length, LengthExport, CumulativeDist, TangentAngle) VALUES (@HorizontalID, @ElementName, @StartPntID, @EndPntID, @PI_ID, @LineType, @LineName, @Direction, @R1, @R2, @A, @Length, @LengthExport, @CumulativeDist, @TangentAngle)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the GmElementID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // Returns false on a null connection before any database call; otherwise inserts this
            // row as a one-item list through the batch method.
            return dbConnection != null && AddToDB(dbConnection, new List<TblGmElement>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Rewrites all 15 columns from the current properties, so the values an element keeps
            // from its constructor overwrite the stored ones; the key placeholder exists only when
            // OnSetupParameters runs with isUpdate true.
            var sql = "UPDATE GmElement SET HorizontalID = @HorizontalID, ElementName = @ElementName, StartPntID = @StartPntID, EndPntID = @EndPntID, PI_ID = @PI_ID, LineType = @LineType, LineName = @LineName, Direction = @Direction, R1 = @R1, R2 = @R2, A = @A, Length = @Length, LengthExport = @LengthExport, CumulativeDist = @CumulativeDist, TangentAngle = @TangentAngle WHERE GmElementID = @GmElementID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _GmElementID > 0)
            {
                // The static delete by key does the work; Modified is set afterwards whatever the
                // result, and _GmElementID keeps its old value.
                bool ret = DeleteFromDB(dbConnection, _GmElementID);
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblGmElement ReadFromDB(DBConnection dbConnection, int gmElementID)
        {
            var table = new TblGmElement();
            return table.ReadFromDB<TblGmElement>(dbConnection, gmElementID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblGmElement> SearchDB(DBConnection dbConnection)
        {
            var table = new TblGmElement();
            // GetOrderCommandUp gives ascending key order, and the null condition selects all
            // rows.
            return table.SearchDB<TblGmElement>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblGmElement> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblGmElement();
            return table.SearchDB<TblGmElement>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblGmElement();
            return table.Count<TblGmElement>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int gmElementID)
        {
            var table = new TblGmElement();
            return table.DeleteFromDB<TblGmElement>(dbConnection, gmElementID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblGmElement();
            return table.DeleteFromDB<TblGmElement>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblGmElement();
            // desc selects descending key order instead of ascending.
            return table.GetPrimarykeyList<TblGmElement>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// The nullable flag is passed for PI_ID, LineName, Direction, R1, R2, A, Length and
        /// TangentAngle, the same columns GetCreateTable declares nullable; CumulativeDist and
        /// LengthExport are required.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GmElementID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ElementName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StartPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EndPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PI_ID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LineType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LineName", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Direction", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@R1", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@R2", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@A", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Length", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LengthExport", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TangentAngle", SqlTool.DBItemType.Double, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter gives the generic input as this row type, so the command can be refilled
            // for each item of a batch.
            var item = TConverter<T, TblGmElement>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@GmElementID", item.GmElementID);
            SqlTool.SetObject(sqlCommand, "@HorizontalID", item.HorizontalID);
            SqlTool.SetObject(sqlCommand, "@ElementName", item.ElementName);
            SqlTool.SetObject(sqlCommand, "@StartPntID", item.StartPntID);
            SqlTool.SetObject(sqlCommand, "@EndPntID", item.EndPntID);
            // PI_ID and Direction are nullable types, so a null is handed to SetObject as is.
            SqlTool.SetObject(sqlCommand, "@PI_ID", item.PI_ID);
            SqlTool.SetObject(sqlCommand, "@LineType", item.LineType);
            SqlTool.SetObject(sqlCommand, "@LineName", item.LineName);
            SqlTool.SetObject(sqlCommand, "@Direction", item.Direction);
            // Distance values go through SetDistance and the tangent angle through SetAngle, so
            // their conversion to the stored Double happens inside SqlTool.
            SqlTool.SetDistance(sqlCommand, "@R1", item.R1);
            SqlTool.SetDistance(sqlCommand, "@R2", item.R2);
            SqlTool.SetDistance(sqlCommand, "@A", item.A);
            SqlTool.SetDistance(sqlCommand, "@Length", item.Length);
            SqlTool.SetObject(sqlCommand, "@LengthExport", item.LengthExport);
            SqlTool.SetObject(sqlCommand, "@CumulativeDist", item.CumulativeDist);
            SqlTool.SetAngle(sqlCommand, "@TangentAngle", item.TangentAngle);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            GmElementID = SqlTool.GetInt(reader, KeyName, "GmElementID");
            HorizontalID = SqlTool.GetInt(reader, KeyName, "HorizontalID");
            ElementName = SqlTool.GetString(reader, KeyName, "ElementName");
            StartPntID = SqlTool.GetInt(reader, KeyName, "StartPntID");
            EndPntID = SqlTool.GetInt(reader, KeyName, "EndPntID");
            // GetIntNull keeps a stored null as null instead of turning it into a number.
            PI_ID = SqlTool.GetIntNull(reader, KeyName, "PI_ID");
            LineType = (LineElementType)SqlTool.GetInt(reader, KeyName, "LineType");
            LineName = SqlTool.GetString(reader, KeyName, "LineName");
            // The int? result is cast straight to DirectionType?: null stays null, and a stored 2
            // becomes (DirectionType?)2 whether or not a member has that value.
            Direction = (DirectionType?)SqlTool.GetIntNull(reader, KeyName, "Direction");
            // GetDistance and GetAngle turn the stored numbers back into Distance and Angle
            // values, mirroring SetDistance and SetAngle.
            R1 = SqlTool.GetDistance(reader, KeyName, "R1");
            R2 = SqlTool.GetDistance(reader, KeyName, "R2");
            A = SqlTool.GetDistance(reader, KeyName, "A");
            Length = SqlTool.GetDistance(reader, KeyName, "Length");
            LengthExport = SqlTool.GetBool(reader, KeyName, "LengthExport");
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            TangentAngle = SqlTool.GetAngle(reader, KeyName, "TangentAngle");
            // Cleared last, because every setter above sets Modified while the row is loaded.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblGmElement>(input);
            // The key from GetLastIndentity becomes the GmElementID of the element just inserted.
            item.GmElementID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Column order, types and nullable flags match OnSetupParameters; a new column has to be
        /// added here, in both SQL texts, in both setup methods and in OnReadFromDB.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "GmElementID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "HorizontalID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "ElementName", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "StartPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "EndPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PI_ID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "LineType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "LineName", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "Direction", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "R1", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "R2", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "A", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Length", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "LengthExport", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "TangentAngle", SqlTool.DBItemType.Double, true);

            // Both end points are element points of the alignment; the IP is optional.
            SqlCreate.AddConstraint(ref items, "HorizontalID", "Horizontal");
            // The third argument names ElementPntID as the column referred to in ElementPnt.
            SqlCreate.AddConstraint(ref items, "StartPntID", "ElementPnt", "ElementPntID");
            SqlCreate.AddConstraint(ref items, "EndPntID", "ElementPnt", "ElementPntID");
            SqlCreate.AddConstraint(ref items, "PI_ID", "PI");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
