/*
 * Stores the last instrument-setup choices for width-stake cross-section measurement: the
 * instrument position and the backsight point, both under one registry key through RegistryMgr. A
 * new instance holds the defaults. Read replaces them with stored values and falls back to the
 * same defaults when a value is absent. Write stores the values back and passes each one's default
 * along with it.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅観測の器械設置の前回設定値の入出力クラスです。置局位置と後視点を保持します。
    /// </summary>
    public class SurveyXSectionWidthStationBSPrmIO
    {
        // レジストリキー
        private const string keyName = @"Settings\SurveyXSectionWidthStationBS";
        private const string RegInstrumentPosition = "InstrumentPosition";
        private const string RegXSectionBSPoint = "XSectionBSPoint";

        /// <summary>
        /// Starts from the defaults, so an instance that is used without calling Read still holds
        /// valid choices.
        /// </summary>
        public SurveyXSectionWidthStationBSPrmIO()
        {
            InstrumentPosition = DefaultValue.InstrumentPosition;
            XSectionBSPoint = DefaultValue.XSectionBSPoint;
        }

        /// <summary>
        /// 置局位置
        /// </summary>
        public InstrumentPosition InstrumentPosition { get; set; }

        /// <summary>
        /// 後視点
        /// </summary>
        public XSectionBSPoint XSectionBSPoint { get; set; }

        public void Read()
        {
            InstrumentPosition = RegistryMgr.GetValue<InstrumentPosition>(keyName, RegInstrumentPosition, DefaultValue.InstrumentPosition);
            XSectionBSPoint = RegistryMgr.GetValue<XSectionBSPoint>(keyName, RegXSectionBSPoint, DefaultValue.XSectionBSPoint);
        }

        public void Write()
        {
            RegistryMgr.SetValue(keyName, RegInstrumentPosition, InstrumentPosition, DefaultValue.InstrumentPosition);
            RegistryMgr.SetValue(keyName, RegXSectionBSPoint, XSectionBSPoint, DefaultValue.XSectionBSPoint);
        }

        /// <summary>
        /// The constructor, Read and Write all use these values, so the fallback on read and the
        /// default passed on write always agree.
        /// </summary>
        private static class DefaultValue
        {
            public static readonly InstrumentPosition InstrumentPosition = InstrumentPosition.XSection;
            public static readonly XSectionBSPoint XSectionBSPoint = XSectionBSPoint.Center;
        }
    }
}
