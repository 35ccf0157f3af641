/*
 * Wraps one GPSRawData row so that a GNSS observation can be read, inserted, updated and deleted,
 * and exposes it through IDbRawBaseProp like the other raw observation rows. Every property reads
 * or writes the held row, and AddToDB or UpdateToDB sends the row to the database. SearchDB loads
 * one observation by key, and SearchDbByCoordID loads the observations tied to one coordinate in
 * ascending key order. DeleteFromDB removes the row first; only when that removal reports success
 * does it ask DbPointNameControl to drop the point name if nothing else refers to it.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>GNSS観測データ</summary>
  /// <remarks>
  /// Wraps one row of the GPSRawData table; every property reads and writes that row directly.
  /// </remarks>
  public class DbGPSRawData : IDbRawBaseProp
  {
    /// <summary>
    /// This row is the only state the object holds; DeleteFromDB also reads PointID from it to tidy
    /// up the point name.
    /// </summary>
    private Tables.TblGPSRawData tblGPSRawDataField;

    /// <summary>
    /// Starts a blank row for a new observation, which is filled through the setters and then
    /// passed to AddToDB.
    /// </summary>
    public DbGPSRawData()
    {
      tblGPSRawDataField = new Tables.TblGPSRawData();
    }

    /// <summary>
    /// SearchDB and SearchDbByCoordID use this to wrap each row they read.
    /// </summary>
    internal DbGPSRawData(Tables.TblGPSRawData tblGPSRawData)
    {
      tblGPSRawDataField = tblGPSRawData;
    }

    public int GPSRawID
    {
      get { return tblGPSRawDataField.GPSRawID; }
      // Only code within this assembly can set the key; other callers can only read it.
      internal set { tblGPSRawDataField.GPSRawID = value; }
    }

    /// <summary>
    /// DeleteFromDB passes this value to DbPointNameControl once the observation row is gone.
    /// </summary>
    public int PointID
    {
      get { return tblGPSRawDataField.PointID; }
      set { tblGPSRawDataField.PointID = value; }
    }

    public Angle Latitude
    {
      get { return tblGPSRawDataField.Latitude; }
      set { tblGPSRawDataField.Latitude = value; }
    }

    public Angle Longitude
    {
      get { return tblGPSRawDataField.Longitude; }
      set { tblGPSRawDataField.Longitude = value; }
    }

    public Distance WgsHgt
    {
      get { return tblGPSRawDataField.WgsHgt; }
      set { tblGPSRawDataField.WgsHgt = value; }
    }

    /// <summary>
    /// This is nullable, so an observation can be stored without a satellite count, while plain int
    /// fields such as PointType always hold a value.
    /// </summary>
    public int? NumSatellite
    {
      get { return tblGPSRawDataField.NumSatellite; }
      set { tblGPSRawDataField.NumSatellite = value; }
    }

    public DateTime MsrDate
    {
      get { return tblGPSRawDataField.MsrDate; }
      set { tblGPSRawDataField.MsrDate = value; }
    }

    /// <summary>
    /// This is a nullable link to a coordinate; SearchDbByCoordID finds observations by it and
    /// returns null when it is given no id.
    /// </summary>
    public int? CoordID
    {
      get { return tblGPSRawDataField.CoordID; }
      set { tblGPSRawDataField.CoordID = value; }
    }

    public int AntennaID
    {
      get { return tblGPSRawDataField.AntennaID; }
      set { tblGPSRawDataField.AntennaID = value; }
    }

    public Distance AntennaHeight
    {
      get { return tblGPSRawDataField.AntennaHeight; }
      set { tblGPSRawDataField.AntennaHeight = value; }
    }

    public Distance AntennaTotalHeight
    {
      get { return tblGPSRawDataField.AntennaTotalHeight; }
      set { tblGPSRawDataField.AntennaTotalHeight = value; }
    }

    public double? RMS
    {
      get { return tblGPSRawDataField.RMS; }
      set { tblGPSRawDataField.RMS = value; }
    }

    public double? PDOP
    {
      get { return tblGPSRawDataField.PDOP; }
      set { tblGPSRawDataField.PDOP = value; }
    }

    public double? HDOP
    {
      get { return tblGPSRawDataField.HDOP; }
      set { tblGPSRawDataField.HDOP = value; }
    }

    public double? VDOP
    {
      get { return tblGPSRawDataField.VDOP; }
      set { tblGPSRawDataField.VDOP = value; }
    }

    /// <summary>
    /// PointType, GNSSType, AlignmentStatus and MotionState are plain ints here, not enums, so this
    /// class gives their values no meaning.
    /// </summary>
    public int PointType
    {
      get { return tblGPSRawDataField.PointType; }
      set { tblGPSRawDataField.PointType = value; }
    }

    public int? EpocNum
    {
      get { return tblGPSRawDataField.EpocNum; }
      set { tblGPSRawDataField.EpocNum = value; }
    }

    /// <summary>
    /// Each of these satellite counts is nullable on its own, so any one of them can be stored as
    /// absent.
    /// </summary>
    public int? SatelliteG
    {
      get { return tblGPSRawDataField.SatelliteG; }
      set { tblGPSRawDataField.SatelliteG = value; }
    }

    public int? SatelliteJ
    {
      get { return tblGPSRawDataField.SatelliteJ; }
      set { tblGPSRawDataField.SatelliteJ = value; }
    }

    public int? SatelliteR
    {
      get { return tblGPSRawDataField.SatelliteR; }
      set { tblGPSRawDataField.SatelliteR = value; }
    }

    public int? SatelliteE
    {
      get { return tblGPSRawDataField.SatelliteE; }
      set { tblGPSRawDataField.SatelliteE = value; }
    }

    public int? SatelliteC
    {
      get { return tblGPSRawDataField.SatelliteC; }
      set { tblGPSRawDataField.SatelliteC = value; }
    }

    public int ReceiverID
    {
      get { return tblGPSRawDataField.ReceiverID; }
      set { tblGPSRawDataField.ReceiverID = value; }
    }

    public string ReceiverName
    {
      get { return tblGPSRawDataField.ReceiverName; }
      set { tblGPSRawDataField.ReceiverName = value; }
    }

    public bool EnableL5
    {
      get { return tblGPSRawDataField.EnableL5; }
      set { tblGPSRawDataField.EnableL5 = value; }
    }

    public int ElevationMask
    {
      get { return tblGPSRawDataField.ElevationMask; }
      set { tblGPSRawDataField.ElevationMask = value; }
    }

    public int MinSVs
    {
      get { return tblGPSRawDataField.MinSVs; }
      set { tblGPSRawDataField.MinSVs = value; }
    }

    public int GNSSType
    {
      get { return tblGPSRawDataField.GNSSType; }
      set { tblGPSRawDataField.GNSSType = value; }
    }

    public int? RTKBaseID
    {
      get { return tblGPSRawDataField.RTKBaseID; }
      set { tblGPSRawDataField.RTKBaseID = value; }
    }

    public double? VCVxx
    {
      get { return tblGPSRawDataField.VCVxx; }
      set { tblGPSRawDataField.VCVxx = value; }
    }

    public double? VCVxy
    {
      get { return tblGPSRawDataField.VCVxy; }
      set { tblGPSRawDataField.VCVxy = value; }
    }

    public double? VCVxz
    {
      get { return tblGPSRawDataField.VCVxz; }
      set { tblGPSRawDataField.VCVxz = value; }
    }

    public double? VCVyy
    {
      get { return tblGPSRawDataField.VCVyy; }
      set { tblGPSRawDataField.VCVyy = value; }
    }

    public double? VCVyz
    {
      get { return tblGPSRawDataField.VCVyz; }
      set { tblGPSRawDataField.VCVyz = value; }
    }

    public double? VCVzz
    {
      get { return tblGPSRawDataField.VCVzz; }
      set { tblGPSRawDataField.VCVzz = value; }
    }

    public int AlignmentStatus
    {
      get { return tblGPSRawDataField.AlignmentStatus; }
      set { tblGPSRawDataField.AlignmentStatus = value; }
    }

    public double? VelocityHeading
    {
      get { return tblGPSRawDataField.VelocityHeading; }
      set { tblGPSRawDataField.VelocityHeading = value; }
    }

    public double? VelocityHorizontal
    {
      get { return tblGPSRawDataField.VelocityHorizontal; }
      set { tblGPSRawDataField.VelocityHorizontal = value; }
    }

    public double? VelocityVertical
    {
      get { return tblGPSRawDataField.VelocityVertical; }
      set { tblGPSRawDataField.VelocityVertical = value; }
    }

    public int MotionState
    {
      get { return tblGPSRawDataField.MotionState; }
      set { tblGPSRawDataField.MotionState = value; }
    }

    public double? TiltPitch
    {
      get { return tblGPSRawDataField.TiltPitch; }
      set { tblGPSRawDataField.TiltPitch = value; }
    }

    public double? TiltRoll
    {
      get { return tblGPSRawDataField.TiltRoll; }
      set { tblGPSRawDataField.TiltRoll = value; }
    }

    public double? TiltYaw
    {
      get { return tblGPSRawDataField.TiltYaw; }
      set { tblGPSRawDataField.TiltYaw = value; }
    }

    public double? TiltPitchPrecision
    {
      get { return tblGPSRawDataField.TiltPitchPrecision; }
      set { tblGPSRawDataField.TiltPitchPrecision = value; }
    }

    public double? TiltRollPrecision
    {
      get { return tblGPSRawDataField.TiltRollPrecision; }
      set { tblGPSRawDataField.TiltRollPrecision = value; }
    }

    public double? TiltYawPrecision
    {
      get { return tblGPSRawDataField.TiltYawPrecision; }
      set { tblGPSRawDataField.TiltYawPrecision = value; }
    }

    /// <summary>
    /// This second position sits beside Latitude, Longitude and WgsHgt; this class stores both sets
    /// as given and derives neither from the other.
    /// </summary>
    public Angle GroundLatitude
    {
      get { return tblGPSRawDataField.GroundLatitude; }
      set { tblGPSRawDataField.GroundLatitude = value; }
    }

    public Angle GroundLongitude
    {
      get { return tblGPSRawDataField.GroundLongitude; }
      set { tblGPSRawDataField.GroundLongitude = value; }
    }

    public Distance GroundWgsHgt
    {
      get { return tblGPSRawDataField.GroundWgsHgt; }
      set { tblGPSRawDataField.GroundWgsHgt = value; }
    }

    /// <summary>
    /// StationID is nullable here, but IDbRawBaseProp sees it as a plain int through the explicit
    /// implementation below.
    /// </summary>
    public int? StationID
    {
      get { return tblGPSRawDataField.StationID; }
      set { tblGPSRawDataField.StationID = value; }
    }

    /// <summary>StationID as IDbRawBaseProp has it (an int like the other raw rows): 0 stands for null.</summary>
    int IDbRawBaseProp.StationID
    {
      // A stored StationID of 5 reads as 5, and a null StationID reads as 0.
      get { return StationID ?? 0; }
      // Writing 0 through the interface stores null, and any other value such as 7 is stored as
      // given, so a null survives a read-then-write round trip.
      set { StationID = (value == 0) ? (int?)null : value; }
    }

    #region staticメソッド
    /// <summary>
    /// Reads by primary key and returns null when the table read returns null; otherwise it returns
    /// a wrapper over the row that was read.
    /// </summary>
    public static DbGPSRawData SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblGPSRawData tbl = Tables.TblGPSRawData.ReadFromDB(dbConnection, id);
      return (tbl != null) ? new DbGPSRawData(tbl) : null;
    }

    /// <summary>座標の元になったGNSS観測を登録順に取得する（該当なし、またはcoordIDがnullの場合はnull）</summary>
    public static List<DbGPSRawData> SearchDbByCoordID(DBConnection dbConnection, int? coordID)
    {
      List<DbGPSRawData> retValue = null;
      List<Tables.TblGPSRawData> list = null;
      // Without a coordID the search is skipped, so the list stays null and the method returns
      // null.
      if (coordID.HasValue)
      {
        // Filters on CoordID and sorts by ascending GPSRawID.
        list = Tables.TblGPSRawData.SearchDB(dbConnection, SqlHelper.MakeID("CoordID", coordID.Value), "GPSRawID ASC");
      }
      // A null search result is also returned as null rather than as an empty list, so callers
      // must test for null.
      if (list != null)
      {
        retValue = new List<DbGPSRawData>(list.Count);
        foreach (Tables.TblGPSRawData tbl in list)
        {
          retValue.Add(new DbGPSRawData(tbl));
        }
      }
      return retValue;
    }
    #endregion staticメソッド

    #region メソッド
    /// <summary>
    /// Inserts the held row with the values the setters have left in it.
    /// </summary>
    public void AddToDB(DBConnection dbConnection)
    {
      tblGPSRawDataField.AddToDB(dbConnection);
    }

    /// <summary>
    /// Writes the held row's current values back to its existing record.
    /// </summary>
    public void UpdateToDB(DBConnection dbConnection)
    {
      tblGPSRawDataField.UpdateToDB(dbConnection);
    }

    /// <summary>GNSS観測を削除し、他から参照されなくなった点名も削除する</summary>
    public void DeleteFromDB(DBConnection dbConnection)
    {
      // The point-name cleanup runs only when the row delete returns true, so a failed delete
      // leaves the point name alone.
      if (tblGPSRawDataField.DeleteFromDB(dbConnection))
      {
        // PointID comes from the held row, which still carries the value after the database row is
        // deleted.
        DbPointNameControl.DeleteFromDbIfNoRef(dbConnection, tblGPSRawDataField.PointID);
      }
    }
    #endregion メソッド
  }
}
