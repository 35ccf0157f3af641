/*
 * Tab host for choosing the known point to add to the resection. OnCreate registers a list tab and
 * a map tab, backed by StationResectionPointCoordSelectListFragment and
 * StationResectionPointCoordSelectMapFragment. OnResume sets the title shown for the hardware menu
 * key. Both tabs lead to the same next step: store the chosen coordinate and open the measurement
 * screen.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「距離・方向後方交会」：「リモートコントロール可能点選択」タブフラグメント
    /// </summary>
    public class StationResectionPointCoordSelectFragment : BaseTabFragment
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
                var contents1 = new TabContent(typeof(StationResectionPointCoordSelectListFragment), AppResources.CommonItem_List);
                var contents2 = new TabContent(typeof(StationResectionPointCoordSelectMapFragment), AppResources.CommonItem_Map);

                //ビュー登録
                TabContentList.Add(contents1);
                TabContentList.Add(contents2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 表示状態になったときのイベント
        /// </summary>
        public override void OnResume()
        {
            try
            {
                // The title is set on every resume, not once in OnCreate, so it is applied again
                // when the user comes back from a later screen.
                base.OnResume();

                // ハードキーの＜メニュー＞キーによって表示する画面のタイトル設定
                SetTitle(AppResources.CommonItem_KnownPointSelect);

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
