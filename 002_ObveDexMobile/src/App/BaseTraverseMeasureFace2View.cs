/*
 * Runs the face-2 traverse measurement screen. As the horizontal angle changes, OnAngleChangedMain
 * works out which point is being sighted, makes it current in SvyData.PointIndex, and updates the
 * title, target settings and OK/MSR buttons. DoWork later uses that index to stamp the reading
 * (GetSvyData), strip and save it (AddTsuikaiDataToDBFace2), log it and choose the next page. It
 * then clears the view and sets TraverseAngleUpdate again so live angles flow back in. The first
 * traverse uses GetNextPage1L and later traverses use GetNextPage2RL; half-auto mode turns a
 * Measure result into AutoHalf.
 */
using System;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using CommonSound = ObveDex.Mobile.Common.Sound.CommonSound;

namespace ObveDex.Mobile.App
{
    public abstract class BaseTraverseMeasureFace2View : BaseTraverseMeasureView
    {
        /// <summary>
        /// Raised only after TargetSetData has been updated from the newly sighted point, so
        /// handlers see the new target settings.
        /// </summary>
        public Action<TraversePointData> TargetChangedByAngleChanged;

        public BaseTraverseMeasureFace2View(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet,

            TraverseData traverseData) : base(dataCenter, tsControl, targetSet, traverseData)
        {
        }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        public override MeasureTopViewType MeasureTopViewType
        {
            get { return MeasureTopViewType.Message; }
        }

        #region Program

        /// <summary>
        /// Does nothing unless TraverseData and the reading exist and the horizontal angle has a
        /// value. The buttons are refreshed on every matching reading. The title, point name and
        /// target change are pushed only when the point's message differs from the one shown, so
        /// repeated readings on the same point raise the target change once. With no matching
        /// point, both buttons are disabled and the face-1 prompt is shown.
        /// </summary>
        protected void OnAngleChangedMain(TsuikaiTSRawData traverseTSRawData)
        {
            var traverseData = TraverseData;
            if (traverseData != null && traverseTSRawData != null)
            {
                if (traverseTSRawData.HorizontalAngle.HasValue)
                {
                    var traversePointData = SrcAnglePointName(ref traverseData, traverseTSRawData, MsrMode);
                    if (traversePointData != null)
                    {
                        GetTraversePointData(traversePointData);

                        if (TitleMessage.TextMain != BaseMeasure.MeasureMessage(traversePointData.PointName))
                        {
                            TitleMessage.TextMain = BaseMeasure.MeasureMessage(traversePointData.PointName);
                            PointName.Item = traversePointData.PointName;
                            OnTargetChangedByAngleChanged(traversePointData);
                        }
                    }
                    else
                    {
                        TitleMessage.TextMain = Resources.StationMessage_MeasureFace1;
                        ButtonMSR.Enabled = false;
                        ButtonOK.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// The index from TraverseDataTool is stored as PointIndex only when a point is found, so a
        /// miss keeps the previous index. Returns null when data is missing or no point matches.
        /// </summary>
        private static TraversePointData SrcAnglePointName(ref TraverseData traverseData,
            TsuikaiTSRawData traverseTSRawData, TraverseData.MeasureMode msrMode)
        {
            if (traverseData != null && traverseData.SvyData != null && traverseData.CurrentTraverseConformPrm != null
                && traverseTSRawData != null)
            {
                var pointIndex = TraverseDataTool.SrcAnglePointName(traverseData, traverseTSRawData, msrMode);
                var traversePointData = Util.Find(traverseData.SvyData.PointDataList, pointIndex);
                if (traversePointData != null)
                {
                    traverseData.SvyData.PointIndex = pointIndex;
                }

                return traversePointData;
            }

            return null;
        }

        /// <summary>
        /// Copies the raw data recomputed for the current face into the debug buffer, then sets the
        /// buttons. On the first traverse they come from the first point item's SDistance1R via
        /// SetMeasureOK; if that item is missing, the buttons keep their state. On later traverses
        /// OK is on and MSR is off. Returns its argument.
        /// </summary>
        private TraversePointData GetTraversePointData(TraversePointData pntData)
        {
            var traverseData = TraverseData;
            if (pntData != null)
            {
                TraverseTSRawDataDebug.Copy(TraverseDataTool.CalTraverseTSRawData(traverseData,
                    traverseData.FaceDirection));
                if (Is1L(traverseData))
                {
                    var pointItem = Util.Find(pntData.PointItemList, 0);
                    if (pointItem != null)
                    {
                        bool buttonOKEnabled;
                        bool buttonMsrEnabled;
                        SetMeasureOK(pointItem.SDistance1R, false, traverseData.CurrentTraverseConformPrm.SdSetNum,
                            out buttonOKEnabled,
                            out buttonMsrEnabled);
                        ButtonOK.Enabled = buttonOKEnabled;
                        ButtonMSR.Enabled = buttonMsrEnabled;
                    }
                }
                else
                {
                    ButtonOK.Enabled = true;
                    ButtonMSR.Enabled = false;
                }
            }

            return pntData;
        }

        private static bool Is1L(TraverseData traverseData)
        {
            return traverseData != null && traverseData.CurrentTraverseNum == 1;
        }

        /// <summary>
        /// Traced with isFace1 false, as the only caller passes it. With no distance yet, OK is on
        /// and MSR is off. With a distance and sdSetNum 1, the result is the same. With a distance
        /// and sdSetNum 2, OK is off and MSR is on.
        /// </summary>
        private static void SetMeasureOK(Distance sDistance1R, bool isFace1, int sdSetNum, out bool buttonOKEnabled,
            out bool buttonMsrEnabled)
        {
            buttonOKEnabled = true;
            buttonMsrEnabled = false;

            if (sDistance1R.HasValue)
            {
                if (sdSetNum == 1)
                {
                    if (isFace1)
                    {
                        buttonOKEnabled = false;
                        buttonMsrEnabled = true;
                    }
                }
                else
                {
                    buttonOKEnabled = false;
                    buttonMsrEnabled = true;
                }
            }
        }

        /// <summary>
        /// Target type is converted through TargetSetTool. Any exception, including one from an
        /// event handler, is shown to the user and not rethrown.
        /// </summary>
        protected virtual void OnTargetChangedByAngleChanged(TraversePointData traversePointData)
        {
            try
            {
                TargetSetData.Accuracy = traversePointData.Accuracy;
                TargetSetData.TargetType = TargetSetTool.MeasureTargetToTargetType(traversePointData.TargetType);
                TargetSetData.PrismConst = traversePointData.PrismConst;
                TargetSetData.HeightTarget = traversePointData.TargetHeight;
                TargetChangedByAngleChanged?.Invoke(traversePointData);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Returns TraversePage.None and empties TraverseTSRawData when data is missing, the
        /// vertical angle does not fit the expected face (CheckFaceDirection shows the warning), or
        /// the save fails. Setting TraverseAngleUpdate at the end undoes OnMeasureCompleted, which
        /// had frozen the shown values.
        /// </summary>
        public TraversePage DoWork()
        {
            var traverseData = TraverseData;
            if (traverseData != null && TraverseTSRawData != null)
            {
                traverseData.TraverseTSRawData.Copy(TraverseTSRawData);
                var traverseTSRawData = traverseData.TraverseTSRawData;
                if (CheckFaceDirection(traverseData.FaceDirection, traverseTSRawData))
                {
                    GetSvyData(traverseData, ref traverseTSRawData);
                    if (AddTsuikaiDataToDBFace2(ref traverseData, MsrMode, ref traverseTSRawData))
                    {
                        // Log
                        SurveyTraverse1RMeasureView.WriteToLog_MeasureData(DataCenter,
                            traverseData.TraverseTSRawData);

                        // Stores a new TsuikaiTSRawData built from the saved reading.
                        traverseData.TraverseTSRawData = new TsuikaiTSRawData(traverseTSRawData);

                        // 1L, and only the first point.
                        if (traverseData.CurrentTraverseNum == 1
                            && traverseData.SvyData.PointIndex == 0
                            && traverseData.SvyData.PointDataList.Count == 1)
                        {
                            // Only the first point of the first traverse, with exactly one point
                            // listed, turns on RL mode. With it on, GetNextPage1L returns Measure
                            // instead of Results once all points are done.
                            traverseData.SvyData.IsRLMode = true;
                        }

                        // Current Set's remain
                        var tranversePage = GetNextPageMain(ref traverseData);

                        // Save and Update Some Data;
                        TraverseData = traverseData;

                        // Re-runs point detection before the buffer is cleared, so the title,
                        // buttons and target settings follow the PointIndex the save may have
                        // moved.
                        OnAngleChangedMain(TraverseTSRawData);

                        ClearMsrData(true);

                        MesBox.ShowToast(Resources.CommonMessage_RecordData, // Success recording point data
                            CommonSound.SKY_Stt, null);

                        TraverseAngleUpdate = true;
                        return tranversePage;
                    }
                }
            }


            TraverseTSRawData.Empty();
            return TraversePage.None;
        }

        public TraversePage GetNexPage()
        {
            var traverseData = TraverseData;
            return GetNextPageMain(ref traverseData);
        }


        /// <summary>
        /// Example: on the first traverse with AutoMode Half, a Measure result from GetNextPage1L
        /// becomes AutoHalf. Kakusa, Results and Flip pass through unchanged.
        /// </summary>
        private TraversePage GetNextPageMain(ref TraverseData traverseData)
        {
            var traversePage = TraversePage.None;
            if (Is1L(traverseData))
            {
                traversePage = GetNextPage1L(MsrMode, ref traverseData);
            }
            else
            {
                traversePage = GetNextPage2RL(MsrMode, ref traverseData);
            }

            if (traverseData.AutoMode == TraverseData.AutoModeType.Half && traversePage == TraversePage.Measure)
            {
                traversePage = TraversePage.AutoHalf;
            }

            return traversePage;
        }

        /// <summary>
        /// Leaves the reading untouched when there is no current point. Face1 follows the face type
        /// derived from the reading itself, not TraverseData.FaceDirection. A reading without a
        /// slope distance gets an empty prism constant and the current UTC time. BackSignt is true
        /// only at PointIndex 0.
        /// </summary>
        public static void GetSvyData(TraverseData traverseData, ref TsuikaiTSRawData traverseTSRawData)
        {
            var pntData = TraverseDataTool.GetTraversePointData(traverseData);
            if (pntData != null)
            {
                // Face 1/2
                var faceType = TraverseDataTool.GetFaceDirectionType(traverseTSRawData);
                traverseTSRawData.Face1 = faceType == TraverseData.FaceDirectionType.Face1;

                traverseTSRawData.InputSD = false;
                traverseTSRawData.InputVA = false;

                // TraverseTS. SD
                if (!traverseTSRawData.SlopeDistance.HasValue)
                {
                    traverseTSRawData.SetPrismConst(Distance.DataEmpty);
                    traverseTSRawData.SetTimeStamp(DateTime.UtcNow);
                }

                traverseTSRawData.TsuikaiNumber = traverseData.CurrentTraverseNum;
                traverseTSRawData.SurveyType = traverseData.CurrentTraverseConformPrm.TkSurveyType;
                traverseTSRawData.BackSignt = traverseData.SvyData.PointIndex == 0;
                traverseTSRawData.PointName = pntData.PointName;
                traverseTSRawData.ValidData = true;
                traverseTSRawData.RetryData = false;

                traverseTSRawData.TargetHeight = pntData.TargetHeight;
            }
        }

        /// <summary>
        /// Merges the point's control data, strips what its record kind does not keep, and saves.
        /// Only on success is the reading stored on traverseData. Returns false when there is no
        /// current point.
        /// </summary>
        public static bool AddTsuikaiDataToDBFace2(ref TraverseData traverseData, TraverseData.MeasureMode msrMode,
            ref TsuikaiTSRawData traverseTSRawData)
        {
            var pntData = TraverseDataTool.GetTraversePointData(traverseData);
            if (pntData != null)
            {
                pntData.GetCtrlData(ref traverseTSRawData);
                SetRawDataNormalRecord(pntData.RecordKind, ref traverseTSRawData);
                if (AddTsuikaiDataToDBMain(ref traverseData, msrMode, ref traverseTSRawData))
                {
                    traverseData.TraverseTSRawData = traverseTSRawData;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Point type 2 loses both slope distances whatever the kind. HaVa drops both distances. Ha
        /// also drops the vertical angle, keeping only the horizontal one. HaVaSd and any other
        /// kind keep everything.
        /// </summary>
        private static void SetRawDataNormalRecord(TraversePointData.Record_Kind recKind,
            ref TsuikaiTSRawData traverseTSRawData)
        {
            if (traverseTSRawData.PointType == 2)
            {
                traverseTSRawData.SetSlopeDistance(Distance.DataEmpty);
                traverseTSRawData.SetSlopeDistance2(Distance.DataEmpty);
                return;
            }

            switch (recKind)
            {
                case TraversePointData.Record_Kind.HaVa:
                    traverseTSRawData.SetSlopeDistance(Distance.DataEmpty);
                    traverseTSRawData.SetSlopeDistance2(Distance.DataEmpty);
                    break;
                case TraversePointData.Record_Kind.Ha:
                    traverseTSRawData.SetAngle(traverseTSRawData.HorizontalAngle, Angle.DataEmpty);
                    traverseTSRawData.SetSlopeDistance(Distance.DataEmpty);
                    traverseTSRawData.SetSlopeDistance2(Distance.DataEmpty);
                    break;
                case TraversePointData.Record_Kind.HaVaSd:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns Measure until both faces are done. With one point, a false CalSetKakusa gives
        /// Measure and a true one gives Kakusa. With several points all measured, it computes the
        /// traverse difference and returns Results, or Measure in RL mode. Otherwise the set check
        /// decides, as it does for one point.
        /// </summary>
        public static TraversePage GetNextPage1L(TraverseData.MeasureMode msrMode, ref TraverseData traverseData)
        {
            if (TraverseDataTool.ChkF1F2Finish(traverseData))
            {
                if (traverseData.SvyData.PointDataList.Count == 1) // only L
                {
                    if (!TraverseDataTool.CalSetKakusa(ref traverseData, msrMode))
                    {
                        return TraversePage.Measure;
                    }

                    return TraversePage.Kakusa;
                }

                if (TraverseDataTool.ChkTmsrFinish(traverseData, msrMode))
                {
                    TraverseDataTool.CalTuiKakusa(ref traverseData);
                    if (!traverseData.SvyData.IsRLMode)
                    {
                        return TraversePage.Results;
                    }

                    return TraversePage.Measure; // Next "L" or "R" 
                }

                if (!TraverseDataTool.CalSetKakusa(ref traverseData, msrMode))
                {
                    return TraversePage.Measure;
                }

                return TraversePage.Kakusa;
            }

            return TraversePage.Measure;
        }

        /// <summary>
        /// When both faces are done, it returns Results once everything is measured (the
        /// CalSetKakusa result is ignored), otherwise Measure. When only the current face is done,
        /// FaceDirection switches to the other face and Flip is returned, so the next reading must
        /// pass CheckFaceDirection for the new face.
        /// </summary>
        public static TraversePage GetNextPage2RL(TraverseData.MeasureMode msrMode, ref TraverseData traverseData)
        {
            if (TraverseDataTool.ChkF1F2Finish(traverseData))
            {
                if (TraverseDataTool.ChkTmsrFinish(traverseData, msrMode))
                {
                    TraverseDataTool.CalSetKakusa(ref traverseData, msrMode);
                    TraverseDataTool.CalTuiKakusa(ref traverseData);
                    return TraversePage.Results;
                }

                return TraversePage.Measure;
            }

            if (TraverseDataTool.ChkFaceFinish(traverseData, msrMode, traverseData.FaceDirection))
            {
                traverseData.FaceDirection = traverseData.FaceDirection == TraverseData.FaceDirectionType.Face2
                    ? TraverseData.FaceDirectionType.Face1
                    : TraverseData.FaceDirectionType.Face2;

                return TraversePage.Flip;
            }

            return TraversePage.Measure;
        }

        public void DoFlipEx()
        {
            var localTraverseData = TraverseData;
            TraverseAuto.AutoAll_Flip(TSControl, ref localTraverseData);
        }

        #endregion

        #region Debug MSR

        /// <summary>
        /// Debug mode only: keeps the current traverse reading in the debug buffer, empties both
        /// working readings, reinitializes the view and reruns angle handling.
        /// </summary>
        public void CalcDebug()
        {
            var traverseData = TraverseData;
            if (this.DebugPrmIO.IsDebug)
            {
                TraverseTSRawDataDebug.Copy(traverseData.TraverseTSRawData);
                TraverseTSRawData.Empty();
                TSRawData.Empty();
                OnInitialzeView();
                OnAngleChanged();
            }
        }

        #endregion
    }
}
