/*
 * Detail tab showing the attributes of one cross section: its name, cumulative distance, 3D center
 * coordinate, direction azimuth and one row per build form. GetData can refresh the shared section
 * list first. It then asks RoadPlanXSectionData.GetViewXSection for either the user section or the
 * list entry at index, recomputed with the current road data.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／横断：横断面の情報（名前、累加距離、中心座標、横断方向、形状）
    /// </summary>
    public class RoadPlanXSectionDetailInfoView : BaseRoadPlanDetailView
    {
        public RoadPlanXSectionDetailInfoView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadPlanXSectionTab_DetailInfo;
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
            get { return Properties.Resources.CommonItem_XSection; }
        }

        /// <returns>true:成功、false:失敗</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // Set after returning from editing; the list is recomputed once and the flag cleared
            // so later refreshes reuse it, and when data is not RoadPlanXSectionData only the flag
            // is cleared.
            if (IsDBRead)
            {
                RoadPlanXSectionData.GetInstance(data)?.SetXSectionListAll();
                IsDBRead = false;
            }
            // A null here, such as when nothing is found at the index, makes the tab report
            // failure.
            XSection xSection = RoadPlanXSectionData.GetViewXSection(DataCenter, data, index, IsUserXSection, UserXSection);
            if (xSection == null)
            {
                return false;
            }
            // Without a target list the result depends only on whether a section was found.
            if (viewList != null)
            {
                // Cleared so a refresh replaces the rows instead of appending to them.
                viewList.Clear();
                ListTool.AddList(Properties.Resources.CommonRoad_XSectionName, xSection.Name, ref viewList);
                ListTool.AddList(Properties.Resources.CommonRoad_Cumulative, xSection.CumulativDist, ref viewList);
                ListTool.AddListVertical3D(xSection.CenterCoordinate, new CoordinateResources(), ref viewList);
                ListTool.AddList(Properties.Resources.RoadManagerXSection_DirectionAngle, xSection.DirectionAzimuth, ref viewList);
                // A section can carry several build forms; each gets its own row under the same
                // label.
                if (xSection.BuildForm != null)
                {
                    foreach (DbBuildForm buildForm in xSection.BuildForm)
                    {
                        ListTool.AddList(Properties.Resources.RoadManagerXSection_BuildForm, buildForm.Name, ref viewList);
                    }
                }
            }
            return true;
        }
    }
}
