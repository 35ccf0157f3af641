using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>横断面セット</summary>
  /// <remarks>
  /// Cross-section set of one alignment (and vertical alignment); its sections are rows of XSection.
  /// </remarks>
  public class DbXSections
  {
    private Tables.TblXSections tblXSectionsField;

    public DbXSections()
    {
      tblXSectionsField = new Tables.TblXSections();
    }

    internal DbXSections(Tables.TblXSections tblXSections)
    {
      tblXSectionsField = tblXSections;
    }

    public int XSectionsID
    {
      get { return tblXSectionsField.XSectionsID; }
      internal set { tblXSectionsField.XSectionsID = value; }
    }

    public int AlignmentID
    {
      get { return tblXSectionsField.AlignmentID; }
      set { tblXSectionsField.AlignmentID = value; }
    }

    public int? VerticalID
    {
      get { return tblXSectionsField.VerticalID; }
      set { tblXSectionsField.VerticalID = value; }
    }

    public string ProjectPhase
    {
      get { return tblXSectionsField.ProjectPhase; }
      set { tblXSectionsField.ProjectPhase = value; }
    }

    /// <summary>False when the alignment is not valid for the set; null when not given.</summary>
    public bool? AlignmentValid
    {
      get { return tblXSectionsField.AlignmentValid; }
      set { tblXSectionsField.AlignmentValid = value; }
    }

    /// <summary>全ての横断面セットを取得する</summary>
    /// <remarks>Every set in key order; null when there is none.</remarks>
    public static List<DbXSections> GetXSectionsListFromDB(DBConnection dbConnection)
    {
      List<DbXSections> retValue = null;
      List<Tables.TblXSections> list = Tables.TblXSections.SearchDB(dbConnection);
      if (list != null)
      {
        retValue = new List<DbXSections>(list.Count);
        foreach (Tables.TblXSections tbl in list)
        {
          retValue.Add(new DbXSections(tbl));
        }
      }
      return retValue;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblXSectionsField.AddToDB(dbConnection);
    }
  }
}
