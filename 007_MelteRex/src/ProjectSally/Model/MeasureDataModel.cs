/*
 * Keeps one shared, lazily created record of the latest total-station reading: raw and corrected
 * horizontal and vertical angles, slope distance, and the values derived from them, including
 * distances, grade and formatted strings for binding. Both Set overloads follow the same order:
 * store raw values, apply the kentei offset based on VisionManager.Container, copy into the
 * corrected fields, run the idle callbacks, then raise change notifications. The angle-only
 * overload respects the hold flag, while the observation overload also updates the distance when a
 * distance observation is present. Four callback lists (record, measure, set-constant, idle) are
 * each filled and fired while that list is locked.
 */
using System;
using System.Collections.Generic;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Logicross.Calc;
using Logicross.TotalStation.Calc;
using ProjectSally.Ssi;

namespace ProjectSally.Model
{
    /// <summary> 計測データモデルクラス </summary>
    public class MeasureDataModel : BaseModel
    {
        /// <summary>
        /// Created on the first Instance() call and reused after that; the constructor is private.
        /// </summary>
        private static MeasureDataModel _instance;

        /// <summary>
        /// When true, Set(HaVaAngles) puts back the previous raw horizontal angle after offsetting;
        /// Set(IObservationContainer) does not check it.
        /// </summary>
        private bool _isHold;
        /// <summary>
        /// NaN means no reading yet; every derived property returns NaN in that state and the
        /// string properties return "" or a bare unit.
        /// </summary>
        private double _rawHa = double.NaN;
        private double _rawVa = double.NaN;
        private double _rawSd = double.NaN;
        private double _ha = double.NaN;
        private double _va = double.NaN;
        private double _sd = double.NaN;
        /// <summary>
        /// Coefficients for the linear kentei offset: the l1 set is used when the image slope
        /// distance is 10 or less, the l2 set above 10. GenerateParam zeroes them, which makes the
        /// offset zero.
        /// </summary>
        private double _l1ha = 0.0;
        private double _l1hb = 0.0;
        private double _l1va = 0.0;
        private double _l1vb = 0.0;
        private double _l2ha = 0.0;
        private double _l2hb = 0.0;
        private double _l2va = 0.0;
        private double _l2vb = 0.0;
        private bool _isKenteiMode;
        List<Action> _notifyRecs = new List<Action>();
        List<Action> _notifyMeasures = new List<Action>();
        List<Action> _notifySetConstant = new List<Action>();
        List<Action> _notifyIdle = new List<Action>();

        private MeasureDataModel()
        {
            GenerateParam();
        }

        public static MeasureDataModel Instance()
        {
            if (_instance == null)
            {
                _instance = new MeasureDataModel();
            }
            return _instance;
        }

        private void GenerateParam()
        {
            _l1ha = _l1hb = _l1va = _l1vb = 0.0;
            _l2ha = _l2hb = _l2va = _l2vb = 0.0;
        }

        /// <summary> 検定モードのオン／オフ </summary>
        public bool IsKenteiMode
        {
            get => _isKenteiMode;
            set
            {
                // Coefficients are reset after the change is raised, so every toggle starts from a
                // zero offset.
                Set(ref _isKenteiMode, value, nameof(IsKenteiMode));
                GenerateParam();
            }
        }

        /// <summary> 測角値（水平角）</summary>
        public double RawHA
        {
            get => _rawHa;
            private set => Set(ref _rawHa, value, nameof(RawHA));
        }

        /// <summary> 測角値（鉛直角）</summary>
        public double RawVA
        {
            get => _rawVa;
            private set => Set(ref _rawVa, value, nameof(RawVA));
        }

        /// <summary> 測距値（斜距離）</summary>
        public double RawSD
        {
            get => _rawSd;
            private set => Set(ref _rawSd, value, nameof(RawSD));
        }

        /// <summary> 水平角 </summary>
        public double HA
        {
            get => _ha;
            private set => Set(ref _ha, value, nameof(HA));
        }

        /// <summary> 鉛直角 </summary>
        public double VA
        {
            get => _va;
            private set => Set(ref _va, value, nameof(VA));
        }

        /// <summary> 斜距離 </summary>
        public double SD
        {
            get => _sd;
            private set => Set(ref _sd, value, nameof(SD));
        }

        /// <summary> 水平角（左回り） </summary>
        public double HL
        {
            // Converts the clockwise raw angle to counter-clockwise: RawHA = π/2 gives 2π − π/2 =
            // 3π/2.
            get => !double.IsNaN(RawHA) ? 2 * Math.PI - RawHA : double.NaN;
        }

        /// <summary> 水平距離 </summary>
        public double HD
        {
            // CalcHD reduces SD with VA, then chains curvature/refraction, projection and scale
            // corrections.
            get => !double.IsNaN(VA) && !double.IsNaN(SD) ? CalcHD() : double.NaN;
        }

        /// <summary> 鉛直距離 </summary>
        public double VD
        {
            get => !double.IsNaN(VA) && !double.IsNaN(SD) ? CalcVD() : double.NaN;
        }

        /// <summary> 鉛直距離（HD経由）</summary>
        public double VDFromHD
        {
            get => !double.IsNaN(VA) && !double.IsNaN(HD) ? CalcVDFromHD() : double.NaN;
        }

        /// <summary> 勾配 </summary>
        public double VP
        {
            // Grade in percent from the tangent of the normalized difference; a difference of π/4
            // gives tan = 1, so 100.
            get => !double.IsNaN(VA) ? Math.Tan(AngUtil.Normalize(AngUtil.VerticalAngleOffset(Math.PI / 2) - VA)) * 100 : double.NaN;
        }

        public string StrHA
        {
            get => !double.IsNaN(HA) ? AngUtil.RadToDmsHyphen(HA) : "";
        }

        public string StrVA
        {
            get => !double.IsNaN(VA) ? AngUtil.RadToDmsHyphen(VA) : "";
        }

        public string StrSD
        {
            // With no distance only "m" is returned, so the unit label stays visible.
            get => !double.IsNaN(SD) ? $"{SD.ToString("F3")}m" : $"m";
        }

        public string StrHL
        {
            get => !double.IsNaN(HL) ? AngUtil.RadToDmsHyphen(HL) : "";
        }

        public string StrHD
        {
            get => !double.IsNaN(HD) ? $"{HD.ToString("F3")}m" : $"m";
        }
        public string StrVD
        {
            get => !double.IsNaN(VD) ? $"{VD.ToString("F3")}m" : $"m";
        }
        public string StrVDFromHD
        {
            get => !double.IsNaN(VDFromHD) ? $"{VDFromHD.ToString("F3")}m" : $"m";
        }
        public string StrVP
        {
            // The grade is rounded to three decimals and shown only if the UpDown rounding is
            // below 10000 and the DownUp rounding is above −10000. A grade of 25000 shows "OVER
            // %", and NaN shows just "%".
            get => !double.IsNaN(VP) ? RndUtil.Numeric(VP, Digit.F000, Rounding.UpDown) < 10000 && RndUtil.Numeric(VP, Digit.F000, Rounding.DownUp) > -10000 ? $"{RndUtil.Numeric(VP, Digit.F000, Rounding.DownUp).ToString("F3")} %" : "OVER %" : "%";
        }
        /// <summary>
        /// Plain auto-property: setting it raises nothing, so SdStdCheck raises the change itself.
        /// </summary>
        public string StrDV
        {
            get;
            set;
        }

        /// <summary> 測角値の更新を一時停止する </summary>
        public void HoldStart()
        {
            _isHold = true;
        }

        /// <summary> 測角値の更新を再開する </summary>
        public void HoldEnd()
        {
            _isHold = false;
        }

        public void Set(HaVaAngles angles)
        {
            // The raw horizontal angle is saved before it is overwritten, so a hold can restore
            // the value without the new offset.
            var heldHa = _rawHa;
            _rawHa = angles.HorizontalAngle;
            _rawVa = angles.VerticalAngle;

            // Must run before the copy into _ha/_va, because the corrected fields are taken from
            // the already-offset raw values.
            KenteiOffset();

            if (_isHold)
            {
                _rawHa = heldHa;
            }
            _ha = _rawHa;
            // VA always tracks the new reading, even while the horizontal angle is held.
            _va = AngUtil.VerticalAngleOffset(_rawVa);

            lock (_notifyIdle)
            {
                // Callbacks run on the caller's thread while _notifyIdle is locked, before any
                // property notification. Adding or removing idle handlers from inside one makes
                // List.ForEach throw, because the list changes during the loop.
                _notifyIdle.ForEach(x =>
                {
                    x();
                });
            }

            // While held, the horizontal angle keeps its held value and is not raised, so bound
            // displays keep the old value until the next update outside the hold.
            if (!_isHold)
            {
                RaisePropertyChanged(nameof(RawHA));
                RaisePropertyChanged(nameof(HA));
                RaisePropertyChanged(nameof(StrHA));
            }
            RaisePropertyChanged(nameof(RawVA));
            RaisePropertyChanged(nameof(VA));
            RaisePropertyChanged(nameof(StrVA));

            RaisePropertyChanged(nameof(HL));
            RaisePropertyChanged(nameof(StrHL));
            RaisePropertyChanged(nameof(VP));
            RaisePropertyChanged(nameof(StrVP));

            RaisePropertyChanged(nameof(VDFromHD));
            RaisePropertyChanged(nameof(StrVDFromHD));

        }

        public bool SdStdCheck(IObservationContainer container)
        {
            // With no precision observation, StrDV keeps its previous text; the method returns
            // true in both branches.
            var sdObs = container.GetObservation<IDistancePrecisionObservation>();
            if (sdObs != null)
            {
                // Rounded to three decimals (0.00149 → 0.001) before formatting as "0.001m".
                double DV = Math.Round(sdObs.SlopeDistancePrecision, 3);
                StrDV = $"{DV.ToString("F3")}m";
                RaisePropertyChanged(nameof(StrDV));
                return true;
            }
            return true;
        }

        /// <returns>距離観測かどうか</returns>
        public bool Set(IObservationContainer container)
        {
            // Set to true only when the container holds a distance observation; callers use it to
            // tell distance shots from angle-only updates.
            bool isSD = false;

            // With no angle observation, the previous angles stay, but the notifications below
            // still fire for them.
            var angleObs = container.GetObservation<IAngleObservation>();
            if (angleObs != null)
            {
                _rawHa = angleObs.Angles.HorizontalAngle;
                _rawVa = angleObs.Angles.VerticalAngle;

                KenteiOffset();

                _ha = _rawHa;
                _va = AngUtil.VerticalAngleOffset(_rawVa);

            }

            lock (_notifyIdle)
            {
                _notifyIdle.ForEach(x =>
                {
                    x();
                });
            }

            var distanceObs = container.GetObservation<IDistanceObservation>();
            if (distanceObs != null)
            {
                isSD = true;
                _rawSd = distanceObs.SlopeDistance;
                // SD is the weather-corrected slope distance; RawSD keeps the instrument value.
                _sd = CorrectionCalc.WeatherToSD(_rawSd);

                var level = 0;
                _sd -= level / 1000d;
            }

            // All angle and distance properties are raised, including the derived HD/VD, because
            // either input may have changed.
            RaisePropertyChanged(nameof(RawHA));
            RaisePropertyChanged(nameof(HA));
            RaisePropertyChanged(nameof(StrHA));
            RaisePropertyChanged(nameof(RawVA));
            RaisePropertyChanged(nameof(VA));
            RaisePropertyChanged(nameof(StrVA));

            RaisePropertyChanged(nameof(RawSD));
            RaisePropertyChanged(nameof(SD));
            RaisePropertyChanged(nameof(StrSD));

            RaisePropertyChanged(nameof(HL));
            RaisePropertyChanged(nameof(StrHL));
            RaisePropertyChanged(nameof(HD));
            RaisePropertyChanged(nameof(StrHD));
            RaisePropertyChanged(nameof(VD));
            RaisePropertyChanged(nameof(StrVD));
            RaisePropertyChanged(nameof(VP));
            RaisePropertyChanged(nameof(StrVP));

            RaisePropertyChanged(nameof(VDFromHD));
            RaisePropertyChanged(nameof(StrVDFromHD));

            return isSD;
        }

        public void Clear()
        {
            // _rawVa and _rawSd keep their last values and RawVA/RawSD are not raised. HL becomes
            // NaN because it is computed from RawHA.
            _rawHa = double.NaN;
            _ha = double.NaN;
            _va = double.NaN;
            _sd = double.NaN;

            RaisePropertyChanged(nameof(HA));
            RaisePropertyChanged(nameof(StrHA));
            RaisePropertyChanged(nameof(VA));
            RaisePropertyChanged(nameof(StrVA));
            RaisePropertyChanged(nameof(SD));
            RaisePropertyChanged(nameof(StrSD));

            RaisePropertyChanged(nameof(HL));
            RaisePropertyChanged(nameof(StrHL));
            RaisePropertyChanged(nameof(HD));
            RaisePropertyChanged(nameof(StrHD));
            RaisePropertyChanged(nameof(VD));
            RaisePropertyChanged(nameof(StrVD));
            RaisePropertyChanged(nameof(VP));
            RaisePropertyChanged(nameof(StrVP));

            RaisePropertyChanged(nameof(VDFromHD));
            RaisePropertyChanged(nameof(StrVDFromHD));
        }

        /// <summary> レコード発生イベント予約 </summary>
        public void SubscribeRecordEvent(Action action)
        {
            lock (_notifyRecs)
            {
                // Duplicates are allowed; the same action added twice runs twice per notification.
                _notifyRecs.Add(action);
            }
        }

        /// <summary> 測定発生イベント予約 </summary>
        public void SubscribeMeasureEvent(Action action)
        {
            lock (_notifyMeasures)
            {
                _notifyMeasures.Add(action);
            }
        }

        /// <summary> 定数設定発生イベント予約 </summary>
        public void SubscribeSetConstantEvent(Action action)
        {
            lock (_notifySetConstant)
            {
                _notifySetConstant.Add(action);
            }
        }

        /// <summary> アイドル通知イベント予約 </summary>
        public void SubscribeNotifyIdle(Action action)
        {
            lock (_notifyIdle)
            {
                _notifyIdle.Add(action);
            }
        }

        /// <summary> アイドル通知イベント予約解除 </summary>
        public void UnsubscribeNotifyIdle(Action action)
        {
            lock (_notifyIdle)
            {
                // List.Remove removes only the first matching entry and does nothing if the action
                // was never added.
                _notifyIdle.Remove(action);
            }
        }

        /// <summary> レコード イベント発生 </summary>
        public void NotifyRecord()
        {
            lock (_notifyRecs)
            {
                // Handlers run in the order they were subscribed, on the calling thread, with the
                // list locked.
                _notifyRecs.ForEach(x =>
                {
                    x();
                });
            }
        }

        /// <summary> 測定 イベント発生 </summary>
        public void NotifyMeasure()
        {
            lock (_notifyMeasures)
            {
                _notifyMeasures.ForEach(x =>
                {
                    x();
                });
            }
        }

        /// <summary> 定数設定・設定 イベント発生 </summary>
        public void NotifyOnSetConstant()
        {
            lock (_notifySetConstant)
            {
                _notifySetConstant.ForEach(x =>
                {
                    x();
                });
            }
        }

        /// <summary>
        /// Returns zeros when kentei mode is off or no vision container exists. Otherwise each
        /// offset is (slope × image distance + intercept) / 2. For example, distance 20, l2ha 0.001
        /// and l2hb 0.002 give (0.02 + 0.002) / 2 = 0.011. A distance of exactly 10 uses the l1
        /// set.
        /// </summary>
        public void GetKenteiOffset(out double subHa, out double subVa)
        {
            subHa = 0;
            subVa = 0;

            if (IsKenteiMode)
            {
                if (VisionManager.Container == null)
                {
                    return;
                }

                var sd = VisionManager.Container.ImageSlopeDistance;

                if (sd > 10)
                {
                    subHa = (_l2ha * sd + _l2hb) / 2;
                    subVa = (_l2va * sd + _l2vb) / 2;
                }
                else
                {
                    subHa = (_l1ha * sd + _l1hb) / 2;
                    subVa = (_l1va * sd + _l1vb) / 2;
                }
            }
        }

        private void KenteiOffset()
        {
            double subHa;
            double subVa;
            GetKenteiOffset(out subHa, out subVa);

            // Without a container, the raw angles are left as read and are not normalized.
            if (VisionManager.Container == null)
            {
                return;
            }

            var isFlip = VisionManager.Container.IsImageFlipped;

            // A flipped image reverses the sign of the horizontal correction; the vertical
            // correction is always subtracted.
            _rawHa += isFlip ? -subHa : subHa;
            _rawVa -= subVa;

            // Normalization keeps the corrected angles in range after the shift.
            _rawHa = AngUtil.Normalize(_rawHa);
            _rawVa = AngUtil.Normalize(_rawVa);
        }

        private double CalcHD()
        {
            return CorrectionCalc.ScaleToHD(CorrectionCalc.ProjectionToHD(CorrectionCalc.CurvatureRefractionToHD(BasicCalc.HorizontalDistance(SD, VA), SD, VA)));
        }

        private double CalcVD()
        {
            return CorrectionCalc.CurvatureRefractionToVD(BasicCalc.VerticalDistance(SD, VA), SD, VA);
        }

        private double CalcVDFromHD()
        {
            // The vertical angle offset is applied to VA a second time before computing HD /
            // tan(va), and the same angle is passed to the curvature/refraction correction.
            var va = AngUtil.VerticalAngleOffset(VA);

            return CorrectionCalc.CurvatureRefractionToVD(HD / Math.Tan(va), SD, va);
        }
    }
}
