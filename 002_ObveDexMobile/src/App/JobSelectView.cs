/*
 * Lists the job database files of a folder as view items and lets the user make one the current
 * job or the control job, opening and closing the database connections and log writers to match.
 * Setting JobPath, or calling OnInitialzeView, rebuilds the list: GetJobPaths reads the folder,
 * Sort orders it, RemoveRange trims it in the limited package, and ListConvert copies it into
 * ViewList. Changing SortWay or SortOrder re-sorts the same list without reading the folder again.
 * SelectJob passes a choice to SetCurrentJob or SetControlJob, which swap the connections held in
 * JobLogic.DataCenter; on success SelectJob copies them back into this view's own fields. Opening
 * a current job also writes correction settings, claims a registry stack slot for the job, records
 * the job name and prepares a sync folder named after the job.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// A screen that holds the job list and the connections of the current and control jobs. Both
    /// connections are copied from the caller and later refreshed from JobLogic.DataCenter after a
    /// successful selection.
    /// </summary>
    public class JobSelectView : BaseView
    {
        #region SortJobSelect
        /// <summary>
        /// Comparers for List.Sort. In each one, a job that is open on the current connection is
        /// ranked first, ahead of every other file. Only then are the write time or the file name
        /// compared. In the descending comparers the operands are swapped (y against x), so the
        /// newest or last name comes first.
        /// </summary>
        class JobSelectSort
        {
            public static int DescendingLastWriteTime(View_JobSelect x, View_JobSelect y, DBConnection currentDBConnection)
            {
                if (IsOpen(x.FileInfo.FullName, currentDBConnection)) return -1;
                if (IsOpen(y.FileInfo.FullName, currentDBConnection)) return 1;
                return y.FileInfo.LastWriteTime.CompareTo(x.FileInfo.LastWriteTime);
            }

            public static int AscendingLastWriteTime(View_JobSelect x, View_JobSelect y, DBConnection currentDBConnection)
            {
                if (IsOpen(x.FileInfo.FullName, currentDBConnection)) return -1;
                if (IsOpen(y.FileInfo.FullName, currentDBConnection)) return 1;
                return x.FileInfo.LastWriteTime.CompareTo(y.FileInfo.LastWriteTime);
            }

            public static int DescendingFileName(View_JobSelect x, View_JobSelect y, DBConnection currentDBConnection)
            {
                if (IsOpen(x.FileInfo.FullName, currentDBConnection)) return -1;
                if (IsOpen(y.FileInfo.FullName, currentDBConnection)) return 1;
                return y.FileInfo.Name.CompareTo(x.FileInfo.Name);
            }

            public static int AscendingFileName(View_JobSelect x, View_JobSelect y, DBConnection currentDBConnection)
            {
                if (IsOpen(x.FileInfo.FullName, currentDBConnection)) return -1;
                if (IsOpen(y.FileInfo.FullName, currentDBConnection)) return 1;
                return x.FileInfo.Name.CompareTo(y.FileInfo.Name);
            }
        }
        #endregion

        #region Constant Data
        /// <summary>
        /// The number of registry stack slots, Project\App.Stack00 through Project\App.Stack19,
        /// that GetStackPath hands out before it starts reusing the oldest one.
        /// </summary>
        static readonly int RegMaxCount = 20;

        /// <summary>
        /// One registry stack slot, as collected by GetCreateDates and GetOldestIndex: its slot
        /// index, its key path and its parsed CreateDate.
        /// </summary>
        private class StackPathRegData
        {
            public DateTime DateTime { get; set; }
            public string Path { get; set; }
            public int Index { get; set; }
        }
        #endregion

        #region PopupMenu class

        public enum Sort_Way
        {
            FileName = 0,
            DateTime = 1,
        }

        /// <summary>
        /// With None, Sort leaves the list in its current order.
        /// </summary>
        public enum Sort_Order
        {
            None = 0,
            Ascending = 1,
            Descending = 2,
        }

        #region Enum for private function

        /// <summary>
        /// Select is an alias of CurrentJob and has the same value, so SelectJob treats it as a
        /// current-job selection.
        /// </summary>
        public enum Type
        {
            CurrentJob,
            ControlJob,
            Select = CurrentJob,
        }

        /// <summary>
        /// The result of checking a job to be opened as the current job. Pass means the job is
        /// already current, and SetCurrentJob then reports success without doing anything.
        /// </summary>
        private enum CurrentobType
        {
            None,
            OK,
            Pass,
            Cancel
        }

        /// <summary>
        /// Cancel means that the user agreed to stop using the job as the control job, so its
        /// connection is closed rather than opened.
        /// </summary>
        private enum ControlJobType
        {
            None,
            OK,
            Cancel
        }
        #endregion

        /// <summary>
        /// Edit, ControlJob and FileNew are aliases that share a value with JobRename, ReferenceJob
        /// and Backup.
        /// </summary>
        public enum PopupMenuItem
        {
            New,
            Detail,
            JobRename,
            Edit = JobRename,
            Delete,
            ReferenceJob,
            ControlJob = ReferenceJob,
            Backup,
            FileNew = Backup,
        }

        /// <summary>
        /// View用データクラス
        /// </summary>
        public class View_JobSelect : ViewDetail
        {
            /// <summary>
            /// Shows the creation time as the sub text. The constructor reads fileInfo directly, so
            /// the caller must pass a FileInfo.
            /// </summary>
            public View_JobSelect(string item, FileInfo fileInfo) : base(item, string.Empty)
            {
                TextMain = item;
                Min = 1;
                Max = 32;
                TextSub = fileInfo.CreationTime.ToString();
                FileInfo = fileInfo;
                ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                ViewControlType = ViewControlType.ListView;
            }

            public FileInfo FileInfo { get; private set; }

            /// <summary>
            /// Derives the log path beside the database. For example, C:\jobs\Road1.db gives
            /// C:\jobs\Road1.log. It returns empty when there is no FileInfo.
            /// </summary>
            public string LogFilePath
            {
                get
                {
                    if (FileInfo == null) return string.Empty;
                    string path = Path.GetFileNameWithoutExtension(FileInfo.FullName);
                    path += ".log";
                    path = Path.Combine(FileInfo.DirectoryName, path);
                    return path;
                }
            }
            /// <summary>
            /// Min and Max hide the base members with int versions that cast the base value when
            /// read.
            /// </summary>
            public int Min
            {
                get { return (int)base.Min; }
                set { base.Min = value; }
            }
            public int Max
            {
                get { return (int)base.Max; }
                set { base.Max = value; }
            }
        }
        #endregion


        /// <summary>
        /// The connections are assigned before JobPath, and the handler is attached before JobPath
        /// as well. When jobPath differs from the empty initial value, setting it fires
        /// SelectedChanged, and the loaded icons and the sort then already see both connections.
        /// Setting SortOrder at the start sorts a list that is still empty.
        /// </summary>
        public JobSelectView(JobLogic jobLogic, string jobPath, DBConnection currentDBConnection, DBConnection controlDBConnection)
        {
            JobLogic = jobLogic;
            SortOrder = Sort_Order.Descending;
            CurrentDBConnection = currentDBConnection;
            ControlDBConnection = controlDBConnection;
            SelectedChanged += new EventHandler(JobSelectView_SelectedChanged);
            JobPath = jobPath;
            ViewTitle = Properties.Resources.JobManagerTitle_Select;
            LayoutType = LayoutType.Normal;
        }



        #region Property
        /// <summary>
        /// Raised only by the JobPath setter when the path changes. The only handler is the one the
        /// constructor attaches, and it reloads the list.
        /// </summary>
        private event EventHandler SelectedChanged;
        private JobLogic JobLogic { get; set; }

        private DBConnection CurrentDBConnection { get; set; }
        private DBConnection ControlDBConnection { get; set; }

        /// <summary>
        /// View用に整理した情報
        /// </summary>
        private List<View_JobSelect> m_ViewJobSelect = new List<View_JobSelect>();
        /// <summary>
        /// Always the same list instance. The reload, sort and trim steps change it in place
        /// through ref parameters, so references held elsewhere stay current.
        /// </summary>
        public List<View_JobSelect> ViewJobSelect
        {
            get { return m_ViewJobSelect; }
        }

        /// <summary>
        /// A reload runs in this order: it reads the files and sets their icons, sorts them, trims
        /// them to one entry in the limited package, and then publishes them to ViewList.
        /// </summary>
        private void JobSelectView_SelectedChanged(object sender, EventArgs e)
        {
            List<View_JobSelect> listView = ViewJobSelect;
            if (GetJobPaths(JobPath, CurrentDBConnection, ControlDBConnection, ref listView))
            {
                Sort(CurrentDBConnection, SortWay, SortOrder, ref listView);
                RemoveRange(ref listView);
                ListConvert(listView);
            }
        }
        private string m_JobPath = string.Empty;
        /// <summary>
        /// Assigning the same path again does not reload. A null value differs from the empty
        /// initial value, so it does reload, and GetDirectoryInfo then falls back to the Personal
        /// folder.
        /// </summary>
        public string JobPath
        {
            get { return m_JobPath; }
            set
            {
                if (m_JobPath != value)
                {
                    m_JobPath = value;
                    SelectedChanged?.Invoke(this, new EventArgs());
                }
            }
        }
        private Sort_Way m_SortWay = Sort_Way.DateTime;
        /// <summary>
        /// Each assignment re-sorts the current list with the current order and republishes it,
        /// even when the value has not changed. It does not read the folder again.
        /// </summary>
        public Sort_Way SortWay
        {
            get { return m_SortWay; }
            set
            {
                m_SortWay = value;
                List<View_JobSelect> listView = ViewJobSelect;
                Sort(CurrentDBConnection, value, SortOrder, ref listView);
                ListConvert(listView);
            }
        }

        private Sort_Order m_SortOrder;
        /// <summary>
        /// The same as SortWay, but for the order. Sort_Order.None leaves the list in its current
        /// order.
        /// </summary>
        public Sort_Order SortOrder
        {
            get { return m_SortOrder; }
            set
            {
                m_SortOrder = value;
                List<View_JobSelect> listView = ViewJobSelect;
                Sort(CurrentDBConnection, SortWay, value, ref listView);
                ListConvert(listView);
            }
        }

        /// <summary>
        /// True only when a job's DataCenter exists and Util.Find, applied with index 0 to the
        /// alignment list read from the job database, returns an item.
        /// </summary>
        public bool HasRoad
        {
            get
            {
                return (JobLogic != null && JobLogic.DataCenter != null
                    && Util.Find(DbAlignment.GetAlignmentListFromDB(JobLogic.DataCenter.DBConnection), 0) != null);
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Builds a view item for a path that may not be in the list and opens it as the current
        /// job. CurrentDBConnection is set first so that later sorting uses the connection the
        /// caller gave.
        /// </summary>
        public async Task<bool> SelectNewJob(string fullPath, DBConnection currentDBConnection)
        {
            CurrentDBConnection = currentDBConnection;
            FileInfo info = new FileInfo(fullPath);
            View_JobSelect selectedJob = new View_JobSelect(Path.GetFileNameWithoutExtension(fullPath), info);
            bool isJobOpen = await SelectJob(selectedJob, Type.CurrentJob);
            return isJobOpen;
        }

        /// <summary>
        /// After a successful change, the connections are read back from JobLogic.DataCenter,
        /// because SetCurrentJob and SetControlJob replace them there. An item that is not in
        /// ViewJobSelect (compared by reference) still returns true, but no icon lookup finds it.
        /// </summary>
        public async Task<bool> SelectJob(View_JobSelect selectedJob, Type type)
        {
            bool isSetType = false;
            switch (type)
            {
                case Type.CurrentJob:
                    isSetType = await SetCurrentJob(selectedJob);
                    break;
                case Type.ControlJob:
                    isSetType = await SetControlJob(selectedJob);
                    break;
            }

            if (isSetType)
            {
                CurrentDBConnection = JobLogic.DataCenter.DBConnection;
                ControlDBConnection = JobLogic.DataCenter.ControlJobDBConnection;
                List<View_JobSelect> listView = ViewJobSelect;
                SetIcon(CurrentDBConnection, ControlDBConnection, selectedJob, ref listView);
                ListConvert(listView);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A static wrapper around OpenDBConnection. It returns null when the file is missing or
        /// cannot be opened.
        /// </summary>
        public static DBConnection OpenJob(string dbfullpath)
        {
            DBConnection result = OpenDBConnection(dbfullpath);
            return result;
        }

        public static void CloseJob(ref DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                CloseDBConnection(ref dbConnection);
            }
        }

        /// <summary>
        /// In the limited package only one job may exist, so creating another is refused with a
        /// warning whenever the list already has an entry.
        /// </summary>
        public bool CheckCreateJob()
        {
            if (AppPackageTool.CheckPackage(AppPackage.Limited))
            {
                if (ViewJobSelect != null && ViewJobSelect.Count > 0)
                {
                    MesBox.ShowWarning(Properties.Resources.CommonMessage_LimitedVersionNotPossible);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region private function
        #region  private SetCurrentJob
        /// <summary>
        /// The steps run in this order: check the choice, copy the open job's log and database
        /// through JobBackup, close the open job and open the new one, then compare its settings
        /// with the control job. Only after the user accepts are the shared DataCenter objects and
        /// settings updated.
        /// </summary>
        private async Task<bool> SetCurrentJob(View_JobSelect selectedJob)
        {
            DBConnection currentDBConnection = JobLogic.DataCenter.DBConnection;
            DBConnection controlDBConnection = JobLogic.DataCenter.ControlJobDBConnection;
            LogWriter logWriter = JobLogic.DataCenter.LogWriter;
            string dbfullpath = JobLogic.FullPathDB;
            // Remembers the path of the job that was open, so that a Cancel can reopen it after
            // OpenCurrentJob has replaced dbfullpath.
            string openedDBFullPath = dbfullpath;

            switch (CheckCurrentJob(currentDBConnection, controlDBConnection, selectedJob))
            {
                case CurrentobType.None:
                    return false;
                case CurrentobType.Pass:
                    return true;
                case CurrentobType.OK:
                    // The backup runs before the old job is closed, while JobInfo still describes
                    // that job.
                    if (JobLogic.DataCenter.JobInfo != null)
                    {
                        JobBackup.MemoryCheck();
                        if (!string.IsNullOrEmpty(JobLogic.DataCenter.JobInfo.LogFilePath))
                        {
                            Utility.ScanFile(JobLogic.DataCenter.JobInfo.LogFilePath);
                            JobBackup.FileCopy(JobLogic.DataCenter.JobInfo.LogFilePath);
                        }
                    }
                    if (!string.IsNullOrEmpty(dbfullpath))
                    {
                        Utility.ScanFile(dbfullpath);
                        JobBackup.FileCopy(dbfullpath);
                    }
                    // OpenCurrentJob closes the DataCenter's current connection and log writer
                    // through these locals, which hold the same objects, and then points the
                    // locals at the new job.
                    if (OpenCurrentJob(ref currentDBConnection, ref logWriter, ref dbfullpath, selectedJob))
                    {
                        // A None here means the new connection could not be opened. The code then
                        // falls through to break and returns false.
                        CurrentobType result = await CompareJobInfo(currentDBConnection, controlDBConnection);
                        // On Cancel, the new job is closed and the job that was open (which
                        // OpenCurrentJob closed) is opened again on its own connection with a new
                        // log writer, so its data (station, road, transformation) stays as it was,
                        // and the method returns false. With no job open before, nothing is opened.
                        if (result == CurrentobType.OK || result == CurrentobType.Cancel)
                        {
                            if (result == CurrentobType.Cancel)
                            {
                                CloseDBConnection(ref currentDBConnection);
                                CloseLogWriter(ref logWriter);
                                if (!string.IsNullOrEmpty(openedDBFullPath) && JobLogic.DataCenter.DBConnection.Open(openedDBFullPath, DBConnection.DataBaseType.SQLight))
                                {
                                    JobLogic.DataCenter.LogWriter = OpenLogWriter(openedDBFullPath, "log");
                                }
                                return false;
                            }
                            // The new connection is stored in JobLogic, JobLogic.DataCenter and
                            // JobLogic.DBConnection, so every holder sees the same object.
                            JobLogic.SetDBConnection(currentDBConnection);
                            JobLogic.DataCenter.DBConnection = currentDBConnection;
                            JobLogic.DBConnection = currentDBConnection;
                            JobLogic.DataCenter.LogWriter = logWriter;
                            JobLogic.FullPathDB = dbfullpath;
                            // Copies the new job's correction settings into the correction
                            // parameter file. Scale correction is turned on whenever MapScale is
                            // not exactly 1.0; for example, 0.9996 gives true and 1.0 gives false.
                            JobInfo jobInfo = new JobInfo(currentDBConnection);
                            {
                                CorrectionPrmIO cp = new CorrectionPrmIO();
                                cp.Read();
                                cp.CorrectionCurvatureRefraction = jobInfo.UseCRCorrection;
                                cp.CorrectionProjection = jobInfo.UseProjectionCorrection;
                                cp.CorrectionScale = (jobInfo.MapScale != 1.0);
                                cp.CurvatureRefractionParameter = (Distance)jobInfo.CRConst;
                                cp.ScaleFactor = jobInfo.MapScale;
                                cp.Write();
                            }
                            // Runs after the connection swap, so the station reads the correction
                            // data of the DataCenter's JobInfo from the newly installed
                            // connection.
                            JobLogic.DataCenter.CurrentStation.ReadCorrection(JobLogic.DataCenter.JobInfo);
                            LogRecord logRecord = new LogRecord(JobLogic.DataCenter.LogWriter, JobLogic.DataCenter.CurrentStation);
                            logRecord.LogJobOpen(ConstantData.DistanceUnit, ConstantData.AngleUnit, ConstantData.TemperatureUnit, ConstantData.PressureUnit);

                                //  History, Back sight, Resection のスタック対策　--->
                                // 切換え前に古いSP8の情報が新しいSPに残らないようにする
                                {
                                // ジョブ情報が設定された あと
                                    JobLogic.DataCenter.JobInfo.StackPath = GetStackPath(currentDBConnection);

                                }
                                // <---

                            JobReturnPrmIO.Clear();                     // ファイル切換え前にクリアしておく
                            JobReturnPrmIO.WriteJobName(dbfullpath);    // 成功時最後に開いたをファイル名を残す

                            // Makes the job's sync folder and points the data exchange import and
                            // export paths at it.
                            CreateSyncFolder(dbfullpath);

                            // Only OK reaches this line, so the method returns true here.
                            return result == CurrentobType.OK;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// When the file of the selected job no longer exists, GetFullPathDB gives an empty path
        /// and the result is None.
        /// </summary>
        private static CurrentobType CheckCurrentJob(DBConnection currentDBConnection, DBConnection controlDBConnection, View_JobSelect selectedJob)
        {
            string dbFullPath = GetFullPathDB(selectedJob);
            if (!string.IsNullOrEmpty(dbFullPath))
            {
                return CheckViewData(dbFullPath, currentDBConnection, controlDBConnection);
            }
            else
            {
                return CurrentobType.None;
            }
        }

        /// <summary>
        /// The paths are compared without regard to case, and only against open connections. A job
        /// that is already the control job is refused with a warning instead of being opened a
        /// second time.
        /// </summary>
        private static CurrentobType CheckViewData(string dbFullPath, DBConnection currentDBConnection, DBConnection controlDBConnection)
        {
            if (string.IsNullOrEmpty(dbFullPath) || !File.Exists(dbFullPath))
            {
                return CurrentobType.None;
            }

            if (IsOpen(dbFullPath, currentDBConnection))
            {
                return CurrentobType.Pass;
            }
            else if (IsOpen(dbFullPath, controlDBConnection))
            {
                MesBox.ShowWarning(Properties.Resources.JobManagerMessage_NotPermitSelectControlJob);
                return CurrentobType.None;
            }
            else
            {
                return CurrentobType.OK;
            }
        }

        /// <summary>
        /// Closes the objects passed in and replaces them. On failure OpenDBConnection returns
        /// null, yet this method still returns true; CompareJobInfo then turns the null into None.
        /// If creating the log writer throws, a warning is shown, the log is repaired and creation
        /// is tried once more; a second failure propagates.
        /// </summary>
        private static bool OpenCurrentJob(ref DBConnection currentDBConnection, ref LogWriter logWriter, ref string dbfullpath, View_JobSelect selectedJob)
        {
            if (selectedJob != null)
            {
                CloseDBConnection(ref currentDBConnection);
                CloseLogWriter(ref logWriter);

                dbfullpath = GetFullPathDB(selectedJob);
                currentDBConnection = OpenDBConnection(dbfullpath);

                string logfullpath = GetFullPathLog(selectedJob);
                try
                {
                    logWriter = ObveDex.Mobile.Common.LogWriter.Create(logfullpath);
                }
                catch
                {
                    MesBox.ShowWarning(Properties.Resources.JobManagerMessage_LogRepair);
                    ObveDex.Mobile.Common.LogWriter.Repair(logfullpath);
                    logWriter = ObveDex.Mobile.Common.LogWriter.Create(logfullpath);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// None for a missing connection. OK when the settings match the control job or when the
        /// user accepts a difference, and Cancel when the user declines.
        /// </summary>
        private async static Task<CurrentobType> CompareJobInfo(DBConnection currentDBConnection, DBConnection controlDBConnection)
        {
            if (currentDBConnection != null)
            {
                if (!CheckSameJobInfo(currentDBConnection, controlDBConnection))
                {
                    bool ok = await MesBox.ShowQuestionAsync(Properties.Resources.JobManagerMessage_DifferCurrentAndControl);
                    return ok ? CurrentobType.OK : CurrentobType.Cancel;
                }
                else
                {
                    return CurrentobType.OK;
                }
            }
            else
            {
                return CurrentobType.None;
            }
        }

        /// <summary>
        /// Returns true, so nothing is asked, unless both connections exist and are open. Any
        /// difference in azimuth north, map scale, projection correction or curvature and
        /// refraction settings makes the result false.
        /// </summary>
        private static bool CheckSameJobInfo(DBConnection currentDBConnection, DBConnection controlDBConnection)
        {
            bool result = true;
            if (currentDBConnection != null && currentDBConnection.IsOpen
                && controlDBConnection != null && controlDBConnection.IsOpen)
            {
                JobInfo currentJobInfo = new JobInfo(currentDBConnection);
                JobInfo controlJobInfo = new JobInfo(controlDBConnection);
                if (currentJobInfo.AzimuthNorth != controlJobInfo.AzimuthNorth)
                {
                    result = false;
                }
                if (currentJobInfo.MapScale != controlJobInfo.MapScale)
                {
                    result = false;
                }
                // CRConst is compared only when the flags match, because a difference in the flag
                // has already made the result false. For example, two jobs with the flag off and
                // constants 0.14 and 0.13 still compare as different.
                if (currentJobInfo.UseCRCorrection != controlJobInfo.UseCRCorrection)
                {
                    result = false;
                }
                else if (currentJobInfo.CRConst != controlJobInfo.CRConst)
                {
                    result = false;
                }
                if (currentJobInfo.UseProjectionCorrection != controlJobInfo.UseProjectionCorrection)
                {
                    result = false;
                }
            }
            return result;
        }
        #endregion

        #region private SetControlJob

        /// <summary>
        /// On success the resulting connection is stored in both the DataCenter and this view.
        /// After a Cancel this is the old, now closed object, which IsOpen no longer matches.
        /// </summary>
        private async Task<bool> SetControlJob(View_JobSelect selectedJob)
        {
            DBConnection currentDBConnection = JobLogic.DataCenter.DBConnection;
            DBConnection controlDBConnection = JobLogic.DataCenter.ControlJobDBConnection;

            if (DoWork_CotrolJob(await CheckControlJob(currentDBConnection, controlDBConnection, selectedJob), ref controlDBConnection, selectedJob))
            {
                JobLogic.DataCenter.ControlJobDBConnection = controlDBConnection;
                ControlDBConnection = controlDBConnection;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Choosing the current job is refused with a warning. Choosing the existing control job
        /// asks whether to stop using it, and Yes gives Cancel. Choosing any other file asks
        /// whether to set it as the control job, and Yes gives OK. Declining, or a missing file,
        /// gives None.
        /// </summary>
        private async static Task<ControlJobType> CheckControlJob(DBConnection currentDBConnection, DBConnection controlDBConnection, View_JobSelect selectedJob)
        {
            if (selectedJob != null)
            {
                string dbFullPath = GetFullPathDB(selectedJob);
                string dbName = Path.GetFileNameWithoutExtension(dbFullPath);
                if (!string.IsNullOrEmpty(dbFullPath) && File.Exists(dbFullPath))
                {
                    if (IsOpen(dbFullPath, currentDBConnection))
                    {
                        MesBox.ShowWarning(Properties.Resources.JobManagerMessage_NotPermitSetControlOfSelectJob);
                        return ControlJobType.None;
                    }
                    else if (IsOpen(dbFullPath, controlDBConnection))
                    {
                        bool okQuestion = await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.JobManagerMessage_StopControlJob, dbName));
                        return okQuestion ? ControlJobType.Cancel : ControlJobType.None;
                    }
                    else
                    {
                        bool okQuestion = await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.JobManagerMessage_SetControlJob, dbName));
                        return okQuestion ? ControlJobType.OK : ControlJobType.None;
                    }
                }
            }
            return ControlJobType.None;
        }

        /// <summary>
        /// Cancel closes the control connection. OK closes it and opens the selected file in its
        /// place. Both return true, and the new connection can be null when the open fails. None
        /// returns false.
        /// </summary>
        private static bool DoWork_CotrolJob(ControlJobType controlJobType, ref DBConnection controlDBConnection, View_JobSelect selectedJob)
        {
            if (selectedJob != null)
            {
                switch (controlJobType)
                {
                    case ControlJobType.Cancel:
                        CloseDBConnection(ref controlDBConnection);
                        return true;
                    case ControlJobType.None:
                        break;
                    case ControlJobType.OK:
                        CloseDBConnection(ref controlDBConnection);
                        string dbfullpath = GetFullPathDB(selectedJob);
                        controlDBConnection = OpenDBConnection(dbfullpath);
                        return true;
                }
            }

            return false;
        }
        #endregion

        #region Common
        /// <summary>
        /// Rebuilds the list in place, giving each item the icon for the current job, the reference
        /// (control) job or a plain job. GetDirectoryInfo always returns a directory, falling back
        /// to the Personal folder, so the method returns true in every case.
        /// </summary>
        private static bool GetJobPaths(string jobPath, DBConnection currentDBConnection, DBConnection controlDBConnection, ref List<View_JobSelect> listView)
        {
            DirectoryInfo directoryInfo = GetDirectoryInfo(jobPath);
            if (directoryInfo != null)
            {
                if (listView != null)
                {
                    // Clearing in place keeps ViewJobSelect the same instance that the caller
                    // passed by ref.
                    listView.Clear();
                }
                foreach (FileInfo fileInfo in GetJobFiles(directoryInfo))
                {
                    View_JobSelect view = new View_JobSelect(Path.GetFileNameWithoutExtension(fileInfo.FullName), fileInfo);
                    if (IsOpen(fileInfo.FullName, currentDBConnection))
                    {
                        view.Image = AppResources.GetImage(DrawableType.Icon_Job_Current);
                    }
                    else if (IsOpen(fileInfo.FullName, controlDBConnection))
                    {
                        view.Image = AppResources.GetImage(DrawableType.Icon_Job_Reference);
                    }
                    else
                    {
                        view.Image = AppResources.GetImage(DrawableType.Icon_Job);
                    }
                    if (listView == null)
                    {
                        listView = new List<View_JobSelect>();
                    }
                    listView.Add(view);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The job files of the folder: every database file, by the extension JobCreateView gives
        /// them (Resources.CommonExpand_Sqlite).
        /// </summary>
        internal static FileInfo[] GetJobFiles(DirectoryInfo directoryInfo)
        {
            return directoryInfo.GetFiles("*.db");
        }

        /// <summary>
        /// An empty or missing path falls back to the user's Personal special folder.
        /// </summary>
        private static DirectoryInfo GetDirectoryInfo(string jobPath)
        {
            DirectoryInfo directoryInfo = null;
            if (!string.IsNullOrEmpty(jobPath) && Directory.Exists(jobPath))
            {
                directoryInfo = new DirectoryInfo(jobPath);
            }
            else
            {
                directoryInfo = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }
            return directoryInfo;
        }

        /// <summary>
        /// Returns false only for a null list. Every comparer is given currentDBConnection, so the
        /// open current job is kept first whatever the order.
        /// </summary>
        private static bool Sort(DBConnection currentDBConnection, Sort_Way sortWay, Sort_Order sortOrder, ref List<View_JobSelect> list)
        {
            if (list != null)
            {
                switch (sortWay)
                {
                    case Sort_Way.FileName:
                        if (sortOrder == Sort_Order.Descending)
                        {
                            list.Sort((x, y) => JobSelectSort.DescendingFileName(x, y, currentDBConnection));
                        }
                        else if (sortOrder == Sort_Order.Ascending)
                        {
                            list.Sort((x, y) => JobSelectSort.AscendingFileName(x, y, currentDBConnection));
                        }
                        break;
                    case Sort_Way.DateTime:
                        if (sortOrder == Sort_Order.Descending)
                        {
                            list.Sort((x, y) => JobSelectSort.DescendingLastWriteTime(x, y, currentDBConnection));
                        }
                        else if (sortOrder == Sort_Order.Ascending)
                        {
                            list.Sort((x, y) => JobSelectSort.AscendingLastWriteTime(x, y, currentDBConnection));
                        }
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A connection counts only while it is open and while its DBPath matches the given path in
        /// lower case. A closed connection left in a field therefore matches nothing.
        /// </summary>
        private static bool IsOpen(string dbFullPath, DBConnection dbConnection)
        {
            return !string.IsNullOrEmpty(dbFullPath) && dbConnection != null
                && dbConnection.DBPath.ToLower() == dbFullPath.ToLower() && dbConnection.IsOpen;
        }

        /// <summary>
        /// In the limited package only the first entry is kept. For example, five items become
        /// RemoveRange(1, 4), which leaves index 0, the first entry after sorting.
        /// </summary>
        private static void RemoveRange(ref List<View_JobSelect> listViewDatail)
        {
            if (AppPackageTool.CheckPackage(AppPackage.Limited) && listViewDatail != null && listViewDatail.Count > 0)
            {
                int count = listViewDatail.Count - 1;
                listViewDatail.RemoveRange(1, count);
            }
        }

        /// <summary>
        /// Fills the existing ViewList in place instead of replacing it, so holders of that list
        /// see the new items. A new list is assigned only when none exists yet.
        /// </summary>
        private void ListConvert(List<View_JobSelect> listInput)
        {
            List<BaseViewObject> listOutput = null;
            BaseViewObject.ListConvert<View_JobSelect>(listInput, ref listOutput);
            if (ViewList == null)
            {
                ViewList = listOutput;
                return;
            }
            ViewList.Clear();
            ViewList.AddRange(listOutput);
        }

        /// <summary>
        /// Finds the item by reference equality, so it returns false for an item built outside this
        /// list, such as the one SelectNewJob creates.
        /// </summary>
        private static bool SetIcon(DBConnection currentDBConnection, DBConnection controlDBConnection, View_JobSelect selectedJob, ref List<View_JobSelect> list)
        {
            View_JobSelect view = list.Find(delegate (View_JobSelect input) { return input == selectedJob; });
            if (view != null)
            {
                string dbFullPath = GetFullPathDB(view);
                IsSelected(dbFullPath, currentDBConnection);
                IsSelected(dbFullPath, controlDBConnection);

                return true;
            }
            return false;
        }
        /// <summary>
        /// Like IsOpen, but it does not require the connection to be open.
        /// </summary>
        private static bool IsSelected(string dbFullPath, DBConnection dbConnection)
        {
            if (!string.IsNullOrEmpty(dbFullPath) && dbConnection != null
                && dbConnection.DBPath.ToLower() == dbFullPath.ToLower())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns empty when the file is gone by the time it is used. This lets the callers reject
        /// a job that was deleted after the list was read.
        /// </summary>
        private static string GetFullPathDB(View_JobSelect selectedJob)
        {
            if (selectedJob != null && selectedJob.FileInfo != null)
            {
                string dbFullPath = selectedJob.FileInfo.FullName;
                if (!string.IsNullOrEmpty(dbFullPath) && File.Exists(dbFullPath))
                {
                    return dbFullPath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives the .log path beside the database. It does not check whether that log file exists.
        /// </summary>
        private static string GetFullPathLog(View_JobSelect selectedJob)
        {
            if (selectedJob != null && selectedJob.FileInfo != null)
            {
                string outputPath = string.Empty;
                if (ChangeExtention(selectedJob.FileInfo.FullName, "log", ref outputPath))
                {
                    return outputPath;
                }
            }
            return string.Empty;
        }
        #endregion
        #endregion

        #region override function
        /// <summary>
        /// Loads the list from the current JobPath without waiting for a path change.
        /// </summary>
        public override void OnInitialzeView()
        {
            JobSelectView_SelectedChanged(this, new EventArgs());

        }
        #endregion

        #region Secure Job
        /// <summary>
        /// Stores the job's database path, or an empty string when its file no longer exists.
        /// </summary>
        public void SetJobFullPath(View_JobSelect selectedJob)
        {
            if (selectedJob != null && selectedJob.FileInfo != null)
            {
                JobLogic.FullPathDB = (GetFullPathDB(selectedJob));
            }
        }
        #endregion

        #region Syncro
        /// <summary>
        /// The folder is named after the job without its extension. For example, Road1.db gives
        /// PathRootLocal\Road1. It is created only when absent, and the data exchange paths are set
        /// in either case.
        /// </summary>
        private static void CreateSyncFolder(string jobFullPath)
        {
            if (!string.IsNullOrEmpty(jobFullPath))
            {
                SynchroPrmIO synchroPrmIO = new SynchroPrmIO();
                synchroPrmIO.Read();
                string fileName = Path.GetFileNameWithoutExtension(jobFullPath);
                string path = Path.Combine(synchroPrmIO.PathRootLocal, fileName);

                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                if (!directoryInfo.Exists)
                {
                    Directory.CreateDirectory(path);
                }

                WriteDefaultPath(path);
            }
        }

        /// <summary>
        /// Reads the stored data exchange settings and then sets both the import and the export
        /// path to the job's sync folder.
        /// </summary>
        private static void WriteDefaultPath(string path)
        {
            DataExchangePrmIO dataExchangePrm = new DataExchangePrmIO();
            dataExchangePrm.Read();
            dataExchangePrm.SetImportPath(path);
            dataExchangePrm.SetExportPath(path);
        }

        /// <summary>
        /// Removes the job's sync folder and everything inside it, using the same name rule as
        /// CreateSyncFolder.
        /// </summary>
        public static void DeleteSyncFolder(string jobFullPath)
        {
            if (!string.IsNullOrEmpty(jobFullPath))
            {
                SynchroPrmIO synchroPrmIO = new SynchroPrmIO();
                synchroPrmIO.Read();
                string fileName = Path.GetFileNameWithoutExtension(jobFullPath);
                string path = Path.Combine(synchroPrmIO.PathRootLocal, fileName);

                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                if (directoryInfo.Exists)
                {
                    DeleteAll(path);
                }
            }
        }

        /// <summary>
        /// Deletes depth first: files, then subfolders, then the folder itself. The non-recursive
        /// Directory.Delete succeeds only because the folder has been emptied first.
        /// </summary>
        private static void DeleteAll(string targetDirectoryPath)
        {
            if (!Directory.Exists(targetDirectoryPath))
                return;

            // ディレクトリ以外の全ファイルを削除
            string[] filePaths = Directory.GetFiles(targetDirectoryPath);
            foreach (string filePath in filePaths)
            {
                // Resetting the attributes to Normal lets read-only files be deleted.
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
            }

            // ディレクトリの中のディレクトリに対して再帰を呼び出す
            string[] directoryPaths = Directory.GetDirectories(targetDirectoryPath);
            foreach (string directoryPath in directoryPaths)
            {
                DeleteAll(directoryPath);
            }

            // 中が空になったらディレクトリ自身も削除
            Directory.Delete(targetDirectoryPath, false);
        }
        #endregion

        #region Stack Path
        /// <summary>
        /// Chooses a registry stack slot for the job, stamps it with the job path and the current
        /// time, and returns the slot's key path. A slot that already holds this job is reused.
        /// Otherwise the next slot is taken while fewer than RegMaxCount exist, and when all are
        /// used the oldest slot is deleted and refilled. With no keys, or a null list of dates,
        /// slot 0 is used. A null connection returns slot 0 without writing anything.
        /// </summary>
        public static string GetStackPath(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                List<string> systemLists = RegistryMgr.GetKeys("Project");
                if (systemLists != null)
                {
                    //同一JOBの場合はそのインデックスを書き込む
                    int currentIndex = GetCurrentJobIndex(dbConnection, systemLists);
                    if (currentIndex >= 0)
                    {
                        SetValue(dbConnection, currentIndex);
                        return GetSystemKeyPath(currentIndex);
                    }

                    //同一JOBがない場合は最古パスにインデックスを書き込む
                    List<StackPathRegData> listCreateDates = GetCreateDates(systemLists);
                    // The next free index is the count of dated slots. This assumes that the slots
                    // were filled from 0 upward; for example, 7 dated slots give
                    // Project\App.Stack07.
                    if (listCreateDates != null)
                    {
                        if (listCreateDates.Count < RegMaxCount)
                        {
                            SetValue(dbConnection, listCreateDates.Count);
                            return GetSystemKeyPath(listCreateDates.Count);
                        }
                        else
                        {
                            // The oldest slot's key is deleted before it is rewritten, so nothing
                            // left under it from the previous job carries over.
                            int oldestIndex = GetOldestIndex(listCreateDates);
                            RegistryMgr.DeleteKeys(GetSystemKeyPath(oldestIndex));
                            SetValue(dbConnection, oldestIndex);
                            return GetSystemKeyPath(oldestIndex);
                        }
                    }
                    else
                    {
                        SetValue(dbConnection, 0);
                        return GetSystemKeyPath(0);
                    }
                }
                else
                {
                    SetValue(dbConnection, 0);
                    return GetSystemKeyPath(0);
                }
            }
            return GetSystemKeyPath(0);
        }

        /// <summary>
        /// The index is padded to two digits, so 5 gives Project\App.Stack05.
        /// </summary>
        private static string GetSystemKeyPath(int index)
        {
            return string.Format("Project\\App.Stack{0:d2}", index);
        }

        /// <summary>
        /// Matches slots by substring against the registry key names. The stored JobPath is then
        /// compared exactly and with case, unlike the case-insensitive IsOpen.
        /// </summary>
        private static int GetCurrentJobIndex(DBConnection dbConnection, List<string> systemLists)
        {
            if (dbConnection != null && systemLists != null)
            {
                foreach (string key in systemLists)
                {
                    for (int i = 0; i < RegMaxCount; i++)
                    {
                        string item = GetSystemKeyPath(i);
                        if (key.IndexOf(item) != -1)
                        {
                            if (RegistryMgr.GetValue<string>(GetSystemKeyPath(i), "JobPath", string.Empty) == dbConnection.DBPath)
                            {
                                return i;
                            }
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Collects the slots whose CreateDate value appears among the keys. It returns null rather
        /// than an empty list when none is found.
        /// </summary>
        private static List<StackPathRegData> GetCreateDates(List<string> systemLists)
        {
            List<StackPathRegData> listCreateDates = null;
            if (systemLists != null)
            {
                foreach (string key in systemLists)
                {
                    for (int i = 0; i < RegMaxCount; i++)
                    {
                        string item = string.Format("{0}\\CreateDate", GetSystemKeyPath(i));
                        if (key.IndexOf(item) != -1)
                        {
                            if (listCreateDates == null) listCreateDates = new List<StackPathRegData>();
                            StackPathRegData data = new StackPathRegData();
                            data.Path = GetSystemKeyPath(i);
                            data.Index = i;
                            listCreateDates.Add(data);
                        }
                    }
                }
            }
            return listCreateDates;
        }

        /// <summary>
        /// CreateDate is rewritten each time a job takes or reuses a slot. The oldest slot is
        /// therefore the one whose job was opened least recently.
        /// </summary>
        private static void SetValue(DBConnection dbConnection, int index)
        {
            string valueKeyFullPath = GetSystemKeyPath(index);
            RegistryMgr.SetValue<string>(valueKeyFullPath, "JobPath", dbConnection.DBPath);
            RegistryMgr.SetValue<string>(valueKeyFullPath, "CreateDate", DateTime.Now.ToString());
        }

        /// <summary>
        /// Reads back each slot's CreateDate and parses it, then returns the index of the earliest
        /// one, or -1 when the list is null or empty.
        /// </summary>
        private static int GetOldestIndex(List<StackPathRegData> listCreateDates)
        {
            if (listCreateDates != null)
            {
                List<StackPathRegData> selfListCreateDates = new List<StackPathRegData>();
                foreach (StackPathRegData item in listCreateDates)
                {
                    string createDate = RegistryMgr.GetValue<string>(item.Path, "CreateDate", string.Empty);
                    StackPathRegData data = new StackPathRegData();
                    // Parses the string that SetValue wrote with DateTime.Now.ToString(), so the
                    // stored date and the parse depend on the same culture settings.
                    data.DateTime = DateTime.Parse(createDate);
                    data.Path = createDate;
                    data.Index = item.Index;
                    selfListCreateDates.Add(data);
                }
                // Equal CreateDate values compare as 0. After sorting, the first entry has the
                // earliest date.
                selfListCreateDates.Sort((a, b) => a.DateTime.CompareTo(b.DateTime));
                StackPathRegData selfData = Util.Find(selfListCreateDates, 0);
                if (selfData != null)
                {
                    return selfData.Index;
                }
            }
            return -1;
        }
        #endregion

        #region PopupMenu
        /// <summary>
        /// Builds the menu on each read. The reference job entry is left out in the limited
        /// package, matching the single-job limit there.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> listData = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref listData);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_JobRename, PopupMenuItem.JobRename, ref listData);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref listData);
                if (!AppPackageTool.CheckPackage(AppPackage.Limited))
                {
                    SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_ReferenceJob, PopupMenuItem.ReferenceJob, ref listData);
                }
                return listData;
            }
        }
        #endregion

        #region InternalFunction

        /// <summary>
        /// Closes the connection but keeps the reference, so callers still hold a closed object
        /// afterwards.
        /// </summary>
        internal static void CloseDBConnection(ref DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                dbConnection.Close();
            }
        }

        internal static void CloseLogWriter(ref LogWriter logWriter)
        {
            if (logWriter != null)
            {
                logWriter.Close();
            }
        }

        /// <summary>
        /// Clears the selected road by setting the vertical and horizontal IDs to 0 and giving a
        /// new cross-section type. Returns false only for a null data center.
        /// </summary>
        internal static bool CloseRoad(ref DataCenter dataCenter)
        {
            if (dataCenter != null)
            {
                dataCenter.Vertical.VerticalID = 0;
                dataCenter.Horizontal.HorizontalID = 0;
                dataCenter.XSectType = new XSectType();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns null when the path is empty, when the file does not exist, or when Open reports
        /// failure.
        /// </summary>
        internal static DBConnection OpenDBConnection(string dbFullPath)
        {
            if (!string.IsNullOrEmpty(dbFullPath)
                && File.Exists(dbFullPath))
            {
                DBConnection dbConnection = new DBConnection();
                if (dbConnection.Open(dbFullPath, DBConnection.DataBaseType.SQLight))
                {
                    return dbConnection;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the log writer beside the database under the given extension. Returns null when
        /// either argument is empty.
        /// </summary>
        internal static LogWriter OpenLogWriter(string dbFullPath, string extention)
        {
            string logFullPath = string.Empty;
            if (ChangeExtention(dbFullPath, extention, ref logFullPath))
            {
                LogWriter logWriter = ObveDex.Mobile.Common.LogWriter.Create(logFullPath);
                return logWriter;
            }
            return null;
        }

        /// <summary>
        /// Replaces the extension and keeps the folder. For example, C:\jobs\Road1.db with log
        /// gives C:\jobs\Road1.log. When either argument is empty, outputPath is left unchanged and
        /// the method returns false.
        /// </summary>
        internal static bool ChangeExtention(string fullPath, string extention, ref string outputPath)
        {
            if (!string.IsNullOrEmpty(fullPath) && !string.IsNullOrEmpty(extention))
            {
                string dirPath = Path.GetDirectoryName(fullPath);
                string fileName = Path.GetFileNameWithoutExtension(fullPath);
                fileName = string.Format("{0}.{1}", fileName, extention);

                outputPath = Path.Combine(dirPath, fileName);
                return true;
            }

            return false;
        }
        #endregion

    }
}
