using Android.App;
using Android.OS;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// Handling orientation, screen size, locale and font scale changes here keeps the activity alive on
    /// rotation, so OnDestroy does not clear the shared measurement data mid-survey.
    /// </summary>
    [Activity(Label = "@string/ApplicationTitle",
        ConfigurationChanges = Android.Content.PM.ConfigChangeFlags.Orientation | Android.Content.PM.ConfigChangeFlags.ScreenSize | Android.Content.PM.ConfigChangeFlags.Locale | Android.Content.PM.ConfigChangeFlags.FontScale)]
    public class SurveySurfaceActivity : BaseActivity
    {
        public override string ApplicationTitle => ObveDex.Mobile.App.AppResources.MainMenu_Survey_Surface;
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                StartFragmentProgress(bundle, typeof(SurveySurfaceMeasureFragment));
            }
            catch (System.Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clear the shared data and drop its reference once the screen is gone; the measure
            // fragment builds a fresh instance the next time it creates its view.
            GlobalData.SurfaceMeasureData?.Clear();
            GlobalData.SurfaceMeasureData = null;
        }
    }
}
