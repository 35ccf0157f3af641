/*
 * Edits the instrument model, serial number and observer for a cross-section point set on a
 * settings tab. OnInitialzeView loads the three values from the point set into string rows.
 * OnSetStackItems routes values that come back from the input screen to the row the user picked.
 * When the window closes, DoWork copies the rows back into the point set. For a new point set
 * DoWork also saves the values as instrument parameters, and in both modes it writes each row's
 * value to its stack.
 */
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /*****************************************************************/
    /// <summary>
    /// 横断図管理設定画面クラス(その他タブ)
    /// </summary>
    /*****************************************************************/
    public class DataEditXSecWidthXSecManagerEditInfoView : BaseView
    {
        /*****************************************************************/
        /// <summary>
        /// constructer
        /// </summary>
        /// <param name="xSecManageData">横断図管理設定データ</param>
        /*****************************************************************/
        public DataEditXSecWidthXSecManagerEditInfoView(XSecWidthManageData xSecManageData)
        {
            // The management data is stored before Initialize runs; it is read later by
            // OnInitialzeView and DoWork, not while the rows are built.
            XSecManageData = xSecManageData;
            Initialize();
        }

        /*****************************************************************/
        /// <summary>
        /// 初期化
        /// </summary>
        /*****************************************************************/
        private void Initialize()
        {
            ViewList = new System.Collections.Generic.List<BaseViewObject>();
            ViewTitle = Properties.Resources.RoadPlanXSection_Title;
            LayoutType = LayoutType.Setting;
            // Each row gets its own stack path under Common, so the three rows keep separate
            // stacks.
            ViewModel = new ViewString
            {
                TextMain = Properties.Resources.SettingsInstrument_ModelName,
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"Common\Model")
            };
            // The rows go into ViewList in the order model, serial number, observer.
            ViewList.Add(ViewModel);
            ViewSerial = new ViewString
            {
                TextMain = Properties.Resources.SettingsInstrument_SerialNo,
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"Common\SerialNo")
            };
            ViewList.Add(ViewSerial);
            ViewObserver = new ViewString
            {
                TextMain = Properties.Resources.SettingsObserver_Name,
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"Common\Observer")
            };
            ViewList.Add(ViewObserver);
        }

        /*****************************************************************/
        /// <summary>
        /// 横断図管理設定データ
        /// </summary>
        /*****************************************************************/
        private XSecWidthManageData XSecManageData { get; set; }

        /*****************************************************************/
        /// <summary>
        /// 型式名
        /// </summary>
        /*****************************************************************/
        public ViewString ViewModel { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// 機種番号
        /// </summary>
        /*****************************************************************/
        public ViewString ViewSerial { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// 観測者
        /// </summary>
        /*****************************************************************/
        public ViewString ViewObserver { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// タブ名
        /// </summary>
        /*****************************************************************/
        public static string TabName
        {
            // The property is static, so the tab caption can be read without an instance.
            get { return Properties.Resources.DataEditXSecWidthTab_Other; }
        }

        /*****************************************************************/
        /// <summary>
        /// Window Close時の処理
        /// </summary>
        /*****************************************************************/
        public void DoWork()
        {
            // The point set object is changed in place, so the new values reach whoever holds
            // XSecManageData without any return value.
            var xMeasurePnts = XSecManageData.XMeasurePnts;
            xMeasurePnts.MachineName = ViewModel.Item;
            xMeasurePnts.SerialNO = ViewSerial.Item;
            xMeasurePnts.Observer = ViewObserver.Item;

            // The values are also written to the instrument parameters only when a new point set
            // is being inserted; editing an existing set leaves those settings untouched.
            if (XSecManageData.XSectionManageType == XSectionManageType.Insert)
            {
                InstrumentPrmIO instrumentPrmIO = new InstrumentPrmIO();
                // The parameters are read first and only these three fields are replaced, so Write
                // starts from the stored values.
                instrumentPrmIO.Read();
                instrumentPrmIO.ModelName = ViewModel.Item;
                instrumentPrmIO.SerialNo = ViewSerial.Item;
                instrumentPrmIO.Observer = ViewObserver.Item;
                instrumentPrmIO.Write();
            }

            // WriteStack runs for both insert and edit.
            WriteStack();
        }

        /*****************************************************************/
        /// <summary>
        /// スタック処理
        /// </summary>
        /*****************************************************************/
        private void WriteStack()
        {
            // Every row writes its stack before any row reads its stack back.
            ViewModel.WriteStack();
            ViewSerial.WriteStack();
            ViewObserver.WriteStack();

            ViewModel.ReadStack();
            ViewSerial.ReadStack();
            ViewObserver.ReadStack();
        }

        /*****************************************************************/
        /// <summary>
        /// 初期表示処理
        /// </summary>
        /*****************************************************************/
        public override void OnInitialzeView()
        {
            // The rows show the values currently on the point set, so reopening the tab shows the
            // edits made by an earlier DoWork.
            var xMeasurePnts = XSecManageData.XMeasurePnts;
            ViewModel.Item = xMeasurePnts.MachineName;
            ViewSerial.Item = xMeasurePnts.SerialNO;
            ViewObserver.Item = xMeasurePnts.Observer;
        }

        /*****************************************************************/
        /// <summary>
        /// Data入力画面から戻ってきたときに、受け取ったデータをセット
        /// </summary>
        /// <param name="item">StackItemに設定する項目</param>
        /// <returns></returns>
        /*****************************************************************/
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // SelItem is the row the user opened; the returned item goes only to that row, and a
            // selection that is none of the three rows is ignored.
            if (SelItem == ViewModel)
            {
                await ViewModel.SetStackItem(item);
            }
            else if (SelItem == ViewSerial)
            {
                await ViewSerial.SetStackItem(item);
            }
            else if (SelItem == ViewObserver)
            {
                await ViewObserver.SetStackItem(item);
            }
        }
    }
}
