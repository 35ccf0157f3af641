/*
 * Holds the stakeout guidance state shown in the GNSS view: the angle and horizontal distance to
 * the target, the N, E and Z difference titles and texts, the N and E differences, and the
 * scale-bar level. CalcGraphicOffset picks a level from HorizontalDistance, rotates the N/E
 * difference by the compass angle plus any coordinate rotation, and scales the result to a pixel
 * offset. SetScaleLangePlus and SetScaleLangeMinus let the user step the level by one.
 * ScaleLangeCurrent is the level in use and ScaleLangeTemp is the last level computed from the
 * distance, so a manual step lasts until the distance moves into another band. Every level change
 * also rewrites the Scale1 and Scale2 labels.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using static ObveDex.Mobile.App.MeasureDataTool;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Gnss観測Viewのデータ（南北・東西）.
    /// </summary>
    public class BaseStakeoutDataObjectGNSS
    {
        private List<EventHandler> CompassChangedList = new List<EventHandler>();
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public BaseStakeoutDataObjectGNSS()
        {
            StakeoutAngle = Angle.DataEmpty;
            HorizontalDistanceStr = string.Empty;
            HorizontalDistance = Distance.DataEmpty;
            IsNorth = false;
            DiffCoordNTitle = string.Empty;
            DiffCoordETitle = string.Empty;
            DiffCoordZTitle = string.Empty;
            DiffCoordNStr = string.Empty;
            DiffCoordEStr = string.Empty;
            DiffCoordZStr = string.Empty;
            // Both levels start at Over, so Scale1 and Scale2 stay null until a level is set. The
            // plus and minus steps also refuse to move until CalcGraphicOffset has picked a band
            // level.
            ScaleLangeTemp = ScaleLange.Over;    // 倍率横線の間隔 
            ScaleLangeCurrent = ScaleLange.Over; // 倍率横線の間隔 
            GraphicOffset = new Point(0, 0);
        }

        /// <summary>
        /// コンパスの角度変更イベントハンドラ設定.
        /// </summary>
        /// <param name="compassChanged">変更時のイベントハンドラ</param>
        public void SetCompassChanged(EventHandler compassChanged)
        {

        }

        /// <summary>
        /// 値のクリア.
        /// </summary>
        public void Clear()
        {
            
        }

        /// <summary>
        /// COMPASS service.
        /// </summary>
        public object CompassService
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 測定値（目標方向との差）.
        /// </summary>
        public MeasureViewItemsType MeasureViewItem { get; set; }
        /// <summary>
        /// 北上フラグ
        /// </summary>
        public bool IsNorth { get; set; }
        /// <summary>
        /// 目標方向との差
        /// </summary>
        public Angle StakeoutAngle { get; set; }
        /// <summary>
        /// 水平距離文字列
        /// </summary>
        public string HorizontalDistanceStr { get; set; }
        public Distance HorizontalDistance { get; set; }
        public string DiffCoordNTitle { get; set; }       // 座標の差Ｎ
        public string DiffCoordETitle { get; set; }       // 座標の差Ｅ
        public string DiffCoordZTitle { get; set; }       // 座標の差Ｚ
        public string DiffCoordNStr { get; set; }
        public string DiffCoordEStr { get; set; }
        public string DiffCoordZStr { get; set; }
        public Distance DiffCoordN { get; set; }          // 座標の差N
        public Distance DiffCoordE { get; set; }          // 座標の差E

        /// <summary>
        /// 倍率横線の間隔1
        /// </summary>
        public string Scale1 { get; set; }
        /// <summary>
        /// 倍率横線の間隔2
        /// </summary>
        public string Scale2 { get; set; }

        /// <summary>
        /// 倍率横線の間隔を縮小.
        /// </summary>
        public bool SetScaleLangeMinus()
        {
            // Steps down only from Level1 to Level3, so the result stays within Level0 to Level2;
            // at Level0 or Over it returns false and nothing changes. Example: Level2 becomes
            // Level1 with the labels 10cm and 20cm.
            if ((ScaleLange.Level0 < ScaleLangeCurrent) && (ScaleLangeCurrent <= ScaleLange.Level3))
            {
                ScaleLange scaleLange = ScaleLangeCurrent - 1;
                ScaleLangeCurrent = scaleLange;
                SetScaleLange(scaleLange);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 倍率横線の間隔を拡大.
        /// </summary>
        public bool SetScaleLangePlus()
        {
            // Steps up only from Level0 to Level2, so Over is never reached this way; at Level3 or
            // Over it returns false.
            if ((ScaleLange.Level0 <= ScaleLangeCurrent) && (ScaleLangeCurrent < ScaleLange.Level3))
            {
                ScaleLange scaleLange = ScaleLangeCurrent + 1;
                ScaleLangeCurrent = scaleLange;
                SetScaleLange(scaleLange);
                return true;
            }
            return false;
        }

        /// <summary>
        /// オフセット.
        /// </summary>
        public Point GraphicOffset { get; set; }

        /// <summary>
        /// オフセットの取得.
        /// </summary>
        public bool CalcGraphicOffset(double rotateCompass, float centerHeight, ref Point offset)
        {
            // The level is reset only when the distance band differs from the last computed band.
            // Comparing with ScaleLangeTemp rather than ScaleLangeCurrent keeps a manual plus or
            // minus choice while the distance stays in the same band.
            ScaleLange scaleLange = CalcScaleLange(this);
            if (scaleLange != ScaleLangeTemp)
            {
                SetScaleLange(scaleLange);
                ScaleLangeTemp = scaleLange;
            }
            // len is the distance, in the same unit as the differences, that maps to half of
            // centerHeight; Over uses the horizontal distance itself.
            double len = 0;
            switch (ScaleLangeCurrent)
            {
                case ScaleLange.Level0: len = 0.1; break;
                case ScaleLange.Level1: len = 0.2; break;
                case ScaleLange.Level2: len = 1.0; break;
                case ScaleLange.Level3: len = 5.0; break;
                case ScaleLange.Over: len = (double)HorizontalDistance; break;
                default: break;
            }
            // A zero len would divide by zero below, so the method returns false and leaves offset
            // untouched.
            if (len != 0)
            {
                // Converts degrees to radians, so 90 gives π/2. The coordinate-transform rotation,
                // when it is not NaN, is added in radians and the sum is normalized.
                double rad = (rotateCompass / 180) * Math.PI;
                var d = TransCoord.GetInstance();
                if (!double.IsNaN(d.Rotation))
                {
                    rad += d.Rotation;
                    rad = (double)Angle.Normalization((Angle)rad);
                }
                Distance n, e;
                // Rotates the N/E difference by rad so the graphic turns with the compass; at rad
                // 0, n equals DiffCoordN and e equals DiffCoordE.
                n = (DiffCoordN * (Distance)Math.Cos(rad)) + (DiffCoordE * (Distance)Math.Sin(rad));
                e = (DiffCoordE * (Distance)Math.Cos(rad)) - (DiffCoordN * (Distance)Math.Sin(rad));
                // Scaling example: with centerHeight 200, Level2 (len 1.0) and n of 0.5, the
                // offset is 100 × 0.5 / 1.0 = 50 pixels.
                var nn = (Distance)(double)(centerHeight / 2) * n / (Distance)len;
                var ee = (Distance)(double)(centerHeight / 2) * e / (Distance)len;
                // The north component goes into X and the east component into Y; the int cast
                // truncates toward zero, so 50.9 becomes 50.
                offset = new Point((int)(double)nn, (int)(double)ee);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Members are numbered 0 to 4 in order, which the plus/minus arithmetic and the range
        /// checks rely on.
        /// </summary>
        private enum ScaleLange
        {
            Level0 = 0, //10cm スケールが10cmで表示
            Level1 = 1, //20cm スケールが20cmで表示
            Level2 = 2, //1m   スケールが1.0mで表示
            Level3 = 3, //2.5m スケールが5.0mで表示
            Over = 4,   // プラス距離 スケールが設計値で表示
        }
        
        /// <summary>
        /// Bands are half-open, so exactly 0.1 is Level1 and 5 or more is Over. A missing or
        /// negative distance also gives Over, because every band starts at 0 or above.
        /// </summary>
        private static ScaleLange CalcScaleLange(BaseStakeoutDataObjectGNSS data)
        {
            Distance hDist = data.HorizontalDistance;
            if (hDist.HasValue)
            {
                if ((0 <= (double)hDist) && ((double)hDist < 0.1))
                {
                    return ScaleLange.Level0;
                }
                else if ((0.1 <= (double)hDist) && ((double)hDist < 0.2))
                {
                    return ScaleLange.Level1;
                }
                else if ((0.2 <= (double)hDist) && ((double)hDist < 1))
                {
                    return ScaleLange.Level2;
                }
                else if ((1 <= (double)hDist) && ((double)hDist < 5))
                {
                    return ScaleLange.Level3;
                }
                else
                {
                    return ScaleLange.Over;
                }
            }
            else
            {
                return ScaleLange.Over;
            }
        }

        // 倍率横線の表示（縮尺の表示）
        private void SetScaleLange(ScaleLange input)
        {
            // Sets ScaleLangeCurrent itself, so every caller gets the level change and the label
            // update together; an unlisted value changes the level but keeps the old labels.
            ScaleLangeCurrent = input;
            switch (input)
            {
                case ScaleLange.Level0:
                    // 10cmレベル
                    Scale1 = "5cm";
                    Scale2 = "10cm";
                    break;
                case ScaleLange.Level1:  // 20cmレベル
                    Scale1 = "10cm";
                    Scale2 = "20cm";
                    break;
                case ScaleLange.Level2:  // 1mレベル
                    Scale1 = "50cm";
                    Scale2 = "1m";
                    break;
                case ScaleLange.Level3:  // 2.5mレベル
                    Scale1 = "2.5m";
                    Scale2 = "5m";
                    break;
                case ScaleLange.Over:
                    Scale1 = "---";
                    Scale2 = "---";
                    break;
                default:
                    break;
            }
            return;
        }

        private ScaleLange ScaleLangeTemp { get; set; } // 前回算出した倍率横線の間隔
        private ScaleLange ScaleLangeCurrent { get; set; } // 現在の倍率横線の間隔
    }
}
