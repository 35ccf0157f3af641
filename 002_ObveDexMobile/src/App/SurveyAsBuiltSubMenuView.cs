/*
 * A submenu view with two entries, width stake and road reference. The constructor sets an empty
 * item list, the submenu layout and the title, and initialization refills that same list with the
 * two menu items.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;


namespace ObveDex.Mobile.App
{
	/// <summary>
	/// サーベイドロップメニューM2
	/// </summary>
	public class SurveyAsBuiltSubMenuView : BaseView
	{
		#region NESTED ENUMERATION MEMBERS
		/// <summary>
		/// メニュー項目
		/// </summary>
		public enum MenuItem
		{
			/// <summary>
			/// 横断幅サーベイ
			/// </summary>
			WidthStake = 0,
			/// <summary>
			/// 延長延長変更点サーベイ
			/// </summary>
			RoadRef = 1,
			/// <summary>
			/// These aliases share the values 0 and 1, so Cross_section equals WidthStake and
			/// Satakeout equals RoadRef in any comparison or switch.
			/// </summary>
			Cross_section = WidthStake,
			Satakeout = RoadRef,
		}
		#endregion NESTED ENUMERATION MEMBERS


		#region COSTRUCTOR COMPLETION NOTIFY EVENTS //*****
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SurveyAsBuiltSubMenuView()
		{
			this.ViewList = new List<BaseViewObject>();
			this.LayoutType = LayoutType.SubMenu;
			this.ViewTitle = Properties.Resources.MainMenu_Survey_AsBuilt;
		}
		#endregion COSTRUCTOR COMPLETION NOTIFY EVENTS //*****

		#region OVERRIDE METHODS
		/// <summary>
		/// Viewを初期化します。
		/// </summary>
		public override void OnInitialzeView()
		{
			// The local refers to the same list object as ViewList, so the items added through it
			// appear in ViewList.
			List<BaseViewObject> viewItems = this.ViewList;
			SurveyAsBuiltSubMenuView.AddMenuItem(ref viewItems);
		}
		#endregion OVERLOAD METHODS

		#region PRIVATE METHODS
		/// <summary>
		/// ViewItemを登録します
		/// </summary>
		/// <param name="list">View表示するリスト</param>
		private static void AddMenuItem(ref List<BaseViewObject> list)
		{
			if (list == null) { return; }
			// Clearing first means that running initialization again does not add the entries
			// twice.
			list.Clear();

			ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_CogoWidthStake, Properties.Resources.SurveyAsBuiltSubMenu_WidthStake, MenuItem.WidthStake, ref list);
			ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_CogoRoadRefPoint, Properties.Resources.SurveyAsBuiltSubMenu_RoadRef, MenuItem.RoadRef, ref list);
		}
		#endregion
	}
}
