/*
 * Wraps one XSectType row, a named kind of work, and supports reading it by key and inserting the
 * held row.
 */
namespace ObveDex.Mobile.DBManager
{
  /// <summary>横断面の工種</summary>
  /// <remarks>
  /// Kind of work of a build form (for example 掘削工), referred to by BuildForm.XSectTypeID.
  /// </remarks>
  public class DbXSectType
  {
    /// <summary>
    /// Row behind the ID and the name.
    /// </summary>
    private Tables.TblXSectType tblXSectTypeField;

    public DbXSectType()
    {
      tblXSectTypeField = new Tables.TblXSectType();
    }

    internal DbXSectType(Tables.TblXSectType tblXSectType)
    {
      tblXSectTypeField = tblXSectType;
    }

    public int XSectTypeID
    {
      get { return tblXSectTypeField.XSectTypeID; }
      // The key is set only from inside this assembly.
      internal set { tblXSectTypeField.XSectTypeID = value; }
    }

    public string Name
    {
      get { return tblXSectTypeField.Name; }
      set { tblXSectTypeField.Name = value; }
    }

    public static DbXSectType SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblXSectType tbl = Tables.TblXSectType.ReadFromDB(dbConnection, id);
      // Null when no row has the key.
      return (tbl != null) ? new DbXSectType(tbl) : null;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblXSectTypeField.AddToDB(dbConnection);
    }
  }
}
