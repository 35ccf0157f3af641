/*
 * Edits the rover GNSS parameters. The caller's type name can arrive as the parcel's String, and
 * after a successful OK this fragment reopens that caller with the same parcel. If a survey is
 * running, OK ends it and clears both survey flags. The option menu saves the current inputs and
 * opens the serial-port settings. A row menu records the selected rover type and opens Bluetooth
 * device selection, and on return the Bluetooth item and controls are reloaded.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class HardwareControlGNSSRoverPrmFragment : BaseFragment
    {
        /// <summary>
        /// A type name that Type.GetType must be able to resolve; it is empty when no parcel
        /// arrived.
        /// </summary>
        string FullName;

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new HardwareGNSSRoverPrmView(GlobalData.GNSSControl);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                ParcelableData = GetParcelableExtra();

                // A null parcel gives an empty name, so OK then just finishes instead of reopening
                // a caller.
                FullName = (ParcelableData != null) ? ParcelableData.String : string.Empty;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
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
                base.OnButtonOKClick(sender, e);

                if (Instance is HardwareGNSSRoverPrmView instance)
                {
                    if (instance.DoWork())
                    {
                        // スタートサーベイが発行済みのとき、いったん終了させて再度開始させる
                        if (GlobalData.IsGNSSStartSurvey || GlobalData.IsGNSSStartSurveyForR4s)
                        {
                            // Ending the survey and starting to stop positioning come before both
                            // flags are cleared, so the flags describe the state after the stop.
                            GlobalData.GNSSControl.EndSurvey();
                            GlobalData.GNSSControl.BeginStopPositioning();
                            GlobalData.IsGNSSStartSurvey = false;
                            GlobalData.IsGNSSStartSurveyForR4s = false;
                        }

                        // 呼び出し元があれば、戻して終了する
                        if (!string.IsNullOrEmpty(FullName))
                        {
                            // The type is resolved while the parcel is still held; this fragment
                            // then finishes and the caller starts with the same ParcelableData it
                            // sent.
                            var returnType = Type.GetType(FullName);

                            FinishFragmentEx();
                            StartFragmentEx(returnType, ParcelableData);
                        }
                        else
                        {
                            FinishFragmentEx();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }


        /// <summary>
        /// オプションメニューの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                // The view is taken before the base handler runs; the as cast gives null for any
                // other view type.
                var gnssRoverView = Instance as HardwareGNSSRoverPrmView;

                base.OnOptionsItemSelected(sender, e);

                var item = HardwareGNSSRoverPrmView.OptionMenuItem.GNSSSerialPrm;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        //シリアルポート設定
                        case HardwareGNSSRoverPrmView.OptionMenuItem.GNSSSerialPrm:
                            // DoWork applies the current inputs before the serial screen opens,
                            // and its return value is not checked, so the serial screen opens
                            // either way.
                            gnssRoverView.DoWork();
                            StartFragmentEx(typeof(HardwareControlGNSSSerialPrmFragment));
                            break;
                        default:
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

                if (Instance is HardwareGNSSRoverPrmView instance)
                {
                    // Coming back from another screen, such as Bluetooth selection, reloads the
                    // Bluetooth entry and rebuilds the controls to show it.
                    instance.SetBluletoothItem();
                    ReinitializeControls(instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region IiObject[List]

        /// <summary>
        /// The row whose menu button was tapped, captured before the popup is shown.
        /// </summary>
        ViewObject Data { get; set; }

        /// <summary>
        /// ポップアップメニューが選択される直前の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                Data = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                var popup = new CustomPopupMenu(Activity, sender);
                popup.Show(SetPopupMenuClick(Instance.PopupMenu));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                var item = HardwareGNSSRoverPrmView.PopupMenuItem.SelectBluetoothGNSS;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        //Bluetoothデバイスの検索
                        case HardwareGNSSRoverPrmView.PopupMenuItem.SelectBluetoothGNSS:
                            if (Instance is HardwareGNSSRoverPrmView instance)
                            {
                                // The rover type currently chosen is written before leaving, so
                                // the Bluetooth selection screen starts from it.
                                instance.WriteCurrentGNSSRoverType();
                            }
                            StartFragment(typeof(UtilityBluetoothSelectGNSSFragment));
                            break;
                        default:
                            break;
                    }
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
