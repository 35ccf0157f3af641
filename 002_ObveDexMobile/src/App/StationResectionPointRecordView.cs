/*
 * Records the resected instrument point. OnInitialzeView fills the coordinate fields from the
 * resection's instrument coordinate. It keeps Z only for a 3D setup whose result has a Z, and only
 * then shows the instrument-height controls. When the height changes, the shown Z is recomputed as
 * the resected Z minus the true height. DoWork reads the fields back into the logic data and a new
 * SurveyCoordinate and validates them. Only if the checks pass does it update the station row and
 * the current station, log the resection, record the coordinate, send the station to the
 * instrument when one is connected, and pass the station to the callback.
 */
namespace ObveDex.Mobile.App
{
using System;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Threading.Tasks;

public class StationResectionPointRecordView : BaseCoordInputView
{
    public StationResectionPointRecordView(DataCenter dataCenter, StationResectionPointLogicData data)
        : base(dataCenter)
    {
        Data = data;
        Initialize();
    }

    private void Initialize()
    {
        ViewTitle = Properties.Resources.ViewTitle_SaveCoord;
        ViewClass.Visible = false;
        ViewPointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
        // The point-name history list uses the DataCenter-specific stack path, while the height
        // history below is requested with a null DataCenter.
        ViewPointName.StackPath = StackTool.GetStackPath(DataCenter, @"Station\InstrumentName");

        ViewHeightInst = new ViewDistance();
        ViewHeightInst.TextMain = Properties.Resources.StationDetail_HeightInstrument;
        ViewHeightInst.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
        ViewHeightInst.StackPath = StackTool.GetStackPath(null, @"Station\InstHieght");
        // The height field is inserted at position 1 and its measuring-method view at position 2
        // of the list built by the base view.
        ViewList.Insert(1, ViewHeightInst);

        ViewHeightInstWay = new ViewInstrumentHeightWay();
        ViewList.Insert(2, ViewHeightInstWay);
        // Links the method view to the height field, so the method view's height data drives that
        // field.
        ViewHeightInstWay.SetInstance(ViewHeightInst, false);

        // Each height change recalculates the displayed instrument Z through OnHeightInstChanged.
        ViewHeightInst.SelectedChanged += OnHeightInstChanged;
    }
    #region property
    private StationResectionPointLogicData Data { get; set; }

    /// <summary>
    /// 器械高
    /// </summary>
    public ViewDistance ViewHeightInst { get; private set; }

    /// <summary>
    /// 器械高(測定方法)
    /// </summary>
    public ViewInstrumentHeightWay ViewHeightInstWay { get; private set; }
    #endregion
    #region function
    public async Task<bool> DoWork(TSControl tsControl, Action<Station> porojectSallyStationCallBack)
    {
        SurveyCoordinate tempCoord = new SurveyCoordinate();
        var tempData = Data;
        GetViewData(ref tempData, ref tempCoord);
        // The && short-circuits, so the database is touched only after both input checks pass. If
        // either step fails, no history, instrument, log or callback work happens.
        if (CheckInputData(tempCoord) && UpdateToDB(DataCenter, tempData, tempCoord))
        {
            // The point name goes into the history only after a successful save.
            ViewPointName.WriteStack();
            if (tsControl != null)
            {
                await tsControl.SetStationInfoToTS(DataCenter.CurrentStation);
            }
            CoordinateLog(tempCoord);
            MesBox.ShowRecordMessage(null);
            // Keeps the saved coordinate as the view's current input.
            CoordInput = tempCoord;

            porojectSallyStationCallBack(tempData.Station);
            return true;
        }
        return false;
    }

    private void GetViewData(ref StationResectionPointLogicData data, ref SurveyCoordinate coordInst)
    {
        if (data != null)
        {
            // The height chosen in the method view is copied into the logic data, and the method
            // view's settings are written back.
            data.InstrumnetHeightData.Copy(ViewHeightInstWay.InstrumnetHeightData);
            ViewHeightInstWay.WriteReg();

            // The coordinate comes from CoordInput, which OnInitialzeView and OnHeightInstChanged
            // keep current. The name, code and note come from the input fields.
            coordInst = GetCoordinateInputData(CoordInput.Coordinate, ViewPointName.Item, ViewPointCode.Item, ViewNote.Item);
            // Storing the recorded coordinate as the result's tsPos makes Log_Resection_XResc
            // write this coordinate as the instrument point.
            data.ResectionResult.tsPos = coordInst.Coordinate;
            ViewHeightInst.WriteStack();
        }
    }

    private static SurveyCoordinate GetCoordinateInputData(Coordinate coord, string pointName, string pointCode, string note)
    {
        return new SurveyCoordinate()
        {
            DataSource = SurveyCoordinate.DataSourceT.Resection,
            Type = 256,
            RecordedFunction = SurveyCoordinate.RecordedFunctionT.StationSetup,
            Coordinate = coord,
            PointName = pointName,
            PointCode = pointCode,
            Note = note
        };
    }

    private bool CheckInputData(SurveyCoordinate coord)
    {
        // The coordinate check runs first. The duplicate-name check runs only if it passes, and
        // the first failure returns false.
        if (!CheckInputCoordData(coord.Coordinate))
        { return false; }

        if (!CheckSameNameNotExist(coord))
        { return false; }

        return true;
    }

    private static bool UpdateToDB(DataCenter dataCenter, StationResectionPointLogicData data, SurveyCoordinate coord)
    {
        if (dataCenter != null && data != null && coord != null)
        {
            // If the station update fails, nothing is logged and no coordinate is recorded.
            if (!UpdateToDBStation(dataCenter, coord.PointName, data.InstrumnetHeightData, coord.Coordinate))
            { return false; }
            // FindBSIndex gives the backsight's position among checked entries only, which is the
            // position the log's rotation step expects.
            var iBSIndex = StationResectionPointResultsView.FindBSIndex(data.ResectionArray, dataCenter.CurrentStation.BackSightName);
            StationResectionPointResultsView.Log_Resection_XResc(data, coord.PointName, dataCenter.CurrentStation.BackSightName, iBSIndex, data.IsResection);
            CoordinateControl.RecordToDB_Coordinate(dataCenter, coord);
            return true;
        }
        return false;
    }

    private static bool UpdateToDBStation(DataCenter dataCenter, string stationName, InstrumnetHeightData instrumentHeightData, Coordinate coord)
    {
        try
        {
            DbStation dbStation = null;
            // If no station row exists for the current station ID, false is returned without an
            // error message.
            dbStation = DbStation.SearchDB(dataCenter.DBConnection, dataCenter.CurrentStation.StationID);
            if (dbStation != null)
            {
                StationControl.UpdateToDB_Station(dataCenter, dataCenter.CurrentStation.StationID, stationName);
                // Hi and Zi are reassigned only when RoundCalc.Compare finds a difference, but the
                // row is written back in either case.
                if (RoundCalc.Compare(instrumentHeightData.Height, dbStation.Hi) != 0)
                {
                    dbStation.Hi = instrumentHeightData.Height;
                }

                if (RoundCalc.Compare(coord.Z, dbStation.Zi) != 0)
                {
                    dbStation.Zi = coord.Z;
                }
                dbStation.UpdateToDB(dataCenter.DBConnection);
                // The in-memory current station is updated only after the database write has
                // returned.
                dataCenter.CurrentStation.SetInstrumentCoordinate(coord);
                dataCenter.CurrentStation.SetInstrumentHeight(instrumentHeightData);
                dataCenter.CurrentStation.SetInstrumentName(stationName);
                return true;
            }
        }
        catch (DCException ex)
        {
            // Errors raised as DCException are shown as warnings, other exceptions as unexpected
            // errors; in both cases false is returned.
            MesBox.ShowWarning(ex.Message);
        }
        catch (Exception ex)
        {
            MesBox.ShowUnexpected(ex);
        }
        return false;
    }

    public override void OnInitialzeView()
    {
        var isVisible = false;
        // Cases: 3D with a resected Z shows the full coordinate and the height controls. 3D
        // without a Z, and any 2D setup, keep N and E, set Z to empty and hide the height
        // controls.
        if (Data.Prm.Dimention == Dimention.Dimention_3D)
        {
            if (Data.CoordInst.Coordinate.Z != Distance.DataEmpty)
            {
                CoordInput = new SurveyCoordinate(Data.CoordInst);
                isVisible = true;
            }
            else
            {
                CoordInput = new SurveyCoordinate(Data.CoordInst.Coordinate.N, Data.CoordInst.Coordinate.E, Distance.DataEmpty);
                isVisible = false;
            }
        }
        else
        {
            CoordInput = new SurveyCoordinate(Data.CoordInst.Coordinate.N, Data.CoordInst.Coordinate.E, Distance.DataEmpty);
            isVisible = false;
        }

        // 器械高
        ViewHeightInst.Visible = isVisible;
        // 器械高測定方法
        ViewHeightInstWay.Visible = isVisible;
        // The stored height settings are loaded into the logic data before the method view is
        // given that same object.
        Data.InstrumnetHeightData.ReadReg();
        ViewHeightInstWay.InstrumnetHeightData = Data.InstrumnetHeightData;

        SetCoordinateControls(CoordInput, true);
        // A default point name for station setup is filled in each time the view is initialised.
        ViewPointName.Item = GetDefualtMeasurePointName(RecordedFunction.StationSetup);
    }

    // 器械高 切替時
    private void OnHeightInstChanged(object sender, EventArgs e)
    {
        try
        {
            SurveyCoordinate temp = new SurveyCoordinate();
            // Uses the resected instrument coordinate, not the shown one, so repeated height
            // changes do not subtract twice. For example, Z 12.500 with height 1.450 shows 11.050.
            if (CalcInstCoord(Data.CoordInst, ViewHeightInstWay.InstrumnetHeightData.HeightTrue, ref temp, Data.Dimention))
            {
                CoordInput.Coordinate = temp.Coordinate;
                SetCoordinateControls(CoordInput, true);
            }
        }
        catch (Exception ex)
        {
            MesBox.ShowUnexpected(ex);
        }
    }

    private static bool CalcInstCoord(SurveyCoordinate input, Distance instHeight, ref SurveyCoordinate output, Dimention dimention)
    {
        // Nothing is computed if the height has no value or the output is null; the shown
        // coordinate then stays as it was.
        if (input != null && instHeight.HasValue && output != null)
        {
            // In 2D the Z is set to empty rather than computed.
            Distance z = (dimention == Dimention.Dimention_3D) ? input.Coordinate.Z - instHeight : Distance.DataEmpty;
            output.Coordinate = new Coordinate(input.Coordinate.N, input.Coordinate.E, z);
            return true;
        }
        return false;
    }

    public async override Task OnSetStackItems(SelectItemData item)
    {
        if (SelItem == ViewHeightInst)
        {//器械高
            await ViewHeightInst.SetStackItem(item);
        }
        else if (SelItem == ViewPointName)
        {
            await ViewPointName.SetStackItem(item);

            var prm = new NamePrmIO();
            prm.Read();
            // After a name is picked from history, the field is replaced by that name incremented
            // by the configured naming increment.
            ViewPointName.Item = PointNameUtility.IncrementPointName(item.Text, prm.Increment);
        }
    }
    #endregion
}
}
