/*
 * Creates a tab host with two tabs, the traverse parameter check and its limit parameters, each
 * titled by its view's TabName.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 点検計算タブ 画面
    /// </summary>
    public class SurveyTraverseConformPrmTabFragment : BaseTabFragment
    {
        /// <summary>
        /// OnCreateのオーバーライド
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                TabContent content1 = new TabContent(typeof(SurveyTraverseConformPrmFragment), SurveyTraverseConformPrmView.TabName);
                TabContent content2 = new TabContent(typeof(SurveyTraversetConformLimitPrmFragment), SurveyTraversetConformLimitPrmView.TabName);
                // The tabs are added after base.OnCreate: parameter check first, then limits.
                TabContentList.Add(content1);
                TabContentList.Add(content2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
