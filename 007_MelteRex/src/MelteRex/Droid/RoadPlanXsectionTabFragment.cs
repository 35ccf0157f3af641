/*
 * Builds the cross-section planning tabs: the registered section list and the user-defined section
 * calculation screen, each captioned from the app resources.
 */
using System;
using Android.OS;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 断面計画作成断面リストと都度計算タブフラグメントクラス.
    /// </summary>
    public class RoadPlanXsectionTabFragment : BaseTabFragment
    {
        #region メソッド（public）
        /// <summary>
        /// タブ表示処理.
        /// </summary>
        /// <param name="savedInstanceState">View State</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                TabContent tabContentA = new TabContent(typeof(RoadPlanXSectionListFragment), AppResources.CommonItem_XSection);
                TabContent tabContentB = new TabContent(typeof(RoadPlanUserXSectionSelectFragment), AppResources.CommonItem_XSectionUser);

                // The list tab is added first, so it appears before the user section tab.
                TabContentList.Add(tabContentA);
                TabContentList.Add(tabContentB);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
