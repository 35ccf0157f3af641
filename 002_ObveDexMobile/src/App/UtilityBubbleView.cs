/*
 * Builds the bubble and tilt settings screen as a list of rows: a correction toggle, a video
 * toggle, a bubble toggle and two angle rows that show the current tilt as text. The constructor
 * records the instrument's current angles so BackToStartAngle can turn back to them later, then
 * builds the rows and reads the connection style that OnInitialzeView uses to decide whether the
 * video row is shown. Toggle changes are forwarded through the CorrectionChanged,
 * VideoStatusChanged and BubbleStatusChanged events. Tilt updates from the BubbleTools created in
 * SetupBubbleTools refresh the two angle rows. DoWork checks the tilt against the chosen
 * correction mode, stores that mode, and on the TRRISERIES_ETC instrument asks whether to
 * calibrate; many other branches also depend on that instrument ID.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using static ObveDex.Mobile.App.UtilityCommPrmScanView.View_RadioType;
using CorrectionTiltValue = ObveDex.Mobile.Communications.TSControl.CorrectionTiltValue;

// ReSharper disable once CheckNamespace

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 設定項目 機械系
    /// </summary>
    public class UtilityBubbleView : BaseView
    {

        #region プロパティ

        /// <summary>
        /// 計測器接続設定
        /// </summary>
        public ConnectInstrumnetStylePrmIO InstrumentPrm { get; private set; } = new ConnectInstrumnetStylePrmIO();

        /// <summary>
        /// 起動時ターゲットの水平角
        /// </summary>
        private Angle _targetHA = Angle.DataEmpty;
        /// <summary>
        /// 起動時ターゲットの鉛直角
        /// </summary>
        private Angle _targetVA = Angle.DataEmpty;

        /// <summary>
        /// Set by IsNeetTargetChange when opening the screen requires a target change, and cleared
        /// when the screen is closed. The close call therefore reports true only if the open call
        /// did.
        /// </summary>
        private bool _changeTargetFlag;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UtilityBubbleView(DataCenter dataCenter,TSControl tsControl)
        {
            DataCenter = dataCenter;
            TSControl = tsControl;
            // Without a controller both start angles stay DataEmpty.
            if (tsControl != null)
            {
                tsControl.GetCurrentAngle(out var ha, out var va);
                _targetHA = ha;
                _targetVA = va;
            }
            Initialize();
            // The stored connection style is read only here. OnInitialzeView uses this value and
            // does not read it again.
            InstrumentPrm.Read();
        }

        private DataCenter DataCenter { get; set; }
        private TSControl TSControl { get; set; }

        private void Initialize()
        {
            //ビューのリストの作成
            ViewList = new List<BaseViewObject>();
            //ビューのタイトル名
            ViewTitle = Properties.Resources.Common_Bubble;
            //通常のレイアウトで表示する事を示す
            LayoutType = LayoutType.Setting;

            ViewCorrection = new ViewBool();
            // On the TRRISERIES_ETC instrument this toggle is labelled as calibration, otherwise
            // as tilt correction. In both cases its changes raise the same CorrectionChanged
            // event.
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                ViewCorrection.TextMain = Properties.Resources.UtilityHardwareBubble_Calibration;
            }
            else
            {
                ViewCorrection.TextMain = Properties.Resources.UtilityHardwareBubble_TiltCorrection;
            }
            // This handler raises CorrectionChanged, not the video event.
            ViewCorrection.SelectedChanged += Video_SelectedChanged;
            ViewList.Add(ViewCorrection);

            ViewVideo = new ViewBool();
            ViewVideo.TextMain = Properties.Resources.UtilityHardwareBubble_TitleVideo;
            ViewVideo.SelectedChanged += Video_SelectedChange;
            // Video starts off and bubble display starts on. OnInitialzeView later changes only
            // the video row's visibility, not these values.
            ViewVideo.Item = false;
            ViewList.Add(ViewVideo);

            ViewBubble = new ViewBool();
            ViewBubble.TextMain = Properties.Resources.UtilityHardwareBubble_Bubble;
            ViewBubble.SelectedChanged += Bubble_SelectedChange;
            ViewBubble.Item = true;
            ViewList.Add(ViewBubble);

            // TextTemp2 starts empty and is filled by Tilt_Changed with tilt text formatted by
            // BubbleTools.
            ViewTiltDataY = new BaseViewObject
            {
                ViewControlType = ViewControlType.Angle,
                TextTemp1 = Properties.Resources.CommonAngle_Vertical,
                TextTemp2 = string.Empty,
            };
            ViewList.Add(ViewTiltDataY);

            ViewTiltDataX = new BaseViewObject {
                ViewControlType = ViewControlType.Angle,
                TextTemp1 = Properties.Resources.CommonAngle_Horizontal,
                TextTemp2 = string.Empty,
            };
            ViewList.Add(ViewTiltDataX);

        }
        
        /// <summary>
        /// 傾斜補正変化通知
        /// </summary>
        private void Video_SelectedChanged(object sender, EventArgs e)
        {
            CorrectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// ビデオ表示変化通知
        /// </summary>
        private void Video_SelectedChange(object sender, EventArgs e)
        {
            VideoStatusChanged?.Invoke(sender, e);
        }
        
        /// <summary>
        /// 気泡変化通知。
        /// </summary>
        private void Bubble_SelectedChange(object sender, EventArgs e)
        {
            BubbleStatusChanged?.Invoke(sender,e);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 傾斜補正設定
        /// </summary>
        public ViewBool ViewCorrection { get; private set; }

        /// <summary>
        /// ビデオ表示設定
        /// </summary>
        public ViewBool ViewVideo { get; private set; }

        /// <summary>
        /// 気泡表示設定
        /// </summary>
        public ViewBool ViewBubble { get; private set; }

        /// <summary>
        /// 傾斜角度表示設定 Y
        /// </summary>
        public BaseViewObject ViewTiltDataY { get; private set; }

        /// <summary>
        /// 傾斜角度表示設定 X
        /// </summary>
        public BaseViewObject ViewTiltDataX { get; private set; }
        
        /// <summary>
        /// 前回動作から復帰した場合。TRUE
        /// </summary>
        public bool IsReturn { get; set; }

        /// <summary>
        /// 気泡ツール。
        /// </summary>
        public BubbleTools BubbleTools { get; private set; }
        
        /// <summary>
        /// スキャナ接続で無線接続の場合。True
        /// </summary>
        public bool IsConnectionTypeRadio
        {
            // Reads the registry on every access. The result is true only when the stored style is
            // Scan and the radio settings for the DalroRio protocol have RadioType Radio.
            get
            {
                var instrument = new ConnectInstrumnetStylePrmIO();
                instrument.Read();

                if (instrument.ConnectInstrumnetStyle == ConnectInstrumnetStyle.Scan)
                {
                    var radioprm = new UtilityCommPrmScanView.RadioConnectPrmIO(TSControl.TSProtocolType.DalroRio);
                    radioprm.Read();
                    return radioprm.RadioType == RadioType.Radio;
                }
                return false;
            }
        }
        
        /// <summary>
        /// ビデオのバック色透過度を取得する
        /// </summary>
        /// <returns>0～1を返す</returns>
        public double GetVideoquality()
        {
            // Gives 0.4 for a non-radio link and 0.1 for a radio link on TRXSERIES_ETC and
            // TRRISERIES_ETC. Each of these reads the radio settings of its own protocol.
            // TRSSERIES_ETC and any other ID give 0.1.
            switch (TSControl.RemoteTotalStationID)
            {
                case TSControl.TotalStationID.TRXSERIES_ETC:
                    {
                        var radioprm = new UtilityCommPrmScanView.RadioConnectPrmIO(TSControl.TSProtocolType.BrimetoSSeries);
                        radioprm.Read();

                        return radioprm.RadioType != RadioType.Radio ? 0.4 : 0.1;
                    }
                case TSControl.TotalStationID.TRRISERIES_ETC:
                    {
                        var radioprm = new UtilityCommPrmScanView.RadioConnectPrmIO(TSControl.TSProtocolType.BrimetoRiSeries);
                        radioprm.Read();

                        return radioprm.RadioType != RadioType.Radio ? 0.4 : 0.1;
                    }
                case TSControl.TotalStationID.TRSSERIES_ETC:
                default:
                    return 0.1;
            }
        }
        
        /// <summary>
        /// ストリーミングを制御します。
        /// </summary>
        /// <param name="mode">OFF:False/ON:True</param>
        public async Task SetStreamingTiltValues(bool mode)
        {
            // Only the TRRISERIES_ETC instrument is told to stream tilt values. For other
            // instruments the task completes at once without any call or delay.
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                ConstApiTS.SetStreamingTiltValues(TSControl.SensorData.Sensor, mode);
                // DLL側にストリーミングOFFを依頼して終わっても返って来た時にチルト値が取れない時があり遅延させる
                // 遅延させすぎると次コマンドの計測器確認コマンドで失敗する場合がある
                await Task.Delay(500);
            }
        }
        
        /// <summary>
        /// キャリブレーションを行うのか示す。True:キャリブレーションを行う
        /// </summary>
        public bool IsCalibration { get; private set; }

        /// <summary>
        /// Ri(トリンブル)の計測器なのか示す。TRUE:Riである
        /// </summary>
        public static bool IsBrimetoRi => TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC;
        #endregion

        #region メソッド

        /// <summary>
        /// ビューが選択されたときの処理
        /// ビュー初期化時に呼び出される
        /// </summary>
        public override void OnInitialzeView()
        {
            // The correction toggle is on only when the stored tilt correction is Two; any other
            // stored value shows it as off.
            var prm = new CorrectionPrmIO();
            prm.Read();
            ViewCorrection.Item = prm.CorrectionTilt == CorrectionPrmIO.TypeTiltCorrection.Two;
            bool isScanMode = false;
            // The video row is hidden on the TRRISERIES_ETC instrument. Otherwise it is shown only
            // when the style read in the constructor is Scan.
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                isScanMode = false;
            }
            else
            {
                isScanMode = InstrumentPrm.ConnectInstrumnetStyle == ConnectInstrumnetStyle.Scan;
            }
            ViewVideo.Visible = isScanMode;
        }

        /// <summary>
        /// 変更内容の分析、コマンドの発行処理
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DoWork()
        {
            // CheckTilt both validates and stores the mode. On failure nothing is stored, an error
            // is shown, false is returned, and IsCalibration keeps its previous value.
            if (!CheckTilt(ViewCorrection.Item))
            {
                MesBox.ShowError(Properties.Resources.UtilityHardwareSettingsMessage_BubbleOverRange);
                return false;
            }

            // The recovery warning appears only once, because IsReturn is cleared after it is
            // shown.
            if (IsReturn)
            {
                await MesBox.ShowWarningAsync(Properties.Resources.UtilityHardwareSettingsMessage_RecoverJob);
                IsReturn = false;
            }

            // Every successful path sets IsCalibration. The user is asked only on the
            // TRRISERIES_ETC instrument with correction on, and the answer becomes the flag.
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                if (ViewCorrection.Item)
                {
                    var result = await MesBox.ShowQuestionAsync(Properties.Resources.CompensatorCalibrationAskMessage_StartCalibration);
                    IsCalibration = result;
                }
                else
                {
                    IsCalibration = false;
                }

                return true;
            }
            else
            {
                IsCalibration = false;
                return true;
            }
        }

        /// <summary>
        /// 傾斜を確認する
        /// </summary>
        /// <returns>
        /// True：正常
        /// False：異常 傾斜の指定内容に対応していない
        /// </returns>
        private bool CheckTilt(bool correction)
        {
            // The range check also sets the correction mode on the instrument. The stored setting
            // is written only after that check passes.
            if (!CheckTiltRange(correction))
            {
                return false;
            }

            // 傾斜補正設定をパラメーター保存
            var prm = new CorrectionPrmIO();
            prm.Read();
            // Only CorrectionTilt is changed between Read and Write: Two when correction is on,
            // Off otherwise.
            prm.CorrectionTilt = correction ? CorrectionPrmIO.TypeTiltCorrection.Two : CorrectionPrmIO.TypeTiltCorrection.Off;
            prm.Write();

            return true;
        }

        /// <summary>
        /// 現在の傾斜が依存内容に対等出来るか確認する
        /// </summary>
        /// <returns>
        /// True：正常
        /// False：異常 傾斜の指定内容に対応していない
        /// </returns>
        private bool CheckTiltRange(bool correction)
        {
            // 2019-02-27 傾斜補正 機械系設定で指定した内容に対応可能のかを確認する
            if (TSControl != null)
            {
                if (TSControl != null)
                {
                    TSControl.LaserPlummet = TSControl.LaserPlummetSwitch.OFF;
                }
                // With correction on, the instrument is set to TCR_DUAL and the measured tilt must
                // pass BubbleTools.IsOK against MaxTilt. With correction off, any tilt is
                // accepted.
                if (correction)
                {
                    TSControl.CorrectionTilt = CorrectionTiltValue.TCR_DUAL;
                    return BubbleTools.IsOK(TSControl.MeasureTiltData, BubbleTools.MaxTilt);
                }
                else
                {
                    TSControl.CorrectionTilt = CorrectionTiltValue.OFF;
                    return true;
                }
            }
            // Without a controller the check fails, which makes DoWork show the over-range error.
            return false;
        }

        /// <summary>
        /// ジョブ途中から復帰した場合の処理
        /// </summary>
        public void OnJobReturn()
        {
            // A stored horizontal offset is applied only when it is not DataEmpty. If applying it
            // fails, an error is shown and the method returns before IsReturn is updated.
            var prm = new JobReturnPrmIO();
            prm.Read();

            // GH13以前は_HAOffsetにnullが入ら無かったので、旧データの対応
            if (prm.HAOffset != Angle.DataEmpty)
            {
                // BS角度設定
                if (!TSControl.SetHAngleOffset(prm.HAOffset))
                {
                    MesBox.ShowError(Properties.Resources.StationMessage_FailedBSAngle);
                    return;
                }
            }
            // IsReturn takes the current station's SetupDone value, so the next DoWork shows the
            // recovery warning when setup was done.
            if (DataCenter.CurrentStation != null)
            {
                IsReturn = DataCenter.CurrentStation.SetupDone;
            }
        }

        /// <summary>
        /// 気泡ビューに使用する
        /// </summary>
        public BubbleTools SetupBubbleTools(double width, double xyHeight, double xHeight)
        {
            // The two border values depend on the instrument: 14700 for both on TRRISERIES_ETC,
            // and 324 and 1140 otherwise. CalcBubblePoint selects the same pair.
            int border = TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC ? 14700 : 324;
            int border2 = TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC ? 14700 : 1140;
            // Each call creates a new BubbleTools and subscribes Tilt_Changed to it. This replaces
            // the instance that Tilt_Changed and CalcBubblePoint use.
            BubbleTools = new BubbleTools();
            // Both centre x values are half the width; for example, a width of 600 gives 300. The
            // heights are truncated to int.
            BubbleTools.SetupBubbleTools(border2, (int)(width / 2), (int)xyHeight, 180, (int)(width / 2), (int)xHeight, border);
            BubbleTools.TiltChanged += Tilt_Changed;
            return BubbleTools;
        }

        /// <summary>
        /// 起動前の水平ターゲット位置に再度回転する
        /// </summary>
        public async Task BackToStartAngle()
        {
            // Only the TRRISERIES_ETC instrument is turned back; other instruments stay where they
            // are.
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                var tsControl = TSControl;
                if (tsControl != null)
                {
                    //本体を旋回させる
                    tsControl.TurnTo(_targetHA,_targetVA,true);

                    tsControl.GetCurrentAngle(out var hz, out var v);
                    // The vertical error is the absolute difference between the start and current
                    // vertical angles, then normalized. If it exceeds pi/180, the turn is repeated
                    // once after 500 ms. For example, a start of 1.60 and a current 1.57 give
                    // 0.03, which is above 0.01745, so a second turn is made.
                    var target_v = (Angle)Math.Abs((double)(_targetVA - v));
                    target_v=  target_v.Normalization();
                    //鉛直角の誤差が1度より大きい場合、もう一度旋回させて鉛直角に再度合わせてもらう
                    if ((double)target_v > Math.PI / 180)
                    {
                        await Task.Delay(500);
                        tsControl.TurnTo(_targetHA,_targetVA,true);
                    }
                }
            }
        }

        /// <summary>
        /// ターゲットを再度検索して向く必要のある計測器か(Riの場合、初期化してターゲットを検索する必要がある)
        /// </summary>
        /// <returns></returns>
        public bool IsNeetTargetChange(bool mode)
        {
            // On open (mode true) for TRRISERIES_ETC, a change is needed unless
            // IsCurrentTargetDirectReflex accepts the current target, and the flag records the
            // need. On close (mode false) the method returns true once for each earlier true on
            // open, then clears the flag. Other instruments never need a change.
            if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
            {
                if (mode)
                {
                    //ターゲットを一度取り終えたと仮定して、ダイレクトリフレクターの場合は変更する必要はない
                    if (IsCurrentTargetDirectReflex())
                    {
                        return false;
                    }
                    _changeTargetFlag = true;
                    return true;
                }
                else//設定画面を終了する場合
                {
                    if (_changeTargetFlag)
                    {
                        _changeTargetFlag = false;
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 現在のターゲットがダイレクトリフレクターか
        /// </summary>
        private bool IsCurrentTargetDirectReflex()
        {
            // A null target, or any type other than the three listed, gives false, so the caller
            // asks for a target change.
            ITarget target = TSControl.GetTarget();
            if (target != null)
            {
                switch (target.TargetType)
                {
                    case TargetType.DirectReflex:
                    case TargetType.ReflectorLess:
                    case TargetType.SensorOrCamera:
                        return true;
                }
            }
            return false;
        }

        
        #endregion
        
        #region イベント通知
        /// <summary>
        /// 傾斜補正が変更された時に呼び出されます
        /// </summary>
        public event EventHandler CorrectionChanged;
        /// <summary>
        /// ビデオのステータスが変更された時に呼び出されます
        /// </summary>
        public event EventHandler VideoStatusChanged;
        /// <summary>
        /// 気泡のステータスが変更された時に呼び出されます
        /// </summary>
        public event EventHandler BubbleStatusChanged;

        /// <summary>
        /// チルト値変更
        /// </summary>
        private void Tilt_Changed(object sender, EventArgs e)
        {
            // Copies the correction toggle into BubbleTools before the text is formatted, so the
            // shown tilt follows the toggle's state at each update.
            BubbleTools.IsCorrection = ViewCorrection.Item;
            ViewTiltDataY.TextTemp2 = BubbleTools.TiltStringY();
            ViewTiltDataX.TextTemp2 = BubbleTools.TiltStringX();
        }
        
        /// <summary>
        /// 傾斜補正を外した画面から再度戻ってきた時の表示位置を設定
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="xyHeight"></param>
        /// <param name="xHeight"></param>
        public void CalcBubblePoint(double width, double height, double xyHeight, double xHeight)
        {
            // 計測器の傾斜値範囲
            int border1 = TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC ? 14700 : 324;
            int border2 = TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC ? 14700 : 1140;
            
            // 傾斜補正校正をオン、オフした表示
            int bubbleWidth = 0;
            // CalcOffset fills bubbleWidth, starting from 0. That width, not the width passed in,
            // sets both centre x values. The controller's last tilt is then copied into
            // BubbleTools before the sub-bubble points are computed from the same width.
            BubbleTools.CalcOffset(width, height, xHeight,ref bubbleWidth);
            BubbleTools.SetupBubbleTools(border2, bubbleWidth/ 2, (int)xyHeight,
                180, bubbleWidth/ 2, (int)xHeight, border1);

            // 傾斜計算
            var tiltData = new TSControl.TMeasureTiltData
            {
                Y = TSControl.MeasureTiltData.Y,
                X = TSControl.MeasureTiltData.X
            };
            BubbleTools.TiltData = tiltData;
            BubbleTools.CalcSubBubblePoints(bubbleWidth);
        }
        #endregion
    }
}
