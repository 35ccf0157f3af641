/*
 * Wraps one BasicMeasurePnt row and offers static lookups that return wrapper objects. All list
 * lookups go through the string overload of SearchDB, which orders rows by BasicMsrPntID and wraps
 * each one. Single-item lookups take the first element through First. Lookups by station or
 * coordinate cannot filter the point table directly; GetRawCondition turns a condition on
 * raw-observation columns into two subqueries, so a point matches through whichever raw ID it
 * holds. Instance methods only pass the wrapped row to its own AddToDB, UpdateToDB or
 * DeleteFromDB.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>基本測量の測定点</summary>
  /// <remarks>
  /// Wraps one row of the BasicMeasurePnt table, which ties a measured point to exactly one raw
  /// observation: a total-station row (TSRawID) or a satellite row (GPSRawID). The station and the
  /// coordinate of the point are those of that raw row.
  /// </remarks>
  public class DbBasicMeasurePnt
  {
    /// <summary>
    /// The row every property reads and writes; edits reach the database only through AddToDB or
    /// UpdateToDB.
    /// </summary>
    private Tables.TblBasicMeasurePnt tblBasicMeasurePntField;

    public DbBasicMeasurePnt()
    {
      tblBasicMeasurePntField = new Tables.TblBasicMeasurePnt();
    }

    internal DbBasicMeasurePnt(Tables.TblBasicMeasurePnt tblBasicMeasurePnt)
    {
      tblBasicMeasurePntField = tblBasicMeasurePnt;
    }

    public int BasicMsrPntID
    {
      get { return tblBasicMeasurePntField.BasicMsrPntID; }
      // Only code in this assembly may set the key.
      internal set { tblBasicMeasurePntField.BasicMsrPntID = value; }
    }

    public int? TSRawID
    {
      get { return tblBasicMeasurePntField.TSRawID; }
      set { tblBasicMeasurePntField.TSRawID = value; }
    }

    public int? GPSRawID
    {
      get { return tblBasicMeasurePntField.GPSRawID; }
      set { tblBasicMeasurePntField.GPSRawID = value; }
    }

    public string Note
    {
      get { return tblBasicMeasurePntField.Note; }
      set { tblBasicMeasurePntField.Note = value; }
    }

    #region staticメソッド
    public static DbBasicMeasurePnt SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblBasicMeasurePnt tbl = Tables.TblBasicMeasurePnt.ReadFromDB(dbConnection, id);
      // A null row from the table read becomes a null wrapper, not an empty object.
      return (tbl != null) ? new DbBasicMeasurePnt(tbl) : null;
    }

    /// <summary>任意の検索条件で測定点を登録順に取得する（該当なしはnull）</summary>
    /// <param name="searchCondition">search condition (non-"WHERE"), null for all</param>
    public static List<DbBasicMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbBasicMeasurePnt> retValue = null;
      // The sort text is fixed here, so every list from this class comes in ascending key order.
      List<Tables.TblBasicMeasurePnt> list = Tables.TblBasicMeasurePnt.SearchDB(dbConnection, searchCondition, "BasicMsrPntID ASC");
      if (list != null)
      {
        // The capacity is preset from the row count; no wrapper is made when the table search
        // returns null, so the result stays null.
        retValue = new List<DbBasicMeasurePnt>(list.Count);
        foreach (Tables.TblBasicMeasurePnt tbl in list)
        {
          retValue.Add(new DbBasicMeasurePnt(tbl));
        }
      }
      return retValue;
    }

    /// <summary>全測定点を登録順に取得する</summary>
    public static List<DbBasicMeasurePnt> GetMeasurePntListFromDB(DBConnection dbConnection)
    {
      // A null condition means no filter; the cast names the string overload explicitly.
      return SearchDB(dbConnection, (string)null);
    }

    /// <summary>ステーションで観測した測定点（観測データのStationIDで判定）</summary>
    public static List<DbBasicMeasurePnt> SearchDbByStationID(DBConnection dbConnection, int stationID)
    {
      // The station test is made on the raw rows, because a measure point stores only a TSRawID or
      // a GPSRawID and no StationID of its own.
      return SearchDB(dbConnection, GetRawCondition(SqlHelper.MakeID("StationID", stationID)));
    }

    /// <summary>ステーションで観測した測定点と、そのTS観測データ（無ければnull）</summary>
    public static List<DbBasicMeasurePnt> SearchDbByStationID(DBConnection dbConnection, int stationID, out List<DbTSRawData> tsRawList)
    {
      string stationCondition = SqlHelper.MakeID("StationID", stationID);
      // Only TS raw rows are returned, and only those of the station that some measure point
      // refers to. The two lists come from separate queries, and nothing here pairs their elements
      // by position.
      tsRawList = DbTSRawData.SearchDB(dbConnection, stationCondition + " AND TSRawID IN (SELECT TSRawID FROM BasicMeasurePnt)");
      return SearchDB(dbConnection, GetRawCondition(stationCondition));
    }

    /// <summary>座標を作った観測の測定点（無ければnull）</summary>
    public static DbBasicMeasurePnt SearchDbByCoordID(DBConnection dbConnection, int coordID)
    {
      // If several points match, First returns the one with the lowest BasicMsrPntID.
      return First(SearchDB(dbConnection, GetRawCondition(SqlHelper.MakeID("CoordID", coordID))));
    }

    public static DbBasicMeasurePnt SearchDbByTSRawID(DBConnection dbConnection, int tsRawID)
    {
      // TSRawID is a column of the point table itself, so no subquery is needed here.
      return First(SearchDB(dbConnection, SqlHelper.MakeID("TSRawID", tsRawID)));
    }

    public static DbBasicMeasurePnt SearchDbByGPSRawID(DBConnection dbConnection, int gpsRawID)
    {
      return First(SearchDB(dbConnection, SqlHelper.MakeID("GPSRawID", gpsRawID)));
    }

    /// <summary>
    /// Condition on the raw row a point refers to: rawCondition is applied to both raw tables,
    /// which share the StationID and CoordID columns.
    /// </summary>
    private static string GetRawCondition(string rawCondition)
    {
      // The placeholder {0} appears twice, so the same text filters both raw tables. The condition
      // must therefore use only columns that both tables have.
      return string.Format("TSRawID IN (SELECT TSRawID FROM TSRawData WHERE {0}) OR GPSRawID IN (SELECT GPSRawID FROM GPSRawData WHERE {0})", rawCondition);
    }

    private static DbBasicMeasurePnt First(List<DbBasicMeasurePnt> list)
    {
      // Both a null list and an empty list give null.
      return (list != null && list.Count > 0) ? list[0] : null;
    }
    #endregion staticメソッド

    #region メソッド
    /// <summary>追加する（TSRawIDとGPSRawIDのどちらか一方だけを設定しておくこと）</summary>
    public void AddToDB(DBConnection dbConnection)
    {
      // Nothing here checks that only one of TSRawID and GPSRawID is set.
      tblBasicMeasurePntField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblBasicMeasurePntField.UpdateToDB(dbConnection);
    }

    /// <summary>測定点の行だけを削除する（観測データと座標は呼び出し側で削除する）</summary>
    public void DeleteFromDB(DBConnection dbConnection)
    {
      tblBasicMeasurePntField.DeleteFromDB(dbConnection);
    }
    #endregion メソッド
  }
}
