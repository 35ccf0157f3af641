/*
 * Holds one total-station observation: horizontal angle, zenith angle and slope distance, the
 * horizontal distances derived from them, and target height, prism constant, weather values,
 * accuracy, target type and offset. The observed values have private setters. They change only
 * through SetData, SetAngle, SetSlopeDistance and SetHorizontalDistance, which keep the horizontal
 * distances in step with slope distance and zenith angle. Copy copies every field and builds new
 * face-one and face-two objects, and Empty resets every field. CalcTSRawData works the other way
 * round: it derives the observation that two coordinates would produce.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// TS（トータルステーション）の観測生データ 1 件。
    /// 水平角・鉛直角（天頂角）・斜距離と、目標高・プリズム定数・気象補正・精度・目標種類を持ちます。
    /// 正反観測の場合は、平均値を自身に、正の観測を TSRawData1、反の観測を TSRawData2 に持ちます。
    /// </summary>
    public class TSRawData : BaseRawData
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ（空の観測データ）
        /// </summary>
        public TSRawData()
        {
            // Empty also calls ClearBase, so the base class fields start cleared too.
            Empty();
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="input">コピー元（null の場合は空）</param>
        public TSRawData(TSRawData input)
        {
            Copy(input);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 水平角
        /// </summary>
        public Angle HorizontalAngle { get; private set; }

        /// <summary>
        /// 鉛直角（天頂角）
        /// </summary>
        public Angle VerticalAngle { get; private set; }

        /// <summary>
        /// 斜距離
        /// </summary>
        public Distance SlopeDistance { get; private set; }

        /// <summary>
        /// 水平距離（器械点の補正を適用したもの）
        /// </summary>
        public Distance HorizontalDistance { get; private set; }

        /// <summary>
        /// 水平距離（補正なし、斜距離と鉛直角から求めたもの）
        /// </summary>
        public Distance HorizontalDistanceEx { get; private set; }

        /// <summary>
        /// 目標高
        /// </summary>
        public Distance TargetHeight { get; set; }

        /// <summary>
        /// プリズム定数
        /// </summary>
        public Distance PrismConst { get; set; }

        /// <summary>
        /// 気温
        /// </summary>
        public Temperature Temperature { get; set; }

        /// <summary>
        /// 気圧
        /// </summary>
        public Pressure Pressure { get; set; }

        /// <summary>
        /// 気象補正値（PPM）
        /// </summary>
        public double PPM { get; set; }

        /// <summary>
        /// 測距精度
        /// </summary>
        public MeasureAccuracy Accuracy { get; set; }

        /// <summary>
        /// 目標の種類
        /// </summary>
        public MeasureTarget TargetType { get; set; }

        /// <summary>
        /// オフセット観測の情報（通常の観測は OffsetTypes.BASE）
        /// </summary>
        public DbOffset Offset { get; set; }

        /// <summary>
        /// 正反観測の水平角の較差（正反観測でない場合は DataEmpty）
        /// </summary>
        public Angle DeltaF1F2 { get; set; }

        /// <summary>
        /// 正反観測の正の観測（正反観測でない場合は null）
        /// </summary>
        public TSRawData TSRawData1 { get; set; }

        /// <summary>
        /// 正反観測の反の観測（正反観測でない場合は null）
        /// </summary>
        public TSRawData TSRawData2 { get; set; }

        /// <summary>
        /// 水平角・鉛直角・斜距離のいずれも無い場合は true
        /// </summary>
        public bool IsEmpty
        {
            get { return !HorizontalAngle.HasValue && !VerticalAngle.HasValue && !SlopeDistance.HasValue; }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 観測値のコピー
        /// </summary>
        /// <param name="input">コピー元（null の場合は空にする）</param>
        public void Copy(TSRawData input)
        {
            // A null source gives an empty record instead of an exception, which the copy
            // constructor relies on when passed null.
            if (input == null)
            {
                Empty();
                return;
            }
            CopyBase(input);
            this.HorizontalAngle = input.HorizontalAngle;
            this.VerticalAngle = input.VerticalAngle;
            this.SlopeDistance = input.SlopeDistance;
            this.HorizontalDistance = input.HorizontalDistance;
            this.HorizontalDistanceEx = input.HorizontalDistanceEx;
            this.TargetHeight = input.TargetHeight;
            this.PrismConst = input.PrismConst;
            this.Temperature = input.Temperature;
            this.Pressure = input.Pressure;
            this.PPM = input.PPM;
            this.Accuracy = input.Accuracy;
            this.TargetType = input.TargetType;
            this.Offset = new DbOffset(input.Offset);
            this.DeltaF1F2 = input.DeltaF1F2;
            // Face observations are copied through the copy constructor, and so recursively, so
            // the copy does not share them with the source.
            this.TSRawData1 = (input.TSRawData1 == null) ? null : new TSRawData(input.TSRawData1);
            this.TSRawData2 = (input.TSRawData2 == null) ? null : new TSRawData(input.TSRawData2);
        }

        /// <summary>
        /// 空にする（観測値は DataEmpty、目標はプリズム、精度は標準）
        /// </summary>
        public void Empty()
        {
            ClearBase();
            this.HorizontalAngle = Angle.DataEmpty;
            this.VerticalAngle = Angle.DataEmpty;
            this.SlopeDistance = Distance.DataEmpty;
            this.HorizontalDistance = Distance.DataEmpty;
            this.HorizontalDistanceEx = Distance.DataEmpty;
            this.TargetHeight = Distance.DataEmpty;
            this.PrismConst = Distance.DataEmpty;
            this.Temperature = Temperature.DataEmpty;
            this.Pressure = Pressure.DataEmpty;
            // PPM is a plain double, so an empty value is stored as 0 rather than DataEmpty.
            this.PPM = 0.0;
            this.Accuracy = MeasureAccuracy.Normal;
            this.TargetType = MeasureTarget.Prism;
            this.Offset = new DbOffset();
            this.DeltaF1F2 = Angle.DataEmpty;
            // Null face observations mark the record as not being a face-one/face-two pair.
            this.TSRawData1 = null;
            this.TSRawData2 = null;
        }

        /// <summary>
        /// 観測値をセットする（観測日時はそのまま）。
        /// 水平距離は斜距離と鉛直角から求め直します。
        /// </summary>
        /// <param name="ha">水平角</param>
        /// <param name="va">鉛直角（天頂角）</param>
        /// <param name="sd">斜距離</param>
        /// <param name="ht">目標高</param>
        public void SetData(Angle ha, Angle va, Distance sd, Distance ht)
        {
            this.HorizontalAngle = ha;
            this.VerticalAngle = va;
            this.TargetHeight = ht;
            // Called after the angles are set, because it recomputes the horizontal distances from
            // the current VerticalAngle.
            SetSlopeDistance(sd);
        }

        /// <summary>
        /// 観測値と観測日時をセットする
        /// </summary>
        public void SetData(Angle ha, Angle va, Distance sd, Distance ht, DateTime timeStamp)
        {
            SetData(ha, va, sd, ht);
            SetTimeStamp(timeStamp);
        }

        /// <summary>
        /// 角度をセットする（斜距離はそのまま、水平距離は求め直す）
        /// </summary>
        /// <param name="ha">水平角</param>
        /// <param name="va">鉛直角（天頂角）</param>
        public void SetAngle(Angle ha, Angle va)
        {
            this.HorizontalAngle = ha;
            this.VerticalAngle = va;
            // Passing the existing slope distance back through SetSlopeDistance recomputes both
            // horizontal distances for the new zenith angle without changing the distance itself.
            SetSlopeDistance(this.SlopeDistance);
        }

        /// <summary>
        /// 斜距離をセットする。
        /// 鉛直角がある場合は水平距離（補正なし）も sd·sin(VA) で求め直し、無い場合は DataEmpty にします。
        /// </summary>
        /// <param name="sd">斜距離</param>
        public void SetSlopeDistance(Distance sd)
        {
            this.SlopeDistance = sd;
            // Both horizontal distances receive the same uncorrected value here. Any
            // instrument-point correction set earlier through SetHorizontalDistance is
            // overwritten.
            Distance hd = CalcHorizontalDistance(sd, this.VerticalAngle);
            this.HorizontalDistance = hd;
            this.HorizontalDistanceEx = hd;
        }

        /// <summary>
        /// 器械点で求めた水平距離をセットする
        /// </summary>
        /// <param name="horizontalDistanceEx">補正なしの水平距離</param>
        /// <param name="horizontalDistance">補正を適用した水平距離</param>
        public void SetHorizontalDistance(Distance horizontalDistanceEx, Distance horizontalDistance)
        {
            // Unlike SetSlopeDistance, this sets the two distances independently and leaves slope
            // distance and angles alone. It therefore has to be called after any SetData, SetAngle
            // or SetSlopeDistance, which would otherwise overwrite these values.
            this.HorizontalDistanceEx = horizontalDistanceEx;
            this.HorizontalDistance = horizontalDistance;
        }

        /// <summary>
        /// 目標高をセットする
        /// </summary>
        public void SetTargetHeight(Distance ht)
        {
            this.TargetHeight = ht;
        }

        /// <summary>
        /// プリズム定数をセットする
        /// </summary>
        public void SetPrismConst(Distance prismConst)
        {
            this.PrismConst = prismConst;
        }

        /// <summary>
        /// 気温をセットする
        /// </summary>
        public void SetTemperature(Temperature temperature)
        {
            this.Temperature = temperature;
        }

        /// <summary>
        /// 気圧をセットする
        /// </summary>
        public void SetPressure(Pressure pressure)
        {
            this.Pressure = pressure;
        }

        /// <summary>
        /// 気象補正値（PPM）をセットする（値が無い場合は 0）
        /// </summary>
        public void SetPPM(double? ppm)
        {
            this.PPM = ppm ?? 0.0;
        }

        /// <summary>
        /// 測距精度をセットする
        /// </summary>
        public void SetAccuracy(MeasureAccuracy accuracy)
        {
            this.Accuracy = accuracy;
        }

        /// <summary>
        /// 目標の種類をセットする
        /// </summary>
        public void SetTargetType(MeasureTarget targetType)
        {
            this.TargetType = targetType;
        }

        /// <summary>
        /// 斜距離と鉛直角（天頂角）から水平距離を求める。どちらかが無い場合は DataEmpty。
        /// </summary>
        private static Distance CalcHorizontalDistance(Distance sd, Angle va)
        {
            if (!sd.HasValue || !va.HasValue)
            {
                return Distance.DataEmpty;
            }
            // With a zenith angle, the sine gives the horizontal part. For example, 100 at 80°
            // gives 100 × sin 80° ≈ 98.48, and at 90° it gives the full 100.
            return (Distance)((double)sd * Math.Sin(va));
        }

        /// <summary>
        /// 器械点と目標点の座標から、その目標を観測した場合の生データを逆算する。
        /// 水平角は器械点から目標点への方向角、鉛直角は天頂角です。
        /// どちらかの高さが無い場合は水平に視準したもの（天頂角 90°、斜距離 = 水平距離）とします。
        /// </summary>
        /// <param name="instCoord">器械点座標</param>
        /// <param name="instHeight">器械高</param>
        /// <param name="targetCoord">目標点座標</param>
        /// <param name="targetHeight">目標高</param>
        /// <param name="face2">反（第 2 視準面）で観測したものとする場合は true</param>
        /// <returns>逆算した生データ（2次元座標が無い場合は空）</returns>
        public static TSRawData CalcTSRawData(Coordinate instCoord, Distance instHeight, Coordinate targetCoord, Distance targetHeight, bool face2)
        {
            TSRawData result = new TSRawData();
            // Without 2D positions, the result is the empty observation made by the default
            // constructor.
            if (!instCoord.IsExist2D() || !targetCoord.IsExist2D())
            {
                return result;
            }
            double hd = (double)instCoord.CalcHorizontalDistance(targetCoord);
            Angle ha = instCoord.CalcDirectionAngle(targetCoord);
            // When no direction angle can be computed, 0 is used, so the result still has a
            // horizontal angle.
            if (!ha.HasValue)
            {
                ha = (Angle)0.0;
            }
            // These defaults describe a level sight: zenith π/2 and slope distance equal to
            // horizontal distance. They stay in place when either Z is missing.
            double va = Math.PI / 2.0;
            double sd = hd;
            if (instCoord.Z.HasValue && targetCoord.Z.HasValue)
            {
                double hi = instHeight.HasValue ? (double)instHeight : 0.0;
                double ht = targetHeight.HasValue ? (double)targetHeight : 0.0;
                // Height difference between the target and the instrument axis. A missing
                // instrument height or target height counts as 0.
                double vd = ((double)targetCoord.Z + ht) - ((double)instCoord.Z + hi);
                // Worked example: hd = 30 and vd = 40 give sd = 50 and a zenith of atan2(30, 40) ≈
                // 36.87°, a sight pointing upward. A negative vd gives a zenith above 90°.
                sd = Math.Sqrt(hd * hd + vd * vd);
                // When both distances are zero, the level-sight zenith is kept instead of taking
                // atan2(0, 0).
                if (sd > 0.0)
                {
                    va = Math.Atan2(hd, vd);
                }
            }
            if (face2)
            {
                // Face two is the same sight with the telescope transited: the horizontal angle is
                // turned by 180° and normalised, and the zenith becomes 360° minus itself, so
                // 36.87° becomes 323.13°.
                ha = Angle.Normalization((Angle)((double)ha + Math.PI));
                va = 2.0 * Math.PI - va;
            }
            // SetData derives the horizontal distances from sd and the zenith and stores
            // targetHeight as passed. The time stamp is left as the empty record had it.
            result.SetData(ha, (Angle)va, (Distance)sd, targetHeight);
            return result;
        }
        #endregion
    }
}
