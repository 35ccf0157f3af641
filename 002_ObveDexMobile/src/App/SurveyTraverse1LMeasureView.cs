/*
 * A measurement screen for the second face of a traverse observation. On opening it works out the
 * start angle and face, stores the face in TraverseData.FaceDirection, and sends that raw data
 * through the same angle-changed path used for angle updates. The option menu is built by a public
 * static helper that appends items to a given list according to face completion, auto mode and RL
 * mode. When a measurement completes for a record-type target set, the view raises its OK event
 * without waiting for the user.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;
namespace ObveDex.Mobile.App
{
    public class SurveyTraverse1LMeasureView : BaseTraverseMeasureFace2View
    {
        
        #region Constructor

        

        public SurveyTraverse1LMeasureView(DataCenter dataCenter, TSControl tsControl,
            TargetSetData targetSet, TraverseData traverseData)
            : base(dataCenter, tsControl, targetSet, traverseData)
        {
            // The title always names Face2, whatever face TraverseData currently holds.
            this.ViewTitle = GetTitleString(TraverseData.FaceDirectionType.Face2);
        }
        #endregion

        #region Properties

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Items from the base menu come first; the helper only appends after them.
                List<SelectItemData> optionMenuDatas = base.OptionMenuDatas;

                GetOptionMenuDatas(this.TraverseData, this.TSControl, this.MsrMode, ref optionMenuDatas);

                return optionMenuDatas;
            }
        }

        public static void GetOptionMenuDatas(TraverseData traverseData, TSControl tsControl, TraverseData.MeasureMode msrMode,
            ref List<SelectItemData> list)
        {
            // The face last reported by the instrument decides whether the current face still has
            // unfinished measurements.
            TraverseData.FaceDirectionType lastFace = (TraverseData.FaceDirectionType)TSControl.GetAngleFace();
            bool hasInvalid = TraverseDataTool.ChkFaceNoFinish(traverseData, msrMode, lastFace);
            // The horizontal-angle zero setting is offered only while a face is unfinished and the
            // survey is still at the first point (PointIndex 0).
            if (hasInvalid && traverseData.SvyData.PointIndex == 0)
            {
                SelectItemData.AddMenuItem<OptionMenuItem>(Resources.HASetupTitle_HA0, OptionMenuItem.HA0Set, ref list);
            }

            if (IsAddAutoItems(tsControl))
            {
                // OFF offers a start item, and Half and ON both offer a stop item; any other
                // AutoMode value adds nothing.
                switch (traverseData.AutoMode)
                {
                    case TraverseData.AutoModeType.OFF:
                        SelectItemData.AddMenuItem<OptionMenuItem>(Resources.SurveyTraverseMenuItem_AutoMsrStart, OptionMenuItem.AutoModeON, ref list);
                        break;

                    case TraverseData.AutoModeType.Half:
                    case TraverseData.AutoModeType.ON:
                        SelectItemData.AddMenuItem<OptionMenuItem>(Resources.SurveyTraverseMenuItem_AutoMsrStop, OptionMenuItem.AutoModeOff, ref list);
                        break;
                }
            }

            // Flip is appended in every case.
            SelectItemData.AddMenuItem<OptionMenuItem>(Resources.SurveyTraverseMenuItem_Flip, OptionMenuItem.Flip, ref list);

            if (traverseData.SvyData.IsRLMode)
            {
                // Results are reachable only in RL mode, and only once ChkTmsrFinish reports the
                // measurement for this mode as done.
                if (TraverseDataTool.ChkTmsrFinish(traverseData, msrMode))
                {
                    SelectItemData.AddMenuItem<OptionMenuItem>(Resources.SurveyTraverseMenuItem_ToResults, OptionMenuItem.ToResults, ref list);
                }
            }            
        }
        #endregion

        #region Override methods

        public override void OnInitialzeView()
        {            
            base.OnInitialzeView();
            TraverseData.FaceDirectionType targetFace = TraverseData.FaceDirectionType.None;
            // CalStartAngle fills targetFace through its ref argument, so the face is stored
            // before OnAngleChangedMain runs with the returned raw data.
            TsuikaiTSRawData targetTSRawData = TraverseDataTool.CalStartAngle(this.TraverseData, this.MsrMode, ref targetFace);
            this.TraverseData.FaceDirection = targetFace;

            this.OnAngleChangedMain(targetTSRawData);
        }

        internal override void OnInitViewItems()
        {
            // Clearing first keeps the list at exactly one display item however often this runs.
            this.ListDspData.Clear();

            MeasureDataTool data1 = GetViewItems1(TraverseData, this);
            this.ListDspData.Add(data1);
        }

        public override void OnAngleChanged()
        {
            // Errors are shown to the user rather than passed on to the caller.
            try
            {
                base.OnAngleChanged();
                this.OnAngleChangedMain(this.TraverseTSRawData);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                base.OnMeasureCompleted(tsRawData);
                // For a record-type target set the OK event is raised at once; with no subscriber
                // the null-conditional call does nothing.
                if (this.TargetSetData.RecordType == TargetSetData.TargetRecordType.Record)
                {
                    ButtonOKClick?.Invoke(this, EventArgs.Empty);
                    return;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region Debug
        /// <summary>
        /// Copies target height, target type, accuracy, prism constant and a UTC timestamp into the
        /// passed raw data in place, taking them from the stored point that matches the angle's
        /// source point. Nothing changes when the point or the raw data is missing, or when no
        /// slope distance was measured.
        /// </summary>
        public void Get1LDataForTest(ref TsuikaiTSRawData traverseTSRawData)
        {
            TraverseData traversedata = this.TraverseData;

            int pointName = TraverseDataTool.SrcAnglePointName(traversedata, traverseTSRawData, this.MsrMode);
            TraversePointData pointDataItem = Util.Find<TraversePointData>(traversedata.SvyData.PointDataList, pointName);
            if(pointDataItem != null && traverseTSRawData !=null)
            {
                // We do this only if we have a SD at this point
                if (traverseTSRawData.SlopeDistance.HasValue == true)
                {
                    traverseTSRawData.TargetHeight = pointDataItem.TargetHeight;
                    traverseTSRawData.SetTargetType(pointDataItem.TargetType);
                    traverseTSRawData.SetAccuracy(pointDataItem.Accuracy);
                    traverseTSRawData.SetPrismConst(pointDataItem.PrismConst);
                    traverseTSRawData.SetTimeStamp(DateTime.UtcNow);
                }
            }
        }
        #endregion
    }
}
