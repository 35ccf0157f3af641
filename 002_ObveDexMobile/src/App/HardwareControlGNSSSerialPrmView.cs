/*
 * Shows and edits the serial settings for the GNSS connection: port, baud rate, data bits, parity
 * and stop bits. The constructor builds one view object per setting and lists them in ViewList.
 * OnInitialzeView fills them from the stored serial parameters, and DoWork copies the edited
 * values back and stores them. OnInitialzeView is expected to run before DoWork, so the views
 * start from the stored values.
 */
using System.Collections.Generic;


using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
	//================================================================
	/// <summary>設定-通信-GNSS-シリアルポート設定画面</summary>
    public class HardwareControlGNSSSerialPrmView : BaseView
    {
		//----------------------------------------------------------------
		/// <summary>コンストラクタ</summary>
        public HardwareControlGNSSSerialPrmView()
        {
            Initialize();
        }
		
		/// <summary>初期化</summary>
        private void Initialize()
        {
            // ViewList is created fresh here, so each instance holds only the five serial setting
            // views added below, in this order.
            ViewList = new List< BaseViewObject >();

            LayoutType = LayoutType.Setting;
            ViewTitle = Properties.Resources.CommunicationsSerial;

            //----------------------------------------------------------
            this.ViewSerialPort = new ViewSerialPort();
            ViewList.Add(this.ViewSerialPort);

            this.ViewSerialBaudRate = new ViewSerialBaudRate();
            ViewList.Add(this.ViewSerialBaudRate);

            this.ViewSerialDataBits = new ViewSerialDataBits();
            ViewList.Add(this.ViewSerialDataBits);

            this.ViewSerialParity = new ViewSerialParity();
            ViewList.Add(this.ViewSerialParity);

            this.ViewSerialStopBits = new ViewSerialStopBits();
            ViewList.Add(this.ViewSerialStopBits);
        }

        //----------------------------------------------------------------
        #region プロパティ

        /// <summary>ポート</summary>
        public ViewSerialPort ViewSerialPort { get; private set; }

        /// <summary>ボーレート</summary>
        public ViewSerialBaudRate ViewSerialBaudRate { get; private set; }

        /// <summary>データビット</summary>
        public ViewSerialDataBits ViewSerialDataBits { get; private set; }

        /// <summary>パリティ</summary>
        public ViewSerialParity ViewSerialParity { get; private set; }

        /// <summary>ストップビット</summary>
        public ViewSerialStopBits ViewSerialStopBits { get; private set; }

        #endregion


        //----------------------------------------------------------------
        #region メソッド

        /// <summary>設定表示命令</summary>
        /// <remarks>DoModal()から実行されます</remarks>
        public override void OnInitialzeView()
        {
            GNSSSurveySettings.RS232C serialPrm
                = GNSSSurveySettings.GetCurrentSerialPrm();

            // The stored port is registered in the port view's stack before it is selected. This
            // puts the value from the settings into that view's stack each time the screen opens.
            this.ViewSerialPort.AddStack(serialPrm.Port);
            this.ViewSerialPort.Port = serialPrm.Port;
            this.ViewSerialBaudRate.Item = serialPrm.BaudRate;
            this.ViewSerialDataBits.Item = serialPrm.DataBits;
            this.ViewSerialParity.Item = serialPrm.Parity;
            this.ViewSerialStopBits.Item = serialPrm.StopBits;
        }

        //----------------------------------------------------------------
        /// <summary>設定情報呼出し命令</summary>
        /// <remarks>OKボタン押下時にメイン側から実行されます</remarks>
        public void DoWork()
        {
            // The current parameter set is fetched again rather than built new. Only the five
            // fields below are overwritten, and they take effect in the settings only through
            // SetCurrentSerialPrm at the end.
            GNSSSurveySettings.RS232C serialPrm
                = GNSSSurveySettings.GetCurrentSerialPrm();

            serialPrm.Port = this.ViewSerialPort.Port;
            serialPrm.BaudRate = this.ViewSerialBaudRate.Item;
            serialPrm.DataBits = this.ViewSerialDataBits.Item;
            serialPrm.Parity = this.ViewSerialParity.Item;
            serialPrm.StopBits = this.ViewSerialStopBits.Item;

            GNSSSurveySettings.SetCurrentSerialPrm(serialPrm);
        }
        #endregion
    }
}
