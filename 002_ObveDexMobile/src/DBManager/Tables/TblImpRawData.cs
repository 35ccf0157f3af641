/*
 * Maps one ImpRawData row to a change-tracked object, on the same BaseTables pattern as
 * TblHorizontal: setters raise Modified, OnReadFromDB clears it, and the static methods work
 * through a throwaway instance. Unlike that class, ImpRawID is left out of the INSERT, and
 * OnSetupLastIndentity stores the connection's last identity on the inserted object. So @ImpRawID
 * is declared and bound only for an UPDATE. The five nullable properties line up with the five
 * columns flagged true in the parameter and table setup, and OnReadFromDB reads them with the Null
 * variants of the getters.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one imported raw observation (a measured point read from a design file rather
    /// than observed here): the point (PointID), the station (StationID, 0 for none), the time, the
    /// coordinate (CoordID), and the measurement details the file gave: target type, number of
    /// satellites, RMS and epoch count (each null when not given).
    /// </summary>
    public class TblImpRawData : BaseTables
    {
        public const string KEYNAME = "ImpRawData";

        #region Fields

        /// <summary>
        /// Database-assigned key; 0 until an insert reads the identity back or a read fills it.
        /// </summary>
        private int _ImpRawID;//主キー

        private int _PointID;

        private int _StationID;

        /// <summary>
        /// Starts at DateTime.MinValue and is bound through SetDateTime rather than SetObject.
        /// </summary>
        private DateTime _MsrDate;

        private int? _CoordID;

        private int? _TargetType;

        private int? _NumSatellite;

        private double? _RMS;

        private int? _EpocNum;
        #endregion

        #region Constructors

        /// <summary>
        /// Blank row: key, point and station all 0, MsrDate at DateTime.MinValue and every optional
        /// detail null; the setters leave Modified set.
        /// </summary>
        public TblImpRawData()
            : base(KEYNAME, "ImpRawID")
        {
            ImpRawID = 0;
            PointID = 0;
            StationID = 0;
            MsrDate = DateTime.MinValue;
            CoordID = null;
            TargetType = null;
            NumSatellite = null;
            RMS = null;
            EpocNum = null;
        }
        #endregion

        #region Properties
        public int ImpRawID
        {
            get { return _ImpRawID; }
            // The setter is internal, so code outside the assembly cannot pick the key; it comes
            // from the database after an insert or from a read.
            internal set { _ImpRawID = value; Modified = true; }
        }

        public int PointID
        {
            get { return _PointID; }
            set { _PointID = value; Modified = true; }
        }

        public int StationID
        {
            get { return _StationID; }
            set { _StationID = value; Modified = true; }
        }

        public DateTime MsrDate
        {
            get { return _MsrDate; }
            set { _MsrDate = value; Modified = true; }
        }

        public int? CoordID
        {
            get { return _CoordID; }
            set { _CoordID = value; Modified = true; }
        }

        public int? TargetType
        {
            get { return _TargetType; }
            set { _TargetType = value; Modified = true; }
        }

        public int? NumSatellite
        {
            get { return _NumSatellite; }
            set { _NumSatellite = value; Modified = true; }
        }

        public double? RMS
        {
            get { return _RMS; }
            set { _RMS = value; Modified = true; }
        }

        public int? EpocNum
        {
            get { return _EpocNum; }
            set { _EpocNum = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// Inserts each row of list; ImpRawID is absent from both column lists, so the database
        /// assigns it and OnSetupLastIndentity copies it onto the row object.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblImpRawData> list)
        {
            var table = new TblImpRawData();
            var sql = "INSERT INTO ImpRawData (PointID, StationID, MsrDate, CoordID, TargetType, NumSatellite, RMS, EpocNum) " +
                "VALUES (@PointID, @StationID, @MsrDate, @CoordID, @TargetType, @NumSatellite, @RMS, @EpocNum)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Loads one row by its ImpRawID through a throwaway instance.
        /// </summary>
        public static TblImpRawData ReadFromDB(DBConnection dbConnection, int impRawID)
        {
            var table = new TblImpRawData();
            return table.ReadFromDB<TblImpRawData>(dbConnection, impRawID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblImpRawData> SearchDB(DBConnection dbConnection)
        {
            var table = new TblImpRawData();
            return table.SearchDB<TblImpRawData>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblImpRawData> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblImpRawData();
            return table.SearchDB<TblImpRawData>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblImpRawData();
            return table.Count<TblImpRawData>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int impRawID)
        {
            var table = new TblImpRawData();
            return table.DeleteFromDB<TblImpRawData>(dbConnection, impRawID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblImpRawData();
            return table.DeleteFromDB<TblImpRawData>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns false on a null connection; otherwise this row goes in as a one-item list, and
        /// ImpRawID is set through OnSetupLastIndentity.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblImpRawData>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Rewrites every column but the key from this object; the WHERE needs @ImpRawID, which
            // OnSetupParameters and OnSetupDatas add only when isUpdate is true.
            var sql = "UPDATE ImpRawData SET PointID = @PointID, StationID = @StationID, MsrDate = @MsrDate, CoordID = @CoordID, TargetType = @TargetType, NumSatellite = @NumSatellite, RMS = @RMS, EpocNum = @EpocNum " +
                "WHERE ImpRawID = @ImpRawID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // ImpRawID 0 marks a row that was never stored, so no delete is tried; after a delete,
            // Modified is raised whatever the result.
            if (dbConnection != null && ImpRawID > 0)
            {
                bool result = DeleteFromDB(dbConnection, ImpRawID);
                Modified = true;
                return result;
            }
            return false;
        }

        /// <summary>
        /// Declares the key only for an UPDATE, since the INSERT leaves it to the database; the
        /// five optional columns pass true.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ImpRawID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrDate", SqlTool.DBItemType.DateTime);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TargetType", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@NumSatellite", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RMS", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EpocNum", SqlTool.DBItemType.Int, true);
        }

        /// <summary>
        /// Binds one row's values after converting input to TblImpRawData; a null in a nullable
        /// property is handed to SetObject as it is, and MsrDate goes through SetDateTime.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblImpRawData>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@ImpRawID", item.ImpRawID);
            SqlTool.SetObject(sqlCommand, "@PointID", item.PointID);
            SqlTool.SetObject(sqlCommand, "@StationID", item.StationID);
            SqlTool.SetDateTime(sqlCommand, "@MsrDate", item.MsrDate);
            SqlTool.SetObject(sqlCommand, "@CoordID", item.CoordID);
            SqlTool.SetObject(sqlCommand, "@TargetType", item.TargetType);
            SqlTool.SetObject(sqlCommand, "@NumSatellite", item.NumSatellite);
            SqlTool.SetObject(sqlCommand, "@RMS", item.RMS);
            SqlTool.SetObject(sqlCommand, "@EpocNum", item.EpocNum);
        }

        /// <summary>
        /// Fills every column from the current reader row, using the Null getters for the five
        /// optional columns so an absent value can come back as null; Modified is cleared last
        /// because each setter raised it.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            ImpRawID = SqlTool.GetInt(reader, KeyName, "ImpRawID");
            PointID = SqlTool.GetInt(reader, KeyName, "PointID");
            StationID = SqlTool.GetInt(reader, KeyName, "StationID");
            MsrDate = SqlTool.GetDateTime(reader, KeyName, "MsrDate");
            CoordID = SqlTool.GetIntNull(reader, KeyName, "CoordID");
            TargetType = SqlTool.GetIntNull(reader, KeyName, "TargetType");
            NumSatellite = SqlTool.GetIntNull(reader, KeyName, "NumSatellite");
            RMS = SqlTool.GetDoubleNull(reader, KeyName, "RMS");
            EpocNum = SqlTool.GetIntNull(reader, KeyName, "EpocNum");
            Modified = false;
        }

        /// <summary>
        /// The connection's last generated identity becomes the inserted row's ImpRawID, so the
        /// object can later be updated or deleted by key.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblImpRawData>(input);
            item.ImpRawID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Builds the CREATE TABLE text. ImpRawID uses the default key form, unlike the explicit
        /// false in TblHorizontal, which fits an INSERT that leaves the key out.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "ImpRawID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PointID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StationID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "MsrDate", SqlTool.DBItemType.DateTime);
            SqlCreate.AddItem(ref items, "CoordID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "TargetType", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "NumSatellite", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "RMS", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "EpocNum", SqlTool.DBItemType.Int, true);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "PointID", "PointNameControl");
            SqlCreate.AddConstraint(ref items, "CoordID", "Coordinate");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
