/*
 * Wraps one ExistingBuildForm row so callers work with a form object instead of the table class:
 * every property reads and writes straight through to the held row, the static lookup turns the
 * rows of one cross section into such objects, and AddToDB hands storing to the row itself.
 */
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>現況形状</summary>
  /// <remarks>
  /// Existing (before-work) form of a cross section by name; its points are rows of
  /// ExistingComposedPnt.
  /// </remarks>
  public class DbExistingBuildForm
  {
    /// <summary>
    /// The only state of the object; no value is cached apart from this row.
    /// </summary>
    private Tables.TblExistingBuildForm tblExistingBuildFormField;

    public DbExistingBuildForm()
    {
      tblExistingBuildFormField = new Tables.TblExistingBuildForm();
    }

    internal DbExistingBuildForm(Tables.TblExistingBuildForm tblExistingBuildForm)
    {
      // The row read from the database is kept as it is, not copied, so later property changes
      // alter that same row.
      tblExistingBuildFormField = tblExistingBuildForm;
    }

    public int ExistingBuildFormID
    {
      get { return tblExistingBuildFormField.ExistingBuildFormID; }
      internal set { tblExistingBuildFormField.ExistingBuildFormID = value; }
    }

    public int XSectionID
    {
      get { return tblExistingBuildFormField.XSectionID; }
      set { tblExistingBuildFormField.XSectionID = value; }
    }

    public string Name
    {
      get { return tblExistingBuildFormField.Name; }
      set { tblExistingBuildFormField.Name = value; }
    }

    /// <summary>横断面の現況形状を取得する</summary>
    /// <remarks>The existing forms of one cross section in key order; null when there is none.</remarks>
    public static List<DbExistingBuildForm> GetExistingBuildFormListFromDB(DBConnection dbConnection, int xSectionID)
    {
      List<DbExistingBuildForm> retValue = null;
      // Keeps only the rows of the given cross section, sorted by ascending ExistingBuildFormID.
      List<Tables.TblExistingBuildForm> list = Tables.TblExistingBuildForm.SearchDB(dbConnection, SqlHelper.MakeID("XSectionID", xSectionID), "ExistingBuildFormID ASC");
      // When SearchDB finds nothing, retValue stays null, so callers must check for null rather
      // than an empty list.
      if (list != null)
      {
        // Sized to the row count, since exactly one object is added per row.
        retValue = new List<DbExistingBuildForm>(list.Count);
        foreach (Tables.TblExistingBuildForm tbl in list)
        {
          retValue.Add(new DbExistingBuildForm(tbl));
        }
      }
      return retValue;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblExistingBuildFormField.AddToDB(dbConnection);
    }
  }
}
