/*
 * Renames a job, which consists of its database file, a companion folder named after the job, a
 * "<name> Files" folder inside it, and a .log file. CheckInputData reuses the deletion permission
 * check, GetFullPath builds the target database path, and DoWork performs the rename. The
 * DataCenter connection and log writer are passed by ref, so that when the renamed job is the open
 * one they can be closed and reopened on the new path. A failure in any of the first three moves
 * undoes the earlier moves where it can, shows an error and returns false.
 */
using System;
using System.IO;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ジョブ編集
    /// </summary>
    public class JobEditView : BaseView
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="jobLogic"></param>
        internal JobEditView(JobLogic jobLogic)
        {
            this.JobLogic = jobLogic;
            this.ViewTitle = Properties.Resources.CommonMenuItem_JobRename;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// ジョブロジック
        /// </summary>
        private JobLogic JobLogic { get; set; }
        #endregion

        #region 処理

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <param name="jobSelect">選択行</param>
        /// <returns></returns>
        public bool CheckInputData(JobSelectView.View_JobSelect jobSelect)
        {
            // Rename permission is decided by the same check as deletion, with a rename-specific
            // message.
            return JobDeleteView.CheckMain(this.JobLogic.DataCenter, jobSelect.FileInfo.FullName, Properties.Resources.JobManagerMessage_NotPermitChangeNameOfSelectJob);
        }

        /// <summary>
        /// 編集実行
        /// </summary>
        /// <param name="jobSelect">選択行</param>
        /// <param name="newPath">新ジョブ名</param>
        /// <returns></returns>
        public bool DoWork(JobSelectView.View_JobSelect jobSelect, string newPath)
        {
            if (jobSelect != null && string.IsNullOrEmpty(newPath) == false)
            {
                DataCenter dataCenter = this.JobLogic.DataCenter;
                return JobEditView.ChangeJobName(ref dataCenter, jobSelect.FileInfo.FullName, newPath);
            }

            return false;
        }

        /// <summary>
        /// ジョブ名を変更する
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <param name="orgPath">変更前ファイルパス</param>
        /// <param name="newPath">変更後ファイルパス</param>
        static private bool ChangeJobName(ref DataCenter dataCenter, string orgPath, string newPath)
        {
            // Paths compare case-insensitively. Renaming "JobA.sqlite" to "JOBA.SQLITE" returns
            // true without touching any file.
            if (string.IsNullOrEmpty(orgPath) == false && string.IsNullOrEmpty(newPath) == false)
            {
                //　ADD 2013-04-29 ver3.00
                if (orgPath.ToUpper() == newPath.ToUpper())
                {
                    //　ADD ファイル名が変更していない場合は真を返す 2014-3-6
                    return true;
                }

                //　変更後のジョブが既に存在する場合
                if (File.Exists(newPath) == true)
                {
                    // An existing target database stops the rename before anything is moved.
                    MesBox.ShowWarning(Properties.Resources.JobManagerMessage_AlreadyJobChange);
                    return false;
                }

                // The connection and writer are copied into locals for the ref call. Writing them
                // back afterwards lets a reopened connection or writer replace the closed one.
                ObveDex.Mobile.DBManager.DBConnection dbConnection = dataCenter.DBConnection;
                LogWriter logWriter = dataCenter.LogWriter;
                bool result = ChangeJobNameMain(orgPath, newPath, ref dbConnection, ref logWriter);
                dataCenter.DBConnection = dbConnection;
                dataCenter.LogWriter = logWriter;
                return result;
            }
            return false;
        }

        /// <summary>
        /// The moves run in this order: raw folder, parent folder, database file, log file.
        /// Example: "/d/JobA.sqlite" to "/d/JobB.sqlite" gives folder "/d/JobA", newFolder
        /// "/d/JobB", orgRaw "/d/JobA/JobA Files" and newRaw "/d/JobA/JobB Files". After both
        /// folder moves, the raw folder ends up at "/d/JobB/JobB Files".
        /// </summary>
        static private bool ChangeJobNameMain(string orgPath, string newPath, ref ObveDex.Mobile.DBManager.DBConnection dbConnection, ref LogWriter logWriter)
        {
            if (string.IsNullOrEmpty(orgPath) == false && string.IsNullOrEmpty(newPath) == false)
            {
                string orgName = Path.GetFileNameWithoutExtension(orgPath);
                string newName = Path.GetFileNameWithoutExtension(newPath);

                string folder = Path.Combine(Path.GetDirectoryName(orgPath), orgName);
                string newFolder = Path.Combine(Path.GetDirectoryName(newPath), newName);

                string orgRaw = Path.Combine(folder, orgName + " Files");
                // The renamed raw folder stays under the old parent folder, because the parent is
                // moved only in the next step.
                string newRaw = Path.Combine(folder, newName + " Files");

                // Raw変更
                try
                {
                    // A missing raw folder is skipped without error, and the same holds for the
                    // parent folder and the database file below.
                    if (Directory.Exists(orgRaw) == true)
                    {
                        Directory.Move(orgRaw, newRaw);
                    }
                }
                catch
                {
                    // 失敗
                    MesBox.ShowError(Properties.Resources.JobManagerMessage_FailChangeJobName);
                    return false;
                }

                // 親フォルダ変更
                try
                {
                    if (Directory.Exists(folder) == true)
                    {
                        Directory.Move(folder, newFolder);
                    }
                }
                catch
                {
                    // Undoes the raw folder rename. Any error during this rollback is ignored so
                    // that the failure message is still shown.
                    try
                    {
                        Directory.Move(newRaw, orgRaw);
                    }
                    catch { }

                    // 失敗
                    MesBox.ShowError(Properties.Resources.JobManagerMessage_FailChangeJobName);
                    return false;
                }

                bool flgChange = false;
                // An open job's connection and log writer are closed before the database file is
                // moved, and reopened later on whichever path the file ends up at.
                if (JobEditView.IsOpenJob(dbConnection, orgPath) == true)
                {
                    // Jobを開いている場合、一度DBを閉じる。
                    JobSelectView.CloseDBConnection(ref dbConnection);
                    JobSelectView.CloseLogWriter(ref logWriter);
                    flgChange = true;
                }

                // DB変更
                try
                {
                    if (File.Exists(orgPath) == true)
                    {
                        File.Move(orgPath, newPath);
                    }
                }
                catch
                {
                    // The connection is reopened on the original path only if it was closed above.
                    if (flgChange == true)
                    {
                        // DB再度オープン
                        dbConnection = JobSelectView.OpenDBConnection(orgPath);
                        logWriter = LogWriter.Create(orgPath);
                    }
                    try
                    {
                        // Rolls back in reverse order: the parent folder is restored first,
                        // because newRaw lies inside the original folder path.
                        Directory.Move(newFolder, folder);
                        Directory.Move(newRaw, orgRaw);
                    }
                    catch { }

                    // 失敗
                    MesBox.ShowError(Properties.Resources.JobManagerMessage_FailChangeJobName);
                    return false;
                }

                // ファイル更新
                string orgFil = string.Empty;
                // Log renaming is best effort. A missing or failed log move still lets the rename
                // report success.
                if (JobSelectView.ChangeExtention(orgPath, "log", ref orgFil) == true)
                {
                    string newFil = string.Empty;
                    if (JobSelectView.ChangeExtention(newPath, "log", ref newFil) == true)
                    {
                        try
                        {
                            if (File.Exists(orgFil))
                            {
                                File.Move(orgFil, newFil);
                            }
                        }
                        catch { }
                    }
                }

                // The connection is reopened on the new database path. The log writer is recreated
                // on that path with its extension changed to "log".
                if (flgChange == true)
                {
                    // DB再度オープン
                    dbConnection = JobSelectView.OpenDBConnection(newPath);
                    string logPath = string.Empty;
                    JobSelectView.ChangeExtention(newPath, "log", ref logPath);
                    logWriter = LogWriter.Create(logPath);
                }


                return true;
            }

            return false;
        }

        /// <summary>
        /// Jobを開いているか
        /// </summary>
        /// <param name="dbConnection">ObveDex.Mobile.DBManager.DBConnection</param>
        /// <param name="orgPath">変更前ファイルパス</param>
        /// <returns></returns>
        static private bool IsOpenJob(ObveDex.Mobile.DBManager.DBConnection dbConnection, string orgPath)
        {
            // A job counts as open only if the connection is open and its path matches, ignoring
            // case.
            if (dbConnection != null && string.IsNullOrEmpty(orgPath) == false)
            {
                if (dbConnection.IsOpen == true && dbConnection.DBPath.ToUpper() == orgPath.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 変更後の完全なパスを取得します。
        /// </summary>
        /// <param name="jobSelect">選択行</param>
        /// <param name="newName">新ジョブ名</param>
        /// <returns></returns>
        public string GetFullPath(JobSelectView.View_JobSelect jobSelect, string newName)
        {
            // The new name is placed in the selected file's directory with the CommonExpand_Sqlite
            // suffix appended. For example, "/d/JobA.sqlite" with "JobB" gives "/d/JobB" plus that
            // suffix. Missing input yields an empty string.
            if (jobSelect != null && jobSelect.FileInfo != null && string.IsNullOrEmpty(newName) == false)
            {
                string folder = Path.GetDirectoryName(jobSelect.FileInfo.FullName);

                //Add 2013-07-24 Ver3.10
                folder = Path.Combine(folder, newName) + Properties.Resources.CommonExpand_Sqlite;
                return folder;
            }

            return string.Empty;
        }

        #endregion

        #region public

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {

        }

        #endregion
    }
}
