/*
 * Provides the shared map view for a road cross-section: it draws through an XSecRoadCadDrawTool,
 * offers an Edit/Delete popup for a measurement pole, and deletes poles. The CAD control is passed
 * to the base as the XSection type. A derived class assigns the CadControl property while drawing,
 * and selection lookup, the toast text and redraw after delete all read it. Selecting a line
 * entity only does something when PoleMode is true. In that case the matching pole is kept in
 * SelectedData and the caller's callback receives the screen point for the context menu.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
    /// <summary>
    ///  [メニュー]応用測量_道路XSEC_図形表示
    /// </summary>
    public abstract class BaseXSecRoadMapView : BaseDetailMapView
    {
        #region Constants

        /// <summary>
        /// Each alias holds the same value as the member it follows (Edit and PopupMenu_Edit are 0,
        /// Delete and PopupMenu_Delete are 1), so a selection stored under either name compares
        /// equal.
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// 編集
            /// </summary>
            Edit,
            PopupMenu_Edit = Edit,
            /// <summary>
            /// 削除
            /// </summary>
            Delete,
            PopupMenu_Delete = Delete,
        }

        #endregion

        #region Constructors  
        /// <summary>
        /// The flag argument becomes PoleMode; DataEditXSecRoadXSecMapView passes false, so pole
        /// selection is off in that view.
        /// </summary>
        public BaseXSecRoadMapView(DataCenter dataCenter, RoadPlanXSectionData roadPlanXSectionData
                                  , XSection xSection, bool flag)
                                  : base(dataCenter, roadPlanXSectionData, CadControl.Type.XSection)
        {
            DataCenter = dataCenter;
            XSection = xSection;
            ViewTitle = Properties.Resources.DataEditSubMenuXSection_RoadData;

            // The top item starts empty; OnInitialzeView later writes the section name into it
            // through ViewTopitemName.
            AddTopItem(Properties.Resources.CommonRoad_XSectionName, string.Empty);

            // 描画クラス
            XSecCadDrawTool = new XSecRoadCadDrawTool(DataCenter);
            PoleMode = flag;
        }
        #endregion

        #region Properties

        protected XSection XSection { get; set; }
        protected XSecRoadCadDrawTool XSecCadDrawTool { get; private set; }
        /// <summary>
        /// In the shown code only derived classes assign this, as DataEditXSecRoadXSecMapView does
        /// in OnCadControlDrawBase, and several members here read it.
        /// </summary>
        protected CadControl CadControl { get; set; }
        protected bool PoleMode { get; private set; }

        /// <summary>
        /// Holds the pole found by the last successful line selection and is reset to null after a
        /// successful Delete.
        /// </summary>
        public XRadialMeasurePole SelectedData { get; set; }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> dataList = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref dataList);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref dataList);
                return dataList;
            }
        }
        #endregion

        #region Methods

        public override void OnInitialzeView()
        {
            base.OnInitialzeView();
            ViewTopitemName.TextData = (XSection != null) ? XSection.Name : string.Empty;
        }
     
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            try
            {
                // With PoleMode false or a null list the selection is ignored and no menu callback
                // fires.
                if (entList != null && PoleMode)
                {
                    foreach (var item in entList)
                    {
                        if (item.Type == CadEntity.EntityType.Line)
                        {
                            var ent = item as CadLineEntity;
                            if (ent != null)
                            {
                                // コンテキストメニュー用に、図形データを探しておく
                                var xRadialMeasurePole = XSecCadDrawTool.FindSelectedData(ent,CadControl);
                                // Line entities that match no pole are skipped, and the loop moves
                                // on to the next entity.
                                if (xRadialMeasurePole != null)
                                {
                                    SelectedData = xRadialMeasurePole;

                                    Point locationStart = CadControl.CoordinateToDevice(ent.LocationStart);
                                    Point locationEnd = CadControl.CoordinateToDevice(ent.LocationEnd);
                                    // The menu anchors at the leftmost X and the larger device Y,
                                    // which is the lower end on screen; for ends (10,50) and
                                    // (40,20) the point is (10,50).
                                    int x = (locationStart.X < locationEnd.X) ? locationStart.X : locationEnd.X;
                                    int y = (locationStart.Y > locationEnd.Y) ? locationStart.Y : locationEnd.Y;
                                    Point menuPos = new Point(x, y);
                                    if (func != null)
                                    {
                                        func(menuPos, EventArgs.Empty);
                                    }
                                    // Only the first matching line is used, so one click opens at
                                    // most one menu.
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are shown to the user and not rethrown, so the caller's menu callback
                // is simply not reached.
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnDeleteLayer(CadControl cadControl)
        {
            /// 削除無効の場合があるので、layerの削除は行わない
        }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // The base view builds no list rows; derived views override this to pick their section
            // by index.
            return false;
        }

        /// <summary>
        /// Passes the selection event, the current section and the stored CadControl on to the draw
        /// tool.
        /// </summary>
        public void SetCadControlEntitySelected(CadControl.SelectEntityEventArgs e)
        {
            // 選択時の情報を渡す
            XSecCadDrawTool.SetSelectedItemInfo(e, XSection,CadControl);
        }

        protected override string OnCreateShowToastMessage()
        {
            // When CadControl is null or is not an XSectionCadControl, the toast text is empty.
            XSectionCadControl roadCadControl = CadControl as XSectionCadControl;
            if (roadCadControl != null)
            {
                return roadCadControl.SelectedItemMessage;
            }

            return string.Empty;
        }

        public async System.Threading.Tasks.Task<bool> Delete(int poleID)
        {
            if (XSection != null && XSecCadDrawTool != null)
            {
                // On success the view redraws through OnCadControlDrawBase with the stored control
                // and clears the selection; a null section, a null tool or a failed delete returns
                // false.
                var ret = await XSecCadDrawTool.DeletePoleData(DataCenter, XSection, poleID);

                if (ret)
                {
                    // 表示データの変更があったため、再描画する
                    OnCadControlDrawBase(CadControl);
                    SelectedData = null;

                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
