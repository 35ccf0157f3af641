/*
 * A settings tab that switches projection correction and CRC correction, which is written as
 * CorrectionCurvatureRefraction, for the job open in DataCenter. When the tab is shown, it copies
 * the job's two flags into switches, or makes both read-only if no job is open. Store writes the
 * flags to the job's DB record. It then mirrors them into CorrectionPrmIO and has the current
 * station reread them, the same as when a job is opened.
 */
#region

using System.Collections.Generic;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「補正の初期設定（GNSS）」画面 クラス
    /// GNSS には気象補正がないため、開いているジョブの投影補正と CRC 補正を切り替える。
    /// </summary>
    public class InitSettCorrectionGNSSView : BaseView
    {
        #region == コンストラクタ ==

        /// <param name="dataCenter">画面間共有データ</param>
        public InitSettCorrectionGNSSView(DataCenter dataCenter)
        {
            // DataCenter is kept rather than the job itself, so each display and save looks up the
            // job open at that moment.
            DataCenter = dataCenter;
            Initialize();
        }

        #endregion

        #region == 初期化処理 ==

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;

            // タイトル
            ViewTitle = Resources.MainMenu_Utility_InitSett;

            // 投影補正
            ViewProjection = new ViewBool();
            ViewProjection.TextMain = Resources.JobManagerDetail_ProjectionCorrection;
            ViewProjection.IsGoneIcon = true;
            ViewList.Add(ViewProjection);

            // CRC 補正
            ViewDifference = new ViewBool();
            ViewDifference.TextMain = Resources.JobManagerDetail_CRCorrection;
            ViewDifference.IsGoneIcon = true;
            ViewList.Add(ViewDifference);
        }

        #endregion

        #region Property

        /// <summary>画面間共有データ</summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>投影補正</summary>
        public ViewBool ViewProjection { get; private set; }
        /// <summary>CRC 補正</summary>
        public ViewBool ViewDifference { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityInitSettTab_Corr; }
        }

        #endregion

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理。ジョブが開いていなければ補正は切り替えられない。
        /// </summary>
        public override void OnInitialzeView()
        {
            DBManager.JobInfo ji = DataCenter.JobInfo;
            if (ji != null)
            {
                // With no job open, the switches keep whatever they last showed and only become
                // read-only.
                ViewProjection.Item = ji.UseProjectionCorrection;
                ViewDifference.Item = ji.UseCRCorrection;
            }
            ViewProjection.ReadOnly = ji == null;
            ViewDifference.ReadOnly = ji == null;
        }

        /// <summary>
        /// ジョブの補正設定を書き込む
        /// </summary>
        public void DoWork()
        {
            // If the job was closed after the tab was shown, Store finds no job and writes
            // nothing.
            Store(DataCenter, ViewProjection.Item, ViewDifference.Item);
        }

        /// <summary>
        /// 開いているジョブの補正設定を書き込む（ジョブがなければ何もしない）
        /// </summary>
        public static void Store(DataCenter dataCenter, bool useProjectionCorrection, bool useCRCorrection)
        {
            DBManager.JobInfo ji = dataCenter.JobInfo;
            if (ji != null)
            {
                ji.UseProjectionCorrection = useProjectionCorrection;
                ji.UseCRCorrection = useCRCorrection;
                // The job record is updated first; the parameter file and the station are then
                // updated from the same two values.
                ji.UpdateDB(dataCenter.DBConnection);

                // ジョブを開いたときと同じく、測定が読む補正設定と器械点にも反映する
                var correctionPrmIO = new CorrectionPrmIO();
                // The settings are read before writing, so the other correction fields in
                // CorrectionPrmIO keep their values.
                correctionPrmIO.Read();
                correctionPrmIO.CorrectionProjection = useProjectionCorrection;
                correctionPrmIO.CorrectionCurvatureRefraction = useCRCorrection;
                correctionPrmIO.Write();
                // The station rereads its correction flags from the job object just updated.
                dataCenter.CurrentStation.ReadCorrection(ji);
            }
        }

        #endregion
    }
}
