/*
 * A Grid with two columns that holds three children in z-order: the content host, a dismiss layer,
 * and the pane host. Content and Pane changes put the new elements into their Border hosts.
 * IsPaneOpen and every layout property feed into UpdateState, which recomputes the column widths,
 * pane width and placement, and whether the dismiss layer is shown. A click on the dismiss layer
 * raises PaneClosing and, unless cancelled, sets IsPaneOpen to false. That change, like any other
 * change to false, raises PaneClosed after the layout is updated.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SiteMeasure
{
    /// <summary>
    /// Two-part layout with a pane that slides beside or over the content (the hamburger menu).
    /// Inline modes give the pane its own column; overlay modes lay it over the content, where a
    /// click outside the open pane closes it.
    /// </summary>
    [ContentProperty("Content")]
    public class SplitView : Grid
    {
        /// <summary>
        /// Content and Pane share one callback, which reassigns the children of both hosts
        /// whichever one changed.
        /// </summary>
        public static readonly DependencyProperty ContentProperty
            = DependencyProperty.Register("Content", typeof(UIElement), typeof(SplitView),
                                          new FrameworkPropertyMetadata(null, OnPartPropertyChangedCallback));

        public static readonly DependencyProperty PaneProperty
            = DependencyProperty.Register("Pane", typeof(UIElement), typeof(SplitView),
                                          new FrameworkPropertyMetadata(null, OnPartPropertyChangedCallback));

        /// <summary>
        /// Two-way binding by default lets a click-outside close write false back to a bound
        /// source.
        /// </summary>
        public static readonly DependencyProperty IsPaneOpenProperty
            = DependencyProperty.Register("IsPaneOpen", typeof(bool), typeof(SplitView),
                                          new FrameworkPropertyMetadata(false,
                                                                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                        OnIsPaneOpenPropertyChangedCallback));

        public static readonly DependencyProperty DisplayModeProperty
            = DependencyProperty.Register("DisplayMode", typeof(SplitViewDisplayMode), typeof(SplitView),
                                          new FrameworkPropertyMetadata(SplitViewDisplayMode.Overlay, OnLayoutPropertyChangedCallback));

        public static readonly DependencyProperty PanePlacementProperty
            = DependencyProperty.Register("PanePlacement", typeof(SplitViewPanePlacement), typeof(SplitView),
                                          new FrameworkPropertyMetadata(SplitViewPanePlacement.Left, OnLayoutPropertyChangedCallback));

        /// <summary>
        /// The open width defaults to 320 and the compact width to 48, both in device-independent
        /// units.
        /// </summary>
        public static readonly DependencyProperty OpenPaneLengthProperty
            = DependencyProperty.Register("OpenPaneLength", typeof(double), typeof(SplitView),
                                          new FrameworkPropertyMetadata(320.0, OnLayoutPropertyChangedCallback));

        public static readonly DependencyProperty CompactPaneLengthProperty
            = DependencyProperty.Register("CompactPaneLength", typeof(double), typeof(SplitView),
                                          new FrameworkPropertyMetadata(48.0, OnLayoutPropertyChangedCallback));

        public static readonly DependencyProperty PaneBackgroundProperty
            = DependencyProperty.Register("PaneBackground", typeof(Brush), typeof(SplitView),
                                          new FrameworkPropertyMetadata(Brushes.White, OnLayoutPropertyChangedCallback));

        public static readonly DependencyProperty LightDismissOverlayModeProperty
            = DependencyProperty.Register("LightDismissOverlayMode", typeof(LightDismissOverlayMode), typeof(SplitView),
                                          new FrameworkPropertyMetadata(LightDismissOverlayMode.Auto, OnLayoutPropertyChangedCallback));

        /// <summary>
        /// Children order sets the z-order: the dismiss layer lies above the content, and the pane
        /// lies above the dismiss layer, so clicks on the pane reach the pane.
        /// </summary>
        private readonly Border _contentHost = new Border();
        private readonly Border _paneHost = new Border { ClipToBounds = true };
        /// <summary>
        /// A Transparent fill, unlike a null fill, is hit-testable, so the invisible layer still
        /// catches clicks.
        /// </summary>
        private readonly Rectangle _dismissLayer = new Rectangle { Fill = Brushes.Transparent, Visibility = Visibility.Collapsed };

        public SplitView()
        {
            ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinitions.Add(new ColumnDefinition());
            Children.Add(_contentHost);
            Children.Add(_dismissLayer);
            Children.Add(_paneHost);
            _dismissLayer.MouseLeftButtonDown += OnDismissLayerMouseLeftButtonDown;
            // Running UpdateState here applies the defaults (Overlay, Left, closed), so the pane
            // starts collapsed with a width of 0.
            UpdateState();
        }

        /// <summary>
        /// Raised before a click outside the pane closes it; setting Cancel keeps it open.
        /// </summary>
        public event EventHandler<SplitViewPaneClosingEventArgs> PaneClosing;

        /// <summary>
        /// Raised whenever IsPaneOpen becomes false, whether through a click outside the pane or
        /// through code or a binding.
        /// </summary>
        public event EventHandler PaneClosed;

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public UIElement Pane
        {
            get { return (UIElement)GetValue(PaneProperty); }
            set { SetValue(PaneProperty, value); }
        }

        public bool IsPaneOpen
        {
            get { return (bool)GetValue(IsPaneOpenProperty); }
            set { SetValue(IsPaneOpenProperty, value); }
        }

        public SplitViewDisplayMode DisplayMode
        {
            get { return (SplitViewDisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        public SplitViewPanePlacement PanePlacement
        {
            get { return (SplitViewPanePlacement)GetValue(PanePlacementProperty); }
            set { SetValue(PanePlacementProperty, value); }
        }

        public double OpenPaneLength
        {
            get { return (double)GetValue(OpenPaneLengthProperty); }
            set { SetValue(OpenPaneLengthProperty, value); }
        }

        public double CompactPaneLength
        {
            get { return (double)GetValue(CompactPaneLengthProperty); }
            set { SetValue(CompactPaneLengthProperty, value); }
        }

        public Brush PaneBackground
        {
            get { return (Brush)GetValue(PaneBackgroundProperty); }
            set { SetValue(PaneBackgroundProperty, value); }
        }

        public LightDismissOverlayMode LightDismissOverlayMode
        {
            get { return (LightDismissOverlayMode)GetValue(LightDismissOverlayModeProperty); }
            set { SetValue(LightDismissOverlayModeProperty, value); }
        }

        private static void OnPartPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitView splitView = d as SplitView;
            if (splitView != null)
            {
                splitView._contentHost.Child = splitView.Content;
                splitView._paneHost.Child = splitView.Pane;
            }
        }

        private static void OnIsPaneOpenPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitView splitView = d as SplitView;
            if (splitView != null)
            {
                splitView.UpdateState();
                // The layout is updated before PaneClosed, so handlers already see the closed
                // layout.
                if ((bool)e.NewValue == false)
                {
                    splitView.PaneClosed?.Invoke(splitView, EventArgs.Empty);
                }
            }
        }

        private static void OnLayoutPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SplitView)?.UpdateState();
        }

        private void OnDismissLayerMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var args = new SplitViewPaneClosingEventArgs();
            PaneClosing?.Invoke(this, args);
            // When a handler sets Cancel, IsPaneOpen is left untouched and neither the layout nor
            // PaneClosed changes.
            if (!args.Cancel)
            {
                IsPaneOpen = false;
            }
            // Marking the click handled stops it from routing on to the elements beneath.
            e.Handled = true;
        }

        /// <summary>
        /// Sets the pane width and the columns for the mode: a closed pane is hidden in the plain
        /// modes and keeps the compact width in the compact ones.
        /// </summary>
        private void UpdateState()
        {
            bool isCompact = DisplayMode == SplitViewDisplayMode.CompactInline || DisplayMode == SplitViewDisplayMode.CompactOverlay;
            bool isInline = DisplayMode == SplitViewDisplayMode.Inline || DisplayMode == SplitViewDisplayMode.CompactInline;
            double closedLength = isCompact ? CompactPaneLength : 0;
            // Example: in CompactOverlay mode a closed pane is 48 wide and an open one is 320.
            // Plain Overlay and Inline modes give 0 when the pane is closed.
            double paneLength = IsPaneOpen ? OpenPaneLength : closedLength;

            // With Right placement the pane takes column 1 and the content takes column 0.
            int paneColumn = (PanePlacement == SplitViewPanePlacement.Left) ? 0 : 1;
            int contentColumn = 1 - paneColumn;
            // Inline modes reserve the pane's width; overlay modes reserve only the closed width,
            // so the open pane covers part of the content.
            ColumnDefinitions[paneColumn].Width = new GridLength(isInline ? paneLength : closedLength);
            // The content column takes all the width the pane column leaves.
            ColumnDefinitions[contentColumn].Width = new GridLength(1, GridUnitType.Star);

            _paneHost.Width = paneLength;
            _paneHost.Background = PaneBackground;
            _paneHost.HorizontalAlignment = (paneColumn == 0) ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            // A pane length of 0 occurs only in a plain mode while closed, and then the pane is
            // collapsed.
            _paneHost.Visibility = (paneLength > 0) ? Visibility.Visible : Visibility.Collapsed;
            SetColumn(_paneHost, paneColumn);
            // In overlay modes the pane spans both columns and is aligned to its own edge.
            // Example: open CompactOverlay reserves 48 but draws 320 over the content.
            SetColumnSpan(_paneHost, isInline ? 1 : 2);
            SetColumn(_contentHost, contentColumn);
            SetColumnSpan(_contentHost, 1);

            // The dismiss layer appears only while an overlay mode is open. It covers both columns
            // and sits under the pane.
            bool isLightDismiss = IsPaneOpen && !isInline;
            SetColumn(_dismissLayer, 0);
            SetColumnSpan(_dismissLayer, 2);
            // Only the On setting uses the overlayColor brush; Auto and Off both leave the layer
            // transparent but still clickable.
            _dismissLayer.Fill = (LightDismissOverlayMode == LightDismissOverlayMode.On)
                ? ((Application.Current?.TryFindResource("overlayColor") as Brush) ?? Brushes.Transparent)
                : Brushes.Transparent;
            _dismissLayer.Visibility = isLightDismiss ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
