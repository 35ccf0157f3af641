/*
 * Carries paired values from the DR side and the TS side (prism constant, target type, averaging,
 * temperature, pressure and vertical-angle zero direction) so that a DoYouSetValuesInTS handler
 * can compare them and decide whether values should be set in the TS. Each pair starts empty or
 * Unknown and changes only through its Set method, which assigns both sides together;
 * UseDataRecorder lets the handler record which side to keep.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Communications.TSControlDR
{
    /// <summary>
    /// TSへ値を設定するかを問い合わせる際のデータ(DR側とTS側の値)
    /// </summary>
    public class DoYouSetData
    {
        /// <summary>
        /// データレコーダ側の値を使用するか
        /// </summary>
        public bool UseDataRecorder { get; set; } = true;

        /// <summary>
        /// Every pair starts as DataEmpty or Unknown so that a consumer can tell which pairs were
        /// never filled; UseDataRecorder is set to true here as well as in its initializer.
        /// </summary>
        public DoYouSetData()
        {
            AverageDR = Distance.DataEmpty;
            AverageTS = Distance.DataEmpty;
            PrismConstDR = Distance.DataEmpty;
            PrismConstTS = Distance.DataEmpty;
            TargetTypeDR = MeasureTarget.Unknown;
            TargetTypeTS = MeasureTarget.Unknown;
            TemperatureDR = Temperature.DataEmpty;
            TemperatureTS = Temperature.DataEmpty;
            PressureDR = Pressure.DataEmpty;
            PressureTS = Pressure.DataEmpty;
            V0DirectionDR = Distance.DataEmpty;
            V0DirectionTS = Distance.DataEmpty;
            UseDataRecorder = true;
        }

        /// <summary>
        /// プリズム定数
        /// </summary>
        public Distance PrismConstDR { get; private set; }

        public Distance PrismConstTS { get; private set; }

        /// <summary>
        /// ターゲット種別
        /// </summary>
        public MeasureTarget TargetTypeDR { get; private set; }

        public MeasureTarget TargetTypeTS { get; private set; }

        /// <summary>
        /// 平均観測回数
        /// </summary>
        public Distance AverageDR { get; private set; }

        public Distance AverageTS { get; private set; }

        /// <summary>
        /// 気温
        /// </summary>
        public Temperature TemperatureDR { get; private set; }

        public Temperature TemperatureTS { get; private set; }

        /// <summary>
        /// 気圧
        /// </summary>
        public Pressure PressureDR { get; private set; }

        public Pressure PressureTS { get; private set; }

        /// <summary>
        /// 鉛直角0方向
        /// </summary>
        public Distance V0DirectionDR { get; private set; }

        public Distance V0DirectionTS { get; private set; }

        /// <summary>
        /// Both sides are assigned in one call; there is no setter for one side alone.
        /// </summary>
        public void SetPrismConst(Distance inputDR, Distance inputTS)
        {
            PrismConstDR = inputDR;
            PrismConstTS = inputTS;
        }

        public void SetTargetType(TsMsrTargetType targetTypeDR, TsMsrTargetType targetTypeTS)
        {
            TargetTypeDR = ConvertTargetType(targetTypeDR);
            TargetTypeTS = ConvertTargetType(targetTypeTS);
        }

        /// <summary>
        /// TARGET_DR maps to DirectReflection and TARGET_RS to RefSheet; TARGET_PR and any other
        /// value fall through to Prism, so an unlisted code reads as Prism rather than Unknown.
        /// </summary>
        private MeasureTarget ConvertTargetType(TsMsrTargetType type)
        {
            switch (type)
            {
                case TsMsrTargetType.TARGET_DR:
                    return MeasureTarget.DirectReflection;
                case TsMsrTargetType.TARGET_RS:
                    return MeasureTarget.RefSheet;
                case TsMsrTargetType.TARGET_PR:
                default:
                    return MeasureTarget.Prism;
            }
        }

        /// <summary>
        /// The averaging count is held in Distance-typed properties and carried over unchanged.
        /// </summary>
        public void SetAverage(Distance averageDR, Distance averageTS)
        {
            AverageDR = averageDR;
            AverageTS = averageTS;
        }

        public void SetTemperature(Temperature temperatureDR, Temperature temperatureTS)
        {
            TemperatureDR = temperatureDR;
            TemperatureTS = temperatureTS;
        }

        public void SetPressure(Pressure pressureDR, Pressure pressureTS)
        {
            PressureDR = pressureDR;
            PressureTS = pressureTS;
        }

        public void SetV0Direction(AngleV0Direction angleV0DirectionDR, AngleV0Direction angleV0DirectionTS)
        {
            // The enum's integer code is cast through double into a Distance, so these properties
            // hold that numeric code and not a length.
            V0DirectionDR = (Distance)(double)(int)angleV0DirectionDR;
            V0DirectionTS = (Distance)(double)(int)angleV0DirectionTS;
        }
    }
}
