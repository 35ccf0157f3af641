/*
 * Holds the settings of the job being created or opened and passes them to the job, road and
 * coordinate views it builds. The constructor and InitializeJobPrm fill the job folder, template
 * XML folder, JobInfo and point prefixes from stored settings. The Get...View methods hand these
 * values to new views, and the Set... methods take the user's choices back. SetDBConnection
 * switches DataCenter to an opened job database and connects its coordinate list to the CAD layer
 * handlers in this class. DataCenter is created in the constructor, and several methods below use
 * it without a null check.
 */
using ObveDex.Mobile.BgiManager;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.IO;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ジョブ管理クラス.<br />
    /// ジョブ管理に関する設定を行う
    /// </summary>
    public class JobLogic
    {
        #region "メンバー変数の定義"
        //ロードマネージャーセレクトビュー
        private RoadSelectView m_RoadSelectView;
        #endregion

        /// <summary>
        /// Both the job folder and the XML folder start as the app folder under the user's
        /// documents folder, which GetFolderPath creates when it is absent. DBConnection and
        /// XmlImportParam are not set here.
        /// </summary>
        public JobLogic()
        { 
            //変数の初期化
            this.JobPath = string.Empty;
            this.XmlPath = string.Empty;
            this.XmlFileName = string.Empty;
            this.FullPathDB = string.Empty;
            this.JobInfo = new JobInfo();
            this.DataCenter = new DataCenter();
            this.PointPrefixInfo = new PointPrefixInfo();

            //ジョブインポートパス名
            var jobHomePath = GetFolderPath(ConstantData.AppPath);
            //XMLパス名
            var xmlBasePath = GetFolderPath(ConstantData.AppPath);
            this.JobPath = jobHomePath;
            // GetFolderPath returns a directory, so here XmlPath is that folder. The
            // GetDirectoryName branch applies only to a path that is not an existing directory.
            // The file name stays empty unless the path is an existing file.
            this.XmlPath = Directory.Exists(xmlBasePath) ? xmlBasePath : Path.GetDirectoryName(xmlBasePath);
            this.XmlFileName = File.Exists(xmlBasePath) ? Path.GetFileName(xmlBasePath) : string.Empty;
        }

        #region "プロパティ"
        /// <summary>
        /// カレントのデータベース
        /// </summary>
        internal DBConnection DBConnection { get; set; }
        //ジョブパス名
        private string JobPath { get; set; }
        //XMLパス名
        private string XmlPath { get; set; }
        //XMLファイル名
        private string XmlFileName { get; set; }
        //ジョブ情報
        private JobInfo JobInfo { get; set; }
        //点プレフィックス設定
        private PointPrefixInfo PointPrefixInfo { get; set; }
        //拡張点名表示形式
        private PointDspStyle PointDspStyle { get; set; }
        //XMLインポートパラメータ
        public XmlImportParam XmlImportParam { get; set; }
        #endregion

        /// <summary>
        /// パスが見つからない場合は、ドキュメントフォルダの直下に作る
        /// </summary>
        /// <returns></returns>
        public static string GetFolderPath(string appAddPath)
        {
            // The folder is always placed under the documents folder. For example, with appAddPath
            // "Data" the result is the documents folder combined with "Data". If that folder did
            // not exist, it is created and returned at once.
            var folderParentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var folderPath = Path.Combine(folderParentPath, appAddPath);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
                return folderPath;
            }

            // When the folder already existed, the same path is built again. If it does not exist
            // at this second check, the documents folder itself is returned instead of the
            // subfolder.
            var basePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var newPath = Path.Combine(basePath, appAddPath);

            if (!Directory.Exists(newPath))
            {
                return basePath;
            }

            return newPath;
        }

        /// <summary>
        /// アセットフォルダのパスを返す
        /// </summary>
        /// <returns></returns>
        public static string GetSchemaFolderPath()
        {
            // Delegates to Utility.GetAssertFolder; no path is built or created here.
            return Utility.GetAssertFolder();
        }

        /// <summary>
        /// 追加ジョブビュー.<br />
        /// 追加ジョブビューを表示する
        /// </summary>
        /// <returns></returns>
        public JobCreateView GetJobCreateView()
        {
            // Stored settings are reloaded before each create view is built. The view therefore
            // gets the last saved job type, scale, corrections and prefixes, not values left on
            // this object by earlier calls.
            InitializeJobPrm();
            return new JobCreateView(this, JobPath, XmlPath, XmlFileName, JobInfo, PointPrefixInfo);
        }

        /// <summary>
        /// 追加ジョブビューで使用する設定を初期化する
        /// </summary>
        private void InitializeJobPrm()
        {
            //デフォルト値
            var jobType = JobType.Muramasa;
            // These locals are only starting values for the ref call, and JobPrm.Read overwrites
            // every one of them. Only jobPath and XmlFullPath pass their empty strings on as
            // defaults. The others use JobPrm's own defaults, for instance true for
            // useCRCorrection, not the false set here.
            Distance mapScale = Distance.DataEmpty;
            var useProjectionCorrection = false;
            var useCRCorrection = false;
            var pointDspStyle = PointDspStyle.NO_AddDist;
            var pointPrefixInfo = this.PointPrefixInfo;
            string jobPath = string.Empty;
            string XmlFullPath = string.Empty;
            JobPrm.Read(ref jobType, ref jobPath, ref XmlFullPath, ref mapScale, ref useProjectionCorrection, ref useCRCorrection, ref pointDspStyle, ref pointPrefixInfo);
            // The prefix set read from the stored settings replaces the current one.
            this.PointPrefixInfo = pointPrefixInfo;

            // The job type is applied only when the FormControl package check passes; otherwise
            // JobInfo keeps its earlier job type.
            if (AppPackageTool.CheckPackage(AppPackage.FormControl))
            {
                this.JobInfo.JobType = jobType;
            }
            // Distance is cast to double for JobInfo, and GetJobCreatePrmView casts it back.
            this.JobInfo.MapScale = (double)mapScale;
            this.JobInfo.UseProjectionCorrection = useProjectionCorrection;
            this.JobInfo.UseCRCorrection = useCRCorrection;
            this.PointDspStyle = pointDspStyle;

            //パス名
            if (Directory.Exists(jobPath))
            {
                this.JobPath = jobPath;
            }
            else
            {
                // A stored job folder that does not exist, including an empty path, falls back to
                // the app folder.
                this.JobPath = GetFolderPath(ConstantData.AppPath);
            }

            //雛形インポートファイルを読込
            var prmIO = new SynchroPrmIO();
            prmIO.Read();
            // The template XML location comes from the local root of SynchroPrmIO, not from the
            // XmlFullPath value read above.
            var xmlBasePath = prmIO.PathRootLocal;

            //有効なパスだった場合はディレクトリまで、ファイル名はそのファイルだけでいい。
            if (!Directory.Exists(xmlBasePath)) {
                // Any path that is not an existing directory is replaced by the app folder, and
                // that includes a path naming an existing file.
                xmlBasePath = GetFolderPath(ConstantData.AppPath);
            }
            this.XmlPath = Directory.Exists(xmlBasePath) ? xmlBasePath : Path.GetDirectoryName(xmlBasePath);
            this.XmlFileName = File.Exists(xmlBasePath) ? Path.GetFileName(xmlBasePath) : string.Empty;

        }

        /// <summary>
        /// ジョブXMLインポートビュー.<br />
        /// ジョブXMLインポートビューを表示する
        /// </summary>
        /// <returns></returns>
        internal JobXmlImportView GetJobXmlImportView()
        {
            // FullPathDB is empty until SetJobCreateView or job restoration sets it.
            return new JobXmlImportView(this, FullPathDB, JobInfo, PointPrefixInfo);
        }

        /// <summary>
        /// 追加ジョブ詳細設定ビュー.<br />
        /// 追加ジョブ詳細設定ビューを表示する
        /// </summary>
        /// <returns></returns>
        public JobCreatePrmView GetJobCreatePrmView()
        {
            // Hands the current JobInfo values to the view; the view's choices come back through
            // SetJobCreatePrmView.
            return new JobCreatePrmView(this, (Distance)this.JobInfo.MapScale, this.JobInfo.UseProjectionCorrection, this.JobInfo.UseCRCorrection);
        }

        /// <summary>
        /// 追加ジョブ点名接頭語設定ビュー.<br />
        /// 追加ジョブ点名接頭語設定ビューを表示する
        /// </summary>
        /// <returns></returns>
        public JobCreatePrefixView GetJobCreatePrefixView()
        {
            // The chosen style and prefixes come back through SetJobCreatePrefixView.
            return new JobCreatePrefixView(this, PointDspStyle);
        }

        /// <summary>
        /// XMLスケール設定ビュー.<br />
        /// XMLスケール設定ビューを表示する
        /// </summary>
        /// <returns></returns>
        public JobCreateScaleView GetJobCreateScaleView()
        {
            // XmlImportParam is not assigned anywhere in this class, so the view gets whatever the
            // caller has set, or null.
            return new JobCreateScaleView(XmlImportParam);
        }

        /// <summary>
        /// データベースなしジョブ詳細ビュー.<br />
        /// データベースなしジョブ詳細ビューを表示する
        /// </summary>
        /// <returns></returns>
        public JobDetailView GetJobDetailView()
        {
            // A missing DataCenter or control job connection gives null, and that null is passed
            // on to the view.
            DBConnection controlJobDBConnection = GetControlJobDBConnection(DataCenter);
            return new JobDetailView(this, DBConnection, controlJobDBConnection);
        }

        private static DBConnection GetControlJobDBConnection(DataCenter dataCenter)
        {
            if (dataCenter != null)
            {
                if (dataCenter.ControlJobDBConnection != null)
                {
                    return dataCenter.ControlJobDBConnection;
                }
            }
            return null;
        }

        /// <summary>
        /// ジョブ選択ビュー.<br />
        /// ジョブ選択ビューを表示する
        /// </summary>
        /// <returns></returns>
        public JobSelectView GetJobSelectView()
        {
            // Settings are reloaded first so that JobPath is current. Unlike GetJobDetailView,
            // this reads DataCenter.ControlJobDBConnection directly, so DataCenter must not be
            // null.
            InitializeJobPrm();//設定ファイル初期化
            return new JobSelectView(this, JobPath, DBConnection, 
                                                        this.DataCenter.ControlJobDBConnection);
        }

        /// <summary>
        /// ジョブ編集ビュー.<br />
        /// ジョブ編集ビューを表示する
        /// </summary>
        /// <returns></returns>
        public JobEditView GetJobEditView()
        {
            return new JobEditView(this);
        }

        /// <summary>
        /// ジョブ削除ビュー.<br />
        /// ジョブ削除ビューを表示する
        /// </summary>
        /// <returns></returns>
        public JobDeleteView GetJobDeleteView()
        {
            return new JobDeleteView(this);
        }

        /// <summary>
        /// 道路管理セレクトビュー
        /// </summary>
        /// <returns></returns>
        public RoadSelectView CreateRoadSelectView()
        {
            // The new view is kept so the RoadSelectView property can return it. Each call
            // replaces the previous one.
            m_RoadSelectView = new RoadSelectView(this, DataCenter);
            return m_RoadSelectView;
        }

        /// <summary>
        /// 道路管理セレクトビュー
        /// </summary>
        public RoadSelectView RoadSelectView
        {
            // Null until CreateRoadSelectView has run.
            get { return m_RoadSelectView; }
        }

        /// <summary>
        /// 道路管理セレクト詳細ビュー
        /// </summary>
        /// <returns></returns>
        public RoadSelectDetailView GetRoadSelectDetailView()
        {
            // Uses the connection held by DataCenter, not this class's DBConnection property.
            return new RoadSelectDetailView(this.DataCenter.DBConnection);
        }

        /// <summary>
        /// 道路管理断面種類選択ビュー
        /// </summary>
        public XSectTypeSelectView GetXSectTypeSelectView()
        {
            return new XSectTypeSelectView(this, DataCenter);
        }

        /// <summary>
        /// DbHorizontalクラス
        /// </summary>
        public DbHorizontal Horizontal { get; set; }
        /// <summary>
        /// 設定から作った路線データ
        /// </summary>
        public RoadPlanData RoadPlanData { get; set; }

        /// <summary>
        /// 平面線形道路管理画面
        /// </summary>
        public RoadPlanSubMenuView GetRoadPlanSubMenuView()
        {
            // RoadPlanData is rebuilt from DataCenter on every call, and the previous instance is
            // dropped.
            RoadPlanData = new RoadPlanData(DataCenter);
            return new RoadPlanSubMenuView(DataCenter);
        }

        /// <summary>
        ///座標系リストを初期化する
        /// </summary>
        /// <param name="dataCenter"></param>
        public static void InitializeCoordinateControlList(DataCenter dataCenter)
        {
            // A null DataCenter does nothing. Otherwise the list is emptied before it is rebuilt
            // from the job database and the current Horizontal.
            if (dataCenter != null)
            {
                dataCenter.CoordinateControlList.ClearAllCoordinateList();
                dataCenter.CoordinateControlList.InitialCoordinate(dataCenter.DBConnection, dataCenter.Horizontal, true);
            }
        }

        public DataCenter DataCenter { get; set; }
        public string FullPathDB { get; internal set; }
        internal void SetDBConnection(DBConnection dbConnection)
        {
            // The steps follow a fixed order. DataCenter is cleared first. Then JobInfo,
            // Horizontal, station and prefixes are rebuilt from the new connection, SetJobItem
            // stores them, and only then is the coordinate list rebuilt.
            DataCenter.Clear();

            var jobInfo = new JobInfo(dbConnection);
            JobInfo = jobInfo;

            Horizontal = null;//関連づけした道路情報をクリア

            //調整情報を作成
            DataCenter.CurrentStation = new Station();

            // A null connection gives a default prefix set instead of reading the database.
            PointPrefixInfo = GetPointPrefixInfoFromDB(dbConnection);

            // JOBのDB,JOB情報,プレフィックス情報を代入する
            DataCenter.SetJobItem(dbConnection, JobInfo, PointPrefixInfo);

            //座標系リストにコマンドを登録する
            DataCenter.CoordinateControlList.ClearAllCoordinateList();
            // The three handlers are attached before InitialCoordinate, so that any
            // layer-creation, draw or delete event raised while it runs reaches the methods below.
            DataCenter.CoordinateControlList.OnCreateCadLayer += OnCreateCadLayer;
            DataCenter.CoordinateControlList.OnDrawCadControl += OnDrawCoordinate;
            DataCenter.CoordinateControlList.OnDeleteCoordinate += OnDeleteCoordinate;
            DataCenter.CoordinateControlList.InitialCoordinate(DataCenter.DBConnection, DataCenter.Horizontal, true);
            // The point display style comes from the JobInfo built from the job database, not from
            // the stored create settings.
            DataCenter.PointDspStyle = JobInfo.PointDspStyle;
        }

        /// <summary>
        /// データベースからプレフィックス情報を読込む
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <returns></returns>
        private static PointPrefixInfo GetPointPrefixInfoFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                return new PointPrefixInfo(dbConnection);
            }
            else
            {
                return new PointPrefixInfo();
            }
        }

        /// <summary>
        /// CadLayerの生成開始.<br />
        /// CadLayerを生成する
        /// </summary>
        private void OnCreateCadLayer(object sender, EventArgs e)
        {
            // Builds a new RoadCadControl, clears its road data and sets up its coordinate layer.
            // BGI data is then loaded into that new control, so the load must follow these steps.
            // Finally, visibility is applied from the stored sort settings.
            try
            {
                //見えるものを設定する
                DataCenter.RoadCadControl = new RoadCadControl();
                DataCenter.RoadCadControl.ClearRoadData(DataCenter);
                DataCenter.RoadCadControl.InitializeCoordinateLayer(DataCenter);

                //レイヤーにBGIを登録する。
                BgiManager.BgiManager.LoadBgiData(DataCenter, DataCenter.RoadCadControl);

                //CadLayerの表示非表示を設定する
                SortItemData sortItemData = new SortItemData();
                sortItemData.ReadSortType(DataCenter);

                DataCenter.SetVisibleMapEntitiy(sortItemData);
            } catch (Exception ex) {
                // Any exception is shown to the user and is not rethrown to the event source.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Cadレイヤー描画.<br />
        /// Cadレイヤーを描画する
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントの内容</param>
        private CadEntity OnDrawCoordinate(object sender, CoordinateControlList.CadDrawEventArgs e)
        {
            try
            {
                // Drawing is delegated to the RoadCadControl that OnCreateCadLayer set. On an
                // exception, the error is shown and null is returned instead of an entity.
                return DataCenter.RoadCadControl.DrawCoordinate(sender, e);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return null;
        }

        private void OnDeleteCoordinate(CadEntity entity)
        {
            try
            {
                // Deletion goes to the same RoadCadControl, and failures are shown, not rethrown.
                DataCenter.RoadCadControl.DeleteEntity(entity);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        internal void SetJobCreateView(DBConnection dbConnection, string dbPath, string jobPath, JobType jobType, string xmlPath)
        {
            // A null connection keeps the current DBConnection and skips SetJobItem. The path, job
            // type and XML path are still recorded.
            if (dbConnection != null)
            {
                DBConnection = dbConnection;
            }
            FullPathDB = dbPath;
            JobPath = jobPath;
            JobInfo.JobType = jobType;
            JobInfo.XmlPath = xmlPath;
            // At this point DBConnection is the dbConnection just passed in.
            if(dbConnection != null)
                DataCenter.SetJobItem(DBConnection, JobInfo, PointPrefixInfo);
        }

        internal void SetJobCreatePrmView(Distance mapScale, bool useProjectionCorrection, bool useCRCorrection)
        {
            // The scale is stored as a double. JobReturntView later turns on scale correction only
            // when this value is not exactly 1.
            JobInfo.MapScale = (double)mapScale;
            JobInfo.UseProjectionCorrection = useProjectionCorrection;
            JobInfo.UseCRCorrection = useCRCorrection;
        }

        internal void SetJobCreatePrefixView(PointDspStyle pointDspStyle, string prefixNO, string prefixIP, string prefixBC, string prefixEC, string prefixKA, string prefixKE, string prefixSP)
        {
            // The style is kept both on this object, for GetJobCreatePrefixView, and in JobInfo.
            PointDspStyle = pointDspStyle;
            JobInfo.PointDspStyle = pointDspStyle;
            // The cumulative-distance style forces the number prefix to "K" and ignores prefixNO;
            // every other style takes prefixNO as given. The other six prefixes are copied
            // unchanged, with no check for null or empty values.
            if (pointDspStyle == PointDspStyle.CumulativeDist)
            {
                PointPrefixInfo.PrefixNO = "K";
            }
            else
            {
                PointPrefixInfo.PrefixNO = prefixNO;
            }
            PointPrefixInfo.PrefixIP = prefixIP;
            PointPrefixInfo.PrefixBC = prefixBC;
            PointPrefixInfo.PrefixEC = prefixEC;
            PointPrefixInfo.PrefixKA = prefixKA;
            PointPrefixInfo.PrefixKE = prefixKE;
            PointPrefixInfo.PrefixSP = prefixSP;
        }
    }
}
