/*
 * Wraps a DataCenter to answer three precondition questions: is a job database open, is a road
 * selected, and is the instrument station set up. It also shows the matching question or warning
 * dialogs. Each instance property delegates to a static helper that takes the DataCenter, so a
 * null DataCenter yields false. The checks and the dialogs are independent, and pairing them is
 * left to the caller.
 */
using System;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 情報チェック用
    /// </summary>
    public class JobRoadCheck
    {
        private DataCenter DataCenter { get; set; }

        public JobRoadCheck(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
        }

        /// <summary>
        /// 開いているジョブが有るか調べる
        /// </summary>
        public bool IsOpenJob
        {
            get { return IsOpenJobMain(DataCenter); }
        }

        private static bool IsOpenJobMain(DataCenter dataCenter)
        {
            // A job counts as open only when the connection object exists and reports IsOpen; a
            // connection that exists but is closed returns false.
            if (dataCenter != null && dataCenter.DBConnection != null && dataCenter.DBConnection.IsOpen)
            { 
                return true;
            }
            return false;
        }

        /// <summary>
        /// 開いている出来形管理（路線）が有るか調べる
        /// </summary>
        public bool IsOpenRoad
        {
            get { return IsOpenRoadMain(DataCenter); }
        }

        private static bool IsOpenRoadMain(DataCenter dataCenter)
        {
            // Unlike IsOpenJobMain, this does not test DBConnection.IsOpen. It needs a Horizontal
            // with a positive ID, so the 0 that RoadManager.Delete writes into HorizontalID makes
            // this false.
            return (dataCenter != null && dataCenter.DBConnection != null 
                && dataCenter.Horizontal != null && dataCenter.Horizontal.HorizontalID > 0);
        }

        /// <summary>
        /// 機器の据付設定をしているか調べる
        /// </summary>
        public bool IsStationSetupDone
        {
            get { return IsStationSetupDoneMain(DataCenter); }
        }

        /// <summary>
        /// Public and static so it can be called with any DataCenter without creating a
        /// JobRoadCheck. It returns false when the DataCenter or its CurrentStation is null.
        /// </summary>
        public static bool IsStationSetupDoneMain(DataCenter dataCenter)
        {
            return (dataCenter != null && dataCenter.CurrentStation != null && dataCenter.CurrentStation.SetupDone);
        }

        /// <summary>
        /// ジョブがないと表示する
        /// </summary>
        public async Task<bool> ShowQuestion_SelectJob()
        {
            // Returns the bool that the question dialog yields once the user answers.
            return (await Common.MesBox.ShowQuestionAsync(Properties.Resources.MainMenuMessage_SelectJob));
        }

        /// <summary>
        /// 開いている出来形管理（路線）がないと表示する
        /// </summary>
        public async Task<bool> ShowQuestion_SelectRoad()
        {
            return (await Common.MesBox.ShowQuestionAsync(Properties.Resources.MainMenuMessage_SelectRoad));
        }

        /// <summary>
        /// 開いている面データがないと表示する
        /// </summary>
        public async Task<bool> ShowQuestion_SelectSurface()
        {
            return (await Common.MesBox.ShowQuestionAsync(Properties.Resources.MainMenuMessage_SelectSurface));
        }

        /// <summary>
        /// 機器の据付がないと表示する
        /// </summary>
        public async Task<bool> ShowQuestion_SelectStationSetup(bool is3D = false)
        {
            // Picks the 3D message when is3D is true; both branches return the dialog's bool
            // answer.
            if (is3D)
                return (await Common.MesBox.ShowQuestionAsync(Properties.Resources.MainMenuMessage_SelectStationSetup3D));
            else
                return (await Common.MesBox.ShowQuestionAsync(Properties.Resources.MainMenuMessage_SelectStationSetup));
        }

        public async Task<bool> ShowWarning_SetCoordTrans()
        {
            return (await Common.MesBox.ShowWarningAsync(Properties.Resources.MainMenuMessage_SetCoordTrans));
        }

        /// <summary>
        /// 機器の据付をチェック 垂直補正つき
        /// </summary>
        public async Task<bool> Is3DStationSetupDone()
        {
            // The null-conditional passes a null station when DataCenter is null; how that case
            // and the two flags are handled is decided by StationTools.CheckStationSetup.
            return (await StationTools.CheckStationSetup(DataCenter?.CurrentStation , true, false));
        }

    }
}
