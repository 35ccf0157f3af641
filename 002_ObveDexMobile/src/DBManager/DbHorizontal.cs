using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
  /// <summary>平面線形</summary>
  /// <remarks>
  /// Horizontal alignment of a road. HorizontalID is the AlignmentID of its alignment; its
  /// brakes, geometry elements, element points, IPs and intermediate points refer to it by
  /// HorizontalID.
  /// </remarks>
  public class DbHorizontal
  {
    private Tables.TblHorizontal tblHorizontalField;

    public DbHorizontal()
    {
      tblHorizontalField = new Tables.TblHorizontal();
    }

    internal DbHorizontal(Tables.TblHorizontal tblHorizontal)
    {
      tblHorizontalField = tblHorizontal;
    }

    /// <summary>固有ID (= AlignmentID)</summary>
    public int HorizontalID
    {
      get { return tblHorizontalField.HorizontalID; }
      set { tblHorizontalField.HorizontalID = value; }
    }

    public string Name
    {
      get { return tblHorizontalField.Name; }
      set { tblHorizontalField.Name = value; }
    }

    /// <summary>開始測点番号</summary>
    public int StartStationNO
    {
      get { return tblHorizontalField.StartStationNO; }
      set { tblHorizontalField.StartStationNO = value; }
    }

    /// <summary>開始追加距離</summary>
    public Distance StartAddDist
    {
      get { return tblHorizontalField.StartAddDist; }
      set { tblHorizontalField.StartAddDist = value; }
    }

    /// <summary>開始累加距離</summary>
    public Distance CumulativeDist
    {
      get { return tblHorizontalField.CumulativeDist; }
      set { tblHorizontalField.CumulativeDist = value; }
    }

    public int EndStationNO
    {
      get { return tblHorizontalField.EndStationNO; }
      set { tblHorizontalField.EndStationNO = value; }
    }

    public Distance EndAddDist
    {
      get { return tblHorizontalField.EndAddDist; }
      set { tblHorizontalField.EndAddDist = value; }
    }

    /// <summary>延長</summary>
    public Distance Length
    {
      get { return tblHorizontalField.Length; }
      set { tblHorizontalField.Length = value; }
    }

    /// <summary>入力方法</summary>
    public HorizontalMethod Method
    {
      get { return tblHorizontalField.Method; }
      set { tblHorizontalField.Method = value; }
    }

    /// <summary>入力状態</summary>
    public InputStat InputStat
    {
      get { return tblHorizontalField.InputStat; }
      set { tblHorizontalField.InputStat = value; }
    }

    /// <summary>主測点間隔</summary>
    public Distance IntervalMain
    {
      get { return tblHorizontalField.IntervalMain; }
      set { tblHorizontalField.IntervalMain = value; }
    }

    /// <summary>副測点間隔</summary>
    public Distance IntervalSub
    {
      get { return tblHorizontalField.IntervalSub; }
      set { tblHorizontalField.IntervalSub = value; }
    }

    /// <summary>始点の接線方向角</summary>
    public Angle TangentAngle
    {
      get { return tblHorizontalField.TangentAngle; }
      set { tblHorizontalField.TangentAngle = value; }
    }

    /// <summary>始点からIPまでの距離</summary>
    public Distance LengthToIP
    {
      get { return tblHorizontalField.LengthToIP; }
      set { tblHorizontalField.LengthToIP = value; }
    }

    public string Note
    {
      get { return tblHorizontalField.Note; }
      set { tblHorizontalField.Note = value; }
    }

    #region staticメソッド
    public static DbHorizontal SearchDB(DBConnection dbConnection, int id)
    {
      Tables.TblHorizontal tbl = Tables.TblHorizontal.ReadFromDB(dbConnection, id);
      return tbl != null ? new DbHorizontal(tbl) : null;
    }

    /// <summary>
    /// Deletes the horizontal alignment with its brakes, geometry elements, element points, IPs
    /// and intermediate points (their coordinates too when autoCoordDelete, else the coordinates
    /// stay without the usage bit). Runs in the caller's transaction.
    /// </summary>
    internal static void DeleteRelatedDataFromDB(DBConnection dbConnection, int horizontalID, bool autoCoordDelete)
    {
      string searchCondition = SqlHelper.MakeID("HorizontalID", horizontalID);
      // Geometry elements refer to the element points and IPs, so they go first.
      Tables.TblGmElement.DeleteFromDB(dbConnection, searchCondition);
      Tables.TblBrake.DeleteFromDB(dbConnection, searchCondition);
      DbElementPnt.DeleteFromDB(dbConnection, searchCondition, autoCoordDelete);
      DbPI.DeleteFromDB(dbConnection, searchCondition, autoCoordDelete);
      DbIntermediatePnt.DeleteFromDB(dbConnection, searchCondition, autoCoordDelete);
      Tables.TblHorizontal.DeleteFromDB(dbConnection, horizontalID);
    }
    #endregion staticメソッド

    #region メソッド
    public void AddToDB(DBConnection dbConnection)
    {
      tblHorizontalField.AddToDB(dbConnection);
    }

    public void UpdateToDB(DBConnection dbConnection)
    {
      tblHorizontalField.UpdateToDB(dbConnection);
    }
    #endregion メソッド
  }
}
