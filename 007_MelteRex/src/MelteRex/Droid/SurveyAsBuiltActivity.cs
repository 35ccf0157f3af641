/*
 * Runs the as-built survey activity and its road-reference result screens. On creation it puts new
 * StakeoutLogic and StakeoutRoadPointLogic instances into GlobalData, the second in
 * SurveyAsBuilding mode, and then opens the as-built submenu. Fragments created later read these
 * globals. SurveyRoadRefTabFragment holds a Results page and a Record page, and both are built
 * over the same GlobalData.StakeoutRoadPointLogic. Recording on the Results page closes that
 * fragment. Saving on the Record page returns to whatever page
 * GlobalData.StakeoutLogic.BackPageType names. On destroy, both log tools end their logs against
 * the shared road-point logic before the base teardown.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class SurveyRoadRefTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Both tab views share GlobalData.StakeoutRoadPointLogic, so the Results and
                // Record pages work on one logic instance.
                TabContent tabContent1 = new TabContent(typeof(SurveyRoadRefResultFragment), AppResources.CommonCaption_Results);
                TabContent tabContent2 = new TabContent(typeof(SurveyRoadRefSaveCoordFragment), AppResources.CommonCaption_Record);
                TabContentList.Add(tabContent1);
                TabContentList.Add(tabContent2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // The title is set in OnResume, so it is applied again each time this tab fragment
                // returns to the foreground.
                SetTitle(AppResources.CommonTitle_MeasureResult);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyRoadRefResultFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyRoadRefResultView(GlobalData.StakeoutRoadPointLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Record;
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
                var view = Instance as SurveyRoadRefResultView;
                // FinishFragmentEx runs only when DoWork returns true. A false result or a missing
                // view leaves the user on the result page.
                if (view != null && view.DoWork())
                {
                    FinishFragmentEx();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyRoadRefSaveCoordFragment : BaseCoordInputFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyRoadRefSaveCoordView(dataCenter, GlobalData.StakeoutRoadPointLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                var view = Instance as SurveyRoadRefSaveCoordView;
                if (view != null)
                {
                    // Initialize takes whatever StakeoutInfo the shared StakeoutLogic holds at
                    // this point. An earlier screen has to assign it first.
                    view.Initialize(GlobalData.StakeoutLogic.StakeoutInfo);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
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

        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The base OK handling runs before the view saves anything.
                base.OnButtonOKClick(sender, e);

                var view = Instance as SurveyRoadRefSaveCoordView;
                if (view != null && await view.DoWork())
                {
                    // This returns to the page type held in BackPageType. For example, it returns
                    // to SurveyAsBuiltSelectPointFragment when that screen started the
                    // measurement.
                    BackToFragmentEx(GlobalData.StakeoutLogic.BackPageType);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    public class SurveyAsBuiltActivity : BaseActivity
    {
        public override string ApplicationTitle { get { return AppResources.MainMenu_Survey_AsBuilt; } }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // New instances replace any earlier ones each time the activity is created, so a
                // new as-built session does not reuse the previous logic objects.
                GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);
                GlobalData.StakeoutRoadPointLogic = new StakeoutRoadPointLogic(GlobalData.DataCenter, CoordinateControl.StakeoutType.SurveyAsBuilding);
                // The first fragment starts only after both globals are assigned, because the
                // fragments' OnCreateInstance methods read them.
                StartFragment(bundle, typeof(SurveyAsBuildSubMenuFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnDestroy()
        {
            try
            {
                // Both logs are ended here, while GlobalData.StakeoutRoadPointLogic is still the
                // instance this activity created.
                SurveyAsBuiltLogRecordTool.LogEnd(GlobalData.StakeoutRoadPointLogic);
                SurveyRoadRoadRefLogRecordTool.LogEnd(GlobalData.StakeoutRoadPointLogic);

                base.OnDestroy();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
