/*
 * Observation-settings screen opened by the survey button of the point selection screen. It builds
 * a StationResectionPointMeasureView over the shared total-station control, target settings and
 * resection logic data, and reads any parameter passed by the previous screen. On OK the view
 * validates its input; the entry at the passed index is then edited, or a new one is appended, and
 * the fragment closes itself with FinishFragment. Its twin, StationResectioPointMeasureFragment,
 * instead navigates back to the tab fragment.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class StationResectioPointMeasure2Fragment : BaseMeasureTSFragment
    {
        /// <summary>
        /// ビューのインスタンスを生成する。継承先クラスで実装すること。
        /// </summary>
        /// <param name="dataCenter">計算データ</param>
        /// <returns>ビューのインスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new StationResectionPointMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.StationResectionPointLogicData);
        }

        /// <summary>
        /// 前画面からのパラメーターを取得します。
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // A null result here is what later makes OK append a new entry instead of editing
                // one; the selection screen opens this fragment without a parameter.
                ParcelableData = GetParcelableExtraEx();

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// フラグメントのGUIを初期化します。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタンが押下された場合
        /// </summary>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                var instance = Instance as StationResectionPointMeasureView;
                // The null check short-circuits before DoWork, and a false DoWork leaves the
                // screen open with nothing added or edited.
                if (instance != null && instance.DoWork())
                {
                    if (ParcelableData != null)
                    {
                        instance.Edit(ParcelableData.Index);
                    }
                    else
                    {
                        instance.Add();
                    }

                    // 画面遷移
                    FinishFragment();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

}
