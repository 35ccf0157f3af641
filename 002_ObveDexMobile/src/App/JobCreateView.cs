/*
 * Builds and runs the screen for creating a new job. Initialize assembles the list of input items:
 * job type, job name, XML source file, a name derived from that XML file, coordinate zone and
 * geoid file. It also wires two selection handlers, one that toggles which name inputs are visible
 * and one that derives a unique name when an XML file is picked. DoWork pulls the inputs through
 * GetViewData and validates them with CheckViewData. It then writes job parameters and either
 * creates a new database holding JobInfo and PointPrefixInfo or hands off to the XML import view
 * held by JobLogic. Finally it opens the job log. JobLogic is the shared state through which the
 * created connection, paths and import parameters reach later screens.
 */
using System;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class JobCreateView : BaseView
    {
        /// <summary>
        /// Keeps the view from being built without its dependencies, so only the internal
        /// constructor can create it.
        /// </summary>
        private JobCreateView() { }

        /// <summary>
        /// プロジェクト新規登録画面クラスの初期化
        /// </summary>
        internal JobCreateView(
            JobLogic jobLogic,
            string jobPath,
            string xmlPath,
            string xmlFileName,
            JobInfo jobInfo,
            PointPrefixInfo prefixInfo)
        {
            // These assignments must come before Initialize, which reads JobPath, XmlPath and
            // JobInfo.JobType; running it earlier would read nulls.
            this.JobLogic = jobLogic;

            // DBからJobInfoテーブルを取得
            JobInfo = jobInfo;
            // SchemaVersionを初期化
            JobInfo.SchemaVersion = 0;
            // DBからPointPrefixテーブルを取得
            PointPrefixInfo = prefixInfo;

            // XmlPath seeds the folder searched for XML files, and JobPath is both the save
            // location shown and the folder checked for name collisions.
            XmlPath = xmlPath;
            JobPath = jobPath;

            // 画面を初期化
            Initialize();
        }
        // 画面を初期化
        private void Initialize()
        {
            // Items are appended in build order; ViewJobPath and ViewXmlPath are created further
            // down but never added to this list.
            ViewList = new List<BaseViewObject>();

            ViewTitle = Resources.JobManagerTitle_Create;

            LayoutType = LayoutType.Normal;

            // ジョブタイプ
            ViewJobType = new View_JobType();
            ViewJobType.TextMain = Resources.JobManagerDetail_JobType;
            // The handler is attached here, but ViewJobType.Item is assigned only at the end of
            // Initialize, after every item the handler touches already exists.
            ViewJobType.SelectedChanged += new System.EventHandler(jobType_SelectedChanged);

            ViewList.Add(ViewJobType);

            // プロジェクト名
            ViewJobName = new ViewString(StackDataType.PointName);
            ViewJobName.TextMain = Resources.JobManagerViewTitle_NewJobName;
            ViewJobName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // スタックのPathをセット
            ViewJobName.StackPath = StackTool.GetStackPath(null, "JobManager\\JobName");

            ViewList.Add(ViewJobName);

            // プロジェクト名 初期値
            var path = JobPath;

            // The GNSS parameters are read once and supply two defaults below: the zone number and
            // the geoid file.
            var prmio = new GNSSPrmIO();
            prmio.Read();

            // The base name is today's date as yyMMdd in the save folder. CreateJobName adds -1,
            // -2 and so on until no file exists, so if D.ext and D-1.ext are present the result is
            // D-2.ext.
            var jobName = CreateJobName(path, DateTime.Now.Date.ToString("yyMMdd"));
            // Only the bare name is shown, without folder or extension; an empty result stays
            // empty.
            ViewJobName.Item = GetFileNameWithoutExtension(jobName);

            //xmlファイル
            ViewXmlFullPath = new ViewFile();
            ViewXmlFullPath.TextMain = Resources.JobManagerViewTitle_XmlFile;
            ViewXmlFullPath.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_Job);
            // Picking an XML file fills ViewXmlName through xmlFullPath_SelectedChanged.
            ViewXmlFullPath.SelectedChanged += new System.EventHandler(xmlFullPath_SelectedChanged);
            ViewList.Add(ViewXmlFullPath);

            // プロジェクト名
            ViewXmlName = new ViewString();
            ViewXmlName.TextMain = Resources.JobManagerViewTitle_NewJobName;
            ViewXmlName.Item = string.Empty;
            ViewList.Add(ViewXmlName);

            var coordinateSystemNo = prmio.Zone;
            // A zone below 1 counts as unset, so the stored value is replaced by the zone that
            // CoordinateManager computes from the current location.
            if (coordinateSystemNo < 1)
            {
                // Any exception is swallowed, so coordinateSystemNo keeps the value read from the
                // GNSS parameters and the screen still opens.
                try
                {
                    var coordinate = CoordinateManager.GetInstance();
                    // 測量センタ位置を入力
                    coordinate.InitLocation();
                    // 内蔵GISにて算出した測地系位置を取得
                    coordinateSystemNo = coordinate.GetZoneNumber();
                }
                catch { }
            }

            // 系番号
            ViewZone = new View_Zone(coordinateSystemNo);
            ViewZone.TextMain = Resources.CommonDetail_CoordinateSystemNo;
            ViewList.Add(ViewZone);

            // ジオイド補正値
            ViewGeoidFullPath = new ViewFile();
            ViewGeoidFullPath.TextMain = Resources.CommonDetail_GeoidCorrect;
            ViewList.Add(ViewGeoidFullPath);

            // The returned tasks are discarded, so the geoid file list may still be filling after
            // Initialize returns.
            _=ViewGeoidFullPath.GetFiles(ConstantData.AppDownloadPath, "*.isg", true);
            _=ViewGeoidFullPath.GetFiles(ConstantData.AppDownloadPath, "*.asc", false);

            // The previously saved geoid file, which WriteStack writes back to the GNSS
            // parameters, becomes the default selection.
            ViewGeoidFullPath.Item = prmio.Geoid;   // GNSS測位のジオイド補正値

            // 場所 
            ViewJobPath = new ViewString();
            ViewJobPath.TextMain = Resources.CommonPath_Save;
            ViewJobPath.Item = JobPath;

            // ファイルを探す
            ViewXmlPath = new ViewString();
            ViewXmlPath.Item = Resources.CommonPath_Read;
            ViewXmlPath.Item = XmlPath;

            // This XML search is not awaited either; SetXmlPath repeats it when the read folder
            // changes.
            _= ViewXmlFullPath.GetFiles(XmlPath, "*.xml", true);

            // This assignment is made last so that the visibility rules apply to fully built
            // items.
            ViewJobType.Item = JobInfo.JobType;
        }

        /// <summary>
        /// プロジェクトタイプ変更時に発生するイベント
        /// </summary>
        private void jobType_SelectedChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (sender is View_JobType jobType)
                {
                    // Muramasa (a new, empty job) shows the job-name input, and any other type
                    // shows the XML file and derived-name inputs instead.
                    ViewVisible = jobType.Item == JobType.Muramasa;
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面の表示状態
        /// </summary>
        private bool ViewVisible
        {
            set
            {
                // Without the FormControl package only the job-name input is shown, whatever the
                // value. This matches View_JobType, which offers TSForm2006 only when that package
                // is present.
                if (!AppPackageTool.CheckPackage(AppPackage.FormControl))
                {
                    ViewJobName.Visible = true;
                    ViewXmlName.Visible = false;
                    ViewXmlFullPath.Visible = false;
                    return;
                }
                ViewJobName.Visible = value;
                ViewXmlName.Visible = !value;
                ViewXmlFullPath.Visible = !value;
            }
        }

        /// <summary>
        /// ファイル変更時に発生するイベント
        /// </summary>
        private void xmlFullPath_SelectedChanged(object sender, System.EventArgs e)
        {
            try
            {
                // ファイル変更
                if (sender as ViewFile is ViewFile viewFile)
                {
                    // The derived name combines the save folder with the XML file's name and is
                    // made unique against existing files there.
                    ViewXmlName.Item = GetDefaultJobName(ViewJobPath.Item, viewFile.Item);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>プロジェクトロジック</summary>
        private JobLogic JobLogic { get; set; }

        /// <summary>デフォルトジョブ情報</summary>
        private JobInfo JobInfo { get; set; }

        /// <summary>ポイントプリフィックス情報</summary>
        private PointPrefixInfo PointPrefixInfo { get; set; }

        /// <summary>保存場所の初期位置</summary>
        private string JobPath { get; set; }

        /// <summary>データ場所の初期位置</summary>
        private string XmlPath { get; set; }

        /// <summary>ジョブ名を作成する</summary>
        private static string CreateJobName(string path, string defaultName)
        {
            string jobName = string.Empty;
            int count = 0;
            bool isExists;

            do
            {
                if (count == 0)
                {
                    jobName = string.Format("{0}{1}",
                        Util.GetFullPath(path, defaultName),
                        Resources.CommonExpand_Sqlite);
                }
                else
                {
                    jobName = string.Format("{0}-{1}{2}",
                        Util.GetFullPath(path, defaultName), count.ToString(),
                        Resources.CommonExpand_Sqlite);
                }
                // The loop ends at the first candidate not on disk, so the result never names an
                // existing file; count has no upper limit.
                isExists = System.IO.File.Exists(jobName);

                count++;
            }
            while (isExists == true);

            return jobName;
        }

        /// <summary>
        /// フルパスからディレクトリ名を取得
        /// </summary>
        private static string GetDirectoryName(string fullPath)
        {
            // Returns an empty string both for empty input and when the parent directory does not
            // exist.
            if (!string.IsNullOrEmpty(fullPath))
            {
                string path = System.IO.Path.GetDirectoryName(fullPath);
                if (System.IO.Directory.Exists(path))
                {
                    return path;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// フルパスからファイル名部を除いたファイル名部を取得
        /// </summary>
        private static string GetFileNameWithoutExtension(string fullPath)
        {
            // Guards against empty input so that callers always get a string back, never an
            // exception from an empty path.
            if (!string.IsNullOrEmpty(fullPath))
            {
                return System.IO.Path.GetFileNameWithoutExtension(fullPath);
            }
            return string.Empty;
        }

        /// <summary>
        /// Xmlフルパスとジロの退避場所からプロジェクト名の初期値を作成する
        /// </summary>
        private static string GetDefaultJobName(string path, string xmlFullPath)
        {
            // Both the folder and the XML path are required. For example, the XML file Survey.xml
            // and save folder P give "Survey", or "Survey-1" if P already holds Survey plus the
            // database extension.
            if (!string.IsNullOrEmpty(xmlFullPath) && !string.IsNullOrEmpty(path))
            {
                string defaultName = GetFileNameWithoutExtension(xmlFullPath);
                return GetFileNameWithoutExtension(CreateJobName(path, defaultName));
            }
            return string.Empty;
        }

        /// <summary>プロジェクトタイプ</summary>
        public View_JobType ViewJobType { get; private set; }

        /// <summary>保存場所</summary>
        public ViewString ViewJobPath { get; private set; }

        /// <summary>プロジェクト名</summary>
        public ViewString ViewJobName { get; private set; }

        /// <summary>XMLファイル</summary>
        public ViewFile ViewXmlFullPath { get; private set; }

        /// <summary>退避場所</summary>
        public ViewString ViewXmlPath { get; private set; }

        /// <summary>退避場所ファイル名</summary>
        public ViewString ViewXmlName { get; private set; }

        /// <summary>系番号</summary>
        public View_Zone ViewZone { get; private set; }

        /// <summary>ジオイド補正値ファイル</summary>
        public ViewFile ViewGeoidFullPath { get; private set; }

        /// <summary>オプションメニュー項目リストを取得</summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var menuDatas = new List<SelectItemData>();

                // The option menu always has exactly one entry, Settings.
                SelectItemData.AddMenuItem(Resources.CommonCaption_Settings, OptionMenuItem.Settings, ref menuDatas);

                return menuDatas;
            }
        }
        /// <summary>ポップアップメニュー項目リスト</summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var menuDatas = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Resources.CommonPath_Read, PopupMenuItem.ReadFolder, ref menuDatas);

                return menuDatas;
            }
        }

        /// <summary>オプションメニュー</summary>
        public enum OptionMenuItem
        {
            /// <summary>設定（設定画面に遷移しなおす）</summary>
            Settings,
            /// <summary>
            /// Read_File shares the underlying value of Settings, so the two names compare equal
            /// and cannot be told apart.
            /// </summary>
            Read_File = Settings,
            /// <summary>
            /// Unknown follows Settings and so takes the value 1.
            /// </summary>
            Unknown,
        }

        /// <summary>ポップアップメニュー</summary>
        public enum PopupMenuItem
        {
            /// <summary>保存場所～カレントまでのフォルダを開く</summary>
            ReadFolder,
            /// <summary>
            /// Unknown takes the value 1, while ReadFolder is 0.
            /// </summary>
            Unknown,
            /// <summary>
            /// f_read_file is an alias of ReadFolder, so the two are interchangeable in
            /// comparisons.
            /// </summary>
            f_read_file = ReadFolder,
        }


        public override void OnInitialzeView()
        {
            // The zone and geoid inputs appear only for a GNSS instrument. GetViewData reads them
            // only when ViewZone is visible, so for other instruments the zone stays -1 and the
            // geoid path stays empty.
            bool isGps = ConnectInstrumnetStylePrmIO.IsGNSS;
            ViewZone.Visible = isGps;
            ViewGeoidFullPath.Visible = isGps;
        }

        /// <summary>ビジネスロジックを処理</summary>
        public async Task<bool> DoWork()
        {
            // データを取得
            string jobPath = string.Empty;
            string fileName = string.Empty;
            // These defaults are overwritten by GetViewData, except for the zone and geoid values,
            // which are replaced only when ViewZone is visible.
            JobType jobType = JobType.Muramasa;
            string xmlFullPath = string.Empty;
            JobInfo jobInfo = JobInfo;
            PointPrefixInfo prefixInfo = PointPrefixInfo;
            int coordinateSystemNo = -1;
            string geoidFilePath = string.Empty;

            // The returned bool is ignored because GetViewData always returns true.
            GetViewData(ref jobPath, ref fileName, ref jobType, ref xmlFullPath
                , ref coordinateSystemNo, ref geoidFilePath);

            // チェックを行う
            if (!await CheckViewData(jobPath, fileName, jobType, xmlFullPath,
                (Distance)jobInfo.MapScale, false /* isCalcCorrectionScale */))
            {
                // CheckViewData has already shown a more specific warning for path or file errors,
                // and this general failure message follows it.
                MesBox.ShowWarning(Resources.JobManagerMessage_FaildCreateJob);
                return false;
            }

            // PRM作成
            var fullPathDB = CreateJobFullPath(jobPath, fileName);
            // The job parameters are written before either branch runs, so they are already saved
            // even if database creation or import fails afterwards.
            JobPrm.Write(jobType, jobPath, xmlFullPath, (Distance)jobInfo.MapScale,
            jobInfo.UseProjectionCorrection, jobInfo.UseCRCorrection, jobInfo.PointDspStyle, prefixInfo);

            // JobInfo Zone GeoidFilePath書き込み
            jobInfo.CoordinateSystemNo = coordinateSystemNo;
            jobInfo.GeoidFilePath = geoidFilePath;

            // This runs for both job types, before the job is created or imported.
            CoordinateManager.GetInstance().InitGSIGEO2024();

            if (jobType == JobType.Muramasa)
            {
                // ジョブ作成
                var dbConnection = CreateJob(fullPathDB);
                // CreateJob returns null for an empty path or when the database cannot be created.
                if (dbConnection != null)
                {
                    // 取得した情報に変更する
                    GetJobInfo(jobType, xmlFullPath, ref jobInfo);

                    if (!AddJobInfo(dbConnection, jobInfo, prefixInfo))
                    {
                        // On failure the new connection is closed before returning, so it is not
                        // left open.
                        JobSelectView.CloseDBConnection(ref dbConnection);
                        // 新規ジョブの作成に失敗しました
                        MesBox.ShowWarning(Resources.JobManagerMessage_FaildCreateJob);
                        return false;
                    }

                    // From here JobLogic holds the connection; the view keeps no reference to it.
                    JobLogic.SetJobCreateView(dbConnection, fullPathDB, jobPath, jobType, xmlFullPath);
                    JobLogic.DBConnection = dbConnection;

                    // Stacks and the GNSS geoid default are saved only on this successful Muramasa
                    // path.
                    WriteStack();
                }
                else
                {
                    // 新規ジョブの作成に失敗しました
                    MesBox.ShowWarning(Resources.JobManagerMessage_FaildCreateJob);
                    return false;
                }
            }
            else
            {
                //データから読込む
                JobLogic.SetJobCreateView(null, fullPathDB, jobPath, jobType, xmlFullPath);

                var xmlImportParam = JobLogic.GetJobXmlImportView();
                var result = await xmlImportParam.DoWork();
                if (!result)
                {
                    // 新規ジョブの作成に失敗しました
                    MesBox.ShowWarning(Resources.JobManagerMessage_FaildCreateJob);
                    return false;
                }
            }

            // The log is opened only after either branch has succeeded.
            CreateJobLog(jobPath, fileName);

            return true;
        }

        /// <summary>
        /// 画面から入力された情報を取得する
        /// </summary>
        private bool GetViewData(ref string jobPath, ref string fileName, ref JobType jobType, ref string xmlFullPath
            , ref int coordinateSystemNo, ref string geoidFilePath)
        {
            // 保存場所
            jobPath = ViewJobPath.Item;

            // 計測タイプ
            jobType = ViewJobType.Item;

            // The job name comes from a different input for each type: the typed name for
            // Muramasa, and the XML-derived name and file otherwise.
            if (jobType == JobType.Muramasa)
            {
                // 新規
                fileName = ViewJobName.Item;
                xmlFullPath = string.Empty;
            }
            else
            {
                // データから読込む
                fileName = ViewXmlName.Item;
                xmlFullPath = ViewXmlFullPath.Item;
            }

            // 系番号の取得
            if (ViewZone.Visible)
            {
                coordinateSystemNo = ViewZone.Item;
                geoidFilePath = ViewGeoidFullPath.Item;
            }

            return true;
        }

        /// <summary>
        /// 対象プロジェクトのログを作成
        /// </summary>
        private void CreateJobLog(string jobpath, string fileName)
        {
            // With no folder or name there is no log path, so nothing is logged.
            if (string.IsNullOrEmpty(jobpath) || string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // ログが開いている場合は、いったん閉じる
            if (JobLogic.DataCenter.LogWriter != null)
            {
                JobLogic.DataCenter.LogWriter.Close();
            }

            // ログライター作成
            string logFile = System.IO.Path.Combine(jobpath, fileName + ".log");
            // The log sits in the job folder as the job name plus .log.
            JobLogic.DataCenter.LogWriter = LogWriter.Create(logFile);

            // Joｂ情報の登録
            string fileXml = string.Empty;

            // Only the file name is logged. It is read directly from ViewXmlFullPath rather than
            // from the xmlFullPath that GetViewData returned.
            if (!string.IsNullOrEmpty(ViewXmlFullPath.Item))
            {
                fileXml = System.IO.Path.GetFileName(ViewXmlFullPath.Item);
            }

            // 気象補正
            var correctionPrmIO = new CorrectionPrmIO();
            correctionPrmIO.Read();

            // 方向値水平軸
            var anglePrmIO = new AnglePrmIO();
            anglePrmIO.Read();
            // The enum settings are logged as their integer values.
            var hz = (int)anglePrmIO.V0Direction;

            // 方向値
            var coordinatePrmIO = new CoordinatePrmIO();
            coordinatePrmIO.Read();
            var azimuth = (int)coordinatePrmIO.Azimuth;
            var order = (int)coordinatePrmIO.Order;
            var direction = (int)anglePrmIO.H0Direction;

            // Pin detection and remote control are always logged as 0.
            var pinDetect = 0;      // ピン検知機能
            var isRemoteCtrl = 0;   // リモートコントロール

            var programName = Utility.GetProgramName();
            var version = Utility.GetVersion();
            var machineName = string.Empty;
            // シリアルNo取得
            var instrumentIO = new InstrumentPrmIO();
            // The result of Read is discarded, and SerialNo is used as it stands afterwards.
            _  = instrumentIO.Read();
            var serialNo = instrumentIO.SerialNo;

            // ジョブ情報の登録
            var elements = new LogRecord(JobLogic.DataCenter.LogWriter, JobLogic.DataCenter.CurrentStation);
            // The log records the job type, units from ConstantData and the current time,
            // alongside the parameters read above.
            elements.LogJobCreate((int)ViewJobType.Item, fileXml, jobpath
                , correctionPrmIO, programName, version, machineName, serialNo, (int)ConstantData.DistanceUnit
                , (int)ConstantData.AngleUnit, azimuth, hz, order, direction
                , pinDetect, isRemoteCtrl, DateTime.Now, fileName);
        }

        /// <summary>
        /// Prmに書出しの保存と復元
        /// </summary>
        private void WriteStack()
        {
            // Stackを保存
            ViewJobName.WriteStack();
            // Both the job-name and geoid stacks are written before either one is read back.
            ViewGeoidFullPath.WriteStack();

            // Stackを保存後に復元
            ViewJobName.ReadStack();
            // Reading right after writing reloads each item from what was just stored.
            ViewGeoidFullPath.ReadStack();

            // ジオイド補正値をGNSSパラメータに保存する
            if (ConnectInstrumnetStylePrmIO.IsGNSS)
            {
                // The geoid file saved here is what Initialize loads as the default on the next
                // visit.
                var gpsPrm = new GNSSPrmIO();
                gpsPrm.Read();
                gpsPrm.Geoid = ViewGeoidFullPath.Item;
                gpsPrm.Write();
            }
        }
        /// <summary>画面に入力された値をチェックする</summary>
        private static async Task<bool> CheckViewData(
            string jobPath,
            string fileName,
            JobType jobType,
            string xmlFullPath,
            Distance mapScale,
            bool isCalcCorrectionScale)
        {
            // 保存場所
            var fullPathDB = CreateJobFullPath(jobPath, fileName);
            // The checks run in a fixed order: missing folder or name, then an existing database
            // file, then the type-specific checks. The first failure returns false after its
            // warning.
            if (string.IsNullOrEmpty(fullPathDB))
            {
                MesBox.ShowWarning(Resources.CommonMessage_PathNotFound);
                return false;
            }
            else
            {
                bool isExists = System.IO.File.Exists(fullPathDB);
                if (isExists)
                {
                    MesBox.ShowWarning(Resources.JobManagerMessage_AlreadyJobExist);
                    return false;   // ジョブが存在するのでエラー
                }
            }

            // 計測タイプ
            if (jobType == JobType.TSForm2006)
            {
                // データから

                // 退避場所
                if (string.IsNullOrEmpty(xmlFullPath))
                {
                    MesBox.ShowWarning(Resources.CommonMessage_PathNotFound);
                    return false;
                }
                else
                {
                    // For an XML job, the source file must exist on disk and not merely be named.
                    bool isExists = System.IO.File.Exists(xmlFullPath);
                    if (!isExists)
                    {
                        MesBox.ShowWarning(Resources.CommonMessage_FileNotFound);
                        return false;
                    }
                }

                // When isCalcCorrectionScale is true, an XML job skips the scale question;
                // otherwise the user's answer becomes the result.
                if (!isCalcCorrectionScale)
                {
                    // 縮尺補正 1.0以外であればメッセージを表示
                    if (mapScale != (Distance)1.0)
                    {
                        return await MesBox.ShowQuestionAsync(Resources.JobManagerMessage_ScaleCorrOtherOne);
                    }
                }
            }
            else
            {
                // 縮尺補正 1.0以外であればメッセージを表示
                if (mapScale != (Distance)1.0)
                {
                    // For non-XML types the question is asked whenever the scale is not 1.0,
                    // whatever the flag says.
                    return await MesBox.ShowQuestionAsync(Resources.JobManagerMessage_ScaleCorrOtherOne);
                }
            }
            
            return true;
        }

        /// <summary>
        /// ジョブ情報を取得
        /// </summary>
        private static bool GetJobInfo(JobType jobType, string xmlPath, ref JobInfo jobInfo)
        {
            // Returns false only for a null jobInfo, and DoWork ignores the return value.
            if (jobInfo != null)
            {
                // 情報の取得
                jobInfo.JobType = jobType;
                jobInfo.JobCreationTime = DateTime.Now;
                // XmlPath is set only for TSForm2006. DoWork calls this only for Muramasa, so
                // there XmlPath is left unchanged.
                if (jobType == JobType.TSForm2006)
                {
                    jobInfo.XmlPath = xmlPath;
                }
                return true;
            }
            return false;   // FALIL:JOB情報の取得に失敗
        }

        /// <summary>データベースファイルのフルパスを作成</summary>
        internal static string CreateJobFullPath(string path, string fileName)
        {
            // This builds the same path that CreateJobName forms with count 0, so CheckViewData's
            // existence check and name generation agree.
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(fileName))
            {
                return string.Format("{0}{1}",
                    Util.GetFullPath(path, fileName),
                    Resources.CommonExpand_Sqlite);
            }
            return string.Empty;
        }

        /// <summary>
        /// ジョブを作成する
        /// </summary>
        private static DBConnection CreateJob(string dbPath)
        {
            if (!string.IsNullOrEmpty(dbPath))
            {
                var dbConnection = new DBConnection();
                // If Create returns false the new connection is dropped and null is returned.
                if (dbConnection.Create(dbPath, DBConnection.DataBaseType.SQLight))
                {
                    return dbConnection;
                }
            }
            return null;
        }

        /// <summary>
        /// ジョブ情報を作成したデータベースに追加
        /// </summary>
        private static bool AddJobInfo(DBConnection dbConnection
            , JobInfo jobInfo, PointPrefixInfo prefixInfo)
        {
            if (dbConnection != null &&
                jobInfo != null &&
                prefixInfo != null)
            {
                // Because of short-circuit evaluation, prefix info is stored only if the job info
                // insert succeeded.
                if (jobInfo.AddToDB(dbConnection) &&
                    prefixInfo.AddToDB(dbConnection))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// XML登録パラメータを作成
        /// </summary>
        /// <param name="xmlPath">XMLファイルフルパス</param>
        /// <param name="schemaPath">XMLスキーマファイルフルパス</param>
        /// <param name="jobInfo">基本情報</param>
        /// <param name="prefixInfo">ポイント名情報</param>
        private static XmlImportParam GetXmlImportParam(string xmlPath, string schemaPath,
            JobInfo jobInfo, PointPrefixInfo prefixInfo)
        {
            // The XML path fills two of the constructor's arguments.
            XmlImportParam param = new XmlImportParam(xmlPath,
                DBConnection.DataBaseType.SQLight, xmlPath, schemaPath,
                jobInfo, prefixInfo);
            // The import is set to include measured points, compute the scale factor and use the
            // Ver4 format.
            param.ImportMeasurePnt = true;
            param.IsCalcScaleFactor = true;
            param.IsVer4 = true;
            return param;
        }

        /// <summary>
        /// 既存のジョブを開く
        /// </summary>
        public async Task<bool> DoSelectJob()
        {
            // The select view is built from the current connection before that connection is
            // closed below.
            var selectView = new JobSelectView(JobLogic, JobLogic.FullPathDB, JobLogic.DBConnection, JobLogic.DataCenter.ControlJobDBConnection);
            // このDbConnectionと新しいDbConnectionは一緒に開けないのでいったん閉じる

            var dbConnection = JobLogic.DBConnection;

            // Only the local variable is passed by reference, so the JobLogic.DBConnection
            // property itself is not reassigned here.
            JobSelectView.CloseDBConnection(ref dbConnection);

            return await selectView.SelectNewJob(JobLogic.FullPathDB, dbConnection);
        }

        /// <summary>
        /// 縮尺補正の必要があるかどうか
        /// </summary>
        public bool IsCalcScaleFactor
        {
            get
            {
                // データから読込み の場合のみ有効
                return (ViewJobType.Item == JobType.TSForm2006)
                    && JobLogic.GetJobXmlImportView().IsCalcScaleFactor;
            }
        }

        /// <summary>
        /// 気象補正の縮尺補正を行うかどうか（縮尺補正が必要かどうかが前提）
        /// </summary>
        public bool IsCalcCorrectionScale
        {
            get
            {
                // The parameters are read again on every access, so the latest saved setting is
                // returned.
                var corrPrm = new CorrectionPrmIO();
                corrPrm.Read();
                return corrPrm.IsCalcCorrectionScale;
            }
        }

        /// <summary>縮尺補正を行う</summary>
        public XmlImportParam CalcScaleFactor()
        {
            // データから読込み の場合のみ縮尺補正を行う
            if (IsCalcScaleFactor)
            {
                var view = JobLogic.GetJobXmlImportView();
                // The result is also stored on JobLogic, where later steps can reach it.
                JobLogic.XmlImportParam = view.CalcScaleFactor();
                return JobLogic.XmlImportParam;
            }
            // Null means no scale correction applies because the job is not an XML import.
            return null;
        }

        /// <summary>
        /// ファイル参照画面から戻ってきた場合に呼ばれるデリゲート
        /// </summary>
        public void SetXmlPath(string xmlPath)
        {
            XmlPath = xmlPath;
            ViewXmlPath.Item = XmlPath;
            // The XML list is refreshed from the new folder, and the returned task is not awaited.
            _ = ViewXmlFullPath.GetFiles(XmlPath, "*.xml", true); //xmlファイルの検索
        }
        /// <summary>スタックを出力する場合の選択項目変更時の処理</summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // プロジェクト名
            if (SelItem == ViewJobName)
            {
                // Only selections for the job-name item are handled, and other stack items are
                // ignored.
                await ViewJobName.SetStackItem(item);

                // スタックもしくはデフォルト名の設定
                var prm = new NamePrmIO();
                prm.Read();
                // The chosen stack text is incremented by the configured step, replacing what
                // SetStackItem just put in Item.
                ViewJobName.Item = PointNameUtility.IncrementPointName(item.Text, prm.Increment);
            }  
        }

        /// <summary>プロジェクトタイプ</summary>
        public class View_JobType : ViewObject
        {
            public View_JobType()
            {
                // Muramasa is always offered first, and TSForm2006 is offered only when the
                // FormControl package is present.
                StackList.Add(new SelectItemData(JobType.Muramasa, ToString(JobType.Muramasa)));

                if (AppPackageTool.CheckPackage(AppPackage.FormControl))
                {
                    StackList.Add(new SelectItemData(JobType.TSForm2006, ToString(JobType.TSForm2006)));
                }

                ViewControlType = ViewControlType.Select;
            }

            /// <summary>SelectItemDataのDataの取得と設定</summary>
            public JobType Item
            {
                get { return (JobType)SelectItemData.Data; }
                // The stored text always comes from ToString(JobType), so display text and data
                // stay paired.
                set { SetData(value, ToString(value)); }
            }

            /// <summary>表示する文字列を取得</summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>JobTypeを表示に出力する文字列</summary>
            private static string ToString( JobType jobType)
            {
                // Any type other than Muramasa shows the TSForm label.
                if (jobType == JobType.Muramasa)
                {
                    return Resources.JobManagerJobType_Normal;
                }
                return Resources.JobManagerJobType_TSForm;
            }
        }
    }
}
