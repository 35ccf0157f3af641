/*
 * Builds a read-only list of label/value rows that describe one job database: name, jurisdiction,
 * schema version, coordinate settings, dates, scale and corrections, then a point prefix section.
 * Assigning a different value to FullPathDB raises a private event, and its handler reloads the
 * job data and rebuilds ViewList in place. Job data comes from the current connection when its
 * path matches, otherwise from the control connection, otherwise from a temporary SQLite
 * connection opened on the path itself. The constructor stores both connections and wires the
 * handler before it sets the path, so a non-empty path fills the rows during construction.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class JobDetailView : BaseView
    {
        /// <summary>
        /// Used only as an internal notification: the FullPathDB setter raises it and the
        /// constructor attaches the single handler.
        /// </summary>
        private event EventHandler SelectedChanged;

        /// <summary>
        /// Starts empty, so any non-empty path assigned in the constructor counts as a change and
        /// triggers the first load.
        /// </summary>
        private string m_FullPathDB = string.Empty;
        public JobDetailView(JobLogic jobLogic, ObveDex.Mobile.DBManager.DBConnection currentDBConnection, ObveDex.Mobile.DBManager.DBConnection controlDBConnection)
        {
            this.ViewList = new List<BaseViewObject>();
            this.CurrentDBConnection = currentDBConnection;
            this.ControlDBConnection = controlDBConnection;

            // Must be attached before FullPathDB is set below; otherwise the first path assignment
            // would raise no event and the list would stay empty.
            this.SelectedChanged += new EventHandler(JobDetailView_SelectedChanged);

            // Both connections are stored above because the handler fired by this assignment reads
            // them to find the job data.
            this.FullPathDB = jobLogic.FullPathDB;
            this.ViewTitle = Properties.Resources.JobManagerTitle_Detail;
            this.LayoutType = LayoutType.Setting;
        }

        private ObveDex.Mobile.DBManager.DBConnection CurrentDBConnection { get; set; }
        private ObveDex.Mobile.DBManager.DBConnection ControlDBConnection { get; set; }

        private void JobDetailView_SelectedChanged(object sender, EventArgs e)
        {
            string jobName = string.Empty;
            JobInfo jobInfo = null;
            PointPrefixInfo prifixInfo = null;
            
            bool isTransCalc = false;   // ADD 20130731 変換パラメータ設定の確認を追加

            //現場情報設定からJOB情報とプレフィックス情報を取得.
            if (GetJobData(this.FullPathDB, this.CurrentDBConnection, this.ControlDBConnection, out jobName, out jobInfo, out prifixInfo, out isTransCalc))
            {
                // The existing list is cleared and refilled in place, so ViewList keeps its
                // identity. When GetJobData fails, this block is skipped and the previous rows
                // stay.
                List<BaseViewObject> listViewDatail = this.ViewList;
                listViewDatail.Clear();
                //JOB情報を設定してJOB情報エリアの表示が行えるように設定する.
                SetJobInfo(jobName, jobInfo, isTransCalc, ref listViewDatail);
                
                //プレフィックス情報を設定してプレフィックスのエリアの表示が行えるように設定する.
                SetPrefixInfo(jobInfo, prifixInfo, ref listViewDatail);
            }
        }

        #region データ設定制御.

        /// <summary>
        /// The out values are reset first, so a false return (empty or null path, or no connection
        /// able to serve the job) yields an empty name, null infos and false. The sources are tried
        /// in a fixed order: current connection, control connection, then a new SQLite connection.
        /// The first source that succeeds wins.
        /// </summary>
        static private bool GetJobData(string jobPath, ObveDex.Mobile.DBManager.DBConnection currentDBConnection, ObveDex.Mobile.DBManager.DBConnection controlDBConnection,
            out string jobName, out JobInfo jobInfo, out PointPrefixInfo prifixInfo, out bool isTransCalc)
        {
            jobName = string.Empty;
            jobInfo = null;
            prifixInfo = null;
            isTransCalc = false;

            if(string.IsNullOrEmpty(jobPath) == false)
            {
                if (GetJobDataMain(jobPath, currentDBConnection, ref jobName, ref jobInfo, ref prifixInfo, ref isTransCalc) == true)
                {
                    return true;
                }

                if(GetJobDataMain(jobPath, controlDBConnection, ref jobName, ref jobInfo, ref prifixInfo, ref isTransCalc) == true)
                {
                    return true;
                }

                // This fallback runs only when neither shared connection points at jobPath. The
                // temporary connection is closed explicitly after reading, and disposed again by
                // the using block.
                using(ObveDex.Mobile.DBManager.DBConnection DBCon = new DBConnection())
                {
                    if(DBCon.Open(jobPath, DBConnection.DataBaseType.SQLight) == true)
                    {
                        // The job name is the file name without its extension; for example,
                        // ".../Site1.sqlite" gives "Site1".
                        jobName = Path.GetFileNameWithoutExtension(DBCon.DBPath);
                        jobInfo = new JobInfo(DBCon);
                        prifixInfo = new PointPrefixInfo(DBCon);
                        
                        isTransCalc = GetTransCoordDataIsSettingDone(DBCon); // ADD 20130731 変換パラメータ設定の確認を追加

                        DBCon.Close();
                        return true;
                    }
                }
            }

            return false;
        }

        static private bool GetJobDataMain(string jobPath, ObveDex.Mobile.DBManager.DBConnection dbConnection,
            ref string jobName, ref JobInfo jobInfo, ref PointPrefixInfo prifixInfo, ref bool isTransCalc)
        {
            // Paths match case-insensitively by lowering both sides, and a null connection never
            // matches. The shared connection is not closed here, because it belongs to the caller.
            if (dbConnection != null && dbConnection.DBPath.ToLower() == jobPath.ToLower())
            {
                jobName = Path.GetFileNameWithoutExtension(dbConnection.DBPath);
                jobInfo = new JobInfo(dbConnection);
                prifixInfo = new PointPrefixInfo(dbConnection);
                
                isTransCalc = GetTransCoordDataIsSettingDone(dbConnection);  // ADD 20130731 変換パラメータ設定の確認を追加

                return true;
            }

            return false;
        }

       //現場情報設定の画面でJob情報を設定する
        static private bool SetJobInfo(string jobName, JobInfo jobInfo, bool isTransCalc, ref List<BaseViewObject> listViewDatail)
        {
            if (string.IsNullOrEmpty(jobName) == false &&
                jobInfo != null &&
                listViewDatail != null)
            {
                ListTool.AddList(Properties.Resources.JobManagerDetail_JobName, jobName, ref listViewDatail);
                
                //現場の管轄を現場情報設定の画面に追加する
                JobCreateView.View_JobType viewJobType = new JobCreateView.View_JobType();
                // The numeric job type is displayed through JobCreateView's selector type, whose
                // ToString supplies the row text.
                viewJobType.Item = jobInfo.JobType;
                ListTool.AddList(Properties.Resources.JobManagerDetail_JobType, viewJobType.ToString(), ref listViewDatail);

                //国土交通省を選択した場合、現場情報設定の画面にスキーマバージョンを追加する.
                if (jobInfo.JobType == 0)
                {
                    string schemaVer = string.Empty;
                    switch (jobInfo.SchemaVersion)
                    {
                        // Default falls through to the Version200 label, so an unset schema is
                        // shown as 2.0.
                        case (int)SchemaVersion.Default:
                        case (int)SchemaVersion.Version200: schemaVer = "2.0(国土交通省)"; break;
                        case (int)SchemaVersion.Version400: schemaVer = "4.0(国土交通省)"; break; 
                        case (int)SchemaVersion.Version410: schemaVer = "4.1(国土交通省)"; break;
                        case (int)SchemaVersion.VersionMAFF100: schemaVer = "1.0(農林水産省)"; break;
                    }
                    ListTool.AddList(Properties.Resources.JobManagerDetail_SchemaVersion, schemaVer, ref listViewDatail);
                }
                

                //現場情報設定の画面に、系番号、GEOIDファイル、変換パラメータ設定状態を追加
                if (jobInfo.CoordinateSystemNo >= 1)
                {
                    ListTool.AddList(Properties.Resources.CommonDetail_CoordinateSystemNo, jobInfo.CoordinateSystemNo.ToString(), ref listViewDatail);
                    // Only the GEOID file's base name is shown; for example, a stored path
                    // ".../geo.isg" is shown as "geo".
                    ListTool.AddList(Properties.Resources.CommonDetail_GeoidCorrect, Path.GetFileNameWithoutExtension(jobInfo.GeoidFilePath), ref listViewDatail);
                    // Shows the setting-done text when GetTransCoordDataIsSettingDone reported
                    // true, and the not-set text otherwise.
                    string setting = (isTransCalc == true) ? Properties.Resources.UtilityTransCoord_SettingDone : Properties.Resources.UtilityTransCoord_NoneSetting;
                    ListTool.AddList(Properties.Resources.UtilityTransCoord_ConvertParameter, setting, ref listViewDatail);
                }

                //ファイルの作成日と最終アクセス日を現場情報設定の画面に追加する
                ListTool.AddList(Properties.Resources.CommonDateTime_Create, jobInfo.JobCreationTime.ToString(), ref listViewDatail);
                ListTool.AddList(Properties.Resources.CommonDateTime_Update, jobInfo.JobLastAccessTime.ToString(), ref listViewDatail);

                //地図縮尺、投影補正を現場情報設定の画面に追加する
                ListTool.AddList(Properties.Resources.JobManagerDetail_MapScale, jobInfo.MapScale.ToString("f6"), ref listViewDatail);
                ListTool.AddList(Properties.Resources.JobManagerDetail_ProjectionCorrection, jobInfo.UseProjectionCorrection, ref listViewDatail);   // ADD 20130311

                //大地補正を現場情報設定の画面に追加する
                ListTool.AddList(Properties.Resources.JobManagerDetail_CRCorrection, jobInfo.UseCRCorrection, ref listViewDatail);

                //スペースを現場情報設定画面に追加する
                ListTool.AddList(string.Empty, string.Empty, ref listViewDatail);

                return true;
            }

            return false;
        }

        //現場情報設定の中のプレフィックス情報を設定する
        static private bool SetPrefixInfo(JobInfo jobInfo, PointPrefixInfo prifixInfo, ref List<BaseViewObject> listViewDatail)
        {
            if (jobInfo != null &&
                prifixInfo != null)
            {
                //プレフィックス説明文を現場情報設定の画面に追加する
                ViewDetail viewContainer = new ViewDetail(Properties.Resources.JobManagerPointPrefix_Title, string.Empty);
                listViewDatail.Add(viewContainer);

                // The point display style is turned into text through JobCreatePrefixView's
                // selector type, in the same way as the job type.
                JobCreatePrefixView.View_PointDspStyle viewStyle = new JobCreatePrefixView.View_PointDspStyle();
                viewStyle.Item = jobInfo.PointDspStyle;
                ViewDetail view_0 = new ViewDetail(Properties.Resources.JobManagerPointPrefix_Type, viewStyle.ToString());
                listViewDatail.Add(view_0);

                //No(ポイント番)を現場情報設定の画面に追加する
                ViewDetail view_1 = new ViewDetail(Properties.Resources.JobManagerPointPrefix_NO, prifixInfo.PrefixNO);
                listViewDatail.Add(view_1);

                //IPを現場情報設定の画面に追加する
                ViewDetail view_2 = new ViewDetail(Properties.Resources.JobManagerPointPrefix_IP, prifixInfo.PrefixIP);
                listViewDatail.Add(view_2);

                //BC(曲線始点)を現場情報設定の画面に追加する
                ViewDetail view_3 = new ViewDetail(Properties.Resources.JobManagerPointPrefix_BC, prifixInfo.PrefixBC);
                listViewDatail.Add(view_3);

                //EC(曲線終点)を現場情報設定の画面に追加する
                ViewDetail view_4 = new ViewDetail(Properties.Resources.JobManagerPointPrefix_EC, prifixInfo.PrefixEC);
                listViewDatail.Add(view_4);

                //KA(曲線途中始点)を現場情報設定の画面に追加する
                ViewDetail view_5 = new ViewDetail(Properties.Resources.JobManagerPointPrefix_KA, prifixInfo.PrefixKA);
                listViewDatail.Add(view_5);

                //KE(曲線途中終点)を現場情報設定の画面に追加する
                ViewDetail view_6 = new ViewDetail(Properties.Resources.JobManagerPointPrefix_KE, prifixInfo.PrefixKE);
                listViewDatail.Add(view_6);

                //SP(平面計算座標点)を現場情報設定の画面に追加する
                ViewDetail view_7 = new ViewDetail(Properties.Resources.JobManagerPointPrefix_SP, prifixInfo.PrefixSP);
                listViewDatail.Add(view_7);

                return true;
            }

            return false;
        }

        //変換パラメータが設定済みかを取得
        static private bool GetTransCoordDataIsSettingDone(ObveDex.Mobile.DBManager.DBConnection dbConnection)
        {
            TransCoordData transCoordData = new TransCoordData();
            return transCoordData.SettingDone(dbConnection);
        }

        #endregion  //  データ設定制御.


        /// <summary>
        /// Nothing to do here, because the rows are built when FullPathDB changes.
        /// </summary>
        public override void OnInitialzeView()
        {
        }

        #region プロパティ.

        public string FullPathDB
        {
            get
            {
                return m_FullPathDB;
            }
            set
            {
                // Comparison is ordinal, so reassigning the same path does not reload, but a path
                // differing only in letter case does.
                if (m_FullPathDB != value)
                {
                    m_FullPathDB = value;

                    // イベント呼出し
                    if (this.SelectedChanged != null)
                    {
                        this.SelectedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion  //  プロパティ.

    }
}
