/*
 * Wraps one ExistingComposedPnt table row so callers read and write a point's fields through
 * properties, and loads the points of one existing build form as such wrappers. Every property
 * reads or writes the held row. The static loader wraps each row that the table search returns,
 * and AddToDB inserts the held row.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>現況形状の構成点</summary>
  /// <remarks>
  /// One point of an existing form: its name, its offset from the centre line (negative to the
  /// left) and its height.
  /// </remarks>
  public class DbExistingComposedPnt
  {
    /// <summary>
    /// This is the single row that every property reads and writes; the object holds no other
    /// state.
    /// </summary>
    private Tables.TblExistingComposedPnt tblExistingComposedPntField;

    /// <summary>
    /// Starts a blank row for a new point, which is filled through the setters before AddToDB.
    /// </summary>
    public DbExistingComposedPnt()
    {
      tblExistingComposedPntField = new Tables.TblExistingComposedPnt();
    }

    /// <summary>
    /// GetExistingComposedPntListFromDB uses this to wrap each row it reads.
    /// </summary>
    internal DbExistingComposedPnt(Tables.TblExistingComposedPnt tblExistingComposedPnt)
    {
      tblExistingComposedPntField = tblExistingComposedPnt;
    }

    public int ExistingComposedPntID
    {
      get { return tblExistingComposedPntField.ExistingComposedPntID; }
      // Only code within this assembly can set the key; other callers can only read it.
      internal set { tblExistingComposedPntField.ExistingComposedPntID = value; }
    }

    public int ExistingBuildFormID
    {
      get { return tblExistingComposedPntField.ExistingBuildFormID; }
      set { tblExistingComposedPntField.ExistingBuildFormID = value; }
    }

    public string Name
    {
      get { return tblExistingComposedPntField.Name; }
      set { tblExistingComposedPntField.Name = value; }
    }

    public Distance CLOffset
    {
      get { return tblExistingComposedPntField.CLOffset; }
      set { tblExistingComposedPntField.CLOffset = value; }
    }

    public Distance H
    {
      get { return tblExistingComposedPntField.H; }
      set { tblExistingComposedPntField.H = value; }
    }

    /// <summary>現況形状の構成点を取得する</summary>
    /// <remarks>The points of one existing form in the order they were stored; null when there is none.</remarks>
    public static List<DbExistingComposedPnt> GetExistingComposedPntListFromDB(DBConnection dbConnection, int existingBuildFormID)
    {
      List<DbExistingComposedPnt> retValue = null;
      // MakeID builds the condition on ExistingBuildFormID, and the ascending key sort fixes the
      // order of the result.
      List<Tables.TblExistingComposedPnt> list = Tables.TblExistingComposedPnt.SearchDB(dbConnection, SqlHelper.MakeID("ExistingBuildFormID", existingBuildFormID), "ExistingComposedPntID ASC");
      // A null search result is passed on as null rather than turned into an empty list, so
      // callers must test for null.
      if (list != null)
      {
        // The list is sized to the row count so that filling it never makes it grow.
        retValue = new List<DbExistingComposedPnt>(list.Count);
        foreach (Tables.TblExistingComposedPnt tbl in list)
        {
          retValue.Add(new DbExistingComposedPnt(tbl));
        }
      }
      return retValue;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblExistingComposedPntField.AddToDB(dbConnection);
    }
  }
}
