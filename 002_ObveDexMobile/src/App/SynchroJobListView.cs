/*
 * Lists the sync jobs found locally and on the remote service and starts synchronizing a chosen
 * one. GetJobInfo runs SynchroSyncJob to get the remote list and reads the subfolders of the
 * configured local root. It merges the two by name, with local entries winning, sorts the result
 * newest first and rebuilds ViewList. Only entries that have exactly one of a local or a remote
 * time become rows. DoWork builds the local and remote paths for the chosen job and runs
 * SynchroSyncMain. It returns true when that finishes, null when a manual sync is still needed, or
 * false on failure with ErrorMessage set.
 */
using ObveDex.Mobile.Common;
using GARTEBEX.DataExchange.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Data Exchange view
    /// </summary>
    public class SynchroJobListView : BaseView
    {
        #region Constructors 

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchroJobListView"/> class.
        /// </summary>
        public SynchroJobListView( SynchroLogic synchroData)
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;

            SynchroData = synchroData;
        }

        /// <summary>
        /// NameNew sorts names ascending and NameOld descending. DateNew puts the newest first.
        /// GetJobInfo uses only DateNew.
        /// </summary>
        private enum SortWay
        {
            DateNew = 0,
            DateOld = 1,
            NameNew = 2,
            NameOld = 3,
        }
        #endregion Constructors 

        #region Properties (4) 
        private SynchroLogic SynchroData
        {
            get;
            set;
        }

        public string ErrorMessage
        {
            get;
            private set;
        }


        #endregion Properties 

        #region Methods (9) 

        public override void OnInitialzeView()
        {
            // Adds a placeholder row, which GetJobInfo replaces only when it succeeds; a failed
            // GetJobInfo leaves the placeholder in place.
            ViewList.Add(new ViewDetail());
        }

        public bool GetJobInfo()
        {
            var logic = new SynchroSyncJob();
            // When SynchroSyncJob fails, ViewList is left unchanged and only the job's
            // ErrorMessage is copied.
            bool ret = logic.DoWork();

            if (ret)
            {
                var prm = new SynchroPrmIO();
                prm.Read();

                var localList = GetLocalJobLists(prm.PathRootLocal);
                var finalList = MixJobList(localList, logic.JobLists);

                SortJobList(SortWay.DateNew, ref finalList);

                // A property cannot be passed by ref, so a local that points to the same list is
                // passed; IntializeListView clears and refills ViewList itself.
                var target = this.ViewList;
                IntializeListView(finalList, ref target);
                return true;
            }

            this.ErrorMessage = logic.ErrorMessage;
            return false;
        }

        private static List<SyncFileInfo> GetLocalJobLists(string rootPath)
        {
            var localPath = SyncTool.GetPathRoot(rootPath);
            // The root folder is created when it is missing, so GetDirectories does not throw
            // DirectoryNotFoundException. A null or empty path gives an empty list.
            if (!string.IsNullOrEmpty(localPath) && !System.IO.Directory.Exists(localPath))
            {
                System.IO.Directory.CreateDirectory(localPath);
            }

            List<SyncFileInfo> retList = new List<SyncFileInfo>();
            if (!string.IsNullOrEmpty(localPath))
            {
                DirectoryInfo dir = new DirectoryInfo(localPath);

                foreach (var subDir in dir.GetDirectories())
                {
                    var info = new SyncFileInfo();
                    info.FileName = subDir.Name;
                    // The folder's last access time, not its write time, serves as the local time;
                    // it drives both the sort order and the displayed date.
                    info.ModifiedOnLocal = subDir.LastAccessTime;
                    info.IsDirectory = true;
                    info.IsRemoteFile = false;
                    retList.Add(info);
                }
            }

            return retList;
        }

        /// <summary>
        /// Local entries come first; a remote entry is added only when no entry already in the list
        /// has exactly the same FileName. For example, local [A] and remote [A, B] give [A (local),
        /// B (remote)], and a repeated remote name is dropped as well.
        /// </summary>
        private static List<SyncFileInfo> MixJobList(List<SyncFileInfo> localList, List<SyncFileInfo> remoteList)
        {
            var mixList = new List<SyncFileInfo>();
            if (localList != null)
            {
                foreach (var item in localList)
                {
                    mixList.Add(item);
                }
            }

            if (remoteList != null)
            {
                foreach (var item in remoteList)
                {
                    if (mixList.Find(input => input.FileName == item.FileName) == null)
                    {
                        mixList.Add(item);
                    }
                }
            }

            return mixList;
        }

        private static void SortJobList(SortWay way, ref List<SyncFileInfo> list)
        {
            switch (way)
            {
                case SortWay.NameNew:
                    CompareJobName(false, ref list);
                    break;

                case SortWay.NameOld:
                    CompareJobName(true, ref list);
                    break;

                case SortWay.DateNew:
                    CompareDateTime(false, ref list);
                    break;

                case SortWay.DateOld:
                    CompareDateTime(true, ref list);
                    break;

                default:
                    break;
            }
        }

        private static void CompareJobName(bool sortOrder, ref List<SyncFileInfo> list)
        {
            list.Sort((aa, bb) =>
                {
                    // string.Compare is culture-sensitive. With sortOrder true the result is
                    // negated, which gives descending order.
                    var retValue = string.Compare(aa.FileName, bb.FileName);
                    return (sortOrder) ? retValue * (-1) : retValue;
                });
        }

        private static void CompareDateTime(bool sortOrder, ref List<SyncFileInfo> list)
        {
            list.Sort((aa, bb) =>
            {
                // The local time is used if present, otherwise the remote time; an entry with
                // neither makes .Value throw during the sort. List.Sort is not stable, so entries
                // with equal times may end up in any order.
                var aTime = (aa.ModifiedOnLocal.HasValue) ? aa.ModifiedOnLocal.Value : aa.ModifiedOnRemote.Value;
                var bTime = (bb.ModifiedOnLocal.HasValue) ? bb.ModifiedOnLocal.Value : bb.ModifiedOnRemote.Value;

                int retValue = 0;
                if (!sortOrder)
                {
                    // Comparing b to a gives newest first. For example, a at 10:00 and b at 12:00
                    // return a positive value, so b is placed before a.
                    retValue = DateTime.Compare(bTime, aTime);
                }
                else
                {
                    retValue = DateTime.Compare(aTime, bTime);
                }
                return retValue;
            });
        }

        private static void IntializeListView(List<SyncFileInfo> list, ref List<BaseViewObject> viewList)
        {
            viewList.Clear();

            foreach (var item in list)
            {
                // A mode of true shows the local time in the subtext, and false shows the remote
                // time.
                bool mode = false;
                if (item.ModifiedOnLocal.HasValue)
                {
                    if (!item.ModifiedOnRemote.HasValue)
                    {
                        mode = true;
                    }
                    else
                    {
                        // An entry with both times is skipped, as is one with neither, so only
                        // local-only and remote-only jobs are listed.
                        continue;
                    }
                }
                else
                {
                    if (!item.ModifiedOnRemote.HasValue)
                    {
                        continue;
                    }
                    else
                    {
                        mode = false;
                    }
                }
                viewList.Add(ConvertSyncFileInfoToViewObject(item, mode));
            }
        }

        private static ViewObject ConvertSyncFileInfoToViewObject(SyncFileInfo item, bool mode)
        {
            ViewObject viewObject = null;
            if (item != null)
            {
                viewObject = new ViewObject();
                viewObject.SetData(item, string.Empty);
                viewObject.TextMain = item.FileName;
                viewObject.TextSub = mode ? ToLocalTime(item.ModifiedOnLocal) : ToLocalTime(item.ModifiedOnRemote);
                viewObject.ViewControlType = ViewControlType.ListView;
                viewObject.Image = AppResources.GetImage(DrawableType.Icon_Job);
            }
            return viewObject;
        }

        private static string ToLocalTime( DateTime? input )
        {
            if (input.HasValue)
            {
                var val = input.Value;
                // A DateTime with Kind Local, such as a folder access time, is returned unchanged.
                // A value with Kind Unspecified is treated as UTC and shifted.
                return val.ToLocalTime().ToString(Properties.Resources.DataEditFormCtrl_DateFormat);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns true when the sync finished, null when a manual sync is needed, and false for a
        /// null item or a failed sync.
        /// </summary>
        public bool? DoWork( SyncFileInfo item)
        {
            if ( item == null )
            {
                return false;
            }

            string localPath = null, remotePath = null;
            GetLoalRemotePath(item, out localPath, out remotePath);

            var logic = new SynchroSyncMain(SynchroData, localPath, remotePath);
            bool ret = logic.DoWork();

            if (ret)
            {
                bool needManual = logic.IsNeedManualSync;
                if (!needManual)
                {
                    return true;
                }
                // Null means SynchroSyncMain succeeded but reported IsNeedManualSync, so the
                // outcome is neither plain success nor failure.
                return null;
            }
            else
            {
                // When the sync logic gives no message, the previous ErrorMessage is kept.
                if (!string.IsNullOrEmpty(logic.ErrorMessage))
                {
                    ErrorMessage = logic.ErrorMessage;
                }
                return false;
            }
        }

        private static void GetLoalRemotePath(SyncFileInfo item, out string localPath, out string remotePath)
        {
            var prm = new SynchroPrmIO();
            prm.Read();
            var basePath = SyncTool.GetPathRoot(prm.PathRootLocal);

            localPath = System.IO.Path.Combine(basePath, item.FileName);
            remotePath = string.Empty;

            switch (prm.Service)
            {
                case SynchroPrmIO.ServiceType.TCC:
                    // TCC remote paths always use forward slashes. For example, a job "J" with
                    // work group "W" and device "D" gives "/W/D/Brimeto SCS900 Data/J".
                    remotePath = SyncTool.GetTCCRemotePath(prm) + "/" + item.FileName;
                    break;

                case SynchroPrmIO.ServiceType.Device:
                    // Because GetPathRoot returns its input, for Device the remote path is the
                    // same as localPath.
                    remotePath = System.IO.Path.Combine(prm.PathRootLocal, item.FileName);
                    break;

                // For Connect and any other service, remotePath stays empty.
                case SynchroPrmIO.ServiceType.Connect:
                default:
                    break;
            }
        }
        #endregion Methods (1) 
    }
}
