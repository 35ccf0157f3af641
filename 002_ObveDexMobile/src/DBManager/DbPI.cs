using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>交点 (IP)</summary>
  /// <remarks>
  /// Intersection point of a horizontal alignment: a coordinate with its point name and a PI
  /// row, whose PI_ID is the CoordID of the coordinate. The coordinate holds the
  /// IntersectionPoint bit of PointType while the row exists. Geometry elements refer to it by
  /// PI_ID.
  /// </remarks>
  public class DbPI : DbCoordBase
  {
    private Tables.TblPI tblPIField;

    public DbPI()
      : base()
    {
      tblPIField = new Tables.TblPI();
    }

    internal DbPI(DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate, Tables.TblPI tblPI)
      : base(dbPointCtrl, tblCoordinate)
    {
      tblPIField = tblPI;
    }

    /// <summary>固有ID (the CoordID; 0 before the row is stored)</summary>
    public int PI_ID
    {
      get { return tblPIField.PI_ID; }
      internal set { tblPIField.PI_ID = value; }
    }

    public int HorizontalID
    {
      get { return tblPIField.HorizontalID; }
      set { tblPIField.HorizontalID = value; }
    }

    #region staticメソッド
    public static DbPI SearchDB(DBConnection dbConnection, int id)
    {
      return Util.Find(SearchDB(dbConnection, SqlHelper.MakeID("PI.PI_ID", id)), 0);
    }

    /// <summary>平面線形のIPを取得する (CoordID order; null when there is none)</summary>
    public static List<DbPI> GetPIListFromDB(DBConnection dbConnection, int horizontalID)
    {
      return SearchDB(dbConnection, SqlHelper.MakeID("PI.HorizontalID", horizontalID));
    }

    private static List<DbPI> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      return SearchJoined(dbConnection, Tables.TblPI.KEYNAME, "PI_ID", searchCondition, null,
        delegate (System.Data.Common.DbDataReader reader, DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate)
        {
          Tables.TblPI tbl = new Tables.TblPI();
          tbl.OnReadFromDB(reader);
          return new DbPI(dbPointCtrl, tblCoordinate, tbl);
        });
    }

    /// <summary>
    /// Deletes the IP; with autoCoordDelete its coordinate too (and the point name
    /// when nothing else refers to it), else the coordinate stays without the IntersectionPoint bit.
    /// </summary>
    public static bool DeleteFromDB(DBConnection dbConnection, int id, bool autoCoordDelete)
    {
      return DeleteFromDB(dbConnection, SqlHelper.MakeID("PI.PI_ID", id), autoCoordDelete) > 0;
    }

    /// <summary>Deletes every IP matching searchCondition as above; returns the number deleted.</summary>
    internal static int DeleteFromDB(DBConnection dbConnection, string searchCondition, bool autoCoordDelete)
    {
      int count = 0;
      string cmdText = GetDelCommand(dbConnection, Tables.TblPI.KEYNAME, "PI_ID", searchCondition);
      var dels = Tables.BaseTables.GetCoordDeleteParams(dbConnection, cmdText, Tables.TblPI.KEYNAME, "PI_ID");
      if (dels != null)
      {
        foreach (var del in dels)
        {
          if (Tables.TblPI.DeleteFromDB(dbConnection, del.coordID))
          {
            DelCoordinate(dbConnection, del, autoCoordDelete, UsageIntersectionPnt);
            count++;
          }
        }
      }
      return count;
    }
    #endregion staticメソッド

    #region メソッド
    public override bool ReadFromDB(DBConnection dbConnection, int id)
    {
      DbPI item = SearchDB(dbConnection, id);
      if (item != null)
      {
        dbPointCtrlField = item.dbPointCtrlField;
        tblCoordinateField = item.tblCoordinateField;
        tblPIField = item.tblPIField;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Stores the point name, the coordinate (with the IntersectionPoint bit) and the IP
    /// row in one transaction.
    /// </summary>
    public override void AddToDB(DBConnection dbConnection)
    {
      int oldPointType = tblCoordinateField.PointType;
      tblCoordinateField.PointType |= PointTypeT.IntersectionPoint;
      try
      {
        dbConnection.BeginTransaction();
        StoreCoordinate(dbConnection);
        if (tblPIField.PI_ID == 0)
        {
          tblPIField.PI_ID = tblCoordinateField.CoordID;
          tblPIField.AddToDB(dbConnection);
        }
        else
        {
          tblPIField.UpdateToDB(dbConnection);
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
        tblPIField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Deletes the IP with its coordinate.</summary>
    public override void DeleteFromDB(DBConnection dbConnection)
    {
      DeleteFromDB(dbConnection, this.PI_ID, true);
      this.tblCoordinateField.PointType &= ~PointTypeT.IntersectionPoint;
    }
    #endregion メソッド
  }
}
