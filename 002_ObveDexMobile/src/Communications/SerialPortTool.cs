/*
 * Lists the PC's COM ports and, for Bluetooth ports, names the paired device at the other end.
 * GetDeviceInfo queries Windows Management Instrumentation for Plug and Play entities: one query
 * maps each paired Bluetooth device's 12-digit address to its name, and a second finds every
 * entity whose name holds '(COMn)' and builds a SerialPortData for it, looking its address up in
 * that map. If the queries throw, the plain port names from SerialPort are used instead; these
 * carry no PnP ID and so never count as Bluetooth. Filter and FilterBluetoothDevice then narrow
 * the list into a new one without changing the input.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Management;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// シリアルポートの一覧を取得するツール
    /// </summary>
    public class SerialPortTool
    {
        #region クラス
        /// <summary>
        /// シリアルポート情報
        /// </summary>
        public class SerialPortData
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public SerialPortData(int portNo, string deviceName, string pnpDeviceID, string bluetoothDeviceName)
            {
                // Nulls become empty strings, so IsBluetooth and both filters can call string
                // methods without null checks.
                this.PortNo = portNo;
                this.DeviceName = deviceName ?? string.Empty;
                this.PnpDeviceID = pnpDeviceID ?? string.Empty;
                this.BluetoothDeviceName = bluetoothDeviceName ?? string.Empty;
            }

            /// <summary>
            /// ポート番号(COMn のn)
            /// </summary>
            public int PortNo { get; private set; }

            /// <summary>
            /// デバイス名(例: "Bluetooth リンク経由の標準シリアル (COM5)")
            /// </summary>
            public string DeviceName { get; private set; }

            /// <summary>
            /// PnPデバイスID
            /// </summary>
            public string PnpDeviceID { get; private set; }

            /// <summary>
            /// 接続先のBluetooth機器名(Bluetoothの発信ポートのみ。それ以外は空文字)
            /// </summary>
            public string BluetoothDeviceName { get; private set; }

            /// <summary>
            /// Bluetoothのポートか
            /// </summary>
            public bool IsBluetooth
            {
                // True for any port whose PnP ID starts with BTHENUM\, incoming or outgoing;
                // entries from the fallback list have an empty ID and so are never Bluetooth.
                get { return this.PnpDeviceID.StartsWith(BluetoothEnumerator, StringComparison.OrdinalIgnoreCase); }
            }
        }
        #endregion

        #region 定数
        /// <summary>
        /// Bluetoothデバイスの列挙子
        /// </summary>
        private const string BluetoothEnumerator = @"BTHENUM\";

        /// <summary>
        /// ポート名 "(COMn)" からnを取り出す
        /// </summary>
        private static readonly Regex PortNoPattern = new Regex(@"\(COM(\d+)\)", RegexOptions.IgnoreCase);

        /// <summary>
        /// BluetoothポートのPnPデバイスIDから接続先アドレスを取り出す(..._XXXXXXXXXXXX_C00000000)
        /// </summary>
        private static readonly Regex BluetoothAddressPattern = new Regex(@"[&_]([0-9A-F]{12})_C[0-9A-F]+$", RegexOptions.IgnoreCase);
        #endregion

        #region 公開メソッド
        /// <summary>
        /// PCのシリアルポート一覧を取得します。
        /// </summary>
        /// <returns>ポート番号順のポート情報</returns>
        public static List<SerialPortData> GetDeviceInfo()
        {
            // The names come from the Plug and Play devices, so Bluetooth ports can be told apart
            // and named. Where that is not available, the bare port names are listed.
            List<SerialPortData> list;
            try
            {
                // Any exception from the WMI queries switches to the fallback, and no partial
                // results are kept.
                list = GetPnpDeviceInfo();
            }
            catch (Exception)
            {
                list = new List<SerialPortData>();
                foreach (var name in SerialPort.GetPortNames())
                {
                    int portNo;
                    // Only names made of COM followed by a number are kept: 'COM12' gives 12,
                    // while a name with other characters after the number is skipped.
                    if (name.StartsWith("COM", StringComparison.OrdinalIgnoreCase)
                        && int.TryParse(name.Substring(3), out portNo))
                    {
                        // Here the device name is only the port name, so Filter can match nothing
                        // but that text.
                        list.Add(new SerialPortData(portNo, name, string.Empty, string.Empty));
                    }
                }
            }
            // Both paths are sorted by port number, so COM2 comes before COM10 instead of
            // following text order.
            list.Sort((a, b) => a.PortNo.CompareTo(b.PortNo));
            return list;
        }

        /// <summary>
        /// デバイス名に指定文字列のどれかを含むポートだけを返します。
        /// </summary>
        /// <param name="input">ポート一覧</param>
        /// <param name="filter">デバイス名に含まれる文字列</param>
        public static List<SerialPortData> Filter(List<SerialPortData> input, List<string> filter)
        {
            var ret = new List<SerialPortData>();
            // A null list or filter gives an empty list, not null.
            if (input == null || filter == null)
            {
                return ret;
            }
            foreach (var item in input)
            {
                // A port is kept if its device name contains any non-empty filter string, ignoring
                // case; empty or null entries match nothing, so a filter made only of those
                // returns no ports.
                if (filter.Exists(f => !string.IsNullOrEmpty(f) && item.DeviceName.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    ret.Add(item);
                }
            }
            return ret;
        }

        /// <summary>
        /// ペアリング済みBluetooth機器への発信ポートだけを返します。
        /// </summary>
        /// <param name="input">ポート一覧</param>
        public static List<SerialPortData> FilterBluetoothDevice(List<SerialPortData> input)
        {
            // Incoming Bluetooth ports have no remote device and so no device name; they are left
            // out here.
            if (input == null)
            {
                return new List<SerialPortData>();
            }
            return input.FindAll(item => item.IsBluetooth && !string.IsNullOrEmpty(item.BluetoothDeviceName));
        }
        #endregion

        #region 内部メソッド
        /// <summary>
        /// PnPデバイスからシリアルポート一覧を取得する
        /// </summary>
        private static List<SerialPortData> GetPnpDeviceInfo()
        {
            var list = new List<SerialPortData>();
            // Addresses are compared ignoring case, so hex digits match in either case.
            var bluetoothNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // In the WQL text each doubled backslash stands for one literal backslash, so only PnP
            // IDs that start with BTHENUM\DEV_ come back: the paired device entries, not their
            // ports.
            using (var searcher = new ManagementObjectSearcher("SELECT Name, PNPDeviceID FROM Win32_PnPEntity WHERE PNPDeviceID LIKE 'BTHENUM\\\\DEV_%'"))
            {
                foreach (ManagementBaseObject obj in searcher.Get())
                {
                    string id = obj["PNPDeviceID"] as string ?? string.Empty;
                    string name = obj["Name"] as string ?? string.Empty;
                    // BTHENUM\DEV_001122334455\... : the device entry of a paired Bluetooth device.
                    int start = id.IndexOf("DEV_", StringComparison.OrdinalIgnoreCase) + 4;
                    // start points just past 'DEV_', and the length check makes sure twelve
                    // characters follow; those twelve characters become the key.
                    if (id.Length >= start + 12)
                    {
                        // If two entries share an address, the later one's name wins.
                        bluetoothNames[id.Substring(start, 12)] = name;
                    }
                }
            }
            // Any entity whose name contains '(COM' is considered; the regex below decides which
            // ones become ports.
            using (var searcher = new ManagementObjectSearcher("SELECT Name, PNPDeviceID FROM Win32_PnPEntity WHERE Name LIKE '%(COM%'"))
            {
                foreach (ManagementBaseObject obj in searcher.Get())
                {
                    string name = obj["Name"] as string ?? string.Empty;
                    string id = obj["PNPDeviceID"] as string ?? string.Empty;
                    // Example: a name ending in '(COM5)' gives port 5; a name where '(COM' is not
                    // followed by digits and ')' is skipped.
                    var m = PortNoPattern.Match(name);
                    if (!m.Success)
                    {
                        continue;
                    }
                    // Name and PnP ID are kept as reported, so each matching entity adds one
                    // entry.
                    list.Add(new SerialPortData(int.Parse(m.Groups[1].Value), name, id,
                        GetBluetoothDeviceName(id, bluetoothNames)));
                }
            }
            return list;
        }

        /// <summary>
        /// Bluetoothポートの接続先機器名を求める
        /// </summary>
        private static string GetBluetoothDeviceName(string pnpDeviceID, Dictionary<string, string> bluetoothNames)
        {
            // An incoming port carries the address 000000000000, which belongs to no device.
            if (!pnpDeviceID.StartsWith(BluetoothEnumerator, StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            // The address is the twelve hex digits that follow '&' or '_' and come just before the
            // final '_C' suffix at the end of the ID.
            var m = BluetoothAddressPattern.Match(pnpDeviceID);
            string name;
            // The result is empty when the ID lacks that pattern or when the address is not among
            // the paired devices found by the first query.
            if (m.Success && bluetoothNames.TryGetValue(m.Groups[1].Value, out name))
            {
                return name;
            }
            return string.Empty;
        }
        #endregion
    }
}
