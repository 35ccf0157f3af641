/*
 * Shows the results of a resection and lets the user pick which checked known point serves as
 * backsight. The Index property selects an entry of the resection array and takes its reading as
 * TSRawData. SetAngleBS turns the result's deltaHA plus that reading's horizontal angle into the
 * backsight angle AngleBS. Each backsight change rebuilds the detail list: errors, sigma,
 * instrument coordinate, horizontal-angle error and face difference. DoWork asks for confirmation
 * when thresholds are exceeded, then sets up the station on the instrument and in the database,
 * logs it, and calls back. Log_Resection_XResc, also used when recording the point, rotates every
 * stored reading before writing it.
 */
namespace ObveDex.Mobile.App
{
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using System.Threading.Tasks;

public class StationResectionPointResultsView : BaseView
{
    #region constructor
    private StationResectionPointResultsView()
    {
    }

    public StationResectionPointResultsView(StationResectionPointLogicData resectionPointData)
    {
        // Intialize has to run before ViewBSSelect is configured, because it creates ViewBSSelect
        // and the empty ViewList.
        Intialize();
        ViewTitle = Properties.Resources.StationTitle_Result;
        Data = resectionPointData;

        ViewBSSelect.ViewControlType = ViewControlType.Select;
        ViewBSSelect.TextMain = Properties.Resources.CommonCaption_BS;
        ViewBSSelect.SelectedChanged += bsSelect_SelectedChanged;
    }

    private	void Intialize()
    {
        ViewList = new List<BaseViewObject>();
        ViewBSSelect = new ViewObject();
    }
    #endregion
    #region event
    private void bsSelect_SelectedChanged(object sender, EventArgs e)
    {
        try
        {
            // Nothing happens until a callback has been registered through SetBSSelectedChanged.
            if (BSChanged != null)
            {
                ViewBSSelect_SelectedChanged();
                // The list is rebuilt on every selection, but BSChanged fires only when the
                // selected item actually changed.
                if (!(sender as ViewObject).SelectItemData.IsSame)
                { BSChanged(); }
            }
        }
        catch (Exception ex)
        {
            MesBox.ShowUnexpected(ex);
        }
    }
    #endregion
    #region function
    private void ViewBSSelect_SelectedChanged()
    {
        var tempData = Data;
        // Index is the position in the full resection array, found by point name. A name that is
        // not found falls back to entry 0, which the Index setter accepts only if it exists.
        Index = tempData.ResectionArray.FindIndex(item => item.Coord.PointName == (ViewBSSelect.SelectItemData.Data as SurveyCoordinate).PointName);
        if (Index == -1)
        {
            Index = 0;
        }
        // The backsight angle is recomputed from the newly selected reading before the list is
        // rebuilt, so the rows show the new values.
        SetAngleBS(TSRawData, ref tempData);
        var tempViewList = ViewList;
        ReinitializeListView(tempData, TSRawData, ViewBSSelect, ref tempViewList);
        ViewList = tempViewList;
    }

    private static bool ReinitializeListView(StationResectionPointLogicData data, TSRawData tsRawData, ViewObject viewBSSelect, ref List<BaseViewObject> listView)
    {
        if (data != null && listView != null)
        {
            var ra = data.ResectionResult;
            // If IsCalcMain is false, the list is left untouched. If CalcMain returns null, the
            // list stays cleared and false is returned.
            if (StationResectionTools.IsCalcMain(data.ResectionArray))
            {
                CoordinateResources cr = new CoordinateResources();
                listView.Clear();
                if (StationResectionTools.CalcMain(true, data.ResectionArray, 0.0, data.Dimention) != null)
                {
                    // Rows are added in this order: backsight selector, instrument-point errors
                    // and sigma, instrument coordinate, horizontal-angle error, and face
                    // difference when a reading is present.
                    listView.Add(viewBSSelect);
                    AddListdata(data, cr, ref listView);
                    StationKnownPointResultsView.AddListCoordInst(data, cr, false, ref listView);
                    AddListdata_dPhi(data, ref listView);
                    if (tsRawData != null)
                    {
                        StationKnownPointResultsView.AddListDeltaF1F2(tsRawData.DeltaF1F2, ref listView);
                    }
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
    #region property
    private StationResectionPointLogicData Data { get; set; }

    /// <summary>
    /// m_Index is -1 until a valid entry is selected.
    /// </summary>
    private int m_Index = -1;

    /// <summary>
    /// 後視基準点選択
    /// </summary>
    private int Index
    {
        get {return m_Index; }
        set
        {
            // A value is accepted only if Util.Find returns an entry, and that entry's reading
            // becomes TSRawData. Otherwise m_Index becomes -1 but TSRawData keeps the previous
            // reading. With no data or no array, nothing changes.
            if (Data != null && Data.ResectionArray != null)
            {
                var ra = Util.Find(Data.ResectionArray, value);
                if (ra != null)
                {
                    m_Index = value;
                    TSRawData = ra.TSRawData;
                    return;
                }
                m_Index = -1;
            }
        }
    }

    private TSRawData TSRawData { get; set; }

    public ViewObject ViewBSSelect { get; private set; }

    /// <summary>
    /// Holds at most one callback, because SetBSSelectedChanged adds one only while none is set.
    /// </summary>
    private Action BSChanged;
    #endregion

    #region overload
    public override void OnInitialzeView()
    {
        // The default backsight is the first or last checked entry, depending on the setting. If
        // none is checked, FindIndex gives -1 and Index ends at -1.
        if (Data.Prm.ResectionBSDefaultPoint == StationSetupPrmIO.ResectionBSDefaultPointType.FirstPoint)
        {
            Index = Data.ResectionArray.FindIndex(item => item.Checked);
        }
        else
        {
            Index = Data.ResectionArray.FindLastIndex(item => item.Checked);
        }

        var temp = ViewBSSelect;
        AddStack(Data.ResectionArray, Index, ref temp);
        ViewBSSelect = temp;
    }

    internal static bool AddStack(List<ResectionArray> resectionArray, int index, ref ViewObject viewBSSelect)
    {
        if (resectionArray != null && viewBSSelect != null)
        {
            viewBSSelect.StackList.Clear();
            // The selection list offers only checked entries.
            foreach (var ra in resectionArray.FindAll(list => list.Checked))
            {
                viewBSSelect.StackList.Add(new SelectItemData(ra.Coord, ra.Coord.PointName));
            }
            // The shown selection is the entry at index, or entry 0 when that is not found. Entry
            // 0 may be an unchecked point.
            var raData = Util.Find(resectionArray, index);
            if (raData == null)
            {
                raData = Util.Find(resectionArray, 0);
            }
            viewBSSelect.SetData(raData.Coord, raData.Coord.PointName);
            return true;
        }
        return false;
    }

    public async Task<bool> DoWork(TSControl tsControl, Action<Station, List<ResectionArray>> porojectSallyStationCallBack)
    {
        var tempData = Data;
        // Each threshold problem asks the user, and declining either question cancels the setup
        // with false.
        if (tempData.Station.OverRange && tempData.Prm.CheckInclusion)
        {
            if (!await MesBox.ShowQuestionAsync(Properties.Resources.StationMessage_ResectionOverInclusion))
            { return false; }
        }
        if (!IsWithinResectionDiff(tempData.Dimention, tempData))
        {
            if (!await MesBox.ShowQuestionAsync(Properties.Resources.StationMessage_CalcErrorOver))
            { return false; }
        }
        // Without a selected backsight reading, false is returned with no message.
        if (TSRawData != null)
        {
            // AngleBS is recomputed from the current backsight reading just before the station is
            // set.
            SetAngleBS(TSRawData, ref tempData);
            if (!StationResectionTools.IsCalcMain(tempData.ResectionArray))
            {
                MesBox.ShowWarning(Properties.Resources.StationMessage_NotComplete);
                return false;
            }

            // Index counts every entry, while bsList in ResectionSetStation holds only checked
            // ones. FindBSIndex converts by looking up the name among the checked entries.
            var bsIndex = StationResectionPointResultsView.FindBSIndex(tempData.ResectionArray, tempData.ResectionArray.ElementAt(Index).Coord.PointName);

            var setStnResult = await ResectionSetStation(TSRawData, tsControl, Data, bsIndex);
            if (setStnResult)
            {
                porojectSallyStationCallBack?.Invoke(tempData.Station, tempData.ResectionArray);
            }
            else
            {
                MesBox.ShowWarning(Properties.Resources.StationMessage_FailedBSAngle);
            }
            return setStnResult;
        }
        return false;
    }

    private static bool IsWithinResectionDiff(Dimention dimention, StationResectionPointLogicData data)
    {
        // With no resected instrument coordinate this returns false, so the user is asked whether
        // to go on.
        if (data != null && data.CoordInst != null && !data.CoordInst.IsEmpty())
        {
            return CheckWithinResectionDiff(dimention, data);
        }
        return false;
    }

    private static bool CheckWithinResectionDiff(Dimention dimention, StationResectionPointLogicData data)
    {
        if (data != null && data.ResectionResult != null)
        {
            var ra = data.ResectionResult;
            var diff = ra.stdDeviation;

            // A DiffXY of 0 or empty turns the plan check off; otherwise both the N and the E
            // deviation must pass.
            if (data.Prm.DiffXY != 0.0 && data.Prm.DiffXY != Distance.DataEmpty)
            {
                if (!StationKnownPointResultsView.CheckDiffMain(diff.N, data.Prm.DiffXY)) { return false; }
                if (!StationKnownPointResultsView.CheckDiffMain(diff.E, data.Prm.DiffXY)) { return false; }
            }
            // Z is checked only in 3D with a Z deviation, and a DiffZ of 0 or empty turns this
            // check off.
            if ((dimention == Dimention.Dimention_3D) && (diff.Z != Distance.DataEmpty))
            {
                if (data.Prm.DiffZ == 0.0 || data.Prm.DiffZ == Distance.DataEmpty) { return true; }
                if (!StationKnownPointResultsView.CheckDiffMain(diff.Z, data.Prm.DiffZ)) { return false; }
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    private static void SetAngleBS(TSRawData tsRawData, ref StationResectionPointLogicData data)
    {
        Angle angleBS = Angle.DataEmpty;
        if (tsRawData != null && data != null)
        {
            // If GetAngleBS fails, data.AngleBS is overwritten with the empty angle it started
            // with.
            GetAngleBS(tsRawData, data.ResectionResult.deltaHA, ref angleBS);
            data.AngleBS = angleBS;
        }
    }

    internal static bool GetAngleBS(TSRawData tsRawData, Angle deltaHA, ref Angle angleBS)
    {
        // Calc BackSight Angle
        if (tsRawData != null && deltaHA.HasValue)
        {
            Angle temp = Angle.DataEmpty;
            // Example: a deltaHA of 30° plus a raw horizontal angle of 100° gives 130° before
            // TurnHAngle and Normalization are applied.
            temp = deltaHA + tsRawData.HorizontalAngle;
            temp = Common.Calculation.BasicCalc2D.TurnHAngle(temp);
            temp = temp.Normalization();
            angleBS = temp;
            return true;
        }
        return false;
    }

    private static async Task<bool> ResectionSetStation(TSRawData tsRawData, TSControl tsControl, StationResectionPointLogicData resectionPointData, int index)
    {
        if (resectionPointData != null)
        {
            var ResectionArray = resectionPointData.ResectionArray;
            var ra = resectionPointData.ResectionResult;
            if (ResectionArray != null && ra != null)
            {
                List<SurveyCoordinate> bsList;
                List<TSRawData> tsList;

                // bsList and tsList hold the checked entries in the same order, so one
                // checked-only index addresses both lists.
                if (GetResectionCoordAndTSRaw(ResectionArray, out bsList, out tsList))
                {
                    var data = resectionPointData;
                    var tempStation = data.DataCenter.CurrentStation;
                    // tempStation is the current station passed by ref. Only if this setup
                    // succeeds is the station marked done, saved with its backsight list, shown on
                    // the map when the sort setting asks for it, sent to the instrument, and
                    // logged.
                    if (StationSetupTools.SetStationData_Resection(tsControl, tsRawData, data.CoordInst, data.InstrumnetHeightData, ra.deltaHA, bsList[index].PointName, tsRawData.DeltaF1F2, data.DataCenter.JobInfo.JobType, data.Dimention, data.IsUseControlAndBMPoint, ref tempStation))
                    {
                        data.Station.SetSetupDone(true);
                        // 使用する観測装置ID
                        data.Station.EquipmentType = StationKnownPointResultsView.GetEquipmentType(tsControl);

                        StationControl.AddToDBResection(data.DataCenter, tempStation, bsList, tsList, index);
                        SortItemData sim = new SortItemData();
                        sim.ReadSortType(data.DataCenter);
                        if (sim.UseInstrumentCoord)
                        {
                            data.DataCenter.SetVisibleMapEntitiy(sim);
                        }

                        if (tsControl != null)
                        {
                            await tsControl.SetStationInfoToTS(tempStation);
                        }

                        // An empty instrument-point name is logged here. isResection true selects
                        // the resection log tag.
                        Log_Resection_XResc(data, String.Empty, bsList[index].PointName, index, true);
                        TargetSetReg.LogOutTargetSet(data.DataCenter);

                        MesBox.ShowStationSetupMessage();
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Entries are taken in array order, skipping unchecked ones. A list with no checked entries
    /// still returns true, with two empty lists.
    /// </summary>
    internal static bool GetResectionCoordAndTSRaw(List<ResectionArray> list, out List<SurveyCoordinate> coordList, out List<TSRawData> rawList)
    {
        coordList = null;
        rawList = null;
        if (list != null)
        {
            coordList = new List<SurveyCoordinate>();
            rawList = new List<TSRawData>();

            foreach (var ra in list)
            {
                if (ra.Checked)
                {
                    coordList.Add(ra.Coord);
                    rawList.Add(ra.TSRawData);
                }
            }
            return true;
        }
        return false;
    }

    public void SetBSSelectedChanged(Action function)
    {
        // Only the first non-null callback is kept; later calls are ignored.
        if (BSChanged == null && function != null)
        {
            BSChanged += function;
        }
    }

    internal static bool AddListdata(StationResectionPointLogicData data, CoordinateResources coordResources, ref List<BaseViewObject> viewDetai)
    {
        if (data != null && coordResources != null)
        {
            Distance sigma = Distance.DataEmpty;
            Coordinate stdDeviation = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            // With no resected instrument coordinate, the error and sigma rows are shown as empty.
            if (!data.CoordInst.IsEmpty())
            {
                sigma = data.ResectionResult.sigma;
                stdDeviation = data.ResectionResult.stdDeviation;
            }

            // 器械点誤差^X , ^Y
            var hd = coordResources.GetCoordinateFirst(stdDeviation);
            var vdX = new ViewDetail(coordResources.GetLabelFirst(Properties.Resources.StationDetail_ErrorX, Properties.Resources.StationDetail_ErrorY, Properties.Resources.StationDetail_ErrorN, Properties.Resources.StationDetail_ErrorE), hd);
            if (hd != Distance.DataEmpty)
            {
                vdX.BackColor = ListTool.GetBackColor(hd, data.Prm.DiffXY);
            }
            viewDetai.Add(vdX);

            // 器械点誤差Y
            hd = coordResources.GetCoordinateSecond(stdDeviation);
            var vdY = new ViewDetail(coordResources.GetLabelSecond(Properties.Resources.StationDetail_ErrorX, Properties.Resources.StationDetail_ErrorY, Properties.Resources.StationDetail_ErrorN, Properties.Resources.StationDetail_ErrorE), hd);
            if (hd != Distance.DataEmpty)
            {
                vdY.BackColor = ListTool.GetBackColor(hd, data.Prm.DiffXY);
            }
            viewDetai.Add(vdY);

            // 器械点誤差Z
            // 3次元の場合
            if (data.Dimention == Dimention.Dimention_3D)
            {
                var vdZ = new ViewDetail(Properties.Resources.StationDetail_ErrorZ, stdDeviation.Z);
                if (stdDeviation.Z != Distance.DataEmpty)
                {
                    // The Z row's colour is judged against DiffZ rather than DiffXY.
                    vdZ.BackColor = ListTool.GetBackColor(stdDeviation.Z, data.Prm.DiffZ);
                }
                viewDetai.Add(vdZ);
            }

            // Sigma
            ViewDetail vdSigma = null;
            if (sigma != Distance.DataEmpty)
            {
                vdSigma = new ViewDetail(Properties.Resources.StationDetail_Sigma, (Double)sigma);
            }
            else
            {
                vdSigma = new ViewDetail(Properties.Resources.StationDetail_Sigma, Distance.DataEmpty);
            }

            viewDetai.Add(vdSigma);
            return true;
        }
        return false;
    }

    private static bool AddListdata_dPhi(StationResectionPointLogicData data, ref List<BaseViewObject> viewDetai)
    {
        if (data != null)
        {
            Angle dephi = Angle.DataEmpty;
            if (!data.CoordInst.IsEmpty())
            {
                // The horizontal-angle error is normalised for display, and shown as empty when
                // there is no instrument coordinate.
                dephi = Angle.Normalization(data.ResectionResult.dphi);
            }
            ListTool.AddList(Properties.Resources.StationDetail_Error_HA, dephi, ref viewDetai);
            return true;
        }
        return false;
    }

    internal static int FindBSIndex(List<ResectionArray> list, string bsName)
    {
        if (list != null)
        {
            // The returned position counts only checked entries. It is -1 when the name is not
            // among them or the list is null.
            var temp = list.FindAll(item => item.Checked);
            return temp.FindIndex(item => item.Coord.PointName == bsName);
        }
        return -1;
    }

    public static void Log_Resection_XResc(StationResectionPointLogicData resectionPointData, string iPointName, string bsName, int index, bool isResection)
    {
        var data = resectionPointData;
        LogRecord lr = new LogRecord(data.DataCenter.LogWriter, data.DataCenter.CurrentStation);
        if (isResection)
        {
            lr.LogStart(TagNo.StnSetRsct);
        }
        else
        {
            lr.LogStart(TagNo.StnSetKln);
        }

        // A null name is logged as an empty string.
        iPointName = (!String.IsNullOrEmpty(iPointName)) ? iPointName : String.Empty;
        lr.LogOutCoord(iPointName, data.ResectionResult.tsPos, AtrNo.StnData_IP, AtrNo.StnData_Ni, AtrNo.StnData_Ei, AtrNo.StnData_Zi);

        if (data.Dimention == Dimention.Dimention_3D)
        {
            // Instrument-height details are logged only in 3D and only when the instrument
            // coordinate has a Z.
            if (data.CoordInst.Coordinate.Z != Distance.DataEmpty)
            {// 3次元の場合
                lr.LogOutInstrumnetHeightData(data.InstrumnetHeightData);
            }
        }

        bsName = (!String.IsNullOrEmpty(bsName)) ? bsName : String.Empty;
        lr.LogOutValue(AtrNo.StnData_BP, bsName);
        // AngleBS is written twice: first as the azimuth value, then converted for the BS field.
        lr.LogOutValue(AtrNo.StnData_AZ, data.AngleBS);
        //BSは度分秒で記録する。
        lr.LogOutValue(AtrNo.StnData_BS, AppResources.ConvertHA(data.AngleBS, data.AngleBS));
        lr.LogOutValue(AtrNo.StnRsct_dPhi, Angle.Normalization(data.ResectionResult.dphi));

        lr.LogOutValue(AtrNo.StnRsct_SIGMA, data.ResectionResult.sigma);

        lr.LogOutValue(AtrNo.StnRsct_stdN, data.ResectionResult.stdDeviation.N);
        lr.LogOutValue(AtrNo.StnRsct_stdE, data.ResectionResult.stdDeviation.E);
        if (data.Dimention == Dimention.Dimention_3D)
        {
            lr.LogOutValue(AtrNo.StnRsct_stdZ, data.ResectionResult.stdDeviation.Z);
        }

        lr.LogOutValue(AtrNo.StnData_OT, data.DataCenter.CurrentStation.SetupDate);

        // The rotation replaces the stored readings in the array, so the child records below are
        // written with the rotated horizontal angles.
        RotateHA(ref data, index);
        // Every entry gets a child record with its residuals, whether it is checked or not.
        for (int i = 0; i < data.ResectionArray.Count; i++)
        {
            var ra = data.ResectionArray[i];
            lr.LogChildStnKwnp(ra.Coord.PointName, ra.Coord.Coordinate, ra.TSRawData, ra.ResectionResidual.haGap, ra.ResectionResidual.vdgap, ra.ResectionResidual.hdGap);
        }
        lr.LogEnd();
    }

    private static void RotateHA(ref StationResectionPointLogicData resectionPointData, int index)
    {
        // The rotation is the backsight's raw horizontal angle minus AngleBS, so after rotating,
        // the backsight reads AngleBS. The index counts checked points and is used here on the
        // checked points only.
        Angle ha = resectionPointData.ResectionArray.FindAll(item => item.Checked)[index].TSRawData.HorizontalAngle - resectionPointData.AngleBS;
        // All entries are rotated, including unchecked ones. Example: a backsight raw angle of
        // 100° and an AngleBS of 130° give ha = −30°.
        foreach (var ra in resectionPointData.ResectionArray)
        {
            ra.TSRawData = StationSetupTools.RotateHA(ra.TSRawData, ha);
        }
    }
    #endregion
}
}
