/*
 * Bindable model for one tab. It holds a header, font sizes and an image size shared by the tab,
 * and four parallel slots numbered 0 to 3. Each slot has a title, an image, a data text, an info
 * text, a brush colour and an enabled flag. The same suffix across these groups names one slot, so
 * slot 2 is TextTitle2, Image2, TextData2, TextInfo2, Color2 and IsEnabled2. Every setter uses Set
 * and notifies only on a change. Only slot 0 starts enabled.
 */
using Logicross.Container;
using ProjectSally.ViewModel;

using Bitmap = System.Windows.Media.Imaging.BitmapFrame;
using BrushColor = System.Windows.Media.SolidColorBrush;

namespace MelteRex.Droid.ViewModel
{
    public class MeasureTabItemModel : BaseViewModel
    {

        /// <summary>
        /// Sets nothing, so texts, images and colours stay null and sizes stay 0 until assigned.
        /// </summary>
        public MeasureTabItemModel()
        {

        }

        private string _header;
        /// <summary>
        /// These sizes are shared by all four slots, not set per slot.
        /// </summary>
        private double _FontSizeTitle;
        private double _FontSizeData;
        private double _FontSizeInfo;
        private double _ImageSize;

        /// <summary>
        /// Titles for slots 0 to 3, matched by suffix with the images, texts, colours and flags
        /// below.
        /// </summary>
        private string _TextTitle0;
        private string _TextTitle1;
        private string _TextTitle2;
        private string _TextTitle3;

        private Bitmap _Image0;
        private Bitmap _Image1;
        private Bitmap _Image2;
        private Bitmap _Image3;

        private string _TextData0;
        private string _TextData1;
        private string _TextData2;
        private string _TextData3;

        private string _TextInfo0;
        private string _TextInfo1;
        private string _TextInfo2;
        private string _TextInfo3;

        /// <summary>
        /// BrushColor is the alias for SolidColorBrush.
        /// </summary>
        private BrushColor _Color0;
        private BrushColor _Color1;
        private BrushColor _Color2;
        private BrushColor _Color3;

        /// <summary>
        /// Slot 0 starts enabled and slots 1 to 3 start disabled.
        /// </summary>
        private bool _IsEnabled0 = true;
        private bool _IsEnabled1;
        private bool _IsEnabled2;
        private bool _IsEnabled3;

        public string Header { get => _header; set => Set(ref _header, value); }

        public double FontSizeTitle { get => _FontSizeTitle; set => Set(ref _FontSizeTitle, value); }
        public double FontSizeData { get => _FontSizeData; set => Set(ref _FontSizeData, value); }
        public double FontSizeInfo { get => _FontSizeInfo; set => Set(ref _FontSizeInfo, value); }
        public double ImageSize { get => _ImageSize; set => Set(ref _ImageSize, value); }

        public string TextTitle0 { get => _TextTitle0; set => Set(ref _TextTitle0, value); }

        public string TextTitle1 { get => _TextTitle1; set => Set(ref _TextTitle1, value); }
        public string TextTitle2 { get => _TextTitle2; set => Set(ref _TextTitle2, value); }
        public string TextTitle3 { get => _TextTitle3; set => Set(ref _TextTitle3, value); }

        public Bitmap Image0 { get => _Image0; set => Set(ref _Image0, value); }
        public Bitmap Image1 { get => _Image1; set => Set(ref _Image1, value); }
        public Bitmap Image2 { get => _Image2; set => Set(ref _Image2, value); }
        public Bitmap Image3 { get => _Image3; set => Set(ref _Image3, value); }

        public string TextData0 { get => _TextData0; set => Set(ref _TextData0, value); }
        public string TextData1 { get => _TextData1; set => Set(ref _TextData1, value); }
        public string TextData2 { get => _TextData2; set => Set(ref _TextData2, value); }
        public string TextData3 { get => _TextData3; set => Set(ref _TextData3, value); }

        public string TextInfo0 { get => _TextInfo0; set => Set(ref _TextInfo0, value); }
        public string TextInfo1 { get => _TextInfo1; set => Set(ref _TextInfo1, value); }
        public string TextInfo2 { get => _TextInfo2; set => Set(ref _TextInfo2, value); }
        public string TextInfo3 { get => _TextInfo3; set => Set(ref _TextInfo3, value); }

        public BrushColor Color0 { get => _Color0; set => Set(ref _Color0, value); }
        public BrushColor Color1 { get => _Color1; set => Set(ref _Color1, value); }
        public BrushColor Color2 { get => _Color2; set => Set(ref _Color2, value); }
        public BrushColor Color3 { get => _Color3; set => Set(ref _Color3, value); }

        /// <summary>
        /// Changing a flag raises PropertyChanged only when the new value differs.
        /// </summary>
        public bool IsEnabled0 { get => _IsEnabled0; set => Set(ref _IsEnabled0, value); }
        public bool IsEnabled1 { get => _IsEnabled1; set => Set(ref _IsEnabled1, value); }
        public bool IsEnabled2 { get => _IsEnabled2; set => Set(ref _IsEnabled2, value); }
        public bool IsEnabled3 { get => _IsEnabled3; set => Set(ref _IsEnabled3, value); }
    }
}
