using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>座標クラス</summary>
  /// <remarks>
  /// A coordinate of the job with its point name: one Coordinate row and its PointNameControl row.
  /// </remarks>
  public class DbCoordinate : DbCoordBase
  {
    /// <summary>Kinds of coordinate by their PointTypeT bit, for PointType filters of the data exchange.</summary>
    [Flags]
    public enum Kind
    {
      /// <summary>既知点</summary>
      Coordinate = PointTypeT.ControlPoint,
      /// <summary>水準点</summary>
      Base = PointTypeT.BenchMarkPoint,
      /// <summary>要素点</summary>
      Mobile = PointTypeT.ElementPoint,
      /// <summary>交点</summary>
      MDTMSensor = PointTypeT.IntersectionPoint,
      /// <summary>中間点</summary>
      MDTTSensor = PointTypeT.IntermediatePoint,
      /// <summary>計算点</summary>
      CCCode = PointTypeT.CalculatedPoint,
      /// <summary>断面の基準点 (never exported)</summary>
      Reference = PointTypeT.XSectionRefPoint,
      /// <summary>GNSS で求めた既知点 (with Coordinate)</summary>
      CoordFromGnss = PointTypeT.ControlPointGNSS,
    }

    /// <summary>Point types for SearchDbByCodeAndType.</summary>
    public static class DbCoordinateFlags
    {
      /// <summary>Coordinates computed from an instrument's observation</summary>
      public const int Instrument = PointTypeT.MeasurePoint;
    }

    /// <summary>PointType bits that PointTypeT does not name.</summary>
    public static class PointTypeFlags
    {
      /// <summary>Station coordinate found by resection (the bit above CoordDataType.Check)</summary>
      public const int ResectionPoint = 65536;
    }

    public DbCoordinate()
      : base()
    {
    }

    internal DbCoordinate(DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate)
      : base(dbPointCtrl, tblCoordinate)
    {
    }

    #region staticメソッド
    /// <summary>Stores every coordinate with its point name in one transaction.</summary>
    public static void AddToDB(DBConnection dbConnection, List<DbCoordinate> list)
    {
      try
      {
        dbConnection.BeginTransaction();
        foreach (DbCoordinate item in list)
        {
          item.StoreCoordinate(dbConnection);
        }
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>座標を ID で検索する (null: none)</summary>
    public static DbCoordinate SearchDB(DBConnection dbConnection, int id)
    {
      DbCoordinate item = new DbCoordinate();
      return item.ReadFromDB(dbConnection, id) ? item : null;
    }

    /// <summary>Coordinates matching searchCondition (WHERE phrase without "WHERE"; null: all) in CoordID order; null when none.</summary>
    public static List<DbCoordinate> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      return Search(dbConnection, searchCondition, null);
    }

    /// <summary>
    /// Coordinates having any of the PointTypeT bits of pointType; a pointType of 0 gives the
    /// undefined ones (PointType 0). Null when none.
    /// </summary>
    public static List<DbCoordinate> SearchDbByType(DBConnection dbConnection, int pointType)
    {
      return SearchDB(dbConnection, TypeCondition(pointType));
    }

    public static List<DbCoordinate> SearchDbByRecordedFunction(DBConnection dbConnection, RecordedFunction recordedFunction)
    {
      return SearchDB(dbConnection, SqlHelper.MakeID("Coordinate.RecordedFunction", (int)recordedFunction));
    }

    /// <summary>Coordinates of SearchDbByType(pointType) whose code is fCode (null or empty: any code).</summary>
    public static List<DbCoordinate> SearchDbByCodeAndType(DBConnection dbConnection, string fCode, int pointType)
    {
      if (string.IsNullOrEmpty(fCode))
      {
        return SearchDbByType(dbConnection, pointType);
      }
      return Search(dbConnection, TypeCondition(pointType) + " AND PointNameControl.FCode = @Value", fCode);
    }

    /// <summary>
    /// Coordinates whose point name is pointName, letter case ignored. dataType is DataType.Coord
    /// (the only kind kept in Coordinate). Null when none.
    /// </summary>
    public static List<DbCoordinate> SearchDbByNameAndType(DBConnection dbConnection, string pointName, int dataType)
    {
      if (dataType != DataType.Coord || pointName == null)
      {
        return null;
      }
      return Search(dbConnection, "LOWER(PointNameControl.PointName) = LOWER(@Value)", pointName);
    }

    /// <summary>座標を削除する (the point name too when nothing else refers to it)</summary>
    public static void DeleteFromDB(DBConnection dbConnection, int id)
    {
      DbCoordinate item = SearchDB(dbConnection, id);
      if (item != null)
      {
        item.DeleteFromDB(dbConnection);
      }
    }

    private static string TypeCondition(int pointType)
    {
      if (pointType == PointTypeT.Undefined)
      {
        return "Coordinate.PointType = 0";
      }
      return string.Format("(Coordinate.PointType & {0}) <> 0", pointType);
    }

    private static List<DbCoordinate> Search(DBConnection dbConnection, string searchCondition, string value)
    {
      return SearchJoined(dbConnection, null, null, searchCondition, value,
        (reader, dbPointCtrl, tblCoordinate) => new DbCoordinate(dbPointCtrl, tblCoordinate));
    }
    #endregion staticメソッド

    #region メソッド
    /// <summary>True when a coordinate named pointName (letter case ignored) of dataType is stored.</summary>
    public bool Exists(DBConnection dbConnection, string pointName, int dataType)
    {
      return SearchDbByNameAndType(dbConnection, pointName, dataType) != null;
    }
    #endregion メソッド
  }
}
