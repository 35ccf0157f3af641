/*
 * Builds a settings screen for a total station reached over radio Bluetooth. It has a protocol
 * selector fixed to Brimeto, plus channel and ID rows. OnInitialzeView loads the channel and ID
 * from the stored Bluetooth settings. DoWork saves Brimeto as the instrument protocol, turns on
 * radio Bluetooth with the entered channel and ID, and then updates the two rows' stacks.
 * OnSetStackItems hands a chosen stack entry to whichever of the two rows is selected.
 */
namespace ObveDex.Mobile.App
{
    using System;
    using System.Threading.Tasks;
    using ObveDex.Mobile.Communications;
    using ObveDex.Mobile.Common;
    using static ObveDex.Mobile.Communications.TSControl;

    public class UtilityCommPrmTSRadiohView : BaseReferencePositionView
    {
        //********************************************************************************
        //
        /// <summary>
        /// コンストラクタ：UtilityCommPrmTSRadiohView.
        /// </summary>
        /// 
        //********************************************************************************
        public UtilityCommPrmTSRadiohView()
        {
            Initialize();
        }

        private void Initialize()
        {
            // データ
            ViewList = new System.Collections.Generic.List<BaseViewObject>();

            // 制御形態
            ViewTitle = ObveDex.Mobile.App.Properties.Resources.Communications_Title;
            LayoutType = LayoutType.Setting;

            // 計測機器
            ViewType = new View_type() { TextMain = ObveDex.Mobile.App.Properties.Resources.Communications_Device };
            ViewList.Add(ViewType);

            // The channel and ID rows each get their own StackPath, so their stacks are kept
            // apart.
            ViewChannel = new ViewInt(1, 30, 1)
            {
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null,"TSMoter\\RadioChannel"),
                TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsRadioPrm_Channel
            };
            ViewList.Add(ViewChannel);

            ViewID = new ViewInt(1, 255, 1)
            {
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, "TSMoter\\RadioID"),
                TextMain = ObveDex.Mobile.App.Properties.Resources.CommunicationsRadioPrm_ID
            };
            ViewList.Add(ViewID);

        }
        #region Property

        public View_type ViewType { get; private set; }

        public ViewInt ViewChannel { get; private set; }

        public ViewInt ViewID { get; private set; }

        #endregion
        //********************************************************************************
        //
        /// <summary>
        /// DoWork
        /// </summary>
        /// 
        //********************************************************************************
        public void DoWork()
        {
            InstrumentPrmIO io;

            // 機械情報
            io = new InstrumentPrmIO();
            io.Read();
            io.Protocol = ViewType.Item;
            io.Write();

            // Bluetoth
            var btIO = new BTInfoPrmIO();
            btIO.Read();
            // Radio Bluetooth is enabled and plain Bluetooth disabled, which is the opposite of
            // UtilityCommPrmTSBlueToothView.DoWork.
            btIO.IsEnableBT = false;
            btIO.IsEnableRadioBT = true;
            btIO.RadioChannel = ViewChannel.Item;
            btIO.RadioAddress = ViewID.Item;
            btIO.Write();

            // The stacks are updated only after both settings have been written.
            WriteStack();
        }

        private void WriteStack()
        {
            // Both writes come before both reads, so each row is reloaded after its new entry is
            // saved.
            ViewChannel.WriteStack();
            ViewID.WriteStack();

            ViewChannel.ReadStack();
            ViewID.ReadStack();
        }

        //********************************************************************************
        //
        /// <summary>
        /// ITSControlに変換
        /// </summary>
        /// <returns></returns>
        /// 
        //********************************************************************************
        public TSControl CreateTSContorol()
        {
            // BlueToothやWiFiは対応しないので直列変換はしない
            return null;
        }
        //********************************************************************************
        //
        /// <summary>
        /// OnInitialzeView
        /// </summary>
        /// 
        //********************************************************************************
        public override void OnInitialzeView()
        {
            // BluetoothIOPrm
            var btIO = new BTInfoPrmIO();
            btIO.Read();

            // ViewType is not loaded from storage here; it keeps the Brimeto set by its
            // constructor.
            ViewChannel.Item = btIO.RadioChannel;
            ViewID.Item = btIO.RadioAddress;
        }
        //********************************************************************************
        //
        /// <summary>
        /// OnGetViewData
        /// </summary>
        /// 
        //********************************************************************************
        public override void OnGetViewData()
        {
        } 

        public async override Task OnSetStackItems(SelectItemData item)
        {
            // SelItem is compared by reference with the two rows. If any other row is selected,
            // the item is ignored.
            if (SelItem == ViewChannel)
            {
                await ViewChannel.SetStackItem(item);
            }
            else if (SelItem == ViewID)
            {
                await ViewID.SetStackItem(item);
            }
        }

        public class View_type : ViewObject
        {
            public View_type()
            {
                // Only Brimeto is listed, so a saved protocol from this screen is always Brimeto.
                StackList.Add(new SelectItemData(TSProtocolType.Brimeto, ToString(TSProtocolType.Brimeto)));
                // Item is set here so the selector starts on its only entry.
                Item = TSProtocolType.Brimeto;
                ViewControlType = ViewControlType.Select;
            }

            public TSProtocolType Item
            {
                get
                {
                    return (TSProtocolType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(TSProtocolType protocol)
            {
                switch (protocol)
                {
                    case TSProtocolType.Brimeto:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_Focus35;

                    // BrimetoSSeries has a label here but is never added to the list.
                    case TSProtocolType.BrimetoSSeries:
                        return ObveDex.Mobile.App.Properties.Resources.CommunicationsBrand_SSeries;

                    default:
                        return string.Empty;
                }
            }
        }
    }
}
