/*
 * Shows the road's cross sections on a CAD map so the user can pick one for form control, and
 * reports the pick as an index into the cross-section list. OnCadControlDrawBase keeps the
 * RoadCadControl it draws into. An entity selection is passed to that control, whose callback
 * finds the chosen cross section by ID and forwards its index to the handler saved from the first
 * selection. ReDraw marks the map for a single redraw through ReDrawXSectionCtrl.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Class SurveyFormCtrlXSectionSelectMapView
    /// </summary>
    public class SurveyFormCtrlXSectionSelectMapView : BaseRoadCadControlSelectXSectionMapView
    {
        /// <summary>
        /// OptionMenuItem
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// 道路選択
            /// </summary>
            RoadSelect,
            ChangeRoad = RoadSelect,
            ROAD_SELECT = RoadSelect,
        }

        /// <summary>
        ///コンストラクタ
        /// </summary>
        /// <param name="dataCenter">dataCenter info</param>
        /// <param name="data">データスーパークラス</param>
        public SurveyFormCtrlXSectionSelectMapView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            // Initialize leaves an empty field list; the road name is added only when the data
            // center has a Horizontal object.
            ViewTitle = Properties.Resources.SurveyFormCtrl_CtrlXsectionSelect;

            Initialize();

            // 道路をセット
            if (this.DataCenter != null && this.DataCenter.Horizontal != null)
            {
                AddTopItem(Properties.Resources.RoadManagerRoad_Name, this.DataCenter.Horizontal.Name);
            }
        }

        #region << プロパティ定義（View）>>

        /// <summary>
        /// 再表示フラグ
        /// </summary>
        public bool ReDraw { get; set; }

        #endregion

        #region << メソッド定義（初期化）>>

        /// <summary>
        /// Method Initialize
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewList.Clear();
        }

        #endregion

        #region << OverrideMethod定義 >>

        /// <summary>
        /// データを取得します。
        /// </summary>
        /// <param name="data">データスーパークラス</param>
        /// <param name="index">データスーパークラス</param>
        /// <param name="viewList">ViewObjectリスト出力</param>
        /// <returns>成否</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // The map has no list rows, so this always returns false.
            return false;
        }

        /// <summary>
        /// オブジェクト（線形）を表示する
        /// </summary>
        /// <param name="cadcontrol">CADコントロール</param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                RoadCadControl roadCadControl = cadcontrol as RoadCadControl;
                if (roadCadControl != null)
                {
                    // The control is cached here so the selection path and ReDrawXSectionCtrl can
                    // reuse it.
                    RoadCadControl = roadCadControl;
                    roadCadControl.DrawXSectionCtrl(DataCenter);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// エンティティ選択後の動作
        /// </summary>
        /// <param name="entList">オブジェクト</param>
        /// <param name="me">MouseEventArgs</param>
        /// <param name="func">callBackFunction</param>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            if (func != null)
            {
                // Only the first non-null handler is kept; any later one is ignored for the life
                // of the view.
                if (m_EventHandler == null)
                {
                    m_EventHandler = func;
                }
            }

            CadControl.SelectEntityEventArgs tmpArgs = new CadControl.SelectEntityEventArgs(entList, me);
            // Uses the cached RoadCadControl, so the map must have been drawn before a selection
            // arrives.
            RoadCadControl.SelectedXSectionCtrl(tmpArgs, new EventHandler(callBack_XSection));
        }

        private EventHandler m_EventHandler;

        private void callBack_XSection(object sender, EventArgs e)
        {
            try
            {
                XSection xSection = sender as XSection;
                if (xSection != null)
                {
                    // An index of -1 means no match and is not forwarded. The handler receives the
                    // index, boxed, as its sender.
                    int index = GetSelectedXSectionIndex(xSection);
                    if (m_EventHandler != null && index >= 0)
                    {
                        m_EventHandler.Invoke(index, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private int GetSelectedXSectionIndex(XSection xSection)
        {
            return GetSelectedXSectionIndexMain(LogicData as RoadPlanXSectionData, xSection);
        }

        private static int GetSelectedXSectionIndexMain(RoadPlanXSectionData roadPlanXSectionData, XSection xSection)
        {
            int result = -1;

            // Matching is by XSectionID. Example: list IDs 7, 9 and 12 with a selected ID of 9
            // give index 1; an unknown ID or any null input gives -1.
            if (roadPlanXSectionData != null && roadPlanXSectionData.XSectionFromControlList != null && xSection != null)
            {
                // 選択された横断のインデックスを取る
                result = roadPlanXSectionData.XSectionFromControlList.FindIndex(input => input.XSection.XSectionID == xSection.XSectionID);
            }

            return result;
        }

        /// <summary>
        /// 図面の削除
        /// </summary>
        /// <param name="cadControl">CADコントロール</param>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            try
            {
                RoadCadControl roadCadControl = cadControl as RoadCadControl;
                if (roadCadControl != null)
                {
                    // The road layer is hidden rather than removed.
                    roadCadControl.VisibleRoadLayer = false;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region << プロパティ定義（メニュー）　>>

        /// <summary>
        /// Gets option menu data
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var tmpList = new List<SelectItemData>();

                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_Job_RoadSelect, OptionMenuItem.RoadSelect, ref tmpList);

                return tmpList;
            }
        }

        #endregion

        #region << CADControl再表示関連 >>

        /// <summary>
        /// ReDrawXSectionCtrl
        /// </summary>
        public void ReDrawXSectionCtrl()
        {
            // Draws only when ReDraw is set and a control is cached, then clears the flag, so
            // repeated calls redraw once per time the flag is set.
            if (ReDraw && RoadCadControl != null)
            {
                RoadCadControl.DrawXSectionCtrl(DataCenter);
                ReDraw = false;
            }
        }

        #endregion
    }
}
