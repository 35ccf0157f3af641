/*
 * Wraps one TkStation row, a traverse instrument station, behind properties that pass straight
 * through to the held row, and offers station-level queries and deletes. GetStationListFromDB
 * reads every station in StationID order, and SearchDbByName filters that list in memory. The
 * instance methods fetch the station's sighting points and readings through searches keyed by this
 * object's StationID. DeleteRelatedDataFromDB removes dependent rows before the station row and
 * leaves the transaction to the caller.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>多角（トラバース）観測の器械点</summary>
  /// <remarks>
  /// Wraps one row of the TkStation table. The station's sighting points (TkDirectionPoint), their
  /// readings (TkMeasureData) and its measuring conditions (TkMeasuringCondition) refer to it by
  /// StationID.
  /// </remarks>
  public class DbTkStation
  {
    /// <summary>
    /// Row object behind every property; the wrapper keeps no state of its own.
    /// </summary>
    private Tables.TblTkStation tblTkStationField;

    public DbTkStation()
    {
      tblTkStationField = new Tables.TblTkStation();
    }

    /// <summary>
    /// Keeps the passed row itself, so property changes alter that row until UpdateToDB writes it.
    /// </summary>
    internal DbTkStation(Tables.TblTkStation tblTkStation)
    {
      tblTkStationField = tblTkStation;
    }

    public int StationID
    {
      get { return tblTkStationField.StationID; }
      // The key is assigned only from inside this assembly.
      internal set { tblTkStationField.StationID = value; }
    }

    public string StationName
    {
      get { return tblTkStationField.StationName; }
      set { tblTkStationField.StationName = value; }
    }

    public Distance Hi
    {
      get { return tblTkStationField.Hi; }
      set { tblTkStationField.Hi = value; }
    }

    public Distance HiOffsetHorizontal
    {
      get { return tblTkStationField.HiOffsetHorizontal; }
      set { tblTkStationField.HiOffsetHorizontal = value; }
    }

    public Distance HiOffsetVertical
    {
      get { return tblTkStationField.HiOffsetVertical; }
      set { tblTkStationField.HiOffsetVertical = value; }
    }

    public HeightMeasurementType HeightMeasurementType
    {
      get { return tblTkStationField.HeightMeasurementType; }
      set { tblTkStationField.HeightMeasurementType = value; }
    }

    public string ModelName
    {
      get { return tblTkStationField.ModelName; }
      set { tblTkStationField.ModelName = value; }
    }

    public string SerialNo
    {
      get { return tblTkStationField.SerialNo; }
      set { tblTkStationField.SerialNo = value; }
    }

    public string Observer
    {
      get { return tblTkStationField.Observer; }
      set { tblTkStationField.Observer = value; }
    }

    public bool EccentricPnt
    {
      get { return tblTkStationField.EccentricPnt; }
      set { tblTkStationField.EccentricPnt = value; }
    }

    public WeatherCode WeatherCode
    {
      get { return tblTkStationField.WeatherCode; }
      set { tblTkStationField.WeatherCode = value; }
    }

    public int WindScale
    {
      get { return tblTkStationField.WindScale; }
      set { tblTkStationField.WindScale = value; }
    }

    public Temperature Temperature
    {
      get { return tblTkStationField.Temperature; }
      set { tblTkStationField.Temperature = value; }
    }

    public Pressure Pressure
    {
      get { return tblTkStationField.Pressure; }
      set { tblTkStationField.Pressure = value; }
    }

    public double? PPM
    {
      get { return tblTkStationField.PPM; }
      set { tblTkStationField.PPM = value; }
    }

    public bool AtmosphericCorrection
    {
      get { return tblTkStationField.AtmosphericCorrection; }
      set { tblTkStationField.AtmosphericCorrection = value; }
    }

    #region staticメソッド
    public static DbTkStation SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblTkStation tbl = Tables.TblTkStation.ReadFromDB(dbConnection, id);
      return (tbl != null) ? new DbTkStation(tbl) : null;
    }

    /// <summary>全器械点をStationIDの昇順（登録順）で取得する（該当なしはnull）</summary>
    public static List<DbTkStation> GetStationListFromDB(DBConnection dbConnection)
    {
      List<DbTkStation> retValue = null;
      // A null search condition reads all rows, and StationID ASC gives key order. A null result
      // stays null.
      List<Tables.TblTkStation> list = Tables.TblTkStation.SearchDB(dbConnection, null, "StationID ASC");
      if (list != null)
      {
        retValue = new List<DbTkStation>(list.Count);
        foreach (Tables.TblTkStation tbl in list)
        {
          retValue.Add(new DbTkStation(tbl));
        }
      }
      return retValue;
    }

    /// <summary>器械点名が一致する器械点を登録順に取得する（該当なしはnull）</summary>
    public static List<DbTkStation> SearchDbByName(DBConnection dbConnection, string stationName)
    {
      // The name is compared here rather than put into the SQL text.
      List<DbTkStation> list = GetStationListFromDB(dbConnection);
      // FindAll with == compares names ordinally and case-sensitively, so "A1" does not match
      // "a1". A null name matches only stations whose name is null.
      if (list != null)
      {
        list = list.FindAll(station => station.StationName == stationName);
      }
      // An empty match list is turned into null, so callers test a single value for "no station".
      return (list != null && list.Count > 0) ? list : null;
    }

    /// <summary>
    /// 器械点と、その観測データ・測点・観測条件をすべて削除する（トランザクションは呼び出し側）
    /// </summary>
    public static void DeleteRelatedDataFromDB(DBConnection dbConnection, int stationID)
    {
      // The same StationID condition is reused for the point delete and the condition delete.
      string searchCondition = SqlHelper.MakeID("StationID", stationID);
      // Readings first, then the points they refer to, then the conditions those points refer to.
      Tables.TblTkMeasureData.DeleteFromDB(dbConnection, string.Format("DirPntID IN (SELECT DirPntID FROM TkDirectionPoint WHERE {0})", searchCondition));
      Tables.TblTkDirectionPoint.DeleteFromDB(dbConnection, searchCondition);
      Tables.TblTkMeasuringCondition.DeleteFromDB(dbConnection, searchCondition);
      // The station row itself goes last, deleted by its key.
      Tables.TblTkStation.DeleteFromDB(dbConnection, stationID);
    }
    #endregion staticメソッド

    #region メソッド
    /// <summary>この器械点の測点（先頭が後視点）</summary>
    public List<DbTkDirectionPoint> GetDirectionPointListFromDB(DBConnection dbConnection)
    {
      // Searches by this object's StationID as it currently stands; the order of the result comes
      // from DbTkDirectionPoint.SearchDbByStationID.
      return DbTkDirectionPoint.SearchDbByStationID(dbConnection, StationID);
    }

    /// <summary>この器械点の観測データ（観測順）</summary>
    public List<DbTkMeasureData> GetMeasureDataListFromDB(DBConnection dbConnection)
    {
      // Keyed the same way, by this object's current StationID;
      // DbTkMeasureData.SearchDbByStationID decides the order.
      return DbTkMeasureData.SearchDbByStationID(dbConnection, StationID);
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblTkStationField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblTkStationField.UpdateToDB(dbConnection);
    }
    #endregion メソッド
  }
}
