/*
 * Builds a job database from a job's XML file and hands the resulting connection to JobLogic.
 * DoWork awaits XmlImport.CreateJobDB with import parameters assembled from the stored paths, job
 * info and point prefix info. The importer's messages are answered through MessageCallback. The
 * connection is then passed to JobLogic.SetJobCreateView whether or not it is null.
 * CalcScaleFactor works on whatever connection JobLogic holds at the time it is called.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    internal class JobXmlImportView
    {
        /// <summary>
        /// The parameterless constructor is private, so the view can only be created with all its
        /// inputs.
        /// </summary>
        private JobXmlImportView() { }

        internal JobXmlImportView(JobLogic jobLogic, string dbPath, JobInfo jobInfo, ObveDex.Mobile.DBManager.PointPrefixInfo prefixInfo)
        {
            this.JobLogic = jobLogic;
            this.DBPath = dbPath;
            this.SchemaPath = JobLogic.GetSchemaFolderPath();
            this.JobInfo = jobInfo;
            this.PointPrefixInfo = prefixInfo;
        }

        private JobLogic JobLogic { get; set; }
        private string DBPath { get; set; }
        private string SchemaPath { get; set; }
        private JobInfo JobInfo { get; set; }
        private PointPrefixInfo PointPrefixInfo { get; set; }

        public async Task<bool> DoWork()
        {
            var XmlImporter = new XmlImport();

            var DBConnection = await XmlImporter.CreateJobDB(this.XmlImportParam, this.MessageCallback, null);
            this.JobLogic.SetJobCreateView(DBConnection, this.DBPath, Path.GetDirectoryName(this.DBPath), JobType.TSForm2006, this.JobInfo.XmlPath);

            // A null connection from the importer counts as failure, even though it was still
            // handed to JobLogic above.
            return DBConnection != null;
        }

        private XmlImportParam XmlImportParam
        {
            get
            {
                // A new parameter object is built on every read, so IsCalcScaleFactor and
                // CalcScaleFactor see the correction setting as it is stored at that moment, not
                // as it was at construction.
                return GetXmlImportParam(this.DBPath, this.JobInfo.XmlPath, this.SchemaPath, this.JobInfo, this.PointPrefixInfo);
            }
        }

        private static XmlImportParam GetXmlImportParam(string dbPath, string xmlPath, string schemaPath, JobInfo jobInfo, PointPrefixInfo prefixInfo)
        {
            var Param = new XmlImportParam(dbPath, ObveDex.Mobile.DBManager.DBConnection.DataBaseType.SQLight, xmlPath, schemaPath, jobInfo, prefixInfo)
            {
                ImportMeasurePnt = true
            };
            var IO = new ObveDex.Mobile.App.CorrectionPrmIO();
            // The stored correction settings are read again on each call, and only the
            // scale-factor flag is copied into the import parameters.
            IO.Read();
            Param.IsCalcScaleFactor = IO.IsCalcCorrectionScale;
            Param.IsVer4 = true;
            return Param;
        }

        #region private functions

        /// <summary>
        /// Only the question about importing measured points passes the user's answer back to the
        /// importer. Every other message is shown and answered with true.
        /// </summary>
        private async Task<bool> MessageCallback(MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.ConfirmImportMsrPnts: return await MesBox.ShowQuestionAsync(ObveDex.Mobile.App.Properties.Resources.JobManagerMessage_ConfirmImportMsrPntCoord);
                case MessageType.CanNOTUseSchemaVersion4: MesBox.ShowErrorThread(Resources.JobManagerMessage_CanNOTImportSchemaVer4); break;
                case MessageType.Exception_DesignData: MesBox.ShowWarningThread(Resources.JobManagerMessage_ExceptionDesignData); break;
                case MessageType.Failed: MesBox.ShowWarningThread(Resources.DataExchangeMessage_ImportFaild); break;
                case MessageType.NotSupportedFormat: MesBox.ShowWarningThread(Resources.DataExchangeMessage_ImportInvalidFormat); break;
                default: break;
            }
            return true;
        }

        public XmlImportParam CalcScaleFactor()
        {
            return XmlImport.CalcScaleFactor(this.JobLogic.DBConnection, this.XmlImportParam);
        }
        public bool IsCalcScaleFactor
        {
            get { return this.XmlImportParam.IsCalcScaleFactor; }
        }
        #endregion
    }
}
