/*
 * Holds the Android activity and fragments that walk the user through stakeout setup screens and
 * then into stakeout measurement. The screens share state only through static GlobalData
 * properties: StakeoutLogic, StakeoutOffsetLogic, StakeoutDivisionLogic and
 * StakeoutRoadPointLogic. Each fragment's OnCreateInstance builds its view from one of these, so
 * an earlier screen must assign the right logic object before it navigates. StakeoutOffsetActivity
 * opens the offset submenu. That submenu picks a line or centerline offset logic, and a second
 * submenu sets the coordinate mode (NEZ or XY). On the line path, the reference position screen
 * leads to the distance and direction screen and, for vertical offsets, to a vertical offset
 * screen before measurement starts. The centerline path first passes through its own parameter and
 * reference position screens. The lifecycle and click handlers catch any exception and report it
 * through MesBox.ShowUnexpected instead of letting it escape.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 法線分角視準点観測基準位置入力画面用フラグメント
    /// </summary>
    public class StakeoutDivisionCurveReferencePositionFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The as-cast yields null when GlobalData.StakeoutDivisionLogic holds some other logic
            // type, so the caller must store a StakeoutDivisionCurveLogic there before this
            // fragment is opened.
            var returnData = new StakeoutDivisionCurveReferencePositionView(GlobalData.StakeoutDivisionLogic as StakeoutDivisionCurveLogic);

            return returnData;
        }

        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // The base start runs first; the flags below then show the OK button and the left
                // button, whose caption reads as map confirmation and whose click is handled by
                // OnButtonLeftClick.
                base.OnStart();

                this.VisibleButtonOK = true;
                this.VisibleButtonLeft = true;
                this.ButtonLeftCaption = AppResources.CommonCaption_ConfirmationMap;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 表示時処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // The view's events are attached on resume and detached in OnStop, so each
                // SetEvent is matched by one UnSetEvent across a resume/stop cycle, and the view
                // is then handed to ReinitializeControls.
                var instance = this.Instance as StakeoutDivisionCurveReferencePositionView;
                if (instance != null)
                {
                    instance.SetEvent();
                    this.ReinitializeControls(instance);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 停止時処理
        /// </summary>
        public override void OnStop()
        {
            try
            {
                base.OnStop();

                // OnStop casts the same Instance as OnResume, so the view whose events were
                // attached is the one that gets UnSetEvent.
                var instance = this.Instance as StakeoutDivisionCurveReferencePositionView;
                if (instance != null)
                {
                    instance.UnSetEvent();
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // A fresh progress dialog is created on every OK press and kept in Progress,
                // because DoWork dismisses it later; Show receives DoWork as the work to run while
                // the dialog is up.
                this.Progress = new CustomProgressDialog(this.Activity);
                this.Progress.Message = AppResources.CommonMessage_ProgressCreating;
                this.Progress.Show(this.DoWork);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行時処理
        /// </summary>
        private async void DoWork()
        {
            try
            {
                // Awaiting the view's DoWork(true) before the dismiss keeps the "creating" dialog
                // on screen for the whole validation and output update.
                var instance = this.Instance as StakeoutDivisionCurveReferencePositionView;
                if (instance != null)
                {
                    // 入力データの検証を行い出力データを更新する
                    bool ret = await instance.DoWork(true);

                    // プログレスダイアログを消す
                    Progress.Dismiss();

                    // The dialog is dismissed whatever ret is; the point selection tabs open only
                    // when validation succeeded, otherwise the user stays here to correct the
                    // input.
                    if (ret)
                    {
                        this.StartFragmentEx(typeof(StakeoutDivisionPointSelectTabFragment));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // プログレスダイアログを消す
                Progress.Dismiss();

                // The catch path also dismisses the dialog before showing the error, so the
                // message does not appear with a progress indicator still over the screen.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面左下ボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override async void OnButtonLeftClick(object sender, System.EventArgs e)
        {
            try
            {
                // The map confirmation button only runs CheckInputData rather than the full
                // DoWork, so it can preview the offsets without updating output data.
                base.OnButtonLeftClick(sender, e);
                var instance = this.Instance as StakeoutDivisionCurveReferencePositionView;
                if (instance != null)
                {
                    if (await instance.CheckInputData())
                    {
                        // A new curve offset logic is stored first; it stays as the shared offset
                        // logic only when the division logic is not a StakeoutDivisionCurveLogic,
                        // and in that case no navigation follows.
                        GlobalData.StakeoutOffsetLogic = new StakeoutCurveOffsetLogic(GlobalData.DataCenter);
                        var divlogic = GlobalData.StakeoutDivisionLogic as StakeoutDivisionCurveLogic;
                        if (divlogic != null)
                        {
                            // The division logic's own curve offset logic becomes the shared one,
                            // because the detail list and map tabs build their views from
                            // GlobalData.StakeoutOffsetLogic cast to StakeoutCurveOffsetLogic.
                            GlobalData.StakeoutOffsetLogic = divlogic.StakeoutCurveOffsetLogic;
                            this.StartFragmentEx(typeof(StakeoutCurveOffsetDetailTabFragment));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ボタン操作処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override void OnOptionsItemSelected(object sender, System.EventArgs e)
        {
            try
            {
                var instance = this.Instance;
                base.OnOptionsItemSelected(sender, e);

                // result is seeded with StationSetup and passed by ref; the switch runs only when
                // GetMenuItem reports that it resolved a menu item from sender, and only
                // StationSetup leads anywhere, by opening the station setup activity module.
                StakeoutCurveOffsetReferencePositionView.OptionMenuItem result = StakeoutCurveOffsetReferencePositionView.OptionMenuItem.StationSetup;
                if (SelectItemData.GetMenuItem(sender, ref result))
                {
                    switch (result)
                    {
                        // 器械点設定
                        case StakeoutCurveOffsetReferencePositionView.OptionMenuItem.StationSetup:
                            ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Tab host for the curve offset details, opened by the map confirmation buttons; it registers
    /// a list tab and a map tab, and both views read GlobalData.StakeoutOffsetLogic as a
    /// StakeoutCurveOffsetLogic.
    /// </summary>
    public class StakeoutCurveOffsetDetailTabFragment : BaseTabFragment
    {
        /// <summary>
        /// 画面構築
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // Tabs are added after the base OnCreate and appear in the order they are added to
                // TabContentList: the detail list first, then the map.
                base.OnCreate(savedInstanceState);

                var tabContent1 = new TabContent(typeof(StakeoutCurveOffsetDetailListFragment), AppResources.CommonItem_Detail);
                var tabContent2 = new TabContent(typeof(StakeoutCurveOffsetDetailMapFragment), AppResources.CommonItem_Map);
                this.TabContentList.Add(tabContent1);
                this.TabContentList.Add(tabContent2);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// List tab of the offset details; the as-cast gives the view null if the shared offset logic
    /// is a line offset logic instead of a curve one.
    /// </summary>
    public class StakeoutCurveOffsetDetailListFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The logic is read when the view is created, so it reflects whatever the map
            // confirmation handler stored just before opening the tab host.
            return new StakeoutCurveOffsetDetailListView(GlobalData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);
        }
    }

    /// <summary>
    /// Map tab of the offset details, drawing the shared curve offset logic's data on a CAD control
    /// and reacting to taps on its entities.
    /// </summary>
    public class StakeoutCurveOffsetDetailMapFragment : BaseCoordSelectMapFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            var returnData = new StakeoutCurveOffsetDetailMapView(GlobalData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);

            return returnData;
        }

        /// <summary>
        /// 表示時処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                var instance = this.Instance as StakeoutCurveOffsetDetailMapView;
                if (instance != null)
                {
                    // GetCadControl selects the CAD control for the view's CadControlType from
                    // CadControlImageView; the map is drawn only when one is found, and redrawn on
                    // each resume so it matches the current logic.
                    CadControl cadControl = GetCadControl(this.CadControlImageView, instance.CadControlType);
                    if (cadControl != null)
                    {
                        instance.DrawMap(cadControl);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// CADコントロールを選択した時のコールバック処理
        /// </summary>
        protected override void OnCacControlEntityClickedCallback()
        {
            try
            {
                // Tapping a CAD entity only shows a toast; what the toast contains is decided by
                // the base fragment.
                this.ShowToast();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 中心線からのオフセット杭打ちサブメニュー用フラグメント
    /// </summary>
    public class StakeoutCurveOffsetSubMenuFragment : BaseFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The centerline submenu reuses StakeoutLineOffsetSubMenuView and its MenuItem values,
            // so it offers the same two entries as the line submenu, but both entries lead to
            // StakeoutCurvePrmFragment.
            var returnData = new StakeoutLineOffsetSubMenuView();

            return returnData;
        }

        /// <summary>
        /// リストビューアイテム操作処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // key is seeded with LineOffset and the switch runs only when GetMenuItem resolves
                // an item from the clicked ViewDetail; an item matching neither case does nothing.
                ViewDetail viewdetail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                StakeoutLineOffsetSubMenuView.MenuItem key = StakeoutLineOffsetSubMenuView.MenuItem.LineOffset;
                if (SelectItemData.GetMenuItem(viewdetail, ref key))
                {
                    switch (key)
                    {
                        // 基準位置入力
                        case StakeoutLineOffsetSubMenuView.MenuItem.LineOffset:
                            {
                                // The coordinate mode stored here is read later by
                                // StakeoutOffsetPrmFragment and StakeoutOffsetPrmVDFragment: NEZ
                                // makes isSighting true and XY makes it false. The offset logic
                                // was assigned by StakeoutOffsetSubMenuFragment before this menu
                                // was shown.
                                GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.NEZ;
                                this.StartFragmentEx(typeof(StakeoutCurvePrmFragment));
                                break;
                            }

                        // 座標入力
                        case StakeoutLineOffsetSubMenuView.MenuItem.XYOffset:
                            {
                                GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.XY;
                                this.StartFragmentEx(typeof(StakeoutCurvePrmFragment));
                                break;
                            }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 中心線オフセット
    /// 基準位置入力画面用フラグメント
    /// </summary>
    public class StakeoutCurvePrmFragment : BaseFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Builds the centerline parameter view on the shared offset logic, which
            // StakeoutOffsetSubMenuFragment set to a StakeoutCurveOffsetLogic on the centerline
            // path.
            var returnData = new StakeoutCurveOffsetPrmView(GlobalData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);

            return returnData;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Only the OK button is shown on this screen; there is no map confirmation button
                // here.
                this.VisibleButtonOK = true;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 表示時処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Same resume/stop pairing as the other input screens: events are attached here
                // and removed in OnStop.
                var instance = this.Instance as StakeoutCurveOffsetPrmView;
                if (instance != null)
                {
                    instance.SetEvent();
                    this.ReinitializeControls(instance);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 停止時処理
        /// </summary>
        public override void OnStop()
        {
            try
            {
                base.OnStop();

                // Detaches the events attached in OnResume on the same view instance.
                var instance = this.Instance as StakeoutCurveOffsetPrmView;
                if (instance != null)
                {
                    instance.UnSetEvent();
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override async void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // Unlike the division screen, DoWork is awaited without a progress dialog, and
                // success uses StartFragment rather than StartFragmentEx to open the centerline
                // reference position screen.
                var instance = this.Instance as StakeoutCurveOffsetPrmView;
                if (instance != null)
                {
                    // 入力データの検証を行い出力データを更新する
                    var ret = await instance.DoWork();

                    if (ret)
                    {
                        this.StartFragment(typeof(StakeoutCurveOffsetReferencePositionFragment));
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 中心線からのオフセット杭打ち基準位置入力画面用フラグメント
    /// </summary>
    public class StakeoutCurveOffsetReferencePositionFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The curve offset reference position view also reads the shared offset logic as
            // StakeoutCurveOffsetLogic, so it sees the parameters the previous screen's DoWork
            // updated.
            var returnData = new StakeoutCurveOffsetReferencePositionView(GlobalData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);

            return returnData;
        }

        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Shows the OK button plus the left button, captioned as map confirmation, which
                // opens the offset detail tabs.
                this.VisibleButtonOK = true;
                this.VisibleButtonLeft = true;
                this.ButtonLeftCaption = AppResources.CommonCaption_ConfirmationMap;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override async void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // After a successful DoWork the centerline path joins the line path at
                // StakeoutOffsetPrmFragment, the shared distance and direction input screen.
                var instance = this.Instance as StakeoutCurveOffsetReferencePositionView;
                if (instance != null)
                {
                    // 入力データの検証を行い出力データを更新する
                    bool ret = await instance.DoWork();

                    if (ret)
                    {
                        this.StartFragment(typeof(StakeoutOffsetPrmFragment));
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 画面左下ボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override async void OnButtonLeftClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonLeftClick(sender, e);
                var instance = this.Instance as StakeoutCurveOffsetReferencePositionView;
                if (instance != null)
                {
                    // The shared offset logic is already a curve offset logic on this path, so the
                    // detail tabs open without reassigning GlobalData, unlike the division
                    // screen's left button.
                    if (await instance.CheckInputData())
                    {
                        this.StartFragmentEx(typeof(StakeoutCurveOffsetDetailTabFragment));
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ボタン操作処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override void OnOptionsItemSelected(object sender, System.EventArgs e)
        {
            try
            {
                var instance = this.Instance;
                base.OnOptionsItemSelected(sender, e);

                // Resolves the option menu item the same way as the division screen; only
                // StationSetup acts, by opening the station setup activity module.
                StakeoutCurveOffsetReferencePositionView.OptionMenuItem result = StakeoutCurveOffsetReferencePositionView.OptionMenuItem.StationSetup;
                if (SelectItemData.GetMenuItem(sender, ref result))
                {
                    switch (result)
                    {
                        // 器械点設定
                        case StakeoutCurveOffsetReferencePositionView.OptionMenuItem.StationSetup:
                            ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Entry activity for offset stakeout; its title comes from resources and its only screen setup
    /// is opening the offset submenu.
    /// </summary>
    public class StakeoutOffsetActivity : BaseActivity
    {
        /// <summary>
        /// アクティビティタイトル
        /// </summary>
        public override string ApplicationTitle
        {
            get
            {
                return AppResources.MainMenu_Stakeout_Offset;
            }
        }

        /// <summary>
        /// 画面構築
        /// </summary>
        /// <param name="bundle">フラグメントのインスタンス</param>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // The saved bundle is passed together with the first fragment type after the base
                // OnCreate has run.
                this.StartFragment(bundle, typeof(StakeoutOffsetSubMenuFragment));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
    /// <summary>
    /// Top offset submenu: choosing line or centerline decides which offset logic type the later
    /// screens receive.
    /// </summary>
    public class StakeoutOffsetSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new StakeoutOffsetSubMenuView();
        }
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The clicked row is resolved to a ViewDetail and then to a menu key; key starts
                // at LineOffset and is switched on only when GetMenuItem succeeds.
                ViewDetail viewdetail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                var key = StakeoutOffsetSubMenuView.MenuItem.LineOffset;
                if (SelectItemData.GetMenuItem(viewdetail, ref key))
                {
                    switch (key)
                    {
                        // ライン
                        case StakeoutOffsetSubMenuView.MenuItem.LineOffset:
                            {
                                // Each branch creates a fresh StakeoutLogic and a matching offset
                                // logic from the shared DataCenter before navigating, discarding
                                // earlier stakeout state; the type stored here decides whether the
                                // later StakeoutCurveOffsetLogic casts yield an object or null.
                                GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);
                                GlobalData.StakeoutOffsetLogic = new StakeoutLineOffsetLogic(GlobalData.DataCenter);
                                this.StartFragmentEx(typeof(StakeoutLineOffsetSubMenuFragment));
                                break;
                            }
                        // 中心線
                        case StakeoutOffsetSubMenuView.MenuItem.CurveOffset:
                            {
                                // The centerline branch stores a StakeoutCurveOffsetLogic, which
                                // the centerline parameter, reference position and detail views
                                // all cast to.
                                GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);
                                GlobalData.StakeoutOffsetLogic = new StakeoutCurveOffsetLogic(GlobalData.DataCenter);
                                this.StartFragmentEx(typeof(StakeoutCurveOffsetSubMenuFragment));
                                break;
                            }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Line submenu: sets the coordinate mode on the shared offset logic and opens the line
    /// reference position screen.
    /// </summary>
    public class StakeoutLineOffsetSubMenuFragment : BaseFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var returnData = new StakeoutLineOffsetSubMenuView();
            return returnData;
        }
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Same menu resolution as the centerline submenu: key starts at LineOffset and
                // changes only when GetMenuItem resolves the clicked ViewDetail.
                ViewDetail viewdetail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                StakeoutLineOffsetSubMenuView.MenuItem key = StakeoutLineOffsetSubMenuView.MenuItem.LineOffset;
                if (SelectItemData.GetMenuItem(viewdetail, ref key))
                {
                    switch (key)
                    {
                        // 基準位置入力
                        case StakeoutLineOffsetSubMenuView.MenuItem.LineOffset:
                            {
                                // Both entries open the same reference position fragment, and only
                                // SelectWayCoord differs: NEZ here, XY for the coordinate entry.
                                // Later this value becomes the isSighting flag for measurement.
                                GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.NEZ;
                                this.StartFragmentEx(typeof(StakeoutLineOffsetReferencePositionFragment));
                                break;
                            }

                        // 座標入力
                        case StakeoutLineOffsetSubMenuView.MenuItem.XYOffset:
                            {

                                GlobalData.StakeoutOffsetLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.XY;
                                this.StartFragmentEx(typeof(StakeoutLineOffsetReferencePositionFragment));
                                break;
                            }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// ラインオフセットの基準入力画面用フラグメント
    /// </summary>
    public class StakeoutLineOffsetReferencePositionFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The shared offset logic is handed over as-is, without the cast the curve screens
            // use.
            var returnData = new StakeoutLineOffsetReferencePositionView(GlobalData.StakeoutOffsetLogic);

            return returnData;
        }

        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Only the OK button is shown; this screen has no map confirmation button and no
                // event attach or detach overrides.
                this.VisibleButtonOK = true;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // Here DoWork is called synchronously, with no await and no progress dialog; on
                // success the distance and direction screen opens.
                var instance = this.Instance as StakeoutLineOffsetReferencePositionView;
                if (instance != null)
                {
                    // 入力データの検証を行い出力データを更新する
                    bool ret = instance.DoWork();

                    if (ret)
                    {
                        // ライン杭打ち距離・方向入力画面へ遷移
                        this.StartFragment(typeof(StakeoutOffsetPrmFragment));
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ボタン操作処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override void OnOptionsItemSelected(object sender, System.EventArgs e)
        {
            try
            {
                var instance = this.Instance;
                base.OnOptionsItemSelected(sender, e);

                // result starts at StationSetup and is switched on only when GetMenuItem resolves
                // sender; StationSetup opens the station setup activity module, and other items do
                // nothing here.
                StakeoutLineOffsetReferencePositionView.OptionMenuItem result = StakeoutLineOffsetReferencePositionView.OptionMenuItem.StationSetup;
                if (SelectItemData.GetMenuItem(sender, ref result))
                {
                    switch (result)
                    {
                        // 器械点設定
                        case StakeoutLineOffsetReferencePositionView.OptionMenuItem.StationSetup:
                            ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// ライン杭打ち距離・方向入力画面用フラグメント
    /// </summary>
    public class StakeoutOffsetPrmFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Distance and direction input, reached from both the line and the centerline
            // reference position screens; its view reads the shared offset logic as-is.
            var returnData = new StakeoutOffsetPrmView(GlobalData.StakeoutOffsetLogic);

            return returnData;
        }

        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override async void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // DoWork(true) runs synchronously; when it succeeds, the logic's Dimention chooses
                // between another input screen and starting measurement.
                var instance = this.Instance as StakeoutOffsetPrmView;
                if (instance != null)
                {
                    // 入力データの検証を行い出力データを更新する
                    bool ret = instance.DoWork(true);

                    if (ret)
                    {
                        // 垂直の場合
                        if (GlobalData.StakeoutOffsetLogic.Dimention == Dimention.Vertical)
                        {
                            this.StartFragment(typeof(StakeoutOffsetPrmVDFragment));
                        }
                        else
                        {
                            // The stakeout target and the page to return to are stored on the
                            // shared StakeoutLogic before the measurement screen is started.
                            GlobalData.StakeoutLogic.StakeoutInfo = instance.StakeoutInfo;
                            GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutOffsetPrmFragment);
                            
                            // 杭打ち測定開始
                            var isSighting = GlobalData.StakeoutOffsetLogic.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.NEZ;
                            // Both the StakeoutMeasureFragment type and the
                            // StakeoutMeasureGNSSFragment type are passed in; the final argument
                            // is false here, whereas the vertical offset screen passes true.
                            await this.StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), isSighting, false);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// ライン杭打ち距離・方向垂直オフセット入力画面用フラグメント
    /// </summary>
    public class StakeoutOffsetPrmVDFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Vertical offset input on the same shared offset logic, opened only when that logic's
            // Dimention is Vertical.
            var returnData = new StakeoutOffsetPrmVDView(GlobalData.StakeoutOffsetLogic);

            return returnData;
        }

        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override async void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // Synchronous validation, as on the distance and direction screen; measurement
                // starts only when DoWork(true) returns true.
                var instance = this.Instance as StakeoutOffsetPrmVDView;
                if (instance != null)
                {
                    // 入力データの検証を行い出力データを更新する
                    bool ret = instance.DoWork(true);

                    if (ret)
                    {
                        // BackPageType is set to the distance and direction screen, not this
                        // vertical screen, so this screen's own type is not what gets recorded as
                        // the page to return to.
                        GlobalData.StakeoutLogic.StakeoutInfo = instance.StakeoutInfo;
                        GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutOffsetPrmFragment);
                        
                        // 杭打ち測定開始
                        var isSighting = GlobalData.StakeoutOffsetLogic.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.NEZ;
                        // Same isSighting rule as the distance and direction screen (NEZ gives
                        // true, XY gives false), with the final argument true.
                        await this.StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), isSighting, true);                        
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 道路杭打ち計画選択ベースフラグメント
    /// </summary>
    public abstract class BaseStakeoutRoadSelectPointFragment : BaseXSectionMapFragment
    {
        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>インスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // インスタンス作成
            var returnData = new StakeoutRoadSelectPointView(GlobalData.DataCenter, GlobalData.StakeoutRoadPointLogic);

            // The road view is built from GlobalData.DataCenter rather than the dataCenter
            // argument, together with the shared road point logic.
            return returnData;
        }

        /// <summary>
        /// 表示時処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // On each resume, the road logic's XSection is first set to the view's current
                // cross section, and only then does SetupData run.
                var instance = this.Instance as StakeoutRoadSelectPointView;
                if (instance != null)
                {
                    GlobalData.StakeoutRoadPointLogic.XSection = instance.XSection;
                    instance.SetupData();
                    // The stakeout points come from the view's XSection and the stakeout type from
                    // the logic's XSection, which refer to the same object at this point because
                    // of the assignment above.
                    instance.SetStakeoutPoint(instance.XSection);
                    instance.SetStakeoutType(GlobalData.StakeoutRoadPointLogic.XSection);
                    this.ReinitializeControls(instance);
                }
                // Invalidate runs even when the cast gives no view, so the screen is still
                // redrawn.
                Invalidate();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ボタン操作処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override void OnOptionsItemSelected(object sender, System.EventArgs e)
        {
            try
            {
                // The view and the road logic are captured before the base handler runs and are
                // reused by the station stepping cases below.
                var instance = Instance as StakeoutRoadSelectPointView;
                var dataLogic = GlobalData.StakeoutRoadPointLogic;

                base.OnOptionsItemSelected(sender, e);

                // result starts at StationSetup and is switched on only when GetMenuItem resolves
                // sender; items other than the three cases fall to default and do nothing.
                StakeoutRoadSelectPointView.OptionMenuItem result = StakeoutRoadSelectPointView.OptionMenuItem.StationSetup;
                if (SelectItemData.GetMenuItem(sender, ref result))
                {
                    switch (result)
                    {
                        // 器械点標定
                        case StakeoutRoadSelectPointView.OptionMenuItem.StationSetup:
                            ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;
                        //前の測点
                        case StakeoutRoadSelectPointView.OptionMenuItem.PrevStation:
                            // Only when the view reports that it moved to the previous station is
                            // the new cross section copied to the shared logic and redrawn; a
                            // false result leaves both untouched.
                            if (instance.GetPrevData())
                            {
                                dataLogic.XSection = instance.XSection;
                                ReDrawXSection();
                            }
                            break;
                        //次の測点
                        case StakeoutRoadSelectPointView.OptionMenuItem.NextStation:
                            // Mirrors the previous station case: the logic and the drawing change
                            // only when GetNextData returns true.
                            if (instance.GetNextData())
                            {
                                dataLogic.XSection = instance.XSection;
                                ReDrawXSection();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 測点が変更されたらXSectionを再描画する。
        /// </summary>
        private void ReDrawXSection()
        {
            // Redraws the view's cross section onto the XSection CAD control and then invalidates
            // the fragment so the new drawing is shown; it is called only after a station step
            // succeeded.
            var instance = Instance as StakeoutRoadSelectPointView;
            instance.OnCadControlDrawBase(CadControlImageView.XSectionCadControl);
            Invalidate();
        }
    }

    /// <summary>
    /// 杭打ち・計画選択画面フラグメント
    /// </summary>
    public class StakeoutRoadSelectPointFragment : BaseStakeoutRoadSelectPointFragment
    {
        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // Shows the OK button once the base start has set up the road selection screen.
                base.OnStart();
                this.VisibleButtonOK = true;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント発生時の引数</param>
        protected override async void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                // This OK handler does not call base.OnButtonOKClick before validating; DoWork
                // runs synchronously.
                var instance = this.Instance as StakeoutRoadSelectPointView;
                if (instance != null)
                {
                    // 入力データの検証を行い出力データを更新する
                    var ret = instance.DoWork();

                    if (ret)
                    {
                        // The stakeout target comes from the view's StakeoutRoadData; BackPageType
                        // makes this selection screen the page recorded for returning.
                        GlobalData.StakeoutLogic.StakeoutInfo = instance.StakeoutRoadData.StakeoutInfo;
                        GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutRoadSelectPointFragment);
                        // 杭打ち測定開始
                        await this.StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), true, false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
