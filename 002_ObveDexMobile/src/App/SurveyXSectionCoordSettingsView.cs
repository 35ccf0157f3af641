/*
 * Lets the user set the cross-section coordinate add-string, which GetPointName uses to build
 * point names. The field is loaded from and saved to XSecCoordMeasurePrmIO and has its own input
 * stack. The option menu offers station setup only when the connected instrument is not GNSS.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;


namespace ObveDex.Mobile.App
{
    public class SurveyXSectionCoordSettingsView : BaseView
    {
        /// <summary>
        /// Station and StationSettingsMenu have the same value.
        /// </summary>
        public enum OptionMenuItem
        {
            Station,
            StationSettingsMenu = Station,
        }

        public SurveyXSectionCoordSettingsView()
        {
            Initialize();
        }

        /// <summary>
        /// The single field uses the "XSecCoord" stack path.
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<ObveDex.Mobile.Common.BaseViewObject>();
            ViewTitle = Resources.Menu_Survey_XSection_Coord;

            LayoutType = LayoutType.Normal;

            ViewAddString = new ViewString();
            ViewAddString.TextMain = Resources.CommonDetail_AddPointName;
            ViewAddString.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewAddString.StackPath = StackTool.GetStackPath(null, "XSecCoord\\AddString");

            ViewList.Add(ViewAddString);
        }

        public ViewString ViewAddString { get; private set; }

        /// <summary>
        /// Shows the add-string value that is currently stored.
        /// </summary>
        public override void OnInitialzeView()
        {
            XSecCoordMeasurePrmIO prm = new XSecCoordMeasurePrmIO();
            prm.Read();

            ViewAddString.Item = prm.AddString;
        }

        /// <summary>
        /// Reads the parameters before setting AddString so that Write keeps the other stored
        /// values. It then saves the field's stack entry.
        /// </summary>
        public void DoWork()
        {
            XSecCoordMeasurePrmIO prm = new XSecCoordMeasurePrmIO();
            prm.Read();

            prm.AddString = ViewAddString.Item;
            prm.Write();

            WriteStack();
        }

        /// <summary>
        /// Writes the field's value to its stack, then reads the stack back into the field.
        /// </summary>
        private void WriteStack()
        {
            this.ViewAddString.WriteStack();
            this.ViewAddString.ReadStack();
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewAddString)
                await ViewAddString.SetStackItem(item);
            else if (SelItem == ViewAddString)
                await ViewAddString.SetStackItem(item);
        }

        /// <summary>
        /// Builds a new list rather than extending a base list. It is empty when the connected
        /// instrument style is GNSS.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> ret = new List<SelectItemData>();

                // GNSSの[観測]画面ではステーションセットアップは表示しない
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                    SelectItemData.AddMenuItem(Resources.MainMenu_StationSetup, OptionMenuItem.Station, ref ret);

                return ret;
            }
        }
    }
}
