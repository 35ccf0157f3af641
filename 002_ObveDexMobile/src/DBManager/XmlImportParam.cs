using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// What an XML (job design file) import works on: the job database to create or fill, the
    /// XML file and its schema, the job settings and point prefixes to store, and the scale
    /// factor choices.
    /// </summary>
    public class XmlImportParam
    {
        /// <param name="pathDataBase">Job database path</param>
        /// <param name="dataBaseType">Database engine</param>
        /// <param name="pathXML">XML file path</param>
        /// <param name="pathSchema">XML schema file path</param>
        /// <param name="jobInfo">Job settings</param>
        /// <param name="pointPrefixInfo">Point name prefixes</param>
        public XmlImportParam(string pathDataBase, DBConnection.DataBaseType dataBaseType, string pathXML, string pathSchema, JobInfo jobInfo, PointPrefixInfo pointPrefixInfo)
        {
            PathDataBase = pathDataBase;
            DataBaseType = dataBaseType;
            PathXML = pathXML;
            PathSchema = pathSchema;
            JobInfo = jobInfo;
            PointPrefixInfo = pointPrefixInfo;
            CalcScaleFactor = (double)Distance.DataEmpty;
        }

        /// <summary>Job database path</summary>
        public string PathDataBase { get; private set; }

        /// <summary>Database engine</summary>
        public DBConnection.DataBaseType DataBaseType { get; private set; }

        /// <summary>XML file path</summary>
        public string PathXML { get; private set; }

        /// <summary>XML schema file path</summary>
        public string PathSchema { get; private set; }

        /// <summary>Job settings stored with the job</summary>
        public JobInfo JobInfo { get; set; }

        /// <summary>Point name prefixes stored with the job</summary>
        public PointPrefixInfo PointPrefixInfo { get; set; }

        /// <summary>Import the measured points of the file as well</summary>
        public bool ImportMeasurePnt { get; set; }

        /// <summary>Work out the scale factor from the file's control points</summary>
        public bool IsCalcScaleFactor { get; set; }

        /// <summary>Read the file as a version 4 design file</summary>
        public bool IsVer4 { get; set; }

        /// <summary>Scale factor worked out from the control points (DataEmpty when none)</summary>
        public double CalcScaleFactor { get; set; }

        /// <summary>
        /// The job's current scale factor (JobInfo.MapScale; 1 without job settings).
        /// </summary>
        public double ScaleFactor
        {
            get { return (JobInfo != null) ? JobInfo.MapScale : 1.0; }
            set
            {
                if (JobInfo != null)
                {
                    JobInfo.MapScale = value;
                }
            }
        }

        /// <summary>
        /// Stores a worked-out scale factor; an empty one is kept as DataEmpty.
        /// </summary>
        public void SetCalcScaleFactor(Distance scaleFactor)
        {
            CalcScaleFactor = scaleFactor.HasValue ? (double)scaleFactor : (double)Distance.DataEmpty;
        }
    }
}
