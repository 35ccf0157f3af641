/*
 * Shows the all-around thumbnail images of a survey scan and lets the user pick one to capture
 * again. Clicking an image puts the fragment into recapture mode, which changes the OK caption and
 * shows the back button. In that mode, OK recaptures the selected image behind a progress dialog,
 * and back leaves the mode and closes the overlay. Outside recapture mode, both OK and back leave
 * the screen and delete the thumbnail.
 */
using Android.OS;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ProjectSally.ViewModel;

namespace MelteRex.Droid {
    /// <summary>
    /// SurveyScan - 全周画像 Fragment
    /// </summary>
    public partial class SurveyScanThumbnailFragment : BaseCoreFragment {

        /// <summary>
        /// This is read from the view's DataContext on every access, so it is null unless that
        /// context is a PointSurveyThumbnailViewModel.
        /// </summary>
        private PointSurveyThumbnailViewModel VM { get { return PointSurveyThumbnailView.DataContext as PointSurveyThumbnailViewModel; } }

        private bool _IsRecapture = false;
        /// <summary>
        /// The setter keeps the buttons matched to the mode: true shows the Recapture caption and
        /// the back button, and false restores the OK caption and hides back.
        /// </summary>
        private bool IsRecapture {
            get { return _IsRecapture; }
            set {
                _IsRecapture = value;
                ButtonOKCaption = (value == true ? AppResources.CommonCaption_Recapture : AppResources.CommonCaption_OK);
                VisibleButtonBack = value;
            }
        }
        private SurveyScanTools SurveyScanTools { get; set; }
        public SurveyScanThumbnailFragment() {
            SurveyScanTools = GlobalData.ScanData.SurveyScanTools as SurveyScanTools;

            InitializeComponent();
            InitialzeControls(null, null, ContentListButton);
        }
        protected override BaseView OnCreateInstance(DataCenter dataCenter) {
            // Hooks up image clicks so that choosing an image switches to recapture mode.
            VM.OnImageClicked = OnImageClicked;
            return null;
        }
        public override void OnStart() {
            try {
                base.OnStart();
                VisibleButtonOK = true;
                // Every start begins outside recapture mode.
                IsRecapture = false;
            } catch (System.Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        public override void OnResume() {
            try {
                base.OnResume();
                VM?.OnShown();
            } catch (System.Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        private void OnImageClicked() {
            try {
                IsRecapture = true;
            } catch (System.Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            if (IsRecapture) {
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;

                Progress.Show(async () =>
                {
                    try
                    {
                        // The view model supplies the index of the image chosen for recapture.
                        int index = VM.GetRecaptureIndex();
                        // 撮影
                        await (GlobalData.ScanData.SurveyScanTools as SurveyScanTools)?.ReCapture(index);

                        // The back handler is called while still in recapture mode, so it leaves
                        // the mode and closes the overlay, and then OnResume refreshes the view
                        // model.
                        Progress.Dismiss();
                        OnButtonBackClick(this, System.EventArgs.Empty);
                        OnResume();
                    } catch (System.Exception ex) {
                        MesBox.ShowUnexpected(ex);    
                    }
                });
            } else {
                // Not in recapture mode: leave the screen the way back does, then delete the
                // thumbnail.
                base.OnButtonBackClick(sender, e);
                SurveyScanTools.DeleteThumbnail();
            }
        }
        protected override void OnButtonBackClick(object sender, System.EventArgs e) {
            try {
                if(!IsRecapture){
                    base.OnButtonBackClick(sender, e);
                    SurveyScanTools.DeleteThumbnail();
                } else {
                    IsRecapture = false;
                    VM.CloseOverlay();
                }
            } catch (System.Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
