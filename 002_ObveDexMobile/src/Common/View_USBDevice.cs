/*
 * Lets the user choose where data goes: the main device's C: drive or one of the USB drives found
 * when the control is built. Each entry holds a DeviceInfo, and FindIndex maps a drive path such
 * as "D:" back to its list position.
 */
using System.Collections.Generic;
using static ObveDex.Mobile.App.USBTool;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// TDC900本体とUSBメモリ記憶場所選択コントロールクラス
    /// </summary>
    public class View_USBDevice : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public View_USBDevice()
        {
            // デフォルトは本体
            DeviceInfo deviceMeasureData = new DeviceInfo(DeviceType.MainDevice, "C:", string.Empty);
            // The main device entry is always added first, so it sits at index 0 and is the value
            // FindIndex falls back to.
            this.StackList.Add(new SelectItemData(deviceMeasureData, ToString(deviceMeasureData.DeviceType)));
            var list = this.StackList;
            // The list is passed by ref, but entries are only added to it, so the control's own
            // StackList gains the USB drives.
            AddStackList(ref list);
            ViewControlType = ViewControlType.Select;
        }

        /// <summary>
        /// リスト追加
        /// </summary>
        /// <param name="stackList">基準リスト</param>
        private static void AddStackList(ref List<SelectItemData> stackList)
        {
            // USBデバイス指定
            List<DeviceInfo> driveInfos = App.USBTool.FindUSDDrive();
            if (driveInfos != null)
            {
                foreach (var deviceMeasureData in driveInfos)
                {
                    // The first two characters of the root path are the drive letter and colon,
                    // e.g. "E:\" gives "E:".
                    string rootPath = deviceMeasureData.RootPath.Substring(0, 2);
                    // Each USB entry reads "USB text:volume label (drive)", e.g. label DATA on
                    // "E:\" gives "USB text:DATA (E:)".
                    string text = string.Format("{0}:{1} ({2})", ToString(DeviceType.USBMemory), deviceMeasureData.VolumeLabel, rootPath);
                    var item = new SelectItemData(deviceMeasureData, text);
                    stackList.Add(item);
                }
            }
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public DeviceInfo Item
        {
            get
            {
                return (DeviceInfo)SelectItemData.Data;
            }
            set
            {
                // The setter uses only the device type text, so a USB entry set this way shows the
                // plain USB name, not the label and drive shown in the list.
                SetData(value, ToString(value.DeviceType));
            }
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return SelectItemData.Text;
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <param name="deviceType">プロダクトタイプ</param>
        /// <returns>文字列</returns>
        private static string ToString(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.MainDevice: { return App.Properties.Resources.DataExchangeDeviceName_Main; }
                case DeviceType.USBMemory: { return App.Properties.Resources.DataExchangeDeviceName_USB; }
                default: return string.Empty;
            }
        }

        /// <summary>
        /// 指定USBパス名に該当するインデックス取得
        /// </summary>
        /// <param name="usbPath">USBパス（C: or D:など）</param>
        /// <returns>インデックス</returns>
        public int FindIndex(string usbPath)
        {
            int index = 0;
            // A null, empty or one-character path returns 0, which selects the main device.
            if (string.IsNullOrEmpty(usbPath) || (usbPath.Length < 2))
            {
                return 0;
            }
            // The index counts only entries whose data is a DeviceInfo, so it matches the list
            // position while every entry carries one.
            foreach (var item in StackList)
            {
                if(item != null)
                {
                    if (item.Data != null)
                    {
                        var di = item.Data as DeviceInfo;
                        if (di != null)
                        {
                            var rootPath = di.RootPath.Substring(0, 2);
                            // Both sides are upper-cased, so "d:\data" matches the root "D:\".
                            if (rootPath.ToUpper() == usbPath.Substring(0, 2).ToUpper())
                            {
                                return index;
                            }
                            index++;
                        }
                    }
                }
            }
            // A path that matches no entry also returns 0, the main device.
            return 0;
        }
    }
}
