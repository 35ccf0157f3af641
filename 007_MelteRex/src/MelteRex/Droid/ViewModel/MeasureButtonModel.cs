/*
 * Extends the four-button model for measuring screens. It shows the Left button with a Settings
 * caption. A second command maps "Settings" to the Left handler and "Measure" to the Center
 * handler. It adds bindable images and texts.
 */
using ObveDex.Mobile.App;
using ProjectSally.ViewModel;
using System.Windows.Media.Imaging;
using Bitmap = System.Windows.Media.Imaging.BitmapFrame;

namespace MelteRex.Droid.ViewModel
{
    public class MeasureButtonModel : CommonButtonModel
    {
        public SyncCommand<string> MeasureClickCommand { get; }

        public MeasureButtonModel(System.EventHandler buttonOKClick, System.EventHandler buttonCenterClick, System.EventHandler buttonLeftClick, System.EventHandler buttonBackClick) : base(buttonOKClick,       buttonCenterClick, buttonLeftClick, buttonBackClick)
        {
            VisibleButtonLeft = true;
            ButtonLeftCaption = AppResources.CommonCaption_Settings;

            // This command has no ClickInterval check, unlike ButtonClickCommand, and it ignores
            // keys other than the two listed.
            MeasureClickCommand = new SyncCommand<string>((input=>
            {
                switch (input)
                {
                    case "Settings":
                        buttonLeftClick?.Invoke(this, System.EventArgs.Empty);
                        break;
                    case "Measure":
                        buttonCenterClick?.Invoke(this, System.EventArgs.Empty);
                        break;

                }
            }));

        }

        /// <summary>
        /// Bitmap here is the alias for BitmapFrame.
        /// </summary>
        private Bitmap _imageItemMeasure;
        private Bitmap _imageHT;
        private Bitmap _imagePrism;
        
        private string _textHT;
        private string _textPrism;

        public Bitmap ImageItemMeasure { get => _imageItemMeasure; set => Set(ref _imageItemMeasure, value); }
        public Bitmap ImageHT { get => _imageHT; set => Set(ref _imageHT, value); }
        public Bitmap ImagePrism { get => _imagePrism; set => Set(ref _imagePrism, value); }
        public string TextHT { get => _textHT; set => Set(ref _textHT, value); }
        public string TextPrism { get => _textPrism; set => Set(ref _textPrism, value); }

    }
}
