/*
 * Wraps one Brake row and exposes its fields as properties. Static methods read one brake by ID,
 * list the brakes of one horizontal alignment, or delete by ID without loading the row. Instance
 * methods pass the wrapped row to its own add, update and delete calls.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>ブレーキ (測点番号の不連続)</summary>
  /// <remarks>
  /// One station equation of a horizontal alignment: at CumulativeDist the station numbering
  /// changes from the before station and added distance to the after ones.
  /// </remarks>
  public class DbBrake
  {
    /// <summary>
    /// The row every property reads and writes; edits reach the database only through AddToDB or
    /// UpdateToDB.
    /// </summary>
    private Tables.TblBrake tblBrakeField;

    public DbBrake()
    {
      tblBrakeField = new Tables.TblBrake();
    }

    internal DbBrake(Tables.TblBrake tblBrake)
    {
      tblBrakeField = tblBrake;
    }

    public int BrakeID
    {
      get { return tblBrakeField.BrakeID; }
      // Only code in this assembly may set the key.
      internal set { tblBrakeField.BrakeID = value; }
    }

    public int HorizontalID
    {
      get { return tblBrakeField.HorizontalID; }
      set { tblBrakeField.HorizontalID = value; }
    }

    /// <summary>累加距離</summary>
    public Distance CumulativeDist
    {
      get { return tblBrakeField.CumulativeDist; }
      set { tblBrakeField.CumulativeDist = value; }
    }

    /// <summary>ブレーキ前の測点番号 (null: not given)</summary>
    public int? BeforStationNO
    {
      get { return tblBrakeField.BeforStationNO; }
      set { tblBrakeField.BeforStationNO = value; }
    }

    /// <summary>ブレーキ前の追加距離</summary>
    public Distance BeforAddDist
    {
      get { return tblBrakeField.BeforAddDist; }
      set { tblBrakeField.BeforAddDist = value; }
    }

    /// <summary>ブレーキ後の測点番号</summary>
    public int AfterStationNO
    {
      get { return tblBrakeField.AfterStationNO; }
      set { tblBrakeField.AfterStationNO = value; }
    }

    /// <summary>ブレーキ後の追加距離</summary>
    public Distance AfterAddDist
    {
      get { return tblBrakeField.AfterAddDist; }
      set { tblBrakeField.AfterAddDist = value; }
    }

    #region staticメソッド
    public static DbBrake SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblBrake tbl = Tables.TblBrake.ReadFromDB(dbConnection, id);
      // A null row from the table read becomes a null wrapper.
      return tbl != null ? new DbBrake(tbl) : null;
    }

    /// <summary>平面線形のブレーキを取得する (in cumulative distance order; null when there is none)</summary>
    public static List<DbBrake> GetBrakeListFromDB(DBConnection dbConnection, int horizontalID)
    {
      // BrakeID breaks ties when two brakes share a CumulativeDist, so the order is fixed even
      // then.
      List<Tables.TblBrake> list = Tables.TblBrake.SearchDB(dbConnection, SqlHelper.MakeID("HorizontalID", horizontalID), "CumulativeDist ASC, BrakeID ASC");
      // ConvertAll keeps the order from the query; a null result stays null rather than becoming
      // an empty list.
      return list != null ? list.ConvertAll((Tables.TblBrake tbl) => new DbBrake(tbl)) : null;
    }

    public static bool DeleteFromDB(DBConnection dbConnection, int id)
    {
      // This returns the table's result directly, and no wrapper object is needed to call it.
      return Tables.TblBrake.DeleteFromDB(dbConnection, id);
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblBrakeField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblBrakeField.UpdateToDB(dbConnection);
    }

    public void DeleteFromDB(DBConnection dbConnection)
    {
      tblBrakeField.DeleteFromDB(dbConnection);
    }
    #endregion メソッド
  }
}
