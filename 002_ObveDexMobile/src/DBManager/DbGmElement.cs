/*
 * Wraps one GmElement row, a geometry element of a horizontal alignment, so it can be loaded,
 * inserted, updated and deleted. Every property reads or writes the held row. The static members
 * read one element by key, load every element of one HorizontalID in ascending GmElementID order,
 * or delete by key without loading. The instance methods write or remove the held row.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>線形要素</summary>
  /// <remarks>
  /// One geometry element of a horizontal alignment: a line, curve or clothoid from the start
  /// element point to the end one, with its IP, direction, radii, parameter A and length.
  /// </remarks>
  public class DbGmElement
  {
    /// <summary>
    /// This is the only state the object holds; every property reads or writes this row.
    /// </summary>
    private Tables.TblGmElement tblGmElementField;

    /// <summary>
    /// Starts a blank row that the setters fill before AddToDB is called.
    /// </summary>
    public DbGmElement()
    {
      tblGmElementField = new Tables.TblGmElement();
    }

    /// <summary>
    /// SearchDB and the ConvertAll call in GetGmElementListFromDB use this to wrap each row they
    /// read.
    /// </summary>
    internal DbGmElement(Tables.TblGmElement tblGmElement)
    {
      tblGmElementField = tblGmElement;
    }

    public int GmElementID
    {
      get { return tblGmElementField.GmElementID; }
      // Only code within this assembly can set the key; other callers can only read it.
      internal set { tblGmElementField.GmElementID = value; }
    }

    public int HorizontalID
    {
      get { return tblGmElementField.HorizontalID; }
      set { tblGmElementField.HorizontalID = value; }
    }

    /// <summary>要素名</summary>
    public string ElementName
    {
      get { return tblGmElementField.ElementName; }
      set { tblGmElementField.ElementName = value; }
    }

    /// <summary>始点の要素点ID (ElementPntID)</summary>
    public int StartPntID
    {
      // StartPntID and EndPntID refer to element point rows by ID; changing them here does not
      // change those points.
      get { return tblGmElementField.StartPntID; }
      set { tblGmElementField.StartPntID = value; }
    }

    /// <summary>終点の要素点ID (ElementPntID)</summary>
    public int EndPntID
    {
      get { return tblGmElementField.EndPntID; }
      set { tblGmElementField.EndPntID = value; }
    }

    /// <summary>IPのID (null: none)</summary>
    public int? PI_ID
    {
      get { return tblGmElementField.PI_ID; }
      set { tblGmElementField.PI_ID = value; }
    }

    /// <summary>線種 (直線, 円曲線, クロソイド)</summary>
    public LineElementType LineType
    {
      get { return tblGmElementField.LineType; }
      set { tblGmElementField.LineType = value; }
    }

    public string LineName
    {
      get { return tblGmElementField.LineName; }
      set { tblGmElementField.LineName = value; }
    }

    /// <summary>曲がる方向 (null: straight line)</summary>
    public DirectionType? Direction
    {
      get { return tblGmElementField.Direction; }
      set { tblGmElementField.Direction = value; }
    }

    /// <summary>半径 (clothoid: start radius)</summary>
    public Distance R1
    {
      get { return tblGmElementField.R1; }
      set { tblGmElementField.R1 = value; }
    }

    /// <summary>終点半径 (clothoid)</summary>
    public Distance R2
    {
      get { return tblGmElementField.R2; }
      set { tblGmElementField.R2 = value; }
    }

    /// <summary>クロソイドパラメータ</summary>
    public Distance A
    {
      get { return tblGmElementField.A; }
      set { tblGmElementField.A = value; }
    }

    /// <summary>要素長</summary>
    public Distance Length
    {
      get { return tblGmElementField.Length; }
      set { tblGmElementField.Length = value; }
    }

    /// <summary>要素長をXMLに出力するか</summary>
    public bool LengthExport
    {
      // This is a stored flag only; no code in this class reads it.
      get { return tblGmElementField.LengthExport; }
      set { tblGmElementField.LengthExport = value; }
    }

    /// <summary>始点の累加距離</summary>
    public Distance CumulativeDist
    {
      get { return tblGmElementField.CumulativeDist; }
      set { tblGmElementField.CumulativeDist = value; }
    }

    /// <summary>始点の接線方向角</summary>
    public Angle TangentAngle
    {
      get { return tblGmElementField.TangentAngle; }
      set { tblGmElementField.TangentAngle = value; }
    }

    #region staticメソッド
    public static DbGmElement SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblGmElement tbl = Tables.TblGmElement.ReadFromDB(dbConnection, id);
      // Returns null when the table read finds nothing; otherwise it returns a wrapper over the
      // row that was read.
      return tbl != null ? new DbGmElement(tbl) : null;
    }

    /// <summary>平面線形の要素を取得する (key order, i.e. along the alignment; null when there is none)</summary>
    public static List<DbGmElement> GetGmElementListFromDB(DBConnection dbConnection, int horizontalID)
    {
      // Filters on HorizontalID and sorts by ascending GmElementID.
      List<Tables.TblGmElement> list = Tables.TblGmElement.SearchDB(dbConnection, SqlHelper.MakeID("HorizontalID", horizontalID), "GmElementID ASC");
      // ConvertAll builds a new list with one wrapper per row in the same order, and a null search
      // result stays null.
      return list != null ? list.ConvertAll((Tables.TblGmElement tbl) => new DbGmElement(tbl)) : null;
    }

    /// <summary>
    /// Deletes by key without loading the element and returns the table call's result; the element
    /// points and IP it refers to are not touched.
    /// </summary>
    public static bool DeleteFromDB(DBConnection dbConnection, int id)
    {
      return Tables.TblGmElement.DeleteFromDB(dbConnection, id);
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblGmElementField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      // Writes the held row's current values back to its existing record.
      tblGmElementField.UpdateToDB(dbConnection);
    }

    public void DeleteFromDB(DBConnection dbConnection)
    {
      // Deletes the held row, but unlike the static overload it does not pass on the table call's
      // result.
      tblGmElementField.DeleteFromDB(dbConnection);
    }
    #endregion メソッド
  }
}
