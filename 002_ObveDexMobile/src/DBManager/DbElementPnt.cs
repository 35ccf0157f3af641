using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>要素点 (線形要素の始点・終点)</summary>
  /// <remarks>
  /// Element point of a horizontal alignment: a coordinate with its point name and an ElementPnt
  /// row, whose ElementPntID is the CoordID of the coordinate. The coordinate holds the
  /// ElementPoint bit of PointType while the row exists.
  /// </remarks>
  public class DbElementPnt : DbCoordBase
  {
    private Tables.TblElementPnt tblElementPntField;

    public DbElementPnt()
      : base()
    {
      tblElementPntField = new Tables.TblElementPnt();
    }

    internal DbElementPnt(DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate, Tables.TblElementPnt tblElementPnt)
      : base(dbPointCtrl, tblCoordinate)
    {
      tblElementPntField = tblElementPnt;
    }

    /// <summary>固有ID (the CoordID; 0 before the row is stored)</summary>
    public int ElementPntID
    {
      get { return tblElementPntField.ElementPntID; }
      internal set { tblElementPntField.ElementPntID = value; }
    }

    public int HorizontalID
    {
      get { return tblElementPntField.HorizontalID; }
      set { tblElementPntField.HorizontalID = value; }
    }

    /// <summary>累加距離</summary>
    public Distance CumulativeDist
    {
      get { return tblElementPntField.CumulativeDist; }
      set { tblElementPntField.CumulativeDist = value; }
    }

    /// <summary>累加距離 (the same value; the app sets it from the point's position on the alignment)</summary>
    public Distance _CumulativeDist
    {
      get { return tblElementPntField.CumulativeDist; }
      set { tblElementPntField.CumulativeDist = value; }
    }

    #region staticメソッド
    public static DbElementPnt SearchDB(DBConnection dbConnection, int id)
    {
      return Util.Find(SearchDB(dbConnection, SqlHelper.MakeID("ElementPnt.ElementPntID", id)), 0);
    }

    /// <summary>平面線形の要素点を取得する (CoordID order; null when there is none)</summary>
    public static List<DbElementPnt> GetElementPntListFromDB(DBConnection dbConnection, int horizontalID)
    {
      return SearchDB(dbConnection, SqlHelper.MakeID("ElementPnt.HorizontalID", horizontalID));
    }

    private static List<DbElementPnt> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      return SearchJoined(dbConnection, Tables.TblElementPnt.KEYNAME, "ElementPntID", searchCondition, null,
        delegate (System.Data.Common.DbDataReader reader, DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate)
        {
          Tables.TblElementPnt tbl = new Tables.TblElementPnt();
          tbl.OnReadFromDB(reader);
          return new DbElementPnt(dbPointCtrl, tblCoordinate, tbl);
        });
    }

    /// <summary>累加距離で比較する (List.Sort)</summary>
    public static int CompareByCumulativeDist(DbElementPnt x, DbElementPnt y)
    {
      return RoundCalc.Compare(x.CumulativeDist, y.CumulativeDist);
    }

    /// <summary>
    /// Deletes the element point; with autoCoordDelete its coordinate too (and the point name
    /// when nothing else refers to it), else the coordinate stays without the ElementPoint bit.
    /// </summary>
    public static bool DeleteFromDB(DBConnection dbConnection, int id, bool autoCoordDelete)
    {
      return DeleteFromDB(dbConnection, SqlHelper.MakeID("ElementPnt.ElementPntID", id), autoCoordDelete) > 0;
    }

    /// <summary>Deletes every element point matching searchCondition as above; returns the number deleted.</summary>
    internal static int DeleteFromDB(DBConnection dbConnection, string searchCondition, bool autoCoordDelete)
    {
      int count = 0;
      string cmdText = GetDelCommand(dbConnection, Tables.TblElementPnt.KEYNAME, "ElementPntID", searchCondition);
      var dels = Tables.BaseTables.GetCoordDeleteParams(dbConnection, cmdText, Tables.TblElementPnt.KEYNAME, "ElementPntID");
      if (dels != null)
      {
        foreach (var del in dels)
        {
          if (Tables.TblElementPnt.DeleteFromDB(dbConnection, del.coordID))
          {
            DelCoordinate(dbConnection, del, autoCoordDelete, UsageElementPnt);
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
      DbElementPnt item = SearchDB(dbConnection, id);
      if (item != null)
      {
        dbPointCtrlField = item.dbPointCtrlField;
        tblCoordinateField = item.tblCoordinateField;
        tblElementPntField = item.tblElementPntField;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Stores the point name, the coordinate (with the ElementPoint bit) and the element point
    /// row in one transaction.
    /// </summary>
    public override void AddToDB(DBConnection dbConnection)
    {
      int oldPointType = tblCoordinateField.PointType;
      tblCoordinateField.PointType |= PointTypeT.ElementPoint;
      try
      {
        dbConnection.BeginTransaction();
        StoreCoordinate(dbConnection);
        if (tblElementPntField.ElementPntID == 0)
        {
          tblElementPntField.ElementPntID = tblCoordinateField.CoordID;
          tblElementPntField.AddToDB(dbConnection);
        }
        else
        {
          tblElementPntField.UpdateToDB(dbConnection);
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
        tblElementPntField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Deletes the element point with its coordinate.</summary>
    public override void DeleteFromDB(DBConnection dbConnection)
    {
      DeleteFromDB(dbConnection, this.ElementPntID, true);
      this.tblCoordinateField.PointType &= ~PointTypeT.ElementPoint;
    }
    #endregion メソッド
  }
}
