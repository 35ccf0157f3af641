/*
 * Lets the user type a horizontal angle, a vertical angle and an optional slope distance, and
 * turns them into a total station observation. OnInitialzeView fills the fields from the current
 * TSRawData, or from values saved by ManualMeasurePrmIO when there is no observation. DoWork
 * writes the fields back into TSRawData and saves them for next time. Horizontal angles pass
 * through GetHAAngle in both directions, because the screen convention may be relative to the
 * backsight. The distance field's Enabled state follows the checkbox and decides whether a
 * distance is stored.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 手動観測入力（水平角・鉛直角・斜距離を手で入力して観測値にする）
    /// </summary>
    public class ManualMeasureView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ManualMeasureView(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            Initialize();
        }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.ViewTitle_ManualMeasure;

            ViewHorizontal = new ViewAngle();
            ViewHorizontal.TextMain = Resources.CommonAngle_HA;
            ViewList.Add(ViewHorizontal);

            ViewVertical = new ViewAngle();
            ViewVertical.TextMain = Resources.CommonAngle_VA;
            ViewList.Add(ViewVertical);

            ViewUseSlopeDistance = new ViewBool(true);
            ViewUseSlopeDistance.TextMain = Resources.SurveyTraverseDetail_UseSD;
            ViewList.Add(ViewUseSlopeDistance);

            ViewSlopeDistance = new ViewDistance();
            ViewSlopeDistance.TextMain = Resources.Items_SD;
            ViewSlopeDistance.AcceptEmpty = true;
            ViewList.Add(ViewSlopeDistance);

            TSRawData = new TSRawData();

            // Subscribed after both views exist, since the handler uses ViewSlopeDistance.
            ViewUseSlopeDistance.SelectedChanged += UseSlopeDistanceSelectedChanged;
        }

        /// <summary>
        /// 斜距離区分の変更イベント
        /// </summary>
        private void UseSlopeDistanceSelectedChanged(object sender, EventArgs e)
        {
            // DoWork reads this Enabled flag, not the checkbox, to decide whether a distance goes
            // into the observation.
            ViewSlopeDistance.Enabled = ViewUseSlopeDistance.Item;
        }

        /// <summary>水平角（画面の水平角表示設定での値）</summary>
        public ViewAngle ViewHorizontal { get; private set; }

        /// <summary>鉛直角</summary>
        public ViewAngle ViewVertical { get; private set; }

        /// <summary>斜距離を使うか</summary>
        public ViewBool ViewUseSlopeDistance { get; private set; }

        /// <summary>斜距離</summary>
        public ViewDistance ViewSlopeDistance { get; private set; }

        /// <summary>
        /// 編集する観測値（DoWork で入力値が入る）
        /// </summary>
        public TSRawData TSRawData { get; set; }

        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 画面の初期化
        /// 観測値に水平角があればその値を、無ければ前回の手入力値を表示する。
        /// </summary>
        public override void OnInitialzeView()
        {
            ManualMeasurePrmIO prm = new ManualMeasurePrmIO();
            prm.Read();

            var rawData = TSRawData;
            // TSRawData has a public setter and may be null. An empty horizontal angle counts as
            // no observation, so the saved values are shown instead.
            if (rawData != null && rawData.HorizontalAngle != Angle.DataEmpty)
            {
                // The stored angle is the instrument's angle, so it is converted to the screen
                // convention (toInstrument false) before it is shown.
                ViewHorizontal.Item = GetHAAngle(CurrentStation, false, rawData.HorizontalAngle);
                ViewVertical.Item = rawData.VerticalAngle;
                if (rawData.SlopeDistance != Distance.DataEmpty)
                {
                    ViewSlopeDistance.Item = rawData.SlopeDistance;
                }
                else
                {
                    // 距離の無い観測値は距離を使わない状態で開く（入力欄には前回値）
                    ViewSlopeDistance.Item = prm.SlopeDistance;
                    ViewUseSlopeDistance.Item = false;
                }
            }
            else
            {
                ViewHorizontal.Item = prm.Horizontal;
                ViewVertical.Item = prm.Vertical;
                ViewSlopeDistance.Item = prm.SlopeDistance;
            }
            // This keeps the field's enabled state in step with the checkbox whichever branch ran.
            // When the observation has a distance, the checkbox keeps its current state.
            ViewSlopeDistance.Enabled = ViewUseSlopeDistance.Item;
        }

        /// <summary>
        /// 手動観測値を設定します。
        /// 入力した水平角は器械の水平角に戻してから観測値に入れ、入力値は次回のために保存する。
        /// </summary>
        public bool DoWork()
        {
            if (TSRawData == null)
            {
                // A null observation is replaced so that DoWork can always fill one.
                TSRawData = new TSRawData();
            }
            Angle haAngle = GetHAAngle(CurrentStation, true, ViewHorizontal.Item);
            // A disabled field gives an empty distance, even if it still shows a number.
            Distance sDistance = ViewSlopeDistance.Enabled ? ViewSlopeDistance.Item : Distance.DataEmpty;

            TSRawData.SetAngle(haAngle, ViewVertical.Item);
            TSRawData.SetSlopeDistance(sDistance);
            TSRawData.SetTimeStamp(DateTime.UtcNow);

            //取得した手動入力観測値を保存する
            ManualMeasurePrmIO prm = new ManualMeasurePrmIO();
            prm.Read();
            // The screen-convention angle is saved, not haAngle, because OnInitialzeView shows
            // prm.Horizontal without conversion.
            prm.Horizontal = ViewHorizontal.Item;
            prm.Vertical = ViewVertical.Item;
            // The field value is saved even when the field is disabled, so the last typed distance
            // is offered again.
            prm.SlopeDistance = ViewSlopeDistance.Item;
            prm.Write();

            // This always returns true, since no input is checked here.
            return true;
        }

        private Station CurrentStation
        {
            // This is null when no DataCenter was given, and GetHAAngle then treats the backsight
            // angle as empty.
            get { return DataCenter != null ? DataCenter.CurrentStation : null; }
        }

        /// <summary>
        /// 水平角の変換
        /// 器械の水平角は方位角（後視点方向角に合わせてある）なので、水平角の表示設定が後視点基準の
        /// 場合は後視点方向角の分だけずれる。
        /// </summary>
        /// <param name="station">測設局（後視点方向角）</param>
        /// <param name="toInstrument">true: 画面の水平角 → 器械の水平角、false: 器械の水平角 → 画面の水平角</param>
        /// <param name="input">変換する角度</param>
        /// <returns>変換後の角度（後視点方向角が無い、表示設定が北基準の場合は input のまま）</returns>
        public static Angle GetHAAngle(Station station, bool toInstrument, Angle input)
        {
            // An empty angle is returned unchanged in both directions.
            if (input == Angle.DataEmpty)
            {
                return input;
            }
            Angle bsAngle = (station != null) ? station.BackSightAngle : Angle.DataEmpty;
            AnglePrmIO anglePrmIO = new AnglePrmIO();
            anglePrmIO.Read();
            if (!toInstrument)
            {
                return AppResources.ConvertHA(input, anglePrmIO.H0Direction, bsAngle);
            }
            // Example: a screen angle of 30° with a backsight direction of 45° gives 75° before
            // normalisation. With any other reference, or no backsight, the input is returned as
            // it is.
            if (anglePrmIO.H0Direction == AngleH0Direction.BackSight && bsAngle != Angle.DataEmpty)
            {
                return (input + bsAngle).Normalization();
            }
            return input;
        }
    }
}
