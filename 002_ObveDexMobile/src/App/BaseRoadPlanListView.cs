/*
 * Base for road-plan list screens. Once the base list view is built it adds the open road's name
 * as a top item, unless DataCenter or DataCenter.Horizontal is null.
 */
namespace ObveDex.Mobile.App
{
    public abstract class BaseRoadPlanListView : BaseListView
    {
        /// <summary>
        /// デフォルトコンストラクタを使用禁止
        /// </summary>
        private BaseRoadPlanListView() { }

        public BaseRoadPlanListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            if (DataCenter != null && DataCenter.Horizontal != null)
            {
                AddTopItem(Properties.Resources.RoadManagerRoad_Name, DataCenter.Horizontal.Name);
            }
        }
    }
}
