/*
 * Scan measurement settings controller. It builds a MeasureSettingView from
 * GlobalData.TargetSetData and GlobalData.TSControl. When parcel data is fetched, its Bool value
 * is copied into the view's VisibleRecordType.
 */
using System;

using Android.Views;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// スキャン測定設定画面ビューコントローラークラス
    /// </summary>
    public class MeasureSettingFragment : BaseMeasureSettingFragment
    {
        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            return new MeasureSettingView(GlobalData.TargetSetData, GlobalData.TSControl);
        }

        /// <summary>
        /// ParcelableData is assigned even when the view check below fails. VisibleRecordType
        /// changes only when both the view and the parcel are non-null; otherwise it keeps its
        /// previous value.
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // パーセルを取得
                ParcelableData = GetParcelableExtra();

                var instance = Instance as BaseMeasureSettingView;
                if (instance != null && ParcelableData != null)
                {
                    instance.VisibleRecordType = ParcelableData.Bool;
                }
            }
            catch (Exception Ex)
            {
                MesBox.ShowUnexpected(Ex);
            }
        }

    }
}
