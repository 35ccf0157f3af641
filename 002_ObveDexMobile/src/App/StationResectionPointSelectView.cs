/*
 * Sets up the coordinate-selection tab for resection: a gray help row and one coordinate input
 * whose search scope depends on ResectionPointData.IsFormCtrl. CheckInputData validates the chosen
 * coordinate as a resection point against the existing ResectionArray, and GetCoordinate hands the
 * chosen point out and resets the input.
 */
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class StationResectionPointSelectView : BaseStationResectionPointView
    {
        public StationResectionPointSelectView(StationResectionPointLogicData resectionPointData)
            : base(resectionPointData)
        {
            Initialize(resectionPointData.DataCenter);
            // Must run after Initialize, which creates ViewCoord; IsFormCtrl true widens the
            // search to ControlAllKpointBMPoint, false limits it to ControlPoint.
            SetSearchPointType(resectionPointData.IsFormCtrl);
        }
        public ViewSurveyCoordinate ViewCoord { get; private set; }
        public static string TabName
        {
            get
            {
                return Properties.Resources.CommonMenuItem_CoordSelect;
            }
        }

        private void Initialize(DataCenter dataCenter)
        {
            var viewMessage = new ViewTitle();
            viewMessage.TextMain = Properties.Resources.StationResection_HelpMessage;
            viewMessage.ViewControlSize = ViewControlSize.Small;
            viewMessage.BackColor = System.Drawing.Color.LightGray;
            ViewList.Add(viewMessage);

            ViewCoord = new ViewSurveyCoordinate(dataCenter);
            ViewCoord.TextMain = Properties.Resources.StationDetail_ResectionPoint;
            ViewCoord.StackPath = StackTool.GetStackPath(dataCenter, "Station\\CoordResection");
            ViewList.Add(ViewCoord);
        }

        private void SetSearchPointType(bool mode)
        {
            var type = mode ? CoordSelectModule.Type.ControlAllKpointBMPoint : CoordSelectModule.Type.ControlPoint;
            ViewCoord.SearchPointType = type;
        }

        public override void OnInitialzeView()
        {
            MapInfo.VisibleCadControl = false;
        }
        public async Task<bool> CheckInputData()
        {
            return await StationResectionTools.CheckInputData(ResectionPointData, ViewCoord.Item, ResectionType.Resection, ResectionPointData.ResectionArray);
        }
        public SurveyCoordinate GetCoordinate()
        {
            SurveyCoordinate coord = ViewCoord.Item;
            // The chosen coordinate is written to the input's stack before the input is replaced
            // with an empty SurveyCoordinate, so the caller receives the old instance and the next
            // selection starts blank.
            ViewCoord.WriteStack();
            ViewCoord.Item = new SurveyCoordinate();
            return coord;
        }
    }
}
