/*
 * Base for route-plan list screens. It records the item whose menu button was tapped and shows the
 * view's popup menu for it, and it exposes whether the current job is a normal job.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using AndroidViews = Android.Views;
using AndroidWidgets = Android.Widget;

namespace MelteRex.Droid
{
    /// <summary>
    /// 基底クラス : 路線計画一覧フラグメントクラス
    /// </summary>
    public abstract class BaseRoadPlanListFragment : BaseReferencePositionFragment
    {
        # region protected propertyメソッド

        /// <summary>
        /// 選択データ
        /// </summary>
        protected ObveDex.Mobile.Common.BaseViewObject SelectData
        {
            // Set from the list item whose [...] button was tapped, before the popup opens, so
            // popup handlers can read it.
            get;
            set;
        }
        /// <summary>
        /// 通常計画かどうか
        /// </summary>
        protected bool IsJobTypeNormal
        {
            get
            {
                // True only when the global job info's JobType is Normal.
                if (GlobalData.DataCenter.JobInfo.JobType == JobType.Normal)
                {
                    return true;
                }
                else
                {
                    return false;

                }

            }
        }

        #endregion

        #region protected overrideメソッド

        /// <summary>
        /// [...]ボタンを押した時
        /// </summary>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                // SelectData is stored even when Instance is null and no popup is shown.
                this.SelectData = this.CustomFragmentAdapter.GetItem(this.ListView, sender);
                CustomPopupMenu popupMenu = new CustomPopupMenu(this.Activity, sender);
                if (Instance != null)
                {
                    popupMenu.Show(SetPopupMenuClick(Instance.PopupMenu));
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
