/*
 * Sets up the reference-point screen for a line offset stakeout: the user gives a start point and
 * an end point, plus the reference position (start or end) that the offset is measured from. The
 * constructor keeps the shared BaseStakeoutOffsetLogic and builds one pair of point controls.
 * Survey mode gets measured raw-data controls; any other mode gets coordinate controls.
 * OnInitialzeView copies the logic's values into the controls, and OnGetViewData copies them back.
 * DoWork also checks the points and, in survey mode, turns the raw measurements into coordinates.
 * The reference position type is saved through StakeoutLineOffsetPrmIO so it is reused next time.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Setup offset of reference coordinates
    /// </summary>
    public class StakeoutLineOffsetReferencePositionView : BaseReferencePositionView
    {
        /// <summary>
        /// 画面のデータ更新用の変数
        /// </summary>
        private BaseStakeoutOffsetLogic Data { get; set; }

        /// <summary>
        /// For initialization
        /// </summary>
        protected StakeoutLineOffsetReferencePositionView()
        {
            // none
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public StakeoutLineOffsetReferencePositionView(BaseStakeoutOffsetLogic data)
        {
            Data = data;
            // Only the control pair that matches SelectWayCoord is created; the other pair stays
            // null. Every later method branches on the same field, so this value has to be set on
            // the logic object before construction.
            Initialize(data.DataCenter, data.SelectWayCoord);
        }

        /// <summary>
        /// 画面構築
        /// </summary>
        /// <param name="type"></param>
        private void Initialize(DataCenter dataCenter, BaseReferncePositionData.DefSelectWayCoord type)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.CommonTitle_ReferencePosition;
            LayoutType = LayoutType.Normal;

            //Survey
            if (type == BaseReferncePositionData.DefSelectWayCoord.Survey)
            {
                ViewStartPointMsr = new ViewRawData();
                ViewStartPointMsr.TextMain = Properties.Resources.CommonDetail_StartPoint;
                ViewList.Add(ViewStartPointMsr);
                ViewEndPointMsr = new ViewRawData();
                ViewEndPointMsr.TextMain = Properties.Resources.CommonDetail_EndPoint;
                ViewList.Add(ViewEndPointMsr);
            }
            //選択
            else
            {
                ViewStartPointCoord = new ViewSurveyCoordinate(dataCenter);
                ViewStartPointCoord.TextMain = Properties.Resources.CommonDetail_StartPoint;
                // Each coordinate field gets its own history stack under a fixed key.
                // CheckInputData writes to that stack only after the coordinate passes its check.
                ViewStartPointCoord.StackPath = StackTool.GetStackPath(dataCenter, @"LineOffset\StartPoint");
                ViewList.Add(ViewStartPointCoord);
                ViewEndPointCoord = new ViewSurveyCoordinate(dataCenter);
                ViewEndPointCoord.TextMain = Properties.Resources.CommonDetail_EndPoint;
                ViewEndPointCoord.StackPath = StackTool.GetStackPath(dataCenter, @"LineOffset\EndPoint");
                ViewList.Add(ViewEndPointCoord);
            }
            //CP
            ViewReferencePosition = new ViewReferencePosition();
            // The reference position control is added in both modes, so it is always the last item
            // in ViewList.
            ViewReferencePosition.TextMain = Properties.Resources.CommonCoordType_CP;
            ViewList.Add(ViewReferencePosition);
           
        }

        /// <summary>
        /// Start point measurement position information
        /// </summary>
        public ViewRawData ViewStartPointMsr { get; private set; }
        /// <summary>
        /// End point measurement position information
        /// </summary>
        public ViewRawData ViewEndPointMsr { get; private set; }
        /// <summary>
        /// Start point coordinates
        /// </summary>
        public ViewSurveyCoordinate ViewStartPointCoord { get; private set; }
        /// <summary>
        /// End point coordinates
        /// </summary>
        public ViewSurveyCoordinate ViewEndPointCoord { get; private set; }
        /// <summary>
        /// reference position
        /// </summary>
        public ViewReferencePosition ViewReferencePosition { get; private set; }

        /// <summary>
        /// 処理
        /// </summary>
        public bool DoWork()
        {
            //Acquired from the screen
            var data = this.Data;
            // GetViewData copies the on-screen values into the logic object. CheckInputData then
            // validates those values and, in survey mode, replaces the coordinates.
            this.GetViewData(ref data);

            //Input data check
            return this.CheckInputData(ref data);
        }
        #region public override void OnInitialzeView()
        /// <summary>
        /// 画面データをセット
        /// </summary>
        private void GetViewData(ref BaseStakeoutOffsetLogic data)
        {
            //Save the settings for the next time
            StakeoutLineOffsetPrmIO prm = new StakeoutLineOffsetPrmIO();
            // The saved parameters are read before any are changed, so only ReferencePositionType
            // is changed in what Write later stores. The read happens even when data is null, but
            // nothing is written in that case.
            prm.Read();
            if (data != null)
            {
                // One assignment updates both the saved parameter and the logic object with the
                // selected reference position.
                prm.ReferencePositionType = data.ReferencePositionType = this.ViewReferencePosition.Item;
                prm.Write();

                //Survey
                if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
                {
                    data.RawDataP1 = ViewStartPointMsr.Item;
                    data.RawDataP2 = ViewEndPointMsr.Item;
                }
                else
                {
                    data.CoordP1 = ViewStartPointCoord.Item;
                    data.CoordP2 = ViewEndPointCoord.Item;
                }
            }
        }

        /// <summary>
        /// Checking the input data
        /// </summary>
        /// <returns></returns>
        private bool CheckInputData(ref BaseStakeoutOffsetLogic data)
        {
            // Survey mode: both raw measurements must pass CheckMeasurePoint before any coordinate
            // is calculated. A failure on the start point returns false without checking the end
            // point.
            if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
            {
                //Select the measurement point data
                if (!ReferencePotionTool.CheckMeasurePoint(data.RawDataP1)) return false;
                if (!ReferencePotionTool.CheckMeasurePoint(data.RawDataP2)) return false;

                // Local copies are needed because the ref parameter cannot take a property.
                SurveyCoordinate coordP1 = data.CoordP1;
                SurveyCoordinate coordP2 = data.CoordP2;
                //Calculate the measurement coordinates
                if (ReferencePotionTool.CalcMeasuredPointCoord(data.DataCenter, data.RawDataP1, this.ViewStartPointMsr.TextMain, ref coordP1))
                {
                    // CoordP1 is replaced only when the calculation reports success. Otherwise the
                    // coordinate already held on the logic object stays and is used in the final
                    // comparison.
                    data.CoordP1 = coordP1;
                }
                if (ReferencePotionTool.CalcMeasuredPointCoord(data.DataCenter, data.RawDataP2, this.ViewEndPointMsr.TextMain, ref coordP2))
                {
                    data.CoordP2 = coordP2;
                }
            }
            else
            {
                // Selection mode re-reads both coordinates from the controls, so the check uses
                // the values currently shown.
                data.CoordP1 = ViewStartPointCoord.Item;
                data.CoordP2 = ViewEndPointCoord.Item;
                //Check the coordinate value
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1)) return false;
                if (!ReferencePotionTool.CheckSelectCoord(data.CoordP2)) return false;
                //Writing for the next time
                ViewStartPointCoord.WriteStack();
                ViewEndPointCoord.WriteStack();
            }
           
            //check
            if (!ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP1, data.CoordP2)) return false;

            // Reaching this line means both points are valid and CheckNotEqualCoordinate accepted
            // them as different.
            return true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            var data = this.Data;
            if (data != null)
            {
                // The reference position is restored in both modes. After that, only the control
                // pair created for the current mode is filled.
                this.ViewReferencePosition.Item = data.ReferencePositionType;

                //Survey
                if (data.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.Survey)
                {
                    ViewStartPointMsr.Item = data.RawDataP1;
                    ViewEndPointMsr.Item = data.RawDataP2;
                }
                //選択
                else
                {
                    ViewStartPointCoord.Item = data.CoordP1;
                    ViewEndPointCoord.Item = data.CoordP2;
                }
            }
        }
        /// <summary>
        /// Get the screen data and store it
        /// </summary>
        public override void OnGetViewData()
        {
            // Uses the same copy-back as DoWork, but without validation, so leaving the screen
            // still keeps the entered values.
            var data = this.Data;
            this.GetViewData(ref data);
        }
        #endregion

        #region OptionMenu
        /// <summary>
        /// Get the option menu data
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on each read of the property, so callers get a fresh menu
                // every time.
                List<SelectItemData> menuitems = new List<SelectItemData>();

                //Station
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    // The station setup entry is added only when the connected instrument is not
                    // GNSS. For GNSS the menu is empty.
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_StationSetup
                        , OptionMenuItem.Station, ref menuitems);
                }

                return menuitems;
            }
        }
        /// <summary>
        /// Option menu
        /// </summary>
        public enum OptionMenuItem
        {
            Station = 0,
            /// <summary>
            /// All three names share the value 0, so Station, SelectReferenceStation and
            /// StationSetup compare equal and pick the same menu action.
            /// </summary>
            SelectReferenceStation = Station,
            StationSetup = Station,
        }
        #endregion
    }
}
