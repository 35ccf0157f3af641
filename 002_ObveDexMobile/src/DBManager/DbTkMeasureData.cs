/*
 * Handles the TkMeasureData readings of traverse observation, each tied to a sighting point by
 * DirPntID. Searches always return readings in ascending MsrPntID order. To filter by station,
 * GetStationCondition matches the readings whose DirPntID belongs to one of that station's
 * sighting points. Readings are invalidated rather than deleted: Invalidate loads the matching
 * valid rows and saves each one with ValidData false. The InvalidateAll and InvalidateOne methods
 * differ only in the condition they pass.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>多角観測の観測データ</summary>
  /// <remarks>
  /// Wraps one row of the TkMeasureData table, one reading (face, set number) of a sighting point;
  /// the station is that of the point (DirPntID).
  /// </remarks>
  public class DbTkMeasureData
  {
    /// <summary>
    /// The row that every property and AddToDB/UpdateToDB act on; it is set only by a constructor.
    /// </summary>
    private Tables.TblTkMeasureData tblTkMeasureDataField;

    public DbTkMeasureData()
    {
      tblTkMeasureDataField = new Tables.TblTkMeasureData();
    }

    /// <summary>
    /// Wraps a row read by SearchDB.
    /// </summary>
    internal DbTkMeasureData(Tables.TblTkMeasureData tblTkMeasureData)
    {
      tblTkMeasureDataField = tblTkMeasureData;
    }

    public int MsrPntID
    {
      get { return tblTkMeasureDataField.MsrPntID; }
      // The key can be set only inside this assembly.
      internal set { tblTkMeasureDataField.MsrPntID = value; }
    }

    public int DirPntID
    {
      get { return tblTkMeasureDataField.DirPntID; }
      set { tblTkMeasureDataField.DirPntID = value; }
    }

    public int TsuikaiNumber
    {
      get { return tblTkMeasureDataField.TsuikaiNumber; }
      set { tblTkMeasureDataField.TsuikaiNumber = value; }
    }

    public bool Face2
    {
      get { return tblTkMeasureDataField.Face2; }
      set { tblTkMeasureDataField.Face2 = value; }
    }

    public TkSurveyType SurveyType
    {
      get { return tblTkMeasureDataField.SurveyType; }
      set { tblTkMeasureDataField.SurveyType = value; }
    }

    public Angle HA
    {
      get { return tblTkMeasureDataField.HA; }
      set { tblTkMeasureDataField.HA = value; }
    }

    public Angle VA
    {
      get { return tblTkMeasureDataField.VA; }
      set { tblTkMeasureDataField.VA = value; }
    }

    public Distance SD1
    {
      get { return tblTkMeasureDataField.SD1; }
      set { tblTkMeasureDataField.SD1 = value; }
    }

    public Distance SD2
    {
      get { return tblTkMeasureDataField.SD2; }
      set { tblTkMeasureDataField.SD2 = value; }
    }

    public Distance Ht
    {
      get { return tblTkMeasureDataField.Ht; }
      set { tblTkMeasureDataField.Ht = value; }
    }

    public Distance PrismConst
    {
      get { return tblTkMeasureDataField.PrismConst; }
      set { tblTkMeasureDataField.PrismConst = value; }
    }

    public DateTime MsrDate
    {
      get { return tblTkMeasureDataField.MsrDate; }
      set { tblTkMeasureDataField.MsrDate = value; }
    }

    public int Accuracy
    {
      get { return tblTkMeasureDataField.Accuracy; }
      set { tblTkMeasureDataField.Accuracy = value; }
    }

    public int TargetType
    {
      get { return tblTkMeasureDataField.TargetType; }
      set { tblTkMeasureDataField.TargetType = value; }
    }

    public TkInputCode InputCode
    {
      get { return tblTkMeasureDataField.InputCode; }
      set { tblTkMeasureDataField.InputCode = value; }
    }

    public bool ValidData
    {
      get { return tblTkMeasureDataField.ValidData; }
      set { tblTkMeasureDataField.ValidData = value; }
    }

    public bool RetryData
    {
      get { return tblTkMeasureDataField.RetryData; }
      set { tblTkMeasureDataField.RetryData = value; }
    }

    #region staticメソッド
    public static DbTkMeasureData SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblTkMeasureData tbl = Tables.TblTkMeasureData.ReadFromDB(dbConnection, id);
      // A missing ID gives null.
      return (tbl != null) ? new DbTkMeasureData(tbl) : null;
    }

    /// <summary>任意の検索条件で観測データを観測順（MsrPntIDの昇順）に取得する（該当なしはnull）</summary>
    /// <param name="searchCondition">search condition (non-"WHERE"), null for all</param>
    public static List<DbTkMeasureData> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbTkMeasureData> retValue = null;
      // Sorting by MsrPntID returns readings in the order they were stored.
      List<Tables.TblTkMeasureData> list = Tables.TblTkMeasureData.SearchDB(dbConnection, searchCondition, "MsrPntID ASC");
      // A null from the table search stays null rather than becoming an empty list.
      if (list != null)
      {
        retValue = new List<DbTkMeasureData>(list.Count);
        foreach (Tables.TblTkMeasureData tbl in list)
        {
          retValue.Add(new DbTkMeasureData(tbl));
        }
      }
      return retValue;
    }

    /// <summary>器械点の全観測データ</summary>
    public static List<DbTkMeasureData> SearchDbByStationID(DBConnection dbConnection, int stationID)
    {
      // The station filter goes through the readings' sighting points, because a reading holds no
      // StationID.
      return SearchDB(dbConnection, GetStationCondition(stationID));
    }

    /// <summary>器械点の、その観測種別の観測データ</summary>
    public static List<DbTkMeasureData> SearchDbBySurveyType(DBConnection dbConnection, int stationID, TkSurveyType surveyType)
    {
      // The enum is compared by its integer value, the same way it is used in the condition.
      return SearchDB(dbConnection, GetStationCondition(stationID) + " AND " + SqlHelper.MakeID("SurveyType", (int)surveyType));
    }

    /// <summary>器械点の第tsuikaiNumber対回の観測データをすべて無効にする</summary>
    public static void InvalidateAll(DBConnection dbConnection, int stationID, int tsuikaiNumber)
    {
      // Covers every sighting point, face and survey type of the station for that set number.
      Invalidate(dbConnection, GetStationCondition(stationID) + " AND " + SqlHelper.MakeID("TsuikaiNumber", tsuikaiNumber));
    }

    /// <summary>器械点の、その観測種別の第tsuikaiNumber対回の観測データをすべて無効にする</summary>
    public static void InvalidateAll(DBConnection dbConnection, int stationID, TkSurveyType surveyType, int tsuikaiNumber)
    {
      // Adds the survey type to the same station and set-number condition, so other survey types
      // keep their valid readings.
      Invalidate(dbConnection, GetStationCondition(stationID) + " AND " + SqlHelper.MakeID("SurveyType", (int)surveyType)
        + " AND " + SqlHelper.MakeID("TsuikaiNumber", tsuikaiNumber));
    }

    /// <summary>測点の第tsuikaiNumber対回の、指定した望遠鏡面（face2 : 反）の観測データを無効にする</summary>
    public static void InvalidateOne(DBConnection dbConnection, int dirPntID, int tsuikaiNumber, bool face2)
    {
      // Face2 is compared as 1 or 0; the result is only the readings of one point, one set and one
      // face.
      Invalidate(dbConnection, SqlHelper.MakeID("DirPntID", dirPntID) + " AND " + SqlHelper.MakeID("TsuikaiNumber", tsuikaiNumber)
        + " AND " + SqlHelper.MakeID("Face2", face2 ? 1 : 0));
    }

    /// <summary>
    /// Deletes one reading by its key; the Invalidate methods keep rows and only clear ValidData.
    /// </summary>
    public static void DeleteFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblTkMeasureData.DeleteFromDB(dbConnection, id);
    }

    private static string GetStationCondition(int stationID)
    {
      // Matches readings whose DirPntID is in the set of DirPntIDs for the station's sighting
      // points; for station 5 this is DirPntID IN (SELECT DirPntID FROM TkDirectionPoint WHERE
      // <StationID condition for 5>).
      return string.Format("DirPntID IN (SELECT DirPntID FROM TkDirectionPoint WHERE {0})", SqlHelper.MakeID("StationID", stationID));
    }

    /// <summary>Sets ValidData false on every valid reading the condition finds.</summary>
    private static void Invalidate(DBConnection dbConnection, string searchCondition)
    {
      // The added ValidData = 1 term skips rows that are already invalid, so only rows that change
      // are written; the order argument is null because the update order does not matter.
      List<Tables.TblTkMeasureData> list = Tables.TblTkMeasureData.SearchDB(dbConnection, searchCondition + " AND ValidData = 1", null);
      if (list != null)
      {
        foreach (Tables.TblTkMeasureData tbl in list)
        {
          // Each row is changed and saved one at a time, and no transaction is opened here.
          tbl.ValidData = false;
          tbl.UpdateToDB(dbConnection);
        }
      }
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      // Stores the wrapped row as it is now filled.
      tblTkMeasureDataField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      // Writes the wrapped row's current values back.
      tblTkMeasureDataField.UpdateToDB(dbConnection);
    }
    #endregion メソッド
  }
}
