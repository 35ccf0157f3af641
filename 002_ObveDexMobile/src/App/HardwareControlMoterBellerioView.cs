/*
 * Builds a two-row settings screen with on/off switches for the laser pointer and Lumiguide, set
 * from the current TSControl state. Switch changes are forwarded to the owner through two Action
 * callbacks. The owner attaches the switches with SetEvent and detaches them with UnSetEvent.
 * SetLaserPointerState and SetLumiguideState each switch the other device off before applying
 * their own switch value.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// プロパティ画面の操作設定
    /// </summary>
    public class HardwareControlMoterBellerioView : BaseView
    {
        /// <summary>
        /// Kept for the state setters. When it is null, Initialize builds nothing, ViewLaser and
        /// ViewLumiguide stay null, and SetEvent and UnSetEvent skip them.
        /// </summary>
        private TSControl TSControl { get; set; }

        public Action OnActionLaserPointerChanged { get; set; }
        public Action OnActionLumiguidChanged { get; set; }

        #region PrivateConstructors
        /// <summary>
        /// プロパティ画面の操作設定
        /// </summary>
        public HardwareControlMoterBellerioView(TSControl tscontrol)
        {
            this.TSControl = tscontrol;
            Initialize(tscontrol);
        }
        #endregion PrivateConstructors

        #region Events
        /// <summary>
        /// Each call adds the handlers again, so calling it twice without UnSetEvent makes each
        /// callback run twice per change.
        /// </summary>
        public void SetEvent()
        {
            if (ViewLaser != null)
            {
                ViewLaser.SelectedChanged += OnLaserSelectedChanged;
            }
            if (ViewLumiguide != null)
            {
                ViewLumiguide.SelectedChanged += OnLumiguideSelectedChanged;
            }
        }

        public void UnSetEvent()
        {
            if (ViewLaser != null)
            {
                ViewLaser.SelectedChanged -= OnLaserSelectedChanged;
            }
            if (ViewLumiguide != null)
            {
                ViewLumiguide.SelectedChanged -= OnLumiguideSelectedChanged;
            }
        }

        private void OnLaserSelectedChanged(object sender, EventArgs e)
        {
            // An exception thrown by the owner's callback is shown through MesBox.ShowUnexpected
            // instead of escaping from the switch event.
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

        private void OnLumiguideSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.OnActionLumiguidChanged != null)
                {
                    this.OnActionLumiguidChanged();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion Events

        #region PublicOverridables
        public override void OnInitialzeView() { }

        /// <summary>
        /// レーザーポインタ-オン/オフの状態を設定します。
        /// </summary>
        public void SetLaserPointerState()
        {
            // Lumiguide is forced off first and then the laser follows the switch, so turning the
            // laser on also ends Lumiguide.
            SetLumiguide(TSControl, false);
            BaseHardwareControlMoterView.SetLaserPointer(TSControl, ViewLaser.Item);
        }

        /// <summary>
        /// Lumiguideのオン/オフの状態を設定します。
        /// </summary>
        public void SetLumiguideState()
        {
            // The mirror of SetLaserPointerState: the laser goes off first, then Lumiguide follows
            // its switch.
            BaseHardwareControlMoterView.SetLaserPointer(TSControl, false);
            SetLumiguide(TSControl, ViewLumiguide.Item);
        }

        public ViewBool ViewLaser { get; private set; }

        public ViewBool ViewLumiguide { get; private set; }
        #endregion PublicOverridables

        #region
        /// <summary>
        /// Lumiguideのモード設定
        /// </summary>
        private static void SetLumiguide(TSControl tsControl, bool value)
        {
            if (tsControl == null) { return; }
            // Writes only on a real change. OFF with true becomes ON_NORMAL, and any non-OFF mode
            // with false becomes OFF. A mode other than ON_NORMAL is kept when the switch is true.
            if (tsControl.Lumiguide == TSControl.LumiguideSwitch.OFF)
            {
                if (value)
                {
                    tsControl.Lumiguide = TSControl.LumiguideSwitch.ON_NORMAL;
                }
            }
            else
            {
                if (!value)
                {
                    tsControl.Lumiguide = TSControl.LumiguideSwitch.OFF;
                }
            }
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// 表示オブジェクトの生成
        /// </summary>
        private void Initialize(TSControl tsControl)
        {
            if (tsControl == null) { return; }
            bool itemCheck = false;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.MainMenu_Utility_HardSett; //"機器設定";
            LayoutType = LayoutType.SubMenu;

            //レーザーポインタの装置
            itemCheck = (tsControl.LaserPointer != TSControl.HardwareSwitch.OFF);
            ViewLaser = new ViewBool(itemCheck);
            ViewLaser.TextMain = Resources.UtilityHardwareSettingsItem_LaserPointer;
            ViewLaser.Image = AppResources.GetImage(DrawableType.Menu_LaserPointer);
            ViewLaser.IsGoneIcon = true;
            ViewList.Add(ViewLaser);

            //Lumiguideの装置
            itemCheck = (tsControl.Lumiguide != TSControl.LumiguideSwitch.OFF);
            ViewLumiguide = new ViewBool(itemCheck);
            ViewLumiguide.TextMain = Resources.UtilityHardwareSettingsItem_Lumiguide;
            ViewLumiguide.Image = AppResources.GetImage(DrawableType.Menu_TrackLight);
            ViewLumiguide.IsGoneIcon = true;
            ViewList.Add(ViewLumiguide);

            //現在の値を設定
            ViewLaser.Item = tsControl.LaserPointer == TSControl.HardwareSwitch.ON;
            ViewLumiguide.Item = (tsControl.Lumiguide != TSControl.LumiguideSwitch.OFF);
        }
        #endregion PrivateMethods
    }
}
