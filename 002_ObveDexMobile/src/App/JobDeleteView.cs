/*
 * Checks whether a job file may be deleted and deletes it on user confirmation. A job that is open
 * as the current job or as the point database may not be deleted. DeleteMain asks the user and
 * closes any connection that uses the file. It then backs up the job and its log file, deletes
 * them, and removes the job's sync folder. CheckMain is internal and static, so other code can
 * reuse the same check with its own warning text.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ジョブ削除
    /// </summary>
    public class JobDeleteView : Common.BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="jobLogic"></param>
        internal JobDeleteView(JobLogic jobLogic)
        {
            JobLogic = jobLogic;
        }

        /// <summary>
        /// ジョブロジック
        /// </summary>
        private JobLogic JobLogic { get; set; }

        /// <summary>
        /// データチェック
        /// </summary>
        /// <param name="jobSelect"></param>
        /// <returns></returns>
        public bool CheckInputData(JobSelectView.View_JobSelect jobSelect)
        {
            // Applies the shared check using this view's data center and the selected job's full
            // path, with the job-delete warning message.
            return CheckMain(JobLogic.DataCenter, jobSelect.FileInfo.FullName, Properties.Resources.JobManagerMessage_NotPermitDeleteOfSelectJob);
        }

        /// <summary>
        /// データチェック
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="fullPath"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        internal static bool CheckMain(DataCenter dataCenter, string fullPath, string message)
        {
            // ファイルが無ければダメ
            if (!string.IsNullOrEmpty(fullPath))
            {
                // Paths are compared upper-cased, so "C:\Jobs\a.db" and "c:\jobs\A.DB" count as
                // the same file.
                fullPath = fullPath.ToUpper();

                // カレントジョブ確認
                if ((dataCenter != null) && (dataCenter.DBConnection != null))
                {
                    // The current job is checked whenever a connection object exists. The point
                    // database below is checked only while its connection is open.
                    string currentPath = dataCenter.DBConnection.DBPath;
                    currentPath = currentPath.ToUpper();

                    if (fullPath == currentPath)
                    {
                        // Shows the warning and returns false on the first match, so the point
                        // database is not checked after the current job matches.
                        Common.MesBox.ShowWarning(message);

                        return false;
                    }
                }

                // 点データベース確認
                if ((dataCenter != null) && (dataCenter.ControlJobDBConnection != null) && dataCenter.ControlJobDBConnection.IsOpen)
                {
                    string currentPath = dataCenter.ControlJobDBConnection.DBPath;
                    currentPath = currentPath.ToUpper();

                    if (fullPath == currentPath)
                    {
                        Common.MesBox.ShowWarning(message);

                        return false;
                    }
                }

                return true;
            }

            // An empty or null path returns false without a message.
            return false;
        }

        /// <summary>
        /// 削除処理実行
        /// </summary>
        /// <param name="selectedJob"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> DoWork(JobSelectView.View_JobSelect selectedJob)
        {
            // Returns the result of DeleteMain as it is: true only when the user confirmed and the
            // delete steps ran.
            if (await DeleteMain(JobLogic.DataCenter, selectedJob))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 削除処理実行
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="selectedJob"></param>
        /// <returns></returns>
        private static async System.Threading.Tasks.Task<bool> DeleteMain(DataCenter dataCenter, JobSelectView.View_JobSelect selectedJob)
        {
            // Returns false without asking when the data center, the selected job or its file info
            // is missing.
            if ((dataCenter != null) && (selectedJob != null) && (selectedJob.FileInfo != null))
            {
                string fullPath = selectedJob.FileInfo.FullName;

                DBManager.DBConnection currentDBConnection = dataCenter.DBConnection;

                // カレントジョブと比較する
                bool currentJob = false;
                // Whether the file is the current job is worked out before the question is shown.
                // The closing steps below rely on that result.
                if (Compare(currentDBConnection, fullPath))
                {
                    currentJob = true;
                }

                // 指定したジョブを削除するか確認
                if (await Common.MesBox.ShowQuestionAsync(string.Format(
                    Properties.Resources.CommonMessage_DeleteConfirm,
                    Properties.Resources.JobManagerDetail_JobName,
                    System.IO.Path.GetFileNameWithoutExtension(fullPath))))
                {
                    // カレントなら閉じる
                    if (currentJob)
                    {
                        // カレントデータベースを閉じる
                        JobSelectView.CloseDBConnection(ref currentDBConnection);

                        // ロードしてる道路を閉じる
                        JobSelectView.CloseRoad(ref dataCenter);

                        // LogWriterを閉じる
                        Common.LogWriter logWriter = dataCenter.LogWriter;
                        // For the current job, the database, the loaded road and the log writer
                        // are closed and the coordinate lists cleared before any file is removed.
                        JobSelectView.CloseLogWriter(ref logWriter);

                        // 座標リストをクリアする
                        dataCenter.CoordinateControlList.ClearAllCoordinateList();
                    }

                    // 点データベースが指定したのと同じなら閉じる
                    DBManager.DBConnection controlDBConnection = dataCenter.ControlJobDBConnection;
                    // The point database is closed separately, and only when it uses the same
                    // file.
                    if (Compare(controlDBConnection, fullPath))
                    {
                        // 点データベースを閉じる
                        JobSelectView.CloseDBConnection(ref controlDBConnection);
                    }

                    // 指定したジョブを削除する前にまずはバックアップ
                    JobBackup.MemoryCheck();
                    // MemoryCheck and a backup copy both come before the delete, so the job file
                    // still exists when it is copied.
                    JobBackup.FileCopy(fullPath);

                    // 削除する
                    Utility.DeleteFile(fullPath);
                    System.IO.File.Delete(fullPath);

                    // ログファイルがあれば削除する
                    string logFullPath = selectedJob.LogFilePath;

                    // The log file is optional. When it exists, it is backed up and deleted the
                    // same way as the job.
                    if (System.IO.File.Exists(logFullPath))
                    {
                        // ログファイルも一緒にバックアップ
                        JobBackup.FileCopy(logFullPath);

                        Utility.DeleteFile(logFullPath);
                        System.IO.File.Delete(logFullPath);
                    }

                    // 同期設定フォルダも削除する
                    JobSelectView.DeleteSyncFolder(fullPath);

                    // The sync settings folder for the job is removed last, and true reports a
                    // completed delete.
                    return true;
                }

            }
            // Reached when the inputs are missing or the user declined, and nothing has been
            // changed.
            return false;
        }

        /// <summary>
        /// DBのパスと指定したパスが一致するか比較する
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        private static bool Compare(DBManager.DBConnection dbConnection, string fullPath)
        {
            // Case-insensitive path match; a null connection or an empty path never matches.
            return ((dbConnection != null) && !string.IsNullOrEmpty(fullPath) && (dbConnection.DBPath.ToUpper() == fullPath.ToUpper()));
        }

        /// <summary>
        /// 画面表示初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // Do Nothing
        }
    }
}
