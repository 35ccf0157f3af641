/*
 * Builds a hardware-control menu for the connected instrument and turns the user's toggles in it
 * into instrument commands. Derived views call the protected Add methods to append items to
 * ViewList, each seeded from the current TSControl state, then call SetEvent to hook their
 * SelectedChanged events; UnSetEvent removes the same handlers. Changes to the laser, green laser,
 * track light, lumiguide, autolock and vision toggles are passed to the public On... callbacks,
 * while a reticle change is written straight to the instrument. The public Set... methods check
 * preconditions, switch the target type where needed, apply the change and persist some settings,
 * and clear the toggle when a check fails.
 */
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Communications;
    using ProjectSally.Ssi;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds the instrument reference given to the constructor and the view objects created by the
    /// Add methods. Each View property stays null until its Add method runs, and SetEvent,
    /// UnSetEvent and the Set... methods depend on that.
    /// </summary>
    public abstract class BaseHardwareControlMoterView : ObveDex.Mobile.Common.BaseView
    {
        /// <summary>
        /// Set only while InitializeVisionItem assigns the vision toggle. OnVisionSelectedChanged
        /// checks it so that this assignment does not reach OnActionVisionChanged.
        /// </summary>
        private bool _OnActionVisionChangedBlock;

        /// <summary>
        /// Passed to ListTool.AddMenuItem by the Add methods that create generic menu entries, so
        /// it sets the control type of those entries.
        /// </summary>
        public ViewControlType ViewControlType { get; set; } = ViewControlType.Menu;

        /// <summary>
        /// Identifies generic menu entries through their item data. Startup is an alias with the
        /// same value as StartupMode, so the two compare equal.
        /// </summary>
        public enum MenuItem
        {
            Laser,
            TrackLight,
            ReticleLight,
            Bubble,
            Rotate,
            Search,
            JoyStick,
            TSMode,
            AutoLock,
            Battery,
            LockAndGo,
            AutoFocus,
            StatusLight,
            StartupMode,
            Startup = StartupMode,
            Vision,
        }

        /// <summary>
        /// Only stores the instrument. The reference may be null: the event handlers, IsSXSeries
        /// and the Set... paths check for null, but the Add methods dereference their argument
        /// without a check.
        /// </summary>
        public BaseHardwareControlMoterView(TSControl tscontrol)
        {
            this.TSControl = tscontrol;
        }

        #region Action
        /// <summary>
        /// Callback invoked when the autolock toggle changes; the host decides what to do,
        /// typically by calling SetAutoLockAsync. When it is null, a toggle change does nothing.
        /// </summary>
        public Action OnActionAutoLockChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Forwards the toggle event to OnActionAutoLockChanged. Any exception from the callback is
        /// shown through MesBox.ShowUnexpected instead of reaching the event source.
        /// </summary>
        private void OnAutolockSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.OnActionAutoLockChanged != null)
                {
                    this.OnActionAutoLockChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public Action OnActionLaserPointerChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Forwards the laser toggle event to OnActionLaserPointerChanged and reports any exception
        /// from the callback with MesBox.ShowUnexpected.
        /// </summary>
        private void OnLaserSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.OnActionLaserPointerChanged != null)
                {
                    this.OnActionLaserPointerChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public Action OnActionLaserPointerGreenChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Same forwarding pattern for the green laser toggle.
        /// </summary>
        private void OnLaserGreenSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.OnActionLaserPointerGreenChanged != null)
                {
                    this.OnActionLaserPointerGreenChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public Action OnActionTrackLightChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Same forwarding pattern for the track light toggle.
        /// </summary>
        private void OnTrackLightSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.OnActionTrackLightChanged != null)
                {
                    this.OnActionTrackLightChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public Action OnActionLumiguideChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Same forwarding pattern for the lumiguide toggle.
        /// </summary>
        private void OnLumiguideSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.OnActionLumiguideChanged != null)
                {
                    this.OnActionLumiguideChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Unlike the other toggles, this writes the selected level directly to the instrument. The
        /// cast requires SelectItemData.Data to hold a TSControl.ReticleSwitch, which
        /// AddReticleLight sets up through its StackList entries and initial value.
        /// </summary>
        private void OnReticleLightSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.TSControl != null)
                {
                    // If no instrument is attached the selection only changes in the view. An
                    // exception from the cast or the write is shown to the user.
                    this.TSControl.Reticle = (TSControl.ReticleSwitch)ViewReticleLight.SelectItemData.Data;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public Action OnActionVisionChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Returns early while _OnActionVisionChangedBlock is set, so programmatic updates are not
        /// reported as user changes.
        /// </summary>
        private void OnVisionSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._OnActionVisionChangedBlock)
                {
                    return;
                }

                if (this.OnActionVisionChanged != null)
                {
                    this.OnActionVisionChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region View
        public ViewBool ViewLaser
        {
            get;
            protected set;
        }

        public ViewBool ViewLaserGreen
        {
            get;
            protected set;
        }

        public ViewBool ViewTrackLight
        {
            get;
            protected set;
        }

        public ViewBool ViewLumiguide
        {
            get;
            protected set;
        }

        public ViewObject ViewReticleLight
        {
            get;
            protected set;
        }

        public ViewBool ViewAutolock
        {
            get;
            protected set;
        }

        public ViewDetail ViewAutoFocus
        {
            get;
            protected set;
        }

        public BaseViewObject ViewBattery
        {
            get;
            protected set;
        }

        /// <summary>
        /// Public flag with no logic attached here; it is only stored for callers.
        /// </summary>
        public bool IsFinish
        {
            get;
            set;
        }

        public ViewBool ViewVision
        {
            get;
            protected set;
        }

        /// <summary>
        /// Shows the toggle as on for any track light state other than OFF, so LOW and HIGH both
        /// appear as on.
        /// </summary>
        protected void AddTrackLight(TSControl tsControl)
        {
            bool flag = tsControl.Tracklight != TSControl.TracklightSwitch.OFF;
            ViewTrackLight = new ViewBool(flag);
            ViewTrackLight.TextMain = ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_TrackLight;
            ViewTrackLight.Image = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.Menu_TrackLight);
            ViewTrackLight.IsGoneIcon = true;
            ViewTrackLight.ViewControlType = ViewControlType.MenuBool;
            this.ViewList.Add(ViewTrackLight);
        }

        /// <summary>
        /// Shows the toggle as on for any lumiguide state other than OFF. The icon is the track
        /// light drawable.
        /// </summary>
        protected void AddLumiguide(TSControl tsControl)
        {
            bool flag = tsControl.Lumiguide != TSControl.LumiguideSwitch.OFF;
            ViewLumiguide = new ViewBool(flag);
            ViewLumiguide.TextMain = ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_Lumiguide;
            ViewLumiguide.Image = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.Menu_TrackLight);
            ViewLumiguide.IsGoneIcon = true;
            ViewLumiguide.ViewControlType = ViewControlType.MenuBool;
            this.ViewList.Add(ViewLumiguide);
        }

        /// <summary>
        /// The initial toggle value comes from the instrument's current autolock mode.
        /// </summary>
        protected void AddAutoLock(TSControl tsControl)
        {
            bool flag = tsControl.IsAutoLockMode();
            ViewAutolock = new ViewBool(flag);
            ViewAutolock.TextMain = ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_Autolock;
            ViewAutolock.Image = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.Menu_AutoLock);
            ViewAutolock.IsGoneIcon = true;
            ViewAutolock.ViewControlType = ViewControlType.MenuBool;
            this.ViewList.Add(ViewAutolock);
        }

        /// <summary>
        /// ListTool.AddMenuItem appends the entry. The code relies on that entry being last in the
        /// list when it fetches it to attach the "more" icon. ViewAutoFocus becomes null if the
        /// entry is not a ViewDetail.
        /// </summary>
        protected void AddAutoFocus(TSControl tsControl)
        {
            List<BaseViewObject> baselist = ViewList;
            ListTool.AddMenuItem(DrawableType.AutoFocus, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_AutoFocus, MenuItem.AutoFocus, ref baselist, ViewControlType);

            BaseViewObject temp = baselist[baselist.Count - 1];
            temp.ImageItemMenu = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.Icon_More);
            ViewAutoFocus = temp as ViewDetail;
        }

        /// <summary>
        /// The toggle is on unless the laser pointer state is OFF.
        /// </summary>
        protected void AddLaserPointer(TSControl tsControl)
        {
            bool flag = tsControl.LaserPointer != TSControl.HardwareSwitch.OFF;
            ViewLaser = new ViewBool(flag);
            ViewLaser.TextMain = ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_LaserPointer;
            ViewLaser.Image = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.Menu_LaserPointer);
            ViewLaser.IsGoneIcon = true;
            ViewLaser.ViewControlType = ViewControlType.MenuBool;
            this.ViewList.Add(ViewLaser);
        }

        /// <summary>
        /// Uses the same caption and icon as the red laser entry. This one adds the "more" item
        /// image and keeps its icon visible.
        /// </summary>
        protected void AddLaserPointerGreen(TSControl tsControl)
        {
            bool flag = tsControl.LaserPointerGreen != TSControl.HardwareSwitch.OFF;
            ViewLaserGreen = new ViewBool(flag);
            ViewLaserGreen.TextMain = ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_LaserPointer;
            ViewLaserGreen.Image = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.Menu_LaserPointer);
            ViewLaserGreen.ImageItemMenu = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.Icon_More);
            ViewLaserGreen.ViewControlType = ViewControlType.MenuBool;
            this.ViewList.Add(ViewLaserGreen);
        }

        /// <summary>
        /// Builds a select control with four options, OFF and ON1 to ON3, each carrying its
        /// ReticleSwitch value as data. Data is then set to the instrument's current level so that
        /// the matching option starts selected. The control type assigned last, MenuSelect, is the
        /// one that remains.
        /// </summary>
        protected void AddReticleLight(TSControl tsControl)
        {
            ViewReticleLight = new ViewObject();
            ViewReticleLight.ViewControlType = ViewControlType.Select;
            ViewReticleLight.TextMain = ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_ReticleLight;
            ViewReticleLight.Image = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.Menu_ReticleLight);
            ViewReticleLight.IsGoneIcon = true;
            ViewReticleLight.StackList.Add(new SelectItemData(TSControl.ReticleSwitch.OFF, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_ReticleLightOff));
            ViewReticleLight.StackList.Add(new SelectItemData(TSControl.ReticleSwitch.ON1, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_ReticleLightLevel1));
            ViewReticleLight.StackList.Add(new SelectItemData(TSControl.ReticleSwitch.ON2, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_ReticleLightLevel2));
            ViewReticleLight.StackList.Add(new SelectItemData(TSControl.ReticleSwitch.ON3, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_ReticleLightLevel3));
            ViewReticleLight.SelectItemData.Data = tsControl.Reticle;
            ViewReticleLight.ViewControlType = ViewControlType.MenuSelect;
            this.ViewList.Add(ViewReticleLight);
        }

        /// <summary>
        /// The icon is always the full-battery image. Only the text reflects the power source.
        /// </summary>
        protected void AddBattery(TSControl tsControl)
        {
            ViewBattery = new BaseViewObject();
            ViewBattery.Image = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.StatusBar_Batt5);
            ViewBattery.IsGoneIcon = true;

            string text = string.Empty;
            // On an external supply the text shows the external battery label instead of a
            // percentage.
            if (tsControl.BatteryInfo.Type == TSControl.CurrentUsed.EXBATTERY)
            {
                text = ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettings_ExternalBattery;
            }
            else
            {
                // For example, if the right battery is in use and reports 80, the caption becomes
                // "<Battery label> : 80 %".
                text = GetBatteryLevel(tsControl).ToString() + " %";
            }

            ViewBattery.TextMain = string.Format("{0} : {1}", ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_Battery, text);
            // Tags the entry as MenuItem.Battery so a menu handler can identify it by its data.
            ViewBattery.SelectItemData.Data = MenuItem.Battery;
            ViewBattery.ViewControlType = ViewControlType.Menu;
            this.ViewList.Add(ViewBattery);
        }

        protected void AddBubble(TSControl tsControl)
        {
            List<BaseViewObject> baselist = ViewList;
            ListTool.AddMenuItem(DrawableType.Menu_Bubble, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingSubMenu_Bubble, MenuItem.Bubble, ref baselist, ViewControlType);
        }

        protected void AddSearch(TSControl tsControl)
        {
            List<BaseViewObject> baselist = ViewList;
            ListTool.AddMenuItem(DrawableType.Menu_Search, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingSubMenu_Search, MenuItem.Search, ref baselist, ViewControlType);
        }

        protected void AddJoyStick(TSControl tsControl)
        {
            List<BaseViewObject> baselist = ViewList;
            ListTool.AddMenuItem(DrawableType.Menu_JoyStick, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingSubMenu_JoyStick, MenuItem.JoyStick, ref baselist, ViewControlType);
        }

        protected void AddLockAndGo(TSControl tsControl)
        {
        }

        protected void AddRotation(TSControl tsControl)
        {
            List<BaseViewObject> baselist = ViewList;
            ListTool.AddMenuItem(DrawableType.Menu_Turn, ObveDex.Mobile.App.Properties.Resources.CadControl_Rotation, MenuItem.Rotate, ref baselist, ViewControlType);
        }

        protected void AddStatusLight(TSControl tsControl)
        {
            List<BaseViewObject> baselist = ViewList;
            ListTool.AddMenuItem(DrawableType.StatusBar_Statuslight, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_StatusLight, MenuItem.StatusLight, ref baselist, ViewControlType);
        }

        /// <summary>
        /// The startup mode entry is added only when the Demo package check passes. Otherwise
        /// nothing is appended.
        /// </summary>
        protected void AddStartupMode(TSControl tsControl)
        {
            List<BaseViewObject> baselist = ViewList;
            if (AppPackageTool.CheckPackage(AppPackage.Demo))
            {
                ListTool.AddMenuItem(DrawableType.StatusBar_Startup, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsItem_StartupMode, MenuItem.StartupMode, ref baselist, ViewControlType);
            }
        }

        /// <summary>
        /// A null argument counts as visible, so the toggle starts on unless false is passed
        /// explicitly.
        /// </summary>
        protected void AddVision(bool? visible)
        {
            bool flag = !visible.HasValue || visible.Value;
            ViewVision = new ViewBool(flag);
            ViewVision.TextMain = ObveDex.Mobile.App.Properties.Resources.UtilityHardwareBubble_TitleVideo;
            ViewVision.Image = ObveDex.Mobile.App.AppResources.GetImage(DrawableType.StatusBar_video);
            ViewVision.IsGoneIcon = true;
            ViewVision.ViewControlType = ViewControlType.MenuBool;
            this.ViewList.Add(ViewVision);
        }
        #endregion

        /// <summary>
        /// Set by the constructor. Every Set... operation reads it instead of taking an instrument
        /// argument.
        /// </summary>
        protected TSControl TSControl
        {
            get;
            set;
        }

        /// <summary>
        /// Returns false with no instrument. Otherwise the static model-number check decides.
        /// </summary>
        public bool IsSXSeries
        {
            get
            {
                if (this.TSControl == null)
                {
                    return false;
                }

                return TSControl.IsSXSeries(this.TSControl.ModelNumber);
            }
        }

        public override void OnInitialzeView()
        {
        }

        /// <summary>
        /// 追加メニューアイテム
        /// </summary>
        /// <param name="list"></param>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                ListTool.AddMenuItem(DrawableType.Menu_Bubble, ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingSubMenu_Bubble, MenuItem.Bubble, ref list, ViewControlType.ListView);
                ListTool.AddMenuItem(DrawableType.Menu_Turn, ObveDex.Mobile.App.Properties.Resources.CadControl_Rotation, MenuItem.Rotate, ref list, ViewControlType.ListView);
            }
        }

        /// <summary>
        /// Subscribes only the views that an Add method has created, so call it after building the
        /// list. Calling it twice subscribes each handler twice, which makes every change fire
        /// twice. The battery and autofocus entries get no handler here.
        /// </summary>
        public virtual void SetEvent()
        {
            if (ViewLaser != null)
            {
                ViewLaser.SelectedChanged += OnLaserSelectedChanged;
            }

            if (ViewLaserGreen != null)
            {
                ViewLaserGreen.SelectedChanged += OnLaserGreenSelectedChanged;
            }

            if (ViewTrackLight != null)
            {
                ViewTrackLight.SelectedChanged += OnTrackLightSelectedChanged;
            }

            if (ViewLumiguide != null)
            {
                ViewLumiguide.SelectedChanged += OnLumiguideSelectedChanged;
            }

            if (ViewReticleLight != null)
            {
                ViewReticleLight.SelectedChanged += OnReticleLightSelectedChanged;
            }

            if (ViewAutolock != null)
            {
                ViewAutolock.SelectedChanged += OnAutolockSelectedChanged;
            }

            if (ViewVision != null)
            {
                ViewVision.SelectedChanged += OnVisionSelectedChanged;
            }
        }

        /// <summary>
        /// Mirrors SetEvent for the same views. Removing a handler that was never added has no
        /// effect.
        /// </summary>
        public virtual void UnSetEvent()
        {
            if (ViewLaser != null)
            {
                ViewLaser.SelectedChanged -= OnLaserSelectedChanged;
            }

            if (ViewLaserGreen != null)
            {
                ViewLaserGreen.SelectedChanged -= OnLaserGreenSelectedChanged;
            }

            if (ViewTrackLight != null)
            {
                ViewTrackLight.SelectedChanged -= OnTrackLightSelectedChanged;
            }

            if (ViewLumiguide != null)
            {
                ViewLumiguide.SelectedChanged -= OnLumiguideSelectedChanged;
            }

            if (ViewReticleLight != null)
            {
                ViewReticleLight.SelectedChanged -= OnReticleLightSelectedChanged;
            }

            if (ViewAutolock != null)
            {
                ViewAutolock.SelectedChanged -= OnAutolockSelectedChanged;
            }

            if (ViewVision != null)
            {
                ViewVision.SelectedChanged -= OnVisionSelectedChanged;
            }
        }

        /// <summary>
        /// Picks the reading for the power source the instrument reports in use. It returns 0 when
        /// there is no instrument or the type matches no case.
        /// </summary>
        protected static int GetBatteryLevel(TSControl tsControl)
        {
            int batteryLevel = 0;

            if (tsControl != null)
            {
                switch (tsControl.BatteryInfo.Type)
                {
                    case TSControl.CurrentUsed.BATTERY_LEFT:
                        batteryLevel = tsControl.BatteryInfo.BatteryLeft;
                        break;
                    case TSControl.CurrentUsed.BATTERY_RIGHT:
                        batteryLevel = tsControl.BatteryInfo.BatteryRight;
                        break;
                    case TSControl.CurrentUsed.EXBATTERY:
                        batteryLevel = tsControl.BatteryInfo.BatteryEx;
                        break;
                    default:
                        break;
                }
            }

            return batteryLevel;
        }

        #region AutoLock

        /// <summary>
        /// With an instrument attached, CheckAutoLockEnabled always returns true after moving the
        /// instrument to the prism target. The focus mode is changed before autolock is applied.
        /// Without an instrument the toggle is turned back off. ViewAutolock must already exist,
        /// because its Item supplies the requested state.
        /// </summary>
        public async System.Threading.Tasks.Task SetAutoLockAsync(TargetSetData targetSetData)
        {
            if (this.CheckAutoLockEnabled(this.TSControl, targetSetData))
            {
                await VisionManager.ChangeFocusModeAsync(true);

                await SetAutoLockMainAsync(this.TSControl, this.ViewAutolock.Item);
            }
            else
            {
                this.ViewAutolock.SelectItemData.Data = false;
            }
        }

        /// <summary>
        /// Order matters: a running measurement is stopped and awaited first, then the green laser
        /// is switched off on instruments that have one, and only then is autolock set.
        /// </summary>
        private static async System.Threading.Tasks.Task SetAutoLockMainAsync(TSControl tsControl, bool value)
        {
            if (tsControl != null)
            {
                if (tsControl.IsMeasureing)
                {
                    await TSControl.MeasureStopSyncDist();
                }

                if (tsControl.InstInformation.LaserPointerGreen)
                {
                    await tsControl.SetLaserPointerGreenStateAsync(null);
                }

                // The setting is persisted only when the instrument accepts the mode change. The
                // read-modify-write keeps the other stored hardware fields intact.
                if (tsControl.SetAutoLockMode(value))
                {
                    HardwarePrmIO hardwarePrmIO = new HardwarePrmIO();
                    hardwarePrmIO.Read();
                    hardwarePrmIO.AutoLock = value;
                    hardwarePrmIO.Write();
                }
            }
        }

        /// <summary>
        /// If the requested target is direct reflection, target-set entry 0 is made current and
        /// read; when that entry is also direct reflection, its type is set to Prism. An instrument
        /// on the direct-reflection target is switched to the prism target. Any non-null instrument
        /// passes.
        /// </summary>
        private bool CheckAutoLockEnabled(TSControl tsControl, TargetSetData targetSetData)
        {
            if (tsControl != null)
            {
                if (targetSetData.TargetType == TargetSetData.TargetTypeDefinition.DirectReflection)
                {
                    TargetSetReg.SetCurrentIndex(0);
                    targetSetData = TargetSetReg.ReadCurrent();
                    if (targetSetData.TargetType == TargetSetData.TargetTypeDefinition.DirectReflection)
                    {
                        targetSetData.TargetType = TargetSetData.TargetTypeDefinition.Prism;
                    }
                }

                if (tsControl.TargetType == TSControl.MsrTarget.TARGET_DR)
                {
                    tsControl.TargetType = TSControl.MsrTarget.TARGET_PR;
                }

                return true;
            }

            return false;
        }

        #endregion

        #region Laser

        private static bool CheckLaserEnabled(TSControl tsControl)
        {
            if (tsControl != null)
            {
                if (tsControl.TargetType != TSControl.MsrTarget.TARGET_DR)
                {
                    MesBox.ShowWarning(ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsMessage_NonPri);
                    return false;
                }

                if (tsControl.Tracklight != TSControl.TracklightSwitch.OFF)
                {
                    MesBox.ShowWarning(ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsMessage_LaserPointer);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes the state only for OFF to ON and ON to OFF. Asking for the current state, or any
        /// other switch value, leaves the instrument untouched.
        /// </summary>
        internal static void SetLaserPointer(TSControl tsControl, bool value)
        {
            if (tsControl != null)
            {
                switch (tsControl.LaserPointer)
                {
                    case TSControl.HardwareSwitch.OFF:
                        if (value)
                        {
                            tsControl.LaserPointer = TSControl.HardwareSwitch.ON;
                        }
                        break;
                    case TSControl.HardwareSwitch.ON:
                        if (!value)
                        {
                            tsControl.LaserPointer = TSControl.HardwareSwitch.OFF;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The lock state is captured before anything changes, so that TurnToLocked can turn back
        /// to the last locked angles if switching the target or laser loses the lock. A running
        /// measurement is stopped without waiting before the laser is switched. If the check fails,
        /// the toggle is turned back off.
        /// </summary>
        public void SetLaserPointerState(TargetSetData targetSetData)
        {
            bool isTarget = GetTargetLocked(this.TSControl);
            if (this.CheckLaserGreenEnabled(this.TSControl, targetSetData))
            {
                if (this.TSControl.IsMeasureing)
                {
                    TSControl.MeasureStopDist();
                }
                SetLaserPointer(this.TSControl, this.ViewLaser.Item);
                TurnToLocked(this.TSControl, isTarget);
            }
            else
            {
                this.ViewLaser.SelectItemData.Data = false;
            }
        }

        /// <summary>
        /// With an instrument attached, or in data recorder mode, the check passes and the toggle's
        /// state is applied. Otherwise the toggle is turned back off.
        /// </summary>
        public async System.Threading.Tasks.Task SetLaserPointerGreenStateAsync(TargetSetData targetSetData)
        {
            if (this.CheckLaserGreenEnabled(this.TSControl, targetSetData))
            {
                await SetLaserPointerGreenStateAsync(this.TSControl, this.ViewLaserGreen.Item);
            }
            else
            {
                this.ViewLaserGreen.SelectItemData.Data = false;
            }
        }

        /// <summary>
        /// In data recorder mode it returns true immediately and changes nothing on the instrument
        /// or the target set.
        /// </summary>
        private bool CheckLaserGreenEnabled(TSControl tsControl, TargetSetData targetSetData)
        {
            if (TSControl.IsDataRecorderMode)
            {
                return true;
            }

            if (tsControl != null)
            {
                // When the requested target is not direct reflection, target-set entry 1 is made
                // current and read, and its type is forced to DirectReflection. An active autolock
                // is then cleared in both the view and the instrument.
                if (targetSetData.TargetType != TargetSetData.TargetTypeDefinition.DirectReflection)
                {
                    TargetSetReg.SetCurrentIndex(1);
                    targetSetData = TargetSetReg.ReadCurrent();
                    if (targetSetData.TargetType != TargetSetData.TargetTypeDefinition.DirectReflection)
                    {
                        targetSetData.TargetType = TargetSetData.TargetTypeDefinition.DirectReflection;
                    }

                    if (ViewAutolock != null && ViewAutolock.Item)
                    {
                        ViewAutolock.SelectItemData.Data = false;
                        tsControl.SetAutoLockMode(false);
                    }
                }

                // The track light is turned off only when the instrument is already on the
                // direct-reflection target. If the target had to be changed, the track light is
                // left as it was.
                if (tsControl.TargetType != TSControl.MsrTarget.TARGET_DR)
                {
                    tsControl.TargetType = TSControl.MsrTarget.TARGET_DR;
                }
                else
                {
                    if (tsControl.Tracklight != TSControl.TracklightSwitch.OFF)
                    {
                        tsControl.Tracklight = TSControl.TracklightSwitch.OFF;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// レーザーポインター設定
        /// </summary>
        /// <param name="tsControl"></param>
        /// <param name="value"></param>
        private async static System.Threading.Tasks.Task SetLaserPointerGreenStateAsync(TSControl tsControl, bool value)
        {
            if (tsControl != null)
            {
                LaserPointerGreenPrmIO prmIO = new LaserPointerGreenPrmIO();
                prmIO.Read();

                switch (tsControl.LaserPointerGreen)
                {
                    // From OFF, turning on sends one parameter block with both the SX-series
                    // fields (operation and flash mode) and the S-series fields (distance -1.0 and
                    // high-power mode).
                    case TSControl.HardwareSwitch.OFF:
                        if (value)
                        {
                            TSControl.GreenLaserPrm prm = new TSControl.GreenLaserPrm();
                            prm.GreenLaserPrmSXSeries.OperationMode = prmIO.OperationMode;
                            prm.GreenLaserPrmSXSeries.FlashMode = prmIO.FlashMode;
                            prm.GreenLaserPrmSSeries.Distance = -1.0;
                            prm.GreenLaserPrmSSeries.OperationMode = prmIO.GreenHighPowerLaserMode;
                            await tsControl.SetLaserPointerGreenStateAsync(prm);

                        }
                        break;
                    case TSControl.HardwareSwitch.ON:
                        // From ON, turning off passes null, the same call SetAutoLockMainAsync and
                        // SetPrism use to switch the green laser off. Any other switch state is
                        // left unchanged.
                        if (!value)
                        {
                            await tsControl.SetLaserPointerGreenStateAsync(null);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region TrackLight

        /// <summary>
        /// Returns false and clears the toggle when the red laser pointer is on, since the track
        /// light is refused in that case. Otherwise it applies the toggle and returns true.
        /// </summary>
        public bool SetTrackLightState()
        {
            if (CheckTrackLightEnabled(this.TSControl))
            {
                SetTrackLight(this.TSControl, this.ViewTrackLight.Item);
                return true;
            }
            else
            {
                this.ViewTrackLight.SelectItemData.Data = false;
                return false;
            }
        }

        /// <summary>
        /// Only the red laser pointer being ON blocks the change, and a warning is shown when it
        /// does. A null instrument also passes, and SetTrackLight then does nothing.
        /// </summary>
        private static bool CheckTrackLightEnabled(TSControl tsControl)
        {

            if (tsControl != null)
            {
                if (tsControl.LaserPointer == TSControl.HardwareSwitch.ON)
                {
                    MesBox.ShowWarning(ObveDex.Mobile.App.Properties.Resources.UtilityHardwareSettingsMessage_TrackLight);
                    return false;
                }

                return true;
            }

            return true;
        }
        /// <summary>
        /// Turning on always selects LOW. Turning off works from LOW or HIGH, and a HIGH light that
        /// stays on is left at HIGH.
        /// </summary>
        private void SetTrackLight(TSControl tsControl, bool value)
        {
            if (tsControl != null)
            {
                switch (tsControl.Tracklight)
                {
                    case TSControl.TracklightSwitch.OFF:
                        if (value)
                        {
                            tsControl.Tracklight = TSControl.TracklightSwitch.LOW;
                        }
                        break;
                    case TSControl.TracklightSwitch.LOW:
                    case TSControl.TracklightSwitch.HIGH:
                        if (!value)
                        {
                            tsControl.Tracklight = TSControl.TracklightSwitch.OFF;
                        }
                        break;
                    default:
                        break;
                }

                // The requested value is persisted whenever an instrument exists, even if the
                // switch state did not need to change.
                HardwarePrmIO hardwarePrmIO = new HardwarePrmIO();
                hardwarePrmIO.Read();
                hardwarePrmIO.TrackLight = value;
                hardwarePrmIO.Write();
            }
        }
        #endregion

        #region Lumiguide

        /// <summary>
        /// ViewLumiguide must exist because its Item supplies the requested state. SetLumiguide is
        /// async void, so this returns before the change is made.
        /// </summary>
        public void SetLumiguideState()
        {
            SetLumiguide(this.TSControl, this.ViewLumiguide.Item);
        }

        private async void SetLumiguide(TSControl tsControl, bool value)
        {
            if (tsControl != null)
            {
                // Any running measurement is stopped and awaited before the lumiguide state
                // changes.
                if (tsControl.IsMeasureing)
                {
                    await TSControl.MeasureStopSyncDist();
                }

                // Turning on from OFF selects ON_NORMAL. Every other state, including any value
                // not listed, is turned OFF when the toggle is off.
                switch (tsControl.Lumiguide)
                {
                    case TSControl.LumiguideSwitch.OFF:
                        if (value)
                        {
                            tsControl.Lumiguide = TSControl.LumiguideSwitch.ON_NORMAL;
                        }
                        break;
                    case TSControl.LumiguideSwitch.ON_LOW:
                    case TSControl.LumiguideSwitch.ON_NORMAL:
                    case TSControl.LumiguideSwitch.ON_HIGH:
                    default:
                        if (!value)
                        {
                            tsControl.Lumiguide = TSControl.LumiguideSwitch.OFF;
                        }
                        break;
                }
            }
        }

        #endregion

        #region AutoFocus

        public void AutoFocus()
        {
            TSControl.FocusAutoAdjustmentNoThread(true);
        }

        #endregion

        #region 姿勢

        /// <summary>
        /// Lock state is read only for the TRRISERIES_ETC remote station. For any other station, or
        /// when there is no instrument, it reports not locked.
        /// </summary>
        private static bool GetTargetLocked(TSControl tsControl)
        {
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                return tsControl == null ? false : tsControl.SensorData.IsTargetLocked;
            }

            return false;
        }

        /// <summary>
        /// Turns back only when the target was locked before (flag), is not locked now, both the
        /// last locked and the current angles are available, and the two sets are close according
        /// to IsTurnTo.
        /// </summary>
        private static void TurnToLocked(TSControl tsControl, bool flag)
        {
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                if ((tsControl != null &&
                    !tsControl.SensorData.IsTargetLocked) &&
                    flag)
                {
                    Angle ha, va, ha2, va2;

                    if (tsControl.SensorData.GetLastAnglesLocked(out ha, out va) &&
                        tsControl.SensorData.GetLastAngles(out ha2, out va2))
                    {
                        if (IsTurnTo(ha, ha2, va, va2))
                        {
                            tsControl.TurnTo(ha, va, true, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when both the horizontal and the vertical difference, taken as absolute
        /// values, are within the fixed threshold.
        /// </summary>
        private static bool IsTurnTo(Angle ha, Angle haNow, Angle va, Angle vaNow)
        {
            Angle unitSubTurn = (Angle)0.0029088820866572155;

            double haValue = Math.Abs(GetDiffAngle(ha, haNow));
            double vaValue = Math.Abs(GetDiffAngle(va, vaNow));

            return (haValue <= unitSubTurn &&
                vaValue <= unitSubTurn);
        }

        /// <summary>
        /// A normalized difference above π has 2π subtracted, giving a signed result. For example,
        /// a difference of 340° in radians becomes -20°, so angles on either side of zero compare
        /// as close.
        /// </summary>
        private static Angle GetDiffAngle(Angle a, Angle b)
        {
            Angle result = Angle.Normalization(a - b);

            if (result > Math.PI)
            {
                result -= 2 * Math.PI;
                return result;
            }

            return result;
        }
        #endregion

        #region Prism設定

        /// <summary>
        /// The original target type is saved before targetSetData is replaced. A direct-reflection
        /// request makes target-set entry 0 current, and any other request makes entry 1 current.
        /// The entry read back is then applied to the instrument. The focus mode change and the
        /// measurement stop are awaited first.
        /// </summary>
        public async System.Threading.Tasks.Task SetPrism(TargetSetData targetSetData)
        {
            TSControl tsControl = this.TSControl;
            if (tsControl != null)
            {
                await VisionManager.ChangeFocusModeAsync(true);

                if (tsControl.IsMeasureing)
                {
                    await ObveDex.Mobile.Communications.TSControl.MeasureStopSyncDist();
                }

                TargetSetData.TargetTypeDefinition type = targetSetData.TargetType;
                if (targetSetData.TargetType == TargetSetData.TargetTypeDefinition.DirectReflection)
                {
                    TargetSetReg.SetCurrentIndex(0);
                    targetSetData = TargetSetReg.ReadCurrent();
                }
                else
                {
                    TargetSetReg.SetCurrentIndex(1);
                    targetSetData = TargetSetReg.ReadCurrent();
                }

                TargetSetTool.SetTSControl(this.TSControl, targetSetData);

                // After the instrument is configured, a direct-reflection request also switches
                // the green laser off on instruments that have one, except in data recorder mode.
                if (type == TargetSetData.TargetTypeDefinition.DirectReflection)
                {
                    if (TSControl.IsDataRecorderMode)
                    {
                        return;
                    }

                    if (tsControl.InstInformation.LaserPointerGreen)
                    {
                        await tsControl.SetLaserPointerGreenStateAsync(null);
                    }
                }
            }
        }

        #endregion

        #region Vision
        /// <summary>
        /// Copies the global vision visibility into the toggle. The block flag is raised around the
        /// assignment so that the change does not reach OnActionVisionChanged.
        /// </summary>
        public void InitializeVisionItem()
        {
            this._OnActionVisionChangedBlock = true;
            if (this.ViewVision != null)
            {
                this.ViewVision.Item = VisionVisibleTool.VisibleVision;
            }
            this._OnActionVisionChangedBlock = false;
        }
        #endregion

        /// <summary>
        /// Builds a new single-entry list each time it is read, holding only the Settings caption
        /// tagged with PopupMenuItem.Settings.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> items = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonCaption_Settings, PopupMenuItem.Settings, ref items);
                return items;
            }
        }

        /// <summary>
        /// FocusPointDisplay shares its value with Settings, so a handler cannot tell the two
        /// apart.
        /// </summary>
        public enum PopupMenuItem
        {
            Settings,
            FocusPointDisplay = Settings,
        }

    }
}
