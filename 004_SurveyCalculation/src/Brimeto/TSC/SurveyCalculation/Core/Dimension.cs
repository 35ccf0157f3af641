/*
 * Public dimension values; DimensionedCoordinate maps each one to its DimensionProxy counterpart.
 */
using Brimeto.TSC.SurveyCalculation;
namespace Brimeto.TSC.SurveyCalculation.Core
{
    public enum Dimension
    {
        D0 = 0,
        D1 = 1,
        D2 = 2,
        D3 = 3,
    }
}
