/*
 * Edits stakeout settings: horizontal and vertical difference tolerances, a proximity alert and
 * its range, the navigation direction, whether to record coordinates, and a 2D/3D switch. The
 * constructor only builds the rows. OnInitialzeView fills them from StakeoutPrmIO, and DoWork
 * copies them back and writes them. The alert switch controls whether the range row is enabled.
 * The three distance rows keep histories of entered values under stack paths: WriteStack saves
 * these after DoWork, and OnSetStackItems applies an entry the user picks.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class AppSettStakeoutView : BaseView
    {
        public AppSettStakeoutView()
        {
            Initialize();
        }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.AppSettTitle_Stakeout;
            LayoutType = LayoutType.Setting;

            ViewDimention = new ViewBool();
            ViewDimention.TextMain = Resources.Common_Dimention;
            ViewDimention.IsGoneIcon = true;

            ViewTitle vtitle = new ViewTitle();
            vtitle.TextMain = Resources.AppSettStakeout_AlertHelp;
            vtitle.IsGoneIcon = true;
            ViewList.Add(vtitle);

            ViewTitle vdiff = new ViewTitle();
            vdiff.TextMain = Resources.AppSettStakeout_DiffHelp;
            vdiff.IsGoneIcon = true;
            ViewList.Add(vdiff);

            ViewHorizontal = new ViewDistance();
            ViewHorizontal.TextMain = Resources.StationDetail_DiffHD;
            ViewHorizontal.IsGoneIcon = true;
            ViewHorizontal.IsDspMilli = true;
            // Both tolerance rows accept 0 to 500 with Round 1.0, and IsDspMilli shows them in
            // millimetres.
            ViewHorizontal.Min = (Distance)0.0;
            ViewHorizontal.Max = (Distance)500.0;
            ViewHorizontal.Round = 1.0;
            ViewHorizontal.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The stack path names where this row's history of entered values is kept, and each
            // distance row uses its own path under Stakeout.
            ViewHorizontal.StackPath = StackTool.GetStackPath(null, @"Stakeout\Horizontal");
            ViewList.Add(ViewHorizontal);

            ViewVertical = new ViewDistance();
            ViewVertical.TextMain = Resources.StationDetail_DiffVD;
            ViewVertical.IsGoneIcon = true;
            ViewVertical.IsDspMilli = true;
            ViewVertical.Min = (Distance)0.0;
            ViewVertical.Max = (Distance)500.0;
            ViewVertical.Round = 1.0;
            ViewVertical.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewVertical.StackPath = StackTool.GetStackPath(null, @"Stakeout\Vertical");
            ViewList.Add(ViewVertical);

            ViewAlert = new ViewBool();
            ViewAlert.TextMain = Resources.AppSettStakeout_Alert;
            ViewAlert.IsGoneIcon = true;
            // Subscribing here lets the alert switch enable or disable the range row at once,
            // before anything is saved.
            ViewAlert.SelectedChanged += OnChangeAlert;
            ViewList.Add(ViewAlert);

            ViewRange = new ViewDistance();
            ViewRange.TextMain = Resources.CommonDetail_Range;
            ViewRange.IsGoneIcon = true;
            ViewRange.Min = (Distance)0.0;
            // The alert range is limited to 0 through 9.999 and, unlike the tolerance rows, sets
            // no millimetre display or rounding.
            ViewRange.Max = (Distance)9.999;
            ViewRange.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewRange.StackPath = StackTool.GetStackPath(null, @"Stakeout\Range");
            ViewList.Add(ViewRange);

            ViewDirection = new ViewObject();
            ViewDirection.ViewControlType = ViewControlType.Select;
            ViewDirection.TextMain = Resources.AppSettStakeout_Direction;
            ViewDirection.IsGoneIcon = true;
            // Direction is stored as a bool: false for the first option and true for the second.
            // DoWork converts it back with Convert.ToBoolean.
            ViewDirection.StackList.Add(new SelectItemData(false, Resources.AppSettStakeout_DirectionTSToPrism));
            ViewDirection.StackList.Add(new SelectItemData(true, Resources.AppSettStakeout_DirectionPrismToTS));
            ViewList.Add(ViewDirection);

            ViewRecord = new ViewObject();
            ViewRecord.ViewControlType = ViewControlType.Select;
            ViewRecord.TextMain = Resources.AppSettStakeout_RecordPoint;
            ViewRecord.IsGoneIcon = true;
            ViewRecord.StackList.Add(new SelectItemData(false, Resources.CommonDetail_NoRecord));
            ViewRecord.StackList.Add(new SelectItemData(true, Resources.CommonDetail_Record));
            ViewList.Add(ViewRecord);
        }

        /// <summary>
        /// Mirrors the alert switch onto ViewRange.Enabled. Any exception is shown through MesBox
        /// instead of leaving the event handler.
        /// </summary>
        private void OnChangeAlert(object sender, System.EventArgs e)
        {
            try
            {
                ViewRange.Enabled = this.ViewAlert.Item;
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public ViewBool ViewDimention { get; private set; }
        public ViewDistance ViewHorizontal { get; private set; }
        public ViewDistance ViewVertical { get; private set; }
        public ViewBool ViewAlert { get; private set; }
        public ViewDistance ViewRange { get; private set; }
        public ViewObject ViewDirection { get; private set; }
        public ViewObject ViewRecord { get; private set; }

        public override void OnInitialzeView()
        {
            StakeoutPrmIO prm = new StakeoutPrmIO();
            prm.Read();

            ViewHorizontal.Item = prm.ToleranceXY;
            ViewVertical.Item = prm.ToleranceZ;
            ViewRange.Item = prm.NearRange;
            // Range enablement is set directly from the stored flag instead of relying on the
            // alert row's change event.
            ViewRange.Enabled = prm.UseNearSound;
            ViewAlert.Item = prm.UseNearSound;
            ViewDirection.SelectItemData.Data = prm.NaviDirection;
            // The direction choice is hidden when the connected instrument style is GNSS.
            ViewDirection.Visible = !ConnectInstrumnetStylePrmIO.IsGNSS;
            ViewRecord.SelectItemData.Data = prm.SaveCoordinate;
            // Only Dimention_3D turns the switch on, and every other stored value shows as off.
            ViewDimention.Item = (prm.Dimention == Dimention.Dimention_3D) ? true : false;
        }

        public bool DoWork()
        {
            StakeoutPrmIO prm = new StakeoutPrmIO();
            // Reading first makes prm start from the stored values before the row values replace
            // them.
            prm.Read();

            // A true switch builds the enum from 1 and a false one from 0. On load, only
            // Dimention_3D is shown as on.
            prm.Dimention = (Dimention)((this.ViewDimention.Item) ? 1 : 0);
            prm.ToleranceXY = ViewHorizontal.Item;
            prm.ToleranceZ = ViewVertical.Item;
            prm.UseNearSound = ViewAlert.Item;
            prm.NearRange = ViewRange.Item;
            bool naviDir = System.Convert.ToBoolean(ViewDirection.SelectItemData.Data);
            prm.NaviDirection = naviDir;
            bool save = System.Convert.ToBoolean(ViewRecord.SelectItemData.Data);
            prm.SaveCoordinate = save;
            prm.Write();

            WriteStack();
            // Always returns true, because no input is validated here.
            return true;
        }

        private void WriteStack()
        {
            // Each history is written first and then reloaded, so the stacks include the values
            // just saved.
            this.ViewHorizontal.WriteStack();
            this.ViewVertical.WriteStack();
            this.ViewRange.WriteStack();
            this.ViewHorizontal.ReadStack();
            this.ViewVertical.ReadStack();
            this.ViewRange.ReadStack();
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // SelItem is the row whose history the user opened. Only the three distance rows have
            // stacks, so a selection for any other row does nothing.
            if (SelItem == ViewHorizontal)
            {
                await ViewHorizontal.SetStackItem(item);
            }
            else if (SelItem == ViewVertical)
            {
                await ViewVertical.SetStackItem(item);
            }
            else if (SelItem == ViewRange)
            {
                await ViewRange.SetStackItem(item);
            }
        }
    }
}
