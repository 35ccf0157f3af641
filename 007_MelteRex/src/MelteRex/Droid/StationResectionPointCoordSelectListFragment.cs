/*
 * List tab for choosing a known point by its row. OnStart shows the OK button captioned as new.
 * Tapping a row reads its survey coordinate, and StationResectionTools checks it against the
 * points already in the resection array for the normal distance-and-angle resection. Only on
 * success is the coordinate stored through SetSurveyCoordinateToGlobalData and as CoordResection,
 * and the measurement screen opened.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// プロジェクト：「距離・方向後方交会」：「リモートコントロール可能点選択」タブ「リスト」フラグメント
	/// </summary>
	public class StationResectionPointCoordSelectListFragment : BaseCoordSelectListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectListAllView(dataCenter);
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
        /// リストビューのアイテムにクリック時のイベント取得
        /// </summary>
        protected override async void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                //選択アイテムの座標取得
                var data = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                // Rows without a survey coordinate give null here, and the tap is then ignored.
                var coord = GetSurveyCoordinate(data);
                if (coord != null)
                {
                    //座標入力 and リモートコントロール可能見通しチェック
                    StationResectionPointLogicData logicData = GlobalData.StationResectionPointLogicData;
                    // The check is awaited inside an async void handler, so exceptions after the
                    // await are caught by this try block. A false result leaves the tab showing
                    // with nothing stored.
                    if (await StationResectionTools.CheckInputData(logicData, coord, ResectionType.NormalDistAndAngle,
                                                                logicData.ResectionArray))
                    {
                        SetSurveyCoordinateToGlobalData(coord);
                        GlobalData.StationResectionPointLogicData.CoordResection = coord;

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
