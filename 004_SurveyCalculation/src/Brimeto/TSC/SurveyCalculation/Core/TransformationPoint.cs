/*
 * A DimensionedCoordinateWithUse that also stores a horizontal distance, horizontal direction and
 * height difference in a TransformationPointProxy. The inherited use flags and dimension go
 * through the same proxy. The station setup adds each point's Proxy to a TransformationPointVector
 * for the calculation.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class TransformationPoint : DimensionedCoordinateWithUse
  {
    internal new TransformationPointProxy Proxy
    {
      get { return (TransformationPointProxy)base.Proxy; }
    }
    
    public TransformationPoint()
      : base(new TransformationPointProxy())
    {
    }

    internal TransformationPoint(TransformationPointProxy proxy)
      : base(proxy)
    {
    }

    public double HorizontalDistance
    {
      get 
      {
        return Proxy.getHorizontalDistance();
      }
      set 
      {
        Proxy.setHorizontalDistance(value);
      }
    }

    public double HorizontalDirection
    {
      get 
      {
        return Proxy.getHorizontalDirection();
      }
      set 
      {
        Proxy.setHorizontalDirection(value);
      }
    }

    public double HeightDifference
    {
      get 
      {
        return Proxy.getHeightDifference();
      }
      set 
      {
        Proxy.setHeightDifference(value);
      }
    }
  }
}
