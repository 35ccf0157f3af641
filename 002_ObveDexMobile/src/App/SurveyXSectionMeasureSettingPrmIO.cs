/*
 * Loads and saves the cross-section record type through RegistryMgr under
 * "Settings\SurveyXSection", with Record as the default. The TS and GNSS settings screens write
 * it, and both cross-section measurement screens read it.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class SurveyXSectionMeasureSettingPrmIO
    {
        private class DefaultValue
        {
            public static readonly TargetSetData.TargetRecordType _RecordType = TargetSetData.TargetRecordType.Record;
        }

        private static string RegKeyName { get { return @"Settings\SurveyXSection"; } }

        private const string RegRecordType = "RecordType";

        public TargetSetData.TargetRecordType RecordType { get; set; }

        /// <summary>
        /// Falls back to the default Record when no stored value is returned.
        /// </summary>
        public void Read()
        {
            this.RecordType = RegistryMgr.GetValue<TargetSetData.TargetRecordType>(RegKeyName, RegRecordType, DefaultValue._RecordType);
        }

        /// <summary>
        /// Passes the same default to RegistryMgr.SetValue along with the current value.
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<TargetSetData.TargetRecordType>(RegKeyName, RegRecordType, this.RecordType, DefaultValue._RecordType);
        }
    }
}
