/*
 * Holds survey correction settings (curvature and refraction, projection, scale factor,
 * meteorological, index difference, tilt, temperature, pressure, PPM) and moves them to and from
 * the Settings\Correction key through RegistryMgr and RegistryDistance. The constructor fills
 * every property from the nested DefaultValue table, Read replaces each one with its stored value,
 * passing that same default as the fallback, and Write stores them back. Read also range-checks
 * the scale factor and derives CorrectionScale from it, so CorrectionScale itself is never read
 * from or written to storage.
 */
using ObveDex.Mobile.Common;
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Parameters related to correction.
    /// </summary>
    public class CorrectionPrmIO
    {
        /// <summary>
        /// Default values.
        /// </summary>
        private class DefaultValue
        {
            /// <summary>
            /// Defaults used by the constructor and as fallbacks in Read; Write passes the same
            /// values to RegistryMgr.SetValue alongside each setting.
            /// </summary>
            public static readonly bool CorrectionCurvatureRefraction = true;	// Correction of curvature refraction
            /// <summary>
            /// A double literal is assigned to a Distance here, and likewise to Temperature and
            /// Pressure below, so these types convert implicitly from double.
            /// </summary>
            public static readonly Distance CurvatureRefractionParameter = 0.133;	// Curvature refraction correction coefficient
            public static readonly bool CorrectionProjection = false;	// Projection transformation correction
            public static readonly bool CorrectionScale = true;	// Scale factor correction
            public static readonly Distance ScaleFactor = 1.0;	// Scale factor
            public static readonly bool CorrectionMeteorological = true;	// Meteorological correction to distance/height
            public static readonly bool CorrectionAxis = true;	// Index difference correction
            public static readonly Temperature Temperature = 20.0; /// Temperature
            public static readonly Pressure Pressure = 1013.0;	// Pressure
            /// <summary>
            /// 従来は常に傾き補正2を使っていた。
            /// 従来と同じ動作を期待してデフォルト値はTwo
            /// </summary>
            public static readonly TypeTiltCorrection CorrectionTilt = TypeTiltCorrection.Two;	// Tilt correction
            /// <summary>
            /// Read falls back to a literal 0.0 for PPM instead of this field, but the value is the
            /// same.
            /// </summary>
            public static readonly double PPM = 0.0;	/// PPM
            public static readonly bool IsCalcCorrectionScale = false;	// Is calculate and correction scale

        }

        /// <summary>
        /// Every setting lives under this one key; the *Sec and *Reg constants are the value names
        /// inside it.
        /// </summary>
        private const string keyName = @"Settings\Correction";
        private const string CorrectionCurvatureRefractionSec = "CorrectionCurvatureRefraction";
        private const string CorrectionProjectionSec = "CorrectionProjection";
        private const string CurvatureRefractionParameterSec = "CurvatureRefractionParameter";
        private const string CorrectionMeteorologicalSec = "CorrectionMeteorological";
        private const string CorrectionAxisSec = "CorrectionAxis";
        private const string CorrectionTiltSec = "CorrectionTilt";
        private const string ScaleFactorSec = "ScaleFactor";
        private const string TemperatureSec = "Temperature";
        private const string PressureSec = "Pressure";
        private const string IsCalcCorrectionScaleReg = "IsCalcCorrectionScale";
        private const string PPMSec = "PPM";

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CorrectionPrmIO()
        {
            // Values set here hold until Read is called, so an instance used without Read carries
            // the defaults.
            this.CorrectionCurvatureRefraction = DefaultValue.CorrectionCurvatureRefraction;
            this.CurvatureRefractionParameter = DefaultValue.CurvatureRefractionParameter;
            this.CorrectionProjection = DefaultValue.CorrectionProjection;
            this.CorrectionScale = DefaultValue.CorrectionScale;
            // DefaultValue.ScaleFactor is a Distance while the property is a double, so this
            // assignment relies on a conversion from Distance to double.
            this.ScaleFactor = DefaultValue.ScaleFactor;

            this.CorrectionTilt = DefaultValue.CorrectionTilt;
            this.CorrectionMeteorological = DefaultValue.CorrectionMeteorological;
            this.CorrectionAxis = DefaultValue.CorrectionAxis;

            this.Temperature = DefaultValue.Temperature;
            this.Pressure = DefaultValue.Pressure;
            this.PPM = DefaultValue.PPM;

            this.IsCalcCorrectionScale = DefaultValue.IsCalcCorrectionScale;
        }

        #endregion

        #region declare of enum

        /// <summary>
        /// Tilt Correction
        /// </summary>
        public enum TypeTiltCorrection : int
        {
            /// <summary>
            /// None and Off share the value 0, so a stored 0 reads back as either name; One is 1
            /// and Two is 2.
            /// </summary>
            None,	// なし
            Off = None,
            One,	// 1種類(インデックス予測)
            Two,	// 2種類(個人設定軸選択)	
        };
        #endregion

        #region public member variable

        /// <summary>
        /// Correction of curvature refraction.
        /// </summary>
        public bool CorrectionCurvatureRefraction { get; set; }
        /// <summary>
        /// Curvature refraction correction coefficient.
        /// </summary>
        public Distance CurvatureRefractionParameter { get; set; }
        /// <summary>
        /// Projection transformation correction.
        /// </summary>
        public bool CorrectionProjection { get; set; }
        /// <summary>
        /// Scale factor correction.
        /// </summary>
        public bool CorrectionScale { get; set; }
        /// <summary>
        /// Scale factor.
        /// </summary>
        public double ScaleFactor { get; set; }
        /// <summary>
        /// Tilt correction.
        /// </summary>
        public TypeTiltCorrection CorrectionTilt { get; set; }
        /// <summary>
        /// Meteorological correction to distance/height.
        /// </summary>
        public bool CorrectionMeteorological { get; set; }
        /// <summary>
        /// Index difference correction.
        /// </summary>
        public bool CorrectionAxis { get; set; }

        /// <summary>
        /// Temperature.
        /// </summary>
        public Temperature Temperature { get; set; }
        /// <summary>
        /// Pressure
        /// </summary>
        public Pressure Pressure { get; set; }
        /// <summary>
        /// PPM
        /// </summary>
        public double PPM { get; set; }

        /// <summary>
        /// Is calculate and correction scale
        /// </summary>
        public bool IsCalcCorrectionScale { get; set; }


        #endregion

        #region public member function _IO

        /// <summary>
        /// Reads from the storage area.
        /// </summary>
        public void Read()
        {
            // Each call passes the matching DefaultValue entry as its fallback, the same value the
            // constructor used.
            this.CorrectionCurvatureRefraction = RegistryMgr.GetValue<bool>(keyName, CorrectionCurvatureRefractionSec, DefaultValue.CorrectionCurvatureRefraction);
            // The coefficient is read through RegistryDistance in meters, as are ScaleFactor and
            // PPM below.
            this.CurvatureRefractionParameter = RegistryDistance.GetValue(keyName, CurvatureRefractionParameterSec, DefaultValue.CurvatureRefractionParameter, DistanceUnit.Meter);
            this.CorrectionProjection = RegistryMgr.GetValue<bool>(keyName, CorrectionProjectionSec, DefaultValue.CorrectionProjection);
            this.CorrectionMeteorological = RegistryMgr.GetValue<bool>(keyName, CorrectionMeteorologicalSec, DefaultValue.CorrectionMeteorological);
            this.CorrectionTilt = RegistryMgr.GetValue<TypeTiltCorrection>(keyName, CorrectionTiltSec, DefaultValue.CorrectionTilt);
            this.CorrectionAxis = RegistryMgr.GetValue<bool>(keyName, CorrectionAxisSec, DefaultValue.CorrectionAxis);
            // ScaleFactor takes a literal 1.0 default and an extra 0.000001 argument, the same
            // argument Write passes for it, so both sides handle this value alike.
            this.ScaleFactor = RegistryDistance.GetValue(keyName, ScaleFactorSec, 1.0, 0.000001, DistanceUnit.Meter);
            // Only 0.9996 through 1.0004 inclusive is accepted; for example, a stored 1.0005 or
            // 0.0 is replaced by 1.0.
            if (!(0.9996 <= this.ScaleFactor && this.ScaleFactor <= 1.0004))
            {
                // Invalid value
                this.ScaleFactor = 1.0;
            }
            // CorrectionScale is derived rather than stored: 1.0 turns it off and any other
            // accepted factor, such as 0.9998, turns it on. This must come after the range check
            // so that a reset factor also clears the flag.
            this.CorrectionScale = (this.ScaleFactor != 1.0);
            this.Temperature = RegistryMgr.GetValue<Temperature>(keyName, TemperatureSec, DefaultValue.Temperature);
            this.Pressure = RegistryMgr.GetValue<Pressure>(keyName, PressureSec, DefaultValue.Pressure);
            // PPM falls back to a literal 0.0, which matches DefaultValue.PPM.
            this.PPM = RegistryDistance.GetValue(keyName, PPMSec, 0.0, DistanceUnit.Meter);
            this.IsCalcCorrectionScale = RegistryMgr.GetValue<bool>(keyName, IsCalcCorrectionScaleReg, DefaultValue.IsCalcCorrectionScale);
        }

        /// <summary>
        /// Writes to the storage area.
        /// </summary>
        public void Write()
        {
            // Every property except CorrectionScale is stored, since Read rebuilds that flag from
            // ScaleFactor; the RegistryMgr calls also receive each value's default.
            RegistryMgr.SetValue(keyName, CorrectionCurvatureRefractionSec, this.CorrectionCurvatureRefraction, DefaultValue.CorrectionCurvatureRefraction);
            RegistryDistance.SetValue(keyName, CurvatureRefractionParameterSec, this.CurvatureRefractionParameter, DistanceUnit.Meter);
            RegistryMgr.SetValue(keyName, CorrectionProjectionSec, this.CorrectionProjection, DefaultValue.CorrectionProjection);
            RegistryMgr.SetValue(keyName, CorrectionMeteorologicalSec, this.CorrectionMeteorological, DefaultValue.CorrectionMeteorological);
            RegistryMgr.SetValue(keyName, CorrectionTiltSec, this.CorrectionTilt, DefaultValue.CorrectionTilt);
            // ScaleFactor is written without a range check; a value outside 0.9996–1.0004 is saved
            // as given and only reset to 1.0 on the next Read.
            RegistryDistance.SetValue(keyName, ScaleFactorSec, this.ScaleFactor, 0.000001, DistanceUnit.Meter);
            RegistryMgr.SetValue(keyName, CorrectionAxisSec, this.CorrectionAxis, DefaultValue.CorrectionAxis);
            RegistryMgr.SetValue(keyName, TemperatureSec, this.Temperature, DefaultValue.Temperature);
            RegistryMgr.SetValue(keyName, PressureSec, this.Pressure, DefaultValue.Pressure);
            RegistryDistance.SetValue(keyName, PPMSec, this.PPM, DistanceUnit.Meter);
            RegistryMgr.SetValue(keyName, IsCalcCorrectionScaleReg, this.IsCalcCorrectionScale, DefaultValue.IsCalcCorrectionScale);
        }

        #endregion
    };

}
