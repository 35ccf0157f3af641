/*
 * Results screen of the resection. The StationResectionPointResultsView is created over the shared
 * logic data, and SetBSSelectedChanged makes it call ReinitializeControls. Pressing OK shows a
 * progress dialog that runs DoWork. DoWork re-reads the parameters, lets the view compute with the
 * total-station control and CreateStation as a callback, and then moves to the record screen,
 * moves to the lock-and-go utility screen, or ends the module. The dialog is dismissed on both the
 * normal and the exception path of DoWork.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「測量計算(TS搭載)」：「結果」画面フラグメント
    /// </summary>
    public class StationResectionPointResultsFragment : BaseFragment
    {
        /// <summary>
        /// ビューのインスタンスを生成する。継承先クラスで実装すること。
        /// </summary>
        /// <param name="dataCenter">計算データ</param>
        /// <returns>ビューのインスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var instance = new StationResectionPointResultsView(GlobalData.StationResectionPointLogicData);
            instance.SetBSSelectedChanged(ReinitializeControls);

            return instance;
        }

        /// <summary>
        /// フラグメントのGUIを初期化します。継承先クラスで実装すること。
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

        // 実行ボタンが押下された場合
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // indicate working on this loop
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                Progress.Show(DoWork);

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタン（更新ボタン）押下時に処理を行います。
        /// </summary>
        private async void DoWork()
        {
            try
            {
                var prm = GlobalData.StationResectionPointLogicData.Prm;
                // Read refreshes Prm so that ResectionSaveInstCoord below reflects any change made
                // on the settings screen since the last read.
                prm.Read();

                var instance = Instance as StationResectionPointResultsView;
                var result = instance != null;
                if (result)
                {
                    result = await instance.DoWork(GlobalData.TSControl, CreateStation);
                }
                if (result)
                {
                    //座標保存
                    if (prm.ResectionSaveInstCoord == RecordType.Record)
                    {
                        //　次へボタンを押下
                        StartFragment(typeof(StationResectionPointRecordFragment));
                    }
                    else if (await ObveDex.Mobile.App.Utility.EnableLockAndGoInit(GlobalData.TSControl))
                    {
                        ParcelableData pd = new ParcelableData();
                        pd.Bool = true;
                        StartFragment(typeof(UtilityLockAndGoFragment), pd);
                    }
                    else
                    {
                        FinishModule();
                    }
                }

                // Dismissed whether or not the computation succeeded; any navigation chosen above
                // has already been started.
                Progress.Dismiss();
            }
            catch (Exception ex)
            {
                // Dismissed here too, so an exception does not leave the dialog on screen.
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }

        }

        private void CreateStation(Station station,
            System.Collections.Generic.List<ResectionArray> resectionArray)
        {
            // Passes on the computed station together with the resection array the view used to
            // build it.
            ProjectSallyStationTools.CreateStation(station, resectionArray);
        }

        /// <summary>
        /// 再初期化
        /// </summary>
        private void ReinitializeControls()
        {
            try
            {
                if (Instance != null)
                {
                    // Calls the base overload that takes the view; this parameterless wrapper
                    // exists so it can be handed to the view as a callback.
                    ReinitializeControls(Instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
