using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>出来形横断面形状</summary>
  /// <remarks>
  /// One build form (the shape of one kind of work) of a cross section; its points are rows of
  /// ComposedPnt. Attributes holds the BuildFormAttributesT bits; at a section whose shape changes,
  /// 0x04 marks a form of the part before the change and 0x10 one of the part after it.
  /// </remarks>
  public class DbBuildForm
  {
    private const int BeforeXSectChange = 0x04;

    private Tables.TblBuildForm tblBuildFormField;

    public DbBuildForm()
    {
      tblBuildFormField = new Tables.TblBuildForm();
    }

    internal DbBuildForm(Tables.TblBuildForm tblBuildForm)
    {
      tblBuildFormField = tblBuildForm;
    }

    public int BuildFormID
    {
      get { return tblBuildFormField.BuildFormID; }
      internal set { tblBuildFormField.BuildFormID = value; }
    }

    public int XSectionID
    {
      get { return tblBuildFormField.XSectionID; }
      set { tblBuildFormField.XSectionID = value; }
    }

    public string Name
    {
      get { return tblBuildFormField.Name; }
      set { tblBuildFormField.Name = value; }
    }

    public int XSectTypeID
    {
      get { return tblBuildFormField.XSectTypeID; }
      set { tblBuildFormField.XSectTypeID = value; }
    }

    public int Attributes
    {
      get { return tblBuildFormField.Attributes; }
      set { tblBuildFormField.Attributes = value; }
    }

    public static DbBuildForm SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblBuildForm tbl = Tables.TblBuildForm.ReadFromDB(dbConnection, id);
      return (tbl != null) ? new DbBuildForm(tbl) : null;
    }

    /// <summary>横断面の形状を取得する</summary>
    /// <remarks>The forms of one cross section in key order; null when there is none.</remarks>
    public static List<DbBuildForm> GetBuildFormListFromDB(DBConnection dbConnection, int xSectionID)
    {
      return SearchDB(dbConnection, SqlHelper.MakeID("XSectionID", xSectionID));
    }

    /// <summary>横断面セットの全ての形状を取得する</summary>
    /// <remarks>The forms of every cross section of one set in key order; null when there is none.</remarks>
    public static List<DbBuildForm> GetBuildFormAllListFromDB(DBConnection dbConnection, int xSectionsID)
    {
      string searchCondition = string.Format("XSectionID IN (SELECT XSectionID FROM {0} WHERE {1})", Tables.TblXSection.KEYNAME, SqlHelper.MakeID("XSectionsID", xSectionsID));
      return SearchDB(dbConnection, searchCondition);
    }

    private static List<DbBuildForm> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbBuildForm> retValue = null;
      List<Tables.TblBuildForm> list = Tables.TblBuildForm.SearchDB(dbConnection, searchCondition, "BuildFormID ASC");
      if (list != null)
      {
        retValue = new List<DbBuildForm>(list.Count);
        foreach (Tables.TblBuildForm tbl in list)
        {
          retValue.Add(new DbBuildForm(tbl));
        }
      }
      return retValue;
    }

    /// <summary>断面変化後の形状かを調べる</summary>
    /// <remarks>
    /// True when this form belongs to the part after the change of its section, by the same rule
    /// the XML export uses to pick those forms: the forms flagged XSectChg (0x10); if the section
    /// has none, the forms not flagged 0x04; if it has none of those either, the forms flagged 0x04.
    /// </remarks>
    public bool CheckAttributesXSectChg(DBConnection dbConnection)
    {
      if ((Attributes & BuildFormAttributesT.XSectChg) != 0)
      {
        return true;
      }
      List<DbBuildForm> list = GetBuildFormListFromDB(dbConnection, XSectionID);
      if (list != null && list.Exists(delegate (DbBuildForm bf) { return (bf.Attributes & BuildFormAttributesT.XSectChg) != 0; }))
      {
        return false;
      }
      if ((Attributes & BeforeXSectChange) == 0)
      {
        return true;
      }
      // Flagged 0x04: after the change only when every form of the section is flagged so.
      return (list == null) || !list.Exists(delegate (DbBuildForm bf) { return (bf.Attributes & BeforeXSectChange) == 0; });
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblBuildFormField.AddToDB(dbConnection);
    }
  }
}
