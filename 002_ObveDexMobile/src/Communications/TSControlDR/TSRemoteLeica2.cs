/*
 * Drives a total station over a serial link using a line-based request/reply protocol: each
 * command is framed as "%R1Q,<id>,<transaction>:<params>", and a reply starting with "%R1P" is
 * accepted only when its transaction ID matches the one just sent. Two worker threads share the
 * link. An angle poller requests angles every angleUpdateIntervalField milliseconds while no
 * distance measurement is active. A measurement thread repeatedly triggers a distance, reads it
 * back, and either reports every reading or averages AverageCount readings and then stops. Public
 * calls and both threads go through layered SendRecvCommand overloads, which serialize each
 * send/receive pair on sendReceiveLockField, retry three times and can turn failure into
 * InvalidOperationException. Parsed angles and distances are written under fieldSycObject with the
 * station horizontal-angle offset added, and change events are raised after that lock is released.
 */
using System;
using System.Threading;
using System.IO.Ports;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Communications.TSControlDR
{
    // Brimeto SPS930(R440)、Brimeto 5600 、 Brimeto M3(Bellerio NPL-362)用のコントローラクラス
    public class TSRemoteLeica2 : TSRemoteBase
    {
        #region 定数

        /// 角度情報データ等の取得周期(ms)
        private const int UpdateAngInterval = 200;

        /// 距離計測実行後の待機時間(ms)
        private const int MsrWaitTime = 500;

        /// 距離計測取得試行回数
        private const int MsrTrials = 5;

        /// タイアウトの値(ms)
        /// RS232Cの伝送速度５７６００を使用した場合、最長送信時間が約６０ｍｓであるので
        /// そのｎ倍(20倍)、猶予をもってタイムアウト時間を設定する。
        private const int DefaultBaseTimeout = 2000;

        /// スレッドアボート時間(ms)
        private const int ThreadAbortTime = 5000;
        #endregion

        #region メッセージフォーマット定義
        /// 要求パケット書式
        private const string RequestPacket = "\n%R1Q,{0},{1}:{2}\r\n"; // Cmd, TransactionID, Message

        /// 応答パケット先頭文字列
        private const string StartOfReply = "%R1P";
        /// 応答パケット末尾文字列
        private const string EndOfReply = "\r\n";

        /// トランザクションＩＤの最小値
        private const int MIN_TRID = 1;

        /// トランザクションＩＤの最大値
        private const int MAX_TRID = 7;

        #region メッセージIDのdefine

        /// 予約コマンド
        private const int ID_COM_NullProc = 0;

        /// 角度設定
        private const int ID_TMC_SetOrientation = 2113;

        /// プリズム定数の取得
        private const int ID_TMC_GetPrismCorr = 2023;

        /// プリズム定数の設定
        private const int ID_TMC_SetPrismCorr = 2024;

        /// 距離計測の実行
        private const int ID_TMC_DoMeasure = 2008;

        /// 角度及び傾斜データの取得
        private const int ID_TMC_GetAngle5 = 2107;

        /// 距離計測モードの設定
        private const int ID_TMC_SetEdmMode = 2020;

        /// プリズムタイプの取得
        private const int ID_BAP_GetPrismType = 17009;

        /// 距離計測条件の設定
        private const int ID_BAP_SetMeasPrg = 17019;

        /// 単独測距(モード指定可能)
        private const int ID_TMC_GetSimpleMea = 2108;

        /// UserLock機能のユーザレベルの取得
        private const int ID_AUS_GetUserLockState = 18008;

        /// UserLock機能のユーザレベルの設定
        private const int ID_AUS_SetUserLockState = 18007;

        /// ATR機能のユーザレベルの取得
        private const int ID_AUS_GetUserAtrState = 18006;

        /// ATR機能のユーザレベル(0-2)の設定
        private const int ID_AUS_SetUserAtrState = 18005;

        /// 自動視準
        private const int ID_AUT_MakePositioning = 9027;

        #endregion

        #region 機能種別

        /// プリズムタイプ
        private enum BAP_PRISMTYPE
        {
            /// ラウンドプリズム
            BAP_PRISM_ROUND,

            /// ミニプリズム
            BAP_PRISM_MINI,

            /// テープ反射板
            BAP_PRISM_TAPE,

            /// トータルステーション体型用プリズム(360°)
            BAP_PRISM_360,

            /// ユーザ指定のプリズム定数#1(使用不可)
            BAP_PRISM_USER1,

            /// ユーザ指定のプリズム定数#2(使用不可)
            BAP_PRISM_USER2,

            /// ユーザ指定のプリズム定数#3(使用不可)
            BAP_PRISM_USER3,

            /// 360度ミニプリズム
            BAP_PRISM_360_MINI,

            /// ミニゼロプリズム
            BAP_PRISM_MINI_ZERO,

            ///<summary>
            ///ユーザ指定のプリズム定数
            ///BAP_SETPRISM_USERで登録した値
            ///</summary>
            /// ユーザ定義プリズム定数
            BAP_PRISM_USER,

            /// テープ反射板（光波とレーザ同軸）
            BAP_PRISM_HDS_TAPE,

            /// GRZ121ラウンドプリズム
            BAP_PRISM_GRZ121_ROUND,

            /// MA-MPR122ラウンドプリズム
            BAP_PRISM_MA_MPR122,
        }

        /// 計測モード（光波とレーザ統合器、光波系、レーザ系双方で有効）
        private enum BAP_USER_MEASPRG
        {
            /// 斜距離計測（標準）
            BAP_SINGLE_REF_STANDARD,

            /// 斜距離計測（微速）
            BAP_SINGLE_REF_FAST,

            /// 斜距離計測（Rフリー視準光）
            BAP_SINGLE_RLESS_VISIBLE = 3,

            /// 精密追尾用計測
            BAP_CONT_REF_STANDARD,

            /// 精密追尾用計測（Rフリーで視準光できるもの）
            BAP_CONT_RLESS_VISIBLE = 6
        }

        /// 計測プログラム種別
        private enum TMC_MEASURE_PRG
        {
            /// 停止
            TMC_STOP = 0,

            /// 距離計測（光波、レーザ距離計）
            TMC_DEF_DIST = 1,

            /// 高速距離計測
            TMC_TRK_DIST = 2,

            /// 値のクリア
            TMC_CLEAR = 3,

            /// Signal計測
            TMC_SIGNAL = 4,

            /// 計測間隔＝0はDefDist, 0<100==TrkDist/RefTrkDist
            TMC_DO_MEASURE = 6,

            /// 赤外高速距離計測
            TMC_RTRK_DIST = 8,

            /// レーザ高速距離計
            TMC_RED_TRK_DIST = 10,

            /// 変調周波数
            TMC_FREQUENCY = 11
        }

        /// 距離計測モード
        private enum EDM_MODE
        {
            /// 単独距離計測（光波距離計測）標準
            EDM_SINGLE_STANDARD = 2,

            /// 単独距離計測（光波距離計測）高速
            EDM_SINGLE_FAST = 3,

            /// 単独距離計測（ノンプリズム強力軌道）
            EDM_SINGLE_SRANGE = 5,

            /// 追尾機能計測（光波距離計測）
            EDM_CONT_DYNAMIC = 7,

            /// 追尾機能計測（ノンプリズム）
            EDM_CONT_REFLESS = 8, 
        }

        /// 傾斜センサータイプ
        private enum TMC_INCLINE_PRG
        {
            /// 測定モード
            TMC_MEA_INC,

            /// 自動補正
            TMC_AUTO_INC,

            /// 一時的補正入射プログラム
            TMC_PLANE_INC
        }
        #endregion

        #region 戻り値コードの定義

        /// TMC(トータルステーション、GPS)コメントコード ビット
        private const int GRC_TMC = 0x500;

        /// 制御コマンド通信プロトコルに関するコメントコード ビット
        private const int GRC_COM = 0xC00;

        /// 成功
        private const int GRC_OK = 0;

        /// 未定義
        private const int GRC_UNDEFINED = 1;

        /// 非対応機能
        private const int GRC_NOT_IMPL = 5;

        /// 水平補正と高低補正が正確にできず、精度保証されない測定データ
        private const int GRC_TMC_NO_FULL_CORRECTION = GRC_TMC + 0x3; // 0x503

        /// 精度保証された測定データ
        private const int GRC_TMC_ACCURACY_GUARANTEE = GRC_TMC + 0x4; // 0x504

        /// 角度測定精度保証（GRC_TMC_ACCURACY_GUARANTEEと等価）
        private const int GRC_TMC_ANGLE_OK = GRC_TMC + 0x5; // 0x505

        /// 角度測定精度が非保証
        private const int GRC_TMC_ANGLE_NOT_FULL_CORR = GRC_TMC + 0x8; // 0x508

        /// 角度非保証（GRC_TMC_ANGLE_NOT_FULL_CORRと等価）
        private const int GRC_TMC_ANGLE_NO_ACC_GUARANTY = GRC_TMC + 0x9; // 0x509

        /// データの取得に失敗
        private const int GRC_TMC_ANGLE_ERROR = GRC_TMC + 0xA; // 0x50A

        /// ppm誤差補正後の距離データ
        private const int GRC_TMC_DIST_PPM = GRC_TMC + 0xB; // 0x50B

        /// 距離計測の失敗(エラー)
        private const int GRC_TMC_DIST_ERROR = GRC_TMC + 0xC; // 0x50C

        /// TMCはbusy状態
        private const int GRC_TMC_BUSY = GRC_TMC + 0xD; // 0x50D

        /// 信号エラー(シグナル)
        private const int GRC_TMC_SIGNAL_ERROR = GRC_TMC + 0xE; // 0x50E
        #endregion

        #endregion

        #region プロパティ
        /// 通信応答待ちのタイムアウト時間(ms)
        private int TimeoutForReceiveData = 2000;

        /// AngleUpdateスレッド終了を指示するイベント
        private ManualResetEvent releaseAngleThreadEventField = new ManualResetEvent(false);

        /// 測距スレッド終了を指示するイベント
        private ManualResetEvent releaseDistanceThreadEventField = new ManualResetEvent(false);

        /// 受信イベント
        private AutoResetEvent receivedDataEventField = new AutoResetEvent(false);

        // 追尾・測距モードフィールド
        private EDM_MODE measPrgField = EDM_MODE.EDM_SINGLE_STANDARD;

        //測距種別
        private TsMsrMode currentMsrModeField = TsMsrMode.MSR_NORMAL;

        //平均回数
        private int currentAveCountField = 1;

        //平均計算用距離データの合計
        private Distance currentMsrSumField = (Distance)0d;

        /// <summary>
        /// Only one poller exists per instance: StartAngleThread returns early while this is
        /// non-null, and EndAngleThread clears it once the thread has stopped or been aborted.
        /// </summary>
        private Thread anglePollingThreadField;          //アングル取得スレッド
        /// <summary>
        /// Same single-instance rule for the measurement thread; the field is cleared only after
        /// Join returns, so a new measurement thread cannot overlap an older one.
        /// </summary>
        private Thread measureThreadField;              //測距スレッド
        /// <summary>
        /// While true, the polling thread skips its angle request; MeasureStartDist sets it back to
        /// false in its finally block on every exit path.
        /// </summary>
        private bool measureStarttingField = false;    //測距開始中フラグ

        /// <summary>
        /// Readings still owed for the current average. It is set to AverageCount at start and
        /// counted down in ProcDistancePacket, where reaching zero produces the average and ends
        /// the measurement loop.
        /// </summary>
        private int currentMsrRestField = 0;   //残り測距回数

        /// コマンド送受信排他をとるためのオブジェクト
        object sendReceiveLockField = new object();

        /// トランザクションＩＤ
        private int transactionIdField = 7;
        #endregion

        /// コンストラクタ
        public TSRemoteLeica2()
        {
            // Stores the 2000 ms base timeout and the 200 ms polling interval in the base fields;
            // Initialize later copies BaseTimeout into TimeoutForReceiveData, and the poller
            // re-reads angleUpdateIntervalField on each pass.
            baseTimeoutField = DefaultBaseTimeout;
            angleUpdateIntervalField = UpdateAngInterval;

        }

        /// <summary>
        /// 現場への敷設
        /// </summary>
        /// <returns>True:成功、 False:失敗</returns>
        protected override bool Initialize()
        {
            // Stopping both threads first lets Initialize run again without leaving an earlier
            // poller or measurement thread working on the port.
            EndAllThread();
            // データの受信を待つミリ秒数
            TimeoutForReceiveData = BaseTimeout;

            // The poller is started but no packet is exchanged here, so this reports success even
            // when the instrument is silent; CheckConnect is where a command is actually sent and
            // answered.
            StartAngleThread();
            return true;
        }

        /// <summary>
        /// 接続確認
        /// </summary>
        /// <returns></returns>
        protected override bool CheckConnect()
        {

            bool result = false;
            // The previous flag is saved so the finally block restores whatever the caller had,
            // rather than forcing polling back on.
            bool oldUpdateAngleEnabled = angleUpdateEnabledField;

            try
            {
                // Clearing the flag makes the poller skip its request on later passes, so the null
                // command does not compete with angle traffic; a poll already under way holds
                // sendReceiveLockField and finishes first.
                angleUpdateEnabledField = false;

                string[] receivedParams;
                // ID_COM_NullProc goes out with no parameters and mode false;
                // SendRecvCommand_TryCatch turns timeouts and exceptions into false, so an
                // unreachable instrument yields false instead of an exception.
                if (SendRecvCommand_TryCatch(ID_COM_NullProc, null, out receivedParams, null, false))
                {
                    // The link counts as connected only when a matching reply arrives and its
                    // first field is GRC_OK; any other code, including GRC_UNDEFINED from an
                    // unparsable reply, gives false.
                    result = GetGRCResult(receivedParams) == GRC_OK;
                }
            }
            finally
            {
                // 角度取得スレッドの有効化
                angleUpdateEnabledField = oldUpdateAngleEnabled;
            }

            return result;
        }
        
        /// <summary>
        /// TSとトリンブル本体との設定値を合わせる
        /// </summary>
        /// <param name="initInstrument">True:TSの設定に合わせる， False:トリンブル本体の設定に合わせる</param>
        /// <param name="mode">True:TSに設定しなおす</param>
        /// <returns>True:成功、 False:失敗</returns>
        public override bool SynchronizeSettings(bool initInstrument, bool mode)
        {
            //プリズム定数の整合を合わせる
            try
            {
                //計測状態をオフする(計測結果クリア)
                MeasureResetDist();

                //計測結果のクリア
                //計測状態のクリア
                if (!CommDoMeasure(TMC_MEASURE_PRG.TMC_CLEAR, null, true))
                {
                    // CommDoMeasure goes through SendRecvCommand_TryCatch, so even with mode true
                    // a failed clear arrives here as false rather than as an exception.
                    return false;
                }

                // モーター関連の機能オフ
                if (!MoterFunctionAllOff(null, true))
                {
                    return false;
                }

                // 現在設定されているプリズム定数の取得
                Distance set_psmconst = PrismConst;
                // Read with mode true: a communication failure, a non-OK GRC or an unparsable
                // value throws InvalidOperationException, which the outer catch turns into false.
                // Differences up to EPSILON count as equal, and nothing further happens in that
                // case.
                Distance get_psmconst = CommGetPrismConst();

                // 現在設定されているプリズム定数とTSの設定が異なる場合、整合処理を実施
                if (Math.Abs((double)(set_psmconst - get_psmconst)) > EPSILON)
                {
                    // 実施前処理の確認
                    // TS側で定義されたプリズムかどうかの確認
                    if (!CommIsUserPrism())
                    {
                        // 設定は終了
                        PrismConst = get_psmconst;
                    }
                    else
                    {
                        // Only a user-defined prism type reaches this branch; for built-in prism
                        // types the branch above adopts the instrument's constant without asking.
                        // Here both values go to DoYouSetValuesInTS, whose answer and the data
                        // object decide which side wins.
                        DoYouSetData data = new DoYouSetData();

                        // 現在設定されているプリズム定数とTSの設定が異なる場合だけ表示
                        if (Math.Abs((double)(set_psmconst - get_psmconst)) > EPSILON)
                        {
                            // TSとDRの設定値を設定
                            data.SetPrismConst(set_psmconst, get_psmconst);
                        }

                        // 整合するかどうかの確認処理
                        bool bret = DoYouSetValuesInTS(data);

                        // The comparison data is published through SyncData before the answer is
                        // acted on, so it is stored whether the user accepted or declined.
                        SyncData = data;
                        if (bret)
                        {
                            // TSに設定しなおす場合はmodeをTrue
                            if (mode)
                            {
                                // A true mode forces the local value onto the instrument even if
                                // the dialog left UseDataRecorder false; a false mode keeps the
                                // dialog's choice.
                                data.UseDataRecorder = mode;
                            }

                            // When UseDataRecorder is set, the local PrismConst is pushed to the
                            // instrument; otherwise the instrument's value replaces PrismConst.
                            // Example: local 0.03 against instrument -0.0175 with UseDataRecorder
                            // true sends "0.03" and leaves PrismConst at 0.03.
                            if (data.UseDataRecorder)
                            {
                                // 設定しなおす
                                //基本設定
                                //プリズム定数=>BrimetoDSで取得したプリズム定数に合わせる。
                                if (!CommSetPrismConst(set_psmconst))
                                {
                                    // A rejected set reports failure with the two constants still
                                    // different and PrismConst keeping the local value.
                                    return false;
                                }
                            }
                            else
                            {
                                // TSの設定を再表示しない
                                PrismConst = get_psmconst;
                            }
                        }
                        else
                        {
                            // Declining the dialog ends synchronization with false and leaves both
                            // constants as they were.
                            return false;
                        }

                    }
                }
            }
            catch
            {
                // Any exception, including the InvalidOperationException from CommGetPrismConst or
                // CommIsUserPrism, becomes a false result.
                return false;
            }

            // Reached when the constants already agree within EPSILON or when one side has been
            // brought into line with the other.
            return true;
        }
        
        /// <summary>
        /// 解放処理
        /// </summary>
        public override void Release()
        {
            //アングル取得
            //スレッドオープンしていたら停止。
            EndAllThread();
        }

        /// <summary>
        /// H角度設定
        /// </summary>
        /// <param name="ha">設定する角度</param>
        /// <returns>true:成功、false:失敗</returns>
        public override bool SetHAngle(Angle ha)
        {
            // An angle without a value cannot be formatted into a command, so nothing is sent and
            // the call fails.
            if (!ha.HasValue)
            {
                // 値として設定できない
                return false;
            }

            // MoterFunctionAllOff sends nothing and returns true; this try/catch maps any
            // exception from it to a false result.
            try
            {
                // モーター関連の機能すべてオフ
                if (!MoterFunctionAllOff(null, true))
                {
                    //機能すべてオフができない
                    return false;
                }
            }
            catch
            {
                //機能すべてオフができない
                return false;
            }

            // H角度の設定
            lock (fieldSycObject)
            {
                // ステーションの取得がされているか
                if (haOffsetStationField.HasValue)
                {
                    // The instrument holds the raw orientation, and readings get
                    // haOffsetStationField added back in ProcAnglePacket and ProcDistancePacket,
                    // so it is subtracted here. Example: a requested 30 with an offset of 10 is
                    // sent as 20, and a later reading of 20 is reported as 30.
                    ha = (ha - haOffsetStationField).Normalization();
                }
            }

            //設定する角度(H角度6桁)
            ToAngleString(ha);
            string[] receivedParams;
            // GRC_UNDEFINED is the starting value, so a failed exchange falls into the default
            // case below and returns false.
            int result = GRC_UNDEFINED;
            // ID_TMC_SetOrientation carries the angle as a single general-format number; with mode
            // false a communication failure returns false instead of throwing.
            if (SendRecvCommand_TryCatch(ID_TMC_SetOrientation, ToAngleString(ha), out receivedParams, null, false))
            {
                result = GetGRCResult(receivedParams);
            }

            // Success covers GRC_OK, GRC_TMC_NO_FULL_CORRECTION (0x503) and
            // GRC_TMC_ACCURACY_GUARANTEE (0x504). Every other code, including GRC_TMC_ANGLE_OK
            // (0x505), returns false here, although ProcAnglePacket accepts that code.
            switch (result)
            {
                case GRC_OK:
                // 高低誤差未補正
                case GRC_TMC_NO_FULL_CORRECTION:
                    return true;
                // 精度保証
                case GRC_TMC_ACCURACY_GUARANTEE:
                    return true;
                default:
                    return false;
            }
        }

        #region IMeasureDist メンバ

        /// <summary>
        /// 距離測定を開始する
        /// </summary>
        /// <remarks>既に測定中のときは、停止してから開始する。</remarks>
        /// <returns>true:成功、false:失敗</returns>
        public override bool MeasureStartDist(TsMsrMode msrMode)
        {
            // Stopping first ends any running measurement thread and sends TMC_STOP if a
            // measurement was active, so the reset below cannot race with an older thread.
            MeasureStopDist();

            // 距離データを空にしておく
            lock (fieldSycObject)
            {
                // Cleared under fieldSycObject, the lock ProcDistancePacket holds while writing,
                // so a reader holding that lock sees either the old result or the emptied one.
                measureDistDataField.SD = measureDistDataField.aveSD = Distance.DataEmpty;
                measureDistStatusField.HasDistData = false;
            }

            // 繰返し回数設定
            currentAveCountField = currentMsrRestField = AverageCount;

            // 累積距離初期化
            currentMsrSumField = (Distance)0d;

            // 測定種別
            currentMsrModeField = msrMode;

            // AverageCount sets both the divisor and the countdown: 0 selects continuous
            // measurement with every reading reported, while n > 0 collects n readings and stops.
            // Failures below return false, but a NotSupportedException from the prism step is
            // passed on to the caller.
            try
            {
                // モーター関連の機能すべてオフ
                if (!MoterFunctionAllOff(null, true))
                {
                    return false;
                }

                // 計測プログラムの設定、変更
                if (TargetType == TsMsrTargetType.TARGET_DR)
                {
                    // TARGET_DR always uses EDM_SINGLE_SRANGE regardless of msrMode; other targets
                    // use EDM_SINGLE_STANDARD for MSR_ACCURATE and EDM_SINGLE_FAST for every other
                    // mode.
                    measPrgField = EDM_MODE.EDM_SINGLE_SRANGE;
                }
                else
                {
                    measPrgField = msrMode == TsMsrMode.MSR_ACCURATE ? EDM_MODE.EDM_SINGLE_STANDARD : EDM_MODE.EDM_SINGLE_FAST;
                }

                // 計測プログラム設定
                if (!CommSetMeasPrg(measPrgField))
                {
                    // CommSetMeasPrg sends with mode true, so a lost link throws
                    // InvalidOperationException into the handler below; only a non-OK GRC reaches
                    // this return.
                    return false;
                }

                // プリズム設置時のプリズム定数の設定
                if (TargetPrism && TargetType != TsMsrTargetType.TARGET_DR)
                {
                    // 現在設定されているプリズム定数
                    Distance set_psmconst = PrismConst;

                    // 現在設定されているプリズム定数とTSの設定が異なる場合、プリズム設定
                    if (Math.Abs((double)(set_psmconst - CommGetPrismConst())) > EPSILON)
                    {
                        // The constant is written only when a prism is in use, the target is not
                        // TARGET_DR, and the instrument's value differs by more than EPSILON; both
                        // CommGetPrismConst calls throw InvalidOperationException on failure.
                        if (!CommSetPrismConst(set_psmconst))
                        {
                            // 直前に指定したプリズム定数に戻す
                            PrismConst = CommGetPrismConst();
                            // PrismConst is first reloaded from the instrument. The
                            // NotSupportedException then leaves the try block and is rethrown by
                            // its own catch clause, so the caller sees it instead of false, and no
                            // measurement thread has been started.
                            throw new NotSupportedException();
                        }
                    }
                }
                // The thread starts last, after mode and prism settings succeeded. It triggers
                // measurements itself, so this method returns without waiting for a distance.
                StartMeasureThread();
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException from the mode-true commands is reported through
                // OnInvalidOperation before returning false; unlike the general catch, no stop is
                // issued.
                OnInvalidOperation();
                return false;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
            catch
            {
                // Any other exception stops the measurement. This ends a thread if one had started
                // and sends TMC_STOP when the status says a measurement is active.
                MeasureStopDist();
                return false;
            }
            finally
            {
                // Runs on every exit path, including the rethrown NotSupportedException, so the
                // flag is false once this method exits.
                measureStarttingField = false;   //計測開始解除
            }

            return true;
        }

        /// <summary>
        /// 距離測定を停止する
        /// </summary>
        /// <returns>true:成功、false:失敗</returns>
        public override bool MeasureStopDist()
        {
            // スレッド終了
            EndDistanceThread();

            // 測定中は終了コマンドを発行して計測停止
            if (MeasureDistStatus.Measuring)
            {
                // The thread's own TMC_STOP is sent with releaseDistanceThreadEventField, which
                // EndDistanceThread has just set, so SendCommand refuses it. The stop therefore
                // has to be issued here while the status still shows a measurement.
                if (!CommDoMeasure(TMC_MEASURE_PRG.TMC_STOP, null, false))
                {
                    // A failed stop is reported as an invalid operation, and StopMsr is not
                    // raised.
                    OnInvalidOperation();
                    return false;
                }
                OnMsrDistChanged(MsrDistEventType.StopMsr);
            }

            // Also true when nothing was being measured, since then only the thread needed
            // stopping.
            return true;            
        }

        /// <summary>
        /// 自動視準
        /// </summary>
        /// <param name="targetHA"></param>
        /// <param name="targetVA"></param>
        /// <returns></returns>
        public override bool TurnTo(Angle targetHA, Angle targetVA)
        {
            //自動ターン（文字列分割）
            string strTargetHA = ToAngleString(targetHA);
            string strTargetVA = ToAngleString(targetVA);
            // The positioning parameters are HA, VA and three literal zeros, e.g. "1.5,0.75,0,0,0"
            // for HA 1.5 and VA 0.75. Both angles are sent as given, without the station offset
            // that SetHAngle subtracts.
            string strParams = string.Format("{0},{1},{2},{3},{4}", strTargetHA, strTargetVA, "0", "0", "0");
            string[] receivedParams;

            // 回転動作を同期させるためreceivedParamsの中身は使用しない
            return SendRecvMoterCommand(strParams, out receivedParams, null, false);
        }

        #endregion

        #region スレッド制御処理

        /// <summary>
        /// アングル取得スレッドの起動
        /// </summary>
        private void StartAngleThread()
        {
            // １つのコントローラインスタンスに対しスレッドを１つだけ持つ
            if (anglePollingThreadField != null)
            {
                // A non-null field means a poller is running or has not yet been cleared by
                // EndAngleThread, so a second start is ignored.
                return;
            }

            // Thread creates a foreground thread by default, so the poller runs until
            // releaseAngleThreadEventField is set or it leaves on an InvalidOperationException.
            anglePollingThreadField = new Thread(new ThreadStart(PollingAngleDataThread));
            anglePollingThreadField.Start();            
        }

        /// <summary>
        /// 測定スレッドの起動
        /// </summary>
        private void StartMeasureThread()
        {
            // １つのコントローラインスタンスに対しスレッドを１つだけ持つ
            if (measureThreadField != null)
            {
                return;
            }

            // Started once per measurement: WaitDistanceDataThread raises the start event, runs
            // the measurement loop, and sends TMC_STOP when the loop ends on its own.
            measureThreadField = new Thread(new ThreadStart(WaitDistanceDataThread));
            measureThreadField.Start();
        }

        /// <summary>
        /// アングル取得スレッドの終了
        /// </summary>
        private void EndAngleThread()
        {
            // The release event ends the poller's WaitOne loop; Join waits up to 5200 ms
            // (ThreadAbortTime plus one UpdateAngInterval) before the thread is aborted.
            if (anglePollingThreadField != null)
            {
                // 終了指示
                releaseAngleThreadEventField.Set();
                // スレッド終了待ち
                if (!anglePollingThreadField.Join(ThreadAbortTime + UpdateAngInterval))
                {
                    // スレッド強制終了
                    anglePollingThreadField.Abort();
                }
                // Cleared once the thread is gone so StartAngleThread can create a new one; the
                // event is then reset so a later poller does not see a stale stop request.
                anglePollingThreadField = null;
            }
            // 終了指示を解除
            releaseAngleThreadEventField.Reset();
        }

        /// <summary>
        /// 測定スレッドの終了
        /// </summary>
        ///
        private void EndDistanceThread()
        {
            // Join has no time limit here, so this call blocks for as long as the exchange already
            // under way in that thread takes.
            if (measureThreadField != null)
            {
                // 終了指示
                releaseDistanceThreadEventField.Set();
                // スレッド終了待ち
                // The thread checks the stop event between reads, so it ends; Thread.Abort is
                // not supported on .NET, and the field is cleared only once the thread has ended.
                measureThreadField.Join();
                measureThreadField = null;
            }
            // 終了指示を解除
            releaseDistanceThreadEventField.Reset();
        }

        /// <summary>
        /// 全てのスレッドの終了
        /// </summary>
        private void EndAllThread()
        {
            // The measurement thread is stopped before the poller. When a thread field is already
            // null, its End method only resets the event, so repeating EndAllThread does nothing
            // more.
            EndDistanceThread();
            EndAngleThread();
        }

        /// <summary>
        /// 　アングル取得スレッド
        /// </summary>
        private void  PollingAngleDataThread()
        {
            // The first wait is 1 ms, so the first angle request goes out almost at once. Later
            // waits use angleUpdateIntervalField, read on each pass, so a changed interval applies
            // from the next cycle.
            int sleepTime = 1;
            // The request parameter is the integer of MeasureMode.NORMAL, built once for the life
            // of the thread.
            string strParams = string.Format("{0}", (int)MeasureMode.NORMAL);
            // WaitOne returns true as soon as the release event is set, ending the loop; otherwise
            // it returns false after the timeout and the pass runs.
            while (!releaseAngleThreadEventField.WaitOne(sleepTime, false))
            {
                // スレッドスリープ
                sleepTime = angleUpdateIntervalField;

                // 距離計測状況を取得
                bool measuring;
                // Read under fieldSycObject, the lock that guards the shared measurement fields in
                // this class.
                lock (fieldSycObject)
                {
                    measuring = measureDistStatusField.Measuring;
                }
                // Polling pauses while a measurement is starting or running, or while CheckConnect
                // has cleared angleUpdateEnabledField, which keeps angle requests off the link
                // during those exchanges.
                if (!measureStarttingField && !measuring && angleUpdateEnabledField)
                {

                    // Holding sendReceiveLockField across the whole request keeps other threads
                    // from sending until the reply is in; SendRecvCommand takes the same lock
                    // again, which Monitor allows on the owning thread.
                    lock (sendReceiveLockField)
                    {
                        try
                        {
                            // A closed port is raised as InvalidOperationException so it takes the
                            // same exit as other fatal link errors.
                            if (commObjectField == null)
                            {
                                throw new InvalidOperationException();
                            }

                            string[] receivedParams;
                            // The release event lets a stop request cancel the exchange. With mode
                            // false a timeout just returns false, ProcAnglePacket is skipped, and
                            // the next pass tries again.
                            if (SendRecvCommand(ID_TMC_GetSimpleMea, strParams, out receivedParams, releaseAngleThreadEventField, false))
                            {
                                ProcAnglePacket(receivedParams);
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            //イベントハンドラー処理メソッドを呼び出して通信エラーをUIに通知、一定時間後にオフラインにする
                            OnInvalidOperation();
                            // The loop ends here, so after a fatal link error no polling happens
                            // until EndAngleThread clears the field and a new poller is started.
                            break;
                        }
                        catch
                        {
                            // それ以外の例外のときは処理を続ける
                            // 通信エラー等はリトライに任せるため何もしない
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 　測距スレッド
        /// </summary>
        private void  WaitDistanceDataThread()
        {
            // 測定開始信号発行
            MsrDistEventType eventType = currentAveCountField == 0 ? MsrDistEventType.StartMsrContinuous :
                currentMsrModeField == TsMsrMode.MSR_ACCURATE ? MsrDistEventType.StartMsrAccurate : MsrDistEventType.StartMsrNormal;
            // Continuous start is signalled whenever AverageCount was 0, regardless of msrMode;
            // otherwise MSR_ACCURATE gives StartMsrAccurate and any other mode StartMsrNormal.
            OnMsrDistChanged(eventType);

            // Any exception in the loop ends the thread silently, with no stop command and no
            // event.
            try
            {
                // 測定開始
                WaitDistanceData();

                // 測定停止
                if (CommDoMeasure(TMC_MEASURE_PRG.TMC_STOP, releaseDistanceThreadEventField, false))
                {
                    // StopMsr is raised only when this thread's own TMC_STOP succeeds, which
                    // happens when the loop ends because the average is complete. After an
                    // external stop, the set release event blocks this send, and MeasureStopDist
                    // raises the event instead.
                    OnMsrDistChanged(MsrDistEventType.StopMsr);
                }
            }
            catch { }
        }
        
        /// <summary>
        /// DRに対し、計測したデータを得る
        /// </summary>
        private void WaitDistanceData()
        {
            // The read request carries MsrWaitTime (500) followed by the integer of
            // MeasureMode.NORMAL.
            string strParams = string.Format("{0},{1}", MsrWaitTime, (int)MeasureMode.NORMAL);
            
            // WaitOne(0) only tests the stop event, so the loop cycles until EndDistanceThread
            // sets it or a completed average breaks out.
            while (!releaseDistanceThreadEventField.WaitOne(0, false))
            {
                // The lock is held for a whole trigger, read and clear cycle, so the poller and
                // any other command wait until the cycle finishes.
                lock (sendReceiveLockField)
                {
                    // When DiffMilliseconds(400) returns false, the pass ends without sending, the
                    // lock is released, and the stop event is checked again.
                    if (!DiffMilliseconds(400))
                    {
                        continue;
                    }
                    // TMC_DEF_DIST starts one distance measurement; if it is rejected, the cycle
                    // is skipped and the next pass triggers again.
                    if (CommDoMeasure(TMC_MEASURE_PRG.TMC_DEF_DIST, releaseDistanceThreadEventField, false))
                    {
                        // Up to MsrTrials reads are made: the condition --retry > 0 takes retry
                        // from 5 down to 0, giving five reads, and it also stops early once the
                        // stop event is set.
                        int retry = MsrTrials;
                        bool success = false;
                        do
                        {
                            string[] receivedParams;
                            if (SendRecvCommand_TryCatch(ID_TMC_GetSimpleMea, strParams, out receivedParams, releaseAngleThreadEventField, false))
                            {
                                // ProcDistancePacket returns true only when the reply carried a
                                // distance (GRC_OK, 0x503 or 0x504). Angle-only replies update the
                                // angles but count as a miss and lead to another read.
                                success = ProcDistancePacket(receivedParams);
                            }

                            if (success)
                            {
                                break;
                            }
                        }
                        while (--retry > 0 && !releaseDistanceThreadEventField.WaitOne(0, false));

                        //計測完了後のスリープ制御用
                        DiffMillisecondsInit();

                        // After five misses, nothing is cleared, and the next pass triggers a
                        // fresh measurement.
                        if (success)
                        {
                            // 平均値を求める場合は、それが終了するまで繰り返す
                            if (currentAveCountField > 0 && currentMsrRestField == 0)
                            {
                                // With n > 0 the loop ends once ProcDistancePacket has counted
                                // currentMsrRestField down to zero; with AverageCount 0 it never
                                // breaks here. Otherwise TMC_CLEAR discards the result before the
                                // next trigger.
                                break;
                            }

                            // 測定状態をクリアして再度距離計測
                            CommDoMeasure(TMC_MEASURE_PRG.TMC_CLEAR, releaseDistanceThreadEventField, false);
                        }
                    }
                }
            }
        }

        #endregion

        #region 通信処理

        /// <summary>
        /// シリアルポートのイベント内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commObjectField_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Sets the auto-reset receivedDataEventField, which releases one waiter per Set.
            receivedDataEventField.Set();
        }

        /// <summary>
        /// コマンドを送信する
        /// </summary>
        /// <param name="commandID">メッセージID番号</param>
        /// <param name="param">メッセージ本体</param>
        /// <param name="release">通信タイムアウトの待ち時間、イベントが発生した場合は、送受信キャンセル</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool SendCommand(int commandID, string param, ManualResetEvent release)
        {
            // コマンド送信中の他スレッドによる書き換えを排除するためトランザクションＩＤの
            // 設定もロック範囲に含む。 
            int transactionId;
            // IDs cycle through 1 to 7: from the initial 7 the first command gets 1, then 2 up to
            // 7, then 1 again. Copying to a local keeps this packet's ID even if another thread
            // advances the field next.
            lock (fieldSycObject)
            {
                transactionIdField = transactionIdField == MAX_TRID ? MIN_TRID : transactionIdField + 1;
                transactionId = transactionIdField;
            }

            // シリアルポートが予期しない理由によってクローズしている可能性を考慮
            if (commObjectField != null)
            {
                // 送信データ作成
                string commandMessage;
                // A null or empty param leaves nothing after the colon, e.g. ID_COM_NullProc with
                // ID 3 becomes "\n%R1Q,0,3:\r\n"; otherwise the text follows the colon, e.g.
                // "\n%R1Q,2113,3:1.5\r\n".
                if (string.IsNullOrEmpty(param))
                {
                    commandMessage = string.Format(RequestPacket, commandID, transactionId, string.Empty);
                }
                else
                {
                    commandMessage = string.Format(RequestPacket, commandID, transactionId, param);
                }

                // 送受信中の終了を要求された場合は送信しない
                if (release != null && release.WaitOne(0, false))
                {
                    // The stop check comes after the ID has advanced, so a cancelled send still
                    // uses up a transaction ID.
                    return false;
                }
                // 送信
                return commObjectField.WriteEx(commandMessage);
            }

            // A null port fails the send without an exception, and the retry loop in
            // SendRecvCommand counts it as a failed attempt.
            return false;
        }

        /// <summary>
        /// 応答メッセージを受信する
        /// </summary>
        /// <param name="receivedParams">メッセージの内容（コマンド、トランザクションID、メッセージ本体）</param>
        /// <param name="release">通信タイムアウト時間待ち時間、イベント発生時は送受信キャンセル</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool ReceiveResponse(out string[] receivedParams, ManualResetEvent release)
        {
            // DR側でトランザクションIDが予期された通りに設定されているか
            // 応答パケットを受信する毎にチェックを行う
            while (true)
            {
                // メッセージIDを出力
                receivedParams = null;

                //応答メッセージの送受信中に終了を要求されたときは
                //処理を終了
                if (release != null && release.WaitOne(0, false))
                {
                    // The stop event is checked before each read, so a set event ends the wait
                    // before the next ReadLine but not during one.
                    return false;
                }

                //DRから返信されたメッセージを取得
                string sentence = ReadLine(StartOfReply, EndOfReply, TimeoutForReceiveData);
                // ReadLine is given the "%R1P" start marker, the "\r\n" end marker and the current
                // TimeoutForReceiveData; the first colon separates the header from the result
                // fields.
                int startIndex = sentence.IndexOf(':');

                // メッセージフォーマット異常ならば処理を終了
                if (startIndex < 1)
                {
                    // A missing colon (-1) or one at position 0 leaves no header, so the reply is
                    // rejected and the caller's retry loop resends the command.
                    return false;
                }

                //メッセージの先頭部分（コマンド、ポート、TRID）を取得
                string param1 = sentence.Substring(0, startIndex);

                //メッセージ本体を取得
                string param2 = sentence.Substring(startIndex + 1).TrimEnd(new char[] { '\r', '\n' });

                // param1 は カンマで切分ける
                string[] msgID = param1.Split(new char[] { ',' });

                // メッセージのポート・TRID部分は"数値、数値、数値"の書式なので、書式を判断する
                int intValue;
                int recvTrId;
                // The header must split into exactly three comma fields, with a zero second field
                // and a numeric third field. Example: "%R1P,0,3" gives ["%R1P","0","3"], port 0
                // and transaction ID 3.
                if (msgID.Length != 3 || !TryParse(msgID[1], out intValue) || intValue != 0 || !TryParse(msgID[2], out recvTrId))
                {
                    // メッセージフォーマット異常ならば処理を終了
                    // パケットフォーマット
                    // "%R1P, Command, Port No, TransactionID Set:Message<CR><LF>"
                    // ＣＰＵポートの場合のポート番号はゼロ固定
                    return false;
                }

                // TRIDが一致していればメッセージ取得、一致していなければ再度メッセージ解析
                if (recvTrId == transactionIdField)
                {
                    // Only a reply whose ID equals the current transactionIdField is accepted. Its
                    // body is split on commas, so "0,1.25,0.5" becomes ["0","1.25","0.5"] with the
                    // GRC first. A reply with another ID, such as a late answer to a timed-out
                    // command, is skipped and the next one is read.
                    receivedParams = param2.Split(new char[] { ',' });
                    return true;
                }
            }
        }

        /// <summary>
        /// GRC コードの取得
        /// </summary>
        /// <param name="receivedParams"></param>
        /// <returns></returns>
        private int GetGRCResult(string[] receivedParams)
        {
            // Missing, empty or non-numeric first fields all map to GRC_UNDEFINED (1), which no
            // caller treats as success. "0" gives GRC_OK, and "0x50C" gives 1292, which is
            // GRC_TMC_DIST_ERROR.
            int result = GRC_UNDEFINED;
            int intValue;
            if (receivedParams != null && receivedParams.Length >= 1 && TryParse(receivedParams[0], out intValue))
            {
                result = intValue;
            }
            return result;
        }
        
        /// <summary>
        /// 整数の値に直す
        /// 先頭文字列が"0x"の場合は16進数として、
        /// それ以外は10進数として変換する
        /// </summary>
        /// <param name="s"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool TryParse(string s, out int i)
        {
            bool rc = false;
            try
            {
                // Input is trimmed and lower-cased first, so "0X503" and " 0x503 " both parse as
                // hexadecimal 1283; anything else is read as decimal, so "503" is 503.
                string trimed = s.Trim().ToLower();
                int fromBase = trimed.StartsWith("0x") ? 16 : 10;
                // Convert.ToInt32 with base 16 accepts the 0x prefix. Overflow, bad digits, or a
                // null string (through Trim) throw and land in the catch.
                i = Convert.ToInt32(trimed, fromBase);
                rc = true;
            }
            catch
            {
                // Failure sets the out value to 0 and returns false; callers test the return
                // value, not the 0.
                i = 0;
            }
            return rc;
        }
        
        /// <summary>
        /// 倍精度実数に直す
        /// </summary>
        /// <param name="s"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        private bool TryParse(string s, out double d)
        {
            bool rc = false;
            try
            {
                // double.Parse uses the current culture, so the decimal separator it accepts
                // depends on that culture, as does the output of ToAngleString and
                // ToDistanceString.
                d = double.Parse(s.Trim());
                rc = true;
            }
            catch
            {
                // As with the integer form, a null, empty or malformed string gives false with 0
                // in the out value.
                d = 0;
            }
            return rc;
        }
        #endregion

        #region 要求/応答との対応

        /// <summary>
        /// 角度情報の応答を処理する
        /// </summary>
        /// <param name="receivedParams">CmdIDで分割した受信情報</param>
        private void ProcAnglePacket(string[] receivedParams)
        {
            // GRCのエラーコードの確認
            int grc = GetGRCResult(receivedParams);
            // Angles are accepted for GRC_OK, 0x503, 0x504 and GRC_TMC_ANGLE_OK (0x505); any other
            // code, including GRC_UNDEFINED from a malformed reply, leaves the stored angles
            // untouched.
            switch (grc)
            {
                case GRC_OK:
                case GRC_TMC_NO_FULL_CORRECTION:
                case GRC_TMC_ACCURACY_GUARANTEE:
                case GRC_TMC_ANGLE_OK:
                    break;
                default:
                    return;
            }

            // Fields 1 and 2 are HA and VA. An unparsable field becomes Angle.DataEmpty rather
            // than an exception, and that empty value is compared and stored like any other.
            Angle ha = ParseAngle(receivedParams[1]);
            Angle va = ParseAngle(receivedParams[2]);
            bool changed = false;

            lock (fieldSycObject)
            {
                // ステーションの取得がされているか
                if (haOffsetStationField.HasValue)
                {
                    // Adding the station offset reverses the subtraction in SetHAngle, so the
                    // stored HA is in the station frame; VA is stored unchanged.
                    ha = (ha + haOffsetStationField).Normalization();
                }

                // 取得したHA角度とVA角度が前回と異なるとき
                if (measureAngleDataField.HA != ha || measureAngleDataField.VA != va)
                {
                    // Both values are replaced together when either differs, so a change in VA
                    // alone still raises OnAngleChanged.
                    measureAngleDataField.HA = ha;
                    measureAngleDataField.VA = va;
                    changed = true;
                }

                // angleGetField is set on every accepted reply, even when the angles did not
                // change.
                angleGetField = true;
            }

            // 角度情報に変化があったときは、角度更新を通知
            // (ロックの外側から呼ぶこと)
            if (changed)
            {
                // Events fire only on change, so a stationary instrument polled every 200 ms
                // raises no angle events.
                OnAngleChanged();
            }
        }
                
        /// <summary>
        /// 距離測定情報の応答を処理する
        /// </summary>
        /// <param name="receivedParams">CmdIDで分割した受信情報</param>
        private bool ProcDistancePacket(string[] receivedParams)
        {
            // Replies fall into two levels: GRC_OK, 0x503 and 0x504 carry a distance plus angles,
            // while 0x505, 0x508 and 0x509 carry angles only. Any other code updates nothing and
            // returns false.
            bool isDistMeasured = false;
            bool hasAngles = false;
            // GRCのエラーコードの確認
            switch (GetGRCResult(receivedParams))
            {
                case GRC_OK:
                case GRC_TMC_NO_FULL_CORRECTION:
                case GRC_TMC_ACCURACY_GUARANTEE:
                    isDistMeasured = true;
                    hasAngles = true;
                    break;
                case GRC_TMC_ANGLE_OK:
                case GRC_TMC_ANGLE_NOT_FULL_CORR:
                case GRC_TMC_ANGLE_NO_ACC_GUARANTY:
                    hasAngles = true;
                    break;
            }

            // 角度が得られたとき
            if (hasAngles)
            {
                Angle ha = ParseAngle(receivedParams[1]);
                Angle va = ParseAngle(receivedParams[2]);
                // Field 3 is the slope distance, parsed only when a distance was reported;
                // otherwise sd is Distance.DataEmpty and is not stored.
                Distance sd = isDistMeasured ? ParseDistance(receivedParams[3]) : Distance.DataEmpty;
                bool hasDistData = false;
                bool msrAveFinished = false;
                bool changed = false;

                lock (fieldSycObject)
                {
                    // ステーションの取得がされているか
                    if (haOffsetStationField.HasValue)
                    {
                        // Same station-offset handling as in ProcAnglePacket, so angle and
                        // distance results share one frame.
                        ha = (ha + haOffsetStationField).Normalization();
                    }

                    // 取得したHA角度とVA角度が前回と異なるとき
                    if (measureAngleDataField.HA != ha || measureAngleDataField.VA != va)
                    {
                        measureAngleDataField.HA = ha;
                        measureAngleDataField.VA = va;
                        changed = true;
                    }

                    // 距離測定に成功していたら
                    // ただし繰り返し回数が正数の場合は、回数を数える
                    if (isDistMeasured &&
                        (currentAveCountField == 0 || currentMsrRestField > 0))
                    {
                        // A reading is stored in continuous mode (AverageCount 0) or while
                        // readings are still owed. Once the countdown reaches zero, extra replies
                        // update the angles but no longer touch the distance result.
                        measureDistDataField.HA = ha;
                        measureDistDataField.VA = va;
                        measureDistDataField.SD = sd;
                        measureDistStatusField.HasDistData = true;
                        hasDistData = true;

                        if (currentAveCountField > 0 && currentMsrRestField > 0)
                        {
                            currentMsrSumField += sd;
                            // Example with AverageCount 3: readings 10.001, 10.003 and 10.002 take
                            // the countdown from 3 to 0, the sum reaches 30.006, and aveSD becomes
                            // 10.002 on the third reading.
                            if (--currentMsrRestField == 0)
                            {
                                measureDistDataField.aveSD = currentMsrSumField / (Distance)currentAveCountField;
                                // This flag only drives the GetAveDist event below;
                                // WaitDistanceData ends the run by reading currentMsrRestField
                                // itself.
                                msrAveFinished = true;
                            }
                        }
                    }
                }

                // 角度情報に変化があったときは、角度更新を通知
                // (ロックの外側から呼ぶこと)
                if (changed)
                {
                    OnAngleChanged();
                }

                // 繰り返し回数が０の場合は、DRが取得した距離データを毎回通知
                if (hasDistData)
                {
                    // GetDistData is raised for every stored reading, including each one that goes
                    // into an average, and before the GetAveDist event.
                    OnMsrDistChanged(MsrDistEventType.GetDistData);
                }
                // 平均値の計算が終了したら平均値取得通知
                // (ロックの外側から呼ぶこと)
                if (msrAveFinished)
                {
                    OnMsrDistChanged(MsrDistEventType.GetAveDist);
                }
            }

            // The result only says whether a distance was present, even if it was not stored
            // because the average was already complete; WaitDistanceData uses it to stop retrying
            // reads.
            return isDistMeasured;
        }
        #endregion

        #region 角度/距離/オフセットのパース・文字列化

        /// <summary>
        /// 角度のパース
        /// </summary>
        /// <param name="strAngle"></param>
        /// <returns></returns>
        private Angle ParseAngle(string strAngle)
        {
            double dValue;
            if (!TryParse(strAngle, out dValue))
            {
                // Unparsable text yields Angle.DataEmpty instead of throwing, so one bad field
                // does not abort handling of the packet.
                return Angle.DataEmpty;
            }

            return (Angle)dValue;
        }

        /// <summary>
        /// 距離のパース
        /// </summary>
        /// <param name="strDist"></param>
        /// <returns></returns>
        private Distance ParseDistance(string strDist)
        {
            double dValue;
            if (!TryParse(strDist, out dValue))
            {
                // Same rule for distances: a bad field becomes Distance.DataEmpty.
                return Distance.DataEmpty;
            }

            return (Distance)dValue;
        }

        /// <summary>
        /// 角度 → 文字列
        /// </summary>
        /// <param name="ang"></param>
        /// <returns></returns>
        private string ToAngleString(Angle ang)
        {
            // Formats the raw double with the general "g" format and the current culture, e.g. 1.5
            // becomes "1.5" where the decimal separator is a period.
            return ((double)ang).ToString("g");
        }

        /// <summary>
        /// 距離 → 文字列
        /// </summary>
        /// <param name="dist"></param>
        /// <returns></returns>
        private string ToDistanceString(Distance dist)
        {
            // Same formatting for distances; CommSetPrismConst uses it for the rounded prism
            // constant.
            return ((double)dist).ToString("g");
        }

        #endregion

        #region コマンド毎の送受信処理

        /// <summary>
        /// プリズム定数の取得
        /// </summary>
        /// <returns></returns>
        private Distance CommGetPrismConst()
        {
            string[] receivedParams;
            double dVal;
            // Mode true makes a communication failure throw inside SendRecvCommand. A non-OK GRC
            // or an unparsable field 1 also ends in the throw below, so a value is returned only
            // for an OK reply with a numeric field 1.
            if (SendRecvCommand(ID_TMC_GetPrismCorr, null,
                out receivedParams, null, true) && GetGRCResult(receivedParams) == GRC_OK && TryParse(receivedParams[1], out dVal))
            {
                //小数点以下４桁を切り捨て
                return Distance.Round((Distance)dVal, DistanceUnit.Meter, 0.0001);
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 登録したプリズムかどうかの確認を行う
        /// </summary>
        /// <returns>true:出来た、false:出来ない</returns>
        private bool CommIsUserPrism()
        {
            string[] receivedParams;
            // Only BAP_PRISM_USER1 to BAP_PRISM_USER3 (enum values 4 to 6) and BAP_PRISM_USER (9)
            // count as user prisms; built-in types such as BAP_PRISM_ROUND (0) give false.
            if (SendRecvCommand(ID_BAP_GetPrismType, null, out receivedParams,null, true)
                )
            {
                if (GetGRCResult(receivedParams) == GRC_OK)
                {
                    int value;
                    if (TryParse(receivedParams[1], out value))
                    {
                        return value == (int)BAP_PRISMTYPE.BAP_PRISM_USER1
                            || value == (int)BAP_PRISMTYPE.BAP_PRISM_USER2
                            || value == (int)BAP_PRISMTYPE.BAP_PRISM_USER3
                            || value == (int)BAP_PRISMTYPE.BAP_PRISM_USER
                            ;
                    }
                }
                else
                {
                    // A non-OK GRC is answered with false, but an OK reply whose field 1 does not
                    // parse drops through to the exception below.
                    return false;
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// プリズム定数の設定
        /// Distanceがm単位で値を持つので、LSR側の表記Correctionは、メートルである。
        /// </summary>
        /// <param name="psmConst"></param>
        /// <returns></returns>
        private bool CommSetPrismConst(Distance psmConst)
        {
            //小数点以下４桁を切り捨て
            psmConst = Distance.Round(psmConst, DistanceUnit.Meter, 0.0001);

            // The rounded value is sent as plain text in metres, e.g. 0.03 as "0.03". Success
            // needs GRC_OK, and a communication failure throws because mode is true.
            string strParams = ToDistanceString(psmConst);

            string[] receivedParams;
            return SendRecvCommand(ID_TMC_SetPrismCorr, strParams, out receivedParams,
                    null, true)
                && GetGRCResult(receivedParams) == GRC_OK;
        }

        /// <summary>
        /// 測距モードの設定
        /// </summary>
        /// <param name="measPrg"></param>
        /// <returns></returns>
        private bool CommSetMeasPrg(EDM_MODE measPrg)
        {
            // The EDM_MODE value is sent as its integer, e.g. EDM_SINGLE_FAST becomes "3" and
            // EDM_SINGLE_SRANGE "5".
            string strParams = ((int)measPrg).ToString();

            string[] receivedParams;
            return SendRecvCommand(ID_TMC_SetEdmMode, strParams, out receivedParams,
                    null, true)
                && GetGRCResult(receivedParams) == GRC_OK;
        }

        /// <summary>
        /// 計測プログラムの実行
        /// </summary>
        /// <param name="prg"></param>
        /// <param name="release"></param>
        /// <returns></returns>
        private bool CommDoMeasure(TMC_MEASURE_PRG prg, ManualResetEvent release, bool mode)
        {
            // The program number comes before the comma and the InclineMeasureMode.INCL_PRISM
            // integer after it; TMC_DEF_DIST puts 1 first and TMC_CLEAR puts 3.
            string strParams = string.Format("{0},{1}", (int)prg, (int)InclineMeasureMode.INCL_PRISM);

            string[] receivedParams;
            // Going through SendRecvCommand_TryCatch means mode true cannot raise here: every
            // failure, including the exception mode true produces, comes back as false.
            return SendRecvCommand_TryCatch(ID_TMC_DoMeasure, strParams, out receivedParams,
                    release, mode)
                && GetGRCResult(receivedParams) == GRC_OK;
        }

        /// <summary>
        /// モーター関連の機能オフ
        /// </summary>
        /// <param name="release"></param>
        /// <returns></returns>
        private bool MoterFunctionAllOff(ManualResetEvent release, bool mode)
        {
            // トリンブルDRでは実装されていないので、常にTrueを返す
            return true;
        }

        /// <summary>
        /// モーター関連の機能オフ
        /// </summary>
        /// <param name="getCommandID"></param>
        /// <param name="setCommandID"></param>
        /// <param name="release"></param>
        /// <returns></returns>
        private bool DoMoterOff(int getCommandID, int setCommandID,
            ManualResetEvent release, bool mode)
        {
            bool result = false;

            string[] receivedParams;
            if (SendRecvCommand(getCommandID, null, out receivedParams,
                release, mode))
            {
                // コマンド機能が非対応の場合Trueを返す
                // （機能が無いと判断）
                int ret = GetGRCResult(receivedParams);
                // GRC_NOT_IMPL (5) means the instrument lacks the function, which counts as
                // already off.
                if (ret == GRC_NOT_IMPL)
                {
                    result = true;
                }
                // リターンコードが"0"で、設定値が"Off"を返した場合 Trueを返す。
                else if (ret == GRC_OK)
                {
                    // A field 1 of "0" means off. Any other value leads to a set command with "0",
                    // whose GRC_OK decides the result; other GRC codes from the query give false.
                    if (receivedParams[1].Trim() == "0")
                    {
                        result = true;
                    }
                    // 値がOFFでない場合は、OFFを設定
                    else if (SendRecvCommand(setCommandID, "0",
                        out receivedParams, release, mode))
                    {
                        result = GetGRCResult(receivedParams) == GRC_OK;
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// モーター関連の機能オン
        /// </summary>
        /// <param name="release"></param>
        /// <returns></returns>
        private bool MoterFunctionAllOn(ManualResetEvent release, bool mode)
        {

            // ユーザロック設定
            if (!DoMoterOn(ID_AUS_GetUserLockState, ID_AUS_SetUserLockState,
                release, mode))
            {
                // UserLock is handled before ATR, and a failure on UserLock returns without
                // touching ATR.
                return false;
            }

            // ユーザマニュアル設定
            if (!DoMoterOn(ID_AUS_GetUserAtrState, ID_AUS_SetUserAtrState,
                release, mode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// モーター関連の機能オン
        /// </summary>
        /// <param name="getCommandID"></param>
        /// <param name="setCommandID"></param>
        /// <param name="release"></param>
        /// <returns></returns>
        private bool DoMoterOn(int getCommandID, int setCommandID,
            ManualResetEvent release, bool mode)
        {
            bool result = false;

            string[] receivedParams;
            if (SendRecvCommand(getCommandID, null, out receivedParams,
                release, mode))
            {
                // コマンド機能が非対応の場合Trueを返す
                // （機能が無いと判断）
                int ret = GetGRCResult(receivedParams);
                // As in DoMoterOff, GRC_NOT_IMPL counts as success, because an absent function
                // needs no switching.
                if (ret == GRC_NOT_IMPL)
                {
                    result = true;
                }
                else if (ret == GRC_OK)
                {
                    // 値がONでない場合は、ONを設定
                    if (receivedParams[1].Trim() != "1")
                    {
                        // A value other than "1" is switched on by a set command carrying "1"; a
                        // failed exchange or a non-OK GRC leaves the result false.
                        if (SendRecvCommand(setCommandID, "1",
                            out receivedParams, release, mode))
                        {
                            result = GetGRCResult(receivedParams) == GRC_OK;
                        }
                    }
                    // 値がON場合Trueを返す
                    else
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// コマンドを送受信する
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="param"></param>
        /// <param name="receivedParams"></param>
        /// <param name="release"></param>
        /// <param name="mode">true:エラー時の例外発生を有効</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool SendRecvCommand_TryCatch(int commandID, string param, out string[] receivedParams,
            ManualResetEvent release, bool mode)
        {
            bool result = false;
            receivedParams = null;

            try
            {
                // Whatever the inner call throws, including the InvalidOperationException
                // requested by mode true, is swallowed and reported as false.
                result = SendRecvCommand(commandID, param, out receivedParams, release, mode);                    
            }
            catch
            {
                // 例外は発生させず、送受信失敗を返す
            }

            return result;
        }

        /// <summary>
        /// コマンドを送受信する
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="param"></param>
        /// <param name="receivedParams"></param>
        /// <param name="release"></param>
        /// <param name="mode">true:エラー時の例外発生を有効</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool SendRecvCommand(int commandID, string param, out string[] receivedParams,
            ManualResetEvent release, bool mode)
        {
            bool result = false;
            receivedParams = null;

            result = SendRecvCommand(commandID, param, out receivedParams, release);
            // The three retries happen first in the four-argument overload; only after all of them
            // fail does mode true turn the false into InvalidOperationException.
            ThrowInvalidOperationExxception(result, mode);
            
            return result;
        }
        
        /// <summary>
        /// コマンドを送受信する（リトライ付き）
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="param"></param>
        /// <param name="receivedParams"></param>
        /// <param name="release"></param>
        /// <returns>true:成功, false:失敗</returns>
        private bool SendRecvCommand(int commandID, string param, out string[] receivedParams,
            ManualResetEvent release)
        {
            bool result = false;
            // Send and receive run under one lock hold, so no other thread can send between a
            // command and its reply, and the lock is released between attempts. With the release
            // event set, both calls return false at once, so the three attempts end without
            // waiting.
            receivedParams = null;

            // とりあえずリトライ回数３でハードコード
            for (int retry = 0; retry < 3; retry++)
            {
                // CMB-5で起動するスレッドと、単独でスレッドを持つインスタンスが
                // 逐次的にアクセスされることがあるので、ロックを行う
                lock (sendReceiveLockField)
                {
                    // コマンド送信と応答受信の成功を確認
                    if (SendCommand(commandID, param, release) &&
                        ReceiveResponse(out receivedParams, release))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// エラー時の例外発生を評価
        /// </summary>
        /// <param name="success">成否</param>
        /// <param name="mode">true:エラー時の例外発生を有効</param>
        private void ThrowInvalidOperationExxception(bool success, bool mode)
        {
            if (!success)
            {
                // Success never throws; a failure throws only when mode is true, so mode-false
                // callers must check the returned false.
                if (mode)
                {
                    throw new InvalidOperationException();
                }
            }
        }
        /// <summary>
        /// 計測モードをモータモードに設定して自動視準を実施し、計測モードをダイレクトモードに戻す
        /// </summary>
        /// <param name="strParams">パラメータ文字列</param>
        /// <param name="receivedParams">LSRからの応答メッセージ</param>
        /// <param name="release">通信タイムアウト待ち時間 or 終了要求受付時のキャンセルのトリガー</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool SendRecvMoterCommand(string strParams, out string[] receivedParams,
            ManualResetEvent release, bool mode)
        {
            // モーター関連の機能すべてオン
            if (!MoterFunctionAllOn(release, mode))
            {
                // If either motor function cannot be switched on, the positioning command is not
                // sent and receivedParams is null.
                receivedParams = null;
                return false;
            }

            // モーター指示を行うと、トリンブルＬＳＲが回転動作を開始した後に応答メッセージを返すため、
            // レスポンスが返ってくるまではかなり時間がかかってしまうので、レスポンスメッセージのタイムアウト時間をのばす
            int oldTimeout = TimeoutForReceiveData;
            // The longer wait is set on the shared field just before the positioning exchange and
            // put back right after it, so only replies read in between use 10000 ms.
            TimeoutForReceiveData = 10000;

            // 自動視準動作開始
            bool sendrecvret = SendRecvCommand(ID_AUT_MakePositioning, strParams, out receivedParams,
                    release, mode);

            // 送受信のタイムアウトを戻す
            TimeoutForReceiveData = oldTimeout;

            // モーター関連の機能すべてオフ
            MoterFunctionAllOff(release, mode);

            // The result reflects only the positioning exchange; the following MoterFunctionAllOff
            // call sends nothing and its return value is not checked.
            return sendrecvret;
        }
        #endregion
    }
}
