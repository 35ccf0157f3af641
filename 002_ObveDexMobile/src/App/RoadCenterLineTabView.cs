/*
 * Builds the header row and tab labels for the road center line screen. The constructor puts the
 * horizontal alignment's name into one detail row in ViewListTop, then fills TabNameList with the
 * element, prime and brake point tabs. For Muramasa jobs an input tab is added before them.
 * OnInitialzeView does nothing.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線
    /// </summary>
    public class RoadCenterLineTabView : BaseView
    {
        //UI
        public List<string> TabNameList { get; private set; }
        /// <summary>
        /// Holds the road name row; it is the only item placed in ViewListTop.
        /// </summary>
        public ViewDetail ViewRoadName { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public RoadCenterLineTabView(DataCenter dataCenter)
        {
            this.ViewListTop = new List<BaseViewObject>();
            this.TabNameList = new List<string>();

            //路線名
            this.ViewRoadName = new ViewDetail();
            this.ViewRoadName.TextMain = Properties.Resources.RoadManagerRoad_Name;
            this.ViewRoadName.TextData = dataCenter.Horizontal.Name;
            this.ViewListTop.Add(this.ViewRoadName);

            //タブ
            if (dataCenter.JobInfo.JobType == JobType.Muramasa)
            {
                this.TabNameList.Add(Properties.Resources.RoadManagerCenterLine_Input);
            }
            this.TabNameList.Add(Properties.Resources.RoadManagerCenterLine_Element);
            this.TabNameList.Add(Properties.Resources.RoadManagerCenterLine_Prime);
            this.TabNameList.Add(Properties.Resources.RoadManagerBrake_Point);
        }

        /// <summary>
        /// onCreate直後に呼ばれるメソッド.
        /// </summary>
        public override void OnInitialzeView()
        {
        }
    }
}
