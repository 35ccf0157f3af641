/*
 * Builds the GNSS utility tab of the main menu. OnInitialzeView clears the inherited ViewList and
 * adds a fixed sequence of entries with no package checks, each pairing an icon, a resource label
 * and a MenuItem value.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class MainMenuUtilityGNSSView : BaseMainMenuView
    {
        #region メニュー項目
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// [ユーティリティ]機種変更
            /// </summary>
            Utility_ChangeInstrument,
            /// <summary>
            /// [ユーティリティ]通信設定
            /// </summary>
            Utility_CommSettings,
            /// <summary>
            /// [ユーティリティ]各種設定
            /// </summary>
            Utility_InitialSettings,
            /// <summary>
            /// [ユーティリティ]測量アプリケーション設定
            /// </summary>
            Utility_AppSettings,
            /// <summary>
            /// [ユーティリティ]機種機能設定
            /// </summary>
            Utility_HardSettings,
            /// <summary>
            /// [ユーティリティ]座標変換
            /// </summary>
            Utility_CoordTrans,
            /// <summary>
            /// [ユーティリティ]機械補正
            /// </summary>
            Utility_Calibration,
            /// <summary>
            /// [ユーティリティ]プロダクトキー
            /// </summary>
            Utility_RegString,
            /// <summary>
            /// [ユーティリティ]機械コード
            /// </summary>
            Utility_RegCode,
        }
        #endregion

        /// <summary>
        /// Empty, because the base constructor has already created ViewList and set the title and
        /// layout.
        /// </summary>
        public MainMenuUtilityGNSSView()
        {
        }

        #region public Method
        /// <summary>
        /// リスト項目取得
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> list = this.ViewList;
            // Clearing first means each call leaves exactly the eight entries added below.
            list.Clear();

            // Entries follow enum order, except that Utility_RegString is never added. So eight of
            // the nine MenuItem values appear, and the last entry, Utility_RegCode, has enum value
            // 8 while sitting at list position 7.
            ListTool.AddMenuItem(DrawableType.MainMenu_ModelConfig, Properties.Resources.MainMenu_Utility_ChangeInstrument, MenuItem.Utility_ChangeInstrument, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_CommSettings, Properties.Resources.MainMenu_Utility_CommSett, MenuItem.Utility_CommSettings, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_InitialSettings, Properties.Resources.MainMenu_Utility_InitSett, MenuItem.Utility_InitialSettings, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_AppSettings, Properties.Resources.MainMenu_Utility_AppSett, MenuItem.Utility_AppSettings, ref list);
            // Hardware settings uses the GNSS-specific HardSettGNSS label, and calibration below
            // pairs the MainMenu_Calibration2 icon with the GNSSCalibration label.
            ListTool.AddMenuItem(DrawableType.MainMenu_HardSettings, Properties.Resources.MainMenu_Utility_HardSettGNSS, MenuItem.Utility_HardSettings, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_TransferCoord, Properties.Resources.MainMenu_TransferCoord, MenuItem.Utility_CoordTrans, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_Calibration2, Properties.Resources.MainMenu_GNSSCalibration, MenuItem.Utility_Calibration, ref list);
            ListTool.AddMenuItem(DrawableType.MainMenu_RegCode, Properties.Resources.MainMenu_Utility_RegCode, MenuItem.Utility_RegCode, ref list);

            // Assigns the rebuilt list back to ViewList; it is the same list object that was read
            // and cleared at the start.
            this.ViewList = list;
        }
        #endregion
    }
}
