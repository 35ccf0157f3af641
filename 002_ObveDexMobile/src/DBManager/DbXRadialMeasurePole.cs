/*
 * Wraps one XRadialMeasurePole row, a pole observed from a radial measure point. Pass-through
 * properties expose its link to that point, its source TS or GNSS observation and its two offsets.
 * Poles are read either one by key, or all poles of one measure point as an array in key order.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>道路横断(放射)測量の標尺</summary>
  /// <remarks>
  /// One pole measured from a radial measure point (XRadialMeasurePntID): its offset across (the
  /// sign gives the side) and height from that point, made from a TS or a GNSS observation.
  /// </remarks>
  public class DbXRadialMeasurePole
  {
    /// <summary>
    /// Backing row; the wrapper holds nothing else.
    /// </summary>
    private Tables.TblXRadialMeasurePole tblXRadialMeasurePoleField;

    public DbXRadialMeasurePole()
    {
      tblXRadialMeasurePoleField = new Tables.TblXRadialMeasurePole();
    }

    internal DbXRadialMeasurePole(Tables.TblXRadialMeasurePole tblXRadialMeasurePole)
    {
      tblXRadialMeasurePoleField = tblXRadialMeasurePole;
    }

    public int XRadialMeasurePoleID
    {
      get { return tblXRadialMeasurePoleField.XRadialMeasurePoleID; }
      internal set { tblXRadialMeasurePoleField.XRadialMeasurePoleID = value; }
    }

    public int XRadialMeasurePntID
    {
      get { return tblXRadialMeasurePoleField.XRadialMeasurePntID; }
      set { tblXRadialMeasurePoleField.XRadialMeasurePntID = value; }
    }

    /// <summary>
    /// Nullable, so either observation link can be absent.
    /// </summary>
    public int? TSRawID
    {
      get { return tblXRadialMeasurePoleField.TSRawID; }
      set { tblXRadialMeasurePoleField.TSRawID = value; }
    }

    public int? GPSRawID
    {
      get { return tblXRadialMeasurePoleField.GPSRawID; }
      set { tblXRadialMeasurePoleField.GPSRawID = value; }
    }

    public Distance OffsetW
    {
      get { return tblXRadialMeasurePoleField.OffsetW; }
      set { tblXRadialMeasurePoleField.OffsetW = value; }
    }

    public Distance OffsetH
    {
      get { return tblXRadialMeasurePoleField.OffsetH; }
      set { tblXRadialMeasurePoleField.OffsetH = value; }
    }

    public static DbXRadialMeasurePole SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblXRadialMeasurePole tbl = Tables.TblXRadialMeasurePole.ReadFromDB(dbConnection, id);
      // A key with no row gives null.
      return (tbl != null) ? new DbXRadialMeasurePole(tbl) : null;
    }

    /// <summary>計測点の標尺を取得する</summary>
    /// <remarks>The poles of one measure point in key order; null when there is none.</remarks>
    public static DbXRadialMeasurePole[] GetXRadialMeasurePoleListFromDB(DBConnection dbConnection, int xRadialMeasurePntID)
    {
      // Filters on the parent point's key and sorts by XRadialMeasurePoleID ASC, so poles come out
      // in key order.
      List<Tables.TblXRadialMeasurePole> list = Tables.TblXRadialMeasurePole.SearchDB(dbConnection, SqlHelper.MakeID("XRadialMeasurePntID", xRadialMeasurePntID), "XRadialMeasurePoleID ASC");
      // A null search result stays null rather than becoming an empty array.
      if (list == null)
      {
        return null;
      }
      // ConvertAll wraps each row in order, and the wrappers are then copied into an array; three
      // rows give a three-element array.
      return list.ConvertAll(delegate (Tables.TblXRadialMeasurePole tbl) { return new DbXRadialMeasurePole(tbl); }).ToArray();
    }
  }
}
