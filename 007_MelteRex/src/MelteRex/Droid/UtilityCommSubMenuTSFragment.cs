/*
 * Shows the menu for connecting to the instrument and opens the chosen parameter screen. The view
 * is built over the shared GlobalData.TSControl. Its events are hooked on start, then unhooked and
 * view.DoWork runs on stop. List clicks call DoWork and then start one of three parameter
 * fragments, with or without a ParcelableData argument. Option-menu clicks disconnect, open the
 * Wi-Fi screens, or reset the Wi-Fi password. Every handler shows any exception through MesBox
 * instead of letting it escape the Android callback.
 */
using System;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// Instrument-communication menu: the instrument model to connect, and for that model the
    /// connect and settings entries. The chosen model is saved before each entry opens, because
    /// the connection screens read it from the settings.
    /// </summary>
    public class UtilityCommSubMenuTSFragment : BaseFragment
    {
        #region Override method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view gets the instrument control held in GlobalData, not one created for this
            // fragment, so a connection made elsewhere is the one this menu works on.
            return new UtilityCommSubMenuTSView(GlobalData.TSControl);
        }

        public override void OnStart()
        {
            try
            {
                // The base start runs first; the view is read only after it.
                base.OnStart();
                // The as cast gives null when Instance is missing or of another view type, and
                // then the start does nothing beyond the base call.
                UtilityCommSubMenuTSView view = this.Instance as UtilityCommSubMenuTSView;
                if (view != null)
                {
                    // The entries of the saved model are shown first, then follow the selection.
                    view.SetEvent();
                    // The controls are refreshed only after the events are hooked.
                    this.ReinitializeControls(this.Instance);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lifecycle step is reported to the user rather than thrown out
                // of OnStart.
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnStop()
        {
            try
            {
                UtilityCommSubMenuTSView view = this.Instance as UtilityCommSubMenuTSView;
                if (view != null)
                {
                    // Teardown mirrors OnStart: events come off, DoWork runs, and base.OnStop
                    // comes last.
                    view.UnSetEvent();
                    view.DoWork();
                }
                base.OnStop();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                UtilityCommSubMenuTSView view = this.Instance as UtilityCommSubMenuTSView;
                // The clicked row must be a ViewDetail whose data is a MenuItem value; any other
                // row is ignored.
                ViewDetail item = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                if (view != null && item != null && item.SelectItemData.Data is UtilityCommSubMenuTSView.MenuItem)
                {
                    // DoWork runs before any screen is started, and also for a MenuItem value that
                    // matches no case below, in which case nothing opens.
                    view.DoWork();
                    // A connect entry passes parcel data, so the next screen tries the last
                    // connection at once; a settings entry opens the screen to choose one.
                    switch ((UtilityCommSubMenuTSView.MenuItem)item.SelectItemData.Data)
                    {
                        // Both the Bluetooth and the no-Bluetooth motor entries lead to the same
                        // motor parameter screen.
                        case UtilityCommSubMenuTSView.MenuItem.TSMotorConnection:
                        case UtilityCommSubMenuTSView.MenuItem.TSMotorNoBTConnection:
                            this.StartFragment(typeof(UtilityCommPrmTSMoterFragment), new ParcelableData());
                            break;
                        case UtilityCommSubMenuTSView.MenuItem.TSMotorSettings:
                        case UtilityCommSubMenuTSView.MenuItem.TSMotorNoBTSettings:
                            this.StartFragment(typeof(UtilityCommPrmTSMoterFragment));
                            break;
                        case UtilityCommSubMenuTSView.MenuItem.ScanConnection:
                        case UtilityCommSubMenuTSView.MenuItem.RiConnection:
                        case UtilityCommSubMenuTSView.MenuItem.RiConnection_Bluetooth:
                            this.StartFragment(typeof(UtilityCommPrmScanFragment), new ParcelableData());
                            break;
                        case UtilityCommSubMenuTSView.MenuItem.ScanSettings:
                        case UtilityCommSubMenuTSView.MenuItem.RiSettings:
                        case UtilityCommSubMenuTSView.MenuItem.RiSettings_Bluetooth:
                            this.StartFragment(typeof(UtilityCommPrmScanFragment));
                            break;
                        case UtilityCommSubMenuTSView.MenuItem.TSManualConnection:
                            this.StartFragment(typeof(UtilityCommPrmTSManualFragment), new ParcelableData());
                            break;
                        case UtilityCommSubMenuTSView.MenuItem.TSManualSettings:
                            this.StartFragment(typeof(UtilityCommPrmTSManualFragment));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The method is async void, so the surrounding try is the only place where failures after
        /// an await are caught.
        /// </summary>
        protected override async void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                UtilityCommSubMenuTSView view = this.Instance as UtilityCommSubMenuTSView;
                // The starting value exists only because a ref argument must be assigned; it is
                // used only when GetMenuItem returns true.
                UtilityCommSubMenuTSView.OptionMenuItem item = UtilityCommSubMenuTSView.OptionMenuItem.Disconnect;
                if (view != null && SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case UtilityCommSubMenuTSView.OptionMenuItem.Disconnect:
                            // After the disconnect, the controls are rebuilt so the menu reflects
                            // the new connection state.
                            GlobalData.CommDisconnect();
                            this.ReinitializeControls(this.Instance);
                            break;
                        case UtilityCommSubMenuTSView.OptionMenuItem.WiFi:
                            this.StartFragment(typeof(UtilityCommPrmWiFiFragment));
                            break;
                        case UtilityCommSubMenuTSView.OptionMenuItem.WiFiPassword:
                            this.StartFragment(typeof(UtilityCommPrmWiFiPasswordFragment));
                            break;
                        case UtilityCommSubMenuTSView.OptionMenuItem.WiFiPasswordReset:
                            // The instrument takes a new password only after a restart.
                            if (await view.CheckWiFiPassword())
                            {
                                // The password is written and the shutdown message is shown only
                                // when CheckWiFiPassword returns true; otherwise nothing happens.
                                await view.SetWifiPassword();
                                view.ShotDownMessage();
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch also covers exceptions raised by the awaited Wi-Fi password calls.
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
