
/*
 * Map screen that draws a single cross-section. Its view comes from GlobalData.DataEditLogic, and
 * start-up sets which buttons are visible. After each CAD draw step, the view draws the element at
 * its own Index into the cross-section CAD control, and the controls are then reloaded.
 */
using ObveDex.Mobile.Cad;


namespace MelteRex.Droid
{
    public class DataEditXSecRoadXSecMapFragment : BaseXSecRoadMapFragment
    {
        /// <summary>表示データクラスのインスタンスを生成する</summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>表示データクラスのインスタンス</returns>
        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecRoadXSecMapView();
        }

        #region 継承関数

        /// <summary>開始</summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // 表示ボタンの制御
                OnVisibleButton();
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region 継承関数(共通処理)

        /// <summary>CadControlに値セット後、描画を行う毎の処理</summary>
        /// <param name="cadControlImageView">CadControl制御情報</param>
        protected override void OnCadControlDrawNext(CadControlImageView cadControlImageView)
        {
            try
            {
                // DataEditXSecRoadXSecManagerListFragment opens this screen after loading the
                // chosen entry with GetXSecData, passing its index.
                var viewInstance = this.Instance as ObveDex.Mobile.App.DataEditXSecRoadXSecMapView;
                var xSectionCadControl = cadControlImageView.XSectionCadControl;

                // Drawing is skipped when the view has another type or the image view has no
                // cross-section CAD control.
                if ((viewInstance != null) && (xSectionCadControl != null))
                {
                    // DrawElement receives the local variable by ref;
                    // cadControlImageView.XSectionCadControl itself is not reassigned here.
                    viewInstance.DrawElement(viewInstance.Index, ref xSectionCadControl);

                    // Controls are reloaded on every draw step, not just once at start-up.
                    ReinitializeControls(viewInstance);
                }
            }
            catch (System.Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
