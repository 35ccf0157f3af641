using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>横断面</summary>
  /// <remarks>
  /// One cross section of a set at a cumulative distance. Where the shape changes (XSectChg) the
  /// "2" members describe the part after the change.
  /// </remarks>
  public class DbXSection
  {
    private Tables.TblXSection tblXSectionField;

    public DbXSection()
    {
      tblXSectionField = new Tables.TblXSection();
    }

    internal DbXSection(Tables.TblXSection tblXSection)
    {
      tblXSectionField = tblXSection;
    }

    public int XSectionID
    {
      get { return tblXSectionField.XSectionID; }
      internal set { tblXSectionField.XSectionID = value; }
    }

    public int XSectionsID
    {
      get { return tblXSectionField.XSectionsID; }
      set { tblXSectionField.XSectionsID = value; }
    }

    public string XSectionName
    {
      get { return tblXSectionField.XSectionName; }
      set { tblXSectionField.XSectionName = value; }
    }

    public string XSectionName2
    {
      get { return tblXSectionField.XSectionName2; }
      set { tblXSectionField.XSectionName2 = value; }
    }

    public Distance CumulativeDist
    {
      get { return tblXSectionField.CumulativeDist; }
      set { tblXSectionField.CumulativeDist = value; }
    }

    public bool XSectChg
    {
      get { return tblXSectionField.XSectChg; }
      set { tblXSectionField.XSectChg = value; }
    }

    /// <summary>Kind of change of the first section (1: none, 2: before and after parts).</summary>
    public int? XSectChg2
    {
      get { return tblXSectionField.XSectChg2; }
      set { tblXSectionField.XSectChg2 = value; }
    }

    public bool ControlSect
    {
      get { return tblXSectionField.ControlSect; }
      set { tblXSectionField.ControlSect = value; }
    }

    /// <summary>Control flags of the part after a change (0x02: control section).</summary>
    public int? ControlSect2
    {
      get { return tblXSectionField.ControlSect2; }
      set { tblXSectionField.ControlSect2 = value; }
    }

    public double? DirectionAngle
    {
      get { return tblXSectionField.DirectionAngle; }
      set { tblXSectionField.DirectionAngle = value; }
    }

    public double? DirectionAngle2
    {
      get { return tblXSectionField.DirectionAngle2; }
      set { tblXSectionField.DirectionAngle2 = value; }
    }

    /// <summary>XSectionRefPntID the section line aims at.</summary>
    public int? TargetPntID
    {
      get { return tblXSectionField.TargetPntID; }
      set { tblXSectionField.TargetPntID = value; }
    }

    public int? TargetPntID2
    {
      get { return tblXSectionField.TargetPntID2; }
      set { tblXSectionField.TargetPntID2 = value; }
    }

    /// <summary>XSectAttributesT bits (DesignedData: written to the job XML).</summary>
    public int Attributes
    {
      get { return tblXSectionField.Attributes; }
      set { tblXSectionField.Attributes = value; }
    }

    /// <summary>DBから横断面を検索する</summary>
    public static DbXSection SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblXSection tbl = Tables.TblXSection.ReadFromDB(dbConnection, id);
      return (tbl != null) ? new DbXSection(tbl) : null;
    }

    /// <summary>横断面セットの横断面を取得する</summary>
    /// <remarks>The sections of one set along the alignment (by cumulative distance); null when there is none.</remarks>
    public static List<DbXSection> GetXSectionListFromDB(DBConnection dbConnection, int xSectionsID)
    {
      List<DbXSection> retValue = null;
      List<Tables.TblXSection> list = Tables.TblXSection.SearchDB(dbConnection, SqlHelper.MakeID("XSectionsID", xSectionsID), "CumulativeDist ASC, XSectionID ASC");
      if (list != null)
      {
        retValue = new List<DbXSection>(list.Count);
        foreach (Tables.TblXSection tbl in list)
        {
          retValue.Add(new DbXSection(tbl));
        }
      }
      return retValue;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblXSectionField.AddToDB(dbConnection);
    }
  }
}
