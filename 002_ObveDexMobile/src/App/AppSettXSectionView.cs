/*
 * Edits the point-name string that is added during cross-section radial measurement, and keeps a
 * history of past entries. OnInitialzeView creates XSecCoordMeasurePrmIO, reads it and puts its
 * value into the single row. DoWork writes the row back through that same object, so
 * OnInitialzeView must run before DoWork or XSecCoordMsrPrm is null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class AppSettXSectionView : BaseView
    {
        public AppSettXSectionView()
        {
            this.Initialize();
        }

        /// <summary>
        /// Kept between OnInitialzeView and DoWork so that the write reuses the instance that was
        /// read.
        /// </summary>
        private XSecCoordMeasurePrmIO XSecCoordMsrPrm { get; set; }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.AppSettTitle_XSectionRadial;
            LayoutType = LayoutType.Setting;

            ViewPrefix = new ViewString();
            ViewPrefix.TextMain = Resources.CommonDetail_AddPointName;
            ViewPrefix.IsGoneIcon = true;
            ViewPrefix.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPrefix.StackPath = StackTool.GetStackPath(null, @"XSecCoord\AddString");
            ViewList.Add(ViewPrefix);
        }

        public ViewString ViewPrefix { get; private set; }

        public override void OnInitialzeView()
        {
            XSecCoordMsrPrm = new XSecCoordMeasurePrmIO();
            XSecCoordMsrPrm.Read();

            ViewPrefix.Item = XSecCoordMsrPrm.AddString;
        }

        public void DoWork()
        {
            XSecCoordMsrPrm.AddString = ViewPrefix.Item;
            XSecCoordMsrPrm.Write();
            // Saves the entered prefix into the row's history under XSecCoord\AddString.
            this.ViewPrefix.WriteStack();
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewPrefix)
            {
                await ViewPrefix.SetStackItem(item);
            }
        }
    }
}
