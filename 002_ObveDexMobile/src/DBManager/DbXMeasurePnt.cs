/*
 * Wraps one XMeasurePnt row, a measured point of a cross-section width survey station, exposing
 * its columns as pass-through properties. The nullable TSRawID and GPSRawID tie the point to the
 * raw TS or GNSS observation it came from. SearchDbByTSRawID goes the other way, from an
 * observation to the point made from it. The class itself only reads rows.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>横断測量の計測点</summary>
  /// <remarks>
  /// One measured point of a cross-section width survey station (XMeasurePntsID): the raw
  /// observation it comes from, its distance along the section, side and kind (XMsrPointTypeT), and
  /// its measuring state.
  /// </remarks>
  public class DbXMeasurePnt
  {
    /// <summary>
    /// Holds the row that all properties read and write.
    /// </summary>
    private Tables.TblXMeasurePnt tblXMeasurePntField;

    public DbXMeasurePnt()
    {
      tblXMeasurePntField = new Tables.TblXMeasurePnt();
    }

    /// <summary>
    /// Wraps an existing row and keeps its reference.
    /// </summary>
    internal DbXMeasurePnt(Tables.TblXMeasurePnt tblXMeasurePnt)
    {
      tblXMeasurePntField = tblXMeasurePnt;
    }

    public int XMeasurePntID
    {
      get { return tblXMeasurePntField.XMeasurePntID; }
      internal set { tblXMeasurePntField.XMeasurePntID = value; }
    }

    public int XMeasurePntsID
    {
      get { return tblXMeasurePntField.XMeasurePntsID; }
      set { tblXMeasurePntField.XMeasurePntsID = value; }
    }

    /// <summary>
    /// Nullable, so a point can exist without this link.
    /// </summary>
    public int? ParentID
    {
      get { return tblXMeasurePntField.ParentID; }
      set { tblXMeasurePntField.ParentID = value; }
    }

    public int? TSRawID
    {
      get { return tblXMeasurePntField.TSRawID; }
      set { tblXMeasurePntField.TSRawID = value; }
    }

    public int? GPSRawID
    {
      get { return tblXMeasurePntField.GPSRawID; }
      set { tblXMeasurePntField.GPSRawID = value; }
    }

    public Distance StakeLen
    {
      get { return tblXMeasurePntField.StakeLen; }
      set { tblXMeasurePntField.StakeLen = value; }
    }

    public int MsrState
    {
      get { return tblXMeasurePntField.MsrState; }
      set { tblXMeasurePntField.MsrState = value; }
    }

    public bool BackSight
    {
      get { return tblXMeasurePntField.BackSight; }
      set { tblXMeasurePntField.BackSight = value; }
    }

    public int PointType
    {
      get { return tblXMeasurePntField.PointType; }
      set { tblXMeasurePntField.PointType = value; }
    }

    public int TPNumber
    {
      get { return tblXMeasurePntField.TPNumber; }
      set { tblXMeasurePntField.TPNumber = value; }
    }

    public bool NoSortFlag
    {
      get { return tblXMeasurePntField.NoSortFlag; }
      set { tblXMeasurePntField.NoSortFlag = value; }
    }

    public int LeftSide
    {
      get { return tblXMeasurePntField.LeftSide; }
      set { tblXMeasurePntField.LeftSide = value; }
    }

    /// <summary>TS観測から計測点を検索する</summary>
    /// <remarks>The first point made from the observation; null when the observation is no cross-section point.</remarks>
    public static DbXMeasurePnt SearchDbByTSRawID(DBConnection dbConnection, int tsRawID)
    {
      // Sorting by XMeasurePntID ASC makes list[0] the point with the lowest key made from the
      // observation.
      var list = Tables.TblXMeasurePnt.SearchDB(dbConnection, SqlHelper.MakeID("TSRawID", tsRawID), "XMeasurePntID ASC");
      // A null list gives null; otherwise the first row is wrapped and any others are ignored.
      return (list != null) ? new DbXMeasurePnt(list[0]) : null;
    }
  }
}
