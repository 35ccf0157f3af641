/*
 * Lets the user choose which set (対回) to measure again and prepares the traverse data for it. The
 * choices run from 1 to the count given by TraverseDataTool.GetEndTraverseNum. DoWork shows a
 * warning when auto mode is on, then always runs SetupReMeasureAll. That method switches to
 * re-measure mode, resets the point index, deletes the chosen set's data and turns auto mode off.
 * It then sets a face-adjusted initial horizontal angle on the instrument. DoWork always returns
 * TraversePage.None.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// トラバース 再観測設定。
	/// </summary>
	public class SurveyTraverseReMeeasureSettingsView : BaseView
	{
		public SurveyTraverseReMeeasureSettingsView(TraverseData data)
		{
			TraverseData = data;
			// Initalize reads TraverseData to size the choice list, so the assignment above must
			// come first.
			Initalize();
		}

		private void Initalize()
		{
			ViewList = new List<BaseViewObject>();
			LayoutType = LayoutType.Normal;
			ViewTitle = Resources.SurveyTraverseTitle_Settings;

			int maxNum = TraverseDataTool.GetEndTraverseNum(TraverseData);
			ViewTraverseNum = new View_TraverseNum(maxNum);
			ViewTraverseNum.TextMain = Resources.SurveyTraverseTraverseNum_CountReMsr;
			ViewList.Add(ViewTraverseNum);
		}

		private TraverseData TraverseData { get; set; } = null;

		public View_TraverseNum ViewTraverseNum { get; private set; }

		/// <summary>
		/// init view.
		/// </summary>
		public override void OnInitialzeView()
		{
			var traverseData = TraverseData;
			int maxNum = TraverseDataTool.GetEndTraverseNum(TraverseData);
			// The maximum horizontal difference is recalculated each time the view opens.
			TraverseDataTool.CalcMaxHkakusa(traverseData, maxNum);

			// The last set is preselected.
			ViewTraverseNum.SelectLastStackList();
		}

		/// <summary>
		/// すべて再測開始の処理を実行します。
		/// </summary>
		/// <returns>次の遷移画面</returns>
		public TraversePage DoWork(TSControl tsControl)
		{
			var traverseData = TraverseData;

			if (traverseData != null)
			{
				if (traverseData.AutoMode != TraverseData.AutoModeType.OFF)
				{
					// This is only a warning; the re-measure setup still runs.
					MesBox.ShowWarning(Resources.SurveyTraverseMessage_BeginReMeasure);
				}

				SetupReMeasureAll(ViewTraverseNum.Item, tsControl, ref traverseData);
			}

			return TraversePage.None;
		}

		/// <summary>
		/// 再観測の準備を行う。
		/// </summary>
		/// <param name="tNum">再観測する対回</param>
		/// <param name="tsControl">TS制御</param>
		/// <param name="traverseData">トラバースデータ</param>
		private static void SetupReMeasureAll(int tNum, TSControl tsControl, ref TraverseData traverseData)
		{
			traverseData.MsrMode = TraverseData.MeasureMode.ReMsrTsuikai;
			traverseData.CurrentTraverseNum = tNum;
			//観測 添え字の切り替え  添え字を0に戻す
			traverseData.SvyData.PointIndex = 0;
			//今観測中のデータを削除
			TraverseDataTool.DelTsuikaiData(ref traverseData, traverseData.CurrentTraverseNum);

			// 自動測定モードをオフにする。
			traverseData.AutoMode = TraverseData.AutoModeType.OFF;

			//プリズム焦準を見て、観測値に応じた器械回転をする。
			Angle angle = TraverseAuto.GetInitHAngle(traverseData);

			// Set 1 turns the instrument to face R and records Face1. Set 2 subtracts 90° when the
			// instrument is on face 1, and set 3 when it is on face 2. For example, 30° on set 2
			// at face 1 becomes -60°, and normalization makes it 300°.
			if (tNum == 1)
			{
				//1敷地目なら最初から器械面が正反になるのでその調整
				TraverseAuto.TurnToR(tsControl);
				traverseData.FaceDirection = TraverseData.FaceDirectionType.Face1;
			}
			else if (tNum == 2)
			{
				//器械面状態取得
				if (TSControl.GetAngleFace() == TSControl.AngleFace.ANGLE_FACE1)
				{
					angle -= (Angle)(Math.PI / 2);
				}
			}
			else if (tNum == 3)
			{
				//器械面状態取得
				if (TSControl.GetAngleFace() == TSControl.AngleFace.ANGLE_FACE2)
				{
					angle -= (Angle)(Math.PI / 2);
				}
			}


			//求めたプリズム測角値を0以上の値に正規化して保存
			angle = Angle.Normalization(angle);
			traverseData.SvyData.InitHAngle = Angle.Normalization(angle);
			// The angle is sent to the instrument only when a TS control is given.
			tsControl?.SetHAngle(traverseData.SvyData.InitHAngle);
		}

		public class View_TraverseNum : ViewObject
		{
			public View_TraverseNum(int traverseNum)
			{
				// Counts 1 to 3 give that many choices; any other count leaves the list empty.
				switch (traverseNum)
				{
					case 1:
						StackList.Add(GetSelectItemData(1));
						break;
					case 2:
						StackList.Add(GetSelectItemData(1));
						StackList.Add(GetSelectItemData(2));
						break;
					case 3:
						StackList.Add(GetSelectItemData(1));
						StackList.Add(GetSelectItemData(2));
						StackList.Add(GetSelectItemData(3));
						break;
				}
				ViewControlType = ViewControlType.Select;
			}

			private static SelectItemData GetSelectItemData(int type)
			{
				return new SelectItemData(type, ToString(type));
			}

			public new int Item
			{
				// The selected item's data is read back as the set number.
				get { return (int)SelectItemData.Data; }
				set { SetData(value, ToString(value)); }
			}

			/// <summary>
			/// Returns the text of the current selection.
			/// </summary>
			public override string ToString()
			{
				return SelectItemData.Text;
			}

			private static string ToString(int type)
			{
				switch (type)
				{
					// Only 0 to 3 get a formatted label; any other value gives an empty string.
					case 0:
					case 1:
					case 2:
					case 3:
						return string.Format(Resources.SurveyTraverseTraverseNum_Count, type);
				}
				return string.Empty;
			}
		}
	}
}
