/*
 * Two WPF helpers. ImageExtensions.OpenPopup builds a dropdown of menu rows under an image and
 * keeps each row's command in a static map, keyed by the image and then by a GUID stored in the
 * row's Tag. A click looks up the command, runs it if allowed, hides a screen-wide overlay and
 * closes the popup, and closing removes the image's entry. PasswordHelper adds attached properties
 * that copy PasswordBox.Password, which is not bindable, into a bindable Password value and an
 * optional SelectItemData.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SiteMeasure
{
    // 各ボタンのイベントハンドラの実行
    public static class ImageExtensions
    {
        /// <summary>
        /// An image keeps an entry from OpenPopup until its popup's Closed event, so OpenPopup must
        /// not be called again for an image whose popup is still open, since the Add below throws
        /// on a duplicate key.
        /// </summary>
        private static Dictionary<Image, Dictionary<string, System.Windows.Input.ICommand>>
            _tmpMenuItems = new Dictionary<Image, Dictionary<string, System.Windows.Input.ICommand>>();

        public static void OpenPopup(this Image image, IEnumerable<PopupMenuItem> menuItems, ObveDex.Mobile.Cad.CadControlImageView mapImageControl)
        {
            // ポップアップウインドウの基本形
            var popup = new Popup()
            {
                Placement = PlacementMode.Bottom,
                PlacementTarget = image,
                PopupAnimation = PopupAnimation.Fade,
                StaysOpen = false,
                MaxHeight = 400,
            };

            var border = new Border()
            {
                Background = Brushes.White,
                BorderBrush = Application.Current.Resources["overflowRippleColor"] as System.Windows.Media.Brush,
                BorderThickness = new Thickness(1.0),
            };

            var scrollViewer = new ScrollViewer()
            {
                Background = Brushes.White,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            };

            // For a WinImage with a map control, the popup is placed below the control's last
            // click point, taken relative to the image, instead of below the image's edge.
            if (image is WinImage && mapImageControl != null)
            {
                popup.PlacementRectangle = new Rect(mapImageControl.ClickPoint.X, (double)mapImageControl.ClickPoint.Y, 0, 0);
            }

            // ポップアップウインドウの中の項目
            var popupItems = new StackPanel();
            // The nesting is popup, then border, then scroll viewer, then stack panel. MaxHeight
            // 400 with the Auto scroll bar lets a long menu scroll.
            border.Child = scrollViewer;
            popup.Child = border;

            scrollViewer.Content = popupItems;

            // One handler is shared by every button. The sender's Tag selects the command, and the
            // popup closes even when the command cannot execute.
            RoutedEventHandler onButtonClick = delegate (object sender, RoutedEventArgs e)
            {
                if (sender is Button ct)
                {
                    var command = _tmpMenuItems[image][(string)ct.Tag];

                    if (command.CanExecute(null))
                    {
                        command.Execute(null);
                    }
                }
                Device.HidePopupTransparentOverlay();
                popup.IsOpen = false;
            };

            // onOpened is declared before it is assigned so that the delegate can unsubscribe
            // itself after the first Opened, which means focus is taken only once.
            System.EventHandler onOpened = null;
            onOpened = delegate (object sender, System.EventArgs e) { popup.Focus(); popup.Opened -= onOpened; };
            popup.Opened += onOpened;
            // On close, the rows are cleared and the image's entry is removed, which drops the
            // commands and lets the same image open a new popup.
            popup.Closed += delegate (object sender, System.EventArgs e)
            {
                foreach (UIElement item_ParentElement in popupItems.Children)
                {
                    if (item_ParentElement is FlatButton btn)
                    {
                        btn.Click -= onButtonClick;
                    }
                }

                popupItems.Children.Clear();
                _tmpMenuItems.Remove(image);
            };

            _tmpMenuItems.Add(image, new Dictionary<string, ICommand>());

            foreach (var menuItem in menuItems)
            {
                // Each item gets a new 32-digit GUID (format N has no hyphens), so keys stay
                // unique even when captions repeat.
                var key = System.Guid.NewGuid().ToString("N");

                // 16pt is converted by FontSizeConverter into device-independent pixels: 16 × 96 /
                // 72 ≈ 21.33.
                var btn = new FlatButton()
                {
                    Content = menuItem.Caption,
                    FontFamily = new FontFamily("Meiryo UI"),
                    FontSize = (double)new FontSizeConverter().ConvertFromString("16pt"),
                    Margin = new Thickness(0, 2, 15, 2),
                    Style = Application.Current.FindResource("PopupMenuItemButtonStyle") as Style,
                    Focusable = false,
                    Tag = key,
                };
                btn.Click += onButtonClick;

                // The icon carries the same key as its button, so a MouseUp on it runs the same
                // command.
                var ti = new Image()
                {
                    Width = 32,
                    Height = 32,
                    Focusable = false,
                    VerticalAlignment = VerticalAlignment.Center,
                    Tag = key
                };
                ti.MouseUp += delegate (object sender, MouseButtonEventArgs e)
                {
                    if(sender is Image ct)
                    {
                        var command = _tmpMenuItems[image][(string)ct.Tag];
                        if (command.CanExecute(null))
                        {
                            command.Execute(null);
                        }
                    }

                    Device.HidePopupTransparentOverlay();
                    popup.IsOpen = false;
                };                

                // With an icon, the row is two auto-sized columns, icon then button. Without one,
                // the button fills a single star column.
                if(menuItem.Image != null)
                {
                    ti.Source = menuItem.Image;
                    var parentItem = new Grid()
                    {
                        Margin = new Thickness(2)
                    };
                    parentItem.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(0, GridUnitType.Auto)
                    });
                    parentItem.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(0, GridUnitType.Auto)
                    });
                    Grid.SetColumn(ti, 0);
                    Grid.SetColumn(btn, 1);
                    parentItem.Children.Add(ti);
                    parentItem.Children.Add(btn);
                    popupItems.Children.Add(parentItem);
                }
                else
                {
                    var parentItem = new Grid()
                    {
                        Margin = new Thickness(2)
                    };
                    parentItem.ColumnDefinitions.Add(new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });
                    Grid.SetColumn(btn, 0);
                    parentItem.Children.Add(btn);
                    popupItems.Children.Add(parentItem);
                }
                

                _tmpMenuItems[image].Add(key, menuItem.Action);
            }

            
            // 画面全体を半透明１の絶対座標オーバーレイWindow で覆うことで、ウインドウの外部がクリックされたら閉じる処理
            Device.ShowPopupTransparentOverlay(() => { popup.IsOpen = false; });

            // The popup opens only after every row and its key are registered, so a click can
            // never look up a missing key.
            popup.IsOpen = true;            
        }
    }

    /// <summary>
    /// A user edit reaches Password only while Attach is true, because setting Attach subscribes to
    /// PasswordChanged. The private IsUpdating flag stops that edit from being written back into
    /// the box.
    /// </summary>
    public static class PasswordHelper
    {
        /// <summary>
        /// Defaults to an empty string. A change coming from a binding is pushed into the box by
        /// OnPasswordPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordHelper),
                new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        public static readonly DependencyProperty SelectItemDataProperty =
            DependencyProperty.RegisterAttached("SelectItemData", typeof(SelectItemData), typeof(PasswordHelper),
                new FrameworkPropertyMetadata(null, OnSelectItemDataPropertyChanged));

        /// <summary>
        /// OnAttach adds or removes the PasswordChanged handler as the value switches between false
        /// and true.
        /// </summary>
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordHelper),
                new PropertyMetadata(false, OnAttach));

        /// <summary>
        /// Set only while OnPasswordChanged runs. It tells OnPasswordPropertyChanged that the new
        /// value came from the box itself.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordHelper));

        public static string GetPassword(DependencyObject dp)
        {
            return dp.GetValue(PasswordProperty) as string;
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        public static SelectItemData GetSelectItemData(DependencyObject dp)
        {
            return dp.GetValue(SelectItemDataProperty) as SelectItemData;
        }

        public static void SetSelectItemData(DependencyObject dp, SelectItemData value)
        {
            dp.SetValue(SelectItemDataProperty, value);
        }

        public static bool GetAttach(DependencyObject dp)
        {
            return (bool)dp.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }

        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        private static void OnPasswordPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            if (passwordBox != null)
            {
                // The handler is detached while Password is assigned, because that assignment
                // raises PasswordChanged and would re-enter OnPasswordChanged. The -=/+= pair also
                // leaves exactly one subscription, even if Attach was never set.
                passwordBox.PasswordChanged -= OnPasswordChanged;

                // Skipped during a user edit, because the box already holds that text.
                if (!GetIsUpdating(passwordBox))
                {
                    passwordBox.Password = (string)e.NewValue;
                }
                passwordBox.PasswordChanged += OnPasswordChanged;
            }
        }

        private static void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            if (passwordBox != null)
            {
                // The flag brackets the update so that the callback raised by SetPassword leaves
                // the box alone. It is cleared afterwards so later binding changes go through.
                SetIsUpdating(passwordBox, true);
                PasswordHelper.SetPassword(passwordBox, passwordBox.Password);

                var selectItem = PasswordHelper.GetSelectItemData(passwordBox);
                if (selectItem != null)
                {
                    // Text and Data both receive the plain password, and the same object is then
                    // set back on the attached property.
                    selectItem.Text = passwordBox.Password;
                    selectItem.Data = passwordBox.Password;
                    PasswordHelper.SetSelectItemData(passwordBox, selectItem);
                }

                SetIsUpdating(passwordBox, false);
            }
        }

        private static void OnSelectItemDataPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is PasswordBox passwordBox)
            {
                SelectItemData selectItem = e.NewValue as SelectItemData;
                PasswordHelper.SetSelectItemData(passwordBox, selectItem);
            }
        }

        /// <summary>
        /// Old and new values are checked separately, so a change from true to false only
        /// unsubscribes and a change from false to true only subscribes.
        /// </summary>
        private static void OnAttach(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            if (passwordBox != null)
            {
                if ((bool)(e.OldValue))
                {
                    passwordBox.PasswordChanged -= OnPasswordChanged;
                }

                if ((bool)(e.NewValue))
                {
                    passwordBox.PasswordChanged += OnPasswordChanged;
                }
            }
        }
    }
}
