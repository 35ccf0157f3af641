/*
 * Shows one cross-section as a drawing. GetData chooses the cross-section through
 * RoadPlanXSectionData.GetViewXSection, either the one at an index in the list or UserXSection
 * when IsUserXSection is set. It stores the choice in XSection and writes its name into the top
 * item. DrawElement and OnCadControlDrawBase both pass the stored XSection to
 * XSectionCadControl.SetupData, so the base draw shows nothing until a GetData call has succeeded.
 * OnDeleteLayer removes what SetupData set up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／横断：横断図
    /// </summary>
    public class RoadPlanXSectionMapView : BaseDetailMapView
    {
        public RoadPlanXSectionMapView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data, CadControl.Type.XSection)
        {
            this.ViewTitle = Properties.Resources.RoadManagerMap_XSection;
            // The top item starts empty; GetData later writes the cross-section name into it
            // through ViewTopitemName.
            AddTopItem(Properties.Resources.CommonRoad_XSectionName, string.Empty);
        }

        /// <summary>
        /// 一覧の横断面ではなく UserXSection を表示するか
        /// </summary>
        public bool IsUserXSection { get; set; }

        /// <summary>
        /// ユーザーが選んだ横断面
        /// </summary>
        public XSection UserXSection { get; set; }

        /// <summary>
        /// 表示中の横断面
        /// </summary>
        private XSection XSection { get; set; }

        /// <returns>true:成功、false:失敗</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            XSection = RoadPlanXSectionData.GetViewXSection(DataCenter, data, index, IsUserXSection, UserXSection);
            if (XSection == null)
            {
                // XSection is null at this point, so OnCadControlDrawBase draws nothing until a
                // later call succeeds.
                return false;
            }
            if (ViewTopitemName != null)
            {
                ViewTopitemName.TextData = XSection.Name;
            }
            return true;
        }

        /// <summary>
        /// 一覧の index 番目の横断面を横断図に描く
        /// </summary>
        public bool DrawElement(DataCenter dataCenter, int index, ref XSectionCadControl cadControl)
        {
            List<BaseViewObject> list = ViewList;
            // A null control returns before GetData runs, so XSection keeps its earlier value. The
            // list is passed only because GetData's signature takes it by ref.
            if (cadControl == null || !GetData(LogicData, index, ref list))
            {
                return false;
            }
            cadControl.SetupData(XSection);
            return true;
        }

        /// <summary>
        /// CAD描画(基本)：横断図を描く
        /// </summary>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                XSectionCadControl xSectionCadControl = cadcontrol as XSectionCadControl;
                if (xSectionCadControl != null && XSection != null)
                {
                    xSectionCadControl.SetupData(XSection);
                }
            }
            catch (Exception ex)
            {
                // Errors raised while setting up the drawing are shown to the user instead of
                // propagating out of the draw callback.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 横断図は表示だけで、図形を選んでもメニューは出さない
        /// </summary>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
        }

        /// <summary>
        /// 横断図のレイヤーを消す
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            XSectionCadControl xSectionCadControl = cadControl as XSectionCadControl;
            if (xSectionCadControl != null)
            {
                xSectionCadControl.DeleteSetupData();
            }
        }
    }
}
