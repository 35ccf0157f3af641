/*
 * Handles the user-defined cross-section tab of road cross-section planning. A popup choice is
 * stored in m_MenuItem and then runs either ItemMenuClick_Select or CalcUserXSection. OnDoWork
 * later reads the stored choice to open either the cross-section detail tabs or the cross-section
 * map. Before either screen opens, the job's road plan data is set up from the view's
 * UserXSection.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路断面計画作成の都度計算用フラグメントクラス
    /// </summary>
    public class RoadPlanUserXSectionSelectFragment : BaseXSectionUserSelectFragment
    {
        #region プロパティ
	    /// <summary>
	    /// 選択リストアイテム
	    /// </summary>
	    private RoadPlanUserXSectionSelectView.PopupMenuItem  m_MenuItem = RoadPlanUserXSectionSelectView.PopupMenuItem.Profile;
	    #endregion

	    #region メソッド（protected）
	    /// <summary>
	    /// 画面更新制御クラスオブジェクト作成
	    /// </summary>
	    /// <param name="dataCenter">データ受け渡し用クラス</param>
	    /// <returns>画面更新制御クラスオブジェクト</returns>
	    protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
	    {
		    // The view is built from GlobalData.DataCenter, and the dataCenter argument is not
		    // used.
		    return new RoadPlanUserXSectionSelectView(GlobalData.DataCenter);
	    }
        /// <summary>
        /// ポップアップメニュー選択メニュー発生イベントの処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnPopupMenu_ItemClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                //----------------------------------------
                //選択されたアイテムを取得
                //----------------------------------------
                RoadPlanUserXSectionSelectView.PopupMenuItem popupMenuItem = RoadPlanUserXSectionSelectView.PopupMenuItem.Select;
                // Select is only the starting value for the ref argument. If GetMenuItem returns
                // false, m_MenuItem keeps its previous choice and nothing runs.
                if (SelectItemData.GetMenuItem(sender, ref popupMenuItem))
                {
				    // The choice is stored before it is acted on because OnDoWork uses it to pick
				    // the destination screen. A Select choice is stored too, and in that case
				    // OnDoWork sets up the data but opens no screen.
				    m_MenuItem = popupMenuItem;
                    switch (popupMenuItem)
                    {
                        case RoadPlanUserXSectionSelectView.PopupMenuItem.Select:  ItemMenuClick_Select(this, EventArgs.Empty); break;
					    case RoadPlanUserXSectionSelectView.PopupMenuItem.Detail:  CalcUserXSection(); break;
					    case RoadPlanUserXSectionSelectView.PopupMenuItem.Profile: CalcUserXSection(); break;
                    }
				}
			}
			catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// 作業実施
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnDoWork(object sender, System.EventArgs e)
        {
            try
            {
				// The user section must be placed in the road plan data before the next screen
				// starts. That screen receives only index 0 in its parcel.
				GlobalData.JobLogic.RoadPlanData.SetupUserXSection(Instance.UserXSection);
				ParcelableData = new ParcelableData();
				ParcelableData.Index = 0;

				switch(m_MenuItem)
				{
					case RoadPlanUserXSectionSelectView.PopupMenuItem.Detail:	StartFragmentEx(typeof(RoadPlanXSectionDetailTabFragment), ParcelableData); break;
					case RoadPlanUserXSectionSelectView.PopupMenuItem.Profile:  StartFragmentEx(typeof(RoadPlanXSectionMapFragment), ParcelableData); break;
				}
			}
			catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
			}
		}
		#endregion
	}
}
