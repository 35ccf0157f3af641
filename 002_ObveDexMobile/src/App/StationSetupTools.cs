/*
 * Writes instrument-station setup data into a Station and, when the total station is driven as a
 * module, first aligns the instrument's horizontal angle. SetStationData_KnowPoint and
 * SetStationData_Resection validate their inputs with CheckInstance, adjust the instrument angle
 * with SetHAngle or RotateHAngle, and fill the Station through SetStationDataMain, stopping at the
 * first false. The angle steps read DebugPrmIO on each call and act only for normal setup over
 * ModuleRS232. They then branch on the static TSControl.IsDataRecorderMode: the remote path first
 * waits for a stable angle through GetHorizontalVerticalAngle, while the onboard path uses the
 * control's MeasureAngleData directly. RotateHA is a separate helper that subtracts an offset from
 * raw observation angles.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.DBManager;
using System.Threading;

namespace ObveDex.Mobile.App
{
    class StationSetupTools
    {
        /// <summary>
        /// The &amp;&amp; chain short-circuits: SetHAngle runs only on valid input, and
        /// SetStationDataMain only if the angle step succeeded. SetHAngle adjusts its own copy of
        /// angleBS, so SetStationDataMain receives the caller's angleBS as passed in.
        /// tsRawData.DeltaF1F2 is read only after CheckInstance has confirmed tsRawData is not
        /// null.
        /// </summary>
        public static bool SetStationData_KnowPoint(Communications.TSControl tsControl, TSRawData tsRawData, Angle angleBS, SurveyCoordinate coordInst, InstrumnetHeightData instrumnetHeightData, string bsName, DBManager.JobType jobType, Dimention dimention, StationCoordCheckTool.ControlAndBMPointType isUseControlAndBMPoint, ref Station station)
        {
            return CheckInstance(tsRawData, angleBS, coordInst, station) &&
            SetHAngle(tsControl, tsRawData, angleBS) &&
            SetStationDataMain(tsControl, angleBS, coordInst, instrumnetHeightData, bsName, tsRawData.DeltaF1F2, jobType, dimention, isUseControlAndBMPoint, ref station);
        }
        /// <summary>
        /// 測角設定
        /// </summary>
        /// <param name="tsControl"></param>
        /// <param name="tsRawData"></param>
        /// <param name="angleBS">BS</param>
        /// <returns></returns>
        private static bool SetHAngle(Communications.TSControl tsControl, TSRawData tsRawData, Angle angleBS)
        {
            bool isAngle = true;

            // A new DebugPrmIO is read on each call, so the gate below uses whatever values Read
            // loads at that moment.
            DebugPrmIO debugPrmIO = new DebugPrmIO();
            debugPrmIO.Read();

            // The instrument angle is touched only for the normal setup method with the total
            // station connected as a module, as SiteMeasure connects it. Every other setting counts
            // as success.
            if (debugPrmIO.StationSetupWay == StationSetupWay.Normal
              && debugPrmIO.CommWay == CommWay.ModuleRS232)  // Total station set to MODULE
            {
                if (tsControl != null && tsRawData != null)
                {
                    // Blocks the calling thread for 500 ms before the instrument angle is set.
                    System.Threading.Thread.Sleep(500);
                    isAngle = SetHAngleModule(tsControl, tsRawData, ref angleBS);
                }
                else
                {
                    // A missing control or raw data fails only in the module case; with any other
                    // settings they are ignored and the result is true.
                    isAngle = false;
                }
            }
            else
            {
                isAngle = true;
            }

            return isAngle;
        }

        /// <summary>
        /// 測角設定(module)
        /// </summary>
        /// <param name="tsControl"></param>
        /// <param name="tsRawData"></param>
        /// <param name="angleBS">BS</param>
        /// <returns></returns>
        private static bool SetHAngleModule(Communications.TSControl tsControl, TSRawData tsRawData, ref Angle angleBS)
        {
            // Starts true, so a null control or raw data counts as success here; coming from
            // SetHAngle both are already checked as non-null.
            bool isAngle = true;

            if (tsControl != null && tsRawData != null)
            {
                // IsDataRecorderMode is static, so the branch follows the global mode rather than
                // anything on this tsControl instance.
                if (Communications.TSControl.IsDataRecorderMode)    // DR
                {
                    isAngle = SetHAngleRemote(tsControl, tsRawData, ref angleBS);
                }
                else   // オンイボード
                {
                    isAngle = SetHAngleOnbord(tsControl, tsRawData, ref angleBS);
                }
            }

            return isAngle;
        }
        /// <summary>
        /// 測角設定(Remote)
        /// </summary>
        /// <param name="tsControl"></param>
        /// <param name="tsRawData"></param>
        /// <param name="angleBS">BS</param>
        /// <returns></returns>
        private static bool SetHAngleRemote(Communications.TSControl tsControl, TSRawData tsRawData, ref Angle angleBS)
        {
            bool isAngle = true;

            if (tsControl != null && tsRawData != null)
            {
                // 設定はモジュールだけなので「tsControl.Active」を見る
                // アクティブでなかったら、設定する
                if (!CommPortTool.AutoConnect(tsControl))
                {
                    return false;
                }

                // 器械固有調整用のオフセット値を加味して設置する
                GetHorizontalVerticalAngle getHAngle = new GetHorizontalVerticalAngle(tsControl);
                // GetAngle shows its own error message when no stable angle is found, so the else
                // branch below adds none.
                if (getHAngle.GetAngle())
                {
                    #region 機械毎に調整値が違うため、以下を戻す。

                    AnglePrmIO angPrmIO = new AnglePrmIO(); //回転角にTSオフセット値を反映
                    angPrmIO.Read();
                    // With H0Direction set to BackSight, the instrument offset is first set to the
                    // backsight angle as passed in, before the rotated angle is computed and set.
                    if (angPrmIO.H0Direction == AngleH0Direction.BackSight)
                    {
                        tsControl.SetHAngleOffset(angleBS);
                    }

                    #endregion

                    // 回転角を算出
                    Angle d_angleHA = getHAngle.HorizontalAngle - tsRawData.HorizontalAngle;
                    // Adds to the backsight the change between the stable angle now and the angle
                    // in the raw observation. For example, raw 30°, current 35° and backsight 100°
                    // give 105°.
                    Angle originalAngle = angleBS + d_angleHA;

                    // Normalization takes the value mod 360°, so a sum of 370° is sent as 10°; the
                    // normalized value is also written back through ref to SetHAngle's copy.
                    angleBS = originalAngle.Normalization();
                    // The result of SetHAngle alone decides success; on failure no message is
                    // shown here.
                    if (tsControl.SetHAngle(angleBS))   // H.Angleで設置
                    {
                        _Application.DoEvents();    // 確認メッセージが消えない（TS_3を参照）
                        isAngle = true;
                    }
                    else
                    {
                        isAngle = false;
                        // 失敗時は、内部でメッセージを出している→リモート以外では、エラーメッセージを出しているので、ここでは出力しない
                    }
                }
                else
                {
                    // メッセージあり（ここへ行くのて怪しい。）
                    isAngle = false;
                }
            }

            return isAngle;
        }
        /// <summary>
        /// 測角設定(Onbord)
        /// </summary>
        /// <param name="tsControl"></param>
        /// <param name="tsRawData"></param>
        /// <param name="angleBS">BS</param>
        /// <returns></returns>
        private static bool SetHAngleOnbord(Communications.TSControl tsControl, TSRawData tsRawData, ref Angle angleBS)
        {
            if (tsControl != null && tsRawData != null)
            {
                // Remembers AngleUpdateEnabled and turns it on while the current angle is read and
                // SetHAngle is called, then restores the remembered value once SetHAngle has
                // returned.
                bool flg = tsControl.AngleUpdateEnabled;
                tsControl.AngleUpdateEnabled = true;

                // 回転角を算出
                Angle d_angleHA = tsControl.MeasureAngleData.HA - tsRawData.HorizontalAngle;
                // Unlike the remote path, the current angle comes straight from
                // MeasureAngleData.HA with no wait for stable readings and no offset preset. For
                // example, HA 40°, raw 30° and backsight 355° give 365°, normalized to 5°.
                angleBS = angleBS + d_angleHA;
                angleBS = angleBS.Normalization();

                bool isSetOK = tsControl.SetHAngle(angleBS);    // H.Angleで設置
                tsControl.AngleUpdateEnabled = flg;

                // The instrument's resulting offset is saved through JobReturnPrmIO whether or not
                // SetHAngle succeeded; only the returned flag reports the failure.
                JobReturnPrmIO.WriteHAOffset(tsControl.GetHAngleOffset());
                _Application.DoEvents();    // 確認メッセージが消えない（TS_3を参照）
                return isSetOK;
            }
            // A null control or raw data counts as success.
            return true;
        }

        #region パブリック・メソッド（器械局設置　交差法による器械局設置測定）
        /// <summary>
        /// 交差法による器械置き方
        /// （交差法による器械局設置測定で使用）
        /// </summary>
        /// <param name="tsControl">TSControlオブジェクト</param>
        /// <param name="tsRawData">TS観測値</param>
        /// <param name="coordInst">器械局設置派情報</param>
        /// <param name="instrumnetHeightData">器械高情報</param>
        /// <param name="deltaHA">FH上での後視＆路線方向交点の水平角差</param>
        /// <param name="bsName">後視点の名前</param>
        /// <param name="deltaF1F2">高低、水平気泡ずれ量</param>
        /// <param name="jobType">ジョブタイプ</param>
        /// <param name="dimention">2D:3D設定</param>
        /// <param name="isUseControlAndBMPoint">基準点、BM利用（True:利用、False:非利用）</param>
        /// <param name="station">Station構造体オブジェクト</param>
        /// <returns>OK:true、Err:false</returns>
        public static bool SetStationData_Resection(Communications.TSControl tsControl, TSRawData tsRawData, SurveyCoordinate coordInst, InstrumnetHeightData instrumnetHeightData, Angle deltaHA,
            string bsName, Angle deltaF1F2, JobType jobType, Dimention dimention, StationCoordCheckTool.ControlAndBMPointType isUseControlAndBMPoint, ref Station station)
        {
            // Here the angle that must have a value is deltaHA itself, not a backsight angle.
            if (CheckInstance(tsRawData, deltaHA, coordInst, station))
            {
                deltaHA = BasicCalc2D.TurnHAngle(deltaHA);   // -π～+πの数値に正規化
                // The target is the raw horizontal angle plus the turned difference. For example,
                // deltaHA 200° turns into -160°, so with raw 50° the angle is -110°, which
                // SetStationDataMain later normalizes to 250°.
                Angle angle = tsRawData.HorizontalAngle + deltaHA;

                // 設計水平角から（測角面に）最近接方向が指向するように回転
                if (RotateHAngle(tsControl, deltaHA, angle))
                {
                    // A null control can get this far only when the settings gate in RotateHAngle
                    // skipped the instrument, so there is no offset to save.
                    if (tsControl != null)
                    {
                        // 回転角（TS観測ボタンを押す時点測角フォーカスで回転した値）も保存しておく
                        JobReturnPrmIO.WriteHAOffset(tsControl.GetHAngleOffset());
                    }

                    // コントロール範囲チェック
                    return SetStationDataMain(tsControl, angle, coordInst, instrumnetHeightData, bsName, deltaF1F2, jobType, dimention, isUseControlAndBMPoint, ref station);

                }
            }
            // Invalid input or a failed rotation returns false and leaves station untouched.
            return false;
        }
        /// <summary>
        /// 器械点設置で汎用利用している「交差法の水平角回転」を分離
        /// </summary>
        /// <param name="tsControl">TSControlオブジェクト</param>
        /// <param name="dHA">器械点設置測定時点での、水平角回転角</param>
        /// <param name="angleBS">後視点水平角</param>
        /// <returns>OK:true、Err:false</returns>
        private static bool RotateHAngle(Communications.TSControl tsControl, Angle dHA, Angle angleBS)
        {
            bool isAngle = true;

            DebugPrmIO debugPrmIO = new DebugPrmIO();
            debugPrmIO.Read();

            // This is the same gate as SetHAngle: the instrument is rotated only for normal setup
            // over ModuleRS232, and any other setting counts as success without touching it.
            if (debugPrmIO.StationSetupWay == StationSetupWay.Normal
              && debugPrmIO.CommWay == CommWay.ModuleRS232)  // Total station set to MODULE
            {
                if (tsControl != null)
                {
                    isAngle = RotateHAngleModule(tsControl, dHA, angleBS);
                }
                else
                {
                    isAngle = false;
                }
            }
            else
            {
                isAngle = true;
            }

            return isAngle;
        }
        /// <summary>
        /// 汎用利用の交差法利用の水平角回転処理
        /// </summary>
        /// <param name="tsControl">TSControlオブジェクト</param>
        /// <param name="dHA">器械点設置測定時点での、水平角回転角</param>
        /// <param name="angleBS">後視点水平角</param>
        /// <returns>OK:true、Err:false</returns>
        private static bool RotateHAngleModule(Communications.TSControl tsControl, Angle dHA, Angle angleBS)
        {
            if (tsControl != null)
            {
                if (Communications.TSControl.IsDataRecorderMode)    // DR
                {
                    return RotateHAngleRemote(tsControl, dHA, angleBS);
                }
                else   // オンイボード
                {
                    return RotateHAngleOnbord(tsControl, dHA, angleBS);
                }
            }
            // A null control counts as success; from RotateHAngle the control is already non-null.
            return true;
        }
        /// <summary>
        /// 汎用利用の交差法利用の水平角回転処理(Remote)
        /// </summary>
        /// <param name="tsControl">TSControlオブジェクト</param>
        /// <param name="dHA">器械点設置測定時点での、水平角回転角</param>
        /// <param name="angleBS">後視点水平角</param>
        /// <returns>OK:true、Err:false</returns>
        private static bool RotateHAngleRemote(Communications.TSControl tsControl, Angle dHA, Angle angleBS)
        {
            bool result = true;
            if (tsControl != null)
            {
                // 設定はモジュールだけなので「Active」を見る
                // アクティブでなかったら、設定する
                if (!CommPortTool.AutoConnect(tsControl))
                {
                    return false;
                }

                // 水平角オフセットを利用し交差法の測角を行う 
                GetHorizontalVerticalAngle getHAngle = new GetHorizontalVerticalAngle(tsControl);
                if (getHAngle.GetAngle())
                {
                    AnglePrmIO angPrmIO = new AnglePrmIO();
                    angPrmIO.Read();
                    // With H0Direction set to BackSight, the offset is first set to the normalized
                    // target angle, and the instrument is then rotated by dHA.
                    if (angPrmIO.H0Direction == AngleH0Direction.BackSight)
                    {
                        angleBS = angleBS.Normalization();
                        tsControl.SetHAngleOffset(angleBS);
                    }

                    // Once a stable angle has been read, this path returns true; the value
                    // RotateHAngle returns is not used for the result.
                    tsControl.RotateHAngle(dHA);    // 回転地を算出したので、回転
                    _Application.DoEvents();    // 確認メッセージが消えない（TS_3を参照）
                    return true;
                }
                else
                {
                    return false;
                }
            }
            
            // Stays true only when tsControl is null.
            return result;
        }
        /// <summary>
        /// 汎用利用の交差法利用の水平角回転処理(Onboard)
        /// </summary>
        /// <param name="tsControl">TSControlオブジェクト</param>
        /// <param name="dHA">器械点設置測定時点での、水平角回転角</param>
        /// <param name="angleBS">後視点水平角</param>
        /// <returns>OK:true、Err:false</returns>
        private static bool RotateHAngleOnbord(Communications.TSControl tsControl, Angle dHA, Angle angleBS)
        {
            // Onboard rotation passes dHA straight to the control and returns its result; a null
            // control counts as success.
            return (tsControl == null) ? true : tsControl.RotateHAngle(dHA);
        }
        /// <summary>
        /// 回転計算
        /// </summary>
        /// <param name="rawData">生データ</param>
        /// <param name="haOffset">水平位置補正</param>
        /// <returns>補正した生データ</returns>
        public static TSRawData RotateHA(TSRawData rawData, Angle haOffset)
        {
            // Subtracts the offset and normalizes. For example, raw 10° minus offset 30° gives
            // -20°, which becomes 340°; the vertical angle, distance and target height are kept.
            Angle angle = (rawData.HorizontalAngle - haOffset).Normalization();
            // rawData is changed in place through SetData, and the same reference is returned.
            rawData.SetData(angle, rawData.VerticalAngle, rawData.SlopeDistance, rawData.TargetHeight);

            // The presence of TSRawData1 controls both sub-observations; TSRawData2 is read
            // whenever TSRawData1 is present.
            if (rawData.TSRawData1 != null)
            {
                Angle angle1 = (rawData.TSRawData1.HorizontalAngle - haOffset).Normalization();
                rawData.TSRawData1.SetData(angle1, rawData.TSRawData1.VerticalAngle, rawData.TSRawData1.SlopeDistance, rawData.TSRawData1.TargetHeight);
                Angle angle2 = (rawData.TSRawData2.HorizontalAngle - haOffset).Normalization();
                rawData.TSRawData2.SetData(angle2, rawData.TSRawData2.VerticalAngle, rawData.TSRawData2.SlopeDistance, rawData.TSRawData2.TargetHeight);
            }

            return rawData;
        }
        #endregion//パブリック・メソッド（器械局設置　交差法による器械局設置測定）
        /// <summary>
        /// Valid only when raw data exists, the angle has a value, the coordinate exists with a 2D
        /// position, and station is not null.
        /// </summary>
        private static bool CheckInstance(TSRawData tsRawData, Angle angle, SurveyCoordinate coordInst, Station station)
        {
            if (tsRawData == null ||
                angle.HasValue == false ||
                coordInst == null || !coordInst.IsExist2D() ||
                station == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #region インターナル・メソッド（器械点設定データ設定）
        /// <summary>
        /// 器械局設置データセットメイン
        /// </summary>
        /// <param name="angleBS">後視点方向角</param>
        /// <param name="coordInst">器械局設置座標</param>
        /// <param name="instrumnetHeightData">器械高情報</param>
        /// <param name="bsName">後視点の名前</param>
        /// <param name="deltaF1F2">高低、水平気泡ずれ量</param>
        /// <param name="jobType"></param>
        /// <param name="dimension"></param>
        /// <param name="IsUseControlAndBMPoint"></param>
        /// <param name="station">設置データ</param>
        /// <returns>true/false</returns>
        internal static bool SetStationDataMain(Communications.TSControl tsControl, 
                                                Angle angleBS,
                                                SurveyCoordinate input, 
                                                InstrumnetHeightData instrumnetHeightData, 
                                                string bsName, 
                                                Angle deltaF1F2, 
                                                JobType jobType,
                                                Dimention dimension, 
                                                StationCoordCheckTool.ControlAndBMPointType isUseControlAndBMPoint, 
                                                ref Station station)
        {
            // When station or input is null or input has no 2D position, returns false with
            // nothing changed; otherwise every step below runs and the method returns true.
            if (station != null && input != null && input.IsExist2D())
            {
                // 角度を0～360に変換する（mod 360°を行っている）
                angleBS = angleBS.Normalization();
                station.SetBackSightAngle(angleBS);

                station.SetBackSightName(bsName);

                // TDだったら器械高が0mの座標が返ってくるようにする
                Coordinate coordInst;
                // In 2D, height is 0 and Z is set to DataEmpty. In 3D, the supplied height is kept
                // only when Z has a value and is 0 otherwise; for example, an empty Z with height
                // 1.5 gives 0.
                Distance height = Distance.DataEmpty;
                if (dimension == Dimention.Dimention_2D)
                {
                    // 2次元の場合は、座標はZを見ないとできないので、不明としておく
                    height = 0;
                    // TDだったら器械高は0m　不明でも0m
                    coordInst = new Coordinate(input.Coordinate.N, input.Coordinate.E, Distance.DataEmpty);
                }
                else
                {
                    // 3次元の場合は座標に0mが入っているか、高さが設置されていることを見るためにZを使う
                    height = (input.Coordinate.Z != Distance.DataEmpty) ? instrumnetHeightData.Height : 0;
                    // 3D keeps the input coordinate unchanged, Z included.
                    coordInst = input.Coordinate;
                }
                // 座標は与えられたものをそのままセットする
                station.SetInstrumentCoordinate(coordInst);

                // 器械高情報
                instrumnetHeightData.Height = height;
                // The caller's instrumnetHeightData gets the chosen height before GetCalcOffset
                // runs with the control, and it is then passed to the station.
                instrumnetHeightData.GetCalcOffset(tsControl);
                station.SetInstrumentHeight(instrumnetHeightData);

                // 器械局名
                station.SetInstrumentName(input.PointName);

                // 設定済み
                station.SetSetupDone(true);

                // ジョブタイプ
                bool checkConstraintRange = false;
                // SiteMeasure jobs check the control and BM range only when the caller passes
                // ControlAndBMPointType.True; every other job type always checks.
                if (jobType == JobType.SiteMeasure)
                {
                    // 任意座標系の「センサー値で設置」の場合は 基準点・BM範囲チェックを行う（必要に応じて範囲外の場合エラーとする）
                    checkConstraintRange = (isUseControlAndBMPoint == StationCoordCheckTool.ControlAndBMPointType.True);
                }
                else
                {
                    // 公共座標系は常に基準点・BM利用とする
                    checkConstraintRange = true;
                }

                // 派生器械点設置
                station.SetIsUseControlAndBMPoint(checkConstraintRange);

                // The bubble offset is stored as given, including an empty value.
                station.SetDeltaF1F2(deltaF1F2);

                return true;
            }
            return false;
        }
        #endregion //インターナル・メソッド（器械点設定データ設定）
    }
}
