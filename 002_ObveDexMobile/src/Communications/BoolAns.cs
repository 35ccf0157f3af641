using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// 対応可否の判定値
    /// </summary>
    /// <remarks>
    /// ConstApiTS.IsSupoprtedTargetType gives the target type when the sensor supports it and
    /// TargetType_None when it does not, so "not supported" (NG) is that value.
    /// </remarks>
    internal static class BoolAns
    {
        /// <summary>
        /// 非対応
        /// </summary>
        public const TargetType NG = TargetType.TargetType_None;
    }
}
