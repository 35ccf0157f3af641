using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>路線 (線形)</summary>
  /// <remarks>
  /// One road alignment: its name and note. Its horizontal alignment has the same ID; its
  /// vertical alignments refer to it by AlignmentID.
  /// </remarks>
  public class DbAlignment
  {
    private Tables.TblAlignment tblAlignmentField;

    public DbAlignment()
    {
      tblAlignmentField = new Tables.TblAlignment();
    }

    internal DbAlignment(Tables.TblAlignment tblAlignment)
    {
      tblAlignmentField = tblAlignment;
    }

    public int AlignmentID
    {
      get { return tblAlignmentField.AlignmentID; }
      internal set { tblAlignmentField.AlignmentID = value; }
    }

    public string Name
    {
      get { return tblAlignmentField.Name; }
      set { tblAlignmentField.Name = value; }
    }

    public string Note
    {
      get { return tblAlignmentField.Note; }
      set { tblAlignmentField.Note = value; }
    }

    #region staticメソッド
    public static DbAlignment SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblAlignment tbl = Tables.TblAlignment.ReadFromDB(dbConnection, id);
      return tbl != null ? new DbAlignment(tbl) : null;
    }

    /// <summary>全ての路線を取得する (key order; null when there is none)</summary>
    public static List<DbAlignment> GetAlignmentListFromDB(DBConnection dbConnection)
    {
      List<DbAlignment> retValue = null;
      List<Tables.TblAlignment> list = Tables.TblAlignment.SearchDB(dbConnection);
      if (list != null)
      {
        retValue = list.ConvertAll((Tables.TblAlignment tbl) => new DbAlignment(tbl));
      }
      return retValue;
    }

    /// <summary>路線と関連データを削除する</summary>
    /// <remarks>
    /// Deletes the plan data of the alignment: its horizontal alignment with the brakes, geometry
    /// elements, element points, IPs and intermediate points (their coordinates too when
    /// autoCoordDelete), and its vertical alignments with their PVI points; the alignment row
    /// itself with its cross-section sets when delAlignment. Runs in the caller's transaction.
    /// </remarks>
    public static void DeleteRelatedDataFromDB(DBConnection dbConnection, int alignmentID, bool autoCoordDelete, bool delAlignment)
    {
      DbHorizontal.DeleteRelatedDataFromDB(dbConnection, alignmentID, autoCoordDelete);

      List<int> verticalIDs = Tables.TblVertical.GetPrimarykeyList(dbConnection, SqlHelper.MakeID("AlignmentID", alignmentID), false);
      if (verticalIDs != null)
      {
        foreach (int verticalID in verticalIDs)
        {
          DbVertical.DeleteRelatedDataFromDB(dbConnection, verticalID);
        }
      }

      if (delAlignment)
      {
        Tables.TblXSections.DeleteFromDB(dbConnection, SqlHelper.MakeID("AlignmentID", alignmentID));
        Tables.TblAlignment.DeleteFromDB(dbConnection, alignmentID);
      }
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblAlignmentField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblAlignmentField.UpdateToDB(dbConnection);
    }
    #endregion メソッド
  }
}
