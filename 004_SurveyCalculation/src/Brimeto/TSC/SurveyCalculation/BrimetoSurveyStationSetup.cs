/*
 * Wraps a station setup proxy and converts between the public Core types and their proxies in both
 * directions. The constructor builds the proxy from the station's proxy and three flags. The
 * setters pass on a priori settings, a height weight distance, a known station coordinate and
 * transformation points. CalculateStationing, the residual methods and AddNeighborHoodAdjustment
 * wrap what the proxy returns in new public objects. No state besides the proxy is kept here.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.TSC.SurveyCalculation
{
  using APrioriSettings = Core.APrioriSettings;
  using Coordinate = Core.Coordinate;
  using CoordinateResidual = Core.CoordinateResidual;
  using ProxyObject = Core.ProxyObject;
  using ReducedMeasurement = Core.ReducedMeasurement;
  using ReducedMeasurementResidual = Core.ReducedMeasurementResidual;
  using TransformationPoint = Core.TransformationPoint;
  using Station = Core.Station;
  using StationingResult = Core.StationingResult;

  public class BrimetoSurveyStationSetup : ProxyObject
  {
    internal BrimetoSurveyStationSetupProxy Proxy { get; set; }

    public BrimetoSurveyStationSetup(Station station, bool fixScale, bool doPlane, bool doHeight)
    {
      this.Proxy = new BrimetoSurveyStationSetupProxy(station.Proxy, fixScale, doPlane, doHeight);
    }
    public void SetAPrioriSettings(APrioriSettings aPrioriSettings)
    {
      Proxy.SetAPrioriSettings(aPrioriSettings.Proxy);
    }

    public void SetHeightWeightDistance(double heightWeightDistance)
    {
      Proxy.setHeightWeightDistance(heightWeightDistance);
    }

    public void SetKnownStation(Coordinate stationCoordinate)
    {
      Proxy.SetKnownStation(stationCoordinate.Proxy);
    }

    /// <summary>
    /// The sequence is enumerated once, here, and each point's proxy is added to a
    /// TransformationPointVector in input order. An empty sequence sends an empty vector, and a
    /// null element throws NullReferenceException on point.Proxy.
    /// </summary>
    public void SetTransformationPoints(IEnumerable<TransformationPoint> transformationPoints)
    {
      var points = new TransformationPointVector();
      foreach (TransformationPoint point in transformationPoints)
      {
        points.Add(point.Proxy);
      }
      Proxy.SetTransformationPoints(points);
    }

    public StationingResult CalculateStationing()
    {
      return new StationingResult(this.Proxy.CalculateStationing());
    }

    public IEnumerable<ReducedMeasurementResidual> GetTransformationPointResiduals()
    {
      return 
        Proxy.GetTransformationPointResiduals().
        Select((residual) => new ReducedMeasurementResidual(residual)).
        ToList();
    }

    /// <summary>
    /// Unlike the transformation point residuals, this result is not materialized. The proxy call
    /// happens now, but each enumeration wraps the residuals again in new CoordinateResidual
    /// objects.
    /// </summary>
    public IEnumerable<CoordinateResidual> GetCoordinateResiduals()
    {
      return
        Proxy.GetCoordinateResiduals().
        Select((residual) => new CoordinateResidual(residual));
    }

    public Coordinate AddNeighborHoodAdjustment(Coordinate coordinate, double weightExponent)
    {
      return new Coordinate(Proxy.AddNeighborHoodAdjustment(coordinate.Proxy, weightExponent));
    }
  }
}
