/*
 * Maps a row of SurfaceMeasurePnt: a measuring date, a theoretical height, a measured height and a
 * HeightDiff value, stored under a SurfaceID. Unlike the other surface tables, the key is supplied
 * by the caller. The INSERT writes @SurfaceMeasurePntID, OnSetupLastIndentity is empty, and
 * GetCreateTable ties the key to CoordID of the Coordinate table. The static methods build a
 * throwaway instance to reach the inherited BaseTables helpers, which use the overrides below to
 * declare parameters, fill them and load rows.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblSurfaceMeasurePnt : BaseTables
    {
        /// <summary>
        /// Primary key. It must be set by the caller before an insert, because the INSERT includes
        /// it and no generated key is read back.
        /// </summary>
        private int _SurfaceMeasurePntIDField;

        /// <summary>
        /// Stored in the SurfaceID column; GetCreateTable declares no constraint on it.
        /// </summary>
        private int _SurfaceIDField;

        /// <summary>
        /// Measuring date; it is DateTime.MinValue until it is set or read.
        /// </summary>
        private DateTime _msrDateField;

        private double _heightTheoryField;

        private double _heightMeasuredField;

        /// <summary>
        /// Kept exactly as given; nothing here derives it from HeightTheory and HeightMeasured.
        /// </summary>
        private double _heightDiffField;

        /// <summary>
        /// This key setter is public, unlike the key setters of the other surface tables, which
        /// lets callers supply the key that the INSERT needs.
        /// </summary>
        public int SurfaceMeasurePntID
        {
            get
            {
                return this._SurfaceMeasurePntIDField;
            }
            set
            {
                if (this._SurfaceMeasurePntIDField != value)
                {
                    this._SurfaceMeasurePntIDField = value;
                    this.Modified = true;
                }
            }
        }

        public int SurfaceID
        {
            get
            {
                return this._SurfaceIDField;
            }
            set
            {
                if (this._SurfaceIDField != value)
                {
                    this._SurfaceIDField = value;
                    this.Modified = true;
                }
            }
        }

        public DateTime MsrDate
        {
            get
            {
                return this._msrDateField;
            }
            set
            {
                if (this._msrDateField != value)
                {
                    this._msrDateField = value;
                    this.Modified = true;
                }
            }
        }

        public double HeightTheory
        {
            get
            {
                return this._heightTheoryField;
            }
            set
            {
                // Double != means that assigning NaN over NaN still sets Modified, because NaN
                // never equals itself.
                if (this._heightTheoryField != value)
                {
                    this._heightTheoryField = value;
                    this.Modified = true;
                }
            }
        }

        public double HeightMeasured
        {
            get
            {
                return this._heightMeasuredField;
            }
            set
            {
                if (this._heightMeasuredField != value)
                {
                    this._heightMeasuredField = value;
                    this.Modified = true;
                }
            }
        }

        public double HeightDiff
        {
            get
            {
                return this._heightDiffField;
            }
            set
            {
                if (this._heightDiffField != value)
                {
                    this._heightDiffField = value;
                    this.Modified = true;
                }
            }
        }

        public TblSurfaceMeasurePnt()
            : base("SurfaceMeasurePnt", "SurfaceMeasurePntID")
        {
            this._SurfaceMeasurePntIDField = 0;
            this._SurfaceIDField = 0;
            // default(DateTime) is DateTime.MinValue, which is also the value a never-set MsrDate
            // is saved as.
            this._msrDateField = default(DateTime);
        }

        public static bool AddToDB(DBConnection dbConnection, List<TblSurfaceMeasurePnt> list)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new TblSurfaceMeasurePnt();
            // The key column is part of this INSERT, so a row whose SurfaceMeasurePntID is still 0
            // is saved with key 0.
            string commandText = "INSERT INTO SurfaceMeasurePnt (SurfaceMeasurePntID, SurfaceID, MsrDate, HeightTheory, HeightMeasured, HeightDiff) VALUES (@SurfaceMeasurePntID, @SurfaceID, @MsrDate, @HeightTheory, @HeightMeasured, @HeightDiff)";
            return tblSurfaceMeasurePnt.AddToDB(dbConnection, list, commandText);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                // Wraps this row in a one-item list for the static insert; a null connection
                // yields false without running any SQL.
                List<TblSurfaceMeasurePnt> list = new List<TblSurfaceMeasurePnt>(1);
                list.Add(this);
                return TblSurfaceMeasurePnt.AddToDB(dbConnection, list);
            }
            return false;
        }

        public static TblSurfaceMeasurePnt ReadFromDB(DBConnection dbConnection, int surfaceMeasurePntID)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new TblSurfaceMeasurePnt();
            return tblSurfaceMeasurePnt.ReadFromDB<TblSurfaceMeasurePnt>(dbConnection, surfaceMeasurePntID);
        }

        public static List<TblSurfaceMeasurePnt> SearchDB(DBConnection dbConnection)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new TblSurfaceMeasurePnt();
            return tblSurfaceMeasurePnt.SearchDB<TblSurfaceMeasurePnt>(dbConnection, null, tblSurfaceMeasurePnt.GetOrderCommandUp());
        }

        public static List<TblSurfaceMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new TblSurfaceMeasurePnt();
            return tblSurfaceMeasurePnt.SearchDB<TblSurfaceMeasurePnt>(dbConnection, searchCondition, orderCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new TblSurfaceMeasurePnt();
            return tblSurfaceMeasurePnt.GetPrimarykeyList<TblSurfaceMeasurePnt>(dbConnection, searchCondition, desc);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new TblSurfaceMeasurePnt();
            return tblSurfaceMeasurePnt.Count<TblSurfaceMeasurePnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int surfaceMeasurePntID)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new TblSurfaceMeasurePnt();
            return tblSurfaceMeasurePnt.DeleteFromDB<TblSurfaceMeasurePnt>(dbConnection, surfaceMeasurePntID);
        }

        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new TblSurfaceMeasurePnt();
            return tblSurfaceMeasurePnt.DeleteFromDB<TblSurfaceMeasurePnt>(dbConnection, searchCondition);
        }

        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Rows with a key of 0 or less are not deleted and return false. A delete that does
            // run marks Modified as true regardless of its result.
            if (dbConnection != null && this._SurfaceMeasurePntIDField > 0)
            {
                bool result = TblSurfaceMeasurePnt.DeleteFromDB(dbConnection, this._SurfaceMeasurePntIDField);
                base.Modified = true;
                return result;
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            string commandText = "UPDATE SurfaceMeasurePnt SET SurfaceID = @SurfaceID, MsrDate = @MsrDate, HeightTheory = @HeightTheory, HeightMeasured = @HeightMeasured, HeightDiff = @HeightDiff WHERE SurfaceMeasurePntID = @SurfaceMeasurePntID";
            return UpdateToDB(dbConnection, commandText);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate)
        {
            // No isUpdate branch is needed: both the INSERT and the UPDATE text use all six
            // parameters, with the key appearing either in the VALUES list or in the WHERE clause.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurfaceMeasurePntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurfaceID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrDate", SqlTool.DBItemType.DateTime);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightTheory", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightMeasured", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HeightDiff", SqlTool.DBItemType.Double);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate, T input)
        {
            TblSurfaceMeasurePnt tblSurfaceMeasurePnt = base.TConverter<T, TblSurfaceMeasurePnt>(input);
            // The key is bound for inserts as well as updates, matching the unconditional
            // declaration in OnSetupParameters.
            SqlTool.SetObject(sqlCommand, "@SurfaceMeasurePntID", tblSurfaceMeasurePnt._SurfaceMeasurePntIDField);
            SqlTool.SetObject(sqlCommand, "@SurfaceID", tblSurfaceMeasurePnt._SurfaceIDField);
            // The date goes through SetDateTime rather than SetObject, unlike the other values.
            SqlTool.SetDateTime(sqlCommand, "@MsrDate", tblSurfaceMeasurePnt._msrDateField);
            SqlTool.SetObject(sqlCommand, "@HeightTheory", tblSurfaceMeasurePnt._heightTheoryField);
            SqlTool.SetObject(sqlCommand, "@HeightMeasured", tblSurfaceMeasurePnt._heightMeasuredField);
            SqlTool.SetObject(sqlCommand, "@HeightDiff", tblSurfaceMeasurePnt._heightDiffField);
        }

        internal override void OnReadFromDB(System.Data.Common.DbDataReader reader)
        {
            // Clearing Modified first and assigning the fields directly keeps a just-read row
            // unmodified.
            base.Modified = false;
            this._SurfaceMeasurePntIDField = SqlTool.GetInt(reader, base.KeyName, "SurfaceMeasurePntID");
            this._SurfaceIDField = SqlTool.GetInt(reader, base.KeyName, "SurfaceID");
            this._msrDateField = SqlTool.GetDateTime(reader, base.KeyName, "MsrDate");
            // The result of GetDistance is cast to double for each of the three height columns.
            this._heightTheoryField = (double)SqlTool.GetDistance(reader, base.KeyName, "HeightTheory");
            this._heightMeasuredField = (double)SqlTool.GetDistance(reader, base.KeyName, "HeightMeasured");
            this._heightDiffField = (double)SqlTool.GetDistance(reader, base.KeyName, "HeightDiff");
        }

        /// <summary>
        /// Left empty because the key was supplied in the INSERT, so there is no generated identity
        /// to copy back.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
        }

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            // The primary key is added with false as an extra argument, which the other surface
            // tables do not pass.
            SqlCreate.AddPrimaryKey(ref list, "SurfaceMeasurePntID", SqlTool.DBItemType.Int, false);
            SqlCreate.AddItem(ref list, "SurfaceID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "MsrDate", SqlTool.DBItemType.DateTime);
            SqlCreate.AddItem(ref list, "HeightTheory", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "HeightMeasured", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "HeightDiff", SqlTool.DBItemType.Double);
            // Names CoordID in the Coordinate table as the column that SurfaceMeasurePntID refers
            // to.
            SqlCreate.AddConstraint(ref list, "SurfaceMeasurePntID", "Coordinate", "CoordID");
            return SqlCreate.GetCreateTable("SurfaceMeasurePnt", list);
        }
    }
}
