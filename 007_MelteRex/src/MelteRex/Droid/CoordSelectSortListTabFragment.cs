/*
 * Builds the list version of the extraction settings screen with three tabs: type, attribute and
 * display order. Each tab pairs a fragment type with the tab name its view class provides. Each of
 * these tabs sets the IsRecode flag on this parent when its work succeeds, and the tabs read that
 * flag before writing their parameters.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント・抽出リストのタブフラグメント
    /// </summary>
    public class CoordSelectSortListTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                //他画面の処理を実行
                base.OnCreate(savedInstanceState);

                //抽出・種別
                var typeSelect = new TabContent(
                    typeof(CoordSelectSortTypeFragment),
                    CoordSelectSortTypeView.TabName);

                //抽出・属性
                var attributeSelect = new TabContent(
                    typeof(CoordSelectSortAttributeFragment),
                    CoordSelectSortAttributeView.TabName);

                //抽出・表示順
                var orderSelect = new TabContent(
                    typeof(CoordSelectSortOrderFragment),
                    CoordSelectSortOrderView.TabName);

                //設定
                this.TabContentList.Add(typeSelect);
                this.TabContentList.Add(attributeSelect);
                // Only the list variant has the order tab; the map variant has type and attribute
                // alone.
                this.TabContentList.Add(orderSelect);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
