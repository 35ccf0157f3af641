using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>横断面の参照点</summary>
  /// <remarks>
  /// Reference point a cross-section line aims at (XSection.TargetPntID): a coordinate with its
  /// point name, the group it belongs to, the time it was measured and its own note. The coordinate
  /// may be any point's, so deleting the reference point keeps it and only clears its
  /// XSectionRefPoint bit.
  /// </remarks>
  public class DbXSectionRefPnt : DbCoordBase
  {
    private Tables.TblXSectionRefPnt tblXSectionRefPntField;

    public DbXSectionRefPnt()
      : base()
    {
      tblXSectionRefPntField = new Tables.TblXSectionRefPnt();
    }

    public int XSectionRefPntID
    {
      get { return tblXSectionRefPntField.XSectionRefPntID; }
      internal set { tblXSectionRefPntField.XSectionRefPntID = value; }
    }

    public string GroupName
    {
      get { return tblXSectionRefPntField.GroupName; }
      set { tblXSectionRefPntField.GroupName = value; }
    }

    public DateTime MsrDate
    {
      get { return tblXSectionRefPntField.MsrDate; }
      set { tblXSectionRefPntField.MsrDate = value; }
    }

    /// <summary>備考 (of the reference point, not of its coordinate)</summary>
    public new string Note
    {
      get { return tblXSectionRefPntField.Note; }
      set { tblXSectionRefPntField.Note = value; }
    }

    public static DbXSectionRefPnt SearchDB(DBConnection dbConnection, int id)
    {
      DbXSectionRefPnt retValue = new DbXSectionRefPnt();
      return retValue.ReadFromDB(dbConnection, id) ? retValue : null;
    }

    /// <summary>全ての参照点を取得する</summary>
    /// <remarks>Every reference point whose coordinate and point name exist, in key order; null when there is none.</remarks>
    public static List<DbXSectionRefPnt> SearchDB(DBConnection dbConnection)
    {
      List<DbXSectionRefPnt> retValue = null;
      List<Tables.TblXSectionRefPnt> list = Tables.TblXSectionRefPnt.SearchDB(dbConnection);
      if (list != null)
      {
        foreach (Tables.TblXSectionRefPnt tbl in list)
        {
          DbXSectionRefPnt item = new DbXSectionRefPnt();
          if (item.ReadFromDB(dbConnection, tbl))
          {
            if (retValue == null)
            {
              retValue = new List<DbXSectionRefPnt>();
            }
            retValue.Add(item);
          }
        }
      }
      return retValue;
    }

    /// <summary>DBからデータを読み取り、クラスを初期化する.</summary>
    /// <param name="id">XSectionRefPntID</param>
    /// <remarks>False (object unchanged) unless the row, its coordinate and its point name are all found.</remarks>
    public override bool ReadFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblXSectionRefPnt tbl = Tables.TblXSectionRefPnt.ReadFromDB(dbConnection, id);
      return (tbl != null) && ReadFromDB(dbConnection, tbl);
    }

    private bool ReadFromDB(DBConnection dbConnection, Tables.TblXSectionRefPnt tbl)
    {
      if (base.ReadFromDB(dbConnection, tbl.CoordID))
      {
        tblXSectionRefPntField = tbl;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Stores the point name, the coordinate (marked XSectionRefPoint) and the reference point row
    /// (added when its ID is 0, else updated) in one transaction.
    /// </summary>
    public override void AddToDB(DBConnection dbConnection)
    {
      int pointType = tblCoordinateField.PointType;
      tblCoordinateField.PointType |= PointTypeT.XSectionRefPoint;
      try
      {
        dbConnection.BeginTransaction();
        StoreCoordinate(dbConnection);
        tblXSectionRefPntField.CoordID = tblCoordinateField.CoordID;
        if (tblXSectionRefPntField.XSectionRefPntID == 0)
        {
          tblXSectionRefPntField.AddToDB(dbConnection);
        }
        else
        {
          tblXSectionRefPntField.UpdateToDB(dbConnection);
        }
        dbConnection.CommitTransaction();
      }
      catch
      {
        tblCoordinateField.PointType = pointType;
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
        tblXSectionRefPntField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Deletes the reference point row; its coordinate stays, without the XSectionRefPoint bit.</summary>
    public override void DeleteFromDB(DBConnection dbConnection)
    {
      try
      {
        dbConnection.BeginTransaction();
        if (tblXSectionRefPntField.DeleteFromDB(dbConnection))
        {
          var del = new Tables.BaseTables.CoordDeleteParam { coordID = tblXSectionRefPntField.CoordID, pointID = tblCoordinateField.PointID };
          DelCoordinate(dbConnection, del, false, UsageXSectionRefPnt);
        }
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
      tblCoordinateField.PointType &= ~PointTypeT.XSectionRefPoint;
    }
  }
}
