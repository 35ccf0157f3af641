/*
 * Gives typed access to one backsight observation row and to its storage. Each instance either
 * starts from a new, empty row or wraps a row returned by the static lookups. Every getter and
 * setter goes straight to that row object, so nothing reaches the database until AddToDB is
 * called. Deleting removes the row and, only when that succeeds, lets the point name table drop
 * the name if nothing else still uses it.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>後視点観測データ</summary>
  /// <remarks>
  /// Wraps one row of the BSRawData table, the backsight observation taken when a station is set
  /// up; every property reads and writes that row directly.
  /// </remarks>
  public class DbBSRawData : ITSMsrDistDetail
  {
    /// <summary>
    /// The row this object reads and writes; only the constructors assign it.
    /// </summary>
    private Tables.TblBSRawData tblBSRawDataField;

    /// <summary>
    /// Starts from a fresh row that has not been stored yet; BSRawID can only be set from inside
    /// the assembly.
    /// </summary>
    public DbBSRawData()
    {
      tblBSRawDataField = new Tables.TblBSRawData();
    }

    /// <summary>
    /// Wraps a row already read from the database, so setters change that same row object.
    /// </summary>
    internal DbBSRawData(Tables.TblBSRawData tblBSRawData)
    {
      tblBSRawDataField = tblBSRawData;
    }

    /// <summary>
    /// Row key; callers outside the assembly can read it but not assign it.
    /// </summary>
    public int BSRawID
    {
      get { return tblBSRawDataField.BSRawID; }
      internal set { tblBSRawDataField.BSRawID = value; }
    }

    public int PointID
    {
      get { return tblBSRawDataField.PointID; }
      set { tblBSRawDataField.PointID = value; }
    }

    public int StationID
    {
      get { return tblBSRawDataField.StationID; }
      set { tblBSRawDataField.StationID = value; }
    }

    public Distance SD
    {
      get { return tblBSRawDataField.SD; }
      set { tblBSRawDataField.SD = value; }
    }

    public Angle HA
    {
      get { return tblBSRawDataField.HA; }
      set { tblBSRawDataField.HA = value; }
    }

    public Angle VA
    {
      get { return tblBSRawDataField.VA; }
      set { tblBSRawDataField.VA = value; }
    }

    public Distance Ht
    {
      get { return tblBSRawDataField.Ht; }
      set { tblBSRawDataField.Ht = value; }
    }

    public Distance PrismConst
    {
      get { return tblBSRawDataField.PrismConst; }
      set { tblBSRawDataField.PrismConst = value; }
    }

    public Temperature Temperature
    {
      get { return tblBSRawDataField.Temperature; }
      set { tblBSRawDataField.Temperature = value; }
    }

    public Pressure Pressure
    {
      get { return tblBSRawDataField.Pressure; }
      set { tblBSRawDataField.Pressure = value; }
    }

    public double? PPM
    {
      get { return tblBSRawDataField.PPM; }
      set { tblBSRawDataField.PPM = value; }
    }

    public DateTime MsrDate
    {
      get { return tblBSRawDataField.MsrDate; }
      set { tblBSRawDataField.MsrDate = value; }
    }

    public int Accuracy
    {
      get { return tblBSRawDataField.Accuracy; }
      set { tblBSRawDataField.Accuracy = value; }
    }

    public int TargetType
    {
      get { return tblBSRawDataField.TargetType; }
      set { tblBSRawDataField.TargetType = value; }
    }

    #region staticメソッド
    /// <summary>
    /// Returns null when no row has this ID.
    /// </summary>
    public static DbBSRawData SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblBSRawData tbl = Tables.TblBSRawData.ReadFromDB(dbConnection, id);
      return (tbl != null) ? new DbBSRawData(tbl) : null;
    }

    /// <summary>任意の検索条件で後視点観測を登録順に取得する（該当なしはnull）</summary>
    /// <param name="searchCondition">search condition (non-"WHERE")</param>
    internal static List<DbBSRawData> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbBSRawData> retValue = null;
      // The condition is passed on as given; rows come back sorted by BSRawID ascending and are
      // wrapped one by one into a list of the same size.
      List<Tables.TblBSRawData> list = Tables.TblBSRawData.SearchDB(dbConnection, searchCondition, "BSRawID ASC");
      if (list != null)
      {
        retValue = new List<DbBSRawData>(list.Count);
        foreach (Tables.TblBSRawData tbl in list)
        {
          retValue.Add(new DbBSRawData(tbl));
        }
      }
      return retValue;
    }

    public static List<DbBSRawData> SearchDbByStationID(DBConnection dbConnection, int stationID)
    {
      // All backsight observations of one station setup, found through the StationID column; null
      // rather than an empty list when there are none.
      return SearchDB(dbConnection, SqlHelper.MakeID("StationID", stationID));
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      // Inserts the wrapped row; the table layer handles its key.
      tblBSRawDataField.AddToDB(dbConnection);
    }

    /// <summary>後視点観測を削除し、他から参照されなくなった点名も削除する</summary>
    public void DeleteFromDB(DBConnection dbConnection)
    {
      // The point name check runs only when the row delete reports success, and it uses the
      // PointID still held in the in-memory row.
      if (tblBSRawDataField.DeleteFromDB(dbConnection))
      {
        DbPointNameControl.DeleteFromDbIfNoRef(dbConnection, tblBSRawDataField.PointID);
      }
    }
    #endregion メソッド
  }
}
