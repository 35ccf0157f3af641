/*
 * Builds the tab set for the road centre-line plan screen from the shared RoadCenterLineTabView
 * held in the job's road plan data. Each tab pairs a list fragment type with a caption taken by
 * position from that view's TabNameList, so captions are used in the order the tabs are added. The
 * input-element tab comes first and only in input mode. The GM-element, prime and brake tabs
 * follow in every mode.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路CL計画作成設定用タブフラグメントクラス.
    /// </summary>
    public class RoadCenterLineTabFragment : BaseTabFragment
    {
        #region プロパティ
        /// <summary>
        /// 計画変更設定データ保持クラスのインスタンス取得
        /// </summary>
		private RoadCenterLineTabView Instance { get; set; }
        #endregion

        #region メソッド（public）
        /// <summary>
        /// フラグメント生成
        /// </summary>
        /// <param name="savedInstanceState">バンドル データまたは null。</param>
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // When the shared view is null, no tab is added and the tab list stays as the base
                // class left it.
                Instance = GlobalData.JobLogic.RoadPlanData.RoadCenterLineTabView;
                if(Instance != null)
                {
                    List<TabContent> tabContentList = TabContentList;
                    if(GlobalData.DataCenter.JobInfo.JobType == ObveDex.Mobile.DBManager.JobType.InputMode)
                    {
						// Tab names are matched by position. In input mode this tab takes name 0
						// and the GM tab takes name 1; in other modes the GM tab takes name 0.
						AddTabContentList(typeof(RoadPlanCenterLineInputElementListFragment), Instance.TabNameList, ref tabContentList);
					}
					AddTabContentList(typeof(RoadPlanCenterLineGmElementListFragment), Instance.TabNameList, ref tabContentList);
					AddTabContentList(typeof(RoadPlanCenterLinePrimeListFragment), Instance.TabNameList, ref tabContentList);
					AddTabContentList(typeof(RoadPlanCenterLineBrakeListFragment), Instance.TabNameList, ref tabContentList);
				}
			}
			catch(Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}
		#endregion

		#region メソッド（privet）
		/// <summary>
		/// タブコントロールに追加するリストにタブ情報を追加
		/// </summary>
		/// <param name="fragmentType">フラグメントクラスタイプ</param>
		/// <param name="tabNameList">タブ表示文字列リスト</param>
		/// <param name="tabContentList">タブ追加先リストオブジェクト（参照渡し）</param>
		private static bool AddTabContentList(Type fragmentType, List<string> tabNameList, ref List<TabContent> tabContentList)
		{
			if(tabNameList != null && tabContentList != null)
			{
				// The current count is the index of the caption to use; with two tabs already
				// present, the third name (index 2) is read. If no caption is found the count does
				// not grow, so the next call looks up the same index again.
				int index = tabContentList.Count;
				string text = Util.Find(tabNameList, index);
				if(string.IsNullOrEmpty(text) == false)
				{
					TabContent tabContent = new TabContent(fragmentType, text);
					tabContentList.Add(tabContent);
					return true;
				}
			}
			// Returns false when either list is null or there is no caption at that position;
			// OnCreate ignores the result.
			return false;
		}
		/// <summary>
		/// 画面表示
		/// </summary>
		/// <param name="inflater">親の View にバインドされた View をインフレートするために使用する LayoutInflater</param>
		/// <param name="container">親のビュー</param>
		/// <param name="savedInstanceState">保存された状態</param>
		/// <returns>作成した画面</returns>
		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// Returns null without calling the base implementation, so this fragment inflates no
			// layout of its own.
			return null;
		}
		#endregion
	}
}
