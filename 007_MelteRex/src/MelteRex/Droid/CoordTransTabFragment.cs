/*
 * Sets up the coordinate transformation result screen as two tabs, a list and a map. Each tab is a
 * fragment type paired with a caption from AppResources.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標変換 - タブ設定
    /// </summary>
    public class CoordTransTabFragment : BaseTabFragment
    {
        /// <summary>
        /// 作成時処理
        /// </summary>
        /// <param name="savedInstanceState">保存対象</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // Each TabContent ties a fragment type to its tab caption.
                var tabContentList = new TabContent(typeof(CoordTransListFragment)
                    , AppResources.CommonItem_List);
                var tabMapList = new TabContent(typeof(CoordTransMapFragment)
                    , AppResources.CommonItem_Map);
                // List is added before Map, which fixes their order in TabContentList.
                TabContentList.Add(tabContentList);
                TabContentList.Add(tabMapList);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
