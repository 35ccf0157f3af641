/*
 * Builds the GNSS communications submenu: a select item for the instrument style, followed by a
 * connection entry and a settings entry for each of four instrument families. Picking a style
 * raises InstrumentStyle_SelectedChanged, which shows only the pair for that family and records a
 * matching receiver type through UtilityCommGNSSBluetoothView.GNSSTypePrmIO. OnInitialzeView loads
 * the saved style through InstrumentPrmIO, and DoWork saves the current one. Which styles are
 * offered, and the registry value name and default used to store the style, all depend on
 * InstrumentPrmIO.ApplicationType.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// GNSSのメニュー画面です。
    /// </summary>
    public class UtilityCommSubMenuGNSSView : BaseView
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public UtilityCommSubMenuGNSSView()
        {
            Initialize();
        }

        /// <summary>
        /// データ入力画面のメニューの初期化を行います。
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            LayoutType = LayoutType.SubMenu;
            ViewTitle = Properties.Resources.CommunicationsSubMenu_Title;

            ViewConnectInstrumnetStyle = new View_ConnectInstrumnetStyle();
            // The handler dereferences the entry properties created below, so it relies on them
            // being set before SelectedChanged is raised.
            ViewConnectInstrumnetStyle.SelectedChanged += InstrumentStyle_SelectedChanged;
            ViewList.Add(ViewConnectInstrumnetStyle);

            // The two images are shared: every connection entry uses the antenna icon and every
            // settings entry the initial-settings icon.
            var iconConnection = AppResources.GetImage(DrawableType.icon_antenna);
            var iconSetting = AppResources.GetImage(DrawableType.MainMenu_InitialSettings);

            // SpectraSP_80の接続
            ViewGNSS_SPSeriesConnection = GetViewDetail(iconConnection, Properties.Resources.Communications_PreBTSelect,
                UtilityCommPrmGNSSView.GetLastConnectedDeviceInfo(), MenuItem.SPSeriesConnection);
            // Every connection entry is subtitled with the result of GetLastConnectedDeviceInfo,
            // read here once during construction. Settings entries pass an empty subtitle and show
            // the main text alone.
            ViewList.Add(ViewGNSS_SPSeriesConnection);

            // SpectraSP_80の設定
            ViewGNSS_SPSeriesSettings = GetViewDetail(iconSetting, Properties.Resources.Communications_Title,
                                                      string.Empty, MenuItem.SPSeriesSettings);
            // The order entries are added fixes the display order: the style selector first, then
            // the SP Series, R12i, R4s and RSeries pairs.
            ViewList.Add(ViewGNSS_SPSeriesSettings);

            // BrimetoR12iの接続
            ViewGNSS_R12iConnection = GetViewDetail(iconConnection, Properties.Resources.Communications_PreBTSelect,
                UtilityCommPrmGNSSView.GetLastConnectedDeviceInfo(), MenuItem.R12iConnection);
            ViewList.Add(ViewGNSS_R12iConnection);

            // BrimetoR12iの設定
            ViewGNSS_R12iSettings = GetViewDetail(iconSetting, Properties.Resources.Communications_Title,
                                                  string.Empty, MenuItem.R12iSettings);
            ViewList.Add(ViewGNSS_R12iSettings);

            // BrimetoR4sの接続
            ViewGNSS_R4sConnection = GetViewDetail(iconConnection, Properties.Resources.Communications_PreBTSelect,
                UtilityCommPrmGNSSView.GetLastConnectedDeviceInfo(), MenuItem.R4sConnection);
            ViewList.Add(ViewGNSS_R4sConnection);

            // BrimetoR4sの設定
            ViewGNSS_R4sSettings = GetViewDetail(iconSetting, Properties.Resources.Communications_Title,
                string.Empty, MenuItem.R4sSettings);
            ViewList.Add(ViewGNSS_R4sSettings);

            // BrimetoRSeriesの接続
            ViewGNSS_RSeriesConnection = GetViewDetail(iconConnection, Properties.Resources.Communications_PreBTSelect,
                UtilityCommPrmGNSSView.GetLastConnectedDeviceInfo(), MenuItem.RSeriesConnection);
            ViewList.Add(ViewGNSS_RSeriesConnection);

            // BrimetoRSeriesの設定
            ViewGNSS_RSeriesSettings = GetViewDetail(iconSetting, Properties.Resources.Communications_Title,
                string.Empty, MenuItem.RSeriesSettings);
            ViewList.Add(ViewGNSS_RSeriesSettings);
        }

        /// <summary>
        /// メニュー画面に表示するデータモデルの取得を行います。
        /// </summary>
        /// <param name="icon">アイコン</param>
        /// <param name="textMain">表示テキスト</param>
        /// <param name="textSub">サブテキスト</param>
        /// <param name="menuItem">列挙体</param>
        /// <returns></returns>
        private static ViewDetail GetViewDetail<T>(System.Windows.Media.Imaging.BitmapFrame icon, string textMain, string textSub, T menuItem)
        {
            // A non-empty subtitle is appended in parentheses after six spaces, so "Connect" with
            // "SP80" gives "Connect      (SP80)". A null or empty subtitle leaves the main text
            // alone.
            var text = textMain;
            if (string.IsNullOrEmpty(textSub) == false)
            {
                text = string.Format("{0}      ({1})", textMain, textSub);
            }
            var view = new ViewDetail(icon, text);
            view.ViewControlType = ViewControlType.Menu;
            // The MenuItem value is stored boxed as the entry's data, so each entry carries its
            // own menu value for whatever handles the selection.
            view.SelectItemData.Data = menuItem;
            return view;
        }

        /// <summary>
        /// 接続先の型式が変更された時の処理を行います。
        /// </summary>
        private void InstrumentStyle_SelectedChanged(object sender, EventArgs e)
        {
            // Each case shows one connection/settings pair and hides the other three. R12i and DA2
            // share the R12i pair. Mock has no case, so it leaves visibility as it was.
            switch (ViewConnectInstrumnetStyle.Item)
            {
                case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.SPSeries:
                    {
                        ViewGNSS_SPSeriesConnection.Visible = true;
                        ViewGNSS_SPSeriesSettings.Visible = true;

                        ViewGNSS_R12iConnection.Visible = false;
                        ViewGNSS_R12iSettings.Visible = false;

                        ViewGNSS_R4sConnection.Visible = false;
                        ViewGNSS_R4sSettings.Visible = false;

                        ViewGNSS_RSeriesConnection.Visible = false;
                        ViewGNSS_RSeriesSettings.Visible = false;
                    }
                    break;
                case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R12i:
                case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.DA2:
                    {
                        ViewGNSS_SPSeriesConnection.Visible = false;
                        ViewGNSS_SPSeriesSettings.Visible = false;

                        ViewGNSS_R12iConnection.Visible = true;
                        ViewGNSS_R12iSettings.Visible = true;

                        ViewGNSS_R4sConnection.Visible = false;
                        ViewGNSS_R4sSettings.Visible = false;

                        ViewGNSS_RSeriesConnection.Visible = false;
                        ViewGNSS_RSeriesSettings.Visible = false;
                    }
                    break;
                case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R4s:
                    {
                        ViewGNSS_SPSeriesConnection.Visible = false;
                        ViewGNSS_SPSeriesSettings.Visible = false;

                        ViewGNSS_R12iConnection.Visible = false;
                        ViewGNSS_R12iSettings.Visible = false;

                        ViewGNSS_R4sConnection.Visible = true;
                        ViewGNSS_R4sSettings.Visible = true;

                        ViewGNSS_RSeriesConnection.Visible = false;
                        ViewGNSS_RSeriesSettings.Visible = false;
                    }
                    break;
                case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.RSeries:
                    {
                        ViewGNSS_SPSeriesConnection.Visible = false;
                        ViewGNSS_SPSeriesSettings.Visible = false;

                        ViewGNSS_R12iConnection.Visible = false;
                        ViewGNSS_R12iSettings.Visible = false;

                        ViewGNSS_R4sConnection.Visible = false;
                        ViewGNSS_R4sSettings.Visible = false;

                        ViewGNSS_RSeriesConnection.Visible = true;
                        ViewGNSS_RSeriesSettings.Visible = true;
                    }
                    break;
                default: break;
            }

            // The stored receiver type is read first, so styles without a case below (RSeries and
            // Mock) write the stored value back unchanged.
            var prmMgr = new UtilityCommGNSSBluetoothView.GNSSTypePrmIO();
            prmMgr.Read();
            switch (ViewConnectInstrumnetStyle.Item)
            {
                case ConnectionInstrumnetType.SPSeries:
                // R4s is recorded as SP80, the same receiver type as SPSeries. R12i and DA2 map to
                // their own GNSSType values.
                case ConnectionInstrumnetType.R4s:
                    prmMgr.GNSSType = GNSSControl.GNSSType.SP80;
                    break;
                case ConnectionInstrumnetType.R12i:
                    prmMgr.GNSSType = GNSSControl.GNSSType.R12i;
                    break;
                case ConnectionInstrumnetType.DA2:
                    prmMgr.GNSSType = GNSSControl.GNSSType.DA2;
                    break;
            }

            // This write runs on every selection change, so the receiver type is saved at
            // selection time, separately from DoWork, which saves the style.
            prmMgr.Write();
        }

        /// <summary>
        /// ＴＳ機能を取得もしくは設定します。
        /// </summary>
        private TSControl TSControl
        {
            get;
            set;
        }

        /// <summary>
        /// GNSSの接続先を表示するビューを取得します。
        /// </summary>
        public View_ConnectInstrumnetStyle ViewConnectInstrumnetStyle { get; private set; }

        /// <summary>
        /// SP80接続画面のビューを取得します。
        /// </summary>
        public ViewDetail ViewGNSS_SPSeriesConnection { get; private set; }

        /// <summary>
        /// SP80設定画面のビューを取得します。
        /// </summary>
        public ViewDetail ViewGNSS_SPSeriesSettings { get; private set; }


        /// <summary>
        /// R12i接続画面のビューを取得します。
        /// </summary>
        public ViewDetail ViewGNSS_R12iConnection { get; private set; }

        /// <summary>
        /// R12i設定画面のビューを取得します。
        /// </summary>
        public ViewDetail ViewGNSS_R12iSettings { get; private set; }

        /// <summary>
        /// R4s接続画面のビューを取得します。
        /// </summary>
        public ViewDetail ViewGNSS_R4sConnection { get; private set; }

        /// <summary>
        /// R4s設定画面のビューを取得します。
        /// </summary>
        public ViewDetail ViewGNSS_R4sSettings { get; private set; }

        /// <summary>
        /// RSeries接続画面のビューを取得します。
        /// </summary>
        public ViewDetail ViewGNSS_RSeriesConnection { get; private set; }

        /// <summary>
        /// RSeries設定画面のビューを取得します。
        /// </summary>
        public ViewDetail ViewGNSS_RSeriesSettings { get; private set; }

        /// <summary>
        /// ビュー表示前の初期処理を行います。
        /// </summary>
        public override void OnInitialzeView()
        {
            var prmManager = new InstrumentPrmIO();
            prmManager.Read();
            // Only for MelteRex without the R12i package is a stored R12i shown as SPSeries,
            // because the list then lacks R12i. The replacement is not stored here; it reaches the
            // registry only if DoWork later runs.
            if (InstrumentPrmIO.ApplicationType == View_ConnectInstrumnetStyle.ApplicationType.MelteRex && !AppPackageTool.CheckPackage(AppPackage.GNSS_R12i))
            {
                // Any stored style other than R12i is kept unchanged.
                prmManager.ConnectInstrumnetStyle = prmManager.ConnectInstrumnetStyle == ConnectionInstrumnetType.R12i
                    ? ConnectionInstrumnetType.SPSeries
                    : prmManager.ConnectInstrumnetStyle;
            }
            ViewConnectInstrumnetStyle.Item = prmManager.ConnectInstrumnetStyle;
        }

        /// <summary>
        /// 選択された接続先を保存します。
        /// </summary>
        public void DoWork()
        {
            // パラメータに値を設定
            var prmManager = new InstrumentPrmIO();
            prmManager.Read();

            // The style is saved under the value name for the current application type, so each
            // application type keeps its own stored choice.
            prmManager.ConnectInstrumnetStyle = ViewConnectInstrumnetStyle.Item;

            // 入力されたパラメータを保存
            prmManager.Write();
        }

        /// <summary>
        /// TSと接続されているか判定します。
        /// </summary>
        /// <param name="tsControl">TS機能</param>
        /// <returns>接続されている場合はtrue</returns>
        internal static bool CheckConnected(TSControl tsControl)
        {
            // A null control counts as not connected; otherwise only the Connected state yields
            // true.
            if (tsControl == null)
            {
                return false;
            }

            return tsControl.ConnectionState == TSControl.TConnectionState.Connected;
        }
        /// <summary>
        /// オプションメニューを取得します。
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on every get and holds only the Disconnect entry;
                // OptionMenuItem.Mock is not added here.
                var datas = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.MainMenu_MenuItemDisconnect, OptionMenuItem.Disconnect, ref datas);
                return datas;
            }
        }

        /// <summary>
        /// Bluetooth接続を促すメッセージを取得します。
        /// </summary>
        public static string Message_ConnectDeviceBluetooth
        {
            // Each message property returns its resource string on every get, with no caching or
            // formatting.
            get { return Properties.Resources.CommunicationsMessage_ConnectDeviceBluetooth; }
        }

        /// <summary>
        /// チャンネルID接続を促すメッセージを取得します。
        /// </summary>
        public static string Message_ConnectDeviceChannelID
        {
            get { return Properties.Resources.CommunicationsMessage_ConnectDeviceChannelID; }
        }

        /// <summary>
        /// 接続履歴がない場合のメッセージを取得します。
        /// </summary>
        public static string Message_NoConnectionHistory
        {
            get { return Properties.Resources.CommunicationsMessage_NoConnectionHistory; }
        }

        /// <summary>
        /// GNSS接続を促すメッセージを取得します。
        /// </summary>
        public static string Message_ConnectDeviceGNSS
        {
            get { return Properties.Resources.CommunicationsMessage_ConnectDeviceGNSS; }
        }

        // ★★★★★★★★★★★★★★★★ 通信機器の接続 ★★★★★★★★★★★★★★★★ ☆
        public enum ApplicationType
        {
            MelteRex,
            LanriDor_Min,
            SiteMeasure,
            LanriDor_S,
        }

        /// <summary>
        /// GNSS機器の接続先を表す列挙体です。
        /// </summary>
        public enum ConnectionInstrumnetType
        {
            /// <summary>
            /// Mock has no display text and appears in no application's list. DA2 is listed only
            /// for MelteRex and shares the R12i pair of menu entries.
            /// </summary>
            SPSeries,
            R12i,
            R4s,
            DA2,
            Mock,
            RSeries,
        }

        /// <summary>
        /// メニュー画面の該当項目を表す列挙体です。
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// Each family has a Settings and a Connection value, and GetViewDetail attaches one to
            /// each entry as its data.
            /// </summary>
            SPSeriesSettings,
            SPSeriesConnection,

            R12iSettings,
            R12iConnection,

            R4sSettings,
            R4sConnection,

            RSeriesSettings,
            RSeriesConnection,
        }

        /// <summary>
        /// オプションメニュー画面の該当項目を表す列挙体です。
        /// </summary>
        public enum OptionMenuItem
        {
            Disconnect,
            Mock,
        }

        #region 子クラス

        /// <summary>
        /// GNSS機器の接続先を表すパラメータを表します。
        /// </summary>
        public class View_ConnectInstrumnetStyle : ViewObject
        {
            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public View_ConnectInstrumnetStyle()
            {
                // The application type, read once, decides which styles are offered.
                // InstrumentPrmIO.ApplicationType returns SiteMeasure, so this list gets the
                // SiteMeasure entries.
                var applicationType = InstrumentPrmIO.ApplicationType;
                TextMain = Properties.Resources.UtilityChangeInstrument_InstrumnetStyle;

                ViewControlType = ViewControlType.Select;
                // Clearing first ensures the list holds only the entries added below.
                StackList.Clear();
                switch (applicationType)
                {
                    case View_ConnectInstrumnetStyle.ApplicationType.MelteRex:
                        {
                            // For MelteRex the list order is SPSeries, R4s, R12i when present,
                            // DA2, then RSeries.
                            StackList.Add(GetSelectItemData(ConnectionInstrumnetType.SPSeries));
                            StackList.Add(GetSelectItemData(ConnectionInstrumnetType.R4s));
                            // For MelteRex, R12i is offered only when that package is present;
                            // the other entries do not depend on a package.
                            if (AppPackageTool.CheckPackage(AppPackage.GNSS_R12i))
                            {
                                StackList.Add(GetSelectItemData(ConnectionInstrumnetType.R12i));
                            }
                            StackList.Add(GetSelectItemData(ConnectionInstrumnetType.DA2));
                            StackList.Add(GetSelectItemData(ConnectionInstrumnetType.RSeries));
                        }
                        break;
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_Min:
                        {
                            StackList.Add(GetSelectItemData(ConnectionInstrumnetType.SPSeries));
                        }
                        break;
                    case View_ConnectInstrumnetStyle.ApplicationType.SiteMeasure:
                        // SiteMeasure and LanriDor_S offer only RSeries; an unknown type leaves the
                        // list empty.
                        StackList.Add(GetSelectItemData(ConnectionInstrumnetType.RSeries));
                        break;
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_S:
                        {
                            StackList.Add(GetSelectItemData(ConnectionInstrumnetType.RSeries));
                        }
                        break;
                    default: break;
                }
            }

            private static SelectItemData GetSelectItemData(ConnectionInstrumnetType type)
            {
                // Pairs the enum value, stored as data, with its display text, so each list entry
                // can be matched back to a style.
                return new SelectItemData(type, ToString(type));
            }

            /// <summary>
            /// 接続先の型式を取得もしくは設定します。
            /// </summary>
            public ConnectionInstrumnetType Item
            {
                // The getter casts the selected item's data back to a style; the setter stores
                // both the value and its display text through SetData.
                get { return (ConnectionInstrumnetType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                // Uses the current Item, so a selected Mock prints as an empty string.
                return ToString(Item);
            }

            /// <summary>
            /// Mock, and any other type without a case, falls to default and maps to an empty
            /// string.
            /// </summary>
            private static string ToString(ConnectionInstrumnetType type)
            {
                switch (type)
                {
                    case ConnectionInstrumnetType.SPSeries:
                        {
                            return Properties.Resources.CommunicationsBrand_SpectraSPSeries;
                        }
                    case ConnectionInstrumnetType.R12i:
                        {
                            return Properties.Resources.CommunicationsBrand_BrimetoR12i;
                        }
                    case ConnectionInstrumnetType.R4s:
                        {
                            return Properties.Resources.CommunicationsBrand_BrimetoR4s;
                        }
                    case ConnectionInstrumnetType.DA2:
                        {
                            return Properties.Resources.CommunicationsBrand_BrimetoDA2;
                        }
                    case ConnectionInstrumnetType.RSeries:
                        {
                            return Properties.Resources.CommunicationsBrand_BrimetoRSeries;
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }

            /// <summary>
            /// アプリケーションの型式を表す列挙体です。
            /// </summary>
            public enum ApplicationType
            {
                /// <summary>
                /// This nested enum, not the one declared on the outer class, is the type that
                /// InstrumentPrmIO.ApplicationType returns and that every application switch in
                /// this file tests.
                /// </summary>
                MelteRex,
                LanriDor_Min,
                SiteMeasure,
                LanriDor_S,
            }
        }

        /// <summary>
        /// GNSS機器の接続先設定に関する入出力クラスです。
        /// </summary>
        public class InstrumentPrmIO
        {
            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public InstrumentPrmIO()
            {
            }


            /// <summary>
            /// The instrument value name is stored under this key, with an application suffix added
            /// by GetRegType.
            /// </summary>
            private const string keyName = @"Settings\CommunicationTypeGNSS";
            private const string InstrumentTypeReg = "InstrumentType";


            /// <summary>
            /// 接続先の型式を取得もしくは設定します。
            /// </summary>
            public ConnectionInstrumnetType ConnectInstrumnetStyle { get; set; }

            /// <summary>
            /// アプリケーションの型式
            /// </summary>
            public static View_ConnectInstrumnetStyle.ApplicationType ApplicationType
            {
                get
                {
                    // Fixed at SiteMeasure, so every list, value name and default in this file
                    // that depends on the application type follows from this value.
                    return View_ConnectInstrumnetStyle.ApplicationType.SiteMeasure;
                }
            }

            /// <summary>
            /// 値を入力します。
            /// </summary>
            public void Read()
            {
                // With SiteMeasure, the value name becomes "InstrumentType\SiteMeasure" under
                // Settings\CommunicationTypeGNSS, and the fallback passed is RSeries.
                var reg = GetRegType(InstrumentTypeReg, ApplicationType);
                ConnectInstrumnetStyle = RegistryMgr.GetValue(keyName, reg, GetDefaultType(ApplicationType));
            }

            private string GetRegType(string reg, View_ConnectInstrumnetStyle.ApplicationType applicationType)
            {
                // Joins the base name and the application suffix with a backslash;
                // "InstrumentType" with MelteRex gives "InstrumentType\MelteRex".
                return string.Format(@"{0}\{1}", reg, GetRegTypeMain(applicationType));
            }

            private string GetRegTypeMain(View_ConnectInstrumnetStyle.ApplicationType applicationType)
            {
                switch (applicationType)
                {
                    case View_ConnectInstrumnetStyle.ApplicationType.MelteRex:
                        return "MelteRex";
                    case View_ConnectInstrumnetStyle.ApplicationType.SiteMeasure:
                        return "SiteMeasure";
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_S:
                        return "LanriDor_S";
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_Min:
                        return "LanriDor_Min";
                    // Any unknown type shares the MelteRex value name.
                    default: return "MelteRex";
                }
            }

            private ConnectionInstrumnetType GetDefaultType(View_ConnectInstrumnetStyle.ApplicationType applicationType)
            {
                // For each of the four known types, the default is a style that type's list
                // contains: SPSeries for MelteRex and LanriDor_Min, RSeries for SiteMeasure and
                // LanriDor_S.
                switch (applicationType)
                {
                    case View_ConnectInstrumnetStyle.ApplicationType.MelteRex: return ConnectionInstrumnetType.SPSeries;
                    case View_ConnectInstrumnetStyle.ApplicationType.SiteMeasure: return ConnectionInstrumnetType.RSeries;
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_S: return ConnectionInstrumnetType.RSeries;
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_Min: return ConnectionInstrumnetType.SPSeries;
                    default: return ConnectionInstrumnetType.SPSeries;
                }
            }

            /// <summary>
            /// 値を出力します。
            /// </summary>
            public void Write()
            {
                var reg = GetRegType(InstrumentTypeReg, ApplicationType);
                // Unlike Read, Write passes no default to RegistryMgr. It builds the same
                // per-application value name, so Read and Write use one name.
                RegistryMgr.SetValue(keyName, reg, ConnectInstrumnetStyle);
            }
        }

        #endregion
    }
}
