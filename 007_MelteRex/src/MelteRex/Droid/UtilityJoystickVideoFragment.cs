/*
 * Offers the same joystick rotation buttons and menu as the plain joystick fragment, but over live
 * video. ContentList is hidden, and the joystick panel is switched off through the vision view
 * model for as long as the fragment lives. OnStart links the vision and vision-tools view models
 * to this fragment and seeds the vision model with the target locked/prism state read from
 * GlobalData.TSControl. It then disables the fragment and starts video through VisionManager using
 * its current camera, zoom, quality and frame-rate values. The video-start callback re-enables the
 * fragment on the dispatcher and requests an overlay redraw, and OnDestroy disposes the view and
 * turns the joystick panel back on.
 */
using System;
using System.Threading.Tasks;

using ProjectSally.View;
using ProjectSally.ViewModel;

using Android.OS;
using Android.Views;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using BaseView = ObveDex.Mobile.Common.BaseView;

namespace MelteRex.Droid
{
    public partial class UtilityJoystickVideoFragment : BaseCoreFragment
    {

        #region Initialize

        public UtilityJoystickVideoFragment()
        {
            InitializeComponent();
            InitialzeControls(null, ContentList, ContentListButton);
            // Only visibility changes here: the list has already been set up by InitialzeControls
            // and is still passed to OnInitializeControls later.
            ContentList.Visibility = System.Windows.Visibility.Hidden;
            JoysticControl.DataContext = new ProjectSally.ViewModel.JoystickViewModel();
        }

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new UtilityJoystickView(dataCenter, GlobalData.TSControl);
        }

        protected override View InitializeControls(LayoutInflater inflater, ViewGroup container, BaseView input)
        {
            OnInitializeControls(input, ContentList);
            return null;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
                VisibleButtonCenter = true;
                VisibleButtonLeft = true;
                ButtonOKCaption = UtilityJoystickView.CaptureRotateHA0;
                ButtonCenterCaption = UtilityJoystickView.CaptureRotateVA90;
                ButtonLeftCaption = UtilityJoystickView.CaptureRotateFlip;

                if (GlobalData.TSControl != null)
                {
                    GlobalData.TSControl.AngleUpdateEnabled = true;
                }


                // Each vision setup step is skipped when VisionView or its view model is absent,
                // and video start below still runs.
                if (VisionView != null)
                {
                    var parentViewModel = VisionView.DataContext as ProjectSally.ViewModel.VisionViewModel;

                    if (parentViewModel != null)
                    {
                        parentViewModel.SubscribeSensorEvent();

                        // isLocked needs no initial value because out parameters are assigned by
                        // the callee, and the call overwrites the false on isPrism.
                        bool isLocked, isPrism = false;
                        TSControl.GetTargetLockedPrism(GlobalData.TSControl, out isLocked, out isPrism);
                        parentViewModel.SetTargetLockedPrism(isLocked, isPrism);

                        // This is set on every OnStart, so a restarted fragment links the models
                        // back to itself.
                        parentViewModel.ParentFragment = this;
                    }
                }

                if (VisionToolsView != null)
                {
                    var visionToolsViewModel = VisionToolsView.DataContext as VisionToolsViewModel;
                    if (visionToolsViewModel != null)
                    {
                        visionToolsViewModel.ParentFragment = this;
                    }
                }

                // This stays off until OnDestroy sets it back to true, so the joystick panel is
                // hidden while this video screen exists.
                SetIsVisibleJoystick(false);


                // The fragment stays disabled until the video-start callback below sets IsEnabled
                // again.
                this.IsEnabled = false;

                // This runs before StartVideoEx, whose arguments are all read from VisionManager's
                // current camera, zoom, quality and frame-rate values.
                ProjectSally.Ssi.VisionManager.InitializeCurrentParameter();

                ProjectSally.Ssi.VisionManager.StartVideoEx(ProjectSally.Ssi.VisionManager.CurrentCameraInformation,
                                                            ProjectSally.Ssi.VisionManager.CurrentZoomLevel,
                                                            ProjectSally.Ssi.VisionManager.VideoQuality,
                                                            ProjectSally.Ssi.VisionManager.CurrentFrameRate,
                                                                new System.Action<bool>((value) =>
                                                                {
                                                                    // The callback's work goes through
                                                                    // Activity.Dispatcher. The bool passed to the
                                                                    // callback is not inspected, so the fragment is
                                                                    // re-enabled whatever it reports.
                                                                    Activity.Dispatcher.Invoke(
                                                                                        async () =>
                                                                                        {
                                                                                            // The one-millisecond await yields, so the
                                                                                            // dispatched lambda returns before IsEnabled is set.
                                                                                            await Task.Delay(1);
                                                                                            this.IsEnabled = true;

                                                                                            // The null-conditional skips the redraw when no
                                                                                            // RedrawOverlay handler is set.
                                                                                            ProjectSally.ProjectManager.RedrawOverlay?.Invoke();
                                                                                        });

                                                                }));
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        private void DoWorkJobReturn(TSControl tsControl)
        {
            var ubv = Instance as UtilityBubbleView;
            if (GlobalData.IsJobRetrun && ubv != null)
            {
                GlobalData.IsJobRetrun = false;
                ubv.OnJobReturn();
            }
        }


        private void SetIsVisibleJoystick(bool value)
        {
            // No-op when the DataContext is not a VisionViewModel.
            var visionViewModel = VisionView.DataContext as VisionViewModel;

            if (visionViewModel != null)
            {
                visionViewModel.IsEnableJoystick = value;
            }
        }

        public override void OnPause()
        {
            try
            {
                // Only the base pause runs here; any exception it throws is shown instead of
                // propagated.
                base.OnPause();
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
                // Disposal is skipped when Instance is null or is not a UtilityJoystickView.
                base.OnDestroy();
                (Instance as UtilityJoystickView)?.Dispose();
                // Restores the joystick panel that OnStart turned off, after the view has been
                // disposed.
                SetIsVisibleJoystick(true);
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
                // item is pre-set so it can be passed by ref, and the switch acts on the value
                // GetMenuItem leaves in it.
                UtilityJoystickView.OptionMenuItem item = UtilityJoystickView.OptionMenuItem.UtilityRotateCenterSetting;

                if (SelectItemData.GetMenuItem(sender, ref item) == true)
                {
                    switch (item)
                    {
                        case UtilityJoystickView.OptionMenuItem.UtilityRotateInitSetting:
                            // Awaiting here keeps a TurnInitPosition failure inside the try, so it
                            // reaches MesBox.
                            if (view != null) await view.TurnInitPosition();
                            break;

                        case UtilityJoystickView.OptionMenuItem.UtilityRotateCenterSetting:
                            StartFragmentEx(typeof(UtilityJoystickSettingFragment));
                            break;
                    }
                }
                else
                {
                    // Unrecognised menu entries go to the base handler.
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
                // The Center button turns to VA90 after the base handler.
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
                // The OK button turns to HA0 after the base handler.
                base.OnButtonOKClick(sender, e);

                var view = Instance as UtilityJoystickView;
                if (view != null) view.TurnToHa0();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

    }
}
