/// <summary>
/// Proxy-side stationing values that Station maps to StationingType.
/// </summary>
public enum StationingTypeProxy
{
    ST_KnownStation,
    ST_Resection_Helmert,
    ST_Resection_SinglePointAdjustment,
    ST_Eccentric_Station
}
