/*
 * Tracks whether the Vision display is shown and keeps that choice in the registry per instrument
 * type. Each call reads the saved connected-instrument settings to learn the instrument style,
 * maps it to a VisionManager instrument type, and reads or writes the visible flag stored for that
 * type. Styles with no mapping read as hidden and ignore writes. VisibleVision caches the flag in
 * memory; InitializeVisilbeVision sets it at start-up and SetVisibleVision changes it.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally.Ssi;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Visionの表示切替ツール
    /// </summary>
    public class VisionVisibleTool
    {
        /// <summary>
        /// In-memory copy of the flag; only the methods of this class can change it.
        /// </summary>
        public static bool VisibleVision { get; private set; }

        /// <summary>
        /// No method here sets this; callers assign it.
        /// </summary>
        public static bool HasVision { get; set; } = false;

        public enum PopupMenuItem
        {
            Settings,
            Photo,
            Joystick
        }

        /// <summary>
        /// アプリ起動時の初期化
        /// Video画面が無効なら無条件で必ずOFFになる
        /// </summary>
        /// <param name="isVisibleVideo">Video画面が有効かどうか</param>
        /// <returns>Visionの表示状態</returns>
        public static bool InitializeVisilbeVision(bool isVisibleVideo)
        {
            // With the video screen disabled, the flag is forced off without changing the stored
            // value.
            if (isVisibleVideo)
                VisibleVision = GetVisible();
            else
                VisibleVision = false;

            return VisibleVision;
        }

        /// <summary>
        /// Visionの表示状態の切替え
        /// </summary>
        /// <returns>切替え後の、Visionの表示状態</returns>
        public static bool ChangeVisibleVision()
        {
            // Toggles relative to the cached flag, not the stored one.
            var next = !VisibleVision;
            SetVisibleVision(next);
            return next;
        }

        /// <summary>
        /// Visionの表示状態の設定
        /// </summary>
        /// <param name="visible">設定する表示状態</param>
        public static void SetVisibleVision(bool visible)
        {
            // The stored value is written first; the cached flag changes even when the instrument
            // style has no Vision type and nothing is stored.
            SetVisible(visible);
            VisibleVision = visible;
        }

        /// <summary>
        /// 現在設定されているインストルメント機の
        /// Vision機有無を取得
        /// </summary>
        /// <param name="tsControl">TS制御クラス</param>
        /// <returns>true : Vision機, false : Vision機でない</returns>
        public static bool GetHasVision(TSControl tsControl)
        {
            var iI = new UtilityCommSubMenuTSView.InstrumentPrmIO();
            iI.Read();

            // Ri over a cable and SX count as having Vision and Ri over Bluetooth as not, whatever
            // the TS control reports. Any other style, S included, asks the control and counts as
            // no Vision when tsControl is null.
            switch (iI.ConnectInstrumnetStyle)
            {
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi:
                    return true;
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                    return false;
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSX:
                    return true;
                default:
                    if (tsControl == null)
                        return false;
                    return tsControl.InstInformation.Vision;
            }
        }

        /// <summary>
        /// ズームワイド機、ズームトール機の判別
        /// </summary>
        /// <returns>true : ズームワイド機, false : ズームトール機</returns>
        public static bool GetZoomWideTeleType()
        {
            var iI = new UtilityCommSubMenuTSView.InstrumentPrmIO();
            iI.Read();

            // Both Ri connections count as zoom wide; every other style, SX and S included,
            // returns false.
            switch (iI.ConnectInstrumnetStyle)
            {
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// ポップアップメニュー用のリストアイテムを返す
        /// </summary>
        /// <returns></returns>
        public static List<SelectItemData> GetMenuItems()
        {
            List<SelectItemData> items = new List<SelectItemData>();
            SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonCaption_Settings, PopupMenuItem.Settings, ref items);
            // The capture entry appears only when VisionManager reports image support; Settings is
            // always first and Joystick always last.
            if (VisionManager.IsSupportedImage())
            {
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonCaption_Capture, PopupMenuItem.Photo, ref items);
            }
            SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.UtilityHardwareSettingSubMenu_JoyStick, PopupMenuItem.Joystick, ref items);

            return items;
        }

        /// <summary>
        /// VisionManager用の機材タイプを取得する
        /// </summary>
        /// <param name="instrumentType">VisionManager.Instrument_Type</param>
        /// <returns>true : 成功、false : 失敗（Visionなし機材等）</returns>
        private static bool GetVisionManagerInstrmentType(out VisionManager.Instrument_Type instrumentType)
        {
            // Placeholder for the out parameter; callers must ignore it when the method returns
            // false.
            instrumentType = (VisionManager.Instrument_Type)(-1);

            var iI = new UtilityCommSubMenuTSView.InstrumentPrmIO();
            iI.Read();

            switch (iI.ConnectInstrumnetStyle)
            {
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSX:
                    instrumentType = VisionManager.Instrument_Type.SXSeries;
                    return true;
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoS:
                    instrumentType = VisionManager.Instrument_Type.SSeries;
                    return true;
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                    instrumentType = VisionManager.Instrument_Type.RiSeries;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// レジストリからVisionの表示状態を読み込む
        /// </summary>
        /// <returns>Visionの表示状態</returns>
        private static VideoImagePrmIO ReadVideoImagePrm()
        {
            // Returns null for styles without a Vision type, which GetVisible treats as hidden and
            // SetVisible as nothing to write.
            if (GetVisionManagerInstrmentType(out var instrumentType))
            {
                var vIO = new VideoImagePrmIO(instrumentType);
                vIO.Read();
                return vIO;
            }
            return null;
        }

        /// <summary>
        /// レジストリからVisionの表示状態を読み込む
        /// </summary>
        /// <returns>Visionの表示状態</returns>
        public static bool GetVisible()
        {
            var vIO = ReadVideoImagePrm();

            return vIO != null && vIO.Visible;
        }

        /// <summary>
        /// レジストリにVisionの表示状態を書き込む
        /// </summary>
        public static void SetVisible(bool value)
        {
            var vIO = ReadVideoImagePrm();

            if (vIO != null)
            {
                vIO.Visible = value;
                vIO.Write();
            }
        }
    }
}
