/*
 * Tab host for the traverse station setup, holding the station-info, weather and work-information
 * tabs in that order. Each tab's OK leads to the 1R measurement screen. The weather and work tabs
 * first have the station-info tab check its input. When a saved tab is restored, the first tab is
 * always selected.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// [ロジック]基準点選択タブ
    /// </summary>
    public class SurveyTraverseStationTabFragment : BaseTabFragment
    {
        #region Method

        /// <summary>
        /// 生成時の処理(View初期化後)
        /// </summary>
        /// <param name="savedInstanceState">保存データ</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // 親クラス呼び出し
                base.OnCreate(savedInstanceState);

                // タブアイテムリスト作成
                var params1 = new TabContent (typeof(SurveyTraverseStationInfoFragment), "器械点");
                var params2 = new TabContent (typeof(SurveyTraverseStationWeatherFragment), "気象情報");
                var params3 = new TabContent (typeof(SurveyTraverseStationOperationFragment), "作業情報");
                // Tabs are added in display order, so index 0, which OnTabIndexRestore selects, is
                // the station-info tab.
                TabContentList.Add(params1);
                TabContentList.Add(params2);
                TabContentList.Add(params3);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 保存前のタブNoに戻す場合の処理
        /// </summary>
        protected override void OnTabIndexRestore()
        {
            //保存前のタブを復元
            this.CurrentTab = 0;
        }
        #endregion
    }
}
