/*
 * Runs a total-station measurement screen on WPF controls behind Android-style fragment methods,
 * plus small helpers and fragment types built on the same base classes. When the controls are set
 * up, one tab is built per measure page, and each tab shows the first four data rows of its page.
 * OnDispDataChanged later refreshes those same tab models in place. Font sizes depend on whether
 * the video panel is visible. The row at a page's blink index is disabled while a single
 * measurement is running. ViewPager remembers the selected tab for each fragment type in the
 * registry. CustomPopupMenu runs a lone choice directly or shows the choices as a popup. The
 * batter-rail fragments copy the measured raw data into the shared selection on OK and go back to
 * the select tab.
 */
namespace MelteRex.Droid {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using Android.Views;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Communications;
    using ProjectSally.View;
    using ProjectSally.ViewModel;
    using SiteMeasure;
    using BaseView = ObveDex.Mobile.Common.BaseView;
    using CadControlImageView = ObveDex.Mobile.Cad.CadControlImageView;

    public abstract partial class BaseMeasureTSFragment : _BaseMeasureTSFragment
    {
        /// <summary>
        /// Star width of the video column, saved when the video panel is hidden. It stays 0 until
        /// the first hide, so showing the panel before any hide keeps the layout's own width.
        /// </summary>
        private double _VideoGridWidth;

        /// <summary>
        /// Takes the view models from the DataContext of VisionView and VisionToolsView with `as`,
        /// so either is null when its DataContext has another type. Passes them, with the video
        /// control and grid, to the four-argument overload.
        /// </summary>
        private void InitializeVisionView()
        {
            var visionViewModel = VisionView.DataContext as VisionViewModel;
            var visionToolsViewModel = VisionToolsView.DataContext as VisionToolsViewModel;
            var control = VideoControl;
            var grid = VideoGrid;
            InitializeVisionView(visionViewModel, visionToolsViewModel, control, grid);
        }

        /// <summary>
        /// vision コントロールの表示状態が変更されました。
        /// </summary>
        /// <param name="visible">vision コントロールの表示状態。</param>
        protected override void OnVisionVisibleChanged(bool visible)
        {
            // Showing restores column 0 to a 600 minimum width and to the saved width; hiding
            // saves that width, then collapses the column. For example, a 2* column that is hidden
            // stores 2 and becomes 0 wide; shown again, it becomes 2* with MinWidth 600. Only
            // Width.Value is saved, and the restore always uses Star units.
            if (visible)
            {
                var columnIndex = 0;
                VideoControl.Visibility = System.Windows.Visibility.Visible;
                VideoGrid.ColumnDefinitions[columnIndex].MinWidth = 600;
                // Zero means the panel was never hidden, so there is no saved width to restore.
                if (0 < _VideoGridWidth)
                {
                    VideoGrid.ColumnDefinitions[columnIndex].Width = new System.Windows.GridLength(_VideoGridWidth, System.Windows.GridUnitType.Star);
                }
            }
            else
            {
                var columnIndex = 0;
                VideoControl.Visibility = System.Windows.Visibility.Hidden;
                // Must be read before the width is set to 0 below; otherwise the saved value would
                // always be 0 and the next show would skip the restore.
                _VideoGridWidth = VideoGrid.ColumnDefinitions[columnIndex].Width.Value;
                VideoGrid.ColumnDefinitions[columnIndex].MinWidth = 0;
                VideoGrid.ColumnDefinitions[columnIndex].Width = new System.Windows.GridLength(0);
                // Video is stopped only if it is streaming, so hiding an idle panel does not call
                // StopVideo.
                if (ProjectSally.Ssi.VisionManager.IsStreaming)
                    ProjectSally.Ssi.VisionManager.StopVideo();
            }
        }

        /// <summary>
        /// ディスプレイデータが変更されました。
        /// </summary>
        protected override void OnDispDataChanged(object sender, EventArgs e)
        {
            // Updates the existing tab models instead of rebuilding ItemsSource, so the selected
            // tab stays as it is. Position i of MeasurePageList is paired with position i of the
            // tab's items, which relies on the order and count built by InitializeTabControl.
            var tab = this.MeasureTabView.TabControl;
            var meas = this.Instance as BaseMeasureTSView;
            if (meas == null || tab == null)
                return;

            int fontSizeTitle = 0, fontSizeData = 0, fontSizeInfo = 0, imageSize = 0;
            GetFontSize(this.IsVisibleVideoControl, out fontSizeTitle, out fontSizeData, out fontSizeInfo, out imageSize);
            var status = GlobalData.TSControl;
            // True only when TSControl exists, its distance state is Single and no pre-measurement
            // is running. A null TSControl makes the comparison false, so every row is enabled
            // again.
            var isMeasure = (status?.MeasureDistStatus.Measuring == TSControl.MeasuringType.Single)
                && !meas.IsPreMeasureing;
            for (int i = 0; i < meas.MeasurePageList.Count; i++)
            {
                var item = meas.MeasurePageList[i];
                var tabItem = tab.ItemContainerGenerator.Items[i] as ViewModel.MeasureTabItemModel;
                SetupTabitemData(item, fontSizeTitle, fontSizeData, fontSizeInfo, imageSize, ref tabItem);
                SetupBlinkImage(item, ref tabItem, isMeasure);
            }
        }

        /// <summary>
        /// Created with the fragment and filled by Read() during control setup, before the tab
        /// control is built.
        /// </summary>
        protected ConnectInstrumnetStylePrmIO InstrumentPrm
        {
            private set;
            get;
        } = new ConnectInstrumnetStylePrmIO();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BaseMeasureTSFragment()
        {
            // The generated components must exist before ContentList and ContentListButton are
            // handed to the control setup.
            InitializeComponent();
            InitialzeControls(null, this.ContentList, this.ContentListButton);
        }

        /// <summary>
        /// Instance を作成する処理を移譲します。
        /// </summary>
        /// <param name="dataCenter">データセンター。</param>
        /// <returns>Instance。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Subclasses return the measurement view here. The `as BaseMeasureTSView` checks in
            // this class skip the tab, vision and button setup whenever Instance is not such a
            // view.
            return null;
        }

        /// <summary>
        /// Head 情報の取得に関わらず、各コントロールの初期化を Head 情報の有無で制御したい場合、誘導先のメソッドを継承して、処理を記述します。
        /// </summary>
        /// <param name="inflater">コンテキスト。</param>
        /// <param name="container">親 ViewGroup。</param>
        /// <param name="input">画面情報。</param>
        /// <returns>コントロールレイアウトビュー。</returns>
        protected override View InitializeControls(LayoutInflater inflater, ViewGroup container, BaseView input)
        {
            var result = default(View);
            try {
                this.OnInitializeControls(input, ContentList, null);    // baseに記載あり

                var meas = this.Instance as BaseMeasureTSView;
                if (meas != null) {
                    // Parameters are read from the instrument settings before they are handed to
                    // InitializeTabControl.
                    this.InstrumentPrm.Read();
                    this.InitializeVisionView();
                    InitializeTabControl(meas, this.InstrumentPrm); // スワイプ対象のListView生成
                    // InitializeTabControlの後に呼ばれること
                    InitializeButtonControl(meas);  // 「Measure」ボタン
                }
            }
            catch (Exception exception) {
                // Any failure during setup is reported to the user through MesBox, and the method
                // still returns normally.
                MesBox.ShowUnexpected(exception);
            }
            return result;
        }

        /// <summary>
        /// Builds one MeasureTabItemModel per page, in page order, and then assigns them as
        /// ItemsSource in one step. It then selects a tab through a new ViewPager: a stored index
        /// that is in range wins; otherwise DefaultMeasureTabPageIndex is used. The handler is
        /// added only when DispDataChanged has no subscribers, so repeated setup does not stack
        /// duplicate handlers. A handler attached elsewhere first would keep this one from being
        /// added.
        /// </summary>
        private void InitializeTabControl(BaseMeasureTSView instance, ConnectInstrumnetStylePrmIO instrumentPrm)
        {
            var tab = this.MeasureTabView.TabControl;
            this.ViewPager = new ViewPager(tab, this);
            var items = new System.Collections.ObjectModel.ObservableCollection<ViewModel.MeasureTabItemModel>();
            int fontSizeTitle = 0, fontSizeData = 0, fontSizeInfo = 0, imageSize = 0;
            GetFontSize(this.IsVisibleVideoControl, out fontSizeTitle, out fontSizeData, out fontSizeInfo, out imageSize);
            var status = GlobalData.TSControl;
            var isMeasure = (status?.MeasureDistStatus.Measuring == TSControl.MeasuringType.Single)
                && !instance.IsPreMeasureing;
            foreach (var item in instance.MeasurePageList) {
                var tabItem = new ViewModel.MeasureTabItemModel();
                SetupTabitemData(item, fontSizeTitle, fontSizeData, fontSizeInfo, imageSize, ref tabItem);
                SetupBlinkImage(item, ref tabItem, isMeasure);
                items.Add(tabItem);
            }
            tab.ItemsSource = items;
            this.ViewPager.SetCurrentItem(instance.DefaultMeasureTabPageIndex, false);
            if (instance.DispDataChanged == null) {
                instance.DispDataChanged += this.OnDispDataChanged;
            }
        }

        /// <summary>
        /// With the video panel visible (mode true), titles, data, info and images all use 22; with
        /// it hidden, all use 48.
        /// </summary>
        private static void GetFontSize(
            bool mode, out int fontSizeTitle, out int fontSizeData, out int fontSizeInfo, out int imageSize)
        {
            if (mode) {
                fontSizeTitle = 22;
                fontSizeData = 22;
                fontSizeInfo = 22;
                imageSize = 22;
            }
            else {
                fontSizeTitle = 48;
                fontSizeData = 48;
                fontSizeInfo = 48;
                imageSize = 48;
            }
        }

        /// <summary>
        /// Copies the first four DataList entries into the numbered slots 0–3 (title, image, data,
        /// info and colour). DataList must hold at least four entries, or the indexing throws;
        /// entries past the fourth are not shown.
        /// </summary>
        private static void SetupTabitemData(
            BaseMeasurePage item, 
            int fontSizeTitle, int fontSizeData, int fontSizeInfo, int imageSize, 
            ref ViewModel.MeasureTabItemModel tabItem)
        {
            tabItem.Header = item.Title;
            
            tabItem.TextTitle0 = item.DataList[0].TextTitle;
            tabItem.TextTitle1 = item.DataList[1].TextTitle;
            tabItem.TextTitle2 = item.DataList[2].TextTitle;
            tabItem.TextTitle3 = item.DataList[3].TextTitle;
            
            tabItem.FontSizeTitle = fontSizeTitle;
            tabItem.FontSizeData = fontSizeData;
            tabItem.FontSizeInfo = fontSizeInfo;
            tabItem.ImageSize = imageSize;
            
            tabItem.Image0 = item.DataList[0].Image;
            tabItem.Image1 = item.DataList[1].Image;
            tabItem.Image2 = item.DataList[2].Image;
            tabItem.Image3 = item.DataList[3].Image;

            tabItem.TextData0 = item.DataList[0].TextData;
            tabItem.TextData1 = item.DataList[1].TextData;
            tabItem.TextData2 = item.DataList[2].TextData;
            tabItem.TextData3 = item.DataList[3].TextData;

            tabItem.TextInfo0 = item.DataList[0].TextInfo;
            tabItem.TextInfo1 = item.DataList[1].TextInfo;
            tabItem.TextInfo2 = item.DataList[2].TextInfo;
            tabItem.TextInfo3 = item.DataList[3].TextInfo;

            tabItem.Color0 = ConvertDrawingColorToSolidBrush(item.DataList[0].TextColor);
            tabItem.Color1 = ConvertDrawingColorToSolidBrush(item.DataList[1].TextColor);
            tabItem.Color2 = ConvertDrawingColorToSolidBrush(item.DataList[2].TextColor);
            tabItem.Color3 = ConvertDrawingColorToSolidBrush(item.DataList[3].TextColor);
        }

        /// <summary>
        /// While measuring, only the slot matching BlinkIndex (0–3) is disabled. Any other index
        /// leaves all slots alone, and the other slots keep whatever state they had. For example,
        /// BlinkIndex 2 during a measurement sets IsEnabled2 false. When the next refresh finds no
        /// measurement running, all four slots are enabled again.
        /// </summary>
        private static void SetupBlinkImage(BaseMeasurePage item, ref ViewModel.MeasureTabItemModel tabItem, bool isMeasure)
        {
            if (item == null || tabItem == null)
                return;
            if (isMeasure) {
                switch (item.BlinkIndex) {
                case 0:
                    tabItem.IsEnabled0 = false;
                    break;
                case 1:
                    tabItem.IsEnabled1 = false;
                    break;
                case 2:
                    tabItem.IsEnabled2 = false;
                    break;
                case 3:
                    tabItem.IsEnabled3 = false;
                    break;
                }
            }
            else {
                tabItem.IsEnabled0 = true;
                tabItem.IsEnabled1 = true;
                tabItem.IsEnabled2 = true;
                tabItem.IsEnabled3 = true;
            }
        }

        /// <summary>
        /// Copies all four channels, alpha included, so ARGB (128, 255, 0, 0) becomes a
        /// half-transparent red brush.
        /// </summary>
        private static SolidColorBrush ConvertDrawingColorToSolidBrush(System.Drawing.Color color)
        {
            return new SolidColorBrush(
                System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }


        /// <summary>
        /// アプリケーション開始処理。
        /// </summary>
        public override void OnStart()
        {
            // Subscribes to the vision menu here, and OnPause unsubscribes. Each start/pause pair
            // therefore leaves at most one subscription from this fragment. The button state and
            // vision are set up again on every start.
            try {
                base.OnStart();

                Device.OnVisionMenuClick += this.OnVisionMenuClick;
                Device.VisibleVisionIcon = VisionVisibleTool.GetHasVision(GlobalData.TSControl);

                var meas = this.Instance as BaseMeasureTSView;
                if (meas != null) {
                    InitializeButtonControl(meas);
                    this.InitializeVision();
                }
            }
            catch (Exception exception) {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// Only the OK and measure button ids map to bound properties; any other id is ignored
        /// here.
        /// </summary>
        protected override void SetViewEnabled(int id, bool enabled)
        {
            if (BaseMeasureFragment.Resource.Id.buttonOK == id) {
                this.EnabledButtonOK = enabled;
            } else if (BaseMeasureFragment.Resource.Id.buttonMsr == id) {
                this.EnabledButtonCenter = enabled;
            }
        }

        /// <summary>
        /// ボタンの文字列を設定します。
        /// </summary>
        /// <param name="id">設定対象のボタンの ID。</param>
        /// <param name="input">設定する文字列。</param>
        protected override void SetButtonCaption(int id, string input)
        {
            // Same id mapping as SetViewEnabled: the OK id sets the OK caption, the measure id
            // sets the centre caption, and other ids are ignored.
            if (BaseMeasureFragment.Resource.Id.buttonOK == id) {
                this.ButtonOKCaption = input;
            }
            else if (BaseMeasureFragment.Resource.Id.buttonMsr == id) {
                this.ButtonCenterCaption = input;
            }
        }

        /// <summary>
        /// アプリケーション終了処理。
        /// </summary>
        public override void OnPause()
        {
            try {
                base.OnPause();

                // Undoes the subscription made in OnStart and hides the vision icon while the
                // fragment is paused.
                Device.OnVisionMenuClick -= this.OnVisionMenuClick;
                Device.VisibleVisionIcon = false;
                var isAlreadyStartVideo = GlobalData.IsAlreadyStartVideo;
            }
            catch (Exception exception) {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// ボタンコントロールを初期化します。
        /// </summary>
        protected override void OnInitializeButtonControls(System.Windows.Controls.ListView contentListButton)
        {
            // One model carries the OK, centre, left and back callbacks. The button list gets a
            // one-element source, so it shows exactly one entry bound to that model.
            var model = new ViewModel.MeasureButtonModel(
            this.OnButtonOKClick, // Measureボタン上側は今までの処理
            this.OnButtonCenterClick,
            this.OnButtonLeftClick,
            this.OnButtonBackClick);
            this.ButtonModel = model;

            if (contentListButton != null) {
                var source = new List<ViewModel.MeasureButtonModel>();
                source.Add(model);
                contentListButton.ItemsSource = source;
            }
        }

        /// <summary>
        /// Measureコントロールの有効無効状態変更メソッド。
        /// </summary>
        /// <param name="enabled">Measureコントール有効無効状態。True：有効、False：無効。</param>
        protected override void OnMsrControlsStateChange(bool enabled)
        {
            try {
                var meas = this.Instance as BaseMeasureTSView;
                if (meas != null) {
                    {
                        // OK is enabled only when the overall controls are enabled and either a
                        // measurement result exists or the view enables OK from the start. For
                        // example, MeasureOK false with InitialButtonOKEnabled true gives true
                        // while enabled; enabled false gives false in every case. The ref hook may
                        // still change the result before it is applied to both the bound property
                        // and the view model.
                        var buttonOK = (meas.MeasureOK || meas.InitialButtonOKEnabled) && enabled;
                        OnMsrControlsStateChangeButtonOKFlag(ref buttonOK);
                        this.SetViewEnabled(BaseMeasureFragment.Resource.Id.buttonOK, buttonOK); //プロパティバインド
                        meas.ButtonOK.Enabled = buttonOK;                   // ビューモデルのプロパティ
                    }

                    this.EnabledButtonLeft = enabled; 

                    ViewModel.MeasureButtonModel button = ButtonModel as ViewModel.MeasureButtonModel;

                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.textHT, enabled);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.textPrism, enabled);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.imageHT, enabled);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.imagePrism, enabled);
                    this.SetViewEnabled(BaseMeasureFragment.Resource.Id.textPtName, enabled);
                    
                    // Disabled controls mean a measurement is running, so the centre button turns
                    // into Abort; it returns to Measure when the controls are enabled again.
                    this.ButtonCenterCaption = enabled
                                    ? AppResources.CommonCaption_Measure
                                    : AppResources.CommonCaption_Abort;

                    // The second argument is true while measuring, so the drawable follows the
                    // same state as the caption.
                    var image = meas.GetMsrButtonDrawable(GlobalData.TargetSetData.TargetType, !enabled);
                    button.ImageItemMeasure = image;
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Measureボタンのキャプションを設定するメソッド。
        /// </summary>
        protected override void OnSetMeasureButtonCaption(
           BaseMeasureTSView instance, Distance heightTargetTotal, Distance prismConst)
        {
            // Fills the shared button model from the measurement view: the measure image for the
            // current target type, the measure caption, the height and prism images, and text
            // formatted from the given total target height and prism constant.
            var button = ButtonModel as ViewModel.MeasureButtonModel;

            button.ClickInterval = 1000;
            button.ImageItemMeasure = instance.GetMsrButtonDrawable(GlobalData.TargetSetData.TargetType, false);
            button.ButtonCenterCaption = instance.ButtonMSR.TextMain;
            button.ImageHT = instance.HeightTarget.Image;
            button.ImagePrism = instance.PrismConst.Image;
            button.TextHT = AppResources.ToString(heightTargetTotal);
            button.TextPrism = AppResources.ToString_PrismConst(prismConst, 1d, true);
        }

        private void OnMeasureButtonClicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ButtonCenterClick(sender, e);
        }

        private void OnTargetSettingButtonClicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ButtonLeftClick(sender, e);
        }

        private void ButtonOKClick(object sender, RoutedEventArgs e)
        {
            OnButtonOKClick(sender, e);
        }

        /// <summary>
        /// Starts or aborts the measurement through the base handler, then moves keyboard focus to
        /// the button list.
        /// </summary>
        private void ButtonCenterClick(object sender, RoutedEventArgs e)
        {
            OnButtonMsrClick(sender, e);
            ContentListButton.Focus();
        }

        private void ButtonLeftClick(object sender, RoutedEventArgs e)
        {
            // Opens measurement settings by passing a parcel that carries only MeasureSettingID.
            var obj = new ParcelableData();
            obj.ID = MeasureSettingID;
            this.OnMeasureSettingClick(obj);
        }

        protected override void OnButtonBackClick(object sender, EventArgs e)
		{
            base.OnButtonBackClick(sender, e);
		}

        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            base.OnButtonLeftClick(sender, e);
            // The base handling runs first, then the settings screen opens. Null event arguments
            // are passed on, which ButtonLeftClick never reads.
            this.ButtonLeftClick(sender, null);
        }

        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            base.OnButtonCenterClick(sender, e);
            this.ButtonCenterClick(sender, null);
        }
    }

    /// <summary>
    /// Selects a TabControl page and remembers it in the registry. Values are stored under the name
    /// "TabIndexMeasure", keyed by the fragment's runtime type name, so each fragment class keeps
    /// its own last tab.
    /// </summary>
    public class ViewPager
    {
        private System.Windows.Controls.TabControl _TabControl;
        private SiteMeasure.WpfFragment _fragment;
        private const string keyName = "TabIndexMeasure";

        public ViewPager(System.Windows.Controls.TabControl tabControl, SiteMeasure.WpfFragment fragment)
        {
            this._TabControl = tabControl;
            _fragment = fragment;
        }

        /// <summary>
        /// Uses -1 as the default, so with no stored value, or a stored value out of range, the
        /// selection is left unchanged.
        /// </summary>
        public void SetCurrentItem()
        {
            var index = this.GetTabIndex(-1);
            if (0 <= index && index < _TabControl.Items.Count) {
                this._TabControl.SelectedIndex = index;
            }
        }

        /// <summary>
        /// A stored index in range wins; otherwise the given index is assigned directly. With 3
        /// tabs and a given index of 1: a stored 2 selects 2, while a stored 5 selects 1. With
        /// nothing stored, GetTabIndex returns the given index, so the result is the same.
        /// </summary>
        public void SetCurrentItem(int index, bool flag)
        {
            var org_index = this.GetTabIndex(index);
            if (0 <= org_index && org_index < _TabControl.Items.Count) {
                this._TabControl.SelectedIndex = org_index;
            }
            else {
                this._TabControl.SelectedIndex = index;
            }
        }

        public void SaveCurrentItem()
        {
            // SelectedIndex is -1 when no tab is selected. Both SetCurrentItem overloads treat
            // that stored value as out of range.
            SaveTabIndex(_TabControl.SelectedIndex);
        }

        private void SaveTabIndex(int index)
        {
            var key = this._fragment.GetType().ToString();
            RegistryMgr.SetValue(keyName, key, index);
        }

        private int GetTabIndex(int defaultPage)
        {
            var key = this._fragment.GetType().ToString();
            return RegistryMgr.GetValue(keyName, key, defaultPage);
        }
    }

    /// <summary>
    /// Wraps a WPF ListView with a SelectedIndex fixed at construction; later selection changes in
    /// the control do not update it.
    /// </summary>
    public class ListView
    {
        public ListView(System.Windows.Controls.ListView contentList, int selectedIndex)
        {
            if (contentList != null) {
                ContentList = contentList;
            }
            SelectedIndex = selectedIndex;
        }

        private System.Windows.Controls.ListView ContentList
        { set; get; }

        public int SelectedIndex
        { private set; get; }

        /// <summary>
        /// Returns null when there is no list, when the index is outside 0..Count-1, or when the
        /// item is not a BaseViewObject.
        /// </summary>
        public BaseViewObject GetItemAtPosition(int index)
        {
            if (ContentList != null) {
                if (0 <= index && index < ContentList.Items.Count) {
                    return ContentList.Items[index] as BaseViewObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Only scrolls the item into view; the stored SelectedIndex is not changed, and an invalid
        /// index does nothing.
        /// </summary>
        public void SetSelection(int index)
        {
            var item = GetItemAtPosition(index);
            if (item != null) {
                if (ContentList != null) {
                    ContentList.ScrollIntoView(item);
                }
            }
        }

        public void Refresh()
        {
            if (ContentList != null) {
                if (ContentList.ActualHeight != 0) {// 0 percent crash
                    ContentList.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// Queues a Background-priority callback that ends the frame, then runs a nested dispatcher
        /// loop. Pending work with higher priority runs before the loop exits, and any exception
        /// raised inside the loop is discarded.
        /// </summary>
        private void DoEvents()
        {
            var frame = new System.Windows.Threading.DispatcherFrame();
            System.Windows.Threading.DispatcherOperationCallback cb = (obj) => {
                ((System.Windows.Threading.DispatcherFrame)obj).Continue = false;
                return null;
            };
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background, cb, frame);
            try {
                System.Windows.Threading.Dispatcher.PushFrame(frame);
            }
            catch {
                // do nothing
            }
        }
    }
    public class CustomPopupMenu
    {
        private MelteRex.Droid.BaseActivity _Activity;

        public CustomPopupMenu(MelteRex.Droid.BaseActivity activity, object sender)
        {
            _Activity = activity;
        }

        public void Show(
            List<SelectItemData> input, bool mode = false
            )
        {
            ShowCore(input, null, mode);
        }

        public void Show(
            List<SelectItemData> input, CadControlImageView mapImageControl, bool mode = false
            )
        {
            ShowCore(input, mapImageControl, mode);
        }

        /// <summary>
        /// Returns with no effect when there is no activity or current fragment. The map image's
        /// control becomes the popup base before the input is checked, so it is updated even for
        /// null or empty input. With one item and mode false, that item's Click runs at once; mode
        /// true, or two or more items, shows a menu.
        /// </summary>
        private void ShowCore(
            List<SelectItemData> input, CadControlImageView mapImageControl, bool mode = false
            )
        {
            if (_Activity != null) {
                if (_Activity.CurrentFragment != null) {
                    var fragment = _Activity.CurrentFragment as MelteRex.Droid.BaseDependOnOSCoreFragment;
                    if (mapImageControl != null) {
                        fragment.PopupMenuBaseControl = mapImageControl.ImageControl;
                    }

                    if (input == null)
                        return;
                    if (input.Count == 0)
                        return;

                    if (input.Count == 1 && mode == false) {
                        input[0].Click(input[0], EventArgs.Empty);
                    }
                    else {
                        List<SiteMeasure.PopupMenuItem> items = null;
                        if (items == null) {
                            items = new List<PopupMenuItem>();
                        }
                        items.Clear();

                        if (input != null) {
                            foreach (var menuItem in input) {
                                // Each menu entry runs PopupMenuItemClicked through an
                                // AsyncCommand whose parameter is the SelectItemData it came from.
                                var cmd = new ProjectSally.ViewModel.AsyncCommand(PopupMenuItemClicked, menuItem);
                                var item = new SiteMeasure.PopupMenuItem(menuItem.Text, menuItem.Image, cmd);
                                items.Add(item);
                            }
                        }
                        // The popup opens only when the fragment's base control is a WPF Image;
                        // otherwise nothing is shown.
                        var image = fragment.PopupMenuBaseControl as System.Windows.Controls.Image;
                        if (image != null) {
                            image.OpenPopup(items, mapImageControl);
                        }
                    }
                }
            }
        }

        async Task<bool> PopupMenuItemClicked(object input)
        {
            // The one-millisecond await makes the Click run in a continuation after the command
            // has started, rather than inside the menu's click call. The method returns true
            // whether or not the item had a Click handler.
            await Task.Delay(1);
            var item = input as SelectItemData;
            if (item != null) {
                if (item.Click != null) {
                    item.Click(input, EventArgs.Empty);
                }
            }
            return true;
        }
    }

    public class UtilityLockAndGoFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return null;
        }
    }

    public class UtilityBluetoothSelectTSFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return null;
        }
    }

    public class UtilityCommunicationGNSSActivity : BaseActivity
    {
        public override string ApplicationTitle
        {
            get
            {
                return string.Empty;
            }
        }
    }

    public class UtilityCalibrationActivity : BaseActivity
    {
        public override string ApplicationTitle
        {
            get
            {
                return string.Empty;
            }
        }
    }

    public class SerialSelectFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return null;
        }
    }

    public class RTKBaseGNSSFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return null;
        }
    }

    public class HardwareControlSkyPlotTabFragment : BaseTabFragment
    {
    }

    public abstract class BaseMeasureGNSSFragment : BaseMeasureFragment
    {
        /// <summary>
        /// GlobalData.TSControlNULL 許可に従い、未実装としました。
        /// </summary>
        /// <returns>接続状態。</returns>
        protected override async Task<bool> OnCheckConnect()
        {
            // Reports the device as connected every time, after a short await.
            await Task.Delay(1);
            return true;
        }

        /// <summary>
        /// 測位完了のイベントです。
        /// </summary>
        /// <param name="gnssRawData">測位完了したGNSSRawDataの取得。</param>
        protected virtual void OnPositionChanged(ObveDex.Mobile.Common.GNSSRawData gnssRawData)
        {
        }

        /// <summary>
        /// 測定完了のイベントです。
        /// </summary>
        protected virtual void OnMeasureCompleted()
        {
        }
    }

    public abstract class BaseStakeoutMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
    }

    public class UtilityCalibrationSubMenuActivity : AboutActivity
    {
    }

    public class UtilityBluetoothSelectGNSSFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return null;
        }
    }

    public class CustomFragmentAdapter
    {
        /// <summary>
        /// リストビューよりアイテムを取得します。
        /// </summary>
        /// <param name="listView">リストビュー。</param>
        /// <param name="sender">リスト。</param>
        /// <returns></returns>
        public BaseViewObject GetItem(ListView listView, object sender)
        {
            // Casts the sender with `as`, so a non-Control sender becomes null. The overload below
            // does not read the view anyway and returns the item at the wrapper's SelectedIndex.
            var view = sender as System.Windows.Forms.Control;
            return GetItem(listView, view);
        }

        /// <summary>
        /// The result depends only on the wrapper's SelectedIndex; it is null when listView is null
        /// or that index is out of range.
        /// </summary>
        public BaseViewObject GetItem(ListView listView, System.Windows.Forms.Control view)
        {
            if (listView != null) {
                var result = listView.GetItemAtPosition(listView.SelectedIndex);
                return result;
            }
            return null;
        }

        /// <summary>
        /// リストビューよりアイテムを取得します。
        /// </summary>
        /// <param name="sender">リスト。</param>
        /// <param name="e">イベント。</param>
        /// <returns></returns>
        public BaseViewObject GetItem(
            object sender,
            Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // Reads the item at the click position straight from the WPF list. The result is null
            // when the sender is not a WPF ListView or the item is not a BaseViewObject.
            var view = sender as System.Windows.Controls.ListView;
            if (view != null) {
                var item = view.Items.GetItemAt(e.Position);
                if (item != null) {
                    return item as BaseViewObject;
                }
            }
            return null;
        }

        /// <summary>
        /// リストビューよりアイテムの位置を取得します。
        /// </summary>
        /// <param name="listView">リストビュー。</param>
        /// <param name="sender">リスト。</param>
        /// <returns></returns>
        public int GetItemIndex(ListView listView, object sender)
        {
            // The sender is only checked for null; the index always comes from the wrapper's
            // SelectedIndex, and -1 means either argument was null.
            if (listView != null) {
                if (sender != null) {
                    return listView.SelectedIndex;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// 配線軌道測定画面用の Fragment クラス。
    /// </summary>
    public class BatterRailMeasureTSFragment : BaseMeasureTSFragment
    {
        /// <summary>
        /// Instance を作成する処理を移譲します。
        /// </summary>
        /// <returns>Instance。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // 英文には、コントロールのデータソースは固定的にセットするという認識の差。配線軌道対象にデータソースをセット
            return GlobalData.BatterRailLogic.GetBatterRailMeasureTSView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try {
                base.OnButtonOKClicked(sender, e);
                // The measured data is copied into the shared selection, the coordinate is set and
                // the screen goes back only when Instance is a BatterRailMeasureView. For any
                // other instance, only the base OK handling runs and the fragment stays open.
                var view = this.Instance as BatterRailMeasureView;
                if (view != null) {
                    GlobalData.SelectData.TSRawData.Copy(view.TSRawDataMeasured);
                    view.SetMeasuredCoordinate();
                    this.BackToFragmentEx(typeof(BatterRailSelectTabFragment), null);
                }
            }
            catch (Exception exception) {
                MesBox.ShowUnexpected(exception);
            }
        }
    }

    /// <summary>
    /// 配線軌道測定画面用の Fragment クラス。
    /// </summary>
    public class BatterRailMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        /// <summary>
        /// Instance を作成する処理を移譲します。
        /// </summary>
        /// <returns>Instance。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Builds the GNSS view from the shared GNSS control. Unlike the total-station
            // fragment, it takes no target settings.
            return GlobalData.BatterRailLogic.GetBatterRailMeasureGNSSView(dataCenter, GlobalData.GNSSControl);
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try {
                base.OnButtonOKClicked(sender, e);
                // Copies the GNSS raw data, sets the coordinate and goes back to the select tab,
                // in the same order as the total-station fragment; nothing beyond the base
                // handling happens when Instance is another type.
                var view = this.Instance as BatterRailMeasureGNSSView;
                if (view != null) {
                    GlobalData.SelectData.GNSSRawData.Copy(view.GNSSRawDataMeasured);
                    view.SetMeasuredCoordinate();
                    this.BackToFragmentEx(typeof(BatterRailSelectTabFragment), null);
                }
            }
            catch (Exception exception) {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
