/*
 * Extends DimensionedCoordinate with three use flags for horizontal distance, horizontal direction
 * and height difference, all stored in the proxy. Both constructors go through
 * DimensionedCoordinate's internal constructor, so the dimension table is filled here too. Proxy
 * casts the base object to the narrower proxy type, and TransformationPoint narrows it again.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class DimensionedCoordinateWithUse : DimensionedCoordinate
  {
    internal new DimensionedCoordinateWithUseProxy Proxy
    {
      get { return (DimensionedCoordinateWithUseProxy) base.Proxy; }
    }

    public DimensionedCoordinateWithUse()
      : base(new DimensionedCoordinateWithUseProxy())
    {
    }

    internal DimensionedCoordinateWithUse(DimensionedCoordinateWithUseProxy proxy)
      : base(proxy)
    {
    }
    
    public bool UseHorizontalDistance
    {
      get { return Proxy.getUseHorizontalDistance(); }
      set { Proxy.setUseHorizontalDistance(value); }
    }

    public bool UseHorizontalDirection 
    { 
      get { return Proxy.getUseHorizontalDirection(); } 
      set { Proxy.setUseHorizontalDirection(value); }
    }

    public bool UseHeightDifference
    {
      get { return Proxy.getUseHeightDifference(); }
      set { Proxy.setUseHeightDifference(value); }
    }
  }
}
