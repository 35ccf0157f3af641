/*
 * Shows the detail of the FormCtrl record being edited, built from the FormCtrlData held by the
 * shared GlobalData.DataEditLogic rather than from the passed data center.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 観測データ編集法面計測詳細フラグメント
    /// </summary>
    public class DataEditFormCtrlDetailFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var datalogic = GlobalData.DataEditLogic;
            var instance = new SurveyFormCtrlRecordDetailView(datalogic.FormCtrlData);
            return instance;
        }
    }
}
