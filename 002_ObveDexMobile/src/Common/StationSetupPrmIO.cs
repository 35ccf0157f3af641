/*
 * Holds the station-setup settings (tolerances, horizontal angle limits, save and setup choices,
 * and flags). It moves them between its properties and RegistryMgr, all under the single key
 * Settings\StationSetup. The constructor fills most properties from the nested DefaultValue table.
 * Read then replaces every property with the stored value, passing the matching DefaultValue entry
 * along. Write stores each property back under the same value name. A caller that never calls Read
 * sees constructor values, not stored ones.
 */
using System;
using ObveDex.Mobile;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.Common
{
    public class StationSetupPrmIO
    {
        /// <summary>
        /// Both Read and Write use this key for every value. The Reg* strings below are the stored
        /// value names, so changing one leaves values saved under the old name unread.
        /// </summary>
        private const string keyName = @"Settings\StationSetup";
        private const string RegDimention = "Dimention";
        private const string RegDiffXY = "DiffXY";
        private const string RegDiffZ = "DiffZ";
        private const string RegDiffHD = "DiffHD";
        private const string RegDiffVD = "DiffVD";
        private const string RegResectionSaveInst = "ResectionSaveInst";
        private const string RegKnownLineSaveInst = "KnownLineSaveInst";
        private const string RegHAMin = "HAMin";
        private const string RegHAMax = "HAMax";
        /// <summary>
        /// This stored name differs from the ResectionBSDefaultPoint property it backs. Read and
        /// Write both use this constant, so it must stay as it is for existing values to load.
        /// </summary>
        private const string RegResectionDBDefaultPoint = "ResectionDBDefaultPoint";
        private const string RegCalcHeightInstrument = "CalcHeightInstrument";
        private const string RegStationSetupWay = "StationSetupWay";
        private const string RegKnownLineSetupWay = "KnownLineSetupWay";
        private const string RegCheckInclusion = "CheckInclusion";

        public enum ResectionBSDefaultPointType
        {
            FirstPoint,
            LastPoint,
        }

        public enum Station_SetupWay
        {
            Coordinate,
            /// <summary>
            /// KNOWNPOINT is an alias of Coordinate, and both equal 0. The later members continue
            /// from there: Angle is 1, Distance 2 and StationBS 3.
            /// </summary>
            KNOWNPOINT = Coordinate,
            Angle,
            Distance,
            StationBS,
        }

        /// <summary>
        /// One table serves the constructor, Read and Write. Editing an entry changes the initial
        /// value, the read default and the value handed to SetValue together.
        /// </summary>
        private class DefaultValue
        {
            public static readonly Dimention Dimention = Dimention.Dimention_3D;
            public static readonly Distance DiffXY = 0.01;          // 1cm
            public static readonly Distance DiffZ = 0.01;           // 1cm
            public static readonly Distance DiffHD = 0.01;          // 1cm
            public static readonly Distance DiffVD = 0.01;          // 1cm
            /// <summary>
            /// The resection and known-line save settings both use this entry.
            /// </summary>
            public static readonly RecordType SaveInstCoord = RecordType.Recored;
            /// <summary>
            /// Degrees become radians before conversion to Angle: 30 × π / 180 ≈ 0.5236, and HAMax
            /// gives 150° ≈ 2.6180.
            /// </summary>
            public static readonly Angle HAMin = 30.0 * Math.PI / 180.0;    // 30deg -> Angle
            public static readonly Angle HAMax = 150.0 * Math.PI / 180.0;   // 150deg -> Angle
            public static readonly ResectionBSDefaultPointType ResectionBSDefaultPoint 
                = ResectionBSDefaultPointType.FirstPoint;
            public static readonly bool CalcHeightInstrument = false;
            public static readonly Station_SetupWay StationSetupWay = Station_SetupWay.Coordinate;
            public static readonly Station_SetupWay KnownLineSetupWay = Station_SetupWay.Angle;
            public static readonly bool CheckInclusion = true;
        }

        /// <summary>
        /// Only ten of the fourteen properties are set here. Dimention, CalcHeightInstrument,
        /// StationSetupWay and KnownLineSetupWay keep their type default until Read runs. For
        /// example, KnownLineSetupWay holds Coordinate (0) here, while its DefaultValue entry is
        /// Angle.
        /// </summary>
        public StationSetupPrmIO()
        {
            DiffHD = DefaultValue.DiffHD;
            DiffVD = DefaultValue.DiffVD;
            DiffXY = DefaultValue.DiffXY;
            DiffZ = DefaultValue.DiffZ;
            HAMax = DefaultValue.HAMax;
            HAMin = DefaultValue.HAMin;
            ResectionBSDefaultPoint = DefaultValue.ResectionBSDefaultPoint;
            ResectionSaveInstCoord = DefaultValue.SaveInstCoord;
            KnownLineSaveInstCoord = DefaultValue.SaveInstCoord;
            // This literal true equals DefaultValue.CheckInclusion.
            CheckInclusion = true;
        }

        public Dimention Dimention { get; set; }
        public Distance DiffXY { get; set; }
        public Distance DiffZ { get; set; }
        public Distance DiffHD { get; set; }
        public Distance DiffVD { get; set; }
        public RecordType ResectionSaveInstCoord { get; set; }
        public RecordType KnownLineSaveInstCoord { get; set; }
        public Angle HAMin { get; set; }
        public Angle HAMax { get; set; }
        public ResectionBSDefaultPointType ResectionBSDefaultPoint { get; set; }
        public bool CalcHeightInstrument { get; set; }
        public Station_SetupWay StationSetupWay { get; set; }
        public Station_SetupWay KnownLineSetupWay { get; set; }
        public bool CheckInclusion { get; set; }


        /// <summary>
        /// Replaces all fourteen properties, including anything the constructor or a caller set.
        /// Each GetValue call receives the DefaultValue entry for that setting as its default
        /// argument.
        /// </summary>
        public void Read()
        {
            Dimention = RegistryMgr.GetValue<Dimention>(keyName, RegDimention, DefaultValue.Dimention);
            DiffXY = RegistryMgr.GetValue<Distance>(keyName, RegDiffXY, DefaultValue.DiffXY);
            DiffZ = RegistryMgr.GetValue<Distance>(keyName, RegDiffZ, DefaultValue.DiffZ);
            DiffHD = RegistryMgr.GetValue<Distance>(keyName, RegDiffHD, DefaultValue.DiffHD);
            DiffVD = RegistryMgr.GetValue<Distance>(keyName, RegDiffVD, DefaultValue.DiffVD);
            ResectionSaveInstCoord = RegistryMgr.GetValue<RecordType>(keyName, RegResectionSaveInst, DefaultValue.SaveInstCoord);
            KnownLineSaveInstCoord = RegistryMgr.GetValue<RecordType>(keyName, RegKnownLineSaveInst, DefaultValue.SaveInstCoord);
            HAMin = RegistryMgr.GetValue<Angle>(keyName, RegHAMin, DefaultValue.HAMin);
            HAMax = RegistryMgr.GetValue<Angle>(keyName, RegHAMax, DefaultValue.HAMax);
            // This uses the RegResectionDBDefaultPoint name, the same constant Write uses for this
            // property.
            ResectionBSDefaultPoint = RegistryMgr.GetValue<ResectionBSDefaultPointType>(keyName, RegResectionDBDefaultPoint, DefaultValue.ResectionBSDefaultPoint);
            CalcHeightInstrument = RegistryMgr.GetValue<bool>(keyName, RegCalcHeightInstrument, DefaultValue.CalcHeightInstrument);
            StationSetupWay = RegistryMgr.GetValue<Station_SetupWay>(keyName, RegStationSetupWay, DefaultValue.StationSetupWay);
            KnownLineSetupWay = RegistryMgr.GetValue<Station_SetupWay>(keyName, RegKnownLineSetupWay, DefaultValue.KnownLineSetupWay);
            CheckInclusion = RegistryMgr.GetValue<bool>(keyName, RegCheckInclusion, DefaultValue.CheckInclusion);
        }

        /// <summary>
        /// Writes all fourteen properties under the same key and value names that Read uses. Each
        /// SetValue call also receives the DefaultValue entry that Read would pass.
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<Dimention>(keyName, RegDimention, Dimention, DefaultValue.Dimention);
            RegistryMgr.SetValue<Distance>(keyName, RegDiffXY, DiffXY, DefaultValue.DiffXY);
            RegistryMgr.SetValue<Distance>(keyName, RegDiffZ, DiffZ, DefaultValue.DiffZ);
            RegistryMgr.SetValue<Distance>(keyName, RegDiffHD, DiffHD, DefaultValue.DiffHD);
            RegistryMgr.SetValue<Distance>(keyName, RegDiffVD, DiffVD, DefaultValue.DiffVD);
            RegistryMgr.SetValue<RecordType>(keyName, RegResectionSaveInst, ResectionSaveInstCoord, DefaultValue.SaveInstCoord);
            // The two save settings share one default but are stored under separate value names.
            RegistryMgr.SetValue<RecordType>(keyName, RegKnownLineSaveInst, KnownLineSaveInstCoord, DefaultValue.SaveInstCoord);
            RegistryMgr.SetValue<Angle>(keyName, RegHAMin, HAMin, DefaultValue.HAMin);
            RegistryMgr.SetValue<Angle>(keyName, RegHAMax, HAMax, DefaultValue.HAMax);
            RegistryMgr.SetValue<ResectionBSDefaultPointType>(keyName, RegResectionDBDefaultPoint, ResectionBSDefaultPoint, DefaultValue.ResectionBSDefaultPoint);
            RegistryMgr.SetValue<bool>(keyName, RegCalcHeightInstrument, CalcHeightInstrument, DefaultValue.CalcHeightInstrument);
            RegistryMgr.SetValue<Station_SetupWay>(keyName, RegStationSetupWay, StationSetupWay, DefaultValue.StationSetupWay);
            RegistryMgr.SetValue<Station_SetupWay>(keyName, RegKnownLineSetupWay, KnownLineSetupWay, DefaultValue.KnownLineSetupWay);
            RegistryMgr.SetValue<bool>(keyName, RegCheckInclusion, CheckInclusion, DefaultValue.CheckInclusion);
        }

    }

}
