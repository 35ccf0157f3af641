/*
 * Observation-settings screen for one resection point. It is opened without a parameter after a
 * known point is chosen on the list or map tab, and with a parameter carrying the list index when
 * an existing entry is re-measured. The screen builds a StationResectionPointMeasureView over the
 * shared total-station control, target settings and resection logic data. On OK the view validates
 * its input, then the entry at ParcelableData.Index is overwritten or a new one appended.
 * Navigation then returns to StationResectionPointTabFragment instead of only closing this screen.
 */
using Android.OS;
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using static MelteRex.Droid.BaseDependOnOSCoreFragment;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「測量計算(TS搭載)」：「点選択」タブ「リスト」画面「表示中に呼ばれる」押下後画面フラグメント
    /// </summary>
    public class StationResectioPointMeasureFragment : BaseMeasureTSFragment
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
                if (instance != null && instance.DoWork())
                {
                    if (ParcelableData != null)
                    {
                        // The re-measure menu sends an index only after GetDataIndex returned
                        // something other than -1, so this path edits an existing entry in place.
                        instance.Edit(ParcelableData.Index);
                    }
                    else
                    {
                        instance.Add();
                    }

                    // 画面遷移
                    BackToFragment(typeof(StationResectionPointTabFragment));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
