/*
 * Lists the files held by a shared SynchroLogic and synchronizes one chosen file at a time.
 * OnInitialzeView adds one row per SyncFileInfo, in order, with subtext and colour taken from its
 * SyncAction. DoCheck asks the user to confirm the file and, for a conflict, which direction to
 * take, and stores the answer in IsDownload. DoWork then runs SynchroSyncManual in that direction,
 * so DoCheck must come first for the same item. DoWork also marks the row as synced and returns
 * true only once no file still needs an action.
 */
using ObveDex.Mobile.Common;
using GARTEBEX.DataExchange.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Drawing;
using Color = System.Drawing.Color;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Data Exchange view
    /// </summary>
    public class SynchroChoiceListView : BaseView
    {
        #region Constructors 

        /// <summary>
        /// The SynchroLogic instance is kept as given, and DoWork changes the Action of its
        /// SyncFiles entries in place.
        /// </summary>
        public SynchroChoiceListView( SynchroLogic synchroData)
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;

            SynchroData = synchroData;
        }

        #endregion Constructors 

        #region Properties (4) 

        private SynchroLogic SynchroData
        {
            get;
            set;
        }

        /// <summary>
        /// Written by DoCheck and read by DoWork. It is true for a Download entry, or when the user
        /// answered yes to the conflict question.
        /// </summary>
        private bool IsDownload
        {
            get;
            set;
        }


        /// <summary>
        /// Set only when SynchroSyncManual fails in DoWork and never cleared, so it can still hold
        /// an earlier failure after a later success.
        /// </summary>
        public string ErrorMessage
        {
            get;
            private set;
        }


        #endregion Properties 

        #region Methods 

        public override void OnInitialzeView()
        {
            // A null entry still gets a (null) row, so row i always matches SyncFiles[i]; DoWork
            // relies on that index match.
            ViewList.Clear();

            if (SynchroData != null)
            {
                if (SynchroData.SyncFiles != null)
                {
                    foreach (SyncFileInfo info in SynchroData.SyncFiles)
                    {
                        ViewList.Add(ConvertSyncFileInfoToViewObject(info));
                    }
                }
            }
        }

        /// <summary>
        /// The None and default labels are stacked, so None and any unlisted value both show the
        /// synced text.
        /// </summary>
        private static string GetSyncInfoString(SyncAction action)
        {
            switch (action)
            {
                case SyncAction.None:
                default:
                    return Properties.Resources.SynchronizerSyncAction_Sync;
                case SyncAction.Conflict:
                    return Properties.Resources.SynchronizerSyncAction_Conflict;
                case SyncAction.Upload:
                    return Properties.Resources.SynchronizerSyncAction_Local;
                case SyncAction.Download:
                    return Properties.Resources.SynchronizerSyncAction_Remote;
            }
        }

        private static ViewObject ConvertSyncFileInfoToViewObject(SyncFileInfo item)
        {
            ViewObject viewObject = null;
            if (item != null)
            {
                viewObject = new ViewObject();
                viewObject.SetData(item, string.Empty);
                viewObject.TextMain = item.FileName;
                viewObject.TextSub = GetSyncInfoString(item.Action);
                // Only None is blue; conflict, upload and download rows are pink until DoWork
                // turns them blue after a successful sync.
                viewObject.BackColor = (item.Action == SyncAction.None) ? Color.LightBlue : Color.LightPink;
                viewObject.ViewControlType = ViewControlType.ListView;
                viewObject.Image = AppResources.GetImage(DrawableType.SyncFile);
            }
            return viewObject;
        }

        /// <summary>
        /// A null item returns false without any dialog. A None item shows a warning and returns
        /// false.
        /// </summary>
        public async Task<bool> DoCheck(SyncFileInfo item)
        {
            if (item != null)
            {
                if (item.Action == SyncAction.None)
                {
                    MesBox.ShowWarning(String.Format(Properties.Resources.SynchronizerMessage_AlreadySynced, item.FileName));
                    return false;
                }

                if (item.Action == SyncAction.Conflict)
                {
                    // A conflict entry is expected to carry a remote time, because .Value throws
                    // InvalidOperationException when it is null.
                    DateTime remote = item.ModifiedOnRemote.Value;
                    var prm = new SynchroPrmIO();
                    prm.Read();
                    // Only the TCC service converts the remote time to local time, and only for
                    // the message text; Connect, Device and other services show it as stored.
                    switch (prm.Service)
                    {
                        case SynchroPrmIO.ServiceType.TCC:
                            remote = remote.ToLocalTime();
                            break;

                        case SynchroPrmIO.ServiceType.Connect:
                        case SynchroPrmIO.ServiceType.Device:
                        default:
                            break;
                    }

                    if (await MesBox.ShowQuestionAsync(String.Format(Properties.Resources.SynchronizerMessage_SynchroThisFile, item.FileName)) == false)
                    {
                        return false;
                    }

                    // The yes or no answer to this second question becomes the sync direction;
                    // cancelling the first question returns false and leaves IsDownload unchanged.
                    var isDownload = await MesBox.ShowQuestionAsync(String.Format(Properties.Resources.SynchronizerMessage_ConflictFile, item.FileName, remote.ToString(), item.ModifiedOnLocal.ToString()));
                    IsDownload = isDownload;
                    return true;
                }
                else
                {
                    string act = (item.Action == SyncAction.Download) ? Properties.Resources.SynchronizerSyncAction_Remote : Properties.Resources.SynchronizerSyncAction_Local;
                    if (await MesBox.ShowQuestionAsync(String.Format(Properties.Resources.SynchronizerMessage_SynchroThisFile, item.FileName, act)) == false)
                    {
                        return false;
                    }
                    // An Upload action, or any other non-Download action, gives false, which means
                    // the local copy is used.
                    IsDownload = (item.Action == SyncAction.Download);
                    return true;
                }
            }
            return false;
        }

        public async Task<bool> DoWork(SyncFileInfo item)
        {
            if (item == null)
            {
                return false;
            }
            // This is the same list object as SynchroData.SyncFiles, so the Action change below
            // updates the shared state.
            var conflictFiles = SynchroData.SyncFiles;
            var logic = new SynchroSyncManual(SynchroData, item, IsDownload);
            var result = await logic.DoWork();

            if (result)
            {
                
                // The row is found by reference to the item, and its index is reused in SyncFiles.
                // For example, if the item is third in the list, viewId is 2, so SyncFiles[2]
                // becomes None and row 2 turns blue. The range check covers a list that has
                // changed since the view was built.
                int viewId = ViewList.FindIndex(input => input.SelectItemData.Data == item);
                if( 0 <= viewId && viewId < conflictFiles.Count )
                {
                    conflictFiles[viewId].Action = SyncAction.None;
                    ViewList[viewId].BackColor = Color.LightBlue;
                    ViewList[viewId].TextSub = GetSyncInfoString(conflictFiles[viewId].Action);
                }

                // The first file that still needs an action gets its row pre-checked. For example,
                // actions [None, None, Conflict] check row 2; if every file is synced, FindIndex
                // gives -1 and nothing is checked.
                viewId = conflictFiles.FindIndex(x => x.Action != SyncAction.None);
                if( 0 <= viewId && viewId < ViewList.Count)
                {
                    ViewList[viewId].Checked = true;
                }
            }
            else
            {
                ErrorMessage = Properties.Resources.SynchronizerMessage_FaileSynchroFile;
                return false;
            }

            // This is reached only after a successful sync. A false result here means files
            // remain, unlike the failure path, which also sets ErrorMessage.
            if ( !conflictFiles.Any( x => x.Action != SyncAction.None ) )
            {
                return true;
            }
            return false;
        }
        #endregion Methods (1) 
    }
}
