/*
 * Lets the user pick computed division points from either a list tab or a map tab. Both tabs build
 * their views from the same GlobalData.StakeoutDivisionLogic. Each time the checked state changes,
 * each tab sets the OK button from its view's IsOKEnabled. On OK, either tab passes the chosen
 * coordinates to GlobalData.CogoLogic with the division input-points mode. It then records in
 * BackPageType which reference-position fragment matches the division style, and opens the result
 * tabs. After the save, CogoSaveCoordFragment returns to that BackPageType.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using System;
using Android.Widget;
using System.Collections.Generic;
using Common = ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 分割座標選択タブフラグメント
    /// </summary>
    public class CogoDivisionPointsSelectTabFragment : BaseTabFragment
    {
        /// <summary>
        /// フラグメントが作成された時に呼び出されます。
        /// </summary>
        /// <param name="savedInstanceState">フラグメントが再作成された時に、前に取得する状態の分析に使用するマッピング。</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // タブフラグメントコンテンツの作成
                TabContent tab00 = new TabContent(typeof(CogoDivisionPointsSelectListFragment), AppResources.CommonItem_List);
                TabContent tab01 = new TabContent(typeof(CogoDivisionPointsSelectMapFragment), AppResources.CommonItem_Map);

                // タブフラグメントコンテンツコレクションに追加
                TabContentList.Add(tab00);
                TabContentList.Add(tab01);
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 分割座標選択リストフラグメント
    /// </summary>
    public class CogoDivisionPointsSelectListFragment : BaseFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The list view receives the shared division logic without a cast, so it works for the
            // line, circle and curve kinds.
            return new CogoDivisionPointsSelectListView(GlobalData.StakeoutDivisionLogic);
        }

        /// <summary>
        /// フラグメントが表示態勢になった時に呼び出されます。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 決定ボタン
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// フラグメントが再開された時に呼び出されます。
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // 決定ボタン
                VisibleButtonOK = true;
                var view = Instance as CogoDivisionPointsSelectListView;
                if (view != null)
                {
                    // On every resume the view is initialised again and the controls are rebuilt,
                    // so the list matches the shared logic's current state after the map tab or
                    // another screen has changed it.
                    view.OnInitialzeView();
                    ReinitializeControls(view);
                    // OK is enabled only when the view reports enough points selected, as given by
                    // IsOKEnabled.
                    EnabledButtonOK = view.IsOKEnabled;
                }

            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// リストビューアイテムがクリック
        /// </summary>
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // クリック項目の取得
                ViewObject obj = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                // A click does nothing unless both the clicked item is a ViewObject and Instance
                // is the list view.
                CogoDivisionPointsSelectListView view = Instance as CogoDivisionPointsSelectListView;
                if (obj != null && view != null)
                {
                    // The item's checked state is toggled first. Then the controls are rebuilt,
                    // the OK state is recomputed and the display refreshed, in that order, so the
                    // button reflects the new selection.
                    view.ChangeCheckedState(obj);
                    ReinitializeControls(Instance);
                    EnabledButtonOK = view.IsOKEnabled;
                    UpdateDisplay(false);
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 決定ボタンクリック
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                CogoDivisionPointsSelectListView view = Instance as CogoDivisionPointsSelectListView;
                if (view != null)
                {
                    // DoWork gives the selected coordinates, or null to stop without leaving this
                    // screen.
                    List<SurveyCoordinate> coord = view.DoWork();
                    if (coord != null)
                    {
                        // 座標計算ロジックの初期化
                        GlobalData.CogoLogic.SetCoordCalc(coord, CogoLogic.CogoType.CALCMODE_DVISION_INPUT_POINTS);
                        // 中間結果（座標確認点）の入力フラグメント(基準線・円に使用するので、戻るフラグメントを作成する)
                        //   基準線(直線)：　分割計算データ入力 >> 分割計算データ入力（基準線：１点目）>> 分割計算データ入力（基準線：２点目ｍ座標確認リスト　>> ★
                        //   基準円：　　　分割計算データ入力 >> 分割計算データ入力（基準円：中心）>> 分割計算データ入力（基準円：通過点、方向点）>> 座標確認リスト　>> ★
                        //   ★　分割計算データ入力へ戻る
                        switch (GlobalData.StakeoutDivisionLogic.DisisionType)
                        {
                            // BackPageType tells the save fragment where to return after
                            // recording. A division style not listed here leaves BackPageType at
                            // whatever value CogoLogic already held.
                            case BaseStakeoutDivisionLogic.DivisionStyle.Line:
                                GlobalData.CogoLogic.BackPageType = typeof(CogoDivisionLineReferencePositionFragment);
                                break;
                            case BaseStakeoutDivisionLogic.DivisionStyle.Circle:
                                GlobalData.CogoLogic.BackPageType = typeof(CogoDivisionCircleReferencePositionFragment);
                                break;
                            case BaseStakeoutDivisionLogic.DivisionStyle.Curve:
                                GlobalData.CogoLogic.BackPageType = typeof(CogoDivisionCurveReferencePositionFragment);
                                break;
                        }
                        // The result tabs show the record and map views of the coordinates just
                        // passed to CogoLogic.
                        StartFragmentEx(typeof(CogoResultTabFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 分割座標選択地図フラグメント
    /// </summary>
    public class CogoDivisionPointsSelectMapFragment : BaseCoordSelectMapFragment
    {
        /// <summary>
        /// 地図表示範囲を学習するかどうかを取得します
        /// </summary>
        protected override bool SaveZoomRange
        {
            // Returning false means this map does not store its zoom range.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The map view is built from the same shared division logic as the list tab.
            return new CogoDivisionPointsSelectMapView(GlobalData.StakeoutDivisionLogic);
        }

        /// <summary>
        /// フラグメントが表示態勢になった時に呼び出されます。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 決定ボタン
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// フラグメントが再開された時に呼び出されます。
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // 決定ボタン
                VisibleButtonOK = true;
                var view = Instance as CogoDivisionPointsSelectMapView;
                if (view != null)
                {
                    // Only the OK state is refreshed on resume; the controls are not rebuilt here,
                    // unlike in the list tab.
                    EnabledButtonOK = view.IsOKEnabled;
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
                CogoDivisionPointsSelectMapView view = Instance as CogoDivisionPointsSelectMapView;
                if (view != null)
                {
                    // A tap on the map may change the selection, so the controls, the OK state and
                    // the display are refreshed the same way as after a list click.
                    ReinitializeControls(Instance);
                    EnabledButtonOK = view.IsOKEnabled;
                    UpdateDisplay(false);
                }

            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 決定ボタンクリック
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                CogoDivisionPointsSelectMapView view = Instance as CogoDivisionPointsSelectMapView;
                if (view != null)
                {
                    // The OK handling matches the list tab: a null result stays on this screen,
                    // and a list is passed to CogoLogic and followed by the result tabs.
                    List<SurveyCoordinate> coord = view.DoWork();
                    if (coord != null)
                    {
                        // 座標計算ロジックの初期化
                        GlobalData.CogoLogic.SetCoordCalc(coord, CogoLogic.CogoType.CALCMODE_DVISION_INPUT_POINTS);
                        // 中間結果（座標確認点）の入力フラグメント(基準線・円に使用するので、戻るフラグメントを作成する)
                        //   基準線(直線)：　分割計算データ入力 >> 分割計算データ入力（基準線：１点目）>> 分割計算データ入力（基準線：２点目ｍ座標確認リスト　>> ★
                        //   基準円：　　　分割計算データ入力 >> 分割計算データ入力（基準円：中心）>> 分割計算データ入力（基準円：通過点、方向点）>> 座標確認リスト　>> ★
                        //   ★　分割計算データ入力へ戻る
                        switch (GlobalData.StakeoutDivisionLogic.DisisionType)
                        {
                            // BackPageType is chosen by division style here as in the list tab; an
                            // unlisted style leaves it unchanged.
                            case BaseStakeoutDivisionLogic.DivisionStyle.Line:
                                GlobalData.CogoLogic.BackPageType = typeof(CogoDivisionLineReferencePositionFragment);
                                break;
                            case BaseStakeoutDivisionLogic.DivisionStyle.Circle:
                                GlobalData.CogoLogic.BackPageType = typeof(CogoDivisionCircleReferencePositionFragment);
                                break;
                            case BaseStakeoutDivisionLogic.DivisionStyle.Curve:
                                GlobalData.CogoLogic.BackPageType = typeof(CogoDivisionCurveReferencePositionFragment);
                                break;
                        }
                        StartFragmentEx(typeof(CogoResultTabFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
