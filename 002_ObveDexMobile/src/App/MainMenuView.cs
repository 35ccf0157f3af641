/*
 * Provides the shared base for the main-menu tab views, along with the two total-station tab
 * views. The base constructor creates an empty ViewList and sets the title and layout; each
 * subclass's OnInitialzeView then refills that list, and the TS subclasses check the installed app
 * packages to decide which entries appear. SetConnectType records whether a total station or GNSS
 * receiver is currently connected, and OptionMenuDatas reads that record to decide whether to
 * offer Disconnect. SetConnectType must therefore run before the option menu is built for the
 * current state to show. The static message properties expose resource strings for menu prompts.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// メインメニュー :基礎部分
	/// </summary>
    public abstract class BaseMainMenuView : BaseReferencePositionView
	{
        #region Enum Connect_Type

        /// <summary>
        /// Connect Type
        /// </summary>
        private enum Connect_Type
        {
            /// <summary>
            /// None
            /// </summary>
            None,
            /// <summary>
            /// ＴＳ 
            /// </summary>
            TotalStation,
            /// <summary>
            /// GNSS 
            /// </summary>
            GNSS
        }

        #endregion
        #region オプションメニュー項目
        /// <summary>
		/// オプションメニュー項目
		/// </summary>
		public enum OptionMenuItem
		{
            /// <summary>
            /// バージョン情報
            /// </summary>
            Version,
            /// <summary>
            /// MenuVersion is an alias sharing the value 0 with Version, so the next member,
            /// ProgramInfo, is 1, followed by Disconnect 2, Restart 3 and Shutdown 4.
            /// </summary>
            MenuVersion = Version,

			/// <summary>
			/// 測量アプリについて
			/// </summary>
			ProgramInfo,

			/// <summary>
			/// TS機器との接続を解除する。
			/// </summary>
			Disconnect,
			
			/// <summary>
			/// 再起動する。
			/// </summary>
			Restart,
			
			/// <summary>
			/// シャットダウンする。
			/// </summary>
			Shutdown,	
		}
		#endregion

		#region リソースメッセージ
		/// <summary>
		/// MainMenu_MessageDisconnect
		/// </summary>
		public static string MainMenuMessage_Disconnect
		{
			// Each message property reads its resource on every access instead of caching it.
			get { return Properties.Resources.MainMenuMessage_Disconnect; }
		}
		/// <summary>
		/// MainMenu_MessageRestart
		/// </summary>
		public static string MainMenuMessage_Restart
		{
			get { return Properties.Resources.MainMenuMessage_Restart; }
		}

		/// <summary>
		/// MainMenu_MessageShotdown
		/// </summary>
		public static string MainMenuMessage_Shutdown
		{
			get { return Properties.Resources.MainMenuMessage_Shutdown; }
		}
		/// <summary>
		/// MainMenu_MessageShutdown
		/// </summary>
		public static string MainMenuMessage_EndAplication {
			get { return Properties.Resources.MainMenuMessage_EndAplication; }
		}
		/// <summary>
		/// MainMenu_MessageChangePassCodeReboot
		/// </summary>
		public static string MainMenuMessage_ChangePassCodeReboot {
			get { return Properties.Resources.MainMenuMessage_ChangePassCodeReboot; }
		}
		/// <summary>
		/// MainMenu_MessageChangeActivateCodeReboot
		/// </summary>
		public static string MainMenuMessage_ChangeActivateCodeReboot
		{
			get { return Properties.Resources.MainMenuMessage_ChangeActivateCodeReboot; }
		}
		/// <summary>
		/// MainMenu_MessageChangeLicensingReboot
		/// </summary>
		public static string MainMenuMessage_ChangeLicensingReboot
		{
			get { return Properties.Resources.MainMenuMessage_ChangeLicensingReboot; }
		}

		#endregion

        /// <summary>
        /// TSまたはGNSSによって、コネクトタイプをセットします
        /// </summary>
        /// <param name="tscontrol">TSコントロール</param>
        /// <param name="gnssControl">GNSSコントロール</param>
        public void SetConnectType(ObveDex.Mobile.Communications.TSControl tscontrol, ObveDex.Mobile.Communications.GNSSControl gnssControl)
        {
            // The configured instrument style picks the branch, not which control is non-null, and
            // the control for the other instrument kind is ignored.
            if (!ConnectInstrumnetStylePrmIO.IsGNSS)  //機種接続先
            {    //TS
                if (tscontrol == null)
                {
                    // With no TS control object nothing can be connected, so the option menu will
                    // not offer Disconnect.
                    this.ConnectType = Connect_Type.None;
                }
                else
                {
                    // Any state other than Connected counts as None.
                    this.ConnectType = (tscontrol.ConnectionState != Communications.TSControl.TConnectionState.Connected) ? Connect_Type.None : Connect_Type.TotalStation;
                }
            }
            else
            {   //GNSS
                if (gnssControl == null)
                {
                    this.ConnectType = Connect_Type.None;
                }
                else
                {
                    // The GNSS control's state is compared with the same
                    // TSControl.TConnectionState.Connected value used in the TS branch.
                    this.ConnectType = (gnssControl.ConnectionState != Communications.TSControl.TConnectionState.Connected) ? Connect_Type.None : Connect_Type.GNSS;
                }
            }
        }

        /// <summary>
        /// Empty override, so menu views load no view data here.
        /// </summary>
        public override void OnGetViewData()
        {
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on each read, so it always reflects the current ConnectType.
                List<SelectItemData> selectDataList = new List<SelectItemData>();
                
                //バージョン情報記述
                SelectItemData.AddMenuItem(Properties.Resources.MainMenu_MenuItemVersion, OptionMenuItem.Version, ref selectDataList);

                // Version is always first. Disconnect follows only for TotalStation or GNSS, while
                // None adds nothing and gives a one-entry menu. ProgramInfo, Restart and Shutdown
                // are never offered here.
                switch (this.ConnectType)
                {
                    case Connect_Type.TotalStation:
                        SelectItemData.AddMenuItem(Properties.Resources.MainMenu_MenuItemDisconnect, OptionMenuItem.Disconnect, ref selectDataList);
                        break;
                    case Connect_Type.GNSS:
                        SelectItemData.AddMenuItem(Properties.Resources.MainMenu_MenuItemDisconnect, OptionMenuItem.Disconnect, ref selectDataList);
                        break;
                }

                return selectDataList;
            }
        }
        /// <summary>
        /// 接続タイプ
        /// </summary>
        private Connect_Type ConnectType { get; set; }
 #region コンストラクタ

		/// <summary>
		/// Runs Initialize so that every subclass starts with a non-null, empty ViewList for its
		/// OnInitialzeView to clear and fill. Until SetConnectType is called, ConnectType keeps its
		/// default, None.
		/// </summary>
		public BaseMainMenuView()
		{
			Initialize();
		}

		#endregion

		#region Private Method

		/// <summary>
		/// ビュー情報
		/// </summary>
		private void Initialize()
		{
			// Creating the list here is what lets subclass OnInitialzeView methods read ViewList
			// and call Clear without a null check.
			this.ViewList = new List<BaseViewObject>();
			this.ViewTitle = Properties.Resources.MainMenu_Title;
			this.LayoutType = LayoutType.MainMenu;
        }
        #endregion

        #region Public Method
        #endregion
    }

	#region [工事]タブ
	/// <summary>
	/// [工事]タブ
	/// </summary>
	public class MainMenuJobTSView : BaseMainMenuView
	{
		#region メニュー項目
		/// <summary>
		/// メニュー項目
		/// </summary>
		public enum MenuItem
		{
			/// <summary>
			/// [工事]工事選択
			/// </summary>
			Job_Select,
			/// <summary>
			/// [工事]道路選択
			/// </summary>
			Job_RoadSelect,
			/// <summary>
			/// [工事]座標ファイル
			/// </summary>
			Job_CoordinateData,
			/// <summary>
			/// [工事]設計値
			/// </summary>
			Job_DesignData,
			/// <summary>
			/// [工事]測定値ファイル
			/// </summary>
			Job_ObservationData,
			/// <summary>
			/// [工事]データ入出力
			/// </summary>
			Job_DataIO,
			/// <summary>
			/// [工事]ログファイル
			/// </summary>
			Job_Log,

			/// <summary>
			/// [工事]局設定
			/// </summary>
			StationSetup,

			/// <summary>
			/// [測量]表面選択
			/// </summary>
			Job_SurfaceSelect,
            /// <summary>
            /// [工事]背景画像管理
            /// </summary>
            Job_BackGroundImageManager,

		}
		#endregion

		#region コンストラクタ
		#endregion

		#region public Method
		/// <summary>
		/// リスト項目取得
		/// </summary>
		public override void OnInitialzeView()
		{
			// The list is cleared before the TSBasic check, so an early return leaves it empty
			// even though the final ViewList assignment is skipped.
			List<BaseViewObject> list = this.ViewList;
			list.Clear();

			//基本
			if (!AppPackageTool.CheckPackage(AppPackage.TSBasic))
			{
				return;
			}

			// Job selection is always the first entry once TSBasic is present.
			ListTool.AddMenuItem(DrawableType.MainMenu_JobManager, Properties.Resources.MainMenu_Job_JobSelect, MenuItem.Job_Select, ref list);

			// The Road package gates road selection here and design data below, and Surface gates
			// both surface selection and the background image manager.
			if(AppPackageTool.CheckPackage(AppPackage.Road))
			{
				ListTool.AddMenuItem(DrawableType.MainMenu_RoadManager, Properties.Resources.MainMenu_Job_RoadSelect, MenuItem.Job_RoadSelect, ref list);
			}
			if(AppPackageTool.CheckPackage(AppPackage.Surface))
			{
				ListTool.AddMenuItem(DrawableType.SurveySurface, Properties.Resources.MainMenu_Job_SurfaceSelect, MenuItem.Job_SurfaceSelect, ref list);
			}

			if(AppPackageTool.CheckPackage(AppPackage.Surface))
			{
				// This entry has no icon (DrawableType.None) and takes its label from the
				// DataExchangeSubMenu resource rather than a MainMenu one.
				ListTool.AddMenuItem(DrawableType.None, Properties.Resources.DataExchangeSubMenu_BackGroundManager, MenuItem.Job_BackGroundImageManager, ref list);
			}

			// Worked count: with TSBasic only, the menu holds six entries (Job_Select, coordinate
			// data, observation data, data I/O, log and station setup), and with Road and Surface
			// as well it holds all ten.
			ListTool.AddMenuItem(DrawableType.MainMenu_CoordinateData, Properties.Resources.MainMenu_Job_Coordinate, MenuItem.Job_CoordinateData, ref list);
			if (AppPackageTool.CheckPackage(AppPackage.Road))
			{
				ListTool.AddMenuItem(DrawableType.MainMenu_DesignData, Properties.Resources.MainMenu_Job_DesignData, MenuItem.Job_DesignData, ref list);
			}
			ListTool.AddMenuItem(DrawableType.ObservationData, Properties.Resources.MainMenu_Job_ObservationData, MenuItem.Job_ObservationData, ref list);
			ListTool.AddMenuItem(DrawableType.MainMenu_DataIO, Properties.Resources.MainMenu_Job_DataIO, MenuItem.Job_DataIO, ref list);
			ListTool.AddMenuItem(DrawableType.MainMenu_Log, Properties.Resources.MainMenu_Job_Log, MenuItem.Job_Log, ref list);

			//TS
			ListTool.AddMenuItem(DrawableType.MainMenu_StationSetup, Properties.Resources.MainMenu_StationSetup, MenuItem.StationSetup, ref list);


			this.ViewList = list;
		}
		#endregion
	}
	#endregion

	#region [測量]タブ
	/// <summary>
	/// [測量]タブ
	/// </summary>
	public class MainMenuMeasureTSView : BaseMainMenuView
	{
		#region メニュー項目
		/// <summary>
		/// メニュー項目
		/// </summary>
		public enum MenuItem
		{
			/// <summary>
			/// [測量]基本測量
			/// </summary>
			Survey_BasicMeasure,
			/// <summary>
			/// [測量]フォーム制御
			/// </summary>
			Survey_FormCtrl,
			/// <summary>
			/// [測量]横断測量
			/// </summary>			
			Survey_XSection,
			/// <summary>
			/// [測量]追開
			/// </summary>
			Survey_Tsuikai,
			/// <summary>
			/// [測量]リモート
			/// </summary>
			Survey_Remote,
			/// <summary>
			/// [測量]オフセット
			/// </summary>
			Survey_OffsetLine,
			/// <summary>
			/// [測量]竣工測量
			/// </summary>
			Survey_AsBuilt,
			/// <summary>
			/// [局設定]
			/// </summary>
			StationSetup,
			/// <summary>
			/// [表面測量]
			/// </summary>
			Survey_Surface,
		}
		#endregion

		#region コンストラクタ
		#endregion

		#region public Method

		/// <summary>
		/// リスト項目取得
		/// </summary>
		public override void OnInitialzeView()
		{
			// Follows the same clear-then-check pattern as the Job tab, so without TSBasic the
			// survey menu is left empty.
			List<BaseViewObject> list = this.ViewList;
			list.Clear();

			if (!AppPackageTool.CheckPackage(AppPackage.TSBasic))
			{
				return;
			}
			ListTool.AddMenuItem(DrawableType.SurveyBasicMeasure, Properties.Resources.MainMenu_Survey_Basic, MenuItem.Survey_BasicMeasure, ref list);

			if (AppPackageTool.CheckPackage(AppPackage.FormControl))
			{
				ListTool.AddMenuItem(DrawableType.SurveyFormCtrl, Properties.Resources.MainMenu_Survey_FormCtrl, MenuItem.Survey_FormCtrl, ref list);
			}

			// Limited hides cross-section here and remote and offset-line below, whereas
			// FormControl, Tsuikai, Surface and Road each add their own entry only when present.
			if (!AppPackageTool.CheckPackage(AppPackage.Limited))
			{
				ListTool.AddMenuItem(DrawableType.SurveyXSection, Properties.Resources.MainMenu_Survey_XSection, MenuItem.Survey_XSection, ref list);
			}
			if (AppPackageTool.CheckPackage(AppPackage.Tsuikai))
			{
				ListTool.AddMenuItem(DrawableType.SurveyTsuikai, Properties.Resources.MainMenu_Survey_Tsuikai, MenuItem.Survey_Tsuikai, ref list);
			}

			// Surface survey is inserted between Tsuikai and Remote, so menu order does not follow
			// enum order, where Survey_Surface is last with value 8.
			if(AppPackageTool.CheckPackage(AppPackage.Surface))
			{
				ListTool.AddMenuItem(DrawableType.SurveySurface, Properties.Resources.MainMenu_Survey_Surface, MenuItem.Survey_Surface, ref list);
			}

			if (!AppPackageTool.CheckPackage(AppPackage.Limited))
			{
				ListTool.AddMenuItem(DrawableType.SurveyRemote, Properties.Resources.MainMenu_Survey_Remote, MenuItem.Survey_Remote, ref list);
				ListTool.AddMenuItem(DrawableType.SurveyOffsetLine, Properties.Resources.MainMenu_Survey_Offset, MenuItem.Survey_OffsetLine, ref list);
			}

			if (AppPackageTool.CheckPackage(AppPackage.Road))
			{
				ListTool.AddMenuItem(DrawableType.SurveyAsBuilt, Properties.Resources.MainMenu_Survey_AsBuilt, MenuItem.Survey_AsBuilt, ref list);
			}

			// Station setup is always last. For example, TSBasic with Limited and no other package
			// gives just two entries: basic measurement and station setup.
			ListTool.AddMenuItem(DrawableType.MainMenu_StationSetup, Properties.Resources.MainMenu_StationSetup, MenuItem.StationSetup, ref list);

			this.ViewList = list;
		}
		#endregion
	}
	#endregion
}
