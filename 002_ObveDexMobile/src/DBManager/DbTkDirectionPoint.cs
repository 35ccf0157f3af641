/*
 * Manages the sighting points of a station, always listed in ascending DirPntID order. Because of
 * that order, the first point in a station's list is its backsight, and GetBackSightFromDB relies
 * on it. Readings refer to a point by DirPntID, so DeleteRelatedDataFromDB removes the point's
 * TkMeasureData rows before the point itself. Lookups, adds and updates otherwise act on one
 * wrapped row.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>多角観測の測点（視準点）</summary>
  /// <remarks>
  /// Wraps one row of the TkDirectionPoint table. A station's first sighting point (lowest
  /// DirPntID) is its backsight; the readings (TkMeasureData) refer to a point by DirPntID.
  /// </remarks>
  public class DbTkDirectionPoint
  {
    /// <summary>
    /// The row that every property and AddToDB/UpdateToDB act on; it is set only by a constructor.
    /// </summary>
    private Tables.TblTkDirectionPoint tblTkDirectionPointField;

    public DbTkDirectionPoint()
    {
      tblTkDirectionPointField = new Tables.TblTkDirectionPoint();
    }

    /// <summary>
    /// Wraps a row read from the database by one of the searches.
    /// </summary>
    internal DbTkDirectionPoint(Tables.TblTkDirectionPoint tblTkDirectionPoint)
    {
      tblTkDirectionPointField = tblTkDirectionPoint;
    }

    public int DirPntID
    {
      get { return tblTkDirectionPointField.DirPntID; }
      // The key can be set only inside this assembly.
      internal set { tblTkDirectionPointField.DirPntID = value; }
    }

    public int StationID
    {
      get { return tblTkDirectionPointField.StationID; }
      set { tblTkDirectionPointField.StationID = value; }
    }

    public int MsrCndID
    {
      get { return tblTkDirectionPointField.MsrCndID; }
      set { tblTkDirectionPointField.MsrCndID = value; }
    }

    public string PointName
    {
      get { return tblTkDirectionPointField.PointName; }
      set { tblTkDirectionPointField.PointName = value; }
    }

    public string FCode
    {
      get { return tblTkDirectionPointField.FCode; }
      set { tblTkDirectionPointField.FCode = value; }
    }

    public TkPointType PointType
    {
      get { return tblTkDirectionPointField.PointType; }
      set { tblTkDirectionPointField.PointType = value; }
    }

    #region staticメソッド
    public static DbTkDirectionPoint SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblTkDirectionPoint tbl = Tables.TblTkDirectionPoint.ReadFromDB(dbConnection, id);
      // A missing ID gives null.
      return (tbl != null) ? new DbTkDirectionPoint(tbl) : null;
    }

    /// <summary>任意の検索条件で測点をDirPntIDの昇順で取得する（該当なしはnull）</summary>
    /// <param name="searchCondition">search condition (non-"WHERE"), null for all</param>
    public static List<DbTkDirectionPoint> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbTkDirectionPoint> retValue = null;
      // The ascending DirPntID sort is what makes list[0] in GetBackSightFromDB the point with the
      // lowest ID.
      List<Tables.TblTkDirectionPoint> list = Tables.TblTkDirectionPoint.SearchDB(dbConnection, searchCondition, "DirPntID ASC");
      // A null from the table search stays null rather than becoming an empty list.
      if (list != null)
      {
        retValue = new List<DbTkDirectionPoint>(list.Count);
        foreach (Tables.TblTkDirectionPoint tbl in list)
        {
          retValue.Add(new DbTkDirectionPoint(tbl));
        }
      }
      return retValue;
    }

    /// <summary>器械点の測点（先頭が後視点）</summary>
    public static List<DbTkDirectionPoint> SearchDbByStationID(DBConnection dbConnection, int stationID)
    {
      // Shares SearchDB's DirPntID ordering, so the first element is the backsight.
      return SearchDB(dbConnection, SqlHelper.MakeID("StationID", stationID));
    }

    /// <summary>器械点の後視点（最初に登録された測点、無ければnull）</summary>
    public static DbTkDirectionPoint GetBackSightFromDB(DBConnection dbConnection, int stationID)
    {
      List<DbTkDirectionPoint> list = SearchDbByStationID(dbConnection, stationID);
      // Checks for both null and empty, so a station with no points gives null instead of an index
      // error.
      return (list != null && list.Count > 0) ? list[0] : null;
    }

    /// <summary>測点とその観測データを削除する（トランザクションは呼び出し側）</summary>
    public static void DeleteRelatedDataFromDB(DBConnection dbConnection, int dirPntID)
    {
      // Deletes the readings first, by a DirPntID condition, so no TkMeasureData row is left
      // pointing at the point removed next.
      Tables.TblTkMeasureData.DeleteFromDB(dbConnection, SqlHelper.MakeID("DirPntID", dirPntID));
      // Removes the point itself by its key.
      Tables.TblTkDirectionPoint.DeleteFromDB(dbConnection, dirPntID);
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblTkDirectionPointField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      // Writes the wrapped row's current values back.
      tblTkDirectionPointField.UpdateToDB(dbConnection);
    }
    #endregion メソッド
  }
}
