/*
 * Android fragment for the GNSS antenna settings screen; it creates its view from the shared GNSS
 * controller and ties the view's events to the fragment's lifecycle, showing any error in a
 * handler instead of throwing it.
 */
using Android.Content;
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;

namespace MelteRex.Droid {
    public class HardwareControlAntennaGNSSFragment : BaseInitSettFragment {
        protected override BaseView OnCreateInstance(DataCenter dataCenter) {
            // True only when the hosting activity is UtilityCalibrationSubMenuActivity; a null
            // activity gives false.
            var isFromUtility = Activity != null && Activity is UtilityCalibrationSubMenuActivity;
            return new HardwareControlAntennaGNSSView(GlobalData.GNSSControl, isFromUtility);
        }

        public override void OnResume() {
            try {
                base.OnResume();
                // Events are set and controls reinitialized only if the instance is a
                // BaseMeasureSettingGNSSView; OnStop removes the same events.
                var view = Instance as BaseMeasureSettingGNSSView;
                if (view != null) {
                    view.SetEvent();
                    ReinitializeControls(view);
                }
            }
            catch (Exception exp) {
                MesBox.ShowUnexpected(exp);
            }
        }

        public override void OnStop() {
            try {
                base.OnStop();
                var view = Instance as BaseMeasureSettingGNSSView;
                if (view != null) {
                    view.UnSetEvent();
                }
            }
            catch (Exception exp) {
                MesBox.ShowUnexpected(exp);
            }
        }

        public override void OnDoWork() {
            try {
                // Work runs only when the instance is a HardwareControlAntennaGNSSView.
                if (Instance is HardwareControlAntennaGNSSView view) {
                    view.DoWork();
                }
            }
            catch (Exception exp) {
                MesBox.ShowUnexpected(exp);
            }
        }
    } //End of class HardwareControlAntennaGNSSFragment
} //End of namespace MelteRex.Droid
