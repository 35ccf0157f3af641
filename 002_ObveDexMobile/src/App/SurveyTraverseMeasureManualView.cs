/*
 * Manual entry form for one observation. It holds horizontal and vertical angles, two slope
 * distances switched on or off by a checkbox, and a target height that is not placed in the list.
 * OnInitialzeView fills the fields from TraverseTSRawData when it has a horizontal angle, and
 * otherwise from values saved in ManualMeasurePrmIO. DoWork adjusts the horizontal angle for the
 * current station, writes all values into TraverseTSRawData and saves the entries back for the
 * next use. CalcFlip rewrites the shown angles for the opposite face.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 手動観測入力
	/// </summary>
	public class SurveyTraverseMeasureManualView : BaseView
	{
		public SurveyTraverseMeasureManualView(DataCenter dataCenter)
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
			ViewVertical = new ViewAngle();
			ViewVertical.TextMain = Resources.CommonAngle_VA;

			ViewList.Add(ViewVertical);
			ViewList.Add(ViewHorizontal);

			// Slope distances start out in use.
			ViewUseSlopeDistance = new ViewBool(true);
			ViewUseSlopeDistance.TextMain = Resources.SurveyTraverseDetail_UseSD;
			ViewList.Add(ViewUseSlopeDistance);

			ViewSlopeDistance1 = new ViewDistance();
			ViewSlopeDistance1.TextMain = Resources.Items_SD1;
			// The distance fields may be left empty.
			ViewSlopeDistance1.AcceptEmpty = true;
			ViewList.Add(ViewSlopeDistance1);

			ViewSlopeDistance2 = new ViewDistance();
			ViewSlopeDistance2.TextMain = Resources.Items_SD2;
			ViewSlopeDistance2.AcceptEmpty = true;
			ViewList.Add(ViewSlopeDistance2);

			// This field is not added to ViewList, so it is not shown; DoWork still passes its
			// Item to SetData.
			ViewHeightTarget = new ViewDistance();

			TraverseTSRawData = new TsuikaiTSRawData();

			// The handler is attached last, after every field it touches exists.
			ViewUseSlopeDistance.SelectedChanged += UseSlopeDistanceSelectedChanged;
		}

		/// <summary>
		/// 斜距離区分の変更イベント
		/// </summary>
		private void UseSlopeDistanceSelectedChanged(object sender, System.EventArgs e)
		{
			// Both distance fields follow the checkbox, so both are enabled or disabled together.
			ViewSlopeDistance1.Enabled = ViewUseSlopeDistance.Item;
			ViewSlopeDistance2.Enabled = ViewUseSlopeDistance.Item;
		}

		public ViewAngle ViewHorizontal { get; private set; }

		public ViewAngle ViewVertical { get; private set; }

		public ViewBool ViewUseSlopeDistance { get; private set; }

		public ViewDistance ViewSlopeDistance1 { get; private set; }

		public ViewDistance ViewSlopeDistance2 { get; private set; }

		public ViewDistance ViewHeightTarget { get; private set; }

		public TsuikaiTSRawData TraverseTSRawData { get; set; }

		private DataCenter DataCenter { get; set; }

		public override void OnInitialzeView()
		{
			var rawData = TraverseTSRawData;
			ManualMeasurePrmIO prm = new ManualMeasurePrmIO();
			prm.Read();

			// Raw data counts as present only when it has a horizontal angle; without one, the
			// saved values are used.
			if (rawData != null && rawData.HorizontalAngle != null)
			{
				ViewHorizontal.Item = rawData.HorizontalAngle;
				ViewVertical.Item = rawData.VerticalAngle;

				// When there is no slope distance, the saved distance is shown, and the checkbox
				// is cleared to mark it unused.
				if (rawData.SlopeDistance != null)
				{
					ViewSlopeDistance1.Item = rawData.SlopeDistance;
					ViewSlopeDistance2.Item = rawData.SlopeDistance;
				}
				else
				{
					ViewSlopeDistance1.Item = prm.SlopeDistance;
					ViewSlopeDistance2.Item = prm.SlopeDistance;
					ViewUseSlopeDistance.Item = false;

				}
			}
			else
			{
				ViewHorizontal.Item = prm.Horizontal;
				ViewVertical.Item = prm.Vertical;
				ViewSlopeDistance1.Item = prm.SlopeDistance;
				ViewSlopeDistance2.Item = prm.SlopeDistance;
			}
		}

		/// <summary>
		/// 手動観測値を設定します。
		/// </summary>
		public bool DoWork()
		{
			// The entered horizontal angle is converted through ManualMeasureView.GetHAAngle using
			// the current station.
			Angle haAngle = ManualMeasureView.GetHAAngle(DataCenter.CurrentStation, true, ViewHorizontal.Item);

			Distance sDistance1;
			Distance sDistance2;
			// The enabled state of the first distance field decides whether both distances are
			// recorded or both set to DataEmpty.
			if (ViewSlopeDistance1.Enabled)
			{
				sDistance1 = ViewSlopeDistance1.Item;
				sDistance2 = ViewSlopeDistance2.Item;
			}
			else
			{
				sDistance1 = Distance.DataEmpty;
				sDistance2 = Distance.DataEmpty;
			}

			// The observation time is taken now, in UTC.
			TraverseTSRawData.SetData(haAngle, ViewVertical.Item, sDistance1, ViewHeightTarget.Item, System.DateTime.UtcNow);
			TraverseTSRawData.SetSlopeDistance2(sDistance2);

			//取得した手動入力観測値を保存する
			ManualMeasurePrmIO prm = new ManualMeasurePrmIO();
			prm.Read();
			prm.Horizontal = ViewHorizontal.Item;
			prm.Vertical = ViewVertical.Item;
			// Only the first slope distance is saved, and it is saved even when distances are
			// switched off.
			prm.SlopeDistance = ViewSlopeDistance1.Item;
			prm.Write();

			// There is no failure path; the result is always true.
			return true;
		}

		/// <summary>
		/// Flip計算を実行します。
		/// </summary>
		public void CalcFlip()
		{
			// Adds 180° to the horizontal angle, mirrors the vertical angle to full circle minus angle, and normalizes, e.g. 270° becomes 90°.
			var hHead = ViewHorizontal.Item;
			hHead += (Angle)Math.PI;
			ViewHorizontal.Item = Angle.Normalization(hHead);

			var vHead = ViewVertical.Item;
			// Example: a vertical angle of 95° becomes 265°.
			vHead = (Angle)(2 * Math.PI) - vHead;
			ViewVertical.Item = Angle.Normalization(vHead);
		}

	}
}
