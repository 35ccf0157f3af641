using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// Basic Measure Save Raw Data/ Station Type Sub Menu
	/// </summary>
	public class SurveyBasicMeasureSaveRawDataStationTypeSubMenuView : BaseView
	{
		/// <summary>
		/// Menu Item
		/// </summary>
		public enum MenuItem
		{
			/// <summary>Use last Station</summary>
			UseLastStation,
			Last = UseLastStation,
			/// <summary>input Dumy Station</summary>
			InputDumyStation,
			Dumy = InputDumyStation,
		}

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public SurveyBasicMeasureSaveRawDataStationTypeSubMenuView() : base()
		{
			// Builds the view list and title before the framework calls OnInitialzeView, which
			// fills that list.
			this.Initialize();
		}
		 

		/// <summary>
		///  初期化
		/// </summary>
		private void Initialize()
		{
			this.ViewList = new List<BaseViewObject>();
			this.ViewTitle = Properties.Resources.MainMenu_Survey_Basic;
			LayoutType = LayoutType.SubMenu;
		}
        
		/// <summary>
		/// 初期化完了時
		/// </summary>
		public override void OnInitialzeView()
		{
			List<BaseViewObject> list = ViewList;
			// Clears the list and adds the two station choices in the order of MenuItem, so each
			// entry lines up with its enum value.
			AddMenuItem(ref list);
		}

		/// <summary>
		/// メニューに項目を追加
		/// </summary>
		/// <param name="list">項目リスト</param>
		private static void AddMenuItem(ref List<BaseViewObject> list)
		{
			// A null list is left alone and the menu then stays empty.
			if (list != null)
			{
				list.Clear();
				ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_JobManager						, Properties.Resources.BasicMeasureSubMenu_LastStation			, MenuItem.UseLastStation, ref list);
				ListTool.AddMenuItem<MenuItem>(DrawableType.MainMenu_JobManager						, Properties.Resources.BasicMeasureSubMenu_DumyStation			, MenuItem.InputDumyStation, ref list);
			}
		}
	}
}
