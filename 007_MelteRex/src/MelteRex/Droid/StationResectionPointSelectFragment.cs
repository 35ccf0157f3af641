/*
 * Point selection screen of the resection, with three buttons. OK stays disabled until the view
 * reports IsCalc, then computes and opens the results screen. The center survey button validates
 * input and opens the second measurement screen for the chosen coordinate. The left detail button
 * opens the tab fragment with an empty parameter. The back key is disabled, OnResume refreshes the
 * list, controls and OK state, and the options menu opens the settings screen.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using static MelteRex.Droid.BaseDependOnOSCoreFragment;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「距離・方向後方交会」：「リモートコントロール可能点選択」タブフラグメント
    /// </summary>
    public class StationResectionPointSelectFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// ビューのインスタンスを生成する。
        /// </summary>
        /// <param name="dataCenter">計算データ</param>
        /// <returns>ビューのインスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            //「戻る」キーを無効にする
            BackKeyMode = BackKeyType.None;

            return new StationResectionPointSelectView(GlobalData.StationResectionPointLogicData);
        }

        /// <summary>
		/// 表示中に呼ばれる
		/// </summary>
		public override void OnStart()
        {
            try
            {
                base.OnStart();

                //GUI初期表示
                VisibleButtonOK = true;
                // OK starts disabled here and is enabled only in OnResume or later, from
                // instance.IsCalc.
                EnabledButtonOK = false;

                VisibleButtonCenter = true;
                ButtonCenterCaption = AppResources.CommonCaption_Survey;

                VisibleButtonLeft = true;
                ButtonLeftCaption = AppResources.CommonItem_Detail;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 再表示
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // OnResume runs after OnStart and on each return from a later screen. The list,
                // controls and OK state therefore pick up points that were measured in the
                // meantime.
                var instance = Instance as StationResectionPointSelectView;
                if (instance != null)
                {
                    //リストビュー再初期化
                    instance.ReinitializeListView();

                    //画面の再初期化
                    this.ReinitializeControls(Instance);

                    //取り込むボタンの制御
                    EnabledButtonOK = instance.IsCalc;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 実行ボタンが押下された場合
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as StationResectionPointSelectView;
                if (instance != null)
                {
                    // A false DoWork keeps the user on this screen with no navigation.
                    if (instance.DoWork())
                    {
                        //遷移する
                        StartFragmentEx(typeof(StationResectionPointResultsFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 中止または中立ボタンが押下された場合
        /// </summary>
        protected override async void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as StationResectionPointSelectView;
                var result = instance != null;
                if (result)
                {
                    // Skipped when the view is missing; the awaited check decides whether a
                    // coordinate is taken at all.
                    result = await instance.CheckInputData();
                }
                if (result)
                {
                    //座標取得
                    var coord = instance.GetCoordinate();
                    // The coordinate is stored in two places, the shared survey coordinate and
                    // CoordResection of the logic data, the same as the list and map tabs do for a
                    // new point.
                    SetSurveyCoordinateToGlobalData(coord);
                    GlobalData.StationResectionPointLogicData.CoordResection = coord;

                    //携帯側で基準点観測する為、観測設定入力画面に遷移
                    StartFragmentProgress(typeof(StationResectioPointMeasure2Fragment));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 左ボタンが押下された場合
        /// </summary>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            // An empty ParcelableData is passed rather than none, so the target screen receives a
            // non-null parameter.
            base.OnButtonLeftClick(sender, e);

            // 画面遷移
            StartFragment(typeof(StationResectionPointTabFragment), new ParcelableData());
        }

        /// <summary>
        /// オンションメニューが選択された時。
        /// </summary>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // Setting is only the starting value handed to GetMenuItem by ref; the switch runs
                // only when that call returns true.
                var result = BaseStationResectionPointView.OptionMenuItem.Setting;
                if (SelectItemData.GetMenuItem<BaseStationResectionPointView.OptionMenuItem>(sender, 
                                                                                             ref result))
                {
                    // Only Setting is handled, and any other menu item does nothing.
                    switch (result)
                    {
                        case BaseStationResectionPointView.OptionMenuItem.Setting:
                            StartFragmentEx(typeof(StationResectionPointSettingsFragment));
                            break;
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
