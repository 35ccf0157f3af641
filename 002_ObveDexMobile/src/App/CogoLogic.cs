/*
 * Holds the input for one coordinate calculation: its type, the points to use and the page type to
 * return to. Both SetCoordCalc overloads put a new list in CoordCalcList and set the type
 * together, so the points and the type always come from the same call. CoordCalcList stays null
 * until one of them runs.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 計算処理用主情報クラス
	/// </summary>
	public class CogoLogic
	{
		/// <summary>
		/// Alias members share the value of the member they name, and a member with no value is one
		/// more than the member before it; AngleDistanceAngle and its two aliases are 0,
		/// AngleDistanceCoord is 1, Area is 2 and Division is 3.
		/// </summary>
		public enum CogoType
		{
			AngleDistanceAngle,// 角度距離による交会
			ANGLE_DISTANCE = AngleDistanceAngle,
			CALCMODE_ANGLEDIST = AngleDistanceAngle,
			AngleDistanceCoord,// 角度距離による座標計測
			COORDINATE_OFFSET = AngleDistanceCoord,
			Area,// 面積計算
			Division,// 点等間隔分割
			CALCMODE_DVISION_INPUT_POINTS = Division,
			Intersection4Point,// 4点による交会
			Inx4p = Intersection4Point,
			IntersectionLineLine,// 直線と直線との交会
			CALCMODE_INTERSECTION_2L = IntersectionLineLine,
			IntersectionLineCircle,// 直線と円との交会
			CALCMODE_INTERSECTION_CL = IntersectionLineCircle,
			InxCL = IntersectionLineCircle,
			IntersectionCircleCircle,// 円と円との交会
			CALCMODE_INTERSECTION_2C = IntersectionCircleCircle,
			IntersectionLinePerpendicurars,// 垂線の足の計算
			InxLP = IntersectionLinePerpendicurars,
			OffsetLine,// 直線のオフセット計算
			CALCMODE_STAKEOUT_OFFSET_LINE = OffsetLine,
			OffsetCurve,// 円弧のオフセット計算
			CALCMODE_STAKEOUT_OFFSET__CURVE = OffsetCurve,
			RoadWidthStake,// 道路幅杭
			RoadRefWidthStake,// 参照点を用いた道路幅杭
			CALCMODE_INTERSECTION_2CT,
			CALCMODE_STAKEOUT_POINT_TORAIN,
			CogoRoad,
			RoadPoint,
			StakeoutPrmCF,
			StakeoutPrmRL,
		}

		public CogoLogic()
		{
		}

		/// <summary>
		/// 計算用の座標点リストを取得する
		/// </summary>
		public List<SurveyCoordinate> CoordCalcList { get; private set; }

		/// <summary>
		/// 戻り先画面を取得、設定する。
		/// </summary>
		public Type BackPageType { get; set; }

		/// <summary>
		/// 計算処理タイプを取得、設定する。
		/// </summary>
		public CogoType CogoLogicType { get; set; }

		/// <summary>
		/// 計算処理用座標点情報を1ケのみに設定する
		/// </summary>
		/// <param name="coord">座標情報</param>
		/// <param name="type">計算タイプ</param>
		public void SetCoordCalc(SurveyCoordinate coord, CogoType type)
		{
			// Any earlier points are discarded and replaced by this one point.
			CoordCalcList = new List<SurveyCoordinate>();
			CoordCalcList.Add(coord);
			CogoLogicType = type;
		}
		/// <summary>
		/// 計算処理用座標点情報のリストを設定する
		/// </summary>
		/// <param name="list">座標情報</param>
		/// <param name="type">計算タイプ</param>
		public void SetCoordCalc(List<SurveyCoordinate> list, CogoType type)
		{
			// The elements are copied into a new list, so later changes to the caller's list do
			// not reach CoordCalcList; a null list makes AddRange throw.
			CoordCalcList = new List<SurveyCoordinate>();
			CoordCalcList.AddRange(list);
			CogoLogicType = type;
		}


	}
}
