/*
 * Holds application-wide state for the Android app and manages the connection life cycle of a TS
 * or GNSS instrument and of a USB serial link. The constructor sets up job logic, the registry
 * database path, saved units, the package tool, correction data and a timestamp log. The many
 * properties then carry data and logic objects that screens share. Connection events arrive at
 * OnConnectionChanged or OnSerialConnectionChanged, which unhook handlers, disconnect, update the
 * status bar through the activity's dispatcher and ask the user whether to reconnect. The private
 * m_IsShowMsg flag is shared by these paths and by the connection checks so that connection
 * dialogs do not pile up. ConnectInstrumnetStylePrmIO.IsGNSS decides which device path runs, and
 * SelectData groups the coordinates and raw observations chosen across screens.
 */
using System;
using System.Collections.Generic;
using Android.App;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System.Threading.Tasks;
using System.IO;
using Android.Content;
using Android.OS;
using ObveDex.Mobile.DataExchange;
using ObveDex.Mobile.DBManager;

namespace MelteRex.Droid
{
    /// <summary>
    /// Shared application state plus connection handling. A static instance, _globalData, is
    /// created when the type is first used, so this constructor runs at least once for it.
    /// CommDisconnect and CommDisconnectAsync detach _globalData's handler rather than this
    /// instance's.
    /// </summary>
    public class BaseApplication
    {
        #region Public Function

        /// <summary>
        /// 点名を更新するか
        /// </summary>
        public bool PointNameUpdate { get; set; } = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseApplication()
        {
            // Job Logic 初期化
            JobLogic = new JobLogic();

            // Created before RegistryMgr.Initialize below, which receives this connection together
            // with the database path.
            DBConnectionForRegistry = new DBConnection();

            // [T-Trac]コンパクトハウジングの対応(AppDataのパスを取得)
            string appData = JobLogic.GetFolderPath(ConstantData.AppPath);

            // ダウンロードフォルダ配下のアプリケーションフォルダ（エラーログ・ログ送信の出力先）
            Directory.CreateDirectory(Path.Combine(ConstantData.AppDownloadPath, ConstantData.AppPath));

            // [T-Trac]コンパクトハウジングの対応(AppRegistry配下にコピー可能ならコピー)
            string registryDBPath = string.Empty;
            // Chooses where the registry database lives. When CopyRegistryFile returns true, the
            // file is under AppRegistryPath; otherwise it is under the AppData folder that
            // JobLogic resolved above. JobLogic must therefore exist before this point.
            if (ConstantData.CopyRegistryFile())
            {
                // For example, with CopyRegistryFile true the path is AppRegistryPath combined
                // with RegistryFile, and the appData value is used only for the timestamp log.
                registryDBPath = Path.Combine(ConstantData.AppRegistryPath, ConstantData.RegistryFile);
            }
            else
            {
                // Fallback location inside the folder returned by JobLogic.GetFolderPath for
                // ConstantData.AppPath.
                registryDBPath = Path.Combine(appData, ConstantData.RegistryFile);
            }

            // Registry DB 初期化
            RegistryMgr.Initialize(DBConnectionForRegistry, registryDBPath);

            // 保存した単位・表示桁を反映
            var unitPrmIO = new UnitPrmIO();
            // Read loads the stored unit and digit settings, and Apply then puts them into effect.
            // This pair runs after the registry database has been initialized.
            unitPrmIO.Read();
            // Apply has nothing to apply until Read has run on the same instance, so the two calls
            // keep this order.
            unitPrmIO.Apply();

            // Package Tool 初期化
            AppPackageTool.Initialize(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name);

            // LanriDor Control
            this.TSControl = null;
            // Neither device control exists at start-up; both stay null until a connection is made
            // elsewhere. The connection checks below treat null as not connected.
            this.GNSSControl = null;

            // デフォルト画面ID
            this.DisplayID = 1;

            // データ
            this.SelectData = new SelectData();
            // No activity is known yet. Code paths that touch Activity.Dispatcher or
            // Activity.StartActivity rely on a screen having set this later.
            this.Activity = null;

            // 追加測量の標高補正・縮尺補正情報
            this.TargetSetData = TargetSetReg.ReadCurrent();

            //IOエラー情報（レジストリにデータを保存しない）
            this.IOErrorInfo = new ErrorInfo();

            //Timestampログ初期化
            TimeLogger.Initialize(appData, "TimeStamp.log");
        }

        /// <summary>
        /// レジストリアクセス用のデータベースコネクションをプロパティで取得
        /// </summary>
        private DBConnection DBConnectionForRegistry { get; set; }

        /// <summary>
        /// データを一括管理するクラスのインスタンスを、二重にならないようにプロパティで取得
        /// </summary>
        public DataCenter DataCenter
        {
            // Delegates to JobLogic, so this class keeps no DataCenter of its own and both always
            // refer to the same instance.
            get { return JobLogic.DataCenter; }
        }

        /// <summary>
        /// Job Logic プロパティ
        /// </summary>
        public JobLogic JobLogic { get; private set; }

        /// <summary>
        /// TS制御を取得
        /// </summary>
        public TSControl TSControl { get; set; }

        /// <summary>
        /// GNSS制御を取得
        /// </summary>
        public GNSSControl GNSSControl { get; set; }
        
        /// <summary>
        /// SelectDataを取得
        /// </summary>
        public SelectData SelectData { get; set; }

        /// <summary>
        /// [ホーム]画面の表示IDを取得
        /// </summary>
        /// <remarks>2D:1, 3D:2</remarks>
        public int DisplayID { get; set; }

        /// <summary>
        /// 右上のアプリケーションに共通のステータスバーの状態を制御するクラスを取得
        /// </summary>
        public BaseActivity Activity { get; set; }

        /// <summary>
        /// USBシリアルインスタンスの取得
        /// </summary>
        public BaseUsbSerial UsbSerial { get; set; }

        /// <summary>
        /// GNSSで測定中を判定するプロパティを取得
        /// </summary>
        public bool IsGNSSStartSurvey { get; set; }

        public bool IsGNSSStartSurveyForR4s { get; set; }

        public bool IsGNSSShowBaseRTKForR4s { get; set; }

        /// <summary>
        /// 動画制御中かを判定
        /// </summary>
        public bool IsAlreadyStartVideo { get; set; }

        /// <summary>
        /// TS電池残量要警告表示を取得する。
        /// </summary>
        public bool ShowBatteryLevelWaning { get; set; }

        /// <summary>
        /// ハードウェア制御くが表示強いているか？
        /// </summary>
        public bool IsShowHardWare { get; set; }

        /// <summary>
        /// 測定データはいできヽ支か？
        /// </summary>
        public bool IsMeasureEditable { get; set; }

        /// <summary>
        /// ジョブを開いて復帰した
        /// </summary>
        public bool IsJobRetrun { get; set; }

        /// <summary>
        /// 標高補正・縮尺補正情報を取得する VI_23_0177 
        /// </summary>
        public TargetSetData TargetSetData { get; set; }

        /// <summary>
        /// ジョブのデータ出力に失敗した情報
        /// </summary>
        public ErrorInfo IOErrorInfo { get; set; }

        /// <summary>
        /// アプリケーション パッケージを取得
        /// </summary>
        public uint Package
        {
            // Read from AppPackageTool, which the constructor initializes with the executing
            // assembly's name. The value is only meaningful after construction.
            get { return AppPackageTool.Package; }
        }

        /// <summary>
        /// 座標をプロットした際の座標の範囲(二次元平面座標 XY)の範囲情報(最大、最小)を取得・設定
        /// </summary>
        public Coordinate[] ZoomRange { get; set; }

        /// <summary>
        /// 座標をプロットした際の座標の範囲(路線座標 AVL)の範囲情報(最大、最小)を取得・設定
        /// </summary>
        public Coordinate[] ZoomRangeXSection { get; set; }

        /// <summary>
        /// 座標をプロットした際の座標の範囲(局所座標)の範囲情報(最大、最小)を取得・設定
        /// </summary>
        public Coordinate[] ZoomRangeLocal { get; set; }

        /// <summary>
        /// 観測点編集クラスを取得/設定
        /// </summary>
        public DataEditLogic DataEditLogic { get; set; }

        /// <summary>
        /// 路線座標系入力画面制御クラスを取得/設定
        /// </summary>
        public SurveyFormCtrlLogic SurveyFormCtrlLogic { get; set; }

        /// <summary>
        /// 水盛り／遣り方枠情報入力クラスを取得/設定
        /// </summary>
        public BatterRailLogic BatterRailLogic { get; set; }

        /// <summary>
        /// 道路計算入力画面制御クラスを取得/設定
        /// </summary>
        public StakeoutLogic StakeoutLogic { get; set; }

        /// <summary>
        /// ScanDataを取得/設定
        /// </summary>
        public ScanData ScanData { get; set; }

        /// <summary>
        /// ScanDataを取得/設定
        /// </summary>
        public ScanExportData ScanExportData { get; set; }

        /// <summary>
        /// RemoteDataを取得/設定
        /// </summary>
        public RemoteData RemoteData { get; set; }

        /// <summary>
        /// StationKnownPointLogicDataを取得/設定
        /// </summary>
        public StationKnownPointLogicData StationKnownPointLogicData { get; set; }

        /// <summary>
        /// StationResectionPointLogicDataを取得/設定
        /// </summary>
        public StationResectionPointLogicData StationResectionPointLogicData { get; set; }

        /// <summary>
        /// StationknownLineLogicDataを取得/設定
        /// </summary>
        public StationknownLineLogicData StationknownLineLogicData { get; set; }

        /// <summary>
        /// StationBenchmarkLogicDataを取得/設定
        /// </summary>
        public StationBenchmarkLogicData StationBenchmarkLogicData { get; set; }

        public LockAndGoInfo LockAndGo { get; set; }

        public XSecRoadData XSecRoadData { get; set; }

        #region VI_23_0113_路線座標 追加測量　▶
        /// <summary>
        /// BasicMeasureOffsetLogicを取得/設定
        /// </summary>
        public BasicMeasureOffsetLogic BasicMeasureOffsetLogic { get; set; }

        /// <summary>
        /// StakeoutOffsetLogicを取得/設定
        /// </summary>
        public BaseStakeoutOffsetLogic StakeoutOffsetLogic { get; set; }
        #endregion

        #region VI_23_0114_路線座標 追加測量 ▶
        /// <summary>
        /// StakeoutAngleDistanceLogic を取得/設定
        /// </summary>
        public StakeoutAngleDistanceLogic StakeoutAngleDistanceLogic { get; set; }
        #endregion

        #region VI_23_0117_道路コーナー座標計算　▶
        public StakeoutCornerLogic StakeoutCornerLogic { get; set; }
        #endregion

        #region VI_23_0118_道路キロポスト座標計算　▶
        /// <summary>
        /// 道路Division座標計算クラスを取得/設定
        /// </summary>
        public BaseStakeoutDivisionLogic StakeoutDivisionLogic { get; set; }
        #endregion

        #region VI_23_0119_道路定点座標計算　▶
        /// <summary>
        /// 道路定点座標計算クラスを取得/設定
        /// </summary>
        public StakeoutRoadPointLogic StakeoutRoadPointLogic { get; set; }
        #endregion

        #region VI_23_0120_座標計算　▶
        /// <summary>
        /// CogoLogic
        /// </summary>
        public CogoLogic CogoLogic { get; set; }
        #endregion

        #region VI_23_0121_二線の交点　▶
        /// <summary>
        /// CogoIntersectionLogic
        /// </summary>
        public CogoIntersectionLogic CogoIntersectionLogic { get; set; }
        #endregion

        #region VI_23_0122_入力座標より到達座標計算 ▶
        /// <summary>
        /// CogoAngleDistanceLogic
        /// </summary>
        public CogoAngleDistanceLogic CogoAngleDistanceLogic { get; set; }
        #endregion

        #region VI_23_0123_面積分割計算 ▶
        /// <summary>
        /// The property name CalcAreaLogic differs from its type CogoAreaLogic; callers use the
        /// property name.
        /// </summary>
        public CogoAreaLogic CalcAreaLogic { get; set; }
        #endregion

        #region VI_23_0112_路線座標 複数測点測量 ▶
        /// <summary>
        /// SurveyXSectionEditLogic
        /// </summary>
        public SurveyXSectionEditLogic SurveyXSectionEditLogic { get; set; }
        #endregion

        #region VI_21_3_0068_観測点自動保存設定
        /// <summary>
        /// Exportフィルター情報を保持する
        /// </summary>
        public DataExchangeParam.Export_Filter ExportFilter { get; set; }
        #endregion

        #region VI_25_10_0214_自動保存仕様見直し
        /// <summary>
        /// Exportフィルター情報を保持する建機GNSSレデーブル出力用の自動保存設定
        /// </summary>
        public DataExchangeParam.Export_FilterGNSSLedger ExportFilterGNSSLedger { get; set; }
        #endregion

        /// <summary>
        // VI_23_0028
        ///EditCoordDetailLogicを取得/設定
        /// </summary>
        public DataEditCoordDetailLogic DataEditCoordDetailLogic { get; set; }

        #region 追加縦断横断

        /// <summary>
        /// TraverseDataを取得/設定
        /// </summary>
        public TraverseData SurveyTranverseLogic { get; set; }

        #endregion

        #region 路面出来形管理
        /// <summary>
        /// SynchroLogicを取得/設定
        /// </summary>
        public SynchroLogic SynchroSyncLogic { get; set; }

        #endregion

        /// <summary>
        /// 路面出来形管理計測データ取得/設定
        /// </summary>
        public SurfaceMeasureData SurfaceMeasureData { get; set; }

        /// <summary>
        /// [基本測量][TS]制御を取得
        /// </summary>
        public BaseMeasureTSView BaseMeasureTSView { get; set; }
        #endregion
        #region Private Procedure
        #region Public memberを削除 VI_23_0144
        /// <summary>
        /// Disconnect Communication.
        /// </summary>
        public void CommDisconnect()
        {
            // The handlers being detached here are the ones belonging to the static _globalData
            // instance, not necessarily this instance's.
            var globalData = _globalData;

            // The branch follows the configured instrument style, not which control happens to be
            // non-null. In TS mode a non-null GNSSControl is left untouched, and the reverse holds
            // in GNSS mode.
            if (!ConnectInstrumnetStylePrmIO.IsGNSS)
            {
                // A local copy is taken so the detach and disconnect steps all act on the same
                // object. Setting the copy to null later does not clear the TSControl property.
                TSControl tsControl = TSControl;
                if (tsControl != null)
                {
                    // In data recorder mode the handler was also attached to
                    // BluetoothConnectionChanged, so both events are detached. In other modes only
                    // ConnectionChanged is detached.
                    if (TSControl.IsDataRecorderMode)
                    {
                        tsControl.ConnectionChanged -= globalData.OnConnectionChanged;
                        tsControl.BluetoothConnectionChanged -= globalData.OnConnectionChanged;
                    }
                    else
                    {
                        tsControl.ConnectionChanged -= globalData.OnConnectionChanged;
                    }

                    // Handlers are removed before Disconnect so the disconnect does not raise a
                    // Disconnected event back into OnConnectionChanged.
                    tsControl.Disconnect();
                    tsControl = null;
                    // The message box and the status bar device also hold the TS control. They are
                    // cleared here, and the status bar icon is switched to the disconnected state.
                    MesBox.TSControl = null;
                    SiteMeasure.Device.StatusBarIcon(false);
                    SiteMeasure.Device.TSControl = null;
                }
            }
            else
            {
                GNSSControl ctrl = GNSSControl;
                if (ctrl != null)
                {
                    ctrl.ConnectionChanged -= globalData.OnConnectionChanged;
                    // GNSS uses the Normal disconnect mode. The GNSSControl property itself keeps
                    // its reference after this.
                    ctrl.Disconnect(GNSSControl.DisconnectMode.Normal);
                    ctrl = null;
                }
            }
            // Clears the shared dialog flag and the per-session status flags so that the next
            // connection starts without a pending message, battery warning, survey or video state.
            this.m_IsShowMsg = false;
            this.ShowBatteryLevelWaning = false;
            this.IsGNSSStartSurvey = false;
            this.IsAlreadyStartVideo = false;
        }
        #endregion Public memberを削除

        #region Public memberを削除(非同期で呼び出すようにしたもの)4.14
        /// <summary>
        /// Same steps as CommDisconnect, except that the TS disconnect is awaited and the status
        /// bar update is marshalled onto the UI thread. It is called by CommReconnectAsync before
        /// reconnecting.
        /// </summary>
        public async Task CommDisconnectAsync()
        {
            var globalData = _globalData;

            if (!ConnectInstrumnetStylePrmIO.IsGNSS)
            {
                var tsControl = TSControl;
                if (tsControl != null)
                {
                    if (TSControl.IsDataRecorderMode)
                    {
                        tsControl.ConnectionChanged -= globalData.OnConnectionChanged;
                        tsControl.BluetoothConnectionChanged -= globalData.OnConnectionChanged;
                    }
                    else
                    {
                        tsControl.ConnectionChanged -= globalData.OnConnectionChanged;
                    }

                    // Awaiting the disconnect lets the caller continue only after the link is
                    // closed. The handlers were already detached, so no lost-connection event
                    // re-enters.
                    await tsControl.DisconnectAsync();
                    tsControl = null;
                    MesBox.TSControl = null;
                    // After the await the code may not be on the UI thread, so the status bar
                    // change goes through Activity.Dispatcher. This requires Activity to be
                    // non-null whenever a TS control is present.
                    Activity.Dispatcher.Invoke(() => {
                        SiteMeasure.Device.StatusBarIcon(false);
                        SiteMeasure.Device.TSControl = null;
                    });
                }
            }
            else
            {
                var ctrl = GNSSControl;
                if (ctrl != null)
                {
                    ctrl.ConnectionChanged -= globalData.OnConnectionChanged;
                    ctrl.Disconnect(GNSSControl.DisconnectMode.Normal);
                    ctrl = null;
                }
            }
            this.m_IsShowMsg = false;
            this.ShowBatteryLevelWaning = false;
            this.IsGNSSStartSurvey = false;
            this.IsAlreadyStartVideo = false;
        }
        #endregion Public memberを削除(非同期で呼び出すようにしたもの)

        /// <summary>
        /// Event processing when communication is disconnected
        /// </summary>
        public System.Action<ConnectionEventType> OnConnectionLostScaner;
        /// <summary>
        /// Central handler for TS and GNSS connection events. The flag is set first so that checks
        /// running meanwhile see a message as pending. It is cleared again for every event except
        /// Disconnected and ConnectionLost, where ConnectionLostMain clears it once the user
        /// answers. Any exception is swallowed so it cannot escape into the event source.
        /// </summary>
        public void OnConnectionChanged(object sender, ConnectionEventArgs e)
        {
            try
            {
                this.m_IsShowMsg = true;

                switch (e.EventType)
                {
                    case ConnectionEventType.Disconnected:
                    case ConnectionEventType.ConnectionLost:
                        // When a screen has installed OnConnectionLostScaner, the lost-connection
                        // event goes only to that callback and the default recovery in
                        // ConnectionLostMain is skipped. CommReconnectAsync is a counterpart such
                        // a callback can use.
                        if (OnConnectionLostScaner != null)
                        {
                            OnConnectionLostScaner(e.EventType);
                        }
                        else
                        {
                            ConnectionLostMain();
                        }
                        break;
                    case ConnectionEventType.OperationFailed:
                        // Only GNSS failures with a live activity produce a dialog; a TS
                        // OperationFailed event only resets the flag. The dialog text comes from
                        // GetGNSSErrorMessage, and afterwards the survey flag is cleared and
                        // hardware screens are closed.
                        if (ConnectInstrumnetStylePrmIO.IsGNSS && Activity != null)
                        {
                            //接続
                            Activity.Dispatcher.Invoke(new System.Func<System.Threading.Tasks.Task>(async () =>
                            {
                                // エラーメッセージ
                                await MesBox.ShowErrorAsync(GetGNSSErrorMessage());
                                // VRS接続中のフラグを下す
                                IsGNSSStartSurvey = false;
                                // Closes the GNSS hardware control screen or the current fragment
                                // so the user is not left on a screen that depends on the failed
                                // correction stream.
                                DoReconnect_SuccessDR(Activity);
                            }));
                        }
                        this.m_IsShowMsg = false;
                        break;
                    case ConnectionEventType.Connecting:
                        this.m_IsShowMsg = false;
                        break;
                    default:
                        this.m_IsShowMsg = false;
                        break;
                }
            }
            catch (Exception)
            {
                // どうしようもないので、ここでは捨てる。
            }
        }

        /// <summary>
        /// Default recovery after a lost link. It detaches this instance's handlers and clears the
        /// mode-specific status flag. On the UI thread it then shows a progress dialog while the
        /// device is disconnected on a worker thread, dismisses the dialog and resets the status
        /// bar. Finally it asks whether to reconnect. Without an Activity only the detach and flag
        /// steps run.
        /// </summary>
        private void ConnectionLostMain()
        {
            if (!ConnectInstrumnetStylePrmIO.IsGNSS)
            {
                // The TSControl and GNSSControl properties are dereferenced without a null check,
                // so this path expects the control for the active mode to exist.
                if (TSControl.IsDataRecorderMode)
                {
                    TSControl.ConnectionChanged -= OnConnectionChanged;
                    TSControl.BluetoothConnectionChanged -= OnConnectionChanged;
                }
                else
                {
                    TSControl.ConnectionChanged -= OnConnectionChanged;
                }

                this.IsAlreadyStartVideo = false;
            }
            else
            {
                this.IsGNSSStartSurvey = false;
                GNSSControl.ConnectionChanged -= OnConnectionChanged;
            }

            if (Activity != null)
            {
                Activity.Dispatcher.Invoke(() => {
                    CustomProgressDialog progress = new CustomProgressDialog(this.Activity);
                    progress.Message = AppResources.CommonMessage_ProgressDoing;
                    progress.Show(async () =>
                    {
                        // Disconnectすると、Disconnectイベントが発生して、ConnectionLostMainが又呼出されるので、
                        //　先に、イベントを解除してしまい、押すのをやめた時点から、次回のイベントを受取る。
                        await System.Threading.Tasks.Task.Run(() =>
                        {
                            try
                            {
                                // Runs through Task.Run so the blocking Disconnect does not stall
                                // the UI thread while the progress dialog is visible. Exceptions
                                // are reported via ShowUnexpected instead of breaking the dialog
                                // flow.
                                DoReconnect_Failed();
                            }
                            catch (Exception localException)
                            {
                                MesBox.ShowUnexpected(localException);
                            }
                        });

                        // The dialog is dismissed only after the worker task finishes, whether or
                        // not it threw.
                        progress.Dismiss();

                        // Resets the status bar icon and leaves hardware screens before the
                        // question is shown.
                        DoReconnect_UI(this.Activity);

                        // Both answers clear m_IsShowMsg. Only "yes" navigates, and it opens the
                        // TS communication sub-menu in either instrument mode.
                        if (await MesBox.ShowQuestionAsync(AppResources.CommunicationsMsg_ReConnecting))
                        {
                            // メッセージは、ShowQuestion前ではなくここでリセットする
                            // 先にリセットするとStartPageの場合にもアラートが表示されてしまうので
                            m_IsShowMsg = false;
                            Activity.StartActivity(typeof(UtilityCommSubMenuTSActivity));
                        }
                        else
                        {
                            //Error: Ignore since user chose not to reconnect
                            this.m_IsShowMsg = false;
                        }
                    });
                });

            }
        }

        /// <summary>
        /// Returns true only when there is an event, the control for the active mode exists and no
        /// connection message is pending. For example, with a TS control present and m_IsShowMsg
        /// true, it returns false.
        /// </summary>
        private bool IsReconnect(ConnectionEventArgs e)
        {
            if (e == null)
            {
                return false;
            }

            if (!ConnectInstrumnetStylePrmIO.IsGNSS)
            {
                if (TSControl == null)
                {
                    return false;
                }
            }
            else
            {
                if (GNSSControl == null)
                {
                    return false;
                }
            }

            return (!this.m_IsShowMsg);
        }

        /// <summary>
        /// Closes whatever screen depends on the device. The start screen is never closed. The
        /// hardware control activity matching the current mode is finished. Otherwise the current
        /// fragment is finished if it is a BaseDependOnOSFragment; any other fragment type is left
        /// open.
        /// </summary>
        private void DoReconnect_SuccessDR(BaseActivity activity)
        {
            if (activity != null)
            {
                #region スタート画面起動時は終了しない
                // Compares exact runtime types, so subclasses of these activities do not match and
                // fall through to the fragment check.
                if (activity.GetType() == typeof(StartActivity))
                {
                    return;
                }
                #endregion

                var baseAct = activity;
                if (baseAct != null)
                {
                    if (ConnectInstrumnetStylePrmIO.IsGNSS)
                    {
                        if (activity.GetType() == typeof(HardwareControlGNSSActivity))
                        {
                            activity.Finish();
                            return;
                        }
                    }
                    else
                    {
                        if (activity.GetType() == typeof(HardwareControlActivity))
                        {
                            activity.Finish();
                            return;
                        }
                    }
                    var bdodFragment = baseAct.CurrentFragment as BaseDependOnOSFragment;
                    if (bdodFragment != null)
                    {
                        bdodFragment.FinishFragment(null);
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects and drops the control for the active mode. For TS it also clears the message
        /// box's reference. The property is set to null even when it was already null, so later
        /// checks see no device.
        /// </summary>
        private void DoReconnect_Failed()
        {
            if (!ConnectInstrumnetStylePrmIO.IsGNSS)
            {
                if (TSControl != null)
                {
                    TSControl.Disconnect();
                }

                this.TSControl = null;
                MesBox.TSControl = null;
            }
            else
            {
                if (GNSSControl != null)
                {
                    GNSSControl.Disconnect(GNSSControl.DisconnectMode.Normal);
                }
                this.GNSSControl = null;
            }
        }

        /// <summary>
        /// Status bar updates must run on the UI thread; ConnectionLostMain calls this from inside
        /// the dispatcher-invoked continuation.
        /// </summary>
        private void DoReconnect_UI(BaseActivity activity)
        {
            SiteMeasure.Device.StatusBarIcon(false);
            SiteMeasure.Device.TSControl = null;

            DoReconnect_SuccessDR(activity);
        }

        /// <summary>
        /// Reconnect path for screens that handle lost connections themselves. It does nothing, and
        /// never calls the callback, when TSControl is null. It disconnects first, then reconnects
        /// through SensorData, and re-attaches the handler only on success. The result is always
        /// reported on the given dispatcher, which also updates the status bar.
        /// </summary>
        public async Task CommReconnectAsync(System.Windows.Threading.Dispatcher dispatcher, System.Action<bool> callBack)
        {
            if (TSControl != null)
            {
                Logicross.Logger.Info("OnConnectionLostScaner CommDisconnectAsync");
                await CommDisconnectAsync();

                // CommDisconnectAsync leaves the TSControl property set, which is why the same
                // control object can be reconnected here.
                bool result = await TSControl.SensorData.Reconnect();

                if (result)
                {
                    // Only ConnectionChanged is re-attached, even when the control is in data
                    // recorder mode.
                    TSControl.ConnectionChanged += OnConnectionChanged;
                }

                dispatcher.Invoke(() =>
                {
                    SiteMeasure.Device.TSControl = TSControl;
                    SiteMeasure.Device.StatusBarIcon(result);
                    Logicross.Logger.Info("OnConnectionLostScaner Reconnect + StatusBarIcon");
                    callBack?.Invoke(result);
                });
            }
        }

        #region TS　接続チェック　非同期
        /// <summary>
        /// Returns true at once when the TS link is open. Otherwise, if no other connection dialog
        /// is showing, it shows an error and opens the TS communication sub-menu. It returns false
        /// in both cases where the link is not open. The flag keeps a second caller from stacking
        /// another dialog while the first is awaited.
        /// </summary>
        public async Task<bool> CheckConnectedTS()
        {
            if (CheckConnectedTSMain(TSControl))
            {
                return true;
            }
            if (!m_IsShowMsg)
            {
                m_IsShowMsg = true;
                await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_ConnectDevice);
                Activity.StartActivity(typeof(UtilityCommSubMenuTSActivity));
                m_IsShowMsg = false;
            }
            return false;
        }

        /// <summary>
        /// Null counts as not connected. Otherwise only the Open state counts; any other state
        /// returns false.
        /// </summary>
        private static bool CheckConnectedTSMain(TSControl tsControl)
        {
            if (tsControl == null)
            {
                return false;
            }
            return (tsControl.ConnectionState == TSControl.TConnectionState.Open);
        }
        #endregion TS　接続チェック　非同期

        #region GNSS　接続チェック　非同期
        /// <summary>
        /// GNSS counterpart of CheckConnectedTS. It uses the same dialog guard but sends the user
        /// to the GNSS communication screen.
        /// </summary>
        public async Task<bool> CheckConnectedGNSS()
        {
            if (CheckConnectedGNSSMain(GNSSControl))
            {
                return true;
            }
            if (!m_IsShowMsg)
            {
                m_IsShowMsg = true;
                await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_ConnectDevice);
                Activity.StartActivity(typeof(UtilityCommunicationGNSSActivity));
                m_IsShowMsg = false;
            }
            return false;
        }

        /// <summary>
        /// Reads the debug settings on every call. Any communication way other than Normal counts
        /// as connected even when gnssControl is null. With Normal, the control must exist and be
        /// in the Open state. For example, CommWay Normal with a null control returns false.
        /// </summary>
        private static bool CheckConnectedGNSSMain(GNSSControl gnssControl)
        {
            var debugPrm = new DebugPrmIO();
            debugPrm.Read();

            //通信方式チェック 
            return ((debugPrm.CommWay != CommWay.Normal) || (gnssControl != null && gnssControl.ConnectionState == TSControl.TConnectionState.Open));
        }
        #endregion GNSS　接続チェック　非同期

        #region TS　切断確認
        /// <summary>
        /// TSとの切断提示
        /// </summary>
        /// <returns></returns>
        public async Task<bool> TSNotifyDisconnect(bool doDisconnect)
        {

            // When the TS is not connected there is nothing to confirm, and the method returns
            // true at once.
            if (CheckConnectedTSMain(TSControl))
            {
                // 接続中は切断確認メッセージを出す
                bool ret = await MesBox.ShowQuestionAsync(AppResources.CommunicationsMsg_IsDisconnect);

                // The link is closed only when the caller asked for it and the user agreed. The
                // user's answer is returned either way, so a caller can confirm without
                // disconnecting by passing false.
                if (doDisconnect & ret)
                {
                    TSControl.ConnectionChanged -= OnConnectionChanged;
                    if (TSControl.IsDataRecorderMode)
                    {
                        TSControl.BluetoothConnectionChanged -= OnConnectionChanged;
                    }
                    // Handlers are removed before Disconnect so this intended disconnect is not
                    // handled as a lost connection.
                    TSControl.Disconnect();
                    MesBox.TSControl = null;
                    SiteMeasure.Device.TSControl = null;
                }
                return ret;
            }
            return true;
        }
        #endregion

        #region Motor操作　接続チェック　非同期
        /// <summary>
        /// Same test as CheckConnectedTS, but with no m_IsShowMsg guard, so the error and
        /// navigation happen on every failed call.
        /// </summary>
        public async Task<bool> CheckMotorDriveMode()
        {
            if (CheckConnectedTSMain(TSControl))
            {
                return true;
            }
            await MesBox.ShowErrorAsync(AppResources.CommunicationsMsg_ConnectDevice);
            Activity.StartActivity(typeof(UtilityCommSubMenuTSActivity));
            return false;
        }
        #endregion

        #region VRS接続失敗メッセージ
        /// <summary>
        /// Maps the GNSS control's MeasureErrorMessage to a user-facing message. It returns an
        /// empty string when there is no GNSS control. Matching is exact string equality, so any
        /// message text not listed, including case or spacing differences, gets the generic
        /// connection error at the end.
        /// </summary>
        private string GetGNSSErrorMessage()
        {
            string errMessage = string.Empty;
            if (GNSSControl == null)
            {
                return errMessage;
            }

            // ネット未接続時
            if (GNSSControl.MeasureErrorMessage == "Failed to connect to the internet")
            {
                errMessage = "インターネットに接続してください。";
            }
            // ネット接続されているが接続失敗
            else if (GNSSControl.MeasureErrorMessage == "Failed to start NTRIP - Faulty Authorization")
            {
                errMessage = "VRS接続に失敗しました。GNSS設定-移動局設定(VRS/RTK)からユーザーID、パスワード等を確認して下さい。";
            }
            // タイムアウト
            else if (GNSSControl.MeasureErrorMessage == "Controller NTRIP Connection failed.-EN_TIMEOUT: Timeout occurred")
            {
                errMessage = "補正情報の取得がタイムアウトしました。インターネットの通信状況を確認し、もう一度お試しください。";
            }
            // フォーマットや認証番号違い
            else if (GNSSControl.MeasureErrorMessage == "Not supported CorrectionDataFormat\nParameter name: value" || GNSSControl.MeasureErrorMessage == "Failed to start NTRIP - Wrong Mountpoint")
            {
                errMessage = "VRS接続に失敗しました。GNSS設定-移動局設定(VRS/RTK)からデータフォーマット等を確認して下さい。";
            }
            else
            {
                errMessage = "VRS接続エラーが発生しました。";
            }
            return errMessage;
        }
        #endregion

        /// <summary>
        /// Handles USB serial link events. Null events and a missing UsbSerial are ignored. Only
        /// Disconnected and ConnectionLost are acted on, and exceptions are swallowed.
        /// </summary>
        public void OnSerialConnectionChanged(object sender, ConnectionEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                // The handler is used only once UsbSerial exists; without it there is nothing to
                // detach or reconnect.
                if (UsbSerial == null)
                {
                    return;
                }

                switch (e.EventType)
                {
                    case ConnectionEventType.Disconnected:
                    case ConnectionEventType.ConnectionLost:
                        {
                            //UI操作中は、CommDisconnect呼出しによる状態遷移でUIスレッド応答遅延に基づくＡＮＲエラーが発生するため、UI操作を待ち合わせるイベント切替とする。
                            UsbSerial.ConnectionChanged -= OnSerialConnectionChanged;
                            //切断された場合：ReConnectを実施する。
                            if (Activity != null)
                            {
                                // The handler was detached just before, so further lost events
                                // cannot open more dialogs while this one waits. It is re-attached
                                // only after a successful ReConnect. If the user declines or
                                // reconnection fails, serial events stay unhandled until something
                                // attaches the handler again. Without an Activity, nothing is
                                // shown and the handler stays detached.
                                Activity.Dispatcher.Invoke(new System.Func<System.Threading.Tasks.Task>(async () =>
                                {
                                    if (await MesBox.ShowQuestionAsync("RS232C通信が切断されました。再接続しますか？"))
                                    {
                                        if (await UsbSerial.ReConnect())
                                        {
                                            MesBox.ShowToast("RS232Cに再接続しました。");
                                            // Re-attaching restores automatic handling for the
                                            // next disconnect of the reconnected link.
                                            UsbSerial.ConnectionChanged += OnSerialConnectionChanged;
                                        }
                                        else
                                        {
                                            MesBox.ShowToast("RS232Cに再接続できませんでした。");
                                        }
                                    }
                                }));
                            }
                        }
                        break;
                    case ConnectionEventType.ConnectFailed:
                        //self 接続失敗時の通知不要とする
                        break;
                    case ConnectionEventType.OperationFailed:
                        //self 判定不明
                        break;
                    case ConnectionEventType.Connecting:
                        //self 通知不要とする 
                        break;
                    default:
                        //その他未規定時
                        break;
                }
            }
            catch (Exception)
            {
                // どうしようもないので、ここでは捨てる。
            }
        }

        #endregion Private Procedure

        #region Private Member

        /// <summary>
        /// メッセージ表示中かを判定
        /// </summary>
        private bool m_IsShowMsg;

        /// <summary>
        /// Event Raisedに該当するのが複雑になるので、初期化で利用する。
        /// </summary>
        internal readonly static BaseApplication _globalData = new BaseApplication();

        #endregion Private Member
    }
    #region 全画面共通利用クラス
    /// <summary>
    /// Select Data.
    /// </summary>
    public class SelectData
    {
        /// <summary>
        /// The coordinate list and the three raw data objects start as empty instances.
        /// RTKBaseCoordinate, the traverse-related values, XSection and Intent start null.
        /// </summary>
        public SelectData()
        {
            this.SurveyCoordinates = new List<SurveyCoordinate>();
            this.TSRawData = new TSRawData();
            this.TraverseTSRawData = new TsuikaiTSRawData();
            this.GNSSRawData = new GNSSRawData();
        }

        /// <summary>
        /// Gets the Survey Coordinates.
        /// </summary>
        public List<SurveyCoordinate> SurveyCoordinates { get; private set; }

        /// <summary>
        /// Gets the SurveyCoordinate.
        /// </summary>
        public SurveyCoordinate SurveyCoordinate
        {
            // Looks up element 0 of SurveyCoordinates through Util.Find; the list starts empty
            // after construction.
            get { return Util.Find(this.SurveyCoordinates, 0); }
        }

        /// <summary>
        /// Gets or Sets the TSRawData.
        /// </summary>
        public TSRawData TSRawData { get; set; }

        /// <summary>
        /// Gets or Sets the TraverseTSRawData.
        /// </summary>
        public TsuikaiTSRawData TraverseTSRawData { get; set; }

        /// <summary>
        /// Gets or Sets the GNSSRawData.
        /// </summary>
        public GNSSRawData GNSSRawData { get; set; }

        /// <summary>
        /// Gets or Sets the RTK Base Coordinate.
        /// </summary>
        public RTKBaseCoordinate RTKBaseCoordinate { get; set; }
        #region スコープは、測量タブにあるが、追加縦断横断で利用している。
        /// <summary>
        /// Set and read by other screens; nothing in this class assigns it.
        /// </summary>
        public Distance CumulativeDist { get; set; }
        public SurveyCoordinate CoordInst { get; set; }
        public Distance RadiusInst { get; set; }

        /// <summary>
        /// Like the three properties above, this stays null until another screen sets it.
        /// </summary>
        public XSection XSection { get; set; }
        #endregion スコープは、測量タブにあるが、追加縦断横断で利用している。
        /// <summary>
        /// RTK-VRS Intent.
        /// </summary>
        public Android.Content.Intent Intent { get; set; }
    }

    #endregion 全画面共通利用クラス
}
