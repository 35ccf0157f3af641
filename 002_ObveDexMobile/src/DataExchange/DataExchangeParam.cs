/*
 * Carries what a State step needs for one import or export: the DataCenter, file path, format
 * choices, settings, filters and job-level data. The DataCenter constructor first resets every
 * part. It then fills the instrument and software constants, copies job options from
 * DataCenter.JobInfo, and caches the coordinate control lists in DbGlobalList so later steps reuse
 * one set of database results. The parameterless constructor only resets, which leaves DataCenter
 * null and DbGlobalList unset.
 */
using ObveDex.Mobile.App;
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    public class DataExchangeParam
    {
        #region 公開プロパティ

        /// <summary>
        /// データコレクタデータ
        /// </summary>
        public DataCenter             DataCenter              { get; set; }
        /// <summary>
        /// ファイルパス
        /// </summary>
        public string                 FilePath                { get; set; }
        /// <summary>
        /// 出力フォーマット区分
        /// Export時に業務ごとに違うIO(=Context)を使いたいときに必要
        /// </summary>
        public ExportFormat           ExportFormat            { get; set; }
        /// <summary>
        /// 入力フォーマット区分
        /// Import時に業務ごとに違うIO(=Context)を使いたいときに必要
        /// </summary>
        public ImportFormat           ImportFormat            { get; set; }
        /// <summary>
        /// データ交換モジュール定数
        /// </summary>
        public Constant               Const                   { get; private set; }
        /// <summary>
        /// ジョブ依存データ
        /// </summary>
        public JobDepend              Job                     { get; private set; }
        /// <summary>
        /// 設定
        /// </summary>
        public SettingsPrm            Settings                { get; private set; }
        /// <summary>
        ///  座標管理リスト
        /// </summary>
        internal DbGlobalDataList DbGlobalList { get; set; }
        /// <summary>
        /// エクスポート上のフィルタ
        /// </summary>
        public Export_Filter          ExportFilter            { get; set; }
        #endregion 公開プロパティ

        #region コンストラクタ
        public DataExchangeParam()
        {
            this.Initalize();
        }

        /// <summary>
        /// ・データ交換モジュール定数(ソフト名、バージョン、機器、プロジェクト位置)
        /// ・ジョブ依存データ
        /// 
        /// を所得するために、コンストラクタが存在する
        /// </summary>
        /// <param name="dataCenter"></param>
        public DataExchangeParam(DataCenter dataCenter, string filePath)
        {
            // Initalize must run first so that Const and Job exist. DataCenter is assigned before
            // SetJobDepend because that method reads DataCenter.JobInfo and CoordinateControlList,
            // so a null dataCenter fails there with NullReferenceException.
            this.Initalize();
            DataCenter = dataCenter;
            FilePath = filePath;
            SetJobDepend();
        }

        /// <summary>
        /// 変数初期化
        /// </summary>
        private void Initalize()
        {
            // Const, Job, Settings and ExportFilter get fresh default instances, while
            // DbGlobalList is left unset.
            this.FilePath = string.Empty;
            this.Const = new Constant();
            this.Job = new JobDepend();
            this.Settings = new SettingsPrm();
            this.ExportFilter = new Export_Filter();
        }

        /// <summary>
        /// JobDependを作る
        /// </summary>
        private void SetJobDepend()
        {
            // The instrument model and serial number come from the values InstrumentPrmIO.Read
            // loads.
            InstrumentPrmIO instrumentPrm = new InstrumentPrmIO();
            instrumentPrm.Read();
            this.Const.InstrumentName = instrumentPrm.ModelName;
            this.Const.SerialNumber = instrumentPrm.SerialNo;
            // This replaces the ConstantData.ApplicationName default set by Constant's
            // constructor.
            this.Const.SoftName = Utility.GetProgramName();

            string strVersionName = string.Empty;
            string strVersionCode = string.Empty;
            // If GetVersion returns false, SoftVersion keeps the empty string set by Constant's
            // constructor.
            if (Utility.GetVersion(ref strVersionName, ref strVersionCode) == true)
            {
                //  バージョン名設定
                this.Const.SoftVersion = strVersionName;
            }

            this.Job.JobName = DataCenter.JobInfo.JobName;
            this.Job.LogFilePath = DataCenter.JobInfo.LogFilePath;
            // JobInfo's bool becomes the azimuth enum: true gives North and false gives South.
            this.Job.CoordinateAzimuth = ((DataCenter.JobInfo.AzimuthNorth == true)
                                        ? CoordinatePrmIO.AzimuthDirection.North
                                        : CoordinatePrmIO.AzimuthDirection.South);
            this.Job.UseCRCorrection = DataCenter.JobInfo.UseCRCorrection;
            this.Job.CRConst = DataCenter.JobInfo.CRConst;
            this.Job.UseProjectionCorrection = DataCenter.JobInfo.UseProjectionCorrection;

            #region 座標管理リスト取得
            CoordinateControlList coordinateControlList = this.DataCenter.CoordinateControlList;


            // The argument order must match SetGlobalList's parameters: CC, SS and UDF share one
            // type, so swapping them would still compile.
            this.SetGlobalList(coordinateControlList.ListCC, coordinateControlList.ListSS, coordinateControlList.ListUDF,
                coordinateControlList.ListCP, coordinateControlList.ListBM, coordinateControlList.ListMid,
                coordinateControlList.ListEM, coordinateControlList.ListIP);
            #endregion 座標管理リスト取得
        }
        /// <summary>
        /// Global項目をセット　データベースのキャッシュ
        /// 　　　列をgridに追加（Save As File画面で）するたびにGet_from_Databaseされるのを防ぐ
        /// 　　　　１回だけ獲得されたデータがすべて使われるように
        ///
        /// 列にあるすべての点情報徐々にキャッシュに保存し，低速操作があまりないように
        /// データベースにすべてのquery（照会）を監視する
        /// </summary>
        /// <param name="listCC"></param>
        /// <param name="listSS"></param>
        /// <param name="listUDF"></param>
        /// <param name="listCP"></param>
        /// <param name="listBM"></param>
        /// <param name="listMid"></param>
        /// <param name="listEM"></param>
        public void SetGlobalList(List<DbCoordinate> listCC, List<DbCoordinate> listSS, List<DbCoordinate> listUDF,
                             List<DbControlPoint> listCP, List<DbBenchMark> listBM, List<DbIntermediatePnt> listMid,
            List<DbElementPnt> listEM, List<DbPI> listIP)
        {
            // Each call replaces DbGlobalList with a new instance and drops earlier contents. The
            // list references passed in are stored, not copied, so later changes to those lists
            // show here. A null argument replaces the empty default with null. ListGM, ListUVSS,
            // ListXSec and ListXSecRoad are not assigned and stay empty.
            this.DbGlobalList = new DbGlobalDataList();

            this.DbGlobalList.ListCC = listCC;
            this.DbGlobalList.ListSS = listSS;
            this.DbGlobalList.ListUDF = listUDF;
            this.DbGlobalList.ListCP = listCP;
            this.DbGlobalList.ListBM = listBM;
            this.DbGlobalList.ListMid = listMid;
            this.DbGlobalList.ListEM = listEM;
            this.DbGlobalList.ListIP = listIP;

        }

        #endregion コンストラクタ

        #region 内部クラス

        /// <summary>
        /// データ交換モジュール定数
        /// </summary>
        public class Constant
        {
            public Constant()
            {
                // These are defaults until SetJobDepend replaces the name, version, model and
                // serial number.
                this.SoftName = ConstantData.ApplicationName;
                this.SoftVersion = string.Empty;
                this.InstrumentName = string.Empty;
                this.SerialNumber = string.Empty;
            }

            /// <summary>
            /// ソフト名
            /// </summary>
            public string SoftName { get; set; }

            /// <summary>
            /// ソフトのバージョン
            /// </summary>
            public string SoftVersion { get; set; }

            /// <summary>
            /// 計測機器名
            /// </summary>
            public string InstrumentName { get; set; }

            /// <summary>
            /// 計測機器ID
            /// </summary>
            public string SerialNumber { get; set; }
        }

        /// <summary>
        /// ジョブ依存データ
        /// </summary>
        public class JobDepend
        {
            public JobDepend()
            {
                this.JobName = string.Empty;
                this.LogFilePath = string.Empty;
                // This default is used until SetJobDepend copies the job's own CRConst.
                this.CRConst = 0.132;
                this.CoordinateAzimuth = CoordinatePrmIO.AzimuthDirection.North;
            }

            /// <summary>
            /// ジョブ名
            /// </summary>
            public string JobName { get; set; }

            /// <summary>
            /// 工事名 (ジョブフォルダパス)
            /// </summary>
            public string LogFilePath { get; set; }

            /// <summary>
            /// 地球曲率補正
            /// </summary>
            public bool UseCRCorrection { get; set; }

            /// <summary>
            /// 投影補正
            /// </summary>
            public bool UseProjectionCorrection { get; set; }

            /// <summary>
            /// 曲率定数
            /// </summary>
            public double CRConst { get; set; }

            /// <summary>
            /// 方位角表示(True:北、False:南)
            /// </summary>
            public CoordinatePrmIO.AzimuthDirection CoordinateAzimuth { get; set; }
            
        }

        /// <summary>
        /// 設定
        /// </summary>
        public class SettingsPrm
        {
            public SettingsPrm()
            {
                // This default column order is what CreateRegexPatternExport parses.
                // CoordinateOrder is not set here and starts false, which selects the N, E mapping
                // there.
                CSV_Pattern = "Pt,N,E,Z,Cd,note";
                OverWriteAll = false;
                DspCode = false;
            }

            /// <summary>
            /// SIMA Point No to Point Name
            /// </summary>
            public bool SIMA_IsPointNoToPointName { get; set; }
            /// <summary>
            /// CSV列順
            /// </summary>
            public string CSV_Pattern { get; set; }

            /// <summary>
            /// 上書き時の注意情報をすべて上書きする
            /// </summary>
            public bool OverWriteAll { get; set; }

            /// <summary>
            /// コード名を出力する
            /// </summary>
            public bool DspCode { get; set; }

            /// <summary>
            /// 座標出力順序 true:X,Y,Z false:N,E,Z
            /// </summary>
            public bool CoordinateOrder { get; set; }
            /// <summary>
            /// 座標系付きラベル
            /// </summary>
            public int CoordinateDspLabel { get; set; }
            /// <summary>
            /// 方位h0方向（北・南）
            /// </summary>
            public AngleH0Direction H0Direction { get; set; }
            /// <summary>
            /// 鉛直角v0方向（天頂・水平）
            /// </summary>
            public AngleV0Direction V0Direction { get; set; }
            /// <summary>
            /// 温度・気圧を使用する
            /// </summary>
            public bool Meteorological { get; set; }
        }

        /// <summary>
        /// DBから 読み取り 座標管理リスト情報を取得 
        /// </summary>
        internal class DbGlobalDataList
        {
            /// <summary>
            /// All twelve lists start empty rather than null, so a DbGlobalDataList built here can
            /// be enumerated without null checks until SetGlobalList assigns a null.
            /// </summary>
            public DbGlobalDataList()
            {
                this.ListBM = new List<DbBenchMark>();
                this.ListCC = new List<DbCoordinate>();
                this.ListCP = new List<DbControlPoint>();
                this.ListEM = new List<DbElementPnt>();
                this.ListGM = new List<DbGmElement>();
                this.ListIP = new List<DbPI>();
                this.ListMid = new List<DbIntermediatePnt>();
                this.ListSS = new List<DbCoordinate>();
                this.ListUDF = new List<DbCoordinate>();
                this.ListUVSS = new List<DbCoordinate>();
                this.ListXSec = new List<DbCoordinate>();
                this.ListXSecRoad = new List<DbCoordinate>();
            }

            /// <summary>
            /// GCP
            /// </summary>
            public List<DbCoordinate> ListCC { get; set; }
            /// <summary>
            /// SS5
            /// </summary>
            public List<DbCoordinate> ListSS { get; set; }
            /// <summary>
            /// UDF
            /// </summary>
            public List<DbCoordinate> ListUDF { get; set; }
            /// <summary>
            /// UVSS
            /// </summary>
            public List<DbCoordinate> ListUVSS { get; set; }
            /// <summary>
            /// Cross Section
            /// </summary>
            public List<DbCoordinate> ListXSec { get; set; }
            /// <summary>
            /// Cross Section
            /// </summary>
            public List<DbCoordinate> ListXSecRoad { get; set; }
            /// <summary>
            /// Control Point
            /// </summary>
            public List<DbControlPoint> ListCP { get; set; }
            /// <summary>
            /// Bench Mark
            /// </summary>
            public List<DbBenchMark> ListBM { get; set; }
            /// <summary>
            /// INtermediate Point
            /// </summary>
            public List<DbIntermediatePnt> ListMid { get; set; }
            /// <summary>
            /// Element Point
            /// </summary>
            public List<DbElementPnt> ListEM { get; set; }

            /// <summary>
            /// Filled from the coordinate control list's ListIP by SetGlobalList.
            /// </summary>
            public List<DbPI> ListIP { get; set; }

            /// <summary>
            /// GmElement
            /// </summary>
            public List<DbGmElement> ListGM { get; set; }
        }
        /// <summary>
        /// エクスポート上のフィルタ
        /// </summary>
        public class Export_Filter
        {
            /// <summary>
            /// 日付
            /// </summary>
            public List<DateTime> DateTimes { get; set; }
            /// <summary>
            /// 観測機ID
            /// </summary>
            public List<int> StationIDs { get; set; }
            /// <summary>
            /// 属性
            /// </summary>
            public Attrib Attribs { get; set; }

            public Export_Filter()
            {
                // All three filter parts start null.
                this.DateTimes = null;
                this.StationIDs = null;
                this.Attribs = null;
            }

            public class Attrib
            {
                public bool IsBM { get; set; }
                public bool IsCC { get; set; }
                public bool IsUDF { get; set; }
                public bool IsCP { get; set; }
                public bool IsCP_GNSS { get; set; }
                public bool IsEM { get; set; }
                public bool IsSS { get; set; }
                public bool IsSS_GNSS { get; set; }
            }

        }
        /// <summary>
        /// GNSS出力帳票設定
        /// </summary>
        public class Export_FilterGNSSLedger
        {
            public bool IsShuboKibo { get; set; }
            public bool IsCoordExchange { get; set; }
            public bool IsDiff { get; set; }
            public bool IsCoordList { get; set; }
        }

        #endregion 内部クラス
    }
}
