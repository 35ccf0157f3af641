/*
 * Turns a two-axis tilt reading into whole arc seconds, on-screen positions for a main bubble and
 * two single-axis sub bubbles, and display strings. SetupBubbleTools sets the offset and scale for
 * each bubble, and CalcOffset fits the bubble area into its parent. Each assignment to TiltData
 * raises TiltChanged. CalcSubBubblePoints then combines GetMain and GetSub with the layout offsets
 * into BubbleXY, BubbleX and BubbleY. The tilt strings use the same arc-second conversion, and
 * IsOK checks a reading against a limit without needing an instance.
 */
using System.Windows;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    public class BubbleTools
    {
        /// <summary>
        /// Both limits are in whole arc seconds, the unit AngleToSec produces. A larger tilt is
        /// clamped, so the bubble stops at its edge.
        /// </summary>
        private int MaxTiltMain { get; set; } = 1140; // main bubble max tilt = 0.316666689615061[degree]
        private int MaxTiltSub { get; set; } = 160;   // sub bubble max tilt = soft limit

        /// <summary>
        /// Public delegate field raised by the TiltData setter. The new tilt data is passed as
        /// sender and EventArgs.Empty as the arguments, so handlers read the reading from sender.
        /// </summary>
        public System.EventHandler TiltChanged;

        public BubbleTools() { }

        /// <summary>
        /// Call this before GetMain or GetSub. Until then every Offset and Rate is 0, so both
        /// methods return (0,0).
        /// </summary>
        public void SetupBubbleTools(
            int maxTiltMain,
            int widthMain,
            int radiusMain,
            int maxTiltSub,
            int widthSub,
            int radiusSub,
            int maxTilt)
        {
            MaxTiltMain = maxTiltMain;
            // radiusMain / 2 is integer division: width 200 and radius 41 give offset 180, and
            // with maxTiltMain 1140 the rate is 180 / 1140 ≈ 0.158 units per arc second.
            OffsetMain = widthMain - (radiusMain / 2);
            // The rate makes a fully clamped tilt move the bubble by exactly Offset from its
            // centre.
            RateMain = (OffsetMain / MaxTiltMain);

            MaxTiltSub = maxTiltSub;
            OffsetSub = widthSub - (radiusSub / 2);
            RateSub = (OffsetSub / MaxTiltSub);

            MaxTilt = maxTilt;
            // 3600 arc seconds is one degree. From that limit up, strings use angle units; below
            // it they use the whole-second form.
            AngleMode = maxTilt >= 3600;
        }

        TSControl.TMeasureTiltData _TiltData;
        public TSControl.TMeasureTiltData TiltData
        {
            get => _TiltData;
            set
            {
                // The value is stored before TiltChanged fires, so a handler that calls GetMain or
                // TiltStringX already sees the new reading.
                _TiltData = value;
                TiltChanged?.Invoke(value, System.EventArgs.Empty);
            }
        }

        private double OffsetMain { get; set; }
        private double RateMain { get; set; }

        private double OffsetSub { get; set; }
        private double RateSub { get; set; }

        public int MaxTilt { get; private set; }
        private bool AngleMode { get; set; }

        /// <summary>
        /// Default for the parameterless TiltStringX and TiltStringY. When it is false, those
        /// strings get the OFF marker appended.
        /// </summary>
        public bool IsCorrection { get; set; }

        /// <summary>
        /// Both axes must be within tiltMax arc seconds, inclusive; the default of 360 is 0.1
        /// degree. A missing axis counts as -1000, so it fails with that default.
        /// </summary>
        public static bool IsOK(TSControl.TMeasureTiltData tiltData, int tiltMax = 360)
        {
            if (System.Math.Abs(AngleToSec(tiltData.X)) <= tiltMax &&
                System.Math.Abs(AngleToSec(tiltData.Y)) <= tiltMax)
            {
                return true;
            }
            return false;
        }

        public string TiltStringX() => TiltStringX(IsCorrection);

        public string TiltStringX(bool tiltCollection) => TiltStringMain(TiltData, true, tiltCollection, MaxTilt, AngleMode);

        private static string TiltStringMain(TSControl.TMeasureTiltData tiltData, bool mode, bool tiltCollection, int maxTilt, bool angleMode)
        {
            var tiltStr = TiltString(tiltData, mode, maxTilt, angleMode);
            return tiltCollection ? tiltStr : $"{tiltStr}({Resources.CommonDetail_OFF})";
        }

        /// <summary>
        /// mode true selects the X axis and false the Y axis.
        /// </summary>
        private static string TiltString(TSControl.TMeasureTiltData tiltData, bool mode, int maxTilt, bool angleMode)
        {
            var angle = mode != true ? tiltData.Y : tiltData.X;
            int angleSec = AngleToSec(angle);
            // At or beyond maxTilt the number is replaced by the over message. A missing angle
            // (-1000) therefore shows as over whenever maxTilt is at most 1000.
            if (System.Math.Abs(angleSec) >= maxTilt)
            {
                return Resources.CommonMessage_Over;
            }

            // Angle mode formats the angle itself. Otherwise the rounded arc-second count is
            // passed to RoundEx.ToStringMSView.
            return angleMode
                ? RoundEx.ToString(angle, ConstantData.AngleUnit, ConstantData.AngleRound, true)
                : RoundEx.ToStringMSView(angleSec);
        }

        public string TiltStringY() => TiltStringY(IsCorrection);

        public string TiltStringY(bool tiltCollection) => TiltStringMain(TiltData, false, tiltCollection, MaxTilt, AngleMode);

        public Point GetSub()
        {
            // Each axis is clamped to ±MaxTiltSub, sign-flipped, then scaled. With RateSub =
            // OffsetSub / MaxTiltSub, a tilt of +MaxTiltSub or more lands at 0, zero tilt lands at
            // OffsetSub, and -MaxTiltSub lands at twice OffsetSub.
            int retX = Normalize(AngleToSec(TiltData.X), MaxTiltSub);
            int retY = Normalize(AngleToSec(TiltData.Y), MaxTiltSub);

            double x = retX * RateSub + OffsetSub;
            double y = retY * RateSub + OffsetSub;
            return new Point((int)(1.0 * x), (int)(1.0 * y));
        }

        public Point GetMain()
        {
            // Same mapping as GetSub but over the main range, so the main bubble reaches its edge
            // only at MaxTiltMain.
            int retX = Normalize(AngleToSec(TiltData.X), MaxTiltMain);
            int retY = Normalize(AngleToSec(TiltData.Y), MaxTiltMain);

            double x = retX * RateMain + OffsetMain;
            double y = retY * RateMain + OffsetMain;
            return new Point((int)(1.0 * x), (int)(1.0 * y));
        }

        /// <summary>
        /// Clamps to [-max, max] and then negates: tilt 200 with max 160 returns -160, and tilt -50
        /// returns 50.
        /// </summary>
        private static int Normalize(int tilt, int max)
        {
            if (tilt > max)
            {
                tilt = max;
            }
            if (tilt < -1 * max)
            {
                tilt = -1 * max;
            }

            return tilt * -1;
        }

        /// <summary>
        /// Returned by AngleToSec for a missing angle. Callers treat it as an ordinary reading of
        /// -1000 arc seconds.
        /// </summary>
        private static int dfNoneData = -1000; // for unknown

        private static int AngleToSec(Angle input)
        {
            if (!input.HasValue)
            {
                return dfNoneData; // temp -> for unknown
            }
            // Degrees become arc seconds, rounded half away from zero: 0.001° is 3.6″, becomes 4.1
            // and truncates to 4; -0.001° gives -4.
            double ret = input.ToDegree();
            ret *= 60 * 60;
            if (ret >= 0)
            {
                ret += 0.5;
            }
            else
            {
                ret -= 0.5;
            }
            return (int)ret;
        }

        /// <summary>
        /// Shift that centres the square bubble area inside a non-square parent; set by CalcOffset.
        /// </summary>
        private Point BubbleOfffset { get; set; }
        /// <summary>
        /// Inset of the sub bubbles. It keeps its previous value when CalcOffset finds the sub size
        /// not smaller than xHeight.
        /// </summary>
        private int BubbleOffsetSub { get; set; }

        /// <summary>
        /// 気泡管のオフセットを計算する（動的に値を変える必要がある場合はメインの閾値以外は書き換えること）
        /// </summary>
        /// <param name="width">親の幅</param>
        /// <param name="height">親の高さ</param>
        /// <param name="realSize">メインバブルのサイズ</param>
        public void CalcOffset(double width, double height, double xHeight, ref int realSize)
        {
            double min = width > height ? height : width;
            // Example with width 512 and height 400: min is 400, 400 × 66 / 512 = 51.5625, so
            // realSize is 348.
            realSize = (int)(min - ((min * 66.0 / 512.0)));

            //- 親のサイズにより, オフセットを追加 -//
            if (width > height)
            {
                // In the same example the extra 112 of width is split evenly, giving an X offset
                // of 56.
                BubbleOfffset = new Point((int)(System.Math.Abs(width - height) / 2.0), 0);
            }
            else
            {
                BubbleOfffset = new Point(0, (int)(System.Math.Abs(height - width) / 2.0));
            }

            //- サブバブルのオフセット修正 -//
            double sizeSub = (min * 59.0 / 512.0);
            // The sub size here is 400 × 59 / 512 ≈ 46.1. With xHeight 60 the inset is (60 − 46.1)
            // / 2, truncated to 6.
            if (sizeSub < xHeight)
            {
                BubbleOffsetSub = (int)((xHeight - sizeSub) / 2.0);
            }
        }

        /// <summary>
        /// Needs CalcOffset first, for the offsets and realSize. It reads TiltData through GetMain
        /// and GetSub, so call it again after each tilt change to refresh the three points.
        /// </summary>
        public void CalcSubBubblePoints(int realSize)
        {
            var main = GetMain();
            var sub = GetSub();

            int offX = (int)BubbleOfffset.X;
            int offY = (int)BubbleOfffset.Y;
            int offSub = BubbleOffsetSub;

            BubbleXY = new Point(main.X + offX, main.Y + offY);
            // BubbleX follows only the X tilt along a fixed row at realSize, pulled in by the
            // inset; BubbleY does the same on a fixed column for the Y tilt.
            BubbleX = new Point(sub.X + offX, realSize + offY - offSub);
            BubbleY = new Point(realSize + offX - offSub, sub.Y + offY);
        }

        public Point BubbleXY { get; private set; }
        public Point BubbleX { get; private set; }
        public Point BubbleY { get; private set; }

    }
}
