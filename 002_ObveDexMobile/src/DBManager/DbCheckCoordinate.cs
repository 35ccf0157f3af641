namespace ObveDex.Mobile.DBManager
{
  /// <summary>チェック付き座標クラス</summary>
  /// <remarks>
  /// A coordinate with a tick, for lists where coordinates are picked (delete, stake-out).
  /// It shares the rows of the coordinate it is made from.
  /// </remarks>
  public class DbCheckCoordinate : DbCoordinate
  {
    public DbCheckCoordinate(DbCoordinate coord)
      : base(coord.dbPointCtrlField, coord.tblCoordinateField)
    {
    }

    /// <summary>チェック状態 (false when made)</summary>
    public bool IsChecked { get; set; }
  }
}
