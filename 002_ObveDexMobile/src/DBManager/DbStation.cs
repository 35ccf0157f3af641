/*
 * Reads and writes the Station table through one wrapped row per instance. A new instance is built
 * empty and stored with AddToDB, while the static searches wrap rows they read: one by ID, a
 * filtered list, or all stations by StationID. The instance methods act on the wrapped row, except
 * the instance CountRawData, which passes this row's StationID to the static CountRawData. The
 * static CountRawData adds up the TS, GNSS and imported raw-data rows that carry the station's ID.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>器械点（ステーション）</summary>
  /// <remarks>
  /// Wraps one row of the Station table; every property reads and writes that row directly.
  /// </remarks>
  public class DbStation
  {
    /// <summary>
    /// Set only by a constructor; every property and the AddToDB, UpdateToDB and DeleteFromDB calls
    /// act on this same row object.
    /// </summary>
    private Tables.TblStation tblStationField;

    /// <summary>
    /// Starts a fresh row for AddToDB; callers outside the assembly cannot set StationID because
    /// its setter is internal.
    /// </summary>
    public DbStation()
    {
      tblStationField = new Tables.TblStation();
    }

    /// <summary>
    /// Wraps a row already read from the database; SearchDB and ToList use it so the properties
    /// show that row's values.
    /// </summary>
    internal DbStation(Tables.TblStation tblStation)
    {
      tblStationField = tblStation;
    }

    public int StationID
    {
      get { return tblStationField.StationID; }
      // Only code in this assembly may change the key, so outside callers cannot point an instance
      // at another row.
      internal set { tblStationField.StationID = value; }
    }

    /// <summary>器械点名のPointID（無名の器械点はnull）</summary>
    public int? StnPointID
    {
      get { return tblStationField.StnPointID; }
      set { tblStationField.StnPointID = value; }
    }

    public DateTime? SetupDate
    {
      get { return tblStationField.SetupDate; }
      set { tblStationField.SetupDate = value; }
    }

    public Distance Ni
    {
      get { return tblStationField.Ni; }
      set { tblStationField.Ni = value; }
    }

    public Distance Ei
    {
      get { return tblStationField.Ei; }
      set { tblStationField.Ei = value; }
    }

    public Distance Zi
    {
      get { return tblStationField.Zi; }
      set { tblStationField.Zi = value; }
    }

    public Distance Hi
    {
      get { return tblStationField.Hi; }
      set { tblStationField.Hi = value; }
    }

    public Distance HiOffsetHorizontal
    {
      get { return tblStationField.HiOffsetHorizontal; }
      set { tblStationField.HiOffsetHorizontal = value; }
    }

    public Distance HiOffsetVertical
    {
      get { return tblStationField.HiOffsetVertical; }
      set { tblStationField.HiOffsetVertical = value; }
    }

    public HeightMeasurementType HeightMeasurementType
    {
      get { return tblStationField.HeightMeasurementType; }
      set { tblStationField.HeightMeasurementType = value; }
    }

    public SetupWay? SetupWay
    {
      get { return tblStationField.SetupWay; }
      set { tblStationField.SetupWay = value; }
    }

    /// <summary>true : ローカル座標系, false : グリッド</summary>
    public bool LocalCoordSys
    {
      get { return tblStationField.LocalCoordSys; }
      set { tblStationField.LocalCoordSys = value; }
    }

    public EquipmentType? EquipmentType
    {
      get { return tblStationField.EquipmentType; }
      set { tblStationField.EquipmentType = value; }
    }

    public Angle BSInputAngle
    {
      get { return tblStationField.BSInputAngle; }
      set { tblStationField.BSInputAngle = value; }
    }

    public Angle DeltaF1F2
    {
      get { return tblStationField.DeltaF1F2; }
      set { tblStationField.DeltaF1F2 = value; }
    }

    /// <summary>器械点座標のCoordID（単一の任意座標系の場合はnull）</summary>
    public int? CoordID
    {
      get { return tblStationField.CoordID; }
      set { tblStationField.CoordID = value; }
    }

    public string Note
    {
      get { return tblStationField.Note; }
      set { tblStationField.Note = value; }
    }

    #region staticメソッド
    public static DbStation SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblStation tbl = Tables.TblStation.ReadFromDB(dbConnection, id);
      // A missing ID gives null rather than an empty station.
      return (tbl != null) ? new DbStation(tbl) : null;
    }

    /// <summary>任意の検索条件でステーションを取得する（該当なしはnull）</summary>
    /// <param name="searchCondition">search condition (non-"WHERE"), null for all</param>
    public static List<DbStation> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      // Passes no sort order, so unlike GetStationListFromDB this list is not sorted here.
      return ToList(Tables.TblStation.SearchDB(dbConnection, searchCondition, null));
    }

    /// <summary>全ステーションをStationIDの昇順で取得する（登録順、該当なしはnull）</summary>
    public static List<DbStation> GetStationListFromDB(DBConnection dbConnection)
    {
      // A null condition selects every row, and the sort puts them in StationID order.
      return ToList(Tables.TblStation.SearchDB(dbConnection, null, "StationID ASC"));
    }

    /// <summary>ステーションから観測した生データ（TS、GNSS、取込）の件数</summary>
    public static int CountRawData(DBConnection dbConnection, int stationID)
    {
      // The same StationID condition is applied to all three raw-data tables; for example, 3 TS
      // rows, 0 GNSS rows and 2 imported rows give 5.
      string searchCondition = SqlHelper.MakeID("StationID", stationID);
      return Tables.TblTSRawData.Count(dbConnection, searchCondition)
        + Tables.TblGPSRawData.Count(dbConnection, searchCondition)
        + Tables.TblImpRawData.Count(dbConnection, searchCondition);
    }

    public static void DeleteFromDB(DBConnection dbConnection, int id)
    {
      // Deletes by ID without loading the row; the instance DeleteFromDB deletes through the
      // wrapped row instead.
      Tables.TblStation.DeleteFromDB(dbConnection, id);
    }

    private static List<DbStation> ToList(List<Tables.TblStation> list)
    {
      // A null from the table search stays null, so callers must check for null, not only for an
      // empty list.
      List<DbStation> retValue = null;
      if (list != null)
      {
        // The capacity is sized to the row count, since each table row becomes exactly one
        // DbStation.
        retValue = new List<DbStation>(list.Count);
        foreach (Tables.TblStation tbl in list)
        {
          retValue.Add(new DbStation(tbl));
        }
      }
      return retValue;
    }
    #endregion staticメソッド

    #region メソッド
    public int CountRawData(DBConnection dbConnection)
    {
      // Uses whatever StationID the wrapped row currently holds, so an instance not yet added
      // counts against that value.
      return CountRawData(dbConnection, StationID);
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblStationField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblStationField.UpdateToDB(dbConnection);
    }

    public void DeleteFromDB(DBConnection dbConnection)
    {
      tblStationField.DeleteFromDB(dbConnection);
    }
    #endregion メソッド
  }
}
