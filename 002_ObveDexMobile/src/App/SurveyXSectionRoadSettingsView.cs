/*
 * Settings view for X-section road measurement. It shows the current section's name and edits the
 * add string for point names, which is stored in XSecCoordMeasurePrmIO and in the input's stack
 * history. OnInitialzeView moves XSecRoadData to Index, shows that section's name and loads the
 * stored add string into the input. OnGetViewData and DoWork read the stored settings, replace
 * AddString with the input and write them back. SetXSection switches the displayed section without
 * redrawing, and every CAD override is empty, so this view adds nothing to the map.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// X断道路測定の設定画面を表すクラスです。
	/// </summary>
	public class SurveyXSectionRoadSettingsView : BaseDetailMapView
	{
		#region "列挙子"

		/// <summary>
		/// メニューの項目を表します。
		/// </summary>
		public enum OptionMenuItem
		{
			/// <summary>
			/// 測定局設定
			/// </summary>
			Station,
			/// <summary>
			/// Each alias shares the value of the member declared just before it.
			/// </summary>
			StationSettingsMenu = Station,

			/// <summary>
			/// 前のX断
			/// </summary>
			Prev,
			PrevSectionMenu = Prev,

			/// <summary>
			/// 次のX断
			/// </summary>
			Next,
			NextSectionMenu = Next,
			/// <summary>
			/// ポール管理
			/// </summary>
			Pole,
			PoleManagerMenu = Pole,
		};

		#endregion

		#region"コンストラクタ"

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="dataCenter">データ管理クラス</param>
		/// <param name="data">道路計画データ</param>
		/// <param name="xsecRoadData">Xsec道路データ</param>
		public SurveyXSectionRoadSettingsView(DataCenter dataCenter, RoadPlanXSectionData data, XSecRoadData xsecRoadData)
			: base(dataCenter, data, CadControl.Type.XSection)
		{
			// SetXSection and OnInitialzeView change this data's current section index.
			Data = xsecRoadData;
			Initialize();
		}

		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		private void Initialize()
		{
			this.ViewList = new List<BaseViewObject>();

			this.ViewTitle = Resources.Menu_Survey_XSection_Road;
			this.LayoutType = LayoutType.Normal;

			//測定情報
			ViewListTop = new List<BaseViewObject>();

			ViewXSectionName = new ViewDetail();
			ViewXSectionName.TextMain = Resources.CommonRoad_XSectionName;
			ViewListTop.Add(ViewXSectionName);

			ViewAddString = new ViewString();
			ViewAddString.TextMain = Resources.CommonDetail_AddPointName;
			ViewAddString.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			// Add-string entries are kept under this stack path; GetViewData and WriteStack
			// persist them.
			ViewAddString.StackPath = StackTool.GetStackPath(null, @"XSecRoad\AddString");
			this.ViewList.Add(ViewAddString);

		}
		#endregion

		#region"プロパティ"

		/// <summary>
		/// Xsec道路データを取得、設定します。
		/// </summary>
		private XSecRoadData Data
		{
			get;
			set;
		}

		/// <summary>
		/// Xsecを取得、設定します。
		/// </summary>
		XSection XSection
		{
			get;
			set;
		}
		/// <summary>
		/// X断名詳細を表すプロパティです。
		/// </summary>
		public ViewDetail ViewXSectionName
		{
			get;
			private set;
		}
		/// <summary>
		/// 測点名加算詳細を表すプロパティです。
		/// </summary>
		public ViewString ViewAddString
		{
			get;
			private set;
		}

		#endregion
		#region"Publicメソッド"
		/// <summary>
		/// 			処理を行います。
		/// </summary>
		public void DoWork()
		{
			var data = Data;
			// GetViewData already writes the stack; WriteStack then writes it again and reads it
			// back into the input's list.
			GetViewData(ref data);

			WriteStack();
		}

		/// <summary>
		/// 入力画面データを取得します。
		/// </summary>
		void GetViewData(ref XSecRoadData data)
		{
			XSecCoordMeasurePrmIO setting = new XSecCoordMeasurePrmIO();
			// The stored settings are read first, so Write saves the values that were read with
			// only AddString replaced.
			setting.Read();
			// With null data nothing is saved to the settings, but the input's stack is still
			// written.
			if (data != null)
			{
				setting.AddString = ViewAddString.Item;

				setting.Write();
			}

			ViewAddString.WriteStack();
		}

		/// <summary>
		/// スタックリストの内容をファイルに書き込む
		/// </summary>
		void WriteStack()
		{
			ViewAddString.WriteStack();
			ViewAddString.ReadStack();
		}

		/// <summary>
		///x断設定を行います。
		/// </summary>
		public void SetXSection(int index)
		{
			this.SetInitialIndex(index);
			SetXSection();
		}

		/// <summary>
		///x断設定を行います。
		/// </summary>
		public void SetXSection()
		{
			// The index must be set before GetXSection. Unlike the measured map view, nothing is
			// redrawn; only the name and the stored section change.
			Data.SetXSectionIndex(Index);
			var xSection = Data.GetXSection();
			if (xSection != null)
			{
				ViewXSectionName.TextData = xSection.Name;
				this.XSection = xSection;
			}
		}
		#endregion

		#region "オーバーライドメソッド"

		/// <summary>
		/// 初期化時の処理を行います。
		/// </summary>
		public override void OnInitialzeView()
		{
			// A negative Index skips GetItemData, but SetXSectionIndex still receives it.
			if (Index >= 0)
			{
				GetItemData(Index);
			}

			Data.SetXSectionIndex(Index);
			this.XSection = Data.GetXSection();
			if (this.XSection != null)
			{
				ViewXSectionName.TextData = this.XSection.Name;
			}
			XSecCoordMeasurePrmIO setting = new XSecCoordMeasurePrmIO();
			setting.Read();
			// The stored add string is loaded each time the view initialises, replacing whatever
			// was typed.
			ViewAddString.Item = setting.AddString;
		}


		public override void OnGetViewData()
		{
			var data = Data;
			GetViewData(ref data);
		}


		/// <summary>
		/// データ取得
		/// </summary>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			// For a plan section the result is true when an entry exists at index, and the name is
			// set only when viewList is non-null. For a user section the user section's name is
			// shown and false is returned.
			if (!Data.IsUserXSection)
			{
				var roadPlanXSectionData = RoadPlanXSectionData.GetInstance(data);
				if (roadPlanXSectionData != null)
				{
					var xsecData = Util.Find(roadPlanXSectionData.XSectionList, index);
					if (xsecData != null)
					{
						if (viewList != null)
						{
							var xsectionl = RoadPlanXSectionData.GetXSection(DataCenter, xsecData);
							ViewXSectionName.TextData = xsectionl.Name;
						}

						return true;
					}
				}
			}
			else
			{
				ViewXSectionName.TextData = Data.UserXSection.Name;
			}

			return false;
		}

		/// <summary>
		/// CADコントロールのデータを書き換えます。
		/// </summary>
		/// <param name="cadcontrol">CADコントロールのオブジェクト</param>
		public override void OnCadControlDrawBase(CadControl cadcontrol)
		{
		}
		/// <param name="me">マウスイベント引数</param>
		public override void OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me, EventHandler func)
		{
		}
		public override void OnDeleteLayer(CadControl cadControl)
		{
		}

		public async override Task OnSetStackItems(SelectItemData item)
		{
			// Stack picks go to the add-string input only while it is the selected item.
			if (this.SelItem == ViewAddString)
			{
				await ViewAddString.SetStackItem(item);
			}
		}
		#endregion

		#region "オプションメニュー　プロパティ"

		/// <summary>
		/// オプションメニュー項目を取得します。
		/// </summary>
		public override List<SelectItemData> OptionMenuDatas
		{
			get
			{
				// Unlike the measured map view, entries are appended to the base menu: Prev/Next
				// only for plan sections, Pole in every case, Station only without GNSS.
				var optionMenu = base.OptionMenuDatas;

				if (!Data.IsUserXSection)
				{
					SelectItemData.AddMenuItem(
						Resources.CommonMenuItem_XSectionPrev, SurveyXSectionRoadSettingsView.OptionMenuItem.Prev, ref optionMenu);
					SelectItemData.AddMenuItem(
						Resources.CommonMenuItem_XSectionNext, SurveyXSectionRoadSettingsView.OptionMenuItem.Next, ref optionMenu);
				}
				//X断メニューにポール管理を追加する
				SelectItemData.AddMenuItem(
						Resources.SurveyXSectionWidth_PoleManage, SurveyXSectionRoadSettingsView.OptionMenuItem.Pole, ref optionMenu);

				if (!ConnectInstrumnetStylePrmIO.IsGNSS)
				{
					SelectItemData.AddMenuItem(
						Resources.MainMenu_StationSetup, SurveyXSectionRoadSettingsView.OptionMenuItem.Station, ref optionMenu);
				}

				return optionMenu;
			}
		}

		#endregion
	}
}
