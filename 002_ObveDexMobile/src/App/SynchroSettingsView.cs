/*
 * Builds the synchronization settings screen as a list of view items, fills them from the stored
 * SynchroPrmIO parameters, and writes them back when the user confirms. Initialize creates the
 * items and hooks two handlers: choosing a service switches which group is visible (TCC fields,
 * user name and password, or Bluetooth port), and choosing a port shows that port's Bluetooth
 * device name. OnInitialzeView fills BluetoothPortInfoList and the port choices, so the port
 * handler has data to search only after it has run. DoWork checks the chosen service's fields,
 * asks before a device name is first registered, saves entry history and writes the parameters.
 * The nested View_Service and View_RadioType classes wrap ViewObject with typed Item properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using static ObveDex.Mobile.Communications.SerialPortTool;
using GARTEBEX.DataExchange;
using GARTEBEX.DataExchange.WebClient;

namespace ObveDex.Mobile.App
{
    #region SynchroSettingsView

    /// <summary>
    /// 同期の設定画面
    /// </summary>
    public class SynchroSettingsView : BaseView
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SynchroSettingsView()
        {
            // The view starts with no communications control, and Initialize then builds every
            // view item.
            this.TSControl = null;

            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // The items added below are the screen's rows; ViewService_SelectedChanged later shows
            // or hides whole groups of them rather than adding or removing items.
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Resources.SynchronizerTitle_Settings;
            this.LayoutType = LayoutType.Normal;

            this.ViewService = new View_Service();
            this.ViewService.TextMain = Resources.SynchronizerDetail_Service;
            // The handler is attached before any value is loaded, so later service changes update
            // group visibility.
            this.ViewService.SelectedChanged += ViewService_SelectedChanged;
            this.ViewList.Add(this.ViewService);

            // The device name has no StackPath because OnInitialzeView fills it from the device
            // number or the stored ID and makes it read-only.
            this.ViewTCCDeviceName = new ViewString();
            this.ViewTCCDeviceName.TextMain = Resources.SynchronizerDetail_TCCDeviceName;
            this.ViewTCCDeviceName.Item = string.Empty;
            this.ViewList.Add(this.ViewTCCDeviceName);

            this.ViewTCCOrganization = new ViewString();
            this.ViewTCCOrganization.TextMain = Resources.SynchronizerDetail_TCCOrganization;
            // With a StackPath, the entered organization can be kept as history; DoWork calls
            // WriteStack on it only after the TCC settings pass its checks.
            this.ViewTCCOrganization.StackPath = StackTool.GetStackPath(null, "Synchronizer\\TCCOrganization");
            this.ViewTCCOrganization.Item = string.Empty;
            this.ViewList.Add(this.ViewTCCOrganization);

            this.ViewTCCPassword = new ViewString();
            this.ViewTCCPassword.TextMain = Resources.CommonDetail_Password;
            this.ViewTCCPassword.Item = string.Empty;
            // The masked text and the more icon go with PopupMenu, which offers a confirmation
            // entry only for the two password items, and with ShowPassword.
            this.ViewTCCPassword.IsPassword = true;
            this.ViewTCCPassword.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            this.ViewList.Add(this.ViewTCCPassword);

            this.ViewTCCWorkGroup = new ViewString();
            this.ViewTCCWorkGroup.TextMain = Resources.SynchronizerDetail_TCCWorkGroup;
            this.ViewTCCWorkGroup.StackPath = StackTool.GetStackPath(null, "Synchronizer\\TCCWordGroup");
            this.ViewTCCWorkGroup.Item = string.Empty;
            // AcceptEmpty lets the work group stay blank, which matches DoWork: for TCC it
            // requires only the organization and the password.
            this.ViewTCCWorkGroup.AcceptEmpty = true;
            this.ViewList.Add(this.ViewTCCWorkGroup);

            this.ViewConnectUserName = new ViewString();
            this.ViewConnectUserName.TextMain = Resources.CommonDetail_UserName;
            this.ViewConnectUserName.StackPath = StackTool.GetStackPath(null, "Synchronizer\\ConnectUserName");
            this.ViewConnectUserName.Item = string.Empty;
            this.ViewList.Add(this.ViewConnectUserName);

            this.ViewConnectPassword = new ViewString();
            this.ViewConnectPassword.TextMain = Resources.CommonDetail_Password;
            this.ViewConnectPassword.Item = string.Empty;
            this.ViewConnectPassword.IsPassword = true;
            this.ViewConnectPassword.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            this.ViewList.Add(this.ViewConnectPassword);

            // View_RadioType offers the single choice BluetoothSerial and selects it in its own
            // constructor.
            this.ViewRadioType = new View_RadioType();
            this.ViewRadioType.TextMain = Resources.CommunicationsDevice_BluetoothRadio;
            this.ViewList.Add(this.ViewRadioType); 
            
            this.ViewBluetoothPort = new ViewInt();
            this.ViewBluetoothPort.TextMain = Resources.CommunicationsSerial_Port;
            this.ViewBluetoothPort.ViewControlType = ViewControlType.Select;
            // The handler searches BluetoothPortInfoList, which is null until OnInitialzeView
            // assigns it; an exception there is caught and shown by MesBox.ShowUnexpected.
            this.ViewBluetoothPort.SelectedChanged += BluetoothPort_SelectedChanged;
            this.ViewList.Add(this.ViewBluetoothPort);

            // The help row starts empty, small and light gray; BluetoothPort_SelectedChanged later
            // writes the device name into it.
            this.ViewBluetoothPortHelpMessage = new ViewDetail();
            this.ViewBluetoothPortHelpMessage.TextMain = string.Empty;
            this.ViewBluetoothPortHelpMessage.ViewControlSize = ViewControlSize.Small;
            this.ViewBluetoothPortHelpMessage.BackColor = System.Drawing.Color.LightGray;
            this.ViewList.Add(this.ViewBluetoothPortHelpMessage);
        }

        #endregion

        #region Event　Handler

        /// <summary>
        /// 接続タイプ変更時
        /// </summary>
        private void ViewService_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // TCC is the default, so a TCC value or any value with no matching case shows only
                // the TCC fields. For example, Device shows only the radio type, the port and the
                // help message.
                var visibleTCC = true;
                var visibleConnect = false;
                var visibleDevice = false;

                switch (this.ViewService.Item)
                {
                    case SynchroPrmIO.ServiceType.Connect:
                        visibleTCC = false;
                        visibleConnect = true;
                        visibleDevice = false;
                        break;

                    case SynchroPrmIO.ServiceType.Device:
                        visibleTCC = false;
                        visibleConnect = false;
                        visibleDevice = true;
                        break;
                }

                // All nine items get a value every time, so a group hidden by an earlier choice is
                // shown again when its service is picked.
                this.ViewTCCDeviceName.Visible = visibleTCC;
                this.ViewTCCOrganization.Visible = visibleTCC;
                this.ViewTCCPassword.Visible = visibleTCC;
                this.ViewTCCWorkGroup.Visible = visibleTCC;
                this.ViewConnectUserName.Visible = visibleConnect;
                this.ViewConnectPassword.Visible = visibleConnect;
                this.ViewRadioType.Visible = visibleDevice;
                this.ViewBluetoothPort.Visible = visibleDevice;                
                this.ViewBluetoothPortHelpMessage.Visible = visibleDevice;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ビューの通信ポートが変わった時
        /// </summary>
        private void BluetoothPort_SelectedChanged(object sender, EventArgs e)
        {
            try 
            {
                // Find returns the first entry with the selected port number. If no entry matches,
                // such as a stored port that is no longer listed, the help text keeps its earlier
                // value.
                SerialPortData portInfo = this.BluetoothPortInfoList.Find(input => input.PortNo == this.ViewBluetoothPort.Item);
                if (portInfo != null)
                {
                    this.ViewBluetoothPortHelpMessage.TextData = portInfo.BluetoothDeviceName;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// 通信のコントロール
        /// </summary>
        private TSControl TSControl { get; set; }

        /// <summary>
        /// bluetoothのポート番号リスト
        /// </summary>
        private List<SerialPortData> BluetoothPortInfoList { get; set; }

        /// <summary>
        /// サービス
        /// </summary>
        public View_Service ViewService { get; private set; }

        /// <summary>
        /// TCCデバイス名
        /// </summary>
        public Common.ViewString ViewTCCDeviceName { get; private set; }

        /// <summary>
        /// TCC接続組織名
        /// </summary>
        public Common.ViewString ViewTCCOrganization { get; private set; }

        /// <summary>
        /// TCC接続組織パスワード
        /// </summary>
        public Common.ViewString ViewTCCPassword { get; private set; }

        /// <summary>
        /// TCC接続ワークグループ
        /// </summary>
        public Common.ViewString ViewTCCWorkGroup { get; private set; }

        /// <summary>
        /// ユーザー認証：ユーザー名
        /// </summary>
        public Common.ViewString ViewConnectUserName { get; private set; }

        /// <summary>
        /// ユーザー認証：パスワード
        /// </summary>
        public Common.ViewString ViewConnectPassword { get; private set; }

        /// <summary>
        /// 通信デバイス
        /// </summary>
        public View_RadioType ViewRadioType { get; private set; }

        /// <summary>
        /// ブルートゥース・ポート番号
        /// </summary>
        public ViewInt ViewBluetoothPort { get; private set; }

        /// <summary>
        /// bluetoothのデバイス名とポート番号を表示するためのビュー
        /// </summary>
        public ViewDetail ViewBluetoothPortHelpMessage { get; private set; }    

        /// <summary>
        /// タブ名
        /// </summary>
        public static string TabName
        {
            // The tab label uses the same resource as the service row's label.
            get { return Resources.SynchronizerDetail_Service; }
        }

        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // メニューアイテム登録
                List<SelectItemData> menuItems = new List<SelectItemData>();
                // The list is empty when nothing is selected or when the selected item is not one
                // of the two password items.
                if (this.SelItem != null)
                {
                    if (this.SelItem == this.ViewTCCPassword || this.SelItem == this.ViewConnectPassword)
                    {
                        // The confirmation entry is tagged PopupMenuItem.Detail, and
                        // BluetoothMainPassword has that same value.
                        SelectItemData.AddMenuItem(Resources.CommunicationsWiFi_PasswordConfirmation, PopupMenuItem.Detail, ref menuItems);
                    }
                }

                return menuItems;
            }
        }

        /// <summary>
        /// ポップアップメニュー・アイテム
        /// </summary>
        public enum PopupMenuItem
        {
            Search,
            Detail,
            BluetoothAddress,
            /// <summary>
            /// Search is 0, Detail is 1 and BluetoothAddress is 2. BluetoothMainPassword is set
            /// equal to Detail, so it is also 1 and the two names compare equal.
            /// </summary>
            BluetoothMainPassword = Detail,
        }

        #endregion

        #region Initialize Disp

        /// <summary>
        /// 画面の初期表示（SearchView共通のコンストラクタで登録されるメソッド）
        /// </summary>
        public override void OnInitialzeView()
        {
            // The stored parameters are read again each time the view is initialized, so the
            // screen shows what was last written.
            SynchroPrmIO prm = new SynchroPrmIO();
            prm.Read();

            this.ViewService.Item = prm.Service;
            this.ViewTCCWorkGroup.Item = prm.TCCWorkGroup;
            this.ViewTCCOrganization.Item = prm.TCCOrganization;
            // A non-empty device number from Utility.GetDeviceNo wins; the stored TCCDeviceID is
            // used only when that number is null or empty.
            string deviceNo = Utility.GetDeviceNo();
            if (!string.IsNullOrEmpty(deviceNo))
            {
                this.ViewTCCDeviceName.Item = deviceNo;
            }
            else
            {
                this.ViewTCCDeviceName.Item = prm.TCCDeviceID;
            }

            this.ViewTCCPassword.Item = prm.TCCPassword;
            // Cleaning happens after the source is chosen, so either source is stripped. For
            // example, "AB 12" in quotes becomes AB12. Because the field is read-only, DoWork
            // saves this shown value as TCCDeviceID.
            this.ViewTCCDeviceName.Item = CheckTCCDeviceName(this.ViewTCCDeviceName.Item);
            this.ViewTCCDeviceName.ReadOnly = true;            
            this.ViewConnectUserName.Item = prm.ConnectUserName;
            this.ViewConnectPassword.Item = prm.ConnectPassword;
            // The full device list is narrowed to Bluetooth entries. The result backs both the
            // port choices and the help text lookup in BluetoothPort_SelectedChanged.
            this.BluetoothPortInfoList = SerialPortTool.GetDeviceInfo();
            this.BluetoothPortInfoList = SerialPortTool.FilterBluetoothDevice(this.BluetoothPortInfoList);

            //BluetoothのポートをViewBluetoothPortへ登録
            foreach (var data in this.BluetoothPortInfoList)
            {
                // Each filtered entry adds one choice holding its port number, in the order the
                // filter returned.
                this.ViewBluetoothPort.StackList.Add(new SelectItemData(data.PortNo));
            }

            // The stored port is applied only after the choices are filled.
            this.ViewBluetoothPort.Item = prm.PortNo;
        }

        /// <summary>
        /// TCCデバイス名を確認する
        /// </summary>
        /// <param name="tccDeviceName"></param>
        /// <returns></returns>
        private static string CheckTCCDeviceName(string tccDeviceName){
            // Null or empty input gives an empty string, never null, so CleanInput always gets
            // text.
            if (string.IsNullOrEmpty(tccDeviceName))
            {
                return string.Empty;
            }

            return CleanInput(tccDeviceName);
        }

        private static string CleanInput(string strInput)
        {
            try
            {
                // Every double-quote character and every space is removed; for example, "A B" in
                // quotes becomes AB. If Regex.Replace throws, the input is returned unchanged.
                return System.Text.RegularExpressions.Regex.Replace(strInput, "[\" ]", "");
            }
            catch
            {
                return strInput;
            }
        }

        /// <summary>
        /// バイオス番号取得
        /// </summary>
        private static string GetBiosNo()
        {
            // The BIOS serial numbers are read through WMI from the root\cimv2 namespace and
            // joined with "-". For example, serials A1 and B2 give A1-B2, and no results give an
            // empty string.
            ManagementScope scope = new ManagementScope("root\\cimv2");
            scope.Connect();
            ObjectQuery query = new ObjectQuery("select SerialNumber from Win32_BIOS");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);

            // Management クラスを継承しているため Cast で型変換
            IEnumerable<string> itemList = searcher.Get().Cast<ManagementObject>().Select(o => o.GetPropertyValue("SerialNumber").ToString());
            return String.Join("-", itemList.ToArray());
        }


        #endregion

        #region Data Process

        /// <summary>
        /// OKボタン処理
        /// </summary>
        public async Task<bool> DoWork()
        {
            // The full stored parameters are read first, so fields of services not being edited
            // keep their stored values and only the chosen service's fields are overwritten.
            SynchroPrmIO prm = new SynchroPrmIO();
            prm.Read();

            prm.Service = this.ViewService.Item;
            if (prm.Service == SynchroPrmIO.ServiceType.TCC)
            {
                // A missing organization or password shows a warning and returns false before
                // anything is changed or written.
                if (string.IsNullOrEmpty(this.ViewTCCOrganization.Item) || string.IsNullOrEmpty(this.ViewTCCPassword.Item))
                {
                    MesBox.ShowWarning(Resources.SynchronizerMessage_TCCInput);
                    return false;
                }

                // The previous ID is kept before it is overwritten so ConfirmWriteDeviceName can
                // tell whether this is the first registration.
                string previousDeviceID = prm.TCCDeviceID;
                prm.TCCWorkGroup = this.ViewTCCWorkGroup.Item;
                prm.TCCOrganization = this.ViewTCCOrganization.Item;
                prm.TCCDeviceID = this.ViewTCCDeviceName.Item;
                prm.TCCPassword = this.ViewTCCPassword.Item;

                // If the user declines, the method returns before WriteStack and Write, so neither
                // the history nor the stored parameters change.
                if (!await ConfirmWriteDeviceName(previousDeviceID, this.ViewTCCDeviceName.Item))
                {
                    return false;
                }

                this.ViewTCCWorkGroup.WriteStack();
                this.ViewTCCOrganization.WriteStack();

            }
            else if (prm.Service == SynchroPrmIO.ServiceType.Connect)
            {
                prm.ConnectUserName = this.ViewConnectUserName.Item;
                prm.ConnectPassword = this.ViewConnectPassword.Item;
                // Only the user name goes into history; the password is saved in the parameters
                // but not in the stack.
                this.ViewConnectUserName.WriteStack();
            }
            else if(prm.Service == SynchroPrmIO.ServiceType.Device)
            {
                // For the Device service, only the selected port number is saved.
                prm.PortNo = this.ViewBluetoothPort.Item;
            }

            // Write is reached only after every check and confirmation for the chosen service has
            // passed.
            prm.Write();

            return true;
        }
        /// <summary>
        /// デバイス名登録の確認
        /// </summary>
        private static async Task<bool> ConfirmWriteDeviceName(string tccDeviceID, string tccDeviceName)
        {
            // The question is asked only when no ID was stored before and the new name is not
            // empty. For example, a stored "" and the name AB12 asks, while a stored AB12 returns
            // true without asking.
            if (string.IsNullOrEmpty(tccDeviceID) && !string.IsNullOrEmpty(tccDeviceName))
            {
                string message = string.Format(Resources.SynchronizerMessage_WriteTCCDeviceID, tccDeviceName);
                if (!await MesBox.ShowQuestionAsync(message))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// bluetooth デバイス設定の読み込み
        /// </summary>
        public void SetBluletoothItem()
        {
            BluetoothDevicePrmIO deviceIni = new BluetoothDevicePrmIO();
            deviceIni.Read();
        }

        /// <summary>
        /// パスワードの表示
        /// </summary>
        public void ShowPassword()
        {
            string passWord = string.Empty;

            // The password comes from whichever password item is selected; any other selection
            // leaves it empty, and nothing is shown.
            if (this.SelItem == this.ViewTCCPassword)
            {
                passWord = this.ViewTCCPassword.Item;
            }
            else if(this.SelItem == this.ViewConnectPassword)
            {
                passWord = this.ViewConnectPassword.Item;
            }

            if (!string.IsNullOrEmpty(passWord))
            {
                // The password text is displayed in a warning message box.
                MesBox.ShowWarning(passWord);
            }
        }
        #endregion
        /// <summary>
        /// 同期：サービス
        /// </summary>
        public class View_Service : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_Service()
                : base()
            {
                // Only TCC and Device are added as choices, in that order.
                this.StackList.Add(GetSelectItemData(SynchroPrmIO.ServiceType.TCC));
                this.StackList.Add(GetSelectItemData(SynchroPrmIO.ServiceType.Device));                
                this.ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// ViewObject登録
            /// </summary>
            /// <param name="serviceType">サービス・タイプ</param>
            private static SelectItemData GetSelectItemData(SynchroPrmIO.ServiceType serviceType)
            {
                return new SelectItemData(serviceType, ToString(serviceType));
            }

            /// <summary>
            /// 値
            /// </summary>
            public new SynchroPrmIO.ServiceType Item
            {
                // The getter casts the stored Data back to ServiceType. The setter stores the
                // value together with its label, so ToString returns that label.
                get { return (SynchroPrmIO.ServiceType)base.SelectItemData.Data; }
                set { this.SetData(value, ToString(value)); }
            }

            /// <summary>
            /// 値の文字列を取得
            /// </summary>
            public override string ToString()
            {
                return base.SelectItemData.Text;
            }
            /// <summary>
            /// 値の文字列を取得
            /// </summary>
            /// <param name="serviceType"></param>
            /// <returns></returns>
            private static string ToString(SynchroPrmIO.ServiceType serviceType)
            {
                switch (serviceType)
                {
                    case SynchroPrmIO.ServiceType.Connect:
                        return Resources.SynchronizerServiceType_Connect;
                    case SynchroPrmIO.ServiceType.Device:
                        return Resources.SynchronizerServiceType_Device;
                    default:
                        // TCC and any value not listed above map to the TCC label.
                        return Resources.SynchronizerServiceType_TCC;
                }
            }
        }

        /// <summary>
        /// 通信のラジオ・タイプ
        /// </summary>
        public class View_RadioType : ViewObject
        {
            /// <summary>
            /// Bluetoothを選択肢に登録
            /// </summary>
            public View_RadioType()
                : base()
            {
                // The one choice is added and selected at once, so the item starts with
                // BluetoothSerial as its value.
                this.StackList.Add(new SelectItemData(RadioType.BluetoothSerial, ToString(RadioType.BluetoothSerial)));
                this.Item = RadioType.BluetoothSerial;
                this.ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// ラジオ・タイプ
            /// </summary>
            public enum RadioType
            {
                BluetoothSerial,
            }

            /// <summary>
            /// ラジオ・タイプ
            /// </summary>
            public new RadioType Item
            {
                get { return (RadioType)base.SelectItemData.Data; }
                set { this.SetData(value, ToString(value)); }
            }

            /// <summary>
            /// 値の文字列を取得
            /// </summary>
            public override string ToString()
            {
                return base.SelectItemData.Text;
            }

            /// <summary>
            /// ラジオ・タイプの文字列を取得
            /// </summary>
            /// <param name="protocol"></param>
            /// <returns></returns>
            public static string ToString(RadioType protocol)
            {
                switch (protocol)
                {
                    case RadioType.BluetoothSerial:
                        return Resources.CommunicationsDevice_Bluetooth;
                }

                // Any value other than BluetoothSerial maps to an empty string.
                return string.Empty;
            }
        }
    }
    #endregion
}
