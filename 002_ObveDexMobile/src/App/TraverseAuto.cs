/*
 * Drives a total station through an automatic traverse observation sequence. After construction
 * and AllInitialize, each AutoTurnAll or AutoHalfTurn call picks the next target from the survey
 * data, using the current set number (1 to 3) and telescope face, and turns the instrument toward
 * it; at the end of a set, AutoTurnAll instead advances the set and resets the horizontal angle,
 * or flips the face. StarMsr then starts distance readings that OnEdmDataReceived collects, or
 * arms OnAngleChanged to record angles only. The chosen target, the raw-data buffer and the
 * reading counters are shared instance state that these calls pass along in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	public class TraverseAuto
	{
		#region プロパティ

		//Data
		private AutoFocusPrmIO AutoFocusPrm { get; set; } = new AutoFocusPrmIO();

		//参照
		private TraverseData TraverseData { get; set; }
		/// <summary>
		/// Instrument handle; every command sent through it is guarded by IsOK except the static
		/// face queries, the settling wait and the distance-start setup.
		/// </summary>
		private TSControl TSControl { get; set; }
		/// <summary>
		/// Target chosen by the last successful turn; StarMsr, OnAngleChanged and OnEdmDataReceived
		/// all read it, so a turn has to come first.
		/// </summary>
		private TraversePointData TraversePointData { get; set; }

		//Measure
		private int Dokuteisuu { get; set; }
		/// <summary>
		/// Distance readings received since StarMsr; the point is recorded when this reaches
		/// Dokuteisuu.
		/// </summary>
		private int MeasureCount { get; set; }

		// 自動回転で取得するデータ
		private int AllPointNumber { get; set; }
		/// <summary>
		/// Incremented once per recorded point and compared with AllPointNumber, which
		/// AllInitialize computes.
		/// </summary>
		private int RecorededPointNumber { get; set; }

		//計測中の点情報
		private TsuikaiTSRawData TraverseTSRawData { get; set; }

		//設定SV
		private TraverseConformPrm TraverseConformPrm { get; set; }

		/// <summary>
		/// For example, with 6 observations remaining at AllInitialize, this turns true after the
		/// sixth record; if more records than counted are made, the difference goes negative and
		/// this stays false.
		/// </summary>
		public bool IsCompleated => AllPointNumber - RecorededPointNumber == 0;

		/// <summary>
		/// Reset by AllInitialize and StarMsr, and set after each record, so callers can poll for
		/// completion of the current point.
		/// </summary>
		public bool IsRecored { get; set; }

		/// <summary>
		/// Null until StarMsr runs; false when distance readings were started, true when only
		/// angles are to be recorded by OnAngleChanged.
		/// </summary>
		public bool? IsAngle { get; set; }
		#endregion プロパティ

		#region 見通し前後半回回転
		/// <summary>
		/// The conform parameters are captured once here, so later changes to
		/// traverseData.CurrentTraverseConformPrm are not seen by this instance.
		/// </summary>
		public TraverseAuto(TraverseData traverseData, TSControl tsControl)
		{
			TraverseData = traverseData;
			TSControl = tsControl;

			TraverseTSRawData = new TsuikaiTSRawData();
			TraverseConformPrm = traverseData.CurrentTraverseConformPrm;

			AutoFocusPrm.Read();
		}

		/// <summary>
		/// Turns for the current set, with autofocus taken from the stored settings. The target is
		/// replaced only on success; on failure the previous target stays in place.
		/// </summary>
		public bool AutoHalfTurn()
		{
			var tsControl = TSControl;
			var traverseData = TraverseData;

			var traversePointData = new TraversePointData();
			if (AutoTurnCore(ref traverseData, tsControl, TraverseConformPrm, AutoFocusPrm.TraverseAF, ref traversePointData))
			{
				TraversePointData = traversePointData;
				return true;
			}
			return false;
		}
		#endregion 見通し前後半回回転

		#region 自動回転全点
		#region 計測回転
		/// <summary>
		/// Returns true when the automatic sequence should stop (a remeasure is needed, or the
		/// horizontal angle could not be set) and false otherwise, including when a Measure turn
		/// fails. The page returned by GetNextPage2RL decides between turning, closing the set, or
		/// flipping.
		/// </summary>
		public bool AutoTurnAll()
		{
			var tsControl = TSControl;
			var traverseData = TraverseData;

			var nextPage = BaseTraverseMeasureFace2View.GetNextPage2RL(TraverseData.MeasureMode.Normal, ref traverseData);
			

			switch (nextPage)
			{
				case TraversePage.Measure:

					var traversePointData = new TraversePointData();
					if (AutoTurnCore(ref traverseData, tsControl, TraverseConformPrm, false, ref traversePointData))
					{
						TraversePointData = traversePointData;
					}
					break;

				case TraversePage.Results:

					// Results are recalculated first, so a set that needs remeasuring halts here
					// before the set number is advanced.
					if (IsReMeasure(ref traverseData)) return true;

					if (!AutoAll_TraverseNumUpAndSetHAngle(tsControl, ref traverseData))
					{
						MesBox.ShowError(Properties.Resources.StationMessage_FailedHASetting);
						return true;
					}
					// Only selects and stores the next target; no turn command is issued in this
					// branch.
					TraversePointData = SearchNextPoint(ref traverseData, traverseData.FaceDirection, TraverseConformPrm);
					return false;

				case TraversePage.Flip:

					AutoAll_Flip(tsControl, ref traverseData);

					TraversePointData = SearchNextPoint(ref traverseData, traverseData.FaceDirection, TraverseConformPrm);

					return false;

				default:

					//Do not anything
					break;
			}
			return false;
		}

		/// <summary>
		/// Null-safe check that the instrument is connected; it guards the turn, flip, angle-set
		/// and angle-update calls.
		/// </summary>
		private static bool IsOK(TSControl tsControl)
		{
			return tsControl != null && tsControl.ConnectionState == TSControl.TConnectionState.Connected;
		}

		/// <summary>
		/// Returns true as soon as a turn has been requested, even when the instrument is not
		/// connected, because TurnToMain then silently does nothing. Focus is driven only when the
		/// caller asks for it and the autofocus package is licensed.
		/// </summary>
		private static bool AutoTurnCore(ref TraverseData traverseData, TSControl tsControl, TraverseConformPrm traverseConformPrm, bool isAutoFocus, ref TraversePointData currentPointData)
		{
			var ha = Angle.DataEmpty;
			var va = Angle.DataEmpty;

			if (GetNextPointData(ref traverseData, traverseConformPrm, ref currentPointData, ref ha, ref va) && currentPointData != null)
			{
				//オートフォーカス
				if (isAutoFocus)
				{
					if (AppPackageTool.CheckPackage(AppPackage.AutoFocus))
					{
						// Focus uses the slope distance of the point's first observation.
						var distance = GetFocusToPosition(currentPointData);
						if (tsControl != null)
						{
							tsControl.FocusPositionControl = (double)distance;
						}
					}
				}

				TurnToMain(tsControl, ha, va);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the instrument's current face, then searches on the opposite face when that face
		/// is finished and ChkTurn requires a turn. Any exception thrown while searching or
		/// computing angles is turned into a false result.
		/// </summary>
		private static bool GetNextPointData(ref TraverseData traverseData, TraverseConformPrm traverseConformPrm, ref TraversePointData currentPointData, ref Angle ha, ref Angle va)
		{
			try
			{
				var fMode = TSControl.GetAngleFace();
				var faceDirection = (TraverseData.FaceDirectionType)fMode;

				//前半終り かつ 後半へ回転が必要
				if (ChkFaceFinish(traverseData, faceDirection) && ChkTurn(traverseData))
				{
					//後半 → 前半
					faceDirection = (TraverseData.FaceDirectionType)(fMode == TSControl.AngleFace.ANGLE_FACE2 ? TSControl.AngleFace.ANGLE_FACE1 : TSControl.AngleFace.ANGLE_FACE2);

				}

				currentPointData = SearchNextPoint(ref traverseData, faceDirection, traverseConformPrm);	

				return CalcDirectionPoint(traverseData, currentPointData, out ha, out va);
			}
			catch 
			{
				return false;
			}
		}

		/// <summary>
		/// Delegates to the shared tool, using the current measure mode.
		/// </summary>
		private static bool ChkFaceFinish(TraverseData traverseData, TraverseData.FaceDirectionType faceDirection)
		{
			var tm = traverseData.MsrMode;
			return TraverseDataTool.ChkFaceFinish(traverseData, tm, faceDirection);
		}

		/// <summary>
		/// Returns DataEmpty for a null point, a missing first observation, or a first observation
		/// without a slope distance.
		/// </summary>
		private static Distance GetFocusToPosition(TraversePointData traversePointData)
		{
			if (traversePointData != null)
			{
				var data = Util.Find(traversePointData.PointItemList, 0);
				if (data != null)
				{
					if (!data.SDistance1R.HasValue) return Distance.DataEmpty;
					
					return data.SDistance1R;
				}

			}
			return Distance.DataEmpty;
		}

		/// <summary>
		/// Collects every eligible point whose horizontal angle for this set and face is not yet
		/// recorded, then takes the last candidate when isBack is true and the first otherwise.
		/// isBack is set by the last candidate added. Falls back to index 0 when nothing matches,
		/// when the set number is above 3 (no branch adds), or when the chosen item is not in
		/// PointDataList. PointIndex is written as a side effect.
		/// </summary>
		private static TraversePointData SearchNextPoint(ref TraverseData traverseData, TraverseData.FaceDirectionType faceDirection, TraverseConformPrm traverseConformPrm)
		{
			var currntTsuikai = traverseData.CurrentTraverseNum;
			var hangleIndex = traverseData.CurrentTraverseNum - 1;
			
			var matchedPointIndex = -1;

			List<TraversePointData> list = null;
			var isBack = false;

			for (var j = 0; j < traverseData.SvyData.PointDataList.Count; j++)
			{
				var pointData = traverseData.SvyData.PointDataList[j];

				if (!ChkTsuikaiNum(traverseData, currntTsuikai, pointData, traverseConformPrm))
				{
					continue;
				}

				// In remeasure mode the first point is replaced by the back-sight entry of the
				// same survey type; an out-of-range index keeps the original entry.
				if (j == 0 && traverseData.MsrMode == TraverseData.MeasureMode.ReMsrTsuikai)
				{
					var tkBold = GetBkKubunIndex(traverseData, traverseConformPrm.TkSurveyType);
					if (tkBold < traverseData.SvyData.PointBackList.Count) pointData = traverseData.SvyData.PointBackList[tkBold];
				}

				// Skips points already observed on this face in this set.
				if (pointData.ChkItemHangle(hangleIndex, faceDirection)) continue;

				if (currntTsuikai == 1) //初回
				{
					AddList(pointData, ref list);
					isBack = true;
					continue;
				} else if (currntTsuikai == 2) //2回目
				{
					AddList(pointData, ref list);
					isBack = faceDirection != TraverseData.FaceDirectionType.Face2; //逆転を処理する都合上2回目は後半を実施しない
					continue;
				} else if (currntTsuikai == 3) //3回目
				{
					AddList(pointData, ref list);
					// Set 3 reverses the order used in set 2: it starts from the first candidate
					// on Face1 and from the last on other faces.
					isBack = faceDirection != TraverseData.FaceDirectionType.Face1;
					continue;
				}
				
			}

			if (list != null && list.Count > 0)
			{
				// For example, in set 2 on Face2 with candidates 3, 5 and 6, point 3 is chosen; on
				// Face1, point 6.
				var index = isBack ? list.Count -1 : 0;
				var matchedItem = list[index];

				// Matching is by reference, so a back-sight entry substituted above is not found
				// and ends up at index 0.
				matchedPointIndex = traverseData.SvyData.PointDataList.FindIndex(input => input == matchedItem);
			}
			
			if (matchedPointIndex < 0) matchedPointIndex = 0;

			traverseData.SvyData.PointIndex = matchedPointIndex;

			var currentPointData = traverseData.SvyData.PointDataList[matchedPointIndex];
			// Applies the same back-sight substitution to the returned point as in the loop.
			if (matchedPointIndex == 0 && traverseData.MsrMode == TraverseData.MeasureMode.ReMsrTsuikai)
			{
				var tkBold = GetBkKubunIndex(traverseData, traverseConformPrm.TkSurveyType);
				if (tkBold < traverseData.SvyData.PointBackList.Count) currentPointData = traverseData.SvyData.PointBackList[tkBold];
			}

			traverseData.TraverseConformPrmList.Find(prm => prm.TkSurveyType == currentPointData.TkSurveyType);

			return currentPointData;
		}

		/// <summary>
		/// Creates the list lazily; a null input leaves the list null, which SearchNextPoint treats
		/// as no match.
		/// </summary>
		private static bool AddList(TraversePointData input, ref List<TraversePointData> list)
		{
			if (input != null)
			{
				if (list == null) list = new List<TraversePointData>();

				list.Add(input);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The caller bounds-checks the returned index against PointBackList before using it.
		/// </summary>
		private static int GetBkKubunIndex(TraverseData traverseData, TkSurveyType tkSurveyType)
		{
			var list = traverseData.SvyData.PointBackList;
			return TraverseDataTool.GetBkKubunIndex(tkSurveyType, list);
		}

		/// <summary>
		/// A point is eligible when check points are limited to set 1 and the set number does not
		/// exceed TraverseNumH. In remeasure mode the survey type must also match, except for the
		/// first point. Otherwise the point's type must have a conform entry; a missing entry
		/// excludes it. For example, with TraverseNumH 2 every point is excluded in set 3.
		/// </summary>
		private static bool ChkTsuikaiNum(TraverseData traverseData, int tsuikaiNum, TraversePointData pointData, TraverseConformPrm traverseConformPrm)
		{
			//変化点は1次計測しない
			if (pointData.PointType == TkPointType.Check && tsuikaiNum > 1) return false;

			//再計測追加 
			if (traverseData.MsrMode == TraverseData.MeasureMode.ReMsrTsuikai)
			{
				//指定経路名でも 最初の点は例外的に処理
				if (pointData.TkSurveyType != traverseConformPrm.TkSurveyType && pointData != traverseData.SvyData.PointDataList[0]) return false;

				if (traverseConformPrm.TraverseNumH < tsuikaiNum) return false;

			}
			else //機械高0再計測
			{
				var list = traverseData.TraverseConformPrmList;
				var prm = list.Find(input => input.TkSurveyType == pointData.TkSurveyType);
				if (prm != null)
				{
					if (prm.TraverseNumH < tsuikaiNum) return false;

				}
				else
				{
					return false;
				}

			}
			return true;
		}

		/// <summary>
		/// If one face is already observed in this set, the target is the same direction on the
		/// other face: HA + π and VA = 2π − VA. For example, HAngleR 30° and VAngleR 85° give 210°
		/// and 275°. If neither face is observed, the first point uses InitHAngle. Other points add
		/// their set-1 angle from the back-sight to the first point's reading for the new set.
		/// </summary>
		private static bool CalcDirectionPoint(TraverseData traverseData, TraversePointData currentPointData, out Angle ha, out Angle va)
		{
			ha = va = Angle.DataEmpty;

			if (traverseData != null && currentPointData != null)
			{
				var index = traverseData.CurrentTraverseNum - 1;

				var angleData = Util.Find(currentPointData.PointItemList, index);
				if (angleData != null)
				{
					if (currentPointData.ChkItemHangle(index, TraverseData.FaceDirectionType.Face1))
					{
						ha = angleData.HAngleR + (Angle)Math.PI;
						ha = ha.Normalization();
						va = (Angle)(2 * Math.PI) - angleData.VAngleR;
						va = va.Normalization();
					}
					else if (currentPointData.ChkItemHangle(index, TraverseData.FaceDirectionType.Face2))
					{
						ha = angleData.HAngleL + (Angle)Math.PI;
						ha = ha.Normalization();
						va = (Angle)(2 * Math.PI) - angleData.VAngleL;
						va = va.Normalization();
					}
					else
					{

						var firstPoint = Util.Find(traverseData.SvyData.PointDataList, 0);
						var firstPointItem = Util.Find(currentPointData.PointItemList, 0);
						var firstPointBs = Util.Find(firstPoint.PointItemList, 0);

						if (traverseData.CurrentTraverseNum == 2)
						{
							//最初の計測点
							if (currentPointData == firstPoint)
							{
								ha = traverseData.SvyData.InitHAngle;
								ha = ha.Normalization();

							}
							else
							{
								var _firstHangle = Util.Find(firstPoint.PointItemList, 1);
								if (_firstHangle.HAngleL.HasValue)
								{
									// Worked example: the point's set-1 HA of 50° minus the
									// back-sight's 10° gives 40°; added to the first point's set-2
									// left HA of 100°, this gives 140°.
									var data = firstPointItem.HAngleR - firstPointBs.HAngleR;
									var diff_ha = data.Normalization();
									
									data = _firstHangle.HAngleL + diff_ha;
									ha = data.Normalization();
								}else
								{
									ha = traverseData.SvyData.InitHAngle;
									ha = ha.Normalization();
								}
							}

							va = firstPointItem.VAngleL;

						}
						else
						{
							//最初の計測点
							if (currentPointData == firstPoint)
							{
								ha = traverseData.SvyData.InitHAngle;
								ha = ha.Normalization();

							}
							else
							{
								var _firstHangle = Util.Find(firstPoint.PointItemList, 2);
								if (_firstHangle.HAngleR.HasValue)
								{
									var data = firstPointItem.HAngleR - firstPointBs.HAngleR;
									var diff_ha = data.Normalization();

									data = _firstHangle.HAngleR + diff_ha;
									ha = data.Normalization();
								}else
								{
									ha = traverseData.SvyData.InitHAngle;
									ha = ha.Normalization();
								}
							}
							va = firstPointItem.VAngleR;
						}

					}
				}

			}
			// Success requires both angles to have values; if no branch assigned them, they stay
			// at Angle.DataEmpty.
			return ha.HasValue && va.HasValue;
		}

		/// <summary>
		/// Decides whether a face change is needed. In set 1 on FACE1, normal mode always turns,
		/// while remeasure mode turns only once face 1 is finished. With nothing finished yet, set
		/// 2 turns away from FACE1 and set 3 away from FACE2. Otherwise it turns whenever the
		/// instrument sits on a face that is already finished.
		/// </summary>
		private static bool ChkTurn(TraverseData traverseData)
		{
			var doTurn = false;
			var fMode = TSControl.GetAngleFace();

			//最初は
			if (traverseData.CurrentTraverseNum == 1 && fMode == TSControl.AngleFace.ANGLE_FACE1)
			{
				if (traverseData.MsrMode == TraverseData.MeasureMode.Normal ||
				    traverseData.MsrMode == TraverseData.MeasureMode.ReMsrTsuikai && ChkFaceFinish(traverseData, TraverseData.FaceDirectionType.Face1))
				{
					//回転
					doTurn = true;
				}
			}
			else
			{
				//未measure Face1, Face2
				if (!ChkFaceFinish(traverseData, TraverseData.FaceDirectionType.Face1) && !ChkFaceFinish(traverseData, TraverseData.FaceDirectionType.Face2))
				{
					if (traverseData.CurrentTraverseNum == 2 && fMode == TSControl.AngleFace.ANGLE_FACE1)
					{
						doTurn = true;
					}
					if (traverseData.CurrentTraverseNum == 3 && fMode == TSControl.AngleFace.ANGLE_FACE2)
					{
						doTurn = true;
					}
				}
				else //計測済みデータがある
				{
					if (ChkFaceFinish(traverseData, TraverseData.FaceDirectionType.Face2) && fMode == TSControl.AngleFace.ANGLE_FACE2)
					{
						doTurn = true;
					}
					if (ChkFaceFinish(traverseData, TraverseData.FaceDirectionType.Face1) && fMode == TSControl.AngleFace.ANGLE_FACE1)
					{
						doTurn = true;
					}
				}
			}

			return doTurn;
		}
		#endregion 計測回転

		#region 回転後再計測チェック
		/// <summary>
		/// Modifies traverseData by re-running the calculations before checking the result for the
		/// current survey type.
		/// </summary>
		private static bool IsReMeasure(ref TraverseData traverseData)
		{
			TraverseDataTool.InitializeCalc(ref traverseData);
			TraverseDataTool.CalTuiKakusa(ref traverseData);

			return IsReMeasureMain(traverseData);
		}

		private static bool IsReMeasureMain(TraverseData traverseData)
		{
			var result = traverseData.SvyData.ResultDataList.Find(input => input.TkSurveyType == traverseData.CurrentTkSurveyType);
			
			// No result for the current survey type counts as no remeasure.
			return result != null && result.IsReMeasure();
		}
		#endregion 再計測チェック

		#endregion 自動回転全点

		#region プロジェクト情報算出関係

		/// <summary>
		/// Must run before the first turn. It enables angle updates when connected and resets the
		/// progress counters and flag.
		/// </summary>
		public void AllInitialize()
		{
			if (IsOK(TSControl))
			{
				TSControl.AngleUpdateEnabled = true;
			}

			AllPointNumber = GetCountMeasureRestPoint(TraverseData, TraverseConformPrm);
			RecorededPointNumber = 0;

			IsRecored = false;
		}

		private static int GetCountMeasureRestPoint(TraverseData traverseData, TraverseConformPrm traverseConformPrm)
		{
			var count = 0;
			foreach (var stationData in traverseData.SvyData.PointDataList)
			{
				count += GetCountMeasureRestPointOnDirection(traverseData, stationData, traverseConformPrm);
			}

			return count;
		}

		/// <summary>
		/// In remeasure mode, only points of the configured type and the first point count: 2 when
		/// neither face is observed in this set, 1 when one is, 0 when both are, and 0 for check
		/// points after set 1. In normal mode the count is TraverseNumH × 2 minus every recorded
		/// horizontal angle, for example 3 × 2 − 4 = 2. Check points count only their first
		/// observation against 2. Other modes count 0.
		/// </summary>
		private static int GetCountMeasureRestPointOnDirection(TraverseData traverseData, TraversePointData pointData, TraverseConformPrm traverseConformPrm)
		{
			var count = 0;

			if (traverseData.MsrMode == TraverseData.MeasureMode.ReMsrTsuikai)
			{
				if (pointData.TkSurveyType == traverseConformPrm.TkSurveyType || pointData == traverseData.SvyData.PointDataList[0])
				{
					if (pointData.PointType == TkPointType.Check && traverseData.CurrentTraverseNum > 1)
					{
						count = 0;
						
					}
					else if (!pointData.ChkItemHangle(traverseData.CurrentTraverseNum - 1, TraverseData.FaceDirectionType.Face1) &&
					         !pointData.ChkItemHangle(traverseData.CurrentTraverseNum - 1, TraverseData.FaceDirectionType.Face2))
					{
						count = 2;
					}
					else if (pointData.ChkItemHangle(traverseData.CurrentTraverseNum - 1, TraverseData.FaceDirectionType.Face1) &&
					         pointData.ChkItemHangle(traverseData.CurrentTraverseNum - 1, TraverseData.FaceDirectionType.Face2))
					{
						count = 0;

					}
					else
					{
						count = 1;
					}
				}
			}
			else if (traverseData.MsrMode == TraverseData.MeasureMode.Normal)
			{
				var prm = traverseData.TraverseConformPrmList.Find(input => input.TkSurveyType == pointData.TkSurveyType);
				if (prm != null && prm.TraverseNumH > 0)
				{
					var calcCount = 0;
					foreach (var item in pointData.PointItemList)
					{
						if (item.HAngleR.HasValue) calcCount += 1;
						if (item.HAngleL.HasValue) calcCount += 1;

						//変化点は1次のみ
						if (pointData.PointType == TkPointType.Check) break;
					}

					if (pointData.PointType == TkPointType.Check)
					{
						count = 2 - calcCount;
					}
					else
					{
						count = (prm.TraverseNumH * 2) - calcCount;
					}
				}
			}
			return count;
		}

		#endregion プロジェクト情報算出関係

		#region 自動計測関係

		/// <summary>
		/// Waits for the horizontal angle to settle, then either starts distance readings and
		/// returns their count, or returns 0 and arms angle-only recording.
		/// </summary>
		public async Task<int> StarMsr()
		{
			await WaitHA10Sec(TSControl);

			IsRecored = false;
			MeasureCount = 0;

			var followingMeasurCount = GetMsrCount(TraverseData, TraversePointData);

			Dokuteisuu = followingMeasurCount;

			//自動計測
			if (followingMeasurCount != 0)
			{
				IsAngle = false;
				var tsControl = TSControl;

				// Clears the buffer so readings from the previous point do not mix into this one.
				TraverseTSRawData.Empty();

				if (IsOK(TSControl))
				{
					// When not connected, no reading starts but the count is still returned, so
					// OnEdmDataReceived never fires.
					MeasureStartDist(followingMeasurCount, TraversePointData.Accuracy, TraversePointData.TargetType, ref tsControl);
				}

				return followingMeasurCount;

			}

			//角度のみ（距離しない）
			IsAngle = true;

			return followingMeasurCount;

		}

		/// <summary>
		/// Forces an angle-only observation when the point's first observation has no slope
		/// distance.
		/// </summary>
		private static int GetMsrCount(TraverseData traversData, TraversePointData currentPointData)
		{
			var count = GetAutoMsrCountMain(traversData);
			if (count > 0 && currentPointData != null)
			{
				if (!currentPointData.PointItemList[0].SDistance1R.HasValue) count = 0;
			}
			return count;

		}

		/// <summary>
		/// Distances are read only in set 1 and only when SdSetNum is 2; the count is then
		/// SdDokuteiNum.
		/// </summary>
		private static int GetAutoMsrCountMain(TraverseData traverseData)
		{
			if (traverseData.CurrentTraverseNum == 1
				&& traverseData.CurrentTraverseConformPrm.SdSetNum == 2)
			{
				return traverseData.CurrentTraverseConformPrm.SdDokuteiNum;

			}
			return 0;
		}

		/// <summary>
		/// Accurate maps to accurate mode, and Normal, coarse or any other value to normal mode.
		/// Reflectorless and Target15 select TARGET_DR; every other target keeps TARGET_PR.
		/// </summary>
		private static void MeasureStartDist(int averageCount, MeasureAccuracy Accuracy, MeasureTarget tragetType, ref TSControl tsControl)
		{
			var msrMode = TSControl.MsrMode.MSR_NORMAL;
			var targetMode = TSControl.MsrTarget.TARGET_PR;
			switch (Accuracy)
			{
				case MeasureAccuracy.Accurate:

					msrMode = TSControl.MsrMode.MSR_ACCURATE;
					break;

				case MeasureAccuracy.Normal:
				case MeasureAccuracy.coarse:

					msrMode = TSControl.MsrMode.MSR_NORMAL;
					break;

				default:
					//Do not anything
					break;
			}

			switch (tragetType)
			{
				case MeasureTarget.Reflectorless:
				case MeasureTarget.Target15:
					{
						targetMode = TSControl.MsrTarget.TARGET_DR;
					}
					break;
			}

			tsControl.AverageCount = averageCount;
			tsControl.TargetType = targetMode;
			TSControl.MeasureStartDist(msrMode, targetMode, false);

		}

		/// <summary>
		/// Records only when no distance readings were requested, a target exists and StarMsr chose
		/// angle-only mode. It waits for the angle to settle and then stores the current HA and VA
		/// with an empty distance.
		/// </summary>
		public async Task OnAngleChanged()
		{
			if (Dokuteisuu == 0 && TraversePointData != null)
			{
				//計測点が無い場合は自動記録
				if (IsAngle ?? false)
				{
					await WaitHA10Sec(TSControl);

					var measureDistData = new TSControl.TMeasureDistData { HA = TSControl.MeasureAngleData.HA, VA = TSControl.MeasureAngleData.VA, SD = Distance.DataEmpty };
					var traverseTsRawData = TraverseTSRawData;
					SetTSRawData(measureDistData, TraversePointData, TraverseData.TraverseStation, Dokuteisuu, 0, ref traverseTsRawData);
					RecordData(TraverseData, TraverseData.MeasureMode.Normal, traverseTsRawData);
					Sound.Play(Sound.CommonSound.SKY_Stt);
					RecorededPointNumber++;
					IsRecored = true;
				}
			}
		}

		/// <summary>
		/// The first reading (count 0) fills the whole record from the reading, the point and the
		/// station settings, with an empty second distance. The second reading supplies the second
		/// slope distance, and angles only if they are still missing. Later readings change
		/// nothing. When dokuteisuu is 0, the distance is always emptied.
		/// </summary>
		private static void SetTSRawData(TSControl.TMeasureDistData measureDistData, TraversePointData traversePointData, TsuikaiStation traverseStation, int dokuteisuu, int measureCount, ref TsuikaiTSRawData traverseTSRawData)
		{
			if (dokuteisuu == 0)
			{
				measureDistData.SD = Distance.DataEmpty;
			}

			if (measureCount == 0)
			{
				traverseTSRawData.SetData(measureDistData.HA, measureDistData.VA, measureDistData.SD, traversePointData.TargetHeight);
				traverseTSRawData.SetSlopeDistance2(Distance.DataEmpty);
				traverseTSRawData.SetTemperature(traverseStation.Temparature);
				traverseTSRawData.SetPressure(traverseStation.Pressure);
				traverseTSRawData.SetPrismConst(traversePointData.PrismConst);
				traverseTSRawData.SetPPM(traverseStation.PPM);
				traverseTSRawData.SetAccuracy(traversePointData.Accuracy);
				traverseTSRawData.SetTargetType(traversePointData.TargetType);
				traverseTSRawData.SetTimeStamp(DateTime.UtcNow);

			}
			else if (measureCount == 1)
			{
				if (!traverseTSRawData.HorizontalAngle.HasValue) traverseTSRawData.SetAngle(measureDistData.HA, measureDistData.VA);
				traverseTSRawData.SetSlopeDistance2(measureDistData.SD);

			}
		}

		/// <summary>
		/// Copies the readings into the shared buffer, derives the survey values, stores them in
		/// the database and writes the log, in that order.
		/// </summary>
		private static bool RecordData(TraverseData traverseData, TraverseData.MeasureMode msrMode, TsuikaiTSRawData inputTSRawData)
		{
			traverseData.TraverseTSRawData.Copy(inputTSRawData);

			//2次計測最終の算出
			var tsRawData = traverseData.TraverseTSRawData;
			BaseTraverseMeasureFace2View.GetSvyData(traverseData, ref tsRawData);

			var result = BaseTraverseMeasureFace2View.AddTsuikaiDataToDBFace2(ref traverseData, msrMode, ref tsRawData);

			//Log出力
			SurveyTraverse1RMeasureView.WriteToLog_MeasureData(traverseData.DataCenter, tsRawData);
			return result;
		}

		/// <summary>
		/// Waits 2 s, then up to five times every 500 ms compares the horizontal angle with the
		/// previous reading. It returns true as soon as the change is at most 10 arc seconds, and
		/// false after about 4.5 s without settling.
		/// </summary>
		private static async Task<bool> WaitHA10Sec(TSControl tsControl)
		{
			await Task.Delay(2000);

			var ha1 = tsControl.MeasureAngleData.HA;

			for (var i = 0; i < 5; i++)
			{
				await Task.Delay(500);

				var ha2 = tsControl.GetHAngle();
				// Converts the radian difference to degrees: difference / π × 180.
				var haDiff = ((ha1 - ha2).Normalization() / (Angle)Math.PI * (Angle)180.0);

				var ta = 0.002777777777777778; //TA =10/3600° 
				if ((double)haDiff <= ta) return true;

				ha1 = ha2;
			}

			return false;
		}

		/// <summary>
		/// Called once per distance reading. With Dokuteisuu 2, the first call fills the record,
		/// the second adds the second distance, and MeasureCount then reaches 2, so the point is
		/// recorded and readings stop.
		/// </summary>
		public void OnEdmDataReceived()
		{

			var rTsRawData = TraverseTSRawData;

			SetTSRawData(TSControl.MeasureDistData, TraversePointData, TraverseData.TraverseStation, Dokuteisuu, MeasureCount, ref rTsRawData);

			MeasureCount++;
			Sound.Play(Sound.CommonSound.Measure);

			if (MeasureCount == Dokuteisuu)
			{
				RecordData(TraverseData, TraverseData.MeasureMode.Normal, rTsRawData);

				Sound.Play(Sound.CommonSound.SKY_Stt);
				RecorededPointNumber ++;
				IsRecored = true;

				TSControl.MeasureStopDist();
			}
		}
		#endregion 自動計測関係

		#region 自動回転設定および回転

		/// <summary>
		/// The set number is incremented and the success flag written before any check, so both
		/// stay changed when this returns false. On valid start angles it stores the face and the
		/// new initial angle, then sets the instrument's horizontal angle.
		/// </summary>
		public static bool AutoAll_TraverseNumUpAndSetHAngle(TSControl tsControl, ref TraverseData traverseData)
		{
			//回転方向算出
			var faceDirection = TraverseData.FaceDirectionType.None;

			traverseData.IncrementCurrentTraverseNum();
			TraverseDataTool.PutSuccesFlag(traverseData);

			var rawData = TraverseDataTool.CalStartAngle(traverseData, TraverseData.MeasureMode.Normal, ref faceDirection);
			if (rawData != null)
			{
				if (rawData.HorizontalAngle.HasValue)
				{
					if (rawData.VerticalAngle.HasValue)
					{
						traverseData.FaceDirection = faceDirection;
						
						traverseData.SvyData.InitHAngle = GetInitHAngle(traverseData);

						return IsOK(tsControl) && tsControl.SetHAngle(traverseData.SvyData.InitHAngle);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Does nothing unless the computed start angles have both horizontal and vertical values;
		/// otherwise it stores them with the face and flips.
		/// </summary>
		public static void AutoAll_Flip(TSControl tsControl, ref TraverseData traverseData)
		{
			//回転方向算出
			var faceDirection = TraverseData.FaceDirectionType.None;

			var rawData = TraverseDataTool.CalStartAngle(traverseData, TraverseData.MeasureMode.Normal, ref faceDirection);
			//算出したデータが取得できていれば
			if (rawData != null)
			{
				if (rawData.HorizontalAngle.HasValue)
				{
					if (rawData.VerticalAngle.HasValue)
					{
						traverseData.TraverseTSRawData.Copy(rawData);
						traverseData.FaceDirection = faceDirection;
						Flip(tsControl);
					}
				}
			}
		}

		/// <summary>
		/// Set 1 always returns 0. Set 2 uses the 2H or 3H start angle, chosen by TraverseNumH; set
		/// 3 uses the 3H start angle. Any other set keeps the stored InitHAngle.
		/// </summary>
		public static Angle GetInitHAngle(TraverseData traverseData)
		{
			var initHA = traverseData.SvyData.InitHAngle;
			var traverseConfile = new TraverseConformPrmIO(traverseData.JPGrade);

			traverseConfile.ReadStartHA();

			if (traverseData.CurrentTraverseNum == 1)
			{
				return (Angle)0.0;
			}

			if (traverseData.CurrentTraverseNum == 2)
			{
				if (traverseData.CurrentTraverseConformPrm.TraverseNumH == 2)
				{
					initHA = traverseConfile.Start2HAfor2H;
				}
				else
				{
					initHA = traverseConfile.Start2HAfor3H;
				}
			}
			else if (traverseData.CurrentTraverseNum == 3)
			{
				initHA = traverseConfile.Start3HAfor3H;
			}

			return initHA;
		}

		public static void Flip(TSControl tsControl)
		{
			if (IsOK(tsControl)) tsControl.Flip(true, null);
		}

		/// <summary>
		/// Flips only when the instrument reports FACE2.
		/// </summary>
		public static void TurnToR(TSControl tsControl)
		{
			if (IsOK(tsControl) && TSControl.GetAngleFace() == TSControl.AngleFace.ANGLE_FACE2) tsControl.Flip(true, null);
		}

		/// <summary>
		/// Aims at the computed angles when connected; when not connected, it silently does
		/// nothing.
		/// </summary>
		private static void TurnToMain(TSControl tsControl, Angle ha, Angle va)
		{
			if (IsOK(tsControl)) tsControl.TurnTo(ha, va, true, (Action)null);
		}
		#endregion
	}

}
