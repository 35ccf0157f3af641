/*
 * Keeps video image settings for one instrument type, fixed at construction: brightness level,
 * sharpness level, white balance and visibility. The instrument type selects the registry key and
 * the white balance and visibility defaults. It also decides how ConvertBrightnessType and
 * ConvertSharpnessType turn a level into an instrument value. Read and Write go through
 * RegistryMgr under that key. In every switch on the instrument type, the default label shares the
 * SXSeries branch, so any other type is handled like SXSeries.
 */
using ProjectSally.Ssi;
using Brimeto.Ssi.Interfaces.Vision;
using Image = Brimeto.Ssi.Interfaces.Vision.Image;

namespace ObveDex.Mobile.Common
{
    public class VideoImagePrmIO
    {
        #region enum

        /// <summary>
        /// These numbers are also the SXSeries instrument values, since ConvertBrightnessType
        /// returns them cast to int for that type.
        /// </summary>
        public enum BrightnessType
        {
            Dark2 = -5,
            Dark1 = -2,
            Normal = 0,
            Bright1 = 2,
            Bright2 = 5
        };

        /// <summary>
        /// These numbers are passed straight through as the SXSeries and RiSeries sharpness values.
        /// </summary>
        public enum SharpnessType
        {
            Rough = 0,
            Normal = 1,
            Thin = 2
        };

        /// <summary>
        /// Brightness and sharpness defaults are the same for every instrument. The white balance
        /// default is picked per type by WhiteBalanceTypeDefault: AUTO for SXSeries, OUT_DOOR for
        /// SSeries and RiSeries.
        /// </summary>
        private class DefaultValue
        {
            public static readonly BrightnessType Brightness = BrightnessType.Normal;
            public static readonly SharpnessType Sharpness = SharpnessType.Normal;
            public static readonly Image.WhiteBalanceType WhiteBalanceSX = Image.WhiteBalanceType.AUTO;
            public static readonly Image.WhiteBalanceType WhiteBalanceS = Image.WhiteBalanceType.OUT_DOOR;
        }
        #endregion
        /// <summary>
        /// Value names are shared by all instrument types; only the key differs, and KeyName
        /// supplies it.
        /// </summary>
        private const string BrightnessReg = "Brightness";
        private const string SharpnessReg = "Sharpness";
        private const string WhiteBalanceReg = "WhiteBalance";
        private const string VisibleReg = "Visible";

        public VideoImagePrmIO(VisionManager.Instrument_Type instrumentType)
        {
            InstrumentType = instrumentType;
            Brightness = DefaultValue.Brightness;
            Sharpness = DefaultValue.Sharpness;
            WhiteBalance = WhiteBalanceTypeDefault;
        }

        // プロパティ
        public BrightnessType Brightness { get; set; }
        public SharpnessType Sharpness { get; set; }
        public Image.WhiteBalanceType WhiteBalance { get; set; }
        public bool Visible { get; set; }
        /// <summary>
        /// Set only in the constructor, and read by every per-type property and conversion.
        /// </summary>
        private VisionManager.Instrument_Type InstrumentType { get; set; }
        
        private Image.WhiteBalanceType WhiteBalanceTypeDefault
        {
            get
            {
                switch (InstrumentType)
                {
                    case VisionManager.Instrument_Type.SSeries: return DefaultValue.WhiteBalanceS;
                    default:
                    case VisionManager.Instrument_Type.SXSeries: return DefaultValue.WhiteBalanceSX;
                    case VisionManager.Instrument_Type.RiSeries: return DefaultValue.WhiteBalanceS;
                }
            }
        }

        private bool VisibleDefault
        {
            get
            {
                switch (InstrumentType)
                {
                    // Only SSeries defaults to hidden.
                    case VisionManager.Instrument_Type.SSeries: return false;
                    default:
                    case VisionManager.Instrument_Type.SXSeries: return true;
                    case VisionManager.Instrument_Type.RiSeries: return true;
                }
            }
        }

        private string KeyName
        {
            get
            {
                // A separate key per instrument type keeps each type's settings apart.
                switch (InstrumentType)
                {
                    case VisionManager.Instrument_Type.SSeries: return @"Settings\VideoS";
                    default:
                    case VisionManager.Instrument_Type.SXSeries: return @"Settings\VideoSX";
                    case VisionManager.Instrument_Type.RiSeries: return @"Settings\VideoRi";
                }
            }
        }

        /// <summary>
        /// レジストリから読み込み
        /// </summary>
        public void Read()
        {
            Brightness = RegistryMgr.GetValue<BrightnessType>(KeyName, BrightnessReg, DefaultValue.Brightness);
            Sharpness = RegistryMgr.GetValue<SharpnessType>(KeyName, SharpnessReg, DefaultValue.Sharpness);
            // White balance and visibility fall back to per-type defaults; brightness and
            // sharpness use fixed ones.
            WhiteBalance = RegistryMgr.GetValue<Image.WhiteBalanceType>(KeyName, WhiteBalanceReg, WhiteBalanceTypeDefault);
            Visible = RegistryMgr.GetValue<bool>(KeyName, VisibleReg, VisibleDefault);
        }

        /// <summary>
        /// レジストリから書き込み
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<BrightnessType>(KeyName, BrightnessReg, Brightness, DefaultValue.Brightness);
            RegistryMgr.SetValue<SharpnessType>(KeyName, SharpnessReg, Sharpness, DefaultValue.Sharpness); 
            // Write passes the same per-type defaults as Read, so the two agree for a given
            // instrument type.
            RegistryMgr.SetValue<Image.WhiteBalanceType>(KeyName, WhiteBalanceReg, WhiteBalance, WhiteBalanceTypeDefault);
            RegistryMgr.SetValue<bool>(KeyName, VisibleReg, Visible, VisibleDefault);
        }

        /// <summary>
        /// Maps a level to the value for this instrument: Bright1 gives 20 on SSeries, 2 on
        /// SXSeries and 50 on RiSeries. A number outside the enum gives 0 on SSeries and RiSeries
        /// but passes through unchanged on SXSeries.
        /// </summary>
        public int ConvertBrightnessType(BrightnessType brightnessType)
        {
            switch (InstrumentType)
            {
                case VisionManager.Instrument_Type.SSeries:
                    switch (brightnessType)
                    {
                        default:
                        case BrightnessType.Normal:  return 0;
                        case BrightnessType.Bright1: return 20;
                        case BrightnessType.Bright2: return 40;
                        case BrightnessType.Dark1:   return -20;
                        case BrightnessType.Dark2:   return -40;
                    }
                default:
                case VisionManager.Instrument_Type.SXSeries: return (int)brightnessType;
                case VisionManager.Instrument_Type.RiSeries:
                    switch (brightnessType)
                    {
                        default:
                        case BrightnessType.Normal:  return 0;
                        case BrightnessType.Bright1: return 50;
                        case BrightnessType.Bright2: return 100;
                        case BrightnessType.Dark1:   return -50;
                        case BrightnessType.Dark2:   return -100;
                    }
            }
        }

        /// <summary>
        /// SSeries maps Rough, Normal and Thin to 5, 10 and 15, and any other number to 10.
        /// SXSeries and RiSeries use the enum number itself, 0 to 2.
        /// </summary>
        public int ConvertSharpnessType(SharpnessType sharpnessType)
        {
            switch (InstrumentType)
            {
                case VisionManager.Instrument_Type.SSeries:
                    switch (sharpnessType)
                    {
                        default:
                        case SharpnessType.Normal: return 10;
                        case SharpnessType.Rough:  return 5;
                        case SharpnessType.Thin:   return 15;
                    }
                default:
                case VisionManager.Instrument_Type.SXSeries: return (int)sharpnessType;
                case VisionManager.Instrument_Type.RiSeries: return (int)sharpnessType;
            }
        }
    }
}
