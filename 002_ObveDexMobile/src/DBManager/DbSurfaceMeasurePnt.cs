using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>표면 계측점 클래스</summary>
  /// <remarks>
  /// Surface measurement point class\n
  /// 표면점 계측용 클래스
  /// </remarks>
  public class DbSurfaceMeasurePnt : DbCoordBase
  {
    /// <summary>
    /// Bit OR-ed into the coordinate's PointType while a surface check point holds it; AddToDB sets
    /// it and DeleteFromDB clears it, so other bits in PointType are kept as they are.
    /// </summary>
    private const int SurfaceMeasurementUsage = 16384;

    /// <summary>
    /// Row of the SurfaceMeasurePnt table; its SurfaceMeasurePntID is the CoordID of the Coordinate
    /// row it belongs to.
    /// </summary>
    private Tables.TblSurfaceMeasurePnt tblSurfaceMeasurePntField;

    /// <summary>既定のコンストラクタ</summary>
    /// <remarks>
    /// Default constructor/기본 생성자
    /// </remarks>
    public DbSurfaceMeasurePnt()
      : base()
    {
      tblSurfaceMeasurePntField = new Tables.TblSurfaceMeasurePnt();
    }

    /// <summary>포인트번호 제어 클래스</summary>
    /// <remarks>
    /// <para>Point number control class\n 점의 기호 제어 클래스</para>
    /// <para><paramref name="pointCtrl">The PointNameControl class</paramref></para>
    /// </remarks>
    public DbSurfaceMeasurePnt(DbPointNameControl pointCtrl)
      : base(pointCtrl)
    {
      tblSurfaceMeasurePntField = new Tables.TblSurfaceMeasurePnt();
    }

    /// <summary>좌표값 정보 클래스</summary>
    /// <remarks>
    /// <para>Coordinate information class\n 좌표값 정보 클래스</para>
    /// <para><paramref name="coord">The Coordinate Information class</paramref></para>
    /// </remarks>
    public DbSurfaceMeasurePnt(DbCoordBase coord)
      : base(coord.dbPointCtrlField, coord.tblCoordinateField)
    {
      tblSurfaceMeasurePntField = new Tables.TblSurfaceMeasurePnt();
    }

    /// <summary>Constructor of Db surface measure point class.</summary>
    /// <param name="dbPointCtrl"></param>
    /// <param name="tblCoordinate"></param>
    /// <param name="tblSurfaceMeasurePnt"></param>
    internal DbSurfaceMeasurePnt(DbPointNameControl dbPointCtrl, Tables.TblCoordinate tblCoordinate, Tables.TblSurfaceMeasurePnt tblSurfaceMeasurePnt)
      : base(dbPointCtrl, tblCoordinate)
    {
      // Takes the given row as it is, so the three parts must already match: the point row's
      // PointID, the coordinate's PointID and its CoordID equal to SurfaceMeasurePntID.
      tblSurfaceMeasurePntField = tblSurfaceMeasurePnt;
    }

    /// <summary>固有ID</summary>
    /// <remarks>
    /// Unique ID/고유 ID
    /// </remarks>
    public int SurfaceMeasurePntID
    {
      get { return tblSurfaceMeasurePntField.SurfaceMeasurePntID; }
      internal set { tblSurfaceMeasurePntField.SurfaceMeasurePntID = value; }
    }

    /// <summary>表面情報データベースのテーブルSurfaceIDフィールドのデータ</summary>
    /// <remarks>
    /// Data of SurfaceID field of Table in a Surface Information Database/표면 정보 데이터베이스의 표면 아이디 데이터 테이블입니다
    /// </remarks>
    public int SurfaceID
    {
      get { return tblSurfaceMeasurePntField.SurfaceID; }
      set { tblSurfaceMeasurePntField.SurfaceID = value; }
    }

    /// <summary>測定時刻</summary>
    /// <remarks>
    /// Time of Measurement/측정 시간
    /// </remarks>
    public DateTime MsrDate
    {
      get { return tblSurfaceMeasurePntField.MsrDate; }
      set { tblSurfaceMeasurePntField.MsrDate = value; }
    }

    /// <summary>理論値高</summary>
    /// <remarks>
    /// Theoretical height value/이론적인 값 높이
    /// </remarks>
    public double HeightTheory
    {
      get { return tblSurfaceMeasurePntField.HeightTheory; }
      set { tblSurfaceMeasurePntField.HeightTheory = value; }
    }

    /// <summary>実測値高</summary>
    /// <remarks>
    /// Actual height value/실제 측정 높이
    /// </remarks>
    public double HeightMeasured
    {
      get { return tblSurfaceMeasurePntField.HeightMeasured; }
      set { tblSurfaceMeasurePntField.HeightMeasured = value; }
    }

    /// <summary>偏差ΔH</summary>
    /// <remarks>
    /// Deviations △H/편차 △H
    /// </remarks>
    public double HeightDiff
    {
      get { return tblSurfaceMeasurePntField.HeightDiff; }
      set { tblSurfaceMeasurePntField.HeightDiff = value; }
    }

    /// <summary>DB에 추가하기</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    /// <param name="list">List of DbSurfaceMeasurePnt instance.</param>
    /// <remarks>
    /// <para>Add to DB/DB에 추가하기</para>
    /// <para><paramref name="dbConnection">DBConnection instance.</paramref></para>
    /// <para><paramref  name="list">List of DbSurfaceMeasurePnt instance.</paramref></para>
    /// </remarks>
    public static void AddToDB(DBConnection dbConnection, List<DbSurfaceMeasurePnt> list)
    {
      // Each item is added in its own transaction, so if one item fails, the items before it stay
      // stored.
      foreach (DbSurfaceMeasurePnt item in list)
      {
        item.AddToDB(dbConnection);
      }
    }

    /// <summary>데이터베이스 검색</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    /// <param name="id">Survey pont unique id.</param>
    public static DbSurfaceMeasurePnt SearchDB(DBConnection dbConnection, int id)
    {
      // Stays null unless the surface row, its coordinate and its point name are all found.
      DbSurfaceMeasurePnt retValue = null;
      Tables.TblSurfaceMeasurePnt tblSurfacePnt;

      tblSurfacePnt = Tables.TblSurfaceMeasurePnt.ReadFromDB(dbConnection, id);
      if (tblSurfacePnt != null)
      {
        // The surface row has no CoordID column of its own; its ID is the key into Coordinate.
        Tables.TblCoordinate tblCoordinate = Tables.TblCoordinate.ReadFromDB(dbConnection, tblSurfacePnt.SurfaceMeasurePntID);
        if (tblCoordinate != null)
        {
          DbPointNameControl dbPointCtrl = DbPointNameControl.SearchDB(dbConnection, tblCoordinate.PointID);
          if (dbPointCtrl != null)
          {
            retValue = new DbSurfaceMeasurePnt(dbPointCtrl, tblCoordinate, tblSurfacePnt);
          }
        }
      }
      return retValue;
    }

    /// <summary>SearchDB</summary>
    /// <remarks>
    /// <para>SearchDB</para>
    /// <para>DB 찾기</para>
    /// <para><paramref name="dbConnection">DBConnection instance.</paramref></para>
    /// </remarks>
    public static DbSurfaceMeasurePnt SearchDbByCoordID(DBConnection dbConnection, int coordId)
    {
      // Same lookup as SearchDB, because a surface point's ID and its coordinate ID are one value.
      return SearchDB(dbConnection, coordId);
    }

    /// <summary>표면 포인트 검색</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    /// <param name="surfaceID">Surface unique id.</param>
    public static List<DbSurfaceMeasurePnt> SearchDbBySurface(DBConnection dbConnection, int surfaceID)
    {
      string searchCondition = SqlHelper.MakeID("SurfaceID", surfaceID);
      return SearchDB(dbConnection, searchCondition);
    }

    /// <summary>검색 조건</summary>
    /// <param name="searchCondition">Search condition</param>
    /// <remarks>SQL "WHERE" phrase without "WHERE".<br/>
    /// WHERE句なしのSQL文WHERE句.<br/>
    /// "WHERE"이 없는 SQL "WHERE"구.
    /// </remarks>
    public static List<DbSurfaceMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition)
    {
      string cmdText = GetSqlCommand(dbConnection, searchCondition);

      List<DbSurfaceMeasurePnt> list = null;
      // The list is created only when the first row is read, so a query with no match returns
      // null, not an empty list.
      Tables.BaseTables.ReadFromDB(dbConnection, cmdText, readFunction, ref list);

      return list;
    }

    /// <summary>
    /// Builds all three table objects from the same reader row, which holds the columns of the
    /// joined select.
    /// </summary>
    private static void readFunction(System.Data.Common.DbDataReader reader, ref List<DbSurfaceMeasurePnt> list)
    {
      Tables.TblPointNameControl tblPointCtrl = new Tables.TblPointNameControl();
      tblPointCtrl.OnReadFromDB(reader);

      Tables.TblCoordinate tblCoordinate = new Tables.TblCoordinate();
      tblCoordinate.OnReadFromDB(reader);

      Tables.TblSurfaceMeasurePnt tblSurfaceMeasurePnt = new Tables.TblSurfaceMeasurePnt();
      tblSurfaceMeasurePnt.OnReadFromDB(reader);

      if (list == null)
      {
        list = new List<DbSurfaceMeasurePnt>();
      }
      // The point name object is built from the joined columns, so no second query is made per
      // row.
      list.Add(new DbSurfaceMeasurePnt(new DbPointNameControl(tblPointCtrl), tblCoordinate, tblSurfaceMeasurePnt));
    }

    /// <summary>點数を調べます.</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    /// <param name="surfaceID">Surface unique id.</param>
    public static int CountDbBySurface(DBConnection dbConnection, int surfaceID)
    {
      string searchCondition = SqlHelper.MakeID("SurfaceID", surfaceID);
      // Counts only SurfaceMeasurePnt rows; unlike SearchDB it does not require a matching
      // coordinate and point name.
      return Tables.TblSurfaceMeasurePnt.Count(dbConnection, searchCondition);
    }

    /// <summary>DB 요소 삭제</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    /// <param name="id">Surface measure point unique id.</param>
    public static void DeleteFromDB(DBConnection dbConnection, int id)
    {
      // Removes the coordinate as well, the same as calling the overload below with
      // autoCoordDelete set to true.
      DeleteFromDB(dbConnection, SqlHelper.MakeID("SurfaceMeasurePntID", id), true);
    }

    /// <summary>DB 요소 삭제</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    /// <param name="id">Surface measure point unique id.</param>
    public static void DeleteFromDB(DBConnection dbConnection, int id, bool autoCoordDelete)
    {
      DeleteFromDB(dbConnection, SqlHelper.MakeID("SurfaceMeasurePntID", id), autoCoordDelete);
    }

    /// <summary>表面点情報テーブルの、検索条件を満足するレコードを削除する.</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    /// <param name="searchCondition">Search condition</param>
    /// <param name="autoCoordDelete">Coordinate table also delete if true.</param>
    /// <remarks>SQL "WHERE" phrase without "WHERE".<br/>
    /// WHERE句なしのSQL文WHERE句.<br/>
    /// "WHERE"이 없는 SQL "WHERE"구.<br/>
    /// Delete multiple data.<br/>
    /// 複数のデータを削除します.<br/>
    /// 다중 데이터를 삭제합니다.
    /// </remarks>
    internal static bool DeleteFromDB(DBConnection dbConnection, string searchCondition, bool autoCoordDelete)
    {
      string cmdText = DbCoordBase.GetDelCommand(dbConnection, "SurfaceMeasurePnt", "SurfaceMeasurePntID", searchCondition);
      // Collects the coordinates of the matching rows before any row is deleted, because the
      // delete removes the rows the select would find.
      var dels = Tables.BaseTables.GetCoordDeleteParams(dbConnection, cmdText, "SurfaceMeasurePnt", "SurfaceMeasurePntID");

      bool retValue = false;
      if (dels != null)
      {
        foreach (var del in dels)
        {
          // Every row that is deleted has its coordinate passed through DelCoordinate.
          if (Tables.TblSurfaceMeasurePnt.DeleteFromDB(dbConnection, del.coordID))
          {
            // 4 is passed on to DelCoordinate as it stands.
            retValue |= DbCoordBase.DelCoordinate(dbConnection, del, autoCoordDelete, 4);
          }
        }
      }
      // Stays false when nothing matched or when no surface row could be deleted.
      return retValue;
    }

    private static string GetSqlCommand(DBConnection dbConnection, string searchCondition)
    {
      // SQLite gets the text assembled by GetCommand; every other database type gets one of the
      // fixed strings below.
      if (dbConnection.DBType == DBConnection.DataBaseType.SQLight)
      {
        return GetCommand(dbConnection, searchCondition);
      }

      if (searchCondition == null)
      { // The search condition is unknown
        // Databases at version 205 or below have no RecordedFunction or RecDate columns in
        // Coordinate, so those columns are left out of the select.
        if (dbConnection.GetDatabaseVersion() <= 205)
        {
          return "SELECT SurfaceMeasurePnt.SurfaceMeasurePntID, SurfaceMeasurePnt.SurfaceID, SurfaceMeasurePnt.MsrDate, SurfaceMeasurePnt.HeightTheory, SurfaceMeasurePnt.HeightMeasured, SurfaceMeasurePnt.HeightDiff, Coordinate.CoordID, Coordinate.PointID, Coordinate.N, Coordinate.E, Coordinate.Z, Coordinate.PointType, Coordinate.DataSource, Coordinate.Note, PointNameControl.PointName, PointNameControl.FCode FROM SurfaceMeasurePnt INNER JOIN (Coordinate INNER JOIN PointNameControl ON PointNameControl.PointID = Coordinate.PointID) ON Coordinate.CoordID = SurfaceMeasurePnt.SurfaceMeasurePntID";
        }
        else
        {
          return "SELECT SurfaceMeasurePnt.SurfaceMeasurePntID, SurfaceMeasurePnt.SurfaceID, SurfaceMeasurePnt.MsrDate, SurfaceMeasurePnt.HeightTheory, SurfaceMeasurePnt.HeightMeasured, SurfaceMeasurePnt.HeightDiff, Coordinate.CoordID, Coordinate.PointID, Coordinate.N, Coordinate.E, Coordinate.Z, Coordinate.PointType, Coordinate.DataSource, Coordinate.RecordedFunction, Coordinate.Note, Coordinate.RecDate, PointNameControl.PointName, PointNameControl.FCode FROM SurfaceMeasurePnt INNER JOIN (Coordinate INNER JOIN PointNameControl ON PointNameControl.PointID = Coordinate.PointID) ON Coordinate.CoordID = SurfaceMeasurePnt.SurfaceMeasurePntID";
        }
      }
      if (dbConnection.GetDatabaseVersion() <= 205)
      {
        return "SELECT SurfaceMeasurePnt.SurfaceMeasurePntID, SurfaceMeasurePnt.SurfaceID, SurfaceMeasurePnt.MsrDate, SurfaceMeasurePnt.HeightTheory, SurfaceMeasurePnt.HeightMeasured, SurfaceMeasurePnt.HeightDiff, Coordinate.CoordID, Coordinate.PointID, Coordinate.N, Coordinate.E, Coordinate.Z, Coordinate.PointType, Coordinate.DataSource, Coordinate.Note, PointNameControl.PointName, PointNameControl.FCode FROM SurfaceMeasurePnt INNER JOIN (Coordinate INNER JOIN PointNameControl ON PointNameControl.PointID = Coordinate.PointID) ON Coordinate.CoordID = SurfaceMeasurePnt.SurfaceMeasurePntID WHERE " + searchCondition;
      }
      else
      {
        return "SELECT SurfaceMeasurePnt.SurfaceMeasurePntID, SurfaceMeasurePnt.SurfaceID, SurfaceMeasurePnt.MsrDate, SurfaceMeasurePnt.HeightTheory, SurfaceMeasurePnt.HeightMeasured, SurfaceMeasurePnt.HeightDiff, Coordinate.CoordID, Coordinate.PointID, Coordinate.N, Coordinate.E, Coordinate.Z, Coordinate.PointType, Coordinate.DataSource, Coordinate.RecordedFunction, Coordinate.Note, Coordinate.RecDate, PointNameControl.PointName, PointNameControl.FCode FROM SurfaceMeasurePnt INNER JOIN (Coordinate INNER JOIN PointNameControl ON PointNameControl.PointID = Coordinate.PointID) ON Coordinate.CoordID = SurfaceMeasurePnt.SurfaceMeasurePntID WHERE " + searchCondition;
      }
    }

    /// <summary>
    /// A null condition gives the select without WHERE. A null connection gives an empty string
    /// instead of SQL.
    /// </summary>
    private static string GetCommand(DBConnection dbConnection, string searchCondition)
    {
      if (dbConnection != null)
      {
        string sql = GetCommandMain(dbConnection);
        if (searchCondition != null)
        {
          return string.Format("{0} WHERE {1}", sql, searchCondition);
        }
        else
        {
          return sql;
        }
      }
      return string.Empty;
    }

    private static string GetCommandMain(DBConnection dbConnection)
    {
      if (dbConnection != null)
      {
        string sql = GetCommandCommon(dbConnection);
        // The joins are nested with parentheses, as in the fixed strings, so the select text keeps
        // the same shape on each database type.
        string from = "FROM (SurfaceMeasurePnt INNER JOIN Coordinate ON Coordinate.CoordID = SurfaceMeasurePnt.SurfaceMeasurePntID) ";
        string where = "INNER JOIN PointNameControl ON PointNameControl.PointID = Coordinate.PointID ";
        return sql + from + where;
      }
      return string.Empty;
    }

    private static string GetCommandCommon(DBConnection dbConnection)
    {
      // {0} and {1} receive the columns that exist only after version 205; with both empty, the
      // column list matches the one used for older databases.
      string purpose = "SELECT SurfaceMeasurePnt.SurfaceMeasurePntID, SurfaceMeasurePnt.SurfaceID, SurfaceMeasurePnt.MsrDate, SurfaceMeasurePnt.HeightTheory, SurfaceMeasurePnt.HeightMeasured, SurfaceMeasurePnt.HeightDiff, Coordinate.CoordID, Coordinate.PointID, Coordinate.N, Coordinate.E, Coordinate.Z, Coordinate.PointType, Coordinate.DataSource, {0}Coordinate.Note, {1}PointNameControl.PointName, PointNameControl.FCode ";

      if (dbConnection != null)
      {
        if (dbConnection.GetDatabaseVersion() <= 205)
        {
          // The reader relies on these columns being present, so the list must match the version
          // check in GetSqlCommand.
          return string.Format(purpose, string.Empty, string.Empty);
        }
        else
        {
          return string.Format(purpose, "Coordinate.RecordedFunction, ", "Coordinate.RecDate, ");
        }
      }
      return string.Empty;
    }

    /// <summary>DBからデータを読み取り、クラスを初期化する.</summary>
    /// <remarks>
    /// Read in data from the DB and it initializes the class./DB에서 데이터를 읽는 초기화 클래스입니다.
    /// </remarks>
    /// <param name="dbConnection">DBConnection instance.</param>
    /// <param name="id">Coordinate Unique Id.</param>
    public override bool ReadFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblSurfaceMeasurePnt tblSurfacePnt;
      tblSurfacePnt = Tables.TblSurfaceMeasurePnt.ReadFromDB(dbConnection, id);
      if (tblSurfacePnt != null)
      {
        // Fields are set only when all three reads succeed; on false the object keeps its earlier
        // data.
        Tables.TblCoordinate tblCoordinate = Tables.TblCoordinate.ReadFromDB(dbConnection, tblSurfacePnt.SurfaceMeasurePntID);
        if (tblCoordinate != null)
        {
          DbPointNameControl dbPointCtrl = DbPointNameControl.SearchDB(dbConnection, tblCoordinate.PointID);
          if (dbPointCtrl != null)
          {
            dbPointCtrlField = dbPointCtrl;
            tblCoordinateField = tblCoordinate;
            tblSurfaceMeasurePntField = tblSurfacePnt;

            return true;
          }
        }
      }
      return false;
    }

    /// <summary>DB에 추가하기</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    public override void AddToDB(DBConnection dbConnection)
    {
      // Kept so the flag can be undone if the transaction fails; without this the in-memory object
      // would claim a use that was rolled back.
      int pointType = tblCoordinateField.PointType;

      tblCoordinateField.PointType |= SurfaceMeasurementUsage;

      try
      {
        dbConnection.BeginTransaction();
        // A PointID of 0 means the point name is not stored yet, so it is inserted; any other
        // value updates the stored row.
        if (dbPointCtrlField.PointID == 0)
        {
          dbPointCtrlField.AddToDB(dbConnection);
        }
        else
        {
          dbPointCtrlField.UpdateToDB(dbConnection);
        }

        // Taken after the add, which may have assigned a new PointID.
        tblCoordinateField.PointID = dbPointCtrlField.PointID;

        // When the surface ID is still 0 but the coordinate already exists, that coordinate is
        // reused and updated rather than inserted again.
        if ((tblSurfaceMeasurePntField.SurfaceMeasurePntID == 0) && (tblCoordinateField.CoordID != 0))
        { // 既に存在しているIDの編集.
          tblCoordinateField.UpdateToDB(dbConnection);
        }
        else
        {
          tblCoordinateField.AddToDB(dbConnection);
        }

        // Links the surface row to the coordinate through the ID the add or update left in
        // CoordID.
        tblSurfaceMeasurePntField.SurfaceMeasurePntID = tblCoordinateField.CoordID;
        // The surface row is always inserted here, even when the coordinate was reused, so calling
        // this twice for the same point adds a second row.
        tblSurfaceMeasurePntField.AddToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        // Only the flag is reverted; IDs assigned before the failure stay on the in-memory
        // objects.
        tblCoordinateField.PointType = pointType;
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>DB 업데이트</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    public override void UpdateToDB(DBConnection dbConnection)
    {
      try
      {
        dbConnection.BeginTransaction();
        dbPointCtrlField.UpdateToDB(dbConnection);

        //점의 ID가 변동되었을지도 모르기 때문에, 점 ID를 동기화시킨다.
        if (this.tblCoordinateField.PointID != dbPointCtrlField.PointID)
        {
          // Updating the point name can change its PointID, so the coordinate is pointed at the
          // current ID before it is written.
          this.tblCoordinateField.PointID = dbPointCtrlField.PointID;
        }

        this.tblCoordinateField.UpdateToDB(dbConnection);
        tblSurfaceMeasurePntField.UpdateToDB(dbConnection);
        dbConnection.CommitTransaction();
      }
      catch
      {
        dbConnection.RollBackTransaction();
        throw;
      }
    }

    /// <summary>DBに保存されているデータを削除する.</summary>
    /// <param name="dbConnection">DBConnection instance.</param>
    public override void DeleteFromDB(DBConnection dbConnection)
    {
      DeleteFromDB(dbConnection, this.SurfaceMeasurePntID);
      // The flag is cleared only in memory after the rows are removed, so the object can be saved
      // again as a plain coordinate.
      this.tblCoordinateField.PointType &= ~SurfaceMeasurementUsage;
    }
  }
}
