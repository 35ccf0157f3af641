/*
 * Adapts the Android-style fragment base to a WPF page. The constructor builds the XAML content
 * and registers its three lists. InitializeControls fills them from the BaseView, sizes GridName's
 * rows and columns to the content the view has, and sets up the CAD map image.
 * ReinitializeControlsMain refreshes the lists, reopens grid parts once list items appear, and
 * reapplies map direction and scale. OnCreate hides the video column, OnStart may switch the
 * content list to a multi-column panel, and the vision members bind the vision view models and
 * forward to base modules.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MelteRex.Droid
{
    public partial class BaseDependOnOSFragment : BaseDependOnOSCoreFragment
    {
        /// <summary>
        /// Created on the first InitializeCadControl call that finds the map visible and reused
        /// afterwards, so its event handlers and paint hook are attached once.
        /// </summary>
        private CadControlImageView _CadControlImageView;

        public BaseDependOnOSFragment()
        {
            InitializeComponent();

            InitialzeControls(this.ContentListTop, this.ContentList,this.ContentListButton);

            VisibleButtonBack = true;
        }

        protected override View InitializeControls(LayoutInflater inflater, ViewGroup container, BaseView input)
        {
            // Always returns null; the controls live in the XAML tree built in the constructor
            // rather than in an inflated view.
            OnInitializeControls(input, this.ContentList, ContentListTop);

            // listviewにコンテンツがあるかどうかで、高さを調整できないので、
            // 個別で調整。ちょっといるうえに見づらい。
            SetGridHeight(input);

            InitializeCadControl(input);

            return null;
        }

        /// <summary>
        /// Collapses grid parts that have nothing to show. A null or empty top list sets row 0 to
        /// zero star height; otherwise the list is bound. Column 2 holds the list and column 1
        /// follows VisibleCadControl: with no list items and the map visible, column 2 collapses;
        /// with no items and no map, only column 1 collapses and column 2 keeps its width; with
        /// items, column 1 collapses only when the map is hidden.
        /// </summary>
        private void SetGridHeight(BaseView input)
        {
            if (input.ViewListTop == null || input.ViewListTop.Count == 0)
            {
                // 1行目
                GridName.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Star);
            }
            else
            {
                ContentListTop.ItemsSource = input.ViewListTop;
            }


            // ViewListがnullか、Countが0だったら3列目は対象外。
            if (input.ViewList == null || input.ViewList.Count == 0)
            {
                // cadcontrolはある？

                if (input.MapInfo.VisibleCadControl)
                {
                    GridName.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);
                }
                else
                {
                    GridName.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                }
            }
            else
            {
                if (!input.MapInfo.VisibleCadControl)
                {
                    GridName.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// Senders that are not a BaseView are ignored, so nothing is refreshed for them.
        /// </summary>
        protected override void ReinitializeControlsMain(object sender, System.EventArgs e)
        {
            var input = sender as BaseView;
            if (input != null)
            {
                if (ListView != null)
                {
                    ListView.Refresh();
                }

                if (ListViewTop != null)
                {
                    ListViewTop.Refresh();
                }

                // content listviewの高さを調整する。
                if (input.ViewList != null && input.ViewList.Count != 0)
                {
                    // Only zero values are replaced: row 1 becomes Auto and column 2 one star, so
                    // a list that was empty at first can show its new items; nonzero sizes stay as
                    // they are.
                    if (GridName.RowDefinitions[1].Height.Value == 0)
                    {
                        GridName.RowDefinitions[1].Height = GridLength.Auto;
                    }

                    // The list column may also have been collapsed by SetGridHeight.
                    if (GridName.ColumnDefinitions[2].Width.Value == 0)
                    {
                        GridName.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                    }
                }

                // Direction and scale are reapplied on every refresh from the current MapInfo.
                SetMapDirection(input.MapInfo.VisibleDirection);
                SetMapScale(input.MapInfo.ScaleDrawableId, input.MapInfo.ScaleText);
            }
        }

        /// <summary>
        /// Does nothing when the map is hidden. The image view over MapImageControl is built once;
        /// OnCadControlInitialize runs before the paint hook is attached, so no paint callback
        /// reaches the control before it is initialized, and InvalidateVisual then requests the
        /// first paint. The direction, menu and scale images are set on each call and collapsed
        /// when MapInfo hides them; this method never sets them back to visible.
        /// </summary>
        private void InitializeCadControl(BaseView input)
        {
            if (input.MapInfo.VisibleCadControl)
            {
                if (_CadControlImageView == null)
                {
                    _CadControlImageView = new CadControlImageView(this.MapImageControl);

                    _CadControlImageView.EntitySelected += OnCadControlEntitySelected;
                    _CadControlImageView.EntityClicked += OnCadControlEntityClicked;
                    _CadControlImageView.Paint += OnCadControlPaint;
                    _CadControlImageView.Painted += OnCadControlPainted;

                    OnCadControlInitialize(_CadControlImageView, System.EventArgs.Empty);

                    this.MapImageControl.OnPaint += _CadControlImageView.ImageControl_Paint;
                    this.MapImageControl.InvalidateVisual();
                }

                this.MapDirection.Source = AppResources.GetImage(DrawableType.LanIcon_Direction);
                if (input.MapInfo.VisibleDirection == MapInfo.Direction.NotVisible)
                {
                    this.MapDirection.Visibility = Visibility.Collapsed;
                }

                this.MapImageMenu.Source = AppResources.GetImage(DrawableType.m050_01_mapsetup);
                if (!input.MapInfo.VisibleMapProperty)
                {
                    this.MapImageMenu.Visibility = Visibility.Collapsed;
                }

                this.MapImageScale.Source = AppResources.GetImage(DrawableType.scale);
                if (!input.MapInfo.VisibleMapScale)
                {
                    this.MapImageScale.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Acts only when the click's original source is an Image named like MapImageMenu; it
        /// records this fragment as the activity's CurrentFragment and that image as its
        /// PopupMenuBaseControl before OnMapPropertyClicked runs.
        /// </summary>
        protected virtual void MapImageMenu_Clicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var originalSource = e.OriginalSource as Image;
            if (originalSource != null)
            {
                if (originalSource.Name == MapImageMenu.Name)
                {
                    Activity.CurrentFragment = this;
                    Activity.CurrentFragment.PopupMenuBaseControl = originalSource;

                    OnMapPropertyClicked(sender, e);
                }
            }
        }

        /// <summary>
        /// The arrow is made visible first, so only NotVisible ends collapsed. Each side rotates
        /// the same icon: Top 0, Right 90, Bottom 180, Left 270 degrees; any other value keeps the
        /// current rotation.
        /// </summary>
        protected override void SetMapDirection(MapInfo.Direction input)
        {
            MapDirection.Visibility = Visibility.Visible;
            switch (input)
            {
                default:
                    break;
                case MapInfo.Direction.NotVisible:
                    MapDirection.Visibility = Visibility.Collapsed;
                    break;
                case MapInfo.Direction.Top:
                    SetMapDirectionMain(MapDirection, 0);
                    break;
                case MapInfo.Direction.Left:
                    SetMapDirectionMain(MapDirection, 270);
                    break;
                case MapInfo.Direction.Right:
                    SetMapDirectionMain(MapDirection, 90);
                    break;
                case MapInfo.Direction.Bottom:
                    SetMapDirectionMain(MapDirection, 180);
                    break;
            }
        }

        /// <summary>
        /// Source and rotation are set inside BeginInit/EndInit so they apply as one
        /// initialization; a LayoutTransform also rotates the element's layout box, unlike a render
        /// transform.
        /// </summary>
        private static void SetMapDirectionMain(Image input, double angle)
        {
            var mapDirection = input;

            mapDirection.BeginInit();

            mapDirection.Source = AppResources.GetImage(DrawableType.LanIcon_Direction);
            mapDirection.LayoutTransform = new RotateTransform(angle);

            mapDirection.EndInit();
        }

        /// <summary>
        /// Visibility follows the text alone: null or an empty string collapses both the scale
        /// image and its label.
        /// </summary>
        protected void SetMapScale(DrawableType resID, string text)
        {
            bool visiblemap_scale = !string.IsNullOrEmpty(text);

            SetVisibleMapScale(visiblemap_scale);
            SetMapScale(text);
        }

        public override void SetMapScale(string text)
        {
            // Because the lambda is async, Invoke returns at the await and the label is written in
            // a later dispatcher pass after the one-millisecond delay; empty text leaves the
            // previous label unchanged.
            this.Dispatcher.Invoke(
                async () =>
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        await Task.Delay(1);
                        MapScale.Content = text;
                    }
                }
            );
        }

        public override void SetVisibleMapScale(bool visible)
        {
            var visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            MapImageScale.Visibility = visibility;
            MapScale.Visibility = visibility;
        }

        public override void OnCreate()
        {
            try
            {
                base.OnCreate();

                SetInvisibleVisionControls();
            }
            catch (System.Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Hides the video control and collapses column 0 of GridName, which is also stored as
        /// VideoGrid. The old width value is saved in ads first, and MinWidth is cleared because a
        /// nonzero minimum would keep the column from reaching zero width.
        /// </summary>
        private void SetInvisibleVisionControls()
        {
            VideoGrid = this.GridName;
            var index = 0;

            // visible -> no visible
            this.VideoControl.Visibility = Visibility.Hidden;
            ads = VideoGrid.ColumnDefinitions[index].Width.Value;
            VideoGrid.ColumnDefinitions[index].MinWidth = 0;
            VideoGrid.ColumnDefinitions[index].Width = new GridLength(0);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                SetListNumColumns(false);
            }
            catch (System.Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// With mode true, NumColumns applies to any layout; with false, only OnlyMenu and OnlyList
        /// layouts get it and others keep their panel. OnStart passes false.
        /// </summary>
        protected void SetListNumColumns(bool mode)
        {
            if (mode)
            {
                SetNumColumns(NumColumns);
                return;
            }

            var layoutType = _BaseView.LayoutType;
            switch (layoutType)
            {
                case LayoutType.OnlyMenu:
                case LayoutType.OnlyList:
                    SetNumColumns(NumColumns);
                    break;
            }
        }

        /// <summary>
        /// For a count of 3, items are laid out three per row in a UniformGrid; a count of 1
        /// assigns no panel, so ContentList keeps the one it has.
        /// </summary>
        private void SetNumColumns(int numColumns)
        {
            // ギャプがなくなってきたので、指定で良い。
            var fef = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.UniformGrid));
            fef.SetValue(System.Windows.Controls.Primitives.UniformGrid.ColumnsProperty, numColumns);
            if (numColumns != 1)
            {
                ContentList.ItemsPanel = new ItemsPanelTemplate(fef);
            }
        }

        /// <summary>
        /// The view models are bound to this fragment's controls before the base module runs.
        /// </summary>
        public override void OnInitializeVisionModule(bool doVisionCommand)
        {
            InitializeVisionView();

            base.OnInitializeVisionModule(doVisionCommand);
        }

        private void InitializeVisionView()
        {
            // If a DataContext is not the expected view-model type, the as-cast passes null on.
            var vm = VisionView.DataContext as ProjectSally.ViewModel.VisionViewModel;
            var toolVm = VisionToolsView.DataContext as ProjectSally.ViewModel.VisionToolsViewModel;
            var videoControl = VideoControl;

            InitializeVisionView(vm, toolVm, videoControl, GridName);
        }

        public override void OnSubscribeSensorEvent()
        {
            // No-op while VisionViewModel is null.
            VisionViewModel?.SubscribeSensorEvent();
        }

        public override void OnVisionMenuClick(object sender, System.EventArgs e)
        {
            VisionMenuClickModule();
        }

        protected override void OnVisionVisibleChanged(bool visible)
        {
            VisionVisibleChangedModule(visible);
        }
    }
}
