/*
 * Works out which files to transfer between a local path and a remote path and records them in the
 * SynchroLogic object passed in. DoWork chooses the TCC or Bluetooth route from the stored
 * service. The TCC route lets FileManager build and run the sync with a prompt for each conflict,
 * while the Bluetooth route compares the two listings itself in BTSetFiles. Both routes filter by
 * the ExtensionAdopt setting in GetTargetFiles before storing results in SyncFiles, which
 * IsNeedManualSync checks. DoWorkBTSyncFilesReceived separately opens the COM port or closes it
 * and releases the shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using static ObveDex.Mobile.Communications.SerialPortTool;
using GARTEBEX.DataExchange;
using GARTEBEX.DataExchange.Devices;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.WebClient;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 同期データ取得
    /// </summary>
    public class SynchroSyncMain
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SynchroSyncMain(SynchroLogic syncroData, string localPath, string remotePath)
        {
            // The paths are written into the caller's SynchroLogic object, so the caller sees them
            // after construction.
            this.SynchroData = syncroData;
            this.SynchroData.LocalPath = localPath;
            this.SynchroData.RemotePath = remotePath;
        }

        /// <summary>
        /// 同期情報
        /// </summary>
        private SynchroLogic SynchroData { get; set; }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 処理を行う必要がある場合 trueを返す
        /// </summary>
        /// <remarks>同期対象が無い場合：false </remarks>
        public bool IsNeedManualSync
        {
            get
            {
                // This is true when SyncFiles has at least one entry, whether it came from a TCC
                // sync or a Bluetooth plan.
                if (this.SynchroData.SyncFiles.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 処理の開始、手動による同期
        /// </summary>
        public bool DoWork()
        {
            // The message is reset at the start, so a successful run leaves it empty.
            this.ErrorMessage = string.Empty;

            SynchroPrmIO prm = new SynchroPrmIO();
            prm.Read();
            // Connect or any other service returns false with ErrorMessage left empty.
            switch (prm.Service)
            {
                case SynchroPrmIO.ServiceType.TCC:
                    return TCCSyncFiles(prm);
                case SynchroPrmIO.ServiceType.Device:
                    return BTSyncFiles(prm);

            }

            return false;
        }

        #region SyncFiles

        #region TCCSyncFiles
        /// <summary>
        /// TCC：SyncFiles情報の取得
        /// </summary>
        private bool TCCSyncFiles(SynchroPrmIO prm)
        {
            if (prm == null)
            {
                return false;
            }

            var local = new LocalDevice(this.SynchroData.LocalPath);
            var remote = new TCCDevice(this.SynchroData.RemotePath);

            var mgt = new FileManager();
            var syncFileInfos = mgt.GetSyncList(local, remote, null);
            // Filtering happens before the empty check, so if every candidate has an excluded
            // extension, the result is the no-files message.
            syncFileInfos = GetTargetFiles(prm, syncFileInfos);
            if (syncFileInfos == null || syncFileInfos.Count == 0)
            {
                this.SynchroData.SyncFiles.Clear();
                this.ErrorMessage = Resources.SynchronizerMessage_NoSynchroFile;
                return false;
            }

            // SyncFiles is cleared on every run, including a run with nothing to sync.
            this.SynchroData.SyncFiles.Clear();
            List<SyncFileInfo> jobLists;
            // The sync uses a prompt for each conflict, and SyncFiles is filled with jobLists only
            // when ret is true; on failure it stays empty.
            var ret = mgt.Syncfiles(
                local, 
                remote,
                syncFileInfos, 
                FileManager.ConflictResolution.IndividualPrompt,
                out jobLists);

            if (ret)
            {
                this.SynchroData.SyncFiles.AddRange(jobLists);
            }

            return ret;
        }

        #endregion

        #region BTSyncFiles
        /// <summary>
        /// SyncFiles情報の取得
        /// </summary>
        private bool BTSyncFiles(SynchroPrmIO prm)
        {
            if (prm == null)
            {
                return false;
            }

            try
            {
                List<SyncFileInfo> localFiles = BTHelper.GetLocalFiles(this.SynchroData.LocalPath);
                // A null remote listing counts as failure. A null local listing makes BTSetFiles
                // return null, which GetTargetFiles passes through, giving the no-files message.
                List<SyncFileInfo> remoteFiles = BTCommon.GetFiles(BTCommon.GetInstance(), this.SynchroData.RemotePath, 60);
                if (remoteFiles == null)
                {
                    this.ErrorMessage = Resources.SynchronizerMessage_FaileSynchroFile;
                    return false;
                }

                List<SyncFileInfo> syncFileInfos = BTSetFiles(localFiles, remoteFiles);
                syncFileInfos = GetTargetFiles(prm, syncFileInfos);
                if (syncFileInfos == null || syncFileInfos.Count == 0)
                {
                    this.SynchroData.SyncFiles.Clear();
                    this.ErrorMessage = Resources.SynchronizerMessage_NoSynchroFile;
                    return false;
                }

                // Unlike the TCC route, this only records the transfer plan; no files are moved
                // here.
                this.SynchroData.SyncFiles.Clear();
                this.SynchroData.SyncFiles.AddRange(syncFileInfos);

                return true;
            }
            catch
            {
                // Any exception from listing or comparing becomes the generic sync-failure
                // message.
                this.ErrorMessage = Resources.SynchronizerMessage_FaileSynchroFile;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 転送するファイルのセット
        /// </summary>
        private static List<SyncFileInfo> BTSetFiles(
            List<SyncFileInfo> localFiles, List<SyncFileInfo> remoteFiles)
        {
            if (localFiles == null || remoteFiles == null)
                return null;

            List<SyncFileInfo> syncFileInfos = new List<SyncFileInfo>();
            // When both listings are empty, the method returns an empty list, which the caller
            // reports as nothing to sync.
            if (localFiles.Count == 0 && remoteFiles.Count == 0)
            {
                return syncFileInfos;
            }

            try
            {
                // ローカルのみのファイルはアップロード対象
                foreach (SyncFileInfo localFile in localFiles)
                {

                    // SingleOrDefault throws when two remote entries share a relative path. The
                    // exception is caught below, and the list built so far is returned.
                    SyncFileInfo remoteFile = remoteFiles.SingleOrDefault(r => r.RelativePath == localFile.RelativePath);

                    if (remoteFile == null)
                    {
                        if (localFile.PhysicallyExists == true)
                        {
                            localFile.Action = SyncAction.Upload;
                            syncFileInfos.Add(localFile);
                        }
                    }
                    else
                    {
                        // A matched remote entry is removed from the caller's list, so the second
                        // loop sees only files that exist remotely.
                        remoteFiles.Remove(remoteFile);

                        localFile.ModifiedOnRemote = remoteFile.ModifiedOnRemote;
                        // Only sizes are compared. For example, 100 and 100 bytes give Skip, which
                        // is left out of the result, while 100 and 120 give Conflict, which is
                        // kept.
                        localFile.Action = (localFile.Size == remoteFile.Size) ? SyncAction.Skip : SyncAction.Conflict;
                        if (localFile.Action == SyncAction.Conflict)
                        {
                            syncFileInfos.Add(localFile);
                        }
                    }
                }

                foreach (SyncFileInfo remoteFile in remoteFiles)
                {

                    remoteFile.Action = SyncAction.Download;
                    // Each download copies the remote modified time into the local time field.
                    remoteFile.ModifiedOnLocal = remoteFile.ModifiedOnRemote;
                    syncFileInfos.Add(remoteFile);
                }

            }
            catch (Exception ex)
            {
                // After an exception is shown, the entries collected so far are still returned.
                MesBox.ShowUnexpected(ex);
            }

            return syncFileInfos;
        }

        /// <summary>
        /// 対象ファイルの取得
        /// </summary>
        private List<SyncFileInfo> GetTargetFiles(SynchroPrmIO prm, List<SyncFileInfo> files)
        {
            if (prm == null || files == null)
            {
                return null;
            }

            // The setting is split on commas and empty pieces are dropped; an empty setting
            // returns every file unfiltered.
            var extenstions = prm.ExtensionAdopt.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (extenstions.Count() == 0)
            {
                return files;
            }

            extenstions = extenstions.Where(x => !string.IsNullOrEmpty(x)).ToArray();
            // A file is kept if its name ends with any listed piece, compared case-sensitively;
            // for example, "csv,.txt" keeps a.csv and b.txt but not c.TXT.
            return files.Where(c => extenstions.Any(@extension => c.FileName.EndsWith(@extension))).ToList();
        }

        #endregion

        #region BTSyncFilesReceived

        /// <summary>
        /// BTファイルSync後（確認メッセージ表示前）の処理をする
        /// </summary>
        /// <param name="isOpen">処理状態 trueはポートオープン</param>
        /// <returns>処理結果 trueはSuccse</returns>
        public static async Task<bool> DoWorkBTSyncFilesReceived(bool isOpen)
        {
            BaseSerialPort port = BTCommon.GetInstance();
            SynchroPrmIO prm = new SynchroPrmIO();
            prm.Read();

            if (isOpen)
            {
                // The port name is built from the stored number; for example, PortNo 5 gives COM5.
                var portName = string.Format("COM{0}", prm.PortNo);

                return await BTCommon.PortOpen(port, portName);
            }
            else
            {
                // Closing also releases the shared port instance, and this path always returns
                // true.
                BTCommon.PortClose(port);
                BTCommon.DeleteInstance();
            }

            return true;
        }

        #endregion

        #region Message

        /// <summary>
        /// ポートを閉じる際のメッセージ
        /// </summary>
        public static string CommunicationsMessage_CommPort
        {
            // This exposes the resource message used when the port is closed.
            get { return Resources.CommunicationsMessage_CommPort; }
        }

        #endregion
    }
}
