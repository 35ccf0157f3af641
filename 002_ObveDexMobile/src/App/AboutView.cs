using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using Brimeto.Ssi.Interfaces.Subscriptions;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class AboutView : BaseAboutView
    {
        #region Public Member
        public enum MenuItem
        {
            Update,
            Licence,
            Log,
        }

        public enum OptionMenuItem
        {
            Information
        }

        /// <summary>
        /// Initialize runs before the control is stored; it only sets title and layout, so it does
        /// not depend on TSControl.
        /// </summary>
        public AboutView(uint packageBit, TSControl tsControl) : base(packageBit)
        {
            Initialize();
            TSControl = tsControl;
        }

        public override void OnInitialzeView()
        {
            base.OnInitialzeView();

            var listView = ViewListTop;
            AddListTopCore("Copyright(C) OBVEDEX Co., Limited. Allrights reserved.", ref listView);
        }

        /// <summary>
        /// Top-list entries are added as help-message rows rather than selectable items; the list
        /// is passed by ref so ListTool may grow or replace it.
        /// </summary>
        protected override void AddListTopCore(string title, ref List<BaseViewObject> listView)
        {
            ListTool.AddHelpMessage(title, ref listView);
        }

        public static string CaptureUpdate => Properties.Resources.AppAbout_Update;
        public static string CaptureLicense => Properties.Resources.AppAbout_License;
        public static string CaptureLogUpload => Properties.Resources.AppAbout_LogUpload;
        #endregion Public Member

        #region Private Member
        private void Initialize()
        {
            ViewTitle = Properties.Resources.CommonDetail_Version;
            LayoutType = LayoutType.SubMenu;
        }

        private TSControl TSControl { get; set; }
        /// <summary>
        /// The dialog is shown only when tsControl is non-null and its ConnectionState is
        /// NotDefined; otherwise, including a null control, a connect-device warning appears
        /// instead.
        /// </summary>
        public static async void ShowInformation(TSControl tsControl)
        {
            if (tsControl != null && tsControl.ConnectionState == TSControl.TConnectionState.NotDefined)
            {
                // The template holds placeholders {0} to {2}, so name, serial and firmware fill
                // the model, serial and firmware lines in that order.
                var arg = string.Format(CommonDetail_InstInformation
                    , tsControl.InstInformation.Name
                    , tsControl.InstInformation.Serial
                    , tsControl.InstInformation.Firmware);
                // The station type is read from the static TSControl member, not from tsControl;
                // for other types the dialog shows only the three instrument lines.
                if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
                {
                    arg = arg + GetSubscriptionInformation(tsControl);
                }
                await MesBox.ShowOKAsync(arg);
            }
            else
            {
                MesBox.ShowWarning(Properties.Resources.CommunicationsMessage_ConnectDevice);
            }
        }

        /// <summary>
        /// Concatenates three lines into one format string with tab counts 2, 1 and 2. For example,
        /// the model line becomes the label, two tabs, a colon and two spaces, then {0} and CRLF.
        /// </summary>
        private static string CommonDetail_InstInformation
        {
            get
            {
                return
                    CreateInstInformation(Properties.Resources.SettingsInstrument_ModelName, 2, "{0}") +
                    CreateInstInformation(Properties.Resources.SettingsInstrument_SerialNo, 1, "{1}") +
                    CreateInstInformation(Properties.Resources.CommonDetail_Firm, 2, "{2}")
                    ;
            }
        }

        /// <summary>
        /// Same layout for the subscription block, with {0} to {3} for type, option, start and end;
        /// it is formatted on its own and then appended, so its indexes restart at zero.
        /// </summary>
        private static string CommonDatail_SubscriptionInformation
        {
            get
            {
                return
                    CreateInstInformation(Properties.Resources.Subscription_Type, 1, "{0}")
                    + CreateInstInformation(Properties.Resources.Subscription_Option, 2, "{1}")
                    + CreateInstInformation(Properties.Resources.Subscription_DateTimeStart, 1, "{2}")
                    + CreateInstInformation(Properties.Resources.Subscription_DateTimeEnd, 1, "{3}")
                    ;
            }
        }

        /// <summary>
        /// Builds one line: title, tabuNum tab characters, a colon and two spaces, value, CRLF.
        /// Example: title "Serial", tabuNum 1, value "{1}" gives "Serial\t:  {1}\r\n". A tabuNum of
        /// zero or less adds no tabs.
        /// </summary>
        private static string CreateInstInformation(string title, int tabuNum, string value)
        {
            var temp = title;
            for (int i = 0; i < tabuNum; i++)
            {
                temp = temp + "\t";
            }
            temp = temp + ":  ";
            temp = temp + value;
            temp = temp + "\r\n";
            return temp;
        }

        /// <summary>
        /// Returns text only for the TRRISERIES_ETC station type. When subscriptions are supported,
        /// only the first list entry is described; a null or empty list falls through to the empty
        /// string. When unsupported, the None label, an empty option and placeholder dates are
        /// shown.
        /// </summary>
        private static string GetSubscriptionInformation(TSControl tsControl)
        {
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                if (tsControl.IsSupportedSubscriptions())
                {
                    var subscriptionList = tsControl.GetSubscriptions();
                    if (subscriptionList != null && subscriptionList.Count > 0)
                    {
                        var subscription = subscriptionList[0];
                        return string.Format(CommonDatail_SubscriptionInformation
                            , subscription.SubscriptionType.ToString()
                            , subscription.Option
                            , DateTimeToString(subscription.Start)
                            , DateTimeToString(subscription.End)
                        );
                    }
                }
                else
                {
                    return string.Format(CommonDatail_SubscriptionInformation
                        , Properties.Resources.Subscription_None
                        , string.Empty
                        , "**/**/**" //サブスクリプションの予約語で"**/**/**"が予約されていないので
                        , "**/**/**"
                        );
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Two-digit year, month and day; in a .NET custom format the '/' is replaced by the
        /// current culture's date separator.
        /// </summary>
        private static string DateTimeToString(DateTime input)
        {
            return input.ToString("yy/MM/dd");
        }

        /// <summary>
        /// Connectivity here means internet access on the device, not the instrument link.
        /// </summary>
        protected override bool IsConnected() => NetworkUtility.IsConnectedToInternet();

        /// <summary>
        /// Returns an empty list rather than null when no entry applies; the Information entry
        /// needs data-recorder mode off and a NotDefined connection state, the same state
        /// ShowInformation checks.
        /// </summary>
        public override List<SelectItemData>? OptionMenuDatas
        {
            get
            {
                var datas = new List<SelectItemData>();

                if (!TSControl.IsDataRecorderMode &&
                    TSControl != null && TSControl.ConnectionState == TSControl.TConnectionState.NotDefined)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.CommonDetail_InstrumentInfo, OptionMenuItem.Information, ref datas);
                }
                return datas;
            }
        }
        #endregion Private Member
    }
}
