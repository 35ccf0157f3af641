/*
 * Wraps one Vertical row, a vertical alignment tied to an alignment by AlignmentID, with
 * properties that pass through to the held row. The static methods read one row by key, list an
 * alignment's verticals in VerticalID order, or delete a vertical together with its PVIPnt rows.
 * AddToDB and UpdateToDB write the held row back.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>縦断線形</summary>
  /// <remarks>
  /// One vertical alignment of an alignment; its PVI points are rows of PVIPnt.
  /// </remarks>
  public class DbVertical
  {
    /// <summary>
    /// The only state; every property reads or writes this row.
    /// </summary>
    private Tables.TblVertical tblVerticalField;

    public DbVertical()
    {
      tblVerticalField = new Tables.TblVertical();
    }

    internal DbVertical(Tables.TblVertical tblVertical)
    {
      tblVerticalField = tblVertical;
    }

    public int VerticalID
    {
      get { return tblVerticalField.VerticalID; }
      // The key is settable only from inside this assembly.
      internal set { tblVerticalField.VerticalID = value; }
    }

    public int AlignmentID
    {
      get { return tblVerticalField.AlignmentID; }
      set { tblVerticalField.AlignmentID = value; }
    }

    public string Name
    {
      get { return tblVerticalField.Name; }
      set { tblVerticalField.Name = value; }
    }

    /// <summary>開始累加距離</summary>
    public Distance CumulativeDist
    {
      get { return tblVerticalField.CumulativeDist; }
      set { tblVerticalField.CumulativeDist = value; }
    }

    /// <summary>延長</summary>
    public Distance Length
    {
      get { return tblVerticalField.Length; }
      set { tblVerticalField.Length = value; }
    }

    public string Note
    {
      get { return tblVerticalField.Note; }
      set { tblVerticalField.Note = value; }
    }

    #region staticメソッド
    public static DbVertical SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblVertical tbl = Tables.TblVertical.ReadFromDB(dbConnection, id);
      return tbl != null ? new DbVertical(tbl) : null;
    }

    /// <summary>路線の縦断線形を取得する (key order; null when there is none)</summary>
    public static List<DbVertical> GetVerticalListFromDB(DBConnection dbConnection, int alignmentID)
    {
      List<Tables.TblVertical> list = Tables.TblVertical.SearchDB(dbConnection, SqlHelper.MakeID("AlignmentID", alignmentID), "VerticalID ASC");
      // ConvertAll wraps each row and keeps the list order. A null table result returns null.
      return list != null ? list.ConvertAll((Tables.TblVertical tbl) => new DbVertical(tbl)) : null;
    }

    /// <summary>Deletes the vertical alignment with its PVI points (in the caller's transaction).</summary>
    internal static void DeleteRelatedDataFromDB(DBConnection dbConnection, int verticalID)
    {
      // PVI rows carrying this VerticalID are removed before the vertical row they refer to, so no
      // PVI point is left pointing at a deleted vertical.
      Tables.TblPVIPnt.DeleteFromDB(dbConnection, SqlHelper.MakeID("VerticalID", verticalID));
      Tables.TblVertical.DeleteFromDB(dbConnection, verticalID);
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblVerticalField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblVerticalField.UpdateToDB(dbConnection);
    }
    #endregion メソッド
  }
}
