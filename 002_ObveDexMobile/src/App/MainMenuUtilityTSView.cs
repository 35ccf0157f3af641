/*
 * Builds the utility menu. OnInitialzeView clears ViewList, returns with the list empty when the
 * TSBasic package is missing, and otherwise adds settings entries through ListTool. Only the
 * instrument-change entry depends on another package, GNSSBasic. The settings and
 * registration-code entries are added whenever TSBasic is present.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ユーティリティ メニュー画面
    /// </summary>
    public class MainMenuUtilityTSView : BaseMainMenuView
    {
        /// <summary>
        /// Values passed to ListTool to tag menu entries, so a selection can be mapped back to its
        /// function.
        /// </summary>
        public enum MenuItem
        {
            Utility_ChangeInstrument,       
            Utility_CommSettings,           
            Utility_InitialSettings,        
            Utility_AppSettings,            
            Utility_HardSettings,           
            Utility_RegString,              
            Utility_RegCode,                
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainMenuUtilityTSView()
            : base()
        {
        }


        //************************************************************
        // オーバーライド
        //************************************************************
        /// <summary>
        /// 表示する項目のリストを作成する
        /// </summary>
        public override void OnInitialzeView()
        {
            var localList = ViewList;
            localList.Clear();

            if (!AppPackageTool.CheckPackage(AppPackage.TSBasic))
                return;

            // Instrument change is offered only when the GNSS package is also licensed; with
            // TSBasic alone the menu has five entries.
            if (AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
                ListTool.AddMenuItem(DrawableType.MainMenu_ModelConfig, Properties.Resources.MainMenu_Utility_ChangeInstrument, MenuItem.Utility_ChangeInstrument, ref localList);

            // These four settings entries and the registration-code entry below follow the
            // optional instrument entry in this call order.
            ListTool.AddMenuItem(DrawableType.MainMenu_CommSettings, Properties.Resources.MainMenu_Utility_CommSett, MenuItem.Utility_CommSettings, ref localList);
            ListTool.AddMenuItem(DrawableType.MainMenu_InitialSettings, Properties.Resources.MainMenu_Utility_InitSett, MenuItem.Utility_InitialSettings, ref localList);
            ListTool.AddMenuItem(DrawableType.MainMenu_AppSettings, Properties.Resources.MainMenu_Utility_AppSett, MenuItem.Utility_AppSettings, ref localList);
            ListTool.AddMenuItem(DrawableType.MainMenu_HardSettings, Properties.Resources.MainMenu_Utility_HardSett, MenuItem.Utility_HardSettings, ref localList);
            ListTool.AddMenuItem(DrawableType.MainMenu_RegCode, Properties.Resources.MainMenu_Utility_RegCode, MenuItem.Utility_RegCode, ref localList);

            ViewList = localList;
        }
    }
}
