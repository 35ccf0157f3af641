/*
 * Tab host for the cross-section coordinate settings, with a settings tab followed by a
 * cross-section measurement map tab. OnCreate adds the two tabs and selects the first.
 * OnTabIndexRestore is left empty, so unlike the station tab host, no tab is forced when a saved
 * tab is restored.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// [ロジック計算]誤差調整計算の計算設定タブ
    /// </summary>
    public class SurveyXSectionCoordSettingsTabFragment : BaseTabFragment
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
                var params1 = new TabContent(typeof(SurveyXSectionCoordSettingsFragment), AppResources.CommonCaption_Settings);
                var params2 = new TabContent(typeof(DataEditXSecCoordMapFragment), AppResources.CommonItem_XSectionMsrMap);
                TabContentList.Add(params1);
                TabContentList.Add(params2);

                // Tab 0 is the settings tab added first. It is selected once at creation rather
                // than on restore.
                CurrentTab = 0;  // タブ選択の初期化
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
        }
        #endregion
    }
}
