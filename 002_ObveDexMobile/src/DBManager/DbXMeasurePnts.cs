/*
 * Wraps one XMeasurePnts row, a cross-section width survey station with a name and a cumulative
 * distance. It reads such rows one by key or all together as a list. The list is ordered by
 * distance along the line, so callers walk the stations in sequence.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>横断測量の測点</summary>
  /// <remarks>
  /// One station of a cross-section width survey by name and cumulative distance; its measured
  /// points are rows of XMeasurePnt.
  /// </remarks>
  public class DbXMeasurePnts
  {
    /// <summary>
    /// Backing row for all properties.
    /// </summary>
    private Tables.TblXMeasurePnts tblXMeasurePntsField;

    public DbXMeasurePnts()
    {
      tblXMeasurePntsField = new Tables.TblXMeasurePnts();
    }

    internal DbXMeasurePnts(Tables.TblXMeasurePnts tblXMeasurePnts)
    {
      tblXMeasurePntsField = tblXMeasurePnts;
    }

    public int XMeasurePntsID
    {
      get { return tblXMeasurePntsField.XMeasurePntsID; }
      internal set { tblXMeasurePntsField.XMeasurePntsID = value; }
    }

    public string Name
    {
      get { return tblXMeasurePntsField.Name; }
      set { tblXMeasurePntsField.Name = value; }
    }

    public Distance CumulativeDist
    {
      get { return tblXMeasurePntsField.CumulativeDist; }
      set { tblXMeasurePntsField.CumulativeDist = value; }
    }

    public static DbXMeasurePnts SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblXMeasurePnts tbl = Tables.TblXMeasurePnts.ReadFromDB(dbConnection, id);
      // A key with no row gives null.
      return (tbl != null) ? new DbXMeasurePnts(tbl) : null;
    }

    /// <summary>全ての測点を取得する</summary>
    /// <remarks>Every station along the alignment (by cumulative distance); null when there is none.</remarks>
    public static List<DbXMeasurePnts> GetXMeasurePntsListFromDB(DBConnection dbConnection)
    {
      List<DbXMeasurePnts> retValue = null;
      // No filter is applied. Rows sort by CumulativeDist, then XMeasurePntsID, so stations at the
      // same distance keep key order: two stations at 20 m with IDs 7 and 3 come out as 3, then 7.
      List<Tables.TblXMeasurePnts> list = Tables.TblXMeasurePnts.SearchDB(dbConnection, null, "CumulativeDist ASC, XMeasurePntsID ASC");
      if (list != null)
      {
        retValue = new List<DbXMeasurePnts>(list.Count);
        foreach (Tables.TblXMeasurePnts tbl in list)
        {
          retValue.Add(new DbXMeasurePnts(tbl));
        }
      }
      // Null when the table search returned null; otherwise one wrapper per row, in the sorted
      // order.
      return retValue;
    }
  }
}
