using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>中間点 (測点杭)</summary>
  /// <remarks>
  /// Intermediate point (station stake) of a horizontal alignment: a coordinate with its point
  /// name and an IntermediatePnt row, whose IntermediatePntID is the CoordID of the coordinate.
  /// The coordinate holds the IntermediatePoint bit of PointType while the row exists.
  /// </remarks>
  public class DbIntermediatePnt : DbCoordBase
  {
    private Tables.TblIntermediatePnt tblIntermediatePntField;

    public DbIntermediatePnt()
      : base()
    {
      tblIntermediatePntField = new Tables.TblIntermediatePnt();
    }

    internal DbIntermediatePnt(DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate, Tables.TblIntermediatePnt tblIntermediatePnt)
      : base(dbPointCtrl, tblCoordinate)
    {
      tblIntermediatePntField = tblIntermediatePnt;
    }

    /// <summary>固有ID (the CoordID; 0 before the row is stored)</summary>
    public int IntermediatePntID
    {
      get { return tblIntermediatePntField.IntermediatePntID; }
      internal set { tblIntermediatePntField.IntermediatePntID = value; }
    }

    public int HorizontalID
    {
      get { return tblIntermediatePntField.HorizontalID; }
      set { tblIntermediatePntField.HorizontalID = value; }
    }

    /// <summary>累加距離</summary>
    public Distance CumulativeDist
    {
      get { return tblIntermediatePntField.CumulativeDist; }
      set { tblIntermediatePntField.CumulativeDist = value; }
    }

    /// <summary>接線方向角</summary>
    public Angle TangentAngle
    {
      get { return tblIntermediatePntField.TangentAngle; }
      set { tblIntermediatePntField.TangentAngle = value; }
    }

    /// <summary>点の種類 (IntermediatePntAttributesT bits)</summary>
    public int Attributes
    {
      get { return tblIntermediatePntField.Attributes; }
      set { tblIntermediatePntField.Attributes = value; }
    }

    #region staticメソッド
    public static DbIntermediatePnt SearchDB(DBConnection dbConnection, int id)
    {
      return Util.Find(SearchDB(dbConnection, SqlHelper.MakeID("IntermediatePnt.IntermediatePntID", id)), 0);
    }

    /// <summary>平面線形の中間点を取得する (CoordID order; null when there is none)</summary>
    public static List<DbIntermediatePnt> GetIntermediatePntListFromDB(DBConnection dbConnection, int horizontalID)
    {
      return SearchDB(dbConnection, SqlHelper.MakeID("IntermediatePnt.HorizontalID", horizontalID));
    }

    private static List<DbIntermediatePnt> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      return SearchJoined(dbConnection, Tables.TblIntermediatePnt.KEYNAME, "IntermediatePntID", searchCondition, null,
        delegate (System.Data.Common.DbDataReader reader, DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate)
        {
          Tables.TblIntermediatePnt tbl = new Tables.TblIntermediatePnt();
          tbl.OnReadFromDB(reader);
          return new DbIntermediatePnt(dbPointCtrl, tblCoordinate, tbl);
        });
    }

    /// <summary>累加距離で比較する (List.Sort)</summary>
    public static int CompareByCumulativeDist(DbIntermediatePnt x, DbIntermediatePnt y)
    {
      return RoundCalc.Compare(x.CumulativeDist, y.CumulativeDist);
    }

    /// <summary>
    /// Deletes the intermediate point; with autoCoordDelete its coordinate too (and the point
    /// name when nothing else refers to it), else the coordinate stays without the
    /// IntermediatePoint bit.
    /// </summary>
    public static bool DeleteFromDB(DBConnection dbConnection, int id, bool autoCoordDelete)
    {
      return DeleteFromDB(dbConnection, SqlHelper.MakeID("IntermediatePnt.IntermediatePntID", id), autoCoordDelete) > 0;
    }

    /// <summary>Deletes every intermediate point matching searchCondition as above; returns the number deleted.</summary>
    internal static int DeleteFromDB(DBConnection dbConnection, string searchCondition, bool autoCoordDelete)
    {
      int count = 0;
      string cmdText = GetDelCommand(dbConnection, Tables.TblIntermediatePnt.KEYNAME, "IntermediatePntID", searchCondition);
      var dels = Tables.BaseTables.GetCoordDeleteParams(dbConnection, cmdText, Tables.TblIntermediatePnt.KEYNAME, "IntermediatePntID");
      if (dels != null)
      {
        foreach (var del in dels)
        {
          if (Tables.TblIntermediatePnt.DeleteFromDB(dbConnection, del.coordID))
          {
            DelCoordinate(dbConnection, del, autoCoordDelete, UsageIntermediatePnt);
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
      DbIntermediatePnt item = SearchDB(dbConnection, id);
      if (item != null)
      {
        dbPointCtrlField = item.dbPointCtrlField;
        tblCoordinateField = item.tblCoordinateField;
        tblIntermediatePntField = item.tblIntermediatePntField;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Stores the point name, the coordinate (with the IntermediatePoint bit) and the
    /// intermediate point row in one transaction.
    /// </summary>
    public override void AddToDB(DBConnection dbConnection)
    {
      int oldPointType = tblCoordinateField.PointType;
      tblCoordinateField.PointType |= PointTypeT.IntermediatePoint;
      try
      {
        dbConnection.BeginTransaction();
        StoreCoordinate(dbConnection);
        if (tblIntermediatePntField.IntermediatePntID == 0)
        {
          tblIntermediatePntField.IntermediatePntID = tblCoordinateField.CoordID;
          tblIntermediatePntField.AddToDB(dbConnection);
        }
        else
        {
          tblIntermediatePntField.UpdateToDB(dbConnection);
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
        tblIntermediatePntField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Deletes the intermediate point with its coordinate.</summary>
    public override void DeleteFromDB(DBConnection dbConnection)
    {
      DeleteFromDB(dbConnection, this.IntermediatePntID, true);
      this.tblCoordinateField.PointType &= ~PointTypeT.IntermediatePoint;
    }
    #endregion メソッド
  }
}
