/*
 * DbTSRawData wraps one TblTSRawData row and exposes its columns as properties that read and write
 * that row directly, so property changes are what AddToDB and UpdateToDB later save. Static
 * methods build wrappers from rows found by id or by a condition without "WHERE", and batch-add a
 * list by handing the underlying rows to TblTSRawData in a single call. Instance DeleteFromDB runs
 * in a transaction that deletes the row, calls DbPointNameControl.DeleteFromDbIfNoRef for its
 * PointID, and can also remove the station and its BS raw data once the station has no raw data
 * left. Any exception inside it rolls back and is rethrown.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  public class DbTSRawData : IDbRawBaseProp, ITSMsrDistDetail
  {
    /// <summary>
    /// Backing row for every property; it is replaced wholesale by a successful ReadFromDB.
    /// </summary>
    private Tables.TblTSRawData tblTSRawDataField;

    public DbTSRawData()
    {
      tblTSRawDataField = new Tables.TblTSRawData();
    }

    /// <summary>
    /// The given row is kept as the backing row, so later property sets change that same object;
    /// the search methods build wrappers this way.
    /// </summary>
    internal DbTSRawData(Tables.TblTSRawData tblTSRawData)
    {
      tblTSRawDataField = tblTSRawData;
    }

    public int TSRawID
    {
      get { return tblTSRawDataField.TSRawID; }
      internal set { tblTSRawDataField.TSRawID = value; }
    }

    public int PointID
    {
      get { return tblTSRawDataField.PointID; }
      set { tblTSRawDataField.PointID = value; }
    }

    public int StationID
    {
      get { return tblTSRawDataField.StationID; }
      set { tblTSRawDataField.StationID = value; }
    }

    public Distance SD
    {
      get { return tblTSRawDataField.SD; }
      set { tblTSRawDataField.SD = value; }
    }

    public Angle HA
    {
      get { return tblTSRawDataField.HA; }
      set { tblTSRawDataField.HA = value; }
    }

    public Angle VA
    {
      get { return tblTSRawDataField.VA; }
      set { tblTSRawDataField.VA = value; }
    }

    public Distance Ht
    {
      get { return tblTSRawDataField.Ht; }
      set { tblTSRawDataField.Ht = value; }
    }

    public Distance PrismConst
    {
      get { return tblTSRawDataField.PrismConst; }
      set { tblTSRawDataField.PrismConst = value; }
    }

    public Temperature Temperature
    {
      get { return tblTSRawDataField.Temperature; }
      set { tblTSRawDataField.Temperature = value; }
    }

    public Pressure Pressure
    {
      get { return tblTSRawDataField.Pressure; }
      set { tblTSRawDataField.Pressure = value; }
    }

    public double? PPM
    {
      get { return tblTSRawDataField.PPM; }
      set { tblTSRawDataField.PPM = value; }
    }

    public DateTime MsrDate
    {
      get { return tblTSRawDataField.MsrDate; }
      set { tblTSRawDataField.MsrDate = value; }
    }

    public int? CoordID
    {
      get { return tblTSRawDataField.CoordID; }
      set { tblTSRawDataField.CoordID = value; }
    }

    public int Accuracy
    {
      get { return tblTSRawDataField.Accuracy; }
      set { tblTSRawDataField.Accuracy = value; }
    }

    public int TargetType
    {
      get { return tblTSRawDataField.TargetType; }
      set { tblTSRawDataField.TargetType = value; }
    }

    public int PointType
    {
      get { return tblTSRawDataField.PointType; }
      set { tblTSRawDataField.PointType = value; }
    }

    public int Attributes
    {
      get { return tblTSRawDataField.Attributes; }
      set { tblTSRawDataField.Attributes = value; }
    }

    #region staticメソッド
    /// <summary>When storing by batch of many data at a time</summary>
    public static void AddToDB(DBConnection dbConnection, List<DbTSRawData> list)
    {
      // Capacity is preset to the input count; a null list, or a null element at the next step,
      // throws before anything is written.
      var l = new List<Tables.TblTSRawData>(list.Count);
      foreach (DbTSRawData d in list)
      {
        l.Add(d.tblTSRawDataField);
      }
      Tables.TblTSRawData.AddToDB(dbConnection, l);
    }

    /// <summary>DBから生データを検索する</summary>
    public static DbTSRawData SearchDB(DBConnection dbConnection, int id)
    {
      DbTSRawData retValue = null;
      // A missing id gives null here, and SearchDB then returns null instead of an empty wrapper.
      Tables.TblTSRawData tbl = Tables.TblTSRawData.ReadFromDB(dbConnection, id);
      if (tbl != null)
      {
        retValue = new DbTSRawData(tbl);
      }
      return retValue;
    }

    /// <summary>任意の検索条件で生データを取得する</summary>
    /// <param name="searchCondition">search condition (non-"WHERE")</param>
    /// <remarks>
    /// For example, "Ration.PointID = 1"
    /// </remarks>
    internal static List<DbTSRawData> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbTSRawData> retValue = null;

      // A null result from the table search is passed on as null, not as an empty list, so callers
      // must check for null.
      List<Tables.TblTSRawData> list = Tables.TblTSRawData.SearchDB(dbConnection, searchCondition, null);
      if (list != null)
      {
        retValue = new List<DbTSRawData>(list.Count);
        foreach (Tables.TblTSRawData tbl in list)
        {
          retValue.Add(new DbTSRawData(tbl));
        }
      }
      return retValue;
    }

    public static List<DbTSRawData> SearchDbByStationID(DBConnection dbConnection, int stationID)
    {
      return SearchDB(dbConnection, SqlHelper.MakeID("StationID", stationID));
    }

    public static List<DbTSRawData> SearchDbByCoordID(DBConnection dbConnection, int? coordID)
    {
      // The nullable id goes to SqlHelper.MakeID as it is, with no separate handling for null
      // here.
      return SearchDB(dbConnection, SqlHelper.MakeID("CoordID", coordID));
    }

    public static List<DbTSRawData> SearchDbByPointID(DBConnection dbConnection, int pointID)
    {
      return SearchDB(dbConnection, SqlHelper.MakeID("PointID", pointID));
    }

    /// <summary>DBからデータを削除する</summary>
    /// <remarks>このメソッドではオーバーロードメソッドであるDeleteで次の処理をコールします。</remarks>
    /// <see cref="DeleteFromDB(DBConnection,bool)"/>
    public static void DeleteFromDB(DBConnection dbConnection, int id)
    {
      // The row is loaded first so the instance delete knows its PointID and StationID; passing
      // false means this path never removes the station.
      DbTSRawData dbRawData = SearchDB(dbConnection, id);
      if (dbRawData != null)
      {
        dbRawData.DeleteFromDB(dbConnection, false);
      }
    }
    #endregion staticメソッド

    #region メソッド
    public bool ReadFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblTSRawData tbl = Tables.TblTSRawData.ReadFromDB(dbConnection, id);
      if (tbl != null)
      {
        // On a failed read the current row is left untouched and false is returned.
        tblTSRawDataField = tbl;

        return true;
      }
      return false;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblTSRawDataField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblTSRawDataField.UpdateToDB(dbConnection);
    }

    /// <summary>DBに保存されているデータを削除する</summary>
    public void DeleteFromDB(DBConnection dbConnection, bool delEmptyStation)
    {
      try
      {
        // Grouping the row delete with the point and station cleanup means a failure part way
        // leaves none of them removed.
        dbConnection.BeginTransaction();

        // Cleanup only runs when the row delete reports success, so deleting an already missing
        // row changes nothing else.
        if (tblTSRawDataField.DeleteFromDB(dbConnection))
        {
          //このRawDataに紐づくPointNameControlの使用判定
          DbPointNameControl.DeleteFromDbIfNoRef(dbConnection, tblTSRawDataField.PointID);

          //Rationの参照解除
          if (delEmptyStation && DbStation.CountRawData(dbConnection, tblTSRawDataField.StationID) == 0)
          {
            //参照先のBSRawDataを消す
            //BSRawDataから参照されているので、このRawDataはBSRawDataの削除後に消さないとならない
            string searchCondition = SqlHelper.MakeID("StationID", tblTSRawDataField.StationID);
            // The condition is built from the deleted row's StationID, so every BS raw data row of
            // that station is fetched.
            List<DbBSRawData> bsRawDateList = DbBSRawData.SearchDB(dbConnection, searchCondition);
            if (bsRawDateList != null)
            {
              foreach (DbBSRawData item in bsRawDateList)
              {
                item.DeleteFromDB(dbConnection);
              }
            }

            // The station goes last, after its BS raw data rows have been deleted inside the same
            // transaction.
            DbStation.DeleteFromDB(dbConnection, tblTSRawDataField.StationID);
          }
        }

        dbConnection.CommitTransaction();
      }
      catch
      {
        // Rolling back undoes the row delete and any cleanup already done; the bare throw keeps
        // the original exception and stack.
        dbConnection.RollBackTransaction();
        throw;
      }
    }
    #endregion メソッド
  }
}
