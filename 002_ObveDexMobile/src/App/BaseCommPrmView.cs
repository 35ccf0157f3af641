/*
 * Base for settings screens that configure a serial or Bluetooth serial connection. The
 * constructor creates the row list, sets the settings layout and calls the virtual OnInitialize.
 * OnInitialize adds the Bluetooth port and serial port rows with their help rows, plus baud rate,
 * data bits, parity and stop bits. A derived screen calls InitialzeView with its loaded parameters
 * to fill both port choice lists from the detected devices and select the saved values. The port
 * lists built there are kept in two properties, which the selection-change hooks search to show
 * the chosen port's device name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using SPTool = ObveDex.Mobile.Communications.SerialPortTool;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
  public abstract class BaseCommPrmView : BaseView
  {
    #region プロパティ

    /// <summary>
    /// Bluetoothポート
    /// </summary>
    public ViewInt ViewBluetoothPort
    {
      get;
      private set;
    }
    /// <summary>
    /// Bluetoothポート・ポート設定のヘルプメッセージ
    /// </summary>
    public ViewDetail ViewBluetoothPortHelpMessage
    {
      get;
      private set;
    }

    /// <summary>
    /// ポート
    /// </summary>
    public ViewInt ViewSerialPort
    {
      get;
      private set;
    }
    /// <summary>
    /// ポート・ポート設定のヘルプメッセージ
    /// </summary>
    public ViewDetail ViewSerialPortHelpMessage
    {
      get;
      private set;
    }
    /// <summary>
    /// データ通信速度
    /// </summary>
    public ViewSerialBaudRate ViewSerialBaudRate
    {
      get;
      private set;
    }
    /// <summary>
    /// データ長
    /// </summary>
    public ViewSerialDataBits ViewSerialDataBits
    {
      get;
      private set;
    }
    /// <summary>
    /// パリティ
    /// </summary>
    public ViewSerialParity ViewSerialParity
    {
      get;
      private set;
    }
    /// <summary>
    /// ストップビット
    /// </summary>
    public ViewSerialStopBits ViewSerialStopBits
    {
      get;
      private set;
    }
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BaseCommPrmView() : base()
    {
      ViewList = new List<BaseViewObject>();
      LayoutType = LayoutType.Setting;
      // This virtual call runs any override before the derived constructor body, so an override
      // can use only what the base has already set up, such as ViewList created just above.
      OnInitialize();
    }

    protected virtual void OnInitialize()
    {
      // Bluetoothポート名
      ViewBluetoothPort = new ViewInt();
      ViewBluetoothPort.TextMain = Resources.CommunicationsSerial_Port;
      ViewBluetoothPort.ViewControlType = ViewControlType.Select;
      ViewBluetoothPort.SelectedChanged += new EventHandler(this.BluetoothPort_SelectedChanged);
      ViewList.Add(ViewBluetoothPort);
      // Bluetoothポート・ポート設定のヘルプメッセージ
      ViewBluetoothPortHelpMessage = new ViewDetail();
      ViewBluetoothPortHelpMessage.TextMain = string.Empty;
      ViewBluetoothPortHelpMessage.ViewControlSize = ViewControlSize.Small;
      ViewBluetoothPortHelpMessage.BackColor = Color.LightGray;
      ViewList.Add(ViewBluetoothPortHelpMessage);

      // ポート名
      ViewSerialPort = new ViewInt();
      ViewSerialPort.TextMain = Resources.CommunicationsSerial_Port;
      ViewSerialPort.ViewControlType = ViewControlType.Select;
      ViewSerialPort.SelectedChanged += new EventHandler(this.SerialPort_SelectedChanged);
      ViewList.Add(ViewSerialPort);
      // ポート・ポート設定のヘルプメッセージ
      ViewSerialPortHelpMessage = new ViewDetail();
      ViewSerialPortHelpMessage.TextMain = string.Empty;
      ViewSerialPortHelpMessage.ViewControlSize = ViewControlSize.Small;
      ViewSerialPortHelpMessage.BackColor = Color.LightGray;
      ViewList.Add(ViewSerialPortHelpMessage);

      // データ通信速度
      ViewSerialBaudRate = new ViewSerialBaudRate();
      ViewList.Add(ViewSerialBaudRate);
      // データ長
      ViewSerialDataBits = new ViewSerialDataBits();
      ViewList.Add(ViewSerialDataBits);
      // パリティ
      ViewSerialParity = new ViewSerialParity();
      ViewList.Add(ViewSerialParity);
      // ストップビット
      ViewSerialStopBits = new ViewSerialStopBits();
      ViewList.Add(ViewSerialStopBits);
    }

    /// <summary>
    /// Bluetoothポート設定変化イベント処理
    /// </summary>
    private void BluetoothPort_SelectedChanged(object sender, EventArgs e)
    {
      try
      {
        // Any exception from the hook is shown in a message box instead of escaping the event.
        this.OnBluetoothPortSelectedChanged();
      }
      catch (Exception er)
      {
        MesBox.ShowUnexpected(er);
      }
    }

    /// <summary>
    /// ポート設定変化イベント処理
    /// </summary>
    private void SerialPort_SelectedChanged(object sender, EventArgs e)
    {
      try
      {
        this.OnSerialPortSelectedChanged();
      }
      catch (Exception er)
      {
        MesBox.ShowUnexpected(er);
      }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="prmRadio">パラメータ</param>
    protected void InitialzeView(BaseRadioConnectPrmIO prmRadio)
    {
      //「シリアルポート」のドロップダウンリストの「デジャイ」アイコンから取得したポート名だけを項目にする
      SerialPortInfoList = SPTool.GetDeviceInfo();
      // Each list gets its own GetDeviceInfo result and is narrowed by an overridable filter, so a
      // derived screen can change which devices each dropdown offers.
      SerialPortInfoList = OnFilterSerialPortInfoList(SerialPortInfoList);
      //「Bluetoothポート」のドロップダウンリストの「デジャイ」アイコンから取得したポート名だけを項目にする
      BluetoothPortInfoList = SPTool.GetDeviceInfo();
      BluetoothPortInfoList = OnFilterBluetoothPortInfoList(BluetoothPortInfoList);
      // Each remaining device adds its port number as a choice; entries are appended to whatever
      // StackList already holds.
      foreach (SPTool.SerialPortData initData in SerialPortInfoList)
      {
        this.ViewSerialPort.StackList.Add(new SelectItemData(initData.PortNo));
      }
      foreach (SPTool.SerialPortData initData in BluetoothPortInfoList)
      {
        ViewBluetoothPort.StackList.Add(new SelectItemData(initData.PortNo));
      }

      // 前回設定値をリストより選択
      SetSerialPortDefaultValue(this.ViewSerialPort, prmRadio.SerialPort);
      // Bluetoothポート
      SetSerialPortDefaultValue(ViewBluetoothPort, prmRadio.SerialPort);

      this.ViewSerialBaudRate.Item = prmRadio.BaudRate;
      this.ViewSerialDataBits.Item = prmRadio.DataBits;
      this.ViewSerialParity.Item = prmRadio.Parity;
      this.ViewSerialStopBits.Item = prmRadio.StopBits;
    }
    private static void SetSerialPortDefaultValue(ViewInt viewInt, int defaultValue)
    {
      // Looks for a choice whose data equals the saved port. For example, saved port 3 with
      // choices 1 and 3 selects 3; with choices 1 and 5 nothing matches, so the first choice is
      // selected instead.
      var ret = viewInt.StackList.Find(input => (int)input.Data == defaultValue);

      if (ret != null)
      {
        viewInt.Item = defaultValue;
        return;
      }

      viewInt.SelectFirstStackList();
    }

    /// <summary>
    /// ポート設定値リスト
    /// </summary>
    protected List<SPTool.SerialPortData> SerialPortInfoList
    {
      // Set by InitialzeView and searched by OnSerialPortSelectedChanged, so InitialzeView must
      // run before a port selection change is handled.
      get;
      set;
    }
    /// <summary>
    /// Bluetooth ポート設定値リスト
    /// </summary>
    protected List<SPTool.SerialPortData> BluetoothPortInfoList
    {
      get;
      set;
    }

    /// <summary>
    /// ポート設定値リスト入力の強化ファンクション
    /// </summary>
    /// <param name="input">入力リスト</param>
    /// <returns></returns>
    protected virtual List<SPTool.SerialPortData> OnFilterSerialPortInfoList(List<SPTool.SerialPortData> input)
    {
      // Keeps the devices that SPTool.Filter matches against these three names.
      List<String> list = new List<string>();
      list.Add("Serial Port");
      list.Add("Serial Comm Port");
      list.Add("通信ポート");
      return SPTool.Filter(input, list);
    }

    /// <summary>
    /// Bluetooth指示するポート設定値リスト入力の強化ファンクション
    /// </summary>
    /// <param name="input">入力リスト</param>
    /// <returns></returns>
    protected virtual List<SPTool.SerialPortData> OnFilterBluetoothPortInfoList(List<SPTool.SerialPortData> input)
    {
      // The default Bluetooth filter delegates to SPTool.FilterBluetoothDevice;
      // AppSettBasicMeasureView replaces it with a keyword filter.
      return SPTool.FilterBluetoothDevice(input);
    }
    /// <summary>
    /// ポート設定値が変化した処理ファンクション
    /// </summary>
    protected virtual void OnSerialPortSelectedChanged()
    {
      // Looks up the selected port number in the filtered list. If it is found, the help row shows
      // that device's name; otherwise the help row keeps its previous text.
      SPTool.SerialPortData tempInfo = SerialPortInfoList.Find(input => input.PortNo == this.ViewSerialPort.Item);
      if (tempInfo != null)
      {
        this.ViewSerialPortHelpMessage.TextData = tempInfo.DeviceName;
      }
    }
    /// <summary>
    /// Bluetoothポート設定値が変化した処理ファンクション
    /// </summary>
    protected virtual void OnBluetoothPortSelectedChanged()
    {
      // The base version shows the Bluetooth device name for the selected port; if the port is not
      // found, the help text is left unchanged.
      SPTool.SerialPortData tempInfo = BluetoothPortInfoList.Find(input => input.PortNo == this.ViewBluetoothPort.Item);
      if (tempInfo != null)
      {
        this.ViewBluetoothPortHelpMessage.TextData = tempInfo.BluetoothDeviceName;
      }
    }
  }
}
