/*
 * Measured-data map view for an X-section road that follows a current cross-section held in an
 * XSecRoadData and redraws it on the CAD control. The constructor passes the data's current
 * section to the base and sets the title. SetXSection(int) stores a starting index through the
 * base, and SetXSection() then pushes Index into the data, fetches that section, shows its name
 * and redraws it. The option menu offers previous/next only for plan sections, always offers pole
 * management, and offers station setup only when the instrument style is not GNSS. GetData
 * succeeds only when the plan list has an entry at the given index.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// X断作成のマップ設定画面を表すクラスです。
	/// </summary>
	public class SurveyXSectionRoadMeasuredMapView :BaseXSecRoadMapView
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
			/// StationSetup, Previous and PoleManager are aliases with the same values as Station,
			/// Prev and Pole, so a menu selection matches either name.
			/// </summary>
			StationSetup = Station,

			/// <summary>
			/// 前のX断
			/// </summary>
			Prev,
			Previous = Prev,

			/// <summary>
			/// 次のX断
			/// </summary>
			Next,

			/// <summary>
			/// ポール情報
			/// </summary>
			Pole,
			PoleManager = Pole,
		};

		#endregion

		#region"コンストラクタ"
		/// <summary>
		///  コンストラクタです。
		/// </summary>
		/// <param name="dataCenter">データ管理クラス</param>
		/// <param name="roadPlanXSectionData">X断設定データ</param>
		/// <param name="xsecRoadData">Xsec道路データ</param>
		public SurveyXSectionRoadMeasuredMapView(DataCenter dataCenter, RoadPlanXSectionData roadPlanXSectionData, XSecRoadData xsecRoadData)
			: base(dataCenter, roadPlanXSectionData, xsecRoadData.GetXSection(), false)
		{
			// The data is kept so later SetXSection calls can change its current index; the base
			// only received the section returned at construction time.
			Data = xsecRoadData;

			this.ViewTitle = Resources.Menu_Survey_XSection_Road;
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
		#endregion

		#region "オプションメニュー　プロパティ"

		/// <summary>
		/// オプションメニュー項目を取得します。
		/// </summary>
		public override List<SelectItemData> OptionMenuDatas
		{
			get
			{
				var optionMenu = new List<SelectItemData>();

				// A user-defined section gets no previous/next entries; only sections from the
				// plan list can be stepped through.
				if (!Data.IsUserXSection)
				{
					SelectItemData.AddMenuItem(
						Resources.CommonMenuItem_XSectionPrev, OptionMenuItem.Prev, ref optionMenu);
					SelectItemData.AddMenuItem(
						Resources.CommonMenuItem_XSectionNext, OptionMenuItem.Next, ref optionMenu);
				}
				//X断メニューにポール管理を追加する
				SelectItemData.AddMenuItem(
						Resources.SurveyXSectionWidth_PoleManage, SurveyXSectionRoadMeasuredMapView.OptionMenuItem.Pole, ref optionMenu);

				// Example: with a GNSS instrument style, a user section gives a menu with Pole
				// only, and a plan section gives Prev, Next and Pole.
				if (!ConnectInstrumnetStylePrmIO.IsGNSS)
				{
					SelectItemData.AddMenuItem(
						Resources.MainMenu_StationSetup, OptionMenuItem.Station, ref optionMenu);
				}

				return optionMenu;
			}
		}

		#endregion
		/// <summary>
		/// シェープデータの追加を行います。
		/// </summary>
		/// <param name="data">データ管理クラスのオブジェクト</param>
		/// <param name="index">X断の行のインデックス</param>
		/// <param name="viewList">リストビューのリスト</param>
		/// <returns>true:成功、　false:失敗</returns>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			// User sections always return false; a plan section returns true only when the list
			// has an entry at index. viewList is never filled here.
			if (!Data.IsUserXSection)
			{
				var roadPlanXSectionData = RoadPlanXSectionData.GetInstance(data);
				if (roadPlanXSectionData != null)
				{
					var xsecData = Util.Find(roadPlanXSectionData.XSectionList, index);
					if (xsecData != null)
					{
						return true;
					}
				}
			}

			return false;
		}
		/// <summary>
		/// CADコントロールのデータを書き換えます。
		/// </summary>
		/// <param name="cadControl">CADコントロールのオブジェクト</param>
		public override void OnCadControlDrawBase(CadControl cadControl)
		{
			try
			{
				this.CadControl = cadControl;
				// Exceptions go to MesBox instead of propagating, so a drawing failure does not
				// escape the CAD callback.
				XSecCadDrawTool.DrawElement(this.XSection, this.CadControl);
			}
			catch (System.Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		///x断設定を行います。
		/// </summary>
		public void SetXSection(int index)
		{
			// The base records the index first so that the parameterless overload reads it back
			// through Index.
			this.SetInitialIndex(index);
			SetXSection();
		}

		/// <summary>
		///x断設定を行います。
		/// </summary>
		public void SetXSection()
		{
			// The index must reach the data before GetXSection, or the previous section is
			// fetched. A null section leaves the name, the stored section and the drawing
			// unchanged.
			Data.SetXSectionIndex(Index);
			var xSection = Data.GetXSection();
			if (xSection != null)
			{
				ViewTopitemName.TextData = xSection.Name;
				this.XSection = xSection;
				this.OnCadControlDrawBase(this.CadControl);
			}
		}
	}
}
