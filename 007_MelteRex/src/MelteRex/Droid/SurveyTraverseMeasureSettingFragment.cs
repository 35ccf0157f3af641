/*
 * Measurement-settings screen for the traverse. Its view is built from the shared target settings,
 * the total-station control and the traverse logic. The screen fetches the incoming parcel. When a
 * list item's menu is clicked, it remembers the item and shows the popup menu the view builds for
 * it. The repeat-count item gets no menu while the view marks it read-only.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// [測量]道路計算測量設定
    /// </summary>
    public class SurveyTraverseMeasureSettingFragment : BaseMeasureSettingFragment
    {
        #region メンバ変数
        /// <summary>
        /// This is the item whose menu was last requested. It is set on every menu click before the
        /// read-only check, so it changes even when no menu is shown.
        /// </summary>
        private ViewObject _selItem;
        #endregion
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyTraverseMeasureSettingView(GlobalData.TargetSetData, GlobalData.TSControl , GlobalData.SurveyTranverseLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtra();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// リスト アイテムのポップアップメニュークリック時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {

                _selItem = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                var viewModel = Instance as BaseMeasureSettingView;
                if (viewModel != null)
                {
                    // 多重測回数が割り当てられている場合は、以下の処理は行わない
                    if (viewModel.ViewAverageCount.ReadOnly && _selItem == viewModel.ViewAverageCount)
                    {
                        return;
                    }
                }

                CustomPopupMenu menu = new CustomPopupMenu(this.Activity, sender);
                // The menu list comes from the view for the selected item and passes through
                // SetPopupMenuClick before it is shown.
                menu.Show(SetPopupMenuClick(Instance.GetStackListPopupMenu(_selItem)), true);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
