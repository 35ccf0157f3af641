/*
 * Runs basic-survey measurement with a total station, saves completed shots as points, and can
 * echo each point over a serial, Bluetooth or TCP/IP link. Two kinds of completion reach
 * BasicMsrAddToDB: an automatic one, unless IsMeasureSuspend skips it, and a manual one that has a
 * slope distance. In Record mode BasicMsrAddToDB copies the shot into TSRawDataTemp and posts a
 * handler. That handler saves coordinates when the station is set up and otherwise falls back to
 * the check flow. Serial output shares one static blocking flag, and OpenClose turns output off in
 * the stored settings whenever the port cannot be opened or closed.
 */
using System; using System.Collections.Generic; using System.IO.Ports; using System.Text; using System.Threading.Tasks; using ObveDex.Mobile.Common; using ObveDex.Mobile.Communications; using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本測量画面クラス
    /// </summary>
    public class SurveyBasicMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// 記録データ種別
        /// </summary>
        private enum RecordDataType { None, Coordinate, Raw }

        /// <summary>
        /// 記録データ座標変換同期用
        /// </summary>
        private TSRawData TSRawDataTemp = new TSRawData();

        #region 固有コントロールアクセス用

        /// <summary>
        /// Holds the job and station checks that decide where a shot goes; created once per screen
        /// with the same DataCenter.
        /// </summary>
        private SurveyBasicRecordFlow RecordFlow { get; set; }

        /// <summary>
        /// 基本測量設定
        /// </summary>
        private BasicMeasurePrmIO BasicMeasurePrm { get; set; }

        #endregion

        #region デリゲート関係

        /// <summary>デリゲードを伝えます。</summary>
        public event EventHandler ButtonOKChange;

        #endregion

        /// <summary>コンストラクタ</summary>
        /// <param name="dataCenter">データセンターオブジェクト</param>
        /// <param name="tsControl">TSコントロールオブジェクト</param>
        /// <param name="targetSet">観測方法と器械高／器械点高の入力値</param>
        public SurveyBasicMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet) : base(dataCenter, tsControl, targetSet)
        {
            RecordFlow = new SurveyBasicRecordFlow(dataCenter);
            ViewTitle = Properties.Resources.MainMenu_Survey_Basic;

            // Created empty here. OnInitialzeView reads it, and OpenClose and
            // SendSerialPortErrorMessage may set its output to OFF and write it back.
            BasicMeasurePrm = new BasicMeasurePrmIO();
        }

        #region プロパティ

        /// <summary>
        /// 測量時の設定で測量を一時中断するかどうか、、
        /// </summary>
        public bool IsMeasureSuspend { get; set; }

        /// <summary>
        /// View の次元
        /// </summary>
        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// 右上領域に表示するデータのタイプ
        /// </summary>
        public override MeasureTopViewType MeasureTopViewType
        {
            get { return MeasureTopViewType.PointNameInput; }
        }

        /// <summary>
        /// OKボタンを有効化するかどうか
        /// </summary>
        public override bool InitialButtonOKEnabled
        {
            get { return base.InitialButtonOKEnabled; }
        }

        #endregion

        #region プロパティ(共通MenuItem)

        /// <summary>
        /// オプション右メニュー
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // The list is rebuilt from the base on every get. HA0 set and offset are always
                // added; serial output is added only when the Output package is enabled.
                var list = base.OptionMenuDatas;
                if (list == null) { list = new List<SelectItemData>(); }
                { var internalList = list as List<SelectItemData>; SelectItemData.AddMenuItem(Properties.Resources.HASetupTitle_HA0, BaseMeasureTSView.OptionMenuItem.HA0Set, ref internalList); }
                { var internalList = list as List<SelectItemData>; SelectItemData.AddMenuItem(Properties.Resources.CommonTitle_MeasureOffset, BaseMeasureTSView.OptionMenuItem.Offset, ref internalList); }
                if (AppPackageTool.CheckPackage(AppPackage.Output))
                { var internalList = list as List<SelectItemData>; SelectItemData.AddMenuItem(Properties.Resources.AppSettBasicMeasureOutputType_Title, BaseMeasureTSView.OptionMenuItem.Serial, ref internalList); }
                return list;
            }
        }

        #endregion

        #region オーバーロード

        /// <summary>並列処理初期化処理</summary>
        public override void OnInitialzeView()
        {
            try
            {
                base.OnInitialzeView();

                // 基本測量設定情報をロード
                BasicMeasurePrm.Read();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>測定データ受信時に呼ばれます。</summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">TS測量データ</param>
        public override void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            try
            {
                base.OnEdmDataReceived(sender, e);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>測定処理が完了した際に呼ばれます。</summary>
        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                base.OnMeasureCompleted(tsRawData);

                // When IsMeasureSuspend is set, one automatic completion is not saved and the flag
                // resets itself, so the next completion is saved again.
                if (!IsMeasureSuspend)
                {
                    BasicMsrAddToDB(DataCenter, TSRawData, TargetSetData.RecordType, PointName.Item);
                }
                else
                {
                    IsMeasureSuspend = false;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public void OnMeasureCompletedFunc(TSRawData tsRawData)
        {
            OnMeasureCompleted(tsRawData);
        }

        /// <summary>マニュアル観測完了処理</summary>
        /// <param name="tsRawData"></param>
        public override void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                base.OnManualMeasureCompleted(tsRawData);
                
                // A manual reading without a slope distance is handled by the base but never
                // saved.
                if (tsRawData.SlopeDistance != Distance.DataEmpty)
                {
                    BasicMsrAddToDB(DataCenter, tsRawData, TargetSetData.RecordType, PointName.Item);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        
        #endregion

        #region インスタンスメソッド

        private void BasicMsrAddToDB(DataCenter dataCenter, TSRawData tsRawData, TargetSetData.TargetRecordType recordType, string pointName)
        {
            // Record values are saved through a deferred handler, Check values go straight to the
            // check flow, and any other record type does nothing.
            switch (recordType)
            {
                case TargetSetData.TargetRecordType.Record:
                    //測量データを整理
                    TSRawDataTemp.Copy(tsRawData);//スレッドの同期　二重に記録しないようにする。
                    // The handler reads TSRawDataTemp, not this argument. A second completion
                    // before it runs replaces the copy, so only the latest shot is saved.
                    Util.PostHandler(this.postMessage_BasicMsrAddToDBMain);
                    break;
                case TargetSetData.TargetRecordType.Check:
                    //測量mode以外ではCheckを行う
                    OnMeasureAndCheck();
                    break;
            }
        }

        private async void postMessage_BasicMsrAddToDBMain()
        {
            try
            {
                // A station that is not set up maps to Raw. Raw has no case of its own and lands
                // in default, so raw shots are never saved here and only start the check flow.
                switch ((RecordFlow.IsNotSetupStation()) ? (int)SurveyBasicRecordFlow.RecordDataType.Raw : (int)SurveyBasicRecordFlow.RecordDataType.Coordinate)
                {
                    case (int)SurveyBasicRecordFlow.RecordDataType.Coordinate:
                        {
                            // A false result, from a failed save or missing data, also falls back
                            // to the check flow.
                            if (await BasicMsrAddToDBMain(DataCenter, TSRawDataTemp, PointName.Item))
                            {
                                //測量データ保存後処理
                                PointName.WriteStack();
                                OnMeasureAndRecord(false);
                                if (TargetSetData.RecordType == TargetSetData.TargetRecordType.Record)
                                {
                                    // Disables OK and notifies any ButtonOKChange subscriber, then
                                    // clears the measured data before the pause.
                                    MeasureOK = false;
                                    if (ButtonOKChange != null) { ButtonOKChange(this, new EventArgs()); }
                                    ClearMsrData(false);
                                    // Waits one second after clearing before PreMeasureSetup
                                    // prepares the next measurement.
                                    await Task.Delay(1000);

                                    PreMeasureSetup();
                                }
                            }
                            else
                            {
                                //観測値確認処理
                                OnMeasureAndCheck();
                            }
                            break;
                        }
                    default:
                        {
                            //観測値確認処理
                            OnMeasureAndCheck();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 基本測量モードにおいてDBに基本測量結果を加える処理をします。
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="tsRawData"></param>
        private static async Task<bool> BasicMsrAddToDBMain(DataCenter dataCenter, TSRawData tsRawData, string pointName)
        {
            // Returns false without saving when either argument is null. Otherwise the point name
            // is written onto the temp copy before Initialize, so the saved record carries it.
            if (dataCenter != null && tsRawData != null)
            {
                SurveyBasicSaveCoordDataView saveView = new SurveyBasicSaveCoordDataView(dataCenter);
                tsRawData.PointName = pointName;
                saveView.Initialize(tsRawData);
                return await saveView.BasicMsrAddToDB();
            }
            return false;
        }
        /// <summary>測量条件確認までの判定</summary>
        public async Task<SurveyBasicRecordFlow.NextPage> RecordModule()
        {
            // A null job-check result sends the user to job selection, false ends with None, and
            // true moves on to the data-type decision.
            bool? ret = await RecordFlow.CheckSelected_JobInfo();
            if (!ret.HasValue) { return SurveyBasicRecordFlow.NextPage.JobSelect; }

            if (ret == true)
            {
                // Coordinate returns whatever the job check yields. Raw goes to coordinate
                // transformation when the station is not set up and to raw-data confirmation
                // otherwise. None ends the flow.
                switch (RecordFlow.IsSaveCoordinate(TSRawData))
                {
                    case SurveyBasicRecordFlow.RecordDataType.Coordinate:
                        return await RecordFlow.JobRoadCheck();

                    case SurveyBasicRecordFlow.RecordDataType.Raw:
                        return (RecordFlow.IsNotSetupStation()) ? SurveyBasicRecordFlow.NextPage.CoordTransformation : SurveyBasicRecordFlow.NextPage.RawDataConfirmation;

                    case SurveyBasicRecordFlow.RecordDataType.None:
                        return SurveyBasicRecordFlow.NextPage.None;
                }
            }
            return SurveyBasicRecordFlow.NextPage.None;
        }

        /// <summary>記録座標か記録Rawかを判定する</summary>
        private static RecordDataType GetRecordDataType(TSRawData tsRawData, Station station)
        {
            if (tsRawData.SlopeDistance != Distance.DataEmpty)
            {
                if (station.SetupWay != SetupWay.Local)
                {
                    return RecordDataType.Coordinate;
                }
                else
                {
                    return RecordDataType.Raw;
                }
            }
            return RecordDataType.Raw;
        }

        /// <summary>
        /// 測定点名にデフォルトの測定点名をセットする
        /// </summary>
        /// <returns></returns>
        public bool SetDefualtMeasurePointName()
        {
            // Points the name input at this job's stack path before any default is assigned. The
            // title is refreshed from the input either way, and the method always returns true.
            PointName.StackPath = StackTool.GetStackPath(DataCenter, BaseMeasureView.StackPath);
            string pointName = string.Empty;

            if (GetDefualtMeasurePointName(DataCenter, Station, ref pointName))
            {
                PointName.SetData(pointName, pointName);
            }
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);

            return true;
        }
        
        /// <summary>
        /// 測定点名にデフォルトの測定点名を作成する
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="station"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool GetDefualtMeasurePointName(DataCenter dataCenter, Station station, ref string name)
        {
            // Returns false and leaves name unchanged when dataCenter or station is null.
            if (dataCenter != null && station != null)
            {

                string basePointName = BasicMeasureControl.GetLastMeasurePointName(dataCenter, false);

                // For a station that is neither set up nor marked pure-not-set-up, and that has
                // exactly one point, the base name comes from that station's points instead of the
                // last measured point.
                if (!station.SetupDone && !station.IsPureNotSetupDone)
                {
                    //点名数が1のときのみ、その点名から+1した名称を初期値に格納する
                    BasicMsrInputRawPointNameTool temptool = new BasicMsrInputRawPointNameTool(dataCenter);
                    if (temptool.GetCurrentStationPointCount() == 1)
                    {
                        string tempName = temptool.GetLastPointName(1);
                        // A null from GetLastPointName(1) is not equal to string.Empty, so it is
                        // kept as the base name and the IsNullOrEmpty check below then gives "1".
                        if(tempName != string.Empty)
                        {
                            basePointName = tempName;
                        }
                        else
                        {
                            basePointName = temptool.GetLastPointName(0);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(basePointName))
                {
                    NamePrmIO namePrm = new NamePrmIO();
                    namePrm.Read();
                    // A non-empty base name is advanced by the Increment from the naming settings;
                    // with no base name the default is "1".
                    name  = PointNameUtility.IncrementPointName(basePointName, namePrm.Increment);
                }
                else
                {
                    name = "1";
                }
                return true;
            }
            return false;
        }

        #endregion

        #region シリアルポート

        /// <summary>計測完了後データをシリアルポート出力します。</summary>
        /// <param name="usbSerial"></param>
        /// <param name="tsRawData"></param>
        public void SendSerialPort(BaseUsbSerial usbSerial, TSRawData tsRawData)
        {
            // Forwards to the static sender with this screen's settings and coordinate resources.
            SurveyBasicMeasureView.SendSerialPort(DataCenter, tsRawData, BasicMeasurePrm, CoordRes, usbSerial);
        }

        //ブロッキングフラグ
        private static bool _IsUsbSerialBlock = false;

        /// <summary>計測完了後データをシリアルポート出力します。</summary>
        internal static void SendSerialPort(DataCenter dataCenter, BaseRawData rawData, BasicMeasurePrmIO basicMeasurePrm, CoordinateResources coordPrm, BaseUsbSerial usbSerial)
        {
            //シリアル排他確認
            if (_IsUsbSerialBlock) { return; }

            // While a send is in progress the call returns at once and this point is not sent.
            // Otherwise the send runs on the thread pool and its result is discarded, so callers
            // get no failure signal.
            Task.Run(async () => { await SendSerialPortCore(dataCenter, rawData, basicMeasurePrm, coordPrm, usbSerial); });
        }

        /// <summary>計測完了後データをシリアルポート出力します。</summary>
        private static async Task<bool> SendSerialPortCore(DataCenter dataCenter, BaseRawData rawData, BasicMeasurePrmIO basicMeasurePrm, CoordinateResources coordPrm, BaseUsbSerial usbSerial)
        {
            if (usbSerial != null && rawData != null)
            {
                // A null port or null data returns false; output OFF or a closed port returns true
                // without sending anything.
                if (basicMeasurePrm.OutputType == SerialOutputType.OFF || !usbSerial.IsOpen) { return true; }

                //計測点座標取得
                Coordinate tagetCoord = dataCenter.GetTargetCoordinate(rawData, false);

                //シリアルポート出力
                string str = string.Empty;
                // Each output type builds its own text from the target coordinate; OFF and unknown
                // types return true without sending.
                switch (basicMeasurePrm.OutputType)
                {

                    case SerialOutputType.XYZ:
                        str = SurveyBasicSerialOutput.MakeXYZ(tagetCoord, coordPrm);
                        break;

                    case SerialOutputType.NMEA:
                        str = SurveyBasicSerialOutput.MakeGPGGA(dataCenter, tagetCoord, rawData);
                        break;

                    case SerialOutputType.SITECOMPACTER:
                        str = SurveyBasicSerialOutput.MakeSiteCompacter(tagetCoord);
                        break;

                    case SerialOutputType.OFF:
                    default:
                        return true;
                }
                // An empty string is not sent and leaves the blocking flag untouched.
                if (!string.IsNullOrEmpty(str))
                {
                    // Encoding.ASCII replaces any non-ASCII character with '?'.
                    var buff = Encoding.ASCII.GetBytes(str);
                    // The flag is raised only around PushMessage and a 1 ms delay, so sends
                    // requested in that window are dropped, not queued.
                    _IsUsbSerialBlock = true;
                    usbSerial.PushMessage(buff);
                    await Task.Delay(1);    //送信時間中における次のメッセージ送信を阻止
                    _IsUsbSerialBlock = false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 外部通信設定をOFFに設定し、シリアルポート出力したら、失敗した旨をメッセージ発行する
        /// </summary>
        public void SendSerialPortErrorMessage()
        {
            // The OFF setting is written to storage before the error is shown, so later sends and
            // OpenClose calls skip output.
            BasicMeasurePrm.OutputType = SerialOutputType.OFF;
            BasicMeasurePrm.Write();
            MesBox.ShowError("外部出力処理に失敗しました。通信設定／相手側の通信状況を確認してください。外部出力設定をOFFに変更します。");
        }


        /// <summary>
        /// ポート開閉状態に応じて通信ポートOpen/Closeをして、
        /// 開閉に失敗していればメッセージ表示して外部通信設定をOFFに切り替えます。
        /// </summary>
        /// <param name="isOpen"></param>
        /// <param name="baseUsbSerial"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public bool OpenClose(bool isOpen, ref BaseUsbSerial baseUsbSerial, Action callBack = null)
        {
            bool ret = true;
            // With output OFF the port is neither created nor touched; callBack still runs once
            // and true is returned.
            if (BasicMeasurePrm.OutputType != SerialOutputType.OFF)
            {
                if (baseUsbSerial == null)
                {
                    // Because the parameter is ref, a newly created port is handed back to the
                    // caller.
                    baseUsbSerial = new BaseUsbSerial();
                }

                //ポートオープン
                ret = OpenCloseMain(isOpen, ref baseUsbSerial) ;
                // On failure callBack runs before the warning, output is set to OFF and saved, and
                // false is returned. callBack runs exactly once on every path.
                if (!ret)
                {
                    if (callBack != null) { callBack(); }
                    MesBox.ShowWarning(Properties.Resources.CommunicationsMessage_SerialPortFail);

                    BasicMeasurePrm.OutputType = SerialOutputType.OFF;
                    BasicMeasurePrm.Write();
                    return false;
                }
                // Clears the static blocking flag after a successful open or close, so a flag left
                // set cannot keep blocking later sends.
                _IsUsbSerialBlock = false;
            }
            if (callBack != null) { callBack(); }
            return ret;
        }

        private static bool OpenCloseMain(bool isOpen, ref BaseUsbSerial baseUsbSerial)
        {
            // Acts only when the port is not already in the requested state; opening an open port
            // or closing a closed one returns true.
            if (isOpen)
            {
                if (!baseUsbSerial.IsOpen)
                {
                    return OpenCore(ref baseUsbSerial);
                }
            }
            else
            {
                if (baseUsbSerial.IsOpen)
                {
                    return CloseCore(ref baseUsbSerial);
                }
            }
            return true;
        }

        private static bool OpenCore(ref BaseUsbSerial baseUsbSerial)
        {
            try
            {
                // Reads the radio connection settings on every open, so changes apply the next
                // time the port is opened.
                AppSettBasicMeasureView.RadioConnectPrmIO prmIO = new AppSettBasicMeasureView.RadioConnectPrmIO();
                prmIO.Read();

                switch (prmIO.RadioType)
                {
                    case AppSettBasicMeasureView.View_RadioType.RadioType.BluetoothSerial:
                        {
                            baseUsbSerial.TCPIP_Port = 0;
                            // Builds the port name from the stored number; for example, 3 gives
                            // "COM3". Bluetooth serial sets no baud rate, data bits, parity or
                            // stop bits.
                            baseUsbSerial.PortName = string.Format("COM{0}", prmIO.SerialPort);
                            baseUsbSerial.Open();

                            baseUsbSerial.WriteTimeout = 1;
                            break;
                        }
                    case AppSettBasicMeasureView.View_RadioType.RadioType.Serial:
                        {
                            baseUsbSerial.TCPIP_Port = 0;
                            baseUsbSerial.PortName = string.Format("COM{0}", prmIO.SerialPort);
                            baseUsbSerial.BaudRate = prmIO.BaudRate;
                            baseUsbSerial.DataBits = prmIO.DataBits;
                            // Numeric casts onto System.IO.Ports enums: parity 0–4 gives None,
                            // Odd, Even, Mark, Space, and stop bits 1 gives One, 2 gives Two.
                            baseUsbSerial.Parity = (System.IO.Ports.Parity)prmIO.Parity;
                            baseUsbSerial.StopBits = (System.IO.Ports.StopBits)prmIO.StopBits;
                            baseUsbSerial.Open();
                            // WriteTimeout is set only after Open succeeds; an exception from Open
                            // skips it and the method returns false.
                            baseUsbSerial.WriteTimeout = 1;
                            break;
                        }
                    case AppSettBasicMeasureView.View_RadioType.RadioType.TCPIP:
                        {
                            // TCP/IP sets only the port number before opening; PortName is left as
                            // it was.
                            baseUsbSerial.TCPIP_Port = prmIO.TCPIP_Port;
                            baseUsbSerial.Open();
                            baseUsbSerial.WriteTimeout = 1;
                            break;
                        }
                }
                // A radio type with no case leaves the port closed but still reports success.
                return true;
            }
            catch
            {
                // Any exception while reading settings or opening counts as failure.
                return false;
            }
        }

        private static bool CloseCore(ref BaseUsbSerial baseUsbSerial)
        {
            try
            {
                // Any exception from Close counts as failure, which OpenClose turns into switching
                // output off.
                baseUsbSerial.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }     
}
