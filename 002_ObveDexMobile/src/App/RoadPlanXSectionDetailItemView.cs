/*
 * Detail tab listing the composed points of one cross section, one row per point. Each row has the
 * point code as title and its width from center and height as subtitle. The section comes from the
 * same lookup as the information tab, including the one-time list refresh after editing.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／横断：構成点（名前、中心からの幅、高さ）
    /// </summary>
    public class RoadPlanXSectionDetailItemView : BaseRoadPlanDetailView
    {
        public RoadPlanXSectionDetailItemView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadPlanXSectionTab_Element;
        }

        /// <summary>
        /// 一覧の横断面ではなく UserXSection を表示するか
        /// </summary>
        public bool IsUserXSection { get; set; }

        /// <summary>
        /// ユーザーが選んだ横断面
        /// </summary>
        public XSection UserXSection { get; set; }

        /// <summary>
        /// 次の表示で横断面の一覧を DB から読み直すか（編集から戻ったとき）
        /// </summary>
        public bool IsDBRead { get; set; }

        /// <summary>
        /// タブの名前
        /// </summary>
        public static string TabName
        {
            get { return Properties.Resources.CommonItem_Detail; }
        }

        /// <returns>true:成功、false:失敗</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // Recomputes the shared list once after returning from editing, then clears the flag;
            // when data is not RoadPlanXSectionData only the flag is cleared.
            if (IsDBRead)
            {
                RoadPlanXSectionData.GetInstance(data)?.SetXSectionListAll();
                IsDBRead = false;
            }
            XSection xSection = RoadPlanXSectionData.GetViewXSection(DataCenter, data, index, IsUserXSection, UserXSection);
            if (xSection == null)
            {
                return false;
            }
            if (viewList != null)
            {
                // Cleared so a refresh replaces the rows instead of appending to them.
                viewList.Clear();
                // A section without composed points gives an empty tab that still reports success.
                if (xSection.ComposedPoints != null)
                {
                    foreach (ComposedPoint point in xSection.ComposedPoints)
                    {
                        // For example, width 3.5 and height 1.2 give the width label, ":3.5", two
                        // spaces, the elevation label and ":1.2", each value formatted by
                        // AppResources.ToString.
                        string text = string.Format("{0}:{1}  {2}:{3}", Properties.Resources.CommonRoad_Width, AppResources.ToString(point.CLLength),
                                                    Properties.Resources.CommonDetail_Elevation, AppResources.ToString(point.Height));
                        viewList.Add(new ViewDetail(point.Code, text));
                    }
                }
            }
            return true;
        }
    }
}
