/*
 * Edits the WiFi channel of a connected instrument through TSControl. The view holds three rows: a
 * band selector and one channel list for each band. The 5 GHz band is offered only when the device
 * lists Frequency_5GHz among its supported channels. The selector's change event shows the
 * matching list. OnInitialzeView reads the device's current channel and sets the band, while
 * _IsOnInitialzeView makes the change handler fill both lists from the device channel. DoWork
 * compares the selection with the device, sends the new setting, waits for the link to drop and
 * tells the caller whether reconnection is left to the device.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.BgiManager;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.WifiConfiguration;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// [View]WiFi通信パラメータ
    /// </summary>
    public class UtilityCommPrmWiFiView : BaseView
    {
        /// <summary>
        /// True only while OnInitialzeView sets the band, so Get2GHzChannel and Get5GHzChannel use
        /// the device channel instead of the lists' current selections.
        /// </summary>
        bool _IsOnInitialzeView;
        /// <summary>
        /// Device channel captured during OnInitialzeView, read by the channel getters while the
        /// flag above is set.
        /// </summary>
        Channel _Channel = Channel.Ch_01;

        // コンストラクタ
        public UtilityCommPrmWiFiView(TSControl tsControl)
        {
            // Initialize receives tsControl as an argument because the TSControl property is
            // assigned only afterwards.
            Initialize(tsControl);

            TSControl = tsControl;
        }
        
        // 初期設定
        void Initialize(TSControl tsControl)
        {
            // リスト初期化
            ViewListTop = new List<BaseViewObject>();
            ViewList = new List<BaseViewObject>();

            ViewTitle = Resources.CommunicationsWiFi_Title;

            LayoutType = LayoutType.Normal;

            // チャンネル周波数
            ViewWiFiChannelSelect = new View_WiFiChannelSelect(tsControl);
            ViewWiFiChannelSelect.TextMain = Resources.CommunicationsWiFi_ChannelType;
            ViewList.Add(ViewWiFiChannelSelect);

            // チャンネル(2.4G)
            ViewWiFiChannel2GHzItems = new View_WiFiChannel(tsControl, true);
            ViewWiFiChannel2GHzItems.TextMain = Resources.CommunicationsRadioPrm_Channel;
            ViewList.Add(ViewWiFiChannel2GHzItems);

            // チャンネル(5G)
            ViewWiFiChannel5GHzItems = new View_WiFiChannel(tsControl, false);
            ViewWiFiChannel5GHzItems.TextMain = Resources.CommunicationsRadioPrm_Channel;
            ViewList.Add(ViewWiFiChannel5GHzItems);

            // The handler is attached after both channel lists exist, because it writes to both of
            // them.
            ViewWiFiChannelSelect.SelectedChanged += ViewWiFiChannelSelect_SelectedChanged;
		}
        TSControl TSControl { get; set; }

        // チャンネル周波数
        public View_WiFiChannelSelect ViewWiFiChannelSelect { get; private set; }

        // チャンネル(2.4G)
        public View_WiFiChannel ViewWiFiChannel2GHzItems { get; private set; }

        // チャンネル(5G)
        public View_WiFiChannel ViewWiFiChannel5GHzItems { get; private set; }

        public static string CommunicationsWiFiMessage_PowerOff
        {
            get { return Resources.CommunicationsWiFiMessage_PowerOff; }
        }

        // 初期化
        public override void OnInitialzeView()
        {
            Channel channel = Channel.Ch_01;
            bool indoorOnly = false;
            // Ch_01 and false stay in place unless GetChannelParameter overwrites them.
            TSControl.GetChannelParameter(ref channel, ref indoorOnly);

            try
            {
                //カレントのWifiチャンネル、オンライン性を保持
                _IsOnInitialzeView = true;
                _Channel = channel;

                // If setting the band raises SelectedChanged, the handler sees the flag as true
                // and fills both lists from _Channel.
                ViewWiFiChannelSelect.SetFrequencyType(channel, indoorOnly);

                _IsOnInitialzeView = false;
            }
            catch{ }
        }

        // チャンネル周波数変更
        void ViewWiFiChannelSelect_SelectedChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Only the list for the selected band is made visible.
                switch (ViewWiFiChannelSelect.Item)
                {
                    case View_WiFiChannelSelect.Frequency_Type.Frecuency2:
                        ViewWiFiChannel2GHzItems.Visible = true;
                        ViewWiFiChannel5GHzItems.Visible = false;
                        break;
                    case View_WiFiChannelSelect.Frequency_Type.Frecuency5:
                        ViewWiFiChannel2GHzItems.Visible = false;
                        ViewWiFiChannel5GHzItems.Visible = true;
                        break;
                }

                // Both lists are refreshed on every band change, not only the visible one.
                ViewWiFiChannel2GHzItems.Item = Get2GHzChannel();
                ViewWiFiChannel5GHzItems.Item = Get5GHzChannel();

            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        // [2.4G] 本体にあるWiFiチャンネルを返す
        Channel Get2GHzChannel()
        {
            // Example: a device on DFS_Ch_100 gives Ch_01 here and DFS_Ch_100 in Get5GHzChannel,
            // and a device on Ch_06 gives Ch_06 and DFS_Ch_100. Outside initialization the list
            // keeps its own selection, so switching bands does not change it.
            if (_IsOnInitialzeView) // オンライン時
            {
                // 本体のWiFiチャンネルが2.4G帯にないとき
                if (!View_WiFiChannelSelect.Is2GHz(_Channel))
                {
                    // 2.4G帯はチャンネル1で問題ない。
                    return Channel.Ch_01;
                }

                // 2.4G帯は起動時選択していたチャンネルを表示
                return _Channel;
            }
            else // WiFi設定変更時
            {
                // リスト１項目目を返す
                return ViewWiFiChannel2GHzItems.Item;
            }
        }

        // [5G] 本体にあるWiFiチャンネルを返す
        Channel Get5GHzChannel()
        {
            // This mirrors Get2GHzChannel: a device channel outside the 5 GHz set falls back to
            // DFS_Ch_100.
            if (_IsOnInitialzeView) // オンライン時
            {
                // 本体のWiFiチャンネルが5G帯にないとき
                if (!View_WiFiChannelSelect.Is5GHz(_Channel))
                {
                    // 5G帯は「DFS対応」で問題ない。
                    return Channel.DFS_Ch_100;
                }

                // 5G帯は起動時選択していたチャンネルを表示
                return _Channel;
            }
            else // WiFi設定変更時
            {
                // リスト１項目目を返す
                return ViewWiFiChannel5GHzItems.Item;
            }
        }

        // OKボタン押下時。変更部を本体に適用する。
        public async Task<bool> DoWork()
        {
            Channel channel = Channel.Ch_01;
            bool indoorOnly = false;

            // If the device setting cannot be read, nothing is sent and false is returned.
            if (!TSControl.GetChannelParameter(ref channel, ref indoorOnly)) { return false; }

            // 設定変更ないか確認
            if (!IsChange(channel, indoorOnly)) { return false; }

            // Order matters: the setting is sent first, then the method waits for the connection
            // to drop, and only then is the chosen channel evaluated.
            await SetWifiSettings();

            await CheckDisconnected();

            // This reads the same selection as CurrentWiFiChannel, that is, the value just sent.
            Channel afterChannel = GetAfterChannel();

            // 5G帯のいずれかが設定されている場合は、本体再接続に処理を委ねる
            if (View_WiFiChannelSelect.Is5GHz(afterChannel)) return true;

            // 変更前が5Gで変更後が2.4Gの場合も
            if (View_WiFiChannelSelect.Is5GHz(channel) && View_WiFiChannelSelect.Is2GHz(afterChannel)) return true;

            // Worked cases: Ch_01 to Ch_06 returns false, Ch_01 to Frequency_5GHz returns true,
            // and DFS_Ch_100 to Ch_06 returns true. False is also returned when nothing was
            // changed or sent.
            return false;
        }

        // WiFi設定をRTKデバイスに送信
        async Task SetWifiSettings()
        {
            // The completion callback passed to TSControl sets this captured local, which ends the
            // polling loop below.
            bool isFinished = false;

            TSControl.SetWifiSettings(CurrentWiFiChannel, CurrentInDoorOnly, () => { isFinished = true; });

            int timeoutMs = 2000;
            int interval = 100;

            // 2000 / 100 gives at most 20 checks, about 2 seconds; the method then returns whether
            // or not the callback ran, without reporting which.
            int count = timeoutMs / interval;
            for (int i = 0; i < count; i++)
            {
                if (isFinished) break;

                await Task.Delay(interval);
            }
        }

        // 設定変更後のチャンネル確認
        Channel GetAfterChannel()
        {
            // 表示チェックボックスから取得
            switch (ViewWiFiChannelSelect.Item)
            {
                case View_WiFiChannelSelect.Frequency_Type.Frecuency2:
                    return ViewWiFiChannel2GHzItems.Item;

                case View_WiFiChannelSelect.Frequency_Type.Frecuency5:
                    return ViewWiFiChannel5GHzItems.Item;
            }

            // 2.4G帯チャンネルを返す
            return ViewWiFiChannel2GHzItems.Item;
        }

        /// <summary>
        /// Waits for the device to leave the Connected state after the new WiFi setting has been
        /// applied.
        /// </summary>
        async Task CheckDisconnected()
        {
            int maxWaitMs = 15000;
            int interval = 100;
            // 15000 / 100 gives 150 checks, about 15 seconds. The method returns as soon as the
            // state is anything other than Connected, or silently when the time runs out.
            int count = maxWaitMs / interval;
            for (int i = 0; i < count; i++)
            {
                // 通信がきれているか確認
                if (TSControl.ConnectionState != TSControl.TConnectionState.Connected)
                {
                    break;
                }

                await Task.Delay(interval);
            }
        }

        //   WiFi「接続先」または「チャンネル」が変更されているかどうかを判定する
        bool IsChange(Channel channel, bool indoorOnly)
        {
            // 「接続先」が変更されているかどうかを判定する
            if (View_WiFiChannelSelect.ConvertToFrequencyType(channel, indoorOnly) != ViewWiFiChannelSelect.Item)
            {
                // A band difference alone counts as a change; for example, a device on Ch_06 with
                // 5 GHz selected returns true here.
                return true;
            }

            // 「チャンネル」が変更されているかどうかを判定する

            // 選択済みチャンネル
            switch (ViewWiFiChannelSelect.Item)
            {
                case View_WiFiChannelSelect.Frequency_Type.Frecuency2:
                    // With the same band, a change means the selected list's channel differs from
                    // the device channel. A 5 GHz channel marked indoor-only maps to 2.4 GHz
                    // above, so it is compared against the 2.4 GHz list and counts as changed.
                    return !(ViewWiFiChannel2GHzItems.Item == channel);

                case View_WiFiChannelSelect.Frequency_Type.Frecuency5:
                    return !(ViewWiFiChannel5GHzItems.Item == channel);
            }

            // 2.4G帯チャンネルと比較
            return !(ViewWiFiChannel2GHzItems.Item == channel);
        }

        // 現在のWiFiチャンネル設定を返す
        Channel CurrentWiFiChannel
        {
            get
            {
                // 表示チェックボックスから取得
                switch (ViewWiFiChannelSelect.Item)
                {
                    case View_WiFiChannelSelect.Frequency_Type.Frecuency2:
                        return ViewWiFiChannel2GHzItems.Item;

                    case View_WiFiChannelSelect.Frequency_Type.Frecuency5:
                        return ViewWiFiChannel5GHzItems.Item;
                }

                // 2.4G帯チャンネルを返す
                return ViewWiFiChannel2GHzItems.Item;
            }
        }

        // 現在の周波数帯の屋内限定フラグを返す
        bool CurrentInDoorOnly
        {
            get
            {
                View_WiFiChannelSelect.Frequency_Type type = ViewWiFiChannelSelect.Item;

                // 2.4Gは、常に屋外使用が許可されている
                if (type == View_WiFiChannelSelect.Frequency_Type.Frecuency2) return false;

                // 5Gも屋内限定にしない
                return false;
            }
        }

        /// <summary>
        /// [オブジェクト]チャンネル周波数
        /// </summary>
        public class View_WiFiChannelSelect : ViewObject
        {
            // コンストラクタ
            public View_WiFiChannelSelect(TSControl tsControl)
            {
                StackList.Add(GetSelectItemData(Frequency_Type.Frecuency2));

                if (tsControl.GetListSupportedWifiChannels().FindIndex(input => input == Channel.Frequency_5GHz) >= 0)
                {
                    StackList.Add(GetSelectItemData(Frequency_Type.Frecuency5));
                }
                // Starts on 2.4 GHz; OnInitialzeView later replaces this with the device's band.
                Item = Frequency_Type.Frecuency2;

                ViewControlType = ViewControlType.Select;
            }

            // リスト項目
            public enum Frequency_Type
            {
                Frecuency2, // 2.4G
                Frecuency5, // 5G
            }

            private static SelectItemData GetSelectItemData(Frequency_Type frequencyType)
            {
                return new SelectItemData(frequencyType, ToString(frequencyType));
            }

            // 接続先
            public Frequency_Type Item
            {
                // The getter casts the stored data back to Frequency_Type, which holds because the
                // setter always stores a Frequency_Type.
                get { return (Frequency_Type)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            // ラジオボタン設定
            public void SetFrequencyType(Channel channel, bool indoorOnly)
            {
                Item = ConvertToFrequencyType(channel, indoorOnly);
            }
            
            // テキストへ変換
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            // テキストへ変換
            public static string ToString(Frequency_Type frequencyType)
            {
                switch (frequencyType)
                {
                    case Frequency_Type.Frecuency2: return Resources.CommunicationsWiFi_ChannelFrequency24;

                    case Frequency_Type.Frecuency5:
                        return Resources.CommunicationsWiFi_ChannelFrequency5_Outdoor;
                }

                // Any value not listed above gets the 2.4 GHz label.
                return Resources.CommunicationsWiFi_ChannelFrequency24;
            }

            // 本体側のWiFiチャンネルと、画面のチャンネル周波数の変換
            public static Frequency_Type ConvertToFrequencyType(Channel channel, bool indoorOnly)
            {
                // 2.4G
                if (Is2GHz(channel)) return Frequency_Type.Frecuency2;

                // 5G帯かつ屋内限定でない場合は5G
                if (Is5GHz(channel) && !indoorOnly)
                {
                    // A 5 GHz channel marked indoor-only maps to 2.4 GHz, as does any channel in
                    // neither set, such as Automatic; for example, (DFS_Ch_100, true) gives
                    // Frecuency2.
                    return Frequency_Type.Frecuency5;
                }

                // 2.4G
                return Frequency_Type.Frecuency2;   
            }

            // WiFchチャンネルが2.4G帯
            internal static bool Is2GHz(Channel channel)
            {
                // Ch_01 through Ch_13 count as 2.4 GHz; every other value, including Automatic,
                // gives false.
                switch (channel)
                {
                    case Channel.Ch_01:
                    case Channel.Ch_02:
                    case Channel.Ch_03:
                    case Channel.Ch_04:
                    case Channel.Ch_05:
                    case Channel.Ch_06:
                    case Channel.Ch_07:
                    case Channel.Ch_08:
                    case Channel.Ch_09:
                    case Channel.Ch_10:
                    case Channel.Ch_11:
                    case Channel.Ch_12:
                    case Channel.Ch_13:
                        return true;
                }

                return false;
            }

            // WiFchチャンネルが５G帯
            internal static bool Is5GHz(Channel channel)
            {
                // The DFS channels 100 to 140 and the Frequency_5GHz value count as 5 GHz; every
                // other value gives false.
                switch (channel)
                {
                    // DFS
                    case Channel.DFS_Ch_100:
                    case Channel.DFS_Ch_104:
                    case Channel.DFS_Ch_108:
                    case Channel.DFS_Ch_112:
                    case Channel.DFS_Ch_116:
                    case Channel.DFS_Ch_120:
                    case Channel.DFS_Ch_124:
                    case Channel.DFS_Ch_128:
                    case Channel.DFS_Ch_132:
                    case Channel.DFS_Ch_136:
                    case Channel.DFS_Ch_140:
                    case Channel.Frequency_5GHz:
                        return true;
                }

                return false;
            }
        }

        // [オブジェクト]チャンネル
        public class View_WiFiChannel : ViewObject
        {
            // コンストラクタ
            public View_WiFiChannel(TSControl tsControl, bool is24GHz)
            {
                // 周波数帯によってリスト生成を分ける
                if (tsControl != null)
                {
                    List<Channel> supportWifiChannels = tsControl.GetListSupportedWifiChannels();

                    if(supportWifiChannels != null)
                    {
                        // Each supported 2.4 GHz channel becomes its own entry. The 5 GHz band is
                        // collapsed into a single Frequency_5GHz entry at the first 5 GHz channel
                        // found, and the loop then stops. That break happens only when building
                        // the 5 GHz list.
                        foreach (Channel ch in supportWifiChannels)
                        {
                            // 2.4G帯
                            if (View_WiFiChannelSelect.Is2GHz(ch))
                            {
                                if (is24GHz)
                                {
                                    StackList.Add(new SelectItemData(ch, ToString(ch)));
                                    SelectFirstStackList();
                                }
                            }

                            // 5G帯
                            if (View_WiFiChannelSelect.Is5GHz(ch) && !is24GHz)
                            {
                                StackList.Add(new SelectItemData(Channel.Frequency_5GHz, ToString(Channel.Frequency_5GHz)));
                                SelectFirstStackList();

                                break;
                            }
                        }
                    }

                }

                // After the first entry has been selected, Item is still set to Automatic at the
                // end, so a new list starts on Automatic.
                Item = Channel.Automatic;

                ViewControlType = ViewControlType.Select;
            }

            // リスト項目
            public Channel Item
            {
                get { return (Channel)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            /// <summary>
            /// テキストへ変換
            /// </summary>
            // WiFiチャンネル
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            // チャンネルごとにテキスト表示変換
            public static string ToString(Channel channel)
            {
                switch (channel)
                {
                    case Channel.Automatic: return Resources.CommunicationsWiFi_ChannelAutomatic;
                }
                // Channels other than Automatic are shown as their numeric enum value.
                return ((int)channel).ToString();
            }
        }
    }
}
