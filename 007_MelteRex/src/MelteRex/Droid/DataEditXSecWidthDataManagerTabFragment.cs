/*
 * Tab container for cross-section width data editing. It registers three tabs: the survey list,
 * the result list and the measurement map, each labelled from AppResources. The tabs are added
 * after base.OnCreate, and their order in TabContentList follows the Add calls.
 */
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 幅編集ｰ横断幅ﾃﾞｰﾀ編集Tabｺﾝﾃﾝﾂ
    /// </summary>
    public class DataEditXSecWidthDataManagerTabFragment : BaseTabFragment
    {
        /// <summary>画面生成時の処理</summary>
        /// <param name="savedInstanceState">前回の画面状態</param>
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                // The base creation runs before any tab is registered.
                base.OnCreate(savedInstanceState);

                var surveyFragment = new TabContent(typeof(DataEditXSecWidthDataManagerSurveyFragment), AppResources.CommonItem_XSectionMeasure);
                var resultFragment = new TabContent(typeof(DataEditXSecWidthDataManagerResultFragment), AppResources.CommonItem_XSectionResult);
                var mapFragment = new TabContent(typeof(DataEditXSecWidthDataManagerMapFragment), AppResources.CommonItem_XSectionMsrMap);

                // The Add order sets the tab order: survey first, result second, map last.
                TabContentList.Add(surveyFragment);
                TabContentList.Add(resultFragment);
                TabContentList.Add(mapFragment);
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
