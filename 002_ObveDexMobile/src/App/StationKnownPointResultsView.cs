/*
 * Shows and commits the result of a total-station setup on a known point. The constructor stores
 * the setup inputs. OnInitialzeView must run before DoWork: Calc either derives the instrument Z
 * from the backsight coordinate or derives the instrument height from both coordinates. It then
 * measures how far the observed backsight distances stray from the coordinate distances, and
 * AddList turns all of this into the detail rows. DoWork reuses the stored differences and raw
 * observation to check tolerances, apply the station, save it to the database, send it to the
 * instrument, run the caller's callback and write the log record.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;
using static ObveDex.Mobile.Common.StationSetupPrmIO;
using static ObveDex.Mobile.App.StationSetupTools;

namespace ObveDex.Mobile.App
{
    public class StationKnownPointResultsView : BaseView
    {
        #region Constructer
        /// <summary>
        /// Parameterless constructor; it leaves the setup data and list unset, so only the public
        /// constructor yields a usable view.
        /// </summary>
        private StationKnownPointResultsView() : base()
        { }

        public StationKnownPointResultsView(StationKnownPointLogicData knowPointData)
        {
            // Initialize runs first so the row list exists and both differences start as DataEmpty
            // before any data is attached.
            Initialize();
            this.KnowPointData = knowPointData;
            this.ViewTitle = Resources.StationTitle_Result;
        }

        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();

            DiffHD = Distance.DataEmpty;
            DiffVD = Distance.DataEmpty;
        }

        #endregion

        #region Fields And Properties

        /// <summary>
        /// Setup inputs and results for this station; Calc may overwrite its instrument coordinate
        /// or instrument height in place.
        /// </summary>
        private StationKnownPointLogicData KnowPointData
        { get; set; }

        /// <summary>
        /// Vertical backsight difference computed by Calc; stays DataEmpty unless the setup is a
        /// known point with a measured slope distance and CalcBSDiff succeeds.
        /// </summary>
        private Distance DiffVD { get; set; }
        private Distance DiffHD { get; set; }
        /// <summary>
        /// Raw observation taken from the setup data in OnInitialzeView; DoWork reads and updates
        /// this same object, so DoWork depends on OnInitialzeView having run.
        /// </summary>
        public TSRawData TSRawData { get; set; }

        #endregion

        #region Life Cycle

        public override void OnInitialzeView()
        {
            var data = KnowPointData;
            this.TSRawData = data.TSRawData;
            var diffHD = Distance.DataEmpty;
            var diffVD = Distance.DataEmpty;

            // Calc works on the same setup object held by KnowPointData, so coordinate or height
            // changes show up there even before the assignment below.
            Calc(data.TSRawData, ref data, ref diffHD, ref diffVD);

            var viewDatail = this.ViewList;
            var result = AddList(data, diffHD, diffVD, ref viewDatail);
            // AddList returns true only when both the data and the list are non-null; only then
            // are the computed values stored on the view.
            if (result == true)
            {
                this.KnowPointData = data;
                this.ViewList = viewDatail;
                this.DiffHD = diffHD;
                this.DiffVD = diffVD;
            }
        }

        /// <summary>
        /// Rebuilds the detail list from scratch: the instrument section with height shown, the
        /// backsight difference rows for a known-point setup only, then the face 1/face 2 angle
        /// difference.
        /// </summary>
        private static bool AddList(StationKnownPointLogicData data,
            Distance diffHD, Distance diffVD,
            ref List<BaseViewObject> viewDatail)
        {
            if (data != null && viewDatail != null)
            {
                var coordResources = new CoordinateResources();
                viewDatail.Clear();
                AddListCoordInst(data, coordResources, true, ref viewDatail);

                if (data.StationSetupWay == Station_SetupWay.KNOWNPOINT)
                {
                    AddListKnownBSDiff(data, diffHD, diffVD, coordResources, ref viewDatail);
                }

                AddListDeltaF1F2(data.TSRawData.DeltaF1F2, ref viewDatail);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Both differences are reset to DataEmpty and are only computed for a known-point setup
        /// whose slope distance was measured. With CalcHeightInstrument off, the instrument Z is
        /// filled from the backsight only in 3D and only when IsCalcBM allows it. With it on, the
        /// instrument height is back-computed instead. CalcBSDiff then runs on whichever values
        /// resulted.
        /// </summary>
        private static void Calc(TSRawData tsRawData, ref StationKnownPointLogicData data, ref Distance diffHD, ref Distance diffVD)
        {
            if (data != null && tsRawData != null)
            {
                diffHD = Distance.DataEmpty;
                diffVD = Distance.DataEmpty;

                if (data.StationSetupWay == Station_SetupWay.KNOWNPOINT)
                {
                    if (tsRawData.SlopeDistance != Distance.DataEmpty)
                    {
                        if (!data.CalcHeightInstrument)
                        {
                            if (data.Dimention == Dimention.Dimention_3D)
                            {
                                if (IsCalcBM(data.CoordInst, data.CoordBS))
                                {
                                    var coordInst = data.CoordInst;
                                    if (GetCoordInstFromBSCalc(
                                        tsRawData,
                                        data.Station,
                                        ref coordInst,
                                        data.InstrumnetHeightData,
                                        data.CoordBS,
                                        data.HeightTarget))
                                    {
                                        data.CoordInst = coordInst;
                                    }
                                }
                            }
                        }
                        else
                        {
                            var instrumnetHeightData = data.InstrumnetHeightData;
                            if (GetInstHeightFromBSCoord(
                                tsRawData,
                                data.Station,
                                data.CoordInst,
                                ref instrumnetHeightData,
                                data.CoordBS,
                                data.HeightTarget))
                            {
                                // The result is copied into the existing height object rather than
                                // replacing the reference held by the setup data.
                                data.InstrumnetHeightData.Copy(instrumnetHeightData);
                            }
                        }


                        CalcBSDiff(
                            tsRawData,
                            data.CoordInst,
                            data.InstrumnetHeightData,
                            data.CoordBS,
                            data.HeightTarget,
                            data.AngleBS,
                            out diffVD, out diffHD);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the instrument has no Z but the backsight has one, i.e. the instrument
        /// elevation can be carried over from the backsight.
        /// </summary>
        private static bool IsCalcBM(SurveyCoordinate coordInst, SurveyCoordinate coordBS)
        {
            if (coordInst.Coordinate.Z == Distance.DataEmpty)
            {
                if (coordBS.Coordinate.Z != Distance.DataEmpty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs an instrument height, a target height and a 3D backsight. Z = backsight Z + target
        /// height − vertical distance to the target − true instrument height; e.g. 100.000 + 1.500
        /// − 2.000 − 1.600 = 97.900. North and east are kept and a new coordinate object replaces
        /// the ref argument. On failure, false is returned and the argument is left untouched.
        /// </summary>
        private static bool GetCoordInstFromBSCalc(
            TSRawData tsRawData,
            Station station,
            ref SurveyCoordinate coordInst,
            InstrumnetHeightData instrumnetHeightData,
            SurveyCoordinate coordBS,
            Distance heightTarget)
        {
            if (tsRawData != null && station != null && coordInst != null)
            {
                if (
                    instrumnetHeightData.Height.HasValue &&
                    coordBS != null && heightTarget.HasValue &&
                    coordBS.IsExist3D())
                {
                    Distance z =
                        coordBS.Coordinate.Z +
                        heightTarget -
                        station.GetTargetVerticalDistance(tsRawData) -
                        instrumnetHeightData.HeightTrue;
                    SurveyCoordinate newCoordtInst = new SurveyCoordinate(coordInst);
                    newCoordtInst.Coordinate = new Coordinate(
                        (double)coordInst.Coordinate.N,
                        (double)coordInst.Coordinate.E,
                        (double)z);
                    coordInst = newCoordtInst;

                    return true;
                }
            }

            return false;
        }

        //ref instrumnetHeightData
        private static bool GetInstHeightFromBSCoord(
            TSRawData tsRawData,
            Station station,
            SurveyCoordinate coordInst,
            ref InstrumnetHeightData instrumnetHeightData,
            SurveyCoordinate coordBS , Distance heightTarget)
        {
            // Both points must have 3D coordinates; the target height is not checked here.
            if (tsRawData != null && station != null && coordBS != null && coordInst != null)
            {
                if (coordInst.IsExist3D() && coordBS.IsExist3D())
                {
                    // Same relation as GetCoordInstFromBSCalc solved for the instrument height:
                    // 100.000 + 1.500 − 2.000 − 97.900 = 1.600.
                    Distance height =
                        coordBS.Coordinate.Z +
                        heightTarget -
                        station.GetTargetVerticalDistance(tsRawData) -
                        coordInst.Coordinate.Z;

                    // The derived value is a true height, so the measurement type is set to match
                    // before the value is stored.
                    instrumnetHeightData.HeightMeasurementType = HeightMeasurementType.TrueHeight;
                    instrumnetHeightData.Height = height;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares what was measured with what the coordinates imply. The measured rise is true
        /// instrument height + vertical distance to target − target height, and diffVD is that
        /// minus the coordinate vertical distance. diffHD is the measured horizontal distance minus
        /// the coordinate horizontal distance. Both outputs are DataEmpty when any input is
        /// missing.
        /// </summary>
        private static bool CalcBSDiff(
            TSRawData tsRawData,
            SurveyCoordinate coordInst,
            InstrumnetHeightData instrumnetHeightData,
            SurveyCoordinate coordBS, Distance heightTarget, Angle angleBS,
            out Distance diffVD, out Distance diffHD)
        {
            if (tsRawData != null && coordInst != null)
            {
                if ( instrumnetHeightData.Height.HasValue && angleBS.HasValue
                    && coordBS != null && heightTarget.HasValue)
                {
                    // A fresh station carrying only the instrument coordinate and height is used,
                    // so the distances do not depend on data.Station.
                    var station = new Station();
                    station.SetInstrumentCoordinate(coordInst.Coordinate);
                    station.SetInstrumentHeight(instrumnetHeightData);

                    TSRawData newTsRawData = new TSRawData(tsRawData);
                    newTsRawData.SetAngle(angleBS, tsRawData.VerticalAngle);

                    Distance instTargetDistance = instrumnetHeightData.HeightTrue + station.GetTargetVerticalDistance(tsRawData);
                    // With the inputs used in the examples above: 1.600 + 2.000 − 1.500 = 2.100,
                    // which equals backsight Z minus instrument Z (100.000 − 97.900).
                    Distance returnHeight = instTargetDistance - heightTarget;

                    Distance calcVD = coordInst.Coordinate.CalcVerticalDistance(coordBS.Coordinate);
                    diffVD = returnHeight - calcVD;

                    instTargetDistance = station.GetTargetHorizontalDistance(tsRawData);
                    calcVD = coordInst.Coordinate.CalcHorizontalDistance(coordBS.Coordinate);
                    diffHD = instTargetDistance - calcVD;
                    return true;
                }
            }

            diffVD = Distance.DataEmpty;
            diffHD = Distance.DataEmpty;
            return false;
        }

        #endregion

        #region Methods (Public)

        /// <summary>
        /// Returns true only after the station has been applied and saved. It returns false when
        /// the user declines an out-of-tolerance result, when setting the station fails, or when a
        /// DCException is caught. Uses DiffHD, DiffVD and TSRawData from OnInitialzeView.
        /// </summary>
        public async Task<bool> DoWork(TSControl tsControl, Action<Station, SurveyCoordinate,Station_SetupWay> porojectSallyStationCallBack)
        {
            var data = KnowPointData;

            //***************************
            // チェック
            //***************************
            if (data != null)
            {
                // The computed differences are checked against the tolerances stored in the setup
                // data; exceeding one is not fatal if the user confirms.
                if (!IsWithinKnownDiff(data.Dimention, DiffHD, data.DiffHD, DiffVD, data.DiffVD))
                {
                    if (!await MesBox.ShowQuestionAsync(Resources.StationMessage_CalcErrorOver))
                    {
                        return false;
                    }
                }

                var tsRawData = TSRawData;
                // This is the same object as the TSRawData property, so the view's raw data also
                // takes on the backsight name, or an empty name for other setup ways.
                tsRawData.PointName = (data.StationSetupWay == Station_SetupWay.KNOWNPOINT) ?
                    data.CoordBS.PointName : string.Empty;

                try
                {

                    Station station = data.Station;
                    // On success the helper fills the station through the ref argument; the local
                    // copy is written back to the setup data only when it returns true.
                    bool result = SetStationData_KnowPoint(
                        tsControl,
                        tsRawData,
                        data.AngleBS,
                        data.CoordInst,
                        data.InstrumnetHeightData,
                        data.CoordBS.PointName,
                        KnowPointData.DataCenter.JobInfo.JobType,
                        data.Dimention,
                        data.IsUseControlAndBMPoint,
                        ref station);

                    if (result)
                    {
                        data.Station = station;
                        // Equipment grade comes from the connected instrument, or Class2 when none
                        // is connected.
                        data.Station.EquipmentType = GetEquipmentType(tsControl);

                        //***************************
                        // DB保存
                        //***************************
                        StationControl.AddToDBKnownStation(data.DataCenter,
                            data.Station, data.CoordInst, tsRawData, data.AngleBS,
                            data.CoordBS);

                        SortItemData sortItemDataOut = new SortItemData();
                        // Map entity visibility is refreshed only when the stored sort settings
                        // use the instrument coordinate.
                        sortItemDataOut.ReadSortType(data.DataCenter);

                        if (sortItemDataOut.UseInstrumentCoord)
                        {
                            data.DataCenter.SetVisibleMapEntitiy(sortItemDataOut);
                        }

                        //***************************
                        // TSに送信
                        //***************************
                        if (tsControl != null)
                        {
                            // Sending to the instrument happens after the database save and only
                            // when a controller is present; the setup can complete without one.
                            await tsControl.SetStationInfoToTS(station);
                        }

                        // The callback receives the station just applied, the backsight coordinate
                        // and the setup way.
                        porojectSallyStationCallBack?.Invoke(station, data.CoordBS, data.StationSetupWay);

                        //***************************
                        // ログ保存
                        //***************************
                        Log_KnownPoint(data, tsRawData);

                        TargetSetReg.LogOutTargetSet(data.DataCenter);

                        MesBox.ShowStationSetupMessage();

                        return true;
                    }
                    else
                    {
                        MesBox.ShowError(Resources.StationMessage_FailedBSAngle);
                    }
                }
                catch (DCException e)
                {
                    MesBox.ShowUnexpected(e);
                }
            }

            return false;
        }

        /// <summary>
        /// The horizontal difference is always checked; the vertical one only for 3D setups.
        /// </summary>
        private static bool IsWithinKnownDiff(Dimention dimention, Distance diffHD, Distance diffHDprm, Distance diffVD, Distance diffVDprm)
        {
            bool isVD = (dimention == Dimention.Dimention_3D);

            if (!CheckDiffMain(diffHD, diffHDprm)) return false;
            if (isVD && !CheckDiffMain(diffVD, diffVDprm)) return false;

            return true;
        }

        /// <summary>
        /// The difference is rounded first, then its absolute value is compared. A tolerance of 0
        /// or DataEmpty disables the check, and a difference whose absolute value equals DataEmpty
        /// also passes. Example: tolerance 0.010, difference −0.015 gives 0.015 &gt; 0.010, so the
        /// result is false.
        /// </summary>
        internal static bool CheckDiffMain(Distance data, Distance prmData)
        {
            data = RoundCalc.Round(data);
            var absData = (Distance)Math.Abs((double)data);
            if (absData != Distance.DataEmpty)
            {
                if ((prmData == (Distance)0d) || (prmData == Distance.DataEmpty))
                {
                    return true; //Not Check
                }

                if ((0d <= (double)absData) && ((double)absData <= (double)prmData))
                {
                    return true;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one known-point setup record: setup way, backsight coordinate (known point only),
        /// instrument coordinate, instrument height, azimuth, converted backsight angle, setup date
        /// and the observation with face data.
        /// </summary>
        private static void Log_KnownPoint(StationKnownPointLogicData data, TSRawData rawData)
        {

            var logWriter = new LogRecord(data.DataCenter.LogWriter, data.DataCenter.CurrentStation);
            logWriter.LogStart(TagNo.StnSetKpt);

            logWriter.LogOutAtrb(AtrNo.StnData_BSDesignMethod, (int)data.StationSetupWay);

            if (data.StationSetupWay == Station_SetupWay.KNOWNPOINT)
            {
                logWriter.LogOutCoord(data.CoordBS, true, AtrNo.StnData_BP, AtrNo.StnData_Nb, AtrNo.StnData_Eb, AtrNo.StnData_Zb);
            }

            logWriter.LogOutCoord(data.CoordInst, true, AtrNo.StnData_IP, AtrNo.StnData_Ni, AtrNo.StnData_Ei, AtrNo.StnData_Zi);

            logWriter.LogOutInstrumnetHeightData(data.InstrumnetHeightData);

            logWriter.LogOutValue(AtrNo.StnData_AZ, data.AngleBS);
            logWriter.LogOutValue(AtrNo.StnData_BS, AppResources.ConvertHA(data.AngleBS, data.AngleBS));
            logWriter.LogOutValue(AtrNo.StnData_OT, data.DataCenter.CurrentStation.SetupDate);
            // The entered target height is put on the logged observation only when the stored
            // observation has none.
            if (!data.TSRawData.TargetHeight.HasValue)
                rawData.SetTargetHeight(data.HeightTarget);
            // The gap between the measured horizontal angle and the backsight angle is passed to
            // RotateHA, and the returned observation is what gets logged.
            var diff = rawData.HorizontalAngle - data.AngleBS;
            rawData = RotateHA(rawData, diff);
            logWriter.LogOutObserve(rawData);
            logWriter.OutObsDataF1F2(rawData);

            logWriter.LogEnd();
        }
        #endregion

        #region Methods (Internal, ResultPage)

        /// <summary>
        /// The controller's grade value is cast straight to EquipmentType.
        /// </summary>
        public static EquipmentType GetEquipmentType(TSControl tsControl)
        {
            if (tsControl != null)
            {
                return (EquipmentType)tsControl.InstInformation.JPGrade;
            }
            return EquipmentType.Class2;
        }

        #endregion

        #region Methods (Internal,Detail list)

        /// <summary>
        /// Picks one of four layouts from the instrument coordinate. With no 2D coordinate it shows
        /// the 3D layout with empty backsight angle and height rows. With 2D but no Z, or a 2D
        /// dimension, it shows the 2D layout. Otherwise it shows the 3D layout. Only the last
        /// layout adds the instrument height, and only when visibleInstrumentHeight is true. The
        /// backsight name row appears only for a known-point setup with a named backsight. Returns
        /// false when data or resources are null.
        /// </summary>
        internal static bool AddListCoordInst(BaseStationData data, CoordinateResources coordResources, bool visibleInstrumentHeight, ref List<BaseViewObject> viewDetail)
        {
            if (data != null && coordResources != null)
            {
                if (!string.IsNullOrEmpty(data.CoordInst.PointName))
                {
                    ListTool.AddList(Resources.StationDetail_StationName, data.CoordInst.PointName, ref viewDetail);
                }

                if (!data.CoordInst.IsExist2D())
                {
                    // Placeholder rows keep the angle and height rows present even when nothing is
                    // known yet.
                    ListTool.AddListVertical3D(data.CoordInst, coordResources, ref viewDetail);
                    ListTool.AddList(Resources.StationDetail_BSAngle, Angle.DataEmpty, ref viewDetail);
                    ListTool.AddList(Resources.StationDetail_Height_HI, Distance.DataEmpty, ref viewDetail);
                }
                else if (data.CoordInst.Coordinate.Z == Distance.DataEmpty)
                {
                    ListTool.AddListVertical2D(data.CoordInst, coordResources, ref viewDetail);
                    var BSdata = data as StationKnownPointLogicData;
                    if (BSdata != null)
                    {
                        if (BSdata.StationSetupWay == Station_SetupWay.KNOWNPOINT)
                        {
                            if (BSdata.CoordBS != null && !string.IsNullOrEmpty(BSdata.CoordBS.PointName))
                            {
                                ListTool.AddList(Resources.StationDetail_BSName, BSdata.CoordBS.PointName, ref viewDetail);
                            }
                        }
                    }

                    if (data.AngleBS != Angle.DataEmpty)
                    {
                        ListTool.AddList(Resources.StationDetail_BSAngle, data.AngleBS, ref viewDetail);
                    }
                }
                else if (data.Dimention == Dimention.Dimention_2D)
                {
                    ListTool.AddListVertical2D(data.CoordInst, coordResources, ref viewDetail);
                    var BSdata = data as StationKnownPointLogicData;
                    if (BSdata != null)
                    {
                        if (BSdata.StationSetupWay == Station_SetupWay.KNOWNPOINT)
                        {
                            if (BSdata.CoordBS != null && !string.IsNullOrEmpty(BSdata.CoordBS.PointName))
                            {
                                ListTool.AddList(Resources.StationDetail_BSName, BSdata.CoordBS.PointName, ref viewDetail);
                            }
                        }
                    }

                    if (data.AngleBS != Angle.DataEmpty)
                    {
                        ListTool.AddList(Resources.StationDetail_BSAngle, data.AngleBS, ref viewDetail);
                    }
                }
                else
                {
                    ListTool.AddListVertical3D(data.CoordInst, coordResources, ref viewDetail);
                    var BSdata = data as StationKnownPointLogicData;
                    if (BSdata != null)
                    {
                        if (BSdata.StationSetupWay == Station_SetupWay.KNOWNPOINT)
                        {
                            if (BSdata.CoordBS != null && !string.IsNullOrEmpty(BSdata.CoordBS.PointName))
                            {
                                ListTool.AddList(Resources.StationDetail_BSName, BSdata.CoordBS.PointName, ref viewDetail);
                            }
                        }
                    }
                    if (data.AngleBS != Angle.DataEmpty)
                    {
                        ListTool.AddList(Resources.StationDetail_BSAngle, data.AngleBS, ref viewDetail);
                    }
                    if (visibleInstrumentHeight)
                    {
                        ListTool.AddListInstrumentHeightData(data.InstrumnetHeightData, ref viewDetail);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty differences add no row. Each added row is coloured against its tolerance from the
        /// setup data, and the vertical row appears only in 3D.
        /// </summary>
        private static bool AddListKnownBSDiff(StationKnownPointLogicData data, Distance diffHD, Distance diffVD, CoordinateResources coordResources, ref List<BaseViewObject> viewDatail)
        {
            if (data != null && coordResources != null)
            {
                if (diffHD != Distance.DataEmpty)
                {
                    ListTool.AddList(Resources.StationDetail_DiffHD, diffHD, ref viewDatail);
                    ListTool.SetBackColorLastData(diffHD, data.DiffHD, ref viewDatail);
                }

                if ((data.Dimention == Dimention.Dimention_3D))
                {
                    if (diffVD != Distance.DataEmpty)
                    {
                        ListTool.AddList(Resources.StationDetail_DiffVD, diffVD, ref viewDatail);
                        ListTool.SetBackColorLastData(diffVD, data.DiffVD, ref viewDatail);
                    }
                }
                return true;
            }

            return false;
        }


        /// <summary>
        /// Adds the face 1/face 2 angle difference row only when the observation carries a value.
        /// </summary>
        internal static void AddListDeltaF1F2(Angle deltaF1F2, ref List<BaseViewObject> viewDatail)
        {
            if (deltaF1F2 != Angle.DataEmpty)
            {
                ListTool.AddList(Resources.StationDetail_DeltaF1F2, deltaF1F2, ref viewDatail);
            }
        }


        #endregion
    }
}
