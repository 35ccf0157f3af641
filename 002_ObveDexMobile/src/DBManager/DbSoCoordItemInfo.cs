using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>座標杭打ち情報クラス</summary>
  /// <remarks>
  /// Stake-out state of one coordinate (one SoCoordItemInfo row, keyed by the CoordID of the
  /// coordinate to stake out): checked for stake-out, measured, the observed coordinate (SO_ID)
  /// and the PointTypeT bits of that observed coordinate (Attributes).
  /// </remarks>
  public class DbSoCoordItemInfo
  {
    private Tables.TblSoCoordItemInfo tblSoCoordItemInfoField;

    public DbSoCoordItemInfo()
    {
      tblSoCoordItemInfoField = new Tables.TblSoCoordItemInfo();
    }

    internal DbSoCoordItemInfo(Tables.TblSoCoordItemInfo tblSoCoordItemInfo)
    {
      tblSoCoordItemInfoField = tblSoCoordItemInfo;
    }

    /// <summary>杭打ちする座標の ID (the key; set before AddToDB)</summary>
    public int CoordID
    {
      get { return tblSoCoordItemInfoField.CoordID; }
      set { tblSoCoordItemInfoField.CoordID = value; }
    }

    /// <summary>杭打ちで観測した座標の ID (null before it is measured)</summary>
    public int? SO_ID
    {
      get { return tblSoCoordItemInfoField.SO_ID; }
      set { tblSoCoordItemInfoField.SO_ID = value; }
    }

    public bool Checked
    {
      get { return tblSoCoordItemInfoField.Checked; }
      set { tblSoCoordItemInfoField.Checked = value; }
    }

    public bool Measured
    {
      get { return tblSoCoordItemInfoField.Measured; }
      set { tblSoCoordItemInfoField.Measured = value; }
    }

    public int Attributes
    {
      get { return tblSoCoordItemInfoField.Attributes; }
      set { tblSoCoordItemInfoField.Attributes = value; }
    }

    #region staticメソッド
    /// <summary>The stake-out state of the coordinate (null: none)</summary>
    public static DbSoCoordItemInfo SearchDB(DBConnection dbConnection, int coordID)
    {
      Tables.TblSoCoordItemInfo tbl = Tables.TblSoCoordItemInfo.ReadFromDB(dbConnection, coordID);
      return (tbl == null) ? null : new DbSoCoordItemInfo(tbl);
    }

    /// <summary>Every row in CoordID order; null when none.</summary>
    public static List<DbSoCoordItemInfo> SearchDB(DBConnection dbConnection)
    {
      return SearchDB(dbConnection, (string)null);
    }

    /// <summary>Rows matching searchCondition (WHERE phrase without "WHERE"; null: all) in CoordID order; null when none.</summary>
    public static List<DbSoCoordItemInfo> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      var table = new Tables.TblSoCoordItemInfo();
      List<Tables.TblSoCoordItemInfo> list = Tables.TblSoCoordItemInfo.SearchDB(dbConnection, searchCondition, table.GetOrderCommandUp());
      return (list == null) ? null : list.ConvertAll(tbl => new DbSoCoordItemInfo(tbl));
    }

    public static bool DeleteFromDB(DBConnection dbConnection, int coordID)
    {
      return Tables.TblSoCoordItemInfo.DeleteFromDB(dbConnection, coordID);
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblSoCoordItemInfoField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblSoCoordItemInfoField.UpdateToDB(dbConnection);
    }
    #endregion メソッド
  }
}
