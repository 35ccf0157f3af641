using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>水準点クラス</summary>
  /// <remarks>
  /// Benchmark: a coordinate with its point name and a BenchMark row, whose BenchMarkID is the
  /// CoordID of the coordinate. The coordinate holds the BenchMarkPoint bit of PointType while
  /// the row exists.
  /// </remarks>
  public class DbBenchMark : DbCoordBase
  {
    private Tables.TblBenchMark tblBenchMarkField;

    public DbBenchMark()
      : base()
    {
      tblBenchMarkField = new Tables.TblBenchMark();
    }

    internal DbBenchMark(DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate, Tables.TblBenchMark tblBenchMark)
      : base(dbPointCtrl, tblCoordinate)
    {
      tblBenchMarkField = tblBenchMark;
    }

    /// <summary>固有ID (the CoordID; 0 before the row is stored)</summary>
    public int BenchMarkID
    {
      get { return tblBenchMarkField.BenchMarkID; }
      internal set { tblBenchMarkField.BenchMarkID = value; }
    }

    /// <summary>等級</summary>
    public string ClassName
    {
      get { return tblBenchMarkField.ClassName; }
      set { tblBenchMarkField.ClassName = value; }
    }

    #region staticメソッド
    public static DbBenchMark SearchDB(DBConnection dbConnection, int id)
    {
      return Util.Find(SearchDB(dbConnection, SqlHelper.MakeID("BenchMark.BenchMarkID", id), null), 0);
    }

    /// <summary>Every benchmark in CoordID order; null when none.</summary>
    public static List<DbBenchMark> GetBenchMarkListFromDB(DBConnection dbConnection)
    {
      return SearchDB(dbConnection, null, null);
    }

    private static List<DbBenchMark> SearchDB(DBConnection dbConnection, string searchCondition, string value)
    {
      return SearchJoined(dbConnection, Tables.TblBenchMark.KEYNAME, "BenchMarkID", searchCondition, value,
        delegate (System.Data.Common.DbDataReader reader, DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate)
        {
          Tables.TblBenchMark tbl = new Tables.TblBenchMark();
          tbl.OnReadFromDB(reader);
          return new DbBenchMark(dbPointCtrl, tblCoordinate, tbl);
        });
    }

    /// <summary>
    /// Deletes the benchmark; with autoCoordDelete its coordinate too (and the point name
    /// when nothing else refers to it), else the coordinate stays without the BenchMarkPoint bit.
    /// </summary>
    public static bool DeleteFromDB(DBConnection dbConnection, int id, bool autoCoordDelete)
    {
      string cmdText = GetDelCommand(dbConnection, Tables.TblBenchMark.KEYNAME, "BenchMarkID", SqlHelper.MakeID("BenchMark.BenchMarkID", id));
      var dels = Tables.BaseTables.GetCoordDeleteParams(dbConnection, cmdText, Tables.TblBenchMark.KEYNAME, "BenchMarkID");
      if (dels != null && Tables.TblBenchMark.DeleteFromDB(dbConnection, id))
      {
        return DelCoordinate(dbConnection, dels[0], autoCoordDelete, UsageBenchMark);
      }
      return false;
    }
    #endregion staticメソッド

    #region メソッド
    public override bool ReadFromDB(DBConnection dbConnection, int id)
    {
      DbBenchMark item = SearchDB(dbConnection, id);
      if (item != null)
      {
        dbPointCtrlField = item.dbPointCtrlField;
        tblCoordinateField = item.tblCoordinateField;
        tblBenchMarkField = item.tblBenchMarkField;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Stores the point name, the coordinate (with the BenchMarkPoint bit) and the benchmark row
    /// in one transaction.
    /// </summary>
    public override void AddToDB(DBConnection dbConnection)
    {
      int oldPointType = tblCoordinateField.PointType;
      tblCoordinateField.PointType |= PointTypeT.BenchMarkPoint;
      try
      {
        dbConnection.BeginTransaction();
        StoreCoordinate(dbConnection);
        if (tblBenchMarkField.BenchMarkID == 0)
        {
          tblBenchMarkField.BenchMarkID = tblCoordinateField.CoordID;
          tblBenchMarkField.AddToDB(dbConnection);
        }
        else
        {
          tblBenchMarkField.UpdateToDB(dbConnection);
        }
        dbConnection.CommitTransaction();
      }
      catch
      {
        tblCoordinateField.PointType = oldPointType;
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    public override void UpdateToDB(DBConnection dbConnection)
    {
      try
      {
        dbConnection.BeginTransaction();
        base.UpdateToDB(dbConnection);
        tblBenchMarkField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Deletes the benchmark with its coordinate.</summary>
    public override void DeleteFromDB(DBConnection dbConnection)
    {
      DeleteFromDB(dbConnection, this.BenchMarkID, true);
      this.tblCoordinateField.PointType &= ~PointTypeT.BenchMarkPoint;
    }
    #endregion メソッド
  }
}
