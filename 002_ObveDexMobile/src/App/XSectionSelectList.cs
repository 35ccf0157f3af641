/*
 * Shows the road's cross-sections both as a list and as a map so one can be picked. The list view
 * refills its rows from RoadPlanXSectionData in GetData. The map view fills no rows itself; it
 * draws every section on the CAD control in OnCadControlDrawBase. When the user taps entities, it
 * maps the chosen section to its index in the data center's RoadCadControl.XSectionDataAll and
 * hands that index to the handler it received with the first selection. Selection calls go through
 * the control stored during drawing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断図一覧ビュー登録
    /// </summary>
    public class CommonXSectionSelectListView : BaseRoadPlanListView
    {
        public CommonXSectionSelectListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.XSectionSelectTitle;
        }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> datas = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref datas);
                SelectItemData.AddMenuItem(Properties.Resources.RoadManagerMap_XSection, PopupMenuItem.Map, ref datas);

                return datas;
            }
        }

        /// <summary>
        /// ポップアップメニューアイテム
        /// </summary>
        public enum PopupMenuItem
        {
            Detail,
            detail = Detail,
            Map,
            map = Map,
            Unknown,
        }

        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            // When GetInstance gives null, false is returned and the list is left untouched.
            RoadPlanXSectionData roadPlanXSectionData = RoadPlanXSectionData.GetInstance(data);
            if (roadPlanXSectionData != null)
            {
                //リスト出力初期化
                if (viewList != null)
                {
                    // Cleared first so repeated calls do not duplicate rows; a null list still
                    // returns true.
                    viewList.Clear();
                    roadPlanXSectionData.SetViewXSectionListAll(ref viewList);
                }
                return true;
            }
            return false;
        }
    }
    public class CommonXSectionSelectMapView : BaseRoadCadControlSelectXSectionMapView
    {
        public CommonXSectionSelectMapView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.XSectionSelectTitle;
            Initialize();
            if (DataCenter != null && DataCenter.Horizontal != null)
            {
                // The road name is shown above the map only when both the data center and its
                // alignment exist.
                AddTopItem(Properties.Resources.RoadManagerRoad_Name, DataCenter.Horizontal.Name);
            }
        }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewList.Clear();
        }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            //情報なしでtrue返すとListClearされるので、falseにしておく
            return false;
        }
        private EventHandler m_EventHandler;
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            // Only the first non-null handler is kept and later ones are ignored, so every pick
            // reports to the same receiver.
            if (func != null && m_EventHandler == null)
            {
                m_EventHandler = func;
            }

            CadControl.SelectEntityEventArgs args = new CadControl.SelectEntityEventArgs(entList, me);
            // Picks come back through callBack_XSection with the chosen section as the sender.
            RoadCadControl.SelectedXSectionAll(args, new EventHandler(callBack_XSection));
        }

        /// <summary>
        /// 横断選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void callBack_XSection(object sender, EventArgs e)
        {
            try
            {
                //横断選択
                XSection xSection = sender as XSection;
                if (xSection != null)
                {
                    int index = GetSelectedXSectionIndex(xSection);
                    // The index, not the section, is sent as the sender. A section missing from
                    // XSectionDataAll gives -1, and then nothing is sent.
                    if (m_EventHandler != null && index >= 0)
                    {
                        //横断メッセージの送信
                        m_EventHandler.Invoke(index, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of propagating back into the CAD control.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 選択された横断の横断図インデックスを返す
        /// </summary>
        /// <param name="xSection">横断</param>
        /// <returns>横断図インデックス</returns>
        private int GetSelectedXSectionIndex(XSection xSection)
        {
            return GetSelectedXSectionIndexMain(DataCenter, xSection);
        }

        /// <summary>
        /// 選択された横断の横断図インデックスを返す
        /// </summary>
        /// <param name="xSection">横断</param>
        /// <returns>横断図インデックス</returns>
        private static int GetSelectedXSectionIndexMain(DataCenter dataCenter, XSection xSection)
        {
            int index = -1;
            if (dataCenter != null &&
                dataCenter.RoadCadControl != null &&
                dataCenter.RoadCadControl.XSectionDataAll != null &&
                xSection != null)
            {
                // Matched by XSectionID, and the index stays -1 when any object in the chain is
                // null.
                index = dataCenter.RoadCadControl.XSectionDataAll.FindIndex(input => input.XSection.XSectionID == xSection.XSectionID);
            }
            return index;
        }

        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                RoadCadControl roadCadControl = cadcontrol as RoadCadControl;
                if (roadCadControl != null)
                {
                    // Kept for OnCadControlEntitySelected, which routes taps through this control.
                    RoadCadControl = roadCadControl;

                    //横断図描画
                    roadCadControl.DrawXSectionAll(DataCenter);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// レイヤ削除
        /// </summary>
        /// <param name="cadControl">[in] 対象CadControlオブジェクト</param>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            try
            {
                //描画情報初期化
                RoadCadControl roadCadControl = cadControl as RoadCadControl;
                if (roadCadControl != null)
                {
                    // Hides the road layer rather than deleting anything, and controls of any
                    // other type are ignored.
                    roadCadControl.VisibleRoadLayer = false;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
