/*
 * The GNSS counterpart of the TS line/curve offset screen, reusing that view's static page builder
 * and update logic. Pages are always built and updated as 3D. Live fixes update the values without
 * warnings, and a completed measurement also warns when the calculation fails.
 */
using System;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.Communications;
using Calc = ObveDex.Mobile.Common.Calculation;


namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 測定画面クラス(GNSS) LineOffset専用
	/// </summary>
	public class SurveyOffsetMeasureGNSSView : BaseMeasureGNSSView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter">データセンタークラスのインスタンス</param>
		/// <param name="gnssControl">GNSS通信クラスのインスタンス</param>
		public SurveyOffsetMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, BaseStakeoutOffsetLogic data)
			: base(dataCenter, gnssControl)
		{
			this.ViewTitle = Properties.Resources.CommonTitle_Measure;
			this.Data = data;
		}

		BaseStakeoutOffsetLogic Data { get; set; }

		/// <summary>
		/// ビューオブジェクト情報(MeasureDataTool)リストを初期化する
		/// </summary>
		internal override void OnInitViewItems()
		{
			try
			{
				base.OnInitViewItems();

				// Always builds the 3D page with the vertical-difference row, unlike the TS view,
				// which asks GetDimention.
				MeasureDataTool line = SurveyLineOffsetMeasureTSView.GetViewItems(this, Dimention.Dimention_3D);
				this.ListDspData.Add(line);

			}
			catch (Exception exc)
			{
				MesBox.ShowUnexpected(exc);
			}
		}
		public override void OnMeasureDataReceived(GNSSRawData gnssRawData)
		{
			try
			{
				base.OnMeasureDataReceived(gnssRawData);
				// Passing false keeps live GNSS updates from raising calculation warnings.
				this.CalcCreateView(gnssRawData, false);
			}
			catch (Exception exc)
			{
				MesBox.ShowUnexpected(exc);
			}
		}


		private void CalcCreateView(GNSSRawData gnssRawData, bool flag)
		{
			BaseStakeoutOffsetLogic data = this.Data;
			// The logic object goes through a ref local and is assigned back, so the measured
			// point and result stay on this view's Data.
			this.ListDspData = SurveyLineOffsetMeasureTSView.UpdateViewItems(this, gnssRawData, flag, ref data, Dimention.Dimention_3D);
			this.Data = data;
		}

		protected override void OnMeasureCompleted(GNSSRawData gnssRawData)
		{
			try
			{
				base.OnMeasureCompleted(gnssRawData);
				// Completion passes true, so a failed offset calculation is reported to the user.
				this.CalcCreateView(gnssRawData, true);
			}
			catch (Exception exc)
			{
				MesBox.ShowUnexpected(exc);
			}
		}

		/// <summary>
		/// OKボタン押下イベントハンドラ
		/// </summary>
		/// <param name="sender">「OK」ボタンのインスタンス</param>
		/// <param name="e">イベント引数コンテナー</param>
		public override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClick(sender, e);

				// The shown measurement values are cleared once the base OK handling has finished.
				this.ClearMsrData(true);
			}
			catch (Exception exc)
			{
				MesBox.ShowUnexpected(exc);
			}
		}

	}
}
