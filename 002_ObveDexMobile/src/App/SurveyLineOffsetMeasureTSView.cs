/*
 * A TS measurement screen that, for each observation, computes where the measured point lies
 * relative to a line or curve held in a BaseStakeoutOffsetLogic, and shows offset length, offset
 * width and, in 3D, vertical difference on an extra page. GetViewItems and UpdateViewItems are
 * static so the GNSS view can reuse them. Received and completed observations both go through
 * CalcCreateView to UpdateViewItems, which chooses CalcLineOffset or CalcCurveOffset by DataType
 * and passes the result to CalcCreateViewMain to format the rows. Live updates never warn; a
 * completed measurement shows a warning if the calculation failed. The page's row count follows
 * GetDimention, which depends on the station setup.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common.Calculation;
using Calc = ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
	/// <summary>
	///  測定画面クラス　LineOffset専用
	/// </summary>
	public class SurveyLineOffsetMeasureTSView : BaseMeasureTSView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter">データセンタークラスのインスタンス</param>
		/// <param name="tsControl">TS通信クラスのインスタンス</param>
		/// <param name="targetSet">ターゲット設定クラスのインスタンス</param>
		public SurveyLineOffsetMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, BaseStakeoutOffsetLogic data)
			: base(dataCenter, tsControl, targetSet)
		{
			this.ViewTitle = Properties.Resources.CommonTitle_Measure;
			// This logic object is both the calculation input and the place where each measured
			// point and its offset result are stored.
			this.Data = data;
		}

		/// <summary>
		/// UpdateViewItems receives this by ref, and the caller writes the possibly replaced object
		/// back here.
		/// </summary>
		BaseStakeoutOffsetLogic Data { get; set; }

		/// <summary>
		/// Reports 3D in every case, independent of what GetDimention returns for the page layout.
		/// </summary>
		public override Dimention Dimention
		{
			get
			{
				return Dimention.Dimention_3D;
			}
		}

		#region Static and Public methods.
		/// <summary>
		/// 新規ビューオブジェクト情報(MeasureDataTool)リストを生成する
		/// </summary>
		/// <param name="instance">呼び出し元の観測Viewのインスタンス</param>
		/// <param name="dimention">計算する観測の次元</param>
		/// <returns>MeasureDataToolリスト</returns>
		static internal MeasureDataTool GetViewItems(BaseMeasureView instance,
			Dimention dimention)
		{
			MeasureDataTool line = new MeasureDataTool(
				instance.AnglePrmIO, instance.CoordRes)
			{
				ListTitleF1 =
				{
					[0] = Properties.Resources.SurveyLineOffset_OffsetLength //offset-L
					,
					[1] = Properties.Resources.SurveyLineOffset_OffsetWidth //offset-W
				},
				ListViewType =
				{
					[0] = MeasureDataTool.MeasureViewType.Angle
					,
					[1] = MeasureDataTool.MeasureViewType.Angle
				}
			};

			// The vertical-difference row exists only on a 3D page, so in 2D the page has two
			// rows.
			if (dimention == Dimention.Dimention_3D)
			{
				line.ListTitleF1[2] = Properties.Resources.Items_VD; //VD
				line.ListViewType[2] = MeasureDataTool.MeasureViewType.Angle;
			}

			// This page type tag is how UpdateViewItems later locates the offset page among the
			// other measurement pages.
			line.MeasurePageIndex
				= MeasureDataTool.MeasurePageIndexType.PageAdd0;
			line.PageTitle = Properties.Resources.MsrPageTitle_Offset;

			return line;
		}

		/// <summary>
		/// ビューオブジェクトリストを一連の処理をすることにより更新する
		/// </summary>
		/// <param name="instance">呼び出し元の観測Viewのインスタンス</param>
		/// <param name="rawData">計算に使用する生データ</param>
		/// <param name="flag">エラー表示フラグ; YES(表示する): true / NO(非表示): false </param>
		/// <param name="data">観測データ</param>
		/// <param name="dimention">計算する観測の次元</param>
		/// <returns></returns>
		static internal List<MeasureDataTool> UpdateViewItems(BaseMeasureView instance,
			BaseRawData rawData, bool flag, ref BaseStakeoutOffsetLogic data,
			Dimention dimention = Dimention.Dimention_3D)
		{
			//**********  CALC  **********
			var status = BasicCalc2D.Status.ErrorInvalidCoord;
			// If DataType is neither Line nor Curve, this error status and the empty result
			// remain, and every row shows the uncalculated label.
			LineOffsetResult result = new LineOffsetResult();

			switch (data.DataType)
			{
				case BaseStakeoutOffsetLogic.Data_Type.Line:
					//**********  LINE  **********
					StakeoutLineOffsetLogic lineData = data as StakeoutLineOffsetLogic;
					status = CalcLineOffset(rawData, ref lineData);
					result = lineData.LineOffsetResult;

					break;

				case BaseStakeoutOffsetLogic.Data_Type.Curve:
					//**********  CURVE  **********
					StakeoutCurveOffsetLogic curveData = data as StakeoutCurveOffsetLogic;

					status = CalcCurveOffset(rawData, ref curveData);

					result = curveData.CurveOffsetResult;
					break;

			}

			// The page is looked up by its type tag rather than by a fixed position, because the
			// base view adds its own pages first.
			int index =
				instance.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageAdd0);

			// The list goes through a local so it can be passed by ref; the result is assigned
			// back to the view.
			List<MeasureDataTool> list = instance.ListDspData;
			CalcCreateViewMain(result, status,
				index, ref list, dimention);
			instance.ListDspData = list;

			//**********  NOTIFICATION  **********
			if ((status != BasicCalc2D.Status.OK) & flag)
			{
				// Shown only when the caller asked for warnings (completed measurements) and the
				// status is not OK.
				MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
			}

			return instance.ListDspData;
		}

		private static BasicCalc2D.Status CalcLineOffset(BaseRawData rawData,
			ref StakeoutLineOffsetLogic data)
		{
			if (data != null && data.DataCenter != null && rawData != null)
			{
				// The measured point's coordinate and a fresh copy of the raw data are stored on
				// the logic object before the offset is computed.
				data.CoordPT.Coordinate = data.DataCenter.GetTargetCoordinate(rawData, false);
				data.RawDataPT = RawDataTool.GetNewInstance(rawData);

				Coordinate coordStart, coordEnd;
				//2点の位置情報を取得
				if (data.ReferencePositionType == ReferencePositionType.StartPoint)
				{
					coordStart = data.CoordP1.Coordinate;
					coordEnd = data.CoordP2.Coordinate;
				}
				else
				{
					coordStart = data.CoordP2.Coordinate;
					coordEnd = data.CoordP1.Coordinate;
				}

				LineOffsetResult result;

				var status = BasicCalc2D.CalcLineOffset(
					coordStart, coordEnd, data.CoordPT.Coordinate, out result);

				//後ろからのスタンスであれば左右の表示が逆転する
				if (data.ReferencePositionType != ReferencePositionType.StartPoint)
				{
					// For example, a length of 12.3 and a width of -1.5 become -12.3 and 1.5.
					result.OffsetLength = (-1) * result.OffsetLength;
					result.OffsetWidth = (-1) * result.OffsetWidth;
				}

				// The line result is stored whatever the status, unlike the curve path.
				data.LineOffsetResult = result;

				return status;
			}

			return BasicCalc2D.Status.ErrorParameter;
		}

		private static BasicCalc2D.Status CalcCurveOffset(BaseRawData rawData,
			ref StakeoutCurveOffsetLogic data)
		{
			if (data != null && data.DataCenter != null && rawData != null)
			{
				data.CoordPT.Coordinate = data.DataCenter.GetTargetCoordinate(rawData, false);
				data.RawDataPT = RawDataTool.GetNewInstance(rawData);

				BasicCalc2D.Status status = BasicCalc2D.Status.General;

				CurveOffsetResult result;

				switch (data.CurvePrmWay)
				{
					// Any unlisted mode falls through to the start/finish/radius calculation.
					default:
					case CurvePrmWay.StartFinish_Radius:
						status = BasicCalc2D.CalcCurveOffset(
							data.CoordP1.Coordinate, data.CoordP2.Coordinate, (double)data.Radius,
							data.CoordPT.Coordinate, out result);
						break;

					case CurvePrmWay.Finish_HA:
						status = BasicCalc2D.CalcCurveOffset(
							data.CoordP1.Coordinate, data.CoordP2.Coordinate,
							data.HA1, data.HA2, data.CoordPT.Coordinate, out result);
						break;

					case CurvePrmWay.Radius_HA:
						status = BasicCalc2D.CalcCurveOffset(
							data.CoordP1.Coordinate, data.HA1, data.HA2, (double)data.Radius,
							data.CoordPT.Coordinate, out result);
						break;

					case CurvePrmWay.Radius_Length:
						status = BasicCalc2D.CalcCurveOffset(
							data.CoordP1.Coordinate, data.HA1, (double)data.Radius, (double)data.ArcLength,
							data.CoordPT.Coordinate, out result);
						break;
				}

				if (status == BasicCalc2D.Status.OK)
				{
					// A curve result is stored only on success, so after a failure the previous
					// CurveOffsetResult stays on the logic object.
					data.CurveOffsetResult = new CurveOffsetResult(result);
				}

				return status;
			}

			return BasicCalc2D.Status.ErrorParameter;
		}

		/// <summary>
		/// 観測結果生成
		/// </summary>
		/// <param name="lineOffsetResult">オフセット計算結果</param>
		/// <param name="status">観測データ計算ステータス</param>
		/// <param name="index">表示ページのインデックス</param>
		/// <param name="listDspData">表示データリスト</param>
		/// <param name="dimention">計算する観測の次元</param>
		private static void CalcCreateViewMain(LineOffsetResult lineOffsetResult,
			BasicCalc2D.Status status, int index,
			ref List<MeasureDataTool> listDspData,
			Dimention dimention = Dimention.Dimention_3D)
		{
			if (listDspData != null)
			{
				if (status == BasicCalc2D.Status.OK)
				{
					// Each value is checked on its own, so a successful result can still show the
					// uncalculated label for any value that came back empty.
					if (lineOffsetResult.OffsetLength != Distance.DataEmpty)
					{
						listDspData[index].SetMsrData(0, AppResources.ToString(lineOffsetResult.OffsetLength));
					}
					else
					{
						listDspData[index].SetMsrData(0, Properties.Resources.BatterRailLabel_Uncalculation);
					}

					if (lineOffsetResult.OffsetWidth != Distance.DataEmpty)
					{
						listDspData[index].SetMsrData(1, AppResources.ToString(lineOffsetResult.OffsetWidth));
					}
					else
					{
						listDspData[index].SetMsrData(1, Properties.Resources.BatterRailLabel_Uncalculation);
					}

					if (dimention == Dimention.Dimention_3D)
					{
						if (lineOffsetResult.OffsetHeight != Distance.DataEmpty)
						{
							listDspData[index].SetMsrData(2, AppResources.ToString(lineOffsetResult.OffsetHeight));
						}
						else
						{
							listDspData[index].SetMsrData(2, Properties.Resources.BatterRailLabel_Uncalculation);
						}
					}
				}
				else
				{
					// On any non-OK status, all three rows get the uncalculated label.
					listDspData[index].SetMsrData(0, Properties.Resources.BatterRailLabel_Uncalculation);
					listDspData[index].SetMsrData(1, Properties.Resources.BatterRailLabel_Uncalculation);
					listDspData[index].SetMsrData(2, Properties.Resources.BatterRailLabel_Uncalculation);
				}
			}
		}
		#endregion Static and Public methods.

		/// <summary>
		/// ビューオブジェクト情報(MeasureDataTool)リストを初期化する
		/// </summary>
		internal override void OnInitViewItems()
		{
			try
			{
				base.OnInitViewItems();

				// The station's dimension decides whether the vertical-difference row is created.
				MeasureDataTool line = GetViewItems(this, GetDimention(this.Data));
				this.ListDspData.Add(line);

			}
			catch (Exception exc)
			{
				MesBox.ShowUnexpected(exc);
			}
		}

		/// <summary>
		/// 生データ受信時の処理
		/// </summary>
		/// <param name="tsRawData">受信した生データ</param>
		protected override void OnMeasureDataReceived(TSRawData tsRawData)
		{
			try
			{
				base.OnMeasureDataReceived(tsRawData);
				// Live data passes false, so a failed calculation only shows uncalculated labels
				// and no warning.
				this.CalcCreateView(tsRawData, false, GetDimention(this.Data));
			}
			catch (Exception exc)
			{
				MesBox.ShowUnexpected(exc);
			}
		}

		#region PRIVATE METHODS
		/// <summary>
		/// ビューオブジェクトリストを一連の処理をすることにより更新する
		/// </summary>
		/// <param name="tsRawData">受信した生データ</param>
		/// <param name="flag">計算エラー表示フラグ</param>
		/// <param name="dimention">計算する観測の次元</param>
		private void CalcCreateView(TSRawData tsRawData, bool flag,
			Dimention dimention = Dimention.Dimention_3D)
		{
			BaseStakeoutOffsetLogic data = this.Data;

			this.ListDspData = UpdateViewItems(this, tsRawData, flag, ref data, dimention);

			this.Data = data;
		}

		#region  new
		protected override void OnMeasureCompleted(TSRawData tsRawData)
		{
			try
			{
				base.OnMeasureCompleted(tsRawData);
				// A completed measurement passes true, so a failure also raises a warning; the
				// dimension is fixed at 3D here.
				this.CalcCreateView(tsRawData, true, Dimention.Dimention_3D);
			}
			catch (Exception exc)
			{
				MesBox.ShowUnexpected(exc);
			}
		}
		#endregion
		#endregion PRIVATE METHODS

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

				// After the base OK handling, the displayed measurement values are cleared for the
				// next point.
				this.ClearMsrData(true);
			}
			catch (Exception exc)
			{
				MesBox.ShowUnexpected(exc);
			}
		}

		#region Dimention
		/// <summary>
		/// オフセット値算出座標の次元を取得する
		/// </summary>
		/// <returns></returns>
		internal static Dimention GetDimention(BaseStakeoutOffsetLogic data)
		{
			//**********  有効な局設置データは存在するか  **********
			if (data.DataCenter.CurrentStation.SetupDone)
			{
				//**********  局設置が完了している  **********
				if (data.DataCenter.CurrentStation.InstrumentCoordinate.Z == null)
				{
					//**********  局の標高情報が無いため二次元のみ  **********
					return Dimention.Dimention_2D;
				}
				else
				{
					//**********  三次元  **********
					return Dimention.Dimention_3D;
				}
			}

			// A station whose setup is not finished is treated as 3D; only a finished setup with
			// no instrument height (Z) gives 2D.
			return Dimention.Dimention_3D;
		}
		#endregion

	}
}
