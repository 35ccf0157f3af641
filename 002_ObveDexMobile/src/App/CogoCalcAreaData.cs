/*
 * Computes a polygon's projected 2D area and perimeter and, when a triangulation is found, its 3D
 * surface area. Calc gets the 2D values first, then for each start index rotates the points, asks
 * CalcAutoSansya for diagonals, builds triangles from sides plus diagonals and sums their 3D
 * areas, stopping at the first rotation that works. The nested CalcAreaData carries the rotated
 * list, diagonals and triangles between the static steps, and only the results are copied to the
 * public properties. Indices in TaiList refer to the rotated CoordList, so
 * GetTaikakuStartEndCoordinate resolves them against CoordList and not against the caller's list.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public class CogoCalcAreaData
	{

		public CogoCalcAreaData()
		{
			Clear();
		}

		/// <summary>
		/// Zero-based endpoints of one diagonal, as indices into the rotated point list.
		/// </summary>
		public struct taikaku
		{
			public int ten1_idx;
			public int ten2_idx;
		}

		/// <summary>
		/// 3次元面積計算用の三角形データ保持用クラス
		/// </summary>
		private class CalcAreaData
		{
			/// <summary>
			/// 3次元面積計算用の三角形インデックスリストを取得、設定する
			/// </summary>
			public List<taikaku> TaikakuList { get; private set; }

			/// <summary>
			/// 全ての測定データ配列を取得、設定する
			/// </summary>
			public List<SurveyCoordinate> CoordList { get; private set; }

			/// <summary>
			/// 3次元計算用sankakuデータ配列を取得、設定する
			/// </summary>
			public List<TrianglePoint> TrianglePointList { get; private set; }

			/// <summary>
			/// 3次元面積合計値を取得する
			/// </summary>
			public Distance Areas3D { get; set; } = (Distance)0.0;

			/// <summary>
			/// 2次元面積合計を取得する
			/// </summary>
			public Distance Areas2D { get; set; } = Distance.DataEmpty;

			/// <summary>
			/// 多角形の外周の長さを取得する
			/// </summary>
			public Distance Length { get; set; } = Distance.DataEmpty;

			/// <summary>
			/// Clears and refills the same list instance, so anything holding a reference to
			/// CoordList sees the latest rotation.
			/// </summary>
			public void SetCoordList(List<SurveyCoordinate> coordinates)
			{
				if (CoordList == null)
				{
					CoordList = new List<SurveyCoordinate>();
				}

				CoordList.Clear();
				CoordList.AddRange(coordinates);
			}

			/// <summary>
			/// Replaces any earlier triangles with this single one, as used for a 3-point polygon.
			/// </summary>
			public void SetTrianglePointList(TrianglePoint trianglePoint)
			{
				if (TrianglePointList == null)
				{
					TrianglePointList = new List<TrianglePoint>();
				}

				TrianglePointList.Clear();
				TrianglePointList.Add(trianglePoint);
			}
			public void SetTrianglePointList(List<TrianglePoint> trianglePoints)
			{
				if (TrianglePointList == null)
				{
					TrianglePointList = new List<TrianglePoint>();
				}

				TrianglePointList.Clear();
				TrianglePointList.AddRange(trianglePoints);
			}

			public void SetTaikakuList(List<taikaku> taikakuList)
			{
				if (TaikakuList == null)
				{
					TaikakuList = new List<taikaku>();
				}
				TaikakuList.Clear();
				TaikakuList.AddRange(taikakuList);
			}
			/// <summary>
			/// When the lookup yields null, a coordinate with both components DataEmpty is returned
			/// instead.
			/// </summary>
			public Coordinate GetCoordListCoordinage(long index)
			{
				SurveyCoordinate input = Util.Find<SurveyCoordinate>(CoordList, (int)index);
				if (input != null)
				{
					return input.Coordinate;
				}
				return new Coordinate(Distance.DataEmpty, Distance.DataEmpty);
			}

		}
		/// <summary>
		/// One edge between two point indices, either a polygon side or a diagonal; FindAreaPoint
		/// matches ends in either direction.
		/// </summary>
		private struct CompJoho
		{
			// 三角形分割用の計測手順比較用構造体
			public long ano; // 計測順データ配列
			public long bno; // 計測順データ配列
		}
		/// <summary>
		/// One triangle as three indices into the rotated list; the order decides which entries
		/// CompareTraiangle treats as equal.
		/// </summary>
		private struct TrianglePoint
		{
			public long ano; // 計算順データ配列
			public long bno; // 計算順データ配列
			public long cno; // 計算順データ配列
		}

		/// <summary>
		/// 3次元面積計算用の三角形インデックスリストを取得、設定する
		/// </summary>
		public List<taikaku> TaiList { get; private set; }

		/// <summary>
		/// 3次元面積合計値を取得する
		/// </summary>
		public Distance Areas3D { get; private set; }

		/// <summary>
		/// 2次元面積合計を取得する
		/// </summary>
		public Distance Areas2D { get; private set; }

		/// <summary>
		/// 多角形の外周の長さを取得する
		/// </summary>
		public Distance Length { get; private set; }

		/// <summary>
		/// 全ての測定データ配列を取得、設定する
		/// </summary>
		public List<SurveyCoordinate> CoordList { get; set; }

		public bool Calc(List<SurveyCoordinate> coordList)
		{
			// A single work object is reused for every rotation tried below.
			CalcAreaData item = new CalcAreaData();

			// Resetting first means a failed run reports DataEmpty instead of the previous result.
			Clear();

			// 2次元での面積計算
			CalcArea2D(coordList, ref item);

			// 2次元計算結果を設定する
			Areas2D = item.Areas2D;
			Length = item.Length;

			// 3次元で計算する時に 計算方向により三角形分割の結果が変化するので 先頭点をずらしながら点数分計算する。
			for (int i = 0; i < coordList.Count; i++)
			{
				// 3次元での面積計算処理(別メソッドで実行
				List<SurveyCoordinate> list = ConvertOffsetLiset(coordList, i);
				// Rotation i moves point i to the front, because the triangulation depends on the
				// start point.
				item.SetCoordList(list);
				// Set before triangulating so TaiList indices and CoordList always describe the
				// same order.
				CoordList = item.CoordList;
				// The first rotation that triangulates wins; with fewer than 3 points every
				// attempt fails, so false is returned with Areas3D DataEmpty while the 2D values
				// may still be set.
				if (AutoSansya(list, ref item))
				{
					CalcAreas3D(ref item);
					Areas3D = item.Areas3D;
					TaiList = item.TaikakuList;
					return true;
				}
				Areas3D = Distance.DataEmpty;
				TaiList = null;
			}
			return false;
		}


		/// <summary>
		/// 2次元面積計算
		/// </summary>
		/// <param name="coordList"></param>
		/// <param name="calcAreaData"></param>
		private static CalcAutoSansya.ASErroCode CalcArea2D(List<SurveyCoordinate> coordList, ref CalcAreaData calcAreaData)
		{
			// Fewer than 3 points, or none, returns NON_HENKA and leaves area and perimeter at
			// DataEmpty.
			if (coordList != null && coordList.Count >= 3)
			{
				int idx_cnt = coordList.Count;
				Coordinate[] coord2D = new Coordinate[idx_cnt];
				for (int i = 0; i < idx_cnt; i++)
				{
					coord2D[i] = coordList[i].Coordinate;
				}

				// 計算設定情報・座標1～n・2次元
				// 2次元に射影した際のポリゴン（多角形）面積計算する
				calcAreaData.Areas2D = Common.Calculation.BasicCalc2D.GetPolygonArea(coord2D);

				// 同様に外周の長さも受け取る
				calcAreaData.Length = Common.Calculation.BasicCalc2D.GetPolygonLengh2D(coord2D);

				return CalcAutoSansya.ASErroCode.SUCCESS;
			}
			return CalcAutoSansya.ASErroCode.NON_HENKA;
		}
		/// <summary>
		/// 指定したインデックスを先頭にしたdataの複製をする
		/// </summary>
		/// <param name="input"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		private static List<SurveyCoordinate> ConvertOffsetLiset(List<SurveyCoordinate> input, int offset)
		{
			// Example: 4 points with offset 1 gives P1,P2,P3 from the tail, then c = 4 - 3 = 1
			// point (P0) from the head.
			List<SurveyCoordinate> item = new List<SurveyCoordinate>();
			item.AddRange(input.GetRange(offset, input.Count - offset));
			int c = input.Count - item.Count;
			if (c > 0)
			{
				item.AddRange(input.GetRange(0, c));
			}

			return item;
		}

		/// <summary>
		/// 自動算術に計算依頼し 三角形分割及び3次元面積を求める。
		/// </summary>
		/// <param name="coordList"></param>
		/// <param name="calcAreaData"></param>
		/// <returns></returns>
		private static bool AutoSansya(List<SurveyCoordinate> coordList, ref CalcAreaData calcAreaData)
		{
			if (coordList != null && coordList.Count >= 3)
			{
				int idx_cnt = coordList.Count;
				// A triangle needs no solver: it is stored as (0,1,2) and no diagonal list is set,
				// so TaiList ends up null.
				if (idx_cnt == 3)
				{
					TrianglePoint areaData = new TrianglePoint();
					areaData.ano = 0;
					areaData.bno = 1;
					areaData.cno = 2;
					calcAreaData.SetTrianglePointList(areaData);
					return true;
				}
				CalcAutoSansya calcAuto = new CalcAutoSansya();
				calcAuto.AutoSansyaInit();
				for (int i = 0; i < idx_cnt; i++)
				{
					// The solver is given 1-based point numbers with N, E and Z.
					calcAuto.HenkaTenSet(i + 1, coordList[i].Coordinate.N, coordList[i].Coordinate.E, coordList[i].Coordinate.Z);

				}

				List<taikaku> _Taikaku = new List<taikaku>();
				// Zero is treated as success; any other result rejects this rotation.
				if (calcAuto.AutoSansy() == 0)
				{
					for (int i = 0; i < calcAuto.GetAutoTaikakuCnt(); i++)
					{
						long Tenno1 = 0;
						long Tenno2 = 0;
						calcAuto.GetAutoTaikakuCnt(i, ref Tenno1, ref Tenno2);
						// Converts the solver's 1-based numbers back to list indices.
						Tenno1--;
						Tenno2--;
						taikaku TaikakuData;
						TaikakuData = new taikaku();
						TaikakuData.ten1_idx = (int)Tenno1;
						TaikakuData.ten2_idx = (int)Tenno2;
						_Taikaku.Add(TaikakuData);

					}

					List<TrianglePoint> areaDataList = Make3Ten(coordList, _Taikaku);
					if (areaDataList != null)
					{
						calcAreaData.SetTrianglePointList(areaDataList);
						calcAreaData.SetTaikakuList(_Taikaku);
						return true;
					}
					return false;
				}
				return false;
			}
			return false;
		}


		/// <summary>
		/// 3次元面積計算
		/// </summary>
		/// <param name="item"></param>
		private static bool CalcAreas3D(ref CalcAreaData item)
		{
			// Reset so the sum starts from zero for this rotation.
			item.Areas3D = (Distance)0.0;
			if (item != null && item.TrianglePointList != null)
			{
				foreach (TrianglePoint value in item.TrianglePointList)
				{
					// Indices are resolved in item.CoordList, the same rotated list the triangles
					// were built from.
					Distance triangleArea = Common.Calculation.BasicCalc3D.GetTriangleArea3D(new Coordinate[]
						{
						item.GetCoordListCoordinage(value.ano),
						item.GetCoordListCoordinage(value.bno),
						item.GetCoordListCoordinage(value.cno)
						});
					item.Areas3D += triangleArea;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// 多角形を三角形に分割する
		/// </summary>
		/// <param name="measurePointList"></param>
		/// <param name="_Tkaku"></param>
		private static List<TrianglePoint> Make3Ten(List<SurveyCoordinate> measurePointList, List<taikaku> _Tkaku)
		{
			//----------------------------------------------
			//
			// データ配列の作成
			// 計測順のdata配列内座標データの番号表示（AとBは直線、ABは対角線）
			// 転置表 を作成（測線が隣接しているか、対角線が隣接しているか）
			//----------------------------------------------
			List<CompJoho> Cmp = GetAreaData(measurePointList, _Tkaku);
			// Edges are matched into triangles first, then trimmed to the count a polygon needs.
			if (Cmp != null)
			{
				//------------------------------------
				// 転置表から三角形になっているかをサーチ
				// 転置表から制限のついていない頂点のセット
				//------------------------------------
				List<TrianglePoint> areaDataList = FindAreaPoint(Cmp);
				if (areaDataList != null)
				{
					//----------------------------------
					// 三角形分割したデータ配列
					//--------------------------------
					return GetAreaData(measurePointList, areaDataList);
				}
			}
			return null;


		}
		/// <summary>
		/// 比較用データを作成する
		/// </summary>
		/// <param name="measurePointList"></param>
		/// <param name="_Tkaku"></param>
		/// <returns></returns>
		private static List<CompJoho> GetAreaData(List<SurveyCoordinate> measurePointList, List<taikaku> _Tkaku)
		{
			// Sides come first: for 4 points the entries are (3,0), (0,1), (1,2), (2,3), followed
			// by the diagonals.
			List<CompJoho> listCmp = new List<CompJoho>();
			long bak_Start = 0;
			// 配列界も内部から配列最後に向かってセット
			for (int i = 0; i < measurePointList.Count; i++)
			{
				if (i == 0)
				{
					CompJoho item;
					item = new CompJoho();
					item.ano = measurePointList.Count - 1;
					item.bno = i;

					listCmp.Add(item);
					bak_Start = i;
				}
				else
				{
					CompJoho item;
					item = new CompJoho();
					item.ano = bak_Start;
					item.bno = i;

					listCmp.Add(item);
					bak_Start = i;
				}
			}

			// 禁則対角線を追加
			for (int i = 0; i < _Tkaku.Count; ++i)
			{
				// Diagonals with a negative endpoint, such as a solver number of 0 after
				// decrement, are skipped.
				if ((_Tkaku[i].ten1_idx >= 0) && (_Tkaku[i].ten2_idx >= 0))
				{
					CompJoho item;
					item = new CompJoho();
					item.ano = _Tkaku[i].ten1_idx;
					item.bno = _Tkaku[i].ten2_idx;
					listCmp.Add(item);

					CompJoho item2;
					item2 = new CompJoho();
					item2.ano = _Tkaku[i].ten1_idx;
					item2.bno = _Tkaku[i].ten2_idx;
					listCmp.Add(item2);
				}
			}

			return listCmp;
		}
		/// <summary>
		/// 比較用データから面積点を見つける
		/// </summary>
		/// <param name="_Cmp"></param>
		/// <returns></returns>
		private static List<TrianglePoint> FindAreaPoint(List<CompJoho> _Cmp)
		{
			// Two edges i<j sharing a vertex leave two other endpoints; a later edge k joining
			// them closes a triangle. Example with sides (3,0),(0,1),(1,2),(2,3) and diagonal
			// (0,2): i=(3,0) and j=(2,3) share 3, k=(0,2) gives (3,0,2); i=(0,1) and j=(1,2) share
			// 1 and give (1,0,2).
			long[] _src = new long[2];
			List<TrianglePoint> listSankaku = new List<TrianglePoint>();
			long All_Cnt = _Cmp.Count;
			for (long i = 0; i < All_Cnt - 1; i++)
			{
				for (long j = i + 1; j < All_Cnt; j++)
				{
					if ((_Cmp[(int)i].ano == _Cmp[(int)j].ano)
					 || (_Cmp[(int)i].ano == _Cmp[(int)j].bno))
					{
						// ABとBC D-A-B  ABとAC D-B-A
						// Bを省いた配列を作る
						if (_Cmp[(int)i].ano == _Cmp[(int)j].ano)
						{
							_src[0] = _Cmp[(int)i].bno;
							_src[1] = _Cmp[(int)j].bno;
						}
						else
						{
							_src[0] = _Cmp[(int)i].bno;
							_src[1] = _Cmp[(int)j].ano;
						}

						for (long k = j + 1; k < All_Cnt; k++)
						{
							if (_src[0] == _Cmp[(int)k].ano && _src[1] == _Cmp[(int)k].bno)
							{
								// ABCのセットが出来上がる
								AddList(SetSankaku(_Cmp[(int)i].ano, _src[0], _src[1]), ref listSankaku);
								// Setting j to All_Cnt also ends the j loop, so each edge i starts
								// at most one triangle.
								j = All_Cnt;
								break;
							}
							else if (_src[0] == _Cmp[(int)k].bno && _src[1] == _Cmp[(int)k].ano)
							{
								AddList(SetSankaku(_Cmp[(int)i].ano, _src[0], _src[1]), ref listSankaku);
								j = All_Cnt;
								break;
							}
						}

					}
					else if ((_Cmp[(int)i].bno == _Cmp[(int)j].ano)
						  || (_Cmp[(int)i].bno == _Cmp[(int)j].bno))
					{
						// AB-BC C-A-(B)  AB-AC C-B-(A)
						// Aを省いた配列を作る
						if (_Cmp[(int)i].bno == _Cmp[(int)j].ano)
						{
							_src[0] = _Cmp[(int)i].ano;
							_src[1] = _Cmp[(int)j].bno;
						}
						else
						{
							_src[0] = _Cmp[(int)i].ano;
							_src[1] = _Cmp[(int)j].ano;
						}

						for (long k = j + 1; k < All_Cnt; k++)
						{
							if (_src[0] == _Cmp[(int)k].ano && _src[1] == _Cmp[(int)k].bno)
							{
								// ABCのセットが出来上がる
								AddList(SetSankaku(_Cmp[(int)i].bno, _src[0], _src[1]), ref listSankaku);
								j = All_Cnt;
								break;
							}
							else if (_src[0] == _Cmp[(int)k].bno && _src[1] == _Cmp[(int)k].ano)
							{
								AddList(SetSankaku(_Cmp[(int)i].bno, _src[0], _src[1]), ref listSankaku);
								j = All_Cnt;
								break;
							}
						}
					}

				}
			}

			return listSankaku;
		}

		private static void AddList(TrianglePoint data, ref List<TrianglePoint> listSankaku)
		{
			// Triangles equal to a stored one up to rotation are not added again.
			if (!IsSameTriangle(data, listSankaku))
			{
				listSankaku.Add(data);
			}
		}
		/// <summary>
		/// 三角形の一致比較共通メソッド。 回転方向が同じであればtrueを返却する
		/// </summary>
		/// <param name="data"></param>
		/// <param name="listSankaku"></param>
		/// <returns></returns>
		private static bool IsSameTriangle(TrianglePoint data, List<TrianglePoint> listSankaku)
		{
			if (listSankaku != null)
			{
				foreach (TrianglePoint target in listSankaku)
				{
					if (CompareTraiangle(data, target))
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Rotations count as the same: (3,0,2) matches (0,2,3) and (2,3,0) but not the reversed
		/// (3,2,0).
		/// </summary>
		private static bool CompareTraiangle(TrianglePoint a, TrianglePoint b)
		{
			// 順番が同じ
			if ((a.ano == b.ano) && (a.bno == b.bno) && (a.cno == b.cno))
			{
				return true;
			}
			// 次の要素が同じ
			if ((a.ano == b.bno) && (a.bno == b.cno) && (a.cno == b.ano))
			{
				return true;
			}
			// 前の要素が同じ
			if ((a.ano == b.cno) && (a.bno == b.ano) && (a.cno == b.bno))
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// 三角形を作る
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <param name="c"></param>
		/// <returns></returns>
		private static TrianglePoint SetSankaku(long a, long b, long c)
		{
			return new TrianglePoint()
			{
				ano = a,
				bno = b,
				cno = c
			};
		}

		/// <summary>
		/// 座標点数-2の個数が見つかったら面積が求まる
		/// </summary>
		/// <param name="measurePointList"></param>
		/// <param name="listSankaku"></param>
		private static List<TrianglePoint> GetAreaData(List<SurveyCoordinate> measurePointList, List<TrianglePoint> listSankaku)
		{
			// 面積用の配列に値を戻す
			if (measurePointList.Count - 2 > listSankaku.Count)
			{
				// 見つけた数が足りなかったら計算できない
				return null;
			}
			// A polygon of n points splits into n - 2 triangles, so 5 points need 3; fewer found
			// returns null above, and any beyond n - 2 are dropped.
			List<TrianglePoint> nlist = new List<TrianglePoint>();
			for (int i = 0; i < measurePointList.Count - 2; ++i)
			{
				nlist.Add(listSankaku[i]);
			}
			return nlist;
		}

		public void Clear()
		{
			// TaiList becomes an empty list, not null, until a calculation replaces it.
			TaiList = new List<taikaku>();
			Areas3D = Distance.DataEmpty;
			Areas2D = Distance.DataEmpty;
			Length = Distance.DataEmpty;
		}

		/// <summary>
		/// 三角形分割の対角線の始点終点座標位置を取得する
		/// </summary>
		/// <param name="index">三角形分割インデックス</param>
		/// <param name="coord1">対角線の始点座標</param>
		/// <param name="coord2">対角線の終点座標</param>
		public void GetTaikakuStartEndCoordinate(int index, out Coordinate coord1, out Coordinate coord2)
		{
			// Both outputs stay DataEmpty when there is no data or the index is outside TaiList.
			coord1 = coord2 = new Coordinate(Distance.DataEmpty, Distance.DataEmpty);

			if ((TaiList != null) && (CoordList != null))
			{
				if ((0 <= index) && (index < TaiList.Count))
				{
					// A temporary holder is used only to reuse its index lookup on CoordList.
					CalcAreaData calcAreaData = new CalcAreaData();
					calcAreaData.SetCoordList(CoordList);

					taikaku item = TaiList[index];
					coord1 = calcAreaData.GetCoordListCoordinage(item.ten1_idx);
					coord2 = calcAreaData.GetCoordListCoordinage(item.ten2_idx);
				}
			}
		}
	}
}
