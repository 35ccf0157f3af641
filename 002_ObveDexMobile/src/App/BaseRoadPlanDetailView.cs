/*
 * Base for road-plan detail screens. After the BaseDetailView setup it adds the open road's name
 * as a top item, and skips this when DataCenter or its Horizontal is null.
 */
namespace ObveDex.Mobile.App
{
    public abstract class BaseRoadPlanDetailView : BaseDetailView
    {
        /// <summary>
        /// デフォルトコンストラクタを使用禁止
        /// </summary>
        private BaseRoadPlanDetailView() { }

        public BaseRoadPlanDetailView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            if (DataCenter != null && DataCenter.Horizontal != null)
            {
                AddTopItem(Properties.Resources.RoadManagerRoad_Name, DataCenter.Horizontal.Name);
            }
        }
    }
}
