/*
 * Draws the points of one cross section as icons on a CAD layer, joins neighbouring points with
 * lines, and later maps a selection back to the pole or measured point behind it. DrawElement or
 * GetXSecRoadDispData loads the display rows into ListData. FindSelectedData, SetSelectedItemInfo
 * and DeletePoleData all read that list, so one of the loaders must run first. Each line's
 * DataHandle packs the pole IDs of its two end rows, and colour number 7 marks the lines that
 * FindFilterLine will accept. For river structure types every drawn position is mirrored across
 * zero offset, and selection matching applies the same mirror.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 路線管理用作図クラスです。
	/// </summary>
	public class XSecRoadCadDrawTool
	{
		// コンストラクタ ////////////////////////////////////////////////////
		/// <summary>
		/// XSecRoadCadDrawToolクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="dataCenter">データセンタクラスのインスタンス</param>
		public XSecRoadCadDrawTool(DataCenter dataCenter)
		{
			this.DataCenter = dataCenter;
		}


		// プロパティ ////////////////////////////////////////////////////////
		/// <summary>
		/// データセンターのインスタンス取得
		/// </summary>
		private DataCenter DataCenter { get; set; }

		/// <summary>
		/// 表示リスト取得
		/// </summary>
		private List<XSecRoadDispData> ListData { get; set; }


		#region 作図処理
		/// <summary>
		/// ファイル読み込み
		/// </summary>
		/// <param name="xSection">読み込む横断データ</param>
		/// <param name="cadControl">描画コントロール</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		public bool DrawElement(XSection xSection, CadControl cadControl)
		{
			// Returns false without touching ListData or the drawing when any argument is null.
			if (this.DataCenter != null && xSection != null && cadControl != null)
			{
				// ListData is replaced on every draw, and later selection lookups search this
				// list, so they only match lines and points from the most recent draw.
				ListData = DataEditXSecionData.GetXSecRoadDispData(this.DataCenter, xSection);

				// Emptying the highlight layer here removes any selection highlight left from an
				// earlier draw; the returned drawer is not needed.
				InitLayer(cadControl, "SurveXSecRoadMapLine");

				// 測点作図
				CadDraw drawRoad = InitLayer(cadControl, "SurveXSecRoadMap");

				// Collects the height and offset range of the drawn points, which is used for the
				// zoom range and the reference line below.
				XSectionCadControl.MaxMin prm = new XSectionCadControl.MaxMin();
				// If the list has no entries, nothing is drawn and prm is never initialised.
				DrawPointData(this.DataCenter, drawRoad, ListData, ref prm);

				// マージンを付けて拡大表示範囲計算
				XSectionCadControl.CalcMaxMin(new System.Drawing.Size(50, 50), ref prm);

				// Draws a vertical reference line at zero offset across the computed height range;
				// the first coordinate argument is the height (N) and the second the offset (E),
				// as in GetXSecCoordinate.
				drawRoad.DrawLine(new ObveDex.Mobile.Common.Coordinate(prm.MaxHeight, 0), new ObveDex.Mobile.Common.Coordinate(prm.MinHeight, 0), CadDraw.CadDrawColor.BlackOrWhite);

				return true;
			}
			return false;
		}

		/// <summary>
		/// 点の作図
		/// </summary>
		/// <param name="dataCenter">データセンタ取得</param>
		/// <param name="cadDraw">描画情報</param>
		/// <param name="listData">描画情報リスト</param>
		/// <param name="prm">拡大表示範囲計算用</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		private static bool DrawPointData(DataCenter dataCenter, CadDraw cadDraw, List<XSecRoadDispData> listData, ref XSectionCadControl.MaxMin prm)
		{
			// The yellow icon marks the point with the highest measured point ID; if none exists,
			// no point is marked yellow.
			XSecRoadDispData prevPoint = FindLastMeasurePoint(listData);
			// Returns false with nothing drawn when the drawer or the list is null; an empty list
			// draws nothing but still zooms and returns true.
			if (cadDraw != null && listData != null)
			{
				if (listData.Count > 0)
				{
					// The range is seeded from the first row's displayed position, so Set below
					// only has to widen it.
					Coordinate coord = GetXSecCoordinate(dataCenter, listData[0].XSecCoordinate.Coordinate);
					prm.Init(coord.N, coord.E);
				}
				foreach (XSecRoadDispData data in listData)
				{
					System.Windows.Media.Imaging.BitmapFrame image = AppResources.GetImage(DrawableType.PointGreen);
					// Rows with a measured point are green, or yellow for the row
					// FindLastMeasurePoint returned; the match is by reference, so only that exact
					// row object turns yellow. Rows without a measured point get the
					// pole-observation icon.
					if (data.XRadialMeasurePnt != null)
					{
						image = object.ReferenceEquals(prevPoint, data) ? AppResources.GetImage(DrawableType.PointYellow) : AppResources.GetImage(DrawableType.PointGreen);
					}
					else
					{
						image = AppResources.GetImage(DrawableType.Icon_PoleObserve);
					}

					// Positions are mirrored for river jobs; the CoordID passed to DrawPoint is
					// what CalcXSectionPointInfo later compares with a selected point's
					// DataHandle.
					Coordinate coord = GetXSecCoordinate(dataCenter, data.XSecCoordinate.Coordinate);
					cadDraw.DrawPoint(data.SurveyCoordinate.PointName, coord, data.SurveyCoordinate.CoordID, image, data.SurveyCoordinate.PointCode);

					prm.Set(coord.N, coord.E);
				} 

				// 線の作図
				for (int i = 0; i < listData.Count - 1; i++)
				{
					// Segments join neighbouring rows in list order, so n rows give n-1 lines.
					XSecRoadDispData st = Util.Find<XSecRoadDispData>(listData, i);
					XSecRoadDispData en = Util.Find<XSecRoadDispData>(listData, i + 1);

					if (st != null && en != null)
					{
						bool isDraw = false;
						CadLineEntity lnEntity = cadDraw.DrawLine(GetXSecCoordinate(dataCenter, st.XSecCoordinate.Coordinate), GetXSecCoordinate(dataCenter, en.XSecCoordinate.Coordinate));

						// A row without a pole leaves its half of the handle at 0.
						int lParam = 0;
						int hParam = 0;
						// A segment becomes selectable when its start row has a reversed pole or
						// its end row has a non-reversed pole. These are the two cases
						// FindFilterLine checks, with the start pole ID in the low half and the
						// end pole ID in the high half.
						if (st.XRadialMeasurePole != null)
						{
							lParam = st.XRadialMeasurePole.XRadialMeasurePoleID;
							if (st.IsReverse)
							{
								isDraw = true;
							}
						}
						if (en.XRadialMeasurePole != null)
						{
							hParam = en.XRadialMeasurePole.XRadialMeasurePoleID;
							if (en.IsReverse == false)
							{
								isDraw = true;
							}

						}
						//CadのDataHandleにパラメタを詰め込んでおく
						lnEntity.DataHandle = (int)MakeLParam(lParam, hParam);

						// Colour number 7 is the marker FindFilterLine requires before it compares
						// pole IDs, so the two places must use the same value.
						if (isDraw)
						{
							lnEntity.ColorNumber = 7;
						}
					}
				}
				cadDraw.ZoomExtent();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Packs two IDs into one 32-bit value, keeping only the low 16 bits of each: loWord in
		/// bits 0-15 and hiWord in bits 16-31. For example, loWord 3 and hiWord 5 give 0x00050003,
		/// which is 327683; GetParam splits it back.
		/// </summary>
		private static UInt32 MakeLParam(int loWord, int hiWord)
		{
			return ((UInt16)loWord) | (((UInt32)((UInt16)hiWord)) << 16);
		}


		/// <summary>
		/// True for the River and PaviorRiver structure types, which are the job types whose
		/// drawing is mirrored.
		/// </summary>
		internal static bool IsStructureTypeRiver(DataCenter dataCenter)
		{
			if (dataCenter.JobInfo.StructureType == StructureType.River ||
				dataCenter.JobInfo.StructureType == StructureType.PaviorRiver)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// For river jobs the offset (E) is negated while N and Z are kept, so (N 12.3, E 4.5) is
		/// drawn at (12.3, -4.5); other jobs get the same instance back.
		/// </summary>
		private static Coordinate GetXSecCoordinate(DataCenter dataCenter, Coordinate coord)
		{
			if (IsStructureTypeRiver(dataCenter))
			{
				return new Coordinate(coord.N, -1 * coord.E, coord.Z);
			}
			return coord;
		}

		#endregion

		#region 点選択関連
		/// <summary>
		/// 最後に作成した測定点出力クラスを返します
		/// 結果が存在しない場合はnullを返します。
		/// </summary>
		/// <param name="listData">データリスト</param>
		/// <returns>最後に作成した測定点クラス</returns>
		public static XSecRoadDispData FindLastMeasurePoint(List<XSecRoadDispData> listData)
		{
			if (listData != null)
			{
				List<XSecRoadDispData> findList = listData.FindAll(input => input.XRadialMeasurePnt != null);
				if (findList != null)
				{
					// Sorting by descending point ID puts the highest ID first; for example IDs 4,
					// 9, 7 sort to 9, 7, 4, and index 0 is taken.
					findList.Sort(
						delegate(XSecRoadDispData a, XSecRoadDispData b)
						{
							return b.XRadialMeasurePnt.XRadialMeasurePntID - a.XRadialMeasurePnt.XRadialMeasurePntID;
						});
					return Util.Find<XSecRoadDispData>(findList, 0);
				}
			}
			return null;
		}
		#endregion

		#region 支障物選択処理

		/// <summary>
		/// ラインを選択して対象の支障物を返します。
		/// </summary>
		/// <param name="item">選択したラインの情報</param>
		/// <param name="cadControl">作図用クラスのインスタンス</param>
		/// <returns>選択した支障物</returns>
		public XRadialMeasurePole FindSelectedData(CadLineEntity item, CadControl cadControl)
		{
			// Returns null when nothing matches or when ListData has not yet been loaded by
			// DrawElement or GetXSecRoadDispData.
			if (item != null && cadControl != null)
			{
				if (ListData != null)
				{
					// Only the first matching row is used, even if several rows share the selected
					// line's pole ID.
					XSecRoadDispData selData = ListData.Find(input => FindFilterLine(input, item));
					if ((selData != null))
					{
						// The highlight goes on the separate line layer, which DrawLine clears
						// first, so only the latest selection stays highlighted.
						DrawLine(cadControl, item);
						Sound.Play(Sound.CommonSound.Pic);
						return selData.XRadialMeasurePole;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// ラインと描画情報のマッチ判定
		/// </summary>
		/// <param name="poleData">線の描画情報</param>
		/// <param name="ln">線の情報</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		private static bool FindFilterLine(XSecRoadDispData poleData, CadLineEntity ln)
		{
			if (poleData.XRadialMeasurePole != null && ln != null)
			{
				// Lines without colour number 7 never match, so segments that DrawPointData left
				// uncoloured cannot select anything.
				if (ln.ColorNumber == 7)
				{
					int lParam;
					int hParam;
					GetParam(ln.DataHandle, out lParam, out hParam);
					// A non-reversed pole is compared with the high half and a reversed one with
					// the low half, matching how DrawPointData filled the handle. For example,
					// handle 327683 gives low 3 and high 5, so a reversed pole 3 or a non-reversed
					// pole 5 matches.
					if (poleData.IsReverse == false)
					{
						return poleData.XRadialMeasurePole.XRadialMeasurePoleID == hParam;
					}
					else
					{
						return poleData.XRadialMeasurePole.XRadialMeasurePoleID == lParam;
					}
				}
			}
			return false;
		}

		private static void GetParam(int input, out int lParam, out int hParam)
		{
			// Splits a packed handle into its two 16-bit halves. The mask after the shift drops
			// the sign bits that the arithmetic shift copies in when the high half is 0x8000 or
			// more.
			lParam = input & 0x0000ffff;
			int tempUint = input >> 16;
			hParam = tempUint & 0xffff;
		}

		/// <summary>
		/// 線を描画
		/// </summary>
		/// <param name="cadControl">描画コントロール</param>
		/// <param name="inputEntity">入力データ</param>
		/// <returns>線</returns>
		private static CadLineEntity DrawLine(CadControl cadControl, CadLineEntity inputEntity)
		{
			if (cadControl != null && inputEntity != null)
			{
				// Copies the selected line's endpoints onto the freshly cleared highlight layer,
				// wider and in colour number 1, and leaves the original segment unchanged.
				CadLineEntity line = InitLayer(cadControl, "SurveXSecRoadMapLine").DrawLine(inputEntity.LocationStart, inputEntity.LocationEnd);
				line.LineWidth = 8;
				line.ColorNumber = 1;
				return line;
			}
			return null;
		}

		/// <summary>
		/// 描画用のレイヤを初期化する
		/// </summary>
		/// <param name="cadControl">描画コントロール</param>
		/// <param name="layerName">描画レイヤの名称</param>
		/// <returns>描画レイヤ</returns>
		private static CadDraw InitLayer(CadControl cadControl, string layerName)
		{
			if (cadControl != null)
			{
				// Deleting and then recreating the named layer leaves it empty, so every call
				// starts that layer from scratch; a null control gives null.
				CadDraw cadDraw = new CadDraw(cadControl);
				cadDraw.DeleteLayer(layerName);
				cadDraw.CreateLayer(layerName);
				return cadDraw;
			}
			return null;
		}

		#endregion

		#region 選択時の処理
		/// <summary>
		/// 選択線・点の情報を計算して、textBox、メッセージボックスに表示する
		/// </summary>
		/// <param name="e">イベントデータ</param>
		/// <param name="xSection">横断情報</param>
		/// <param name="cadControl">コントローラ</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		public bool SetSelectedItemInfo(CadControl.SelectEntityEventArgs e, XSection xSection, CadControl cadControl)
		{
			XSectionCadControl xSectionCadcontrol = (cadControl as XSectionCadControl);
			if (SetCadControlEntitySelected(this.DataCenter, e.EntityList, xSection, this.ListData, ref xSectionCadcontrol))
			{
				cadControl = xSectionCadcontrol;
				return true;
			}
			return false;
		}

		/// <summary>
		/// 作図認識したエンティティの分類
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="entList">選択した線</param>
		/// <param name="xSection">切盛計算済横断データ</param>
		/// <param name="listData">作図のリスト</param>
		/// <param name="xSectionCadControl">作図コントローラ</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		private static bool SetCadControlEntitySelected(DataCenter dataCenter, List<CadEntity> entList, XSection xSection,
											 List<XSecRoadDispData> listData, ref XSectionCadControl xSectionCadControl)
		{
			bool isSuccess = false;
			if (entList != null && xSection != null && listData != null && xSectionCadControl != null)
			{
				// Entities are examined in list order. The first point that matches a row ends the
				// method at once, while every matching line is passed to the control and the loop
				// goes on.
				foreach (CadEntity ent in entList)
				{
					switch (ent.Type)
					{
						case CadEntity.EntityType.Point:
							CadPointEntity pt = ent as CadPointEntity;
							if (pt != null)
							{
								ComposedPoint cp = new ComposedPoint();
								if (CalcXSectionPointInfo(pt, listData, ref cp))
								{
									xSectionCadControl.SelectedPointEntityFunction(xSection, cp);
									return true;
								}
							}
							break;
						case CadEntity.EntityType.Line:
							CadLineEntity ln = ent as CadLineEntity;
							if (ln != null)
							{
								XSectionLineInfo lnInfo = new XSectionLineInfo();
								if (CalcXSectionLineInfo(dataCenter, xSection, ln, listData, ref lnInfo))
								{
									XSectionLineInfoEx info = new XSectionLineInfoEx(lnInfo);
									xSectionCadControl.SelectedLineEntityFunction(info);
									isSuccess = true;
								}
							}
							break;
						default:
							break;
					}
				}
			}
			// When nothing matched, the control's message is emptied so text from an earlier
			// selection is not shown.
			if (isSuccess == false)
			{
				xSectionCadControl.SelectedItemMessage = String.Empty;
			}
			return isSuccess;
		}


		/// <summary>
		/// 線の端点から横断データを探して, 幅、高さ、勾配を算出する.
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="xSection">切盛計算済横断データ</param>
		/// <param name="ln">レイヤ</param>
		/// <param name="listData">作図のリスト</param>
		/// <param name="info">算出した情報</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		private static bool CalcXSectionLineInfo(DataCenter dataCenter, XSection xSection, CadLineEntity ln, List<XSecRoadDispData> listData, ref XSectionLineInfo info)
		{
			if (xSection != null && ln != null && listData != null && info != null)
			{
				// Endpoints are matched to rows in 2D using the same mirroring as the drawing,
				// because the line holds displayed positions; without it, lines on river jobs
				// would find no rows.
				XSecRoadDispData itemSt = listData.Find(input => RoundCalc.Equals2D(GetXSecCoordinate(dataCenter, input.XSecCoordinate.Coordinate), ln.LocationStart));
				XSecRoadDispData itemEn = listData.Find(input => RoundCalc.Equals2D(GetXSecCoordinate(dataCenter, input.XSecCoordinate.Coordinate), ln.LocationEnd));
				if (itemSt != null && itemEn != null)
				{
					return CalcXSectionInfo(xSection, itemSt, itemEn, ref info);
				}
			}
			return false;
		}

		/// <summary>
		/// 幅、高さ、勾配を算出する
		/// </summary>
		/// <param name="xSection">横断データ</param>
		/// <param name="itemSt">始点</param>
		/// <param name="itemEn">終点</param>
		/// <param name="info">算出した情報</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		private static bool CalcXSectionInfo(XSection xSection, XSecRoadDispData itemSt, XSecRoadDispData itemEn,  ref XSectionLineInfo info)
		{
			if (xSection != null && itemSt != null && itemEn != null && info != null)
			{
				// Both rows are projected from their unmirrored survey coordinates. ReflectPoint
				// gives the points for the slope distance, and FromCenterLine gives the offsets
				// for the width.
				FromXSectionResult CLStart = FromXSection.Calculate(xSection, itemSt.SurveyCoordinate.Coordinate);
				Coordinate cdMTStart = CLStart.ReflectPoint;
				FromXSectionResult CLEnd = FromXSection.Calculate(xSection, itemEn.SurveyCoordinate.Coordinate);
				Coordinate cdMTEnd = CLEnd.ReflectPoint;

				info.Height = 0;
				info.Slope = 0;
				info.Length = cdMTStart.CalcSlopeDistance(cdMTEnd);
				info.LineWidth = Math.Abs(RoundCalc.Round(CLEnd.FromCenterLine - CLStart.FromCenterLine));

				// Zero width means both ends lie at the same offset, so only the height difference
				// is kept and slope and ratio are set to double.MaxValue.
				if (info.LineWidth == 0)
				{
					info.Height = cdMTEnd.Z - cdMTStart.Z;
					info.Slope = 0 < info.Height ? double.MaxValue : double.MaxValue;
					info.SlopeRatio = 0 < info.Height ? double.MaxValue : double.MaxValue;
				}
				else
				{
					// The sign of the height depends on the side of the centre line the start lies
					// on: end minus start from offset 0 outward, start minus end on the negative
					// side. Example: start offset 2.0 at Z 10.0 and end offset 6.0 at Z 10.8 give
					// width 4.0, height 0.8, slope 20 and ratio 5.
					if (RoundCalc.Round(CLStart.FromCenterLine) >= 0)
					{
						info.Height = cdMTEnd.Z - cdMTStart.Z;
					}
					else
					{
						info.Height = cdMTStart.Z - cdMTEnd.Z;
					}
					info.Slope = RoundCalc.Round(info.Height / info.LineWidth * 100);
					info.SlopeRatio = RoundCalc.Round(Math.Abs(info.LineWidth) / info.Height);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// 幅、高さ、勾配を算出する
		/// </summary>
		/// <param name="pt">ポイント種別</param>
		/// <param name="listData">描画情報</param>
		/// <param name="cp">算出した情報</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		private static bool CalcXSectionPointInfo(CadPointEntity pt, List<XSecRoadDispData> listData, ref ComposedPoint cp)
		{
			if (pt != null && listData != null && cp != null)
			{
				// The selected point's DataHandle is compared with the CoordID that DrawPointData
				// passed to DrawPoint; the values reported come from the unmirrored survey
				// coordinate.
				XSecRoadDispData data = listData.Find(input => input.SurveyCoordinate.CoordID == pt.DataHandle);
				if (data != null)
				{
					cp.CLLength = data.FromXSectionResult.FromCenterLine;
					cp.Code = data.SurveyCoordinate.PointName;
					cp.Height = data.SurveyCoordinate.Coordinate.Z;
					cp.Coordinate = data.SurveyCoordinate.Coordinate;
					return true;
				}
			}
			return false;
		} 
		#endregion

		#region 支障物削除処理
		/// <summary>
		/// 支障物削除処理
		/// </summary>
		/// <param name="dataCenter">データセンタ</param>
		/// <param name="xSection">横断データ</param>
		/// <param name="poleID">支障物ID</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		public async System.Threading.Tasks.Task<bool> DeletePoleData(DataCenter dataCenter, XSection xSection, int poleID)
		{
			// Deletion works on the current ListData. On success the rows are reloaded so later
			// selections see the change, but nothing is redrawn here.
			if (await DataEditXSecRoadDataEditPoleView.DeletePoleData(dataCenter, ListData, poleID))
			{
				this.ListData = DataEditXSecionData.GetXSecRoadDispData(dataCenter, xSection);
				return true;
			}
			return false;
		}
		#endregion




		/// <summary>
		/// 表示用データ取得
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="xSection">横断データ</param>
		/// <returns>結果 成功：true 失敗：false</returns>
		public bool GetXSecRoadDispData(DataCenter dataCenter, XSection xSection)
		{
			if (xSection != null)
			{
				// Reloads the rows without drawing; returns false when the section is null or no
				// list comes back.
				this.ListData = DataEditXSecionData.GetXSecRoadDispData(dataCenter, xSection);
				return this.ListData != null;
			}
			return false;
		}

		/// <summary>
		/// 表示用データの有無判定
		/// </summary>
		/// <returns>結果 成功：true 失敗：false</returns>
		public bool IsOK()
		{
			// True only when the loaded list has at least a first row.
			return Util.Find<XSecRoadDispData>(ListData, 0) != null;
		}

	}
}
