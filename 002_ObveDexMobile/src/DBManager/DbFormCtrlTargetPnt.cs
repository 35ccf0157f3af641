/*
 * Wraps one FormCtrlTargetPnt row, which links a form-control target to a composed point on a
 * build form, and loads the points of one target. Every property reads or writes the held row. The
 * static loader wraps each row that the table search returns, and AddToDB inserts the held row.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>出来形管理対象の構成点</summary>
  /// <remarks>
  /// One composed point of a form-control target, with the build form the point belongs to.
  /// </remarks>
  public class DbFormCtrlTargetPnt
  {
    /// <summary>
    /// This is the row behind every property; no other state is kept.
    /// </summary>
    private Tables.TblFormCtrlTargetPnt tblFormCtrlTargetPntField;

    /// <summary>
    /// Starts a blank row that the setters fill before AddToDB is called.
    /// </summary>
    public DbFormCtrlTargetPnt()
    {
      tblFormCtrlTargetPntField = new Tables.TblFormCtrlTargetPnt();
    }

    /// <summary>
    /// GetFormCtrlTargetPntListFromDB uses this to wrap each row it reads.
    /// </summary>
    internal DbFormCtrlTargetPnt(Tables.TblFormCtrlTargetPnt tblFormCtrlTargetPnt)
    {
      tblFormCtrlTargetPntField = tblFormCtrlTargetPnt;
    }

    public int FormCtrlTargetPntID
    {
      get { return tblFormCtrlTargetPntField.FormCtrlTargetPntID; }
      // Only code within this assembly can set the key; other callers can only read it.
      internal set { tblFormCtrlTargetPntField.FormCtrlTargetPntID = value; }
    }

    public int FormCtrlTargetID
    {
      get { return tblFormCtrlTargetPntField.FormCtrlTargetID; }
      set { tblFormCtrlTargetPntField.FormCtrlTargetID = value; }
    }

    public int BuildFormID
    {
      get { return tblFormCtrlTargetPntField.BuildFormID; }
      set { tblFormCtrlTargetPntField.BuildFormID = value; }
    }

    public int ComposedPntID
    {
      get { return tblFormCtrlTargetPntField.ComposedPntID; }
      set { tblFormCtrlTargetPntField.ComposedPntID = value; }
    }

    /// <summary>管理対象の構成点を取得する</summary>
    /// <remarks>The points of one target in the order they were stored; null when there is none.</remarks>
    public static List<DbFormCtrlTargetPnt> GetFormCtrlTargetPntListFromDB(DBConnection dbConnection, int formCtrlTargetID)
    {
      List<DbFormCtrlTargetPnt> retValue = null;
      // Filters on FormCtrlTargetID and sorts by ascending FormCtrlTargetPntID.
      List<Tables.TblFormCtrlTargetPnt> list = Tables.TblFormCtrlTargetPnt.SearchDB(dbConnection, SqlHelper.MakeID("FormCtrlTargetID", formCtrlTargetID), "FormCtrlTargetPntID ASC");
      // A null search result is returned as null rather than as an empty list, so callers must
      // test for null.
      if (list != null)
      {
        retValue = new List<DbFormCtrlTargetPnt>(list.Count);
        foreach (Tables.TblFormCtrlTargetPnt tbl in list)
        {
          retValue.Add(new DbFormCtrlTargetPnt(tbl));
        }
      }
      return retValue;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblFormCtrlTargetPntField.AddToDB(dbConnection);
    }
  }
}
