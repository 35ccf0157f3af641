/*
 * Android screens for the cross-section survey module, with shared state held in GlobalData
 * statics. SurveyXSectionActivity opens a submenu. Its Road item leads to a cross-section list,
 * then to settings, map and stakeout screens whose TS or GNSS measure fragments return to
 * SurveyXSectionRoadSettingsTabFragment. Its Width item creates a fresh SurveyXSectionEditLogic,
 * which the BM, BS and FS measure fragments and the first-parameters fragment depend on. Each of
 * those sets XSectionDisplayType and returns to DataEditXSecWidthXSecManagerFragment. Most
 * lifecycle and click handlers catch any exception and report it through MesBox.ShowUnexpected
 * rather than letting it escape.
 */
namespace MelteRex.Droid
{
    using System;
    using Android.OS;
    using Android.Widget;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// Map of a measured road cross-section; both constructor inputs come from the single
    /// GlobalData.XSecRoadData object, so that global must be set before this fragment creates its
    /// view.
    /// </summary>
    public class SurveyXSectionRoadMeasuredMapFragment : BaseXSecRoadMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyXSectionRoadMeasuredMapView(dataCenter, GlobalData.XSecRoadData.RoadPlanXSectionData, GlobalData.XSecRoadData);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                OnVisibleButton();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                // Before base resume, the view is re-pointed at
                // GlobalData.XSecRoadData.XSectionIndex so a return from another screen shows the
                // globally selected section; if Instance is not this view type the cast yields
                // null and the sync is skipped.
                SurveyXSectionRoadMeasuredMapView view = Instance as SurveyXSectionRoadMeasuredMapView;
                if (view != null)
                {
                    view.SetXSection(GlobalData.XSecRoadData.XSectionIndex);
                }
                base.OnResume();
                // Controls are rebuilt against the current Instance only after base.OnResume has
                // run.
                ReinitializeControls(Instance);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                SurveyXSectionRoadMeasuredMapView view = Instance as SurveyXSectionRoadMeasuredMapView;
                // The initial value only fills the ref argument; GetMenuItem overwrites it for a
                // recognized sender, and a false result ends the handler without acting.
                SurveyXSectionRoadMeasuredMapView.OptionMenuItem menuItem = SurveyXSectionRoadMeasuredMapView.OptionMenuItem.StationSetup;
                if (!SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    return;
                }
                switch (menuItem)
                {
                    case SurveyXSectionRoadMeasuredMapView.OptionMenuItem.StationSetup:
                        ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                        break;
                    case SurveyXSectionRoadMeasuredMapView.OptionMenuItem.Previous:
                        // GetPrevData reports whether the view moved to another section; only then
                        // is the section reapplied with SetXSection(), the view invalidated and
                        // the display updated, otherwise nothing changes on screen.
                        if (view.GetPrevData())
                        {
                            view.SetXSection();
                            Invalidate();
                            UpdateDisplay(false);
                        }
                        break;
                    case SurveyXSectionRoadMeasuredMapView.OptionMenuItem.Next:
                        // Same sequence as Previous, driven by GetNextData.
                        if (view.GetNextData())
                        {
                            view.SetXSection();
                            Invalidate();
                            UpdateDisplay(false);
                        }
                        break;
                    case SurveyXSectionRoadMeasuredMapView.OptionMenuItem.PoleManager:
                        // The pole manager is pushed as a child fragment with no completion
                        // callback.
                        base.StartFragmentEx(typeof(SurveyXSectionRoadPoleManagerFragment), (Action)null);
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Lets the user pick the point to stake out on the current cross-section, then hands off to a
    /// measure screen.
    /// </summary>
    public class SurveyXSectionRoadSelectStakeoutPtFragment : BaseXSectionMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyXSectionRoadSelectStakeoutPtView(dataCenter, GlobalData.XSecRoadData);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Declared async void because it is an event handler; the try block still catches
        /// exceptions thrown after the await resumes.
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // DoWork's result gates navigation: on false the user stays on this screen.
                if ((Instance as SurveyXSectionRoadSelectStakeoutPtView).DoWork())
                {
                    // Both the TS and GNSS measure fragment types are passed, leaving the choice
                    // between them to StartFragmentMeaasureEx.
                    await StartFragmentMeaasureEx(typeof(SurveyXSectionRoadStakeoutMeasureFragment), typeof(SurveyXSectionRoadStakeoutMeasureGNSSFragment), true, true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                SurveyXSectionRoadSelectStakeoutPtView.OptionMenuItem menuItem = SurveyXSectionRoadSelectStakeoutPtView.OptionMenuItem.StationSetup;
                // Only StationSetup is acted on here; any other recognized item is ignored.
                if (SelectItemData.GetMenuItem(sender, ref menuItem) && menuItem == SurveyXSectionRoadSelectStakeoutPtView.OptionMenuItem.StationSetup)
                {
                    ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// TS stakeout measurement for a road cross-section, built from the TS control, target settings
    /// and the shared XSecRoadData.
    /// </summary>
    public class SurveyXSectionRoadStakeoutMeasureFragment : BaseStakeoutMeasureTSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyXSectionRoadStakeoutMeasureTSView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.XSecRoadData);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                // The base OK handling runs first; if DoWork then succeeds, the flow returns to
                // the settings tab fragment that started the stakeout.
                base.OnButtonOKClicked(sender, e);
                SurveyXSectionRoadStakeoutMeasureTSView view = Instance as SurveyXSectionRoadStakeoutMeasureTSView;
                if (view != null && view.DoWork())
                {
                    BackToFragmentEx(typeof(SurveyXSectionRoadSettingsTabFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// GNSS counterpart of the TS stakeout fragment, with the same record-then-return flow but no
    /// target settings.
    /// </summary>
    public class SurveyXSectionRoadStakeoutMeasureGNSSFragment : BaseStakeoutMeasureGNSSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyXSectionRoadStakeoutMeasureGNSSView(dataCenter, GlobalData.GNSSControl, GlobalData.XSecRoadData);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                SurveyXSectionRoadStakeoutMeasureGNSSView view = Instance as SurveyXSectionRoadStakeoutMeasureGNSSView;
                if (view != null && view.DoWork())
                {
                    BackToFragmentEx(typeof(SurveyXSectionRoadSettingsTabFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Survey-side cross-section list that reuses the data-edit list view from
    /// GlobalData.DataEditLogic, which the submenu's Road item creates and initializes just before
    /// opening this fragment.
    /// </summary>
    public class SurveyXSecRoadXSecManagerListFragment : DataEditXSecRoadXSecManagerListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecRoadXSecManagerListView();
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
                // Here the OK button is relabeled Add and opens the cross-section edit fragment
                // instead of confirming.
                ButtonOKCaption = AppResources.CommonCaption_Add;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.StartFragmentEx(typeof(DataEditXSecRoadXSecManagerEditFragment), (Action)null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// A non-negative index loads that entry into the view first, for example Index 2 calls
        /// view.GetXSecData(2), so view.XSection below reflects the chosen row.
        /// </summary>
        protected override void OnListView_ItemClickXSection(ParcelableData data)
        {
            try
            {
                DataEditXSecRoadXSecManagerListView view = Instance as DataEditXSecRoadXSecManagerListView;
                int index = data.Index;
                if (view != null && index >= 0)
                {
                    view.GetXSecData(index);
                }
                // The zoom range is cleared and a brand-new XSecRoadData replaces the global, so
                // the road screens opened next start from the chosen section with no zoom or road
                // state carried over from earlier work.
                GlobalData.ZoomRangeXSection = null;
                GlobalData.XSecRoadData = new XSecRoadData(GlobalData.DataCenter);
                GlobalData.XSecRoadData.SetupUserXSection(view.XSection);
                base.StartFragmentEx(typeof(SurveyXSectionRoadSettingsTabFragment), (Action)null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Entry activity of the module; its title comes from resources and OnCreate passes the bundle
    /// on when starting the submenu.
    /// </summary>
    public class SurveyXSectionActivity : BaseActivity
    {
        public override string ApplicationTitle
        {
            get { return AppResources.MainMenu_Survey_XSection; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                StartFragment(bundle, typeof(SurveyXSectionSubMenuFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Submenu offering the Coordinate, Road and Width branches of the module.
    /// </summary>
    public class SurveyXSectionSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyXSectionSubMenuView();
        }

        public override void OnStart()
        {
            try
            {
                // NumColumns is set before base.OnStart and the column layout is applied after it,
                // giving a one-column list.
                NumColumns = 1;
                base.OnStart();
                SetListNumColumns(true);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail detail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // Default value only fills the ref argument; an unrecognized item returns without
                // navigating.
                SurveyXSectionSubMenuView.MenuItem menuItem = SurveyXSectionSubMenuView.MenuItem.Coordinate;
                if (!SelectItemData.GetMenuItem((object)detail, ref menuItem))
                {
                    return;
                }
                switch (menuItem)
                {
                    case SurveyXSectionSubMenuView.MenuItem.Coordinate:
                        StartFragmentEx(typeof(SurveyXSectionCoordSettingsTabFragment), (Action)null);
                        break;
                    case SurveyXSectionSubMenuView.MenuItem.Road:
                        // Any previous DataEditLogic is replaced and initialized here because
                        // SurveyXSecRoadXSecManagerListFragment reads it when creating its view.
                        GlobalData.DataEditLogic = new DataEditLogic(GlobalData.DataCenter);
                        GlobalData.DataEditLogic.Initialize();
                        JobRoadCheck roadCheck = new JobRoadCheck(GlobalData.DataCenter);
                        // With a road already open the list is shown; otherwise the user is asked,
                        // and only a confirmed answer launches RoadSelectActivity, a declined one
                        // leaves the submenu as is.
                        if (roadCheck.IsOpenRoad)
                        {
                            StartFragmentEx(typeof(SurveyXSecRoadXSecManagerListFragment), (Action)null);
                        }
                        else if (await roadCheck.ShowQuestion_SelectRoad())
                        {
                            ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
                        }
                        break;
                    case SurveyXSectionSubMenuView.MenuItem.Width:
                        // The Width branch rebuilds both DataEditLogic and SurveyXSectionEditLogic
                        // and sets Flag on its XSecManageData before the width manager opens;
                        // every width measure fragment below pulls its view from this object.
                        GlobalData.DataEditLogic = new DataEditLogic(GlobalData.DataCenter);
                        GlobalData.DataEditLogic.Initialize();
                        GlobalData.SurveyXSectionEditLogic = new SurveyXSectionEditLogic(GlobalData.DataCenter);
                        GlobalData.SurveyXSectionEditLogic.XSecManageData.Flag = true;
                        StartFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment), (Action)null);
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Measures a benchmark for cross-section width survey; its view comes from the shared
    /// SurveyXSectionEditLogic.
    /// </summary>
    public class SurveyXSectionWidthMeasureBMFragment : BaseMeasureTSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthMeasureBMView(GlobalData.TSControl, GlobalData.TargetSetData);
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                SurveyXSectionWidthMeasureBMView view = Instance as SurveyXSectionWidthMeasureBMView;
                if (view != null)
                {
                    // After DoWork the step just done is recorded as StationSetup in the shared
                    // display type before returning to the width manager.
                    view.DoWork();
                    GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.StationSetup;
                    BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Backsight counterpart of the benchmark fragment; it records BackSight as the display type
    /// before returning.
    /// </summary>
    public class SurveyXSectionWidthMeasureBSFragment : BaseMeasureTSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthMeasureBSView(GlobalData.TSControl, GlobalData.TargetSetData);
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                SurveyXSectionWidthMeasureBSView view = Instance as SurveyXSectionWidthMeasureBSView;
                if (view != null)
                {
                    view.DoWork();
                    GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.BackSight;
                    BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Foresight measurement used both for the first foresight and for later points of a width
    /// cross-section, told apart by the Bool of the incoming ParcelableData.
    /// </summary>
    public class SurveyXSectionWidthMeasureFSFragment : BaseMeasureTSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The parcel is kept in the field because the app-close handler reads it again later.
            this.ParcelableData = GetParcelableExtra();
            // A missing parcel counts as the first foresight; SurveyXSectionWidthFirstPrmFragment
            // passes Bool true, so that route also yields isFirst true.
            bool isFirst = this.ParcelableData != null ? this.ParcelableData.Bool : true;
            SurveyXSectionWidthMeasureFSView view = GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthMeasureFSView(GlobalData.TSControl, GlobalData.TargetSetData, isFirst);
            // The view's MeasureAndRecord event is routed into the fragment's OK click handler, so
            // the view can trigger the same record path as the button.
            view.MeasureAndRecord += new EventHandler(OnButtonOKClick);
            return view;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                SurveyXSectionWidthMeasureFSView view = Instance as SurveyXSectionWidthMeasureFSView;
                if (view != null)
                {
                    view.DoWork();
                    // A first foresight records FirstForeSight and returns to the width manager;
                    // any later foresight stays here for the next point.
                    if (view.IsFirst)
                    {
                        GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.FirstForeSight;
                        BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment), null);
                    }
                    else
                    {
                        // OK is enabled when the last measurement succeeded or the view started
                        // with it enabled, applied both to the view's button and the fragment's
                        // flag, then the pager is rebuilt from MeasurePageList and the list
                        // refreshed.
                        view.ButtonOK.Enabled = view.MeasureOK || view.InitialButtonOKEnabled;
                        EnabledButtonOK = view.MeasureOK || view.InitialButtonOKEnabled;
                        ReinitializeViewPager(view.MeasurePageList);
                        UpdateListView();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                SurveyXSectionWidthMeasureFSView.OptionMenuItem menuItem = SurveyXSectionWidthMeasureFSView.OptionMenuItem.NextXSection;
                // The handler leaves early when Instance is not the foresight view or the item is
                // not recognized.
                if (!(Instance is SurveyXSectionWidthMeasureFSView) || !SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    return;
                }
                switch (menuItem)
                {
                    case SurveyXSectionWidthMeasureFSView.OptionMenuItem.NextXSection:
                        // Only when NextXSecMain confirms moving on are the measured points reset,
                        // the manage type set to Survey and NextXSection recorded before returning
                        // to the manager.
                        if (await SurveyXSectionWidthPointTypeNormalView.NextXSecMain(GlobalData.SurveyXSectionEditLogic.XSecData))
                        {
                            GlobalData.SurveyXSectionEditLogic.XSecManageData.InitXMeasurePntsData();
                            GlobalData.SurveyXSectionEditLogic.SetXSectionManageType(XSectionManageType.Survey);
                            GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.NextXSection;
                            BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment), null);
                        }
                        break;
                    case SurveyXSectionWidthMeasureFSView.OptionMenuItem.StationSetup:
                        // The user must confirm before leaving for station setup; a declined
                        // question keeps this screen.
                        if (await MesBox.ShowQuestionAsync(AppResources.XSectionMessage_StationSetup))
                        {
                            GlobalData.SurveyXSectionEditLogic.XSectionDisplayType = SurveyXSectionEditLogic.SurveyXSectionDisplayType.StationSetup;
                            BackToFragmentEx(typeof(DataEditXSecWidthXSecManagerFragment), null);
                        }
                        break;
                    case SurveyXSectionWidthMeasureFSView.OptionMenuItem.PoleManage:
                        StartFragmentEx(typeof(SurveyXSectionWidthPoleManageFragment), (Action)null);
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnOptionsItemAppCloseSelected(object sender, EventArgs e)
        {
            // With no parcel or a first-foresight parcel the normal close runs; otherwise
            // EndXSection is awaited and the module finishes only if it returns true. This handler
            // has no try block of its own.
            if (this.ParcelableData == null || this.ParcelableData.Bool)
            {
                base.OnOptionsItemAppCloseSelected(sender, e);
                return;
            }
            if (await GlobalData.SurveyXSectionEditLogic.XSecData.EndXSection())
            {
                FinishModule(null);
            }
        }

        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
            try
            {
                // The received parcel is passed unchanged to the TS measure settings fragment.
                StartFragment(typeof(SurveyXSectionMeasureSettingTSFragment), parcelableData, (Action)null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// Tab host for the first-parameters step, holding a settings tab and a cross-section map tab,
    /// with the settings tab selected first.
    /// </summary>
    public class SurveyXSectionWidthFirstPrmTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                TabContent settingsTab = new TabContent(typeof(SurveyXSectionWidthFirstPrmFragment), AppResources.CommonCaption_Settings);
                TabContent mapTab = new TabContent(typeof(SurveyXSectionWidthFirstXSecMapFragment), AppResources.CommonItem_XSectionMsrMap);
                TabContentList.Add(settingsTab);
                TabContentList.Add(mapTab);
                CurrentTab = 0;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Overridden with an empty body, so whatever tab restore the base class performs does not
        /// run and the tab set in OnCreate stays current.
        /// </summary>
        protected override void OnTabIndexRestore()
        {
        }
    }

    /// <summary>
    /// Settings screen for the first foresight of a width cross-section, with its view from the
    /// shared SurveyXSectionEditLogic and back-key handling set to None when the view is created.
    /// </summary>
    public class SurveyXSectionWidthFirstPrmFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            SurveyXSectionWidthPointTypeFirstView view = GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthPointTypeFirstView();
            BackKeyMode = BaseDependOnOSCoreFragment.BackKeyType.None;
            return view;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                SurveyXSectionWidthPointTypeFirstView view = Instance as SurveyXSectionWidthPointTypeFirstView;
                if (view != null)
                {
                    // After DoWork a new parcel with Bool true is passed on, which
                    // SurveyXSectionWidthMeasureFSFragment reads as isFirst and which also makes
                    // its app-close handler take the normal close path.
                    view.DoWork();
                    this.ParcelableData = new ParcelableData();
                    this.ParcelableData.Bool = true;
                    StartFragmentEx(typeof(SurveyXSectionWidthMeasureFSFragment), this.ParcelableData, (Action)null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
