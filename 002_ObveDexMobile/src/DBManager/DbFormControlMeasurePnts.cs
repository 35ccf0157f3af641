using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>出来形管理計測点群</summary>
  /// <remarks>
  /// A group of form-control measure points: the classification (FormControl, QualityInspection,
  /// bySupervisor, byInspector, ExtraFormControl, Any), work name, observer, note, the alignment
  /// measured along and whether the group is written on export (Deliverable). Its points are rows
  /// of FormControlMeasurePnt.
  /// </remarks>
  public class DbFormControlMeasurePnts
  {
    private Tables.TblFormControlMeasurePnts tblFormControlMeasurePntsField;

    public DbFormControlMeasurePnts()
    {
      tblFormControlMeasurePntsField = new Tables.TblFormControlMeasurePnts();
    }

    internal DbFormControlMeasurePnts(Tables.TblFormControlMeasurePnts tblFormControlMeasurePnts)
    {
      tblFormControlMeasurePntsField = tblFormControlMeasurePnts;
    }

    public int FCMsrPntsID
    {
      get { return tblFormControlMeasurePntsField.FCMsrPntsID; }
      internal set { tblFormControlMeasurePntsField.FCMsrPntsID = value; }
    }

    public string Classification
    {
      get { return tblFormControlMeasurePntsField.Classification; }
      set { tblFormControlMeasurePntsField.Classification = value; }
    }

    public string WorkName
    {
      get { return tblFormControlMeasurePntsField.WorkName; }
      set { tblFormControlMeasurePntsField.WorkName = value; }
    }

    public string Observer
    {
      get { return tblFormControlMeasurePntsField.Observer; }
      set { tblFormControlMeasurePntsField.Observer = value; }
    }

    public string Note
    {
      get { return tblFormControlMeasurePntsField.Note; }
      set { tblFormControlMeasurePntsField.Note = value; }
    }

    public int AlignmentID
    {
      get { return tblFormControlMeasurePntsField.AlignmentID; }
      set { tblFormControlMeasurePntsField.AlignmentID = value; }
    }

    public bool Deliverable
    {
      get { return tblFormControlMeasurePntsField.Deliverable; }
      set { tblFormControlMeasurePntsField.Deliverable = value; }
    }

    /// <summary>全ての計測点群を取得する</summary>
    /// <remarks>Every group in key order; null when there is none.</remarks>
    public static List<DbFormControlMeasurePnts> GetMeasurePntsListFromDB(DBConnection dbConnection)
    {
      List<DbFormControlMeasurePnts> retValue = null;
      List<Tables.TblFormControlMeasurePnts> list = Tables.TblFormControlMeasurePnts.SearchDB(dbConnection);
      if (list != null)
      {
        retValue = new List<DbFormControlMeasurePnts>(list.Count);
        foreach (Tables.TblFormControlMeasurePnts tbl in list)
        {
          retValue.Add(new DbFormControlMeasurePnts(tbl));
        }
      }
      return retValue;
    }

    /// <summary>DBからデータを読み取り、クラスを初期化する.</summary>
    /// <remarks>On false (no such group) the object keeps its earlier data.</remarks>
    public bool ReadFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblFormControlMeasurePnts tbl = Tables.TblFormControlMeasurePnts.ReadFromDB(dbConnection, id);
      if (tbl != null)
      {
        tblFormControlMeasurePntsField = tbl;
        return true;
      }
      return false;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblFormControlMeasurePntsField.AddToDB(dbConnection);
    }
  }
}
