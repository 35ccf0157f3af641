/*
 * Wi-Fi password screen whose view works on GlobalData.TSControl. OK validates the input and, only
 * when it passes, lets the view do its work and closes the fragment. An item-menu tap opens the
 * view's popup: its Display entry shows the password, and its Initalize entry resets it and
 * rebuilds the controls on success.
 */
using Android.OS;
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using MesBox = ObveDex.Mobile.Common.MesBox;

namespace MelteRex.Droid
{
    public class UtilityCommPrmWiFiPasswordFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new UtilityCommPrmWiFiPasswordView(GlobalData.TSControl);
        }
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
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
                UtilityCommPrmWiFiPasswordView view = Instance as UtilityCommPrmWiFiPasswordView;
                // Failed validation returns early, leaving the screen open with DoWork not called.
                if (!view.CheckInputData()) return;
                view.DoWork();
                FinishFragmentEx();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                UtilityCommPrmWiFiPasswordView view = Instance as UtilityCommPrmWiFiPasswordView;
                // The popup opens only when the tapped row is a ViewObject and Instance is this
                // view; the row itself is not stored.
                if ((CustomFragmentAdapter.GetItem(ListView, sender) is ViewObject) && view != null)
                {
                    CustomPopupMenu popupMenu = new CustomPopupMenu(Activity, sender);
                    popupMenu.Show(SetPopupMenuClick(view.PopupMenu));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// Declared async void so InitializePassword can be awaited. The try wraps the await, so
        /// errors raised after it still reach MesBox.
        /// </summary>
        protected override async void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                var view = Instance as UtilityCommPrmWiFiPasswordView;

                base.OnPopupMenu_ItemClick(sender, e);
                // A failed GetMenuItem, or any entry other than Display and Initalize, does
                // nothing.
                UtilityCommPrmWiFiPasswordView.PopupMenuItem menuItem = default(UtilityCommPrmWiFiPasswordView.PopupMenuItem);
                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case UtilityCommPrmWiFiPasswordView.PopupMenuItem.Display:
                            view.ShowPassword();
                            break;
                        case UtilityCommPrmWiFiPasswordView.PopupMenuItem.Initalize:
                            // The controls are rebuilt only when InitializePassword returns true;
                            // a false result leaves the screen as it was.
                            if (await view.InitializePassword())
                            {
                                base.ReinitializeControls(view);
                            }
                            break;
                    }
                }
                view = null;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
