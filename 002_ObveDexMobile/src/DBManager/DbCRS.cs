using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>座標参照系クラス</summary>
  /// <remarks>
  /// Coordinate reference system of the road design (one CRS row): name, geodetic datum,
  /// vertical datum with its difference to T.P., horizontal and vertical coordinate systems
  /// and a remark. Road.CrsID refers to it.
  /// </remarks>
  public class DbCRS
  {
    private Tables.TblCRS tblCRSField;

    public DbCRS()
    {
      tblCRSField = new Tables.TblCRS();
    }

    internal DbCRS(Tables.TblCRS tblCRS)
    {
      tblCRSField = tblCRS;
    }

    public int CrsID
    {
      get { return tblCRSField.CrsID; }
    }

    public string CrsName
    {
      get { return tblCRSField.CrsName; }
      set { tblCRSField.CrsName = value; }
    }

    /// <summary>測地系 (JGD2000, JGD2011, WGS84, TD)</summary>
    public string GeodeticDatum
    {
      get { return tblCRSField.GeodeticDatum; }
      set { tblCRSField.GeodeticDatum = value; }
    }

    public string VerticalDatumStdName
    {
      get { return tblCRSField.VerticalDatumStdName; }
      set { tblCRSField.VerticalDatumStdName = value; }
    }

    /// <summary>T.P. との差</summary>
    public Distance VerticalDatumDiffer
    {
      get { return tblCRSField.VerticalDatumDiffer; }
      set { tblCRSField.VerticalDatumDiffer = value; }
    }

    /// <summary>平面直角座標系 ("9(X,Y)")</summary>
    public string HorizontalCoordSys
    {
      get { return tblCRSField.HorizontalCoordSys; }
      set { tblCRSField.HorizontalCoordSys = value; }
    }

    /// <summary>高さの座標系 ("H")</summary>
    public string VerticalCoordSys
    {
      get { return tblCRSField.VerticalCoordSys; }
      set { tblCRSField.VerticalCoordSys = value; }
    }

    public string Remark
    {
      get { return tblCRSField.Remark; }
      set { tblCRSField.Remark = value; }
    }

    #region staticメソッド
    public static DbCRS SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblCRS tbl = Tables.TblCRS.ReadFromDB(dbConnection, id);
      return (tbl == null) ? null : new DbCRS(tbl);
    }

    /// <summary>Every CRS in ID order; null when none.</summary>
    public static List<DbCRS> GetCRSListFromDB(DBConnection dbConnection)
    {
      List<Tables.TblCRS> list = Tables.TblCRS.SearchDB(dbConnection);
      return (list == null) ? null : list.ConvertAll(tbl => new DbCRS(tbl));
    }
    #endregion staticメソッド

    #region メソッド
    /// <summary>Reads the CRS with the given ID; false (object unchanged) when there is none.</summary>
    public bool ReadFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblCRS tbl = Tables.TblCRS.ReadFromDB(dbConnection, id);
      if (tbl != null)
      {
        tblCRSField = tbl;
        return true;
      }
      return false;
    }

    /// <summary>Adds the CRS; CrsID then holds the assigned ID.</summary>
    public void AddToDB(DBConnection dbConnection)
    {
      tblCRSField.AddToDB(dbConnection);
    }
    #endregion メソッド
  }
}
