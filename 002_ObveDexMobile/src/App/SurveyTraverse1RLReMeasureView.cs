/*
 * A re-measurement screen for one traverse point, for either the right face (Face1R) or the other
 * face, as chosen by TraverseData.FaceDirection. Opening it selects the point given by
 * GetSvyPointIndex and sets the message, name and targets for that point. DoWork stores the new
 * reading as retry data, writes it to the database and the log, and picks the next page by face
 * and auto mode. On any failure it empties the raw data and returns TraversePage.None. A static
 * helper marks the earlier stored reading for a point as invalid.
 */
using System;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;
using static ObveDex.Mobile.Common.Sound;
namespace ObveDex.Mobile.App
{
    public class SurveyTraverse1RLReMeasureView : BaseTraverseMeasureFace2View
    {
        public SurveyTraverse1RLReMeasureView(DataCenter dataCenter, TSControl tsControl,
            TargetSetData targetSet, TraverseData traverseData, TraverseData.MeasureMode msrMode)
            : base(dataCenter, tsControl, targetSet, traverseData)
        {
            // The measure mode comes from the caller here rather than from the base view.
            this.MsrMode = msrMode;
            // With no TraverseData the title falls back to Face2, and the re-measure label is
            // appended to it.
            TraverseData.FaceDirectionType face = (this.TraverseData != null)
                                                      ? this.TraverseData.FaceDirection
                                                      : TraverseData.FaceDirectionType.Face2;
            this.ViewTitle = GetTitleStringEx(face);            
        }
        
        public bool IsSD1RHasValue { get; private set; }
        
        public override void OnInitialzeView()
        {
            base.OnInitialzeView();
            int targetIndex = TraverseDataTool.GetSvyPointIndex(this.TraverseData);
            TraversePointData pointDataItem = Util.Find<TraversePointData>(this.TraverseData.SvyData.PointDataList, targetIndex);
            // When no point matches the index, nothing is selected and PointIndex keeps its old
            // value.
            if (pointDataItem != null)
            {
                this.TraverseData.SvyData.PointIndex = targetIndex;
                // Only the first item of PointItemList is checked for a right-face slope distance.
                this.IsSD1RHasValue = pointDataItem.PointItemList[0].SDistance1R.HasValue;
                this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(pointDataItem.PointName);
                PointName.Item = pointDataItem.PointName;
                this.OnTargetChangedByAngleChanged(pointDataItem);
            }
        }
        internal override void OnInitViewItems()
        {
            this.ListDspData.Clear();

            MeasureDataTool data1 = GetViewItems1(this.TraverseData, this);
            this.ListDspData.Add(data1);
        }

        /// <summary>
        /// Declared with new, so a call through a base-class reference runs the base DoWork instead
        /// of this one.
        /// </summary>
        public new TraversePage DoWork()
        {
            if (this.TraverseData != null && this.TraverseTSRawData != null)
            {
                TraverseData targetTraverseData = this.TraverseData;
                targetTraverseData.TraverseTSRawData.Copy(this.TraverseTSRawData);

                //データの入ったSD,HA,Vaをバックアップ
                TraverseSvyData bakSvyData = targetTraverseData.SvyData;
                TsuikaiTSRawData bakTraverseTSRawData = targetTraverseData.TraverseTSRawData;

                if (CheckFaceDirection(targetTraverseData.FaceDirection, bakTraverseTSRawData))
                {
                    GetSvyData(targetTraverseData, ref bakTraverseTSRawData);
                    // The reading is marked as a retry before it is written.
                    bakTraverseTSRawData.RetryData = true;
                    if (BaseTraverseMeasureFace2View.AddTsuikaiDataToDBFace2(ref targetTraverseData, this.MsrMode, ref bakTraverseTSRawData) == true)
                    {
                        SurveyTraverse1RMeasureView.WriteToLog_MeasureData(targetTraverseData.DataCenter, targetTraverseData.TraverseTSRawData);

                        //バックアップしたSD,HA,Vaをデータ制御に渡す
                        targetTraverseData.SvyData = bakSvyData;
                        targetTraverseData.TraverseTSRawData = bakTraverseTSRawData;

                        TraversePage traversePage = GetNextPageMain(ref targetTraverseData);

                        this.TraverseData = targetTraverseData;
                        // Measurement data is cleared only after a successful write, followed by
                        // the record confirmation sound and toast.
                        this.ClearMsrData(true);
                        MesBox.ShowToast(Resources.CommonMessage_RecordData, CommonSound.SKY_Stt, null);
                        return traversePage;
                    }
                }
            }
            // Reached when data is missing, the face check fails or the write fails.
            TraverseTSRawData.Empty();
            return TraversePage.None;
        }

        public static bool UpdateValidData(DataCenter dataCenter, TraversePointData pointDataItem, TraverseData.FaceDirectionType faceDirectionType)
        {
            if (pointDataItem != null)
            {
                TsuikaiTSRawData traverseTSRawData = new TsuikaiTSRawData();

                int rawDataID = 0;
                // Face1R reads the right-face raw data id; every other face uses the left-face id.
                if (faceDirectionType == TraverseData.FaceDirectionType.Face1R)
                {
                    rawDataID = pointDataItem.PointItemList[0].RawDataIdR;
                }
                else
                {
                    rawDataID = pointDataItem.PointItemList[0].RawDataIdL;
                }

                DbTkMeasureData dbTkMeasureData = DbTkMeasureData.SearchDB(dataCenter.DBConnection, rawDataID);
                // Returns true only when a point was given and its raw data record was found and
                // updated.
                if (dbTkMeasureData != null)
                {
                    dbTkMeasureData.ValidData = false;//旧データを無効データに
                    dbTkMeasureData.UpdateToDB(dataCenter.DBConnection);
                    return true;
                }
            }
            return false;
        }

        private TraversePage GetNextPageMain(ref TraverseData traverseData)
        {
            TraversePage nextTraversePage = TraversePage.None;

            if (traverseData.FaceDirection == TraverseData.FaceDirectionType.Face1R)
            {
                nextTraversePage = BaseTraverseMeasureView.GetNextPage1R(this.MsrMode, ref traverseData);
            }
            else
            {
                nextTraversePage = BaseTraverseMeasureFace2View.GetNextPage1L(this.MsrMode, ref traverseData);
            }
            // In half-auto mode a plain Measure page becomes AutoHalf; other pages pass through
            // unchanged.
            if (traverseData.AutoMode == TraverseData.AutoModeType.Half && nextTraversePage == TraversePage.Measure)
            {
                nextTraversePage = TraversePage.AutoHalf;
            }
            return nextTraversePage;

        }

        private string GetTitleStringEx(TraverseData.FaceDirectionType faceDirection)
        {
            // Two spaces separate the face title from the re-measure label.
            return string.Format("{0}  {1}", GetTitleString(faceDirection), Resources.CommonTitle_ReMeasure);
        }
    }
}
