/*
 * Holds one instrument setup for total-station work and turns raw observations into target
 * coordinates. The setters, ClearSetup and Copy keep a private dummy flag in step with the setup
 * state, and IsPureNotSetupDone reads the two together. ReadCorrection copies job-level correction
 * settings, which the horizontal and vertical distance methods then apply. GetTargetCoordinate
 * adds both distances, the horizontal angle and the instrument height to the instrument point. A
 * second pair of methods converts between latitude/longitude and plane coordinates through
 * CoordinateManager, sharing one geoid lookup that yields 0 when it cannot be done.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 器械局（器械の設置）。
    /// 器械点の座標・器械高・後視点（名前と方向角）・設置方法と設置状態に加え、
    /// 観測値から目標点の座標・水平距離・高低差を求めるための補正（縮尺係数、球差・気差）を持ちます。
    /// 水平角は器械に後視点の方向角をセットした状態の読み、つまり方向角として扱います。
    /// </summary>
    public class Station
    {
        /// <summary>
        /// 球差・気差の補正に使う地球の平均曲率半径 (m)
        /// </summary>
        private const double EarthRadius = 6370000.0;

        /// <summary>
        /// 気差係数の既定値（ジョブの設定で置き換わります）
        /// </summary>
        private const double DefaultCurvatureRefraction = 0.133;

        /// <summary>
        /// ダミー器械（局設置をせずに観測するための仮の器械点）かどうか
        /// </summary>
        private bool isDummy;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ（未設置の器械局）
        /// </summary>
        public Station()
        {
            // A new station is not set up, its IDs are 0, and all corrections are off with scale
            // 1.0 and k at its default. So the distance methods return uncorrected values until
            // ReadCorrection changes them.
            this.InstrumentCoordinate = new Coordinate();
            this.InstrumnetHeightData = new InstrumnetHeightData();
            this.InstrumentName = string.Empty;
            this.BackSightName = string.Empty;
            this.BackSightAngle = Angle.DataEmpty;
            this.DeltaF1F2 = Angle.DataEmpty;
            this.SetupWay = SetupWay.Undefined;
            this.EquipmentType = EquipmentType.None;
            this.SetupDate = DateTime.MinValue;
            this.Note = string.Empty;
            this.MapScale = 1.0;
            this.CorrectionScale = false;
            this.CorrectionProjection = false;
            this.CorrectionCurvatureRefraction = false;
            this.CurvatureRefractionParameter = (Distance)DefaultCurvatureRefraction;
        }

        /// <summary>
        /// コピーコンストラクタ（null の場合は未設置の器械局）
        /// </summary>
        public Station(Station input)
            : this()
        {
            // Copy returns at once for null, so a null input leaves the unset defaults from the
            // chained constructor.
            Copy(input);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 器械局の ID（DB 未登録は 0）
        /// </summary>
        public int StationID { get; set; }

        /// <summary>
        /// 器械点名
        /// </summary>
        public string InstrumentName { get; private set; }

        /// <summary>
        /// 器械点座標
        /// </summary>
        public Coordinate InstrumentCoordinate { get; private set; }

        /// <summary>
        /// 器械高
        /// </summary>
        public InstrumnetHeightData InstrumnetHeightData { get; private set; }

        /// <summary>
        /// 器械点として参照した座標の ID（参照しない場合は 0）
        /// </summary>
        public int RefInstCoordID { get; set; }

        /// <summary>
        /// 後視点名
        /// </summary>
        public string BackSightName { get; private set; }

        /// <summary>
        /// 後視点の方向角（器械にセットした水平角）
        /// </summary>
        public Angle BackSightAngle { get; private set; }

        /// <summary>
        /// 正反観測による水平角の補正量
        /// </summary>
        public Angle DeltaF1F2 { get; private set; }

        /// <summary>
        /// 設置方法
        /// </summary>
        public SetupWay SetupWay { get; set; }

        /// <summary>
        /// 器械の級
        /// </summary>
        public EquipmentType EquipmentType { get; set; }

        /// <summary>
        /// 設置日時（未設置は DateTime.MinValue）
        /// </summary>
        public DateTime SetupDate { get; set; }

        /// <summary>
        /// 局設置済みかどうか
        /// </summary>
        public bool SetupDone { get; private set; }

        /// <summary>
        /// 局設置をしておらず、ダミー器械も置いていない場合は true
        /// </summary>
        public bool IsPureNotSetupDone
        {
            // isDummy becomes true only through SetInstrumentDummy or Copy. It is cleared by both
            // SetInstrumentHeight overloads, SetSetupDone(true) and ClearSetup.
            get { return !this.SetupDone && !this.isDummy; }
        }

        /// <summary>
        /// 基準点と水準点の拘束範囲を使うかどうか
        /// </summary>
        public bool IsUseControlAndBMPoint { get; private set; }

        /// <summary>
        /// 後方交会で器械点が既知点の範囲外になったかどうか
        /// </summary>
        public bool OverRange { get; set; }

        /// <summary>
        /// 備考
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 縮尺係数
        /// </summary>
        public double MapScale { get; set; }

        /// <summary>
        /// 縮尺係数で水平距離を補正するかどうか
        /// </summary>
        public bool CorrectionScale { get; set; }

        /// <summary>
        /// 投影補正（平面直角座標上の距離への換算）をするかどうか
        /// </summary>
        public bool CorrectionProjection { get; set; }

        /// <summary>
        /// 球差・気差の補正をするかどうか
        /// </summary>
        public bool CorrectionCurvatureRefraction { get; set; }

        /// <summary>
        /// 気差係数 k
        /// </summary>
        public Distance CurvatureRefractionParameter { get; set; }
        #endregion

        #region 設定

        /// <summary>
        /// 器械点座標をセットする
        /// </summary>
        public void SetInstrumentCoordinate(Coordinate input)
        {
            this.InstrumentCoordinate = input;
        }

        /// <summary>
        /// 器械点名をセットする
        /// </summary>
        public void SetInstrumentName(string name)
        {
            this.InstrumentName = name ?? string.Empty;
        }

        /// <summary>
        /// 器械高をセットする（input は複製して持つ）
        /// </summary>
        public void SetInstrumentHeight(InstrumnetHeightData input)
        {
            // A null input gives an empty height record, so this method never leaves
            // InstrumnetHeightData null. Setting a real height also ends dummy mode.
            this.InstrumnetHeightData = (input == null) ? new InstrumnetHeightData() : new InstrumnetHeightData(input);
            this.isDummy = false;
        }

        /// <summary>
        /// 器械高を各値からセットする
        /// </summary>
        public void SetInstrumentHeight(Distance height, Distance offsetHorizontal, Distance offsetVertical, HeightMeasurementType heightMeasurementType)
        {
            this.InstrumnetHeightData = new InstrumnetHeightData();
            this.InstrumnetHeightData.SetInstrumentHeight(height, offsetHorizontal, offsetVertical, heightMeasurementType);
            this.isDummy = false;
        }

        /// <summary>
        /// ダミー器械（器械高 0）にする。局設置状態は変えません。
        /// </summary>
        public void SetInstrumentDummy()
        {
            // Because SetupDone is untouched, a set-up station can also be in dummy mode until a
            // height is set or SetSetupDone(true) is called.
            this.InstrumnetHeightData.SetInstrumentDummy();
            this.isDummy = true;
        }

        /// <summary>
        /// 後視点の方向角をセットする
        /// </summary>
        public void SetBackSightAngle(Angle angle)
        {
            this.BackSightAngle = angle;
        }

        /// <summary>
        /// 後視点名をセットする
        /// </summary>
        public void SetBackSightName(string name)
        {
            this.BackSightName = name ?? string.Empty;
        }

        /// <summary>
        /// 正反観測による水平角の補正量をセットする
        /// </summary>
        public void SetDeltaF1F2(Angle delta)
        {
            this.DeltaF1F2 = delta;
        }

        /// <summary>
        /// 局設置状態をセットする
        /// </summary>
        public void SetSetupDone(bool setupDone)
        {
            this.SetupDone = setupDone;
            // Setting true ends dummy mode. Setting false keeps the dummy flag, so
            // IsPureNotSetupDone stays false for a dummy station.
            if (setupDone)
            {
                this.isDummy = false;
            }
        }

        /// <summary>
        /// 基準点と水準点の拘束範囲を使うかどうかをセットする
        /// </summary>
        public void SetIsUseControlAndBMPoint(bool isUse)
        {
            this.IsUseControlAndBMPoint = isUse;
        }

        /// <summary>
        /// 局設置を解除する（水平角の基準が失われた状態）。
        /// 器械点の座標・名前・器械高は残し、後視点と設置状態を消します。
        /// </summary>
        public void ClearSetup()
        {
            // Only the backsight, the F1/F2 correction, the setup method, the date and the two
            // state flags are reset. Instrument point, height, IDs and correction settings stay,
            // so a new backsight can be taken from the same point.
            this.SetupDone = false;
            this.isDummy = false;
            this.BackSightAngle = Angle.DataEmpty;
            this.BackSightName = string.Empty;
            this.DeltaF1F2 = Angle.DataEmpty;
            this.SetupWay = SetupWay.Undefined;
            this.SetupDate = DateTime.MinValue;
        }

        /// <summary>
        /// ジョブ情報の補正設定（縮尺係数・投影補正・球差気差補正と気差係数）を読み込む。
        /// 縮尺係数の補正は縮尺係数が 1 以外の場合にします。
        /// </summary>
        public void ReadCorrection(JobInfo jobInfo)
        {
            // A null jobInfo keeps all previous correction settings.
            if (jobInfo == null)
            {
                return;
            }
            this.MapScale = jobInfo.MapScale;
            // Scale correction is switched on only for a scale other than exactly 1.0, for example
            // 0.9999. MapScale itself is copied in either case.
            this.CorrectionScale = (jobInfo.MapScale != 1.0);
            this.CorrectionProjection = jobInfo.UseProjectionCorrection;
            this.CorrectionCurvatureRefraction = jobInfo.UseCRCorrection;
            this.CurvatureRefractionParameter = (Distance)jobInfo.CRConst;
        }

        /// <summary>
        /// input の内容をコピーする（null の場合は何もしない）
        /// </summary>
        public void Copy(Station input)
        {
            if (input == null)
            {
                return;
            }
            this.StationID = input.StationID;
            this.InstrumentName = input.InstrumentName;
            this.InstrumentCoordinate = input.InstrumentCoordinate;
            // Height data gets its own instance through the copy constructor. This means
            // SetInstrumentDummy, which changes the record in place, acts on this station's record
            // and not on input's.
            this.InstrumnetHeightData = new InstrumnetHeightData(input.InstrumnetHeightData);
            this.RefInstCoordID = input.RefInstCoordID;
            this.BackSightName = input.BackSightName;
            this.BackSightAngle = input.BackSightAngle;
            this.DeltaF1F2 = input.DeltaF1F2;
            this.SetupWay = input.SetupWay;
            this.EquipmentType = input.EquipmentType;
            this.SetupDate = input.SetupDate;
            this.SetupDone = input.SetupDone;
            // Copying isDummy directly keeps IsPureNotSetupDone equal on both stations.
            this.isDummy = input.isDummy;
            this.IsUseControlAndBMPoint = input.IsUseControlAndBMPoint;
            this.OverRange = input.OverRange;
            this.Note = input.Note;
            this.MapScale = input.MapScale;
            this.CorrectionScale = input.CorrectionScale;
            this.CorrectionProjection = input.CorrectionProjection;
            this.CorrectionCurvatureRefraction = input.CorrectionCurvatureRefraction;
            this.CurvatureRefractionParameter = input.CurvatureRefractionParameter;
        }
        #endregion

        #region 目標点の計算

        /// <summary>
        /// 補正をしない水平距離 SD·sin(VA)。斜距離か鉛直角が無い場合は DataEmpty。
        /// </summary>
        public Distance GetTargetHorizontalDistanceEx(TSRawData tsRawData)
        {
            if (tsRawData == null || !tsRawData.SlopeDistance.HasValue || !tsRawData.VerticalAngle.HasValue)
            {
                return Distance.DataEmpty;
            }
            // VerticalAngle acts as a zenith angle fed to Math.Sin in radians. SD 100 m at 90°
            // gives HD 100 m, and at 80° about 98.481 m.
            return (Distance)((double)tsRawData.SlopeDistance * Math.Sin(tsRawData.VerticalAngle));
        }

        /// <summary>
        /// 水平距離。縮尺係数の補正または投影補正をする場合は、補正なしの水平距離に縮尺係数を掛けます。
        /// </summary>
        public Distance GetTargetHorizontalDistance(TSRawData tsRawData)
        {
            Distance hd = GetTargetHorizontalDistanceEx(tsRawData);
            // Scale is applied when either scale or projection correction is on and MapScale is
            // positive; for example, 100.000 × 0.9999 = 99.990 m. An empty distance passes
            // through.
            if (hd.HasValue && (this.CorrectionScale || this.CorrectionProjection) && this.MapScale > 0.0)
            {
                return (Distance)((double)hd * this.MapScale);
            }
            return hd;
        }

        /// <summary>
        /// 器械の視準軸から目標までの高低差 SD·cos(VA)（器械高・目標高は含みません）。
        /// 球差・気差の補正をする場合は (1 - k)·HD² / 2R を加えます。斜距離か鉛直角が無い場合は DataEmpty。
        /// </summary>
        public Distance GetTargetVerticalDistance(TSRawData tsRawData)
        {
            if (tsRawData == null || !tsRawData.SlopeDistance.HasValue || !tsRawData.VerticalAngle.HasValue)
            {
                return Distance.DataEmpty;
            }
            double sd = tsRawData.SlopeDistance;
            // With a zenith angle, cos gives the rise above the sight origin: SD 100 m at 80°
            // gives about 17.365 m, and at 90° gives 0.
            double vd = sd * Math.Cos(tsRawData.VerticalAngle);
            if (this.CorrectionCurvatureRefraction)
            {
                double hd = sd * Math.Sin(tsRawData.VerticalAngle);
                double k = this.CurvatureRefractionParameter.HasValue ? (double)this.CurvatureRefractionParameter : 0.0;
                // The term grows with HD squared: HD 1000 m with k 0.133 adds 0.867 × 1000² / 12
                // 740 000 ≈ 0.068 m. An empty k is used as 0, giving the full curvature term.
                vd += (1.0 - k) * hd * hd / (2.0 * EarthRadius);
            }
            return (Distance)vd;
        }

        /// <summary>
        /// 観測値から目標点の座標を求める。
        /// N = Ni + HD·cos(HA)、E = Ei + HD·sin(HA)、Z = Zi + 器械高 + 高低差 - 目標高。
        /// 器械点の N・E、水平角、水平距離のどれかが無い場合は空の座標、器械点の Z が無い場合は Z だけ空です。
        /// </summary>
        public Coordinate GetTargetCoordinate(TSRawData tsRawData)
        {
            Distance hd = GetTargetHorizontalDistance(tsRawData);
            // A null tsRawData gives an empty hd, so the condition stops before HorizontalAngle is
            // read.
            if (!this.InstrumentCoordinate.IsExist2D() || !hd.HasValue || !tsRawData.HorizontalAngle.HasValue)
            {
                return new Coordinate();
            }
            double ha = tsRawData.HorizontalAngle;
            // North uses cos and east uses sin of the direction angle, which is therefore
            // clockwise from north. For example, Ni 100, Ei 200 and HD 50 at 90° give N 100, E
            // 250.
            Distance n = (Distance)((double)this.InstrumentCoordinate.N + (double)hd * Math.Cos(ha));
            Distance e = (Distance)((double)this.InstrumentCoordinate.E + (double)hd * Math.Sin(ha));
            Distance z = Distance.DataEmpty;
            Distance vd = GetTargetVerticalDistance(tsRawData);
            // Z is computed only when both the instrument Z and the vertical difference exist; N
            // and E are returned regardless.
            if (this.InstrumentCoordinate.Z.HasValue && vd.HasValue)
            {
                Distance hi = this.InstrumnetHeightData.HeightTrue;
                // A missing instrument or target height counts as 0. For example, Zi 10.0 + HI 1.5
                // + VD 2.0 - target 1.6 = 11.9.
                double instHeight = hi.HasValue ? (double)hi : 0.0;
                double targetHeight = tsRawData.TargetHeight.HasValue ? (double)tsRawData.TargetHeight : 0.0;
                z = (Distance)((double)this.InstrumentCoordinate.Z + instHeight + (double)vd - targetHeight);
            }
            return new Coordinate(n, e, z);
        }

        /// <summary>
        /// 衛星測位の観測値から平面直角座標を求める。
        /// 高さは楕円体高からジオイド高（ジオイドファイルがある場合）とアンテナ高を引いたものです。
        /// 変換できない場合は空の座標を返します。
        /// </summary>
        /// <param name="coordinateSystemNo">平面直角座標系の系番号</param>
        /// <param name="gnssRawData">衛星測位の観測値</param>
        /// <param name="geoidFilePath">ジオイドファイル</param>
        public Coordinate GetTargetCoordinate(int coordinateSystemNo, GNSSRawData gnssRawData, string geoidFilePath)
        {
            if (gnssRawData == null || !gnssRawData.PositionLatitude.HasValue || !gnssRawData.PositionLongitude.HasValue)
            {
                return new Coordinate();
            }
            double? north = null;
            double? scale = null;
            double x, y;
            // The conversion's north and scale outputs start as null and are not used afterwards;
            // only x and y are kept.
            if (!CoordinateManager.GetInstance().Examination_BLtoXY(coordinateSystemNo, gnssRawData.PositionLatitude, gnssRawData.PositionLongitude, out x, out y, ref north, ref scale))
            {
                return new Coordinate();
            }
            Distance z = Distance.DataEmpty;
            if (gnssRawData.PositionWgsHgt.HasValue)
            {
                double antenna = gnssRawData.AntennaTotalHeight.HasValue ? (double)gnssRawData.AntennaTotalHeight : 0.0;
                // Height is ellipsoid height minus geoid height minus antenna height; for example,
                // 50.0 - 38.0 - 1.8 = 10.2. Without a geoid file the geoid term is 0, and without
                // ellipsoid height Z stays empty.
                z = (Distance)((double)gnssRawData.PositionWgsHgt - GetGeoidHeight(gnssRawData.PositionLatitude, gnssRawData.PositionLongitude, geoidFilePath) - antenna);
            }
            // x is used as N and y as E, following the argument order of the Coordinate
            // constructor in the TS overload.
            return new Coordinate((Distance)x, (Distance)y, z);
        }

        /// <summary>
        /// 平面直角座標の目標点を衛星測位で観測した場合の観測値を逆算する（デバッグ観測用）。
        /// 楕円体高は Z にジオイド高とアンテナ高を足したものです。変換できない場合は空の観測値です。
        /// </summary>
        /// <param name="coordinateSystemNo">平面直角座標系の系番号</param>
        /// <param name="coord">目標点座標</param>
        /// <param name="antennaTotalHeight">アンテナ高</param>
        /// <param name="geoidFilePath">ジオイドファイル</param>
        public static GNSSRawData GetGNSSRawData(int coordinateSystemNo, Coordinate coord, Distance antennaTotalHeight, string geoidFilePath)
        {
            GNSSRawData rawData = new GNSSRawData();
            // Without 2D coordinates, or when the conversion fails, an empty GNSSRawData is
            // returned rather than null.
            if (!coord.IsExist2D())
            {
                return rawData;
            }
            double? north = null;
            double? scale = null;
            double lat, lon;
            if (!CoordinateManager.GetInstance().Examination_XYtoBL(coordinateSystemNo, coord.N, coord.E, out lat, out lon, ref north, ref scale))
            {
                return rawData;
            }
            double antenna = antennaTotalHeight.HasValue ? (double)antennaTotalHeight : 0.0;
            // A missing Z is used as 0. The reverse of 10.2 with geoid 38.0 and antenna 1.8 is
            // 50.0, matching the forward conversion.
            double z = coord.Z.HasValue ? (double)coord.Z : 0.0;
            Distance wgsHgt = (Distance)(z + GetGeoidHeight(lat, lon, geoidFilePath) + antenna);
            rawData.SetCoordinate((Angle)lat, (Angle)lon, wgsHgt);
            // The ground height is Z plus the geoid height without the antenna term, so it differs
            // from the ellipsoid height by exactly the antenna height.
            rawData.SetGroundCoordinate((Angle)lat, (Angle)lon, (Distance)(z + GetGeoidHeight(lat, lon, geoidFilePath)));
            rawData.AntennaHeight = antennaTotalHeight;
            rawData.AntennaTotalHeight = antennaTotalHeight;
            // The timestamp is the current UTC time, not a time taken from any observation.
            rawData.SetTimeStamp(DateTime.UtcNow);
            return rawData;
        }

        /// <summary>
        /// ジオイド高（ジオイドファイルが無い、または範囲外の場合は 0）
        /// </summary>
        private static double GetGeoidHeight(double lat, double lon, string geoidFilePath)
        {
            double geoid;
            // Both a blank path and a failed lookup give 0, so a height then comes out as
            // ellipsoid height minus antenna height.
            if (!string.IsNullOrEmpty(geoidFilePath) &&
                CoordinateManager.GetInstance().GetGeoidHeight(lat, lon, out geoid, geoidFilePath))
            {
                return geoid;
            }
            return 0.0;
        }
        #endregion
    }
}
