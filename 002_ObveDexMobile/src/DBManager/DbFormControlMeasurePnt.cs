using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>出来形管理計測点</summary>
  /// <remarks>
  /// One measured point of a form-control group: the raw observation it comes from (one of TSRawID,
  /// GPSRawID, ImpRawID), the cross section, build form and template (0 for none) it was measured
  /// for, the targeted composed point or, without one, the code the user typed, its cumulative
  /// distance and centre-line offset, and a note.
  /// </remarks>
  public class DbFormControlMeasurePnt
  {
    private Tables.TblFormControlMeasurePnt tblFormControlMeasurePntField;

    public DbFormControlMeasurePnt()
    {
      tblFormControlMeasurePntField = new Tables.TblFormControlMeasurePnt();
    }

    internal DbFormControlMeasurePnt(Tables.TblFormControlMeasurePnt tblFormControlMeasurePnt)
    {
      tblFormControlMeasurePntField = tblFormControlMeasurePnt;
    }

    public int FCMsrPntID
    {
      get { return tblFormControlMeasurePntField.FCMsrPntID; }
      internal set { tblFormControlMeasurePntField.FCMsrPntID = value; }
    }

    public int FCMsrPntsID
    {
      get { return tblFormControlMeasurePntField.FCMsrPntsID; }
      set { tblFormControlMeasurePntField.FCMsrPntsID = value; }
    }

    public int? TSRawID
    {
      get { return tblFormControlMeasurePntField.TSRawID; }
      set { tblFormControlMeasurePntField.TSRawID = value; }
    }

    public int? GPSRawID
    {
      get { return tblFormControlMeasurePntField.GPSRawID; }
      set { tblFormControlMeasurePntField.GPSRawID = value; }
    }

    public int? ImpRawID
    {
      get { return tblFormControlMeasurePntField.ImpRawID; }
      set { tblFormControlMeasurePntField.ImpRawID = value; }
    }

    public int? XSectionID
    {
      get { return tblFormControlMeasurePntField.XSectionID; }
      set { tblFormControlMeasurePntField.XSectionID = value; }
    }

    public int? BuildFormID
    {
      get { return tblFormControlMeasurePntField.BuildFormID; }
      set { tblFormControlMeasurePntField.BuildFormID = value; }
    }

    /// <summary>BuildFormTemplate the point was measured for; 0 for none.</summary>
    public int TemplateID
    {
      get { return tblFormControlMeasurePntField.TemplateID; }
      set { tblFormControlMeasurePntField.TemplateID = value; }
    }

    /// <summary>ComposedPntID of the targeted point; null when the user typed a code.</summary>
    public int? TargetPointID
    {
      get { return tblFormControlMeasurePntField.TargetPointID; }
      set { tblFormControlMeasurePntField.TargetPointID = value; }
    }

    public string UserCode
    {
      get { return tblFormControlMeasurePntField.UserCode; }
      set { tblFormControlMeasurePntField.UserCode = value; }
    }

    public Distance CumulativeDist
    {
      get { return tblFormControlMeasurePntField.CumulativeDist; }
      set { tblFormControlMeasurePntField.CumulativeDist = value; }
    }

    public Distance CLOffset
    {
      get { return tblFormControlMeasurePntField.CLOffset; }
      set { tblFormControlMeasurePntField.CLOffset = value; }
    }

    public string Note
    {
      get { return tblFormControlMeasurePntField.Note; }
      set { tblFormControlMeasurePntField.Note = value; }
    }

    /// <summary>計測点群の計測点を取得する</summary>
    /// <remarks>The points of one group in key order; null when there is none.</remarks>
    public static List<DbFormControlMeasurePnt> GetMeasurePntListFromDB(DBConnection dbConnection, int fcMsrPntsID)
    {
      List<DbFormControlMeasurePnt> retValue = null;
      List<Tables.TblFormControlMeasurePnt> list = Tables.TblFormControlMeasurePnt.SearchDB(dbConnection, SqlHelper.MakeID("FCMsrPntsID", fcMsrPntsID), "FCMsrPntID ASC");
      if (list != null)
      {
        retValue = new List<DbFormControlMeasurePnt>(list.Count);
        foreach (Tables.TblFormControlMeasurePnt tbl in list)
        {
          retValue.Add(new DbFormControlMeasurePnt(tbl));
        }
      }
      return retValue;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblFormControlMeasurePntField.AddToDB(dbConnection);
    }
  }
}
