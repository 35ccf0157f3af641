/*
 * Shows the detail rows of one brake point chosen by index. GetData casts the shared logic object
 * and finds the record in the BrakeList cached by the list screen. It then clears the view list
 * and lets the logic fill it.
 */
using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{	
    /// <summary>
    /// 道路管理／計画／中心線／変向点 ：詳細
    /// </summary>
    public class RoadPlanCenterLineBrakeDetailView : BaseRoadPlanDetailView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="data">ロジックデータ</param>
		public RoadPlanCenterLineBrakeDetailView(DataCenter dataCenter, BaseLogicData data) : 
			base(dataCenter, data)
		{			
			this.ViewTitle = Resources.RoadManagerBrake_Point;
		}
		
		/// <summary>
		/// 詳細情報を抽出する
		/// </summary>
		/// <param name="data"></param>
        /// <param name="index"></param>
		/// <param name="viewList"></param>
		/// <returns>true:成功、false:失敗</returns>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			RoadPlanCenterLineBrakeData logic = RoadPlanCenterLineBrakeData.GetInstance(data);
			if (logic != null)
			{
                // The index is a position in the cached list. A null result makes GetData return
                // false.
                DbBrake brake = Util.Find(logic.BrakeList, index);
				if (brake != null)
				{
					// When there is no view list, the record is still found, so true is returned
					// with nothing filled.
					if (viewList != null)
					{
						viewList.Clear();
						// The result of SetViewBrakeDetail is ignored. Success depends only on
						// finding the record.
						logic.SetViewBrakeDetail(brake, ref viewList);
					}
					return true;
				}
			}
			return false;
		}
	}
}
