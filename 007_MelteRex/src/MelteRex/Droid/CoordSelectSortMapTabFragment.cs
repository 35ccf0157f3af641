/*
 * Builds the map version of the extraction settings screen with two tabs, type and attribute;
 * unlike the list version it has no display order tab. Both tabs set this parent's IsRecode after
 * successful work.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント・抽出地図のタブフラグメント
    /// </summary>
    public class CoordSelectSortMapTabFragment : BaseTabFragment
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

                //設定
                this.TabContentList.Add(typeSelect);
                this.TabContentList.Add(attributeSelect);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
