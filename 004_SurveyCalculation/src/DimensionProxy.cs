/// <summary>
/// Proxy-side dimension values that DimensionedCoordinate maps to Dimension.
/// </summary>
public enum DimensionProxy
{
    D_0,
    D_1,
    D_2,
    D_3
}
