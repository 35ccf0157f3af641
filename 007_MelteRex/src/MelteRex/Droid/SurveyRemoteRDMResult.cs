/*
 * Result screens of the remote RDM survey. The tab fragment registers two tabs, results and then
 * record, each with a resource caption. The results fragment builds its view on the shared
 * GlobalData.RemoteData and sets back-key mode to None. It shows OK once started. On OK it runs
 * DoWork synchronously and closes itself only when DoWork returns true.
 */
using System;


using Android.OS;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;


namespace MelteRex.Droid
{
    /// <summary>
    /// 結果画面(タブ)
    /// </summary>
    public class SurveyRemoteRDMResultTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                var tabContent1 = new TabContent(typeof(SurveyRemoteRDMResultFragment), AppResources.CommonCaption_Results);
                var tabContent2 = new TabContent(typeof(SurveyRemoteRDMRecordFragment), AppResources.CommonCaption_Record);
                // The results tab is added first and the record tab second.
                this.TabContentList.Add(tabContent1);
                this.TabContentList.Add(tabContent2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }


    /// <summary>
    /// 結果画面
    /// </summary>
    public class SurveyRemoteRDMResultFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            this.BackKeyMode = BackKeyType.None;
            return new SurveyRemoteRDMResultView(GlobalData.RemoteData);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                if (this.Instance is SurveyRemoteRDMResultView view)
                {
                    // DoWork here is synchronous, unlike the awaited DoWork of the record view. A
                    // false result keeps the screen open.
                    if (view.DoWork())
                    {
                        FinishFragmentEx(null);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
