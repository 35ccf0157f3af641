/*
 * Manages one database connection for the mobile job data, sending open, close, dispose and
 * transaction calls to SQLite or SQL Server CE code according to the type chosen at Open or
 * Create. Opening an existing SQLite file runs upgrade steps: missing tables are created from the
 * CreateTableCmd builders, and missing columns and definition rows are added. Opening or creating
 * a new file builds all tables in one transaction. Transactions nest through a per-provider
 * counter, so only the outermost Begin and the last matching Commit or RollBack touch the real
 * transaction. DBType, DBPath, the connections, the transaction and the cached version are
 * instance state shared by these paths, so Open, OpenReg or Create must run before the other
 * calls.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager.Tables;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.SqlServerCe;
using System.IO;

namespace ObveDex.Mobile.DBManager
{
    using static SqlTool;

    public class DBConnection : IDisposable
    {
        /// <summary>
        /// OpenSqlCe inserts this value into the Password part of the SQL Server CE connection
        /// string; the SQLite connection strings in this class carry no password.
        /// </summary>
        internal const string PassWord = "<DB_PASSWORD>";

        /// <summary>
        /// Maps a table key to the static method that returns that table's CREATE statement for a
        /// given DataBaseType. CreateTableMain runs every entry, AddTableMain runs the one entry
        /// whose key equals the requested name, and CreateTableRegMain runs only the
        /// TblDefinitionList entry. The key, not the class, is what lookups match:
        /// "TblBgiPolyVertex" resolves to TblBgiPolylineVertex.GetCreateTable.
        /// </summary>
        private static readonly Dictionary<string, DBConnection.CmdProc> CreateTableCmd = new Dictionary<string, DBConnection.CmdProc>()
        {
            {"TblAlignment", new CmdProc(TblAlignment.GetCreateTable)},
            {"TblPointNameControl", new CmdProc(TblPointNameControl.GetCreateTable)},
            {"TblCoordinate", new CmdProc(TblCoordinate.GetCreateTable)},
            {"TblGPSRawData", new CmdProc(TblGPSRawData.GetCreateTable)},
            {"TblStation", new CmdProc(TblStation.GetCreateTable)},
            {"TblTSRawData", new CmdProc(TblTSRawData.GetCreateTable)},
            {"TblBasicMeasurePnt", new CmdProc(TblBasicMeasurePnt.GetCreateTable)},
            {"TblBenchMark", new CmdProc(TblBenchMark.GetCreateTable)},
            {"TblHorizontal", new CmdProc(TblHorizontal.GetCreateTable)},
            {"TblBrake", new CmdProc(TblBrake.GetCreateTable)},
            {"TblBSRawData", new CmdProc(TblBSRawData.GetCreateTable)},
            {"TblVertical", new CmdProc(TblVertical.GetCreateTable)},
            {"TblXSections", new CmdProc(TblXSections.GetCreateTable)},
            {"TblBuildFormTemplate", new CmdProc(TblBuildFormTemplate.GetCreateTable)},
            {"TblXSection", new CmdProc(TblXSection.GetCreateTable)},
            {"TblXSectType", new CmdProc(TblXSectType.GetCreateTable)},
            {"TblBuildForm", new CmdProc(TblBuildForm.GetCreateTable)},
            {"TblCrossPnt", new CmdProc(TblCrossPnt.GetCreateTable)},
            {"TblTemplatePnt", new CmdProc(TblTemplatePnt.GetCreateTable)},
            {"TblComposedPnt", new CmdProc(TblComposedPnt.GetCreateTable)},
            {"TblControlPoint", new CmdProc(TblControlPoint.GetCreateTable)},
            {"TblCRS", new CmdProc(TblCRS.GetCreateTable)},
            {"TblDefinitionList", new CmdProc(TblDefinitionList.GetCreateTable)},
            {"TblDesignFileInfo", new CmdProc(TblDesignFileInfo.GetCreateTable)},
            {"TblElementPnt", new CmdProc(TblElementPnt.GetCreateTable)},
            {"TblExistingBuildForm", new CmdProc(TblExistingBuildForm.GetCreateTable)},
            {"TblExistingComposedPnt", new CmdProc(TblExistingComposedPnt.GetCreateTable)},
            {"TblExistingMeasurePnts", new CmdProc(TblExistingMeasurePnts.GetCreateTable)},
            {"TblExistingMeasurePnt", new CmdProc(TblExistingMeasurePnt.GetCreateTable)},
            {"TblFormControlMeasurePnts", new CmdProc(TblFormControlMeasurePnts.GetCreateTable)},
            {"TblImpRawData", new CmdProc(TblImpRawData.GetCreateTable)},
            {"TblFormControlMeasurePnt", new CmdProc(TblFormControlMeasurePnt.GetCreateTable)},
            {"TblFormCtrlTarget", new CmdProc(TblFormCtrlTarget.GetCreateTable)},
            {"TblFormCtrlTargetPnt", new CmdProc(TblFormCtrlTargetPnt.GetCreateTable)},
            {"TblPI", new CmdProc(TblPI.GetCreateTable)},
            {"TblGmElement", new CmdProc(TblGmElement.GetCreateTable)},
            {"TblIntermediatePnt", new CmdProc(TblIntermediatePnt.GetCreateTable)},
            {"TblPVIPnt", new CmdProc(TblPVIPnt.GetCreateTable)},
            {"TblRoad", new CmdProc(TblRoad.GetCreateTable)},
            {"TblStakeOut", new CmdProc(TblStakeOut.GetCreateTable)},
            {"TblSoCoordItemInfo", new CmdProc(TblSoCoordItemInfo.GetCreateTable)},
            {"TblSoItemInfo", new CmdProc(TblSoItemInfo.GetCreateTable)},
            {"TblStationRefPnt", new CmdProc(TblStationRefPnt.GetCreateTable)},
            {"TblStructureInfo", new CmdProc(TblStructureInfo.GetCreateTable)},
            {"TblSubPitch", new CmdProc(TblSubPitch.GetCreateTable)},
            {"TblTkStation", new CmdProc(TblTkStation.GetCreateTable)},
            {"TblTkMeasuringCondition", new CmdProc(TblTkMeasuringCondition.GetCreateTable)},
            {"TblTkDirectionPoint", new CmdProc(TblTkDirectionPoint.GetCreateTable)},
            {"TblTkMeasureData", new CmdProc(TblTkMeasureData.GetCreateTable)},
            {"TblXMeasurePnts", new CmdProc(TblXMeasurePnts.GetCreateTable)},
            {"TblXMeasurePnt", new CmdProc(TblXMeasurePnt.GetCreateTable)},
            {"TblXMeasureTapeOffset", new CmdProc(TblXMeasureTapeOffset.GetCreateTable)},
            {"TblXRadialMeasurePnt", new CmdProc(TblXRadialMeasurePnt.GetCreateTable)},
            {"TblXRadialMeasurePnts", new CmdProc(TblXRadialMeasurePnts.GetCreateTable)},
            {"TblXRadialMeasurePole", new CmdProc(TblXRadialMeasurePole.GetCreateTable)},
            {"TblXSecCoordMeasurePnt", new CmdProc(TblXSecCoordMeasurePnt.GetCreateTable)},
            {"TblXSectionRefPnt", new CmdProc(TblXSectionRefPnt.GetCreateTable)},
            {"TblTransCoord", new CmdProc(TblTransCoord.GetCreateTable)},
            {"TblTransCoordInfo", new CmdProc(TblTransCoordInfo.GetCreateTable)},
            {"TblRTKBaseData", new CmdProc(TblRTKBaseData.GetCreateTable)},
            {"TblSurfaces", new CmdProc(TblSurfaces.GetCreateTable)},
            {"TblSurface", new CmdProc(TblSurface.GetCreateTable)},
            {"TblSurfaceDefinition", new CmdProc(TblSurfaceDefinition.GetCreateTable)},
            {"TblSurfacePnts", new CmdProc(TblSurfacePnts.GetCreateTable)},
            {"TblSurfaceFaces", new CmdProc(TblSurfaceFaces.GetCreateTable)},
            {"TblBgiEntity", new CmdProc(TblBgiEntity.GetCreateTable)},
            {"TblBgiEntityCircle", new CmdProc(TblBgiEntityCircle.GetCreateTable)},
            {"TblBgiEntityLine", new CmdProc(TblBgiEntityLine.GetCreateTable)},
            {"TblBgiEntityPoint", new CmdProc(TblBgiEntityPoint.GetCreateTable)},
            {"TblBgiEntityPolyline", new CmdProc(TblBgiEntityPolyline.GetCreateTable)},
            {"TblBgiEntityText", new CmdProc(TblBgiEntityText.GetCreateTable)},
            {"TblBgiEntityImage", new CmdProc(TblBgiEntityImage.GetCreateTable)},
            {"TblBgiLayer", new CmdProc(TblBgiLayer.GetCreateTable)},
            {"TblBgiManager", new CmdProc(TblBgiManager.GetCreateTable)},
            {"TblBgiPolyVertex", new CmdProc(TblBgiPolylineVertex.GetCreateTable)},
            {"TblSurfaceMeasurePnt", new CmdProc(TblSurfaceMeasurePnt.GetCreateTable)},
        };

        /// <summary>
        /// Table names without the "Tbl" prefix that AddTables checks each time an existing SQLite
        /// file is opened. Each name here has a matching "Tbl"+name key in CreateTableCmd; a name
        /// without one would pass the existence check and then build nothing in AddTableMain.
        /// </summary>
        private static readonly string[] sqlQuerysXRadialMeasureRoadField = new string[] {
            "XRadialMeasurePnts",
            "XRadialMeasurePnt",
            "XRadialMeasurePole",
            "TransCoordInfo",
            "TransCoord",
            "RTKBaseData",
            "Surfaces",
            "Surface",
            "SurfaceDefinition",
            "SurfacePnts",
            "SurfaceFaces",
            "BgiEntity",
            "BgiEntityCircle",
            "BgiEntityLine",
            "BgiEntityPoint",
            "BgiEntityPolyline",
            "BgiEntityText",
            "BgiEntityImage",
            "BgiLayer",
            "BgiManager",
            "BgiPolyVertex",
            "SurfaceMeasurePnt",
        };

        /// <summary>
        /// Signature shared by every CreateTableCmd entry: given the database type, it returns the
        /// SQL text that ExecuteNonQuery runs.
        /// </summary>
        private delegate string CmdProc(DataBaseType type);

        /// <summary>Checks if a database is open</summary>
        public bool IsOpen
        {
            // Reports only the SQLite connection state, whatever DBType is; with a SQL Server CE
            // connection open this still reads the SQLite field.
            get { return IsOpenSQLite; }
        }

        /// <summary>
        /// Starts as SQLite, so Close, Dispose and the transaction calls go to the SQLite code
        /// until Open or Create sets another type.
        /// </summary>
        private DataBaseType m_DBType = DataBaseType.SQLight;
        public enum DataBaseType
        {
            SqlCompact,
            SQLight,
        }

        /// <summary>Gets database type</summary>
        public DataBaseType DBType
        {
            get { return m_DBType; }
            private set { m_DBType = value; }
        }


        private string m_DBPath = string.Empty;
        /// <summary>Sets and gets a database file path.</summary>
        public string DBPath
        {
            get { return m_DBPath; }
            private set { m_DBPath = value; }
        }

        /// <summary>
        /// Exposes the active provider's connection as the base DbConnection, so shared code such
        /// as IsTable can create commands without knowing which provider is in use.
        /// </summary>
        internal DbConnection SqlConnection
        {
            get
            {
                if (DBType == DataBaseType.SQLight)
                {
                    return SqlConnectionSQLite;
                }
                else
                {
                    return SqlConnectionSqlCe;
                }
            }
        }

        /// <summary>
        /// Returns the SQLite transaction regardless of DBType; it is null whenever no outermost
        /// transaction is open.
        /// </summary>
        internal SQLiteTransaction Transaction
        {
            get
            {
                return TransactionSQLite;
            }
        }

        /// <summary>Opens a database that assigned by a argument.</summary>
        /// <param name="dbPath">A database path.</param>
        /// <param name="type">Database Type.</param>
        /// <returns>True if database is open.</returns>
        public bool Open(string dbPath, DataBaseType type)
        {
            if (type == DataBaseType.SQLight)
            {
                DBType = DataBaseType.SQLight;
                return OpenSQLite(dbPath);
            }
            else
            {
                DBType = DataBaseType.SqlCompact;
                return OpenSqlCe(dbPath);
            }
        }

        /// <summary>Creates a new database that assigned by a argument.</summary>
        /// <param name="dbPath">A database path.</param>
        /// <param name="type">Database Type.</param>
        /// <returns>True if database is created.</returns>
        public bool Create(string dbPath, DataBaseType type)
        {
            // Only SQLite files can be created. The SqlCompact branch records the type and returns
            // false without touching the disk.
            if (type == DataBaseType.SQLight)
            {
                DBType = DataBaseType.SQLight;
                return CreateSQLite(dbPath);
            }
            else
            {
                DBType = DataBaseType.SqlCompact;
                return false;
            }
        }

        /// <summary>Closes a database.</summary>
        public void Close()
        {
            if (DBType == DataBaseType.SQLight)
            {
                CloseSQLite();
            }
            else
            {
                this.CloseSqlCe();
            }
        }

        /// <summary>Dispose a database.</summary>
        public void Dispose()
        {
            if (DBType == DataBaseType.SQLight)
            {
                DisposeSQLite();
            }
            else
            {
                this.DisposeSqlCe();
            }
        }

        /// <summary>Begins a transaction. Processing is a recordset to close to protect.</summary>
        public void BeginTransaction()
        {
            // Calls may nest. Only the first Begin on a provider starts a real transaction; later
            // ones just raise the nesting level.
            if (DBType == DataBaseType.SQLight)
            {
                BeginTransactionSQLite();
            }
            else
            {
                this.BeginTransactionSqlCe();
            }
        }

        /// <summary>Finishes a transaction. Processing is a recordset to close to protect.</summary>
        public void CommitTransaction()
        {
            if (DBType == DataBaseType.SQLight)
            {
                this.CommitTransactionSQLite();
            }
            else
            {
                this.CommitTransactionSqlCe();
            }
        }

        /// <summary>Rollbacks a transaction. Processing is a recordset to close to protect.</summary>
        public void RollBackTransaction()
        {
            if (DBType == DataBaseType.SQLight)
            {
                this.RollBackTransactionSQLite();
            }
            else
            {
                this.RollBackTransactionSqlCe();
            }
        }

        /// <summary>Gets a database version</summary>
        public int GetDatabaseVersion()
        {
            // -1 marks "not read yet". The first successful read is cached for the life of this
            // object, and Close and Open don't reset it. If ReadFromDB itself returns -1, nothing
            // is cached and the next call reads again.
            if (dbVersionField != -1) { return dbVersionField; }
            int version = JobVersion.ReadFromDB(this);
            dbVersionField = version;
            return version;
        }

        /// <summary>Opens a database that assigned by a argument.</summary>
        /// <param name="path">A database path.</param>
        /// <returns>True if database is open.</returns>
        public bool OpenReg(string path)
        {
            // Opens in the lighter registration mode: DBType is forced to SQLite and none of the
            // upgrade steps that Open runs are applied.
            DBType = DataBaseType.SQLight;
            return OpenSQLiteReg(path);
        }


        #region SQLCE

        /// <summary>
        /// A connecting object of SQL Server CE.
        /// </summary>
        private SqlCeConnection SqlConnectionSqlCe { get; set; }

        /// <summary>Checks if a database is open</summary>
        private bool IsOpenSqlCe
        {
            // True only when a connection object exists and its state is Open; a closed or broken
            // connection reads as not open.
            get { return (SqlConnectionSqlCe != null && SqlConnectionSqlCe.State == ConnectionState.Open); }
        }

        /// <summary>Opens a database that assigned by a argument.</summary>
        /// <param name="dbPath">A database path.</param>
        /// <returns>True if database is open.</returns>
        private bool OpenSqlCe(string dbPath)
        {
            // The path is passed through SqlHelper.ConvertSpecialChar before being wrapped in
            // single quotes inside the connection string.
            string connection = string.Format("Data Source='{0}'; Password='{1}'",
                SqlHelper.ConvertSpecialChar(dbPath), PassWord);

            // Any failure, in building the connection or in Open, is swallowed and reported only
            // as false. The connection property may still hold the object that failed to open.
            try
            {
                SqlConnectionSqlCe = new SqlCeConnection(connection);
                if (SqlConnectionSqlCe != null)
                {
                    SqlConnectionSqlCe.Open();
                    DBPath = dbPath;
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>Close a opening database.</summary>
        private void CloseSqlCe()
        {
            if (SqlConnectionSqlCe != null)
            {
                // Unlike CloseSQLite, the SQL Server CE connection object is kept after closing,
                // so it can be opened again or disposed later.
                SqlConnectionSqlCe.Close();
                DBPath = string.Empty;
            }
        }

        public void DisposeSqlCe()
        {
            if (SqlConnectionSqlCe != null)
            {
                // Forcing the level to 1 lets the single rollback below reach zero and undo the
                // real transaction. For example, at level 3 it is set to 1, and RollBack drops it
                // to 0 and calls Rollback.
                if (transactionLevelSqlCeField > 0)
                {
                    transactionLevelSqlCeField = 1;
                    RollBackTransactionSqlCe();
                }
                SqlConnectionSqlCe.Dispose();
            }
        }

        /// <summary>Begins a transaction. Processing is a recordset to close to protect.</summary>
        private void BeginTransactionSqlCe()
        {
            // The real transaction is created only at level 0. For example, Begin, Begin leaves
            // level 2 with one transaction.
            if (transactionLevelSqlCeField == 0)
            {
                TransactionSqlCe = SqlConnectionSqlCe.BeginTransaction();
            }
            ++transactionLevelSqlCeField;
        }

        /// <summary>Finishes a transaction. Processing is a recordset to close to protect.</summary>
        private void CommitTransactionSqlCe()
        {
            // A commit with no open transaction does nothing. Otherwise the level drops, and only
            // the outermost commit writes anything.
            if (transactionLevelSqlCeField > 0)
            {
                --transactionLevelSqlCeField;
                if (transactionLevelSqlCeField == 0)
                {
                    try
                    {
                        // CommitMode.Immediate makes SQL Server CE flush the changes to the file
                        // before Commit returns.
                        TransactionSqlCe.Commit(CommitMode.Immediate);
                    }
                    catch
                    {
                        // If the commit fails, the work is rolled back and the exception is
                        // rethrown to the caller. The finally block still clears the transaction,
                        // and the level is already 0, so the next Begin starts fresh.
                        TransactionSqlCe.Rollback();
                        throw;
                    }
                    finally
                    {
                        TransactionSqlCe = null;
                    }
                }
            }
        }

        /// <summary>Rollbacks a transaction. Processing is a recordset to close to protect.</summary>
        private void RollBackTransactionSqlCe()
        {
            // An inner rollback only lowers the level and undoes nothing. For example, Begin,
            // Begin, RollBack (level 1), Commit (level 0) commits all the work, including the part
            // the inner rollback was called on.
            if (transactionLevelSqlCeField > 0)
            {
                --transactionLevelSqlCeField;
                if (transactionLevelSqlCeField == 0)
                {
                    try{
                        TransactionSqlCe.Rollback();
                    }
                    finally
                    {
                        // Clearing the transaction even when Rollback throws keeps the field
                        // consistent with level 0.
                        TransactionSqlCe = null;
                    }
                }
            }
        }

        /// <summary>A SqlCeTransaction object in or of using transaction execution pending.</summary>
        private SqlCeTransaction TransactionSqlCe { get; set; }

        /// <summary>The nesting level of the transaction that is open now.</summary>
        private int transactionLevelSqlCeField = 0;
        #endregion

        #region SQLite

        /// <summary>
        /// A connecting object of SQLite.
        /// </summary>
        private SQLiteConnection SqlConnectionSQLite { get; set; }

        /// <summary>Checks if a database is open</summary>
        private bool IsOpenSQLite
        {
            // Also becomes false after CloseSQLite, because that method sets the connection to
            // null.
            get { return (SqlConnectionSQLite != null && SqlConnectionSQLite.State == ConnectionState.Open); }
        }

        /// <summary>Opens a database that assigned by a argument.</summary>
        /// <param name="dbPath">A database path.</param>
        /// <returns>True if database is open.</returns>
        private bool OpenSQLite(string dbPath)
        {
            // Foreign key enforcement is switched off for connections opened through Open;
            // OpenSQLiteReg leaves this setting out.
            string connection = string.Format("Data Source='{0}'; Foreign Keys=False",
                SqlHelper.ConvertSpecialChar(dbPath));

            try
            {
                // Existence is checked before Open, because opening a SQLite connection on a
                // missing path creates an empty file, and after that the two branches could no
                // longer be told apart.
                bool isExist = File.Exists(dbPath);
                SqlConnectionSQLite = new SQLiteConnection(connection);
                if (SqlConnectionSQLite != null)
                {
                    if (isExist)
                    {
                        // For an existing file, missing tables are created before columns are
                        // added, so the column steps can find every table they alter.
                        SqlConnectionSQLite.Open();
                        AddTables(this);
                        AddColumn(this);
                        DBPath = dbPath;
                        return true;
                    }
                    else
                    {
                        // For a new file, every table in CreateTableCmd is created. Unlike
                        // CreateSQLite, no job version is written here.
                        SqlConnectionSQLite.Open();
                        CreateTables(this);
                        DBPath = dbPath;
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>Creates a new database that assigned by a argument.</summary>
        /// <param name="dbPath">A database path.</param>
        /// <returns>True if database is created.</returns>
        private bool CreateSQLite(string dbPath)
        {
            string connection = string.Format("Data Source='{0}'; Foreign Keys=False",
                SqlHelper.ConvertSpecialChar(dbPath));

            try
            {
                // Refuses to overwrite: an existing file makes the call return false without
                // opening it.
                if (File.Exists(dbPath)) { return false; }
                SqlConnectionSQLite = new SQLiteConnection(connection);
                if (SqlConnectionSQLite != null)
                {
                    SqlConnectionSQLite.Open();
                    CreateTables(this);
                    // Stores the version number right after the tables exist. GetDatabaseVersion
                    // later reads it through JobVersion.ReadFromDB.
                    JobVersion.AddtoDB(this, 420);
                    DBPath = dbPath;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Unlike the open methods, a failure while creating is shown to the user before
                // false is returned.
                MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        /// <summary>
        /// Runs all CREATE statements inside one transaction, so a failure in any of them rolls
        /// back the whole set. It returns true whenever a connection was given, even if the batch
        /// was rolled back, so the caller can't detect a failed build from the result.
        /// </summary>
        private static bool CreateTables(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                using (SQLiteCommand cmd = dbConnection.SqlConnectionSQLite.CreateCommand())
                {
                    try
                    {
                        dbConnection.BeginTransaction();
                        CreateTableMain(cmd);
                        dbConnection.CommitTransaction();
                    }
                    catch
                    {
                        dbConnection.RollBackTransaction();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the keys and runs each builder's SQL through the same command object. An
        /// exception from any statement leaves the loop at once and propagates to CreateTables,
        /// which rolls back.
        /// </summary>
        private static bool CreateTableMain(System.Data.Common.DbCommand command)
        {
            Dictionary<string, CmdProc> dic = CreateTableCmd;
            List<string> keys = new List<string>(dic.Keys);

            foreach (string key in keys)
            {
                command.CommandText = dic[key](DataBaseType.SQLight);
                command.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// Checks each upgrade table by its bare name and creates only the missing ones. For
        /// example, "BgiPolyVertex" is looked up in sqlite_master; if absent,
        /// AddTable("TblBgiPolyVertex") runs the TblBgiPolylineVertex builder. Each added table
        /// gets its own transaction.
        /// </summary>
        private static bool AddTables(DBConnection dbConnection)
        {
            foreach (string name in sqlQuerysXRadialMeasureRoadField)
            {
                if (!IsTable(dbConnection, name))
                {
                    AddTable(dbConnection, @"Tbl" + name);
                }
            }
            return true;
        }

        /// <summary>
        /// Queries sqlite_master, so this check is SQLite-specific, even though the command comes
        /// from the provider-neutral SqlConnection property.
        /// </summary>
        private static bool IsTable(DBConnection dbConnection, string tableName)
        {
            if (dbConnection != null)
            {
                using (System.Data.Common.DbCommand cmd = dbConnection.SqlConnection.CreateCommand())
                {
                    string sql = @"SELECT * FROM sqlite_master WHERE TYPE='table' AND NAME=@name";
                    // Strips a leading "Tbl" so the name matches what is stored in sqlite_master;
                    // names from AddTables already lack the prefix and pass through unchanged.
                    string name = GetTableName(tableName);

                    cmd.CommandText = sql;
                    System.Data.Common.DbParameter nameParam = cmd.CreateParameter();
                    nameParam.ParameterName = "@name";
                    // A null name is bound as DBNull. NAME = NULL matches no row, so the result is
                    // false.
                    nameParam.Value = (object)name ?? DBNull.Value;
                    cmd.Parameters.Add(nameParam);
                    // ExecuteScalar returns null when the query yields no rows, so any matching
                    // row means the table exists.
                    return cmd.ExecuteScalar() != null;
                }
            }
            return false;
        }

        private static string GetTableName(string input)
        {
            // For example, "TblStation" becomes "Station", while "Station", null and "" are
            // returned unchanged. The prefix is stripped only at the start and only once.
            if (!string.IsNullOrEmpty(input) && input.IndexOf("Tbl", 0) == 0)
            {
                return input.Substring(3, (input.Length - 3));
            }
            return input;
        }

        /// <summary>
        /// Uses the same wrapper pattern as CreateTables, but for a single table. It returns true
        /// whenever a connection was given, even if the statement failed and was rolled back.
        /// </summary>
        private static bool AddTable(DBConnection dbConnection, string tableName)
        {
            if (dbConnection != null)
            {
                using (SQLiteCommand cmd = dbConnection.SqlConnectionSQLite.CreateCommand())
                {
                    try
                    {
                        dbConnection.BeginTransaction();
                        AddTableMain(cmd, tableName);
                        dbConnection.CommitTransaction();
                    }
                    catch
                    {
                        dbConnection.RollBackTransaction();
                    }
                    return true;
                }
            }
            return false;
        }

        private static bool AddTableMain(System.Data.Common.DbCommand command, string tableName)
        {
            if (command != null && !string.IsNullOrEmpty(tableName))
            {
                Dictionary<string, CmdProc> dic = CreateTableCmd;
                List<string> keys = new List<string>(dic.Keys);
                // An exact, case-sensitive match against the dictionary keys. If no key matches,
                // Find returns null and nothing is executed.
                string key = keys.Find(
                    delegate (string input) {
                        return input == tableName;
                    }
                );

                if (key != null)
                {
                    command.CommandText = dic[key](DataBaseType.SQLight);
                    command.ExecuteNonQuery();
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// The four upgrade steps each swallow their own exceptions, so a failure in one doesn't
        /// stop the ones after it.
        /// </summary>
        private static bool AddColumn(DBConnection dbConnection)
        {
            AddColumnGPSRawDataTable(dbConnection);
            AddColumnTransCoordTable(dbConnection);
            AddColumnDefinitionTable(dbConnection);
            AddColumnStationTable(dbConnection);
            return true;
        }

        internal static void AddColumnGPSRawDataTable(DBConnection dbConnection)
        {
            try
            {
                string tableName = @"GPSRawData";
                // The full column list from TblGPSRawData is handed to BaseTables.AddNewColumn.
                // Any exception it throws is discarded, leaving the table as it was.
                BaseTables.AddNewColumn(dbConnection, tableName, TblGPSRawData.GetColumnItems());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds eleven fixed columns to the named table, one call each. Unlike the wrapped upgrade
        /// steps, it has no exception handling, so a failure reaches the caller and the remaining
        /// columns are not added.
        /// </summary>
        internal static void AddColumnGPSRawDataTable_Ver1(DBConnection dbConnection, string tableName)
        {
            BaseTables.AddColumn(dbConnection, tableName, @"SatelliteG", DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"SatelliteJ", DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"SatelliteR", DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"SatelliteE", DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"ReceiverID" , DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"ReceiverName", DBItemType.String);
            BaseTables.AddColumn(dbConnection, tableName, @"ElevationMask" , DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"MinSVs" , DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"EnableL5" , DBItemType.Bit);
            BaseTables.AddColumn(dbConnection, tableName, @"GNSSType" , DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"RTKBaseID", DBItemType.Int);
        }

        /// <summary>
        /// Adds fourteen columns to the named table, the same way as Ver1; an exception stops at
        /// the failing column and propagates.
        /// </summary>
        internal static void AddColumnGPSRawDataTable_Ver2(DBConnection dbConnection, string tableName)
        {
            BaseTables.AddColumn(dbConnection, tableName, @"AlignmentStatus", DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"VelocityHeading", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"VelocityHorizontal", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"VelocityVertical", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"MotionState", DBItemType.Int);
            BaseTables.AddColumn(dbConnection, tableName, @"TiltPitch", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"TiltRoll", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"TiltYaw", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"TiltPitchPrecision", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"TiltRollPrecision", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"TiltYawPrecision", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"GroundLatitude", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"GroundLongitude", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"GroundWgsHgt", DBItemType.Double);
        }

        /// <summary>
        /// Adds the six distinct entries of a symmetric 3×3 matrix (xx, xy, xz, yy, yz, zz) as
        /// double columns; the lower triangle is not stored.
        /// </summary>
        internal static void AddColumnGPSRawDataTable_VCV(DBConnection dbConnection, string tableName)
        {
            BaseTables.AddColumn(dbConnection, tableName, @"VCVxx", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"VCVxy", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"VCVxz", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"VCVyy", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"VCVyz", DBItemType.Double);
            BaseTables.AddColumn(dbConnection, tableName, @"VCVzz", DBItemType.Double);
        }

        internal static void AddColumnTransCoordTable(DBConnection dbConnection)
        {
            try
            {
                // The schema layout is detected by column count. Exactly 8 means RawID is still
                // missing; any other count, such as 9 after the upgrade, leaves the table
                // untouched.
                int columnCounts = BaseTables.GetColumnCounts(dbConnection, @"TransCoord");
                string tableName = @"TransCoord";

                //TransCoord RawID column added.
                if (columnCounts == 8)
                {
                    // If the addition takes effect, the count becomes 9, so later opens skip this
                    // block.
                    BaseTables.AddColumn(dbConnection, tableName, @"RawID", DBItemType.Int);
                }
            }
            catch
            {
            }
        }

        private static void AddColumnDefinitionTable(DBConnection dbConnection)
        {
            try
            {
                // Despite the method name, this step adds rows, not schema columns. Each term
                // missing from the definition list is inserted as a job info row with IntData 0;
                // terms already present are skipped, so repeated opens don't duplicate them.
                List<TblDefinitionList> list = TblDefinitionList.SearchDB(dbConnection);
                AddColumnMain(dbConnection, list, @"JobType");
                AddColumnMain(dbConnection, list, @"AzimuthNorth");
                AddColumnMain(dbConnection, list, @"UseCRCorrection");
                AddColumnMain(dbConnection, list, @"CRConst");
                AddColumnMain(dbConnection, list, @"MapScale");
                AddColumnMain(dbConnection, list, @"UseProjectionCorrection");
                AddColumnMain(dbConnection, list, @"PointDspStyle");
                AddColumnMain(dbConnection, list, @"JobNote");
                AddColumnMain(dbConnection, list, @"SchemaVersion");
                AddColumnMain(dbConnection, list, @"XmlPath");
                AddColumnMain(dbConnection, list, @"CoordinateSystemNo");
                AddColumnMain(dbConnection, list, @"GeoidFilePath");
                AddColumnMain(dbConnection, list, @"SearchRefCoordID");
                AddColumnMain(dbConnection, list, @"SearchRange");
            }
            catch
            {
            }
        }

        private static void AddColumnMain(DBConnection dbConnection, List<TblDefinitionList> list, string itemName)
        {
            // A null list from SearchDB makes this a no-op. Each missing term is written with its
            // own one-element AddToDB call.
            if (list != null && list.Find(delegate(TblDefinitionList input) { return input.Term == itemName; }) == null)
            {
                List<TblJobInfo> addDataList = new List<TblJobInfo>();
                TblJobInfo newInfo = new TblJobInfo();
                newInfo.Term = itemName;
                newInfo.IntData = 0;
                addDataList.Add(newInfo);

                TblJobInfo.AddToDB(dbConnection, addDataList);
            }
        }


        private static void AddColumnStationTable(DBConnection dbConnection)
        {
            try
            {
                // For example, a Station table reporting 14 columns gets the three height offset
                // and type columns; if they take effect, it reports 17 and later opens skip this.
                // Any other count is left alone.
                int columnCounts = BaseTables.GetColumnCounts(dbConnection, @"Station");
                string tableName = @"Station";

                //Station table added columns.
                if (columnCounts == 14)
                {
                    BaseTables.AddColumn(dbConnection, tableName, @"HiOffsetHorizontal", DBItemType.Double);
                    BaseTables.AddColumn(dbConnection, tableName, @"HiOffsetVertical", DBItemType.Double);
                    BaseTables.AddColumn(dbConnection, tableName, @"HeightMeasurementType", DBItemType.Int);
                }

                // TkStation gets the same three columns when it reports 13. Because this shares
                // one try block with Station, an exception in the Station step means this step is
                // skipped on that open.
                columnCounts = BaseTables.GetColumnCounts(dbConnection,@"TkStation");
                tableName = @"TkStation";

                //TkStation table added columns.
                if (columnCounts == 13)
                {
                    BaseTables.AddColumn(dbConnection, tableName, @"HiOffsetHorizontal", DBItemType.Double);
                    BaseTables.AddColumn(dbConnection, tableName, @"HiOffsetVertical", DBItemType.Double);
                    BaseTables.AddColumn(dbConnection, tableName, @"HeightMeasurementType", DBItemType.Int);
                }
            }
            catch
            {
            }
        }

        private void CloseSQLite()
        {
            if (SqlConnectionSQLite != null)
            {
                // After closing, a full collection is forced and the method waits for pending
                // finalizers, so any SQLite objects still not disposed run their finalizers now
                // rather than at some later time.
                SqlConnectionSQLite.Close();
                DBPath = string.Empty;
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                // Setting the connection to null makes IsOpen false, and it lets OpenSQLiteReg
                // build a new connection instead of returning early.
                SqlConnectionSQLite = null;
            }
        }


        private void DisposeSQLite()
        {
            if (SqlConnectionSQLite != null)
            {
                if (transactionLevelSQLiteField > 0)
                {
                    // Forcing the level to 1 lets one rollback reach zero and undo the whole
                    // outstanding transaction. The public RollBackTransaction routes here because
                    // DBType is SQLite on this path.
                    transactionLevelSQLiteField = 1;
                    RollBackTransaction();
                }
                SqlConnectionSQLite.Dispose();
            }
        }

        /// <summary>Begins a transaction. Processing is a recordset to close to protect.</summary>
        private void BeginTransactionSQLite()
        {
            if (transactionLevelSQLiteField == 0)
            {
                // Only the outermost Begin creates a SQLite transaction; nested calls share it and
                // just raise the level.
                transactionSQLiteField = SqlConnectionSQLite.BeginTransaction();
            }
            ++transactionLevelSQLiteField;
        }

        /// <summary>Finishes a transaction. Processing is a recordset to close to protect.</summary>
        private void CommitTransactionSQLite()
        {
            // The level drops on each commit. Only the call that brings it to zero commits; on
            // failure it rolls back, rethrows and still clears the field.
            if (transactionLevelSQLiteField > 0)
            {
                --transactionLevelSQLiteField;
                if (transactionLevelSQLiteField == 0)
                {
                    try
                    {
                        transactionSQLiteField.Commit();
                    }
                    catch
                    {
                        transactionSQLiteField.Rollback();
                        throw;
                    }
                    finally
                    {
                        transactionSQLiteField = null;
                    }
                }
            }
        }

        /// <summary>Rollbacks a transaction. Processing is a recordset to close to protect.</summary>
        private void RollBackTransactionSQLite()
        {
            // Inner rollbacks only lower the level; the real Rollback happens only when the level
            // reaches zero, so a later outer Commit would still commit the earlier work.
            if (transactionLevelSQLiteField > 0)
            {
                --transactionLevelSQLiteField;
                if (transactionLevelSQLiteField == 0)
                {
                    try
                    {
                        transactionSQLiteField.Rollback();
                    }
                    finally
                    {
                        transactionSQLiteField = null;
                    }
                }
            }
        }

        /// <summary>A SqLiteTransaction object in or of using transaction execution pending.</summary>
        private SQLiteTransaction TransactionSQLite
        {
            get { return this.transactionSQLiteField; }
            set { this.transactionSQLiteField = value; }
        }

        /// <summary>The nesting level of the transaction that is open now.</summary>
        private int transactionLevelSQLiteField = 0;
        /// <summary>
        /// Backing field for TransactionSQLite, read through the internal Transaction property. It
        /// is null outside a transaction.
        /// </summary>
        private SQLiteTransaction transactionSQLiteField;

        /// <summary>Opens a database that assigned by a argument.</summary>
        /// <param name="dbPath">A database path.</param>
        /// <returns>True if database is open.</returns>
        private bool OpenSQLiteReg(string dbPath)
        {
            // An open connection makes this return true at once, even when dbPath names a
            // different file from the one already open.
            if (SqlConnectionSQLite != null && SqlConnectionSQLite.State == ConnectionState.Open)
            {
                return true;
            }
            // Unlike OpenSQLite and CreateSQLite, this connection string doesn't set Foreign
            // Keys=False.
            string connection = string.Format("Data Source='{0}'",
                SqlHelper.ConvertSpecialChar(dbPath));

            try
            {
                // Sampled before Open for the same reason as in OpenSQLite: opening creates the
                // file. Only a new file gets a table; an existing file is opened with no upgrade
                // steps.
                bool isExist = File.Exists(dbPath);
                SqlConnectionSQLite = new SQLiteConnection(connection);
                if (SqlConnectionSQLite != null)
                {
                    if (isExist)
                    {
                        SqlConnectionSQLite.Open();
                        DBPath = dbPath;
                        return true;
                    }
                    else
                    {
                        SqlConnectionSQLite.Open();
                        CreateTablesForReg(this);
                        DBPath = dbPath;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Creates just the definition list table inside one transaction. A failure is rolled back
        /// silently, and OpenSQLiteReg still reports success.
        /// </summary>
        private static void CreateTablesForReg(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                using (SQLiteCommand cmd = dbConnection.SqlConnectionSQLite.CreateCommand())
                {
                    try
                    {
                        dbConnection.BeginTransaction();
                        CreateTableRegMain(cmd);
                        dbConnection.CommitTransaction();
                    }
                    catch
                    {
                        dbConnection.RollBackTransaction();
                    }
                }
            }
        }

        private static bool CreateTableRegMain(System.Data.Common.DbCommand command)
        {
            Dictionary<string, CmdProc> dic = CreateTableCmd;
            // Looks the builder up by its literal key with the indexer, which would throw if the
            // key were missing from CreateTableCmd.
            command.CommandText = dic[@"TblDefinitionList"](DataBaseType.SQLight);
            command.ExecuteNonQuery();
            return true;
        }
        #endregion

        /// <summary>
        /// -1 means no version has been read. GetDatabaseVersion fills this in once, and nothing in
        /// this class resets it.
        /// </summary>
        private int dbVersionField = -1;


    }
}
