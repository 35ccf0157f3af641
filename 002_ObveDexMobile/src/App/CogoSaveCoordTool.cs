/*
 * Turns Cogo calculation results into SurveyCoordinate objects for saving, resets the calculation
 * that produced them after OK, and writes a log record describing that calculation. Clear and
 * LogWrite both branch on cogoLogic.CogoLogicType and take the matching logic from CogoAllLogic,
 * so the type decides which member is read. Each LogWrite_ helper opens a LogRecord on the
 * DataCenter's log writer and current station. It starts the record with a type-specific tag,
 * writes input and result values, and closes it with LogEnd. Types with no case, such as Division
 * in LogWrite, write nothing.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 座標計算の保存フォルダに座標保存する
	/// </summary>
	public class CogoSaveCoordTool
	{
		/// <summary>
		/// 特定のデータを保存用の座標に変換
		/// </summary>
		/// <param name="coord">座標</param>
		/// <param name="pointName">点名</param>
		/// <param name="code">コード</param>
		/// <param name="note">備考</param>
		/// <returns>座標オブジェクト</returns>
		public static SurveyCoordinate GetCoordinate(
			Coordinate coord,
			string pointName,
			string code,
			string note)
		{
			// Every converted coordinate is marked as a Point observation with an automatic data
			// source, whatever its origin.
			SurveyCoordinate coordinate = new SurveyCoordinate(coord) {
				PointName = pointName,
				PointCode = code,
				Note = note,
				Type = (int)SurveyCoordinate.ObservationTypeT.Point,
				DataSource = SurveyCoordinate.DataSourceT.AutomaticallyInput
			};
			return coordinate;
		}

		/// <summary>
		/// 特定のデータを保存用の座標リストに変換
		/// </summary>
		/// <param name="list">座標</param>
		/// <param name="pointName">点名</param>
		/// <param name="code">コード</param>
		/// <param name="note">備考</param>
		/// <returns>座標リスト</returns>
		public static List<SurveyCoordinate> GetCoordinates(
			List<SurveyCoordinate> list,
			string pointName,
			string code,
			string note)
		{
			List<SurveyCoordinate> retList = null;
			// Each result keeps its source's Coordinate and PointName but takes the shared code
			// and note. A null or empty input list returns null.
			if (list != null) {
				foreach (SurveyCoordinate surverCoord in list) {
					SurveyCoordinate coord = GetCoordinate(
						surverCoord.Coordinate,
						surverCoord.PointName,
						code,
						note);
					if (retList == null) {
						retList = new List<SurveyCoordinate>();
					}

					retList.Add(coord);
				}
			}

			return retList;
		}

		/// <summary>
		/// CogoAllLogic から 必要なデータを初期化する(OK押下時)
		/// </summary>
		/// <param name="allData">すべてのLogicデータ</param>
		/// <returns>使用状況 true：処理した false：なにもなし</returns>
		public static bool Clear(CogoLogic cogoLogic, ref CogoAllLogic allData)
		{
			// Public entry point that passes its arguments on to ClearMain unchanged.
			return ClearMain(cogoLogic, ref allData);
		}

		/// <summary>
		/// CogoAllLogic から 必要なデータを初期化する(OK押下時)メイン
		/// </summary>
		/// <param name="cogoLogic">座標計算データ</param>
		/// <param name="allData">すべてのLogicデータ</param>
		/// <returns>使用状況 true：処理した false：なにもなし</returns>
		private static bool ClearMain(CogoLogic cogoLogic, ref CogoAllLogic allData)
		{
			if (cogoLogic != null && allData != null) {
				// Only AngleDistanceCoord, Division and the intersection types clear anything.
				// OffsetLine and RoadWidthStake return true when their logic is present, without
				// changing it. The intersection types clear but still fall through to false, and
				// every other type returns false.
				switch (cogoLogic.CogoLogicType) {
					case CogoLogic.CogoType.AngleDistanceCoord:

						if (allData.CogoAngleDistanceLogic != null) {
							allData.CogoAngleDistanceLogic.ClearCoordinate();
							return true;
						}

						break;

					case CogoLogic.CogoType.OffsetLine:

						if (allData.StakeoutOffsetLogic != null) {
							return true;
						}

						break;

					case CogoLogic.CogoType.Division:

						if (allData.StakeoutDivisionLogic != null) {
							allData.StakeoutDivisionLogic.ClearCoordinate();
							return true;
						}

						break;

					case CogoLogic.CogoType.RoadWidthStake:

						if (allData.StakeoutRoadPointLogic != null) {
							return true;
						}

						break;

					case CogoLogic.CogoType.Intersection4Point:
					case CogoLogic.CogoType.IntersectionLineCircle:
					case CogoLogic.CogoType.IntersectionCircleCircle:
					case CogoLogic.CogoType.IntersectionLinePerpendicurars:

						if (allData.CogoIntersectionLogic != null) {
							allData.CogoIntersectionLogic.ClearCoordinate();
						}

						break;
				}
			}

			return false;
		}

		/// <summary>
		/// LrdログにCogo座標計算して取得した座標を記録する
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="saveCoordinate">保存座標</param>
		/// <param name="cogoLogic">Cogo計算ロジック(使用ロジックの判断用)</param>
		/// <param name="allData">各計算ロジック</param>
		public static void LogWrite(
			DataCenter dataCenter,
			SurveyCoordinate saveCoordinate,
			CogoLogic cogoLogic,
			CogoAllLogic allData)
		{
			if (cogoLogic != null && allData != null) {
				switch (cogoLogic.CogoLogicType) {
					case CogoLogic.CogoType.AngleDistanceCoord:

						LogWrite_AngleDistToCoord(dataCenter, saveCoordinate, allData.CogoAngleDistanceLogic);
						break;

					// All four offset-based types share one writer, which chooses the record by
					// the logic's concrete class.
					case CogoLogic.CogoType.OffsetLine:
					case CogoLogic.CogoType.OffsetCurve:
					case CogoLogic.CogoType.StakeoutPrmCF:
					case CogoLogic.CogoType.StakeoutPrmRL:

						LogWrite_OffsetCalc(dataCenter, saveCoordinate, allData.StakeoutOffsetLogic);
						break;

					case CogoLogic.CogoType.RoadWidthStake:

						LogWrite_RoadOffset(dataCenter, saveCoordinate, allData.StakeoutRoadPointLogic);
						break;

					case CogoLogic.CogoType.Intersection4Point:

						LogWrite_Intersection4Point(dataCenter, saveCoordinate, allData.CogoIntersectionLogic);
						break;

					case CogoLogic.CogoType.IntersectionCircleCircle:

						LogWrite_IntersectionCircleCircle(dataCenter, saveCoordinate, allData.CogoIntersectionLogic);
						break;

					case CogoLogic.CogoType.IntersectionLineCircle:

						LogWrite_IntersectionLineCircle(dataCenter, saveCoordinate, allData.CogoIntersectionLogic);
						break;

					case CogoLogic.CogoType.IntersectionLinePerpendicurars:

						LogWrite_IntersectionLinePerpendicurars(dataCenter, saveCoordinate, allData.CogoIntersectionLogic);
						break;
				}
			}
		}

		/// <summary>
		/// 方向角から計算した座標のログを記録する
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="saveCoordinate">保存座標</param>
		/// <param name="data">使用の座標計算のデータ</param>
		/// <returns>true: 書込み false：なし</returns>
		private static bool LogWrite_AngleDistToCoord(
			DataCenter dataCenter,
			SurveyCoordinate saveCoordinate,
			CogoAngleDistanceLogic data)
		{
			// Nothing is written unless the data center, the saved coordinate and the logic are
			// all present; each writer opens with this same guard.
			if (dataCenter != null && saveCoordinate != null && data != null) {
				LogRecord log = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

				log.LogStart(TagNo.CogoRw2Cd);

				// The angle mode is logged first because it decides the rest of the record. In HA
				// mode only P1 and the angle, as CogoCP_Angle1, follow; otherwise P2 is added and
				// the angle goes out as CogoAng_CA.
				log.LogOutAtrb(AtrNo.CogoOfs_CoordCalc, (int)data.AngleWay);
				log.LogOutCoordP1(data.CoordP1, true);
				if (((int)data.AngleWay) == ((int)AngleWay.HA)) {
					log.LogOutValue(AtrNo.CogoCP_Angle1, data.OffsetHA);
				}
				else {
					log.LogOutCoordP2(data.CoordP2, true);
					log.LogOutValue(AtrNo.CogoAng_CA, data.OffsetHA);
				}
				// The length and the saved coordinate close the record in both modes.
				log.LogOutValue(AtrNo.SvOfsL_Length, data.OffsetLength);
				log.LogOutCoordC1(saveCoordinate, true);

				log.LogEnd();
				return true;
			}

			return false;
		}

		/// <summary>
		/// 延長/ライン・カーブオフセットから計算した座標のログを記録する
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="saveCoordinate">保存座標</param>
		/// <param name="data">使用の座標計算のデータ</param>
		/// <returns>true: 書込み false：なし</returns>
		private static bool LogWrite_OffsetCalc(
			DataCenter dataCenter,
			SurveyCoordinate saveCoordinate,
			BaseStakeoutOffsetLogic data)
		{
			if (dataCenter != null && saveCoordinate != null && data != null) {
				LogRecord log = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

				// A line offset logs a fixed 0 as its line definition. A curve offset logs its
				// definition modes and the curve result. Any other logic type returns false before
				// LogStart, so no record is begun.
				if (data is StakeoutLineOffsetLogic) {
					log.LogStart(TagNo.CogoOfsLen);

					log.LogOutAtrb(AtrNo.CogoCP_SLineDef, 0);
				}
				else {
					StakeoutCurveOffsetLogic stakeoutOffsetLogic = data as StakeoutCurveOffsetLogic;
					if (stakeoutOffsetLogic != null) {
						log.LogStart(TagNo.CogoOfsCurve);

						log.LogOutAtrb(AtrNo.SvOfsC_DefCurve, (int)stakeoutOffsetLogic.CurvePrmWay);
						log.LogOutAtrb(AtrNo.SvOfsL_CPointCoordSetting, (int)stakeoutOffsetLogic.SelectWayCoord);
						// Both curve angles pass through BasicCalc2D.TurnHAngle before they are
						// logged.
						log.LogOutValue(
							AtrNo.SvOfsC_HA1,
							BasicCalc2D.TurnHAngle(stakeoutOffsetLogic.CurveOffsetResult.HA1));
						log.LogOutValue(
							AtrNo.SvOfsC_HA2,
							BasicCalc2D.TurnHAngle(stakeoutOffsetLogic.CurveOffsetResult.HA2));
						log.LogOutValue(
							AtrNo.SvOfsC_Radius,
							stakeoutOffsetLogic.CurveOffsetResult.Radius);
						log.LogOutValue(
							AtrNo.SvOfsC_ArcLeng,
							stakeoutOffsetLogic.CurveOffsetResult.ArcLength);
					}
					else {
						return false;
					}
				}

				// The two defining points, the length and width offsets, the height difference and
				// the result follow for both line and curve.
				log.LogOutCoordP1(data.CoordP1, true);
				log.LogOutCoordP2(data.CoordP2, true);
				log.LogOutValue(AtrNo.SvOfsL_Length, data.OffsetLength);
				log.LogOutValue(AtrNo.SvOfsL_Width, data.OffsetWidth);
				log.LogOutValue(AtrNo.SvOfsL_Height, data.DiffHeight);
				log.LogOutCoordC1(saveCoordinate, true);

				log.LogEnd();
				return true;
			}

			return false;
		}

		/// <summary>
		/// 道路幅杭から計算した座標のログを記録する
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="saveCoordinate">保存座標</param>
		/// <param name="data">使用の座標計算のデータ</param>
		/// <returns>true: 書込み false：なし</returns>
		private static bool LogWrite_RoadOffset(
			DataCenter dataCenter,
			SurveyCoordinate saveCoordinate,
			StakeoutRoadPointLogic data)
		{
			// RoadPlan is also required, because the normal-direction offset comes from it.
			if (dataCenter != null && saveCoordinate != null && data != null && data.RoadPlan != null) {
				//法線方向の距離
				Distance offsetDist = data.RoadPlan.OffsetDist;

				//参照中心線 の座標データ
				SurveyCoordinate surveyCoordinate = new SurveyCoordinate(
					data.IsUserXSection ?
					data.UserXSection.CenterCoordinate :
					data.XSection.CenterCoordinate);

				surveyCoordinate.PointName = data.IsUserXSection ?
					data.UserXSection.Name : data.XSection.Name;

				LogRecord log = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

				// The road record starts with the reference centre's name and its N and E
				// coordinates.
				log.LogStart(TagNo.CogoRoadPt);
				log.LogOutValue<string>(AtrNo.CogoRefPt_CP, surveyCoordinate.PointName);
				log.LogOutValue(AtrNo.CogoRefPt_CPN, surveyCoordinate.Coordinate.N);
				log.LogOutValue(AtrNo.CogoRefPt_CPE, surveyCoordinate.Coordinate.E);
				// When the centre has no height, the offset distance is written into the same CPZ
				// attribute instead. When both are empty, the attribute is left out.
				if (surveyCoordinate.Coordinate.Z != Distance.DataEmpty) {
					log.LogOutValue(AtrNo.CogoRefPt_CPZ, surveyCoordinate.Coordinate.Z);
				}
				else if (offsetDist != Distance.DataEmpty) {
					log.LogOutValue(AtrNo.CogoRefPt_CPZ, offsetDist);
				}

				// offsetDist is always written as StkBatt_FCL, and it is also the width used for
				// the slope.
				log.LogOutValue(AtrNo.StkBatt_FCL, offsetDist);
				Distance verticalDistance, slope;
				// The vertical difference and the slope are derived from the saved point against
				// the centre. Each is written only if it is not DataEmpty.
				CalcVD_Slope(
					saveCoordinate.Coordinate,
					surveyCoordinate.Coordinate,
					offsetDist,
					out verticalDistance,
					out slope);
				if (verticalDistance != Distance.DataEmpty) {
					log.LogOutValue(AtrNo.StnKln_VD, verticalDistance);
				}

				if (slope != Distance.DataEmpty) {
					log.LogOutValue(AtrNo.SvAsBLT_SlopeCL, slope);
				}

				log.LogOutCoordC1(saveCoordinate, true);

				log.LogEnd();
				return true;
			}

			return false;
		}

		//道路幅杭の値を計算する
		private static void CalcVD_Slope(
			Coordinate saveCoord,
			Coordinate centerCoord,
			Distance width,
			out Distance verticalDistance,
			out Distance slope)
		{
			// The vertical distance is saved height minus centre height, for example 10.5 - 10.0 =
			// 0.5.
			verticalDistance = saveCoord.Z - centerCoord.Z;

			//0や万が一の空除け
			if (RoundCalc.Round(width) == 0) {
				// A width that rounds to zero would make the division undefined, so the slope is
				// left empty.
				slope = Distance.DataEmpty;
				return;
			}

			// The slope is the vertical difference as a percentage of the absolute width, so the
			// sign of width does not matter. For example, 0.5 over a width of -2.0 gives 0.5 / 2.0
			// * 100 = 25.
			slope =  (verticalDistance / Math.Abs(width)) * 100;
		}

		/// <summary>
		/// 比例配分から計算した座標のログを記録する
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="saveCoordinate">保存座標</param>
		/// <param name="data">使用の座標計算のデータ</param>
		/// <returns>true: 書込み false：なし</returns>
		private static bool LogWrite_Intersection4Point(
			DataCenter dataCenter,
			SurveyCoordinate saveCoordinate,
			CogoIntersectionLogic data)
		{
			if (dataCenter != null && saveCoordinate != null && data != null) {
				LogRecord log = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

				log.LogStart(TagNo.CogoInt4P);

				// saveCoordinate is only null-checked here; the logged result is the first entry
				// of CoordCalcs. The points go out with the flag set to false, where the angle and
				// offset writers pass true.
				log.LogOutCoordP1(data.CoordP1, false);
				log.LogOutCoordP2(data.CoordP2, false);
				log.LogOutCoordP3(data.CoordP3, false);
				log.LogOutCoordP4(data.CoordP4, false);
				log.LogOutCoordC1(data.CoordCalcs[0], false);

				log.LogEnd();
				return true;
			}

			return false;
		}

		/// <summary>
		/// 線と円から計算した座標のログを記録する
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="saveCoordinate">保存座標</param>
		/// <param name="data">使用の座標計算のデータ</param>
		/// <returns>true: 書込み false：なし</returns>
		private static bool LogWrite_IntersectionLineCircle(
			DataCenter dataCenter,
			SurveyCoordinate saveCoordinate,
			CogoIntersectionLogic data)
		{
			if (dataCenter != null && saveCoordinate != null && data != null) {
				LogRecord log = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

				log.LogStart(TagNo.CogoIntCL);

				// The line is defined by P1 and P2 with a fixed 0 definition, and the circle by P3
				// with Radius1.
				log.LogOutAtrb(AtrNo.CogoCP_SLineDef, 0);
				log.LogOutCoordP1(data.CoordP1, false);
				log.LogOutCoordP2(data.CoordP2, false);
				log.LogOutCoordCP1(data.CoordP3, data.Radius1, false);
				log.LogOutCoordC1(data.CoordCalcs[0], false);

				// With fewer than two results, an empty SurveyCoordinate is logged in the second
				// result slot, so C2 is written either way.
				if (data.CoordCalcs.Count < 2) {
					SurveyCoordinate dummy = new SurveyCoordinate();

					log.LogOutCoordC2(dummy, false);
				}
				else {
					log.LogOutCoordC2(data.CoordCalcs[1], false);
				}

				log.LogEnd();
				return true;
			}

			return false;
		}

		/// <summary>
		/// 円と円から計算した座標のログを記録する
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="saveCoordinate">保存座標</param>
		/// <param name="data">使用の座標計算のデータ</param>
		/// <returns>true: 書込み false：なし</returns>
		private static bool LogWrite_IntersectionCircleCircle(
			DataCenter dataCenter,
			SurveyCoordinate saveCoordinate,
			CogoIntersectionLogic data)
		{
			if (dataCenter != null && saveCoordinate != null && data != null) {
				LogRecord log = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

				log.LogStart(TagNo.CogoInt2C);

				// Both circles are logged as centre plus radius: P1 with Radius1 and P2 with
				// Radius2.
				log.LogOutCoordCP1(data.CoordP1, data.Radius1, false);
				log.LogOutCoordCP2(data.CoordP2, data.Radius2, false);
				log.LogOutCoordC1(data.CoordCalcs[0], false);

				// As with line-circle, a blank second result is written when CoordCalcs holds only
				// one point.
				if (data.CoordCalcs.Count < 2) {
					SurveyCoordinate dummy = new SurveyCoordinate();

					log.LogOutCoordC2(dummy, false);
				}
				else {
					log.LogOutCoordC2(data.CoordCalcs[1], false);
				}

				log.LogEnd();
				return true;
			}

			return false;
		}

		/// <summary>
		/// 線から垂線で計算した座標のログを記録する
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="saveCoordinate">保存座標</param>
		/// <param name="data">使用の座標計算のデータ</param>
		/// <returns>true: 書込み false：なし</returns>
		private static bool LogWrite_IntersectionLinePerpendicurars(
			DataCenter dataCenter,
			SurveyCoordinate saveCoordinate,
			CogoIntersectionLogic data)
		{
			if (dataCenter != null && saveCoordinate != null && data != null) {
				LogRecord log = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);

				log.LogStart(TagNo.CogoIntPT);

				// P1 and P2 define the line with the fixed 0 definition, P3 follows, and only the
				// first result is logged.
				log.LogOutAtrb(AtrNo.CogoCP_SLineDef, 0);
				log.LogOutCoordP1(data.CoordP1, false);
				log.LogOutCoordP2(data.CoordP2, false);
				log.LogOutCoordP3(data.CoordP3, false);
				log.LogOutCoordC1(data.CoordCalcs[0], false);

				log.LogEnd();
				return true;
			}

			return false;
		}
	}
}
