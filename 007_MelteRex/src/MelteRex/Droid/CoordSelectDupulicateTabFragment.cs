/*
 * Builds a two-tab screen for station selection: a list tab and a map tab, each made from a
 * fragment type and a caption.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント標準化線形のタブフラグメント
    /// </summary>
    public class CoordSelectDupulicateTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                //他画面の処理を実行
                base.OnCreate(savedInstanceState);

                //リスト表示
                var listFragment = new TabContent(
                    typeof(CoordSelectDupulicateListFragment),
                    AppResources.CommonItem_List);

                //地図表示
                var mapFragment = new TabContent(
                    typeof(CoordSelectDupulicateMapFragmet),
                    AppResources.CommonItem_Map);

                //設定
                this.TabContentList.Add(listFragment);
                // Added after the list tab; the order of the Add calls sets the order of entries
                // in TabContentList.
                this.TabContentList.Add(mapFragment);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
