using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>既知点クラス</summary>
  /// <remarks>
  /// Control point: a coordinate with its point name and a ControlPoint row, whose
  /// ControlPointID is the CoordID of the coordinate. The coordinate holds the ControlPoint bit
  /// of PointType while the row exists.
  /// </remarks>
  public class DbControlPoint : DbCoordBase
  {
    private Tables.TblControlPoint tblControlPointField;

    public DbControlPoint()
      : base()
    {
      tblControlPointField = new Tables.TblControlPoint();
    }

    /// <summary>A control point of the given coordinate (its rows are shared).</summary>
    public DbControlPoint(DbCoordBase coord)
      : base(coord.dbPointCtrlField, coord.tblCoordinateField)
    {
      tblControlPointField = new Tables.TblControlPoint();
    }

    internal DbControlPoint(DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate, Tables.TblControlPoint tblControlPoint)
      : base(dbPointCtrl, tblCoordinate)
    {
      tblControlPointField = tblControlPoint;
    }

    /// <summary>固有ID (the CoordID; 0 before the row is stored)</summary>
    public int ControlPointID
    {
      get { return tblControlPointField.ControlPointID; }
      internal set { tblControlPointField.ControlPointID = value; }
    }

    /// <summary>等級</summary>
    public string ClassName
    {
      get { return tblControlPointField.ClassName; }
      set { tblControlPointField.ClassName = value; }
    }

    #region staticメソッド
    public static DbControlPoint SearchDB(DBConnection dbConnection, int id)
    {
      return Util.Find(SearchDB(dbConnection, SqlHelper.MakeID("ControlPoint.ControlPointID", id), null), 0);
    }

    /// <summary>Every control point in CoordID order; null when none.</summary>
    public static List<DbControlPoint> GetControlPointListFromDB(DBConnection dbConnection)
    {
      return SearchDB(dbConnection, null, null);
    }

    /// <summary>Control points named pointName; null when none.</summary>
    public static List<DbControlPoint> SearchDbByName(DBConnection dbConnection, string pointName)
    {
      return SearchDB(dbConnection, "PointNameControl.PointName = @Value", pointName ?? string.Empty);
    }

    private static List<DbControlPoint> SearchDB(DBConnection dbConnection, string searchCondition, string value)
    {
      return SearchJoined(dbConnection, Tables.TblControlPoint.KEYNAME, "ControlPointID", searchCondition, value,
        delegate (System.Data.Common.DbDataReader reader, DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate)
        {
          Tables.TblControlPoint tbl = new Tables.TblControlPoint();
          tbl.OnReadFromDB(reader);
          return new DbControlPoint(dbPointCtrl, tblCoordinate, tbl);
        });
    }

    /// <summary>
    /// Deletes the control point; with autoCoordDelete its coordinate too (and the point name
    /// when nothing else refers to it), else the coordinate stays without the ControlPoint bit.
    /// </summary>
    public static bool DeleteFromDB(DBConnection dbConnection, int id, bool autoCoordDelete)
    {
      string cmdText = GetDelCommand(dbConnection, Tables.TblControlPoint.KEYNAME, "ControlPointID", SqlHelper.MakeID("ControlPoint.ControlPointID", id));
      var dels = Tables.BaseTables.GetCoordDeleteParams(dbConnection, cmdText, Tables.TblControlPoint.KEYNAME, "ControlPointID");
      if (dels != null && Tables.TblControlPoint.DeleteFromDB(dbConnection, id))
      {
        return DelCoordinate(dbConnection, dels[0], autoCoordDelete, UsageControlPoint);
      }
      return false;
    }
    #endregion staticメソッド

    #region メソッド
    public override bool ReadFromDB(DBConnection dbConnection, int id)
    {
      DbControlPoint item = SearchDB(dbConnection, id);
      if (item != null)
      {
        dbPointCtrlField = item.dbPointCtrlField;
        tblCoordinateField = item.tblCoordinateField;
        tblControlPointField = item.tblControlPointField;
        return true;
      }
      return false;
    }

    public override void AddToDB(DBConnection dbConnection)
    {
      AddToDB(dbConnection, PointTypeT.Undefined);
    }

    /// <summary>
    /// Stores the point name, the coordinate (with the ControlPoint bit and the bits of
    /// pointType, e.g. PointTypeT.ControlPointGNSS) and the control point row in one transaction.
    /// </summary>
    public void AddToDB(DBConnection dbConnection, int pointType)
    {
      int oldPointType = tblCoordinateField.PointType;
      tblCoordinateField.PointType |= PointTypeT.ControlPoint | pointType;
      try
      {
        dbConnection.BeginTransaction();
        StoreCoordinate(dbConnection);
        if (tblControlPointField.ControlPointID == 0)
        {
          tblControlPointField.ControlPointID = tblCoordinateField.CoordID;
          tblControlPointField.AddToDB(dbConnection);
        }
        else
        {
          tblControlPointField.UpdateToDB(dbConnection);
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
        tblControlPointField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Deletes the control point with its coordinate.</summary>
    public override void DeleteFromDB(DBConnection dbConnection)
    {
      DeleteFromDB(dbConnection, this.ControlPointID, true);
      this.tblCoordinateField.PointType &= ~PointTypeT.ControlPoint;
    }
    #endregion メソッド
  }
}
