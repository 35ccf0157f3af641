/*
 * Adds a Dimension to Coordinate by keeping a per-instance MappingTable between Dimension and
 * DimensionProxy. Both constructors end in the internal one, which fills the table, so Dimension
 * works for every instance. For example, setting Dimension.D2 sends DimensionProxy.D_2 to the
 * proxy, and reading D_2 back yields D2.
 */
namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class DimensionedCoordinate : Coordinate
  {
    internal DimensionedCoordinateProxy Proxy
    {
      get { return (DimensionedCoordinateProxy) base.Proxy; }
    }

    public DimensionedCoordinate()
      : this(new DimensionedCoordinateProxy())
    {
    }

    private readonly MappingTable<Dimension, DimensionProxy> _table = new MappingTable<Dimension, DimensionProxy>();

    internal DimensionedCoordinate(DimensionedCoordinateProxy proxy)
      : base(proxy)
    {
      _table.Add(Dimension.D0, DimensionProxy.D_0);
      _table.Add(Dimension.D1, DimensionProxy.D_1);
      _table.Add(Dimension.D2, DimensionProxy.D_2);
      _table.Add(Dimension.D3, DimensionProxy.D_3);
    }
    
    public virtual Dimension Dimension { 
      get { return _table.Map(Proxy.getDimension()); }
      set { Proxy.setDimension(_table.Map(value)); }
    }
  }
}
