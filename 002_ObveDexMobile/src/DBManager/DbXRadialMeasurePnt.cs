/*
 * Wraps one XRadialMeasurePnt row and finds the measure point made from a given TS or GNSS
 * observation. Both finders build a single-column condition and share SearchFirst, which orders by
 * key and wraps the first row.
 */
namespace ObveDex.Mobile.DBManager
{
  /// <summary>道路横断(放射)測量の計測点</summary>
  /// <remarks>
  /// One measured point of a radial cross-section survey station (XRadialMeasurePntsID), made from
  /// a TS or a GNSS observation; its poles are rows of XRadialMeasurePole.
  /// </remarks>
  public class DbXRadialMeasurePnt
  {
    /// <summary>
    /// Row behind the two properties.
    /// </summary>
    private Tables.TblXRadialMeasurePnt tblXRadialMeasurePntField;

    public DbXRadialMeasurePnt()
    {
      tblXRadialMeasurePntField = new Tables.TblXRadialMeasurePnt();
    }

    internal DbXRadialMeasurePnt(Tables.TblXRadialMeasurePnt tblXRadialMeasurePnt)
    {
      tblXRadialMeasurePntField = tblXRadialMeasurePnt;
    }

    public int XRadialMeasurePntID
    {
      get { return tblXRadialMeasurePntField.XRadialMeasurePntID; }
      internal set { tblXRadialMeasurePntField.XRadialMeasurePntID = value; }
    }

    public int XRadialMeasurePntsID
    {
      get { return tblXRadialMeasurePntField.XRadialMeasurePntsID; }
      set { tblXRadialMeasurePntField.XRadialMeasurePntsID = value; }
    }

    /// <summary>TS観測から計測点を検索する (null: none)</summary>
    public static DbXRadialMeasurePnt SearchDbByTSRawID(DBConnection dbConnection, int tsRawID)
    {
      return SearchFirst(dbConnection, SqlHelper.MakeID("TSRawID", tsRawID));
    }

    /// <summary>GNSS観測から計測点を検索する (null: none)</summary>
    public static DbXRadialMeasurePnt SearchDbByGPSRawID(DBConnection dbConnection, int gpsRawID)
    {
      return SearchFirst(dbConnection, SqlHelper.MakeID("GPSRawID", gpsRawID));
    }

    private static DbXRadialMeasurePnt SearchFirst(DBConnection dbConnection, string searchCondition)
    {
      // Key order makes the first row the match with the lowest key when an observation yields
      // several points. A null list yields null.
      var list = Tables.TblXRadialMeasurePnt.SearchDB(dbConnection, searchCondition, "XRadialMeasurePntID ASC");
      return (list != null) ? new DbXRadialMeasurePnt(list[0]) : null;
    }
  }
}
