using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>設計データファイル情報クラス</summary>
  /// <remarks>
  /// One FileInfo record of the design data file (one DesignFileInfo row): when it was created,
  /// when it was last changed (null when never) and a note.
  /// </remarks>
  public class DbDesignFileInfo
  {
    private Tables.TblDesignFileInfo tblDesignFileInfoField;

    public DbDesignFileInfo()
    {
      tblDesignFileInfoField = new Tables.TblDesignFileInfo();
    }

    internal DbDesignFileInfo(Tables.TblDesignFileInfo tblDesignFileInfo)
    {
      tblDesignFileInfoField = tblDesignFileInfo;
    }

    /// <summary>作成日時 (UTC)</summary>
    public DateTime CreateDate
    {
      get { return tblDesignFileInfoField.CreateDate; }
      set { tblDesignFileInfoField.CreateDate = value; }
    }

    /// <summary>変更日時 (UTC; null when never changed)</summary>
    public DateTime? ChangeDate
    {
      get { return tblDesignFileInfoField.ChangeDate; }
      set { tblDesignFileInfoField.ChangeDate = value; }
    }

    public string Note
    {
      get { return tblDesignFileInfoField.Note; }
      set { tblDesignFileInfoField.Note = value; }
    }

    /// <summary>Every record in ID order; null when none.</summary>
    public static List<DbDesignFileInfo> GetDesignFileInfoListFromDB(DBConnection dbConnection)
    {
      List<Tables.TblDesignFileInfo> list = Tables.TblDesignFileInfo.SearchDB(dbConnection);
      return (list == null) ? null : list.ConvertAll(tbl => new DbDesignFileInfo(tbl));
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblDesignFileInfoField.AddToDB(dbConnection);
    }
  }
}
