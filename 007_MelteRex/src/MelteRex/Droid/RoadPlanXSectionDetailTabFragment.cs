/*
 * Builds the two-tab screen for one road cross-section: an item tab and an info tab, each
 * captioned with the static TabName of its matching view class.
 */
using System;
using Android.OS;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路断面計画詳細情報タブフラグメントクラス
    /// </summary>
    public class RoadPlanXSectionDetailTabFragment : BaseTabFragment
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

                TabContent tabContentA = new TabContent(typeof(RoadPlanXSectionDetailItemFragment), RoadPlanXSectionDetailItemView.TabName);
                TabContent tabContentB = new TabContent(typeof(RoadPlanXSectionDetailInfoFragment), RoadPlanXSectionDetailInfoView.TabName);

                // Tabs appear in the order they are added, so the item tab comes before the info
                // tab. Both are added after base.OnCreate has run.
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
