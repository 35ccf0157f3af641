/*
 * Holds the GNSS measurement settings (antenna, averaging, quality limits, satellite systems,
 * measurement mode and bubble settings) and copies them to and from named values under one
 * registry path through RegistryMgr. A new instance starts with the DefaultValue entries, and Read
 * replaces each persisted property with its stored value, passing the matching DefaultValue entry
 * to every GetValue call. Write stores all nineteen keys. WriteAnttena, WriteLimit and
 * WriteSatellite each store one separate group, and together they cover exactly the keys Write
 * stores; WriteLimitMinSVS stores a single key. Every write method takes the current property
 * values, so properties must be assigned before the write call.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Instances keep no state of their own besides the auto-properties, so two instances only
    /// share settings through the registry values. SatelliteGPSL1L2 is computed and has no registry
    /// key.
    /// </summary>
    public class MeasureSettingGNSSPrmIO
    {
        #region レジストリKEY

        /// <summary>
        /// The string values, not the constant names, are the names under which values are stored.
        /// Changing a string leaves earlier saved data under the old name, which Read no longer
        /// looks at.
        /// </summary>
        private const string RegAntennaID              = "AntennaID";
        private const string RegAverageCount           = "AverageCount";
        private const string RegAntennaHeight          = "AntennaHeight";
        private const string RegAntennaTotalHeight     = "AntennaTotalHeight";
        private const string RegRecordType             = "RecordType";
        /// <summary>
        /// The constant name says vertical mask, but the stored name is LimitElevationMask; both
        /// belong to the LimitVerticalMask property.
        /// </summary>
        private const string RegLimitVerticalMask      = "LimitElevationMask";
        private const string RegLimitMinSVS            = "LimitMinSVS";
        private const string RegLimitPDOP              = "LimitPDOP";
        private const string RegLimitHorizontalPrecision = "LimitHorizontalPrecision";
        private const string RegLimitVerticalPrecision   = "LimitVerticalPrecision";
        private const string RegLimitDelayCorr         = "LimitDelayCorr";
        private const string RegSatelliteGPSL5         = "SatelliteGPSL5";
        private const string RegSatelliteGLONASS       = "SatelliteGLONASS";
        private const string RegSatelliteQZSS          = "SatelliteQZSS";
        private const string RegSatelliteGALILEO       = "SatelliteGALILEO";
        private const string RegSatelliteBeiDou        = "SatelliteBeiDou";
        private const string RegMeasureMode            = "MeasureMode";
        private const string RegBubbleLimit            = "BubbleLimit";
        /// <summary>
        /// The stored name is spelled BubbleSence, matching the property name rather than this
        /// constant. It backs the BubbleSence property of type Bubble.
        /// </summary>
        private const string RegBubbleSense            = "BubbleSence";

        #endregion レジストリKEY

        #region プロパティ

        /// <summary>
        /// Fills every settable property from DefaultValue without touching the registry, so an
        /// instance reflects stored settings only after Read has been called.
        /// </summary>
        public MeasureSettingGNSSPrmIO()
        {
            this.AntennaID                 = DefaultValue.AntennaID;
            this.AverageCount              = DefaultValue.AverageCount;
            this.AntennaHeight             = DefaultValue.AntennaHeight;
            // DefaultValue has no separate total-height entry, so the total height starts equal to
            // DefaultValue.AntennaHeight (0.0). Read uses the same value when it loads this
            // property.
            this.AntennaTotalHeight        = DefaultValue.AntennaHeight; 
            this.RecordType                = DefaultValue.RecordType;
            this.LimitVerticalMask         = DefaultValue.LimitVerticalMask;
            this.LimitMinSVS               = DefaultValue.LimitMinSVS;
            this.LimitPDOP                 = DefaultValue.LimitPDOP;
            this.LimitHorizontalPrecision  = DefaultValue.LimitHorizontalPrecision;
            this.LimitVerticalPrecision    = DefaultValue.LimitVerticalPrecision;
            this.LimitDelayCorr            = DefaultValue.LimitDelayCorr;
            this.SatelliteGPSL5            = DefaultValue.SatelliteGPSL5;
            this.SatelliteGLONASS          = DefaultValue.SatelliteGLONASS;
            this.SatelliteQZSS             = DefaultValue.SatelliteQZSS;
            this.SatelliteGALILEO          = DefaultValue.SatelliteGALILEO;
            this.SatelliteBeiDou           = DefaultValue.SatelliteBeiDou;
            this.Measure                   = DefaultValue.Measure;
            this.BubbleLimit               = DefaultValue.BubbleLimit;
            this.BubbleSence               = DefaultValue.BubbleSense;
        }

        // アンテナ
        public AntennaVM.Antenna_ID AntennaID { get; set; }
        // 平均値取得数
        public int AverageCount { get; set; }
        // GNSSアンテナ高さ
        public ObveDex.Mobile.Common.Distance AntennaHeight { get; set; }
        // GNSSアンテナ高さ合計
        public ObveDex.Mobile.Common.Distance AntennaTotalHeight { get; set; } 
        // データ記録方式
        public TargetSetData.TargetRecordType RecordType { get; set; }
        // 仰角マスク角
        public int LimitVerticalMask { get; set; }
        // 最小衛星数
        public int LimitMinSVS { get; set; }
        // 最大PDOP
        public int LimitPDOP { get; set; }
        // 最大水平精度
        public int LimitHorizontalPrecision { get; set; }
        // 最大高さ精度
        public int LimitVerticalPrecision { get; set; }
        // 最大DelayCorr
        public int LimitDelayCorr { get; set; }
        // 使用衛星 GPS-L1L2
        // 固定でTrue
        public bool SatelliteGPSL1L2 { get { return true; } }
        // 使用衛星 GPS-L5
        public bool SatelliteGPSL5 { get; set; }
        // 使用衛星 GLONASS
        public bool SatelliteGLONASS { get; set; }
        // 使用衛星 QZSS
        public bool SatelliteQZSS { get; set; }
        // 使用衛星 GALILEO
        public bool SatelliteGALILEO { get; set; }
        // 使用衛星 BeiDou
        public bool SatelliteBeiDou { get; set; }
        // 測定モード
        public MeasureMode Measure { get; set; }
        // 気泡感度
        public int BubbleLimit { get; set; }
        // 気泡保持時間
        public Bubble BubbleSence { get; set; }

        // 測定モード
        public enum MeasureMode
        {
            // 通常測定
            Normal,
            // ポール
            Bubble,
            // インテリジェントポール
            IMU,
        }
        // 気泡保持時間
        public enum Bubble 
        {
            /// <summary>
            /// The members take the implicit values 0 to 4 in declaration order, so the default
            /// Sense40min is 2. Inserting or reordering members changes those values.
            /// </summary>
            Sense8min      ,
            Sense20min     ,
            Sense40min     ,
            Sense60min     ,
            Sense80min     ,
        }
        #endregion プロパティ

        #region 読み書き

        /// <summary>
        /// Overwrites each settable property from the path in RegKeyName, with one GetValue call
        /// per key and the matching DefaultValue entry passed as the third argument.
        /// SatelliteGPSL1L2 is not read because it has no setter and no key.
        /// </summary>
        public void Read()
        {
            this.AntennaID                = RegistryMgr.GetValue<AntennaVM.Antenna_ID >(RegKeyName, RegAntennaID                , DefaultValue.AntennaID               );
            this.AverageCount             = RegistryMgr.GetValue<int                  >(RegKeyName, RegAverageCount             , DefaultValue.AverageCount            );
            this.AntennaHeight            = RegistryMgr.GetValue<ObveDex.Mobile.Common.Distance >(RegKeyName, RegAntennaHeight           , DefaultValue.AntennaHeight           );
            // AntennaTotalHeight has its own stored key but reuses DefaultValue.AntennaHeight,
            // because DefaultValue has no total-height entry.
            this.AntennaTotalHeight       = RegistryMgr.GetValue<ObveDex.Mobile.Common.Distance >(RegKeyName, RegAntennaTotalHeight      , DefaultValue.AntennaHeight           );
            this.RecordType               = RegistryMgr.GetValue<TargetSetData.TargetRecordType>(RegKeyName, RegRecordType                , DefaultValue.RecordType              );
            this.LimitVerticalMask        = RegistryMgr.GetValue<int                  >(RegKeyName, RegLimitVerticalMask        , DefaultValue.LimitVerticalMask       );
            this.LimitMinSVS              = RegistryMgr.GetValue<int                  >(RegKeyName, RegLimitMinSVS              , DefaultValue.LimitMinSVS             );
            this.LimitPDOP                = RegistryMgr.GetValue<int                  >(RegKeyName, RegLimitPDOP                , DefaultValue.LimitPDOP               );
            this.LimitHorizontalPrecision = RegistryMgr.GetValue<int                  >(RegKeyName, RegLimitHorizontalPrecision , DefaultValue.LimitHorizontalPrecision);
            this.LimitVerticalPrecision   = RegistryMgr.GetValue<int                  >(RegKeyName, RegLimitVerticalPrecision   , DefaultValue.LimitVerticalPrecision  );
            this.LimitDelayCorr           = RegistryMgr.GetValue<int                  >(RegKeyName, RegLimitDelayCorr           , DefaultValue.LimitDelayCorr);
            this.SatelliteGPSL5           = RegistryMgr.GetValue<bool                 >(RegKeyName, RegSatelliteGPSL5           , DefaultValue.SatelliteGPSL5          );
            this.SatelliteGLONASS         = RegistryMgr.GetValue<bool                 >(RegKeyName, RegSatelliteGLONASS         , DefaultValue.SatelliteGLONASS        );
            this.SatelliteQZSS            = RegistryMgr.GetValue<bool                 >(RegKeyName, RegSatelliteQZSS            , DefaultValue.SatelliteQZSS           );
            this.SatelliteGALILEO         = RegistryMgr.GetValue<bool                 >(RegKeyName, RegSatelliteGALILEO         , DefaultValue.SatelliteGALILEO        );
            this.SatelliteBeiDou          = RegistryMgr.GetValue<bool                 >(RegKeyName, RegSatelliteBeiDou          , DefaultValue.SatelliteBeiDou         );
            // The enum types here are the nested MeasureMode and Bubble, so any change to their
            // member lists affects how these keys are read.
            this.Measure                  = RegistryMgr.GetValue<MeasureMode          >(RegKeyName, RegMeasureMode              , DefaultValue.Measure                 );
            this.BubbleLimit              = RegistryMgr.GetValue<int                  >(RegKeyName, RegBubbleLimit              , DefaultValue.BubbleLimit             );
            this.BubbleSence              = RegistryMgr.GetValue<Bubble               >(RegKeyName, RegBubbleSense              , DefaultValue.BubbleSense             );
        }

        /// <summary>
        /// Stores all nineteen keys, in the same order as Read. It takes the current property
        /// values, so assign the properties before calling it.
        /// </summary>
        public void Write()
        {
            // AntennaID and the two height values use the SetValue form without a DefaultValue
            // argument. Every other key, here and in the group write methods, uses the
            // four-argument form.
            RegistryMgr.SetValue<AntennaVM.Antenna_ID      >(RegKeyName, RegAntennaID                , this.AntennaID);

            // From here on, each call passes the same DefaultValue entry that Read supplies for
            // that key.
            RegistryMgr.SetValue<int                       >(RegKeyName, RegAverageCount             , this.AverageCount            , DefaultValue.AverageCount            );
            RegistryMgr.SetValue<ObveDex.Mobile.Common.Distance      >(RegKeyName, RegAntennaHeight            , this.AntennaHeight                                 );
            RegistryMgr.SetValue<ObveDex.Mobile.Common.Distance      >(RegKeyName, RegAntennaTotalHeight       , this.AntennaTotalHeight                            );
            RegistryMgr.SetValue<TargetSetData.TargetRecordType      >(RegKeyName, RegRecordType                , this.RecordType              , DefaultValue.RecordType              );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitVerticalMask        , this.LimitVerticalMask       , DefaultValue.LimitVerticalMask       );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitMinSVS              , this.LimitMinSVS             , DefaultValue.LimitMinSVS             );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitPDOP                , this.LimitPDOP               , DefaultValue.LimitPDOP               );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitHorizontalPrecision , this.LimitHorizontalPrecision, DefaultValue.LimitHorizontalPrecision);
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitVerticalPrecision   , this.LimitVerticalPrecision  , DefaultValue.LimitVerticalPrecision  );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitDelayCorr           , this.LimitDelayCorr          , DefaultValue.LimitDelayCorr);
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteGPSL5           , this.SatelliteGPSL5          , DefaultValue.SatelliteGPSL5          );
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteGLONASS         , this.SatelliteGLONASS        , DefaultValue.SatelliteGLONASS        );
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteQZSS            , this.SatelliteQZSS           , DefaultValue.SatelliteQZSS           );
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteGALILEO         , this.SatelliteGALILEO        , DefaultValue.SatelliteGALILEO        );
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteBeiDou          , this.SatelliteBeiDou         , DefaultValue.SatelliteBeiDou         );
            RegistryMgr.SetValue<MeasureMode               >(RegKeyName, RegMeasureMode              , this.Measure                 , DefaultValue.Measure                 );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegBubbleLimit              , this.BubbleLimit             , DefaultValue.BubbleLimit             );
            RegistryMgr.SetValue<Bubble                    >(RegKeyName, RegBubbleSense              , this.BubbleSence             , DefaultValue.BubbleSense             );
        }
        /// <summary>
        /// Stores the antenna group: antenna ID, average count, both heights, record type,
        /// measurement mode and the two bubble settings. Limit and satellite keys in the registry
        /// are left unchanged.
        /// </summary>
        public void WriteAnttena()
        {
            RegistryMgr.SetValue<AntennaVM.Antenna_ID      >(RegKeyName, RegAntennaID                , this.AntennaID);

            RegistryMgr.SetValue<int                       >(RegKeyName, RegAverageCount             , this.AverageCount            , DefaultValue.AverageCount            );
            RegistryMgr.SetValue<ObveDex.Mobile.Common.Distance      >(RegKeyName, RegAntennaHeight            , this.AntennaHeight                                 );
            RegistryMgr.SetValue<ObveDex.Mobile.Common.Distance      >(RegKeyName, RegAntennaTotalHeight       , this.AntennaTotalHeight                            );
            RegistryMgr.SetValue<TargetSetData.TargetRecordType      >(RegKeyName, RegRecordType                , this.RecordType              , DefaultValue.RecordType              );
            RegistryMgr.SetValue<MeasureMode               >(RegKeyName, RegMeasureMode              , this.Measure                 , DefaultValue.Measure                 );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegBubbleLimit              , this.BubbleLimit             , DefaultValue.BubbleLimit             );
            RegistryMgr.SetValue<Bubble                    >(RegKeyName, RegBubbleSense              , this.BubbleSence             , DefaultValue.BubbleSense             );
        }
        /// <summary>
        /// Stores only the six quality limits. Together with WriteAnttena and WriteSatellite it
        /// covers the same nineteen keys as Write, so calling all three stores the same content as
        /// one Write call.
        /// </summary>
        public void WriteLimit()
        {

            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitVerticalMask        , this.LimitVerticalMask       , DefaultValue.LimitVerticalMask       );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitMinSVS              , this.LimitMinSVS             , DefaultValue.LimitMinSVS             );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitPDOP                , this.LimitPDOP               , DefaultValue.LimitPDOP               );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitHorizontalPrecision , this.LimitHorizontalPrecision, DefaultValue.LimitHorizontalPrecision);
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitVerticalPrecision   , this.LimitVerticalPrecision  , DefaultValue.LimitVerticalPrecision  );
            RegistryMgr.SetValue<int                       >(RegKeyName, RegLimitDelayCorr           , this.LimitDelayCorr          , DefaultValue.LimitDelayCorr          );
        }
        /// <summary>
        /// Stores the five selectable satellite flags. GPS L1/L2 is not among them because
        /// SatelliteGPSL1L2 always returns true and is never stored.
        /// </summary>
        public void WriteSatellite()
        {
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteGPSL5           , this.SatelliteGPSL5          , DefaultValue.SatelliteGPSL5          );
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteGLONASS         , this.SatelliteGLONASS        , DefaultValue.SatelliteGLONASS        );
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteQZSS            , this.SatelliteQZSS           , DefaultValue.SatelliteQZSS           );
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteGALILEO         , this.SatelliteGALILEO        , DefaultValue.SatelliteGALILEO        );
            RegistryMgr.SetValue<bool                      >(RegKeyName, RegSatelliteBeiDou          , this.SatelliteBeiDou         , DefaultValue.SatelliteBeiDou         );
        }

        /// <summary>
        /// Stores only the minimum satellite count, using the same key and DefaultValue argument as
        /// WriteLimit, so the other limits keep their stored values.
        /// </summary>
        public void WriteLimitMinSVS()
        {
            RegistryMgr.SetValue<int>(RegKeyName, RegLimitMinSVS, this.LimitMinSVS, DefaultValue.LimitMinSVS);
        }
        #endregion 読み書き

        #region プロパティ
        /// <summary>
        /// Every read and write goes through this one relative path, so all instances of the class
        /// share the same stored settings. The escaped backslash makes GNSSMeasureSettingsNew a
        /// subkey under Settings.
        /// </summary>
        private static string RegKeyName { get { return "Settings\\GNSSMeasureSettingsNew"; } }
        #endregion


        #region デフォルト値

        /// <summary>
        /// This nested class has no access modifier, so it is private to MeasureSettingGNSSPrmIO.
        /// The constructor, Read and the write methods all draw on these static readonly values, so
        /// a change here shifts both the initial state and the value passed when a key is read or
        /// written.
        /// </summary>
        class DefaultValue
        {
            /// <summary>
            /// This is the antenna a fresh instance uses, and the value Read supplies for the
            /// AntennaID key; Write stores AntennaID without it.
            /// </summary>
            public static readonly AntennaVM.Antenna_ID      AntennaID                 = AntennaVM.Antenna_ID.SP80;
            public static readonly int                       AverageCount              = 10;
            /// <summary>
            /// Assigning 0.0 relies on an implicit conversion from double to Distance. The same
            /// value also seeds AntennaTotalHeight in the constructor and in Read.
            /// </summary>
            public static readonly ObveDex.Mobile.Common.Distance                      AntennaHeight             = 0.0;
            public static readonly TargetSetData.TargetRecordType      RecordType                = TargetSetData.TargetRecordType.Record;
            /// <summary>
            /// These six limit defaults are exactly the values WriteLimit passes, so they stay in
            /// step with Read for every limit key.
            /// </summary>
            public static readonly int                       LimitVerticalMask         = 15;
            public static readonly int                       LimitMinSVS               = 6;
            public static readonly int                       LimitPDOP                 = 7;
            public static readonly int                       LimitHorizontalPrecision  = 20;
            public static readonly int                       LimitVerticalPrecision    = 40;
            public static readonly int                       LimitDelayCorr            = 0;
            public static readonly bool                      SatelliteGPSL5            = false;
            /// <summary>
            /// Of the five selectable systems, only GLONASS and QZSS are on by default. Together
            /// with the fixed SatelliteGPSL1L2, a fresh instance therefore uses GPS L1/L2, GLONASS
            /// and QZSS.
            /// </summary>
            public static readonly bool                      SatelliteGLONASS          = true;
            public static readonly bool                      SatelliteQZSS             = true;
            public static readonly bool                      SatelliteGALILEO          = false;
            public static readonly bool                      SatelliteBeiDou           = false;
            /// <summary>
            /// Normal is the first MeasureMode member, so its implicit value is 0.
            /// </summary>
            public static readonly MeasureMode               Measure                   = MeasureMode.Normal;
            public static readonly int                       BubbleLimit               = 10;
            /// <summary>
            /// Sense40min is the third Bubble member, value 2, and it is the middle one of the five
            /// hold times.
            /// </summary>
            public static readonly Bubble                    BubbleSense               = Bubble.Sense40min;
        }
        #endregion デフォルト値
    }
}
