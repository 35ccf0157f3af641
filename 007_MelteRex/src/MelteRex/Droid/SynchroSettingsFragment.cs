/*
 * Edits sync settings. OK runs the view's DoWork and closes the screen only when DoWork returns
 * true. The row menu first records the tapped row in the view, then opens the Bluetooth device
 * picker or shows the password. Whenever any screen returns a result, the view's Bluetooth items
 * are refreshed and the controls are rebuilt on the dispatcher.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SynchroSettingsFragment : BaseFragment
    {
        #region Override method

        //-------------------------------------------------------------------------
        // インスタンスの生成は各クラスで実装してください.
        //-------------------------------------------------------------------------
        protected override BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            //--------------------------------------------------------------------
            // 当クラスのインスタンスを返す必要があります.
            //--------------------------------------------------------------------
            return new SynchroSettingsView();
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Shows the OK button.
                this.VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The base OK handling runs first. A null view counts as failure and keeps the
                // screen open.
                base.OnButtonOKClick(sender, e);

                var view = this.Instance as SynchroSettingsView;
                bool result = (view != null);
                if (result)
                {
                    result = await view.DoWork();
                }
                if (result)
                {
                    // The screen closes only when DoWork returned true. A false result leaves the
                    // user editing.
                    this.FinishFragmentEx();
                }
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
                (this.Instance as SynchroSettingsView).SelItem = this.CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewObject;
                CustomPopupMenu menu = new CustomPopupMenu(this.Activity, sender);
                menu.Show(this.SetPopupMenuClick(this.Instance.PopupMenu), false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPopupMenu_ItemClick(Object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                SynchroSettingsView view = this.Instance as SynchroSettingsView;
                SynchroSettingsView.PopupMenuItem popit = default(SynchroSettingsView.PopupMenuItem);
                if (SelectItemData.GetMenuItem(sender, ref popit) == true)
                {
                    // Menu items other than the Bluetooth address and password are ignored here.
                    switch (popit)
                    {
                        case SynchroSettingsView.PopupMenuItem.BluetoothAddress:
                            this.StartFragment(typeof(UtilityBluetoothSelectTSFragment));
                            break;
                        case SynchroSettingsView.PopupMenuItem.BluetoothMainPassword:
                            view.ShowPassword();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnActivityResult(ResultData data)
        {
            try
            {
                base.OnActivityResult(data);
                var view = this.Instance as SynchroSettingsView;
                if (view != null)
                {
                    // Runs for every returned result, not only the device picker's. The Bluetooth
                    // items are refreshed before the controls are rebuilt from the view.
                    this.Dispatcher.Invoke(() =>
                    {
                        view.SetBluletoothItem();
                        this.ReinitializeControls(view);
                    });
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

    }
}
