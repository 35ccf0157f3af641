using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>点名管理クラス</summary>
  /// <remarks>
  /// Point name and feature code of a point; coordinates and raw observations refer to it by
  /// PointID. A PointID of 0 marks a name not stored yet.
  /// </remarks>
  public class DbPointNameControl
  {
    /// <summary>What the searched point names must be used by.</summary>
    public enum DbPointType
    {
      /// <summary>Any point name</summary>
      All,
      /// <summary>Names of a coordinate (Coordinate row)</summary>
      Coordinate,
      /// <summary>Names of a recorded observation (TSRawData, GPSRawData or ImpRawData row)</summary>
      RecordedPoint,
    }

    /// <summary>The tables whose PointID column refers to a point name (the station's instrument point is StnPointID).</summary>
    private static readonly string[] RefConditions =
    {
      "EXISTS (SELECT * FROM Coordinate WHERE Coordinate.PointID = PointNameControl.PointID)",
      "EXISTS (SELECT * FROM TSRawData WHERE TSRawData.PointID = PointNameControl.PointID)",
      "EXISTS (SELECT * FROM GPSRawData WHERE GPSRawData.PointID = PointNameControl.PointID)",
      "EXISTS (SELECT * FROM ImpRawData WHERE ImpRawData.PointID = PointNameControl.PointID)",
      "EXISTS (SELECT * FROM BSRawData WHERE BSRawData.PointID = PointNameControl.PointID)",
      "EXISTS (SELECT * FROM Station WHERE Station.StnPointID = PointNameControl.PointID)",
    };

    private Tables.TblPointNameControl tblPointNameControlField;

    public DbPointNameControl()
    {
      tblPointNameControlField = new Tables.TblPointNameControl();
    }

    internal DbPointNameControl(Tables.TblPointNameControl tblPointNameControl)
    {
      tblPointNameControlField = tblPointNameControl;
    }

    public int PointID
    {
      get { return tblPointNameControlField.PointID; }
      internal set { tblPointNameControlField.PointID = value; }
    }

    public string PointName
    {
      get { return tblPointNameControlField.PointName; }
      set { tblPointNameControlField.PointName = value; }
    }

    public string FCode
    {
      get { return tblPointNameControlField.FCode; }
      set { tblPointNameControlField.FCode = value; }
    }

    #region staticメソッド
    /// <summary>点名を ID で検索する (null: none)</summary>
    public static DbPointNameControl SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblPointNameControl tbl = Tables.TblPointNameControl.ReadFromDB(dbConnection, id);
      return (tbl == null) ? null : new DbPointNameControl(tbl);
    }

    /// <summary>Every point name in ID order; null when there is none.</summary>
    public static List<DbPointNameControl> SearchDB(DBConnection dbConnection)
    {
      return ToList(Tables.TblPointNameControl.SearchDB(dbConnection));
    }

    /// <summary>Point names equal to pointName (case as given); null when there is none.</summary>
    public static List<DbPointNameControl> SearchDbByName(DBConnection dbConnection, string pointName)
    {
      return SearchDbByNameAndType(dbConnection, pointName, DbPointType.All);
    }

    /// <summary>Point names equal to pointName that are used as pointType says; null when there is none.</summary>
    public static List<DbPointNameControl> SearchDbByNameAndType(DBConnection dbConnection, string pointName, DbPointType pointType)
    {
      if (dbConnection == null)
      {
        return null;
      }
      string sql = "SELECT * FROM PointNameControl WHERE PointName = @PointName";
      if (pointType == DbPointType.Coordinate)
      {
        sql += " AND " + RefConditions[0];
      }
      else if (pointType == DbPointType.RecordedPoint)
      {
        sql += string.Format(" AND ({0} OR {1} OR {2})", RefConditions[1], RefConditions[2], RefConditions[3]);
      }
      sql += " ORDER BY PointID ASC";

      List<DbPointNameControl> list = null;
      using (DbCommand command = Tables.BaseTables.CreateCommand(dbConnection, sql))
      {
        DbParameter parameter = command.CreateParameter();
        parameter.ParameterName = "@PointName";
        parameter.Value = (object)pointName ?? DBNull.Value;
        command.Parameters.Add(parameter);
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            Tables.TblPointNameControl tbl = new Tables.TblPointNameControl();
            tbl.OnReadFromDB(reader);
            if (list == null)
            {
              list = new List<DbPointNameControl>();
            }
            list.Add(new DbPointNameControl(tbl));
          }
        }
      }
      return list;
    }

    /// <summary>
    /// Deletes the point name when no coordinate, raw observation or station refers to it any
    /// more; true when it was deleted.
    /// </summary>
    public static bool DeleteFromDbIfNoRef(DBConnection dbConnection, int pointID)
    {
      string searchCondition = SqlHelper.MakeID("PointID", pointID) + " AND NOT (" + string.Join(" OR ", RefConditions) + ")";
      return Tables.TblPointNameControl.DeleteFromDB(dbConnection, searchCondition) > 0;
    }

    private static List<DbPointNameControl> ToList(List<Tables.TblPointNameControl> list)
    {
      return (list == null) ? null : list.ConvertAll(tbl => new DbPointNameControl(tbl));
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblPointNameControlField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblPointNameControlField.UpdateToDB(dbConnection);
    }

    /// <summary>Deletes the stored row whether or not something still refers to it.</summary>
    public void DeleteFromDB(DBConnection dbConnection)
    {
      tblPointNameControlField.DeleteFromDB(dbConnection);
    }
    #endregion メソッド
  }
}
