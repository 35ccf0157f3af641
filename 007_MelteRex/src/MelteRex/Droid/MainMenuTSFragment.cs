/*
 * Android main-menu fragment for the total-station build. It shows a coordinate map, builds a
 * hamburger menu of job, survey, stakeout, optional scan and surface, calculation, utility,
 * version and exit entries, and sends each entry to its screen. On start it checks licensing and
 * then, once per process, either offers to resume a saved job or opens the job manager.
 * OnCreateInstance has to run before any entry fires, because it creates the MainMenuTool that the
 * handlers call and the HamburgerView that clicks and paint events use. Most entries open their
 * screen through MainMenuTool.DoWork, a few start activities directly or pass a check first, and
 * both exit routes share one confirmation and shutdown path.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.TotalStation;
using System.Windows.Media.Imaging;
using Brimeto.Ssi.Interfaces.Vision;
using System.IO;
using Brimeto.Ssi.Interfaces;

namespace MelteRex.Droid
{
    /// <summary>
    /// Androidのメインメニュー フラグメントクラス
    /// </summary>
    public class MainMenuTSFragment : BaseCoordSelectMapFragment
    {
        #region define

        /// <summary>
        /// ジョブマネージャの表示に関する処理判定
        /// </summary>
        static bool _IsDoJobManager = false;

        /// <summary>
        /// Three-space separator that OnResume puts between the program name and the job name in
        /// the title.
        /// </summary>
        const string _empty = "   ";
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainMenuTSFragment()
        {
            // The named content controls are handed to InitialzeControls right after
            // InitializeComponent, and the back button is turned off for this top-level menu.
            InitializeComponent();
            InitialzeControls(ContentListTop, ContentList, ContentListButton);
            VisibleButtonBack = false;
        }

        #region Private Property

        /// <summary>
        /// メインメニューツール
        /// </summary>
        private MainMenuTool MainMenuTool { get; set; }

        /// <summary>
        /// ハンバーガービュー
        /// </summary>
        private ObveDex.Mobile.Common.HamburgerView HamburgerView { get; set; }
        #endregion

        #region Override Method

        /// <summary>
        /// インスタンス初期化処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // MainMenuTool is created before the menu is built. Nearly every submenu action calls
            // it when tapped, and the actions are method groups bound to this fragment, so they
            // read the property at tap time, not when the menu was built.
            MainMenuTool = new MainMenuTool(dataCenter, this.ActivityParents);
            // メニュー作る
            HamburgerView = MakeMenu();
            // The hamburger control binds to this HamburgerView, the same object that
            // OnHambergerMenuClick toggles and OnCadControlPaint closes.
            Hamberger.DataContext = HamburgerView;

            // The map view is built from the same DataCenter given to MainMenuTool, and the base
            // fragment displays it.
            return (new CoordSelectMapView(dataCenter));
        }

        /// <summary>
        /// スレッド開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // The base start runs first, then the license gate decides whether the normal
                // start-up flow runs at all.
                base.OnStart();

                // Without a license the user is sent to the authorization check when AuthType is
                // Authorization, or to the About screen when it is AuthNone. Any other AuthType
                // value leaves this fragment showing with no redirect.
                if (!AppPackageTool.IsLicensing())
                {
                    if (AppPackageTool.AuthType == AuthType.Authorization)
                    {
                        ActivityParents.StartActivityModule(typeof(AuthorizationCheckActivity));
                    }
                    else if (AppPackageTool.AuthType == AuthType.AuthNone)
                    {
                        ActivityParents.StartActivityModule(typeof(AboutActivity));
                    }
                }
                else
                {
                    // The static flag is set before the return file is read, so the
                    // resume-or-job-manager step runs only on the first licensed OnStart in the
                    // process, even if this fragment is recreated. If reading the file throws, the
                    // flag is already true and the step is not retried.
                    if (!_IsDoJobManager)
                    {
                        _IsDoJobManager = true;
                        JobReturnPrmIO returnFile = new JobReturnPrmIO();
                        returnFile.Read();
                        // A non-empty JobName in the saved return data means a previous job can be
                        // resumed. Example: JobName "Site1" leads to JobReturn, while an empty or
                        // null name leads to StartJobManagerActivityEx.
                        if (!string.IsNullOrEmpty(returnFile.JobName))
                        {
                            // ジョブ復帰情報が残っているなら復帰処理実施
                            JobReturn();
                        }
                        else
                        {
                            StartJobManagerActivityEx();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the start-up checks is shown in the unexpected-error message box.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ジョブ復帰処理
        /// </summary>
        private async void JobReturn()
        {
            // This method is async void, so an exception after this await is not caught by the try
            // block in OnStart, which has already returned by then.
            if (await JobReturntView.ShowQuestionAsync())
            {
                if (Activity == null) return;
                // Activity is checked again after the await, because the fragment may no longer be
                // attached once the question is answered. The progress dialog then runs DoWork.
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(DoWork);
            }
            else
            {
                // Declining the resume clears the saved return data. In this branch the job
                // manager is not opened.
                JobReturnPrmIO.Clear();
            }
        }

        /// <summary>
        /// 処理実行
        /// </summary>
        private async void DoWork()
        {
            // 処理
            try
            {
                // JobReturntView does the restore, calling back into ScanDBInitialize and
                // CreateStation. Only a true result sets GlobalData.IsJobRetrun.
                JobReturntView jobReturntView = new JobReturntView(GlobalData.DataCenter, GlobalData.JobLogic);
                if (await jobReturntView.DoWork(ScanDBInitialize, CreateStation))
                {
                    // ジョブ復帰成功時
                    GlobalData.IsJobRetrun = true;
                }
                // 結果にかかわらずユーティリティ設定の通信設定画面へ遷移
                Activity.StartActivity(typeof(UtilityCommSubMenuTSActivity));
                // The return inside try still runs the finally block, so the dialog is dismissed
                // both after navigation and after an exception. An exception thrown before
                // navigation skips the move to communication settings.
                return;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            finally
            {
                // Progress is the dialog that JobReturn created just before calling Show with this
                // method.
                Progress.Dismiss();
            }
        }

        /// <summary>
        /// スキャンDB初期化処理
        /// </summary>
        /// <returns></returns>
        private async Task ScanDBInitialize()
        {
            // Callback handed to JobReturntView.DoWork. It initializes the scan database for the
            // global DataCenter.
            await ProjectSallyJobTools.ScanDBInitialize(GlobalData.DataCenter);
        }

        /// <summary>
        /// 前回機器設定から観測所を作成
        /// </summary>
        /// <param name="station">前回観測所登録</param>
        private void CreateStation(Station station)
        {
            // Callback handed to JobReturntView.DoWork. It receives the station from the previous
            // device setup and passes it to ProjectSallyStationTools.CreateStation.
            ProjectSallyStationTools.CreateStation(station, false);
        }

        /// <summary>
        /// ジョブマネジャ画面を開始する
        /// </summary>
        private void StartJobManagerActivityEx()
        {
            Progress = new CustomProgressDialog(Activity);
            Progress.Message = AppResources.CommonMessage_ProgressDoing;
            // The dialog's work callback dismisses the dialog and then opens JobManagerActivityEx,
            // so the dialog shows only while that call is made.
            Progress.Show(() =>
            {
                Progress.Dismiss();
                ActivityParents.StartActivityModule(typeof(JobManagerActivityEx));
            });
        }

        /// <summary>
        /// 再開時処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                string text;
                // The title is the program name, three spaces, and the job database file name
                // without folder or extension, or the JobNotSelect text when no job is set.
                // Example: FullPathDB "/sdcard/Jobs/Site1.db" gives "Site1", so the title ends in
                // "   Site1".
                string fullPathDB = GlobalData.JobLogic.FullPathDB;
                if (string.IsNullOrEmpty(fullPathDB))
                {
                    text = AppResources.JobNotSelect;
                }
                else
                {
                    text = Path.GetFileName(fullPathDB);
                    text = Path.GetFileNameWithoutExtension(text);
                }

                SetTitle(Utility.GetProgramName() + _empty + text);
                // Vision tracking is stopped each time this menu resumes, after the title is set.
                MainMenuTool.StopTrackingVision(this);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }

        /// <summary>
        /// ハンバーガーメニューの 表示／非表示 を指定します。
        /// </summary>
        /// <param name="visible">表示／非表示</param>
        protected override void OnHambergerMenuVisible(bool visible)
        {
            try
            {
                // The title-tap and hamburger-button handlers are registered together with the
                // visibility. A title tap shows the job name, and a button tap toggles the menu.
                SetHambergerMenuVisible(visible, OnTitleClick, OnHambergerMenuClick);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// CADコントロール Paint完了イベントを処理します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnCadControlPaint(object sender, EventArgs e)
        {
            try
            {
                // After the base class handles the paint, an open hamburger menu is closed, so any
                // finished map paint dismisses the menu.
                base.OnCadControlPaint(sender, e);                
                // HamburgerView stays null until OnCreateInstance runs, hence the check.
                // Exceptions in this handler are ignored without a message box.
                if ((HamburgerView != null) && HamburgerView.IsOpen)
                {
                    HamburgerView.IsOpen = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// オプションメニューで選択した時の処理
        /// </summary>
        /// <param name="sender">オプションメニュー</param>
        /// <param name="e">イベント</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // プログラム情報ソフトキーメニュー選択時の処理
                BaseMainMenuView.OptionMenuItem menuItem = default(BaseMainMenuView.OptionMenuItem);
                // menuItem is acted on only when GetMenuItem reports a match and fills it through
                // ref. Only the version and program-info items are handled; any other item falls
                // through with no action.
                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case BaseMainMenuView.OptionMenuItem.MenuVersion:
                            {
                                ActivityParents.StartActivityModule(typeof(AboutActivity));
                            }
                            break;

                        case BaseMainMenuView.OptionMenuItem.ProgramInfo:
                            {
                                ActivityParents.StartActivityModule(typeof(ProgramInfoActivity));
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// オプションメニューの終了で選択した時の処理
        /// </summary>
        /// <param name="sender">オプションメニュー</param>
        /// <param name="e">イベント</param>
        protected override async void OnOptionsItemAppCloseSelected(object sender, EventArgs e)
        {
            try
            {
                // The application title fills the placeholder in the end-application question.
                string applicationTitle = Activity.ApplicationTitle;

                // Shutdown starts only on a yes answer, under a progress dialog. A no answer
                // leaves everything as it was.
                if (await MesBox.ShowQuestionAsync(string.Format(BaseMainMenuView.MainMenuMessage_EndAplication, applicationTitle)))
                {
                    Progress = new CustomProgressDialog(Activity);
                    Progress.Message = AppResources.CommonMessage_ProgressDoing;
                    Progress.Show(DoWorkCloseApp);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// タイトルクリック時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnTitleClick(object sender, EventArgs e)
        {
            try
            {
                // With a job open, a title tap shows the bare job file name, reduced in the same
                // way as in OnResume. With no job, the tap does nothing.
                string fullPathDB = GlobalData.JobLogic.FullPathDB;
                if (!string.IsNullOrEmpty(fullPathDB))
                {
                    await MesBox.ShowOKAsync(Path.GetFileNameWithoutExtension(Path.GetFileName(fullPathDB)));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ハンバーガーメニュークリック時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHambergerMenuClick(object sender, EventArgs e)
        {
            try
            {
                // Each tap flips the open state, so a second tap closes a menu the first one
                // opened.
                HamburgerView.IsOpen = !HamburgerView.IsOpen;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Vision CAC コントロール・エンティティ クリック通知
        /// </summary>
        protected override void OnCacControlEntityClickedCallback()
        {
            try
            {
                // Any entity click on the vision control only shows a toast, and ShowToast decides
                // its content.
                ShowToast();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 処理実行
        /// </summary>
        private async void DoWorkCloseApp()
        {
            // The return data is cleared before the disconnect. OnStart offers a resume only when
            // the return data holds a JobName.
            JobReturnPrmIO.Clear();

            // 機器切断
            await GlobalData.CommDisconnectAsync();
            // After the disconnect completes, the method waits a fixed 5000 ms before finishing
            // the module and closing the app.
            await Task.Delay(5000);

            // The module is finished before SiteMeasure.App.Close is called.
            FinishModule();
            SiteMeasure.App.Close();
        }
        #endregion

        #region Menu Method

        /// <summary>
        /// メニューを作ります
        /// </summary>
        /// <returns></returns>
        private HamburgerView MakeMenu()
        {
            HamburgerView hamburgerView = new HamburgerView();
            List<HamburgerItem> hamburgerItems = new List<HamburgerItem>();

            // Top-level order is job, survey, stakeout, scan if UtilityOptBellerioWorld is
            // present, surface if MainMenuOptSurface is present, calculation, utility, and then
            // the flat version and exit entries. Example: with MainMenuOptSurface and
            // UtilityIntersectionCalc both present, there are seven items: job, survey, stakeout,
            // surface, utility, version and exit.
            MakeJobMenu(ref hamburgerItems);
            MakeMeasureMenu(ref hamburgerItems);
            MakeStakeoutMenu(ref hamburgerItems);
            if (AppPackageTool.CheckPackage((AppPackage.UtilityOptBellerioWorld)))
            {
                MakeScanMenu(ref hamburgerItems);
            }
            if (AppPackageTool.CheckPackage((AppPackage.MainMenuOptSurface)))
            {
                MakeSurfaceMenu(ref hamburgerItems);
            }
            // The check is negated: the calculation menu appears only when UtilityIntersectionCalc
            // is absent, matching the negated checks in the survey and stakeout submenus.
            if (!AppPackageTool.CheckPackage((AppPackage.UtilityIntersectionCalc)))
            {
                MakeCalcMenu(ref hamburgerItems);
            }
            MakeUtilityMenu(ref hamburgerItems);
            MakeOtherMenu(ref hamburgerItems);
            hamburgerView.MenuItems = hamburgerItems;
            return hamburgerView;
        }

        /// <summary>
        /// サブメニュー項目を設定します
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="action">実行アクション</param>
        /// <param name="hamburgerItems">サブメニューに追加するリストオブジェクト</param>
        private void SetSubMenuItem(string title, Action action, ref List<HamburgerItem> hamburgerItems)
        {
            // An entry with an empty title or a null action is skipped silently instead of
            // raising, so an empty resource string removes that entry from the menu.
            if (string.IsNullOrEmpty(title)) return;
            if (action == null) return;
            if (hamburgerItems == null) return;
            HamburgerItem hamburgerItem = new HamburgerItem(title, action);
            hamburgerItems.Add(hamburgerItem);
        }

        /// <summary>
        /// サブメニュー項目を設定します
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="action">実行アクション</param>
        /// <param name="iconImage">アイコンイメージ</param>
        /// <param name="hamburgerItems">サブメニューに追加するリストオブジェクト</param>
        private void SetSubMenuItem(string title, Action action, BitmapFrame iconImage, ref List<HamburgerItem> hamburgerItems)
        {
            // Same rule as the icon-free overload, except that a null icon also drops the entry,
            // so an image lookup that returns null hides that submenu item.
            if (string.IsNullOrEmpty(title)) return;
            if (action == null) return;
            if (iconImage == null) return;
            if (hamburgerItems == null) return;
            HamburgerItem hamburgerItem = new HamburgerItem(title, action, iconImage);
            hamburgerItems.Add(hamburgerItem);
        }

        /// <summary>
        /// ジョブメニューを作成します
        /// </summary>
        /// <param name="hamburgerItems">リストオブジェクト</param>
        private void MakeJobMenu(ref List<HamburgerItem> hamburgerItems)
        {
            // Each category is one top-level HamburgerItem with its own icon, the shared
            // background image and a submenu list, and that list is filled before it is attached.
            if (hamburgerItems == null) return;
            List<HamburgerItem> subMenuItems = new List<HamburgerItem>();

            // メインメニュー作る
            HamburgerItem item = new HamburgerItem();
            item.Title = AppResources.MainMenu_Job;
            item.IconImage = AppResources.GetImage(DrawableType.IconJobMenu64);
            item.Image = AppResources.GetImage(DrawableType.DataBaseBackgroundImage240x320);

            // サブメニュー作る
            SetSubMenuItem(AppResources.MainMenu_Job_JobSelect, Job_Select, AppResources.GetImage(DrawableType.MenuLanAppConnecting), ref subMenuItems);
            // Road selection and design data both depend on JobRoadSelect. Surface selection and
            // the background-image manager both depend on MainMenuOptSurface, which is checked
            // separately for each entry.
            if (AppPackageTool.CheckPackage((AppPackage.JobRoadSelect)))
            {
                SetSubMenuItem(AppResources.MainMenu_Job_RoadSelect, Job_RoadSelect, AppResources.GetImage(DrawableType.MenuBackGroundImageMId48), ref subMenuItems);
            }
            if (AppPackageTool.CheckPackage((AppPackage.MainMenuOptSurface)))
            {
                SetSubMenuItem(AppResources.MainMenu_Job_SurfaceSelect, Job_SurfaceSelect, AppResources.GetImage(DrawableType.MenuBackGroundImageMId48), ref subMenuItems);
            }
            if (AppPackageTool.CheckPackage((AppPackage.MainMenuOptSurface)))
            {
                SetSubMenuItem(AppResources.MainMenu_Job_BgiManager, Job_BackGroundImageManager, AppResources.GetImage(DrawableType.MenuBackGroundImageMId48), ref subMenuItems);
            }
            SetSubMenuItem(AppResources.MainMenu_Job_Coordinate, Job_CoordinateData, AppResources.GetImage(DrawableType.MenuJobCoordinate48), ref subMenuItems);
            if (AppPackageTool.CheckPackage((AppPackage.JobRoadSelect)))
            {
                SetSubMenuItem(AppResources.MainMenu_Job_DesignData, Job_DesignData, AppResources.GetImage(DrawableType.MenuJobDesign48), ref subMenuItems);
            }
            SetSubMenuItem(AppResources.MainMenu_Job_ObservationData, Job_ObservationData, AppResources.GetImage(DrawableType.MenuJobObservation48), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Job_DataIO, Job_DataIO, AppResources.GetImage(DrawableType.MenuJobDataIO48), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Job_Log, Job_Log, AppResources.GetImage(DrawableType.MenuJobLog48), ref subMenuItems);
            // Station setup ends the job submenu and is repeated at the end of the survey,
            // stakeout, scan and surface submenus.
            SetSubMenuItem(AppResources.MainMenu_StationSetup, StationSetup, AppResources.GetImage(DrawableType.MenuSokuryouSetting48), ref subMenuItems);

            // サブメニューを設定
            item.SubMenuItems = subMenuItems;

            // メニューに追加
            hamburgerItems.Add(item);
        }

        /// <summary>
        /// ジョブメニュー：ジョブ選択
        /// </summary>
        private void Job_Select()
        {
            // Job selection opens JobManagerActivity directly through ActivityParents, not through
            // MainMenuTool.DoWork like the other job entries. The start-up path opens
            // JobManagerActivityEx instead.
            ActivityParents.StartActivityModule(typeof(JobManagerActivity));
        }

        /// <summary>
        /// ジョブメニュー：道路
        /// </summary>
        private void Job_RoadSelect()
        {
            // Only the activity type is passed here, the DoWork overload used by most entries.
            MainMenuTool.DoWork(typeof(RoadSelectActivity));
        }

        /// <summary>
        /// ジョブメニュー：サーフェス
        /// </summary>
        private void Job_SurfaceSelect()
        {
            MainMenuTool.DoWork(typeof(SurfaceSelectActivity));
        }

        /// <summary>
        /// ジョブメニュー：BGI
        /// </summary>
        private void Job_BackGroundImageManager()
        {
            MainMenuTool.DoWork(typeof(BgiManagerActivity));
        }

        /// <summary>
        /// ジョブメニュー：座標
        /// </summary>
        private void Job_CoordinateData()
        {
            MainMenuTool.DoWork(typeof(CoordEditActivity));
        }

        /// <summary>
        /// ジョブメニュー：路線
        /// </summary>
        private void Job_DesignData()
        {
            // RoadManager is the menu type passed for design data. The same value goes with form
            // control, batter rail, road stakeout, road calculation and road scan.
            MainMenuTool.DoWork(typeof(RoadPlanSubMenuActivity), MainMenuTool.MainMenuType.RoadManager);
        }

        /// <summary>
        /// ジョブメニュー：観測
        /// </summary>
        private void Job_ObservationData()
        {
            MainMenuTool.DoWork(typeof(DataEditSubMenuActivity));
        }

        /// <summary>
        /// ジョブメニュー：ファイルIO
        /// </summary>
        private void Job_DataIO()
        {
            MainMenuTool.DoWork(typeof(DataExchangeSubMenuActivity));
        }

        /// <summary>
        /// ジョブメニュー：ログ
        /// </summary>
        private void Job_Log()
        {
            MainMenuTool.DoWork(typeof(LogActivity));
        }

        /// <summary>
        /// 器械点設置
        /// </summary>
        private void StationSetup()
        {
            // Several submenus share this action, and each of their entries opens the same
            // StationSetupActivity through DoWork.
            MainMenuTool.DoWork(typeof(StationSetupActivity));
        }

        /// <summary>
        /// 測量メニューを作成します
        /// </summary>
        /// <param name="hamburgerItems">リストオブジェクト</param>
        private void MakeMeasureMenu(ref List<HamburgerItem> hamburgerItems)
        {
            if (hamburgerItems == null) return;
            List<HamburgerItem> subMenuItems = new List<HamburgerItem>();

            // メインメニュー作る
            HamburgerItem item = new HamburgerItem();
            item.Title = AppResources.MainMenu_Survey;
            item.IconImage = AppResources.GetImage(DrawableType.IconSokuryouMenu64);
            item.Image = AppResources.GetImage(DrawableType.DataBaseBackgroundImage240x320);

            // サブメニュー作る
            SetSubMenuItem(AppResources.MainMenu_Survey_Basic, Survey_BasicMeasure, AppResources.GetImage(DrawableType.MenuSokuryouKihon24), ref subMenuItems);
            // Form control needs SurveyOptFormCtrl, traverse needs SurveyOptTsuikai, surface needs
            // MainMenuOptSurface and as-built needs JobRoadSelect. Cross-section, remote and
            // offset appear only when UtilityIntersectionCalc is absent.
            if (AppPackageTool.CheckPackage((AppPackage.SurveyOptFormCtrl)))
            {
                SetSubMenuItem(AppResources.MainMenu_Survey_FormCtrl, Survey_FormCtrl, AppResources.GetImage(DrawableType.MenuSokuryouTaifunou24), ref subMenuItems);
            }
            if (!AppPackageTool.CheckPackage((AppPackage.UtilityIntersectionCalc)))
            {
                SetSubMenuItem(AppResources.MainMenu_Survey_XSection, Survey_XSection, AppResources.GetImage(DrawableType.MenuSokuryouXhou24), ref subMenuItems);
            }
            if (AppPackageTool.CheckPackage((AppPackage.SurveyOptTsuikai)))
            {
                SetSubMenuItem(AppResources.MainMenu_Survey_Tsuikai, Survey_Tsuikai, AppResources.GetImage(DrawableType.MenuSokuryouZsuikai24), ref subMenuItems);
            }
            // This entry uses the same Survey_Surface action as the surface menu, so with
            // MainMenuOptSurface present both menus open the same screen.
            if (AppPackageTool.CheckPackage((AppPackage.MainMenuOptSurface)))
            {
                SetSubMenuItem(AppResources.MainMenu_Survey_Surface, Survey_Surface, AppResources.GetImage(DrawableType.MenuSokuryouZsuikai24), ref subMenuItems);
            }
            if (!AppPackageTool.CheckPackage((AppPackage.UtilityIntersectionCalc)))
            {
                SetSubMenuItem(AppResources.MainMenu_Survey_Remote, Survey_Remote, AppResources.GetImage(DrawableType.MenuSokuryouRemote24), ref subMenuItems);
                SetSubMenuItem(AppResources.MainMenu_Survey_Offset, Survey_OffsetLine, AppResources.GetImage(DrawableType.MenuSokuryouOhu24), ref subMenuItems);
            }
            if (AppPackageTool.CheckPackage((AppPackage.JobRoadSelect)))
            {
                SetSubMenuItem(AppResources.MainMenu_Survey_AsBuilt, Survey_AsBuilt, AppResources.GetImage(DrawableType.MenuSokuryouAz24), ref subMenuItems);
            }
            SetSubMenuItem(AppResources.MainMenu_StationSetup, StationSetup, AppResources.GetImage(DrawableType.MenuSokuryouSetting48), ref subMenuItems);

            // サブメニューを設定
            item.SubMenuItems = subMenuItems;

            // メニューに追加
            hamburgerItems.Add(item);
        }

        /// <summary>
        /// 測量メニュー：一輪測量
        /// </summary>
        private void Survey_BasicMeasure()
        {
            // Basic measurement is listed with no package check, so every survey submenu contains
            // it.
            MainMenuTool.DoWork(typeof(SurveyBasicMeasureActivity));
        }

        /// <summary>
        /// 測量メニュー：対空標
        /// </summary>
        private void Survey_FormCtrl()
        {
            // Form control opens a submenu screen and passes RoadManager, like the road-related
            // entries.
            MainMenuTool.DoWork(typeof(SurveyFormCtrlSubMenuActivity), MainMenuTool.MainMenuType.RoadManager);
        }

        /// <summary>
        /// 測量メニュー：交点計算
        /// </summary>
        private void Survey_XSection()
        {
            MainMenuTool.DoWork(typeof(SurveyXSectionActivity));
        }

        /// <summary>
        /// 測量メニュー：随開
        /// </summary>
        private void Survey_Tsuikai()
        {
            // The Tsuikai entry opens the traverse screen.
            MainMenuTool.DoWork(typeof(SurveyTraverseActivity));
        }

        /// <summary>
        /// 測量メニュー：リモートエレベーション測量
        /// </summary>
        private void Survey_Remote()
        {
            MainMenuTool.DoWork(typeof(SurveyRemoteActivity));
        }

        /// <summary>
        /// 測量メニュー：オフセット
        /// </summary>
        private void Survey_OffsetLine()
        {
            MainMenuTool.DoWork(typeof(SurveyOffsetActivity));
        }

        /// <summary>
        /// 測量メニュー：完成
        /// </summary>
        private void Survey_AsBuilt()
        {
            MainMenuTool.DoWork(typeof(SurveyAsBuiltActivity));
        }

        /// <summary>
        /// 杭出しメニューを作成します
        /// </summary>
        /// <param name="hamburgerItems">リストオブジェクト</param>
        private void MakeStakeoutMenu(ref List<HamburgerItem> hamburgerItems)
        {
            if (hamburgerItems == null) return;
            List<HamburgerItem> subMenuItems = new List<HamburgerItem>();

            // メインメニュー作る
            HamburgerItem item = new HamburgerItem();
            item.Title = AppResources.MainMenu_Stakeout;
            item.IconImage = AppResources.GetImage(DrawableType.IconKuiMenu64);
            item.Image = AppResources.GetImage(DrawableType.DataBaseBackgroundImage240x320);

            // サブメニュー作る
            if (AppPackageTool.CheckPackage((AppPackage.JobRoadSelect)))
            {
                // Batter-rail and road stakeout both require JobRoadSelect.
                SetSubMenuItem(AppResources.MainMenu_Stakeout_BatterRail, Stakeout_BatterRail, AppResources.GetImage(DrawableType.MenuSokuryouBatter24), ref subMenuItems);
                SetSubMenuItem(AppResources.MainMenu_Stakeout_Road, Stakeout_Road, AppResources.GetImage(DrawableType.MenuKuidashiRoad24), ref subMenuItems);
            }
            // Coordinate stakeout is listed with no package check.
            SetSubMenuItem(AppResources.MainMenu_Stakeout_Coord, Stakeout_Coord, AppResources.GetImage(DrawableType.MenuKuidashiCoord), ref subMenuItems);
            if (!AppPackageTool.CheckPackage((AppPackage.UtilityIntersectionCalc)))
            {
                // Angle-distance, division, offset and corner stakeout are listed only when
                // UtilityIntersectionCalc is absent.
                SetSubMenuItem(AppResources.MainMenu_Stakeout_AngDist, Stakeout_AngleDist, AppResources.GetImage(DrawableType.MenuKuidashiAzkyori24), ref subMenuItems);
                SetSubMenuItem(AppResources.MainMenu_Stakeout_Division, Stakeout_Division, AppResources.GetImage(DrawableType.MenuKuidashiBunkatu24), ref subMenuItems);
                SetSubMenuItem(AppResources.MainMenu_Stakeout_Offset, Stakeout_Offset, AppResources.GetImage(DrawableType.MenuKuidashiOfutu24), ref subMenuItems);
                SetSubMenuItem(AppResources.MainMenu_Stakeout_Corner, Stakeout_Corner, AppResources.GetImage(DrawableType.MenuKuidashiKadoutori24), ref subMenuItems);
            }
            SetSubMenuItem(AppResources.MainMenu_StationSetup, StationSetup, AppResources.GetImage(DrawableType.MenuSokuryouSetting48), ref subMenuItems);

            // サブメニューを設定
            item.SubMenuItems = subMenuItems;

            // メニューに追加
            hamburgerItems.Add(item);
        }

        /// <summary>
        /// 杭出しメニュー：法肩
        /// </summary>
        private void Stakeout_BatterRail()
        {
            // Batter rail starts from a cross-section selection screen and passes RoadManager.
            MainMenuTool.DoWork(typeof(BatterRailXSectionSelectActivity), MainMenuTool.MainMenuType.RoadManager);
        }


        /// <summary>
        /// 杭出しメニュー：杭出しロード
        /// </summary>
        private void Stakeout_Road()
        {
            MainMenuTool.DoWork(typeof(StakeoutRoadActivity), MainMenuTool.MainMenuType.RoadManager);
        }

        /// <summary>
        /// 杭出しメニュー：杭出し座標
        /// </summary>
        private void Stakeout_Coord()
        {

            // Opened with the default menu type, like the other stakeout entries that are not
            // road-related.
            MainMenuTool.DoWork(typeof(StakeoutCoordActivity));
        }

        /// <summary>
        /// 杭出しメニュー：杭出し方位距離
        /// </summary>
        private void Stakeout_AngleDist()
        {
            MainMenuTool.DoWork(typeof(StakeoutAngleDistanceActivity));
        }

        /// <summary>
        /// 杭出しメニュー：杭出し水平距離分割
        /// </summary>
        private void Stakeout_Division()
        {
            MainMenuTool.DoWork(typeof(StakeoutDivisionActivity));
        }

        /// <summary>
        /// 杭出しメニュー：ずらし杭出し
        /// </summary>
        private void Stakeout_Offset()
        {
            MainMenuTool.DoWork(typeof(StakeoutOffsetActivity));
        }

        /// <summary>
        /// 杭出しメニュー：コーナー杭出し
        /// </summary>
        private void Stakeout_Corner()
        {
            MainMenuTool.DoWork(typeof(StakeoutCornerActivity));
        }

        /// <summary>
        /// スキャンメニューを作成します
        /// </summary>
        /// <param name="hamburgerItems">リストオブジェクト</param>
        private void MakeScanMenu(ref List<HamburgerItem> hamburgerItems)
        {
            // This menu is built only when UtilityOptBellerioWorld is present, and it holds normal
            // scan and station setup.
            if (hamburgerItems == null) return;
            List<HamburgerItem> subMenuItems = new List<HamburgerItem>();

            // メインメニュー作る
            HamburgerItem item = new HamburgerItem();
            item.Title = AppResources.MainMenu_Scan;
            item.IconImage = AppResources.GetImage(DrawableType.MenuNwScanLib);
            item.Image = AppResources.GetImage(DrawableType.DataBaseBackgroundImage240x320);

            // サブメニュー作る
            SetSubMenuItem(AppResources.MainMenu_Scan_Normal, Scan_Normal, AppResources.GetImage(DrawableType.MenuSokuryouZatsu24), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_StationSetup, StationSetup, AppResources.GetImage(DrawableType.MenuSokuryouSetting48), ref subMenuItems);

            // サブメニューを設定
            item.SubMenuItems = subMenuItems;

            // メニューに追加
            hamburgerItems.Add(item);
        }

        /// <summary>
        /// スキャンメニュー：通常
        /// </summary>
        private void Scan_Normal()
        {
            // The launch is handed to DoChckConnectionWithScanner as a callback, together with the
            // total-station control and the connection-check function, so that helper decides
            // whether and when the scan screen opens. MainMenuType.None is passed explicitly here.
            MainMenuTool.DoChckConnectionWithScanner(GlobalData.TSControl, GlobalData.CheckConnectedTS,
                () =>
                {
                    MainMenuTool.DoWork(typeof(SurveyScanNormalActivity), MainMenuTool.MainMenuType.None);
                });
        }

        /// <summary>
        /// スキャンメニュー：道路
        /// </summary>
        private void Scan_Road()
        {
            // Same connection-gated launch as Scan_Normal, but it opens the road scan screen and
            // passes RoadManager.
            MainMenuTool.DoChckConnectionWithScanner(GlobalData.TSControl, GlobalData.CheckConnectedTS,
                () =>
                {
                    MainMenuTool.DoWork(typeof(SurveyScanRoadActivity), MainMenuTool.MainMenuType.RoadManager);
                });
        }

        /// <summary>
        /// サーフェスメニューを作成します
        /// </summary>
        /// <param name="hamburgerItems">リストオブジェクト</param>
        private void MakeSurfaceMenu(ref List<HamburgerItem> hamburgerItems)
        {
            if (hamburgerItems == null) return;
            List<HamburgerItem> subMenuItems = new List<HamburgerItem>();

            // メインメニュー作る
            HamburgerItem item = new HamburgerItem();
            // The top-level title and its first entry both use the MainMenu_Survey_Surface text,
            // and the entry reuses the top-level icon.
            item.Title = AppResources.MainMenu_Survey_Surface;
            item.IconImage = AppResources.GetImage(DrawableType.MenuSurfaceCtrl64);
            item.Image = AppResources.GetImage(DrawableType.DataBaseBackgroundImage240x320);

            // サブメニュー作る
            SetSubMenuItem(AppResources.MainMenu_Survey_Surface, Survey_Surface, AppResources.GetImage(DrawableType.MenuSurfaceCtrl64), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_StationSetup, StationSetup, AppResources.GetImage(DrawableType.MenuSokuryouSetting48), ref subMenuItems);

            // サブメニューを設定
            item.SubMenuItems = subMenuItems;

            // メニューに追加
            hamburgerItems.Add(item);
        }

        /// <summary>
        /// 測量メニュー：サーフェス
        /// </summary>
        private void Survey_Surface()
        {
            // SurfaceManager is passed only here, for the surface screen.
            MainMenuTool.DoWork(typeof(SurveySurfaceActivity), MainMenuTool.MainMenuType.SurfaceManager);
        }

        /// <summary>
        /// 計算メニューを作成します
        /// </summary>
        /// <param name="hamburgerItems">リストオブジェクト</param>
        private void MakeCalcMenu(ref List<HamburgerItem> hamburgerItems)
        {
            // This menu is built only when UtilityIntersectionCalc is absent, and its six entries
            // have no package checks of their own.
            if (hamburgerItems == null) return;
            List<HamburgerItem> subMenuItems = new List<HamburgerItem>();

            // メインメニュー作る
            HamburgerItem item = new HamburgerItem();
            item.Title = AppResources.MainMenu_Cogo;
            item.IconImage = AppResources.GetImage(DrawableType.IconKeisanMenu64);
            item.Image = AppResources.GetImage(DrawableType.DataBaseBackgroundImage240x320);

            // サブメニュー作る
            SetSubMenuItem(AppResources.MainMenu_Cogo_RoadCalc, Cogo_RoadCalc, AppResources.GetImage(DrawableType.MenuZuhenKoutensyuusei24), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Cogo_Intersection, Cogo_Intersection, AppResources.GetImage(DrawableType.MenuKeisanKoten24), ref subMenuItems);
            // The angle-distance title is wired to Cogo_RawCoordExchange, which opens
            // AngleDistanceActivity.
            SetSubMenuItem(AppResources.MainMenu_Cogo_AngDist, Cogo_RawCoordExchange, AppResources.GetImage(DrawableType.MenuKeisanEhoukyori24), ref subMenuItems);
            // Division reuses the icon of the stakeout division entry.
            SetSubMenuItem(AppResources.MainMenu_Cogo_Division, Cogo_Division, AppResources.GetImage(DrawableType.MenuKuidashiBunkatu24), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Cogo_Offset, Cogo_OffsetPoint, AppResources.GetImage(DrawableType.MenuKeisanOhu24), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Cogo_Area, Cogo_CalcArea, AppResources.GetImage(DrawableType.MenuKeisanMenseki24), ref subMenuItems);

            // サブメニューを設定
            item.SubMenuItems = subMenuItems;

            // メニューに追加
            hamburgerItems.Add(item);
        }

        /// <summary>
        /// 計算メニュー：道路計算
        /// </summary>
        private void Cogo_RoadCalc()
        {
            // Road calculation is the one calculation entry that passes RoadManager.
            MainMenuTool.DoWork(typeof(RoadCalcActivity), MainMenuTool.MainMenuType.RoadManager);
        }

        /// <summary>
        /// 計算メニュー：交点計算
        /// </summary>
        private void Cogo_Intersection()
        {
            MainMenuTool.DoWork(typeof(IntersectionActivity));
        }

        /// <summary>
        /// 計算メニュー：方位距離
        /// </summary>
        private void Cogo_RawCoordExchange()
        {
            MainMenuTool.DoWork(typeof(AngleDistanceActivity));
        }

        /// <summary>
        /// 計算メニュー：水平距離分割
        /// </summary>
        private void Cogo_Division()
        {
            MainMenuTool.DoWork(typeof(DivisionActivity));
        }

        /// <summary>
        /// 計算メニュー：オフセット計算
        /// </summary>
        private void Cogo_OffsetPoint()
        {
            MainMenuTool.DoWork(typeof(OffsetActivity));
        }

        /// <summary>
        /// 計算メニュー：面積計算
        /// </summary>
        private void Cogo_CalcArea()
        {
            MainMenuTool.DoWork(typeof(CogoAreaActivity));
        }

        /// <summary>
        /// ユーティリティメニュー
        /// </summary>
        /// <param name="hamburgerItems">メニューリスト</param>
        private void MakeUtilityMenu(ref List<HamburgerItem> hamburgerItems)
        {
            // The utility menu has five entries and none is package-gated. Four start activities
            // directly, and the registration code goes through DoWork.
            if (hamburgerItems == null) return;
            List<HamburgerItem> subMenuItems = new List<HamburgerItem>();

            // メインメニュー作る
            HamburgerItem item = new HamburgerItem();
            item.Title = AppResources.MainMenu_Utility;
            item.IconImage = AppResources.GetImage(DrawableType.IconCommonSettings64);
            item.Image = AppResources.GetImage(DrawableType.DataBaseBackgroundImage240x320);

            // サブメニュー作る
            SetSubMenuItem(AppResources.MainMenu_Utility_CommSett, Utility_CommSettings, AppResources.GetImage(DrawableType.Ic56chart), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Utility_InitSett, Utility_InitialSettings, AppResources.GetImage(DrawableType.Ic56hospital), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Utility_AppSett, Utility_AppSettings, AppResources.GetImage(DrawableType.Ic56shop), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Utility_HardSett, Utility_HardSettings, AppResources.GetImage(DrawableType.IconCommonSettings64), ref subMenuItems);
            SetSubMenuItem(AppResources.MainMenu_Utility_RegCode, Utility_RegCode, AppResources.GetImage(DrawableType.Ic56student), ref subMenuItems);
            item.SubMenuItems = subMenuItems;

            // メニューに追加
            hamburgerItems.Add(item);
        }

        /// <summary>
        /// ユーティリティメニュー：機種変更
        /// </summary>
        private void Utility_ChangeInstrument()
        {
            // Opens the instrument-change screen directly through ActivityParents.
            ActivityParents.StartActivityModule(typeof(UtilityChangeInstrumentActivity));
        }

        /// <summary>
        /// ユーティリティメニュー：通信設定
        /// </summary>
        private void Utility_CommSettings()
        {
            // This is also the screen that DoWork opens after a job resume attempt, whatever its
            // result.
            ActivityParents.StartActivityModule(typeof(UtilityCommSubMenuTSActivity));
        }

        /// <summary>
        /// ユーティリティメニュー：測定設定
        /// </summary>
        private void Utility_InitialSettings()
        {
            ActivityParents.StartActivityModule(typeof(InitSettTSActivity));
        }

        /// <summary>
        /// ユーティリティメニュー：アプリ設定
        /// </summary>
        private void Utility_AppSettings()
        {
            ActivityParents.StartActivityModule(typeof(AppSettMainActivity));
        }

        /// <summary>
        /// ユーティリティメニュー：本体設定
        /// </summary>
        private async void Utility_HardSettings()
        {
            // Hardware settings open only when CheckMotorDriveMode completes with true; a false
            // result does nothing. As async void, this method lets an exception from the check go
            // unhandled here.
            if (await GlobalData.CheckMotorDriveMode())
            {
                ActivityParents.StartActivityModule(typeof(HardwareControlActivity));
            }
        }

        /// <summary>
        /// ユーティリティメニュー：登録番号
        /// </summary>
        private void Utility_RegCode()
        {
            // Registration code is the one utility entry routed through MainMenuTool.DoWork.
            MainMenuTool.DoWork(typeof(UtilityRegCodeActivity));
        }

        /// <summary>
        /// その他メニューを作成します
        /// </summary>
        /// <param name="hamburgerItems">リストオブジェクト</param>
        private void MakeOtherMenu(ref List<HamburgerItem> hamburgerItems)
        {
            // Version and exit are added straight to the top-level list with the icon-free
            // overload, so they appear as plain items with no submenu.
            if (hamburgerItems == null) return;

            // アプリ情報
            SetSubMenuItem(AppResources.MainMenu_MenuItemVersion, Other_Version, ref hamburgerItems);

            // アプリ終了
            string finish = string.Format(AppResources.CommonMenu_Exit, AppResources.CommonMenu_Application);
            // The exit title is CommonMenu_Exit formatted with CommonMenu_Application.
            SetSubMenuItem(finish, Other_Finish, ref hamburgerItems);
        }

        /// <summary>
        /// その他メニュー：バージョン情報
        /// </summary>
        private void Other_Version()
        {
            // Same About screen as the options-menu version item and the AuthNone redirect in
            // OnStart.
            ActivityParents.StartActivityModule(typeof(AboutActivity));
        }

        /// <summary>
        /// その他メニュー：終了
        /// </summary>
        private void Other_Finish()
        {
            // Reuses the options-menu exit handler, so the hamburger exit gets the same
            // confirmation, progress dialog and shutdown steps.
            OnOptionsItemAppCloseSelected(this, System.EventArgs.Empty);
        }

        #endregion

    }
}
