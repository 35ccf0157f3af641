/*
 * Implements a toggle button that opens a popup menu. Drawable becomes the button's icon, each
 * PopupMenuItem in MenuItems becomes a FlatButton in the popup, and clicking one runs that item's
 * command with Parameter. The buttons are rebuilt on every MenuItems change, which keeps
 * _tmpMenuItems (each button's Tag mapped to its command) in step with them. On opening, the popup
 * shows a transparent overlay through Device and picks one of four PlacementRectangle offsets from
 * the control's screen position, the menu border's size and the registry's menu drop alignment. An
 * item click or a popup close hides the overlay and unchecks the toggle button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SiteMeasure
{
    /// <summary>
    /// PopupMenuControl.xaml の相互作用ロジック
    /// </summary>
    public partial class PopupMenuControl : UserControl
    {
        /// <summary>
        /// Binds two-way by default, and its change callback rebuilds the toggle button's content
        /// from the new value.
        /// </summary>
        public static readonly DependencyProperty DrawableProperty =
            DependencyProperty.Register("Drawable",
                                         typeof(FrameworkElement),
                                         typeof(PopupMenuControl),
                                         new FrameworkPropertyMetadata(null,
                                                                       FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                       OnDrawablePropertyChangedCallback));

        /// <summary>
        /// Only assigning a new value triggers the rebuild in OnMenuItemsPropertyChangedCallback;
        /// adding to or removing from the same collection raises no callback.
        /// </summary>
        public static readonly DependencyProperty MenuItemsProperty
            = DependencyProperty.Register("MenuItems", typeof(IEnumerable<PopupMenuItem>), typeof(PopupMenuControl),
                                          new FrameworkPropertyMetadata(default(IEnumerable<PopupMenuItem>),
                                                                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                        OnMenuItemsPropertyChangedCallback));

        /// <summary>
        /// Passed unchanged to CanExecute and Execute of whichever item command is clicked.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter",
                                                                                                  typeof(object),
                                                                                                  typeof(PopupMenuControl));

        /// <summary>
        /// Keys are 32-digit hex GUID strings stored in each generated button's Tag, and values are
        /// the items' commands, so one command may appear under several keys.
        /// </summary>
        private Dictionary<string, ICommand> _tmpMenuItems = new Dictionary<string, ICommand>();

        public PopupMenuControl()
        {
            InitializeComponent();
        }

        public FrameworkElement Drawable
        {
            get { return (FrameworkElement)GetValue(DrawableProperty); }
            set { SetValue(DrawableProperty, value); }
        }

        public IList<PopupMenuItem> MenuItems
        {
            get { return (IList<PopupMenuItem>)GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }

        public object Parameter
        {
            get { return GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        /// <summary>
        /// Reads the current user's MenuDropAlignment registry string anew on every access, so each
        /// popup opening sees the current setting. An empty value yields 0 cast to the enum, and
        /// any exception, such as a missing key or non-numeric text, falls back to OpenToRight.
        /// </summary>
        public MenuDropAlignment MenuDropAlignment
        {
            get
            {
                try
                {
                    RegistryKey   key     = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows");
                    string        value   = (string)key.GetValue("MenuDropAlignment");
                    int           intData = 0;
                    if (!string.IsNullOrEmpty(value))
                    {
                        intData = int.Parse(value);
                    }

                    return (MenuDropAlignment)intData;
                }
                catch (Exception)
                {
                    //ignore...
                }

                return MenuDropAlignment.OpenToRight;
            }
        }

        private static void OnMenuItemsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupMenuControl popupMenuControl = d as PopupMenuControl;
            if (popupMenuControl != null)
            {
                popupMenuControl.InternalChangeMenuItems();
            }
        }

        private static void OnDrawablePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupMenuControl popupMenuControl = d as PopupMenuControl;
            if (popupMenuControl != null)
            {
                // The content is cleared first, so a null value or one that is not a
                // FrameworkElement leaves the button empty; otherwise the element is wrapped in a
                // Grid inside a Viewbox so it scales to the button.
                popupMenuControl.toggleButton.Content = null;
                FrameworkElement fe = e.NewValue as FrameworkElement;
                if (fe != null)
                {
                    Viewbox myViewbox = new Viewbox();
                    myViewbox.Child = new Grid();
                    ((Grid)myViewbox.Child).Children.Add(fe);
                    popupMenuControl.toggleButton.Content = myViewbox;
                }
            }
        }

        private void InternalChangeMenuItems()
        {
            // Handlers are removed from the old buttons before they are cleared, and the map is
            // cleared alongside them, so no removed button's key stays in _tmpMenuItems.
            foreach (UIElement uiElement in popupItems.Children)
            {
                FlatButton button = uiElement as FlatButton;
                if (button != null)
                {
                    button.Click -= new RoutedEventHandler(onClickCommandButton);
                }
            }

            popupItems.Children.Clear();
            _tmpMenuItems.Clear();

            // A null or empty list leaves the popup with no buttons and an empty map.
            if ((MenuItems == null) || (MenuItems.Any() == false))
            {
                return;
            }

            foreach (PopupMenuItem menu in MenuItems)
            {
                // A fresh GUID per item gives each button a unique key even when two items share a
                // caption.
                string button   = Guid.NewGuid().ToString("N");
                // FindResource throws if the key is missing from the application resources; a
                // resource found under that key that is not a Style becomes null here.
                Style  btnStyle = Application.Current.FindResource("PopupMenuItemButtonStyle") as Style;

                // FontSizeConverter turns 16pt into device-independent units, 16 × 96 / 72 ≈
                // 21.33. Focusable false keeps the buttons from taking keyboard focus.
                FlatButton flat = new FlatButton()
                {
                    Content    = menu.Caption,
                    FontFamily = new System.Windows.Media.FontFamily("Meiryo UI"),
                    FontSize   = (double)new FontSizeConverter().ConvertFromString("16pt"),
                    Margin     = new Thickness(15, 0, 15, 10),
                    Style      = btnStyle,
                    Focusable  = false,
                    Tag        = button
                };
                flat.Click += new RoutedEventHandler(onClickCommandButton);
                popupItems.Children.Add(flat);
                // Add throws on a duplicate key, which the per-item GUID avoids.
                _tmpMenuItems.Add(button, menu.Action);
            }
        }

        /// <summary>
        /// メニュー項目クリック時の処理
        /// </summary>
        private void onClickCommandButton(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                // The indexer throws if the Tag is not in the map; only buttons built by
                // InternalChangeMenuItems carry registered keys.
                ICommand command = _tmpMenuItems[(string)button.Tag];
                // A command whose CanExecute returns false is skipped, but the overlay is still
                // hidden and the toggle unchecked below.
                if (command.CanExecute(Parameter))
                {
                    command.Execute(Parameter);
                }
            }

            Device.HidePopupTransparentOverlay();
            toggleButton.IsChecked = false;
        }

        /// <summary>
        /// Popupオープン時の処理
        /// </summary>
        private void OnPopupOpened(object sender, EventArgs e)
        {
            // モーダルレス状態
            Device.ShowPopupTransparentOverlay(() =>
            {
                toggleButton.IsChecked = false;
            });

            // Example: control at screen x 500 and width 40 with a border 300 wide gives
            // isOverFirstRight = 540 − 300 = 240 > 0, true, so a border ending at the control's
            // right edge would start right of the screen's left side.
            Point topLeftDesktop     = PointToScreen(new Point(0, 0));
            Size  desktopSize        = new Size(SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            bool  isOverFirstRight   = (topLeftDesktop.X + ActualWidth) - border.ActualWidth > 0;
            bool  isOverFirstLeft    = topLeftDesktop.X + border.ActualWidth > desktopSize.Width;
            // True when the border fits below the control's top within the virtual screen height.
            // isOverSecondTop asks whether it fits above the control's bottom: bottom 150 with
            // height 200 gives −50, false.
            bool  isOverFirstTop     = topLeftDesktop.Y + border.ActualHeight < desktopSize.Height;
            double left2              = topLeftDesktop.X;
            double right2             = left2 + ActualWidth;
            double top                = topLeftDesktop.Y;
            double bottom             = top + ActualHeight;
            bool   isOverSecondRight = right2 - border.ActualWidth > 0;
            bool   isOverSecondLeft  = left2 + border.ActualWidth > desktopSize.Width;
            bool   isOverSecondTop   = bottom - border.ActualHeight > 0;

            // Checks run in this order and the first match wins, with the downward cases first;
            // when none match, PlacementRectangle keeps its previous value.
            if (isOverFirstRight && isOverFirstTop == true)
            {
                OpenPopupUpperRightToLowerLeft(popup);
            }
            else if (isOverFirstLeft && isOverFirstTop == true)
            {
                OpenPopupUpperLeftToLowerRight(popup);
            }
            else if (isOverSecondRight && isOverSecondTop == true)
            {
                OpenPopupLowerRightToUpperLeft(popup);
            }
            else if (isOverSecondLeft && isOverSecondTop == true)
            {
                OpenPopupLowerLeftToUpperRight(popup);
            }
        }

        /// <summary>
        /// Runs however the popup closed, so the overlay is hidden even when no item was clicked.
        /// </summary>
        private void OnPopupClosed(object sender, EventArgs e)
        {
            // モーダルレス解除
            Device.HidePopupTransparentOverlay();
            toggleButton.IsChecked = false;
        }

        /// <summary>
        /// Popup上右から下左へ開くとき
        /// </summary>
        /// <param name="popup">ポップアップMenuItem</param>
        private void OpenPopupUpperRightToLowerLeft(Popup popup)
        {
            // With OpenToLeft, x is −(border width − control width), for example −(300 − 40) =
            // −260; otherwise x is the control width. The y offset of 40 is fixed in all four
            // upper and lower-left variants that use it.
            popup.PlacementRectangle = this.MenuDropAlignment == MenuDropAlignment.OpenToLeft ? new Rect(-(border.ActualWidth - ActualWidth), 40, 0, 0) :
                                                                                                new Rect(ActualWidth, 40, 0, 0);
        }

        /// <summary>
        /// Popup上左から下右へ開くとき
        /// </summary>
        /// <param name="popup">ポップアップMenuItem</param>
        private void OpenPopupUpperLeftToLowerRight(Popup popup)
        {
            popup.PlacementRectangle = this.MenuDropAlignment == MenuDropAlignment.OpenToLeft ? new Rect(0, 40, 0, 0) :
                                                                                                new Rect(border.ActualWidth, 40, 0, 0);
        }

        /// <summary>
        /// Popup下右から上左へ開くとき
        /// </summary>
        /// <param name="popup">ポップアップMenuItem</param>
        private void OpenPopupLowerRightToUpperLeft(Popup popup)
        {
            // A y of −(border height − control height), for example −(200 − 40) = −160, puts the
            // rectangle 160 above the control's top, so a border 200 high starting there ends
            // level with the control's bottom.
            popup.PlacementRectangle = this.MenuDropAlignment == MenuDropAlignment.OpenToLeft ? new Rect(-(border.ActualWidth - ActualWidth), -(border.ActualHeight - ActualHeight), 0, 0) :
                                                                                                new Rect(ActualWidth, -(border.ActualHeight - ActualHeight), 0, 0);
        }

        /// <summary>
        /// Popup下左から上右へ開くとき
        /// </summary>
        /// <param name="popup">ポップアップMenuItem</param>
        public void OpenPopupLowerLeftToUpperRight(Popup popup)
        {
            popup.PlacementRectangle = this.MenuDropAlignment == MenuDropAlignment.OpenToLeft ? new Rect(0, -(border.ActualHeight - ActualHeight), 0, 0) :
                                                                                                new Rect(border.ActualWidth, -(border.ActualHeight - ActualHeight), 0, 0);
        }
    }
}
