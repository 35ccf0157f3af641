/*
 * Runs a surface-measurement screen that combines the measurement buttons, an optional camera
 * vision pane and a map pane driven by a SurfaceMapFragmentModule. The constructor builds the XAML
 * layout and binds MainGrid to the fragment itself, so IsShowVision, ContentListHeight and
 * VisonToggleCommand reach the layout through PropertyChanged. InitializeControls, OnStart and
 * OnPause wire up the controls, the device's vision-menu event and the map module's lifecycle.
 * Measurement events (OK click, EDM data, manual measurement) refresh the navigation indicators
 * through UpdateNavtype and then ask the map module to redraw. Enable and caption requests from
 * the shared view go through SetViewEnabled and SetButtonCaption into bindable properties, and the
 * OK button is held disabled while DoWork runs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Android.OS;
using Android.Views;
using MelteRex.Droid.ViewModel;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally.View;
using ProjectSally.ViewModel;
using SiteMeasure;
using DrawingPen = System.Drawing.Pen;

namespace MelteRex.Droid
{
    public abstract partial class BaseSurveySurfaceMeasureFragment : _BaseMeasureTSFragment, INotifyPropertyChanged
    {
        // 点数スピナー非表示時のリスト、行のサイズ
        private static readonly int CONTENTLISTHEIGHT = 120;

        #region 測量表示データ
        /// <summary>
        /// Starts false, which matches ContentListHeight starting at 0, so the content list begins
        /// collapsed.
        /// </summary>
        private bool _IsShowVision = false;
        /// <summary>
        /// Setting true gives the content list 120 units of height and setting false collapses it
        /// to 0. Both ContentListHeight and IsShowVision raise notifications on every assignment,
        /// even when the value is unchanged. OnVisionVisibleChanged sets it whenever the base class
        /// reports a vision visibility change.
        /// </summary>
        public bool IsShowVision {
            get {
                return _IsShowVision;
            }
            set {
                _IsShowVision = value;
                if (value) {
                    ContentListHeight = BaseSurveySurfaceMeasureFragment.CONTENTLISTHEIGHT;
                }
                else {
                    ContentListHeight = 0;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsShowVision"));
            }
        }

        /// <summary>
        /// Get-only and assigned once in the constructor, so the binding sees a single command
        /// instance for the fragment's whole life.
        /// </summary>
        public SyncCommand VisonToggleCommand
        {
            get;
        }

        private int _ContentListHeight = 0;
        /// <summary>
        /// Bound by the layout. The setter notifies on every assignment, and IsShowVision is the
        /// only code here that sets it.
        /// </summary>
        public int ContentListHeight {
            get { return _ContentListHeight; }
            set {
                _ContentListHeight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ContentListHeight"));
            }
        }

        /// <summary>
        /// Raised with property names passed as literal strings, so renaming IsShowVision or
        /// ContentListHeight also requires changing those strings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region 初期化

        /// <summary>
        /// Connected-instrument parameters, filled by Read() during InitializeControls before the
        /// vision and button setup runs.
        /// </summary>
        protected ConnectInstrumnetStylePrmIO InstrumentPrm { get; private set; } = new ConnectInstrumnetStylePrmIO();

        /// <summary>
        /// Map pane controller created together with the fragment. It gets its controls in
        /// InitializeControls and its Activity in OnStart, follows OnStart and OnPause through
        /// OnResume and OnPause, and receives redraw requests after measurements.
        /// </summary>
        protected SurfaceMapFragmentModule MapFragmentModule = new SurfaceMapFragmentModule();

        /// <summary>
        /// InitializeComponent must run first so the named elements exist. DataContext is set
        /// before the base InitialzeControls call, so bindings to this fragment's properties
        /// resolve from the start.
        /// </summary>
        public BaseSurveySurfaceMeasureFragment()
        {
            this.InitializeComponent();

            // The toggle is the same one the status bar's vision icon runs.
            this.VisonToggleCommand = new SyncCommand(() => this.OnVisionMenuClick(this, EventArgs.Empty));

            this.MainGrid.DataContext = this;

            this.InitialzeControls(
                this.ContentListTop,
                this.ContentList,
                this.ContentListButton);
        }

        /// <summary>
        /// Steps run in this order: view-specific setup, reading the instrument parameters, the
        /// vision view, the buttons, the navigation indicators, and finally the map. The method
        /// returns null whether it succeeds or fails. An exception shows the unexpected-error box
        /// and skips every remaining step.
        /// </summary>
        protected override View InitializeControls(LayoutInflater inflater, ViewGroup container, ObveDex.Mobile.Common.BaseView input)
        {
            try
            {
                //測量ビューの種類別初期化処理
                this.OnInitializeControls(input, this.ContentList, this.ContentListTop);

                var instance = this.Instance as ObveDex.Mobile.App.BaseMeasureTSView;

                //接続器材情報を取得する
                InstrumentPrm.Read();

                this.InitializeVisionView();
                this.InitializeButtonControl(instance);

                this.UpdateNavtype();

                // The map step dereferences instance2, so Instance must be a
                // BaseSurveySurfaceMeasureView here. Otherwise the exception is reported by the
                // catch below.
                var instance2 = this.Instance as ObveDex.Mobile.App.BaseSurveySurfaceMeasureView;
                // The handler is attached before the map module is initialised, so any later
                // resize runs OnReSize and then OnRefresh.
                this.MapImageControl.SizeChanged += this.On_MapSizeChanged;
                MapFragmentModule.InitializeControls(this.MapImageControl, this.MapImageMenu, this.MapDirection
                    , this.MapImageScale, this.MapScale, instance2.MapViewModule, this.GlobalData);
                return null;
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
            return null;
        }

        /// <summary>
        /// The map module gets the hosting activity, and this fragment becomes the activity's
        /// current fragment before the device event is subscribed. Button and vision setup run
        /// again only when Instance is a BaseSurveySurfaceMeasureView. The map module resumes last.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                MapFragmentModule.Activity = Activity;
                MapFragmentModule.Activity.CurrentFragment = this;
                // OnPause removes this subscription by building a new delegate for the same
                // method. That works because delegate equality compares the target and the method.
                SiteMeasure.Device.OnVisionMenuClick += new EventHandler(this.OnVisionMenuClick);
                //カメラの利用状況をVisionアイコンに反映
                SiteMeasure.Device.VisibleVisionIcon = VisionVisibleTool.GetHasVision(this.GlobalData.TSControl);

                //本クラスを直接インスタンス化したくないので、実行時チェック
                if (this.Instance is BaseSurveySurfaceMeasureView instance)
                {
                    this.InitializeButtonControl(instance);
                    this.InitializeVision();
                }
                this.MapFragmentModule.OnResume();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Reverses OnStart: it unsubscribes the vision-menu handler, hides the vision icon and
        /// pauses the map module.
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();
                SiteMeasure.Device.OnVisionMenuClick -= new EventHandler(this.OnVisionMenuClick);
                SiteMeasure.Device.VisibleVisionIcon = false;
                this.MapFragmentModule.OnPause();
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Hands the received parcel extras to the map module only. Nothing is read from them in
        /// this class.
        /// </summary>
        protected override void OnGetParcelableData()
        {
            var param = this.GetParcelableExtraEx();
            this.MapFragmentModule.OnGetParcelableData(param);
        }

        /// <summary>
        /// Gathers the vision and vision-tools view models and the video control, then passes them
        /// to the base overload with null as the last argument. The `as` casts give null when a
        /// DataContext holds some other type.
        /// </summary>
        private void InitializeVisionView()
        {
            var vm = this.VisionView.DataContext as VisionViewModel;
            var vtVm = this.VisionToolsView.DataContext as VisionToolsViewModel;
            var Conrtol = this.VideoControl;
            this.InitializeVisionView(vm, vtVm, Conrtol, null);
        }

        protected override void OnVisionVisibleChanged(bool visible)
        {
            IsShowVision = visible;
        }

        /// <summary>
        /// The model carries the OK, center, left and back handlers in that order. It is stored in
        /// ButtonModel, where OnMsrControlsStateChange later reads it back as a MeasureButtonModel.
        /// When no list control exists, the model is still stored but not displayed.
        /// </summary>
        protected override void OnInitializeButtonControls(System.Windows.Controls.ListView contentListButton)
        {
            var buttonModel = new MeasureButtonModel(
                    new EventHandler(OnButtonOKClick),
                    new EventHandler(OnButtonCenterClick),
                    new EventHandler(OnButtonLeftClick),
                    new EventHandler(OnButtonBackClick));
            
            this.ButtonModel = buttonModel;

            if (contentListButton != null)
            {
                // A one-element list, so the ListView shows a single row holding all the buttons.
                var mesureButtons = new System.Collections.Generic.List<MeasureButtonModel>();
                mesureButtons.Add(buttonModel);
                contentListButton.ItemsSource = mesureButtons;
            }
        }

        /// <summary>
        /// The base handler runs outside the try, so only failures while opening the settings
        /// screen are reported here. The settings fragment receives MeasureSettingID as the parcel
        /// ID.
        /// </summary>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            base.OnButtonLeftClick(sender, e);
            try
            {
                ParcelableData data = new ParcelableData() { ID = MeasureSettingID };
                this.StartFragment(typeof(SurveyXSectionMeasureSettingTSFragment), data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Runs the base center handling and then the base measure handling, then moves focus back
        /// to the button list.
        /// </summary>
        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            base.OnButtonCenterClick(sender, e);

            base.OnButtonMsrClick(sender, e);

            ContentListButton.Focus();

        }

        #endregion

        protected override void OnPopupMenuMap_ItemClick(object sender, EventArgs e)
        {
            MapFragmentModule.OnPopupMenuMap_ItemClick(sender, e);
        }

        /// <summary>
        /// This is async void, so every exception has to be caught here. The finally block clears
        /// IsDoWorking even when DoWork throws, but the map redraw happens only after DoWork
        /// succeeds. Clearing the flag does not re-enable OK by itself; a later SetViewEnabled call
        /// has to do that.
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                var surfaceMeasureView = this.Instance as ObveDex.Mobile.App.BaseSurveySurfaceMeasureView;
                this.IsDoWorking = true;
                try
                {
                    await surfaceMeasureView.DoWork();
                }
                finally
                {
                    this.IsDoWorking = false;
                }
                this.MapFragmentModule.OnButtonOKClick(sender, e);//地図部分の再描画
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
                // A default value that GetMenuItem overwrites through ref when it resolves the
                // sender.
                BaseSurveySurfaceMeasureView.OptionMenuItem selected = BaseSurveySurfaceMeasureView.OptionMenuItem.SurveySurfaceCommonSetting;
                var surfaceMeasureView = this.Instance as ObveDex.Mobile.App.BaseSurveySurfaceMeasureView;

                // Nothing happens when the menu item cannot be resolved or Instance is not a
                // surface measure view.
                if (SelectItemData.GetMenuItem(sender, ref selected) && surfaceMeasureView != null)
                {
                    if (selected == BaseSurveySurfaceMeasureView.OptionMenuItem.SurveySurfaceInitialSetting)
                    {
                        //測量セットアップ画面
                        surfaceMeasureView.PreMeasureSetup();
                        // If setup leaves no accepted measurement, OK goes back to its initial
                        // enablement, both in the bound property and on the view's own ButtonOK.
                        if (surfaceMeasureView.MeasureOK == false)
                        {
                            this.SetViewEnabled(BaseMeasureFragment.Resource.Id.buttonOK, surfaceMeasureView.InitialButtonOKEnabled);
                            surfaceMeasureView.ButtonOK.Enabled = surfaceMeasureView.InitialButtonOKEnabled;
                        }
                    }
                    else if (selected == BaseSurveySurfaceMeasureView.OptionMenuItem.SurveySurfaceCommonSetting)
                    {
                        //共通の設定画面
                        this.StartFragment(typeof(SurveySurveyCommonSettingsFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Maps the base class's OK and measure ids to the bound caption properties. Any other id
        /// is ignored.
        /// </summary>
        protected override void SetButtonCaption(int id, string input)
        {
            if (BaseMeasureFragment.Resource.Id.buttonOK == id)
            {
                this.ButtonOKCaption = input;
            }
            else if (BaseMeasureFragment.Resource.Id.buttonMsr == id)
            {
                this.ButtonCenterCaption = input;
            }
        }

        /// <summary>
        /// True only while OnButtonOKClick awaits DoWork.
        /// </summary>
        private bool _IsDoWorking;
        protected bool IsDoWorking
        {
            get { return _IsDoWorking; }
            // Setting true forces EnabledButtonOK to false at once. Setting false leaves
            // EnabledButtonOK as it is.
            private set
            {
                _IsDoWorking = value;
                if (_IsDoWorking) this.EnabledButtonOK = false;
            }
        }

        /// <summary>
        /// OK enable requests are dropped while IsDoWorking is true, so nothing can re-enable OK in
        /// the middle of a run. This override ignores every id other than OK and measure.
        /// </summary>
        protected override void SetViewEnabled(int id, bool enabled)
        {
            if (BaseMeasureFragment.Resource.Id.buttonOK == id)
            {
                if (IsDoWorking == false) this.EnabledButtonOK = enabled;
            }
            else if (BaseMeasureFragment.Resource.Id.buttonMsr == id)
            {
                this.EnabledButtonCenter = enabled;
            }
        }

        /// <summary>
        /// Switches the controls between the idle and measuring states. OK is allowed only when a
        /// measurement is accepted or OK starts enabled, and only while enabled is true. For
        /// example, with enabled true, MeasureOK false and InitialButtonOKEnabled false, the flag
        /// is false, so OK stays off before the first measurement. The center caption and the
        /// measure icon switch between Measure and Abort.
        /// </summary>
        protected override void OnMsrControlsStateChange(bool enabled)
        {
            try
            {
                var instance = this.Instance as BaseMeasureTSView;
                if (instance != null)
                {
                    //「測点」と「同時」について
                    // 測定前は「同時」を押させたくない
                    var flag = (instance.MeasureOK || instance.InitialButtonOKEnabled) && enabled;
                    // Derived fragments can change the flag through ref before it is applied to
                    // the bound property and the view button.
                    this.OnMsrControlsStateChangeButtonOKFlag(ref flag);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.buttonOK, flag);
                    instance.ButtonOK.Enabled = flag;
                    this.EnabledButtonLeft = enabled;

                    var buttonModel = this.ButtonModel as MeasureButtonModel;
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.textHT, enabled);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.textPrism, enabled);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.imageHT, enabled);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.imagePrism, enabled);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.textPtName, enabled);

                    this.ButtonCenterCaption = enabled
                        ? AppResources.CommonCaption_Measure
                        : AppResources.CommonCaption_Abort;

                    // The second argument is true while measuring, when enabled is false, so the
                    // icon matches the Abort caption. The icon also depends on the current target
                    // type.
                    var bitmap = instance.GetMsrButtonDrawable(
                        this.GlobalData.TargetSetData.TargetType,
                        !enabled);
                    // ButtonModel must already be set by OnInitializeButtonControls, or this
                    // assignment throws.
                    buttonModel.ImageItemMeasure = bitmap;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The base handling runs first, so the view's NavType and HeightDiff are current before
        /// the indicators and the map are refreshed.
        /// </summary>
        protected override void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            base.OnEdmDataReceived(sender, e);

            this.UpdateNavtype();
            this.MapFragmentModule.OnEdmDataReceived(sender, e);
        }

        protected override void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            base.OnManualMeasureCompleted(tsRawData);

            this.UpdateNavtype();
            // There are no EDM event args on the manual path, so null is passed. The module's
            // OnEdmDataReceived ignores its arguments and only refreshes.
            this.MapFragmentModule.OnEdmDataReceived(this, null);
        }

        /// <summary>
        /// The resize runs before the refresh so the zoom window is computed for the new control
        /// size.
        /// </summary>
        public void On_MapSizeChanged(object sender, EventArgs e)
        {
            MapFragmentModule.OnReSize();
            MapFragmentModule.OnRefresh();
        }

        /// <summary>
        /// Both navigation controls get the same NavType. When HeightDiff equals
        /// Distance.DataEmpty, the result text shows dashes instead of a number. The box colour
        /// comes from SurfaceMeasureData, and any NavType outside OK, Kiri and Mori uses the
        /// inactive colour. Instance must be a BaseSurveySurfaceMeasureView.
        /// </summary>
        private void UpdateNavtype()
        {
            var instance = this.Instance as BaseSurveySurfaceMeasureView;
            this.SurfaceNavSub.Type = instance.NavType;
            this.SurfaceNavMain.Type = instance.NavType;
            this.MeasuredResult.Text = "較差 : "
                + (instance.HeightDiff == Distance.DataEmpty
                ? "----- m"
                : AppResources.ToString(instance.HeightDiff));

            byte a;
            byte r;
            byte g;
            byte b;
            switch (instance.NavType)
            {
                case ObveDex.Mobile.App.SurfaceNavType.SurfaceNavOK:
                    a = ObveDex.Mobile.App.SurfaceMeasureData.NavOKColor.A;
                    r = ObveDex.Mobile.App.SurfaceMeasureData.NavOKColor.R;
                    g = ObveDex.Mobile.App.SurfaceMeasureData.NavOKColor.G;
                    b = ObveDex.Mobile.App.SurfaceMeasureData.NavOKColor.B;
                    break;
                case ObveDex.Mobile.App.SurfaceNavType.SurfaceNavKiri:
                    a = ObveDex.Mobile.App.SurfaceMeasureData.NavKiriColor.A;
                    r = ObveDex.Mobile.App.SurfaceMeasureData.NavKiriColor.R;
                    g = ObveDex.Mobile.App.SurfaceMeasureData.NavKiriColor.G;
                    b = ObveDex.Mobile.App.SurfaceMeasureData.NavKiriColor.B;
                    break;
                case ObveDex.Mobile.App.SurfaceNavType.SurfaceNavMori:
                    a = ObveDex.Mobile.App.SurfaceMeasureData.NavMoriColor.A;
                    r = ObveDex.Mobile.App.SurfaceMeasureData.NavMoriColor.R;
                    g = ObveDex.Mobile.App.SurfaceMeasureData.NavMoriColor.G;
                    b = ObveDex.Mobile.App.SurfaceMeasureData.NavMoriColor.B;
                    break;
                default:
                    a = ObveDex.Mobile.App.SurfaceMeasureData.NavInactiveColor.A;
                    r = ObveDex.Mobile.App.SurfaceMeasureData.NavInactiveColor.R;
                    g = ObveDex.Mobile.App.SurfaceMeasureData.NavInactiveColor.G;
                    b = ObveDex.Mobile.App.SurfaceMeasureData.NavInactiveColor.B;
                    break;
            }
            // A new brush is built from the chosen ARGB components on every call.
            this.MeasuredResultBox.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(a, r, g, b));
        }

        /// <summary>
        /// Reacts only when the click's original source is the image named MapImageMenu. That image
        /// is recorded as the popup anchor before the menu is built from the module's PopupMenuMap
        /// with this fragment's click handlers attached.
        /// </summary>
        private void MapImageMenu_Clicked(object sender, MouseButtonEventArgs e)
        {
            Image image = e.OriginalSource as Image;
            if (image != null && image.Name == "MapImageMenu")
            {
                Activity.CurrentFragment = this;
                Activity.CurrentFragment.PopupMenuBaseControl = image;
                var menu = new CustomPopupMenu(Activity, sender);
                menu.Show(this.SetPopupMenuMapClick(MapFragmentModule.PopupMenuMap));
            }
        }
    }
}
