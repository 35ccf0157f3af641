using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>横断面座標計測点</summary>
  /// <remarks>
  /// Coordinate measured for a cross section, with the TS or GNSS observation it was computed
  /// from. The coordinate belongs to the measurement, so deleting the point deletes it too.
  /// </remarks>
  public class DbXSecCoordMeasurePnt : DbCoordBase
  {
    private Tables.TblXSecCoordMeasurePnt tblXSecCoordMeasurePntField;

    public DbXSecCoordMeasurePnt()
      : base()
    {
      tblXSecCoordMeasurePntField = new Tables.TblXSecCoordMeasurePnt();
    }

    public int XSecCoordMsrPntID
    {
      get { return tblXSecCoordMeasurePntField.XSecCoordMsrPntID; }
      internal set { tblXSecCoordMeasurePntField.XSecCoordMsrPntID = value; }
    }

    public int? TSRawID
    {
      get { return tblXSecCoordMeasurePntField.TSRawID; }
      set { tblXSecCoordMeasurePntField.TSRawID = value; }
    }

    public int? GPSRawID
    {
      get { return tblXSecCoordMeasurePntField.GPSRawID; }
      set { tblXSecCoordMeasurePntField.GPSRawID = value; }
    }

    public static DbXSecCoordMeasurePnt SearchDB(DBConnection dbConnection, int id)
    {
      DbXSecCoordMeasurePnt retValue = new DbXSecCoordMeasurePnt();
      return retValue.ReadFromDB(dbConnection, id) ? retValue : null;
    }

    /// <summary>座標IDから計測点を検索する (null: none)</summary>
    public static DbXSecCoordMeasurePnt SearchDbByCoordID(DBConnection dbConnection, int coordId)
    {
      List<Tables.TblXSecCoordMeasurePnt> list = Tables.TblXSecCoordMeasurePnt.SearchDB(dbConnection, SqlHelper.MakeID("CoordID", coordId), "XSecCoordMsrPntID ASC");
      DbXSecCoordMeasurePnt retValue = new DbXSecCoordMeasurePnt();
      return (list != null && retValue.ReadFromDB(dbConnection, list[0])) ? retValue : null;
    }

    /// <summary>DBからデータを読み取り、クラスを初期化する.</summary>
    /// <param name="id">XSecCoordMsrPntID</param>
    /// <remarks>False (object unchanged) unless the row, its coordinate and its point name are all found.</remarks>
    public override bool ReadFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblXSecCoordMeasurePnt tbl = Tables.TblXSecCoordMeasurePnt.ReadFromDB(dbConnection, id);
      return (tbl != null) && ReadFromDB(dbConnection, tbl);
    }

    private bool ReadFromDB(DBConnection dbConnection, Tables.TblXSecCoordMeasurePnt tbl)
    {
      if (base.ReadFromDB(dbConnection, tbl.CoordID))
      {
        tblXSecCoordMeasurePntField = tbl;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Stores the point name, the coordinate (marked XSecCoordMsrPoint) and the measure point row
    /// (added when its ID is 0, else updated) in one transaction.
    /// </summary>
    public override void AddToDB(DBConnection dbConnection)
    {
      int pointType = tblCoordinateField.PointType;
      tblCoordinateField.PointType |= PointTypeT.XSecCoordMsrPoint;
      try
      {
        dbConnection.BeginTransaction();
        StoreCoordinate(dbConnection);
        tblXSecCoordMeasurePntField.CoordID = tblCoordinateField.CoordID;
        if (tblXSecCoordMeasurePntField.XSecCoordMsrPntID == 0)
        {
          tblXSecCoordMeasurePntField.AddToDB(dbConnection);
        }
        else
        {
          tblXSecCoordMeasurePntField.UpdateToDB(dbConnection);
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
        tblXSecCoordMeasurePntField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Deletes the measure point row, then its coordinate and, when unused, its point name.</summary>
    public override void DeleteFromDB(DBConnection dbConnection)
    {
      try
      {
        dbConnection.BeginTransaction();
        if (tblXSecCoordMeasurePntField.DeleteFromDB(dbConnection))
        {
          var del = new Tables.BaseTables.CoordDeleteParam { coordID = tblXSecCoordMeasurePntField.CoordID, pointID = tblCoordinateField.PointID };
          DelCoordinate(dbConnection, del, true, UsageXSecCoordMeasurePnt);
        }
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }
  }
}
