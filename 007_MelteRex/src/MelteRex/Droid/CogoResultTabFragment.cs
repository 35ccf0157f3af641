/*
 * Builds the coordinate result screen as two tabs: record first, then map. The tabs are
 * CogoSaveCoordFragment and CogoResultMapFragment.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using Common = ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標計算結果タブフラグメント
    /// </summary>
    public class CogoResultTabFragment : BaseTabFragment
    {
        /// <summary>
        /// フラグメントが作成された時に呼び出されます。
        /// </summary>
        /// <param name="savedInstanceState">フラグメントが再作成された時に、前に取得する状態の分析に使用するマッピング。</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // タブフラグメントコンテンツの作成
                TabContent tab00 = new TabContent(typeof(CogoSaveCoordFragment), AppResources.CommonCaption_Record);
                // The tab order sets the record tab as the first tab and the map as the second.
                TabContent tab01 = new TabContent(typeof(CogoResultMapFragment), AppResources.CommonItem_Map);

                // タブフラグメントコンテンツコレクションに追加
                TabContentList.Add(tab00);
                TabContentList.Add(tab01);
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }
    }
}
