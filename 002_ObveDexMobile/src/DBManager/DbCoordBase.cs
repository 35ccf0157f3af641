using System;
using System.Collections.Generic;
using System.Data.Common;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>座標を持つレコードの基底クラス</summary>
  /// <remarks>
  /// Base of every record that holds a coordinate: one Coordinate row and the PointNameControl
  /// row of its point. The derived records (control point, bench mark, surface point ...) add
  /// their own row, keyed by the CoordID of the coordinate.
  /// </remarks>
  public abstract class DbCoordBase
  {
    #region 用途 (DelCoordinate)
    /// <summary>Values of the usage argument of DelCoordinate: the use the deleted row made of its coordinate.</summary>
    internal const int UsageNone = 0;
    internal const int UsageControlPoint = 1;
    internal const int UsageBenchMark = 2;
    internal const int UsageElementPnt = 3;
    internal const int UsageSurfaceMeasurePnt = 4;
    internal const int UsageIntermediatePnt = 5;
    internal const int UsageIntersectionPnt = 6;
    internal const int UsageXSecCoordMeasurePnt = 7;
    internal const int UsageXRadialMeasurePnt = 8;
    internal const int UsageXSectionRefPnt = 9;
    internal const int UsageXSecRawMsrRefPnt = 10;
    internal const int UsageStakeout = 11;
    internal const int UsageMeasure = 12;

    /// <summary>The PointTypeT bit of each usage value, by index.</summary>
    private static readonly int[] UsagePointTypes =
    {
      PointTypeT.Undefined, PointTypeT.ControlPoint, PointTypeT.BenchMarkPoint, PointTypeT.ElementPoint,
      PointTypeT.SurfaceMeasurePoint, PointTypeT.IntermediatePoint, PointTypeT.IntersectionPoint,
      PointTypeT.XSecCoordMsrPoint, PointTypeT.XRadialMsrPoint, PointTypeT.XSectionRefPoint,
      PointTypeT.XSecRawMsrRefPoint, PointTypeT.StakeoutPoint, PointTypeT.MeasurePoint,
    };
    #endregion

    /// <summary>Coordinate row; its PointID is kept equal to the point name's PointID when stored.</summary>
    internal Tables.TblCoordinate tblCoordinateField;

    /// <summary>Point name and code of the coordinate.</summary>
    internal DbPointNameControl dbPointCtrlField;

    /// <summary>既定のコンストラクタ</summary>
    protected DbCoordBase()
      : this(new DbPointNameControl())
    {
    }

    /// <summary>A new coordinate of the given point name.</summary>
    protected DbCoordBase(DbPointNameControl pointCtrl)
    {
      dbPointCtrlField = pointCtrl ?? new DbPointNameControl();
      tblCoordinateField = new Tables.TblCoordinate();
      tblCoordinateField.PointID = dbPointCtrlField.PointID;
    }

    /// <summary>Takes the given rows as they are (shared, not copied).</summary>
    internal DbCoordBase(DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate)
    {
      dbPointCtrlField = dbPointCtrl ?? new DbPointNameControl();
      tblCoordinateField = tblCoordinate ?? new Tables.TblCoordinate();
    }

    #region プロパティ
    /// <summary>座標の固有ID (0: not stored yet)</summary>
    public int CoordID
    {
      get { return tblCoordinateField.CoordID; }
      internal set { tblCoordinateField.CoordID = value; }
    }

    /// <summary>点名・コード</summary>
    public DbPointNameControl PointCtrl
    {
      get { return dbPointCtrlField; }
      set { dbPointCtrlField = value; }
    }

    /// <summary>座標値 (N, E, Z)</summary>
    public Coordinate CoordValue
    {
      get { return new Coordinate(tblCoordinateField.N, tblCoordinateField.E, tblCoordinateField.Z); }
      set
      {
        tblCoordinateField.N = value.N;
        tblCoordinateField.E = value.E;
        tblCoordinateField.Z = value.Z;
      }
    }

    /// <summary>点種 (PointTypeT bits)</summary>
    public int PointType
    {
      get { return tblCoordinateField.PointType; }
      set { tblCoordinateField.PointType = value; }
    }

    /// <summary>データの出所</summary>
    public DataSource DataSource
    {
      get { return tblCoordinateField.DataSource; }
      set { tblCoordinateField.DataSource = value; }
    }

    /// <summary>記録した機能</summary>
    public RecordedFunction RecordedFunction
    {
      get { return tblCoordinateField.RecordedFunction; }
      set { tblCoordinateField.RecordedFunction = value; }
    }

    /// <summary>備考</summary>
    public string Note
    {
      get { return tblCoordinateField.Note; }
      set { tblCoordinateField.Note = value; }
    }

    /// <summary>記録日時 (null: unknown)</summary>
    public DateTime? RecDate
    {
      get { return tblCoordinateField.RecDate; }
      set { tblCoordinateField.RecDate = value; }
    }
    #endregion

    #region staticメソッド
    /// <summary>
    /// Select for a delete of the rows of tableName matching searchCondition (null: all rows):
    /// the key column, which holds the coordinate ID, and the coordinate's PointID, as
    /// Tables.BaseTables.GetCoordDeleteParams reads them.
    /// </summary>
    internal static string GetDelCommand(DBConnection dbConnection, string tableName, string keyName, string searchCondition)
    {
      string sql = string.Format("SELECT {0}.{1}, Coordinate.PointID FROM {0} LEFT JOIN Coordinate ON Coordinate.CoordID = {0}.{1}", tableName, keyName);
      if (!string.IsNullOrEmpty(searchCondition))
      {
        sql += " WHERE " + searchCondition;
      }
      return sql;
    }

    /// <summary>
    /// Tidies the coordinate of a row that has just been deleted. With autoCoordDelete the
    /// coordinate row is deleted and then its point name when nothing else refers to it; without
    /// it the coordinate stays and only the PointType bit of the usage (UsageXxx) is cleared.
    /// </summary>
    /// <returns>false when the coordinate could not be deleted or updated.</returns>
    internal static bool DelCoordinate(DBConnection dbConnection, Tables.BaseTables.CoordDeleteParam del, bool autoCoordDelete, int usage)
    {
      if (autoCoordDelete)
      {
        bool result = Tables.TblCoordinate.DeleteFromDB(dbConnection, del.coordID);
        if (del.pointID.HasValue)
        {
          DbPointNameControl.DeleteFromDbIfNoRef(dbConnection, del.pointID.Value);
        }
        return result;
      }

      int bit = (usage >= 0 && usage < UsagePointTypes.Length) ? UsagePointTypes[usage] : PointTypeT.Undefined;
      Tables.TblCoordinate tblCoordinate = Tables.TblCoordinate.ReadFromDB(dbConnection, del.coordID);
      if (tblCoordinate == null)
      {
        return false;
      }
      if ((tblCoordinate.PointType & bit) == 0)
      {
        return true;
      }
      tblCoordinate.PointType &= ~bit;
      return tblCoordinate.UpdateToDB(dbConnection);
    }

    /// <summary>
    /// Runs the select of coordinates with their point names, joined first to tableName on
    /// tableName.keyName = Coordinate.CoordID when tableName is not null, with searchCondition
    /// (null: all rows) in CoordID order. value, when not null, is the @Value parameter of the
    /// condition. create makes the record of a row from the reader (for the columns of
    /// tableName) and the coordinate's rows. Null when no row matches.
    /// </summary>
    internal static List<T> SearchJoined<T>(DBConnection dbConnection, string tableName, string keyName, string searchCondition, string value,
      Func<DbDataReader, DbPointNameControl, Tables.TblCoordinate, T> create)
    {
      if (dbConnection == null)
      {
        return null;
      }
      string sql;
      if (tableName == null)
      {
        sql = "SELECT Coordinate.*, PointNameControl.PointName, PointNameControl.FCode FROM Coordinate ";
      }
      else
      {
        sql = string.Format("SELECT {0}.*, Coordinate.*, PointNameControl.PointName, PointNameControl.FCode FROM ({0} INNER JOIN Coordinate ON Coordinate.CoordID = {0}.{1}) ", tableName, keyName);
      }
      sql += "INNER JOIN PointNameControl ON PointNameControl.PointID = Coordinate.PointID";
      if (!string.IsNullOrEmpty(searchCondition))
      {
        sql += " WHERE " + searchCondition;
      }
      sql += " ORDER BY Coordinate.CoordID ASC";

      List<T> list = null;
      using (DbCommand command = Tables.BaseTables.CreateCommand(dbConnection, sql))
      {
        if (value != null)
        {
          DbParameter parameter = command.CreateParameter();
          parameter.ParameterName = "@Value";
          parameter.Value = value;
          command.Parameters.Add(parameter);
        }
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            Tables.TblPointNameControl tblPointCtrl = new Tables.TblPointNameControl();
            tblPointCtrl.OnReadFromDB(reader);
            Tables.TblCoordinate tblCoordinate = new Tables.TblCoordinate();
            tblCoordinate.OnReadFromDB(reader);
            if (list == null)
            {
              list = new List<T>();
            }
            list.Add(create(reader, new DbPointNameControl(tblPointCtrl), tblCoordinate));
          }
        }
      }
      return list;
    }
    #endregion

    #region メソッド
    /// <summary>Reads the coordinate with the given ID and its point name; false (object unchanged) when either is missing.</summary>
    public virtual bool ReadFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblCoordinate tblCoordinate = Tables.TblCoordinate.ReadFromDB(dbConnection, id);
      if (tblCoordinate != null)
      {
        DbPointNameControl dbPointCtrl = DbPointNameControl.SearchDB(dbConnection, tblCoordinate.PointID);
        if (dbPointCtrl != null)
        {
          dbPointCtrlField = dbPointCtrl;
          tblCoordinateField = tblCoordinate;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Stores the point name (added when its PointID is 0, else updated) and the coordinate
    /// (added when its CoordID is 0, else updated) in one transaction.
    /// </summary>
    public virtual void AddToDB(DBConnection dbConnection)
    {
      try
      {
        dbConnection.BeginTransaction();
        StoreCoordinate(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Writes the coordinate over its stored row and the point name (added when its PointID is 0) in one transaction.</summary>
    public virtual void UpdateToDB(DBConnection dbConnection)
    {
      try
      {
        dbConnection.BeginTransaction();
        StorePointName(dbConnection);
        tblCoordinateField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>Deletes the coordinate row, then the point name when nothing else refers to it.</summary>
    public virtual void DeleteFromDB(DBConnection dbConnection)
    {
      try
      {
        dbConnection.BeginTransaction();
        if (tblCoordinateField.DeleteFromDB(dbConnection))
        {
          DbPointNameControl.DeleteFromDbIfNoRef(dbConnection, tblCoordinateField.PointID);
        }
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>
    /// The storing part of AddToDB, for derived records that add their own row in the same
    /// transaction: point name first (its PointID goes into the coordinate), then the coordinate.
    /// </summary>
    internal void StoreCoordinate(DBConnection dbConnection)
    {
      StorePointName(dbConnection);
      if (tblCoordinateField.CoordID == 0)
      {
        tblCoordinateField.AddToDB(dbConnection);
      }
      else
      {
        tblCoordinateField.UpdateToDB(dbConnection);
      }
    }

    /// <summary>Adds the point name when its PointID is 0, else updates it; the coordinate takes its PointID.</summary>
    private void StorePointName(DBConnection dbConnection)
    {
      if (dbPointCtrlField.PointID == 0)
      {
        dbPointCtrlField.AddToDB(dbConnection);
      }
      else
      {
        dbPointCtrlField.UpdateToDB(dbConnection);
      }
      tblCoordinateField.PointID = dbPointCtrlField.PointID;
    }
    #endregion
  }
}
