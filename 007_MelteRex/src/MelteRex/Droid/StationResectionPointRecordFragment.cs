/*
 * Screen for recording the computed station. The back key is set to finish the whole module,
 * OnStart shows OK, and OnPause writes the view's instrument-height setting back through WriteReg.
 * On OK the view's DoWork runs with the total-station control and UpdateStation as a callback.
 * Only a true result ends the module, after a one-millisecond delay.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「測量計算(TS搭載)」：「結果」画面「次へ」押下後画面フラグメント
    /// </summary>
    public class StationResectionPointRecordFragment : BaseCoordInputFragment
    {
        /// <summary>
        /// ビューのインスタンスを生成する。継承先クラスで実装すること。
        /// </summary>
        /// <param name="dataCenter">計算データ</param>
        /// <returns>ビューのインスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // 「戻る」キーを備考（モジュール完了）に割り当てる
            BackKeyMode = BackKeyType.Finish;

            return new StationResectionPointRecordView(dataCenter, GlobalData.StationResectionPointLogicData);
        }

        /// <summary>
        /// 表示中に呼ばれる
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
        /// 中断中に呼ばれる
        /// </summary>
        public override void OnPause()
        {
            try
            {
                // After the base pause handling, the direct cast below throws for any other view
                // type, and the catch reports it.
                base.OnPause();

                //save last settings
                ((StationResectionPointRecordView)Instance).ViewHeightInstWay.WriteReg();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }


        /// <summary>
        /// 実行ボタンが押下された場合
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as StationResectionPointRecordView;
                var result = instance != null;
                if (result)
                {
                    // UpdateStation is passed as a callback so the view can hand the resulting
                    // Station to ProjectSallyStationTools.UpdateStation.
                    result =  await instance.DoWork(GlobalData.TSControl, UpdateStation);
                }
                if (result)
                {
                    // A one-millisecond await yields once to the UI message loop before
                    // FinishModule runs.
                    await System.Threading.Tasks.Task.Delay(1);
                    //モジュール終了
                    FinishModule();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
		/// 機械点の変更
		/// </summary>
		private void UpdateStation(Station station)
        {
            ProjectSallyStationTools.UpdateStation(station);
        }

    }
}
