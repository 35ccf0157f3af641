/*
 * Shows the road plan cross-section on a map, using the view held in
 * GlobalData.JobLogic.RoadPlanData. On each draw callback it asks the view to draw the element at
 * its current Index into the CAD control's XSectionCadControl, then refreshes control state.
 * Buttons are refreshed on start only for standard cross-sections.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路法線横断図地図フラグメントクラス
    /// </summary>
    public class RoadPlanXSectionMapFragment : BaseXSectionMapFragment
    {
        #region "オーバーライド メソッド"
        /// <summary>
        /// 画面表示用のクラスのインスタンスを生成する
        /// </summary>
        /// <returns>画面表示用のクラスのインスタンスを返す</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.RoadPlanData.RoadPlanXSectionMapView;
        }

        /// <summary>
        /// 画面が表示状態になった時に呼び出される
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // Buttons are refreshed through the base OnVisibleButton only when IsUserXSection
                // is false.
                base.OnStart();

                // 標準横断形状の場合
                if (!(Instance as RoadPlanXSectionMapView).IsUserXSection)
                {
                    // ボタン表示更新
                    base.OnVisibleButton();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 次の描画処理のタイミングで呼び出される
        /// </summary>
        /// <param name="cadControlImageView">CADコントロールクラス</param>
        protected override void OnCadControlDrawNext(CadControlImageView cadControlImageView)
        {
            try
            {
                // Drawing uses GlobalData.DataCenter rather than the fragment's own data.
                // ReinitializeControls follows every draw attempt, whatever DrawXSection returns.
                if (Instance is RoadPlanXSectionMapView instance)
                {
                    // 図形を描画する
                    DrawXSection(GlobalData.DataCenter, instance, cadControlImageView);

                    // コントロール状態を更新する
                    ReinitializeControls(Instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region "静的メソッド"
        /// <summary>
        /// 図形を描画する
        /// </summary>
        /// <param name="instance">画面表示用のクラスのインスタンス</param>
        /// <param name="cadControlImageView">CADコントロールクラス</param>
        /// <returns>処理が成功した場合はtrue、それ以外の場合はfalse</returns>
        private static bool DrawXSection(
            DataCenter dataCenter,
            BaseDetailMapView instance,
            CadControlImageView cadControlImageView)
        {
            // Returns false when the image view or instance is null, the control has no
            // XSectionCadControl, or instance is not a RoadPlanXSectionMapView. Otherwise it
            // returns the result of DrawElement for mapView.Index, with cad passed by ref.
            if (cadControlImageView != null && instance != null)
            {
                XSectionCadControl cad = cadControlImageView.XSectionCadControl;
                if ((instance as RoadPlanXSectionMapView) is RoadPlanXSectionMapView mapView &&
                    cad != null && mapView != null)
                {
                    return mapView.DrawElement(
                        dataCenter,
                        mapView.Index,
                        ref cad);
                }
            }
            return false;
        }
        #endregion
    }
}
