/*
 * Drives a traverse measurement screen in which all points are measured again. It sets its measure
 * mode to ReMsrTsuikai and switches off RL mode, and its title is the face title followed by the
 * re-measure label. The option menu is built fresh on each read from the instrument's current face
 * and the traverse progress. DoWork copies the latest raw reading into TraverseData, checks it
 * against the expected face, stores it as retry data, logs it, picks the next page and clears the
 * measurement. When a measurement completes and the target set's record type is Record, the view
 * raises ButtonOKClick itself so the reading is stored without a key press.
 */
namespace ObveDex.Mobile.App
{
	using System;
	using System.Collections.Generic;
	using ObveDex.Mobile.Common;
	using ObveDex.Mobile.Communications;

	/// <summary>
	/// Traverse View Class All Re-measurement
	/// </summary>
	public class SurveyTraverseAllReMeasureView : BaseTraverseMeasureFace2View
	{
		#region Public Member (_STATIC)

		#endregion // Public Member (_STATIC)

		#region Protected Member (_STATIC)

		#endregion // Protected Member (_STATIC)

		#region Private Member (_STATIC)

		#endregion // Private Member (_STATIC)

		#region Public Method (_STATIC)

		#endregion // Public Method (_STATIC)

		#region Protected Method (_STATIC)

		#endregion // Protected Method (_STATIC)

		#region Private Method (_STATIC)

		#endregion // Private Method (_STATIC)

		#region Public Member

		#endregion // Public Member

		#region Protected Member

		#endregion // Protected Member

		#region Private Member

		#endregion // Private Member

		#region Internal Member
		#endregion // Internal Member

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="SurveyTraverseAllReMeasureView"/> class.
		/// </summary>
		/// <param name="dataCenter">Data center.</param>
		/// <param name="tsControl">TS Control.</param>
		/// <param name="targetSet">Target set.</param>
		/// <param name="traverseData">Traverse data.</param>
		public SurveyTraverseAllReMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, TraverseData traverseData)
			: base(dataCenter, tsControl, targetSet, traverseData)
		{
			// This mode is passed to the menu checks, to the database store in DoWork and to
			// next-page selection.
			MsrMode = TraverseData.MeasureMode.ReMsrTsuikai;
			// Edmと距離測定のデータを連続で取得するかどうか
			traverseData.SvyData.IsRLMode = false;

			// Face1 is used for the initial title when no TraverseData is attached.
			TraverseData.FaceDirectionType faceDirection = this.TraverseData != null ? this.TraverseData.FaceDirection : TraverseData.FaceDirectionType.Face1;
			this.ViewTitle = this.GetTitleStringEx(faceDirection);
		}
		#endregion // Constructor

		#region Public Property

		/// <summary>
		/// 現画面の文字列リスト取得プロパティを取得します
		/// </summary>
		public override List<SelectItemData> OptionMenuDatas
		{
			get
			{
				// The base menu items come first, and this view's items are appended to the same
				// list.
				List<SelectItemData> list = base.OptionMenuDatas;

				GetOptionMenuDatas(this.TraverseData, this.TSControl, this.MsrMode, ref list);

				return list;
			}
		}

		private static void GetOptionMenuDatas(TraverseData traverseData, TSControl tsControl, TraverseData.MeasureMode msrMode, ref List<SelectItemData> list)
		{
			// The face is read from the instrument each time the menu is built, not from
			// TraverseData.FaceDirection.
			TraverseData.FaceDirectionType faceDirection = (TraverseData.FaceDirectionType)TSControl.GetAngleFace();

			// HA0 is offered only before the first point (PointIndex 0) while the current face is
			// still unfinished.
			if (
				TraverseDataTool.ChkFaceNoFinish(traverseData, msrMode, faceDirection) &&
				(traverseData.SvyData.PointIndex == 0)
				)
			{
				// HA0
				SelectItemData.AddMenuItem(
					Properties.Resources.HASetupTitle_HA0,
					BaseTraverseMeasureView.OptionMenuItem.HA0Set,
					ref list
					);
			}
			{
				// 正反転
				SelectItemData.AddMenuItem(
					Properties.Resources.SurveyTraverseMenuItem_Flip,
					BaseTraverseMeasureView.OptionMenuItem.Flip,
					ref list
					);
			}
			// ToResults appears only while IsRLMode is true and the measurement for this mode is
			// complete.
			if ( traverseData.SvyData.IsRLMode &&
				 TraverseDataTool.ChkTmsrFinish(traverseData, msrMode)
			   )
			{
				// 再測完了
				SelectItemData.AddMenuItem(
					Properties.Resources.SurveyTraverseMenuItem_ToResults,
					BaseTraverseMeasureView.OptionMenuItem.ToResults,
					ref list
					);
			}
		}
		#endregion // Public Property

		#region Protected Property

		#endregion // Protected Property

		#region Private Property

		#endregion // Private Property

		#region Public Method

		/// <summary>
		/// Uses TkFaceDirectionType, so the text follows the current face rather than the face
		/// stored in TraverseData.
		/// </summary>
		public string Title
		{
			get { return GetTitleStringEx(this.TkFaceDirectionType); }
		}

		public override void OnInitialzeView()
		{
			base.OnInitialzeView();
			// The face is derived from the current raw reading, and the raw data computed for that
			// face refreshes the angle display.
			TraverseData.FaceDirectionType faceDirection = TraverseDataTool.GetFaceDirectionType(TraverseTSRawData);
			TsuikaiTSRawData tsuikaiTSRawData = TraverseDataTool.CalTraverseTSRawData(this.TraverseData, faceDirection);
			this.OnAngleChangedMain(tsuikaiTSRawData);
			TraversePointData traversePointData =
				Util.Find<TraversePointData>(
					this.TraverseData.SvyData.PointDataList,
					this.TraverseData.SvyData.PointIndex
					);
			// If no point matches PointIndex, the prompt and point name keep their previous
			// values.
			if ( traversePointData != null )
			{
				this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(traversePointData.PointName);
				this.PointName.Item = traversePointData.PointName;
			}
		}

		/// <summary>
		/// 表示アイテムの初期化
		/// </summary>
		internal override void OnInitViewItems()
		{
			this.ListDspData.Clear();

			MeasureDataTool measureDataTool = null;
			// Traverse 1 uses the shared layout from the base class. Later traverses use the
			// three-slot raw page built below.
			if (TraverseData.CurrentTraverseNum == 1)
			{
				measureDataTool = BaseTraverseMeasureView.GetViewItems1(this.TraverseData, this);
			}
			else
			{
				measureDataTool = GetViewItems2(this);
			}

			this.ListDspData.Add(measureDataTool);
		}

		private static MeasureDataTool GetViewItems2(BaseMeasureView instance)
		{
			// The index fills slots 0 (VA) and 1 (HA) and leaves slot 2 blank. It ends at 3, the
			// number of slots set.
			int index = 0;

			MeasureDataTool measureData = new MeasureDataTool(instance.AnglePrmIO, instance.CoordRes);
			measureData.ListTitleF1[index] = Properties.Resources.Items_VA;
			measureData.MeasureViewItem[index] = MeasureDataTool.MeasureViewItemsType.VA;
			measureData.ListViewType[index++] = MeasureDataTool.MeasureViewType.Angle;

			measureData.ListTitleF1[index] = Properties.Resources.Items_HA;
			measureData.MeasureViewItem[index] = MeasureDataTool.MeasureViewItemsType.HA;
			measureData.ListViewType[index++] = MeasureDataTool.MeasureViewType.Angle;

			measureData.ListTitleF1[index] = string.Empty;
			measureData.MeasureViewItem[index] = MeasureDataTool.MeasureViewItemsType.None;
			measureData.ListViewType[index] = MeasureDataTool.MeasureViewType.None;
			index++;

			measureData.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageRawData;
			measureData.PageTitle = Properties.Resources.MsrPageTitle_Raw;
			return measureData;
		}

		public override void OnAngleChanged()
		{
			try
			{
				base.OnAngleChanged();
				// After the base handling, the display is refreshed from the latest raw reading.
				this.OnAngleChangedMain(TraverseTSRawData);
			}
			catch (Exception err)
			{
				MesBox.ShowUnexpected(err);
			}
		}

		protected override void OnMeasureCompleted(TSRawData tsRawData)
		{
			try
			{
				base.OnMeasureCompleted(tsRawData);
				// With Record type, completion is confirmed automatically by raising the same
				// event as the OK button.
				if ( this.TargetSetData.RecordType == TargetSetData.TargetRecordType.Record )
				{
					this.ButtonOKClick?.Invoke(this, EventArgs.Empty);
				}
			}
			catch (Exception err)
			{
				MesBox.ShowUnexpected(err);
			}
		}
		#endregion // Public Method

		protected override void OnFaceChanged()
		{
			base.OnFaceChanged();

			// Stores the instrument's face in TraverseData, so the title and DoWork's face check
			// both use it.
			TraverseData.FaceDirection = TkFaceDirectionType;
			this.ViewTitle = this.GetTitleStringEx(this.TraverseData.FaceDirection);
		}

		private string GetTitleStringEx(TraverseData.FaceDirectionType faceDirection)
		{
			// The result has the form "<face title>  <re-measure label>", with two spaces between
			// the parts.
			return string.Format("{0}  {1}", GetTitleString(faceDirection), Properties.Resources.CommonTitle_ReMeasure);
		}

		/// <summary>
		/// 基本計測処理
		/// </summary>
		public TraversePage DoWork()
		{
			if ( this.TraverseData != null && TraverseTSRawData != null )
			{
				TraverseData traverseData = this.TraverseData;
				// The live reading is copied into TraverseData before any checks, so it is kept
				// there even on the failure path.
				traverseData.TraverseTSRawData.Copy(TraverseTSRawData);
				TraverseSvyData svyData = traverseData.SvyData;
				TsuikaiTSRawData tRawData = traverseData.TraverseTSRawData;
				// A reading taken on the wrong face skips storing and falls through to the
				// empty/None return.
				if ( BaseTraverseMeasureView.CheckFaceDirection(traverseData.FaceDirection, tRawData) )
				{
					GetSvyData(traverseData, ref tRawData);
					// Marks the record as a retry before it is stored.
					tRawData.RetryData = true;

					if ( AddTsuikaiDataToDBFace2(ref traverseData, this.MsrMode, ref tRawData) == true )
					{
						SurveyTraverse1RMeasureView.WriteToLog_MeasureData(this.DataCenter, tRawData);
						// AddTsuikaiDataToDBFace2 takes traverseData by reference, so SvyData is
						// reassigned to the object captured before the call, and the updated raw
						// data is attached.
						traverseData.SvyData = svyData;
						traverseData.TraverseTSRawData = tRawData;

						TraversePage ret = TraversePage.None;
						// Traverse 1 uses the face/flip rules below. Later traverses use
						// GetNextPage2RL.
						if (this.TraverseData.CurrentTraverseNum == 1)
						{
							ret = GetNextPage1REx(this.MsrMode, ref traverseData);
						}
						else
						{
							ret = GetNextPage2RL(this.MsrMode, ref traverseData);
						}
						this.TraverseData = traverseData;

						this.OnAngleChangedMain(TraverseTSRawData);
						// Clearing happens after the display refresh, so the screen shows the
						// recorded values first.
						ClearMsrData(true);

						MesBox.ShowToast(Properties.Resources.CommonMessage_RecordData, Sound.CommonSound.SKY_Stt);

						return ret;
					}
				}
			}
			// Reached when TraverseData or the reading is missing, the face check fails or the
			// store fails. The reading is emptied and the page does not change.
			TraverseTSRawData.Empty();
			return TraversePage.None;
		}

		/// <summary>
		/// Returns Measure while the current face has unfinished points. Once it is done, returns
		/// Results if GetNextPage1L reports Results, otherwise Flip, for example after finishing
		/// Face1 with Face2 still to measure.
		/// </summary>
		private static TraversePage GetNextPage1REx(TraverseData.MeasureMode msrMode, ref TraverseData traverseData)
		{
			if ( !TraverseDataTool.ChkFaceFinish(traverseData, msrMode, traverseData.FaceDirection) )
			{
				return TraversePage.Measure;
			}
			if (GetNextPage1L(msrMode, ref traverseData) != TraversePage.Results)
			{
				return TraversePage.Flip;
			}
			else
			{
				return TraversePage.Results;
			}
		}
	}
}
