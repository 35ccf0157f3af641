/*
 * Settings screen for connecting to a scanning instrument over Wi-Fi, its internal radio or a
 * cable, with a repeating search for reachable instruments. The protocol is fixed at construction
 * from the stored instrument choice. It decides both which link types are offered and which
 * registry key RadioConnectPrmIO uses. OnInitialzeView loads the saved settings into the view
 * items. StartDiscovering then runs Discover on a timer, which refreshes either the Wi-Fi network
 * list or the cable entry in ViewList and raises the completion handler. DoWork validates the
 * input, resolves the instrument address for Wi-Fi, and saves the link settings and the instrument
 * protocol.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;
using Brimeto.Csi.IO;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// [View]スキャン機(SX / Ri)の通信パラメータ（WiFi・内蔵無線・ケーブル）と接続先の検索
    /// </summary>
    public class UtilityCommPrmScanView : BaseView
    {
        #region 表示定義

        /// <summary>
        /// 接続方法
        /// </summary>
        public class View_RadioType : ViewObject
        {
            /// <summary>
            /// WIFI has the same underlying value as WiFi, so the two compare equal and fall into
            /// the same switch case.
            /// </summary>
            public enum RadioType
            {
                /// <summary>内蔵無線</summary>
                Radio,
                /// <summary>ケーブル（本体のネットワークアダプタ）</summary>
                Serial,
                /// <summary>WiFi</summary>
                WiFi,
                /// <summary>WiFiの別名</summary>
                WIFI = WiFi,
            }

            public View_RadioType()
            {
                ViewControlType = ViewControlType.Select;
            }

            public RadioType Item
            {
                // The cast is valid only after AddStackList has filled the list.
                get { return (RadioType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            /// <summary>
            /// 機種ごとの接続方法を設定する
            /// </summary>
            public void AddStackList(TSControl.TSProtocolType protocolType)
            {
                StackList.Clear();

                // WiFi is always added first and selected at the end, so every protocol has at
                // least one choice and the Item getter's cast has data.
                StackList.Add(new SelectItemData(RadioType.WiFi, ToString(RadioType.WiFi)));
                // The Ri is offered over Wi-Fi only here (its Bluetooth link has its own screen);
                // the SX also connects through its internal radio and its cable.
                if (protocolType == TSControl.TSProtocolType.DalroRio)
                {
                    StackList.Add(new SelectItemData(RadioType.Radio, ToString(RadioType.Radio)));
                    StackList.Add(new SelectItemData(RadioType.Serial, ToString(RadioType.Serial)));
                }
                Item = RadioType.WiFi;
            }

            /// <summary>
            /// 保存値が選択肢にあればそれを、なければ現在の選択を返す
            /// </summary>
            public RadioType GetOffered(RadioType radioType)
            {
                // Keeps a saved link type only if this protocol offers it. For example, a saved
                // Serial under BrimetoRiSeries falls back to the current selection, which is WiFi
                // after AddStackList.
                return StackList.Exists(input => (RadioType)input.Data == radioType) ? radioType : Item;
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            public static string ToString(RadioType radioType)
            {
                switch (radioType)
                {
                    case RadioType.Radio: return Resources.CommunicationsDevice_InternalRadio;
                    case RadioType.Serial: return Resources.CommunicationsDevice_CableSX;
                    case RadioType.WiFi: return Resources.CommunicationsDevice_WiFi;
                }
                // Any value outside the switch gets an empty label.
                return string.Empty;
            }
        }

        /// <summary>
        /// 検索で見つかったWiFiネットワーク（本体のアクセスポイント）
        /// </summary>
        public class View_WiFiDevice : ViewObject
        {
            public View_WiFiDevice()
            {
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>選択中のネットワーク。未検出なら null</summary>
            public IWifiDevice Item
            {
                get { return SelectItemData.Data as IWifiDevice; }
            }

            /// <summary>
            /// 検索結果で一覧を置き換える。選択中のSSIDが残っていれば選択を保つ
            /// </summary>
            public void SetDevices(IEnumerable<IWifiDevice> devices, string selectedSSID)
            {
                // The list is rebuilt from scratch after each search, so networks that are no
                // longer found disappear from it.
                StackList.Clear();
                foreach (var device in devices)
                {
                    StackList.Add(new SelectItemData(device, device.SSID));
                }

                // Selection order: the given SSID if it is listed, otherwise the first network,
                // otherwise an empty selection whose Item is null.
                if (!Select(selectedSSID))
                {
                    if (!SelectFirstStackList())
                    {
                        SetData(null, string.Empty);
                    }
                }
            }

            /// <summary>
            /// SSIDの一致するネットワークを選択する
            /// </summary>
            public bool Select(string ssid)
            {
                // A null or empty SSID never matches, so the caller's fallback decides the
                // selection.
                if (string.IsNullOrEmpty(ssid))
                    return false;

                // Matches on the item text, which SetDevices fills with the SSID. When names
                // repeat, the first match wins.
                var data = StackList.Find(input => input.Text == ssid);
                if (data == null)
                    return false;

                SetData(data.Data, data.Text);
                return true;
            }
        }

        /// <summary>
        /// Optionメニューアイテム
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>切断</summary>
            DisConnect,
            /// <summary>WiFiパスワード</summary>
            VirtualPassword,
        }

        #endregion

        #region コンストラクタ

        /// <param name="tsControl">TSコントローラー</param>
        /// <param name="radioTypeChanged">接続方法が変わった時の通知</param>
        public UtilityCommPrmScanView(TSControl tsControl, Action radioTypeChanged)
        {
            TSControl = tsControl;
            RadioTypeChanged = radioTypeChanged;
            // The protocol is fixed before Initialize, because AddStackList inside Initialize
            // needs it to build the link choices.
            ProtocolType = GetTSProtocolType();
            Initialize();
        }

        #endregion

        #region プロパティ

        private TSControl TSControl { get; set; }

        private Action RadioTypeChanged { get; set; }

        /// <summary>接続する機種のプロトコル（SX: DalroRio / Ri: BrimetoRiSeries）</summary>
        public TSControl.TSProtocolType ProtocolType { get; private set; }

        /// <summary>接続方法</summary>
        public View_RadioType ViewRadioType { get; private set; }

        /// <summary>WiFiネットワーク</summary>
        public View_WiFiDevice ViewWiFiDevice { get; private set; }

        /// <summary>本体のIPアドレス（WiFi接続後・ケーブル検出時に設定）</summary>
        public ViewString ViewWiFiAdress { get; private set; }

        /// <summary>本体のポート番号（WiFi・ケーブル）</summary>
        public ViewInt ViewWiFiPort { get; private set; }

        /// <summary>内蔵無線のシリアルポート</summary>
        public ViewInt ViewInternalSerialPort { get; private set; }

        /// <summary>
        /// Shows the device name of the chosen internal serial port. It is filled by the port's
        /// change handler and is visible only for Radio.
        /// </summary>
        public ViewDetail ViewInternalSerialPortHelpMessage { get; private set; }

        /// <summary>無線のチャンネル</summary>
        public ViewInt ViewChannel { get; private set; }

        /// <summary>無線のID</summary>
        public ViewInt ViewID { get; private set; }

        /// <summary>本体のポート番号</summary>
        public int WiFiPort
        {
            get { return ViewWiFiPort.Item; }
        }

        /// <summary>
        /// Filled in OnInitialzeView from the ports present at that moment. The port change handler
        /// looks up the selected port here.
        /// </summary>
        private List<SerialPortTool.SerialPortData> InternalSerialPortInfoList { get; set; } = new List<SerialPortTool.SerialPortData>();

        /// <summary>検索（WiFi・ケーブル）の最中</summary>
        private volatile bool _isSearching = false;

        /// <summary>StartDiscovering が呼ばれた（画面が検索している）</summary>
        private bool _isDiscovering = false;

        /// <summary>検索の繰り返し用タイマー</summary>
        private Timer _timer;

        /// <summary>検索完了の通知先</summary>
        private EventHandler _discoveryCompeted;

        /// <summary>検索を繰り返す間隔(ミリ秒)</summary>
        private const int RefreshInterval = 5000;

        #endregion

        #region 初期化

        /// <summary>
        /// Builds every view item once. SetVisible decides which of them are shown, based on the
        /// selected link type.
        /// </summary>
        private void Initialize()
        {
            ViewListTop = new List<BaseViewObject>();
            // The main list holds the instruments found on the cable; the screen shows it only
            // for the cable link.
            ViewList = new List<BaseViewObject>();

            ViewTitle = Resources.Communications_Title;
            LayoutType = LayoutType.Normal;

            ViewRadioType = new View_RadioType();
            ViewRadioType.TextMain = Resources.UtilityCommPrm_RadioType;
            ViewRadioType.AddStackList(ProtocolType);
            ViewListTop.Add(ViewRadioType);

            ViewWiFiDevice = new View_WiFiDevice();
            ViewWiFiDevice.TextMain = Resources.CommunicationsDevice_WiFi;
            ViewListTop.Add(ViewWiFiDevice);

            ViewWiFiAdress = new ViewString();
            ViewWiFiAdress.TextMain = Resources.UtilityCommPrm_WiFiAdress;
            // Filled by the connection, never typed.
            ViewWiFiAdress.Visible = false;
            ViewListTop.Add(ViewWiFiAdress);

            // The port item accepts 1 to 65535, and the same item serves both Wi-Fi and cable.
            ViewWiFiPort = new ViewInt(1, 65535, 1);
            ViewWiFiPort.TextMain = Resources.CommunicationsGNSSPrm_Port;
            ViewListTop.Add(ViewWiFiPort);

            ViewInternalSerialPort = new ViewInt();
            ViewInternalSerialPort.TextMain = Resources.CommunicationsSerial_Port;
            ViewInternalSerialPort.ViewControlType = ViewControlType.Select;
            // Hooked up before the port list has any items. From then on, each port choice shows
            // the matching device name.
            ViewInternalSerialPort.SelectedChanged += InternalSerialPort_SelectedChanged;
            ViewListTop.Add(ViewInternalSerialPort);

            ViewInternalSerialPortHelpMessage = new ViewDetail();
            ViewInternalSerialPortHelpMessage.TextMain = string.Empty;
            ViewInternalSerialPortHelpMessage.ViewControlSize = ViewControlSize.Small;
            ViewInternalSerialPortHelpMessage.BackColor = Color.LightGray;
            ViewListTop.Add(ViewInternalSerialPortHelpMessage);

            // The channel accepts 1 to 30 and the ID 1 to 255. Each keeps a history stack under
            // its own path, which OnSetStackItems and DoWork use.
            ViewChannel = new ViewInt(1, 30, 1);
            ViewChannel.TextMain = Resources.CommunicationsRadioPrm_Channel;
            ViewChannel.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewChannel.StackPath = StackTool.GetStackPath(null, @"Scan\RadioChannel");
            ViewListTop.Add(ViewChannel);

            ViewID = new ViewInt(1, 255, 1);
            ViewID.TextMain = Resources.CommunicationsRadioPrm_ID;
            ViewID.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewID.StackPath = StackTool.GetStackPath(null, @"Scan\RadioID");
            ViewListTop.Add(ViewID);

            SetVisible();
            // Attached after the first SetVisible, so setting up the list neither calls
            // RadioTypeChanged nor starts a search.
            ViewRadioType.SelectedChanged += RadioType_SelectedChanged;
        }

        /// <summary>
        /// 画面を初期化します
        /// </summary>
        public override void OnInitialzeView()
        {
            // 現在の設定から、計測器の接続方式がスキャンになるように変更する。
            var style = new ConnectInstrumnetStylePrmIO();
            // Opening this screen switches the stored connection style to Scan immediately, before
            // anything is confirmed. The setting is read first, so its other fields are written
            // back unchanged.
            style.Read();
            style.ConnectInstrumnetStyle = ConnectInstrumnetStyle.Scan;
            style.Write();

            // The port list is rebuilt from the devices present now, so a port saved earlier may
            // not be in it.
            InternalSerialPortInfoList = SerialPortTool.GetDeviceInfo();
            ViewInternalSerialPort.StackList.Clear();
            foreach (var info in InternalSerialPortInfoList)
            {
                ViewInternalSerialPort.StackList.Add(new SelectItemData(info.PortNo));
            }

            // Settings come from this ProtocolType's own key, so each protocol keeps separate
            // values.
            var prm = new RadioConnectPrmIO(ProtocolType);
            prm.Read();
            SetPrm(prm);
        }

        /// <summary>
        /// 保存値を画面に反映する
        /// </summary>
        private void SetPrm(RadioConnectPrmIO prm)
        {
            // A saved link type that this protocol does not offer is replaced by the current
            // selection.
            ViewRadioType.Item = ViewRadioType.GetOffered(prm.RadioType);
            UtilityCommPrmTSMoterView.SetSerialPortDefaultValue(ViewInternalSerialPort, prm.SerialPort);
            ViewChannel.Item = prm.RadioChannel;
            ViewID.Item = prm.RadioAddress;
            ViewWiFiPort.Item = prm.Port;
            ViewWiFiAdress.Item = prm.Address;
            // Selects the saved SSID only if a search has already listed it. Otherwise the network
            // selection stays as it is.
            ViewWiFiDevice.Select(prm.SSID);
            SetVisible();
        }

        private void RadioType_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Visibility is updated before the notification goes out, so the notified code
                // sees the new layout.
                SetVisible();
                RadioTypeChanged?.Invoke();
                // Once the screen searches, a new link type needs its own search (Wi-Fi networks
                // or the cable). Settings applied before that (OnInitialzeView) start none.
                if (_isDiscovering)
                {
                    StartDiscovering();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void InternalSerialPort_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Looks up the chosen port number among the detected ports. A port that is not in
                // the list leaves the previous help text in place.
                var data = InternalSerialPortInfoList.Find(input => input.PortNo == ViewInternalSerialPort.Item);
                if (data != null)
                {
                    ViewInternalSerialPortHelpMessage.TextData = data.DeviceName;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 接続方法ごとの表示切替
        /// </summary>
        private void SetVisible()
        {
            // WiFi shows the network list and the port, and Serial shows only the port. Radio
            // shows the serial port, its device name, the channel and the ID. The address item
            // stays hidden for all three.
            var type = ViewRadioType.Item;
            bool isRadio = type == View_RadioType.RadioType.Radio;

            ViewWiFiDevice.Visible = type == View_RadioType.RadioType.WiFi;
            ViewWiFiPort.Visible = !isRadio;
            ViewInternalSerialPort.Visible = isRadio;
            ViewInternalSerialPortHelpMessage.Visible = isRadio;
            ViewChannel.Visible = isRadio;
            ViewID.Visible = isRadio;
        }

        /// <summary>
        /// 接続する機種のプロトコル
        /// </summary>
        private static TSControl.TSProtocolType GetTSProtocolType()
        {
            // Reads the stored instrument choice each time it is called. The constructor calls it,
            // so the protocol reflects that setting as it was at construction.
            var inPrmIO = new UtilityCommSubMenuTSView.InstrumentPrmIO();
            inPrmIO.Read();

            // Only the SX and the Ri open this screen; anything else is treated as the SX.
            return inPrmIO.ConnectInstrumnetStyle == UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi
                ? TSControl.TSProtocolType.BrimetoRiSeries
                : TSControl.TSProtocolType.DalroRio;
        }

        #endregion

        #region 検索

        /// <summary>
        /// 接続マネージャーの生成
        /// </summary>
        public void CreateConnectionManager(object context)
        {
            // Pairs with DisposeConnectionManager, and the context is passed through unchanged.
            ConnectionManager.Create(context);
        }

        /// <summary>
        /// 接続マネージャーの破棄
        /// </summary>
        public void DisposeConnectionManager()
        {
            ConnectionManager.Dispose();
        }

        /// <summary>
        /// 検索完了の通知先を設定する
        /// </summary>
        public void SetOnDiscoveryCompeted(EventHandler handler)
        {
            // Only one handler is kept, and a later call replaces it. The handler is raised from
            // the search's own thread rather than the UI thread, after every search that actually
            // runs.
            _discoveryCompeted = handler;
        }

        /// <summary>
        /// 検索を開始し、以後一定間隔で繰り返す（内蔵無線は検索なし）
        /// </summary>
        public void StartDiscovering()
        {
            // The flag is set before the Radio check. A later switch from Radio to another link
            // type therefore starts a search through RadioType_SelectedChanged.
            _isDiscovering = true;
            // Any earlier timer is disposed first, so only one repeating search exists at a time.
            ClearTimer();
            // The internal radio has nothing to search, so no timer is created for it.
            if (ViewRadioType.Item == View_RadioType.RadioType.Radio)
                return;

            // The first run starts at once; later runs keep the list current (a network coming up,
            // a cable being plugged in).
            _timer = new Timer(state => { var _ = Discover(); }, null, 0, RefreshInterval);
        }

        /// <summary>
        /// 繰り返しの停止（検索中のものは最後まで行う）
        /// </summary>
        public void StopTimer()
        {
            // Stops further ticks but keeps the timer object, so ClearTimer or StartDiscovering is
            // still needed to release it. A search already running still finishes and raises the
            // completion handler.
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// タイマーの破棄
        /// </summary>
        public void ClearTimer()
        {
            // The field is cleared before disposal, so a second call finds null and does nothing.
            var timer = _timer;
            _timer = null;
            timer?.Dispose();
        }

        /// <summary>
        /// 接続マネージャー検索終了待ち
        /// </summary>
        /// <param name="timeout">検索終了しない場合のタイムアウト時間(ミリ秒)</param>
        public async Task WaitConnectionManagerSearchFinished(int timeout)
        {
            // Polls every 100 ms, at most timeout / 100 times. For example, 1050 gives 10 polls,
            // about one second, and a timeout under 100 returns at once. The method returns the
            // same way whether the search ended or the count ran out.
            int unit = 100;
            int count = timeout / unit;
            for (int i = 0; i < count; i++)
            {
                if (!_isSearching)
                    break;
                await Task.Delay(unit);
            }
        }

        /// <summary>
        /// 1回分の検索。前の検索が終わっていなければ何もしない
        /// </summary>
        private async Task Discover()
        {
            // Skips a tick while a previous search is still running, so searches do not overlap
            // even when one lasts longer than RefreshInterval.
            if (_isSearching)
                return;
            _isSearching = true;
            try
            {
                // The link type is read on every run, so a changed selection takes effect on the
                // next tick. Radio does nothing here.
                switch (ViewRadioType.Item)
                {
                    case View_RadioType.RadioType.WiFi:
                        await DiscoverWiFi();
                        break;
                    case View_RadioType.RadioType.Serial:
                        DiscoverCable();
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failed search leaves the last list; the next run tries again.
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                _isSearching = false;
            }
            // Raised after the flag is cleared, also after a failure and for Radio, but not for a
            // tick that was skipped.
            _discoveryCompeted?.Invoke(this, EventArgs.Empty);
        }

        private async Task DiscoverWiFi()
        {
            var selected = ViewWiFiDevice.Item;
            var prm = new RadioConnectPrmIO(ProtocolType);
            prm.Read();
            // The user's current choice stays selected; before any choice the last network used is.
            var ssid = selected != null ? selected.SSID : prm.SSID;

            // ConnectionManager returns its shared list, which the next search clears: copy it.
            var devices = (await ConnectionManager.SearchAvailableNetwork()).ToList();
            ViewWiFiDevice.SetDevices(devices, ssid);
        }

        /// <summary>
        /// ケーブルで繋がった本体を探し、一覧（ViewList）を作り直す
        /// </summary>
        private void DiscoverCable()
        {
            string address = GetCableAddress();

            // ViewList always ends up with exactly one line. It is either a searching message with
            // no address, or the connected message with the address as its detail, which SetData
            // reads back.
            ViewList.Clear();
            if (string.IsNullOrEmpty(address))
            {
                ViewList.Add(new ViewDetail(Resources.UtilityCommPrm_Scaning, string.Empty));
            }
            else
            {
                ViewList.Add(new ViewDetail(Resources.UtilityCommPrm_SX10CableConnected, address));
            }
        }

        /// <summary>
        /// ケーブルの先の本体のアドレス。見つからなければ空文字
        /// </summary>
        private static string GetCableAddress()
        {
            try
            {
                // When no cable is connected, this returns an empty string without asking for an
                // address.
                if (!ConnectionManager.CheckCableConnect())
                    return string.Empty;
                return ConnectionManager.GetIPAddress(ConnectionManager.GetCableConnect());
            }
            catch (Exception)
            {
                // Platforms that cannot report DHCP servers have no cable link to offer.
                return string.Empty;
            }
        }

        /// <summary>
        /// 一覧で選ばれた本体を接続先にする
        /// </summary>
        public void SetData(BaseViewObject data)
        {
            // Only a found instrument carries an address; the "searching" line has none.
            if (data is ViewDetail detail && !string.IsNullOrEmpty(detail.TextData))
            {
                // Only the address is taken from the chosen line, and the port stays as entered.
                ViewWiFiAdress.Item = detail.TextData;
            }
        }

        /// <summary>
        /// 前回の接続先を探して選択する
        /// </summary>
        /// <returns>前回の接続先で接続できる状態ならtrue</returns>
        public async Task<bool> DoPrevConnect()
        {
            // Reloads the saved settings into the screen first, so the result describes exactly
            // what is saved.
            var prm = new RadioConnectPrmIO(ProtocolType);
            prm.Read();
            SetPrm(prm);
            // When the saved link type is not offered for this protocol, GetOffered has picked
            // another one, so there is no previous connection to reuse.
            if (ViewRadioType.Item != prm.RadioType)
                return false;

            switch (prm.RadioType)
            {
                case View_RadioType.RadioType.WiFi:
                    if (string.IsNullOrEmpty(prm.SSID))
                        return false;
                    // Sets the search flag around its own search. A timer tick during this search
                    // is skipped, and WaitConnectionManagerSearchFinished waits for it.
                    _isSearching = true;
                    try
                    {
                        var devices = (await ConnectionManager.SearchAvailableNetwork()).ToList();
                        ViewWiFiDevice.SetDevices(devices, prm.SSID);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    finally
                    {
                        _isSearching = false;
                    }
                    // True only if the saved network turned up in this search. Otherwise
                    // SetDevices has selected the first network or none.
                    return ViewWiFiDevice.Item != null && ViewWiFiDevice.Item.SSID == prm.SSID;

                case View_RadioType.RadioType.Serial:
                    string address = GetCableAddress();
                    if (string.IsNullOrEmpty(address))
                        return false;
                    // The found cable address replaces the saved one on the screen but is not
                    // saved here.
                    ViewWiFiAdress.Item = address;
                    return true;

                case View_RadioType.RadioType.Radio:
                default:
                    // Radio has nothing to search, so any selected port number of 1 or more counts
                    // as ready.
                    return ViewInternalSerialPort.Item >= 1;
            }
        }

        #endregion

        #region 入力チェック・保存

        /// <summary>
        /// 入力値が適正かを確認
        /// </summary>
        public bool CheckInputData()
        {
            // Each failed check shows one warning and returns false, so only the first problem
            // found is reported.
            switch (ViewRadioType.Item)
            {
                case View_RadioType.RadioType.Radio:
                    if (ViewInternalSerialPort.Item < 1)
                    {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_CommPort);
                        return false;
                    }
                    break;

                case View_RadioType.RadioType.WiFi:
                    if (ViewWiFiDevice.Item == null)
                    {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_ConnectFailConnectAvailableNetwork);
                        return false;
                    }
                    // The instrument's password is not known to the program: the user must have
                    // stored it (option menu) before the network can be joined.
                    var prm = new RadioConnectPrmIO(ProtocolType);
                    prm.Read();
                    if (string.IsNullOrEmpty(prm.Password))
                    {
                        MesBox.ShowWarning(Resources.CommonMessage_InputData);
                        return false;
                    }
                    if (ViewWiFiPort.Item < 1)
                    {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_CommPort);
                        return false;
                    }
                    break;

                case View_RadioType.RadioType.Serial:
                    // For Serial, the address must come from the cable search, through SetData or
                    // DoPrevConnect, because the address item is never shown for typing.
                    if (string.IsNullOrEmpty(ViewWiFiAdress.Item))
                    {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_ConnectDevice);
                        return false;
                    }
                    if (ViewWiFiPort.Item < 1)
                    {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_CommPort);
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// 接続の準備：WiFiならネットワークに繋いで本体のアドレスを得、設定を保存する
        /// </summary>
        /// <returns>接続に進めるならtrue</returns>
        public async Task<bool> DoWork()
        {
            if (!CheckInputData())
                return false;

            // Starts from the stored values, so the fields of other link types and the password
            // are kept when this link type is saved.
            var prm = new RadioConnectPrmIO(ProtocolType);
            prm.Read();
            prm.RadioType = ViewRadioType.Item;

            switch (ViewRadioType.Item)
            {
                case View_RadioType.RadioType.Radio:
                    // Radio saves the port, channel and ID. SSID, address and port number keep
                    // their stored values.
                    prm.SerialPort = ViewInternalSerialPort.Item;
                    prm.RadioChannel = ViewChannel.Item;
                    prm.RadioAddress = ViewID.Item;
                    break;

                case View_RadioType.RadioType.WiFi:
                    IWifiDevice device = ViewWiFiDevice.Item;
                    // Connects to the chosen network with the stored password and returns the
                    // instrument's address. An empty result ends the method here, with nothing
                    // saved.
                    string address = await ConnectionManager.GetIPAddress(device, prm.Password);
                    if (string.IsNullOrEmpty(address))
                    {
                        MesBox.ShowError(Resources.CommunicationsMessage_ConnectFailConnectAvailableNetwork);
                        return false;
                    }
                    ViewWiFiAdress.Item = address;
                    // SSID, address and port are saved together, so DoPrevConnect and
                    // GetLastConnectedDeviceInfo can find and show this network next time.
                    prm.SSID = device.SSID;
                    prm.Address = address;
                    prm.Port = ViewWiFiPort.Item;
                    break;

                case View_RadioType.RadioType.Serial:
                    // Serial saves the address found by the cable search and the port, and the
                    // SSID stays as stored.
                    prm.Address = ViewWiFiAdress.Item;
                    prm.Port = ViewWiFiPort.Item;
                    break;
            }
            // Written only after the chosen branch has succeeded, so a failed Wi-Fi connection
            // leaves the saved settings untouched.
            prm.Write();

            // 機械情報：プロトコル
            var ins = new InstrumentPrmIO();
            ins.Read();
            // The instrument settings get this screen's protocol, so the connection uses the
            // protocol the screen was opened for.
            ins.Protocol = ProtocolType;
            ins.Write();

            if (ViewRadioType.Item == View_RadioType.RadioType.Radio)
            {
                // Stores the channel and ID in their history stacks and then reloads the stacks
                // into the items.
                ViewChannel.WriteStack();
                ViewID.WriteStack();
                ViewChannel.ReadStack();
                ViewID.ReadStack();
            }
            return true;
        }

        /// <summary>
        /// 前回接続した内容を文字列にして取得する。未接続なら空文字
        /// </summary>
        public static string GetLastConnectedDeviceInfo(TSControl.TSProtocolType protocolType)
        {
            var prm = new RadioConnectPrmIO(protocolType);
            // IsStored checks for the RadioType value that Write always writes, so a protocol that
            // was never saved gives an empty string.
            if (!prm.IsStored())
                return string.Empty;
            prm.Read();

            // For Radio with channel 3 and ID 12, the text reads "<link label>:<radio label> /
            // <channel label>:3 <ID label>:12".
            var radioType = string.Format("{0}:{1}", Resources.UtilityCommPrm_RadioType, View_RadioType.ToString(prm.RadioType));
            switch (prm.RadioType)
            {
                case View_RadioType.RadioType.Radio:
                    return string.Format("{0} / {1}:{2} {3}:{4}", radioType,
                        Resources.CommunicationsRadioPrm_Channel, prm.RadioChannel,
                        Resources.CommunicationsRadioPrm_ID, prm.RadioAddress);
                case View_RadioType.RadioType.WiFi:
                    // Without a network there is nothing to reconnect to.
                    if (string.IsNullOrEmpty(prm.SSID))
                        return string.Empty;
                    return string.Format("{0} / {1}", radioType, prm.SSID);
                // Serial, and any other link type, shows only the link type and not the address.
                default:
                    return radioType;
            }
        }

        #endregion

        #region メニュー

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                // Disconnect is offered only while an instrument is connected, and the password
                // entry only for Wi-Fi, so the menu can be empty.
                if (UtilityCommSubMenuTSView.CheckConnected(TSControl))
                {
                    SelectItemData.AddMenuItem(Resources.MainMenu_MenuItemDisconnect, OptionMenuItem.DisConnect, ref list);
                }
                if (ViewRadioType.Item == View_RadioType.RadioType.WiFi)
                {
                    SelectItemData.AddMenuItem(Resources.CommunicationsWiFi_Password, OptionMenuItem.VirtualPassword, ref list);
                }
                return list;
            }
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Sends a history-stack choice to the channel item or the ID item, whichever is
            // currently selected. Other selections ignore it.
            if (SelItem == ViewChannel)
            {
                await ViewChannel.SetStackItem(item);
            }
            else if (SelItem == ViewID)
            {
                await ViewID.SetStackItem(item);
            }
        }

        #endregion

        #region 無線機
        /// <summary>
        /// スキャン機の接続設定。機種（プロトコル）ごとに別のキーへ保存する
        /// </summary>
        public class RadioConnectPrmIO : BaseRadioConnectPrmIO
        {
            /// <summary>
            /// Each protocol gets its own subkey under this root, built by GetKeyName.
            /// </summary>
            private const string KeyRoot = @"Settings\RadioConnectionScan";
            private const string RadioTypeSec = "RadioType";
            private const string PasswordSec = "Password";
            private const string SSIDSec = "SSID";
            private const string AddressSec = "Address";
            private const string PortSec = "Port";
            private const string RadioChannelSec = "RadioChannel";
            private const string RadioAddressSec = "RadioAddress";

            public RadioConnectPrmIO(TSControl.TSProtocolType protocolType)
                : base(GetKeyName(protocolType))
            {
                ProtocolType = protocolType;
            }

            public TSControl.TSProtocolType ProtocolType { get; private set; }

            public View_RadioType.RadioType RadioType { get; set; }

            /// <summary>WiFiパスワード</summary>
            public string Password { get; set; }

            /// <summary>前回のWiFiネットワーク</summary>
            public string SSID { get; set; }

            /// <summary>前回の本体アドレス</summary>
            public string Address { get; set; }

            /// <summary>本体のポート番号（未設定は0）</summary>
            public int Port { get; set; }

            public int RadioChannel { get; set; }

            public int RadioAddress { get; set; }

            private class DefalutValue
            {
                public static readonly View_RadioType.RadioType RadioType = View_RadioType.RadioType.WiFi;
                public static readonly int RadioChannel = 1;
                public static readonly int RadioAddress = 1;
            }

            private static string GetKeyName(TSControl.TSProtocolType protocolType)
            {
                // The protocol enum's name becomes the last part of the key, for example
                // Settings\RadioConnectionScan\DalroRio. Renaming an enum value therefore points
                // to a different key.
                return string.Format(@"{0}\{1}", KeyRoot, protocolType);
            }

            /// <summary>
            /// この機種の設定が一度でも保存されたか
            /// </summary>
            public bool IsStored()
            {
                // Uses -1, which Write never stores for RadioType. Any stored RadioType makes this
                // true, including one equal to the default.
                return RegistryMgr.GetValue(KeyName, RadioTypeSec, -1) != -1;
            }

            public override void Read()
            {
                // Missing values fall back to WiFi, channel 1, ID 1, empty strings and port 0.
                // base.Read runs last.
                RadioType = RegistryMgr.GetValue(KeyName, RadioTypeSec, DefalutValue.RadioType);
                // Empty until the user stores the instrument's password.
                Password = RegistryMgr.GetValue(KeyName, PasswordSec, string.Empty);
                SSID = RegistryMgr.GetValue(KeyName, SSIDSec, string.Empty);
                Address = RegistryMgr.GetValue(KeyName, AddressSec, string.Empty);
                Port = RegistryMgr.GetValue(KeyName, PortSec, 0);
                RadioChannel = RegistryMgr.GetValue(KeyName, RadioChannelSec, DefalutValue.RadioChannel);
                RadioAddress = RegistryMgr.GetValue(KeyName, RadioAddressSec, DefalutValue.RadioAddress);

                base.Read();
            }

            public override void Write()
            {
                // Written even when it equals the default: its presence marks a stored setup (IsStored).
                RegistryMgr.SetValue(KeyName, RadioTypeSec, RadioType);
                // Nulls are written as empty strings, so Read gets back empty strings rather than
                // null.
                RegistryMgr.SetValue(KeyName, PasswordSec, Password ?? string.Empty);
                RegistryMgr.SetValue(KeyName, SSIDSec, SSID ?? string.Empty);
                RegistryMgr.SetValue(KeyName, AddressSec, Address ?? string.Empty);
                RegistryMgr.SetValue(KeyName, PortSec, Port);
                RegistryMgr.SetValue(KeyName, RadioChannelSec, RadioChannel, DefalutValue.RadioChannel);
                RegistryMgr.SetValue(KeyName, RadioAddressSec, RadioAddress, DefalutValue.RadioAddress);

                base.Write();
            }

            /// <summary>
            /// この機種の初期パスワード
            /// </summary>
            public string GetDefaultPassword()
            {
                return GetDefaultPasswordValue(ProtocolType);
            }

            /// <summary>
            /// 機種の初期パスワード：本体の工場出荷時のパスワードはプログラムに持たないので、
            /// 利用者がその機種について最後に保存したパスワード。保存がなければ空文字（利用者が入力する）
            /// </summary>
            public static string GetDefaultPasswordValue(TSControl.TSProtocolType protocolType)
            {
                // Reads the password straight from the protocol's key, so it works without an
                // instance and without calling Read.
                return RegistryMgr.GetValue(GetKeyName(protocolType), PasswordSec, string.Empty);
            }

            /// <summary>
            /// Ri のフィールドソフト用の初期パスワード：これもプログラムに持たないので、
            /// 利用者が Ri について最後に保存したパスワード
            /// </summary>
            public static string GetDefaultPasswordValueRiBrimeto()
            {
                return GetDefaultPasswordValue(TSControl.TSProtocolType.BrimetoRiSeries);
            }
        }
        #endregion
    }
}
