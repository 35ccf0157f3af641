/*
 * A full-screen WPF window doubles as a static navigation and status hub. Activities form a stack,
 * each with a fragment stack keyed by its Guid; start, finish and back calls run under a semaphore
 * on the dispatcher, fade the new view into the lower grid row and drop the old one after the
 * fade. Action-bar status icons are redrawn from TSControl events, wired on assignment by
 * data-recorder mode. Alert, confirm, toast, text-input and progress overlays cover the window,
 * and dialogs are awaited by polling a flag. Static members reach the window through Context, so
 * the constructor must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MelteRex.Droid;
using ObveDex.Mobile;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally;
using ProjectSally.Ssi;
using SystemFont = System.Windows.SystemFonts;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace SiteMeasure
{
    /// <summary>
    /// Most behaviour is exposed as static members that work on the instance stored in Context, so
    /// callers use Device.StartActivity, Device.ShowAlertDialog and so on without holding a
    /// reference to the window.
    /// </summary>
    public class Device : Window, IDisposable
    {
        /// <summary>
        /// Set to true only by ExitApplication. While it is false the Closing handler cancels every
        /// close request, so the window can be shut only through that method.
        /// </summary>
        private static bool _callExitFromOverflow = false;
        /// <summary>
        /// Non-null only while the invisible click-catching overlay is in _window.
        /// ShowPopupTransparentOverlay returns early when it is set, so at most one such overlay is
        /// added at a time.
        /// </summary>
        private static Grid _popupTransparentOverlay;
        /// <summary>
        /// Fragment whose overflow menu was last loaded by ShowPopupTransparentOverlay;
        /// HidePopupTransparentOverlay tells it the menu closed through OnHideOptionMenu.
        /// </summary>
        private static WpfFragment _currentFragment;

        /// <summary>
        /// Root layout: row 0 holds the action bar and row 1 the display field. Dialog, progress
        /// and popup overlays are added here with a row span of 2, so they cover both rows.
        /// </summary>
        private Grid _window = new Grid();
        private Grid _actionBar = new Grid()
        {
            Background = Application.Current.FindResource("actionBarColor") as Brush
        };
        /// <summary>
        /// Overflow menu button. Its MenuItems are replaced on every navigation step with the menus
        /// of whatever view is being shown.
        /// </summary>
        private readonly PopupMenuControl _overflow = new PopupMenuControl()
        {
            Width = 72,
            Height = 36,
            Margin = new Thickness(5),
            Drawable = Application.Current.FindResource("ic_more") as System.Windows.Controls.Canvas
        };
        /// <summary>
        /// Starts collapsed in ConstructActionBar; only IsVisibleHambergerMenu shows it again.
        /// </summary>
        private readonly Image _hamburger = new Image
        {
            Width = 54,
            Height = 36,
            Stretch = Stretch.Fill,
            Source = AppResources.GetImage(DrawableType.ic_tool_menu)
        };
        /// <summary>
        /// _laser and _laserGreen start with the same image. OnLaserPointerIconChanged decides
        /// which of the two becomes visible from the instrument information.
        /// </summary>
        private readonly Image _laser = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.x001_lc_laser_on)
        };
        private readonly Image _laserGreen = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.x001_lc_laser_on)
        };
        private readonly Image _prism = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.lb_prism)
        };
        private readonly Image _autoLock = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.x001_lc_autolock_off)
        };
        /// <summary>
        /// _trackLight and _lumiguide share a starting image; the first is driven in normal mode
        /// and the second only in data-recorder mode.
        /// </summary>
        private readonly Image _trackLight = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.x004_lc_trackinglight_voff)
        };
        private readonly Image _lumiguide = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.x004_lc_trackinglight_voff)
        };
        private readonly Image _tilt = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.x001_lc_tilt_incorrect_detectable)
        };
        private readonly Image _battery = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.x001_lc_battery_empty)
        };
        /// <summary>
        /// Its larger left margin separates it from the icons before it. StatusBarIcon and the
        /// Bluetooth handler swap its image between two drawables.
        /// </summary>
        private readonly Image _brimeto = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(20, 5, 5, 5),
            Source = AppResources.GetImage(DrawableType.CreateDatfileButton_Text_BluetoothDevice)
        };
        private readonly Image _vision = new Image
        {
            Width = 36,
            Height = 36,
            Margin = new Thickness(5),
            Source = AppResources.GetImage(DrawableType.x007_change_appearance)
        };
        /// <summary>
        /// FontSizeConverter turns "14pt" into device-independent pixels, 14 × 96 / 72 ≈ 18.67,
        /// because FontSize takes pixels rather than points.
        /// </summary>
        private Label _title = new Label()
        {
            FontFamily = new FontFamily("Meiryo UI"),
            FontSize = (double) new FontSizeConverter().ConvertFrom("14pt"),
            FontWeight = FontWeights.SemiBold,
            Margin = new Thickness(5, 0, 10, 0),
            HorizontalContentAlignment = HorizontalAlignment.Left,
            VerticalContentAlignment = VerticalAlignment.Center
        };
        /// <summary>
        /// Host for activity and fragment views. It normally holds one child and briefly two during
        /// a transition, with the outgoing view at index 0 until the fade-in callback removes it.
        /// </summary>
        private Grid _displayField = new Grid();

        public Device()
        {
            // Closing is cancelled and the window is put back to Normal unless ExitApplication set
            // the flag. Once a close is allowed, the handler detaches itself.
            void OnClosingDevice(object sender, CancelEventArgs e)
            {
                if (!_callExitFromOverflow)
                {
                    e.Cancel = true;
                    WindowState = WindowState.Normal;
                    return;
                }
                Closing -= OnClosingDevice;
            }

            // The window is sized to the work area, which is the screen minus the taskbar, and
            // CanMinimize leaves minimise as the only resize option.
            Width = SystemParameters.WorkArea.Width;
            Height = SystemParameters.WorkArea.Height;
            Closing += OnClosingDevice;
            ResizeMode = ResizeMode.CanMinimize;

            // ConstructWindow must run first because it builds the rows of _window that
            // ConstructActionBar places the action bar into.
            ConstructWindow();
            ConstructActionBar();

            // Context must be assigned before StartActivity, because the navigation code reaches
            // the display field and dispatcher only through it.
            Context = this;
            WindowStyle = WindowStyle.None;

            StateChanged += OnStateChanged;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Wait blocks the UI thread. It can return here because the semaphore is free and
            // Dispatcher.Invoke runs the work inline on its own thread. The fade-in and title
            // update still finish later, through the storyboard callback.
            StartActivity(new StartActivity(), null).Wait();
        }

        /// <summary>
        /// The finalizer reaches Dispose(false), which does nothing, since the only cleanup sits in
        /// the disposing branch.
        /// </summary>
        ~Device()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the StateChanged subscription is undone here. Closing, the action-bar handlers and
        /// the TSControl event handlers are left attached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                StateChanged -= OnStateChanged;
            }
        }


        /// <summary>
        /// Holds the last Device constructed. Apart from the IsVisibleHambergerMenu null check, the
        /// static members dereference it directly, so using them before construction throws
        /// NullReferenceException.
        /// </summary>
        private static Device Context { get; set; }

        public static bool GetIsActivate()
        {
            return Context.IsActive;
        }

        private static TSControl m_TSControl;
        /// <summary>
        /// Assigning a TSControl swaps event subscriptions: handlers are detached from the old
        /// instance, then attached to the new one. Assigning the same instance again therefore does
        /// not double the handlers, and assigning null only detaches.
        /// </summary>
        public static TSControl TSControl
        {
            get { return m_TSControl; }
            set
            {
                // Inside this block TSControl and m_TSControl are still the old instance, because
                // the field is reassigned only afterwards. The old instance's current
                // IsDataRecorderMode decides which handler set is removed.
                if (m_TSControl != null)
                {
                    if (TSControl.IsDataRecorderMode)
                    {
                        TSControl.ConnectionChanged -= tsControl_ConnectionChanged;
                        TSControl.BluetoothConnectionChanged -= tsControl_BTConnectionChanged;
                        TSControl.LumiguideChanged -= tsControl_LumiguideChanged;
                        TSControl.LaserPointerChanged -= tsControl_LaserPointerChanged;
                        // In data-recorder mode, MsrConditionChanged is routed to the same handler
                        // that normal mode uses for TargetTypeChanged.
                        TSControl.MsrConditionChanged -= tsControl_TagetTypeChanged;
                    }
                    else
                    {
                        m_TSControl.BatteryChanged -= tsControl_BatteryChanged;
                        m_TSControl.AutolockStateChanged -= tsControl_AutolockStateChanged;
                        m_TSControl.BatteryLevelWaning -= tsControl_BatteryLevelWaning;
                        TSControl.ConnectionChanged -= tsControl_ConnectionChanged;
                        TSControl.TracklightChanged -= tsControl_TrackLightChanged;
                        TSControl.TargetTypeChanged -= tsControl_TagetTypeChanged;
                    }
                    // These four subscriptions are made in both modes.
                    m_TSControl.CorrConditionChanged -= tsControl_CorrConditionChanged;
                    m_TSControl.LaserPointerChanged -= tsControl_LaserPointerChanged;
                    m_TSControl.PrismLockedStateChanged -= tsControl_PrismLockedStateChanged;
                    m_TSControl.HardButtonClicked -= tsControl_HardButtonClicked;
                }

                m_TSControl = value;

                if (m_TSControl != null)
                {
                    if (TSControl.IsDataRecorderMode)
                    {
                        TSControl.ConnectionChanged += tsControl_ConnectionChanged;
                        TSControl.BluetoothConnectionChanged += tsControl_BTConnectionChanged;
                        TSControl.LumiguideChanged += tsControl_LumiguideChanged;
                        TSControl.LaserPointerChanged += tsControl_LaserPointerChanged;
                        TSControl.MsrConditionChanged += tsControl_TagetTypeChanged;
                    }
                    else
                    {
                        m_TSControl.BatteryChanged += tsControl_BatteryChanged;
                        m_TSControl.AutolockStateChanged += tsControl_AutolockStateChanged;
                        m_TSControl.BatteryLevelWaning += tsControl_BatteryLevelWaning;
                        TSControl.ConnectionChanged += tsControl_ConnectionChanged;
                        TSControl.TracklightChanged += tsControl_TrackLightChanged;
                        TSControl.TargetTypeChanged += tsControl_TagetTypeChanged;
                    }
                    m_TSControl.CorrConditionChanged += tsControl_CorrConditionChanged;
                    m_TSControl.LaserPointerChanged += tsControl_LaserPointerChanged;
                    m_TSControl.PrismLockedStateChanged += tsControl_PrismLockedStateChanged;
                    m_TSControl.HardButtonClicked += tsControl_HardButtonClicked;
                }
            }
        }
        /// <summary>
        /// The getter casts the label content to String, so it throws if something other than a
        /// string or null was put there. The setter writes the label directly.
        /// </summary>
        public static string TitleName
        {
            get
            {
                return (String)Context._title.Content;
            }
            set => Context._title.Content = value;
        }
        /// <summary>
        /// Static hooks for action-bar clicks. The private handlers further down forward each click
        /// to the matching hook, and an unset hook makes the click a no-op.
        /// </summary>
        public static EventHandler OnTitleClick { get; set; }
        public static EventHandler OnHambergerMenuClick { get; set; }
        public static EventHandler OnBrimetoMenuClick { get; set; }
        public static EventHandler OnLaserMenuClick { get; set; }
        public static EventHandler OnLaserGreenMenuClick { get; set; }
        public static EventHandler OnPrismMenuClick { get; set; }
        public static EventHandler OnTrackLightMenuClick { get; set; }
        public static EventHandler OnLumiguideMenuClick { get; set; }
        public static EventHandler OnAutoLockMenuClick { get; set; }
        public static EventHandler OnTiltMenuClick { get; set; }
        public static EventHandler OnVisionMenuClick { get; set; }
        public static EventHandler OnStatusBarIconVisibleChanged { get; set; }
        /// <summary>
        /// Write-only setter that does nothing when no window exists. Collapsing the image alone
        /// would still leave column 0's 2* star share empty, so hiding also switches that column to
        /// Auto, which gives it zero width. Showing the image again leaves the column at Auto.
        /// </summary>
        public static bool IsVisibleHambergerMenu
        {
            set
            {
                if (Context == null) return;
                if (value)
                {
                    Context._hamburger.Visibility = Visibility.Visible;
                }
                else
                {
                    Context._hamburger.Visibility = Visibility.Collapsed;
                    var index = Grid.GetColumn(Context._hamburger);
                    var panel = Context._hamburger.Parent as Grid;
                    if (panel != null)
                        panel.ColumnDefinitions[index].Width = new GridLength(0, GridUnitType.Auto);
                }
            }
        }
        public static bool IsSetActionBarColor
        {
            set
            {
                // true restores the normal actionBarColor resource; false paints the bar with
                // rippleColor.
                Context._actionBar.Background = (value) ? Application.Current.FindResource("actionBarColor") as Brush
                                                        : Application.Current.FindResource("rippleColor") as Brush;
            }
        }

        public static bool IsEnablePrismLockedSound { get; set; } = false;

        /// <summary>
        /// Time of the previous prism-lock sound check in PrismLockedSound. MinValue makes the
        /// first gap very large, so the first check is never suppressed.
        /// </summary>
        static DateTime _DateTime = DateTime.MinValue;
        public static bool IsEnablePrismLockedEvent { get; set; } = true;
        /// <summary>
        /// Starts as Vertical and is changed only by the tilt moving and stabled handlers.
        /// OnTiltStatusIconChanged reads it to choose the tilt icon.
        /// </summary>
        private static TSControl.AngleStatus TiltStatus { get; set; } = TSControl.AngleStatus.Vertical;


        /// <summary>
        /// Used as a stack: the last entry is the top, visible activity.
        /// </summary>
        private static readonly List<WpfActivity> Activities = new List<WpfActivity>();
        /// <summary>
        /// Fragment stacks keyed by the owning activity's Guid, with the top fragment last.
        /// Navigation removes a key once its list empties, so the lookups that call Last() on a
        /// present key rely on the list being non-empty.
        /// </summary>
        private static readonly Dictionary<string, List<WpfFragment>> Fragments = new Dictionary<string, List<WpfFragment>>();
        /// <summary>
        /// Open dialog overlays, added when a dialog is shown and removed after its hide fade.
        /// </summary>
        private static readonly List<FrameworkElement> Dialogs = new List<FrameworkElement>();
        /// <summary>
        /// Progress overlays as a stack, so EndProgress always closes the most recently shown one.
        /// </summary>
        private static readonly Stack<FrameworkElement> Progresses = new Stack<FrameworkElement>();
        /// <summary>
        /// A count of 1 lets only one navigation step change Activities, Fragments and the display
        /// field at a time.
        /// </summary>
        private static readonly SemaphoreSlim _navigationSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Content panel of the latest ShowProgressScan overlay; each call overwrites it, and
        /// UpdateProgressScan edits it by child index.
        /// </summary>
        private static StackPanel _backgroundScan = null;//scaning dialog


        #region Initialization

        private void ConstructWindow()
        {
            // Row 0 sizes to the action bar's content and row 1 takes all remaining height.
            _window.RowDefinitions.Add(new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)});
            _window.RowDefinitions.Add(new RowDefinition{Height = new GridLength(1, GridUnitType.Star)});
            Grid.SetRow(_displayField, 1);
            _window.Children.Add(_displayField);
            this.Content = _window;
        }

        /// <summary>
        /// The bar has two star columns, hamburger 2* and title 15*, so the title gets 15/17 of the
        /// free width, followed by 12 Auto columns. Thirteen elements go into columns 0 to 12 in
        /// order, leaving the last Auto column empty.
        /// </summary>
        private void ConstructActionBar()
        {
            Grid.SetRow(_actionBar, 0);
            _window.Children.Add(_actionBar);
            _actionBar.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(2, GridUnitType.Star)});
            _actionBar.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(15, GridUnitType.Star)});
            for (int i = 0; i < 12; i++)
            {
                _actionBar.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)});
            }

            var columnNo = 0;

            Grid.SetColumn(_hamburger, columnNo);
            _actionBar.Children.Add(_hamburger);
            _hamburger.Visibility = Visibility.Collapsed;
            _hamburger.MouseUp += HambergerMenuClick;
            columnNo++;

            Grid.SetColumn(_title, columnNo);
            _actionBar.Children.Add(_title);
            _title.MouseDown += TitleClick;
            columnNo++;

            Grid.SetColumn(_laser, columnNo);
            _actionBar.Children.Add(_laser);
            // Status icons start Hidden rather than Collapsed, so their Auto columns keep their
            // width and the icons to the right do not shift when one appears.
            _laser.Visibility = Visibility.Hidden;
            _laser.MouseUp += LaserMenuClick;
            columnNo++;

            Grid.SetColumn(_laserGreen, columnNo);
            _actionBar.Children.Add(_laserGreen);
            _laserGreen.Visibility = Visibility.Hidden;
            _laserGreen.MouseUp += LaserGreenMenuClick;
            columnNo++;

            Grid.SetColumn(_trackLight, columnNo);
            _actionBar.Children.Add(_trackLight);
            _trackLight.Visibility = Visibility.Hidden;
            _trackLight.MouseUp += TrackLightMenuClick;
            columnNo++;

            Grid.SetColumn(_lumiguide, columnNo);
            _actionBar.Children.Add(_lumiguide);
            _lumiguide.Visibility = Visibility.Hidden;
            _lumiguide.MouseUp += LumiguideMenuClick;
            columnNo++;

            Grid.SetColumn(_prism, columnNo);
            _actionBar.Children.Add(_prism);
            _prism.Visibility = Visibility.Hidden;
            _prism.MouseUp += PrismMenuClick;
            columnNo++;

            Grid.SetColumn(_autoLock, columnNo);
            _actionBar.Children.Add(_autoLock);
            _autoLock.Visibility = Visibility.Hidden;
            _autoLock.MouseUp += AutoLockMenuClick;
            columnNo++;

            Grid.SetColumn(_tilt, columnNo);
            _actionBar.Children.Add(_tilt);
            _tilt.Visibility = Visibility.Hidden;
            _tilt.MouseUp += TiltMenuClick;
            columnNo++;

            // The battery icon only shows state and gets no click handler.
            Grid.SetColumn(_battery, columnNo);
            _actionBar.Children.Add(_battery);
            _battery.Visibility = Visibility.Hidden;
            columnNo++;

            Grid.SetColumn(_vision, columnNo);
            _actionBar.Children.Add(_vision);
            _vision.Visibility = Visibility.Hidden;
            _vision.MouseUp += VisionMenuClick;
            columnNo++;

            Grid.SetColumn(_brimeto, columnNo);
            _actionBar.Children.Add(_brimeto);
            _brimeto.Visibility = Visibility.Hidden;
            _brimeto.MouseUp += BrimetoMenuClick;
            columnNo++;

            Grid.SetColumn(_overflow, columnNo);
            _actionBar.Children.Add(_overflow);
        }

        #endregion

        #region Activities/Fragments
        /// <summary>
        /// Close application
        /// </summary>
        /// <returns>null</returns>
        public static async Task ExitApplication()
        {
            // The flag is set before finishing activities and closing, so Close passes the Closing
            // handler instead of being cancelled.
            if (await ShowConfirmDialog("Do you wait to exit Application?"))
            {
                _callExitFromOverflow = true;
                // Each pass finishes the current top activity, which FinishActivity removes from
                // the list, so the loop tears the stack down from top to bottom until it is empty.
                while (Activities.Any())
                {
                    await FinishActivity(Activities.Last());
                }
                Context.Close();
            }
        }

        /// <summary>
        /// Runs one navigation step on the dispatcher while holding the navigation semaphore. The
        /// release is in a finally block, so an exception inside Invoke does not leave the
        /// semaphore held.
        /// </summary>
        private static async Task RunNavigation(Action work)
        {
            await _navigationSemaphore.WaitAsync();
            try
            {
                // Dispatcher.Invoke blocks until work returns. Work started inside it, such as the
                // storyboard fade and its completion callback, finishes after the semaphore is
                // released.
                Context.Dispatcher.Invoke(work);
            }
            finally
            {
                _navigationSemaphore.Release();
            }
        }

        /// <summary>
        /// Pushes an activity and shows it. The previous top fragment and activity are paused
        /// first, the new activity is started, added invisibly and resumed, and only then are the
        /// old ones stopped. Returns false only for a null activity.
        /// </summary>
        public static async Task<bool> StartActivity(WpfActivity activity, IParcelable attribute = null)
        {
            if (activity == null) return false;

            await RunNavigation(() =>
            {
                var topActivity = Activities.LastOrDefault();
                WpfFragment topFragment = null;
                if (topActivity != null && Fragments.ContainsKey(topActivity.Guid))
                {
                    // Last() assumes a present key has a non-empty list, which holds because the
                    // navigation code removes a key once its list is empty.
                    topFragment = Fragments[topActivity.Guid].Last();
                }
                Activities.Add(activity);
                if (topFragment != null)
                {
                    topFragment.OnPause();
                }
                if (topActivity != null)
                {
                    topActivity.OnPause();
                }
                activity.Attribute = attribute;
                activity.OnStart();
                // Opacity is set to 0 before the view is added, so it does not flash fully visible
                // before the fade-in starts.
                activity.Opacity = 0;
                Context._displayField.Children.Add(activity);
                Context._overflow.MenuItems = activity.OverflowMenus;
                activity.OnResume();
                if (topFragment != null)
                {
                    topFragment.OnStop();
                }
                if (topActivity != null)
                {
                    topActivity.OnStop();
                }
                // The title is set and the outgoing view at index 0 is removed only when the fade
                // completes. Until then both views sit in the display field, with the new one on
                // top.
                BeginShowAnimation(activity, () =>
                {
                    Context._title.Content = activity.Title ?? string.Empty;
                    if (Context._displayField.Children.Count > 1)
                    {
                        Context._displayField.Children.RemoveAt(0);
                    }
                });
            });
            return true;
        }

        /// <summary>
        /// Pushes a fragment onto the top activity's stack and shows it over the current view. It
        /// requires a top activity, because topActivity.Guid is dereferenced without a null check.
        /// </summary>
        public static async Task<bool> StartFragment(WpfFragment fragment, IParcelable attribute = null)
        {
            if (fragment == null) return false;

            await RunNavigation(() =>
            {
                var topActivity = Activities.LastOrDefault();
                fragment.Parent = topActivity;
                WpfFragment topFragment = null;
                if (Fragments.ContainsKey(topActivity.Guid) && Fragments[topActivity.Guid].Any())
                {
                    topFragment = Fragments[topActivity.Guid].Last();
                }
                // The list is created on first use for this activity; FinishFragment and
                // BackToFragmentCore remove it again when it empties.
                if (!Fragments.ContainsKey(topActivity.Guid))
                {
                    Fragments.Add(topActivity.Guid, new List<WpfFragment>());
                }
                Fragments[topActivity.Guid].Add(fragment);
                if (topFragment != null)
                {
                    topFragment.OnPause();
                }
                fragment.Attribute = attribute;
                fragment.OnStart();
                fragment.Opacity = 0;
                Context._displayField.Children.Add(fragment);
                Context._overflow.MenuItems = fragment.OverflowMenus;
                // A fragment with an empty menu hides the overflow button. The button is made
                // visible again only in the finally blocks of FinishFragment and
                // BackToFragmentCore. A null menu list leaves the visibility as it was.
                if (Context._overflow.MenuItems != null && Context._overflow.MenuItems.Count() == 0)
                {
                    Context._overflow.Visibility = Visibility.Hidden;
                }
                fragment.OnResume();
                fragment.OnResumed();
                if (topFragment != null)
                {
                    topFragment.OnStop();
                }
                BeginShowAnimation(fragment, () =>
                {
                    // An empty or null fragment title keeps the previous title instead of clearing
                    // it.
                    if (!string.IsNullOrEmpty(fragment.Title))
                    {
                        Context._title.Content = fragment.Title;
                    }
                    if (Context._displayField.Children.Count > 1)
                    {
                        Context._displayField.Children.RemoveAt(0);
                    }
                });
            });
            return true;
        }

        /// <summary>
        /// Removes an activity from anywhere in the stack and tears it down along with its
        /// fragments. A new screen is shown only when the removed activity was the top one;
        /// finishing a lower activity does not change the display. Returns false when the activity
        /// is null or not in the stack.
        /// </summary>
        public static async Task<bool> FinishActivity(WpfActivity activity, IParcelable attribute = null)
        {
            if (activity == null || !Activities.Any() || !Activities.Any(x => x.Guid == activity.Guid))
            {
                return false;
            }

            await RunNavigation(() =>
            {
                // This is evaluated before the removal, because afterwards the list's last entry
                // is a different activity.
                var isLastActivity = Activities.LastOrDefault().Guid == activity.Guid;
                Activities.Remove(activity);
                PauseFragments(activity);
                activity.OnPause();
                try
                {
                    if (Activities.Any() && isLastActivity)
                    {
                        var topActivity = Activities.Last();
                        IDroidWindow displayContent = topActivity;
                        // The view restored is the top fragment of the newly exposed activity, if
                        // it has one, and otherwise the activity itself. A restored fragment gets
                        // OnStart and OnResume, while the activity gets only OnResume.
                        if (Fragments.ContainsKey(topActivity.Guid) && Fragments[topActivity.Guid].Any())
                        {
                            displayContent = Fragments[topActivity.Guid].Last();
                        }
                        displayContent.Attribute = attribute;
                        if (topActivity.Guid != displayContent.Guid)
                        {
                            (displayContent as WpfFragment)?.OnStart();
                        }
                        (displayContent as FrameworkElement).Opacity = 0;
                        Context._displayField.Children.Add(displayContent as FrameworkElement);
                        Context._overflow.MenuItems = displayContent.OverflowMenus;
                        topActivity.OnResume();
                        if (topActivity.Guid != displayContent.Guid)
                        {
                            (displayContent as WpfFragment)?.OnResume();
                        }
                        BeginShowAnimation(displayContent as FrameworkElement, () =>
                        {
                            if (topActivity.Guid != displayContent.Guid)
                            {
                                // A restored fragment's title falls back to its activity's title,
                                // then to an empty string.
                                Context._title.Content = displayContent.Title ?? topActivity.Title ?? string.Empty;
                            }
                            else
                            {
                                Context._title.Content = topActivity.Title ?? string.Empty;
                            }
                            if (Context._displayField.Children.Count > 1)
                            {
                                Context._displayField.Children.RemoveAt(0);
                            }
                        });
                    }
                }
                finally
                {
                    // The teardown sits in finally, so the stop, destroy and fragment-list cleanup
                    // run even if showing the next screen throws. Fragments are handled before
                    // their activity at each stage.
                    StopFragments(activity);
                    activity.OnStop();
                    DestroyFragments(activity);
                    activity.OnDestroyA();
                    if (Fragments.ContainsKey(activity.Guid))
                    {
                        Fragments.Remove(activity.Guid);
                    }
                }

                // With no activity left, the title is cleared and every view is removed at once
                // rather than after a fade.
                if (!Activities.Any())
                {
                    Context._title.Content = string.Empty;
                    Context._displayField.Children.Clear();
                }
            });
            return true;
        }


        /// <summary>
        /// Always returns the top activity, or null. ret is true only when the fragment is the
        /// first entry of that activity's fragment list, meaning the earliest pushed, not the most
        /// recent one.
        /// </summary>
        public static WpfActivity IsTopFragment(WpfFragment fragment, out bool ret)
        {
            var topActivity = Activities.LastOrDefault();
            if (fragment == null
                || topActivity == null
                || !Fragments.ContainsKey(topActivity.Guid)
                || !Fragments[topActivity.Guid].Any(x => x.Guid == fragment.Guid))
            {
                ret = false;
                return topActivity;
            }
            var topFragment = Fragments[topActivity.Guid].First();
            ret = topFragment.Guid == fragment.Guid;
            return topActivity;
        }


        /// <summary>
        /// Finishes a fragment of the top activity. Fragments above it are finished first, one at a
        /// time, then the one below it, or the activity, is shown again and receives the finished
        /// fragment's request code. Returns false when the fragment is not on the top activity's
        /// stack.
        /// </summary>
        public static async Task<bool> FinishFragment(WpfFragment fragment, IParcelable attribute = null)
        {
            var topActivity = Activities.LastOrDefault();
            if (fragment == null || topActivity == null || !Fragments.ContainsKey(topActivity.Guid) || !Fragments[topActivity.Guid].Any(x => x.Guid == fragment.Guid))
            {
                return false;
            }

            await _navigationSemaphore.WaitAsync();
            // Invoke is given an async lambda, so it returns a Task that is awaited here. The
            // semaphore taken just above stays held until the final Release after this await.
            await Context.Dispatcher.Invoke(async () =>
            {
                var topFragment = Fragments[topActivity.Guid].LastOrDefault();
                var isLastFragment = topFragment.Guid == fragment.Guid;
                try
                {
                    // The semaphore is released so each recursive FinishFragment call can take it
                    // for itself. Example: for stack [A, B, C], finishing A first finishes C, then
                    // B, and each call fades in its own replacement view.
                    _navigationSemaphore.Release();
                    while (!isLastFragment)
                    {
                        await FinishFragment(topFragment);
                        topFragment = Fragments[topActivity.Guid].LastOrDefault();
                        isLastFragment = topFragment.Guid == fragment.Guid;
                    }
                    // The semaphore is taken again before this fragment's own removal; the Release
                    // after Invoke balances it.
                    await _navigationSemaphore.WaitAsync();
                    fragment.OnPause();
                    fragment.OnStop();
                    fragment.OnDestroy();
                    Fragments[topActivity.Guid].Remove(fragment);
                    // After removal, the new top fragment is shown, or the activity when the list
                    // is now empty.
                    IDroidWindow displayContent = Fragments[topActivity.Guid].Any() ? Fragments[topActivity.Guid].LastOrDefault() as IDroidWindow : topActivity;
                    displayContent.Attribute = attribute;
                    if (displayContent.Guid != topActivity.Guid)
                    {
                        (displayContent as WpfFragment)?.OnCreateView2();
                        (displayContent as WpfFragment)?.OnStart();
                    }
                    (displayContent as FrameworkElement).Opacity = 0;
                    Context._displayField.Children.Add(displayContent as FrameworkElement);
                    Context._overflow.MenuItems = displayContent.OverflowMenus;
                    if (displayContent.Guid != topActivity.Guid)
                    {
                        (displayContent as WpfFragment)?.SetTargetRequestCode(fragment.RequestCode);
                        (displayContent as WpfFragment)?.OnActivityResult();
                        (displayContent as WpfFragment)?.OnResume();
                        (displayContent as WpfFragment)?.OnResumed();
                    }
                    BeginShowAnimation(displayContent as FrameworkElement, () =>
                    {
                        Context._title.Content = displayContent.Title ?? topActivity.Title ?? string.Empty;
                        if (Context._displayField.Children.Count > 1)
                        {
                            Context._displayField.Children.RemoveAt(0);
                        }
                    });
                }
                finally
                {
                    // The overflow button is made visible again whatever happens, undoing a hide
                    // by StartFragment; an empty list for the activity is dropped from the
                    // dictionary.
                    Context._overflow.Visibility = Visibility.Visible;
                    if (!Fragments[topActivity.Guid].Any())
                    {
                        Fragments.Remove(topActivity.Guid);
                    }
                }
            });
            _navigationSemaphore.Release();
            return true;
        }

        /// <summary>
        /// Matches by comparing each fragment's ToString() with the type's ToString(). Object's
        /// default ToString returns the type's full name, so this matches only fragments that do
        /// not override ToString.
        /// </summary>
        public static bool FindFragment(Type fragmentType)
        {
            var topActivity = Activities.LastOrDefault();
            return topActivity != null &&
                   Fragments.ContainsKey(topActivity.Guid) &&
                   Fragments[topActivity.Guid].Find(input => input.ToString() == fragmentType.ToString()) != null;
        }

        public static async Task<bool> BackToFragment(Type fragmentType, IParcelable attribute = null)
        {
            WpfActivity topActivity = Activities.LastOrDefault();
            // The top activity's fragment list is indexed directly, so the method returns early
            // when there is no activity or that activity has no fragment entry.
            if (topActivity == null || !Fragments.ContainsKey(topActivity.Guid))
            {
                return false;
            }
            // Example: with stack [A, B, C, D], going back to C finishes D through FinishFragment,
            // so C receives D's request code; going back to B calls BackToFragmentCore, which
            // removes D and C in one step.
            List<WpfFragment> ListTFragment = Fragments[topActivity.Guid];
            WpfFragment fragmentBackTo = ListTFragment.Find(input => input.ToString() == fragmentType.ToString());

            if (fragmentBackTo == null || topActivity == null || !Fragments.ContainsKey(topActivity.Guid) || !ListTFragment.Any(x => x.Guid == fragmentBackTo.Guid))
            {
                return false;
            }
            WpfFragment currentFragment = ListTFragment.LastOrDefault();
            var count = ListTFragment.Count();
            // With fewer than two fragments nextFragment is null, so nothing is finished and the
            // method still returns true.
            WpfFragment nextFragment = count >= 2 ? ListTFragment.ElementAt(count - 2) : null;

            if (nextFragment != null)
            {
                if (nextFragment.Guid == fragmentBackTo.Guid)
                {
                    await FinishFragment(currentFragment);
                }
                else
                {
                    await BackToFragmentCore(fragmentBackTo);
                }
            }

            return true;
        }

        /// <summary>
        /// Pops every fragment above fragmentTo in one locked step and shows fragmentTo. The
        /// indexes are computed before the semaphore is taken. It needs a top activity with a
        /// fragment list, because both are dereferenced without checks.
        /// </summary>
        public static async Task<bool> BackToFragmentCore(WpfFragment fragmentTo, IParcelable attribute = null)
        {
            var topActivity = Activities.LastOrDefault();
            var wpfFragments = Fragments[topActivity.Guid];
            var currentFragment = wpfFragments.LastOrDefault();

            var count = wpfFragments.Count();
            var searchIndex = wpfFragments.FindIndex(input => input.Guid == fragmentTo.Guid);
            // Example: count 4 and target index 1 give 4 − 1 − 1 = 2 fragments to pop. A target
            // not in the list gives FindIndex −1 and deleteCount 4, so every fragment is popped
            // and the activity is shown.
            var deleteCount = (count - searchIndex) - 1;

            await RunNavigation(() =>
            {
                try
                {
                    // Fragments are torn down from the top. Only the original top fragment has its
                    // view in the display field; it is removed by the fade-in callback below.
                    for (int i = 0; i < deleteCount; i++)
                    {
                        var f = wpfFragments.LastOrDefault();
                        f.OnPause();
                        f.OnStop();
                        f.OnDestroy();
                        wpfFragments.Remove(f);
                    }

                    var displayContent = wpfFragments.Any() ? wpfFragments.LastOrDefault() as IDroidWindow : topActivity;
                    displayContent.Attribute = attribute;
                    if (displayContent.Guid != topActivity.Guid)
                    {
                        (displayContent as WpfFragment)?.OnCreateView2();
                        (displayContent as WpfFragment)?.OnStart();
                    }

                    (displayContent as FrameworkElement).Opacity = 0;
                    Context._displayField.Children.Add(displayContent as FrameworkElement);
                    Context._overflow.MenuItems = displayContent.OverflowMenus;
                    if (displayContent.Guid != topActivity.Guid)
                    {
                        (displayContent as WpfFragment)?.SetTargetRequestCode(currentFragment.RequestCode);
                        (displayContent as WpfFragment)?.OnActivityResult();
                        (displayContent as WpfFragment)?.OnResume();
                        (displayContent as WpfFragment)?.OnResumed();
                    }

                    BeginShowAnimation(displayContent as FrameworkElement, () =>
                    {

                        Context._title.Content = displayContent.Title ?? topActivity.Title ?? string.Empty;
                        if (Context._displayField.Children.Count > 1)
                        {
                            Context._displayField.Children.RemoveAt(0);
                        }
                    });
                }
                finally
                {
                    Context._overflow.Visibility = Visibility.Visible;
                    if (!wpfFragments.Any())
                    {
                        Fragments.Remove(topActivity.Guid);
                    }
                }
            });
            return true;
        }


        public static WpfActivity GetTopActivity()
        {
            return Activities.LastOrDefault();
        }

        /// <summary>
        /// On minimise, only the top activity is paused and stopped; its fragments are not told.
        /// Any other state change, including Normal to Maximized, runs OnRestart, OnStart and
        /// OnResume on it.
        /// </summary>
        private void OnStateChanged(object sender, EventArgs e)
        {
            var topActivity = Activities.LastOrDefault();
            if (topActivity == null) return;

            if (WindowState == WindowState.Minimized)
            {
                topActivity.OnPause();
                topActivity.OnStop();
                return;
            }
            topActivity.OnRestart();
            topActivity.OnStart();
            topActivity.OnResume();
        }

        /// <summary>
        /// PauseFragments, StopFragments and DestroyFragments each walk an activity's fragments
        /// from the top of its stack down, and do nothing when it has none.
        /// </summary>
        private static void PauseFragments(WpfActivity activity)
        {
            if (!Fragments.ContainsKey(activity.Guid) || !Fragments[activity.Guid].Any()) return;

            for (int i = Fragments[activity.Guid].Count - 1; i >= 0; i--)
            {
                Fragments[activity.Guid][i].OnPause();
            }
        }

        private static void StopFragments(WpfActivity activity)
        {
            if (!Fragments.ContainsKey(activity.Guid) || !Fragments[activity.Guid].Any()) return;

            for (int i = Fragments[activity.Guid].Count - 1; i >= 0; i--)
            {
                Fragments[activity.Guid][i].OnStop();
            }
        }

        private static void DestroyFragments(WpfActivity activity)
        {
            if (!Fragments.ContainsKey(activity.Guid) || !Fragments[activity.Guid].Any()) return;

            for (int i = Fragments[activity.Guid].Count - 1; i >= 0; i--)
            {
                Fragments[activity.Guid][i].OnDestroy();
            }
        }

        /// <summary>
        /// Builds a plain-text dump of the navigation state. Activities are listed bottom to top,
        /// each followed by its fragments, and a WpfTabFragment is followed by its tab fragments.
        /// Each line has the type name and Guid.
        /// </summary>
        public static string GetDeviceState()
        {
            var state = string.Empty;
            foreach (var activity in Activities)
            {
                state = state + "[ACTIVITY] " + activity.GetType().Name + " (" + activity.Guid + ")" + Environment.NewLine;
                if (Fragments.ContainsKey(activity.Guid))
                {
                    foreach (var fragment in Fragments[activity.Guid])
                    {
                        state = state + "[FRAGMENT]   " + fragment.GetType().Name + " (" + fragment.Guid + ")" + Environment.NewLine;
                        if (fragment is WpfTabFragment tabFragment)
                        {
                            foreach (var tab in tabFragment.TabFragments)
                            {
                                state = state + "[     TAB]     " + tab.GetType().Name + " (" + tab.Guid + ")" + Environment.NewLine;
                            }
                        }
                    }
                }
            }
            return state;
        }

        /// <summary>
        /// Refreshes the overflow menu from the visible fragment, which is the selected tab for a
        /// tab fragment. It then adds an overlay that runs onClicked and hides itself on the next
        /// mouse press anywhere in the window. The menu refresh runs even if an overlay is already
        /// shown.
        /// </summary>
        public static void ShowPopupTransparentOverlay(Action onClicked)
        {
            var topActivity = GetTopActivity();
            if (topActivity != null && Fragments.ContainsKey(topActivity.Guid))
            {
                // Last() and ElementAt(SelectedIndex) assume a non-empty fragment list and a
                // SelectedIndex within the tab range.
                var topFragment = Fragments[topActivity.Guid].Last();
                if (topFragment is WpfTabFragment tabFragment)
                {
                    _currentFragment = tabFragment.TabFragments.ElementAt(tabFragment.SelectedIndex);
                }
                else
                {
                    _currentFragment = topFragment;
                }
                // InvalidateOptionsMenu runs before OverflowMenus is read, so the menu items are
                // rebuilt first; the copy into a new list gives the overflow control its own list.
                _currentFragment.InvalidateOptionsMenu();
                Context._overflow.MenuItems = new List<PopupMenuItem>(_currentFragment.OverflowMenus);
            }

            if (_popupTransparentOverlay != null) return;

            // A fully transparent brush still takes hit tests, unlike a null background, so the
            // overlay catches clicks without being seen. Its size is fixed to the window's actual
            // size when it is created.
            _popupTransparentOverlay = new Grid
            {
                Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0)),
                Width = Context._window.ActualWidth,
                Height = Context._window.ActualHeight,
                Tag = "PopupTransparentOverlay"
            };
            Grid.SetRowSpan(_popupTransparentOverlay, 2);
            // PreviewMouseDown is a tunnelling event, so the overlay reacts as soon as the button
            // goes down.
            _popupTransparentOverlay.PreviewMouseDown += (s, e) =>
            {
                onClicked?.Invoke();
                HidePopupTransparentOverlay();
            };
            Context._window.Children.Add(_popupTransparentOverlay);
        }

        /// <summary>
        /// Returns early when no overlay is shown, so the fragment is told the menu closed only
        /// once per overlay.
        /// </summary>
        public static void HidePopupTransparentOverlay()
        {
            if (_popupTransparentOverlay == null) return;

            Context._window.Children.Remove(_popupTransparentOverlay);
            _popupTransparentOverlay = null;
            _currentFragment?.OnHideOptionMenu();
        }

        #endregion

        #region Animation

        /// <summary>
        /// Fades a view from 0 to 1 over 10 ms and runs onCompleted when the storyboard completes.
        /// Callers do their title change and old-view removal there, so those steps happen after
        /// the call returns, not inside it. A null element gives an empty storyboard.
        /// </summary>
        private static void BeginShowAnimation(FrameworkElement toElement, Action onCompleted = null)
        {
            var storyboard = new Storyboard();
            if (toElement != null)
            {
                var animation = new DoubleAnimation();
                Storyboard.SetTarget(animation, toElement);
                Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
                animation.From = 0;
                animation.To = 1;
                animation.Duration = TimeSpan.FromMilliseconds(10);
                storyboard.Children.Add(animation);
            }

            void Storyboard_Completed(object sender, EventArgs e)
            {
                // The handler detaches itself, so each storyboard runs onCompleted once.
                storyboard.Completed -= Storyboard_Completed;
                onCompleted?.Invoke();
            }

            storyboard.Completed += Storyboard_Completed;
            storyboard.Begin();
        }

        /// <summary>
        /// Same pattern as BeginShowAnimation, fading from 1 to 0 over 100 ms. Callers remove the
        /// overlay in onCompleted, which is why a closed dialog's await finishes only after this
        /// fade.
        /// </summary>
        private static void BeginHideAnimation(FrameworkElement toElement, Action onCompleted = null)
        {
            var storyboard = new Storyboard();
            if (toElement != null)
            {
                var animation = new DoubleAnimation
                {
                    From = 1,
                    To = 0,
                    Duration = TimeSpan.FromMilliseconds(100)
                };
                Storyboard.SetTarget(animation, toElement);
                Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
                storyboard.Children.Add(animation);
            }

            void Storyboard_Completed(object sender, EventArgs e)
            {
                storyboard.Completed -= Storyboard_Completed;
                onCompleted?.Invoke();
            }

            storyboard.Completed += Storyboard_Completed;
            storyboard.Begin();
        }

        #endregion

        #region Dialog and Progress

        /// <summary>
        /// The overlay grid's background covers and hit-tests the whole window, so clicks do not
        /// reach the views underneath while a dialog or progress panel is open.
        /// </summary>
        private static Grid CreateOverlayElement()
        {
            var overlayColor = Application.Current.FindResource("overlayColor") as Brush;
            return new Grid
            {
                Background = overlayColor
            };
        }

        /// <summary>
        /// The dialog panel is centred and kept between 480 and 640 wide (240×2 and 320×2), growing
        /// in height with its content.
        /// </summary>
        private static StackPanel CreateBackgroundElement(Brush bgBrush)
        {
            return new StackPanel
            {
                Background = bgBrush,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Orientation = Orientation.Vertical,
                MinWidth = 240 * 2,
                MaxWidth = 320 * 2
            };
        }

        private static StackPanel CreateBackgroundElement()
        {
            return CreateBackgroundElement(Brushes.White);
        }

        /// <summary>
        /// Same size limits as CreateBackgroundElement, but pinned 200 from the top instead of
        /// centred; ShowTextDialog uses it.
        /// </summary>
        private static StackPanel CreateBackgroundElementOffset()
        {
            return new StackPanel
            {
                Background = Brushes.White,
                Margin = new Thickness(0 , 200, 0,0),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Top,
                Orientation = Orientation.Vertical,
                MinWidth = 240 * 2,
                MaxWidth = 320 * 2
            };
        }

        /// <summary>
        /// Replaces rather than adds. Existing vision handlers are dropped, then the list's
        /// handlers are combined in order, so a click calls them in list order. A null list leaves
        /// no handler.
        /// </summary>
        public static void AddOnVisionMenuClick(List<EventHandler> eventHandlers) {
            OnVisionMenuClick = null;
            if(eventHandlers!=null) {
                foreach(var eventHandler in eventHandlers) {
                    OnVisionMenuClick += eventHandler;
                }
            } else {
                OnVisionMenuClick = null;
            }
        }
        public static async Task ShowAlertDialog(string message) {
            await ShowAlertDialog(message, AppResources.CommonCaption_OK);
        }
        /// <summary>
        /// Shows a one-button message and completes only after the user presses the button or Enter
        /// and the hide fade has removed the overlay. onMessageDone runs after that.
        /// </summary>
        public static async Task ShowAlertDialog(string message, string positiveText, Action onMessageDone = null)
        {
            var isWaiting = true;
            // IsShowingMessageBox is one shared flag, so when stacked dialogs are open, closing
            // any of them clears it.
            IsShowingMessageBox = true;
            var fullOverlay = CreateOverlayElement();
            Grid.SetRowSpan(fullOverlay, 2);
            var background = CreateBackgroundElement();
            fullOverlay.Children.Add(background);

            var messageBlock = new TextBlock
            {
                Text = message,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Margin = new Thickness(20)
            };
            background.Children.Add(messageBlock);

            var positiveButton = new FlatButton
            {
                Content = positiveText,
                Margin = new Thickness(5),
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Style = Application.Current.FindResource("SystemButtonStyle") as Style,
                Background = Application.Current.FindResource("primaryColor") as Brush,
                PressedBackground = Application.Current.FindResource("rippleColor") as Brush,
                Focusable = true
            };
            positiveButton.Click += Dialog_Button_Click;
            positiveButton.Loaded += positiveButton_Loaded;

            background.Children.Add(positiveButton);

            Dialogs.Add(fullOverlay);
            fullOverlay.Opacity = 0;
            Context._window.Children.Add(fullOverlay);
            // KeyDown is attached to the root grid, so Enter pressed on any focused element inside
            // the window bubbles up to it.
            Context._window.KeyDown += _window_KeyDown;

            void Dialog_Button_Click(object sender, RoutedEventArgs e)
            {
                // Handlers are detached before the fade starts, so a second click or Enter during
                // the 100 ms fade does not start another close.
                positiveButton.Click -= Dialog_Button_Click;
                positiveButton.Loaded -= positiveButton_Loaded;
                Context._window.KeyDown -= _window_KeyDown;
                BeginHideAnimation(fullOverlay, () =>
                {
                    Dialogs.Remove(fullOverlay);
                    Context._window.Children.Remove(fullOverlay);
                    isWaiting = false;
                    IsShowingMessageBox = false;
                });
            }

            // Focus is set once the button is loaded, which is what lets Enter reach the key
            // handler; a failed Focus call is ignored.
            void positiveButton_Loaded(object sender, RoutedEventArgs e)
            {
                try
                {
                    positiveButton.Focus();
                }
                catch (Exception)
                {

                }
            }

            void _window_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    Dialog_Button_Click(positiveButton, e);
                }
            }

            BeginShowAnimation(fullOverlay);
            // The 100 ms polling await returns control to the dispatcher, so the UI keeps
            // processing input while the caller waits.
            while (isWaiting)
            {
                await Task.Delay(100);
            }
            onMessageDone?.Invoke();
        }

        public static async Task<bool> ShowConfirmDialog(string message)
        {
            return await ShowConfirmDialog(message, AppResources.CommonCaption_OK, AppResources.CommonCaption_Cancel);
        }

        /// <summary>
        /// Two-button variant. It returns true only when the positive button closed the dialog;
        /// Enter picks positive and Escape picks negative. The buttons sit in a 1*, 5 px, 1* grid,
        /// with the negative button on the left.
        /// </summary>
        public static async Task<bool> ShowConfirmDialog(string message, string positiveText, string negativeText, Action onMessageDone = null)
        {
            var isWaiting = true;
            IsShowingMessageBox = true;
            var result = false;
            var fullOverlay = CreateOverlayElement();
            Grid.SetRowSpan(fullOverlay, 2);
            var background = CreateBackgroundElement();
            fullOverlay.Children.Add(background);

            var messageBlock = new TextBlock
            {
                Text = message,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Margin = new Thickness(20)
            };
            background.Children.Add(messageBlock);

            var positiveButton = new FlatButton
            {
                Content = positiveText,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Style = Application.Current.FindResource("SystemButtonStyle") as Style,
                Background = Application.Current.FindResource("primaryColor") as Brush,
                PressedBackground = Application.Current.FindResource("rippleColor") as Brush,
                Focusable = true
            };

            var negativeButton = new FlatButton
            {
                Content = negativeText,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Style = Application.Current.FindResource("SystemButtonStyle") as Style,
                Background = Application.Current.FindResource("primaryColor") as Brush,
                PressedBackground = Application.Current.FindResource("rippleColor") as Brush,
                Focusable = true
            };

            var buttonsPanel = new Grid
            {
                Margin = new Thickness(5)
            };
            buttonsPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonsPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Pixel) });
            buttonsPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Grid.SetColumn(negativeButton, 0);
            Grid.SetColumn(positiveButton, 2);

            buttonsPanel.Children.Add(negativeButton);
            buttonsPanel.Children.Add(positiveButton);

            background.Children.Add(buttonsPanel);

            positiveButton.Click += Dialog_Button_Click;
            negativeButton.Click += Dialog_Button_Click;
            positiveButton.Loaded += positiveButton_Loaded;

            Dialogs.Add(fullOverlay);
            fullOverlay.Opacity = 0;
            Context._window.Children.Add(fullOverlay);
            Context._window.KeyDown += _window_KeyDown;

            void Dialog_Button_Click(object sender, RoutedEventArgs e)
            {
                positiveButton.Click -= Dialog_Button_Click;
                negativeButton.Click -= Dialog_Button_Click;
                positiveButton.Loaded -= positiveButton_Loaded;
                Context._window.KeyDown -= _window_KeyDown;
                // The result is taken from which button raised the click; the key handler passes
                // the matching button as sender.
                result = sender == positiveButton;
                BeginHideAnimation(fullOverlay, () =>
                {
                    Dialogs.Remove(fullOverlay);
                    Context._window.Children.Remove(fullOverlay);
                    isWaiting = false;
                    IsShowingMessageBox = false;
                });
            }

            void positiveButton_Loaded(object sender, RoutedEventArgs e)
            {
                try
                {
                    positiveButton.Focus();
                }
                catch (Exception)
                {

                }
            }

            void _window_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    Dialog_Button_Click(positiveButton, e);
                }
                else if (e.Key == Key.Escape)
                {
                    Dialog_Button_Click(negativeButton, e);
                }
            }

            BeginShowAnimation(fullOverlay);
            while (isWaiting)
            {
                await Task.Delay(100);
            }
            onMessageDone?.Invoke();
            return result;
        }

        public static bool IsShowingMessageBox { get; set; }

        /// <summary>
        /// Toast dialog that closes on its own after dispTime milliseconds, or earlier through its
        /// OK button or Enter. Example: dispTime 3000 closes about 3 s after showing, plus the 100
        /// ms fade.
        /// </summary>
        public static async Task ShowToastDialog(string message, int dispTime, Brush bgBrush, Action onMessageDone = null)
        {
            var isWaiting = true;
            IsShowingMessageBox = true;

            var fullOverlay = CreateOverlayElement();
            Grid.SetRowSpan(fullOverlay, 2);
            var background = CreateBackgroundElement(bgBrush);
            fullOverlay.Children.Add(background);

            var messageBlock = new TextBlock
            {
                Text = message,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Margin = new Thickness(20)
            };
            background.Children.Add(messageBlock);

            // A DispatcherTimer raises Tick on the UI thread, so the tick can hide the overlay
            // directly.
            var timer = new DispatcherTimer(DispatcherPriority.Background) { Interval = System.TimeSpan.FromMilliseconds(dispTime) };
            timer.Tick += disptime_tick;

            var positiveButton = new FlatButton
            {
                Content = "OK",
                Margin = new Thickness(5),
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Style = Application.Current.FindResource("SystemButtonStyle") as Style,
                Background = Application.Current.FindResource("primaryColor") as Brush,
                PressedBackground = Application.Current.FindResource("rippleColor") as Brush,
                Focusable = true
            };
            positiveButton.Click += Dialog_Button_Click;
            positiveButton.Loaded += positiveButton_Loaded;

            background.Children.Add(positiveButton);

            Dialogs.Add(fullOverlay);
            fullOverlay.Opacity = 0;
            Context._window.Children.Add(fullOverlay);
            Context._window.KeyDown += _window_KeyDown;

            void disptime_tick(object sender, EventArgs e)
            {
                // The timer is stopped so Tick fires only once. An early button close also stops
                // it, so the two paths do not both start a hide.
                timer.Stop();
                BeginHideAnimation(fullOverlay, () =>
                {
                    Dialogs.Remove(fullOverlay);
                    Context._window.Children.Remove(fullOverlay);
                    isWaiting = false;
                    IsShowingMessageBox = false;
                });
            }

            void Dialog_Button_Click(object sender, RoutedEventArgs e)
            {
                timer.Stop();
                positiveButton.Click -= Dialog_Button_Click;
                positiveButton.Loaded -= positiveButton_Loaded;
                Context._window.KeyDown -= _window_KeyDown;
                BeginHideAnimation(fullOverlay, () =>
                {
                    Dialogs.Remove(fullOverlay);
                    Context._window.Children.Remove(fullOverlay);
                    isWaiting = false;
                    IsShowingMessageBox = false;
                });
            }

            void positiveButton_Loaded(object sender, RoutedEventArgs e)
            {
                try
                {
                    positiveButton.Focus();
                }
                catch (Exception)
                {

                }
            }

            void _window_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    // Forwards the root grid as sender; the click handler does not use sender, so
                    // this still closes the toast.
                    Dialog_Button_Click(sender, e);
                }
            }


            timer.Start();
            BeginShowAnimation(fullOverlay);
            while (isWaiting)
            {
                await Task.Delay(100);
            }
            onMessageDone?.Invoke();
        }

        public static async Task ShowToastDialog(string message, int dispTime, Action onMessageDone = null)
        {
            await ShowToastDialog(message, dispTime, Brushes.White, onMessageDone);
        }

        /// <summary>
        /// True while at least one progress overlay from ShowProgress or ShowProgressScan has not
        /// yet been popped by EndProgress.
        /// </summary>
        public static bool IsShowingProgress => Progresses.Any();

        /// <summary>
        /// Shows a spinner with a message until EndProgress is called. When cancelAction is given,
        /// a cancel button is added; it does not take focus, and the overlay stays up after cancel
        /// until EndProgress.
        /// </summary>
        public static void ShowProgress(string message, Func<bool> waitOneCallBack, Action cancelAction = null)
        {
            var fullOverlay = CreateOverlayElement();
            Grid.SetRowSpan(fullOverlay, 2);
            var background = CreateBackgroundElement();
            fullOverlay.Children.Add(background);

            var progressRing = new ProgressRing
            {
                IsActive = true,
                Width = 100,
                Height = 100,
                Margin = new Thickness(60, 20, 60, 5)
            };
            background.Children.Add(progressRing);

            var messageBlock = new TextBlock
            {
                Text = message,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Margin = new Thickness(60, 10, 60, 20)
            };
            background.Children.Add(messageBlock);

            if (cancelAction != null)
            {
                var cancelButton = new FlatButton
                {
                    Content = AppResources.CommonCaption_Cancel,
                    Margin = new Thickness(5),
                    FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                    Style = Application.Current.FindResource("SystemButtonStyle") as Style,
                    Background = Application.Current.FindResource("primaryColor") as Brush,
                    PressedBackground = Application.Current.FindResource("rippleColor") as Brush,
                    Focusable = false
                };
                cancelButton.Click += Progress_Click;
                background.Children.Add(cancelButton);

                void Progress_Click(object sender, RoutedEventArgs e)
                {
                    // The button is disabled and unhooked before cancelAction runs, so cancel
                    // fires at most once; the text switches to the cancelling message.
                    cancelButton.IsEnabled = false;
                    cancelButton.Click -= Progress_Click;
                    messageBlock.Text = AppResources.CommonMessage_Cancelling;
                    cancelAction();
                }
            }

            // Send is the highest dispatcher priority, so the overlay is pushed and shown ahead of
            // other queued work.
            Context.Dispatcher.Invoke(() =>
            {
                Progresses.Push(fullOverlay);
                fullOverlay.Opacity = 0;
                Context._window.Children.Add(fullOverlay);
                BeginShowAnimation(fullOverlay);
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Pops the most recent progress overlay and does nothing when none is open. Removal waits
        /// for the 100 ms fade. Example: ShowProgress(A) then ShowProgress(B), and EndProgress
        /// closes B.
        /// </summary>
        public static void EndProgress()
        {
            if (!Progresses.Any())
            {
                return;
            }
            var progress = Progresses.Pop();
            BeginHideAnimation(progress, () =>
            {
                Context._window.Children.Remove(progress);
            });

        }

        /// <summary>
        /// Builds a progress panel whose children must stay in this order for UpdateProgressScan:
        /// message at 0, a 0–100 bar at 1, and a two-column grid at 2 with title and data. An
        /// optional cancel button comes last.
        /// </summary>
        public static void ShowProgressScan(string message, string title, string data, double c, Action cancelAction = null)
        {
            var fullOverlay = CreateOverlayElement();
            Grid.SetRowSpan(fullOverlay, 2);
            _backgroundScan = CreateBackgroundElement();
            var background = _backgroundScan;
            fullOverlay.Children.Add(background);

            var messageBlock = new TextBlock
            {
                Text = message,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = (double)new FontSizeConverter().ConvertFromString("24"),
                Margin = new Thickness(60, 20, 60, 20)
            };
            background.Children.Add(messageBlock);

            var progressRing = new ProgressBarEx
            {
                Minimum = 0,
                Maximum = 100,
                Width = 400,
                Height = 50,
                Margin = new Thickness(60, 5, 60, 5)
            };
            background.Children.Add(progressRing);

            var tlbLTitle = new TextBlock
            {
                Text = title,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Margin = new Thickness(60, 5, 60, 5)
            };

            var tlbRTitle = new TextBlock
            {
                Text = data,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Margin = new Thickness(60, 5, 60, 5)
            };

            var pGrid = new Grid
            {
                Margin = new Thickness(5)
            };
            pGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            pGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Grid.SetColumn(tlbLTitle, 0);
            Grid.SetColumn(tlbRTitle, 1);

            pGrid.Children.Add(tlbLTitle);
            pGrid.Children.Add(tlbRTitle);

            background.Children.Add(pGrid);

            if (cancelAction != null)
            {
                var cancelButton = new FlatButton
                {
                    Content = AppResources.CommonCaption_Cancel,
                    Margin = new Thickness(5),
                    FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                    Style = Application.Current.FindResource("SystemButtonStyle") as Style,
                    Background = Application.Current.FindResource("primaryColor") as Brush,
                    PressedBackground = Application.Current.FindResource("rippleColor") as Brush,
                    Focusable = false
                };
                // Unlike ShowProgress, this button stays enabled and subscribed, so every click
                // calls cancelAction and rewrites the message.
                cancelButton.Click += ((sender, e) => {
                    messageBlock.Text = AppResources.CommonMessage_Cancelling;
                    cancelAction();
                });
                background.Children.Add(cancelButton);
            }

            Context.Dispatcher.Invoke(() => {
                Progresses.Push(fullOverlay);
                fullOverlay.Opacity = 0;
                Context._window.Children.Add(fullOverlay);
                BeginShowAnimation(fullOverlay);
            });
        }

        /// <summary>
        /// Updates the latest scan panel by child index, 0, 1 and 2 as built in ShowProgressScan.
        /// Elements of an unexpected type are skipped, and nothing happens when no scan panel has
        /// been created.
        /// </summary>
        public static void UpdateProgressScan(string message, string title, string data, double progress)
        {
            var background = _backgroundScan;
            if (background != null)
            {
                var childCount = background.Children.Count;
                var tlbMessage = background.Children[0];
                if (tlbMessage is TextBlock)
                {
                    ((TextBlock)tlbMessage).Text = message;
                }
                var progressRing = background.Children[1];
                if (progressRing is ProgressBarEx)
                {
                    ((ProgressBarEx)progressRing).Value = progress;
                }
                var pGrid = background.Children[2];
                if (pGrid is Grid)
                {
                    var tlbLTitle = ((Grid)pGrid).Children[0];
                    if (tlbLTitle is TextBlock)
                    {
                        ((TextBlock)tlbLTitle).Text = title;
                    }
                    var tlbRTitle = ((Grid)pGrid).Children[1];
                    if (tlbRTitle is TextBlock)
                    {
                        ((TextBlock)tlbRTitle).Text = data;
                    }
                }
            }
        }

        /// <summary>
        /// Handshake flags for ShowTextDialog: a ButtonOKClick handler has to set IsEventFinsh to
        /// true, and IsEventSuccess to the outcome, or the OK click keeps polling.
        /// </summary>
        public static bool IsEventFinsh { get; set; } = false;
        public static bool IsEventSuccess { get; set; } = false;

        #endregion

        /// <summary>
        /// Shows the given text box under a message with OK and cancel buttons, and returns true
        /// only if OK got through validation and the optional ButtonOKClick handshake. Returns
        /// false at once when the dialog or its text box is null. It has no keyboard shortcuts and
        /// does not set IsShowingMessageBox.
        /// </summary>
        public static async Task<bool> ShowTextDialog(String message, string positiveText, string negativeText, CustomInputDialog customInputDialog)
        {
            if (customInputDialog == null || customInputDialog.CustomTextBox == null)
                return false;

            var isWaiting = true;
            var result = false;
            var fullOverlay = CreateOverlayElement();
            Grid.SetRowSpan(fullOverlay, 2);
            var background = CreateBackgroundElementOffset();
            fullOverlay.Children.Add(background);

            var messageBlock = new TextBlock
            {
                Text = message,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Margin = new Thickness(20),
            };
            background.Children.Add(messageBlock);
            background.Children.Add(customInputDialog.CustomTextBox);

            // Buttons are not focusable, so clicking them leaves keyboard focus in the text box.
            var positiveButton = new FlatButton
            {
                Content = positiveText,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Style = Application.Current.FindResource("SystemButtonStyle") as Style,
                Background = Application.Current.FindResource("primaryColor") as Brush,
                PressedBackground = Application.Current.FindResource("rippleColor") as Brush,
                Focusable = false
            };

            var negativeButton = new FlatButton
            {
                Content = negativeText,
                FontSize = (double)new FontSizeConverter().ConvertFromString(ProjectSally.Properties.Resources.DialogMessageFontSize),
                Style = Application.Current.FindResource("SystemButtonStyle") as Style,
                Background = Application.Current.FindResource("primaryColor") as Brush,
                PressedBackground = Application.Current.FindResource("rippleColor") as Brush,
                Focusable = false
            };

            var buttonsPanel = new Grid
            {
                Margin = new Thickness(5)
            };
            buttonsPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonsPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Pixel) });
            buttonsPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Grid.SetColumn(negativeButton, 0);
            Grid.SetColumn(positiveButton, 2);

            buttonsPanel.Children.Add(negativeButton);
            buttonsPanel.Children.Add(positiveButton);

            background.Children.Add(buttonsPanel);

            positiveButton.Click += Dialog_Button_Click;
            negativeButton.Click += Dialog_Button_Click;

            async void Dialog_Button_Click(object sender, RoutedEventArgs e)
            {
                if (sender == positiveButton)
                {
                    // A failed CheckData returns before the handlers are detached, so the dialog
                    // stays open for another try.
                    if (!customInputDialog.CustomTextBox.CheckData())
                        return;

                    if(customInputDialog.ButtonOKClick!=null) {
                        // Both flags are reset before the handler runs; the loop then awaits in
                        // 100 ms steps until the handler marks itself finished, and an
                        // unsuccessful result keeps the dialog open.
                        IsEventFinsh = false;
                        IsEventSuccess = false;
                        customInputDialog.ButtonOKClick(customInputDialog, new EventArgs());
                        while (!IsEventFinsh)
                            await Task.Delay(100);
                        if (!IsEventSuccess)
                            return;
                    }
                }
               
                positiveButton.Click -= Dialog_Button_Click;
                negativeButton.Click -= Dialog_Button_Click;
                result = sender == positiveButton;
                BeginHideAnimation(fullOverlay, () =>
                {
                    Dialogs.Remove(fullOverlay);
                    Context._window.Children.Remove(fullOverlay);
                    isWaiting = false;
                });
            }

            Dialogs.Add(fullOverlay);
            fullOverlay.Opacity = 0;
            Context._window.Children.Add(fullOverlay);

            BeginShowAnimation(fullOverlay);
            while (isWaiting)
            {
                await Task.Delay(100);
            }
            return result;
        }

        /// <summary>
        /// The title fires on MouseDown, while every icon fires on MouseUp as wired in
        /// ConstructActionBar. Each forwarder passes the original sender and args on to its static
        /// hook.
        /// </summary>
        private void TitleClick(object sender, MouseButtonEventArgs e)
        {
            OnTitleClick?.Invoke(sender, e);
        }

        private void HambergerMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnHambergerMenuClick?.Invoke(sender, e);
        }

        private void BrimetoMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnBrimetoMenuClick?.Invoke(sender, e);
        }

        private void LaserMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnLaserMenuClick?.Invoke(sender, e);
        }

        private void LaserGreenMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnLaserGreenMenuClick?.Invoke(sender, e);
        }

        private void PrismMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnPrismMenuClick?.Invoke(sender, e);
        }

        private void TrackLightMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnTrackLightMenuClick?.Invoke(sender, e);
        }

        private void LumiguideMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnLumiguideMenuClick?.Invoke(sender, e);
        }

        private void AutoLockMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnAutoLockMenuClick?.Invoke(sender, e);
        }

        private void TiltMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnTiltMenuClick?.Invoke(sender, e);
        }

        private void VisionMenuClick(object sender, MouseButtonEventArgs e)
        {
            OnVisionMenuClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Each TSControl handler wraps its work in try/catch and reports failures through
        /// MesBox.ShowUnexpected, so an exception does not travel back into the code that raised
        /// the event.
        /// </summary>
        private static void tsControl_BatteryChanged(object sender, EventArgs e)
        {
            try
            {
                OnBatteryIconChanged();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_LaserPointerChanged(object sender, EventArgs e)
        {
            try
            {
                OnLaserPointerIconChanged();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_CorrConditionChanged(object sender, CorrConditionEventArgs e)
        {
            try
            {
                // Only TiltIndex correction events refresh the tilt icon; other correction events
                // are ignored.
                if (e.EventType == CorrConditionEventType.TiltIndex)
                {
                    OnTiltStatusIconChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Marks the instrument as moving; under automatic tilt correction the refresh then shows
        /// the incorrect-tilt icon.
        /// </summary>
        private void tsControl_TiltMoving(object sender, EventArgs e)
        {
            try
            {
                TiltStatus = TSControl.AngleStatus.Pitching;
                OnTiltStatusIconChanged();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Marks the instrument as stable again, so the refresh can show the correct or
        /// correct-stop icon.
        /// </summary>
        private void tsControl_TiltStabled(object sender, EventArgs e)
        {
            try
            {
                TiltStatus = TSControl.AngleStatus.Vertical;
                OnTiltStatusIconChanged();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_TrackLightChanged(object sender, EventArgs e)
        {
            try
            {
                OnTrackLightIconChanged();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_TagetTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Only TargetChangedEventArgs carry a target for SensorManager; other argument
                // types skip the notification but still refresh the icons. OnAutoLockStateChanged
                // changes nothing in data-recorder mode.
                var targetChangedEventArgs = (e as TargetChangedEventArgs);
                if (targetChangedEventArgs != null) SensorManager.Notify(SensorEventType.SensorTargetType, targetChangedEventArgs.Target);
                OnAutoLockStateChanged();
                OnTargetTypeChanged();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_LumiguideChanged(object sender, EventArgs e)
        {
            try
            {
                OnLumiguideIconChanged();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_AutolockStateChanged(object sender, EventArgs e)
        {
            try
            {
                OnAutoLockStateChanged();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Refreshes the icon and starts the sound and autofocus step first, then forwards the new
        /// target, expecting TargetChangedEventArgs.
        /// </summary>
        private static void tsControl_PrismLockedStateChanged(object sender, EventArgs e)
        {
            try
            {
                OnPrismLockedStateChanged();
                var targetChangedEventArgs = (e as TargetChangedEventArgs);
                SensorManager.Notify(SensorEventType.SensorTargetType, targetChangedEventArgs.Target);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_BatteryLevelWaning(object sender, BatteryWaningEventArgs e)
        {
            try
            {
                // Invoke gets an async lambda, so it returns at the lambda's first await, and the
                // warning dialog does not hold up the event's caller.
                Context.Dispatcher.Invoke(async () =>
                {
                    // The level is read again because the warning is shown only if it still lies
                    // in the band for the event type. Example: with an empty threshold of 5 and a
                    // low threshold of 20, a Low event at level 15 warns, while one at 30 does
                    // not.
                    int batteryLevel = GetBatteryLevel();
                    switch (e.EventType)
                    {
                        case BatteryConditionType.Low:
                            if (TSControl.BatteryEmptyThreshold < batteryLevel && batteryLevel <= TSControl.BatteryLowThreshold)
                            {
                                await MesBox.ShowWarningAsync(AppResources.CommonMessage_BatteryLow);
                            }
                            break;
                        case BatteryConditionType.Empty:
                            if (0 <= batteryLevel && batteryLevel <= TSControl.BatteryEmptyThreshold)
                            {
                                await MesBox.ShowWarningAsync(AppResources.CommonMessage_BatteryEmpty);
                            }
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_ConnectionChanged(object sender, ConnectionEventArgs e)
        {
            try
            {
                OnConnectionChanged(e);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void tsControl_BTConnectionChanged(object sender, ConnectionEventArgs e)
        {
            try
            {
                // Connected and EnableBluetooth show the Bluetooth image; Disconnected and
                // ConnectingServer hide the icon; other event types leave it unchanged. The work
                // runs through the dispatcher because it changes an Image.
                funcDelegete invoker = new funcDelegete((ee) => {
                    var brimeto = Context._brimeto;
                    switch (ee.EventType)
                    {
                        case ConnectionEventType.Connected:
                        case ConnectionEventType.EnableBluetooth:
                            brimeto.Visibility = Visibility.Visible;
                            brimeto.Source = AppResources.GetImage(DrawableType.x005_bluetooth_ellipse);
                            break;
                        case ConnectionEventType.Disconnected:
                        case ConnectionEventType.ConnectingServer:
                            brimeto.Visibility = Visibility.Hidden;
                            break;
                    }
                });

                Context.Dispatcher.Invoke(() =>
                {
                    invoker(e);
                });
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        delegate void funcDelegete(ConnectionEventArgs e);

        private static void tsControl_HardButtonClicked(object sender, HardButtonClickedEventArgs e)
        {
            try {
                if (TSControl != null)
                {
                    // Autofocus starts only on a Return button press-down while connected and not
                    // in data-recorder mode, and runs on the top activity's dispatcher.
                    if (TSControl.ConnectionState == TSControl.TConnectionState.Connected && TSControl.IsDataRecorderMode == false && e.EventType == ButtonClickedEventType.Down && e.ButtonType == Brimeto.Ssi.Interfaces.Display.ButtonType.Return)
                    {
                        (Activities.LastOrDefault() as BaseActivity).Dispatcher.Invoke(() =>
                        {
                            FocusAutoAdjustmentModule(e);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Shared progress dialog for hard-button autofocus; each press that passes the checks
        /// replaces the reference with a new dialog.
        /// </summary>
        private static MelteRex.Droid.CustomProgressDialog _Progress = null;

        private static void FocusAutoAdjustmentModule(HardButtonClickedEventArgs e) 
        {
            // Starts only when no measurement or autofocus is running and the instrument reports
            // autofocus support.
            if (TSControl.IsMeasureing == false &&
                TSControl.InstInformation.AutoFocus &&
                TSControl.AutoFocusing == false)
            {
                _Progress = new MelteRex.Droid.CustomProgressDialog(Activities.LastOrDefault() as MelteRex.Droid.BaseActivity);

                _Progress.Message = AppResources.CommonMessage_AutoFocusing;
                // The dialog is dismissed in finally whichever way the call ends; the catch
                // additionally dismisses it and reports the error.
                _Progress.Show(async () => {
                    try
                    {
                        await FocusAutoAdjustment(true);
                    }
                    catch (Exception ex)
                    {
                        _Progress.Dismiss();
                        MesBox.ShowUnexpected(ex);
                    }
                    finally
                    {
                        _Progress.Dismiss();
                    }
                });
            }
        }

        /// <summary>
        /// Runs only if the FocusAuto package is available and no measurement is running. The
        /// blocking NoThread call runs on the thread pool so the UI thread is not held, and its
        /// exceptions are reported inside the task rather than faulting the awaited task.
        /// </summary>
        private static async Task FocusAutoAdjustment(bool mode)
        {
            if (AppPackageTool.CheckPackage(AppPackage.FocusAuto) &&
                TSControl.IsMeasureing == false)
            {
                await Task.Run(() => {
                    try {
                        TSControl.FocusAutoAdjustmentNoThread(mode);
                    } catch (Exception ex) {
                        MesBox.ShowUnexpected(ex);
                    }
                });
            }
        }

        /// <summary>
        /// Only the left and external battery types produce an icon; any other type, or a
        /// non-connected or data-recorder state, leaves the icon unchanged. The icon is never
        /// hidden here.
        /// </summary>
        private static void OnBatteryIconChanged()
        {
            var battery = Context._battery;
            var iconID = DrawableType.none;
            if (TSControl != null && TSControl.ConnectionState == TSControl.TConnectionState.Connected && TSControl.IsDataRecorderMode == false)
            {
                switch (TSControl.BatteryInfo.Type)
                {
                    case TSControl.CurrentUsed.LeftBattery:
                    case TSControl.CurrentUsed.ExternalBattery:
                        iconID = GetBatteryIconID(GetBatteryLevel());
                        break;
                }
            }
            
            if (iconID != DrawableType.none)
            {
                battery.Visibility = Visibility.Visible;
                battery.Source = AppResources.GetImage(iconID);
            }
        }

        /// <summary>
        /// Reads the level of the battery in use; an unknown battery type gives 0.
        /// </summary>
        private static int GetBatteryLevel()
        {
            int batteryLevel = 0;
            switch (TSControl.BatteryInfo.Type)
            {
                case TSControl.CurrentUsed.LeftBattery:
                    batteryLevel = TSControl.BatteryInfo.BatteryLeft;
                    break;
                case TSControl.CurrentUsed.RightBattery:
                    batteryLevel = TSControl.BatteryInfo.BatteryRight;
                    break;
                case TSControl.CurrentUsed.ExternalBattery:
                    batteryLevel = TSControl.BatteryInfo.BatteryEx;
                    break;
                default:
                    break;
            }
            return batteryLevel;
        }

        /// <summary>
        /// Maps a level to an icon: exactly 1000 gives charging and 0 gives empty, and (0,20],
        /// (20,40], (40,60], (60,80] and (80,100] give the five level icons. Example: 45 falls in
        /// (40,60] and gives the 60 icon. Values outside these give none, so the caller leaves the
        /// icon as it is.
        /// </summary>
        private static DrawableType GetBatteryIconID(int battery)
        {
            if (battery == 1000)
            {
                return DrawableType.x001_lc_battery_charging;
            }
            else if (battery == 0)
            {
                return DrawableType.x001_lc_battery_empty;
            }
            else if (0 < battery && battery <= 20)
            {
                return DrawableType.x001_lc_battery_20;
            }
            else if (20 < battery && battery <= 40)
            {
                return DrawableType.x001_lc_battery_40;
            }
            else if (40 < battery && battery <= 60)
            {
                return DrawableType.x001_lc_battery_60;
            }
            else if (60 < battery && battery <= 80)
            {
                return DrawableType.x001_lc_battery_80;
            }
            else if (80 < battery && battery <= 100)
            {
                return DrawableType.x001_lc_battery_100;
            }
            return DrawableType.none;
        }

        /// <summary>
        /// Works in both modes while connected. An instrument with LaserPointer but not
        /// LaserPointerGreen drives _laser from the first switch; any instrument with
        /// LaserPointerGreen drives _laserGreen from the second switch.
        /// </summary>
        private static void OnLaserPointerIconChanged()
        {
            try
            {
                if (TSControl == null) return;
                var iconID = DrawableType.none;
                if (TSControl != null && TSControl.ConnectionState == TSControl.TConnectionState.Connected)
                {
                    if (TSControl.InstInformation.LaserPointer && !TSControl.InstInformation.LaserPointerGreen)
                    {
                        iconID = GetLaserPointerIconID(TSControl.LaserPointer);
                        var laser = Context._laser;
                        if (iconID != DrawableType.none)
                        {
                            laser.Visibility = Visibility.Visible;
                            laser.Source = AppResources.GetImage(iconID);
                        }
                    }
                    else if (TSControl.InstInformation.LaserPointerGreen)
                    {
                        iconID = GetLaserPointerIconID(TSControl.LaserPointerGreen);
                        var laser = Context._laserGreen;
                        if (iconID != DrawableType.none)
                        {
                            laser.Visibility = Visibility.Visible;
                            laser.Source = AppResources.GetImage(iconID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// A switch of On maps to the x001_lc_laser_off drawable, and any other value maps to
        /// x001_lc_laser_on.
        /// </summary>
        private static DrawableType GetLaserPointerIconID(TSControl.HardwareSwitch status)
        {
            if (status == TSControl.HardwareSwitch.On)
            {
                return DrawableType.x001_lc_laser_off;
            }
            else
            {
                return DrawableType.x001_lc_laser_on;
            }
        }

        /// <summary>
        /// Under automatic correction, a Vertical status gives the correct icon when the value is
        /// Auto_Corect_Mesured and the correct-stop icon when it is Auto_Corect; any other status
        /// gives the incorrect icon. None gives incorrect-detectable. Other values, or a
        /// non-connected or data-recorder state, leave the icon unchanged.
        /// </summary>
        private static void OnTiltStatusIconChanged()
        {
            try
            {
                var ico_tilt = Context._tilt;
                var iconID = DrawableType.none;
                if (TSControl != null && TSControl.ConnectionState == TSControl.TConnectionState.Connected && TSControl.IsDataRecorderMode == false)
                {
                    switch (TSControl.CorrectionTilt)
                    {
                        case TSControl.CorrectionTiltValue.Auto_Corect:
                        case TSControl.CorrectionTiltValue.Auto_Corect_Mesured:

                            switch (TiltStatus)
                            {
                                case TSControl.AngleStatus.Vertical:
                                    if (TSControl.CorrectionTilt == TSControl.CorrectionTiltValue.Auto_Corect_Mesured)
                                        iconID = DrawableType.x001_tilt_correct;
                                    else
                                        iconID = DrawableType.x001_lc_tilt_correct_stop;
                                    break;

                                default:
                                    iconID = DrawableType.x001_lc_tilt_incorrect;
                                    break;
                            }

                            break;
                        case TSControl.CorrectionTiltValue.None:
                            iconID = DrawableType.x001_lc_tilt_incorrect_detectable;
                            break;
                    }
                }
                if (iconID != DrawableType.none)
                {
                    ico_tilt.Visibility = Visibility.Visible;
                    ico_tilt.Source = AppResources.GetImage(iconID);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void OnTrackLightIconChanged()
        {
            try
            {
                // An instrument without a track light returns before anything changes; Auto and On
                // share the lit icon.
                if (TSControl == null || !TSControl.InstInformation.Tracklight) return;
                var trackLight = Context._trackLight;
                var iconID = DrawableType.none;
                if (TSControl != null && TSControl.ConnectionState == TSControl.TConnectionState.Connected && TSControl.IsDataRecorderMode == false)
                {
                    switch (TSControl.Tracklight)
                    {
                        case TSControl.TracklightSwitch.Off:
                            if (TSControl.InstInformation.Tracklight)
                                iconID = DrawableType.x004_lc_trackinglight_voff;
                            break;
                        case TSControl.TracklightSwitch.Auto:
                            iconID = DrawableType.x004_lc_trackinglight_on;
                            break;
                        case TSControl.TracklightSwitch.On:
                            iconID = DrawableType.x004_lc_trackinglight_on;
                            break;
                    }
                }
                if (iconID != DrawableType.none)
                {
                    trackLight.Visibility = Visibility.Visible;
                    trackLight.Source = AppResources.GetImage(iconID);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Driven only in data-recorder mode: Off gives the off image and any other switch value
        /// gives the lit image.
        /// </summary>
        private static void OnLumiguideIconChanged()
        {
            var lumiguide = Context._lumiguide;
            var iconID = DrawableType.none;
            if (TSControl != null && TSControl.ConnectionState == TSControl.TConnectionState.Connected && TSControl.IsDataRecorderMode == true)
            {
                if (TSControl.Lumiguide == TSControl.LumiguideSwitch.Off)
                {
                    iconID = DrawableType.x004_lc_trackinglight_voff;
                }
                else
                {
                    iconID = DrawableType.x004_lc_trackinglight_on;
                }
            }
            if (iconID != DrawableType.none)
            {
                lumiguide.Visibility = Visibility.Visible;
                lumiguide.Source = AppResources.GetImage(iconID);
            }
        }

        /// <summary>
        /// Reflectorless targets always show autolock off. Otherwise autolock mode shows succeeded
        /// when locked on a prism and on when not locked, and without autolock mode it shows off.
        /// Only normal mode while connected changes the icon.
        /// </summary>
        private static void OnAutoLockStateChanged()
        {
            var autolock = Context._autoLock;
            var iconID = DrawableType.none;
            if (TSControl != null && TSControl.IsDataRecorderMode == false && TSControl.ConnectionState == TSControl.TConnectionState.Connected)
            {
                if (TSControl.TargetType == TSControl.MsrTarget.Reflectorless)
                {
                    iconID = DrawableType.x001_lc_autolock_off;
                }
                else
                {
                    if (TSControl.IsAutoLockMode())
                    {
                        if (TSControl.IsLockedOnPrismTarget())
                        {
                            iconID = DrawableType.x001_lc_autolock_succeeded;
                        }
                        else
                        {
                            iconID = DrawableType.x001_lc_autolock_on;
                        }
                    }
                    else
                    {
                        iconID = DrawableType.x001_lc_autolock_off;
                    }
                }
            }
            if (iconID != DrawableType.none)
            {
                autolock.Visibility = Visibility.Visible;
                autolock.Source = AppResources.GetImage(iconID);
            }
        }

        private static void OnPrismLockedStateChanged()
        {
            try
            {
                // The async lambda starts on the UI thread, and Invoke returns at its first await.
                // Autofocus is started, in non-hard-button mode, only when the lock step reports
                // success.
                Context.Dispatcher.Invoke(async () =>
                {
                    try
                    {
                        if (await SetStatusBarSearchLock(true))
                        {
                            await FocusAutoAdjustment(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        MesBox.ShowUnexpected(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Redraws the lock icon first, then, when mode is true, runs the sound check and the
        /// autofocus test and clears the instrument's prism-locked event. It returns true only when
        /// both pass. Because PrismLockedSound returns false whenever its sound setting is off,
        /// autofocus after a lock also depends on that setting.
        /// </summary>
        private static async Task<bool> SetStatusBarSearchLock(bool mode)
        {
            bool isLocked;
            SetStatusBarSearchLock(out isLocked);

            if (mode)
            {
                var sound = await PrismLockedSound(TSControl);
                var focus = PrismLockedAutoFocus(TSControl, isLocked);
                TSControl.ClearEnablePrismLockedEvent();
                return (focus && sound);
            }
            return false;
        }

        /// <summary>
        /// Always returns false; its result is carried in isLocked. When not connected, it shows
        /// the icon set from DrawableType.none and reports not locked.
        /// </summary>
        private static bool SetStatusBarSearchLock(out bool isLocked)
        {
            if (IsConnected(TSControl))
            {
                DrawableType iconID;
                PrismLockedIcon(TSControl, out iconID, out isLocked);
                SetSearchLockDrawable(iconID);
            }
            else
            {
                SetSearchLockDrawable(DrawableType.none);
                isLocked = false;
            }
            return false;
        }

        /// <summary>
        /// Connection state comes from the argument, while data-recorder mode is read from the
        /// static TSControl property.
        /// </summary>
        private static bool IsConnected(TSControl tsControl)
        {
            return tsControl != null && tsControl.ConnectionState == TSControl.TConnectionState.Connected && TSControl.IsDataRecorderMode == false;
        }

        /// <summary>
        /// Without autolock mode the icon is off and isLocked is false; with it, the lock state
        /// picks between the succeeded and on icons.
        /// </summary>
        private static void PrismLockedIcon(TSControl tsControl, out DrawableType iconID, out bool isLocked)
        {
            iconID = DrawableType.none;

            if (tsControl.IsAutoLockMode())
            {
                isLocked = tsControl.IsLockedOnPrismTarget();
                iconID = (isLocked) ? DrawableType.x001_lc_autolock_succeeded : DrawableType.x001_lc_autolock_on;
            }
            else
            {
                isLocked = false;
                iconID = DrawableType.x001_lc_autolock_off;
            }
        }

        /// <summary>
        /// Waits 1 s, then drops the check if the previous one was under 1000 ms earlier. The
        /// timestamp is updated even for dropped checks. Example: locks at 0 s and 0.5 s are
        /// checked at 1.0 s and 1.5 s, and the second sees a 500 ms gap and returns false silently.
        /// </summary>
        private static async Task<bool> PrismLockedSound(TSControl tsControl)
        {
            if (tsControl.IsEnablePrismLockedSound)
            {
                await Task.Delay(1000);

                DateTime nowtime = DateTime.Now;
                TimeSpan timeOut = nowtime - _DateTime;
                _DateTime = nowtime;
                if (timeOut.TotalMilliseconds < 1000)
                    return false;

                // The lock is checked again after the delay: still locked plays the normal signal
                // and returns true, and lost plays the error signal and returns false.
                if (tsControl.IsLockedOnPrismTarget())
                {
                    Sound.Play(Sound.CommonSound.SignalSound);
                    return true;
                }
                else
                {
                    Sound.Play(Sound.CommonSound.SignalSoundErr8);
                    return false;
                }
            }
            return false;
        }

        private static bool PrismLockedAutoFocus(TSControl tsControl, bool isLocked)
        {
            // Autofocus after a lock needs the setting enabled, a lock, autofocus available and no
            // measurement running. The non-short-circuit & still evaluates both operands but gives
            // the same result as &&.
            return (tsControl.IsEnablePrismLockedAF && (isLocked & tsControl.AutoFocusEnable && !tsControl.IsMeasureing));
        }

        /// <summary>
        /// Makes the autolock icon visible whatever iconID is, including DrawableType.none.
        /// </summary>
        private static void SetSearchLockDrawable(DrawableType iconID)
        {
            try
            {
                var autolock = Context._autoLock;
                autolock.Visibility = Visibility.Visible;
                autolock.Source = AppResources.GetImage(iconID);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Only Connected shows the icons; every other connection event type hides all of them.
        /// </summary>
        private static void OnConnectionChanged(ConnectionEventArgs e)
        {
            if (e.EventType == ConnectionEventType.Connected)
            {
                StatusBarIcon(true);
            }
            else
            {
                StatusBarIcon(false);
            }
        }

        /// <summary>
        /// Works in both modes while connected: reflectorless shows the input image and any other
        /// target shows the prism image.
        /// </summary>
        private static void OnTargetTypeChanged()
        {
            var prism = Context._prism;
            var iconID = DrawableType.none;
            if (TSControl != null && TSControl.ConnectionState == TSControl.TConnectionState.Connected)
            {
                if (TSControl.TargetType == TSControl.MsrTarget.Reflectorless)
                {
                    iconID = DrawableType.lb_input;
                }
                else
                {
                    iconID = DrawableType.lb_prism;
                }
            }
            if (iconID != DrawableType.none)
            {
                prism.Visibility = Visibility.Visible;
                prism.Source = AppResources.GetImage(iconID);
            }
        }

        /// <summary>
        /// Passes the visibility flag, boxed, as the sender argument of the hook.
        /// </summary>
        private static void OnStatusBarIcon_VisibleChanged(bool visible)
        {
            OnStatusBarIconVisibleChanged?.Invoke(visible, EventArgs.Empty);
        }

        /// <summary>
        /// true redraws the icons for the current mode; it reads TSControl.IsDataRecorderMode
        /// without a null check, so TSControl must be set. false hides all ten status icons,
        /// leaving the hamburger, title and overflow alone. Collapsed frees an icon's Auto column,
        /// while Hidden keeps its width.
        /// </summary>
        public static void StatusBarIcon(bool isVisible)
        {
            if (isVisible)
            {
                // Data-recorder mode shows the Bluetooth image and the lumiguide, laser and target
                // icons, and collapses the icons that only normal mode drives.
                if (TSControl.IsDataRecorderMode == true)
                {
                    var brimeto = Context._brimeto;
                    brimeto.Visibility = Visibility.Visible;
                    brimeto.Source = AppResources.GetImage(DrawableType.x005_bluetooth_ellipse);
                    OnLumiguideIconChanged();
                    OnLaserPointerIconChanged();
                    OnTargetTypeChanged();
                    Context._autoLock.Visibility = Visibility.Collapsed;
                    Context._laserGreen.Visibility = Visibility.Collapsed;
                    Context._trackLight.Visibility = Visibility.Collapsed;
                    Context._vision.Visibility = Visibility.Collapsed;
                    Context._tilt.Visibility = Visibility.Collapsed;
                }
                else
                {
                    OnTrackLightIconChanged();
                    OnAutoLockStateChanged();
                    OnLaserPointerIconChanged();
                    OnTiltStatusIconChanged();
                    OnBatteryIconChanged();
                    OnTargetTypeChanged();
                    // In normal mode the same action-bar image shows its default drawable rather
                    // than the Bluetooth one.
                    Context._brimeto.Visibility = Visibility.Visible;
                    Context._brimeto.Source = AppResources.GetImage(DrawableType.CreateDatfileButton_Text_BluetoothDevice);

                    if (TSControl != null)
                    {
                        // Both branches collapse _laser exactly when the instrument lacks
                        // LaserPointer, whatever LaserPointerGreen is. Track light and vision are
                        // collapsed when the instrument lacks them.
                        if (TSControl.InstInformation.LaserPointerGreen)
                        {
                            if (!TSControl.InstInformation.LaserPointer)
                                Context._laser.Visibility = Visibility.Collapsed;
                        }
                        else if (!TSControl.InstInformation.LaserPointer)
                        {
                            Context._laser.Visibility = Visibility.Collapsed;
                        }

                        if (!TSControl.InstInformation.Tracklight)
                        {
                            Context._trackLight.Visibility = Visibility.Collapsed;
                        }
                        if (!TSControl.InstInformation.Vision)
                        {
                            Context._vision.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            else
            {
                Context._laser.Visibility = Visibility.Hidden;
                Context._laserGreen.Visibility = Visibility.Hidden;
                Context._prism.Visibility = Visibility.Hidden;
                Context._autoLock.Visibility = Visibility.Hidden;
                Context._trackLight.Visibility = Visibility.Hidden;
                Context._lumiguide.Visibility = Visibility.Hidden;
                Context._tilt.Visibility = Visibility.Hidden;
                Context._battery.Visibility = Visibility.Hidden;
                Context._vision.Visibility = Visibility.Hidden;
                Context._brimeto.Visibility = Visibility.Hidden;
            }
            OnStatusBarIcon_VisibleChanged(isVisible);
        }

        /// <summary>
        /// Write-only. It takes effect only while connected in normal mode on an instrument with
        /// Vision, and otherwise the value is ignored. Hiding uses Hidden, so the icon keeps its
        /// column width.
        /// </summary>
        public static bool VisibleVisionIcon
        {
            set
            {
                if (TSControl != null && TSControl.IsDataRecorderMode == false && TSControl.ConnectionState == TSControl.TConnectionState.Connected)
                {
                    if (TSControl.InstInformation.Vision)
                    {
                        Context._vision.Visibility = (value) ? Visibility.Visible : Visibility.Hidden;
                    }
                }
            }
        }
    }
}
