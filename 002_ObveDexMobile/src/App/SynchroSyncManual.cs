/*
 * Transfers one selected file in the direction fixed at construction. Which route it takes depends
 * on the service type read from SynchroPrmIO. TCC goes through a FileManager between a local and a
 * TCC device, and Device goes through the shared BTCommon instance. Connect and any other service
 * transfer nothing and return false.
 */
using System;
using System.IO;

using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Gnss;

using Brimeto.Ssi.Interfaces.Scanner;

using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using GARTEBEX.DataExchange.Models;

using System.Windows;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 同期マネージャーを表します。
    /// </summary>
    public class SynchroSyncManual
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SynchroSyncManual(SynchroLogic synchroData, SyncFileInfo info, bool isDownload)
        {
            SynchroData = synchroData;
            SelectInfo = info;
            IsDownload = isDownload;
        }
        private SynchroLogic SynchroData { get; set; }
        private SyncFileInfo SelectInfo { get; set; }
        private bool IsDownload { get; set; }

        /// <summary>
        /// 作業起動
        /// </summary>
        public async System.Threading.Tasks.Task<bool> DoWork()
        {
            // The settings are read fresh on each DoWork call, so a changed service applies to the
            // next transfer.
            SynchroPrmIO iprm = new SynchroPrmIO();
            iprm.Read();

            switch (iprm.Service)
            {
                case SynchroPrmIO.ServiceType.TCC:
                    // The TCC path runs synchronously, and its result becomes the task's result.
                    return DoWorkTCC();
                case SynchroPrmIO.ServiceType.Device:
                    return await DoWorkBT();   // UI Threadからの呼び出し
                case SynchroPrmIO.ServiceType.Connect:
                default:
            	    break;
            }

            return false;
        }
        private bool DoWorkTCC()
        {
            // The local device is built on SynchroData.LocalPath and the TCC device on RemotePath.
            // IsDownload alone picks the direction.
            GARTEBEX.DataExchange.Devices.LocalDevice local = new GARTEBEX.DataExchange.Devices.LocalDevice(SynchroData.LocalPath);
            GARTEBEX.DataExchange.Devices.TCCDevice tccdevice = new GARTEBEX.DataExchange.Devices.TCCDevice(SynchroData.RemotePath);
            GARTEBEX.DataExchange.FileManager fileManager = new GARTEBEX.DataExchange.FileManager();
            if (IsDownload) {
                return fileManager.DownloadFile(local, tccdevice, SelectInfo);
            }
            else {
                return fileManager.UploadFile(local, tccdevice, SelectInfo);
            }
        }
        private async System.Threading.Tasks.Task<bool> DoWorkBT()
        {
            // One instance from GetInstance is used for both receiving and sending.
            var sprt = GARTEBEX.DataExchange.Devices.BTCommon.GetInstance();
            if (IsDownload)
            {
                // プロジェクトフォルダ固定で作成
                String relatpath = System.IO.Path.Combine(SynchroData.RemotePath, SelectInfo.RelativePath);
                // A download is received into RemotePath joined with the file's relative path,
                // whereas an upload passes the whole SyncFileInfo.
                return await GARTEBEX.DataExchange.Devices.BTCommon.ReceiveFile(sprt, relatpath, 60);
            }
            else
            {
                return await GARTEBEX.DataExchange.Devices.BTCommon.SendFile(sprt, SelectInfo, 60, false);
            }
        }
    }
}
