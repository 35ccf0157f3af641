/*
 * Wraps one ComposedPnt row and adds lookups for the points of one build form. You can fetch all
 * its points, only its left or right points, or its centre point. The side and centre lookups
 * combine the BuildFormID condition with a LocationType condition. Every lookup ends in the string
 * overload of SearchDB, which orders rows by ComposedPntID and yields null, not an empty list,
 * when there are no rows.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>構成点</summary>
  /// <remarks>
  /// One composed point of a build form: its code, side, offset from the centre line (negative to
  /// the left) and height, and how the segment from the point before it is given (SlopeType). The
  /// points of each side are stored from the centre outwards, so key order is that order.
  /// </remarks>
  public class DbComposedPnt
  {
    /// <summary>
    /// The row every property reads and writes; edits reach the database only through AddToDB.
    /// </summary>
    private Tables.TblComposedPnt tblComposedPntField;

    public DbComposedPnt()
    {
      tblComposedPntField = new Tables.TblComposedPnt();
    }

    internal DbComposedPnt(Tables.TblComposedPnt tblComposedPnt)
    {
      tblComposedPntField = tblComposedPnt;
    }

    public int ComposedPntID
    {
      get { return tblComposedPntField.ComposedPntID; }
      // Only code in this assembly may set the key.
      internal set { tblComposedPntField.ComposedPntID = value; }
    }

    public int BuildFormID
    {
      get { return tblComposedPntField.BuildFormID; }
      set { tblComposedPntField.BuildFormID = value; }
    }

    public string CPCode
    {
      get { return tblComposedPntField.CPCode; }
      set { tblComposedPntField.CPCode = value; }
    }

    public LocationType LocationType
    {
      get { return tblComposedPntField.LocationType; }
      set { tblComposedPntField.LocationType = value; }
    }

    public ComponentType? ComponentType
    {
      get { return tblComposedPntField.ComponentType; }
      set { tblComposedPntField.ComponentType = value; }
    }

    public bool SeriesPnt
    {
      get { return tblComposedPntField.SeriesPnt; }
      set { tblComposedPntField.SeriesPnt = value; }
    }

    public SlopeType SlopeType
    {
      get { return tblComposedPntField.SlopeType; }
      set { tblComposedPntField.SlopeType = value; }
    }

    public bool? Existence
    {
      get { return tblComposedPntField.Existence; }
      set { tblComposedPntField.Existence = value; }
    }

    public Distance CLOffset
    {
      get { return tblComposedPntField.CLOffset; }
      set { tblComposedPntField.CLOffset = value; }
    }

    public Distance H
    {
      get { return tblComposedPntField.H; }
      set { tblComposedPntField.H = value; }
    }

    public static DbComposedPnt SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblComposedPnt tbl = Tables.TblComposedPnt.ReadFromDB(dbConnection, id);
      // A null row from the table read becomes a null wrapper.
      return (tbl != null) ? new DbComposedPnt(tbl) : null;
    }

    /// <summary>形状の全構成点を取得する</summary>
    public static List<DbComposedPnt> GetComposedPntListFromDB(DBConnection dbConnection, int buildFormID)
    {
      // All sides come in one list, ordered only by ComposedPntID; use the side lookups to
      // separate them.
      return SearchDB(dbConnection, SqlHelper.MakeID("BuildFormID", buildFormID));
    }

    /// <summary>形状の中心の構成点を取得する</summary>
    /// <remarks>The first centre point of the form; null when it has none.</remarks>
    public static DbComposedPnt GetCenterComposedPntFromDB(DBConnection dbConnection, int buildFormID)
    {
      List<DbComposedPnt> list = SearchDB(dbConnection, buildFormID, LocationType.Center);
      // This relies on SearchDB giving null rather than an empty list, so a non-null list has an
      // element at index 0. If there are several centre points, the one with the lowest
      // ComposedPntID is taken.
      return (list != null) ? list[0] : null;
    }

    /// <summary>形状の左側の構成点を取得する</summary>
    public static List<DbComposedPnt> GetLeftComposedPntListFromDB(DBConnection dbConnection, int buildFormID)
    {
      return SearchDB(dbConnection, buildFormID, LocationType.Left);
    }

    /// <summary>形状の右側の構成点を取得する</summary>
    public static List<DbComposedPnt> GetRightComposedPntListFromDB(DBConnection dbConnection, int buildFormID)
    {
      return SearchDB(dbConnection, buildFormID, LocationType.Right);
    }

    private static List<DbComposedPnt> SearchDB(DBConnection dbConnection, int buildFormID, LocationType locationType)
    {
      // The enum is cast to int because the condition is built from its integer value. For
      // buildFormID 7 and Left, the text is MakeID for BuildFormID 7, then " AND ", then MakeID
      // for LocationType with the integer value of Left.
      string searchCondition = SqlHelper.MakeID("BuildFormID", buildFormID) + " AND " + SqlHelper.MakeID("LocationType", (int)locationType);
      return SearchDB(dbConnection, searchCondition);
    }

    /// <summary>Null, not an empty list, when nothing matches.</summary>
    private static List<DbComposedPnt> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      List<DbComposedPnt> retValue = null;
      // Ascending key order is what keeps each side's points in their stored sequence for callers.
      List<Tables.TblComposedPnt> list = Tables.TblComposedPnt.SearchDB(dbConnection, searchCondition, "ComposedPntID ASC");
      if (list != null)
      {
        retValue = new List<DbComposedPnt>(list.Count);
        foreach (Tables.TblComposedPnt tbl in list)
        {
          retValue.Add(new DbComposedPnt(tbl));
        }
      }
      // The result is null when the table search returned null.
      return retValue;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblComposedPntField.AddToDB(dbConnection);
    }
  }
}
