/*
 * Builds an edit screen with two rows: a coordinate-zone selector and a GEOID file selector.
 * DoWork writes the chosen zone and file into the current job. The initial zone comes from stored
 * GNSS parameters and falls back to the coordinate manager's zone when the stored value is below
 * 1. OnInitialzeView fills the file list from the download folder and preselects the stored GEOID.
 * DoWork then saves both values to the DataCenter job and its database.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ジョブ編集
    /// </summary>
    public class JobEditGNSSView : BaseView
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public JobEditGNSSView(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            this.Initialize();
        }

        #endregion

        #region 処理

        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.JobManagerTitle_Edit;
            this.LayoutType = LayoutType.Normal;

            // 座標系選択
            GNSSPrmIO gNSSPrmIO = new GNSSPrmIO();
            gNSSPrmIO.Read();
            int zone = gNSSPrmIO.Zone;
            // A stored zone of 0 or below is treated as unset; for example, 0 makes the zone come
            // from InitLocation and GetZoneNumber instead.
            if(zone < 1)
            {
                // 座標系管理
                CoordinateManager coordMg = CoordinateManager.GetInstance();
                coordMg.InitLocation();
                zone = coordMg.GetZoneNumber();
            }
            this.ViewZone = new View_Zone(zone);
            this.ViewZone.TextMain = Properties.Resources.CommonDetail_CoordinateSystemNo;
            this.ViewList.Add(this.ViewZone);

            // GEOIDファイル
            this.ViewGeoidFullPath = new ViewFile();
            this.ViewGeoidFullPath.TextMain = Properties.Resources.CommonDetail_GeoidCorrect;
            this.ViewList.Add(this.ViewGeoidFullPath);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// データセンタ
        /// </summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 現場座標系
        /// </summary>
        public View_Zone ViewZone { get; private set; }

        /// <summary>
        /// GEOIDファイル
        /// </summary>
        public ViewFile ViewGeoidFullPath { get; private set; }
        #endregion

        #region public

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // The parameters are read again here rather than reused from Initialize, so the stored
            // GEOID reflects the file at the time the view is initialised.
            GNSSPrmIO gNSSPrmIO = new GNSSPrmIO();
            gNSSPrmIO.Read();

            // The .isg files are searched first and the .asc files second. The two calls pass
            // different boolean flags.
            this.ViewGeoidFullPath.GetFiles(ObveDex.Mobile.Common.ConstantData.AppDownloadPath, "*.isg", true);
            this.ViewGeoidFullPath.GetFiles(ObveDex.Mobile.Common.ConstantData.AppDownloadPath, "*.asc", false);
            
            // The stored GEOID is assigned after both searches have filled the file list.
            this.ViewGeoidFullPath.Item = gNSSPrmIO.Geoid;
        }

        /// <summary>
        /// 編集実行
        /// </summary>
        /// <returns></returns>
        public bool DoWork()
        {
            // ジョブ情報
            JobInfo jobInfo = this.DataCenter.JobInfo;

            // Without a current job nothing is saved, and the method returns false.
            if (jobInfo != null)
            {
                jobInfo.CoordinateSystemNo = this.ViewZone.Item;
                jobInfo.GeoidFilePath = this.ViewGeoidFullPath.Item;
                CoordinateManager.GetInstance().InitGSIGEO2024();
                // The job object is updated and persisted through the DataCenter connection, then
                // handed back to DataCenter with SetJobInfo.
                jobInfo.AddToDB(this.DataCenter.DBConnection,this.ViewZone.Item, this.ViewGeoidFullPath.Item);
                this.DataCenter.SetJobInfo(jobInfo);

                return true;
            }

            return false;
        }

        #endregion
    }
}
