/*
 * Decides which screen the main menu actually opens. Before starting the requested activity, it
 * checks that a job is open. Depending on the path, it then checks for a selected road or surface,
 * a finished 3D station setup, a connected GNSS rover with VRS credentials, and coordinate system
 * and transform settings. If a check fails, it asks or warns the user and opens the matching
 * selection or setup screen instead. The GNSS overloads all run through DoWorkGNSSMain, then
 * DoWorkGNSSCore, then the rover and coordinate checks, using two callback fields that only the
 * six-argument overload sets. Separate helpers gate scanner measurement and stop Vision streaming
 * or measurement behind a progress dialog.
 */
using System;
using System.Threading.Tasks;
using SiteMeasure;
using ObveDex.Mobile;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
	/// <summary>
	/// メインメニュ用ツール
	/// </summary>
	public class MainMenuTool
	{
        /// <summary>
        /// メインメニューの種別
        /// </summary>
        public enum MainMenuType 
		{
			/// <summary>なし</summary>
            None,
			/// <summary>道路管理</summary>
            RoadManager,
            /// <summary>サーフェス管理</summary>
            SurfaceManager,
        };

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter">ファイルの読み書き</param>
		/// <param name="activityParents">メインメニュ</param>
		public MainMenuTool(DataCenter dataCenter, BaseActivity activityParents)
        {
            // The JobRoadCheck is built on the same DataCenter, so its open-job and open-road
            // answers reflect the data this tool reads.
            DataCenter = dataCenter;
            ActivityParents = activityParents;
            Instance = new JobRoadCheck(dataCenter);
        }

		/// <summary>ファイル読み書きコンテナ</summary>
        DataCenter DataCenter { get; set; }

		/// <summary>メインメニュ</summary>
        BaseActivity ActivityParents { get; set; }

		/// <summary>ジョブ・道路の確認</summary>
        JobRoadCheck Instance { get; set; }

		/// <summary>
		/// メインメニュー表示処理
		/// </summary>
		/// <param name="type">表示対象の画面</param>
        public void DoWork(Type type)
        {
            // With None, only the job-open check applies; after that the given screen is started
            // directly.
            DoWork(type, MainMenuType.None);
        }

		/// <summary>
		/// メインメニュー表示処理
		/// </summary>
		/// <param name="type">表示対象の画面</param>
		/// <param name="mode">メインメニューの種別</param>
		public async void DoWork(Type type, MainMenuType mode)
        {
            // The job check comes first on every path. If no job is open, the requested screen is
            // not started even when the user accepts; they are sent to job management instead.
            if (!Instance.IsOpenJob)
            {
                if (await Instance.ShowQuestion_SelectJob())
                {
                    ActivityParents.StartActivityModule(typeof(JobManagerActivity));
                }
            }
            else
            {
                switch (mode)
                {
                    case MainMenuType.RoadManager:
                        /// 道路管理
                        if (!Instance.IsOpenRoad)
                        {
                            // The road path only opens the requested screen once a road is open;
                            // otherwise the user is offered road selection.
                            if (await Instance.ShowQuestion_SelectRoad())
                            {
                                ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
                            }
                        }
                        else
                        {
                            ActivityParents.StartActivityModule(type);
                        }
                        break;
                    case MainMenuType.SurfaceManager:
                        // A SurfaceID of 0 is treated as no surface selected.
                        if (DataCenter.SurfaceData.SurfaceID == 0)
                        {
                            if (await Instance.ShowQuestion_SelectSurface())
                            {
                                ActivityParents.StartActivityModule(typeof(SurfaceSelectActivity));
                            }
                        }
                        else
                        {
                            // Station setup is checked only after a surface exists. A surface
                            // without a finished 3D station setup leads to the setup screen rather
                            // than the target.
                            if (!await Instance.Is3DStationSetupDone())
                            {
                                if (await Instance.ShowQuestion_SelectStationSetup(true))
                                {
                                    ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                                }
                            }
                            else
                            {
                                ActivityParents.StartActivityModule(type);
                            }
                        }
                        break;
                    case MainMenuType.None:
                        ActivityParents.StartActivityModule(type);
                        break;
                    // Any other enum value starts nothing and shows no message.
                    default:
                        break;
                }
            }
        }

		/// <summary>
		/// メインメニュー表示処理(GNSS用)
		/// </summary>
		/// <param name="type">表示対象の画面</param>
        public void DoWorkGNSS(Type type)
        {
            // The defaults require no open road and skip both the coordinate-system check and the
            // connection check.
            DoWorkGNSS(type, false, false);
        }

		/// <summary>
		/// メインメニュー表示処理(GNSS用)
		/// </summary>
        /// <param name="type">表示対象の画面</param>
        /// <param name="mode">道路管理前提か否か</param>
        /// <param name="coordNo">座標系が設定されているか確認するか否か</param>
        public async void DoWorkGNSS(Type type, bool mode, bool coordNo)
        {
            await DoWorkGNSSMain(type, mode, coordNo, false);
        }

		/// <summary>
		/// メインメニュー表示処理(GNSS用)
		/// </summary>
        /// <param name="type">表示対象の画面</param>
        /// <param name="mode">道路管理前提か否か</param>
        /// <param name="coordNo">座標系が設定されているか確認するか否か</param>
        /// <param name="comCheck">Com切断確認するか否か</param>
        /// <param name="checkConnectedGNSS">Com切断確認</param>
        /// <param name="startFragmentEx">FragmentStart</param>
        public async Task<bool> DoWorkGNSS(Type type, bool mode, bool coordNo, bool comCheck, funcDelegete1 checkConnectedGNSS, funcDelegete2 startFragmentEx)
        {
            // Clearing each field before adding means the delegate holds only this call's
            // callback, so earlier callers' handlers are never invoked again.
            OnCheckConnectedGNSS = null;
            OnCheckConnectedGNSS += checkConnectedGNSS;
            OnStartFragmentEx = null;
            OnStartFragmentEx += startFragmentEx;
            // Only this overload passes true for the connection check, so CheckGNSSRover runs only
            // after the callbacks above are set.
            return await DoWorkGNSSMain(type, mode, coordNo, true);
        }

        /// <summary>
        /// メインメニュー表示処理
        /// </summary>
        /// <param name="type">表示対象の画面</param>
        /// <param name="mode">道路管理前提か否か</param>
        /// <param name="coordNo">座標系が設定されているか確認するか否か</param>
        /// <param name="comCheck">Com切断確認</param>
        private async Task<bool> DoWorkGNSSMain(Type type, bool mode, bool coordNo, bool comCheck)
        {
            if (!Instance.IsOpenJob)
            {
                if (await Instance.ShowQuestion_SelectJob())
                {
                    // Unlike DoWork, the GNSS path passes a ParcelableData with Bool set to true
                    // to the job manager screen.
                    ParcelableData param = new ParcelableData();
                    param.Bool = true;
                    ActivityParents.StartActivityModule(typeof(JobManagerActivity), param);
                }
            }
            else if (mode)
            {
                if (!Instance.IsOpenRoad)
                {
                    if (await Instance.ShowQuestion_SelectRoad())
                    {
                        ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
                    }
                }
                else
                {
                    await DoWorkGNSSCore(type, mode, coordNo, comCheck);
                }
            }
            else
            {
                 await DoWorkGNSSCore(type, mode, coordNo, comCheck);
            }
            return false;
        }

        /// <summary>COM切断確認処理のCallBack</summary>
        public delegate Task<bool> funcDelegete1();
        public funcDelegete1 OnCheckConnectedGNSS;

        /// <summary>MainMenu→Fragment開始のCallBack</summary>
        public delegate void funcDelegete2(Type type);
        public funcDelegete2 OnStartFragmentEx;

        /// <summary>
        /// 画面開始
        /// </summary>
        /// <param name="type">Fragment種別</param>
        /// <param name="mode">道路管理前提か否か</param>
        /// <param name="coordNo">座標系が設定されているか否か</param>
        /// <param name="comCheck">COM切断判定</param>
        private async Task<bool> DoWorkGNSSCore(Type type, bool mode, bool coordNo, bool comCheck)
        {
            // There are four cases. With coordNo, the coordinate checks decide the screen; without
            // it, the target starts directly. With comCheck, the rover check runs first, and if it
            // fails the method returns false and starts nothing.
            if (coordNo)
            {
                if (comCheck)
                {
                    if (await CheckGNSSRover())
                    {
                        // CheckGNSSCoordinateNo is async void and not awaited. The true returned
                        // below therefore only means the rover check passed, not that the target
                        // screen was opened.
                        CheckGNSSCoordinateNo(type);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    CheckGNSSCoordinateNo(type);
                }
            }
            else
            {
                if (comCheck)
                {
                    if (await CheckGNSSRover())
                    {
                        ActivityParents.StartActivityModule(type);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    ActivityParents.StartActivityModule(type);
                }
            }

            return true;
        }

        /// <summary>
        /// GNSS ROVER側の設定確認
        /// </summary>
        private async Task<bool> CheckGNSSRover()
        {
            // The connection callback is invoked directly, so it must be set by the six-argument
            // DoWorkGNSS before this runs.
            if (await OnCheckConnectedGNSS())
            {
                // The rover correction-source parameters are read fresh on each call to learn the
                // configured correction type.
                BaseCorrectionDataSourceRtkPrmIO prmIO = new CorrectionDataSourceRtkRoverPrmIO();
                prmIO.Read();

                // Only the VRS correction type needs credentials; every other type passes once the
                // connection check succeeds.
                if (prmIO.CorrectionDataSourceType == GNSSSurveySettings.Type.VRS)
                {
                    GNSSSurveySettings gnssSurveySettings = GNSSSurveySettings.GetCurrentSettingsVRSRover();
                    if (gnssSurveySettings != null)
                    {
                        // An empty password or user ID opens the rover parameter fragment through
                        // the callback, and the check returns false. If no VRS settings are found,
                        // the check passes.
                        if (string.IsNullOrEmpty(gnssSurveySettings.VrsRover.Password) ||
                            string.IsNullOrEmpty(gnssSurveySettings.VrsRover.UserID))
                        {
                            OnStartFragmentEx(typeof(HardwareControlGNSSRoverPrmFragment));
                            return false;
                        }
                    }
                    return true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// GNSSの座標系確認
        /// </summary>
        /// <param name="type">Fragment種別</param>
        private async void CheckGNSSCoordinateNo(Type type)
        {
            // With no JobInfo, nothing is started and no message is shown.
            if (DataCenter.JobInfo != null)
            {
                // A CoordinateSystemNo of zero or less counts as unset. The user is warned and
                // sent to the job GNSS edit screen rather than the target.
                if (DataCenter.JobInfo.CoordinateSystemNo <= 0)
                {
                    ///メッセージ
                    await Instance.ShowWarning_SetCoordTrans();
                    ActivityParents.StartActivityModule(typeof(JobEditGNSSActivity));
                }
                else if (!await CheckGNSSTransCoord(type))
                {
                    /// メッセージ
                    return;
                }
                else
                {
                    ActivityParents.StartActivityModule(type);
                }
            }
        }

        private async Task<bool> CheckGNSSTransCoord(Type type)
        {
            if (DataCenter != null)
            {
                // The transform screen itself is let through. Otherwise an unfinished transform
                // would keep redirecting away from the only screen that can finish it.
                if (type == typeof(CoordTransActivity))
                {
                    return true;
                }

                TransCoordData data = DataCenter.TransCoordData;
                // A disabled transform needs no setup; only an enabled but unfinished one blocks
                // the target.
                if (data.Enable)
                {
                    if (data.IsSettingDone == false)
                    {
                        /// メッセージ
                        await Instance.ShowWarning_SetCoordTrans();
                        ActivityParents.StartActivityModule(typeof(CoordTransActivity));
                        return false;
                    }
                }
            }
            // A null DataCenter is treated as passing.
            return true;
        }

        /// <summary>
        /// SCANNER前処理
        /// </summary>
        public async void DoChckConnectionWithScanner(TSControl tsControl, Func<Task<bool>> checkConnectedTSCallBack, Action action)
        {
            DebugPrmIO IO = new DebugPrmIO();
            IO.Read();

            // Simulation communication bypasses the connection and model checks entirely.
            if (IO.CommWay == CommWay.Simulation)
            {
                action();
            }
            else if (await checkConnectedTSCallBack() && (tsControl != null) && (tsControl.ConnectionState == TSControl.TConnectionState.Connected))
            {
                // Scanner measurement needs both the scanner capability flag and an SX-series
                // model number; anything else shows the not-supported error.
                if (tsControl.InstInformation.Scanner && TSControl.IsSXSeries(tsControl.ModelNumber))
                {
                    action();
                }
                else
                {
                    //スキャナ計測をサポートしていません
                    await MesBox.ShowErrorAsync(AppResources.SurveyScanMessage_NotSurported);
                }
            }
        }

        /// <summary>
        /// Vision通信停止処理
        /// </summary>
        /// <param name="fragment"></param>
        public void StopTrackingVision(BaseDependOnOSCoreFragment fragment)
        {
            BaseApplication app = fragment.GlobalData;
            BaseMeasureTSView measure = app.BaseMeasureTSView;
            var tsControl = app.TSControl;

            // The first call is a probe with mode false. It returns true only if streaming or
            // measurement is active, so the dialog appears only when something needs stopping.
            if (!CheckTrackingVision(measure, tsControl, false)) return;

            var dialog = fragment.Progress;
            // A new progress dialog is created on the fragment's activity for the stop work.
            dialog = new CustomProgressDialog(fragment.Activity);
            dialog.Message = AppResources.CommonMessage_ProgressDoing; //処理中
            dialog.Show(() =>
            {
                // The second call with mode true does the stopping; the dialog is dismissed once
                // it returns.
                CheckTrackingVision(measure, tsControl, true);

                dialog.Dismiss();
            });
        }

        
        /// <summary>
        /// Vision通信停止処理確認
        /// </summary>
        bool CheckTrackingVision(BaseMeasureTSView instance, TSControl tsControl, bool mode)
        {
            // Without a connected TSControl, both probe and stop return false and nothing is
            // touched.
            if (tsControl != null && tsControl.ConnectionState == TSControl.TConnectionState.Connected)
            {
                //録画中
                if (ProjectSally.Ssi.VisionManager.IsStreaming)
                {
                    // In probe mode the first active item returns true at once. In stop mode the
                    // video is stopped and the method goes on to stop measurement too.
                    if (mode)
                    {
                        ProjectSally.Ssi.VisionManager.StopVideo();
                    }
                    else
                    {
                        return true;
                    }
                }
                //観測中
                if (instance != null)
                {
                    // Pre-measurement counts as active measurement as well.
                    if (instance.IsMeasureing || instance.IsPreMeasureing)
                    {
                        if (mode)
                        {
                            instance.StopMeasure();
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            // In stop mode the result is always false, so the return value only matters for the
            // probe.
            return false;
        }
    }
}
