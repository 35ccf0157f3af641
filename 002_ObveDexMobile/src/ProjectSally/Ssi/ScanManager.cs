/*
 * Runs a sensor scan through the ISsiScanner interface. Each entry point first checks that the
 * sensor is connected and reads the resolution limits. It then builds a scan frame from the
 * caller's direction angles and sets an equal angular interval from the density, and then either
 * asks for an estimate or starts the scan. All state is static, so every caller shares one scanner
 * reference, one set of event subscriptions and one progress bitmask. StartScan attaches the
 * state, data and progress handlers before starting and detaches them in its completion callback,
 * while CancelScan and Dispose stop the scan and drop the scanner. Polygon vertices are
 * normalized, and edges that wrap past horizontal zero are reshaped before the frame is built.
 */
using Logicross;
using Logicross.Calc;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Utilities.Frame;
using Brimeto.Ssi.Interfaces.Utilities.Types;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProjectSally.Ssi
{
    /// <summary>
    /// センサデータのスキャン管理クラス.
    /// </summary>
    public partial class ScanManager : SensorManagerCommon
    {
        /// <summary>スキャン制御用インターフェース</summary>
        private static ISsiScanner _ssiScanner = null;
        /// <summary>マネージャー廃棄済みフラグ</summary>
        private static bool _isDisposed = false;
        /// <summary>以前のスキャン進捗状況 (%)</summary>
        private static double _prevPercentageDone;
        /// <summary>初期化済みフラグ</summary>
        private static bool _isInitialized;
        /// <summary>スキャン進捗状況出力フラグ</summary>
        private static int _progressOutput;

        /// <summary>スキャン状態(ScanState)</summary>
        public static ScanState ScanState { get; private set; }
        /// <summary>スキャン解像度上限(水平角)</summary>
        public static double MaxDensity { get; private set; }
        /// <summary>スキャン解像度下限(水平角)</summary>
        public static double MinDensity { get; private set; }
        /// <summary>廃棄処理中フラグ</summary>
        public static bool IsDisposing { get; private set; }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <returns>初期化成功/失敗</returns>
        private static bool Initialize()
        {
            // Initialize runs on every StartScan, Estimate and public CreateFrame call, not once;
            // with no sensor data, no sensor or any state other than Connected it returns false
            // and leaves _isInitialized untouched.
            if (!CheckInstance(SensorData))
            {
                return false;
            }

            // Each successful pass reassigns _ssiScanner from the sensor and reads limits from the
            // first resolution type the parameter object lists.
            try
            {
                // Get IScanner
                _ssiScanner = Sensor.GetInterface<ISsiScanner>();

                // パラメータ取得
                IScanParameter param = _ssiScanner.CreateScanParameter();

                // 解像度の取得
                var resolution = param.CreateScanResolution(param.ListAllScanResolutionTypes().First()) as IResolutionAngular;

                // 解像度の最大・最小値を取得
                MaxDensity = (double)resolution.ResolutionMax.HorizontalAngle;
                // The two limits hold only the horizontal angle of that resolution type's maximum
                // and minimum; nothing in this class clamps a density to them.
                MinDensity = (double)resolution.ResolutionMin.HorizontalAngle;

                // 初期化フラグ設定
                _isDisposed = false;
                // Clearing _isDisposed lets a manager that went through a disposal cancel be used
                // again once the sensor is connected.
                _isInitialized = true;
            }
            catch (Exception e)
            {
                // After an exception the return value is whatever _isInitialized held before this
                // attempt, so an earlier success still reports true.
                MesBox.ShowUnexpected(e);
            }

            return _isInitialized;
        }

        /// <summary>
        /// センサデータ
        /// </summary>
        private static SensorDataTS SensorData
        {
            get
            {
                // Each read calls SensorDataTS.GetInstance again; nothing is cached in this class.
                return SensorDataTS.GetInstance();
            }
        }

        /// <summary>
        /// インスタンスチェック
        /// </summary>
        /// <param name="sensorData">センサデータ</param>
        /// <returns>接続中:true / 未接続:false</returns>
        private static bool CheckInstance(SensorDataTS sensorData)
        {
            // The null checks run first so ConnectionState is only read on a non-null sensor;
            // every state other than Connected counts as not connected.
            return sensorData != null && sensorData.Sensor != null && sensorData.Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Connected;
        }

        /// <summary>
        /// スキャン開始.
        /// </summary>
        /// <param name="frame">フレームのタイプ</param>
        /// <param name="angles">頂点の方向角</param>
        /// <param name="density">点群の密度</param>
        /// <param name="callback">コールバック関数</param>
        /// <returns>実行/未実行</returns>
        public static bool StartScan(FrameType frame, IEnumerable<Avd> angles, double density, Action<bool> callback)
        {
            // Returns false without attaching handlers or starting anything when the sensor is not
            // connected.
            if (!Initialize())
            {
                return false;
            }

            try
            {
                // SSIScanner取得
                if (_ssiScanner == null)
                {
                    // Initialize normally has set _ssiScanner already; this fetch only runs when
                    // it is still null.
                    _ssiScanner = Sensor.GetInterface<ISsiScanner>();
                }

                // A new parameter object per scan; frame and resolution are both set on it before
                // it is handed to BeginStartScan.
                IScanParameter param = _ssiScanner.CreateScanParameter();

                // フレーム指定
                param.Frame = CreateFrame(frame, angles, param);

                // ラジアン値から角度値に変換(点群の密度)
                var resolution = param.CreateScanResolution(param.ListAllScanResolutionTypes().First()) as IResolutionAngular;
                // The density goes unchanged into IntervalInRadian for both components, giving the
                // same angular step horizontally and vertically; the as-cast yields null if the
                // first resolution type is not angular, and the exception lands in the catch.
                resolution.IntervalInRadian = new SphericalAngles(density, density);

                // スキャン解像度設定
                param.Resolution = resolution;

                // Resetting the milestone bits and previous percentage gives each scan its own 10%
                // log steps; the callback below also reads _progressOutput == 0 as "no milestone
                // was logged".
                _progressOutput = 0;
                _prevPercentageDone = 0;

                // Handlers go on before BeginStartScan so events raised right after the start
                // reach them; with a null scanner nothing is attached.
                ScanInitialize();

                // スキャン開始
                SensorDataScan.BeginStartScan(param, result =>
                {
                    // When a disposal cancel has completed, the reference is dropped before
                    // ScanClear, so ScanClear then finds no scanner to detach from.
                    if (_isDisposed)
                    {
                        _ssiScanner = null;
                    }

                    // イベントハンドラ解除
                    ScanClear();

                    //想定外の結果
                    if (!result && _progressOutput == 0 && ScanState != ScanState.Cancelled)
                    {
                        // スキャン中止状態
                        OnScanStateChanged(null, new ScanStateChangeEventArgs(ScanState.Cancelled));
                    }

                    // By now handlers are removed; a failed result with no logged milestone and a
                    // state other than Cancelled has already raised a Cancelled notification with
                    // a null sender. A null callback is skipped.
                    callback?.Invoke(result);
                });

                // true only means the asynchronous start was requested; the outcome arrives later
                // through the callback.
                return true;
            }
            catch (Exception e)
            {
                // Range errors from the frame builders, such as a span over 2π or a vertical angle
                // over 2.6, land here and make StartScan return false.
                MesBox.ShowUnexpected(e);
            }

            return false;
        }

        /// <summary>
        /// スキャンイベント ハンドラの初期化
        /// </summary>
        private static void ScanInitialize()
        {
            // Guarded by null only, not by whether handlers are already attached, so each call
            // must be paired with ScanClear; calling it twice would attach each handler twice.
            if (_ssiScanner != null)
            {
                // 状態変更
                _ssiScanner.ScanStateChanged += OnScanStateChanged;
                // データ受信
                _ssiScanner.ScanData += OnScanData;
                // 進捗状況
                _ssiScanner.ScanProgress += OnScanProgress;
            }
        }

        /// <summary>
        /// スキャンイベント ハンドラの削除
        /// </summary>
        private static void ScanClear()
        {
            // Detaches the same three handlers ScanInitialize adds; removing a handler that was
            // never added is a no-op for C# events.
            if (_ssiScanner != null)
            {
                // 状態変更
                _ssiScanner.ScanStateChanged -= OnScanStateChanged;
                // データ受信
                _ssiScanner.ScanData -= OnScanData;
                // 進捗状況
                _ssiScanner.ScanProgress -= OnScanProgress;
            }
        }

        /// <summary>
        /// スキャン中止.
        /// </summary>
        /// <param name="isDispose">シャットダウン処理での廃棄:true</param>
        /// <returns>実行/未実行</returns>
        public static bool CancelScan(bool isDispose = false)
        {
            try
            {
                // IsDisposing marks a pending disposal cancel; Dispose reads it right after this
                // call to decide whether to drop the scanner itself.
                if (isDispose)
                {
                    IsDisposing = true;
                }

                // On success the method returns StopScan's result from inside the try, so the
                // dispose block after the catch does not run; the stop callback does that cleanup
                // instead.
                return SensorDataScan.StopScan(result =>
                {
                    if (_ssiScanner != null)
                    {
                        // イベントハンドラ解除
                        ScanClear();
                    }
                    // Dropped unconditionally, so a later StartScan has to fetch the interface
                    // again through Initialize.
                    _ssiScanner = null;

                    // Skips a second Cancelled notification when the scanner already reported that
                    // state through the event.
                    if (ScanState != ScanState.Cancelled)
                    {
                        // スキャン中止状態
                        OnScanStateChanged(null, new ScanStateChangeEventArgs(ScanState.Cancelled));
                    }

                    // 廃棄処理中
                    if (isDispose)
                    {
                        // Completes the disposal handshake, which the StartScan completion
                        // callback checks through _isDisposed.
                        IsDisposing = false;
                        _isDisposed = true;
                    }
                });
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }

            // 廃棄処理中
            if (isDispose)
            {
                // Reached only when StopScan threw; in the dispose case the cleanup the stop
                // callback would have done is done here directly.
                IsDisposing = false;
                _isDisposed = true;

                // イベントハンドラ解除
                ScanClear();
                _ssiScanner = null;
            }

            // false here means the stop request could not be made, because of an exception.
            return false;
        }

        /// <summary>
        /// 現在の設定からスキャン予想情報を取得する.
        /// </summary>
        /// <param name="frame">フレームのタイプ</param>
        /// <param name="angles">頂点の方向角</param>
        /// <param name="density">点群の密度</param>
        /// <param name="count">ポイント数</param>
        /// <param name="time">スキャン予想時間</param>
        /// <returns>成功:true / 失敗:false</returns>
        public static bool Estimate(FrameType frame, IEnumerable<Avd> angles, double density, out int count, out TimeSpan time)
        {
            // Outputs are zeroed first, so every false return leaves count 0 and a zero duration.
            count = 0;
            time = new TimeSpan(0);
            if (!Initialize())
            {
                return false;
            }

            // チェック
            switch (frame)
            {
                // Count checks per type: Rectangular and Ring need exactly two angles, Polygonal
                // at least three and Dome one or two, and other types pass unchecked. Count runs
                // outside the try, so angles must be non-null for the checked types.
                case FrameType.Rectangular:
                    if (angles.Count() == 0)
                    {
                        return false;
                    }
                    if (angles.Count() != 2)
                    {
                        return false;
                    }
                    break;

                case FrameType.Polygonal:
                    if (angles.Count() == 0)
                    {
                        return false;
                    }
                    if (angles.Count() < 3)
                    {
                        return false;
                    }
                    break;

                // Two angles give a ring and one gives a dome, as CreateDomeFrame decides.
                case FrameType.Dome:
                    if (angles.Count() == 0)
                    {
                        return false;
                    }
                    if (angles.Count() != 1 && angles.Count() != 2)
                    {
                        return false;
                    }
                    break;

                case FrameType.Ring:
                    if (angles.Count() == 0)
                    {
                        return false;
                    }
                    if (angles.Count() != 2)
                    {
                        return false;
                    }
                    break;
            }

            try
            {
                // パラメータ取得
                IScanParameter param = _ssiScanner.CreateScanParameter();

                // フレーム指定
                param.Frame = CreateFrame(frame, angles, param);

                // A null frame, from a type the builder does not handle, skips the estimate and
                // returns false with zeroed outputs.
                if (param.Frame != null)
                {
                    // 解像度の取得
                    var resolution = param.CreateScanResolution(param.ListAllScanResolutionTypes().First()) as IResolutionAngular;

                    // ラジアン値から角度値に変換(点群の密度)
                    resolution.IntervalInRadian = new SphericalAngles(density, density);

                    // スキャン解像度設定
                    param.Resolution = resolution;

                    // スキャン予想の取得
                    IScanEstimate estimate = param.EstimateScan();

                    // The figures come from EstimateScan on the same frame and interval StartScan
                    // would build for these arguments.
                    count = estimate.PointsNumberPredicted;
                    time = estimate.TimeEstimate.PredictedDuration;
                    return true;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }

            return false;
        }

        /// <summary>
        /// フレームを作成する.
        /// </summary>
        /// <param name="frame">フレームのタイプ</param>
        /// <param name="angles">頂点の方向角</param> 
        /// <returns>フレーム</returns>
        public static IFrame CreateFrame(FrameType frame, IEnumerable<Avd> angles)
        {
            // Builds the frame on its own scratch parameter object and hands it back. It returns
            // null when the sensor is disconnected, the scanner is missing, the type is not
            // handled or a builder throws.
            if (!Initialize())
            {
                return null;
            }

            if (_ssiScanner == null)
            {
                return null;
            }

            try
            {
                // スキャンパラメータ取得
                IScanParameter param = _ssiScanner.CreateScanParameter();

                // フレーム作成
                switch (frame)
                {
                    case FrameType.Rectangular:
                        return CreateRectangularFrame(angles, param);
                    case FrameType.Polygonal:
                        return CreatePolygonalFrame(angles, param);
                    case FrameType.Ring:
                        return CreateRingFrame(angles, param);
                    case FrameType.Dome:
                        return CreateDomeFrame(angles, param);
                    case FrameType.FullDome:
                        return CreateFullDomeFrame(param);
                    case FrameType.Planar:
                        return CreatePlanarFrame(angles, param);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }

            return null;
        }

        /// <summary>
        /// 廃棄.
        /// </summary>
        public static void Dispose()
        {
            // Marks the manager uninitialized even when no scanner exists; the next successful
            // Initialize sets it again.
            _isInitialized = false;

            if (_ssiScanner != null)
            {
                // スキャン中止で破棄
                CancelScan(true);

                // If the stop callback has not run yet, IsDisposing is still true and the
                // reference is left for that callback to clear; otherwise it is dropped here.
                if (!IsDisposing)
                {
                    _ssiScanner = null;
                }
            }
        }

        /// <summary>
        /// フレームを作成する.
        /// </summary>
        /// <param name="frame">フレームのタイプ</param>
        /// <param name="angles">頂点の方向角</param> 
        /// <param name="param">スキャンパラメータ</param>
        /// <returns>フレーム</returns>
        private static IFrame CreateFrame(FrameType frame, IEnumerable<Avd> angles, IScanParameter param)
        {
            // フレーム作成
            switch (frame)
            {
                case FrameType.Rectangular:
                    return CreateRectangularFrame(angles, param);
                case FrameType.Polygonal:
                    return CreatePolygonalFrame(angles, param);
                case FrameType.Ring:
                    return CreateRingFrame(angles, param);
                case FrameType.Dome:
                    return CreateDomeFrame(angles, param);
                case FrameType.FullDome:
                    return CreateFullDomeFrame(param);
                case FrameType.Planar:
                    return CreatePlanarFrame(angles, param);
            }

            // FullDome is the only type built without angles; any type not listed gives null,
            // which StartScan stores in param.Frame and Estimate treats as failure.
            return null;
        }

        /// <summary>
        /// 矩形フレームを作成する.
        /// </summary>
        /// <param name="angles">頂点の方向角</param> 
        /// <param name="param">スキャンパラメータ</param>
        /// <returns>フレーム</returns>
        private static IFrame CreateRectangularFrame(IEnumerable<Avd> angles, IScanParameter param)
        {
            // Only the first and last angles become opposite corners; any angles in between are
            // normalized but otherwise ignored.
            if (angles.Count() < 2)
            {
                return null;
            }

            // 矩形フレーム取得
            IFrameRectangular frame = param.CreateScanFrame(FrameType.Rectangular) as IFrameRectangular;

            // 角度の正規化
            var anglesNormalized = new List<HaVaAngles>();
            foreach (var angle in angles)
            {
                HaVaAngles pre = new HaVaAngles(angle.Ha, angle.Va);
                anglesNormalized.Add(NormalizeAngles(pre));
            }

            // 角の設定
            frame.SetOppositeCorners(new HaVaAngles(anglesNormalized.First().HorizontalAngle, anglesNormalized.First().VerticalAngle), new HaVaAngles(anglesNormalized.Last().HorizontalAngle, anglesNormalized.Last().VerticalAngle));

            // 水平角の範囲チェック
            if (frame.HorizontalSpan > 2 * Math.PI)
            {
                // A span over a full turn is rejected; StartScan, Estimate and the public
                // CreateFrame catch this and return failure.
                throw new ArgumentOutOfRangeException("value", "Horizontal span is bigger than 2Pi");
            }

            return frame;
        }

        /// <summary>
        /// 多面形フレームを作成する.
        /// </summary>
        /// <param name="angles">頂点の方向角</param> 
        /// <param name="param">スキャンパラメータ</param>
        /// <returns>フレーム</returns>
        private static IFrame CreatePolygonalFrame(IEnumerable<Avd> angles, IScanParameter param)
        {
            // 多角形フレーム取得
            IFramePolygonal frame = param.CreateScanFrame(FrameType.Polygonal) as IFramePolygonal;

            // 角度の正規化
            var anglesNormalized = new List<HaVaAngles>();

            // No count check here: Estimate requires three vertices, but StartScan and CreateFrame
            // pass any count through.
            foreach (var angle in angles)
            {
                HaVaAngles pre = new HaVaAngles(angle.Ha, angle.Va);
                anglesNormalized.Add(NormalizeAngles(pre));
            }

            // ゼロ跨ぎ対応
            var anglesZentiCycle = CheckZentiCycle(anglesNormalized);

            // 鉛直角の制限
            foreach (var vertex in anglesZentiCycle)
            {
                // The 2.6 rad limit is checked after the crossing points are inserted; inserted
                // points at vertical 0 pass, while an interpolated crossing vertical above 2.6 is
                // rejected.
                if (vertex.VerticalAngle > 2.6)
                {
                    throw new ArgumentOutOfRangeException("vertex", "At least one of the vertices vertical angle is greater than the maximal value.");
                }
            }

            // 角の設定
            frame.VertexList = anglesZentiCycle;

            // 水平角の範囲チェック
            if (frame.HorizontalSpan > 2 * Math.PI)
            {
                throw new ArgumentOutOfRangeException("value", "Horizontal span is bigger than 2Pi");
            }

            return frame;
        }

        /// <summary>
        /// 環状フレームを作成する.
        /// </summary>
        /// <param name="angles">頂点の方向角</param>
        /// <param name="param">スキャンパラメータ</param>
        /// <returns>フレーム</returns>
        private static IFrame CreateRingFrame(IEnumerable<Avd> angles, IScanParameter param)
        {
            // Fewer than two angles yields null; only the first and last angles are read.
            if (angles.Count() < 2)
            {
                return null;
            }

            // 角度の正規化
            HaVaAngles firstAngle = NormalizeAngles(new HaVaAngles(angles.First().Ha, angles.First().Va));
            HaVaAngles lastAngle = NormalizeAngles(new HaVaAngles(angles.Last().Ha, angles.Last().Va));

            // 方向角が同じなら環状フレームでスキャン
            if (firstAngle.HorizontalAngle == lastAngle.HorizontalAngle)
            {
                // 環状フレーム取得
                IFrameRing frame = param.CreateScanFrame(FrameType.Ring) as IFrameRing;

                // 角の設定
                frame.StartVerticalAngle = firstAngle.VerticalAngle;
                // Equal normalized horizontal angles give a ring between the two vertical angles:
                // (1.0, 0.5) and (1.0, 2.0) give a ring from 0.5 to 2.0, while (1.0, 0.5) and
                // (1.2, 2.0) fall through to a rectangle. The test is exact floating-point
                // equality.
                frame.StopVerticalAngle = lastAngle.VerticalAngle;

                return frame;
            }
            else
            {
                // 矩形フレーム取得
                IFrameRectangular frame = param.CreateScanFrame(FrameType.Rectangular) as IFrameRectangular;

                // 角の設定
                frame.SetOppositeCorners(firstAngle, lastAngle);

                // 水平角の範囲チェック
                if (frame.HorizontalSpan > 2 * Math.PI)
                {
                    throw new ArgumentOutOfRangeException("value", "Horizontal span is bigger than 2Pi");
                }
                return frame;
            }
        }

        /// <summary>
        /// 半球フレームを作成する.
        /// </summary>
        /// <param name="angles">頂点の方向角</param> 
        /// <param name="param">スキャンパラメータ</param>
        /// <returns>フレーム</returns>
        private static IFrame CreateDomeFrame(IEnumerable<Avd> angles, IScanParameter param)
        {
            // Two or more angles give a ring between the first and last vertical angles, ignoring
            // horizontal angles; a single angle gives a dome from its raw, unnormalized vertical
            // angle. An empty list throws at First, and the callers catch it.
            if (angles.Count() > 1)
            {
                // 環状フレーム取得
                IFrameRing frameRing = param.CreateScanFrame(FrameType.Ring) as IFrameRing;

                // 角度の正規化
                HaVaAngles firstAngle = NormalizeAngles(new HaVaAngles(angles.First().Ha, angles.First().Va));

                // 範囲指定
                frameRing.StartVerticalAngle = firstAngle.VerticalAngle;

                // 角度の正規化
                HaVaAngles lastAngle = NormalizeAngles(new HaVaAngles(angles.Last().Ha, angles.Last().Va));

                // 範囲指定
                frameRing.StopVerticalAngle = lastAngle.VerticalAngle;

                return frameRing;
            }
            else
            {
                // 半球フレーム取得
                IFrameDome frame = param.CreateScanFrame(FrameType.Dome) as IFrameDome;

                // 鉛直角作成
                double vDome = angles.First().Va;

                // c1:真下を0°とした座標系 → c2:天頂を0°とした座標系に変換
                if (vDome > frame.VerticalLimitMax)
                {
                    // A vertical angle above the frame's VerticalLimitMax is reflected: Va = 5.0
                    // rad becomes 2π − 5.0 ≈ 1.28 rad.
                    vDome = (2 * Math.PI) - vDome;
                }

                // 鉛直角設定
                frame.VerticalAngle = vDome;

                return frame;
            }
        }

        /// <summary>
        /// インスタンスの切り離し.
        /// </summary>
        #region 切断
        public static void InitializeDisconnected()
        {
            // イベントハンドラの解除
            ScanClear();

            // スキャナインタフェースを取得
            _ssiScanner = Sensor.GetInterface<ISsiScanner>();

            // イベントハンドラの設定
            ScanInitialize();
        }
        #endregion

        /// <summary>
        /// スキャン状態変更イベントハンドラ.
        /// </summary>
        /// <param name="sender">イベント起動オブジェクト</param>
        /// <param name="e">イベントオブジェクト</param>
        private static void OnScanStateChanged(object sender, ScanStateChangeEventArgs e)
        {
            try
            {
                Logger.Info($@"State : Type=[Scan], State=[{e.State}]");

                // ScanState changes only here, both from scanner events and from the synthetic
                // Cancelled calls with a null sender; the Cancelled guards elsewhere read this
                // value.
                ScanState = e.State;
                SensorManager.Notify(SensorEventType.ScanState, e.State);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// スキャンデータ受信イベントハンドラ.
        /// </summary>
        /// <param name="sender">イベント起動オブジェクト</param>
        /// <param name="e">イベントオブジェクト</param>
        private static void OnScanData(object sender, ScanDataEventArgs e)
        {
            // スキャナデータ
            SensorManager.Notify(SensorEventType.ScanData, e.PointSet);
        }

        /// <summary>
        /// スキャン進捗状況受信イベントハンドラ.
        /// </summary>
        /// <param name="sender">イベント起動オブジェクト</param>
        /// <param name="e">イベントオブジェクト</param>
        private static void OnScanProgress(object sender, ScanProgressEventArgs e)
        {
            // "Started" の直後に "Progress(0)" が送られてくるので止める

            if ((_progressOutput & 0x0001) == 0 && e.PercentageDone > 0 && _prevPercentageDone < 0)
            {
                // PercentageDone is compared with 0.1 to 1.0, so it acts as a fraction where 1.0
                // is complete. Because the chain is else-if, one event logs at most one milestone;
                // a jump from 0.05 to 0.35 logs only 10% for that event.
                Logger.Info($@"Scan : 0% Done.");

                // Each bit marks one milestone: 0x0001 for 0%, 0x0002 for 10%, doubling up to
                // 0x0400 for 100%. A set bit blocks that milestone for the rest of the scan.
                _progressOutput |= 0x0001;
            }
            else if ((_progressOutput & 0x0002) == 0 && e.PercentageDone >= 0.1 && _prevPercentageDone < 0.1)
            {
                Logger.Info($@"Scan : 10% Done.");

                _progressOutput |= 0x0002;
            }
            else if ((_progressOutput & 0x0004) == 0 && e.PercentageDone >= 0.2 && _prevPercentageDone < 0.2)
            {
                Logger.Info($@"Scan : 20% Done.");

                _progressOutput |= 0x0004;
            }
            else if ((_progressOutput & 0x0008) == 0 && e.PercentageDone >= 0.3 && _prevPercentageDone < 0.3)
            {
                Logger.Info($@"Scan : 30% Done.");

                _progressOutput |= 0x0008;
            }
            else if ((_progressOutput & 0x0010) == 0 && e.PercentageDone >= 0.4 && _prevPercentageDone < 0.4)
            {
                Logger.Info($@"Scan : 40% Done.");

                _progressOutput |= 0x0010;
            }
            else if ((_progressOutput & 0x0020) == 0 && e.PercentageDone >= 0.5 && _prevPercentageDone < 0.5)
            {
                Logger.Info($@"Scan : 50% Done.");

                _progressOutput |= 0x0020;
            }
            else if ((_progressOutput & 0x0040) == 0 && e.PercentageDone >= 0.6 && _prevPercentageDone < 0.6)
            {
                Logger.Info($@"Scan : 60% Done.");

                _progressOutput |= 0x0040;
            }
            else if ((_progressOutput & 0x0080) == 0 && e.PercentageDone >= 0.7 && _prevPercentageDone < 0.7)
            {
                Logger.Info($@"Scan : 70% Done.");

                _progressOutput |= 0x0080;
            }
            else if ((_progressOutput & 0x0100) == 0 && e.PercentageDone >= 0.8 && _prevPercentageDone < 0.8)
            {
                Logger.Info($@"Scan : 80% Done.");

                _progressOutput |= 0x0100;
            }
            else if ((_progressOutput & 0x0200) == 0 && e.PercentageDone >= 0.9 && _prevPercentageDone < 0.9)
            {
                Logger.Info($@"Scan : 90% Done.");

                _progressOutput |= 0x0200;
            }
            else if ((_progressOutput & 0x0400) == 0 && e.PercentageDone >= 1.0)
            {
                // The 100% step has no previous-value condition, so it logs on the first event at
                // or above 1.0.
                Logger.Info($@"Scan : 100% Done.");

                _progressOutput |= 0x0400;
            }

            // Stored after the checks, so each comparison sees the value from the previous event.
            _prevPercentageDone = e.PercentageDone;

            // スキャナ進捗状況
            SensorManager.Notify(SensorEventType.ScanProgress, new ScanProgress(e.PercentageDone, e.Estimate));
        }

        /// <summary>
        /// ゼロ跨ぎチェック
        /// </summary>
        /// <param name="angles">角度のリスト</param> 
        /// <returns>ゼロ跨ぎを補正した角度のリスト</returns>
        private static IList<HaVaAngles> CheckZentiCycle(IList<HaVaAngles> angles)
        {
            // Walks the polygon as a closed ring, pairing the last vertex with the first. An edge
            // whose horizontal difference exceeds π is counted as a crossing of horizontal zero.
            var anglesZero = new List<HaVaAngles>();

            var countAngles = angles.Count();
            int zeroCrossingIndex = 0;
            int nextCrossingIndex = 0;

            // hz角で判定
            int crossingCounter = 0;
            for (int angleIndex = 0; angleIndex < countAngles; angleIndex++)
            {
                var currentAngle = angles[angleIndex];
                // Index wrap makes the last vertex's neighbour vertex 0, so the closing edge is
                // tested too.
                var nextAngle = angleIndex == countAngles - 1 ? angles[0] : angles[angleIndex + 1];

                var currentHz = currentAngle.HorizontalAngle;
                var nextHz = nextAngle.HorizontalAngle;

                var delta = currentHz - nextHz;

                anglesZero.Add(currentAngle);

                // The edge from 6.0 to 0.2 gives |5.8| > π and counts, while 1.0 to 3.0 gives
                // |−2.0| and does not.
                if (Math.Abs(delta) > Math.PI)
                {
                    crossingCounter++;
                    zeroCrossingIndex = angleIndex;
                    nextCrossingIndex = angleIndex == countAngles - 1 ? 0 : angleIndex + 1;
                }
            }

            // With zero or several crossings, every vertex is kept and only shifted by whole turns
            // in FixZeroCrossing; the detour below is built only for exactly one crossing.
            if (crossingCounter != 1)
            {
                // ゼロ跨ぎ修正
                FixZeroCrossing(ref anglesZero);
                return anglesZero;
            }

            const double fullCircle = 2 * Math.PI;

            double crossingAngleMin;
            double crossingAngleMax;

            if (anglesZero[zeroCrossingIndex].HorizontalAngle > anglesZero[nextCrossingIndex].HorizontalAngle)
            {
                // With the current vertex higher, e.g. 6.0 to 0.2: ceil(0.2/2π)·2π = 2π becomes
                // min and floor gives 0 as max. The detour then runs from 2π down to 0.
                crossingAngleMin = Math.Ceiling(anglesZero[nextCrossingIndex].HorizontalAngle / fullCircle) * Math.PI * 2;
                crossingAngleMax = Math.Floor(anglesZero[nextCrossingIndex].HorizontalAngle / fullCircle) * Math.PI * 2;
            }
            else
            {
                // With the current vertex lower, e.g. 0.2 to 6.0: floor gives 0 as min and ceil
                // gives 2π as max, so the detour runs upward from 0 to 2π.
                crossingAngleMin = Math.Floor(anglesZero[zeroCrossingIndex].HorizontalAngle / fullCircle) * Math.PI * 2;
                crossingAngleMax = Math.Ceiling(anglesZero[zeroCrossingIndex].HorizontalAngle / fullCircle) * Math.PI * 2;
            }

            var sumHz = anglesZero[nextCrossingIndex].HorizontalAngle + anglesZero[zeroCrossingIndex].HorizontalAngle;
            var currentRatio = anglesZero[zeroCrossingIndex].HorizontalAngle / sumHz;
            var nextRatio = anglesZero[nextCrossingIndex].HorizontalAngle / sumHz;
            // The crossing vertical weights each end's vertical angle by its share of the
            // horizontal sum. Current (6.0, 1.0) and next (0.2, 1.5) give 1.0·6.0/6.2 +
            // 1.5·0.2/6.2 ≈ 1.016.
            var crossingVertical = (anglesZero[zeroCrossingIndex].VerticalAngle * currentRatio) + (anglesZero[nextCrossingIndex].VerticalAngle * nextRatio);

            // Insertion starts right after the current vertex; post-increment keeps the five
            // points in order. If the crossing is the closing edge, they are appended after the
            // last vertex.
            zeroCrossingIndex += 1;

            anglesZero.Insert(zeroCrossingIndex++, new HaVaAngles(crossingAngleMin, crossingVertical));
            anglesZero.Insert(zeroCrossingIndex++, new HaVaAngles(crossingAngleMin, 0));
            // The five points for the 6.0 to 0.2 case are (2π, cv), (2π, 0), (π, 0), (0, 0) and
            // (0, cv), where cv is the crossing vertical. The polygon leaves at the crossing
            // vertical, passes along vertical 0 through the midpoint, and returns.
            anglesZero.Insert(zeroCrossingIndex++, new HaVaAngles(Math.Min(crossingAngleMin, crossingAngleMax) + (Math.Abs(crossingAngleMax - crossingAngleMin) / 2), 0));
            anglesZero.Insert(zeroCrossingIndex++, new HaVaAngles(crossingAngleMax, 0));
            anglesZero.Insert(zeroCrossingIndex++, new HaVaAngles(crossingAngleMax, crossingVertical));

            return anglesZero;
        }

        /// <summary>
        /// ゼロ跨ぎ修正
        /// </summary>
        /// <param name="angles">角度のリスト</param> 
        private static void FixZeroCrossing(ref List<HaVaAngles> angles)
        {
            // Shifts vertices by whole turns instead of inserting points; every horizontal angle
            // is first reduced modulo 4π.
            const double fullCircle = 2 * Math.PI;

            var countAngles = angles.Count();

            // 前から補正
            for (int angleIndex = 0; angleIndex < countAngles; angleIndex++)
            {
                var currentAngle = angles[angleIndex];
                var nextAngle = angleIndex == countAngles - 1 ? angles[0] : angles[angleIndex + 1];

                var currentHz = currentAngle.HorizontalAngle % (4 * Math.PI);
                var nextHz = nextAngle.HorizontalAngle % (4 * Math.PI);
                var forwardDelta = nextHz - currentHz;

                var zeroCrossingFixAngle = 0.0;
                // Forward rule: if the next vertex is more than π ahead, the current vertex gains
                // 2π. Current 0.3 and next 5.0 give 4.7, so current becomes 0.3 + 2π ≈ 6.58. The
                // last vertex compares against vertex 0 as already rewritten by this pass.
                if (forwardDelta > Math.PI)
                {
                    zeroCrossingFixAngle = fullCircle;
                }

                angles[angleIndex] = new HaVaAngles(currentHz + zeroCrossingFixAngle, currentAngle.VerticalAngle);
            }

            // 後ろから補正
            for (int angleIndex = countAngles - 1; angleIndex > 0; angleIndex--)
            {
                var currentAngle = angles[angleIndex];
                var prevAngleIndex = angleIndex == 0 ? countAngles - 1 : angleIndex - 1;
                var prevAngle = angles[prevAngleIndex];

                var currentHz = currentAngle.HorizontalAngle % (4 * Math.PI);
                var prevHz = prevAngle.HorizontalAngle % (4 * Math.PI);
                var backwardDelta = currentHz - prevHz;

                var zeroCrossingFixAngle = 0.0;
                // Backward rule: each pass rewrites the previous vertex, adding 2π when the
                // current vertex is more than π ahead of it. The loop stops at index 1, so index 0
                // is last rewritten as a previous vertex.
                if (backwardDelta > Math.PI)
                {
                    zeroCrossingFixAngle = fullCircle;
                }

                angles[prevAngleIndex] = new HaVaAngles(prevHz + zeroCrossingFixAngle, prevAngle.VerticalAngle);
            }
        }

        /// <summary>
        /// 正規化した角度が第一象限か判定
        /// </summary>
        /// <param name="haAngle">正規化された方向角</param>
        /// <returns>判定</returns>
        private static bool IsInQuadrant1(double haAngle)
        {
            // The four quadrant tests are half-open and together cover [0, 2π); negative values
            // and values of 2π or more match none of them.
            return haAngle >= 0 && haAngle < (Math.PI / 2);
        }

        /// <summary>
        /// 正規化した角度が第二象限か判定
        /// </summary>
        /// <param name="haAngle">正規化された方向角</param>
        /// <returns>判定</returns>
        private static bool IsInQuadrant2(double haAngle)
        {
            return haAngle >= (Math.PI / 2) && haAngle < Math.PI;
        }

        /// <summary>
        /// 正規化した角度が第三象限か判定
        /// </summary>
        /// <param name="haAngle">正規化された方向角</param>
        /// <returns>判定</returns>
        private static bool IsInQuadrant3(double haAngle)
        {
            return haAngle >= Math.PI && haAngle < (Math.PI * 3 / 2);
        }

        /// <summary>
        /// 正規化した角度が第四象限
        /// </summary>
        /// <param name="haAngle">正規化された方向角</param>
        /// <returns>判定</returns>
        private static bool IsInQuadrant4(double haAngle)
        {
            return haAngle >= (Math.PI * 3 / 2) && haAngle < (Math.PI * 2);
        }

        /// <summary>
        /// 角度の正規化
        /// </summary>
        /// <param name="angle">値</param>
        /// <returns>正規化した値</returns>
        private static HaVaAngles NormalizeAngles(HaVaAngles angle)
        {
            var hz = angle.HorizontalAngle;
            var v = angle.VerticalAngle;
            // Adds whole turns until the horizontal angle is non-negative, e.g. −0.5 becomes ≈
            // 5.78; large positive values are left as they are.
            for (; hz < 0; hz += 2 * Math.PI)
            {
                ;
            }

            // Vertical angles outside [π, 2π) are returned unchanged, including negative values
            // and values of 2π or more.
            if (!IsInQuadrant3(v) && !IsInQuadrant4(v))
            {
                return new HaVaAngles(hz, v);
            }

            if (IsInQuadrant1(hz) || IsInQuadrant2(hz))
            {
                // Vertical angles in [π, 2π) are reflected to 2π − v and the horizontal angle is
                // turned half a circle. (0.5, 4.0) becomes (0.5 + π ≈ 3.64, 2π − 4.0 ≈ 2.28).
                return new HaVaAngles(hz + Math.PI, 2 * Math.PI - v);
            }

            if (IsInQuadrant3(hz) || IsInQuadrant4(hz))
            {
                // Subtracting π cannot go negative here, because this branch needs a horizontal
                // angle of at least π.
                return new HaVaAngles(hz - Math.PI, 2 * Math.PI - v);
            }

            // Reached only with a horizontal angle of 2π or more and a vertical angle in [π, 2π);
            // such a vertical angle is always above 2.6, so this case throws.
            if (v > 2.6)
            {
                throw new ArgumentOutOfRangeException("vertex", "At least one of the vertices vertical angle is greater than the maximal value.");
            }

            return new HaVaAngles(hz, v);
        }

    }

    /// <summary>
    /// スキャン 進捗状況
    /// </summary>
    public class ScanProgress
    {
        /// <summary>スキャン進捗状況(Percent)</summary>
        public double Done { get; private set; }
        /// <summary>残り時間</summary>
        public TimeSpan TimeRemaining { get; private set; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="done">スキャン進捗状況</param>
        /// <param name="estimate">スキャン予想情報</param>
        public ScanProgress(double done, IScanEstimate estimate)
        {
            // Done keeps the raw PercentageDone value, where 1.0 means complete. estimate must be
            // non-null, because its TimeEstimate is read here.
            Done = done;
            // The remaining time is copied once at construction and does not follow later progress
            // events.
            TimeRemaining = estimate.TimeEstimate.TimeRemaining;
        }
    }
}
