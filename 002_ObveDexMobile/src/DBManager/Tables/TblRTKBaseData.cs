/*
 * Maps one RTKBaseData row to an object and back, using the same pattern as the other table
 * classes here. Static methods run the shared BaseTables routines through a throwaway instance,
 * and instance methods add, update or delete this row. Distances and angles are carried as
 * Distance and Angle values that start as DataEmpty. They pass through dedicated SqlTool setters
 * and getters, and their columns are nullable. OnSetupParameters, OnSetupDatas, OnReadFromDB,
 * GetCreateTable and both SQL strings each list the same 21 data columns, plus the RTKBaseID key
 * where it applies, so all six must change together.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one RTK base station setup, referred to by GPSRawData.RTKBaseID: the base point
    /// name, the receiver ("name,serial") and antenna with its heights, the receiver limits (elevation
    /// mask, minimum satellites, L5), the base position (latitude, longitude, ellipsoidal height), the
    /// geoid model and geoid height, the plane coordinate system number with the local and plane
    /// coordinates, and the time it was set up.
    /// </summary>
    public class TblRTKBaseData : BaseTables
    {
        /// <summary>
        /// Table name handed to the base constructor and to GetCreateTable; the INSERT and UPDATE
        /// strings repeat it literally.
        /// </summary>
        public const string KEYNAME = "RTKBaseData";

        #region Fields

        /// <summary>
        /// Stays 0 until the row is read or inserted; the instance DeleteFromDB refuses to act
        /// while it is 0.
        /// </summary>
        private int _RTKBaseID;//主キー

        private string _PointName;

        private string _ReceiverName;

        /// <summary>
        /// Stored as a plain Int column; GetCreateTable declares no constraint on it.
        /// </summary>
        private int _AntennaID;

        private Distance _AntennaHeight;

        private Distance _AntennaTotalHeight;

        /// <summary>
        /// Stored as a non-nullable Int, so 0 is both the constructor default and an ordinary
        /// stored value; the column has no NULL state.
        /// </summary>
        private int _ElevationMask;

        private int _MinSVs;

        private bool _EnableL5;

        private Angle _Latitude;

        private Angle _Longitude;

        private Distance _WgsHgt;

        private string _GeoidName;

        private Distance _GeoidH;

        private int _No;

        private Distance _LocalX;

        private Distance _LocalY;

        private Distance _LocalZ;

        private Distance _X;

        private Distance _Y;

        private Distance _Z;

        /// <summary>
        /// The column is not nullable, so an unset time is held as DateTime.MinValue, the
        /// constructor default.
        /// </summary>
        private DateTime _MsrDate;
        #endregion

        #region Constructors

        /// <summary>
        /// Every value goes through its setter, so a new row starts with Modified true. Distances
        /// and angles start as DataEmpty, and GeoidName starts null to match its nullable column.
        /// The other strings start empty because their columns take no NULL, and MsrDate starts at
        /// DateTime.MinValue.
        /// </summary>
        public TblRTKBaseData()
            : base(KEYNAME, "RTKBaseID")
        {
            RTKBaseID = 0;
            PointName = string.Empty;
            ReceiverName = string.Empty;
            AntennaID = 0;
            AntennaHeight = Distance.DataEmpty;
            AntennaTotalHeight = Distance.DataEmpty;
            ElevationMask = 0;
            MinSVs = 0;
            EnableL5 = false;
            Latitude = Angle.DataEmpty;
            Longitude = Angle.DataEmpty;
            WgsHgt = Distance.DataEmpty;
            GeoidName = null;
            GeoidH = Distance.DataEmpty;
            No = 0;
            LocalX = Distance.DataEmpty;
            LocalY = Distance.DataEmpty;
            LocalZ = Distance.DataEmpty;
            X = Distance.DataEmpty;
            Y = Distance.DataEmpty;
            Z = Distance.DataEmpty;
            MsrDate = DateTime.MinValue;
        }
        #endregion

        #region Properties
        public int RTKBaseID
        {
            get { return _RTKBaseID; }
            // The setter is internal, so code outside this assembly cannot assign the key; here it
            // is set by OnReadFromDB and OnSetupLastIndentity.
            internal set { _RTKBaseID = value; Modified = true; }
        }

        public string PointName
        {
            get { return _PointName; }
            set { _PointName = value; Modified = true; }
        }

        public string ReceiverName
        {
            get { return _ReceiverName; }
            set { _ReceiverName = value; Modified = true; }
        }

        public int AntennaID
        {
            get { return _AntennaID; }
            set { _AntennaID = value; Modified = true; }
        }

        public Distance AntennaHeight
        {
            get { return _AntennaHeight; }
            set { _AntennaHeight = value; Modified = true; }
        }

        public Distance AntennaTotalHeight
        {
            get { return _AntennaTotalHeight; }
            set { _AntennaTotalHeight = value; Modified = true; }
        }

        public int ElevationMask
        {
            get { return _ElevationMask; }
            set { _ElevationMask = value; Modified = true; }
        }

        public int MinSVs
        {
            get { return _MinSVs; }
            set { _MinSVs = value; Modified = true; }
        }

        public bool EnableL5
        {
            get { return _EnableL5; }
            set { _EnableL5 = value; Modified = true; }
        }

        public Angle Latitude
        {
            get { return _Latitude; }
            set { _Latitude = value; Modified = true; }
        }

        public Angle Longitude
        {
            get { return _Longitude; }
            set { _Longitude = value; Modified = true; }
        }

        public Distance WgsHgt
        {
            get { return _WgsHgt; }
            set { _WgsHgt = value; Modified = true; }
        }

        public string GeoidName
        {
            get { return _GeoidName; }
            set { _GeoidName = value; Modified = true; }
        }

        public Distance GeoidH
        {
            get { return _GeoidH; }
            set { _GeoidH = value; Modified = true; }
        }

        public int No
        {
            get { return _No; }
            set { _No = value; Modified = true; }
        }

        public Distance LocalX
        {
            get { return _LocalX; }
            set { _LocalX = value; Modified = true; }
        }

        public Distance LocalY
        {
            get { return _LocalY; }
            set { _LocalY = value; Modified = true; }
        }

        public Distance LocalZ
        {
            get { return _LocalZ; }
            set { _LocalZ = value; Modified = true; }
        }

        public Distance X
        {
            get { return _X; }
            set { _X = value; Modified = true; }
        }

        public Distance Y
        {
            get { return _Y; }
            set { _Y = value; Modified = true; }
        }

        public Distance Z
        {
            get { return _Z; }
            set { _Z = value; Modified = true; }
        }

        public DateTime MsrDate
        {
            get { return _MsrDate; }
            set { _MsrDate = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblRTKBaseData> list)
        {
            var table = new TblRTKBaseData();
            // Lists 21 columns. RTKBaseID is omitted so that the database generates it, and
            // OnSetupLastIndentity stores that value on the item. Each column here needs a
            // matching placeholder in VALUES and a parameter declared in OnSetupParameters.
            var sql = "INSERT INTO RTKBaseData (PointName, ReceiverName, AntennaID, AntennaHeight, AntennaTotalHeight, ElevationMask, MinSVs, EnableL5, Latitude, Longitude, WgsHgt, GeoidName, GeoidH, No, LocalX, LocalY, LocalZ, X, Y, Z, MsrDate) " +
                "VALUES (@PointName, @ReceiverName, @AntennaID, @AntennaHeight, @AntennaTotalHeight, @ElevationMask, @MinSVs, @EnableL5, @Latitude, @Longitude, @WgsHgt, @GeoidName, @GeoidH, @No, @LocalX, @LocalY, @LocalZ, @X, @Y, @Z, @MsrDate)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblRTKBaseData ReadFromDB(DBConnection dbConnection, int rTKBaseID)
        {
            var table = new TblRTKBaseData();
            return table.ReadFromDB<TblRTKBaseData>(dbConnection, rTKBaseID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblRTKBaseData> SearchDB(DBConnection dbConnection)
        {
            var table = new TblRTKBaseData();
            return table.SearchDB<TblRTKBaseData>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblRTKBaseData> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblRTKBaseData();
            return table.SearchDB<TblRTKBaseData>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblRTKBaseData();
            return table.Count<TblRTKBaseData>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int rTKBaseID)
        {
            var table = new TblRTKBaseData();
            return table.DeleteFromDB<TblRTKBaseData>(dbConnection, rTKBaseID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblRTKBaseData();
            return table.DeleteFromDB<TblRTKBaseData>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblRTKBaseData>(1);
                list.Add(this);
                // Wraps this row in a one-element list so that it follows the batch insert path; a
                // null connection returns false without touching the database.
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Rewrites all 21 data columns, unchanged ones included; RTKBaseID appears only in
            // WHERE, so the key itself is never altered.
            var sql = "UPDATE RTKBaseData SET PointName = @PointName, ReceiverName = @ReceiverName, AntennaID = @AntennaID, AntennaHeight = @AntennaHeight, AntennaTotalHeight = @AntennaTotalHeight, ElevationMask = @ElevationMask, MinSVs = @MinSVs, EnableL5 = @EnableL5, Latitude = @Latitude, Longitude = @Longitude, WgsHgt = @WgsHgt, GeoidName = @GeoidName, GeoidH = @GeoidH, No = @No, LocalX = @LocalX, LocalY = @LocalY, LocalZ = @LocalZ, X = @X, Y = @Y, Z = @Z, MsrDate = @MsrDate " +
                "WHERE RTKBaseID = @RTKBaseID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && RTKBaseID > 0)
            {
                bool result = DeleteFromDB(dbConnection, RTKBaseID);
                // Modified is set whatever the delete returned, and RTKBaseID keeps its old value,
                // so the object still carries the removed key.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @RTKBaseID is declared only for updates, because only the UPDATE text contains that
            // placeholder.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RTKBaseID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ReceiverName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AntennaID", SqlTool.DBItemType.Int);
            // The true flag marks a parameter as nullable. It is set on every Distance and Angle
            // parameter and on GeoidName, the same columns that GetCreateTable makes nullable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AntennaHeight", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AntennaTotalHeight", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ElevationMask", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MinSVs", SqlTool.DBItemType.Int);
            // EnableL5 is a Bit here, in the table definition, and in the GetBool call that reads
            // it back.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@EnableL5", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Latitude", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Longitude", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WgsHgt", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GeoidName", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GeoidH", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@No", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LocalX", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LocalY", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@LocalZ", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@X", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Y", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrDate", SqlTool.DBItemType.DateTime);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblRTKBaseData>(input);
            // The key is bound only for updates, mirroring OnSetupParameters; every parameter name
            // used here matches one declared there.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@RTKBaseID", item.RTKBaseID);
            SqlTool.SetObject(sqlCommand, "@PointName", item.PointName);
            SqlTool.SetObject(sqlCommand, "@ReceiverName", item.ReceiverName);
            SqlTool.SetObject(sqlCommand, "@AntennaID", item.AntennaID);
            // Distance values use SetDistance instead of SetObject, so SqlTool decides how a
            // Distance, DataEmpty included, becomes a column value.
            SqlTool.SetDistance(sqlCommand, "@AntennaHeight", item.AntennaHeight);
            SqlTool.SetDistance(sqlCommand, "@AntennaTotalHeight", item.AntennaTotalHeight);
            SqlTool.SetObject(sqlCommand, "@ElevationMask", item.ElevationMask);
            SqlTool.SetObject(sqlCommand, "@MinSVs", item.MinSVs);
            SqlTool.SetObject(sqlCommand, "@EnableL5", item.EnableL5);
            // Angles go through SetAngle for the same reason, and GetAngle reads them back.
            SqlTool.SetAngle(sqlCommand, "@Latitude", item.Latitude);
            SqlTool.SetAngle(sqlCommand, "@Longitude", item.Longitude);
            SqlTool.SetDistance(sqlCommand, "@WgsHgt", item.WgsHgt);
            SqlTool.SetObject(sqlCommand, "@GeoidName", item.GeoidName);
            SqlTool.SetDistance(sqlCommand, "@GeoidH", item.GeoidH);
            SqlTool.SetObject(sqlCommand, "@No", item.No);
            SqlTool.SetDistance(sqlCommand, "@LocalX", item.LocalX);
            SqlTool.SetDistance(sqlCommand, "@LocalY", item.LocalY);
            SqlTool.SetDistance(sqlCommand, "@LocalZ", item.LocalZ);
            SqlTool.SetDistance(sqlCommand, "@X", item.X);
            SqlTool.SetDistance(sqlCommand, "@Y", item.Y);
            SqlTool.SetDistance(sqlCommand, "@Z", item.Z);
            // MsrDate goes through SetDateTime rather than SetObject, and GetDateTime reads it
            // back.
            SqlTool.SetDateTime(sqlCommand, "@MsrDate", item.MsrDate);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            RTKBaseID = SqlTool.GetInt(reader, KeyName, "RTKBaseID");
            PointName = SqlTool.GetString(reader, KeyName, "PointName");
            ReceiverName = SqlTool.GetString(reader, KeyName, "ReceiverName");
            AntennaID = SqlTool.GetInt(reader, KeyName, "AntennaID");
            AntennaHeight = SqlTool.GetDistance(reader, KeyName, "AntennaHeight");
            AntennaTotalHeight = SqlTool.GetDistance(reader, KeyName, "AntennaTotalHeight");
            ElevationMask = SqlTool.GetInt(reader, KeyName, "ElevationMask");
            MinSVs = SqlTool.GetInt(reader, KeyName, "MinSVs");
            EnableL5 = SqlTool.GetBool(reader, KeyName, "EnableL5");
            Latitude = SqlTool.GetAngle(reader, KeyName, "Latitude");
            Longitude = SqlTool.GetAngle(reader, KeyName, "Longitude");
            WgsHgt = SqlTool.GetDistance(reader, KeyName, "WgsHgt");
            // GeoidName is the only string read with an explicit null default, matching its
            // nullable column; PointName and ReceiverName use the default of the three-argument
            // overload.
            GeoidName = SqlTool.GetString(reader, KeyName, "GeoidName", null);
            GeoidH = SqlTool.GetDistance(reader, KeyName, "GeoidH");
            No = SqlTool.GetInt(reader, KeyName, "No");
            LocalX = SqlTool.GetDistance(reader, KeyName, "LocalX");
            LocalY = SqlTool.GetDistance(reader, KeyName, "LocalY");
            LocalZ = SqlTool.GetDistance(reader, KeyName, "LocalZ");
            X = SqlTool.GetDistance(reader, KeyName, "X");
            Y = SqlTool.GetDistance(reader, KeyName, "Y");
            Z = SqlTool.GetDistance(reader, KeyName, "Z");
            MsrDate = SqlTool.GetDateTime(reader, KeyName, "MsrDate");
            // Cleared last because every setter above set it, so a row just read from the database
            // counts as unchanged.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblRTKBaseData>(input);
            // Stores the identity the connection produced last on the converted item, not on this
            // throwaway helper.
            item.RTKBaseID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The key column comes first; PointName, ReceiverName and GeoidName are limited to 256
            // characters.
            SqlCreate.AddPrimaryKey(ref items, "RTKBaseID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PointName", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "ReceiverName", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "AntennaID", SqlTool.DBItemType.Int);
            // The columns added with the trailing true are exactly those whose parameters carry
            // the nullable flag in OnSetupParameters.
            SqlCreate.AddItem(ref items, "AntennaHeight", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "AntennaTotalHeight", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "ElevationMask", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "MinSVs", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "EnableL5", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "Latitude", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Longitude", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "WgsHgt", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "GeoidName", SqlTool.DBItemType.String, 256, true);
            SqlCreate.AddItem(ref items, "GeoidH", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "No", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "LocalX", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "LocalY", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "LocalZ", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "X", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Y", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Z", SqlTool.DBItemType.Double, true);
            // MsrDate, like No, the Int limits, EnableL5 and the two leading strings, is added
            // without the nullable flag.
            SqlCreate.AddItem(ref items, "MsrDate", SqlTool.DBItemType.DateTime);
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
