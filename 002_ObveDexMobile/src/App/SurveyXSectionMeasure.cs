/*
 * Two measurement views for user cross-sections, one for a total station and one for GNSS, that
 * reuse the road reference measurement views unchanged except for the title.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class UserXSectionMeasureTSView : SurveyRoadRefMeasureTSView
    {
        /// <summary>
        /// All arguments go straight to the base view, and only ViewTitle is replaced after base
        /// construction.
        /// </summary>
        public UserXSectionMeasureTSView(DataCenter dataCenter,
                                            Communications.TSControl tsControl,
                                            TargetSetData targetSet,
                                            StakeoutRoadPointLogic data)
            : base(dataCenter, tsControl, targetSet, data)
        {
            ViewTitle = Properties.Resources.UserXSectionMeasureTitle;
        }
    }

    public class UserXSectionMeasureGNSSView : SurveyRoadRefMeasureGNSSView
    {
        /// <summary>
        /// 測量画面View(直線)
        /// </summary>
        /// <param name="dataCenter">測量コントロールデータクラス</param>
        /// <param name="gnssControl">GNSS通信クラス</param>
        /// <param name="data">ポインタ位置</param>
        public UserXSectionMeasureGNSSView(DataCenter dataCenter,
                                          Communications.GNSSControl gnssControl,
                                          StakeoutRoadPointLogic data)
            : base(dataCenter, gnssControl, data)
        {
            // Unlike the total-station view, no target set is passed, but the title is the same.
            ViewTitle = Properties.Resources.UserXSectionMeasureTitle;
        }
    }


}
