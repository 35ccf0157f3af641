/*
 * Base activity for the app's screens. It ties the shared application object, the instrument
 * controller and a set of device menu actions to this activity's dispatcher. Each start sets the
 * title and reruns OnCreate, which wires the dispatcher and controller and takes a display number
 * from a shared counter the first time. Between resume and pause it holds a fresh
 * HardwareControlMoterView and listens to the Device menu events. Most menu handlers show a
 * progress dialog whose callback runs work on Task.Run: it stops a running measurement and changes
 * one hardware setting, then, back on the dispatcher, dismisses the dialog and may finish the
 * activity. Fragment and activity starts build the target type with Activator and run through the
 * dispatcher.
 */
using Android.App;
using System;
using Android.Content;
using Android.OS;
using SiteMeasure;
using Android.Views;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    public abstract class BaseActivity : WpfActivity
    {
        public abstract string ApplicationTitle { get; }
        /// <summary>
        /// Reads the static BaseApplication._globalData, so every activity derived from this class
        /// sees the same application object and its TSControl.
        /// </summary>
        public BaseApplication GlobalData { get { return BaseApplication._globalData; } }
        public BaseDependOnOSCoreFragment CurrentFragment { get; set; }
        /// <summary>
        /// A single shared slot: each menu action and StartFragmentProgress overwrites it with a
        /// new dialog, and each worker later dismisses whatever dialog the slot holds at that
        /// moment.
        /// </summary>
        public CustomProgressDialog Progress { get; set; }

        #region Override Methods

        public override void OnStart()
        {
            base.OnStart();

            this.Title = ApplicationTitle;
            // OnCreate is rerun on every start with an empty Bundle, so its dispatcher and
            // controller wiring is refreshed each time the activity comes back; the DisplayID
            // guard keeps the rerun from taking a new number.
            Bundle save = new Bundle();
            this.OnCreate(save);
        }

        public override void OnResume()
        {
            base.OnResume();
            // A new view is bound to the controller on each resume, so hardware actions use the
            // controller GlobalData holds now rather than one from an earlier resume.
            HardwareView = new HardwareControlMoterView(GlobalData.TSControl);
            // Every subscription here has a matching removal in OnPause; adding an event to one
            // list without the other leaves a paused activity reacting to device menu clicks or
            // doubles the handler on the next resume.
            Device.OnStatusBarIconVisibleChanged += new EventHandler(OnStatusBarIconVisibleChanged);
            Device.OnBrimetoMenuClick += new EventHandler(OnBrimetoMenuClick);
            Device.OnAutoLockMenuClick += new EventHandler(OnAutoLockMenuClick);
            Device.OnPrismMenuClick += new EventHandler(OnPrismMenuClick);
            Device.OnLaserMenuClick += new EventHandler(OnLaserMenuClick);
            Device.OnLaserGreenMenuClick += new EventHandler(OnLaserGreenMenuClick);
            Device.OnTiltMenuClick += new EventHandler(OnTiltMenuClick);
            Device.OnTrackLightMenuClick += new EventHandler(OnTrackLightMenuClick);
            Device.OnLumiguideMenuClick += new EventHandler(OnLumiguideMenuClick);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Removing with a new EventHandler works because delegates compare equal when they
            // point to the same method on the same instance.
            Device.OnStatusBarIconVisibleChanged -= new EventHandler(OnStatusBarIconVisibleChanged);
            Device.OnBrimetoMenuClick -= new EventHandler(OnBrimetoMenuClick);
            Device.OnAutoLockMenuClick -= new EventHandler(OnAutoLockMenuClick);
            Device.OnPrismMenuClick -= new EventHandler(OnPrismMenuClick);
            Device.OnLaserMenuClick -= new EventHandler(OnLaserMenuClick);
            Device.OnLaserGreenMenuClick -= new EventHandler(OnLaserGreenMenuClick);
            Device.OnTiltMenuClick -= new EventHandler(OnTiltMenuClick);
            Device.OnTrackLightMenuClick -= new EventHandler(OnTrackLightMenuClick);
            Device.OnLumiguideMenuClick -= new EventHandler(OnLumiguideMenuClick);
        }

        /// <summary>
        /// Zero means no number has been taken yet; OnCreate fills it from the shared counter.
        /// </summary>
        private int DisplayID;

        protected virtual void OnCreate(Bundle bundle)
        {
            base.OnCreate();
            try
            {
                MesBox.Dispatcher = this.Dispatcher;
                BaseApplication globaldata = this.GlobalData;
                if (globaldata != null)
                {
                    // GlobalData is shared, so after this its Activity and the controller's
                    // activity link point at whichever activity ran OnCreate last.
                    globaldata.Activity = this;
                    if (globaldata.TSControl != null)
                    {
                        globaldata.TSControl.Activity = new ActivityWPF(this.Dispatcher);
                    }
                    MesBox.TSControl = globaldata.TSControl;

                    // 새로운 화면 생성시.
                    if (DisplayID == 0)
                    {
                        // Example: with the shared counter at 3, this activity takes 3 and the
                        // counter moves to 4; later OnStart calls see DisplayID 3 and leave both
                        // alone.
                        DisplayID = globaldata.DisplayID;
                        globaldata.DisplayID++;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region StartFragment

        public void StartFragment(Bundle bundle, Type fragmentType)
        {
            StartFragment(bundle, fragmentType, null);
        }

        /// <summary>
        /// fragmentType must be a WpfFragment type with a public parameterless constructor:
        /// Activator builds it, and the as cast yields null for any other type, which makes the
        /// OnCreateView call throw.
        /// </summary>
        public void StartFragment(Bundle bundle, Type fragmentType, IParcelable parcelable, int requestCode = -1, Action function = null)
        {
            this.Dispatcher.Invoke(async () =>
            {
                WpfFragment fragment = Activator.CreateInstance(fragmentType) as WpfFragment;
                // OnCreateView receives the parcelable and request code before the base
                // StartFragment is awaited, and function runs only after that await completes.
                fragment.OnCreateView(this, parcelable, requestCode);
                await StartFragment(fragment, parcelable);

                if (function != null)
                    function();
            });
        }

        public void StartFragmentProgress(Bundle bundle, Type fragmentType)
        {
            StartFragmentProgress(null, fragmentType, null);
        }

        public void StartFragmentProgress(Bundle bundle, Type fragmentType, IParcelable parcelable, int requestCode = -1, Action function = null)
        {
            // The completion callback dismisses the dialog before running the caller's function,
            // so function sees the dialog already closed.
            this.Progress = new CustomProgressDialog(this);
            Progress.Message = AppResources.CommonMessage_ProgressDoing;
            Progress.Show(() =>
            {
                StartFragment(bundle, fragmentType, parcelable, requestCode, () =>
                {
                    Progress.Dismiss();
                    if (function != null)
                        function();
                });
            });            
        }

        #endregion

        #region StartActivity

        public void StartActivity(Type activityType)
        {
            StartActivityModule(activityType, null);
        }

        public void StartActivityModule(Type activityType, IParcelable parcelable)
        {
            this.Dispatcher.Invoke(async () =>
            {
                // activityType must derive from WpfActivity and have a public parameterless
                // constructor for Activator and the as cast to yield an instance.
                WpfActivity activity = Activator.CreateInstance(activityType) as WpfActivity;
                await StartActivity(activity, parcelable);
            });
        }

        public void StartActivity(Intent intent)
        {
            this.Dispatcher.Invoke(async () =>
            {
                // The activity type and its payload both come from the Intent object instead of
                // separate arguments.
                WpfActivity activity = Activator.CreateInstance(intent.ActivityType) as WpfActivity;
                await StartActivity(activity, intent.ParcelableData);
            });
        }

        public void StartActivityModule(Type activityType)
        {
            StartActivityModule(activityType, null);
        }

        #endregion

        #region Finish

        /// <summary>
        /// The worker paths call this from their dispatcher callbacks when HardwareView.IsFinish is
        /// set.
        /// </summary>
        public void Finish()
        {
            this.Dispatcher.Invoke(async () =>
            {
                await FinishActivity();
            });
        }

        #endregion

        #region Get Data or start the new Activity using Intent

        public ParcelableData GetParcelableExtraActivity()
        {
            // Returns null when this activity's Attribute is absent or is not a ParcelableData.
            return this.Attribute as ParcelableData;
        }

        #endregion

        public void RunOnUiThread(Action action)
        {
            // Uses BeginInvoke, whereas the start and finish helpers above use Invoke.
            this.Dispatcher.BeginInvoke(action);
        }
        public void InvalidateOptionsMenu()
        {
        }

        /// <summary>
        /// Null until the first OnResume; replaced on every resume and when
        /// OnStatusBarIconVisibleChanged sees a tracking connection.
        /// </summary>
        protected HardwareControlMoterView HardwareView { get; set; }
        public virtual void OnBrimetoMenuClick(object sender, EventArgs e)
        {
            // Unlike the other menu actions, this one opens HardwareControlActivity instead of
            // changing a hardware setting itself.
            Progress = new CustomProgressDialog(this);
            Progress.Message = AppResources.CommonMessage_ProgressDoing;
            Progress.Show(DoWork);
        }

        async void DoWork()
        {
            // isWaiting turns false only after MeasureStopSyncDist has finished; on failure the
            // catch returns before the polling loop, so the loop is reached only on success.
            bool isWaiting = true;
            try
            {
                await Task.Run(async () =>
                {
                    await MeasureStopSyncDist();
                    isWaiting = false;
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => this.Progress.Dismiss());
                MesBox.ShowUnexpected(ex);
                return;
            }

            // Polls every 100 ms until the flag clears, then opens the hardware control screen and
            // closes the dialog on the dispatcher.
            while (isWaiting)
            {
                await Task.Delay(100);
            }

            this.Dispatcher.Invoke(() =>
            {
                this.StartActivity(typeof(HardwareControlActivity));
                this.Progress.Dismiss();
            });
        }

        async Task MeasureStopSyncDist()
        {
            // Stops only while a measurement is running, otherwise completes at once, so every
            // menu action can call it first without checking.
            if (this.GlobalData.TSControl.IsMeasureing)
                await TSControl.MeasureStopSyncDist();
        }

        public virtual void OnAutoLockMenuClick(object sender, EventArgs e)
        {
            // The worker passed to Show is async void, so errors inside it never reach this catch;
            // each worker has its own handler, and this try covers only building and showing the
            // dialog.
            try
            {
                Progress = new CustomProgressDialog(this);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_AutoLockMain);
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        async void MenuItemClick_AutoLockMain()
        {
            try
            {
                // Streaming of tilt values is switched off around the hardware change and back on
                // afterwards. If a step throws in between, the catch below is reached and
                // switches streaming back on.
                await Task.Run(async () =>
                {
                    await OnSetStreamingTiltValues(false);

                    await MeasureStopSyncDist();
                    // Flips the autolock item, for example true to false, then applies it with the
                    // current target set.
                    HardwareView.ViewAutolock.Item = !HardwareView.ViewAutolock.Item;
                    await HardwareView.SetAutoLockAsync(GlobalData.TargetSetData);
                    // The target set is read back after the change so GlobalData holds what the
                    // device now uses, and only then is the controller told the target type
                    // changed.
                    GlobalData.TargetSetData = TargetSetReg.ReadCurrent();
                    GlobalData.TSControl.SetTargetTypeChanged();

                    await OnSetStreamingTiltValues(true);
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    // IsFinish is read after the change; when it is set, the activity closes
                    // itself through Finish.
                    if (HardwareView.IsFinish)
                        Finish();
                });
            }
            catch (Exception e1)
            {
                await OnHardwareChangeFailed(e1);
            }
        }

        /// <summary>
        /// A hardware change that throws closes the dialog, shows the error and switches tilt
        /// streaming back on.
        /// </summary>
        async Task OnHardwareChangeFailed(Exception e1)
        {
            this.Dispatcher.Invoke(() => Progress.Dismiss());
            MesBox.ShowUnexpected(e1);
            // The restore has its own try so a second failure is shown instead of escaping the
            // async void worker that awaited this method.
            try
            {
                await OnSetStreamingTiltValues(true);
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        public virtual void OnPrismMenuClick(object sender, EventArgs e)
        {
            try
            {
                Progress = new CustomProgressDialog(this);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_PrismMain);
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        async void MenuItemClick_PrismMain()
        {
            try
            {
                await Task.Run(async () =>
                {
                    await OnSetStreamingTiltValues(false);

                    await MeasureStopSyncDist();
                    // In data recorder mode the autolock item is left as it is; otherwise it is
                    // flipped before SetPrism applies the target set.
                    if (!TSControl.IsDataRecorderMode) { HardwareView.ViewAutolock.Item = !HardwareView.ViewAutolock.Item; }
                    await HardwareView.SetPrism(GlobalData.TargetSetData);
                    GlobalData.TargetSetData = TargetSetReg.ReadCurrent();
                    GlobalData.TSControl.SetTargetTypeChanged();

                    await OnSetStreamingTiltValues(true);
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    if (HardwareView.IsFinish)
                        Finish();
                });
            }
            catch (Exception e1)
            {
                await OnHardwareChangeFailed(e1);
            }
        }

        public virtual void OnLaserMenuClick(object sender, EventArgs e)
        {
            try
            {
                Progress = new CustomProgressDialog(this);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_LaserPointerMain);
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        async void MenuItemClick_LaserPointerMain()
        {
            try
            {
                await Task.Run(async () =>
                {
                    await OnSetStreamingTiltValues(false);

                    await MeasureStopSyncDist();                    
                    // Sets the item to the controller's current laser state rather than flipping
                    // it, so the view matches the device before SetLaserPointerState applies it.
                    HardwareView.ViewLaser.Item = GlobalData.TSControl.LaserPointer == TSControl.HardwareSwitch.On;
                    HardwareView.SetLaserPointerState(GlobalData.TargetSetData);
                    GlobalData.TargetSetData = TargetSetReg.ReadCurrent();
                    GlobalData.TSControl.SetTargetTypeChanged();

                    await OnSetStreamingTiltValues(true);
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    if (HardwareView.IsFinish)
                        Finish();
                });
            }
            catch (Exception e1)
            {
                await OnHardwareChangeFailed(e1);
            }
        }

        public virtual void OnLaserGreenMenuClick(object sender, EventArgs e)
        {
            try
            {
                Progress = new CustomProgressDialog(this);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_LaserGreenPointerMain);
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        async void MenuItemClick_LaserGreenPointerMain()
        {
            try
            {
                // Unlike the other laser path, tilt streaming is not paused here, so the catch
                // only closes the dialog and shows the error without switching streaming back on.
                await Task.Run(async () =>
                {
                    await MeasureStopSyncDist();
                    // Copies the green laser's current On state into the view item before applying
                    // it.
                    HardwareView.ViewLaserGreen.Item = GlobalData.TSControl.LaserPointerGreen == TSControl.HardwareSwitch.On;
                    await HardwareView.SetLaserPointerGreenStateAsync(GlobalData.TargetSetData);
                    GlobalData.TargetSetData = TargetSetReg.ReadCurrent();
                    GlobalData.TSControl.SetTargetTypeChanged();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    if (HardwareView.IsFinish)
                        Finish();
                });
            }
            catch (Exception e1)
            {
                this.Dispatcher.Invoke(() => Progress.Dismiss());
                MesBox.ShowUnexpected(e1);
            }
        }

        public virtual void OnTiltMenuClick(object sender, EventArgs e)
        {
            try
            {
                Progress = new CustomProgressDialog(this);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_TiltMenu);
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        async void MenuItemClick_TiltMenu()
        {
            try
            {
                await Task.Run(async () =>
                {
                    await MeasureStopSyncDist();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    // Opens the bubble screen only when Device reports no UtilityBubbleFragment is
                    // already present, so repeated clicks don't stack a second one.
                    if (!Device.FindFragment(typeof(UtilityBubbleFragment)))
                        this.StartActivityModule(typeof(UtilityBubbleActivity));                    
                });
            }
            catch (Exception e)
            {
                this.Dispatcher.Invoke(() => Progress.Dismiss());
                MesBox.ShowUnexpected(e);
            }
        }

        public virtual void OnTrackLightMenuClick(object sender, EventArgs e)
        {
            try
            {
                Progress = new CustomProgressDialog(this);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_TrackLightMain);
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        async void MenuItemClick_TrackLightMain()
        {
            try
            {
                await Task.Run(async () =>
                {
                    await MeasureStopSyncDist();
                    // Toggles the track light item and applies it; the target set and tilt
                    // streaming are left untouched in this path.
                    HardwareView.ViewTrackLight.Item = !HardwareView.ViewTrackLight.Item;
                    HardwareView.SetTrackLightState();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    if (HardwareView.IsFinish)
                        Finish();
                });
            }
            catch (Exception e1)
            {
                this.Dispatcher.Invoke(() => Progress.Dismiss());
                MesBox.ShowUnexpected(e1);
            }
        }


        public virtual void OnLumiguideMenuClick(object sender, EventArgs e)
        {
            try
            {
                Progress = new CustomProgressDialog(this);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_LumiguideMain);
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        async void MenuItemClick_LumiguideMain()
        {
            try
            {
                await Task.Run(async () =>
                {
                    await MeasureStopSyncDist();
                    // Same flow as the track light action: flip the item, apply it, and leave
                    // target set and tilt streaming alone.
                    HardwareView.ViewLumiguide.Item = !HardwareView.ViewLumiguide.Item;
                    HardwareView.SetLumiguideState();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    if (HardwareView.IsFinish)
                        Finish();
                });
            }
            catch (Exception e1)
            {
                this.Dispatcher.Invoke(() => Progress.Dismiss());
                MesBox.ShowUnexpected(e1);
            }
        }

        public virtual void OnStatusBarIconVisibleChanged(object sender, EventArgs e)
        {
            // sender carries a boxed bool; any other sender makes the cast throw, which the catch
            // reports through MesBox.
            try
            {
                // 네비게이션 바등이 노출될 경우에만 수행함.
                if ((bool)sender && this.GlobalData.TSControl != null && this.GlobalData.TSControl.ConnectionState == TSControl.TConnectionState.Tracking)
                {
                    // With the bar shown and the controller tracking, the hardware view and the
                    // controller's activity link are rebuilt against this activity's dispatcher.
                    HardwareView = new HardwareControlMoterView(this.GlobalData.TSControl);
                    GlobalData.TSControl.Activity = new ActivityWPF(this.Dispatcher);
                }
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }

        async Task OnSetStreamingTiltValues(bool mode)
        {
            // Every tilt streaming switch in this class goes through this call, so the autolock,
            // prism and laser pointer paths turn streaming off and on through
            // UtilityBubbleFragment.
            await UtilityBubbleFragment.SetStreamingTiltValues(mode);
        }

        public virtual bool DispatchKeyEvent(KeyEvent e)
        {

            // The base version handles no key and returns false; subclasses override it to consume
            // keys.
            return false;
        }
    }
}
