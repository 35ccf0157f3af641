/*
 * Reads and writes StationRefPnt rows, each linking a station to a coordinate and to one
 * backsight, TS or GNSS observation. New links are built empty, filled and stored with AddToDB.
 * Existing links are read per station in StationRefPntID order and deleted by ID. The class has no
 * update method, so a stored link can only be replaced by a delete and an add.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>ステーションの参照点（後視点・既知点）</summary>
  /// <remarks>
  /// Wraps one row of the StationRefPnt table, which links a station to the coordinate and the
  /// observation (backsight, total-station or satellite) it was set up from.
  /// </remarks>
  public class DbStationRefPnt
  {
    /// <summary>
    /// The row that the properties and AddToDB act on; it is set only by a constructor.
    /// </summary>
    private Tables.TblStationRefPnt tblStationRefPntField;

    /// <summary>
    /// Starts an empty link; fill StationID and the observation IDs before calling AddToDB.
    /// </summary>
    public DbStationRefPnt()
    {
      tblStationRefPntField = new Tables.TblStationRefPnt();
    }

    /// <summary>
    /// Wraps a row read by SearchDbByStationID.
    /// </summary>
    internal DbStationRefPnt(Tables.TblStationRefPnt tblStationRefPnt)
    {
      tblStationRefPntField = tblStationRefPnt;
    }

    public int StationRefPntID
    {
      get { return tblStationRefPntField.StationRefPntID; }
      // The key can be set only inside this assembly.
      internal set { tblStationRefPntField.StationRefPntID = value; }
    }

    public int StationID
    {
      get { return tblStationRefPntField.StationID; }
      set { tblStationRefPntField.StationID = value; }
    }

    public int? CoordID
    {
      get { return tblStationRefPntField.CoordID; }
      set { tblStationRefPntField.CoordID = value; }
    }

    public int? BSRawID
    {
      get { return tblStationRefPntField.BSRawID; }
      set { tblStationRefPntField.BSRawID = value; }
    }

    public RefType RefType
    {
      get { return tblStationRefPntField.RefType; }
      set { tblStationRefPntField.RefType = value; }
    }

    public int? TSRawID
    {
      get { return tblStationRefPntField.TSRawID; }
      set { tblStationRefPntField.TSRawID = value; }
    }

    public int? GPSRawID
    {
      get { return tblStationRefPntField.GPSRawID; }
      set { tblStationRefPntField.GPSRawID = value; }
    }

    #region staticメソッド
    /// <summary>ステーションの参照点を登録順に取得する（該当なしはnull）</summary>
    public static List<DbStationRefPnt> SearchDbByStationID(DBConnection dbConnection, int stationID)
    {
      List<DbStationRefPnt> retValue = null;
      // The StationID condition limits the rows to one station, and the ascending key sort keeps
      // them in the order they were stored.
      List<Tables.TblStationRefPnt> list = Tables.TblStationRefPnt.SearchDB(dbConnection, SqlHelper.MakeID("StationID", stationID), "StationRefPntID ASC");
      // When the table search returns null, the method returns null instead of an empty list.
      if (list != null)
      {
        retValue = new List<DbStationRefPnt>(list.Count);
        foreach (Tables.TblStationRefPnt tbl in list)
        {
          retValue.Add(new DbStationRefPnt(tbl));
        }
      }
      return retValue;
    }

    /// <summary>参照点の行だけを削除する（参照先の観測・座標は残る）</summary>
    public static void DeleteFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblStationRefPnt.DeleteFromDB(dbConnection, id);
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      // Stores the wrapped row as it is now filled.
      tblStationRefPntField.AddToDB(dbConnection);
    }
    #endregion メソッド
  }
}
