/*
 * Wraps one BuildFormTemplate row and exposes its ID, owning section set and name; SearchDB loads
 * one template by ID.
 */
namespace ObveDex.Mobile.DBManager
{
  /// <summary>出来形横断面形状のテンプレート</summary>
  /// <remarks>
  /// Named build form template of a section set; a form-control measure point names the template it
  /// was measured for.
  /// </remarks>
  public class DbBuildFormTemplate
  {
    /// <summary>
    /// The row the properties read and write.
    /// </summary>
    private Tables.TblBuildFormTemplate tblBuildFormTemplateField;

    public DbBuildFormTemplate()
    {
      tblBuildFormTemplateField = new Tables.TblBuildFormTemplate();
    }

    internal DbBuildFormTemplate(Tables.TblBuildFormTemplate tblBuildFormTemplate)
    {
      tblBuildFormTemplateField = tblBuildFormTemplate;
    }

    public int TemplateID
    {
      get { return tblBuildFormTemplateField.TemplateID; }
      // Only code in this assembly may set the key.
      internal set { tblBuildFormTemplateField.TemplateID = value; }
    }

    public int XSectionsID
    {
      get { return tblBuildFormTemplateField.XSectionsID; }
      set { tblBuildFormTemplateField.XSectionsID = value; }
    }

    public string Name
    {
      get { return tblBuildFormTemplateField.Name; }
      set { tblBuildFormTemplateField.Name = value; }
    }

    public static DbBuildFormTemplate SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblBuildFormTemplate tbl = Tables.TblBuildFormTemplate.ReadFromDB(dbConnection, id);
      // A null row from the table read gives a null result rather than an empty template.
      return (tbl != null) ? new DbBuildFormTemplate(tbl) : null;
    }
  }
}
