/*
 * Wraps one TkMeasuringCondition row, a station's measuring condition, behind typed properties
 * that each read or write the held row. Rows reach callers in two ways: the static searches read
 * table rows and wrap them, or the public constructor makes an empty row that AddToDB stores.
 * Property changes stay in memory until UpdateToDB writes the row back. SearchDbBySurveyType
 * builds on the list search, narrowing it to one station and one survey type and keeping the first
 * hit.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>多角観測の観測条件</summary>
  /// <remarks>
  /// Wraps one row of the TkMeasuringCondition table: a station keeps one condition per survey
  /// type, and its sighting points refer to it by MsrCndID.
  /// </remarks>
  public class DbTkMeasuringCondition
  {
    /// <summary>
    /// This is the only state. Every property reads or writes this row, so the wrapper's values are
    /// always exactly the row's values.
    /// </summary>
    private Tables.TblTkMeasuringCondition tblTkMeasuringConditionField;

    /// <summary>
    /// Starts from a fresh table row for a condition that is not yet in the database.
    /// </summary>
    public DbTkMeasuringCondition()
    {
      tblTkMeasuringConditionField = new Tables.TblTkMeasuringCondition();
    }

    /// <summary>
    /// Keeps the passed row reference, so setters change that same row object until UpdateToDB
    /// writes it.
    /// </summary>
    internal DbTkMeasuringCondition(Tables.TblTkMeasuringCondition tblTkMeasuringCondition)
    {
      tblTkMeasuringConditionField = tblTkMeasuringCondition;
    }

    public int MsrCndID
    {
      get { return tblTkMeasuringConditionField.MsrCndID; }
      // The key can be assigned only from inside this assembly; public callers only read it.
      internal set { tblTkMeasuringConditionField.MsrCndID = value; }
    }

    public int StationID
    {
      get { return tblTkMeasuringConditionField.StationID; }
      set { tblTkMeasuringConditionField.StationID = value; }
    }

    public TkSurveyType SurveyType
    {
      get { return tblTkMeasuringConditionField.SurveyType; }
      set { tblTkMeasuringConditionField.SurveyType = value; }
    }

    public int StatusFlags
    {
      get { return tblTkMeasuringConditionField.StatusFlags; }
      set { tblTkMeasuringConditionField.StatusFlags = value; }
    }

    public int HTsuikai
    {
      get { return tblTkMeasuringConditionField.HTsuikai; }
      set { tblTkMeasuringConditionField.HTsuikai = value; }
    }

    public int VTsuikai
    {
      get { return tblTkMeasuringConditionField.VTsuikai; }
      set { tblTkMeasuringConditionField.VTsuikai = value; }
    }

    public int MsrSet
    {
      get { return tblTkMeasuringConditionField.MsrSet; }
      set { tblTkMeasuringConditionField.MsrSet = value; }
    }

    public int Dokutei
    {
      get { return tblTkMeasuringConditionField.Dokutei; }
      set { tblTkMeasuringConditionField.Dokutei = value; }
    }

    public Angle MaxBaikakusa
    {
      get { return tblTkMeasuringConditionField.MaxBaikakusa; }
      set { tblTkMeasuringConditionField.MaxBaikakusa = value; }
    }

    public Angle MaxKansokusa
    {
      get { return tblTkMeasuringConditionField.MaxKansokusa; }
      set { tblTkMeasuringConditionField.MaxKansokusa = value; }
    }

    public Angle MaxHKakusa
    {
      get { return tblTkMeasuringConditionField.MaxHKakusa; }
      set { tblTkMeasuringConditionField.MaxHKakusa = value; }
    }

    public Angle MaxJousuusa
    {
      get { return tblTkMeasuringConditionField.MaxJousuusa; }
      set { tblTkMeasuringConditionField.MaxJousuusa = value; }
    }

    public Distance MaxSetnaiKakusa
    {
      get { return tblTkMeasuringConditionField.MaxSetnaiKakusa; }
      set { tblTkMeasuringConditionField.MaxSetnaiKakusa = value; }
    }

    public Distance MaxSetkanKakusa
    {
      get { return tblTkMeasuringConditionField.MaxSetkanKakusa; }
      set { tblTkMeasuringConditionField.MaxSetkanKakusa = value; }
    }

    public int ExSettingsFlags
    {
      get { return tblTkMeasuringConditionField.ExSettingsFlags; }
      set { tblTkMeasuringConditionField.ExSettingsFlags = value; }
    }

    #region staticメソッド
    public static DbTkMeasuringCondition SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblTkMeasuringCondition tbl = Tables.TblTkMeasuringCondition.ReadFromDB(dbConnection, id);
      // A missing row gives null, never an empty wrapper.
      return (tbl != null) ? new DbTkMeasuringCondition(tbl) : null;
    }

    /// <summary>任意の検索条件で観測条件を登録順に取得する（該当なしはnull）</summary>
    /// <param name="searchCondition">search condition (non-"WHERE"), null for all</param>
    public static List<DbTkMeasuringCondition> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbTkMeasuringCondition> retValue = null;
      // Sorting by MsrCndID ASC returns rows in key order. A null list from the table layer stays
      // null; otherwise each row is wrapped in that same order.
      List<Tables.TblTkMeasuringCondition> list = Tables.TblTkMeasuringCondition.SearchDB(dbConnection, searchCondition, "MsrCndID ASC");
      if (list != null)
      {
        retValue = new List<DbTkMeasuringCondition>(list.Count);
        foreach (Tables.TblTkMeasuringCondition tbl in list)
        {
          retValue.Add(new DbTkMeasuringCondition(tbl));
        }
      }
      return retValue;
    }

    /// <summary>器械点の、その観測種別の観測条件（無ければnull）</summary>
    public static DbTkMeasuringCondition SearchDbBySurveyType(DBConnection dbConnection, int stationID, TkSurveyType surveyType)
    {
      // Joins the station and survey-type conditions with AND, casting the enum to its integer
      // value. For example, station 5 and a survey type whose value is 1 select the rows matching
      // StationID 5 and SurveyType 1.
      List<DbTkMeasuringCondition> list = SearchDB(dbConnection,
        SqlHelper.MakeID("StationID", stationID) + " AND " + SqlHelper.MakeID("SurveyType", (int)surveyType));
      // If several rows match, the one with the lowest MsrCndID wins. A null or empty list gives
      // null.
      return (list != null && list.Count > 0) ? list[0] : null;
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblTkMeasuringConditionField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblTkMeasuringConditionField.UpdateToDB(dbConnection);
    }
    #endregion メソッド
  }
}
