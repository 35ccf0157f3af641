/*
 * Shared base for traverse measurement screens. It keeps a traverse-specific reading
 * (TraverseTSRawData) beside the base TSRawData, fills it from distance measurements and angle
 * updates, and tracks which face the telescope is on. TraverseAngleUpdate gates the flow: while
 * true, every angle update overwrites the traverse reading and refreshes the display.
 * OnMeasureCompleted sets it false so measured values stay put until a derived screen saves them.
 * Static helpers check the face, lay out the raw-data page, save a point through
 * TsuikaiDataControl and pick pages, beside menu, flip, auto and debug hooks.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    public abstract class BaseTraverseMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// Starts true. OnMeasureCompleted clears it, and the face-2 view's DoWork sets it again
        /// after saving. While it is false, OnAngleChanged stops copying live angles into
        /// TraverseTSRawData and SetDataString stops refreshing the display.
        /// </summary>
        protected bool TraverseAngleUpdate { get; set; } = true;

        public EventHandler ButtonOKClick;

        /// <summary>
        /// The station handed to every display item in CreateViewString; it is not reassigned in
        /// this class.
        /// </summary>
        private Station _Station = new Station();

        /// <summary>
        /// Takes the reading buffer from traverseData and empties it. It builds its own copy of
        /// targetSet, then overrides RecordType with the stored cross-section measurement setting.
        /// The flip icon goes on the title and point-name menus only for the Auto, L1, L2 and L5
        /// connection styles.
        /// </summary>
        internal BaseTraverseMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet,
            TraverseData traverseData) : base(
            dataCenter, tsControl, targetSet)
        {
            PreMeasureEnabled = false;
            TraverseTSRawData = traverseData.TraverseTSRawData;
            TraverseTSRawData.Empty();
            TraverseData = traverseData;

            var surveyXSectionMeasureSettingParameterIO = new SurveyXSectionMeasureSettingPrmIO();
            surveyXSectionMeasureSettingParameterIO.Read();
            TargetSetData = new TargetSetData();
            TargetSetData.Copy(targetSet);
            TargetSetData.RecordType = surveyXSectionMeasureSettingParameterIO.RecordType;

            TraverseTSRawDataDebug = new TsuikaiTSRawData();

            var connectInstrumnetParameterIO = new ConnectInstrumnetStylePrmIO();
            connectInstrumnetParameterIO.Read();
            var connectInstrumnetStyle = connectInstrumnetParameterIO.ConnectInstrumnetStyle;

            if (connectInstrumnetStyle == ConnectInstrumnetStyle.Auto
                || connectInstrumnetStyle == ConnectInstrumnetStyle.L1
                || connectInstrumnetStyle == ConnectInstrumnetStyle.L2
                || connectInstrumnetStyle == ConnectInstrumnetStyle.L5)
            {
                TitleMessage.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_Flip);
                PointName.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_Flip);
            }
        }

        #region Property

        public TsuikaiTSRawData TraverseTSRawData { get; set; }
        public TsuikaiTSRawData TraverseTSRawDataDebug { get; set; }
        /// <summary>
        /// Changed only in OnAngleChanged, and only while IsFaceChange is true.
        /// </summary>
        public TraverseData.FaceDirectionType TkFaceDirectionType { get; private set; }

        protected TraverseData TraverseData { get; set; }
        protected TraverseData.MeasureMode MsrMode { get; set; }

        public bool IsFaceChange { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// Turns servo mode and the laser pointer off and waits. It then resets the reading counter
        /// and starts distance measurement with SdDokuteiNum from the current traverse parameters
        /// as the count; averageCount is not used.
        /// </summary>
        protected override async void OnMeasureStartDist(TargetSetData targetSetData, int averageCount)
        {
            SetServoMode(false);
            await TaskDelay_ForFOCUS35();


            await SetLaserPointerStateAsync(false);
            _MeasureDataCount = 0;
            MeasureStartDist(targetSetData, TraverseData.CurrentTraverseConformPrm.SdDokuteiNum);
        }

        /// <summary>
        /// Readings received since the last start or manual completion. At 0 the next reading
        /// replaces the whole traverse reading.
        /// </summary>
        private int _MeasureDataCount;


        /// <summary>
        /// The first reading of a run is copied in full; each later one only sets SD2 from its own
        /// slope distance. Example: with SdDokuteiNum 2, the first reading gives angles and SD and
        /// the second gives SD2, matching the SD1/SD2 columns of GetViewItems1. A third reading
        /// would overwrite SD2.
        /// </summary>
        protected override void OnMeasureDataReceived(TSRawData tsRawData)
        {
            try
            {
                var receivedData = tsRawData;
                if (receivedData != null)
                {
                    if (_MeasureDataCount == 0)
                    {
                        TraverseTSRawData.Copy(receivedData);
                    }
                    else
                    {
                        TraverseTSRawData.SetSlopeDistance2(tsRawData.SlopeDistance);
                    }

                    CreateViewString(TraverseTSRawData);
                    _MeasureDataCount++;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Only TsuikaiTSRawData is handled; other types are ignored. When the data has a slope
        /// distance it also goes through OnMeasureDataReceived. With the counter just reset, that
        /// copies it again as a first reading and leaves the counter at 1.
        /// </summary>
        public override void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                _MeasureDataCount = 0;
                if (tsRawData is TsuikaiTSRawData data)
                {
                    SetupTSRawDataOther(data);
                    TraverseTSRawData.Copy(data);
                    TSRawDataMeasured.Copy(data);
                    TSRawData.Copy(data);
                    MeasureOK = true;

                    if (data.SlopeDistance != Distance.DataEmpty)
                    {
                        OnMeasureDataReceived(data);
                    }

                    CreateViewString(data);
                    SetDataString();
                    ChangeIconSD();
                    OnAngleChanged();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Only the raw data, coordinate, station and check-distance pages get the reading, along
        /// with the reading's horizontal distance; other pages keep their values.
        /// </summary>
        protected override void CreateViewString(TSRawData traverTSRawData)
        {
            foreach (var item in ListDspData)
            {
                switch (item.MeasurePageIndex)
                {
                    case MeasureDataTool.MeasurePageIndexType.PageRawData:
                    case MeasureDataTool.MeasurePageIndexType.PageCoord:
                    case MeasureDataTool.MeasurePageIndexType.PageStation:
                    case MeasureDataTool.MeasurePageIndexType.PageCheckDist:
                        item.SetMsrData(traverTSRawData, _Station, traverTSRawData.HorizontalDistance);
                        break;
                }
            }
        }

        /// <summary>
        /// The base runs first, so TSRawData holds the new angles before they are copied. With
        /// IsFaceChange set, 0 ≤ VA &lt; π (e.g. 1.2 rad) is Face1, and any other value (e.g. 4.0
        /// rad, or exactly π) is Face2. FaceChanged and OnFaceChanged fire only when the face
        /// actually changes. A missing vertical angle leaves the face as it is.
        /// </summary>
        public override void OnAngleChanged()
        {
            try
            {
                base.OnAngleChanged();

                if (TraverseAngleUpdate)
                {
                    // Duplicate for V&H Data
                    TraverseTSRawData.Copy(TSRawData);
                }

                if (IsFaceChange)
                {
                    if (TSRawData.VerticalAngle.HasValue)
                    {
                        // The face indicator follows the direction of the TS.
                        if (0 <= TSRawData.VerticalAngle && TSRawData.VerticalAngle < Math.PI) // 0~180 deg Face1
                        {
                            if (TkFaceDirectionType != TraverseData.FaceDirectionType.Face1)
                            {
                                TkFaceDirectionType = TraverseData.FaceDirectionType.Face1;
                                FaceChanged?.Invoke();
                                OnFaceChanged();
                            }
                        }
                        else if (TkFaceDirectionType != TraverseData.FaceDirectionType.Face2) // 180~360 deg Face 2
                        {
                            TkFaceDirectionType = TraverseData.FaceDirectionType.Face2;
                            FaceChanged?.Invoke();
                            OnFaceChanged();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public System.Action FaceChanged;

        /// <summary>
        /// Hook for derived views, called right after FaceChanged on each face change.
        /// </summary>
        protected virtual void OnFaceChanged()
        {
        }


        /// <summary>
        /// RecordType is re-read from the stored cross-section setting after the copy, so the
        /// incoming value does not survive.
        /// </summary>
        public override void OnMsrSettingsChanged(TargetSetData data)
        {
            base.OnMsrSettingsChanged(data);
            TargetSetData.Copy(data);

            var surveyXSectionMeasureSettingParameterIO = new SurveyXSectionMeasureSettingPrmIO();
            surveyXSectionMeasureSettingParameterIO.Read();
            TargetSetData.RecordType = surveyXSectionMeasureSettingParameterIO.RecordType;
        }

        public override void ClearMsrData(bool mode)
        {
            TraverseTSRawData.Empty();
            base.ClearMsrData(mode);
        }

        /// <summary>
        /// After base initialization, the instrument height offset is recalculated through
        /// TSControl, and the height data is assigned back to the station.
        /// </summary>
        public override void OnInitialzeView()
        {
            try
            {
                base.OnInitialzeView();
                var instrumnetHeightData = TraverseData.TraverseStation.InstrumnetHeightData;
                instrumnetHeightData.GetCalcOffset(TSControl);
                TraverseData.TraverseStation.InstrumnetHeightData = instrumnetHeightData;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Skipped while TraverseAngleUpdate is false, so live data does not overwrite the
        /// displayed measurement.
        /// </summary>
        protected override void SetDataString()
        {
            // v1.10 [DOT-002]
            if (TraverseAngleUpdate)
            {
                base.SetDataString();
            }
        }

        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            base.OnMeasureCompleted(tsRawData);
            TraverseAngleUpdate = false;
        }

        public bool CheckFaceDirection()
        {
            return CheckFaceDirection(TraverseData.FaceDirection, TraverseTSRawData);
        }

        /// <summary>
        /// Rejects a reading with no vertical angle, showing a warning. Face1 needs VA ≤ π, and any
        /// other direction needs VA ≥ π, so exactly π passes either check. Each rejection shows its
        /// own warning before returning false.
        /// </summary>
        protected static bool CheckFaceDirection(TraverseData.FaceDirectionType faceDirection,
            TsuikaiTSRawData traverseTSRawData)
        {
            if (!traverseTSRawData.VerticalAngle.HasValue)
            {
                MesBox.ShowWarning(Resources.CommonMessage_NoMeasurePoint);
                return false;
            }

            if (faceDirection == TraverseData.FaceDirectionType.Face1)
            {
                if (traverseTSRawData.VerticalAngle > Math.PI)
                {
                    MesBox.ShowWarning(Resources.StationMessage_MeasureFace1);
                    return false;
                }
            }
            else
            {
                if (traverseTSRawData.VerticalAngle < Math.PI)
                {
                    MesBox.ShowWarning(Resources.StationMessage_MeasureFace2);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Columns go VA, HA, then either SD1 and SD2 when SdDokuteiNum is 2 or a single SD
        /// otherwise. The index advances after each column, so three or four slots are filled.
        /// </summary>
        protected static MeasureDataTool GetViewItems1(TraverseData traverseData, BaseMeasureView instance)
        {
            var index = 0;
            var measureDataTool = new MeasureDataTool(instance.AnglePrmIO, instance.CoordRes);
            measureDataTool.ListTitleF1[index] = Resources.Items_VA;
            measureDataTool.MeasureViewItem[index] = MeasureDataTool.MeasureViewItemsType.VA;
            measureDataTool.ListViewType[index++] = MeasureDataTool.MeasureViewType.Angle;

            measureDataTool.ListTitleF1[index] = Resources.Items_HA;
            measureDataTool.MeasureViewItem[index] = MeasureDataTool.MeasureViewItemsType.HA;
            measureDataTool.ListViewType[index++] = MeasureDataTool.MeasureViewType.Angle;

            if (traverseData.CurrentTraverseConformPrm.SdDokuteiNum == 2)
            {
                measureDataTool.ListTitleF1[index] = Resources.Items_SD1;
                measureDataTool.MeasureViewItem[index] = MeasureDataTool.MeasureViewItemsType.SD;
                measureDataTool.ListViewType[index++] = MeasureDataTool.MeasureViewType.Distance;

                measureDataTool.ListTitleF1[index] = Resources.Items_SD2;
                measureDataTool.MeasureViewItem[index] = MeasureDataTool.MeasureViewItemsType.SD2;
                measureDataTool.ListViewType[index++] = MeasureDataTool.MeasureViewType.Distance;
            }
            else
            {
                measureDataTool.ListTitleF1[index] = Resources.Items_SD;
                measureDataTool.MeasureViewItem[index] = MeasureDataTool.MeasureViewItemsType.SD;
                measureDataTool.ListViewType[index++] = MeasureDataTool.MeasureViewType.Distance;
            }

            measureDataTool.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageRawData;
            measureDataTool.PageTitle = Resources.MsrPageTitle_Raw;

            return measureDataTool;
        }

        protected static TraversePage GetNextPage1R(TraverseData.MeasureMode msrMode, ref TraverseData traverseData)
        {
            if (!TraverseDataTool.CalSetKakusa(ref traverseData, msrMode))
            {
                return TraversePage.Measure;
            }

            return TraversePage.Kakusa;
        }

        /// <summary>
        /// On a failed save it returns false with no list changed. On success the reading goes into
        /// PointDataList as HaVaSd at PointIndex under the condition's TraverseNumH; a
        /// re-measurement's back sight also goes into the back list. A face-1, non-retry reading on
        /// the first traverse moves PointIndex one past the last entry, e.g. 3 points gives 3.
        /// </summary>
        protected static bool AddTsuikaiDataToDBMain(ref TraverseData traverseData, TraverseData.MeasureMode msrMode,
            ref TsuikaiTSRawData traverseTSRawData)
        {
            var svyData = traverseData.SvyData;
            var conformPrm = traverseData.CurrentTraverseConformPrm;
            var traverseStation = traverseData.TraverseStation;
            var pointDataList = svyData.PointDataList;
            var pointBackList = svyData.PointBackList;
            var measuringCondition = TsuikaiDataControl.CreateTraverseMeasuringCondition(conformPrm);

            if (!TsuikaiDataControl.AddTsuikaiPoint(traverseData.DataCenter, traverseStation, ref traverseTSRawData,
                    ref measuringCondition))
            {
                return false;
            }

            // Back sight of a re-measurement also updates the back list
            if (msrMode == TraverseData.MeasureMode.ReMsrTsuikai && svyData.PointIndex == 0)
            {
                TraverseDataTool.SetRawData(traverseTSRawData, measuringCondition.TraverseNumH, ref pointBackList);
            }

            TraverseDataTool.SetRawData(traverseTSRawData, measuringCondition.TraverseNumH,
                TraversePointData.Record_Kind.HaVaSd, svyData.PointIndex, ref pointDataList);
            svyData.PointDataList = pointDataList;

            if (traverseTSRawData.TsuikaiNumber == 1 && traverseTSRawData.Face1 && !traverseTSRawData.RetryData)
            {
                svyData.PointIndex = svyData.PointDataList.Count;
            }

            return true;
        }

        /// <summary>
        /// Aliases share values with the main items: Distance and HAngle equal HA0Set, AutoSet and
        /// AutomaticChoice equal AutoModeON, and Result and ListView equal ToResults. A switch can
        /// therefore list each value only once. Dummy follows Result, so it is ToResults plus one.
        /// </summary>
        public enum OptionMenuItem
        {
            HA0Set,
            Flip,
            AutoModeOff,
            AutoModeON,
            ToResults,
            MeasurementResults = ToResults,
            Result = ToResults,
            Dummy,
            Measurement,
            AutoSet = AutoModeON,
            AutoSetStop = AutoModeOff,
            AutomaticChoice = AutoModeON,
            Distance = HA0Set,
            Dual = Flip,
            HAngle = HA0Set,
            ListView = ToResults,
        }

        public enum PopupMenuItem
        {
            Flip
        }

        /// <summary>
        /// Drops the first item of the base menu, so a non-null base list needs at least one entry.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var result = base.OptionMenuDatas;
                if (result != null)
                {
                    result.RemoveAt(0);
                }

                return result;
            }
        }

        /// <summary>
        /// True whenever the debug communication setting is not Same. Otherwise true only when a
        /// TSControl is present and reports MotorDrive.
        /// </summary>
        protected static bool IsAddAutoItems(TSControl tsControl)
        {
            var debugParameter = new DebugPrmIO();
            debugParameter.Read();
            if (debugParameter.CommWay != CommWay.Same)
            {
                return true;
            }

            return tsControl != null && tsControl.InstInformation.MotorDrive;
        }


        #region Flip
        /// <summary>
        /// Rebuilt on each get and holds only the Flip item.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var result = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Resources.SurveyTraverseMenuItem_Flip, PopupMenuItem.Flip, ref result);
                return result;
            }
        }

        public void Flip()
        {
            TraverseAuto.Flip(TSControl);
        }

        #endregion


        #region Debug

        /// <summary>
        /// Active only when the communication setting is not Same. It turns both angles by π,
        /// normalizes them and reruns OnAngleChanged. Example: HA 0.5 rad becomes about 3.64 rad
        /// and VA 1.5 rad about 4.64 rad, which is in the Face2 range.
        /// </summary>
        public void SetDebugData()
        {
            if (this.DebugPrmIO.CommWay != CommWay.Same)
            {
                Angle horizontalAngle = TSRawData.HorizontalAngle + Math.PI;
                horizontalAngle = horizontalAngle.Normalization();
                Angle verticalAngle = TSRawData.VerticalAngle + Math.PI;
                verticalAngle = verticalAngle.Normalization();
                TSRawData.SetAngle(horizontalAngle, verticalAngle);
                OnAngleChanged();
            }
        }

        #endregion

        /// <summary>
        /// Example: traverse 2 on Face1 gives "2", the traverse label, ":" and the face-1 title.
        /// Every direction other than Face1 gets the face-2 title.
        /// </summary>
        protected string GetTitleString(TraverseData.FaceDirectionType faceDirection)
        {
            var traverseStr =
                $"{TraverseData.CurrentTraverseNum}{Resources.SurveyTraverseDetail_Traverse}"; // Traverse
            if (faceDirection == TraverseData.FaceDirectionType.Face1)
            {
                return $"{traverseStr}:{Resources.SurveyTraverseTitle_Face1}"; // -Face1
            }

            return $"{traverseStr}:{Resources.SurveyTraverseTitle_Face2}"; // -Face2
        }

        /// <summary>
        /// With Half, GetNextPageMain in the face-2 view turns a Measure result into AutoHalf.
        /// </summary>
        public void DoAutoSetMode(TraverseData.AutoModeType autoMode)
        {
            TraverseData.AutoMode = autoMode;
        }

        public void DoAutoHalf()
        {
            var autoTraverse1R = new TraverseAuto(TraverseData, TSControl);
            autoTraverse1R.AutoHalfTurn();
        }

        #endregion
        
        #region EventPrism

        /// <summary>
        /// Passes the same flag for all three settings; does nothing when TSControl is null.
        /// </summary>
        public void SetEnablePrismLockedEvent(bool mode)
        {
            TSControl?.SetEnablePrismLockedEvent(mode, mode, mode);
        }

        #endregion
    }
}
