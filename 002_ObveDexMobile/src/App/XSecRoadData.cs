using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断測量の対象横断データ
    /// </summary>
    /// <remarks>
    /// The section a road cross-section survey works on: a design section of the road chosen by
    /// its index in the design section list (by cumulative distance), or a section the user made
    /// (UserXSection, when IsUserXSection). StakeoutCoordinate keeps the point chosen for stakeout.
    /// </remarks>
    public class XSecRoadData : BaseLogicData
    {
        public XSecRoadData(DataCenter dataCenter)
            : base(dataCenter)
        {
            this.XSectionIndex = -1;
            this.RoadPlanXSectionData = new RoadPlanXSectionData(dataCenter);
        }

        /// <summary>
        /// 道路の計画横断データ (横断の選択・表示に使う)
        /// </summary>
        public RoadPlanXSectionData RoadPlanXSectionData { get; private set; }

        /// <summary>
        /// ユーザー横断
        /// </summary>
        public XSection UserXSection { get; set; }

        /// <summary>
        /// ユーザー横断を使うか
        /// </summary>
        public bool IsUserXSection { get; set; }

        /// <summary>
        /// 杭打ち点
        /// </summary>
        public SurveyCoordinate StakeoutCoordinate { get; set; }

        /// <summary>
        /// 設計横断の番号 (負は未選択)
        /// </summary>
        public int XSectionIndex { get; private set; }

        /// <summary>
        /// ユーザー定義の横断から始める
        /// </summary>
        public void SetupUserXSection(XSection xSection)
        {
            this.UserXSection = xSection;
            this.IsUserXSection = true;
        }

        public void SetXSectionIndex(int index)
        {
            this.XSectionIndex = index;
        }

        /// <summary>
        /// 対象の横断面を取得する
        /// </summary>
        /// <returns>ユーザー横断、または選択した設計横断 (ないときnull)</returns>
        public XSection GetXSection()
        {
            if (this.IsUserXSection)
            {
                return this.UserXSection;
            }
            if (this.XSectionIndex < 0 || this.DataCenter == null || this.DataCenter.XSections == null)
            {
                return null;
            }
            List<DbXSection> list = DbXSection.GetXSectionListFromDB(this.DataCenter.DBConnection, this.DataCenter.XSections.XSectionsID);
            if (list == null || this.XSectionIndex >= list.Count)
            {
                return null;
            }
            XSection xSection = new XSection();
            if (XSectionControlEx.CalcXSection(this.DataCenter, list[this.XSectionIndex].CumulativeDist, xSection, this.DataCenter.XSectType) != CalcResultStatus.Success)
            {
                return null;
            }
            return xSection;
        }
    }
}
