/*
 * Edits the coordinate-transformation settings held in the DataCenter's TransCoordData, plus two
 * tolerance values held in TransCoordPrmIO. Initialize adds the enable switch, then SetInfoView
 * appends the dependent rows, which are visible only while the transformation is enabled. Toggling
 * the switch runs OnSettingSelectedChanged, which updates that visibility and raises
 * OnSettingChanged for listeners. DoWork saves TransCoordData to the database and clears the
 * transformation when it is disabled. It then writes the tolerances and updates their histories.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class CoordTransCoordSelectSettingView : BaseReferencePositionView
    {
        private DataCenter DataCenter { get; set; }

        public CoordTransCoordSelectSettingView(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            // DoWork updates the TransCoordData held here and saves it through InsetToDB.
            TransCoordData = dataCenter.TransCoordData;

            Initialize();
        }

        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Resources.UtilityTransCoord_Title;

            ViewEnable = new ViewBool();
            ViewEnable.TextMain = Resources.UtilityTransCoord_Enable;
            // The handler is attached before Item is set and before SetInfoView creates the other
            // rows. It null-checks every row in case assigning Item raises the event.
            ViewEnable.SelectedChanged += OnSettingSelectedChanged;
            ViewEnable.IsGoneIcon = true;
            ViewEnable.Item = this.TransCoordData.Enable;
            ViewList.Add(ViewEnable);

            // The dependent rows start visible only when the stored transformation is enabled.
            SetInfoView(TransCoordData.Enable);
        }

        public TransCoordData TransCoordData { get; private set; }
        public ViewBool ViewEnable { get; private set; }
        public ViewBool ViewIs3DCalc { get; private set; }
        public ViewDetail ViewNewLine { get; private set; }
        public ViewDetail ViewInfo { get; private set; }
        public ViewTitle ViewHelpMessage { get; private set; }
        public ViewTitle ViewDiff { get; private set; }
        public ViewInt ViewHorizontal { get; private set; }
        public ViewInt ViewVertical { get; private set; }

        public override void OnInitialzeView()
        {
        }

        public bool DoWork()
        {
            TransCoordData.Enable = this.ViewEnable.Item;
            // Turning the transformation off clears the current setting in the shared TransCoord
            // instance and marks IsSettingDone false. The status line then shows the not-set text.
            if (TransCoordData.Enable ==  false)
            {
                TransCoord.GetInstance().ClearTransSetting();
                TransCoordData.IsSettingDone = false;
            }
            // Is3DCalc is stored even while disabled, so the choice reappears when the view is
            // rebuilt from TransCoordData.
            TransCoordData.Is3DCalc = this.ViewIs3DCalc.Item;
            TransCoordData.InsetToDB(this.DataCenter, false);

            // The tolerances go to a separate registry-backed store, which is read first so it
            // starts from the stored values.
            TransCoordPrmIO prm = new TransCoordPrmIO();
            prm.Read();
            prm.SDDiff = ViewHorizontal.Item;
            prm.HDiff = ViewVertical.Item;
            prm.Write();

            // Histories are written and then reloaded so the stacks include the values just saved.
            WriteStack();
            return true;
        }
        protected void WriteStack()
        {
            this.ViewHorizontal.WriteStack();
            this.ViewVertical.WriteStack();
            this.ViewHorizontal.ReadStack();
            this.ViewVertical.ReadStack();
        }

        /// <summary>
        /// Only the two tolerance rows keep histories, so a selection for any other row is ignored.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewHorizontal)
            {
                await ViewHorizontal.SetStackItem(item);
            }
            else if (SelItem == ViewVertical)
            {
                await ViewVertical.SetStackItem(item);
            }
        }

        public override void OnGetViewData()
        {
        }

        /// <summary>
        /// Refreshes the status-line text from IsSettingDone. It does nothing until SetInfoView has
        /// created ViewInfo.
        /// </summary>
        public void UpdateInfoView()
        {
            string info = GetInfoStr();
            if (ViewInfo != null)
            {
                ViewInfo.TextData = info;
            }
        }

        /// <summary>
        /// Offers one option-menu entry, tied to OptionMenuItem.ControlJob. The list is rebuilt
        /// every time the property is read.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> datas = new List<SelectItemData>();
                SelectItemData.AddMenuItem("変換パラメータコピー", OptionMenuItem.ControlJob, ref datas);
                return datas;
            }
        }

        /// <summary>
        /// Appends the dependent rows after the enable switch, in display order. enable sets each
        /// row's starting visibility, and the values come from TransCoordData and TransCoordPrmIO.
        /// </summary>
        private void SetInfoView(bool enable)
        {
            ViewInfo = null;

            TransCoordPrmIO prm = new TransCoordPrmIO();
            prm.Read();

            ViewIs3DCalc = new ViewBool();
            ViewIs3DCalc.TextMain = Resources.UtilityTransCoord_H_Enable;
            ViewIs3DCalc.Item = TransCoordData.Is3DCalc;
            ViewIs3DCalc.Visible = enable;
            ViewList.Add(ViewIs3DCalc);

            ViewHelpMessage = new ViewTitle();
            ViewHelpMessage.TextMain = Resources.UtilityTransCoord_H_Enable_Mes;
            ViewHelpMessage.ViewControlSize = ViewControlSize.Small;
            ViewHelpMessage.BackColor = System.Drawing.Color.LightGray;
            ViewHelpMessage.Visible = enable;
            ViewList.Add(ViewHelpMessage);

            ViewDiff = new ViewTitle();
            ViewDiff.ViewControlSize = ViewControlSize.Small;
            ViewDiff.TextMain = Resources.AppSettStakeout_DiffHelp;
            ViewDiff.IsGoneIcon = true;
            ViewDiff.Visible = enable;
            ViewList.Add(ViewDiff);

            ViewHorizontal = new ViewInt();
            ViewHorizontal.ViewControlSize = ViewControlSize.Small;
            ViewHorizontal.TextMain = Resources.UtilityTransCoord_SDDiff;
            // Tolerances are whole millimetres from 0 to 1000. They are saved as SDDiff and HDiff,
            // and the point detail screen tints residuals that exceed them.
            ViewHorizontal.Min = 0;
            ViewHorizontal.Max = 1000;
            ViewHorizontal.UnitString = "mm";
            ViewHorizontal.Visible = enable;
            ViewHorizontal.Item = prm.SDDiff;
            ViewHorizontal.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHorizontal.StackPath = StackTool.GetStackPath(null, @"GNSSCoordTransSetting\HorizontalError");
            ViewList.Add(ViewHorizontal);

            ViewVertical = new ViewInt();
            ViewVertical.ViewControlSize = ViewControlSize.Small;
            ViewVertical.TextMain = Resources.UtilityTransCoord_HDiff;
            ViewVertical.Min = 0;
            ViewVertical.Max = 1000;
            ViewVertical.UnitString = "mm";
            ViewVertical.Visible = enable;
            ViewVertical.Item = prm.HDiff;
            ViewVertical.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewVertical.StackPath = StackTool.GetStackPath(null, @"GNSSCoordTransSetting\VerticalError");
            ViewList.Add(ViewVertical);

            // An empty detail row that acts as a spacer before the status line.
            ViewNewLine = new ViewDetail(string.Empty, string.Empty);
            ViewNewLine.Visible = enable;
            ViewList.Add(ViewNewLine);

            ViewInfo = new ViewDetail(Resources.UtilityTransCoord_ConvertParameter, GetInfoStr());
            ViewInfo.ViewControlSize = ViewControlSize.Small;
            ViewInfo.Visible = enable;
            ViewList.Add(ViewInfo);
        }

        private string GetInfoStr()
        {
            // Gives the not-set text unless IsSettingDone is true.
            string info = Resources.UtilityTransCoord_NoneSetting;
            if (TransCoordData.IsSettingDone)
            {
                info = Resources.UtilityTransCoord_SettingDone;
            }
            return info;
        }

        /// <summary>
        /// Shows or hides each dependent row to match the switch and refreshes the status text.
        /// IsSettingDone changes only in DoWork, not here.
        /// </summary>
        private void OnSettingSelectedChanged(object sender, EventArgs e)
        {
            if (ViewIs3DCalc != null)
            {
                ViewIs3DCalc.Visible = ViewEnable.Item;
            }
            if (ViewHelpMessage != null)
            {
                ViewHelpMessage.Visible = ViewEnable.Item;
            }
            if (ViewNewLine != null)
            {
                ViewNewLine.Visible = ViewEnable.Item;
            }
            if (ViewInfo != null)
            {
                ViewInfo.Visible = ViewEnable.Item;
                ViewInfo.TextData = GetInfoStr();
            }
            if (ViewDiff != null)
            {
                ViewDiff.Visible = ViewEnable.Item;
            }
            if (ViewHorizontal != null)
            {
                ViewHorizontal.Visible = ViewEnable.Item;
            }
            if (ViewVertical != null)
            {
                ViewVertical.Visible = ViewEnable.Item;
            }
            if (OnSettingChanged != null)
            {
                // Listeners are notified with a null sender after all rows have been updated.
                OnSettingChanged(null, new EventArgs());
            }
        }

        /// <summary>
        /// This is a public delegate field rather than an event, so any caller can replace it or
        /// invoke it.
        /// </summary>
        public EventHandler OnSettingChanged;

        public enum OptionMenuItem
        {
            ControlJob,
            /// <summary>
            /// Control is an alias with the same value as ControlJob.
            /// </summary>
            Control = ControlJob,
        }
    }
}
