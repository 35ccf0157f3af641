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
		/// Calculation types. Area selects the polygon area calculation.
		/// </summary>
		public enum CogoType
		{
			AngleDistanceAngle,// 角度距離による交会
			AngleDistanceCoord,// 角度距離による座標計測
			Area,// 面積計算
			Division,// 点等間隔分割
			Intersection4Point,// 4点による交会
			IntersectionLineLine,// 直線と直線との交会
			IntersectionLineCircle,// 直線と円との交会
			IntersectionCircleCircle,// 円と円との交会
			IntersectionLinePerpendicurars,// 垂線の足の計算
			OffsetLine,// 直線のオフセット計算
			OffsetCurve,// 円弧のオフセット計算
			RoadWidthStake,// 道路幅杭
			RoadRefWidthStake,// 参照点を用いた道路幅杭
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
			CoordCalcList = new List<SurveyCoordinate>();
			CoordCalcList.AddRange(list);
			CogoLogicType = type;
		}


	}
}
