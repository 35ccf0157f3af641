using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>出来形管理対象</summary>
  /// <remarks>
  /// One form-control target of a cross-section set: the work type, the controlled item, the scope
  /// and region names and the kind of its target points. Its composed points are rows of
  /// FormCtrlTargetPnt.
  /// </remarks>
  public class DbFormCtrlTarget
  {
    private Tables.TblFormCtrlTarget tblFormCtrlTargetField;

    public DbFormCtrlTarget()
    {
      tblFormCtrlTargetField = new Tables.TblFormCtrlTarget();
    }

    internal DbFormCtrlTarget(Tables.TblFormCtrlTarget tblFormCtrlTarget)
    {
      tblFormCtrlTargetField = tblFormCtrlTarget;
    }

    public int FormCtrlTargetID
    {
      get { return tblFormCtrlTargetField.FormCtrlTargetID; }
      internal set { tblFormCtrlTargetField.FormCtrlTargetID = value; }
    }

    public int XSectionsID
    {
      get { return tblFormCtrlTargetField.XSectionsID; }
      set { tblFormCtrlTargetField.XSectionsID = value; }
    }

    public FormCtrlWorkType WorkType
    {
      get { return tblFormCtrlTargetField.WorkType; }
      set { tblFormCtrlTargetField.WorkType = value; }
    }

    public FormCtrlItemType ControlItem
    {
      get { return tblFormCtrlTargetField.ControlItem; }
      set { tblFormCtrlTargetField.ControlItem = value; }
    }

    public string TargetScope
    {
      get { return tblFormCtrlTargetField.TargetScope; }
      set { tblFormCtrlTargetField.TargetScope = value; }
    }

    public string TargetRegio
    {
      get { return tblFormCtrlTargetField.TargetRegio; }
      set { tblFormCtrlTargetField.TargetRegio = value; }
    }

    public FormCtrlPntType TargetPntType
    {
      get { return tblFormCtrlTargetField.TargetPntType; }
      set { tblFormCtrlTargetField.TargetPntType = value; }
    }

    /// <summary>形状の管理対象を取得する</summary>
    /// <remarks>The targets with at least one target point on the build form; null when there is none.</remarks>
    public static List<DbFormCtrlTarget> GetFormCtrlTargetListFromDB(DBConnection dbConnection, int buildFormID)
    {
      string searchCondition = string.Format("FormCtrlTargetID IN (SELECT FormCtrlTargetID FROM {0} WHERE {1})", Tables.TblFormCtrlTargetPnt.KEYNAME, SqlHelper.MakeID("BuildFormID", buildFormID));
      return SearchDB(dbConnection, searchCondition);
    }

    /// <summary>横断面セットの全ての管理対象を取得する</summary>
    public static List<DbFormCtrlTarget> GetFormCtrlTargetListAllFromDB(DBConnection dbConnection, int xSectionsID)
    {
      return SearchDB(dbConnection, SqlHelper.MakeID("XSectionsID", xSectionsID));
    }

    /// <summary>Null, not an empty list, when nothing matches.</summary>
    private static List<DbFormCtrlTarget> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbFormCtrlTarget> retValue = null;
      List<Tables.TblFormCtrlTarget> list = Tables.TblFormCtrlTarget.SearchDB(dbConnection, searchCondition, "FormCtrlTargetID ASC");
      if (list != null)
      {
        retValue = new List<DbFormCtrlTarget>(list.Count);
        foreach (Tables.TblFormCtrlTarget tbl in list)
        {
          retValue.Add(new DbFormCtrlTarget(tbl));
        }
      }
      return retValue;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblFormCtrlTargetField.AddToDB(dbConnection);
    }
  }
}
