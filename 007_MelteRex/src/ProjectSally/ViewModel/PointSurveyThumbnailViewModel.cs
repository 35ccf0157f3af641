/*
 * A thumbnail view model whose behavior comes from delegate fields assigned by its owner. OnShown
 * calls UpdateThumbnail, and the image command calls OnImageClicked. ThumbnailPath names a
 * "~thumbs" folder under the system temp path.
 */
using System;
using System.IO;
using System.Windows;

namespace ProjectSally.ViewModel
{
    public class PointSurveyThumbnailViewModel
    {
        public static readonly string ThumbnailPath = Path.Combine(Path.GetTempPath(), "~thumbs");

        public SyncCommand ImageClickedCommand { get; private set; }

        public Action UpdateThumbnail;
        public Func<int> GetRecaptureIndex;
        public Action OnImageClicked;
        public Action CloseOverlay;

        public PointSurveyThumbnailViewModel()
        {
            ImageClickedCommand = new SyncCommand(ImageClicked);
        }

        private void AcceptExecute()
        {

        }
        private void RecaptureExecute()
        {
           
        }

        public void OnShown()
        {
            // UpdateThumbnail is called without a null check, so it must be assigned before
            // OnShown runs.
            UpdateThumbnail();
        }

        private void ImageClicked()
        {
            // OnImageClicked may be left null; a click then does nothing.
            OnImageClicked?.Invoke();
        }
    }
}
