using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>杭打ち観測クラス</summary>
  /// <remarks>
  /// One stake-out shot (one StakeOut row): the raw observation it was made with, either a
  /// total-station (TSRawID) or a satellite (GPSRawID) record, and the coordinate staked out.
  /// </remarks>
  public class DbStakeOut
  {
    private Tables.TblStakeOut tblStakeOutField;

    internal DbStakeOut(Tables.TblStakeOut tblStakeOut)
    {
      tblStakeOutField = tblStakeOut;
    }

    public int StakeOutID
    {
      get { return tblStakeOutField.StakeOutID; }
    }

    public int? TSRawID
    {
      get { return tblStakeOutField.TSRawID; }
    }

    public int? GPSRawID
    {
      get { return tblStakeOutField.GPSRawID; }
    }

    public int? CoordID
    {
      get { return tblStakeOutField.CoordID; }
    }

    /// <summary>
    /// The stake-out shots observed by total station from the station, and their TS raw data
    /// (null when none).
    /// </summary>
    public static List<DbStakeOut> SearchDbByStationID(DBConnection dbConnection, int stationID, out List<DbTSRawData> tsRawList)
    {
      string rawCondition = SqlHelper.MakeID("StationID", stationID);
      tsRawList = DbTSRawData.SearchDB(dbConnection, rawCondition + " AND TSRawID IN (SELECT TSRawID FROM StakeOut)");

      var table = new Tables.TblStakeOut();
      List<Tables.TblStakeOut> list = Tables.TblStakeOut.SearchDB(dbConnection, "TSRawID IN (SELECT TSRawID FROM TSRawData WHERE " + rawCondition + ")", table.GetOrderCommandUp());
      return (list == null) ? null : list.ConvertAll(tbl => new DbStakeOut(tbl));
    }
  }
}
