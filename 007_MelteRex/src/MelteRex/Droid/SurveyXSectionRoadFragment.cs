/*
 * Android fragments for the road cross-section survey screens: coordinate-input settings, TS and
 * GNSS measurement, measurement settings, pole management and editing, and road settings with a
 * measured-map tab. Each fragment builds its view in OnCreateInstance from shared GlobalData
 * objects (TSControl, GNSSControl, TargetSetData, XSecRoadData), so screens that take the same
 * object work on what GlobalData holds rather than passing it along. Control moves from a settings
 * screen's OK button, after the view's DoWork, to StartFragmentMeaasureEx with a TS and a GNSS
 * fragment type. Measurement screens open settings fragments, and menus lead to the pole manager
 * and then the pole editor. Lifecycle and event handlers catch any exception and report it through
 * MesBox.ShowUnexpected instead of letting it reach the framework.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路Ｘ断面 座標入力 設定 フラグメント
    /// </summary>
    public class SurveyXSectionCoordSettingsFragment : BaseFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Unlike the measurement views below, this settings view is built with no constructor
            // arguments, so nothing from DataCenter or GlobalData is handed to it here.
            return new SurveyXSectionCoordSettingsView();
        }

        #endregion

        #region Event

        /// <summary>
        /// フラグメント 開始前処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // base.OnStart runs first, and the OK button's visibility and caption are set
                // after it, so these are the last values applied during start.
                base.OnStart();

                this.VisibleButtonOK = true;
                // The OK button takes the survey caption because pressing it leads straight into
                // the measurement screens through OnButtonOKClick.
                this.ButtonOKCaption = AppResources.CommonCaption_Survey;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタン 押下処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The as-cast gives null when Instance is not a SurveyXSectionCoordSettingsView,
                // and the null check then skips the whole action instead of throwing.
                var view = this.Instance as SurveyXSectionCoordSettingsView;
                if (view != null)
                {
                    // DoWork runs synchronously before navigation, so whatever it stores is in
                    // place before the measurement fragment is started.
                    view.DoWork();
                    // Both a TS and a GNSS fragment type are passed, so this handler does not
                    // choose between them; the two flags are passed through unchanged. Because the
                    // method is async void, this try/catch is the only place an exception from the
                    // awaited call can be caught.
                    await this.StartFragmentMeaasureEx(typeof(SurveyXSectionCoordMeasureTSFragment), typeof(SurveyXSectionCoordMeasureGNSSFragment), true, true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region オプションメニュー

        /// <summary>
        /// オプションメニュー選択処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // A ref argument must be definitely assigned, so the enum is seeded with
                // StationSettingsMenu. The switch is reached only when GetMenuItem returns true.
                var enumOptionMenuItem = SurveyXSectionCoordSettingsView.OptionMenuItem.StationSettingsMenu;
                if (SelectItemData.GetMenuItem(sender, ref enumOptionMenuItem))
                {
                    switch (enumOptionMenuItem)
                    {
                        case SurveyXSectionCoordSettingsView.OptionMenuItem.StationSettingsMenu:
                            // Station setup is started as StationSetupActivity through
                            // ActivityParents, not as a fragment of this screen.
                            this.ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// 道路X断面 座標入力測定 フラグメント
    /// </summary>
    public class SurveyXSectionCoordMeasureTSFragment : BaseMeasureTSFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The TS measurement view is given GlobalData.TSControl and GlobalData.TargetSetData.
            // These are the same GlobalData members that SurveyXSectionMeasureSettingTSFragment
            // passes to its settings view.
            var view = new SurveyXSectionCoordMeasureTSView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
            // The view's MeasureAndRecord event is routed to OnButtonOKClick, so a
            // measure-and-record request raised inside the view takes the same path as pressing
            // the OK button. The handler is attached to each new view instance this method
            // creates.
            view.MeasureAndRecord += new EventHandler(this.OnButtonOKClick);

            return view;
        }

        #endregion

        #region Event

        /// <summary>
        /// ページ切り替え処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                // The base page-change handling runs first, and only then is the OK button state
                // derived again from the view.
                base.OnButtonOKClicked(sender, e);

                var view = this.Instance as SurveyXSectionCoordMeasureTSView;
                if (view != null)
                {
                    // The OK button is enabled when either flag is true. For example, MeasureOK
                    // false and InitialButtonOKEnabled true gives enabled, while both false
                    // disables it. The same expression feeds view.ButtonOK and the fragment's
                    // EnabledButtonOK so the two stay in agreement.
                    view.ButtonOK.Enabled = view.MeasureOK || view.InitialButtonOKEnabled;
                    this.EnabledButtonOK = view.MeasureOK || view.InitialButtonOKEnabled;
                    // The ViewPager is rebuilt from view.MeasurePageList before the list is
                    // refreshed, so the list update sees the current page set.
                    this.ReinitializeViewPager(view.MeasurePageList);
                    this.UpdateListView();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region オプションメニュー

        /// <summary>
        /// オプションメニュー選択処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // The enum is seeded for the ref argument. Only StationSetupMenu has a case, so
                // any other selected item passes through the switch with no action.
                var enumOptionMenuItem = SurveyXSectionCoordMeasureTSView.OptionMenuItem.StationSetupMenu;
                if (SelectItemData.GetMenuItem(sender, ref enumOptionMenuItem))
                {
                    switch (enumOptionMenuItem)
                    {
                        case SurveyXSectionCoordMeasureTSView.OptionMenuItem.StationSetupMenu:
                            this.ActivityParents.StartActivityModule(typeof(StationSetupActivity));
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
        /// 測定設定ボタン 押下時処理
        /// </summary>
        /// <param name="parcelableData">測定設定画面引数</param>
        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
            try
            {
                // The ParcelableData given by the base is forwarded as is. The TS settings
                // fragment's OnGetParcelableData stores whatever GetParcelableExtra returns.
                this.StartFragment(typeof(SurveyXSectionMeasureSettingTSFragment), parcelableData);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// 道路X断面 座標入力測定 フラグメント
    /// </summary>
    public class SurveyXSectionCoordMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The GNSS measurement view takes only GlobalData.GNSSControl and no target settings,
            // matching SurveyXSectionMeasureSettingGNSSView, which is also built from GNSSControl
            // alone.
            var view = new SurveyXSectionCoordMeasureGNSSView(dataCenter, GlobalData.GNSSControl);
            // As in the TS fragment, the view's MeasureAndRecord request is sent through
            // OnButtonOKClick.
            view.MeasureAndRecord += new EventHandler(this.OnButtonOKClick);

            return view;
        }

        #endregion

        #region Event

        /// <summary>
        /// ページ切り替え処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                var view = this.Instance as SurveyXSectionCoordMeasureGNSSView;
                if (view != null)
                {
                    // This is the same enable rule as the TS fragments: enabled if MeasureOK or
                    // InitialButtonOKEnabled is true, applied to both the view button and the
                    // fragment flag.
                    view.ButtonOK.Enabled = view.MeasureOK || view.InitialButtonOKEnabled;
                    this.EnabledButtonOK = view.MeasureOK || view.InitialButtonOKEnabled;
                    this.ReinitializeViewPager(view.MeasurePageList);
                    this.UpdateListView();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 測定設定ボタン 押下時処理
        ///</summary>
        /// <param name="parcelableData">測定設定画面引数</param>
        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
            try
            {
                // GNSS settings open as a tabbed fragment, not a single page, so the limit and
                // satellite settings are offered alongside the observation settings.
                this.StartFragment(typeof(SurveyXSectionMeasureSettingGNSSTabFragment), parcelableData);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// 道路X断面 測定タブフラグメント
    /// </summary>
    public class SurveyXSectionMeasureSettingTSFragment : BaseMeasureSettingFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The TS settings view receives the same GlobalData.TargetSetData and
            // GlobalData.TSControl members that the TS measurement views are given.
            return new SurveyXSectionMeasureSettingTSView(GlobalData.TargetSetData, GlobalData.TSControl);
        }

        #endregion

        #region 画面初期化処理

        /// <summary>
        /// 受取パラメータ取得の取得
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // Only the incoming parameters are stored here. If GetParcelableExtra throws,
                // ParcelableData keeps its earlier value and the error is shown.
                this.ParcelableData = this.GetParcelableExtra();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// 道路X断面 測定タブフラグメント
    /// </summary>
    public class SurveyXSectionMeasureSettingGNSSTabFragment : BaseTabFragment
    {
        #region 画面初期化処理

        /// <summary>
        /// 画面生成
        /// </summary>
        /// <param name="savedInstanceState">状態オブジェクト</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Tabs take their index from the order they are added: index 0 is
                // SurveyXSectionMeasureSettingGNSSFragment, 1 is the limit fragment and 2 is the
                // satellite fragment. The titles are literal strings, not AppResources entries.
                var tagetSetContent = new TabContent(typeof(SurveyXSectionMeasureSettingGNSSFragment), "観測");
                var gnssLimitContent = new TabContent(typeof(MeasureSettingGNSSLimitFragment), "制限");
                var gnssSatelliteContent = new TabContent(typeof(MeasureSettingGNSSSatelliteFragment), "衛星");

                this.TabContentList.Add(tagetSetContent);
                this.TabContentList.Add(gnssLimitContent);
                this.TabContentList.Add(gnssSatelliteContent);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// 道路X断面 測定フラグメント
    /// </summary>
    public class SurveyXSectionMeasureSettingGNSSFragment : BaseInitSettFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is built from GlobalData.GNSSControl only, the same control the GNSS
            // measurement views receive.
            return new SurveyXSectionMeasureSettingGNSSView(GlobalData.GNSSControl);
        }

        #endregion

        #region Event

        /// <summary>
        /// 受取パラメータ取得
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = this.GetParcelableExtra();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// フラグメント 開始前処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // This only calls base.OnStart, so its one effect is to report an exception from
                // the base start instead of letting it propagate.
                base.OnStart();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 再開前処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // The cast is to the base type BaseMeasureSettingGNSSView, so event hookup works
                // for any view derived from it, while OnDoWork and OnDestroy cast to the concrete
                // SurveyXSectionMeasureSettingGNSSView.
                var view = this.Instance as BaseMeasureSettingGNSSView;
                if (view != null)
                {
                    // SetEvent on each resume is paired with UnSetEvent in OnStop, so the two
                    // calls must be changed together.
                    view.SetEvent();
                    // Controls are reinitialised after SetEvent, so they are refreshed with the
                    // view's handlers already attached.
                    this.ReinitializeControls(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 停止処理
        /// </summary>
        public override void OnStop()
        {
            try
            {
                base.OnStop();

                var view = this.Instance as BaseMeasureSettingGNSSView;
                if (view != null)
                {
                    // The view's handlers are detached when the fragment stops, and OnResume
                    // attaches them again on return.
                    view.UnSetEvent();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタン 押下処理
        /// </summary>
        public override async void OnDoWork()
        {
            try
            {
                var view = this.Instance as SurveyXSectionMeasureSettingGNSSView;
                if (view != null)
                {
                    // OnDoWork is async void, so awaiting DoWork inside this try is what lets an
                    // exception from DoWork reach this catch.
                    await view.DoWork();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// フラグメント 破棄前処理
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                var view = this.Instance as SurveyXSectionMeasureSettingGNSSView;
                if (view != null)
                {
                    // TabCountUp is called before base.OnDestroy, so it runs before the base
                    // class's own destroy handling.
                    view.TabCountUp();
                }

                // Base destroy runs last. If TabCountUp throws, base.OnDestroy is skipped and only
                // the error message is shown.
                base.OnDestroy();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// 道路X断面 座標入力測定 フラグメント
    /// </summary>
    public class SurveyXSectionRoadMeasureFragment : BaseMeasureTSFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The road TS measurement view also receives GlobalData.XSecRoadData, the same road
            // data the settings, pole manager and pole edit views are built from.
            var view = new SurveyXSectionRoadMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.XSecRoadData);
            // MeasureAndRecord is wired to OnButtonOKClick here as in the other measurement
            // fragments.
            view.MeasureAndRecord += new EventHandler(this.OnButtonOKClick);

            return view;
        }

        #endregion

        #region Event

        /// <summary>
        /// ページ切り替え処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                var view = this.Instance as SurveyXSectionRoadMeasureView;
                if (view != null)
                {
                    // The OK button is enabled when MeasureOK or InitialButtonOKEnabled is true.
                    // The view button and the fragment flag get the same value.
                    view.ButtonOK.Enabled = view.MeasureOK || view.InitialButtonOKEnabled;
                    this.EnabledButtonOK = view.MeasureOK || view.InitialButtonOKEnabled;
                    this.ReinitializeViewPager(view.MeasurePageList);
                    this.UpdateListView();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region オプションメニュー

        /// <summary>
        /// オプションメニュー選択処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                var view = this.Instance;
                // The seed value XSecRoadPoleManagerMenu only satisfies the ref requirement, and
                // the switch runs only when GetMenuItem returns true. Three items are handled.
                var enumOptionMenuItem = SurveyXSectionRoadMeasureView.OptionMenuItem.XSecRoadPoleManagerMenu;
                if (SelectItemData.GetMenuItem(sender, ref enumOptionMenuItem))
                {
                    switch (enumOptionMenuItem)
                    {
                        case SurveyXSectionRoadMeasureView.OptionMenuItem.XSecRoadXSecManagerMenu:
                            // The cross-section manager list is reached with BackToFragmentEx,
                            // while the pole manager below is opened with StartFragmentEx.
                            this.BackToFragmentEx(typeof(SurveyXSecRoadXSecManagerListFragment));
                            break;
                        case SurveyXSectionRoadMeasureView.OptionMenuItem.StationSetupMenu:
                            this.ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;
                        case SurveyXSectionRoadMeasureView.OptionMenuItem.XSecRoadPoleManagerMenu:
                            // The same pole manager fragment is also opened from
                            // SurveyXSectionRoadSettingsFragment's PoleManagerMenu.
                            this.StartFragmentEx(typeof(SurveyXSectionRoadPoleManagerFragment));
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
        /// 測定設定ボタン 押下時処理
        /// </summary>
        /// <param name="parcelableData">測定設定画面引数</param>
        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
            try
            {
                // Road TS measurement uses the same TS settings fragment as the coordinate-input
                // TS measurement, with the base's ParcelableData forwarded.
                this.StartFragment(typeof(SurveyXSectionMeasureSettingTSFragment), parcelableData);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// 道路X断面 視準計GNSS測定 フラグメント
    /// </summary>
    public class SurveyXSectionRoadMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The road GNSS view takes GlobalData.GNSSControl and GlobalData.XSecRoadData, with no
            // target settings.
            var view = new SurveyXSectionRoadMeasureGNSSView(dataCenter, GlobalData.GNSSControl, GlobalData.XSecRoadData);
            view.MeasureAndRecord += new EventHandler(this.OnButtonOKClick);

            return view;
        }

        #endregion

        #region Event

        /// <summary>
        /// ページ切り替え処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                var view = this.Instance as SurveyXSectionRoadMeasureGNSSView;
                if (view != null)
                {
                    // The same enable rule applies here: MeasureOK or InitialButtonOKEnabled
                    // decides both the view button and EnabledButtonOK.
                    view.ButtonOK.Enabled = view.MeasureOK || view.InitialButtonOKEnabled;
                    this.EnabledButtonOK = view.MeasureOK || view.InitialButtonOKEnabled;
                    this.ReinitializeViewPager(view.MeasurePageList);
                    this.UpdateListView();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region オプションメニュー

        /// <summary>
        /// オプションメニュー選択処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                var view = this.Instance;
                var enumOptionMenuItem = SurveyXSectionRoadMeasureGNSSView.OptionMenuItem.XSecRoadPoleManagerMenu;
                if (SelectItemData.GetMenuItem(sender, ref enumOptionMenuItem))
                {
                    // This switch has no station-setup case, unlike the road TS measurement
                    // fragment. Only the cross-section list and the pole manager items act.
                    switch (enumOptionMenuItem)
                    {
                        case SurveyXSectionRoadMeasureGNSSView.OptionMenuItem.XSecRoadXSecManagerMenu:
                            this.BackToFragmentEx(typeof(SurveyXSecRoadXSecManagerListFragment));
                            break;
                        case SurveyXSectionRoadMeasureGNSSView.OptionMenuItem.XSecRoadPoleManagerMenu:
                            this.StartFragmentEx(typeof(SurveyXSectionRoadPoleManagerFragment));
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
        /// 測定設定ボタン 押下時処理
        /// </summary>
        /// <param name="parcelableData">測定設定画面引数</param>
        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
            try
            {
                // GNSS road measurement opens the same GNSS tab fragment as coordinate-input GNSS
                // measurement.
                this.StartFragment(typeof(SurveyXSectionMeasureSettingGNSSTabFragment), parcelableData);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    ///  道路X断面 ポール管理フラグメント
    /// </summary>
    public class SurveyXSectionRoadPoleManagerFragment : BaseXSecRoadMapFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The pole manager view is built from DataCenter and GlobalData.XSecRoadData and
            // returned as a BaseReferencePositionView, the map-view base used by
            // BaseXSecRoadMapFragment.
            return new SurveyXSectionRoadPoleManagerView(dataCenter, GlobalData.XSecRoadData);
        }

        #endregion

        #region Event

        /// <summary>
        /// フラグメント 開始前処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
                // The Add caption marks the OK button as the add path. OnButtonOKClick opens the
                // edit fragment without a pole ID.
                this.ButtonOKCaption = AppResources.CommonCaption_Add;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニューアイテム選択時間処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // The enum is seeded with PopupMenu_Edit for the ref argument. Each case calls a
                // private handler with this fragment and EventArgs.Empty, not the original sender.
                var enumMenuItem = BaseXSecRoadMapView.PopupMenuItem.PopupMenu_Edit;
                if (SelectItemData.GetMenuItem(sender, ref enumMenuItem))
                {
                    switch (enumMenuItem)
                    {
                        case BaseXSecRoadMapView.PopupMenuItem.PopupMenu_Edit:
                            this.ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        case BaseXSecRoadMapView.PopupMenuItem.PopupMenu_Delete:
                            this.ItemMenuClick_Delete(this, EventArgs.Empty);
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
        /// ポップアップメニュー　削除処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as SurveyXSectionRoadPoleManagerView;
                if (view != null)
                {
                    // The current viewport is read before the delete. ZoomWindow runs only when
                    // Delete returns true, so a false result leaves the map unzoomed.
                    this.GetCurrentViewport();
                    // The pole is removed by the XRadialMeasurePoleID of view.SelectedData, so the
                    // popup acts on whichever item the view currently has selected.
                    if (await view.Delete(view.SelectedData.XRadialMeasurePoleID))
                    {
                        this.ZoomWindow();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニュー　編集処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as SurveyXSectionRoadPoleManagerView;
                if (view != null)
                {
                    var parcelableData = new ParcelableData();
                    // The selected pole's ID is carried in ParcelableData.ID.
                    // SurveyXSectionRoadPoleEditFragment copies that value into its view's
                    // EditPointID.
                    parcelableData.ID = view.SelectedData.XRadialMeasurePoleID;
                    this.StartFragmentEx(typeof(SurveyXSectionRoadPoleEditFragment), parcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタンClick処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">指定されたイベントデータが格納された System.EventArgs。</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as SurveyXSectionRoadPoleManagerView;
                if (view != null)
                {
                    // IsOK gates navigation. When it returns false, the user stays on the pole
                    // manager.
                    if (view.IsOK())
                    {
                        // No ParcelableData is passed here, unlike the Edit path, so the edit
                        // fragment's ID comes only from what GetParcelableExtra returns there.
                        this.StartFragmentEx(typeof(SurveyXSectionRoadPoleEditFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }

    /// <summary>
    ///  道路X断面 ポール編集フラグメント
    /// </summary>
    public class SurveyXSectionRoadPoleEditFragment : BaseFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The edit view works on GlobalData.XSecRoadData, the same road data the pole manager
            // shows.
            return new SurveyXSectionRoadDataEditPoleView(dataCenter, GlobalData.XSecRoadData);
        }

        /// <summary>
        /// 受取パラメータ取得処理
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = this.GetParcelableExtra();
                // The ID falls back to 0 when ParcelableData is null. For example, the Edit popup
                // sends the selected pole's ID, which is used as is, while a null ParcelableData
                // yields 0.
                var ID = this.ParcelableData != null ? this.ParcelableData.ID : 0;

                var view = this.Instance as SurveyXSectionRoadDataEditPoleView;
                if (view != null)
                {
                    // EditPointID is set only when Instance is already a
                    // SurveyXSectionRoadDataEditPoleView. Otherwise the ID is read but not
                    // applied.
                    view.EditPointID = ID;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// フラグメント 開始前処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Only visibility is set, and no caption is assigned, unlike the pole manager and
                // settings fragments.
                this.VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタンClick処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">指定されたイベントデータが格納された System.EventArgs。</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as SurveyXSectionRoadDataEditPoleView;
                if (view != null)
                {
                    // The bool from DoWork decides the outcome: true closes this fragment through
                    // FinishFragmentEx, and false keeps the edit screen open.
                    if (view.DoWork())
                    {
                        this.FinishFragmentEx();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// 道路X断面 詳細タブフラグメント
    /// </summary>
    public class SurveyXSectionRoadSettingsTabFragment : BaseTabFragment
    {
        #region 画面初期化処理

        /// <summary>
        /// 画面生成
        /// </summary>
        /// <param name="savedInstanceState">状態オブジェクト</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Tab 0 is the settings fragment and tab 1 the measured cross-section map. Both
                // captions come from AppResources.
                var Contents = new TabContent(typeof(SurveyXSectionRoadSettingsFragment), AppResources.CommonCaption_Settings);
                var CommonXSecRoadMeasuredMapFragment = new TabContent(typeof(SurveyXSectionRoadMeasuredMapFragment), AppResources.CommonItem_XSectionMsrMap);

                this.TabContentList.Add(Contents);
                this.TabContentList.Add(CommonXSecRoadMeasuredMapFragment);
                // CurrentTab is set to 0 after both tabs are added, so the screen opens on the
                // settings tab. OnTabIndexRestore below is overridden with an empty body, so it
                // does nothing for this tab set.
                this.CurrentTab = 0;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// タブページ書換処理
        /// </summary>
        protected override void OnTabIndexRestore()
        {
        }

        #endregion
    }

    /// <summary>
    /// 道路X断面 詳細フラグメント
    /// </summary>
    public class SurveyXSectionRoadSettingsFragment : BaseSelectMapPrevNextFragment
    {
        #region 初期化

        /// <summary>
        /// ベースのインスタンスの生成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view takes GlobalData.XSecRoadData.RoadPlanXSectionData and the whole
            // XSecRoadData object, both read at creation time.
            return new SurveyXSectionRoadSettingsView(dataCenter, GlobalData.XSecRoadData.RoadPlanXSectionData, GlobalData.XSecRoadData);
        }

        #endregion

        #region Event

        /// <summary>
        /// フラグメント 開始前処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
                // OK is captioned as survey and leads into road measurement through
                // OnButtonOKClick.
                this.ButtonOKCaption = AppResources.CommonCaption_Survey;

                this.VisibleButtonLeft = true;
                // The left button is captioned as stakeout and handled in OnButtonLeftClick.
                this.ButtonLeftCaption = AppResources.CommonCaption_Stakeout;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 再開前処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                var view = this.Instance as SurveyXSectionRoadSettingsView;
                if (view != null)
                {
                    // The view is set to GlobalData.XSecRoadData.XSectionIndex before
                    // base.OnResume, so the base resume and ReinitializeControls work with that
                    // cross-section. The menu's prev and next cases use the argument-less
                    // SetXSection instead.
                    view.SetXSection(GlobalData.XSecRoadData.XSectionIndex);
                }

                base.OnResume();

                // ReinitializeControls gets this.Instance itself, not the cast view, and runs
                // after base.OnResume.
                this.ReinitializeControls(this.Instance);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタン 押下処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">指定されたイベントデータが格納された System.EventArgs。</param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as SurveyXSectionRoadSettingsView;
                if (view != null)
                {
                    // DoWork runs synchronously before the awaited navigation, as on the
                    // coordinate-input settings screen.
                    view.DoWork();
                    // Road measurement passes the road TS and GNSS fragment types, so this handler
                    // again does not choose between TS and GNSS. An exception from the awaited
                    // call is caught by this method's own try/catch.
                    await this.StartFragmentMeaasureEx(typeof(SurveyXSectionRoadMeasureFragment), typeof(SurveyXSectionRoadMeasureGNSSFragment), true, true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 杭打ボタン 押下処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">指定されたイベントデータが格納された System.EventArgs。</param>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                // Stakeout leads to a point-selection fragment, with no parameters passed.
                this.StartFragmentEx(typeof(SurveyXSectionRoadSelectStakeoutPtFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region オプションメニュー

        /// <summary>
        /// オプションメニュー選択処理
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントクラス</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // The cast view is used only by the prev and next cases. The station setup and
                // pole manager cases do not touch it.
                var view = this.Instance as SurveyXSectionRoadSettingsView;
                var enumOptionMenuItem = SurveyXSectionRoadSettingsView.OptionMenuItem.StationSettingsMenu;
                if (SelectItemData.GetMenuItem(sender, ref enumOptionMenuItem))
                {
                    switch (enumOptionMenuItem)
                    {
                        case SurveyXSectionRoadSettingsView.OptionMenuItem.StationSettingsMenu:
                            this.ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;
                        case SurveyXSectionRoadSettingsView.OptionMenuItem.PrevSectionMenu:
                            // When GetPrevData returns true, the view is redrawn in order:
                            // SetXSection, then Invalidate, then UpdateDisplay(false). When it
                            // returns false, nothing is redrawn.
                            if (view.GetPrevData())
                            {
                                view.SetXSection();
                                Invalidate();
                                this.UpdateDisplay(false);
                            }

                            break;
                        case SurveyXSectionRoadSettingsView.OptionMenuItem.NextSectionMenu:
                            // This mirrors the prev case: redraw happens only when GetNextData
                            // returns true.
                            if (view.GetNextData())
                            {
                                view.SetXSection();
                                Invalidate();
                                this.UpdateDisplay(false);
                            }

                            break;
                        case SurveyXSectionRoadSettingsView.OptionMenuItem.PoleManagerMenu:
                            // The pole manager opens forward from here, the same target as the
                            // road measurement menus.
                            this.StartFragmentEx(typeof(SurveyXSectionRoadPoleManagerFragment));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #endregion
    }
}
