/*
 * Tab host for the resection point selection. After the base creation, OnCreate registers a list
 * tab and a map tab, named by each view's static TabName and backed by
 * StationResectionPointSelectListFragment and StationResectionPointSelectMapFragment. The
 * measurement screen returns here through BackToFragment, and the selection screen's detail button
 * opens it.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「距離・方向後方交会」：「点選択」タブフラグメント
    /// </summary>
    public class StationResectionPointTabFragment : BaseTabFragment
    {
        /// <summary>
        /// フラグメントの生成を行います。
        /// </summary>
        /// <param name="savedInstanceState">以前の状態が提供されます、またはフラグメントが新規作成された時は null。</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                //タブフラグメント生成
                var contents1 = new TabContent(typeof(StationResectionPointSelectListFragment),
                                               StationResectionPointSelectListView.TabName);
                var contents2 = new TabContent(typeof(StationResectionPointSelectMapFragment),
                                               StationResectionPointSelectMapView.TabName);

                //ビュー登録
                TabContentList.Add(contents1);
                TabContentList.Add(contents2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
