/*
 * Holds the two tabs of the coordinate result screen. CogoSaveCoordFragment records the result,
 * and CogoResultMapFragment draws it. Both build a CogoAllLogic from the five shared logics in
 * GlobalData and work with GlobalData.CogoLogic. After a successful record, the save fragment
 * copies the updated logic back into GlobalData according to CogoLogicType. It then goes back to
 * CogoLogic.BackPageType, which the input fragments set before they opened the result tabs.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System;
using Common = ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標保存フラグメント
    /// </summary>
    public class CogoSaveCoordFragment : BaseCoordInputFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The save view receives the data center; the coordinate logic is given to it later,
            // in OnGetParcelableData.
            return new CogoSaveCoordView(dataCenter);
        }

        /// <summary>
        /// データの取得
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // Initialize gives the view GlobalData.CogoLogic before the user records, so
                // DoWork later works with this view.
                CogoSaveCoordView view = Instance as CogoSaveCoordView;
                if (view != null)
                {
                    // 落下防止として自身に保存
                    view.Initialize(GlobalData.CogoLogic);
                }
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// フラグメントが表示態勢になった時に呼び出されます。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 決定（記録）ボタン
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// 決定ボタンクリック
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                CogoSaveCoordView view = Instance as CogoSaveCoordView;
                // 共通ロジックの作成
                var all = new CogoAllLogic(
                    GlobalData.CogoIntersectionLogic, GlobalData.CogoAngleDistanceLogic, GlobalData.StakeoutOffsetLogic, GlobalData.StakeoutRoadPointLogic, GlobalData.StakeoutDivisionLogic);

                // ret starts false when Instance is not the save view, so DoWork is skipped and
                // the else branch runs.
                bool ret = view != null;
                // 座標計算の記録処理
                if (ret) ret = await view.DoWork(GlobalData.CogoLogic, all);
                // On success, the logic that the record updated is copied back from view.AllData
                // into GlobalData, so the input screen sees it on return.
                if (ret)
                {
                    // 交点計算・角距計算の場合
                    switch (GlobalData.CogoLogic.CogoLogicType)
                    {
                        // Each mode copies back only its own logic. Modes not listed, such as
                        // CALCMODE_DVISION_INPUT_POINTS, change no global logic.
                        case CogoLogic.CogoType.CALCMODE_ANGLEDIST:
                            GlobalData.CogoAngleDistanceLogic = view.AllData.CogoAngleDistanceLogic;
                            break;
                        case CogoLogic.CogoType.CALCMODE_STAKEOUT_OFFSET_LINE:
                            GlobalData.StakeoutOffsetLogic = view.AllData.StakeoutOffsetLogic;
                            break;
                        case CogoLogic.CogoType.CALCMODE_STAKEOUT_OFFSET__CURVE:
                            GlobalData.StakeoutOffsetLogic = view.AllData.StakeoutOffsetLogic;
                            break;
                        case CogoLogic.CogoType.CALCMODE_STAKEOUT_POINT_TORAIN:
                            GlobalData.StakeoutRoadPointLogic = view.AllData.StakeoutRoadPointLogic;
                            break;
                        case CogoLogic.CogoType.CALCMODE_INTERSECTION_2L:
                        case CogoLogic.CogoType.CALCMODE_INTERSECTION_2C:
                        case CogoLogic.CogoType.CALCMODE_INTERSECTION_2CT:
                        case CogoLogic.CogoType.CALCMODE_INTERSECTION_CL:
                            GlobalData.CogoIntersectionLogic = view.AllData.CogoIntersectionLogic;
                            break;
                    }
                    // The return target is the BackPageType set by the input fragment, for example
                    // CogoIntersection2CFragment for the two-circle mode; nothing is passed
                    // (null).
                    BackToFragmentEx(GlobalData.CogoLogic.BackPageType, null);
                }
                else
                {
                    // When the record fails or is declined, the controls are rebuilt and the user
                    // stays on this tab.
                    ReinitializeControls(Instance);
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 計算結果地図フラグメント
    /// </summary>
    public class CogoResultMapFragment : BaseCoordSelectMapFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The map view is created with null as its second argument; the logic it draws from is
            // supplied later through DrawMap.
            return new CogoResultMapView(dataCenter, null);
        }

        /// <summary>
        /// フラグメントが再開された時に呼び出されます。
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                CogoResultMapView view = Instance as CogoResultMapView;
                if (view != null)
                {
                    // When no CAD control is found for the view's CadControlType, nothing is
                    // drawn.
                    CadControl cadControl = BaseSelectMapFragment.GetCadControl(CadControlImageView, view.CadControlType);
                    if (cadControl != null)
                    {
                        // 共通ロジックの作成
                        var all = new CogoAllLogic(
                            GlobalData.CogoIntersectionLogic, GlobalData.CogoAngleDistanceLogic, GlobalData.StakeoutOffsetLogic, GlobalData.StakeoutRoadPointLogic, GlobalData.StakeoutDivisionLogic);

                        // 太線の描画
                        view.DrawMap(cadControl, GlobalData.CogoLogic, all);
                    }
                }
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        ///  地図上をタップした時に呼び出されます。
        /// </summary>
        protected override void OnCacControlEntityClickedCallback()
        {
            try
            {
                // A tap on the result map only shows a toast; it does not change the selection.
                ShowToast();
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
