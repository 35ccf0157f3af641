/*
 * Map tab counterpart of the list selection. Clicking an entity drawn on the map takes the
 * coordinate held by the CoordSelectMapView and runs the same resection input check as the list
 * tab. On success the coordinate is stored globally and as CoordResection, and the measurement
 * screen opens. OnStart shows the OK button with the new caption.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「距離・方向後方交会」：「リモートコントロール可能点選択」タブ「地図」フラグメント
    /// </summary>
    public class StationResectionPointCoordSelectMapFragment : CoordSelectMapFragment
    {
        /// <summary>
        /// インスタンス取得
        /// </summary>
        private CoordSelectMapView GetInstance()
        {
            // Returns null when the base view is not a CoordSelectMapView, and the click handler
            // then does nothing.
            return Instance as CoordSelectMapView;
        }

        /// <summary>
		/// 表示中に呼ばれる
		/// </summary>
		public override void OnStart()
        {
            try
            {
                base.OnStart();

                // 表示項目を設定する
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_New;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 図形（地図描画された座標や線）をクリックしたときのコールバック関数を呼び出す
        /// </summary>
        protected override async void OnCacControlEntityClickedCallback()
        {
            try
            {
                var instance = GetInstance();
                if (instance != null)
                {
                    //座標入力 and リモートコントロール可能見通しチェック
                    StationResectionPointLogicData logicData = GlobalData.StationResectionPointLogicData;
                    // instance.Coordinate is read three times, once here and twice after the
                    // await. The stored value matches the checked one only if the view's
                    // coordinate is unchanged while the check runs.
                    if (await StationResectionTools.CheckInputData(logicData, instance.Coordinate, ResectionType.NormalDistAndAngle,
                                                                logicData.ResectionArray))
                    {
                        SetSurveyCoordinateToGlobalData(instance.Coordinate);
                        GlobalData.StationResectionPointLogicData.CoordResection = instance.Coordinate;

                        //観測設定データ入力画面へ遷移する
                        StartFragmentProgress(typeof(StationResectioPointMeasureFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

    }
}
