/*
 * Assembles the as-built measurement result screen as two tabs: the result view and the coordinate
 * record view. They are registered in OnCreate after the base setup. The screen title is set again
 * on every resume.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyAsBuiltTabFragment : BaseTabFragment
    {
        #region ●OnCreate

        /***********************************************************************/
        /// <summary>
        /// 画面表示開始時のイベント
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Each TabContent pairs a fragment type with its caption.
                TabContent result = new TabContent(typeof(SurveyAsBuiltResultFragment), AppResources.CommonCaption_Results);
                TabContent saveCoord = new TabContent(typeof(SurveyAsBuiltSaveCoordFragment), AppResources.CommonCaption_Record);

                // Results is added before Record, so it is the first entry in TabContentList.
                this.TabContentList.Add(result);
                this.TabContentList.Add(saveCoord);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion        
        #region ●OnResume(オーバーライド)

        /***********************************************************************/
        /// <summary>
        /// 画面表示開始時のイベント
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Setting the title in OnResume restores it whenever the user comes back to this
                // screen, not only on first creation.
                this.SetTitle(AppResources.CommonTitle_MeasureResult);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
