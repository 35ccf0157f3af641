/*
 * Base for map-style detail screens of a road plan. At construction it adds the open road's name
 * as a top item, and SetTopRoadName lets a caller add a name directly.
 */
using System;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public abstract class BaseRoadPlanDetailMapView : BaseDetailMapView
    {
        /// <summary>
        /// デフォルトコンストラクタを使用禁止
        /// </summary>
        private BaseRoadPlanDetailMapView() { }

        public BaseRoadPlanDetailMapView(DataCenter dataCenter, BaseLogicData data, CadControl.Type type)
            : base(dataCenter, data, type)
        {
            if (DataCenter != null && DataCenter.Horizontal != null)
            {
                AddTopItem(Properties.Resources.RoadManagerRoad_Name, DataCenter.Horizontal.Name);
            }
        }

        /// <summary>
        /// Adds the given name under the same road-name label the constructor uses, for use when
        /// DataCenter.Horizontal is null or a different name must be shown.
        /// </summary>
        public void SetTopRoadName(string name)
        {
            AddTopItem(Properties.Resources.RoadManagerRoad_Name, name);
        }
    }
}
