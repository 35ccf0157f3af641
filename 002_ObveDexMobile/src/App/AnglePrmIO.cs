using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Interaction logic for the AnglePrmIO class which provides functionality 
    /// for angle settings
    /// </summary>
    public class AnglePrmIO
    {
        #region *** Constant ***
        // レジストリキー
        private const string keyName = "Settings\\Angle";

        // Register key
        private const string H0DirectionSec = "H0Direction";
        /// <summary>
        /// These value names are the stored registry names; renaming one makes Read fall back to
        /// the default for data already saved.
        /// </summary>
        private const string V0DirectionSec = "V0Direction";
        private const string AZ0DirectionSec = "AZ0Direction";
        private const string DegFormatSec = "DegFormat";
        #endregion

        #region *** Constructor ***
        /// <summary>
        /// AnglePrmIO constructor
        /// </summary>
        public AnglePrmIO()
        {
            // Starts from the defaults so an object that is never read still holds valid values.
            H0Direction = DefaultValue.H0Direction;
            V0Direction = DefaultValue.V0Direction;
            DegFormat = DefaultValue.DegFormat;
        }
        #endregion

        #region *** Public Methods ***

        /// <summary>
        /// Horizontal Angle 0° Direction Property
        /// </summary>
        public AngleH0Direction H0Direction { get; set; }

        /// <summary>
        /// Vertical Angle 0° Direction Property
        /// </summary>
        public AngleV0Direction V0Direction { get; set; }

        /// <summary>
        /// format type of degree
        /// </summary>
        public DegFormatType DegFormat { get; set; }

        /// <summary>
        /// Read AnglePrm
        /// </summary>
        public void Read()
        {
            // Each value falls back to its default when it is absent from the registry.
            H0Direction = RegistryMgr.GetValue<AngleH0Direction>(keyName, H0DirectionSec, DefaultValue.H0Direction);
            V0Direction = RegistryMgr.GetValue<AngleV0Direction>(keyName, V0DirectionSec, DefaultValue.V0Direction);
            DegFormat = RegistryMgr.GetValue<DegFormatType>(keyName, DegFormatSec, DefaultValue.DegFormat);
        }

        /// <summary>
        /// Write AnglePrmIO
        /// </summary>
        public void Write()
        {
            // The default is passed along with each value, as every Write in these classes does.
            RegistryMgr.SetValue(keyName, H0DirectionSec, this.H0Direction, DefaultValue.H0Direction);
            RegistryMgr.SetValue(keyName, V0DirectionSec, this.V0Direction, DefaultValue.V0Direction);
            RegistryMgr.SetValue(keyName, DegFormatSec, this.DegFormat, DefaultValue.DegFormat);
        }
        #endregion

        #region *** Public Type ***
        /// <summary>
        /// format type of degree
        /// </summary>
        public enum DegFormatType
        {
            /// <summary>
            /// DMS
            /// </summary>
            DMS = 0,
            /// <summary>
            /// Hyphen
            /// </summary>
            Hyphen
        }
        #endregion

        #region *** Class DefaultValue ***
        /// <summary>
        /// The fields have no initializers, so each one holds its enum's zero value, which for
        /// DegFormatType is DMS.
        /// </summary>
        private class DefaultValue
        {
            public static readonly AngleH0Direction H0Direction;
            public static readonly AngleV0Direction V0Direction;
            public static readonly AnglePrmIO.DegFormatType DegFormat;
        }
        #endregion
    }
}
