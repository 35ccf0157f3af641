/*
 * Maps rows of the XSection table, one cross section per row, to objects and back. The table has
 * thirteen data columns plus the key. The static methods create a throwaway instance so BaseTables
 * knows the table and key column, and pass SQL with named placeholders. OnSetupParameters declares
 * the placeholders with their types and nullability, and OnSetupDatas fills them from the row
 * being written. CumulativeDist goes through the SetDistance and GetDistance helpers into a Double
 * column. OnReadFromDB reloads all fields, and OnSetupLastIndentity stores the assigned key after
 * insert. Every setter raises Modified only on an actual change. GetCreateTable builds the schema,
 * including references to XSections and to XSectionRefPnt.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// One cross section of a section set (XSectionsID) at a cumulative distance. A section whose
    /// shape changes there (XSectChg) carries a second name, control flag, direction angle and
    /// target point for the part after the change; Attributes holds the export flags
    /// (0x40000000: written to the job XML).
    /// </summary>
    internal class TblXSection : BaseTables
    {
        /// <summary>
        /// Passed with "XSectionID" to the base constructor; the static methods rely on this
        /// pairing to reach the right table.
        /// </summary>
        public const string KEYNAME = "XSection";

        #region Fields
        private int xSectionIDField;
        private int xSectionsIDField;
        private string xSectionNameField;
        private string xSectionName2Field;
        /// <summary>
        /// The field has a Distance type, yet it is stored as a Double column through SetDistance
        /// and GetDistance.
        /// </summary>
        private Distance cumulativeDistField;
        /// <summary>
        /// The plain flags are non-nullable bools, while the matching second-part values
        /// (XSectChg2, ControlSect2) are nullable ints. Each pair therefore has different types in
        /// the fields, the parameters and the schema.
        /// </summary>
        private bool xSectChgField;
        private int? xSectChg2Field;
        private bool controlSectField;
        private int? controlSect2Field;
        /// <summary>
        /// This field and DirectionAngle2 are nullable doubles, stored in nullable Double columns.
        /// </summary>
        private double? directionAngleField;
        private double? directionAngle2Field;
        private int? targetPntIDField;
        private int? targetPntID2Field;
        /// <summary>
        /// Attributes is a plain int holding bit flags. 0x40000000 is bit 30, the highest bit below
        /// the sign bit. Attributes of 0x40000001 has that bit set, because 0x40000001 &amp;
        /// 0x40000000 gives 0x40000000, which is nonzero.
        /// </summary>
        private int attributesField;
        #endregion

        public TblXSection()
            : base(KEYNAME, "XSectionID")
        {
            // Zero means the row has not been stored yet.
            xSectionIDField = 0;
            xSectionsIDField = 0;
            xSectionNameField = null;
            xSectionName2Field = null;
            // The cumulative distance starts as Distance.DataEmpty rather than a number.
            cumulativeDistField = Distance.DataEmpty;
            xSectChgField = false;
            xSectChg2Field = null;
            controlSectField = false;
            controlSect2Field = null;
            directionAngleField = null;
            directionAngle2Field = null;
            // The target point IDs start as null, so an unsaved section refers to no
            // XSectionRefPnt row.
            targetPntIDField = null;
            targetPntID2Field = null;
            attributesField = 0;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XSectionID
        {
            get { return xSectionIDField; }
            internal set { if (xSectionIDField != value) { xSectionIDField = value; Modified = true; } }
        }

        /// <summary>Section set (XSections) the section belongs to.</summary>
        public int XSectionsID
        {
            get { return xSectionsIDField; }
            set { if (xSectionsIDField != value) { xSectionsIDField = value; Modified = true; } }
        }

        /// <summary>Name of the section (of the part before a change).</summary>
        public string XSectionName
        {
            get { return xSectionNameField; }
            set { if (xSectionNameField != value) { xSectionNameField = value; Modified = true; } }
        }

        /// <summary>Name of the part after a change.</summary>
        public string XSectionName2
        {
            get { return xSectionName2Field; }
            set { if (xSectionName2Field != value) { xSectionName2Field = value; Modified = true; } }
        }

        /// <summary>Cumulative distance of the section along the alignment.</summary>
        public Distance CumulativeDist
        {
            get { return cumulativeDistField; }
            // Whether a change is detected depends on the != operator of Distance.
            set { if (cumulativeDistField != value) { cumulativeDistField = value; Modified = true; } }
        }

        /// <summary>True when the shape changes at this section.</summary>
        public bool XSectChg
        {
            get { return xSectChgField; }
            set { if (xSectChgField != value) { xSectChgField = value; Modified = true; } }
        }

        /// <summary>Kind of change of the first section (1: none, 2: before and after parts).</summary>
        public int? XSectChg2
        {
            // Lifted int? comparison: assigning null over null is not a change, while changing 1
            // to 2 sets Modified.
            get { return xSectChg2Field; }
            set { if (xSectChg2Field != value) { xSectChg2Field = value; Modified = true; } }
        }

        /// <summary>True for a control section.</summary>
        public bool ControlSect
        {
            get { return controlSectField; }
            set { if (controlSectField != value) { controlSectField = value; Modified = true; } }
        }

        /// <summary>Control flags of the part after a change (0x02: control section).</summary>
        public int? ControlSect2
        {
            get { return controlSect2Field; }
            set { if (controlSect2Field != value) { controlSect2Field = value; Modified = true; } }
        }

        /// <summary>Direction angle of the section line; null for square to the alignment.</summary>
        public double? DirectionAngle
        {
            get { return directionAngleField; }
            // Double comparison is exact, so 1.0 changed to 1.0000001 counts as a change. Because
            // NaN never equals itself, assigning NaN always sets Modified.
            set { if (directionAngleField != value) { directionAngleField = value; Modified = true; } }
        }

        /// <summary>Direction angle of the part after a change.</summary>
        public double? DirectionAngle2
        {
            get { return directionAngle2Field; }
            set { if (directionAngle2Field != value) { directionAngle2Field = value; Modified = true; } }
        }

        /// <summary>Reference point (XSectionRefPnt) the section line aims at.</summary>
        public int? TargetPntID
        {
            get { return targetPntIDField; }
            set { if (targetPntIDField != value) { targetPntIDField = value; Modified = true; } }
        }

        /// <summary>Reference point the part after a change aims at.</summary>
        public int? TargetPntID2
        {
            get { return targetPntID2Field; }
            set { if (targetPntID2Field != value) { targetPntID2Field = value; Modified = true; } }
        }

        /// <summary>Attribute bits of the section.</summary>
        public int Attributes
        {
            get { return attributesField; }
            // The whole word is compared, so changing any one flag bit, such as adding 0x40000000,
            // marks the row Modified.
            set { if (attributesField != value) { attributesField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XSectionID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXSection> list)
        {
            var o = new TblXSection();
            // The thirteen columns and thirteen placeholders pair by position, and the key column
            // is left out. Adding a column means extending this list, the UPDATE text, both
            // parameter methods, OnReadFromDB and GetCreateTable together.
            var q = "INSERT INTO XSection (XSectionsID, XSectionName, XSectionName2, CumulativeDist, XSectChg, " +
                "XSectChg2, ControlSect, ControlSect2, DirectionAngle, DirectionAngle2, TargetPntID, " +
                "TargetPntID2, Attributes) " +
                "VALUES (@XSectionsID, @XSectionName, @XSectionName2, @CumulativeDist, @XSectChg, " +
                "@XSectChg2, @ControlSect, @ControlSect2, @DirectionAngle, @DirectionAngle2, @TargetPntID, " +
                "@TargetPntID2, @Attributes)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXSection ReadFromDB(DBConnection dbConnection, int xSectionID)
        {
            var o = new TblXSection();
            return o.ReadFromDB<TblXSection>(dbConnection, xSectionID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXSection> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXSection();
            // A null condition returns all sections across every section set; callers wanting one
            // set pass a condition through the other overload.
            return o.SearchDB<TblXSection>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXSection> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXSection();
            return o.SearchDB<TblXSection>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXSection();
            return o.Count<TblXSection>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xSectionID)
        {
            var o = new TblXSection();
            return o.DeleteFromDB<TblXSection>(dbConnection, xSectionID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXSection();
            return o.DeleteFromDB<TblXSection>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXSection();
            return o.GetPrimarykeyList<TblXSection>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // All thirteen data columns are written on every update, whatever changed. The row is
            // chosen by XSectionID through the placeholder that is added only on isUpdate.
            var q = "UPDATE XSection SET " +
                "XSectionsID = @XSectionsID, XSectionName = @XSectionName, " +
                "XSectionName2 = @XSectionName2, CumulativeDist = @CumulativeDist, " +
                "XSectChg = @XSectChg, XSectChg2 = @XSectChg2, ControlSect = @ControlSect, " +
                "ControlSect2 = @ControlSect2, DirectionAngle = @DirectionAngle, " +
                "DirectionAngle2 = @DirectionAngle2, TargetPntID = @TargetPntID, " +
                "TargetPntID2 = @TargetPntID2, Attributes = @Attributes " +
                "WHERE XSectionID = @XSectionID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false at once; otherwise the one-item list routes this
            // object through the static insert so its key is filled in.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXSection>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && xSectionIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xSectionIDField);
                // Modified is set after the attempt, whether or not it succeeded, and the key
                // field still holds the deleted key.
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
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionsID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionName", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionName2", SqlTool.DBItemType.String, true);
            // CumulativeDist is declared as Double even though the field is a Distance;
            // SetDistance in OnSetupDatas performs the conversion.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            // The non-nullable flags use Bit, while their second-part counterparts use nullable
            // Int.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectChg", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectChg2", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ControlSect", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ControlSect2", SqlTool.DBItemType.Int, true);
            // The true argument marks the parameter as accepting null, matching the double? fields
            // and the nullable columns.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DirectionAngle", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DirectionAngle2", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetPntID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetPntID2", SqlTool.DBItemType.Int, true);
            // Attributes is not nullable, so an unset section writes 0 rather than NULL.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Attributes", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values come from input, which in the static paths is a list row rather than this
            // throwaway instance.
            var o = TConverter<T, TblXSection>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XSectionID", o.xSectionIDField);
            SqlTool.SetObject(sqlCommand, "@XSectionsID", o.xSectionsIDField);
            SqlTool.SetObject(sqlCommand, "@XSectionName", o.xSectionNameField);
            SqlTool.SetObject(sqlCommand, "@XSectionName2", o.xSectionName2Field);
            // Unlike the other columns, CumulativeDist goes through SetDistance instead of
            // SetObject, because its field is a Distance.
            SqlTool.SetDistance(sqlCommand, "@CumulativeDist", o.cumulativeDistField);
            SqlTool.SetObject(sqlCommand, "@XSectChg", o.xSectChgField);
            SqlTool.SetObject(sqlCommand, "@XSectChg2", o.xSectChg2Field);
            SqlTool.SetObject(sqlCommand, "@ControlSect", o.controlSectField);
            SqlTool.SetObject(sqlCommand, "@ControlSect2", o.controlSect2Field);
            SqlTool.SetObject(sqlCommand, "@DirectionAngle", o.directionAngleField);
            SqlTool.SetObject(sqlCommand, "@DirectionAngle2", o.directionAngle2Field);
            SqlTool.SetObject(sqlCommand, "@TargetPntID", o.targetPntIDField);
            SqlTool.SetObject(sqlCommand, "@TargetPntID2", o.targetPntID2Field);
            SqlTool.SetObject(sqlCommand, "@Attributes", o.attributesField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            xSectionIDField = SqlTool.GetInt(reader, KeyName, "XSectionID");
            xSectionsIDField = SqlTool.GetInt(reader, KeyName, "XSectionsID");
            // The names are read with an extra null argument, in line with their nullable columns
            // and the null initial values.
            xSectionNameField = SqlTool.GetString(reader, KeyName, "XSectionName", null);
            xSectionName2Field = SqlTool.GetString(reader, KeyName, "XSectionName2", null);
            // GetDistance rebuilds the Distance from the Double column that SetDistance wrote.
            cumulativeDistField = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            xSectChgField = SqlTool.GetBool(reader, KeyName, "XSectChg");
            xSectChg2Field = SqlTool.GetIntNull(reader, KeyName, "XSectChg2");
            controlSectField = SqlTool.GetBool(reader, KeyName, "ControlSect");
            controlSect2Field = SqlTool.GetIntNull(reader, KeyName, "ControlSect2");
            directionAngleField = SqlTool.GetDoubleNull(reader, KeyName, "DirectionAngle");
            directionAngle2Field = SqlTool.GetDoubleNull(reader, KeyName, "DirectionAngle2");
            targetPntIDField = SqlTool.GetIntNull(reader, KeyName, "TargetPntID");
            targetPntID2Field = SqlTool.GetIntNull(reader, KeyName, "TargetPntID2");
            attributesField = SqlTool.GetInt(reader, KeyName, "Attributes");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXSection>(input);
            // The key is stored in the field without going through the internal setter, so an
            // insert does not leave the row marked Modified.
            o.xSectionIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // Column types and nullability here must match OnSetupParameters: the names, the
            // second-part values, the angles and the target points are nullable, and the rest are
            // required.
            SqlCreate.AddPrimaryKey(ref l, "XSectionID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "XSectionsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "XSectionName", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref l, "XSectionName2", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref l, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref l, "XSectChg", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref l, "XSectChg2", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "ControlSect", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref l, "ControlSect2", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "DirectionAngle", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "DirectionAngle2", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref l, "TargetPntID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "TargetPntID2", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref l, "Attributes", SqlTool.DBItemType.Int);

            // XSectionsID ties each section to its section set in XSections.
            SqlCreate.AddConstraint(ref l, "XSectionsID", "XSections");
            // The third argument names XSectionRefPntID as the referenced column, which differs
            // from the local names TargetPntID and TargetPntID2. Both target columns point at the
            // same table.
            SqlCreate.AddConstraint(ref l, "TargetPntID", "XSectionRefPnt", "XSectionRefPntID");
            SqlCreate.AddConstraint(ref l, "TargetPntID2", "XSectionRefPnt", "XSectionRefPntID");

            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
