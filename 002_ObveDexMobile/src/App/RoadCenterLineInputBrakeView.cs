/*
 * Collects the input for a brake point on the road center line. The user enters a cumulative
 * distance and the point name after the brake point; the point name before it and the cumulative
 * difference are shown read-only. Two change handlers keep the read-only fields current: a new
 * cumulative distance looks up the before name through BrakeTool, and a new after name recomputes
 * the difference from the before and after names. OnInitialzeView resets all four fields and, in
 * edit mode, loads them from the stored DbBrake kept in EditBrake. OnDoWork passes EditBrake and
 * the inputs to BrakeTool for checking and recording, then writes the stacks of the two editable
 * fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Input Brake Screen View Class
    /// </summary>
    public class RoadCenterLineInputBrakeView : BaseRoadCenterLineInputView
    {
        private RoadCenterLineInputBrakeView() : base()
        { }

        public RoadCenterLineInputBrakeView(DataCenter dataCenter)
            : base(dataCenter)
        {
            Initialize();
        }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = Resources.RoadManagerBrake_Point;

            ViewCumulative = new ViewDistance();
            ViewCumulative.TextMain = Resources.CommonRoad_Cumulative;
            ViewCumulative.Min = (Distance)(-99999.99);
            ViewCumulative.Max = (Distance)999999.99;
            ViewCumulative.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewCumulative.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\BrakeCumulative");
            ViewList.Add(ViewCumulative);

            // Read-only; it is filled only by initialization and by cumulativeChanged.
            ViewPointNameBefore = new ViewString();
            ViewPointNameBefore.TextMain = Resources.RoadManagerBrake_Before;
            ViewPointNameBefore.ReadOnly = true;
            ViewList.Add(ViewPointNameBefore);

            ViewPointNameAfter = new ViewString();
            ViewPointNameAfter.TextMain = Resources.RoadManagerBrake_After;
            ViewPointNameAfter.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPointNameAfter.StackPath = StackTool.GetStackPath(null, "RoadCenterLine\\BrakePointNameAfter");
            ViewList.Add(ViewPointNameAfter);

            // Read-only; initialization and pointNameAfterChanged fill it.
            ViewDiffCumulative = new ViewDistance();
            ViewDiffCumulative.TextMain = Resources.RoadManagerBrake_Offset;
            ViewDiffCumulative.ReadOnly = true;
            ViewList.Add(ViewDiffCumulative);

            // The handlers are attached only after all four views exist, because each handler
            // writes into another view.
            ViewCumulative.SelectedChanged += cumulativeChanged;
            ViewPointNameAfter.SelectedChanged += pointNameAfterChanged;
        }

        void cumulativeChanged(object sender, EventArgs e)
        {
            // A failure in the lookup is shown through MesBox.ShowUnexpected instead of leaving
            // the event handler, and the before field then keeps its previous value.
            try
            {
                // Get PointName Before
                this.ViewPointNameBefore.Item = BrakeTool.GetPointNameBefore(this.DataCenter, this.EditBrake, this.ViewCumulative.Item);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        
        void pointNameAfterChanged(object sender, EventArgs e)
        {
            // Uses the before name currently shown, so the result depends on cumulativeChanged
            // having run for the present cumulative distance. On failure, the difference keeps its
            // old value.
            try
            {
                // Get Diff Cumulative
                this.ViewDiffCumulative.Item = BrakeTool.GetDiffCumulative(this.DataCenter, this.ViewPointNameBefore.Item, this.ViewPointNameAfter.Item);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        // Private Properties
        private DbBrake EditBrake { get; set; }

        public ViewDistance ViewCumulative { get; private set; }
        public ViewString ViewPointNameBefore { get; private set; }
        public ViewString ViewPointNameAfter { get; private set; }
        public ViewDistance ViewDiffCumulative { get; private set; }

        // ==============================
        //! @brief      Initialize the screen with information that is calculated from the edit target information.
        // ==============================
        public override void OnInitialzeView()
        {
            int id = this.ID;
            int index = this.Index;

            // Fields are reset first, so add mode starts blank, with the after name prefilled from
            // the point prefix.
            this.EditBrake = null;
            this.ViewCumulative.Item = Distance.DataEmpty;
            this.ViewPointNameBefore.Item = string.Empty;
            this.ViewPointNameAfter.Item = this.DataCenter.PointPrefixInfo.PrefixNO;
            this.ViewDiffCumulative.Item = Distance.DataEmpty;

            // Edit mode needs a positive ID together with Index -1. Any other combination keeps
            // the blank fields and leaves EditBrake null.
            if (id > 0 && index == -1)
            {// Edit
                DbBrake editBrake = DbBrake.SearchDB(this.DataCenter.DBConnection, id);
                // If no record matches the ID, the fields stay as reset and EditBrake stays null.
                if (editBrake != null)
                {
                    this.EditBrake = editBrake;
                    Distance cumulative = Distance.DataEmpty;
                    string pointNameBefore = string.Empty;
                    string pointNameAfter = string.Empty;
                    Distance diffCumulative = Distance.DataEmpty;
                    // The four locals start empty and are passed by ref, so any that
                    // InitializeData leaves unassigned reach the views as empty values.
                    BrakeTool.InitializeData(this.DataCenter, editBrake,
                        ref cumulative, ref pointNameBefore, ref pointNameAfter, ref diffCumulative);
                    this.ViewCumulative.Item = cumulative;
                    this.ViewPointNameBefore.Item = pointNameBefore;
                    this.ViewPointNameAfter.Item = pointNameAfter;
                    this.ViewDiffCumulative.Item = diffCumulative;
                }
            }
        }

        public override Task<bool> OnDoWork()
        {
            int index = this.Index;
            // The before name passed is the displayed value; it is not recomputed here.
            bool ret = RoadCenterLineInputBrakeView.DoWorkAddMain(this.DataCenter, this.EditBrake, this.ViewCumulative.Item, this.ViewPointNameBefore.Item, this.ViewPointNameAfter.Item);

            // The stacks are written whatever the result, so values from a rejected save are
            // stored too.
            this.WriteStack();

            var tcs = new TaskCompletionSource<bool>();
            tcs.SetResult(ret);

            return tcs.Task;
        }

        // ==============================
        //! @brief      Record with the screen input information.(Brake Add and Edit)
        // ==============================
        private static bool DoWorkAddMain(DataCenter dataCenter, DbBrake editBrake, Distance cumulative, string pointNameBefore, string pointNameAfter)
        {
            // Record takes no arguments and is called only after CheckInputData returns true, so a
            // failed check never reaches Record.
            BrakeTool tool = new BrakeTool(dataCenter);

            if (tool.CheckInputData(editBrake, cumulative, pointNameBefore, pointNameAfter) == false) return false;
            if (tool.Record() == false) return false;

            return true;
        }

        private void WriteStack()
        {
            // Only the two editable fields have stack paths, so only they are written and then
            // read back.
            this.ViewCumulative.WriteStack();
            this.ViewPointNameAfter.WriteStack();

            this.ViewCumulative.ReadStack();
            this.ViewPointNameAfter.ReadStack();
        }

        /// <summary>
        /// Nothing to refresh here, because the change handlers maintain the read-only fields.
        /// </summary>
        public override void OnGetViewData()
        { }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Routes a stack selection to whichever editable field is selected; the read-only
            // fields ignore it.
            if (SelItem == ViewCumulative)
            {
                await ViewCumulative.SetStackItem(item);
            }
            else if (SelItem == ViewPointNameAfter)
            {
                await ViewPointNameAfter.SetStackItem(item);
            }
        }
    }
}
