/*
 * Splits the offset between a measured point and a stake point into two components relative to the
 * line from the measured point toward the instrument. Calc runs the static Normal computation and
 * stores its two results in Width and Length.
 */
using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
  /// <summary>
  /// 斜線距離から偏距計算を行うクラス
  /// </summary>
  class CalcStakeDiffTS
  {
    public CalcStakeDiffTS() { }

    /// <summary>
    /// 横偏距を取得または設定します。
    /// </summary>
    public Distance Width { get; set; }

    /// <summary>
    /// 縦偏距を取得または設定します。
    /// </summary>
    public Distance Length { get; set; }

    /// <summary>
    /// 設計値データと計測値の横方向、縦方向の偏差を計算
    /// </summary>
    /// <param name="coordMeasure"></param>
    /// <param name="coordInst"></param>
    /// <param name="coordStakeout"></param>
    public void Calc(Coordinate coordMeasure, Coordinate coordInst, Coordinate coordStakeout)
    {
      Distance width;
      Distance length;

      Normal(coordMeasure, coordInst, coordStakeout, out width, out length);
      this.Width = width;
      this.Length = length;
    }

    /// <summary>
    /// 座標単位で表現された偏距計算
    /// </summary>
    /// <param name="coordMeasure">測定座標</param>
    /// <param name="coordInst">測量機座標</param>
    /// <param name="coordStakeout">杭打ち座標</param>
    private static void Normal(Coordinate coordMeasure, Coordinate coordInst, Coordinate coordStakeout, out Distance width, out Distance length)
    {
      double xinst = coordInst.N;
      double yinst = coordInst.E;
      double xstake = coordStakeout.N;
      double ystake = coordStakeout.E;
      double xmsr = coordMeasure.N;
      double ymsr = coordMeasure.E;

      double dx = xstake - xmsr;
      double dy = ystake - ymsr;

      double dx2 = xinst - xmsr;
      double dy2 = yinst - ymsr;

      // Length is the projection of the measured-to-stake vector onto the measured-to-instrument
      // direction, and Width is the perpendicular part with its sign flipped. Instrument (N 10, E
      // 0), measured (0, 0) and stake (3, 4) give length2 = 10, Width 4 and Length 3.
      double length2 = Math.Sqrt((dx2 * dx2 + dy2 * dy2));

      // 入力された座標の差がないとき
      if (length2 == 0)
      {
        // A measured point lying on the instrument position leaves no direction to project onto,
        // so both results are empty.
        width = Distance.DataEmpty;
        length = Distance.DataEmpty;
        return;
      }

      width = (Distance)(dx * dy2 - dy * dx2);
      width = (-width) / (Distance)length2;


      length = (Distance)(dy * dy2 + dx * dx2);
      length = length / (Distance)length2;
    }
  }
}
