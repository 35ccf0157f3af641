/*
 * Edits and saves the Basic Measure output settings: the output format, the communication device
 * type and its port settings. Construction runs the overridden OnInitialize from the base
 * constructor, which adds the format, device type and TCP/IP port rows before the base adds the
 * Bluetooth and serial rows. OnInitialzeView loads saved values from two parameter stores into the
 * rows and lets the base fill the port lists. The change handlers show only the rows that fit the
 * chosen format and device, and DoWork copies the rows back into both stores and writes them. The
 * nested RadioConnectPrmIO keeps the device type and TCP/IP values under its own registry key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using SPTool = ObveDex.Mobile.Communications.SerialPortTool;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
  public class AppSettBasicMeasureView : BaseCommPrmView
  {
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AppSettBasicMeasureView() : base()
    {
    }
    #endregion

    #region ファンクション
    /// <summary>
    /// Called from the BaseCommPrmView constructor, so it runs before this class's constructor
    /// body; because base.OnInitialize is called last, the three rows added here come before the
    /// rows the base adds.
    /// </summary>
    protected override void OnInitialize()
    {
      ViewTitle = Resources.AppSettTitle_BasicMeasure;  //アプリケーション設定（Basic Measure）

      // 出力形式
      ViewSerialOutputType = new View_SerialOutputType();
      ViewSerialOutputType.TextMain = Resources.DataExchangeExportTitle;      //「出力形式」
      ViewSerialOutputType.SelectedChanged += new EventHandler(this.SerialOutputType_SelectedChanged);
      ViewList.Add(ViewSerialOutputType);
      // 通信端末
      ViewRadioType = new View_RadioType();
      ViewRadioType.TextMain = Resources.CommunicationsDevice_OutputType;     //通信端末の種類
      ViewRadioType.SelectedChanged += new EventHandler(this.RadioType_SelectedChanged);
      ViewList.Add(ViewRadioType);
      // TCPIP用ポート設定
      ViewTCPIP_Port = new ViewInt();
      ViewTCPIP_Port.TextMain = Resources.CommunicationsGNSSPrm_Port;         //ポート番号
      ViewTCPIP_Port.Min = 0;
      // 0 to 0xffff is the full 16-bit TCP port range.
      ViewTCPIP_Port.Max = 0xffff;  //65535
      ViewTCPIP_Port.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
      ViewTCPIP_Port.StackPath = StackTool.GetStackPath(null, BaseMeasureView.StackPath);
      // 通信端末の設定
      ViewList.Add(ViewTCPIP_Port);

      base.OnInitialize();
    }

    /// <summary>
    /// 出力形式変更イベント通知
    /// </summary>
    private void SerialOutputType_SelectedChanged(object sender, EventArgs e)
    {
      // A format change can show or hide the device rows, so the visibility logic in
      // RadioType_SelectedChanged is reused for it.
      try
      {
        RadioType_SelectedChanged(sender, e);
      }
      catch (Exception er)
      {
        // Any exception from the layout change is shown in a message box instead of escaping into
        // the event source.
        MesBox.ShowUnexpected(er);
      }
    }

    /// <summary>
    /// 通信端末変更イベント通知
    /// </summary>
    private void RadioType_SelectedChanged(object sender, EventArgs e)
    {
      try
      {
        #region レイアウトの変更
        // Bluetooth／Serial／TCP/IP
        if (ViewSerialOutputType.Item != SerialOutputType.OFF)
        {
          ViewRadioType.Visible = true;
          Boolean isSerial = false;           //シリアル通信?
          Boolean isBluetoothSerial = false;  //BTシリアル通信?
          Boolean isTCPIP = false;            //TCPIP通信?
          switch (ViewRadioType.Item)
          {
            case View_RadioType.RadioType.BluetoothSerial:
              isSerial = false;
              isBluetoothSerial = true;
              isTCPIP = false;
              break;
            case View_RadioType.RadioType.Serial:
              isSerial = true;
              isBluetoothSerial = false;
              isTCPIP = false;
              break;
            case View_RadioType.RadioType.TCPIP:
              isSerial = false;
              isBluetoothSerial = false;
              isTCPIP = true;
              break;
          }
          ViewSerialBaudRate.Visible = isSerial;
          ViewSerialDataBits.Visible = isSerial;
          ViewSerialParity.Visible = isSerial;
          ViewSerialStopBits.Visible = isSerial;
          ViewSerialPort.Visible = isSerial;
          ViewSerialPortHelpMessage.Visible = isSerial;
          ViewBluetoothPort.Visible = isBluetoothSerial;
          ViewBluetoothPortHelpMessage.Visible = isBluetoothSerial;
          ViewTCPIP_Port.Visible = isTCPIP;
        }
        else
        {
          ViewRadioType.Visible = false;
          Boolean visible = false;
          ViewSerialBaudRate.Visible = visible;
          ViewSerialDataBits.Visible = visible;
          ViewSerialParity.Visible = visible;
          ViewSerialStopBits.Visible = visible;
          ViewSerialPort.Visible = visible;
          ViewSerialPortHelpMessage.Visible = visible;
          ViewBluetoothPort.Visible = visible;
          ViewBluetoothPortHelpMessage.Visible = visible;
          ViewTCPIP_Port.Visible = visible;
        }
        #endregion

      }
      catch (Exception er)
      {
        MesBox.ShowUnexpected(er);
      }
    }
    #endregion

    #region プロパティ

    /// <summary>
    /// 出力形式
    /// </summary>
    public View_SerialOutputType ViewSerialOutputType
    {
      get;
      private set;
    }
    /// <summary>
    /// 通信端末
    /// </summary>
    public View_RadioType ViewRadioType
    {
      get;
      private set;
    }
    /// <summary>
    /// ポート（TCP/IP用）
    /// </summary>
    public ViewInt ViewTCPIP_Port
    {
      get;
      private set;
    }

    #endregion

    #region パブリック ファンクション
    /// <summary>
    /// 表示初期化
    /// </summary>
    public override void OnInitialzeView()
    {
      // Reads the saved output format and device settings and applies them to this class's rows.
      // It then passes the device parameters to InitialzeView, so the base can build the port
      // lists and select the saved port and serial values.
      BasicMeasurePrmIO outputPrmIO = new BasicMeasurePrmIO();
      outputPrmIO.Read();
      this.ViewSerialOutputType.Item = outputPrmIO.OutputType;
      RadioConnectPrmIO radioPrmIO = new RadioConnectPrmIO();
      radioPrmIO.Read();
      this.ViewRadioType.Item = radioPrmIO.RadioType;
      this.ViewTCPIP_Port.Item = radioPrmIO.TCPIP_Port;

      InitialzeView(radioPrmIO);
    }

    /// <summary>
    /// OKボタン
    /// </summary>
    public void DoWork()
    {
      // Each store is read before it is changed, so values not edited on this screen, such as the
      // TCP/IP address, are written back unchanged.
      BasicMeasurePrmIO outputPrmIO = new BasicMeasurePrmIO();
      outputPrmIO.Read();
      outputPrmIO.OutputType = this.ViewSerialOutputType.Item;
      outputPrmIO.Write();

      RadioConnectPrmIO radioPrmIO = new RadioConnectPrmIO();
      radioPrmIO.Read();
      radioPrmIO.RadioType = this.ViewRadioType.Item;
      radioPrmIO.TCPIP_Port = this.ViewTCPIP_Port.Item;
      // One saved port number serves both device types: it takes the serial row's value when
      // Serial is chosen, and otherwise the Bluetooth row's value, including when TCP/IP is
      // chosen.
      radioPrmIO.SerialPort = (ViewRadioType.Item == View_RadioType.RadioType.Serial) ?
                              this.ViewSerialPort.Item : this.ViewBluetoothPort.Item;
      // The serial line settings are saved whichever device type is chosen.
      radioPrmIO.BaudRate = this.ViewSerialBaudRate.Item;
      radioPrmIO.DataBits = this.ViewSerialDataBits.Item;
      radioPrmIO.Parity = this.ViewSerialParity.Item;
      radioPrmIO.StopBits = this.ViewSerialStopBits.Item;
      radioPrmIO.Write();

      this.WriteStack();
    }
    /// <summary>
    /// The TCP/IP port row is the only row given a StackPath on this screen, so it is the only row
    /// whose stack is written here.
    /// </summary>
    private void WriteStack()
    {
      this.ViewTCPIP_Port.WriteStack();
      this.ViewTCPIP_Port.ReadStack();
    }

    /// <summary>
    /// 選択したデータからリスト項目を取得設定
    /// </summary>
    /// <param name="item">選択したデータ</param>
    public override async Task OnSetStackItems(SelectItemData item)
    {
      // A picked item is applied only when the TCP/IP port row is the selected row; picks for any
      // other row are ignored here.
      if (this.SelItem == this.ViewTCPIP_Port)
      {
        await this.ViewTCPIP_Port.SetStackItem(item);
      }
    }
    #endregion

    #region プロテクテッド・ファンクション
    /// <summary>
    /// Bluetooth指示するポート設定値リスト入力の強化ファンクション
    /// </summary>
    /// <param name="input">入力リスト</param>
    /// <returns></returns>
    protected override List<SPTool.SerialPortData> OnFilterBluetoothPortInfoList(List<SPTool.SerialPortData> input)
    {
      List<String> list = new List<string>();
      list.Clear();
      list.Add("Bluetooth リンク経由");
      // Keeps the ports that SPTool.Filter matches against the single keyword. If a list comes
      // back, only the entries whose BluetoothDeviceName is empty are kept; a null result is
      // returned as it is.
      List<SPTool.SerialPortData> serialPortInfos = SPTool.Filter(input, list);
      if (serialPortInfos != null)
      {
        return serialPortInfos.FindAll(inputA => inputA.BluetoothDeviceName == String.Empty);
      }

      return serialPortInfos;
    }

    /// <summary>
    /// Bluetoothポート設定値が変化した処理ファンクション
    /// </summary>
    protected override void OnBluetoothPortSelectedChanged()
    {
      // The filter above keeps only entries with an empty BluetoothDeviceName, so the help text
      // shows DeviceName instead of the Bluetooth name the base version uses. If the selected port
      // number is not in the list, the previous text stays.
      SPTool.SerialPortData tempInfo = BluetoothPortInfoList.Find(input => input.PortNo == this.ViewBluetoothPort.Item);
      if (tempInfo != null)
      {
        this.ViewBluetoothPortHelpMessage.TextData = tempInfo.DeviceName;
      }
    }
    #endregion
    #region クラス（出力種別）
    /// <summary>
    /// 通信端末
    /// </summary>
    public class View_RadioType : ViewObject
    {
      /// <summary>
      /// 通信端末
      /// </summary>
      public enum RadioType
      {
        /// <summary>
        /// Bluetooth
        /// </summary>
        BluetoothSerial = 0,
        /// <summary>
        /// Serial
        /// </summary>
        Serial = 1,
        /// <summary>
        /// TCP/IP
        /// </summary>
        TCPIP = 2
      }

      /// <summary>
      /// コンストラクタ
      /// </summary>
      public View_RadioType() : base()
      {
        // 選択肢を追加
        StackList.Add(new SelectItemData(RadioType.BluetoothSerial, ToString(RadioType.BluetoothSerial)));
        StackList.Add(new SelectItemData(RadioType.Serial, ToString(RadioType.Serial)));
        StackList.Add(new SelectItemData(RadioType.TCPIP, ToString(RadioType.TCPIP)));

        // 初期値設定
        Item = RadioType.BluetoothSerial;
        // The three choices are listed in enum order, and the initial selection is
        // BluetoothSerial, which matches the default in RadioConnectPrmIO.
        ViewControlType = ViewControlType.Select;
      }

      /// <summary>
      /// データ
      /// </summary>
      public RadioType Item
      {
        get
        {
          // Returns the current selection's data cast to RadioType; the setter stores both the
          // value and its display text.
          return (RadioType)SelectItemData.Data;
        }
        set
        {
          SetData(value, ToString(value));
        }
      }

      /// <summary>
      /// テキスト取得
      /// </summary>
      public override string ToString()
      {
        // Returns the display text of the current selection. The static overload maps any
        // RadioType value to its resource text, and gives an empty string for values outside the
        // enum.
        return SelectItemData.Text;
      }

      /// <summary>
      /// テキスト取得
      /// </summary>
      public static string ToString(RadioType protocol)
      {
        switch (protocol)
        {
          case RadioType.BluetoothSerial:
            return Resources.CommunicationsDevice_Bluetooth;//Bluetooth
          case RadioType.Serial:
            return Resources.CommunicationsDevice_SerialComm;//シリアル通信
          case RadioType.TCPIP:
            return Resources.CommunicationsDevice_TCPIP;//TCP/IP
          default:
            return String.Empty;
        }
      }
    }

    /// <summary>
    /// 出力形式
    /// </summary>
    public class View_SerialOutputType : ViewObject
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public View_SerialOutputType() : base()
      {
        // Only OFF, SITECOMPACTER and NMEA are offered as choices; XYZ has display text in
        // ToString below but no list entry.
        ViewControlType = ViewControlType.Select;
        // 選択肢を追加
        StackList.Add(GetSelectItemData(SerialOutputType.OFF));
        StackList.Add(GetSelectItemData(SerialOutputType.SITECOMPACTER));
        StackList.Add(GetSelectItemData(SerialOutputType.NMEA));
      }

      private static SelectItemData GetSelectItemData(SerialOutputType type)
      {
        return new SelectItemData(type, ToString(type));
      }

      /// <summary>
      /// データ
      /// </summary>
      public SerialOutputType Item
      {
        get
        {
          // When the selection's data is not a SerialOutputType, the getter returns -1 cast to the
          // enum instead of attempting the cast.
          if (SelectItemData.Data.GetType() == typeof(SerialOutputType))
          {
            return (SerialOutputType)SelectItemData.Data;
          }
          else
          {
            return (SerialOutputType)(-1);
          }
        }
        set
        {
          this.SetData(value, ToString(value));
        }
      }

      /// <summary>
      /// テキスト取得
      /// </summary>
      public override string ToString()
      {
        return this.SelectItemData.Text;
      }

      /// <summary>
      /// テキスト取得
      /// </summary>
      private static string ToString(SerialOutputType type)
      {
        switch (type)
        {
          case SerialOutputType.OFF:
            return Resources.CommonDetail_OFF;
          case SerialOutputType.XYZ:
            return Resources.AppSettBasicMeasureOutputType_XYZ;
          case SerialOutputType.NMEA:
            return Resources.AppSettBasicMeasureOutputType_NMEA;
          case SerialOutputType.SITECOMPACTER:
            return Resources.AppSettBasicMeasureOutputType_SiteCompactor;
          // Values without a case, including the -1 that Item can return, map to an empty string.
          default:
            return string.Empty;
        }
      }
    }
    #endregion
    #region クラス（PRMファイル入出力）
    /// <summary>
    /// パラメータファイルI/O
    /// </summary>
    public class RadioConnectPrmIO : BaseRadioConnectPrmIO
    {
      #region プライベート変数
      /// <summary>
      /// Default values handed to RegistryMgr for each setting on both Read and Write.
      /// </summary>
      private class DefalutValue
      {
        public static readonly View_RadioType.RadioType RadioType = View_RadioType.RadioType.BluetoothSerial;//Bluetooth
        public static readonly string TCPIP_Address = "127.0.0.1";
        public static readonly int TCPIP_Port = 4001;
      }

      /// <summary>
      /// Value names under KeyName for the three settings this class adds to the base parameters.
      /// </summary>
      private const string RadioTypeSec = "RadioType";
      private const string TCPIP_AddressSec = "TCPIP_Address";
      private const string TCPIP_PortSec = "TCPIP_Port";
      #endregion

      #region プロパティ
      /// <summary>
      /// 通信端末の種類
      /// </summary>
      public View_RadioType.RadioType RadioType { get; set; }

      /// <summary>
      /// TCPIPアドレス
      /// </summary>
      public string TCPIP_Address { get; set; }

      /// <summary>
      /// TCPIPポート
      /// </summary>
      public int TCPIP_Port { get; set; }
      #endregion
      #region パブリック ファンクション
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public RadioConnectPrmIO() : base(@"Settings\BasicMsrOutput")
      {
      }

      /// <summary>
      /// 読み取り
      /// </summary>
      public override void Read()
      {
        // Reads this class's three values first; base.Read then fills the members the base
        // declares, such as SerialPort and BaudRate, which DoWork also sets.
        RadioType = RegistryMgr.GetValue<View_RadioType.RadioType>(KeyName, RadioTypeSec, DefalutValue.RadioType);
        TCPIP_Address = RegistryMgr.GetValue<string>(KeyName, TCPIP_AddressSec, DefalutValue.TCPIP_Address);
        TCPIP_Port = RegistryMgr.GetValue<int>(KeyName, TCPIP_PortSec, DefalutValue.TCPIP_Port);

        base.Read();
      }

      /// <summary>
      /// 書き込み
      /// </summary>
      public override void Write()
      {
        // Writes this class's values and then lets the base write its own; DoWork relies on
        // calling Read before Write so that values it does not touch keep their stored contents.
        RegistryMgr.SetValue<View_RadioType.RadioType>(KeyName, RadioTypeSec, RadioType, DefalutValue.RadioType);
        RegistryMgr.SetValue<string>(KeyName, TCPIP_AddressSec, TCPIP_Address, DefalutValue.TCPIP_Address);
        RegistryMgr.SetValue<int>(KeyName, TCPIP_PortSec, TCPIP_Port, DefalutValue.TCPIP_Port);

        base.Write();
      }
      #endregion
    }
    #endregion
  }
}
