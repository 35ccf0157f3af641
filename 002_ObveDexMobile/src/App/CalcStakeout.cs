/*
 * Computes stakeout guidance against the current station held by DataCenter. For total-station
 * readings, CalcDiffTS converts the raw data to a coordinate and passes it to a CalcStakeDiffTS
 * instance, whose Width and Length this class exposes, and stores the height difference.
 * CalcDiffHA gives the signed horizontal angle between the reading and the direction to the stake.
 * For GNSS readings, CalcDiffCoord stores the measured coordinate and its difference from the
 * stake. Results stay in the properties until the next call overwrites them.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.Communications;
using static ObveDex.Mobile.Communications.GNSSControl;

namespace ObveDex.Mobile.App
{
  public class CalcStakeout
  {
    private CalcStakeDiffTS StakeDiffCalc { get; set; }
    private DataCenter DataCenter { get; set; }

    public CalcStakeout(DataCenter dataCenter)
    {
      this.DataCenter = dataCenter;

      this.StakeDiffCalc = new CalcStakeDiffTS();
      this.HorizontalAngle = 0;
    }

    /// <summary>
    /// 横偏距を取得または設定します。
    /// </summary>
    public Distance Width
    {
      get
      {
        return this.StakeDiffCalc.Width;
      }
      set
      {
        this.StakeDiffCalc.Width = value;
      }
    }

    /// <summary>
    /// 縦偏距を取得または設定します。
    /// </summary>
    public Distance Length
    {
      get
      {
        return this.StakeDiffCalc.Length;
      }
      set
      {
        this.StakeDiffCalc.Length = value;
      }
    }

    /// <summary>
    /// 比高差を取得します
    /// </summary>
    public Distance DiffUpDown { get; private set; }

    /// <summary>
    /// 水平角を取得します
    /// </summary>
    public Angle HorizontalAngle { get; private set; }

    /// <summary>
    /// 設計座標と測定座標の差
    /// </summary>
    public Coordinate CoordDiff { get; private set; }

    /// <summary>
    /// 測定座標
    /// </summary>
    public Coordinate CoordMsr { get; private set; }

    /// <summary>
    /// 水平距離を取得します。        
    /// </summary>
    ///  <param name="coordStakeout">杭の座標</param>
    public Distance GetHolizontalDistance(Coordinate coordStakeout)
    {
      // Returns empty when there is no current station or its instrument coordinate lacks N or E.
      if (this.DataCenter != null && this.DataCenter.CurrentStation != null)
      {
        Station station = this.DataCenter.CurrentStation;

        if (station.InstrumentCoordinate.N != Distance.DataEmpty)
        {
          if (station.InstrumentCoordinate.E != Distance.DataEmpty)
          {
            return station.InstrumentCoordinate.CalcHorizontalDistance(coordStakeout);
          }
        }
      }

      return Distance.DataEmpty;
    }

    /// <summary>
    /// 杭への水平角差を算出します。
    /// </summary>
    /// <param name="coordStakeout">杭の座標</param>
    /// <param name="tsRawData">TSの計測データ</param>
    /// <returns></returns>
    public Angle CalcDiffHA(Coordinate coordStakeout, TSRawData tsRawData)
    {
      // Requires a non-null DataCenter; a missing station or a missing stake N or E makes the
      // offset empty.
      Angle offset = CalcOffset(DataCenter.CurrentStation, coordStakeout);
      return CalcDiffHA(BasicCalc2D.TurnHAngle(tsRawData.HorizontalAngle), tsRawData.VerticalAngle, offset);
    }

    /// <summary>
    /// 器械点から杭への水平角を算出します。
    /// </summary>
    /// <param name="station"></param>
    /// <param name="coordStakeout"></param>
    /// <returns></returns>
    private static Angle CalcOffset(Station station, Coordinate coordStakeout)
    {
      if (station != null)
      {
        if (coordStakeout.N.HasValue && coordStakeout.E.HasValue)
        {
          AngleDist toStake;
          // Any result other than Success from GetAngleDistFromCoord yields an empty angle.
          var result = BasicCalc2D.GetAngleDistFromCoord(station.InstrumentCoordinate, coordStakeout, out toStake);
          if (result != ErrorValue.Success)
          {
            return Angle.DataEmpty;
          }
          return toStake.HaVal;
        }
      }
      return Angle.DataEmpty;
    }

    /// <summary>
    /// 水平角と杭への水平角の差を±180°の範囲で算出します。
    /// </summary>
    /// <param name="ha">水平角</param>
    /// <param name="Va">鉛直角</param>
    /// <param name="offset">杭への水平角</param>
    /// <returns></returns>
    private static Angle CalcDiffHA(Angle ha, Angle Va, Angle offset)
    {


      // 鉛直角が180°を超える場合は水平角を反転する
      if (Va > System.Math.PI)
      {
        ha = (ha - System.Math.PI).Normalization();
      }

      // The difference is first brought into 0..2π and then mapped to -π..π. For example, ha 350°
      // and offset 10° give 340°, returned as -20°; ha 10° and offset 350° give -340°, which
      // becomes 20°.
      Angle diffAngle = ha - offset;
      if (diffAngle < 0)
      {
        diffAngle += System.Math.PI * 2.0;
      }

      if (0 <= diffAngle && diffAngle <= System.Math.PI)
      {
        // 正回転
      }
      else
      {
        // 負回転
        diffAngle -= System.Math.PI * 2.0;
      }
      return diffAngle;
    }



    /// <summary>
    /// 入力情報から水平角差と水平距離を算出する。
    /// </summary>
    /// <param name="tsRawData"></param>
    /// <returns></returns>
    public void CalcDiffTS(Coordinate coordStakeout, TSRawData tsRawData)
    {
      if (this.DataCenter != null)
      {
        if (tsRawData != null)
        {
          // If DataCenter or the raw data is null, Width, Length and DiffUpDown keep their
          // previous values.
          Coordinate coordCurrentTsMsr = this.DataCenter.GetTargetCoordinate(tsRawData, false);
          this.StakeDiffCalc.Calc(coordCurrentTsMsr, this.DataCenter.CurrentStation.InstrumentCoordinate, coordStakeout);
          // Positive when the stake's Z is greater than the measured Z.
          this.DiffUpDown = coordStakeout.Z - coordCurrentTsMsr.Z;
        }
      }
    }

    /// <summary>
    /// 設計座標と測定座標の差を算出
    /// </summary>
    /// <param name="coordStakeout">杭の座標</param>
    /// <param name="gnssRawData">GNSSの計測データ</param>
    public void CalcDiffCoord(Coordinate coordStakeout, GNSSRawData gnssRawData)
    {
      // CoordDiff is reset first, so a missing DataCenter or raw data leaves an empty difference
      // while CoordMsr keeps its previous value.
      this.CoordDiff = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);

      if (this.DataCenter != null)
      {
        if (gnssRawData != null)
        {
          this.CoordMsr = this.DataCenter.GetTargetCoordinate(gnssRawData, false);
          // The difference (stake minus measured) is taken only when IsExist2D holds for the
          // measured point; otherwise CoordDiff stays empty.
          if (this.CoordMsr.IsExist2D())
          {
            this.CoordDiff = coordStakeout - this.CoordMsr;
            return;
          }

          this.CoordDiff = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
        }
      }
    }
  }
}
