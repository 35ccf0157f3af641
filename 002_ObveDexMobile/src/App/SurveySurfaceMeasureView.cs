/*
 * Screen for recording surface-survey points. It shows the theoretical height, the measured height
 * and their difference, and refreshes them after every measurement update. DoWork stores the
 * current coordinate as a new surface measure point: it writes the point to the database, appends
 * it to MsrData, writes a log record and hands the point to MapViewModule for drawing. A semaphore
 * lets only one DoWork run at a time, so point naming and list appends never interleave.
 */
namespace ObveDex.Mobile.App
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Communications;
    using ObveDex.Mobile.DBManager;

    public class SurveySurfaceMeasureView : BaseSurveySurfaceMeasureView
    {
        private LogRecord _LogRecord;
        /// <summary>
        /// Initial and maximum count of 1: a second DoWork waits until the first releases it in its
        /// finally block.
        /// </summary>
        private SemaphoreSlim _DataUpdateSem = new SemaphoreSlim(1,1);

        public SurveySurfaceMeasureView(SurfaceMeasureData msrData, DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : base(msrData, dataCenter, tsControl, targetSet)
        {
            ViewTitle = AppResources.MainMenu_Survey_Surface + " : " + SurfaceSelectView.GetSurfaceName(dataCenter.SurfaceData.SurfacesName, dataCenter.SurfaceData.SurfaceName);
            ButtonOK.TextMain = Properties.Resources.CommonCaption_Record;

            HeightTheoryView = new ViewDetail();
            HeightTheoryView.TextMain = Properties.Resources.SurveySurface_HeightTheory;
            HeightTheoryView.TextData = "string.Empty";
            // Each row is added to both ViewListTop and ViewList.
            this.ViewListTop.Add (HeightTheoryView);
            this.ViewList.Add(HeightTheoryView);

            HeightMeasuredView = new ViewDetail();
            HeightMeasuredView.TextMain = Properties.Resources.SurveySurface_HeightMeasured;
            HeightMeasuredView.TextData = string.Empty;
            this.ViewListTop.Add(HeightMeasuredView);
            this.ViewList.Add(HeightMeasuredView);

            HeightDiffView = new ViewDetail();
            HeightDiffView.TextMain = Properties.Resources.SurveySurface_HeightDiff;
            HeightDiffView.TextData = string.Empty;
            this.ViewListTop.Add(HeightDiffView);
            this.ViewList.Add(HeightDiffView);

            _LogRecord = new LogRecord(DataCenter.LogWriter, DataCenter.CurrentStation);
            UpdateResult();
        }

        public ViewDetail HeightTheoryView { get; private set; } = null;
        public ViewDetail HeightMeasuredView { get; private set; } = null;
        public ViewDetail HeightDiffView { get; private set; } = null;

        public ViewDetail SDView { get; private set; } = null;
        public ViewDetail HDView { get; private set; } = null;
        public ViewDetail VDView { get; private set; } = null;

        public ViewDetail CoordXView { get; private set; } = null;
        public ViewDetail CoordYView { get; private set; } = null;
        public ViewDetail CoordZView { get; private set; } = null;

        public override void OnInitialzeView()
        {
            base.OnInitialzeView();
        }

        protected override void OnUpdateMsrData(TSRawData tsRawData)
        {
            base.OnUpdateMsrData(tsRawData);
            UpdateResult();
        }

        /// <summary>
        /// Runs the base handling and then the update path, so the height rows also refresh after a
        /// manual measurement.
        /// </summary>
        public override void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            base.OnManualMeasureCompleted(tsRawData);
            OnUpdateMsrData(tsRawData);
        }
        
        public override async Task DoWork()
        {
            await _DataUpdateSem.WaitAsync();
            try
            {
            // Values are captured before the background task so it works on a fixed snapshot.
            SurveyCoordinate coord = new SurveyCoordinate(Coord);
            int surfaceId = SurfaceData.SurfaceID;
            double heightTheory = (double)HeightTheory;
            double heightMeasured = (double)HeightMeasured;
            double heightDiff = (double)HeightDiff;

            // The new name is the last stored point's name plus one, for example "12" becomes
            // "13"; int.Parse throws when that name is not an integer. With no stored points, the
            // name is the coordinate-list count plus one, so 4 entries give "5".
            if (this.MsrData.SurfaceMeasurePnts.Count != 0)
                coord.PointName = (int.Parse(this.MsrData.SurfaceMeasurePnts.Last().PointCtrl.PointName) + 1).ToString();
            else
                coord.PointName = (MsrData.SurveyCoordList.Count + 1).ToString();

            await Task.Run(() =>
            {
                // The database assigns CoordID, which is copied back to coord so map selection can
                // match the point.
                var surfaceMeasurePnt = SurfaceMeasurePntControl.AddToDB_SurfaceMeasurePnt(DataCenter, coord, surfaceId, heightTheory, heightMeasured, heightDiff);
                coord.CoordID = surfaceMeasurePnt.CoordID;

                MsrData.SurveyCoordList.Add(coord);
                MsrData.SurfaceMeasurePnts.Add(surfaceMeasurePnt);

                _LogRecord.LogStart(TagNo.SvyMen);
                _LogRecord.LogOutValue(AtrNo.SvMen_SurfacesName, SurfaceData.SurfacesName);
                _LogRecord.LogOutValue(AtrNo.SvMen_SurfaceName, SurfaceData.SurfaceName);
                _LogRecord.LogOutValue(AtrNo.Coord_Point, coord.PointName);
                _LogRecord.LogOutValue(AtrNo.Coord_N, coord.Coordinate.N);
                _LogRecord.LogOutValue(AtrNo.Coord_E, coord.Coordinate.E);
                _LogRecord.LogOutValue(AtrNo.Coord_Z, coord.Coordinate.Z);
                _LogRecord.LogOutValue(AtrNo.SvMen_HTheory, heightTheory);
                _LogRecord.LogOutValue(AtrNo.SvMen_HMeasured, heightMeasured);
                _LogRecord.LogOutValue(AtrNo.SvMen_HDiff, heightDiff);
                _LogRecord.LogEnd();

                // The sound runs on its own task and is not awaited.
                Task.Run(() => { Sound.Play(Sound.CommonSound.SKY_Stt); });
            });

            MesBox.ShowToast(Properties.Resources.CommonMessage_RecordData, 1000);
            // The map module keeps its own point list, so the new point must be passed on for
            // DrawUpdatedPoints to place it.
            MapViewModule.DoWork(this.MsrData.SurfaceMeasurePnts.Last());

            

            if (CanPreMeasuring())
                PreMeasureSetup();
            }
            finally
            {
                // Released even when recording throws, so later DoWork calls are not blocked.
                _DataUpdateSem.Release();
            }
        }

        /// <summary>
        /// Any height equal to Distance.DataEmpty shows as "----- m", and all three rows use
        /// TextColor.
        /// </summary>
        void UpdateResult()
        {
            HeightMeasuredView.TextData = HeightMeasured == Distance.DataEmpty ? "----- m" : AppResources.ToString(HeightMeasured);
            HeightTheoryView.TextData = HeightTheory == Distance.DataEmpty ? "----- m" : AppResources.ToString(HeightTheory);
            HeightDiffView.TextData = HeightDiff == Distance.DataEmpty ? "----- m" : AppResources.ToString(HeightDiff);

            HeightMeasuredView.TextDataColor = TextColor;
            HeightTheoryView.TextDataColor = TextColor;
            HeightDiffView.TextDataColor = TextColor;
        }
    }
}
