/*
 * Computes the results of a cross-section width survey with XSecWidthCalc and draws them on one
 * CAD layer, using height as N and centre-line length as E. DrawXSection refreshes PrevPointID,
 * ListXMsrResult, ListAllData and CadLineEntityList from each calculation. It then draws point
 * icons and joins consecutive points with lines whose DataHandle packs both measure point IDs.
 * Finally it overlays icons chosen by Check_CL_Prev and zooms to the points. Clear removes the
 * layer.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 横断幅測量用作図クラス
	/// </summary>
	public class XSecWidthCadDraw
	{
		// 定数 ////////////////////////////////////////////////////
		/// <summary>
		/// 作図レイヤ名
		/// </summary>
		private const string LayerName = "XSecCadDrawLayerName";

		// コンストラクタ ////////////////////////////////////////////////////
		/// <summary>
		/// XSecWidthCadDrawクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="dataCenter">データセンタクラスのインスタンス</param>
		/// <param name="pnts">測定した点のリスト</param>
		public XSecWidthCadDraw(DataCenter dataCenter,XMeasurePnts pnts)
		{
			this.DataCenter = dataCenter;
			this.XMeasurePnts = pnts;
			// PrevPointID stays 0 and CadLineEntityList stays empty until DrawXSection runs.
			this.PrevPointID = 0;
			this.CadLineEntityList = new List<CadLineEntity>();
		}

		// プロパティ ////////////////////////////////////////////////////////
		/// <summary>
		/// 前回測点ID
		/// </summary>
		public int PrevPointID
		{
			get;
			private set;
		}

		/// <summary>
		/// 線情報リスト
		/// </summary>
		public List<CadLineEntity> CadLineEntityList
		{
			get;
			set;
		}
		
		/// <summary>
		/// 計算済リスト
		/// </summary>
		public List<XMsrResult> ListXMsrResult
		{
			get;
			private set;
		}

		/// <summary>
		/// 計算済データ
		/// </summary>
		public List<XSecAllData> ListAllData
		{
			get;
			private set;
		}

		/// <summary>
		/// 測定済み点データセンタ
		/// </summary>
		public XMeasurePnts XMeasurePnts
		{
			get;
			private set;
		}

		/// <summary>
		/// データセンター取得
		/// </summary>
		private DataCenter DataCenter { get; set; }
		// メソッド //////////////////////////////////////////////////////////

		/// <summary>
		/// 横断データから作図点を計算する。
		/// </summary>
		/// <param name="cadControl">作図コントローラ</param>
		/// <returns>結果リスト</returns>
		public List<XSecMapData> DrawXSection(CadControl cadControl)
		{
			// Each call recalculates from XMeasurePnts and replaces every result property, so
			// lists taken from an earlier call are not updated.
			XSecWidthCalc cc = new XSecWidthCalc(this.DataCenter);
			ListXMsrResult = cc.CalcXSec(XMeasurePnts);
			PrevPointID = cc.PrevPointID;
			ListAllData = cc.ListAllData;
			List<CadLineEntity> lineEntityList = new List<CadLineEntity>();
			List<XSecMapData> list = DrawXSectionMain(cadControl, ListXMsrResult, cc.FirstBSPointID, ref lineEntityList);
			CadLineEntityList = lineEntityList;

			return list;
		}

		/// <summary>
		/// 横断図作図
		/// </summary>
		/// <param name="cadControl">作図コントローラ</param>
		/// <param name="listXMsrRes">結果リスト</param>
		/// <param name="firstBSPointID">一測点名ID</param>
		/// <param name="cadLineEntityList">線情報リスト</param>
		/// <returns>結果表示用リスト</returns>
		private static List<XSecMapData> DrawXSectionMain(CadControl cadControl, List<XMsrResult> listXMsrRes, int firstBSPointID, ref List<CadLineEntity> cadLineEntityList)
		{
			XSectionCadControl.MaxMin prm = new XSectionCadControl.MaxMin(); // 拡大表示幅指定用
			bool isIcon_CL_Prev = false;
			List<XSecMapData> ret = new List<XSecMapData>();

			// The layer is deleted and recreated so each draw starts empty.
			CadDraw cadDraw = new CadDraw(cadControl);
			cadDraw.DeleteLayer(LayerName);
			cadDraw.CreateLayer(LayerName);

			cadControl.SetExtentMargin(30);
			if (listXMsrRes != null)
			{
				if (listXMsrRes.Count > 0)
				{
					prm.Init(listXMsrRes[0].Height, listXMsrRes[0].Length);
				}
				foreach (XMsrResult data in listXMsrRes)
				{
					// 測定値を座標に変換する
					SurveyCoordinate coord = LHToCoord(data);
					XSecMapData xSecMapData = new XSecMapData();

					// 点種別から図形情報に変換
					DrawableType image = data.PointType == 64 ? DrawableType.Icon_PoleObserve : DrawableType.PointGreen;
					if (data.PointType != 64)
					{
						image = (firstBSPointID == data.XMeasurePntID) ? DrawableType.Icon_CoordBM : image;
					}

					xSecMapData.CadPointEntity = cadDraw.DrawPoint(coord, AppResources.GetImage(image));
					xSecMapData.PointName = data.PointName;
					xSecMapData.Coord = coord;
					xSecMapData.PointType = data.PointType;
					xSecMapData.TPNumber = data.TPNumber;
					xSecMapData.XMeasurePntID = data.XMeasurePntID;
					xSecMapData.HeightStake = data.HeightStake;
					xSecMapData.ComposedPoint.CLLength = data.Length;
					xSecMapData.ComposedPoint.Height = data.Height;
					xSecMapData.Vector = data.Vector;

					ret.Add(xSecMapData);

					// 拡大表示幅を設定
					prm.Set(data.Height, data.Length);
				}

				for (int i = 0; i < ret.Count - 1; i++)
				{
					CadLineEntity cadLineEntity = cadDraw.DrawLine(ret[i].Coord, ret[i + 1].Coord);
					// The start point's ID goes into the low 16 bits and the end point's into the
					// high 16 bits, each truncated to 16 bits.
					cadLineEntity.DataHandle = (int)MakeLParam(ret[i].XMeasurePntID, ret[i + 1].XMeasurePntID);
					// If the start point has Vector set, the segment gets colour 7 when its end
					// point is type 64; otherwise it does when its start point is type 64. For
					// example, a type 64 point followed by an ordinary one colours the joining
					// line only if the first has Vector false.
					if (ret[i].Vector)
					{
						if (ret[i + 1].PointType == 64)
						{
							cadLineEntity.ColorNumber = 7;
						}
					}
					else
					{
						if (ret[i].PointType == 64)
						{
							cadLineEntity.ColorNumber = 7;
						}
					}
					cadLineEntityList.Add(cadLineEntity);
				}

				// Icons are drawn after the lines so they sit on top; the flag records whether any
				// point was classed as centre.
				foreach (XSecMapData xSec in ret)
				{
					if (DrawIcon_CL_Prev(xSec, cadDraw))
					{
						isIcon_CL_Prev = true;
					}
				}

				List<SurveyCoordinate> listSurveyCoordinate = new List<SurveyCoordinate>();
				foreach (XSecMapData xSec in ret)
				{
					listSurveyCoordinate.Add(xSec.Coord);
				}

				cadDraw.ZoomWindow(listSurveyCoordinate);
			}

			// The zero-length line is drawn only when a centre point was found, spanning the
			// height range collected in prm.
			if (isIcon_CL_Prev)
			{
				//拡大表示指定
				XSectionCadControl.CalcMaxMin(new System.Drawing.Size(50, 50), ref prm);

				cadDraw.DrawLine(new Coordinate(prm.MaxHeight, 0), new Coordinate(prm.MinHeight, 0), CadDraw.CadDrawColor.BlackOrWhite);
			}

			return ret;
		}

		private static UInt32 MakeLParam(int loWord, int hiWord)
		{
			return ((UInt16)loWord) | (((UInt32)((UInt16)hiWord)) << 16);
		}

		/// <summary>
		/// 測定値をCad座標に変換して変換する
		/// </summary>
		/// <param name="data">測定値</param>
		/// <returns>CAD座標</returns>
		private static SurveyCoordinate LHToCoord(XMsrResult data)
		{
			string name = data.PointName;
			switch (Check_CL_Prev(data.PointType, data.TPNumber))
			{
				case 1:
					// 中心
					name = Properties.Resources.SurveyXSectionWidth_PointTypeCenter;
					break;

				case 2:
					break;

				default:
					break;
			}

			// Height becomes N and length becomes E, and Z is left as Distance.DataEmpty. A point
			// classed as centre is renamed with the resource label.
			return new SurveyCoordinate(data.Height, data.Length, Distance.DataEmpty, name);
		}

		/// <summary>
		/// 点の種別に応じてアイコンを描く
		/// </summary>
		/// <param name="data">データ</param>
		/// <param name="cadDraw">作図情報</param>
		/// <returns>中心の点を描いた場合：true それ以外：false</returns>
		private static bool DrawIcon_CL_Prev(XSecMapData data, CadDraw cadDraw)
		{
			// Case 2 stacks the BM icon over a yellow point; case 1 draws the BM icon and is the
			// only case that returns true.
			switch (Check_CL_Prev(data.PointType, data.TPNumber))
			{
				case 2:
					cadDraw.DrawIcon(DrawableType.PointYellow, data.Coord);
					cadDraw.DrawIcon(DrawableType.Icon_CoordBM, data.Coord);
					break;

				case 1:
					cadDraw.DrawIcon(DrawableType.Icon_CoordBM, data.Coord);
					return true;

				case 4:
				case 16:
					cadDraw.DrawIcon(DrawableType.Icon_CoordBM, data.Coord);
					break;

				default:
					break;
			}
			return false;
		}

		/// <summary>
		/// 点のアイコン用種別判定
		/// </summary>
		/// <param name="pointType">ポイント種別</param>
		/// <param name="tpNumber">TP番号</param>
		/// <returns>判定結果(-1は不正値)</returns>
		private static int Check_CL_Prev(int pointType, int tpNumber)
		{
			// Bits are tested in the order 16, 1, 2, and the first set bit decides. For example,
			// pointType 3 gives 1 because bit 1 is checked before bit 2, and pointType 18 gives 1
			// or 16 depending only on whether tpNumber equals XSecWidthCalc.Center.
			if ((pointType & 16) == 16)
			{
				if (tpNumber == XSecWidthCalc.Center)
				{
					// 中心
					return 1;
				}
				else
				{
					return 16;
				}
			}

			if ((pointType & 1) == 1)
			{
				// 中心
				return 1;
			}

			if ((pointType & 2) == 2)
			{
				if (tpNumber == -1)
				{
					// 現時
					return 2;
				}
				else
				{
					return 16;
				}
			}

			// Returns -1 when none of bits 16, 1 or 2 is set, and DrawIcon_CL_Prev then draws no
			// icon.
			return -1;
		}

		#region 図形削除
		/// <summary>
		/// 図形削除
		/// </summary>
		/// <param name="cad">2D作図コントローラ</param>
		public static void Clear(CadControl cad)
		{
			// Only the drawing is removed; CadLineEntityList and the result lists keep their
			// contents.
			CadDraw cadDraw = new CadDraw(cad);
			cadDraw.DeleteLayer(LayerName);
		}
		#endregion
	}
}
