/*
 * Drives a joystick rotation screen. The constructor builds the content list, gives the joystick
 * control its own JoystickViewModel, and OnCreateInstance makes a UtilityJoystickView over
 * GlobalData.TSControl to serve as Instance. OnStart shows three buttons whose captions come from
 * that view, and each click calls the matching turn command on Instance. The options menu either
 * awaits an initial-position turn or opens UtilityJoystickSettingFragment. The vision hooks pass
 * the vision controls to the base class and relay visibility and menu events to its module
 * methods, and every handler reports exceptions through MesBox.ShowUnexpected so none escape.
 */
using System;

using ProjectSally.View;
using ProjectSally.ViewModel;

using Android.OS;
using Android.Views;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using BaseView = ObveDex.Mobile.Common.BaseView;

#pragma warning disable 1591

namespace MelteRex.Droid
{
    public partial class UtilityJoystickFragment : BaseCoreFragment
    {

        #region Initialize

        public UtilityJoystickFragment()
        {
            InitializeComponent();
            // This runs in the constructor, so ContentList is set up before InitializeControls
            // later passes it to OnInitializeControls.
            InitialzeControls(null, ContentList, ContentListButton);
            // Each fragment instance gets a fresh JoystickViewModel, and nothing else in this
            // class keeps a reference to it.
            JoysticControl.DataContext = new ProjectSally.ViewModel.JoystickViewModel();
        }

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view captures whatever GlobalData.TSControl holds at creation time. The handlers
            // below cast Instance back to UtilityJoystickView.
            return new UtilityJoystickView(dataCenter, GlobalData.TSControl);
        }

        protected override View InitializeControls(LayoutInflater inflater, ViewGroup container, BaseView input)
        {
            OnInitializeControls(input, ContentList);
            // No inflated Android View is supplied from here; setup happens on ContentList through
            // OnInitializeControls instead.
            return null;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Captions pair with the click handlers: OK turns to HA0, Center turns to VA90,
                // and Left flips.
                VisibleButtonOK = true;
                VisibleButtonCenter = true;
                VisibleButtonLeft = true;
                ButtonOKCaption = UtilityJoystickView.CaptureRotateHA0;
                ButtonCenterCaption = UtilityJoystickView.CaptureRotateVA90;
                ButtonLeftCaption = UtilityJoystickView.CaptureRotateFlip;

                // Angle updates are switched on only when a TSControl exists, and with null the
                // buttons are still shown.
                if (GlobalData.TSControl != null)
                {
                    GlobalData.TSControl.AngleUpdateEnabled = true;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnDestroy()
        {
            try
            {
                // Disposal follows the base teardown. The null-conditional skips it when Instance
                // is null or is not a UtilityJoystickView.
                base.OnDestroy();

                (Instance as UtilityJoystickView)?.Dispose();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        #endregion

        #region Event

        protected override async void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                var view = Instance as UtilityJoystickView;
                // item is assigned first so it can be passed by ref. GetMenuItem may overwrite it,
                // and the switch acts on whatever value it holds afterwards.
                UtilityJoystickView.OptionMenuItem item = UtilityJoystickView.OptionMenuItem.UtilityRotateCenterSetting;

                if (SelectItemData.GetMenuItem(sender, ref item) == true)
                {
                    switch (item)
                    {
                        case UtilityJoystickView.OptionMenuItem.UtilityRotateInitSetting:
                            // Awaiting inside this async void handler keeps a TurnInitPosition
                            // failure inside the try, so it reaches MesBox instead of escaping.
                            if (view != null) await view.TurnInitPosition();
                            break;

                        case UtilityJoystickView.OptionMenuItem.UtilityRotateCenterSetting:
                            StartFragmentEx(typeof(UtilityJoystickSettingFragment));
                            break;
                    }
                }
                else
                {
                    // Menu entries that GetMenuItem does not recognise fall back to the base
                    // handler.
                    base.OnOptionsItemSelected(sender, e);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                // The base handler runs first, then the flip. Without a UtilityJoystickView, only
                // the base behaviour happens.
                base.OnButtonLeftClick(sender, e);

                var view = Instance as UtilityJoystickView;
                if (view != null) view.TurnToFlip();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonCenterClick(sender, e);

                var view = Instance as UtilityJoystickView;
                if (view != null) view.TurnToVa90();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                var view = Instance as UtilityJoystickView;
                if (view != null) view.TurnToHa0();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnInitializeVisionModule(bool doVisionCommand)
        {
            // The vision controls are handed over before the base module call runs.
            InitializeVisionView();
            base.OnInitializeVisionModule(doVisionCommand);
        }

        private void InitializeVisionView()
        {
            // The as-casts give null when a DataContext is of another type, and those nulls are
            // passed on unchanged.
            var visionViewModel = VisionView.DataContext as VisionViewModel;
            var visionToolsViewModel = VisionToolsView.DataContext as VisionToolsViewModel;
            var videoControl = VideoControl;
            var background = GridName;

            InitializeVisionView(visionViewModel, visionToolsViewModel, videoControl, background);
        }

        public override void OnSubscribeSensorEvent()
        {
            // Does nothing while VisionViewModel is null.
            VisionViewModel?.SubscribeSensorEvent();
        }


        protected override void OnVisionVisibleChanged(bool visible)
        {
            VisionVisibleChangedModule(visible);
        }

        public override void OnVisionMenuClick(object sender, EventArgs e)
        {
            VisionMenuClickModule();
        }

        #endregion
    }
}
