/*
 * Gives typed access to one PVI row of a vertical alignment. The static methods read one row by ID
 * or all rows of a vertical alignment, and delete by ID. The instance methods add, update or
 * delete the wrapped row. Lists come from the database already ordered by cumulative distance.
 * CompareByCumulativeDist re-sorts points held in memory by the same key after they have been
 * edited.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>縦断変化点 (PVI)</summary>
  /// <remarks>
  /// One PVI point of a vertical alignment: its kind, cumulative distance, height and vertical
  /// curve length (VCL) or radius (VCR).
  /// </remarks>
  public class DbPVIPnt
  {
    /// <summary>
    /// Holds the row object itself, so property setters change what UpdateToDB later writes.
    /// </summary>
    private Tables.TblPVIPnt tblPVIPntField;

    public DbPVIPnt()
    {
      tblPVIPntField = new Tables.TblPVIPnt();
    }

    internal DbPVIPnt(Tables.TblPVIPnt tblPVIPnt)
    {
      // Adopts the passed row without copying it. The list reader and SearchDB use this to wrap
      // rows they have read.
      tblPVIPntField = tblPVIPnt;
    }

    public int PVIPntID
    {
      get { return tblPVIPntField.PVIPntID; }
      // Outside the assembly the ID can only be read.
      internal set { tblPVIPntField.PVIPntID = value; }
    }

    public int VerticalID
    {
      get { return tblPVIPntField.VerticalID; }
      set { tblPVIPntField.VerticalID = value; }
    }

    /// <summary>点の種類 (始点, 中間点, 終点)</summary>
    public VerticalPviType PVItype
    {
      get { return tblPVIPntField.PVItype; }
      set { tblPVIPntField.PVItype = value; }
    }

    /// <summary>累加距離</summary>
    public Distance CumulativeDist
    {
      get { return tblPVIPntField.CumulativeDist; }
      set { tblPVIPntField.CumulativeDist = value; }
    }

    /// <summary>計画高</summary>
    public Distance PH
    {
      get { return tblPVIPntField.PH; }
      set { tblPVIPntField.PH = value; }
    }

    /// <summary>縦断曲線長</summary>
    public Distance VCL
    {
      get { return tblPVIPntField.VCL; }
      set { tblPVIPntField.VCL = value; }
    }

    /// <summary>VCLをXMLに出力するか</summary>
    public bool VCLExport
    {
      get { return tblPVIPntField.VCLExport; }
      set { tblPVIPntField.VCLExport = value; }
    }

    /// <summary>縦断曲線半径</summary>
    public Distance VCR
    {
      get { return tblPVIPntField.VCR; }
      set { tblPVIPntField.VCR = value; }
    }

    #region staticメソッド
    public static DbPVIPnt SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblPVIPnt tbl = Tables.TblPVIPnt.ReadFromDB(dbConnection, id);
      // A missing ID gives null.
      return tbl != null ? new DbPVIPnt(tbl) : null;
    }

    /// <summary>縦断線形のPVIを取得する (in cumulative distance order; null when there is none)</summary>
    public static List<DbPVIPnt> GetPVIPntListFromDB(DBConnection dbConnection, int verticalID)
    {
      // Orders by CumulativeDist, then by PVIPntID. Two points at the same distance therefore
      // always come back in ID order, not in whatever order the database returns.
      List<Tables.TblPVIPnt> list = Tables.TblPVIPnt.SearchDB(dbConnection, SqlHelper.MakeID("VerticalID", verticalID), "CumulativeDist ASC, PVIPntID ASC");
      // A null list from the table class passes through as null. Each row is wrapped, not copied.
      return list != null ? list.ConvertAll((Tables.TblPVIPnt tbl) => new DbPVIPnt(tbl)) : null;
    }

    public static bool DeleteFromDB(DBConnection dbConnection, int id)
    {
      // Deletes by ID without loading the row first. The result is whatever the table class
      // reports.
      return Tables.TblPVIPnt.DeleteFromDB(dbConnection, id);
    }

    /// <summary>累加距離で比較する (List.Sort)</summary>
    public static int CompareByCumulativeDist(DbPVIPnt x, DbPVIPnt y)
    {
      // Both arguments must be non-null, because each one's CumulativeDist is read. A null element
      // in a sorted list throws here.
      return RoundCalc.Compare(x.CumulativeDist, y.CumulativeDist);
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblPVIPntField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblPVIPntField.UpdateToDB(dbConnection);
    }

    public void DeleteFromDB(DBConnection dbConnection)
    {
      tblPVIPntField.DeleteFromDB(dbConnection);
    }
    #endregion メソッド
  }
}
