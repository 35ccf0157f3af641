/*
 * Lists the remote directories available for synchronization, using the service stored in
 * SynchroPrmIO. For TCC, DoWork checks the internet connection, logs in through the shared
 * LoginContext, finds the file space whose name equals the TCC root path, and lists its
 * directories. For Device, it lists directories over the shared Bluetooth serial port instance.
 * Results go into JobLists, and a false return comes with ErrorMessage set for the TCC and Device
 * failures.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using GARTEBEX.DataExchange;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.Devices;
using GARTEBEX.DataExchange.WebClient;
using ObveDex.Mobile.App.Properties;
using System;

namespace ObveDex.Mobile.App
{
    #region SynchroSyncJob

    /// <summary>
    /// 同期（取得処理）
    /// </summary>
    public class SynchroSyncJob
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SynchroSyncJob()
        {
            this.JobLists = new List<SyncFileInfo>();
            // DoWork sets ErrorMessage on failure but does not reset it on success, so it holds
            // meaningful text only after a false return.
            this.ErrorMessage = string.Empty;
        }

        /// <summary>
        /// 作業リスト
        /// </summary>
        public List<SyncFileInfo> JobLists { get; private set; }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 処理の開始
        /// </summary>
        public bool DoWork()
        {
            // JobLists is cleared first, so a failed run leaves an empty list rather than the
            // previous result.
            this.JobLists.Clear();

            List<SyncFileInfo> infos = null;
            SynchroPrmIO prm = new SynchroPrmIO();
            prm.Read();
            switch (prm.Service)
            {
                case SynchroPrmIO.ServiceType.TCC:
                    if (!NetworkUtility.IsConnectedToInternet())
                    {
                        this.ErrorMessage = Resources.SynchronizerMessage_NotUseNetwork;
                        return false;
                    }

                    if (!DoTCCLogin(prm))
                    {
                        this.ErrorMessage = GetErrorMes();
                        return false;
                    }

                    // For TCC, a null listing, such as when no file space matches, still returns
                    // true, with JobLists left empty.
                    infos = DoTCCGetDirectories(prm);
                    if (infos != null)
                    {
                        this.JobLists = infos;
                    }

                    return true;

                case SynchroPrmIO.ServiceType.Device:
                    // For Device, null means failure with a message, while an empty list counts as
                    // success.
                    infos = DoBTGetDirectories(prm);
                    if (infos != null)
                    {
                        this.JobLists = infos;
                        return true;
                    }

                    this.ErrorMessage = Resources.SynchronizerMessage_FaileSynchroFile;
                    return false;
                case SynchroPrmIO.ServiceType.Connect:
                     // Connect falls through to return false and leaves ErrorMessage unchanged.
                     break;

            }

            return false;
        }

        #region DoTCCLogin
        /// <summary>
        /// TCCログイン
        /// </summary>
        /// <returns></returns>
        private static bool DoTCCLogin(SynchroPrmIO prm)
        {
            if (prm == null)
            {
                return false;
            }

            // The service address is the user's setting; it has no built-in default.
            LoginContext.Instance.TCCServerUrl = prm.TCCServerUrl;
            // Login state is held on the LoginContext.Instance singleton, which GetTCCFileSpace
            // and GetErrorMes read or update afterwards; the last argument is passed as null.
            return LoginContext.Instance.DoTCCLogin(
                prm.TCCDeviceID, prm.TCCPassword, prm.TCCOrganization, null);
        }

        #endregion

        #region DoGetFiles

        #region DoTCCGetDirectories
        /// <summary>
        /// TCC：同期情報の作成
        /// </summary>
        private static List<SyncFileInfo> DoTCCGetDirectories(SynchroPrmIO prm)
        {
            if (prm == null)
            {
                return null;
            }

            // The file space lookup runs before listing because it records the matching file space
            // ID on LoginContext.
            if (!GetTCCFileSpace(prm.PathRootTCC))
            {
                return null;
            }

            var mgt = new FileManager();
            var remote = new TCCDevice(SyncTool.GetTCCRemotePath(prm));

            return mgt.GetDirectories(remote);
        }

        /// <summary>
        /// TCC：ファイルスペースの取得
        /// </summary>
        /// <param name="pathRootTCC">TCCのルートパス</param>
        /// <returns>取得結果</returns>
        private static bool GetTCCFileSpace(string pathRootTCC)
        {
            try
            {
                var tcc = new TCCWebService();
                // Only file spaces of the user's own organization are requested.
                var filespaces = tcc.GetFileSpaces(OrgFilterTCC.MyOrg);

                if (!filespaces.EndedInSuccess)
                {
                    return false;
                }

                foreach (var item in filespaces.Result.filespaces)
                {
                    // Names must be exactly equal, compared case-sensitively, and the first match
                    // stops the search.
                    if (item.FileName == pathRootTCC)
                    {
                        LoginContext.Instance.SetTCCFileSpaceID(item.fileSpaceId);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is shown to the user and then falls through to return false, like
                // the not-found case.
                MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        #endregion

        /// <summary>
        /// BT：同期情報の作成
        /// </summary>
        private List<SyncFileInfo> DoBTGetDirectories(SynchroPrmIO prm)
        {
            if (prm == null)
            {
                return null;
            }

            BaseSerialPort port = GARTEBEX.DataExchange.Devices.BTCommon.GetInstance();
            // The listing uses the shared BTCommon port instance, which
            // SynchroSyncMain.DoWorkBTSyncFilesReceived opens and closes.
            return GARTEBEX.DataExchange.Devices.BTCommon.GetDirectory(port, prm.PathRootLocal, 60);
        }

        #endregion

        #region Errora
        /// <summary>
        /// TCCエラー文言取得
        /// </summary>
        /// <returns></returns>
        private static string GetErrorMes()
        {
            // The generic invalid-connection message covers every error code other than
            // Unavailable and LoginFaile.
            string erroMess = Resources.SynchronizerMessage_InvalidConnect;
            switch (LoginContext.Instance.Error)
            {
                case LoginContext.ErrorCode.Unavailable:
                    erroMess = Resources.SynchronizerMessage_NotUseNetwork;
                    break;

                case LoginContext.ErrorCode.LoginFaile:
                    erroMess = Resources.SynchronizerMessage_LoginFaile;
                    break;
            }

            return erroMess;
        }
        #endregion
    }

    #endregion
}
