/*
 * Wraps a station proxy holding stationing type, height and PPM correction. The constructor fills
 * a per-instance MappingTable linking each StationingType to its StationingTypeProxy, so Type
 * converts in both directions. For example, setting ResectionHelmert stores ST_Resection_Helmert,
 * and reading that back yields ResectionHelmert.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class Station : ProxyObject
  {
    internal StationProxy Proxy { get; set; }

    public Station()
    {
      Proxy = new StationProxy();
      _table.Add(StationingType.KnownStation, StationingTypeProxy.ST_KnownStation);
      _table.Add(StationingType.ResectionHelmert, StationingTypeProxy.ST_Resection_Helmert);
      _table.Add(StationingType.ResectionSinglePointAdjustment, StationingTypeProxy.ST_Resection_SinglePointAdjustment);
      _table.Add(StationingType.EccentricStation, StationingTypeProxy.ST_Eccentric_Station);
    }

    private readonly MappingTable<StationingType, StationingTypeProxy> _table = new MappingTable<StationingType, StationingTypeProxy>();
        
    public virtual StationingType Type
    {
      get { return _table.Map(Proxy.getStationingType()); }
      set { Proxy.setStationingType(_table.Map(value)); }
    }

    public virtual double Height
    {
      get { return Proxy.getHeight(); }
      set { Proxy.setHeight(value); }
    }

    public virtual PPMCorrection PPMCorrection
    {
      // Each read builds a new wrapper around the proxy's current object. Setting null throws
      // NullReferenceException on value.Proxy.
      get { return new PPMCorrection(Proxy.getPPMCorrection()); }
      set { Proxy.setPPMCorrection(value.Proxy); }
    }
  }
}
