/*
 * Gives typed access to one imported measurement row. The public constructor starts an empty row,
 * and the internal one adopts a row that the table class has already read. SearchDB is the way
 * shown here to load a stored row by ID. AddToDB is the only write this class offers: it has no
 * update or delete.
 */
using System;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>取込観測データ</summary>
  /// <remarks>
  /// Wraps one row of the ImpRawData table, a measured point read in from a file rather than
  /// observed here; every property reads and writes that row directly.
  /// </remarks>
  public class DbImpRawData : IDbRawBaseProp
  {
    /// <summary>
    /// Holds the row object itself, so every property change goes straight into it and is what
    /// AddToDB stores.
    /// </summary>
    private Tables.TblImpRawData tblImpRawDataField;

    public DbImpRawData()
    {
      tblImpRawDataField = new Tables.TblImpRawData();
    }

    internal DbImpRawData(Tables.TblImpRawData tblImpRawData)
    {
      // Keeps the passed row rather than a copy, so the caller and this wrapper share changes.
      tblImpRawDataField = tblImpRawData;
    }

    public int ImpRawID
    {
      get { return tblImpRawDataField.ImpRawID; }
      // Outside the assembly the ID can only be read.
      internal set { tblImpRawDataField.ImpRawID = value; }
    }

    public int PointID
    {
      get { return tblImpRawDataField.PointID; }
      set { tblImpRawDataField.PointID = value; }
    }

    /// <summary>0 : ステーションなし</summary>
    public int StationID
    {
      get { return tblImpRawDataField.StationID; }
      set { tblImpRawDataField.StationID = value; }
    }

    public DateTime MsrDate
    {
      get { return tblImpRawDataField.MsrDate; }
      set { tblImpRawDataField.MsrDate = value; }
    }

    public int? CoordID
    {
      get { return tblImpRawDataField.CoordID; }
      set { tblImpRawDataField.CoordID = value; }
    }

    public int? TargetType
    {
      get { return tblImpRawDataField.TargetType; }
      set { tblImpRawDataField.TargetType = value; }
    }

    public int? NumSatellite
    {
      get { return tblImpRawDataField.NumSatellite; }
      set { tblImpRawDataField.NumSatellite = value; }
    }

    public double? RMS
    {
      get { return tblImpRawDataField.RMS; }
      set { tblImpRawDataField.RMS = value; }
    }

    public int? EpocNum
    {
      get { return tblImpRawDataField.EpocNum; }
      set { tblImpRawDataField.EpocNum = value; }
    }

    public static DbImpRawData SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblImpRawData tbl = Tables.TblImpRawData.ReadFromDB(dbConnection, id);
      // A missing ID gives null rather than an empty wrapper, so callers must check before use.
      return (tbl != null) ? new DbImpRawData(tbl) : null;
    }

    public void AddToDB(DBConnection dbConnection)
    {
      // Runs without a transaction of its own. A failure is left to the caller's transaction, if
      // there is one.
      tblImpRawDataField.AddToDB(dbConnection);
    }
  }
}
