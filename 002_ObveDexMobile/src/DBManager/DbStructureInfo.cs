using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>構造物情報</summary>
  /// <remarks>
  /// The structure of a job: structure type, work and company names and how stations are named.
  /// A job holds one row.
  /// </remarks>
  public class DbStructureInfo
  {
    private Tables.TblStructureInfo tblStructureInfoField;

    public DbStructureInfo()
    {
      tblStructureInfoField = new Tables.TblStructureInfo();
    }

    internal DbStructureInfo(Tables.TblStructureInfo tblStructureInfo)
    {
      tblStructureInfoField = tblStructureInfo;
    }

    public int StructureInfoID
    {
      get { return tblStructureInfoField.StructureInfoID; }
      internal set { tblStructureInfoField.StructureInfoID = value; }
    }

    /// <summary>構造物種別</summary>
    public string StructureType
    {
      get { return tblStructureInfoField.StructureType; }
      set { tblStructureInfoField.StructureType = value; }
    }

    /// <summary>工事名</summary>
    public string WorkName
    {
      get { return tblStructureInfoField.WorkName; }
      set { tblStructureInfoField.WorkName = value; }
    }

    /// <summary>会社名</summary>
    public string CompanyName
    {
      get { return tblStructureInfoField.CompanyName; }
      set { tblStructureInfoField.CompanyName = value; }
    }

    /// <summary>測点の名付け方</summary>
    public StationType StationType
    {
      get { return tblStructureInfoField.StationType; }
      set { tblStructureInfoField.StationType = value; }
    }

    /// <summary>The structure of the job (the first row); null when there is none.</summary>
    public static DbStructureInfo SearchDB(DBConnection dbConnection)
    {
      List<Tables.TblStructureInfo> list = Tables.TblStructureInfo.SearchDB(dbConnection);
      Tables.TblStructureInfo tbl = Util.Find(list, 0);
      return tbl != null ? new DbStructureInfo(tbl) : null;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblStructureInfoField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblStructureInfoField.UpdateToDB(dbConnection);
    }
  }
}
