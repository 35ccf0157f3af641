/*
 * Public stationing type values; Station maps each one to its StationingTypeProxy counterpart.
 */
using Brimeto.TSC.SurveyCalculation;
namespace Brimeto.TSC.SurveyCalculation.Core
{
    public enum StationingType
    {
        KnownStation = 0,
        ResectionHelmert = 1,
        ResectionSinglePointAdjustment = 2,
        EccentricStation = 3,
    }
}
