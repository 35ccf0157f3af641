/*
 * Draws the selected road cross-section on the CAD canvas and puts its name in the header. The
 * constructor hands the road data's cross-section to the base map view, and each background redraw
 * stores the supplied CAD control before drawing the section's shapes on it.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

using BaseApp = ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 断面：道路、条件設定、地図を表示するView
    /// </summary>
    public class DataEditXSecRoadDataManagerMapView : BaseXSecRoadMapView
    {
        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">内部データベース管理</param>
        /// <param name="xSecRoadData">XSecRoad の情報</param>
        public DataEditXSecRoadDataManagerMapView(DataCenter dataCenter, XSecRoadData xSecRoadData)
            : base(dataCenter, null, xSecRoadData.GetXSection(), true)
        {
            ViewTitle = BaseApp.Resources.DataEditSubMenuXSection_RoadData;
        }
        #endregion Constructor

        #region CAD Control 関係
        /// <summary>
        /// 背景の更新を行う処理イベント
        /// </summary>
        /// <param name="cadControl">CadControl のインスタンス</param>
        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            try
            {
                // Output member
                CadControl = cadControl;

                // A missing cross-section shows an empty name instead of throwing.
                ViewTopitemName.TextData = XSection != null ? XSection.Name : string.Empty;

                // 形状の描画
                XSecCadDrawTool.DrawElement(XSection, CadControl);
            }
            catch (System.Exception e)
            {
                // Exceptions from the redraw are reported in a message box and are not rethrown.
                MesBox.ShowUnexpected(e);
            }
        }
        #endregion CAD Control 関係
    }
}
