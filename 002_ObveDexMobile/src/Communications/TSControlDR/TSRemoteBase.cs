/*
 * Provides the shared base for remote control of the TS over a BaseSerialPort. It caches the
 * latest angle, distance and settings in fields mostly guarded by one lock object, while
 * subclasses supply Initialize, CheckConnect and the distance measurement commands. Connect swaps
 * in a new port and runs Initialize, CheckConnect and optionally SynchronizeSettings in that
 * order, disconnecting on the first failure. Setting the horizontal angle is handled in software
 * by storing an offset that MeasureAngleData adds back when the instrument reports that it cannot
 * set HA itself. Helpers read delimited lines and bytes under temporary timeouts, estimate serial
 * send time and throttle by elapsed ticks, while TSRemoteDummy refuses every connection and
 * measurement.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO.Ports;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Communications.TSControlDR
{
    /// <summary>
    /// TS-DR基底クラス
    /// </summary>
    public abstract class TSRemoteBase
    {
        #region TS-DR送受信関係

        /// <summary>
        /// This is the default for AngleUpdateInterval; GetHAngle also uses the same value as its
        /// count of 10 ms polls, about 5 s in total.
        /// </summary>
        private const int DefaultAngleUpdateInterval = 500;
        
        /// <summary>
        /// Exposed through BaseTimeout; the base methods themselves take timeouts as arguments
        /// instead of reading this field.
        /// </summary>
        protected int baseTimeoutField = 5000;    // 通信のタイムアウト時間(ms)
        
        /// <summary>
        /// Backing for TurnToStakeout; it defaults to true.
        /// </summary>
        private bool baseTurnToStakeout = true;

        /// <summary>
        /// 通信オブジェクト
        /// </summary>
        protected BaseSerialPort commObjectField;

        /// <summary>
        /// GetAngle()を定期的にコールするか
        /// </summary>
        protected bool angleUpdateEnabledField;

        /// <summary>
        /// GetAngle応答受信フラグ(true:応答あり, false:応答なし)
        /// </summary>
        protected bool angleGetField;

        /// <summary>
        /// GetAngle()のコール間隔
        /// </summary>
        protected int angleUpdateIntervalField;

        /// <summary>
        /// 測定器から取得した測定結果
        /// </summary>
        protected TsAngleData measureAngleDataField;

        /// <summary>
        /// 垂直角がZenithのとき何度か示す値=0度(ゼニス墓線)
        /// </summary>
        protected AngleV0Direction va0DirectionField;

        /// <summary>
        /// 測定器から取得した測定結果
        /// </summary>
        protected TsMeasureDistData measureDistDataField;

        /// <summary>
        /// 測距状態
        /// </summary>
        protected TsMeasureDistStatus measureDistStatusField;

        /// <summary>
        /// 排他制御用オブジェクト
        /// </summary>
        protected object fieldSycObject = new object();

        /// <summary>
        /// 新しいプリズム定数の入力値
        /// </summary>
        protected Distance prismConstField;
        
        /// <summary>
        /// Backing for TargetType, guarded by fieldSycObject; it starts as TARGET_PR.
        /// </summary>
        protected TsMsrTargetType targetTypeField;

        /// <summary>
        /// Backing for AverageCount: written through Interlocked.Exchange or directly by
        /// SetAverageCount, and read without the lock.
        /// </summary>
        protected int averageCountField;

        /// <summary>
        /// 浮動小数点の比較誤差。
        /// 通信上の値はTS-DRでもTSでも小数点以下2桁までだから、epsilon=0.01でよさそうだが、
        /// 電波でつながっているときは数値が回りこむことがあるので、十分小さい値にしておく。
        /// </summary>
        protected const double EPSILON = 1.0E-09;

        /// <summary>
        /// Only stored and returned by HAOffsetStation; unlike haOffsetField, it is not added to
        /// any angle in this class.
        /// </summary>
        protected Angle haOffsetStationField = Angle.DataEmpty;

        /// <summary>
        /// TSへ値を設定してよいかを問い合わせる。
        /// </summary>
        public delegate bool DoYouSetValuesInTSDelegate(DoYouSetData data);
        /// <summary>
        /// This is a public field, not an event, so a caller assigns one handler that returns true
        /// to allow values to be set; the constructor installs one that always answers true.
        /// </summary>
        public DoYouSetValuesInTSDelegate DoYouSetValuesInTS;
        
        private bool targetPrismField;            // プリズムターゲットのとき=true, リフレクタシートのとき=false
        private TsTiltCorrType tiltCorrField;                  // 傾斜補正設定(OFF, ONWithIndex, ONWithoutIndex)
        private bool curveAndRefCorrField;       // 地球屈折補正(補正する場合=true, しない場合=false)

        /// <summary>
        /// 気温
        /// </summary>
        protected Temperature temperatureField;            // 気温(℃)

        /// <summary>
        /// 気圧
        /// </summary>
        protected Pressure pressureField;            // 気圧(hPa)

        /// <summary>
        /// ガイドライト
        /// </summary>
        TsLumiguideSwitch lumiguideSwitchField;                // 0:OFF, 1:ON

        /// <summary>
        /// 電池寿命
        /// </summary>
        int batteryLevelField;                      // 0～100%

        /// <summary>
        /// Instrument details filled by the SetSerialNumber through SetJPGrade helpers; its
        /// CanSetHAValue decides whether MeasureAngleData applies the software HA offset.
        /// </summary>
        TSControl.TInstInformation instInformationField;

        /// <summary>
        /// Backing for Station, guarded by fieldSycObject.
        /// </summary>
        Station stationField;

        /// <summary>
        /// Backing for RetryConnect; the base class only stores it behind the lock.
        /// </summary>
        bool RetryConnectField = false; // コネクト時のリトライ可否

        /// <summary>
        /// Backing for ChecksumEnabled; the base class only stores it behind the lock.
        /// </summary>
        bool ChecksumField;            // チェックサム有無

        /// <summary>
        /// Backing for TerminalEnabled; the base class only stores it behind the lock.
        /// </summary>
        TSControl.TerminalType TerminalField;   // 管制機種情報

        /// <summary>
        /// HA補正オフセット値
        /// </summary>
        Angle haOffsetField;

        /// <summary>
        /// dllから呼び出す回転置き備え(T-P3とTS-DRの違いにより)
        /// dll側からプロパティ見に来るのでパブリックにしとく
        /// </summary>
        bool baseIsUseHACommandField;

        /// <summary>
        /// ヘクトミル(ms)用、ミリ秒経過判定のスタート時間保存
        /// </summary>
        private static int m_StartTick = 0;

        /// <summary>
        /// コンストラクタ。各設定値を初期化する。
        /// </summary>
        public TSRemoteBase()
        {
            // Installing the always-true handler keeps DoYouSetValuesInTS non-null, so it can be
            // invoked without a null check unless a caller assigns null.
            DoYouSetValuesInTS = new DoYouSetValuesInTSDelegate(DefaultResponseOfSetValuesInTS);
            commObjectField = null;
            angleUpdateEnabledField = false;
            angleUpdateIntervalField = DefaultAngleUpdateInterval;
            measureAngleDataField = new TsAngleData();
            va0DirectionField = AngleV0Direction.Zenith;
            measureDistDataField = new TsMeasureDistData();
            // Distances start as DataEmpty so that no result is reported before the first
            // measurement.
            measureDistDataField.SD = Distance.DataEmpty;
            measureDistDataField.aveSD = Distance.DataEmpty;
            measureDistStatusField = new TsMeasureDistStatus();
            prismConstField = (Distance)0.0;
            targetTypeField = TsMsrTargetType.TARGET_PR;
            averageCountField = 1;
            targetPrismField = false;
            tiltCorrField = TsTiltCorrType.OFF;
            curveAndRefCorrField = false;
            // The environment defaults are 20 for temperature and 1013 for pressure, in the units
            // noted on the fields.
            temperatureField = (Temperature)20.0;
            pressureField = (Pressure)1013.0;
            lumiguideSwitchField = TsLumiguideSwitch.OFF;
            batteryLevelField = 0;
            instInformationField = new TSControl.TInstInformation();
            stationField = new Station();
        }

        /// <summary>
        /// 値設定の問い合わせに対する既定の応答(常に設定する)
        /// </summary>
        private bool DefaultResponseOfSetValuesInTS(DoYouSetData data)
        {
            return true;
        }

        /// <summary>
        /// 接続処理。
        /// この関数内で引数のSerialPortを保存する。
        /// </summary>
        protected abstract bool Initialize();

        /// <summary>
        /// 成功したとき、trueを返す。
        /// 成功したとき、commObjectには正しい値が入っている。
        /// 失敗したとき、commObjectは変更されていない。
        /// </summary>
        protected abstract bool CheckConnect();

        /// <summary>
        /// 自分で使った可能性のある資源(ポートやタイマーなど)を開放する。
        /// </summary>
        public virtual void Release()
        {
        }

        /// <summary>
        /// 接続する。
        /// 失敗したとき、commObjectはnullに戻る。
        /// </summary>
        public bool Connect(BaseSerialPort commObject, bool synchronizeSettings, bool initInstrument, bool mode)
        {
            // A null port, or the port already in use, skips everything and returns true, so
            // passing the same object again does not re-run Initialize or CheckConnect.
            if ((commObject != null) && (commObjectField != commObject))
            {
                // The old port is released and closed before the new one is taken, so two ports
                // are never held at once.
                Disconnect();

                commObjectField = commObject;

                // Distance results and status are cleared before Initialize so that values from
                // the previous connection are not reported.
                measureDistDataField.SD = Distance.DataEmpty;
                measureDistDataField.aveSD = Distance.DataEmpty;
                measureDistStatusField.Measuring = false;
                measureDistStatusField.HasDistData = false;

                if (synchronizeSettings)
                {
                    // Angles are zeroed only when settings will be synchronized.
                    measureAngleDataField.HA = 0.0;
                    measureAngleDataField.VA = 0.0;
                }

                // The order matters: Initialize prepares the port, CheckConnect confirms a reply,
                // and only then are settings synchronized; any failure closes the port and leaves
                // commObjectField null.
                if (this.Initialize() == false)
                {
                    Disconnect();
                    return false;
                }
                if (this.CheckConnect() == false)
                {
                    Disconnect();
                    return false;
                }
                if ((synchronizeSettings) && (SynchronizeSettings(initInstrument, mode) == false))
                {
                    Disconnect();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 設定を合わせる。
        /// </summary>
        public virtual bool SynchronizeSettings(bool initInstrument, bool mode)
        {
            // The base version does nothing and reports success.
            return true;
        }

        /// <summary>
        /// Disconnects on ConnectionLost; other event types and a null argument are ignored.
        /// </summary>
        void OnConnectionChanged(object sender, ConnectionEventArgs e)
        {
            if (e == null) return;
            if (e.EventType == ConnectionEventType.ConnectionLost)
            {
                this.Disconnect();
            }
        }

        /// <summary>
        /// 切断する。
        /// </summary>
        public void Disconnect()
        {
            if (commObjectField != null)
            {
                // Release runs while commObjectField is still set, letting subclasses free timers
                // or the port's users before the port closes.
                this.Release();

                try
                {
                    commObjectField.Close();
                }
                catch (Exception ex)
                {
                    // A failure to close is shown to the user and otherwise swallowed; the field
                    // is cleared either way.
                    MesBox.ShowUnexpected(ex);
                }
                commObjectField = null;

                // Waits 100 ms after closing, which also delays any reconnect that Connect or
                // CheckSerialPort starts right after.
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 成功したとき、trueを返す。
        /// このときcommObjectは接続状態になっている。
        /// 失敗したとき、commObjectは元の接続状態に戻る。
        /// </summary>
        public bool CheckSerialPort(BaseSerialPort commObject)
        {
            bool Ret = false;

            if (commObject != null)
            {
                // A different port is only probed: it is swapped in, initialized and checked, then
                // always disconnected, so after this branch no port is held even when the check
                // succeeded.
                if (commObjectField != commObject)
                {
                    Disconnect();
                    commObjectField = commObject;

                    if (this.Initialize())
                    {
                        // WriteRetry is false only during CheckConnect and is set back to true
                        // afterwards whatever the result; if Initialize fails, WriteRetry is not
                        // touched.
                        commObjectField.WriteRetry = false;
                        if (this.CheckConnect())
                        {
                            Ret = true;
                        }

                        commObjectField.WriteRetry = true;
                    }

                    Disconnect();
                }
                else
                {
                    // The current port is checked in place without disconnecting, so an existing
                    // connection stays open.
                    commObjectField.WriteRetry = false;
                    if (this.CheckConnect())
                    {
                        Ret = true;
                    }
                    commObjectField.WriteRetry = true;
                }
            }

            return Ret;
        }

        public event EventHandler InvalidOperation;

        protected void OnInvalidOperation()
        {
            if (this.InvalidOperation != null)
            {
                this.InvalidOperation(this, EventArgs.Empty);
            }
        }

        public event EventHandler AngleChanged;

        protected void OnAngleChanged()
        {
            if (this.AngleChanged != null)
            {
                this.AngleChanged(this, EventArgs.Empty);
            }
        }

        public event MsrDistEventHandler MsrDistChanged;
        
        protected void OnMsrDistChanged(MsrDistEventType eventBit)
        {
            if (this.MsrDistChanged != null)
            {
                // Measuring is updated under the lock before the handlers run, so they see the new
                // state; this update happens only when at least one handler is attached.
                lock (fieldSycObject)
                {
                    // Start, keep and timeout events set Measuring, and StopMsr clears it;
                    // ResetMsr and any other type leave it unchanged.
                    switch (eventBit)
                    {
                        case MsrDistEventType.StartAccMsr:
                        case MsrDistEventType.StartMsr:
                        case MsrDistEventType.KeepMsr:
                        case MsrDistEventType.TimeOutMsr:
                            measureDistStatusField.Measuring = true;
                            break;
                        case MsrDistEventType.StopMsr:
                            measureDistStatusField.Measuring = false;
                            break;
                    }
                }
                MsrDistEventArgs e = new MsrDistEventArgs(eventBit);
                // Handlers run after the lock has been released.
                this.MsrDistChanged(this, e);
            }
        }

        public event EventHandler BatteryChanged;

        protected void OnBatteryChanged()
        {
            if (this.BatteryChanged != null)
            {
                this.BatteryChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler RemoteCommandReceived;
        
        protected void OnRemoteCommandReceived(string receivedData)
        {
            if (RemoteCommandReceived != null)
            {
                // The received text is passed as the sender argument, so handlers cast sender to
                // string to read it.
                RemoteCommandReceived(receivedData, EventArgs.Empty);
            }
        }

        #endregion TS-DR送受信関係

        #region プロパティ

        public virtual bool AngleUpdateEnabled
        {
            get { return angleUpdateEnabledField; }
            set { angleUpdateEnabledField = value; }
        }

        public virtual int AngleUpdateInterval
        {
            get { return angleUpdateIntervalField; }
            // Writes go through Interlocked.Exchange, while reads are plain.
            set { System.Threading.Interlocked.Exchange(ref angleUpdateIntervalField, value); }
        }

        public virtual Angle HAOffsetStation
        {
            get { return haOffsetStationField; }
            set { haOffsetStationField = value; }
        }
        
        public virtual TsAngleData MeasureAngleData
        {
            get
            {
                TsAngleData D;

                bool hacanSet;

                // The angle data and the capability flag are read under the same lock so that both
                // come from one moment.
                lock (fieldSycObject)
                {
                    D = measureAngleDataField;
                    hacanSet = instInformationField.CanSetHAValue;
                }

                // Example: a raw HA of 1.0 with an offset of 0.5 returns 1.5, passed through
                // Angle.Normalization; when CanSetHAValue is true, the raw value is returned
                // unchanged.
                if (hacanSet == false)//回転できるとき(T-P3)
                {
                    D.HA = Angle.Normalization(D.HA + haOffsetField);//回転角を加算して返す（表示・角度保存用）
                }
                return D;
            }
        }

        public virtual AngleV0Direction VA0Direction
        {
            get { lock (fieldSycObject) { return va0DirectionField; } }
            set { lock (fieldSycObject) { va0DirectionField = value; } }
        }

        public virtual TsMeasureDistData MeasureDistData
        {
            get { lock (fieldSycObject) { return measureDistDataField; } }
        }

        public virtual TsMeasureDistStatus MeasureDistStatus
        {
            get { lock (fieldSycObject) { return measureDistStatusField; } }
        }

        public virtual Distance PrismConst
        {
            get { lock (fieldSycObject) { return prismConstField; } }
            set { lock (fieldSycObject) { prismConstField = value; } }
        }

        public virtual TsMsrTargetType TargetType
        {
            get { lock (fieldSycObject) { return targetTypeField; } }
            set { lock (fieldSycObject) { targetTypeField = value; } }
        }

        public virtual int AverageCount
        {
            get { return averageCountField; }
            set { System.Threading.Interlocked.Exchange(ref averageCountField, value); }
        }

        public virtual bool TargetPrism
        {
            get { lock (fieldSycObject) { return targetPrismField; } }
            set { lock (fieldSycObject) { targetPrismField = value; } }
        }

        public virtual TsTiltCorrType CorrectionTilt
        {
            get { lock (fieldSycObject) { return tiltCorrField; } }
            set { lock (fieldSycObject) { tiltCorrField = value; } }
        }

        public virtual bool CorrectionCurveAndRef
        {
            get { return curveAndRefCorrField; }
            set { curveAndRefCorrField = value; }
        }

        /// <summary>
        /// 気温
        /// </summary>
        public virtual Temperature Temperature
        {
            get { lock (fieldSycObject) { return temperatureField; } }
            set { lock (fieldSycObject) { temperatureField = value; } }
        }

        /// <summary>
        /// 気圧
        /// </summary>
        public virtual Pressure Pressure
        {
            get { lock (fieldSycObject) { return pressureField; } }
            set { lock (fieldSycObject) { pressureField = value; } }
        }

        /// <summary>
        /// ガイドライト
        /// </summary>
        public virtual TsLumiguideSwitch Lumiguide
        {
            get { lock (fieldSycObject) { return lumiguideSwitchField; } }
            set { lock (fieldSycObject) { lumiguideSwitchField = value; } }
        }
        /// <summary>
        /// A plain auto-property; the base class sends nothing to the instrument when it changes.
        /// </summary>
        public virtual bool LaserPointer
        {
            get;
            set;
        }
        /// <summary>
        /// The base class sets batteryLevelField only in the constructor, to 0.
        /// </summary>
        public virtual int BatteryInfo
        {
            get { return batteryLevelField; }
        }

        public virtual TSControl.TInstInformation InstInformation
        {
            get { lock (fieldSycObject) { return this.instInformationField; } }
            set { lock (fieldSycObject) { this.instInformationField = value; } }
        }

        public DoYouSetData SyncData { get; set; }

        public virtual Station Station
        { 
            get { lock (fieldSycObject) { return this.stationField; } }
            set { lock (fieldSycObject) { this.stationField = value; } }
        }
        /// <summary>
        /// dllから確認される用。
        /// 
        /// </summary>
        public bool IsConnect
        {
            // True whenever a port object is held, which does not prove that the instrument still
            // responds.
            get { if (this.commObjectField != null) return true; else return false; }
        }

        public virtual bool RetryConnect { 
            get { lock (fieldSycObject) { return this.RetryConnectField; } }
            set { lock (fieldSycObject) { this.RetryConnectField = value; } }
        }

        /// <summary>
        /// TS-DR玖にチェックサム要求有無を設定する。
        /// dllから呼び出される用
        /// </summary>
        public virtual bool ChecksumEnabled
        {
            get { lock (fieldSycObject) { return this.ChecksumField; } }
            set { lock (fieldSycObject) { this.ChecksumField = value; } }
        }

        /// <summary>
        /// 管制機種情報を設定する。
        /// dllから呼び出される用
        /// </summary>
        public virtual TSControl.TerminalType TerminalEnabled
        {
            get { lock (fieldSycObject) { return this.TerminalField; } }
            set { lock (fieldSycObject) { this.TerminalField = value; } }
        }

        public virtual int BaseTimeout
        {
            get { return baseTimeoutField; }
            set { baseTimeoutField = value; }
        }

        public virtual bool IsUseHACommand
        {
            get { return this.baseIsUseHACommandField; }
            set { this.baseIsUseHACommandField = value; }
        }

        public virtual bool TurnToStakeout
        {
            get { return baseTurnToStakeout; }
            set { baseTurnToStakeout = value; }
        }

        #endregion プロパティ

        #region 機器操作メソッド



        public virtual bool SetHAngle(Angle ha)
        {
            Angle setff;
            lock (fieldSycObject)
            {
                setff= measureAngleDataField.HA;//今のをここに上書きするからここから引くと0になる。
            }
            // The offset is the target minus the raw HA, so MeasureAngleData later returns raw
            // plus offset, which equals ha: a raw HA of 1.0 and ha of 1.5 give an offset of 0.5.
            // The offset is written outside the lock, and nothing is sent to the instrument.
            haOffsetField = Angle.Normalization(ha - setff);
            this.OnAngleChanged();
            // The base version always reports success.
            return true;
        }

        /// <summary>
        /// TS-DRの角度更新
        /// </summary>
        public virtual void GetHAngle()
        {
            // current tmp.
            bool currTmp = angleUpdateEnabledField;

            // Forcing angle updates on and clearing angleGetField lets the loop below wait for a
            // fresh response; the caller's setting is restored afterwards.
            angleUpdateEnabledField = true;  // 角度取得

            // 応答フラグをクリアし
            angleGetField = false;

            // 応答の取得
            int utmp = 0;
            // Polls every 10 ms and gives up after 500 polls, about 5 s; a timeout is not reported
            // to the caller.
            do
            {
                if (utmp == DefaultAngleUpdateInterval) break;
                System.Threading.Tasks.Task.Delay(10).Wait();
                utmp++;
            }
            while (!angleGetField);

            angleUpdateEnabledField = currTmp;
        }

        /// <summary>
        /// The base version accepts any angle without acting on it.
        /// </summary>
        public virtual bool SetHAngleTest(Angle ha)
        {
            return true;
        }
        /// <summary>
        /// 成功したとき、trueを返す。
        /// 失敗したとき、真値は不定。
        /// </summary>
        public abstract bool MeasureStartDist(TsMsrMode msrMode);

        public abstract bool MeasureStopDist();

        public virtual bool MeasureResetDist()
        {
            // If stopping fails, the stored distance is left as it is and no event is raised.
            if (this.MeasureStopDist() == false)
            {
                return false;
            }

            lock (fieldSycObject)
            {
                measureDistDataField.aveSD = Distance.DataEmpty;
                measureDistDataField.SD = Distance.DataEmpty;
                measureDistStatusField.HasDistData = false;
            }
            // ResetMsr is not one of the event types that change Measuring.
            this.OnMsrDistChanged(MsrDistEventType.ResetMsr);

            return true;
        }
        
        /// <summary>
        /// 平均観測回数
        /// BUSYリトライ１回ごとに
        /// </summary>
        public virtual bool SetAverageCount(int Count)
        {
            // Bypasses the Interlocked write used by AverageCount; nothing is sent to the
            // instrument, and the call always succeeds.
            averageCountField = Count;
            return true;

        }

        public void RotateHAngle(Angle rotateAngle)
        {
            Angle tmpHangle;
            lock (fieldSycObject)
            {
                // The lock is reentrant on the same thread, so the property's own lock inside it
                // does not block. Example: a displayed HA of 1.0 rotated by 0.5 targets 1.5, and
                // SetHAngle then stores 1.5 minus the raw HA as the offset.
                tmpHangle = this.MeasureAngleData.HA;
            }
            // Rotation is relative to the HA as shown, so a software offset already set is kept.
            Angle targetAngle = Angle.Normalization(tmpHangle + rotateAngle);
            this.SetHAngle(targetAngle);
        }

        /// <summary>
        /// 機器固有情報
        /// </summary>
        public void SetSerialNumber(string serialNumber)
        {
            // Each of these setters changes one member under the lock so that readers of
            // InstInformation never see a half-written update.
            lock (fieldSycObject)
            {
                this.instInformationField.Serial = serialNumber;
            }
        }

        public void SetModelName(string modelName)
        {
            lock (fieldSycObject)
            {
                this.instInformationField.Name = modelName;
            }
        }

        public void SetMeasureMode(TSControl.SelectableMsrModeBit measureMode)
        {
            lock (fieldSycObject)
            {
                this.instInformationField.SelectableMsrMode = measureMode;
            }
        }

        public void SetEDMTarget(TSControl.SelectableEDMTargetBit edmTarget)
        {
            lock (fieldSycObject)
            {
                this.instInformationField.SelectableEDMTarget = edmTarget;
            }
        }

        public void SetJPGrade(TSControl.JPGradeType jpGrade)
        {
            lock (fieldSycObject)
            {
                this.instInformationField.JPGrade = jpGrade;
            }
        }

        /// <summary>
        /// The base stakeout and turn methods report success without sending any command.
        /// </summary>
        public virtual bool StakeoutStartDist(Coordinate instCoord, Distance instHeight, Coordinate targetCoord, Distance targetHeight)
        {
            return true;
        }

        public virtual bool StakeoutStopDist()
        {
            return true;
        }

        /// <summary>
        /// ターンを実行する
        /// </summary>
        public virtual bool TurnTo(Angle targetHA, Angle targetVA)
        {
            return true;
        }

        public virtual void SendUserCommand(string command)
        {
            // Needs a held port, because with commObjectField null this throws
            // NullReferenceException; the command is sent with CRLF appended.
            commObjectField.Write(command + "\r\n");
        }

        #endregion 機器操作メソッド

        #region TS-DR送受信メソッド

        protected const int RetrySend = 3;     // 送信リトライ回数

        protected const int RetryRcv = 3;      // 受信リトライ回数

        /// <summary>
        /// ReadLine。
        /// タイムアウトしたとき、InvalidOperationExceptionを投げる。
        /// startSymbolがnullのとき、読んだ行をそのまま返す。
        /// commObjectがタイムアウトしても、さらに待つ時間を設けられる。
        /// </summary>
        protected virtual string ReadLine(string startSymbol, string endSymbol, int timeout)
        {
            // The port's NewLine and ReadTimeout are changed only for this call and restored in
            // finally, even when an exception escapes.
            string newLine = commObjectField.NewLine;
            int readTimeout = commObjectField.ReadTimeout;

            commObjectField.NewLine = endSymbol;
            commObjectField.ReadTimeout = timeout;
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // With a timeout of -1 the loop runs until a matching line arrives. Each ReadLine
                // may itself wait up to timeout, so the total can approach twice timeout when the
                // last read starts just before the deadline.
                while (sw.ElapsedMilliseconds < timeout || timeout == -1)
                {
                    string readLine = commObjectField.ReadLine();

                    if (startSymbol == null)
                    {
                        return readLine;
                    }
                    else
                    {
                        // The last occurrence is used, so text before a repeated symbol is cut:
                        // with "$" as start, "ab$x$CD" returns "$CD". Lines without the symbol are
                        // skipped.
                        int i = readLine.LastIndexOf(startSymbol);
                        if (i >= 0)
                        {
                            return readLine.Substring(i, readLine.Length - i);
                        }
                    }
                }
                throw new TimeoutException();
            }
            catch (TimeoutException)
            {
                // Both the port's own timeout and the loop deadline come out as
                // InvalidOperationException; other exceptions pass through unchanged.
                throw new InvalidOperationException();
            }
            finally
            {
                commObjectField.NewLine = newLine;
                commObjectField.ReadTimeout = readTimeout;
            }
        }

        /// <summary>
        /// ReadByte。
        /// タイムアウトしたとき、TimeoutExceptionを投げる。
        /// </summary>
        protected int ReadByte(int timeout)
        {
            int readTimeout = commObjectField.ReadTimeout;
            commObjectField.ReadTimeout = timeout;
            try
            {
                // Unlike ReadLine, a port timeout propagates as TimeoutException; the old timeout
                // is restored either way.
                return commObjectField.ReadByte();
            }
            finally
            {
                commObjectField.ReadTimeout = readTimeout;
            }
        }

        /// <summary>
        /// 2バイト送信するのに掛かる時間(ms)
        /// 1000.0 / baudRate * 8 ・・・ 1バイトを出力するのに掛かる時間
        /// 2 ・・・ ２バイトするのに必要分
        /// 0.5 ・・・ 四捨五入
        /// </summary>
        protected int CalcTwoByteSendTime(int baudRate)
        {
            // Milliseconds per 8-bit byte, rounded: at 9600 baud, 0.83 + 0.5 truncates to 1, so 2
            // ms is returned; at 1200 baud, 7.17 truncates to 7, giving 14 ms.
            int a = (int)(1000.0 / baudRate * 8 + 0.5);
            if (a == 0)
            {
                // Above 16000 baud one byte rounds to 0 ms, so 1 ms is returned for the whole
                // pair, as at 115200 baud.
                return 1;
            }
            else
            {
                return a * 2;
            }
        }

        protected static bool DiffMilliseconds(int mSeconds)
        {
            // m_StartTick is static, so all instances share one timer; the first call starts
            // timing and returns true at once.
            if (m_StartTick == 0)
            {
                m_StartTick = Environment.TickCount;
                return true;
            }

            int tick = Environment.TickCount;
            int currentTick;

            // The int subtraction stays correct when Environment.TickCount wraps, because C#
            // arithmetic is unchecked by default.
            currentTick = tick - m_StartTick;

            // Returns true once mSeconds have passed and restarts the window from now: with a
            // start of 1000 and mSeconds of 500, tick 1400 gives false, and tick 1600 gives true
            // and moves the start to 1600.
            if (mSeconds <= currentTick)
            {
                m_StartTick = tick;
                return true;
            }
            else
            {
                return false;
            }
        }

        protected static void DiffMillisecondsInit()
        {
            // Restarts the shared window so that the next DiffMilliseconds call measures from this
            // moment instead of returning true at once.
            m_StartTick = Environment.TickCount;
        }

        

        #endregion TS-DR送受信メソッド
    }

    /// <summary>
    /// Initialize and CheckConnect both fail, so Connect with a new port disconnects and returns
    /// false, and CheckSerialPort returns false.
    /// </summary>
    internal class TSRemoteDummy : TSRemoteBase
    {
        /// <summary>
        /// Returns true without storing an offset or raising AngleChanged.
        /// </summary>
        public override bool SetHAngle(Angle ha)
        {
            return true;
        }

        protected override bool Initialize()
        {
            return false;
        }

        protected override bool CheckConnect()
        {
            return false;
        }

        public override bool MeasureStartDist(TsMsrMode msrMode)
        {
            return false;
        }

        public override bool MeasureStopDist()
        {
            return false;
        }

        public override bool MeasureResetDist()
        {
            // Fails without calling MeasureStopDist, so stored distance data is not cleared.
            return false;
        }
    }
}
