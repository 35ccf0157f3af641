/*
 * Drives a bubble-level display from tilt-sensor readings. DataSet picks a sensitivity, which sets
 * the shared static scale and the minute and degree limits and empties the averaging buffer.
 * CalcTiltData then smooths incoming samples, and the MoveXY variants turn tilts into screen
 * positions clamped to that scale. TiltStringGNSS formats an angle as degrees, minutes and seconds
 * and sets the static over-limit flag that IsOver reports. All state is static, so every caller
 * shares one sensitivity and one buffer, and IsOver reflects only the most recent TiltStringGNSS
 * call.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.Communications.GNSSControl;
using ObveDex.Mobile.App.Properties;
using System.Drawing;

namespace ObveDex.Mobile.App
{
  /// <summary>
  /// 気泡関連ユーティリティクラス
  /// </summary>
  public class BubbleUtility
  {
    //--------------------------------------------------------------------------------------------------
    // classConst
    //--------------------------------------------------------------------------------------------------
    /// <summary>秒基準値</summary>
    private const int _BaseSecond = 60;
    /// <summary>度基準値</summary>
    private const int _BaseValue = 360;
    /// <summary>データ取得数</summary>
    private const int _AveCount = 3;

    private const int _baseYOffset = 80;
    private const int _baseMeasureYOffset = 190;
    private const int _extensionMeasureYOffset = 160;
    private const int _baseStakeoutYOffset = 170;

    /*--------------------------------------------------------------------------------------------------
      classPrivate 
    --------------------------------------------------------------------------------------------------*/
    /// <summary>単位（秒）の基準値</summary>
    private static int _ScaleMaxXY = 14400;
    /// <summary>単位（分）の基準値</summary>
    private static int _LimitMin = 40;
    /// <summary>単位（度）の基準値</summary>
    private static int _LimitDeg = 0;

    /// <summary>
    /// 水浴の超過判定
    /// </summary>
    private static bool _isOver = false;

    /// <summary>
    /// 傾斜データ家阿刀用リスト
    /// </summary>
    private static List<TiltData> _tiltDataList = new List<TiltData>();

    /*--------------------------------------------------------------------------------------------------
      classPublic 
    --------------------------------------------------------------------------------------------------*/
    /// <summary>
    /// 水浴の超過判定を取得します
    /// </summary>
    /// <returns></returns>
    public static bool IsOver()
    {
      // Set by ConvertRadianToDMS; it is false until the first formatting call and is reset at the
      // start of each one.
      return _isOver;
    }

    /// <summary>
    /// Y軸オフセット取得：定数
    /// </summary>
    /// <returns></returns>
    public static int BaseYOffset()
    {
      return _baseYOffset;
    }

    /// <summary>
    /// Y軸オフセット取得：定数[測定]
    /// </summary>
    /// <returns></returns>
    public static int BaseMeasureYOffset()
    {
      return _baseMeasureYOffset;
    }

    /// <summary>
    /// Y軸オフセット取得：定数[測定、延伸]
    /// </summary>
    /// <returns></returns>
    public static int ExtensionMeasureYOffset()
    {
      return _extensionMeasureYOffset;
    }

    /// <summary>
    /// Y軸オフセット取得：定数[杭打ち]
    /// </summary>
    /// <returns></returns>
    public static int BaseStakeoutYOffset()
    {
      return _baseStakeoutYOffset;
    }
    /// <summary>
    /// 感度設定に対応するpixcel数を設定します。
    /// </summary>
    /// <param name="value">感度設定。</param>
    public static void DataSet(MeasureSettingGNSSPrmIO.Bubble value)
    {
      // Clearing the buffer keeps samples averaged under the previous sensitivity out of the next
      // average.
      if (_tiltDataList != null)
      {
        _tiltDataList.Clear();
      }
      SetValue(value);
    }

    /// <summary>
    /// pixcel数を設定します。
    /// </summary>
    /// <param name="value">感度設定。</param>
    private static void SetValue(MeasureSettingGNSSPrmIO.Bubble value)
    {
      // Each _ScaleMaxXY below equals the setting's minute value times 360, e.g. 40 × 360 = 14400.
      // An unlisted value falls to default and keeps the previous scale and limits.
      switch (value)
      {
        case MeasureSettingGNSSPrmIO.Bubble.Sense8min:
          _ScaleMaxXY = 2880;
          _LimitMin = 8;
          _LimitDeg = 0;
          break;
        case MeasureSettingGNSSPrmIO.Bubble.Sense20min:
          _ScaleMaxXY = 7200;
          _LimitMin = 20;
          _LimitDeg = 0;
          break;
        case MeasureSettingGNSSPrmIO.Bubble.Sense40min:
          _ScaleMaxXY = 14400;
          _LimitMin = 40;
          _LimitDeg = 0;
          break;
        case MeasureSettingGNSSPrmIO.Bubble.Sense60min:
          _ScaleMaxXY = 21600;
          _LimitMin = _BaseSecond;
          _LimitDeg = 0;
          break;
        // The 80-minute setting is expressed as 1 degree plus 20 minutes. ConvertRadianToDMS then
        // allows up to 1°20′00″ and never flags a reading under 1°, because its under-1° branch
        // requires _LimitDeg to be 0.
        case MeasureSettingGNSSPrmIO.Bubble.Sense80min:
          _ScaleMaxXY = 28800;
          _LimitMin = 20;
          _LimitDeg = 1;
          break;
        default:
          break;
      }
    }

    /// <summary>傾斜データ取得</summary>
    /// <param name="val">取得データ</param>
    public static TiltData CalcTiltData(TiltData val)
    {
      // With no buffer, the raw sample is returned unaveraged.
      if (_tiltDataList == null)
      {
        return val;
      }

      // Dropping the oldest sample keeps at most _AveCount (3) samples, giving a moving average
      // over the last three readings.
      if (_tiltDataList.Count >= _AveCount)
      {
        _tiltDataList.RemoveAt(0);
      }

      _tiltDataList.Add(val);

      TiltData temp = new TiltData();
      foreach (TiltData d in _tiltDataList)
      {
        temp.X += d.X;
        temp.Y += d.Y;
      }

      // The result is the mean of the buffered samples. The first call returns the sample itself,
      // and after samples with X = 3, 6 and 9 the X average is 6.
      TiltData tilt = new TiltData();
      tilt.X = temp.X / _tiltDataList.Count;
      tilt.Y = temp.Y / _tiltDataList.Count;

      return tilt;
    }

    /// <summary>
    /// src角度を秒に変換
    /// </summary>
    /// <param name="input">入力情報（Ａｎｇｌｅ）</param>
    /// <returns>度（Integer）</returns>
    public static int AngleToSec(Angle input)
    {
      //入力値チェック
      if (!input.HasValue)
      {
        // -1 signals an angle without a value.
        return -1;
      }

      // The angle is converted to degrees so that multiplying by 3600 (60 × 60) yields seconds.
      double val = input.ToDegree();

      //度に変換し、３６００を掛ける
      val *= (_BaseSecond * _BaseSecond);

      //小数点以下　四捨五入
      if (val >= 0)
      {
        // Adding or subtracting 0.5 before the cast, which truncates toward zero, rounds half away
        // from zero: 12.5 becomes 13 and -12.5 becomes -13.
        val += 0.5;
      }
      else
      {
        val -= 0.5;
      }

      return (int)val;
    }

    /// <summary>
    /// 傾斜センサーの角度　To　表示文字列
    /// </summary>
    /// <param name="tilt">傾斜センサーの角度</param>
    /// <returns>秒以下切捨ての角度(度.分.秒)</returns>
    public static String TiltStringGNSS(Angle tilt)
    {
      // The Angle is passed where a double is expected, so it goes through Angle's conversion to
      // double.
      return ConvertRadianToDMS(tilt);
    }


    private static String ConvertRadianToDMS(double value)
    {
      int sign = 1;       // 正負判定用。特殊処理で使用

      // 回転方向（回転角度正負）判定
      if (value < 0)
      {
        // The digit split below works on the magnitude; the sign is reapplied only to the degree
        // value before formatting.
        value = Math.Abs(value);
        sign = -1;
      }

      // a2 is a tiny bias added before each Math.Truncate, so a value such as 2.9999999999 from
      // floating-point error truncates to 3 rather than 2.
      double a2 = 0.0000000001;
      // Worked example: suppose RadianToDms yields 1234.5678, which is treated as total seconds
      // since it is divided by 3600 below. Then sec = 1234, ms = 0.5678, deg = 0 and min = 20. The
      // remaining 0.5667 minutes give 34 whole seconds, adding ms gives 34.5678, and rounding
      // gives 34.57.
      double secRound = Math.Round(Angle.RadianToDms(value), 4);              // 秒単位に変換(小数点以下4桁)
      double sec = Math.Truncate(secRound + a2);                // 小数点以下切捨て
      double ms = secRound - sec;                               // ミリ秒の値取得用
      double deg = sec = sec / 3600.0;                        // 度の値を取得する
      deg = Math.Truncate(deg + a2);                         // 次の判定に使用する度をtruncatedに保存しておく
      sec -= deg;                                             // 秒数以下を算出する
      double min = sec = sec * 60.0;                          // 秒単位変換し、分の値を取得しておく
      min = Math.Truncate(min + a2);                          // 分の値をtruncatedに保存しておく
      sec -= min;                                             // 秒以下を算出する
      double wsec = sec = sec * 60.0;                         // 秒単位保存し、"(秒)を取得する
      wsec = Math.Round(wsec);                                // 秒未満を丸める
      wsec += ms;                                             // ミリ秒を足す→秒以下数値の計算
      sec -= wsec;                                            // "以下を算出する
      wsec = Math.Round(wsec, 2);
      // Joining the pieces drops the decimal separator, so 34.57 becomes "3457" while 34 stays
      // "34"; a lone "0" is padded to "00".
      String[] strArr = wsec.ToString().Split('.');
      String wsecStr = String.Empty;
      foreach (String tmpStr in strArr)
      {
        wsecStr += tmpStr;
      }
      if (wsecStr.Length == 1)
      {
        //1桁の場合は0を追加する
        wsecStr += "0";
      }

      double degBk = deg;
      deg *=  sign;
      String str = String.Empty;
      // The flag is reset on every call, so IsOver describes only the last formatted angle.
      _isOver = false;
      if (degBk != 0)
      {
        // For tilts of 1° or more, the comparison is against the limit in both degrees and
        // minutes. Exactly at the minute limit is allowed only when seconds are zero.
        if (degBk > _LimitDeg)
        {
          _isOver = true;
          str = Resources.CommonMessage_Over;
        }
        else if (min > _LimitMin)
      {
          _isOver = true;
          str = Resources.CommonMessage_Over;
        }
        else if (min == _LimitMin)
        {
          if (wsec == 0)
          {
            str = deg.ToString( )+ "°" + min.ToString("00") + "′" + wsecStr + "″";
          }
          else
          {
            _isOver = true;
            str = Resources.CommonMessage_Over;
          }
        }
      else
      {
          str = deg.ToString() + "°" + min.ToString("00") + "′" + wsecStr + "″";
        }
      }
      else
      {
        // Below 1°, a reading above the minute limit, or exactly at it with nonzero seconds, is
        // over only when the degree limit is 0. With Sense40min, 40′00″ is shown but 40′01″ gives
        // the over message, and text within the limit shows only minutes and seconds.
        if ((min > _LimitMin || (min == _LimitMin && wsec != 0)) && _LimitDeg == 0)
        {
          _isOver = true;
          str = Resources.CommonMessage_Over;
        }
        else
        {
          str = min.ToString("00") + "′" + wsecStr + "″";
        }
      }
      return str;
    }

    /// <summary>
    /// ドラッグした時の移動座標値を取得する
    /// </summary>
    /// <param name="tiltX"></param>
    /// <param name="tiltY"></param>
    /// <param name="radius">半径</param>
    /// <param name="maxTiltX"></param>
    /// <param name="minTiltX"></param>
    /// <param name="maxTiltY"></param>
    /// <param name="minTiltY"></param>
    /// <param name="yOffset"></param>
    /// <param name="pointXY"></param>
    /// <returns></returns>
    public static Point MoveXY(int tiltX, int tiltY,int radius, int maxTiltX, int minTiltX, int maxTiltY, int minTiltY, int yOffset,Rectangle pointXY)
    {
      // A tilt equal to _ScaleMaxXY maps to radius pixels. With radius 100 and scale 14400, tiltX
      // 7200 maps to -50 (X is negated) before Left is added. tiltY 20000 is first clamped to
      // 14400 and maps to 100 before Top is added and yOffset subtracted.
      double ratio = (double)radius / (double)_ScaleMaxXY;

      int targetX = Max(tiltX, _ScaleMaxXY);
      int targetY = Max(tiltY, _ScaleMaxXY);

      targetX = (int)(ratio * targetX * -1) + pointXY.Left;
      targetY = (int)(ratio * targetY) + pointXY.Top - yOffset;
      return new Point(targetX, targetY);
    }

    /// <summary>
    /// ドラッグした時の移動座標値を取得する (タブレット専用)
    /// </summary>
    /// <param name="tiltX"></param>
    /// <param name="tiltY"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static Point MoveXY_Tab(int tiltX, int tiltY, int max)
    {
      // The scale is fixed at 200 pixels, ratio 200 / max, and both axes are negated. With max
      // 14400, tiltX 7200 gives -100 and tiltY -7200 gives 100.
      const int PIXEL = 200;

      double ratio = (double)PIXEL / max;//200pixel

      int targetX = Max(tiltX, max);
      int targetY = Max(tiltY, max);

      bool isXPlus = false;
      bool isYPlus = false;

      targetX = (int)(ratio * targetX * -1);
      targetY = (int)(ratio * targetY)* -1;

      // Both flags stay false here, so the ±200 clamp always applies to both axes.
      if (!isXPlus)
      {
        if (targetX > PIXEL)
        {
          targetX = PIXEL;
        }

        if (targetX < -PIXEL)
        {
          targetX = -PIXEL;
        }
      }

      if (!isYPlus)
      {
        if (targetY > PIXEL)
        {
          targetY = PIXEL;
        }
        if (targetY < -PIXEL)
        {
          targetY = -PIXEL;
        }
      }

      return new Point(targetX, targetY);
    }


    /// <summary>
    /// 移動する座標を取得する
    /// </summary>
    /// <param name="point"></param>
    /// <param name="pointXY"></param>
    /// <param name="yOffset"></param>
    /// <param name="limit"></param>
    /// <returns></returns>
    public static bool CheckMovePostion(Point point, Rectangle pointXY, int yOffset, int limit)
    {
      // Returns true when a bubble centred at point, with radius half the rectangle width (integer
      // division, so width 21 gives 10), stays within limit of the origin (Left, Top - yOffset).
      // For example, a point 30 and 40 pixels away is 50 from the origin; adding radius 10 for
      // width 20 gives 60, which passes for limit 60.
      Point firstPoint = new Point();
      firstPoint.X = pointXY.Left;
      firstPoint.Y = pointXY.Top - yOffset;

      double accessLimit = Math.Sqrt(Math.Pow((point.X - firstPoint.X), 2) + Math.Pow((point.Y - firstPoint.Y), 2));
      double radius = (pointXY.Right - pointXY.Left) / 2;
      return (accessLimit + radius) <= limit ? true : false;
    }

    /// <summary>
    /// 感度設定値以上の傾斜を除く
    /// </summary>
    /// <param name="tilt">傾斜センサーの角度</param>
    /// <param name="max">感度設定値</param>
    /// <returns></returns>
    public static int Max(int tilt, int max)
    {
      // Clamps the magnitude to max while keeping the sign: Max(-20000, 14400) is -14400 and
      // Max(500, 14400) is 500. For tilt 0 the sign is -1, but 0 never exceeds a non-negative max,
      // so 0 is returned.
      int si = tilt > 0 ? 1 : -1;

      if (Math.Abs(tilt) > max)
      {
        return si * max;
      }

      return tilt;
    }

    public static string GetStrGNSSCailbState(BubbleState state)
    {
      // Returns fixed Japanese messages for the expired and needs-calibration states and an empty
      // string for every other state.
      switch (state)
      {
        case BubbleState.CalibrationExpired:
          return "有効期限が切れました";

        case BubbleState.NeedsCalibration:
          return "気泡管調整が必要です";
        default:
          return string.Empty;
      }
    }

    public static Distance CalcBubbleSlope(Angle x, Angle y, Distance height)
    {
      // Any missing input yields an empty distance instead of a computed one.
      if (x == Angle.DataEmpty || y == Angle.DataEmpty || height == Distance.DataEmpty)
      {
        return Distance.DataEmpty;
      }
      // The two tilt components are combined as sqrt(x² + y²), and the result is height times the
      // sine of that value. For example, x = 0.003 and y = 0.004 give 0.005, and a height of 2
      // gives about 0.01.
      return (Distance)System.Math.Sin(System.Math.Sqrt((double)(x * x + y * y))) * height;
    }

    public static Point MoveXY(int tiltX, int tiltY,  BubbleUtilityData bubbleUtilityData)
    {

      // These offsets place the bubble image's top-left corner so that, at zero tilt, its centre
      // sits on the centre of the background circle.
      int xOffset = bubbleUtilityData.BackImageStartX + bubbleUtilityData.BackImageRadius - bubbleUtilityData.ImageRadius;
      int yOffset = bubbleUtilityData.BackImageStartY + bubbleUtilityData.BackImageRadius - bubbleUtilityData.ImageRadius;
      var point = ConvertTiltToPoint(tiltX, tiltY, bubbleUtilityData.BackImageRadius);

      // LimitPoint keeps the bubble image inside the background circle before the offsets are
      // added.
      Point limitedPoint = LimitPoint(point, bubbleUtilityData.BackImageRadius, bubbleUtilityData.ImageRadius);
      return new Point(xOffset + limitedPoint.X, yOffset + limitedPoint.Y);
    }

    private static Point ConvertTiltToPoint(int tiltX, int tiltY, int radius)
    {

      int targetX = Max(tiltX, _ScaleMaxXY);
      int targetY = Max(tiltY, _ScaleMaxXY);

      double ratio = (double)radius / (double)_ScaleMaxXY;

      // X is negated and Y is not, as in the first MoveXY overload, so both overloads move the
      // bubble the same way for a given tilt.
      int x = (int)(ratio * targetX * -1);

      int y = (int)(ratio * targetY);
      return new Point(x, y);
    }


    private static Point LimitPoint(Point point, int radius, int bubbleImageOffset)
    {
      // A point at or beyond radius - bubbleImageOffset from the centre is pulled back along the
      // same direction onto that circle. With radius 100, offset 10 and point (90, 120), the
      // length is 150, the ratio is 90 / 150 = 0.6, and the result is (54, 72).
      double len = Math.Sqrt((double)((point.X * point.X) + (point.Y * point.Y)));

      if (radius - bubbleImageOffset > len)
      {
        return point;
      }
      else
      {
        double ratio = (double)(radius - bubbleImageOffset) / len;
        return new Point((int)(ratio * point.X), (int)(ratio * point.Y));
      }
    }
  }

  /// <summary>
  /// Holds the geometry of a circular background image: its radius, the top-left corner of the
  /// largest centred square in the padded area, and the bubble image's radius.
  /// </summary>
  public class BubbleUtilityData
  {
    public BubbleUtilityData(int backImageLeft, int backImageRight, int backImageTop, int backImageBottom)
    {

      // This constructor leaves ImageRadius at 0, so LimitPoint confines the bubble's centre
      // rather than its edge.
      Initialize(backImageLeft, backImageRight, backImageTop, backImageBottom, 0);
    }

    public BubbleUtilityData(int backImageLeft, int backImageRight, int backImageTop, int backImageBottom, int padding, int imageHeight)
    {
      Initialize(backImageLeft, backImageRight, backImageTop, backImageBottom, padding);
      // Half the image height is used as the bubble radius.
      ImageRadius = imageHeight / 2;
    }

    #region public property

    public int BackImageRadius { get; private set; }

    public int BackImageStartX { get; private set; }

    public int BackImageStartY { get; private set; }

    public int ImageRadius { get; private set; }

    #endregion

    public void Initialize(int backImageLeft, int backImageRight, int backImageTop, int backImageBottom, int backImagePadding)
    {
      // A negative padding is treated as 0.
      var padding = backImagePadding > 0 ? backImagePadding : 0;
      var width = (double)backImageRight - (double)backImageLeft - padding * 2;
      var height = (double)backImageBottom - (double)backImageTop - padding * 2; ;

      if (width == height)
      {
        BackImageRadius = (int)(width / 2);

        BackImageStartX = backImageLeft + padding;
        BackImageStartY = backImageTop + padding;
        return;
      }



      // For a non-square area, the circle fits the shorter side and is centred along the longer
      // one. Left 0, right 300, top 0, bottom 200 and padding 10 give width 280 and height 180, so
      // the radius is 90, start X is 50 + 0 + 10 = 60 and start Y is 10.
      if (height < width)
      {
        //Y軸基準
        BackImageRadius = (int)(height / 2);
        var xDiff = (width - height) / 2;
        BackImageStartX = (int)(xDiff + backImageLeft) + padding;
        BackImageStartY = backImageTop + padding;
      }
      else
      {
        //X軸基準
        BackImageRadius = (int)(width / 2);
        var yDiff = (height - width) / 2;
        BackImageStartX = backImageLeft + padding;
        BackImageStartY = (int)(yDiff + backImageTop) + padding;
      }
    }
  }
}
