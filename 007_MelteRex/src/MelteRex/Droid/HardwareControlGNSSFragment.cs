/*
 * Fragment for the GNSS hardware control menu: it builds the menu view, opens a sub-screen for
 * each chosen menu item, and switches the receiver's inertial navigation when the view's IMU
 * selection changes. View events and the IMU handler are attached in OnStart and detached in
 * OnPause. IMU changes run behind a progress dialog that is dismissed when they finish.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid {
    public class HardwareControlGNSSFragment : BaseReferencePositionFragment {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter) {
            // Base RTK items are shown when a GNSS survey has started or the global flag for base
            // RTK display is set.
            var isShowBaseRTK = GlobalData.IsGNSSStartSurvey || GlobalData.IsGNSSShowBaseRTKForR4s;
            return new HardwareControlGNSSView(GlobalData.GNSSControl, isShowBaseRTK);
        }

        public override void OnStart() {
            base.OnStart();

            if (Instance is HardwareControlGNSSView view) {
                view.SetEvent();
                view.IMUSelectChanged += OnIMUSelectChanged;
            }
        }

        public override void OnPause() {
            base.OnPause();

            if (Instance is HardwareControlGNSSView view) {
                // Detached before UnSetEvent, reversing the order of attaching in OnStart, so no
                // handler stays on the view while paused.
                view.IMUSelectChanged -= OnIMUSelectChanged;
                view.UnSetEvent();
            }
        }

        protected override async void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e) {
            try {
                var data = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // Starting value only; GetMenuItem fills it by ref, and when it returns false or
                // the item is not a ViewDetail nothing is opened.
                HardwareControlGNSSView.MenuItem result = HardwareControlGNSSView.MenuItem.RTKRoverRadioSetting;
                if (data != null && SelectItemData.GetMenuItem(data, ref result)) {
                    switch (result) {
                    case HardwareControlGNSSView.MenuItem.RTKBaseReferencePosition: //RTK基準局 参照点情報
                        StartFragmentEx(typeof(HardwareControlAntennaGNSSFragment));
                        break;
                    case HardwareControlGNSSView.MenuItem.RTKRoverRadioSetting: //RTKローバー無線設定
                        StartFragmentEx(typeof(HardwareControlSkyPlotTabFragment));
                        break;
                    case HardwareControlGNSSView.MenuItem.SurveyParameter: //設定(R-7)：①局パラメータ⇒受信機情報 or ②局パラメータ⇒受信高情報へ
                        StartFragment(typeof(HardwareControlGNSSRoverPrmFragment));
                        break;
                    case HardwareControlGNSSView.MenuItem.MeasuringBasePrm: // 設定(R-8)：計測基本パラメータ
                        // Requires a selected job; a job whose coordinate system number is zero or
                        // less then gets a warning and the job editing activity instead, while a
                        // null job info goes on to the base parameter screen.
                        if (await CheckJobSelect()) {
                            var appInfoService = GlobalData.DataCenter;
                            if (appInfoService.JobInfo != null && appInfoService.JobInfo.CoordinateSystemNo <= 0) {
                                await MesBox.ShowWarningAsync("座標系パラメータを設定して下さい。");
                                ActivityParents.StartActivityModule(typeof(JobEditGNSSActivity));
                            }
                            else {
                                StartFragment(typeof(HardwareControlGNSSBasePrmFragment));
                            }
                        }
                        break;
                    case HardwareControlGNSSView.MenuItem.ReceiverInfo: // 設定(R-10)：受信機情報
                    // Receiver info and any unlisted item open the instrument screen.
                    default:
                        StartFragmentEx(typeof(HardwareControlInstrumentGNSSFragment));
                        break;
                    }
                }
            }
            catch (Exception exp) {
                MesBox.ShowUnexpected(exp);
            }
        }

        private void OnIMUSelectChanged(object sender, EventArgs e) {
            Progress = new CustomProgressDialog(Activity);
            Progress.Message = AppResources.CommonMessage_ProgressDoing;
            // The dialog's display starts the change, which dismisses the dialog at its end.
            Progress.Show(IMUSelectChangeMain);
        }

        private async void IMUSelectChangeMain() {
            try {
                if (Instance is HardwareControlGNSSView view) {
                    // Checked turns on extrapolate mode and IMU streaming; unchecked turns both
                    // off. Each path waits 2000 ms between the mode change and the streaming
                    // change.
                    if (view.ViewIMU.Item) {
                        await GlobalData.GNSSControl.SetInertialNavigationMode(GNSSControl.InertialNavigationMode.Extrapolate);
                        await Task.Delay(2000);
                        await GlobalData.GNSSControl.SetStreamingImuData(true);
                    }
                    else {
                        await GlobalData.GNSSControl.SetInertialNavigationMode(GNSSControl.InertialNavigationMode.Off);
                        await Task.Delay(2000);
                        await GlobalData.GNSSControl.SetStreamingImuData(false);
                    }
                }
            }
            catch (Exception exp) {
                MesBox.ShowUnexpected(exp);
            }
            // Placed after the catch so the dialog closes even when a GNSS call fails.
            Progress.Dismiss();
        }
    } //End of class HardwareControlGNSSFragment
} //End of namespace MelteRex.Droid
