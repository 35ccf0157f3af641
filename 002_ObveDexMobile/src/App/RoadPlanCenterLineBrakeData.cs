/*
 * Loads the DbBrake records of the current horizontal alignment from the database, sorts them by
 * cumulative distance and turns them into view rows for a list screen and a detail screen.
 * SetViewBrakeList fetches the records and caches the sorted list in BrakeList. SetViewBrakeDetail
 * reads that cache, so the list must be built before any detail. For each record,
 * BrakeTool.InitializeData fills the before and after coordinate strings and an offset distance.
 * The list shows them as two text lines, and the detail shows them as separate label/value rows.
 */
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線／変向点
    /// </summary>
    public class RoadPlanCenterLineBrakeData : BaseLogicData
    {
        /// <summary>
        /// Cached result of the last SetViewBrakeList call. It is null before that call and when
        /// loading fails. Detail views look records up in it by index.
        /// </summary>
        public List<DbBrake> BrakeList { get; private set; }


        /// <summary>
        /// 変向点
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public RoadPlanCenterLineBrakeData(DataCenter dataCenter) : base(dataCenter)
        {

        }

        /// <summary>
        /// リストに必要な情報を作成する
        /// </summary>
        /// <param name="listViewDetail"></param>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public bool SetViewBrakeList(ref List<BaseViewObject> listViewDetail)
        {
            // Reloads from the database on every call and replaces the cache, even with null.
            BrakeList = RoadPlanCenterLineBrakeData.GetBrakeList(this.DataCenter);
            return RoadPlanCenterLineBrakeData.SetViewBrakeListMain(this.DataCenter, BrakeList, ref listViewDetail);
        }

        private static List<DbBrake> GetBrakeList(DataCenter dataCenter)
        {
            // Returns null when there is no data center or no alignment. SetViewBrakeListMain then
            // returns false.
            if((dataCenter != null) &&(dataCenter.Horizontal != null))
            {
                List<DbBrake> list = DbBrake.GetBrakeListFromDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID);
                if(list != null)
                {
                    // Sorts ascending by CumulativeDist through RoundCalc.Compare. List.Sort is
                    // not stable, so records that compare equal may come in any order.
                    list.Sort(delegate(DbBrake x, DbBrake y)
                    {                      
                        return RoundCalc.Compare(x.CumulativeDist, y.CumulativeDist);                        
                    });
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// Appends one ViewBrakeList per record. Rows already in the list are kept; callers clear
        /// it first.
        /// </summary>
        private static bool SetViewBrakeListMain(DataCenter dataCenter, List<DbBrake> list, ref List<BaseViewObject> listViewDetail)
        {
            // Returns false if any input is null and leaves the list untouched. An empty record
            // list returns true and adds nothing.
            if ((dataCenter != null) &&(dataCenter.Horizontal != null) && (list != null) && (listViewDetail != null))
            {
                foreach(DbBrake item in list)
                {
                    //道路座標を使用し始終点の座標を求める
                    Distance distOffset = Distance.DataEmpty;
                    string coordBefore = string.Empty;
                    string coordAfter = string.Empty;
                    Distance cumOffset = Distance.DataEmpty;
                    // The values come back through ref. Anything InitializeData does not set keeps
                    // these empty starting values.
                    BrakeTool.InitializeData(dataCenter, item, ref distOffset, ref coordBefore, ref coordAfter, ref cumOffset);

                    string main1 = string.Format("{0}:{1}", Properties.Resources.CommonRoad_Cumulative, AppResources.ToString(item.CumulativeDist));
                    // The second text is two lines joined by CR LF: the before coordinate, then
                    // the after coordinate.
                    string main2 = string.Format("{0}:{1}\r\n{2}:{3}", Properties.Resources.RoadManagerBrake_Before, coordBefore, Properties.Resources.RoadManagerBrake_After, coordAfter);
                    // Each row keeps its source DbBrake together with the two texts.
                    listViewDetail.Add(new ViewBrakeList(item, main1, main2));
                }
                return true;
            }
            return false;
        }

        /// <param name="item"></param>
        /// <param name="listViewDetail"></param>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public bool SetViewBrakeDetail(DbBrake item, ref List<BaseViewObject> listViewDetail)
        {
            // Passes the cached BrakeList. If SetViewBrakeList has not run, the cache is null and
            // the result is false.
            return RoadPlanCenterLineBrakeData.SetViewBrakeDetailMain(this.DataCenter, item, this.BrakeList, ref listViewDetail);
        }

        private static bool SetViewBrakeDetailMain(DataCenter dataCenter, DbBrake item, List<DbBrake> list, ref List<BaseViewObject> listViewDetail)
        {
            // Requires the cached list to exist, although the record to show is passed in
            // directly.
            if ((dataCenter != null) && (dataCenter.Horizontal != null) && (list != null) && (item != null) && (listViewDetail != null))
            {
                {
                    Distance distOffset = Distance.DataEmpty;
                    string coordBefore = string.Empty;
                    string coordAfter = string.Empty;
                    Distance cumOffset = Distance.DataEmpty;
                    BrakeTool.InitializeData(dataCenter, item, ref distOffset, ref coordBefore, ref coordAfter, ref cumOffset);

                    // Adds four label/value rows in this fixed order: cumulative distance, before
                    // coordinate, after coordinate, offset.
                    ListTool.AddList(Properties.Resources.CommonRoad_Cumulative, item.CumulativeDist, ref listViewDetail);
                    ListTool.AddList(Properties.Resources.RoadManagerBrake_Before, coordBefore, ref listViewDetail);
                    ListTool.AddList(Properties.Resources.RoadManagerBrake_After, coordAfter, ref listViewDetail);
                    ListTool.AddList(Properties.Resources.RoadManagerBrake_Offset, distOffset, ref listViewDetail);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null for null input and also for a logic object of another type, through the as
        /// cast. Callers need only one null check.
        /// </summary>
        internal static RoadPlanCenterLineBrakeData GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }
            return input as RoadPlanCenterLineBrakeData;
        }
    }
}
