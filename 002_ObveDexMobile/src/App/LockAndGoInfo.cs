using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
 /// <summary>
 /// ロックアンドGO初期とき向き
 /// </summary>
 public class LockAndGoInfo
 {
  /// <summary>
  /// 向き
  /// </summary>
  public double Orientation { get; set; }

  /// <summary>
  /// 点補正値
  /// </summary>
  public TSControl.TMeasureAngleData OffsetAngle { get; set; }
 }
}
