/*
 * Builds a settings screen for slope observation from stored parameters and writes the user's
 * choices back. The constructor reads SlopeMeasurePrmIO once and fills four rows: a point-name
 * string, a naming-position choice, a coordinate-record yes/no choice and a single or continuous
 * measuring choice. OnInitialzeView does nothing, so the rows show the values that were stored
 * when the view was built. DoWork reads the parameters again, replaces those four fields with the
 * row values and writes them.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class AppSettSlopeView : BaseView
    {
        public AppSettSlopeView()
        {
            Initialize();
        }

        private void Initialize()
        {
            SlopeMeasurePrmIO msrPrm = new SlopeMeasurePrmIO();
            msrPrm.Read();

            ViewList = new List<BaseViewObject>();
            ViewTitle = "法面観測設定";
            LayoutType = LayoutType.Setting;

            ViewName = new ViewString();
            ViewName.TextMain = "追加点名";
            ViewName.IsGoneIcon = true;
            ViewName.Item = msrPrm.AddString;
            ViewList.Add(ViewName);

            ViewMethod = new ViewObject();
            ViewMethod.ViewControlType = ViewControlType.Select;
            ViewMethod.TextMain = "追加方法";
            ViewMethod.IsGoneIcon = true;
            ViewMethod.StackList.Add(new SelectItemData(SlopeMeasurePrmIO.Position.None, "付けない"));
            ViewMethod.StackList.Add(new SelectItemData(SlopeMeasurePrmIO.Position.Head, "接頭"));
            // Preselects the stored position, which is expected to be one of the two Position
            // values listed just above.
            ViewMethod.SelectItemData.Data = msrPrm.AddPosition;
            ViewList.Add(ViewMethod);

            ViewRecord = new ViewObject();
            ViewRecord.ViewControlType = ViewControlType.Select;
            ViewRecord.TextMain = "座標記録";
            ViewRecord.IsGoneIcon = true;
            // The data values here are plain booleans, and DoWork reads them back through
            // Convert.ToBoolean.
            ViewRecord.StackList.Add(new SelectItemData(false, "しない"));
            ViewRecord.StackList.Add(new SelectItemData(true, "する"));
            ViewRecord.SelectItemData.Data = msrPrm.SaveCoordinate;
            ViewList.Add(ViewRecord);

            ViewSurvey = new ViewObject();
            ViewSurvey.ViewControlType = ViewControlType.Select;
            ViewSurvey.TextMain = "観測方法";
            ViewSurvey.IsGoneIcon = true;
            ViewSurvey.StackList.Add(new SelectItemData(MeasureWay.Single, "1回観測"));
            ViewSurvey.StackList.Add(new SelectItemData(MeasureWay.Continue, "連続観測"));
            ViewSurvey.SelectItemData.Data = msrPrm.MsrWay;
            ViewList.Add(ViewSurvey);
        }

        public ViewString ViewName { get; private set; }
        public ViewObject ViewMethod { get; private set; }
        public ViewObject ViewRecord { get; private set; }
        public ViewObject ViewSurvey { get; private set; }

        public override void OnInitialzeView()
        {
        }

        public void DoWork()
        {
            // Reading first makes msrPrm start from the stored values, so fields this screen
            // doesn't set keep those values rather than fresh defaults when Write runs.
            SlopeMeasurePrmIO msrPrm = new SlopeMeasurePrmIO();
            msrPrm.Read();
            msrPrm.AddString = ViewName.Item;
            // These casts rely on each row's Data still holding the enum value taken from its
            // StackList.
            msrPrm.AddPosition = (SlopeMeasurePrmIO.Position)ViewMethod.SelectItemData.Data;
            bool slope = System.Convert.ToBoolean(ViewRecord.SelectItemData.Data);
            msrPrm.SaveCoordinate = slope;
            msrPrm.MsrWay = (MeasureWay)ViewSurvey.SelectItemData.Data;
            msrPrm.Write();
        }
    }
}
