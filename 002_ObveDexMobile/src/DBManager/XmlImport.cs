/*
 * Builds job database contents from TS/GT form-control XML or LandXML files, and computes a scale
 * factor from XML control points. CreateJobDB creates a new database file, records job and prefix
 * info, and runs ImportXml inside a transaction. On any failure it rolls back, closes the
 * connection and deletes the file. ImportXml loads the file against its schema and checks version
 * and type before ImportXmlMain converts the sections in a fixed order. ImportGTR and
 * ImportLandXML import into the connection that a DataCenter already holds. On failure they only
 * roll back, leaving that connection open.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.DBManager
{
    public class XmlImport : BaseXmlImportExport
    {
        /// <summary>
        /// Result codes of ImportLandXML. FailNotFound means the DataCenter or one of the paths was
        /// missing, and OverMaxNumber is raised from a surface TIN limit exception.
        /// </summary>
        public enum ErrorCode
        {
            Success = 0,
            FailNotFound = 1,
            OverMaxNumber = 2,
            FormatError = 3,
            NotSupportedFormat = 4,
            Failed = 5,
        }

        /// <summary>
        /// Creates a job database without callbacks and closes it at once. It returns whether
        /// creation succeeded.
        /// </summary>
        public static async Task<bool> CreateJobDB_Test(XmlImportParam importParam)
        {
            var conv = new XmlImport();
            var db = await conv.CreateJobDB(importParam, null, null);
            db?.Close();
            return db != null;
        }

        /// <summary>
        /// Returns the open connection on success, or null when importParam is null, the database
        /// cannot be created, or the import fails. The caller owns the returned connection.
        /// </summary>
        public async Task<DBConnection> CreateJobDB(XmlImportParam importParam, MessageDelegate MessageCallBack, ProgressReportDelegate progressCallback)
        {
            try
            {
                if (importParam != null)
                {
                    var prm = new ReportProgressPrm(progressCallback);
                    var dbConnection = new DBConnection();
                    if (dbConnection.Create(importParam.PathDataBase, importParam.DataBaseType))
                    {
                        // Marks the job as the TSForm2006 type and stamps the creation time in UTC
                        // before the job row is written.
                        importParam.JobInfo.JobType = JobType.TSForm2006;
                        importParam.JobInfo.JobCreationTime = System.DateTime.UtcNow;

                        importParam.JobInfo.AddToDB(dbConnection);
                        importParam.PointPrefixInfo.AddToDB(dbConnection);
                        ReportProgress(prm.SetPrm(ProgressInfo, ProgressDOM));
                        try
                        {
                            dbConnection.BeginTransaction();
                            // Passes Distance.DataEmpty as the road-geometry interval, so this
                            // path never supplies one.
                            if (!await ImportXml(dbConnection, importParam, MessageCallBack, prm, Distance.DataEmpty))
                            {
                                // Turns a false result into an exception so the single catch below
                                // handles rollback, closing and file deletion for every failure.
                                throw new System.Exception();
                            }
                            dbConnection.CommitTransaction();
                        }
                        catch
                        {
                            dbConnection.RollBackTransaction();
                            dbConnection.Close();
                            // ファイルは削除する
                            File.Delete(importParam.PathDataBase);
                            return null;
                        }

                        ReportProgress(prm.SetPrm(100, 100));
                        return dbConnection;
                    }
                }
                return null;
            }
            catch (System.Exception)
            {
                // ファイルは削除する
                File.Delete(importParam.PathDataBase);
                // Exceptions outside the inner block, such as from Create or AddToDB, also delete
                // the file and are then rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// Returns false after reporting through MessageCallBack when the XML cannot be loaded, the
        /// schema version is 400 or above without IsVer4, or the root type is neither
        /// TSFormControlData nor GTFormControlData. Otherwise it returns the result of
        /// ImportXmlMain.
        /// </summary>
        private async Task<bool> ImportXml(DBConnection dbConnection, XmlImportParam importParam, MessageDelegate MessageCallBack, ReportProgressPrm prm, Distance intervalSub)
        {
            if (importParam != null)
            {
                var conv = new XmlImportHelper(dbConnection);
                if (conv.LoadXML(importParam.PathXML, importParam.PathSchema) == null)
                {
                    await MessageCallBack(MessageType.Failed);
                    return false;
                }
                var schemaVersion = conv.GetSchemaVersion();

                // Ver4は取込むことが出来ないようになっているが、動作確認等の為、特別な場合はVer4xmlは取込めるようにする
                if (!importParam.IsVer4 && schemaVersion >= 400)
                {
                    if (MessageCallBack != null)
                    {
                        await MessageCallBack(MessageType.CanNOTUseSchemaVersion4);
                    }
                    return false;
                }

                var schemaType = conv.GetSchemaType();
                if (schemaType != XmlImportHelper.SchemaType.TSFormControlData && schemaType != XmlImportHelper.SchemaType.GTFormControlData)
                {
                    await MessageCallBack(MessageType.NotSupportedFormat);
                    return false;
                }

                // Becomes true only when the user agrees through the callback. It is passed to
                // ImportXmlMain as importMsrCoordiante.
                var confirmMeasurePnt = false;

                //使用楕円体が一致しているかのチェック
                conv.CheckRefCRS();

                // The question is asked only when measure points are requested, a callback exists
                // and the file actually contains measure points. In every other case the flag
                // stays false.
                if (importParam != null &&
                    importParam.ImportMeasurePnt &&
                    MessageCallBack != null)
                {
                    if (conv.IsIncludeMeasurePnts())
                    {
                        //点群のみ取り込んでいいよってするかの問い
                        confirmMeasurePnt = await MessageCallBack(MessageType.ConfirmImportMsrPnts);
                    }
                }
                else
                {
                    confirmMeasurePnt = false;
                }

                return ImportXmlMain(dbConnection, importParam, MessageCallBack, prm, conv, schemaVersion, confirmMeasurePnt, intervalSub);
            }

            return false;
        }

        /// <summary>
        /// Runs the conversions in a fixed order: file info, structure type, CRS, control points,
        /// road geometry, cross sections, survey sets, then optionally measure points. It reports
        /// progress between them. It returns false if any argument is null.
        /// </summary>
        private bool ImportXmlMain(DBConnection dbConnection, XmlImportParam importParam, MessageDelegate MessageCallBack, ReportProgressPrm prm, XmlImportHelper conv, uint schemaVersion, bool importMsrCoordiante, Distance intervalSub)
        {
            if (dbConnection != null && importParam != null && prm != null && conv != null)
            {
                //DbStructureInfoのstation type取得する系統旧過去の情報が残ったままにバグ見たいなので色々セットしなおす
                conv.ConvertFileInfo();
                conv.ConvertStructureType();
                // For schema 400 and above, the station prefixes and display style are reset from
                // the structure information found in the database after the structure-type
                // conversion above.
                if (schemaVersion >= 400)
                {
                    //no sp dspはtypeにあわせてセットしなおす
                    InitializeImportParam(dbConnection, ref importParam);
                }
                importParam.JobInfo.SchemaVersion = (int)schemaVersion;
                importParam.JobInfo.XmlPath = importParam.PathXML;
                // Job and prefix rows are updated here, after InitializeImportParam may have
                // changed them, so the database holds the reset values.
                importParam.JobInfo.UpdateDB(dbConnection);
                importParam.PointPrefixInfo.UpdateDB(dbConnection);

                conv.ConvertCRS();
                ReportProgress(prm.SetPrm(ProgressCRS, ProgressCtrlPT));

                conv.ConvertControlPoints(true);
                ReportProgress(prm.SetPrm(ProgressCtrlPT, ProgressRoadGM));

                // intervalSub is DataEmpty from CreateJobDB and the caller's value from ImportGTR.
                conv.ConvertRoadGm(intervalSub);
                ReportProgress(prm.SetPrm(ProgressRoadGM, ProgressXSectionStart));

                conv.ConvertXSections();
                ReportProgress(prm.SetPrm(ProgressXSectionStart, ProgressXSectionStart));

                conv.ConvertSurveySets();

                if (importParam != null && importParam.ImportMeasurePnt)
                {
                    var msrRes = conv.ConvertMsrPnts(importMsrCoordiante);
                    // A failed measure-point conversion ends the import with false only when a
                    // callback is present. Without one, the import carries on and returns true.
                    if (!msrRes && MessageCallBack != null)
                    {
                        MessageCallBack(MessageType.Exception_DesignData);
                        return false;
                    }
                    ReportProgress(prm.SetPrm(ProgressXSectionEnd, ProgressMeasurePnt));
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when no DbStructureInfo is found, leaving importParam unchanged.
        /// </summary>
        private static bool InitializeImportParam(DBConnection dbConnection, ref XmlImportParam importParam)
        {
            if (dbConnection != null && importParam != null)
            {
                var dbStructureInfo = DbStructureInfo.SearchDB(dbConnection);
                if (dbStructureInfo != null)
                {
                    // Copying to locals and assigning back after the ref call keeps the changes
                    // even if JobInfo and PointPrefixInfo are value types.
                    var jobInfo = importParam.JobInfo;
                    var pointPrefix = importParam.PointPrefixInfo;

                    SetStationType(dbStructureInfo.StationType, ref jobInfo, ref pointPrefix);

                    importParam.JobInfo = jobInfo;
                    importParam.PointPrefixInfo = pointPrefix;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the number and sub-point prefixes and the point display style for a station type.
        /// Any value not listed gets the same settings as NO.
        /// </summary>
        private static void SetStationType(StationType stationType, ref JobInfo info, ref PointPrefixInfo prefix)
        {
            switch (stationType)
            {
                case StationType.NO:
                    prefix.PrefixNO = "NO.";
                    prefix.PrefixSP = "SP.";
                    info.PointDspStyle = PointDspStyle.NO_AddDist;
                    break;

                case StationType.STA:
                    prefix.PrefixNO = "STA.";
                    prefix.PrefixSP = "SP.";
                    info.PointDspStyle = PointDspStyle.NO_AddDist;
                    break;

                case StationType.Cumulative:
                    prefix.PrefixNO = "";
                    prefix.PrefixSP = "SP.";
                    info.PointDspStyle = PointDspStyle.CumulativeDist;
                    break;

                // SP stations use "SP" without a dot as the number prefix and "MC." as the
                // sub-point prefix, with cumulative-distance display.
                case StationType.SP:
                    prefix.PrefixNO = "SP";
                    prefix.PrefixSP = "MC.";
                    info.PointDspStyle = PointDspStyle.SP_CumulativeDist;
                    break;

                default:
                    prefix.PrefixNO = "NO.";
                    prefix.PrefixSP = "SP.";
                    info.PointDspStyle = PointDspStyle.NO_AddDist;
                    break;
            }
        }

        /// <summary>
        /// Loads the XML separately on the given connection, reads its control points without the
        /// import flag, and stores a factor in importParam.CalcScaleFactor. It always returns the
        /// same importParam object.
        /// </summary>
        public static XmlImportParam CalcScaleFactor(DBConnection dbConnection, XmlImportParam importParam)
        {
            const double Min = 0.9996;
            const double Max = 1.0004;

            if (dbConnection != null && importParam != null)
            {
                // Clears the stored factor first, so every early return leaves it as DataEmpty
                // unless a valid value was computed.
                importParam.CalcScaleFactor = (double)Distance.DataEmpty;

                var conv = new XmlImportHelper(dbConnection);
                conv.LoadXML(importParam.PathXML, importParam.PathSchema);
                var controlList = conv.ConvertControlPoints(false);

                if (importParam != null && importParam.IsCalcScaleFactor && controlList != null)
                {
                    var scaleFactor = (Distance)GetScaleFactor(dbConnection, controlList);
                    importParam.SetCalcScaleFactor(scaleFactor);
                    // GetScaleFactor returns 0 on every failure path, so 0 here means the factor
                    // could not be computed.
                    if (importParam.CalcScaleFactor == 0.0d)
                    {
                        MesBox.ShowWarning(Resources.JobManagerMessage_ScaleCorrFailCalc);
                        importParam.CalcScaleFactor = (double)Distance.DataEmpty;
                        return importParam;
                    }

                    // Accepts only 0.9996 to 1.0004 inclusive. For example, 0.99995 is kept, while
                    // 0.9995 is cleared with a warning.
                    if (importParam.CalcScaleFactor < Min || importParam.CalcScaleFactor > Max)
                    {
                        MesBox.ShowWarning(Resources.JobManagerMessage_ScaleCorrOverRange);
                        importParam.CalcScaleFactor = (double)Distance.DataEmpty;
                        return importParam;
                    }
                    return importParam;
                }
            }

            // Reached when the connection or parameter is null, scale calculation is not
            // requested, or no control list was returned. A warning is shown in each case.
            MesBox.ShowWarning(Resources.JobManagerMessage_ScaleCorrFailCalc);
            return importParam;
        }

        /// <summary>
        /// Returns 0.0 when the CRS record is missing, the zone cannot be parsed or falls outside 1
        /// to 19, or the list is empty. Otherwise it averages the control points' E values and
        /// passes the average to ScaleFactor.GetPrm.
        /// </summary>
        private static double GetScaleFactor(DBConnection dbConnection, List<DbControlPoint> controlrPntList)
        {
            if (dbConnection != null && controlrPntList != null)
            {
                var dbcrs = DbCRS.SearchDB(dbConnection, 1);
                if (dbcrs != null)
                {
                    var zone = 0;
                    // Any geodetic datum other than the exact text "WGS84" is treated as the Tokyo
                    // datum.
                    var isTokyoDatum = dbcrs.GeodeticDatum != "WGS84";

                    // The zone is the integer before the first "(". A value beginning "9(" gives
                    // zone 9, while a "(" at position 0 or no "(" at all fails.
                    var slash = dbcrs.HorizontalCoordSys.IndexOf("(");
                    if (slash > 0)
                    {
                        if (!int.TryParse(dbcrs.HorizontalCoordSys.Substring(0, slash), out zone))
                        {
                            return 0.0;
                        }
                    }
                    else
                    {
                        return 0.0;
                    }

                    if (controlrPntList.Count == 0 || (1 > zone || zone > 19))
                    {
                        return 0.0;
                    }

                    // 複数の座標値平均
                    var value = (Distance)0.0;
                    var index = 0;
                    // Only points that have an E value count. For example, E values of 100 and 300
                    // give a center of 200.
                    foreach (var controlr in controlrPntList)
                    {
                        if (controlr.CoordValue.E.HasValue)
                        {
                            value += controlr.CoordValue.E;
                            index++;
                        }
                    }
                    var center = value / (Distance)(double)index;

                    //　スケール係数を算出する
                    return ScaleFactor.GetPrm(isTokyoDatum, zone, (double)center, (double)center);
                }
            }

            return 0.0;
        }

        /// <summary>
        /// Imports TS/GT form-control XML into the DataCenter's existing connection inside a
        /// transaction. It returns that connection on success, or null on bad arguments or failure.
        /// </summary>
        public async Task<DBConnection> ImportGTR(DataCenter dataCenter, string xmlPath, string schemaPath, Distance intervalSub)
        {
            try
            {
                var param = GetXmlImportParam(dataCenter, xmlPath, schemaPath);
                if (param != null)
                {
                    var dbConnection = dataCenter.DBConnection;
                    // With a null callback, every progress report in this path is a no-op.
                    var prm = new ReportProgressPrm(null);
                    ReportProgress(prm.SetPrm(ProgressInfo, ProgressDOM));
                    try
                    {
                        dbConnection.BeginTransaction();
                        if (!await ImportXml(dbConnection, param, null, prm, intervalSub))
                        {
                            throw new System.Exception();
                        }
                        dbConnection.CommitTransaction();
                    }
                    catch
                    {
                        // The connection belongs to the DataCenter, so failure only rolls back and
                        // does not close the connection or delete the file.
                        dbConnection.RollBackTransaction();
                        return null;
                    }

                    ReportProgress(prm.SetPrm(100, 100));
                    return dbConnection;
                }

                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds parameters for importing into the DataCenter's current database. Measure points,
        /// scale-factor calculation and schema 400 files are all disabled. Returns null if the
        /// DataCenter is null or either path is null or empty.
        /// </summary>
        private static XmlImportParam GetXmlImportParam(DataCenter dataCenter, string xmlPath, string schemaPath)
        {
            if (dataCenter != null && !string.IsNullOrEmpty(xmlPath) && !string.IsNullOrEmpty(schemaPath))
            {
                return new XmlImportParam(dataCenter.DBConnection.DBPath, DBConnection.DataBaseType.SQLight, xmlPath, schemaPath, dataCenter.JobInfo, dataCenter.PointPrefixInfo)
                {
                    ImportMeasurePnt = false,
                    IsCalcScaleFactor = false,
                    IsVer4 = false,
                };
            }

            return null;
        }

        /// <summary>
        /// Imports LandXML surfaces into the DataCenter's connection inside a transaction and
        /// reports the outcome as an ErrorCode rather than a connection.
        /// </summary>
        public ErrorCode ImportLandXML(DataCenter dataCenter, string xmlPath, string schemaPath)
        {
            try
            {
                var param = GetXmlImportParam(dataCenter, xmlPath, schemaPath);
                if (param != null)
                {
                    var dbConnection = dataCenter.DBConnection;
                    var prm = new ReportProgressPrm(null);
                    ReportProgress(prm.SetPrm(ProgressInfo, ProgressDOM));
                    // Keeps the code returned by ImportLandXMLMain, so a rollback still reports
                    // FormatError, NotSupportedFormat or Failed. If an exception escapes
                    // ImportLandXMLMain before it returns, the value stays Failed.
                    var result = ErrorCode.Failed;
                    try
                    {
                        dbConnection.BeginTransaction();
                        result = ImportLandXMLMain(dbConnection, param, null, prm);
                        if (result != ErrorCode.Success)
                        {
                            throw new System.Exception();
                        }
                        dbConnection.CommitTransaction();
                        ReportProgress(prm.SetPrm(100, 100));
                        return ErrorCode.Success;
                    }
                    catch (DataExchangeException dee)
                    {
                        // Only the TIN-limit exception changes the code. Any other
                        // DataExchangeException returns whatever result held when it was thrown.
                        if (dee.Id == DataExchangeException.DeExceptionID.ERR_LANDXML_SURFACE_TIN_OVER)
                        {
                            result = ErrorCode.OverMaxNumber;
                        }

                        dbConnection.RollBackTransaction();
                        return result;
                    }
                    catch (System.Exception)
                    {
                        dbConnection.RollBackTransaction();
                        return result;
                    }
                }

                // Returned when GetXmlImportParam gave null.
                return ErrorCode.FailNotFound;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns FormatError when loading against the schema fails, and NotSupportedFormat for
        /// any root type other than LandXML 1.2 or LandXML 3D.
        /// </summary>
        private ErrorCode ImportLandXMLMain(DBConnection dbConnection, XmlImportParam importParam, MessageDelegate MessageCallBack, ReportProgressPrm prm)
        {
            if (importParam != null)
            {
                var conv = new XmlImportHelper(dbConnection);
                if (conv.LoadXML(importParam.PathXML, importParam.PathSchema) == null)
                {
                    // スキーマ例外
                    return ErrorCode.FormatError;
                }

                var schemaVersion = conv.GetSchemaVersion();
                var schemaType = conv.GetSchemaType();
                if (schemaType == XmlImportHelper.SchemaType.LandXML12Data ||
                    schemaType == XmlImportHelper.SchemaType.LandXML3DData)
                {
                    if (!ImportLandXMLCore(dbConnection, importParam, prm, conv, schemaVersion))
                    {
                        // コンバート失敗
                        return ErrorCode.Failed;
                    }

                    return ErrorCode.Success;
                }
                else
                {
                    return ErrorCode.NotSupportedFormat;
                }
            }

            return ErrorCode.Failed;
        }

        /// <summary>
        /// Converts only surfaces; other LandXML content is not read here. Returns false if any
        /// argument is null.
        /// </summary>
        private bool ImportLandXMLCore(DBConnection dbConnection, XmlImportParam importParam, ReportProgressPrm prm, XmlImportHelper conv, uint schemaVersion)
        {
            if (dbConnection != null && importParam != null && prm != null && conv != null)
            {
                conv.ConvertSurfaces();
                ReportProgress(prm.SetPrm(ProgressXSectionStart, ProgressXSectionStart));
                return true;
            }

            return false;
        }
    }
}
