/*
 * Holds an instrument height as entered, the horizontal and vertical offsets of its measuring
 * point, and which point the height was measured to, and converts between the entered height and
 * the true height. Values come in through the constructors, the Copy overloads (from another
 * instance or from DbStation/DbTkStation records), SetInstrumentHeight, or GetCalcOffset, which
 * derives the offsets from the connected instrument's model number. HeightTrue and CalcTrueHeith
 * apply the CalcTrueHeight geometry only when the type is BottomNotch, and CalcNotchHeight runs
 * the same geometry backwards. ReadReg and WriteReg exchange only the measurement type with the
 * stored settings.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using System;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 器械高情報クラス
    /// </summary>
    public class InstrumnetHeightData
    {
        /// <summary>
        /// 標示高(入力値)
        /// </summary>
        public Distance Height { get; set; } = (Distance)0d;
        /// <summary>
        /// 水平オフセット
        /// </summary>
        public Distance OffsetHorizontal { get; private set; } = (Distance)0d;
        /// <summary>
        /// 垂直オフセット
        /// </summary>
        public Distance OffsetVertical { get; private set; } = (Distance)0d;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InstrumnetHeightData()
        {
            // Clear also sets the type to TrueHeight, which the property initializers leave at the
            // enum's default, so a new instance reports HeightTrue equal to Height.
            Clear();
        }
        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="input">コピー元</param>
        public InstrumnetHeightData(InstrumnetHeightData input)
        {
            // Copies the four values field by field; a null input throws NullReferenceException as
            // soon as its Height is read.
            Copy(input);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="input">DBStation情報</param>
        public InstrumnetHeightData(DbStation input)
        {
            // Takes Hi and the two HiOffset fields of the station record, so the offsets saved
            // with the station are restored along with the height.
            Copy(input);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="input">DBTkStation情報</param>
        public InstrumnetHeightData(DbTkStation input)
        {
            // Same mapping as the DbStation overload, reading the identically named fields of the
            // DbTkStation record.
            Copy(input);
        }
        /// <summary>
        /// 真高
        /// </summary>
        public Distance HeightTrue
        {
            get
            {
                // Recomputed on every read from the current Height, offsets and type, so it
                // follows any later setter, Copy or GetCalcOffset call.
                return CalcTrueHeith();
            }
        }

        /// <summary>
        /// 器械高計測点区分
        /// </summary>
        public HeightMeasurementType HeightMeasurementType { get; set; }

        /// <summary>
        /// オフセットを持つか
        /// </summary>
        public bool HasOffset
        {
            get
            {
                // True only when both offsets are non-zero; GetOffset always yields either both
                // zero or both non-zero.
                return OffsetHorizontal != (Distance)0d && OffsetVertical != (Distance)0d;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Clear()
        {
            Height = (Distance)0d;
            OffsetHorizontal = (Distance)0d;
            OffsetVertical = (Distance)0d;
            // TrueHeight makes HeightTrue return Height unchanged, so the zeroed offsets are never
            // applied.
            HeightMeasurementType = HeightMeasurementType.TrueHeight;
        }

        /// <summary>
        /// 値コピー
        /// </summary>
        /// <param name="input">コピー元</param>
        public void Copy(InstrumnetHeightData input)
        {
            Height = input.Height;
            OffsetHorizontal = input.OffsetHorizontal;
            OffsetVertical = input.OffsetVertical;
            HeightMeasurementType = input.HeightMeasurementType;
        }
        /// <summary>
        /// 値コピー
        /// </summary>
        /// <param name="input">DBStation情報</param>
        public void Copy(DbStation input)
        {
            // Hi is the entered height, not the true height; the true height is always recomputed
            // from these fields.
            Height = input.Hi;
            OffsetHorizontal = input.HiOffsetHorizontal;
            OffsetVertical = input.HiOffsetVertical;
            HeightMeasurementType = input.HeightMeasurementType;
        }
        /// <summary>
        /// 値コピー
        /// </summary>
        /// <param name="input">DBTkStation情報</param>
        public void Copy(DbTkStation input)
        {
            Height = input.Hi;
            OffsetHorizontal = input.HiOffsetHorizontal;
            OffsetVertical = input.HiOffsetVertical;
            HeightMeasurementType = input.HeightMeasurementType;
        }
        /// <summary>
        /// 環境設定保存器械高計測点区分で上書き
        /// </summary>
        public void ReadReg()
        {
            // Only the measurement type comes from the stored settings; height and offsets keep
            // their current values.
            InstrumentHeightWayPrmIO reg = new InstrumentHeightWayPrmIO();
            reg.Read();
            HeightMeasurementType = reg.HeightMeasurementType;
        }
        /// <summary>
        /// 環境設定保存器械高計測点区分に書き込み
        /// </summary>
        public void WriteReg()
        {
            InstrumentHeightWayPrmIO reg = new InstrumentHeightWayPrmIO();
            // Loads the stored settings before changing the type, so that only the type differs in
            // what Write saves back.
            reg.Read();
            reg.HeightMeasurementType = HeightMeasurementType;
            reg.Write();
        }
        /// <summary>
        /// オフセット値取得
        /// </summary>
        /// <param name="tsControl"></param>
        public void GetCalcOffset(TSControl tsControl)
        {
            // In data recorder mode nothing changes: offsets and type keep whatever Copy or
            // SetInstrumentHeight gave them.
            if (TSControl.IsDataRecorderMode == false)
            {
                // Offsets are taken from the model only when sensor data exists and reports
                // Connected.
                if (tsControl != null && tsControl.SensorData != null && tsControl.SensorData.ConnectionState == TSControl.TConnectionState.Connected)
                {
                    Distance offH;
                    Distance offV;
                    GetOffset(tsControl.ModelNumber, out offH, out offV);
                    OffsetHorizontal = offH;
                    OffsetVertical = offV;
                    // Both zero means GetOffset matched no series for this model, so the type
                    // falls back to TrueHeight and the entered height is used as is.
                    if (offH == (Distance)0d && offV == (Distance)0d)
                    {
                        HeightMeasurementType = HeightMeasurementType.TrueHeight;
                    }
                }
                else
                {
                    // Without a connected instrument, offsets are set only when the debug setting
                    // is on, using the fixed model number 845; otherwise they stay as they were,
                    // and the type is not touched on this path.
                    DebugPrmIO debug = new DebugPrmIO();
                    debug.Read();
                    if (debug.IsDebug)
                    {
                        Distance offH;
                        Distance offV;
                        GetOffset(845, out offH, out offV);
                        OffsetHorizontal = offH;
                        OffsetVertical = offV;
                    }
                }
            }
        }
        /// <summary>
        /// 機種毎のオフセット値取得
        /// </summary>
        /// <param name="modelNumber">機種番号</param>
        /// <param name="offsetHorizontal">水平方向のオフセット値</param>
        /// <param name="offsetVertical">垂直方向のオフセット値</param>
        private static void GetOffset(int modelNumber, out Distance offsetHorizontal, out Distance offsetVertical)
        {
            // Series checks run in order and the first match wins; four of the five known series
            // share 0.158 vertical and 0.085 horizontal.
            if (TSControl.IsSXSeries(modelNumber))
            {
                offsetVertical = (Distance)0.13803;   // TrueHeigtの測定でオフセットを減算します。
                offsetHorizontal = (Distance)0.1398;  // TrueHeigtの測定でオフセットを減算します。
            }
            else if (TSControl.IsFocusSeries(modelNumber))
            {
                offsetVertical = (Distance)0.158;     // TrueHeigtの測定でオフセットを減算します。
                offsetHorizontal = (Distance)0.085;   // TrueHeigtの測定でオフセットを減算します。
            }
            else if (TSControl.IsSSeries(modelNumber))                                  // Sシリーズ
            {
                offsetVertical = (Distance)0.158;     // TrueHeigtの測定でオフセットを減算します。
                offsetHorizontal = (Distance)0.085;   // TrueHeigtの測定でオフセットを減算します。
            }
            else if (TSControl.IsSPSSeries(modelNumber))        // SPSシリーズ
            {
                offsetVertical = (Distance)0.158;     // TrueHeigtの測定でオフセットを減算します。
                offsetHorizontal = (Distance)0.085;   // TrueHeigtの測定でオフセットを減算します。
            }
            else if (TSControl.IsRTSSeries(modelNumber))        // RTSシリーズ
            {
                offsetVertical = (Distance)0.158;     // TrueHeigtの測定でオフセットを減算します。
                offsetHorizontal = (Distance)0.085;   // TrueHeigtの測定でオフセットを減算します。
            }
            else
            {   // 不明
                // Unknown models get zero offsets, which GetCalcOffset treats as a model without
                // an offset.
                offsetVertical = (Distance)0d;
                offsetHorizontal = (Distance)0d;
            }
        }
        /// <summary>
        /// 器械高設定
        /// </summary>
        /// <param name="height">器械高</param>
        /// <param name="offsetHorizontal">オフセット水平</param>
        /// <param name="offsetVertical">オフセット垂直</param>
        /// <param name="heightMeasurementType">器械高計測点区分</param>
        public void SetInstrumentHeight(Distance height, Distance offsetHorizontal, Distance offsetVertical, HeightMeasurementType heightMeasurementType)
        {
            Height = height;
            OffsetHorizontal = offsetHorizontal;
            OffsetVertical = offsetVertical;
            HeightMeasurementType = heightMeasurementType;
        }
        /// <summary>
        /// 器械高をダミー設定
        /// </summary>
        public void SetInstrumentDummy()
        {
            Height = (Distance)0d;
            OffsetHorizontal = (Distance)0d;
            OffsetVertical = (Distance)0d;
            HeightMeasurementType = HeightMeasurementType.TrueHeight;
        }
        /// <summary>
        /// 器械高計測点をハーフ高に変換
        /// </summary>
        /// <returns>ハーフ高</returns>
        public Distance CalcTrueHeith()
        {
            // Any type other than TrueHeight or BottomNotch falls through to the final return and
            // yields Height unchanged.
            switch (HeightMeasurementType)
            {
                // 地上高
                case HeightMeasurementType.TrueHeight:
                    return Height;
                // 器械高
                case HeightMeasurementType.BottomNotch:
                    return (Distance)CalcTrueHeight((double)Height, OffsetHorizontal, OffsetVertical);
            }
            return Height;
        }
        /// <summary>
        /// 器械高計測点をハーフ高に変換
        /// </summary>
        /// <param name="height">変換する器械高</param>
        /// <returns>地上高</returns>
        public Distance CalcTrueHeith(Distance height)
        {
            // Uses this instance's type and offsets on a height supplied by the caller, leaving
            // the stored Height untouched.
            switch (HeightMeasurementType)
            {
                // 地上高
                case HeightMeasurementType.TrueHeight:
                    return height;
                // 器械高
                case HeightMeasurementType.BottomNotch:
                    return (Distance)CalcTrueHeight((double)height, OffsetHorizontal, OffsetVertical);
            }
            return height;
        }
        /// <summary>
        /// 指定された器械高をハーフ高に変換
        /// </summary>
        /// <param name="notchHeigh">器械高又は目標高</param>
        /// <param name="offsetHorizontal">平面距離の補正値</param>
        /// <param name="offsetVertical">高さ方向の補正値</param>
        /// <returns>地上高</returns>
        public static double CalcTrueHeight(double notchHeigh, Distance offsetHorizontal, Distance offsetVertical)
        {
            // 標示高(器械高)^2
            double powNotchHeigh = Math.Pow(notchHeigh, 2);
            // 平面距離^2
            double powOffsetHorizontal = Math.Pow((double)offsetHorizontal, 2);
            // minusになったとき0
            if (powNotchHeigh - powOffsetHorizontal < 0)
            {
                // If offH exceeds the entered height there is no right triangle, and 0 is returned
                // rather than offV, e.g. height 0.05 with offH 0.085.
                return 0;
            }
            // Treats the entered height as the hypotenuse of a right triangle with horizontal leg
            // offH, then adds offV: for 1.500, 0.085 and 0.158, 2.25 − 0.007225 = 2.242775, root ≈
            // 1.49759, result ≈ 1.65559.
            return (double)(offsetVertical + (Distance)Math.Sqrt(powNotchHeigh - powOffsetHorizontal));
        }
        /// <summary>
        /// ハーフ高を器械高計測点に変換
        /// </summary>
        /// <param name="verticalHeight">地上高</param>
        /// <returns>器械高計測点</returns>
        public Distance CalcNotchHeight(Distance verticalHeight)
        {
            // Applies the inverse of the BottomNotch conversion with this instance's offsets,
            // whatever HeightMeasurementType is set.
            return (Distance)CalcNotchHeight((double)verticalHeight, OffsetHorizontal, OffsetVertical);
        }
        /// <summary>
        /// 指定されたハーフ高を器械高計測点に変換
        /// </summary>
        /// <param name="verticalHeight">地上高</param>
        /// <param name="offsetHorizontal">平面距離の補正値</param>
        /// <param name="offsetVertical">高さ方向の補正値</param>
        /// <returns>器械高計測点</returns>
        public static double CalcNotchHeight(double verticalHeight, Distance offsetHorizontal, Distance offsetVertical)
        {
            // Subtracts offV, then takes the hypotenuse with offH: from 1.65559, 1.49759² +
            // 0.007225 = 2.25, giving back 1.500; since the difference is squared, a true height
            // below offV still gives a positive result.
            return Math.Sqrt(Math.Pow((double)((Distance)verticalHeight - offsetVertical), 2) + Math.Pow((double)offsetHorizontal, 2));
        }
    }
}
