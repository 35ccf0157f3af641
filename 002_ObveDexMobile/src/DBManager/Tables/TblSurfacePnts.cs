/*
 * Maps one row of SurfacePnts, which stores a point as its DefinitionID, its ID and a Coordinate
 * split into the N, E and Z columns. The static methods build a throwaway instance to reach the
 * inherited BaseTables helpers. Those helpers use OnSetupParameters and OnSetupDatas to bind
 * values, OnReadFromDB to rebuild the Coordinate from the three columns, and OnSetupLastIndentity
 * to store the key the database generated. PntsID is left out of the INSERT and bound only for
 * UPDATE.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblSurfacePnts : BaseTables
    {
        /// <summary>
        /// Primary key; it stays 0 until an insert or a read fills it.
        /// </summary>
        private int _PntsID;

        /// <summary>
        /// Reference into the SurfaceDefinition table, per the constraint declared in
        /// GetCreateTable.
        /// </summary>
        private int _DefinitionID;

        private int _ID;

        /// <summary>
        /// Held in memory as one Coordinate but stored as three separate columns.
        /// </summary>
        private Coordinate _Coord;

        /// <summary>
        /// The setter is internal, so only this assembly can change the key. As with every setter
        /// here, Modified is set only when the value actually changes.
        /// </summary>
        public int PntsID
        {
            get
            {
                return this._PntsID;
            }
            internal set
            {
                if (this._PntsID != value)
                {
                    this._PntsID = value;
                    this.Modified = true;
                }
            }
        }

        public int DefinitionID
        {
            get
            {
                return this._DefinitionID;
            }
            internal set
            {
                if (this._DefinitionID != value)
                {
                    this._DefinitionID = value;
                    this.Modified = true;
                }
            }
        }

        public int ID
        {
            get
            {
                return this._ID;
            }
            internal set
            {
                if (this._ID != value)
                {
                    this._ID = value;
                    this.Modified = true;
                }
            }
        }

        public Coordinate Coord
        {
            get
            {
                return this._Coord;
            }
            set
            {
                if (this._Coord != value)
                {
                    this._Coord = value;
                    this.Modified = true;
                }
            }
        }

        public TblSurfacePnts()
            : base("SurfacePnts", "PntsID")
        {
            this._PntsID = 0;
        }

        public static bool AddToDB(DBConnection dbConnection, List<TblSurfacePnts> list)
        {
            TblSurfacePnts tblSurfacePnts = new TblSurfacePnts();
            // PntsID is omitted so the database assigns it, and OnSetupLastIndentity then copies
            // it back into the instance.
            string commandText = "INSERT INTO SurfacePnts (DefinitionID, ID, N, E, Z) VALUES (@DefinitionID, @ID, @N, @E, @Z)";
            return tblSurfacePnts.AddToDB(dbConnection, list, commandText);
        }

        public static TblSurfacePnts ReadFromDB(DBConnection dbConnection, int subPitchID)
        {
            TblSurfacePnts tblSurfacePnts = new TblSurfacePnts();
            return tblSurfacePnts.ReadFromDB<TblSurfacePnts>(dbConnection, subPitchID);
        }

        public static List<TblSurfacePnts> SearchDB(DBConnection dbConnection)
        {
            TblSurfacePnts tblSurfacePnts = new TblSurfacePnts();
            return tblSurfacePnts.SearchDB<TblSurfacePnts>(dbConnection, null, tblSurfacePnts.GetOrderCommandUp());
        }

        public static List<TblSurfacePnts> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            TblSurfacePnts tblSurfacePnts = new TblSurfacePnts();
            return tblSurfacePnts.SearchDB<TblSurfacePnts>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            TblSurfacePnts tblSurfacePnts = new TblSurfacePnts();
            return tblSurfacePnts.Count<TblSurfacePnts>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int subPitchID)
        {
            TblSurfacePnts tblSurfacePnts = new TblSurfacePnts();
            return tblSurfacePnts.DeleteFromDB<TblSurfacePnts>(dbConnection, subPitchID);
        }

        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            TblSurfacePnts tblSurfacePnts = new TblSurfacePnts();
            return tblSurfacePnts.DeleteFromDB<TblSurfacePnts>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            TblSurfacePnts tblSurfacePnts = new TblSurfacePnts();
            return tblSurfacePnts.GetPrimarykeyList<TblSurfacePnts>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            string commandText = "UPDATE SurfacePnts SET DefinitionID = @DefinitionID, ID = @ID, N = @N, E = @E, Z = @Z WHERE PntsID = @PntsID";
            return UpdateToDB(dbConnection, commandText);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false. Otherwise the row is inserted as a one-item list,
            // so the generated key lands in this instance.
            if (dbConnection != null)
            {
                List<TblSurfacePnts> list = new List<TblSurfacePnts>(1);
                list.Add(this);
                return TblSurfacePnts.AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Only a stored row, with PntsID above 0, is deleted. Modified is set to true after
            // the delete whatever it returned.
            if (dbConnection != null && this._PntsID > 0)
            {
                bool result = TblSurfacePnts.DeleteFromDB(dbConnection, this._PntsID);
                base.Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate)
        {
            // @PntsID is declared only for UPDATE, matching its WHERE clause; the INSERT has no
            // such parameter.
            if (isUpdate)
            {
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PntsID", SqlTool.DBItemType.Int);
            }
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DefinitionID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@N", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@E", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z", SqlTool.DBItemType.Double);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate, T input)
        {
            TblSurfacePnts tblSurfacePnts = base.TConverter<T, TblSurfacePnts>(input);
            if (isUpdate)
            {
                SqlTool.SetObject(sqlCommand, "@PntsID", tblSurfacePnts._PntsID);
            }
            SqlTool.SetObject(sqlCommand, "@DefinitionID", tblSurfacePnts._DefinitionID);
            SqlTool.SetObject(sqlCommand, "@ID", tblSurfacePnts._ID);
            // The Coordinate is split into its three values. For example, a point at (1000.5,
            // 2000.25, 12.0) binds @N = 1000.5, @E = 2000.25 and @Z = 12.0.
            SqlTool.SetObject(sqlCommand, "@N", tblSurfacePnts._Coord.N);
            SqlTool.SetObject(sqlCommand, "@E", tblSurfacePnts._Coord.E);
            SqlTool.SetObject(sqlCommand, "@Z", tblSurfacePnts._Coord.Z);
        }

        internal override void OnReadFromDB(System.Data.Common.DbDataReader reader)
        {
            // Modified is cleared and the fields are set directly, so loading a row does not mark
            // it as changed.
            base.Modified = false;
            this._PntsID = SqlTool.GetInt(reader, base.KeyName, "PntsID");
            this._DefinitionID = SqlTool.GetInt(reader, base.KeyName, "DefinitionID");
            this._ID = SqlTool.GetInt(reader, base.KeyName, "ID");
            double n = (double)SqlTool.GetDistance(reader, base.KeyName, "N");
            double e = (double)SqlTool.GetDistance(reader, base.KeyName, "E");
            double z = (double)SqlTool.GetDistance(reader, base.KeyName, "Z");
            // A new Coordinate is built from the three column values on every read.
            this._Coord = new Coordinate(n, e, z);
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            TblSurfacePnts tblSurfacePnts = base.TConverter<T, TblSurfacePnts>(input);
            // Stores the generated key in the instance that was just inserted, replacing its
            // initial 0.
            tblSurfacePnts._PntsID = BaseTables.GetLastIndentity(dbConnection);
        }

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref list, "PntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "DefinitionID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "ID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "N", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "E", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref list, "Z", SqlTool.DBItemType.Double);
            // Declares DefinitionID as a reference into the SurfaceDefinition table.
            SqlCreate.AddConstraint(ref list, "DefinitionID", "SurfaceDefinition");
            return SqlCreate.GetCreateTable("SurfacePnts", list);
        }
    }
}
