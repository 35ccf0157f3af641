using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>道路 (RoadGM)</summary>
  /// <remarks>
  /// The road of a job: route name, classification, design speed, traffic volume and the
  /// coordinate system its alignments refer to. A job holds one road, stored with ID 1.
  /// </remarks>
  public class DbRoad
  {
    private Tables.TblRoad tblRoadField;

    public DbRoad()
    {
      tblRoadField = new Tables.TblRoad();
    }

    public int RoadID
    {
      get { return tblRoadField.RoadID; }
      internal set { tblRoadField.RoadID = value; }
    }

    /// <summary>路線名</summary>
    public string RouteName
    {
      get { return tblRoadField.RouteName; }
      set { tblRoadField.RouteName = value; }
    }

    /// <summary>道路規格</summary>
    public string Classification
    {
      get { return tblRoadField.Classification; }
      set { tblRoadField.Classification = value; }
    }

    /// <summary>設計速度 (null: not given)</summary>
    public int? DesignSpeed
    {
      get { return tblRoadField.DesignSpeed; }
      set { tblRoadField.DesignSpeed = value; }
    }

    /// <summary>計画交通量 (null: not given)</summary>
    public int? TrafficVolume
    {
      get { return tblRoadField.TrafficVolume; }
      set { tblRoadField.TrafficVolume = value; }
    }

    /// <summary>座標系 (null: none)</summary>
    public int? CrsID
    {
      get { return tblRoadField.CrsID; }
      set { tblRoadField.CrsID = value; }
    }

    public bool ReadFromDB(DBConnection dbConnection, int id)
    {
      Tables.TblRoad tbl = Tables.TblRoad.ReadFromDB(dbConnection, id);
      if (tbl != null)
      {
        tblRoadField = tbl;
        return true;
      }
      return false;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      tblRoadField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblRoadField.UpdateToDB(dbConnection);
    }
  }
}
