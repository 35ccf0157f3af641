/*
 * Draws one cross-section point set, chosen by this view's Index, into an XSectionCadControl and
 * fills the screen's top item with the set's name. GetData looks the point set up in the
 * management data and reports whether it exists. OnCadControlDrawBase keeps the canvas for the
 * base class's selection and delete logic, then hands the drawing to a static DrawElement. That
 * static method also serves the public overload that takes an explicit index and canvas.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /*****************************************************************/
    /// <summary>
    /// 横断図地図画面クラス
    /// </summary>
    /*****************************************************************/
    public class DataEditXSecWidthXSecMapView : BaseXSecWidthMapView
    {
        /*****************************************************************/
        /// <summary>
        /// construcotr
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data">BaseLogicData（XSecManageData）</param>
        /// <param name="flag">クロスセクションの表示項目設定が「ポール使用」かそうでないか(true:ポール使用)</param>
        /*****************************************************************/
        public DataEditXSecWidthXSecMapView(DataCenter dataCenter, BaseLogicData data, bool flag)
            : base(dataCenter, data, flag)
        {
        }

        /*****************************************************************/
        /// <summary>
        /// データ設定処理
        /// </summary>
        /// <param name="data">BaseLogicData（XSecManageData）</param>
        /// <param name="index">測量結果ID</param>
        /// <param name="viewList">ViewObject</param>
        /// <returns>結果</returns>
        /*****************************************************************/
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            XSecWidthManageData xSecData = XSecWidthManageData.GetInstance(data);

            if (xSecData != null)
            {
                // The index is resolved against the set's point list with Util.Find; a null result
                // makes GetData return false.
                var xMeasurePnts = Util.Find(xSecData.ListPnts, index);

                if (xMeasurePnts != null)
                {
                    // View画面へデータ設定
                    if (viewList != null)
                    {
                        // The name is set only when viewList is given, but true is returned once
                        // the point set is found either way.
                        ViewTopitemName.TextData = xMeasurePnts.Name;
                    }
                    return true;
                }
            }

            return false;
        }

        /*****************************************************************/
        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="cadControl">描画キャンバス</param>
        /*****************************************************************/
        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            try
            {
                // The canvas must be stored first: the base class's selection handling and
                // DeletePoleData use CadControl, and the draw call below reads it.
                CadControl = cadControl;
                // Index and LogicData are this view's stored values, so the set that is drawn is
                // the one GetData looks up.
                DrawElement(DataCenter, CadControl, XSecCadDrawTool, LogicData, Index);
            }
            catch (System.Exception ex)
            {
                // A drawing failure is reported in a message box instead of propagating.
                MesBox.ShowUnexpected(ex);
            }
        }

        /*****************************************************************/
        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="cadControl">描画キャンバス</param>
        /// <param name="xSecCadDrawTool"></param>
        /// <param name="logicData"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        /*****************************************************************/
        private static bool DrawElement(DataCenter dataCenter, CadControl cadControl, XSecWidthCadDrawTool xSecCadDrawTool, BaseLogicData logicData, int index)
        {
            // A canvas that is not an XSectionCadControl makes this cast null, so nothing is drawn
            // and false is returned.
            var xSectionCadControl = cadControl as XSectionCadControl;
            var listPnts = XSecWidthManageData.GetInstance(logicData).ListPnts;
            var xMeasurePnts = Util.Find(listPnts, index);

            // False is also returned, without drawing, when no point set matches the index.
            if (xMeasurePnts != null && xSectionCadControl != null)
            {
                // XSectionCadControlに対して描画するだけ
                return xSecCadDrawTool.DrawElement(dataCenter, xMeasurePnts, ref xSectionCadControl);
            }

            return false;
        }

        /*****************************************************************/
        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="index">測量結果ID</param>
        /// <param name="roadCadControl">描画キャンバス</param>
        /// <returns>結果</returns>
        /*****************************************************************/
        public bool DrawElement(DataCenter dataCenter, int index, ref XSectionCadControl roadCadControl)
        {
            // This draws with the dataCenter, roadCadControl and index arguments; the draw tool
            // and logic data are the stored ones.
            return DrawElement(dataCenter, roadCadControl, XSecCadDrawTool, LogicData, index);
        }
    }
}
